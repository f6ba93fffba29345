/*
 * Three editor modes numbered 0 to 2. Default is zero, so an uninitialized field of this type
 * reads as Default.
 */
using DevExpress.Data.ExpressionEditor;
using DevExpress.Utils.Menu;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;

namespace DevExpress.XtraEditors {
    using DevExpress.Data;
    using DevExpress.Data.Browsing;
    using DevExpress.Data.ExpressionEditor;
    using DevExpress.Data.Filtering;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Win;

    public enum ExpressionEditorMode {
        Default,
        Standard,
        AutoComplete
    }
}
