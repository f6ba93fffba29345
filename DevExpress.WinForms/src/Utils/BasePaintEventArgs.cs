/*
 * Wraps a WinForms PaintEventArgs together with a GraphicsCache; the clip rectangle is read from
 * the wrapped args, and disposing this object disposes them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils {
	public class BasePaintEventArgs : EventArgs, IDisposable {
		public BasePaintEventArgs(GraphicsCache cache, PaintEventArgs e) {
			EventArgs = e;
			Cache = cache;
		}
		PaintEventArgs EventArgs { get; set; }
		public GraphicsCache Cache { get; private set; }
		public Rectangle ClipRectangle { get { return EventArgs.ClipRectangle; } }
		public void Dispose() {
			EventArgs.Dispose();
		}
	}
}
