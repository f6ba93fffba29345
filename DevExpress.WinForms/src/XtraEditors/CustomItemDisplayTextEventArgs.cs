using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Internal;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Handles the Gallery.GalleryControl.CustomItemDisplayText events.
    //
    // Parameters:
    //   sender:
    //     The event sender.
    //
    //   e:
    //     A CustomItemDisplayTextEventArgs object that contains the event data.
    public delegate void CustomItemDisplayTextEventHandler(object sender, CustomItemDisplayTextEventArgs e);
}
