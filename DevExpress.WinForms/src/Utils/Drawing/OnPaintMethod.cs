using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     A Control.Paint event handler that receives one parameter.
    //
    // Parameters:
    //   e:
    //     A System.Windows.Forms.PaintEventArgs that contains the event data.
    public delegate void OnPaintMethod(PaintEventArgs e);
}
