using DevExpress.Data.ExpressionEditor;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Win;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    //
    // Summary:
    //     Lists values that determine animation availability.
    public enum AnimationMode
    {
        //
        // Summary:
        //     All animations are available.
        Default = 0,
        //
        // Summary:
        //     All animations are available.
        EnableAll = 1,
        //
        // Summary:
        //     Only some animations are available.
        EnableLimited = 2,
        //
        // Summary:
        //     No animation is available.
        DisableAll = 3
    }
}
