/*
 * Maps layout coordinates for left-to-right or right-to-left display. The factory picks the
 * converter from a flag: the left-to-right one returns its inputs unchanged, while the
 * right-to-left one mirrors x inside the owner bounds. The base class builds the point, layout and
 * array overloads on the two abstract transforms, so a subclass implements only those. The array
 * methods overwrite their elements in place.
 */
#region Using Directives

using System.Drawing;
using DevExpress.XtraScheduler.Drawing;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region SchedulerCoordConverter
	public abstract class SchedulerCoordConverter {
		public static SchedulerCoordConverter CreateCoordConverter(bool isRightToLeft) {
			if (isRightToLeft)
				return new SchedulerCoordConverterToRTL();
			return new SchedulerCoordConverterToLTR();
		}
		public abstract Point Transform(Rectangle ownerBounds, int x, int y);
		public abstract Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle);
		public ViewInfoItemLayout Transform(ViewInfoItemLayout itemLayout, Rectangle availableBounds) {
			// Item bounds and available bounds are both mirrored against the same availableBounds,
			// and WasClipped is copied over unchanged.
			return new ViewInfoItemLayout(Transform(availableBounds, itemLayout.ItemBounds), Transform(availableBounds, itemLayout.AvailableBounds), itemLayout.WasClipped);
		}
		public Point Transform(Rectangle ownerBounds, Point point) {
			return Transform(ownerBounds, point.X, point.Y);
		}
		public void TransformPoints(Rectangle ownerBounds, Point[] points) {
			int count = points.Length;
			for (int i = 0; i < count; i++)
				points[i] = Transform(ownerBounds, points[i]);
		}
		public void TransformRectangles(Rectangle ownerBounds, Rectangle[] rectangles) {
			int count = rectangles.Length;
			for (int i = 0; i < count; i++)
				rectangles[i] = Transform(ownerBounds, rectangles[i]);
		}
	}
	#endregion
	#region SchedulerCoordConverterToLTR
	public class SchedulerCoordConverterToLTR : SchedulerCoordConverter {
		public override Point Transform(Rectangle ownerBounds, int x, int y) {
			return new Point(x, y);
		}
		public override Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle) {
			return rectangle;
		}
	}
	#endregion
	#region SchedulerCoordConverterToRTL
	public class SchedulerCoordConverterToRTL : SchedulerCoordConverter {
		/// <summary>
		/// Mirroring x about the owner's centre gives Left + Right - x. For example, an owner from
		/// 10 to 110 gives 120, so x 30 maps to 90.
		/// </summary>
		static int CalculateSize(Rectangle ownerBounds) {
			return ownerBounds.Right + ownerBounds.Left;
		}
		public override Point Transform(Rectangle ownerBounds, int x, int y) {
			return new Point(CalculateSize(ownerBounds) - x, y);
		}
		public override Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle) {
			// Right is used rather than X so the mirrored rectangle keeps its width: in owner
			// 10..110, a rectangle at X 20 with width 30 becomes X 70, spanning 70..100. The
			// struct parameter is a copy, so the caller's rectangle is untouched.
			rectangle.X = CalculateSize(ownerBounds) - rectangle.Right;
			return rectangle;
		}
	}
	#endregion
}
