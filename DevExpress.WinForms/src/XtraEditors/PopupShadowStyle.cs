using DevExpress.Utils.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists shadow styles that can be applied to pop-up windows.
    public enum PopupShadowStyle
    {
        //
        // Summary:
        //     Specifies that popup window shadows are not painted.
        Default = 0,
        //
        // Summary:
        //     Applies the default Windows system shadow styles to popup windows.
        Standard = 1,
        //
        // Summary:
        //     Applies the latest Windows system shadow style to popup windows.
        Office2016 = 2
    }
}
