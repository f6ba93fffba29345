using System.Drawing.Design;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how a column filter drop-down window is displayed.
    public enum ColumnFilterPopupMode
    {
        //
        // Summary:
        //     A specified mode is applied by default.
        Default = 0,
        //
        // Summary:
        //     The Excel mode applies the "MS Excel 2007" style to the column filter drop-down
        //     window.
        Excel = 1,
        //
        // Summary:
        //     The Classic mode applies a legacy "4.2-style" to the column filter drop-down window.
        Classic = 2
    }
}
