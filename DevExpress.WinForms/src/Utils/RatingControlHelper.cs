/*
 * Holds the geometry for rating glyphs, given an orientation, a right-to-left flag, a
 * reversed-direction flag and a glyph size. Horizontally a glyph fills from its left edge when
 * IsRightToLeft equals IsDirectionReversed, and from its right edge otherwise. Vertically it fills
 * from the bottom unless IsDirectionReversed is set. Two hit-test methods turn a pointer position
 * into a fractional rating value. The rectangle methods split a glyph's source rectangle into
 * filled, hover and empty pieces in glyph coordinates, and OffsetRect then moves each piece to the
 * item.
 */
namespace DevExpress.Utils {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public class RatingControlHelper : IDisposable {
		private Orientation orientation;
		private bool isRightToLeft;
		private bool isDirectionReversed;
		private Size glyphSize;
		public RatingControlHelper(Orientation orientation, bool isRightToLeft, Size glyphSize, bool isDirectionReversed) {
			this.orientation = orientation;
			this.glyphSize = glyphSize;
			this.isRightToLeft = isRightToLeft;
			this.isDirectionReversed = isDirectionReversed;
		}
		public RatingControlHelper() : this(Orientation.Horizontal, false, Size.Empty, false) { }
		/// <summary>
		/// The helper holds only value fields, so Dispose has nothing to release.
		/// </summary>
		void IDisposable.Dispose() { }
		public Orientation RatingOrientation { get { return orientation; } set { orientation = value; } }
		public Size GlyphSize { get { return glyphSize; } set { glyphSize = value; } }
		public bool IsRightToLeft { get { return isRightToLeft; } set { isRightToLeft = value; } }
		public bool IsDirectionReversed { get { return isDirectionReversed; } set { isDirectionReversed = value; } }
		/// <summary>
		/// value is the one-based rating of the glyph under the point. The rectangle is narrowed to
		/// the glyph width, and a point in the half nearer the fill's starting edge lowers the
		/// value by 0.5. Example: filling from the left, a glyph at X 40 with width 20, point X 45
		/// and value 3 give 2.5.
		/// </summary>
		public virtual decimal GetRatingRectHalfValue(Rectangle ratingRect, Point point, decimal value) {
			ratingRect = new Rectangle(ratingRect.Location, new Size(GlyphSize.Width, ratingRect.Height));
			Rectangle rect;
			if (RatingOrientation == Orientation.Horizontal) {
				int x = (IsRightToLeft == IsDirectionReversed) ? ratingRect.X :
					ratingRect.Right - ratingRect.Width / 2;
				rect = new Rectangle(new Point(x, ratingRect.Y), new Size(ratingRect.Width / 2, ratingRect.Height));
			}
			else {
				int y = IsDirectionReversed ? ratingRect.Y :
					ratingRect.Bottom - ratingRect.Height / 2;
				rect = new Rectangle(new Point(ratingRect.X, y), new Size(ratingRect.Width, ratingRect.Height / 2));
			}
			if (rect.Contains(point))
				value -= 0.5m;
			return value;
		}
		/// <summary>
		/// The containment test uses the full rectangle, before it is narrowed to the glyph width.
		/// The point's distance to the glyph's far edge, as a share of the glyph's size, is
		/// subtracted. Example: a glyph at X 40 with width 20 filling from the left, point X 45 and
		/// value 3 give 3 − 15/20 = 2.25.
		/// </summary>
		public virtual decimal GetRatingRectExactValue(Rectangle ratingRect, Point point, decimal value) {
			if (!ratingRect.Contains(point)) return value;
			ratingRect = new Rectangle(ratingRect.Location, new Size(GlyphSize.Width, ratingRect.Height));
			if (RatingOrientation == Orientation.Horizontal) {
				decimal offset = (IsRightToLeft == IsDirectionReversed) ? (ratingRect.Right - point.X) : (point.X -
					ratingRect.Left);
				value -= offset / ratingRect.Width;
			}
			else {
				decimal offset = !IsDirectionReversed ? (point.Y - ratingRect.Top) : (ratingRect.Bottom - point.Y);
				value -= offset / ratingRect.Height;
			}
			return value;
		}
		/// <summary>
		/// Cuts the filled share from the fill's starting edge. Convert.ToInt32 rounds the decimal
		/// product to the nearest integer, with halves going to even. Example: width 20 and
		/// fraction 0.25, filling from the right, give a 5-pixel strip starting at Right − 5.
		/// </summary>
		public virtual Rectangle CalcFractionRect(Rectangle rect, decimal fraction) {
			Rectangle fractionRect;
			if (RatingOrientation == Orientation.Horizontal) {
				int width = Convert.ToInt32(fraction * rect.Width);
				int x = (IsRightToLeft == IsDirectionReversed) ? rect.X : rect.Right - width;
				fractionRect = new Rectangle(new Point(x, rect.Y), new Size(width, rect.Height));
			}
			else {
				int height = Convert.ToInt32(fraction * rect.Height);
				int y = !IsDirectionReversed ? rect.Bottom - Convert.ToInt32(fraction * rect.Height) : rect.Y;
				fractionRect = new Rectangle(new Point(rect.X, y), new Size(rect.Width, height));
			}
			return fractionRect;
		}
		/// <summary>
		/// Returns what is left of rect after fractionRect is taken from the fill's starting edge.
		/// Only fractionRect's size is used, so it must have been cut from the same edge of the
		/// same rect.
		/// </summary>
		public virtual Rectangle CalcNotFractionRect(Rectangle rect, Rectangle fractionRect) {
			Rectangle normalRect;
			if (RatingOrientation == Orientation.Horizontal) {
				int x = (IsRightToLeft == IsDirectionReversed) ? rect.X + fractionRect.Width : rect.X;
				normalRect = new Rectangle(new Point(x, rect.Y), new Size(rect.Width - fractionRect.Width, rect.Height));
			}
			else {
				int y = !IsDirectionReversed ? rect.Y : rect.Y + fractionRect.Height;
				normalRect = new Rectangle(new Point(rect.X, y), new Size(rect.Width, rect.Height - fractionRect.Height));
			}
			return normalRect;
		}
		/// <summary>
		/// Measures the hover fraction on the full glyph placed at the origin. If, once placed at
		/// the item location, it would run past the item's right edge, its width is reduced by the
		/// glyph width lost to clipping.
		/// </summary>
		public virtual Rectangle GetGlyphHotRect(Rectangle itemRect, Rectangle glyphRect, decimal hotFraction) {
			Rectangle glyph = new Rectangle(Point.Empty, GlyphSize);
			Rectangle fractionRect = CalcFractionRect(glyph, hotFraction);
			Rectangle offsetRect = OffsetRect(fractionRect, itemRect.Location);
			int offset = (offsetRect.Right > itemRect.Right) ? GlyphSize.Width - glyphRect.Width : 0;
			Rectangle hotRect = new Rectangle(fractionRect.Location, new Size(fractionRect.Width - offset, fractionRect.Height));
			return hotRect;
		}
		/// <summary>
		/// Rectangle is a value type, so the argument stays unchanged and a moved copy is returned.
		/// </summary>
		public virtual Rectangle OffsetRect(Rectangle rect, Point offset) {
			Rectangle rectangle = rect;
			rectangle.Offset(offset);
			return rectangle;
		}
		/// <summary>
		/// Returns the rating band first and the empty band second. The rating band runs from the
		/// hover edge to the rating fraction's edge, and the empty band from there to the glyph's
		/// end. Example: a 20-wide glyph filling from the left, hover 0–5 and rating 0–15 give
		/// rating 5–15 and empty 15–20. The painter reads the two items by position.
		/// </summary>
		public virtual List<Rectangle> CalcGlyphRatingAndEmptySection(Rectangle glyphRect, Rectangle glyphHotRect, Rectangle glyphRatingRect) {
			Size size;
			Rectangle glyphRatingRectangle = Rectangle.Empty;
			Rectangle glyphEmptyRectangle = Rectangle.Empty;
			List<Rectangle> rectangles = new List<Rectangle>();
			if (RatingOrientation == Orientation.Horizontal) {
				if (IsRightToLeft == IsDirectionReversed) {
					size = new Size(glyphRatingRect.Right - glyphHotRect.Right, glyphRect.Height);
					glyphRatingRectangle = new Rectangle(new Point(glyphHotRect.Right, glyphRect.Y), size);
					size = new Size(glyphRect.Right - glyphRatingRectangle.Right, glyphRect.Height);
					glyphEmptyRectangle = new Rectangle(new Point(glyphRatingRectangle.Right, glyphRect.Y), size);
				}
				else {
					size = new Size(glyphHotRect.Left - glyphRatingRect.Left, glyphRect.Height);
					glyphRatingRectangle = new Rectangle(glyphRatingRect.Location, size);
					size = new Size(glyphRatingRectangle.Left - glyphRect.Left, glyphRect.Height);
					glyphEmptyRectangle = new Rectangle(glyphRect.Location, size);
				}
			}
			if (RatingOrientation == Orientation.Vertical) {
				if (!IsDirectionReversed) {
					size = new Size(glyphRect.Width, glyphHotRect.Top - glyphRatingRect.Top);
					glyphRatingRectangle = new Rectangle(glyphRatingRect.Location, size);
					size = new Size(glyphRect.Width, glyphRatingRectangle.Top - glyphRect.Top);
					glyphEmptyRectangle = new Rectangle(glyphRect.Location, size);
				}
				else {
					size = new Size(glyphRect.Width, glyphRatingRect.Bottom - glyphHotRect.Bottom);
					glyphRatingRectangle = new Rectangle(new Point(glyphRect.X, glyphHotRect.Bottom), size);
					size = new Size(glyphRect.Width, glyphRect.Bottom - glyphRatingRectangle.Bottom);
					glyphEmptyRectangle = new Rectangle(new Point(glyphRect.X, glyphRatingRectangle.Bottom), size);
				}
			}
			rectangles.Add(glyphRatingRectangle);
			rectangles.Add(glyphEmptyRectangle);
			return rectangles;
		}
		/// <summary>
		/// Covers everything past the hover edge, on the side away from the fill start. Example: a
		/// 20-wide glyph filling from the left with hover 0–5 gives 5–20.
		/// </summary>
		public virtual Rectangle CalcGlyphEmptySection(Rectangle glyphRect, Rectangle glyphHotRect) {
			Size size;
			Rectangle glyphEmptyRectangle;
			if (RatingOrientation == Orientation.Horizontal) {
				if (IsRightToLeft == IsDirectionReversed) {
					size = new Size(glyphRect.Right - glyphHotRect.Right, glyphRect.Height);
					glyphEmptyRectangle = new Rectangle(new Point(glyphHotRect.Right, glyphRect.Y), size);
				}
				else {
					size = new Size(glyphHotRect.Left - glyphRect.Left, glyphRect.Height);
					glyphEmptyRectangle = new Rectangle(glyphRect.Location, size);
				}
			}
			else {
				if (!IsDirectionReversed) {
					size = new Size(glyphRect.Width, glyphHotRect.Top - glyphRect.Top);
					glyphEmptyRectangle = new Rectangle(glyphRect.Location, size);
				}
				else {
					size = new Size(glyphRect.Width, glyphRect.Bottom - glyphHotRect.Bottom);
					glyphEmptyRectangle = new Rectangle(new Point(glyphRect.X, glyphHotRect.Bottom), size);
				}
			}
			return glyphEmptyRectangle;
		}
		/// <summary>
		/// Handles a glyph clipped to glyphRect's narrower width. Returns the rating piece first
		/// and the normal piece second; either can be Rectangle.Empty.
		/// </summary>
		public virtual List<Rectangle> CalcPartialRatingAndNormalRects(Rectangle itemRect, Rectangle glyphRect, decimal ratingFraction) {
			Rectangle glyph = new Rectangle(Point.Empty, GlyphSize);
			Rectangle fractionRect = CalcFractionRect(glyph, ratingFraction);
			Rectangle glyphRatingRect = Rectangle.Empty;
			Rectangle glyphNormalRect = Rectangle.Empty;
			List<Rectangle> rectangles = new List<Rectangle>();
			// If the fraction is narrower than the visible width, the visible part is split;
			// otherwise all of it is rating and the normal piece stays empty. Example: glyph 20,
			// visible 14 and fraction 0.5 give 10 rating and 4 normal.
			if (IsRightToLeft == IsDirectionReversed) {
				glyphRatingRect = fractionRect.Width < glyphRect.Width ? fractionRect : glyphRect;
				if (fractionRect.Width < glyphRect.Width)
					glyphNormalRect = CalcNotFractionRect(glyphRect, fractionRect);
			}
			else {
				// Here the clipped width, glyph width minus visible width, is first taken off the
				// fraction. Example: glyph 20, visible 14 and fraction 0.5 leave 4. If nothing
				// remains, the whole visible part is normal.
				int offset = GlyphSize.Width - glyphRect.Width;
				int fractionWidth = fractionRect.Width - offset;
				Rectangle fraction = new Rectangle(fractionRect.Location, new Size(fractionWidth, fractionRect.Height));
				if (fractionWidth > 0)
					glyphRatingRect = fraction;
				glyphNormalRect = fractionWidth > 0 ?
					CalcNotFractionRect(glyphRect, glyphRatingRect) : glyphRect;
			}
			rectangles.Add(glyphRatingRect);
			rectangles.Add(glyphNormalRect);
			return rectangles;
		}
	}
}
