using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Menu;
using System.ComponentModel;
using DevExpress.Utils.Internal;
using DevExpress.Utils.Win;
using DevExpress.Data.Mask;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils;
using DevExpress.Data.Filtering;


namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how an Editor is closed by executing the PopupBaseEdit.ClosePopup
    //     method.
    public enum PopupCloseMode
    {
        //
        // Summary:
        //     An Editor is closed normally.
        Normal = 0,
        //
        // Summary:
        //     An Editor is closed forcedly without regular validation.
        Cancel = 1,
        //
        // Summary:
        //     An Editor is closed forcedly without regular validation.
        Immediate = 2,
        //
        // Summary:
        //     An Editor is closed because user clicks the Clear button.
        ButtonClick = 3,
        //
        // Summary:
        //     An Editor is closed by pressing the F4 key.
        CloseUpKey = 4
    }
}
