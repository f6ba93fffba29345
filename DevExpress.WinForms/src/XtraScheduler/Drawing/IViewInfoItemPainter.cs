/*
 * Declares one draw method for each view-info item kind (text, vertical text, image and horizontal
 * line), each taking the GraphicsCache to draw through.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;
#region Using Directives


#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region IViewInfoItemPainter
	public interface IViewInfoItemPainter {
		void DrawTextItem(GraphicsCache cache, ViewInfoTextItem item);
		void DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item);
		void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item);
		void DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item);
	}
	#endregion
}
