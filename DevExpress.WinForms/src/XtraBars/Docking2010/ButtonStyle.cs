using DevExpress.XtraEditors;
using System.ComponentModel.Design;
using System.Windows.Forms;


namespace DevExpress.XtraBars.Docking2010
{
    //
    // Summary:
    //     Lists values that specify the appearance of the button's header.
    public enum ButtonStyle
    {
        //
        // Summary:
        //     The header is displayed as a regular button.
        PushButton = 0,
        //
        // Summary:
        //     The header is displayed with a check box.
        CheckButton = 1
    }
}
