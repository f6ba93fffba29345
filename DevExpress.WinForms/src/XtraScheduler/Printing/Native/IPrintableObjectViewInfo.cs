/*
 * Declares a printable view-info contract with a Print method and read-only bounds, and an
 * internal extension that adds a minimum size, settable bounds and measuring limited to a maximum
 * width.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraScheduler.Printing.Native {
	internal interface IPrintableObject : IPrintableObjectViewInfo {
		System.Drawing.Size MinSize { get; }
		System.Drawing.Rectangle Bounds { get; set; }
		System.Drawing.Size Measure(DevExpress.Utils.Drawing.GraphicsCache cache, int maxWidth);
	}
}

namespace DevExpress.XtraScheduler.Printing.Native {
	public interface IPrintableObjectViewInfo {
		void Print(GraphicsInfoArgs graphicsInfoArgs);
		Rectangle Bounds { get; }
	}
}
