using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Internal;
using DevExpress.Utils.Win;
using DevExpress.Data.Mask;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Drawing.Helpers;


namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values that specify how to show and close sliding panels and tooltips.
    public enum PopupAnimation
    {
        //
        // Summary:
        //     The panel is displayed and closed using the default animation type.
        Default = 0,
        //
        // Summary:
        //     The panel is displayed and closed without animation.
        None = 1,
        //
        // Summary:
        //     The panel is displayed with or closed using showing animation effects.
        Office2016 = 2,
        //
        // Summary:
        //     The panel is displayed using Windows animation.
        System = 3
    }
}
