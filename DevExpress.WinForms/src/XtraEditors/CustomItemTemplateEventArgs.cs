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
    //     Handles the DevExpress.XtraEditors.GalleryControl.CustomItemTemplate event.
    //
    // Parameters:
    //   sender:
    //     The event sender.
    //
    //   e:
    //     The event data.
    public delegate void CustomItemTemplateEventHandler(object sender, CustomItemTemplateEventArgs e);
}
