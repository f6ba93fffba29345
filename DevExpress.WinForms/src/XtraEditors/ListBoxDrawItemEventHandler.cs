/*
 * Declares an event handler with a sender for drawing list box items and a single-argument
 * callback for finding items. The alias makes ListViewItem resolve to the WinForms type.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Drawing.Animation;
using ListViewItem = System.Windows.Forms.ListViewItem;

namespace DevExpress.XtraEditors {
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
    public delegate void ListBoxFindItemDelegate(ListBoxFindItemArgs e);
}
