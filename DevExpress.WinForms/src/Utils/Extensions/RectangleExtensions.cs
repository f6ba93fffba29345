/*
 * Geometry helpers over the Rectangle struct that return adjusted copies: corner points,
 * centering, per-side slices, padding inflate and deflate, right-to-left mirroring and a screen
 * working-area shift. Because Rectangle is a value type, each method edits or builds a local copy
 * and never changes the caller's rectangle. Halving and centering use integer division, which
 * truncates toward zero.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils.Extensions {
    public static class RectangleExtensions {
        public static Point LeftTop(this Rectangle @this) {
            return new Point(@this.Left, @this.Top);
        }
        public static Point LeftBottom(this Rectangle @this) {
            return new Point(@this.Left, @this.Bottom);
        }
        public static Point RightTop(this Rectangle @this) {
            return new Point(@this.Right, @this.Top);
        }
        public static Point RightBottom(this Rectangle @this) {
            return new Point(@this.Right, @this.Bottom);
        }
        public static Rectangle GetCenterRect(this Rectangle @this, Size size) {
            return GetCenterRect(@this, size.Width, size.Height);
        }
        /// <summary>
        /// Centers a rectangle of the given size inside this one; for X=10, Width=100 and width 30
        /// the left edge is 10 + 70/2 = 45. A larger inner size gives a negative offset, so the
        /// result overhangs both sides.
        /// </summary>
        public static Rectangle GetCenterRect(this Rectangle @this, int width, int height) {
            return new Rectangle(@this.X + (@this.Width - width) / 2, @this.Y + (@this.Height - height) / 2, width, height);
        }
        public static Rectangle WithInflate(this Rectangle @this, int width, int height) {
            return Rectangle.Inflate(@this, width, height);
        }
        public static Rectangle WithX(this Rectangle @this, int x) {
            return new Rectangle(x, @this.Y, @this.Width, @this.Height);
        }
        public static Rectangle WithY(this Rectangle @this, int y) {
            return new Rectangle(@this.X, y, @this.Width, @this.Height);
        }
        public static Rectangle WithWidth(this Rectangle @this, int width) {
            return new Rectangle(@this.X, @this.Y, width, @this.Height);
        }
        public static Rectangle WithHeight(this Rectangle @this, int height) {
            return new Rectangle(@this.X, @this.Y, @this.Width, height);
        }
        public static Rectangle WithOffset(this Rectangle @this, Point point) {
            return WithOffset(@this, point.X, point.Y);
        }
        public static Rectangle WithOffset(this Rectangle @this, int x, int y) {
            @this.Offset(x, y);
            return @this;
        }
        public static Rectangle TopHalfRect(this Rectangle @this) {
            return WithHeight(@this, @this.Height / 2);
        }
        /// <summary>
        /// For an odd height such as 11 both halves get 5 rows: the bottom half starts at Y+5 and
        /// ends at Y+10, so the last row is left out.
        /// </summary>
        public static Rectangle BottomHalfRect(this Rectangle @this) {
            int halfHeight = @this.Height / 2; 
            return WithHeight(WithOffset(@this, 0, halfHeight), halfHeight);
        }
        public static Rectangle LeftBoundRect(this Rectangle @this, int width) {
            return new Rectangle(@this.X, @this.Y, width, @this.Height);
        }
        public static Rectangle TopBoundRect(this Rectangle @this, int height) {
            return new Rectangle(@this.X, @this.Y, @this.Width, height);
        }
        /// <summary>
        /// Slices anchored to the right or bottom edge start at Right - width or Bottom - height so
        /// they end flush with this rectangle.
        /// </summary>
        public static Rectangle RightBoundRect(this Rectangle @this, int width) {
            return new Rectangle(@this.Right - width, @this.Y, width, @this.Height);
        }
        public static Rectangle BottomBoundRect(this Rectangle @this, int height) {
            return new Rectangle(@this.X, @this.Bottom - height, @this.Width, height);
        }
        /// <summary>
        /// Keeps X and Width and vertically centers the given height; for Y=0, Height=20 and height
        /// 8 the new Y is 6.
        /// </summary>
        public static Rectangle WithHightInflate(this Rectangle @this, int height) {
            return new Rectangle(@this.X, @this.Y + ((@this.Height - height) / 2), @this.Width, height);
        }
        /// <summary>
        /// Grows each side by its padding: Padding(2,3,4,5) moves X by -2 and Y by -3 and adds 6 to
        /// Width and 8 to Height.
        /// </summary>
        public static Rectangle WithInflate(this Rectangle @this, Padding padding) {
            var result = @this;
            result.Offset(-padding.Left, -padding.Top);
            result.Width += padding.Horizontal;
            result.Height += padding.Vertical;
            return result;
        }
        public static Rectangle WithDeflate(this Rectangle @this, Padding padding) {
            var result = @this;
            result.Offset(padding.Left, padding.Top);
            result.Width -= padding.Horizontal;
            result.Height -= padding.Vertical;
            return result;
        }
        public static Rectangle WithMinimumSize(this Rectangle @this, Size minSize) {
            var result = @this;
            result.Width = Math.Max(result.Width, minSize.Width);
            result.Height = Math.Max(result.Height, minSize.Height);
            return result;
        }
        public static Point GetPivot(this Rectangle @this) {
            return new Point(@this.X + (@this.Width / 2), @this.Y + (@this.Height / 2));
        }
        /// <summary>
        /// Same arithmetic as WithDeflate, written through X and Y instead of Offset; padding
        /// larger than the size gives a negative width or height.
        /// </summary>
        public static Rectangle ApplyPadding(this Rectangle @this, Padding padding) {
            var result = @this;
            result.X += padding.Left;
            result.Y += padding.Top;
            result.Width -= padding.Horizontal;
            result.Height -= padding.Vertical;
            return result;
        }
        /// <summary>
        /// Mirrors the horizontal position inside boundRect: with bounds X=0, Width=100 and a
        /// rectangle at X=10, Width=20, the new X is 100 - 30 + 0 = 70.
        /// </summary>
        public static Rectangle GetRTLRect(this Rectangle @this, Rectangle boundRect) {
            var result = @this;
            result.X = boundRect.Right - @this.Right + boundRect.X;
            return result;
        }
        /// <summary>
        /// The result is relative to boundRect's origin, since boundRect.X and Y are not added.
        /// </summary>
        public static Rectangle AlignWith(this Rectangle @this, Rectangle boundRect) {            
            var x = (boundRect.Width - @this.Width) / 2;
            var y = (boundRect.Height - @this.Height) / 2;
            return new Rectangle(x, y, @this.Width, @this.Height);
        }
        /// <summary>
        /// Shifts by the gap between the screen's bounds and its working area; with a 40-pixel
        /// taskbar on the left, working-area X is 40, so X=100 becomes 60.
        /// </summary>
        public static Rectangle ToWorkspaceRect(this Rectangle @this) {
            var workingArea = Screen.GetWorkingArea(@this);
            var boundsArea = Screen.GetBounds(@this);
            return new Rectangle(boundsArea.X + @this.X - workingArea.X, boundsArea.Y + @this.Y - workingArea.Y, @this.Width, @this.Height);
        }
    }   
}
