using DevExpress.Data.Filtering;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify the application mode for the auto filter editors.
    public enum ColumnAutoFilterMode
    {
        //
        // Summary:
        //     A specified mode is applied by default.
        Default = 0,
        //
        // Summary:
        //     Auto filter editors are applied underneath column headers.
        Value = 1,
        //
        // Summary:
        //     Auto filter editors are applied to column headers.
        Text = 2
    }
}
