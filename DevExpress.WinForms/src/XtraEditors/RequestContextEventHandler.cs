using DevExpress.Utils;
using DevExpress.Utils.Menu;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    //
    // Summary:
    //     Handles the GalleryControl.RequestContext events.
    //
    // Parameters:
    //   sender:
    //     Event's sender.
    //
    //   e:
    //     A DevExpress.XtraEditors.RequestContextEventArgs object that contains the event
    //     data.
    public delegate void RequestContextEventHandler(object sender, RequestContextEventArgs e);
}
