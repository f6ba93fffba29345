/*
 * Selects the current culture (0) or the current UI culture (1).
 */
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.XtraEditors {
    public enum DateTimeCulture {
        CurrentCulture = 0,
        CurrentUICulture = 1,
    }
}
