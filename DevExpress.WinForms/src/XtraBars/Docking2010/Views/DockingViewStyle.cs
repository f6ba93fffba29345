using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking2010.Views
{
    //
    // Summary:
    //     Lists styles that can be applied to the Docking controls.
    public enum DockingViewStyle
    {
        //
        // Summary:
        //     Specifies that no special styles are available and regular appearance classes
        //     should be used.
        Default = 0,
        //
        // Summary:
        //     The Light style applies a bright ash color to window headers and text labels.
        Light = 1,
        //
        // Summary:
        //     The Classic style.
        Classic = 2
    }
}
