using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Menu;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Lists values used to align an Edit control's background image or text to its edges.
    public enum ContextImageAlignment
    {
        //
        // Summary:
        //     An Edit control’s background image or text is aligned to its top or left edge.
        Near = 0,
        //
        // Summary:
        //     An Edit control’s background image or text is aligned to its bottom or right
        //     edge.
        Far = 1
    }
}
