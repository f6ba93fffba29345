/*
 * Three fill precisions: Full is 0 and the default, Half is 1, Exact is 2.
 */
namespace DevExpress.XtraEditors {
    using System;

    public enum RatingItemFillPrecision {
        Full,
        Half,
        Exact
    }
}
