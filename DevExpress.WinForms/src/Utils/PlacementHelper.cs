/*
 * Positions a rectangle of a given size inside a target rectangle according to a ContentAlignment
 * value. Arrange asks GetLeft and GetTop for fractional coordinates. Each coordinate stays at the
 * target's left or top edge, is centered through CenterRange, or is aligned to the right or bottom
 * edge. Arrange then rounds the coordinates to whole pixels and passes the size through unchanged.
 */
using System;
using System.Drawing;

namespace DevExpress.Utils {
    // Provides methods for arrangement of rectangles in accordance with the specified ContentAlignment value  
    public static class PlacementHelper {
		public static Rectangle Arrange(Size size, Rectangle targetRect, ContentAlignment alignment) {
            double left = GetLeft(size.Width, targetRect, alignment);
            double top = GetTop(size.Height, targetRect, alignment);
			return new Rectangle(new Point(Round(left), Round(top)), size);
		}
		public static Rectangle Arrange(Size size, Rectangle targetRect, ContentAlignment alignment, RoundMode mode) {
            double left = GetLeft(size.Width, targetRect, alignment);
            double top = GetTop(size.Height, targetRect, alignment);
			return new Rectangle(new Point(Round(left, mode), Round(top, mode)), size);
		}
		/// <summary>
		/// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
		/// </summary>
		static int Round(double d) {
			if(d > 0) return (int)(d + 0.5);
			else return (int)(d - 0.5);
        }
        /// <summary>
        /// Whole values are returned unchanged. Otherwise Down subtracts 0.5 and any other mode
        /// adds 0.5 before truncating toward zero, so 2.5 gives 2 with Down and 3 otherwise, and
        /// -2.5 gives -3 with Down and -2 otherwise.
        /// </summary>
        static int Round(double d, RoundMode mode) {
            if (Math.Ceiling(d) == Math.Floor(d)) return (int)d;
            double val = mode == RoundMode.Down ? -0.5 : 0.5;
            return (int)(d + val);
        }
        /// <summary>
        /// Example: a target starting at 10 with length 100 and content of 30 gives 10 + (100 - 30)
        /// * 0.5 = 45.
        /// </summary>
        static double CenterRange(double targetStart, double targetRange, double range) {
			return targetStart + (targetRange - range) * 0.5;
		}
		static Size GetSize(Rectangle targetRect, ContentAlignment alignment) {
			double w = targetRect.Width;
			double h = targetRect.Height;
			switch(alignment) {
				case ContentAlignment.TopCenter: 
				case ContentAlignment.BottomCenter:
					h *= 0.5f;
					break;
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleRight:
					w *= 0.5f;
					break;
			}
			return new Size(Round(w), Round(h));
		}
		/// <summary>
		/// Left-aligned values keep the target's left edge; for TopRight with a target spanning 10
		/// to 110 and a width of 30, left is 110 - 30 = 80.
		/// </summary>
		static double GetLeft(double width, Rectangle targetRect, ContentAlignment alignment) {
			double left = targetRect.Left;
			switch(alignment) {
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					left = CenterRange(targetRect.Left, targetRect.Width, width);
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					left = targetRect.Right - width;
					break;
			}
			return left;
		}
		static double GetTop(double height, Rectangle targetRect, ContentAlignment alignment) {
			double top = targetRect.Top;
			switch(alignment) {
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					top = CenterRange(targetRect.Top, targetRect.Height, height);
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					top = targetRect.Bottom - height;
					break;
			}
			return top;
		}
	}
}
