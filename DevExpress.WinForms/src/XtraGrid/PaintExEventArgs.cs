/*
 * Paint event arguments carrying a GraphicsCache and the underlying PaintEventArgs, both passed
 * unchanged to BasePaintEventArgs.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.XtraGrid {
	public class PaintExEventArgs : BasePaintEventArgs {
		public PaintExEventArgs(GraphicsCache cache, PaintEventArgs e) : base(cache, e) {}
	}
}
