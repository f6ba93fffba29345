/*
 * Print brick that groups an appointment's bricks and reports itself as not separable vertically
 * or horizontally. GetBounds chooses one child's rectangle as the panel bounds and then offsets
 * every child by that rectangle's location.
 */
#region Using Directives

using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler.Drawing;
#endregion

namespace DevExpress.XtraScheduler.Reporting {
	#region AppointmentPanelBrick
	public class AppointmentPanelBrick : PanelBrick {
		AppointmentViewInfo viewInfo;
		public AppointmentPanelBrick(AppointmentViewInfo viewInfo) {
			this.viewInfo = viewInfo;
		}
		public AppointmentViewInfo ViewInfo { get { return viewInfo; } }
		public override bool SeparableVert { get { return false; } }
		public override bool SeparableHorz { get { return false; } }
		public RectangleF GetBounds() {
			RectangleF bounds = RectangleF.Empty;
			// The first brick sets the bounds. A later brick replaces them only if it starts
			// higher and ends lower, that is, if it vertically contains the current one. For
			// example, current 10..40 is replaced by 5..50 but not by 5..30.
			foreach (Brick brick in Bricks) {
				if (bounds != RectangleF.Empty) {
					if (!(brick.Rect.Top < bounds.Top))
						continue;
					if (!(brick.Rect.Bottom > bounds.Bottom))
						continue;
				}
				bounds = brick.Rect;
			}
			// Every child, including the chosen one, is shifted by the bounds' location; with no
			// bricks the bounds stay empty and the shift is zero.
			RecalcNestedBricksLocation(bounds);
			return bounds;
		}
		void RecalcNestedBricksLocation(RectangleF parentBounds) {
			foreach (Brick brick in Bricks)
				brick.Location = new PointF(brick.Location.X - parentBounds.Location.X, brick.Location.Y - parentBounds.Location.Y);
		}
	}
	#endregion
}
