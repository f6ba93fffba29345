/*
 * Wraps WinForms measure and draw event arguments with a GraphicsCache and the largest menu image
 * size, so painters can measure and draw owner-drawn menu items. The measure wrapper writes width
 * and height straight through to the wrapped arguments, and the draw wrapper also carries the
 * DXPopupMenu being painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Drawing.Helpers;
using System.Security;
namespace DevExpress.Utils.Menu {
	public class DXMeasureItemEventArgs : EventArgs {
		MeasureItemEventArgs args;
		DevExpress.Utils.Drawing.GraphicsCache cache;
		Size maxImageSize;
		public DXMeasureItemEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, MeasureItemEventArgs args, Size maxImageSize) {
			this.args = args; this.cache = cache;
			this.maxImageSize = maxImageSize;
		}
		public Size MaxImageSize { get { return maxImageSize; } }
		public MeasureItemEventArgs Args { get { return args; } }
		public DevExpress.Utils.Drawing.GraphicsCache Cache { get { return cache; } }
		/// <summary>
		/// Setting ItemHeight or ItemWidth writes into the wrapped MeasureItemEventArgs. This is
		/// how a painter's measured size reaches the standard menu item.
		/// </summary>
		public int ItemHeight { get { return Args.ItemHeight; } set { Args.ItemHeight = value; } }
		public int ItemWidth { get { return Args.ItemWidth; } set { Args.ItemWidth = value; } }
	}
	public class DXDrawItemEventArgs : EventArgs {
		DrawItemEventArgs args;
		DevExpress.Utils.Drawing.GraphicsCache cache;
		Size maxImageSize;
		public DXDrawItemEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, DrawItemEventArgs args, Size maxImageSize) {
			this.args = args; this.cache = cache;
			this.maxImageSize = maxImageSize;
		}
		public Size MaxImageSize { get { return maxImageSize; } }
		public DrawItemEventArgs Args { get { return args; } }
		public DevExpress.Utils.Drawing.GraphicsCache Cache { get { return cache; } }
		public Graphics Graphics { get { return Args.Graphics; } }
		public Rectangle Bounds { get { return Args.Bounds; } }
		public DrawItemState State { get { return Args.State; } }
		public Color ForeColor { get { return Args.ForeColor; } }
		public Font Font { get { return Args.Font; } }
		/// <summary>
		/// DXPopupStandardOwnerDrawMenu sets this through an object initializer when it builds
		/// these arguments, so painters can reach the popup being drawn.
		/// </summary>
		public DXPopupMenu Menu { get; internal set; }
	}
}
