/*
 * Paints a rating context button one glyph at a time. For each rating rectangle it works out the
 * glyph's rating index, tries the hover rendering first and falls back to the rating rendering.
 * Partially filled glyphs are cut into filled and empty pieces through the view info's helper.
 * Every piece ends up in DrawRatingGlyphCore, which picks plain, color-matrix or animated drawing
 * from the view info's animation and opacity state. For sequence animation, DrawItemCore captures
 * the per-glyph opacities before any glyph is drawn.
 */
namespace DevExpress.Utils {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using DevExpress.XtraEditors;

	public class RatingContextButtonPainter : ContextItemPainter {
		public RatingContextButtonPainter(RatingContextButtonViewInfo viewInfo) : base(viewInfo) {
		}
		public List<float> RatingOpacities { get; private set; }
		protected override void DrawItemCore(ContextItemCollectionInfoArgs info) {
			base.DrawItemCore(info);
			if (ItemInfo.GetAnimationType() == ContextAnimationType.SequenceAnimation)
				RatingOpacities = ItemInfo.ViewInfo.GetCurrentOpacities();
			DrawRatingButton(info, ItemInfo.IsAnimated);
		}
		protected virtual void DrawRatingButton(ContextItemCollectionInfoArgs info, bool animated) {
			int reversedIndex;
			// -2 means no hover: floored it gives intHot -2 with no fraction, so DrawHotRatingItem
			// matches no index and every glyph takes the normal path. A hit value is one-based, so
			// subtracting one makes it comparable to zero-based glyph indexes.
			decimal hotValue = -2;
			if (ItemInfo.HitInfo != null && ItemInfo.HitInfo is RatingContextButtonHitInfo)
				hotValue = Convert.ToDecimal(((RatingContextButtonHitInfo)ItemInfo.HitInfo).RatingHitValue) - decimal.One;
			for (int i = 0; i < ItemInfo.RatingRects.Count; i++) {
				reversedIndex = i;
				// Rectangles are in screen order. Vertical layouts and right-to-left horizontal
				// layouts number glyphs from the far end, so with five rectangles, rectangle 0
				// draws glyph 4.
				if (Button.Orientation == System.Windows.Forms.Orientation.Vertical)
					reversedIndex = ItemInfo.RatingRects.Count - 1 - i;
				else
					reversedIndex = ItemInfo.IsRightToLeft ? ItemInfo.RatingRects.Count - 1 - i : i;
				DrawRatingItem(info, ItemInfo.RatingRects[i], reversedIndex, hotValue);
			}
		}
		void DrawRatingItem(ContextItemCollectionInfoArgs info, Rectangle itemRect, int index, decimal hotValue) {
			// Hover drawing wins; the normal drawing runs only when DrawHotRatingItem returns
			// false.
			if (DrawHotRatingItem(info, itemRect, index, ItemInfo.Rating, hotValue))
				return;
			DrawNormalStateItem(info, index, ItemInfo.Rating, itemRect);
		}
		protected virtual void DrawNormalStateItem(ContextItemCollectionInfoArgs info, int index, decimal rating, Rectangle itemRect) {
			// Source rectangle in glyph coordinates: the item's width, which can be narrower than
			// the glyph image, and the glyph's full height.
			Rectangle glyphRect = new Rectangle(Point.Empty, new Size(itemRect.Width, ItemInfo.Glyph.Size.Height));
			int intRating = Convert.ToInt32(decimal.Floor(rating));
			decimal fractionPart = rating - intRating;
			// Example: rating 2.5 gives intRating 2 and fraction 0.5. Glyphs 0 and 1 are checked,
			// glyph 2 is split half checked and half plain, and glyphs 3 and up are plain.
			if (rating == decimal.Zero) {
				DrawRatingGlyphCore(info, ItemInfo.Glyph, itemRect, glyphRect, index);
			}
			else if (index <= intRating - 1) {
				DrawRatingGlyphCore(info, ItemInfo.CheckedGlyph, itemRect, glyphRect, index);
			}
			else if (fractionPart > decimal.Zero && index == intRating) {
				Rectangle glyphRatingRect = Rectangle.Empty;
				Rectangle glyphNormalRect = Rectangle.Empty;
				// An item narrower than the glyph image means the glyph is clipped, so the helper
				// allows for the hidden width; otherwise the fraction is cut straight from the
				// visible source rectangle.
				if (glyphRect.Width < ItemInfo.Glyph.Size.Width) {
					List<Rectangle> rects = ItemInfo.Helper.CalcPartialRatingAndNormalRects(itemRect, glyphRect, fractionPart);
					glyphRatingRect = rects[0];
					glyphNormalRect = rects[1];
				}
				else {
					glyphRatingRect = ItemInfo.Helper.CalcFractionRect(glyphRect, fractionPart);
					glyphNormalRect = ItemInfo.Helper.CalcNotFractionRect(glyphRect, glyphRatingRect);
				}
				// Either piece can be Rectangle.Empty and is then skipped; for example, a fully
				// filled clipped glyph has no normal piece. Each source piece is shifted by the
				// item location to get its destination.
				if (glyphRatingRect != Rectangle.Empty) {
					Rectangle itemRatingRect = ItemInfo.Helper.OffsetRect(glyphRatingRect, itemRect.Location);
					DrawRatingGlyphCore(info, ItemInfo.CheckedGlyph, itemRatingRect, glyphRatingRect, index);
				}
				if (glyphNormalRect != Rectangle.Empty) {
					Rectangle itemStandardRect = ItemInfo.Helper.OffsetRect(glyphNormalRect, itemRect.Location);
					DrawRatingGlyphCore(info, ItemInfo.Glyph, itemStandardRect, glyphNormalRect, index);
				}
			}
			else {
				DrawRatingGlyphCore(info, ItemInfo.Glyph, itemRect, glyphRect, index);
			}
		}
		protected virtual bool DrawHotRatingItem(ContextItemCollectionInfoArgs info, Rectangle itemRect, int index, decimal rating, decimal hotValue) {
			Rectangle glyphRect = new Rectangle(Point.Empty, new Size(itemRect.Width, ItemInfo.Glyph.Height));
			int intRating = Convert.ToInt32(decimal.Floor(rating));
			decimal fractionPart = rating - intRating;
			int intHot = Convert.ToInt32(decimal.Floor(hotValue));
			decimal fractionHotPart = hotValue - intHot;
			// Example: hit value 3.5 gives hotValue 2.5, so glyphs 0 to 2 take the hover glyph and
			// glyph 3 is half hover.
			if (index <= intHot) {
				DrawRatingGlyphCore(info, ItemInfo.HoverGlyph, itemRect, glyphRect, index);
				return true;
			}
			if (fractionHotPart > decimal.Zero && index == intHot + 1) {
				Rectangle hotRect = ItemInfo.Helper.GetGlyphHotRect(itemRect, glyphRect, fractionHotPart);
				Rectangle itemHotRect = ItemInfo.Helper.OffsetRect(hotRect, itemRect.Location);
				DrawRatingGlyphCore(info, ItemInfo.HoverGlyph, itemHotRect, hotRect, index);
				// For Half precision, or for Exact on a glyph that is not the partially rated one,
				// the rest of the glyph is drawn with the image GetCurrentImage picks for this
				// index.
				if (Button.FillPrecision == RatingItemFillPrecision.Half ||
				   (Button.FillPrecision == RatingItemFillPrecision.Exact && index != intRating)) {
					Rectangle glyphNotFractionRect = ItemInfo.Helper.CalcNotFractionRect(glyphRect, hotRect);
					Rectangle itemNotFractionRect = ItemInfo.Helper.OffsetRect(glyphNotFractionRect, itemRect.Location);
					Image checkedGlyph = ItemInfo.GetCurrentImage(index, intRating, fractionHotPart);
					DrawRatingGlyphCore(info, checkedGlyph, itemNotFractionRect, glyphNotFractionRect, index);
					return true;
				}
				// Exact precision on the partially rated glyph must show both the hover part and
				// any rating that reaches past it.
				if (Button.FillPrecision == RatingItemFillPrecision.Exact && index == intRating) {
					DrawHotRatingItemWithExactValue(info, itemRect, glyphRect, fractionPart, fractionHotPart, hotRect, index);
					return true;
				}
			}
			// Reached with no hover, for glyphs past the hover, or with a precision other than
			// Half or Exact. In that last case the hover part is already drawn and the normal
			// drawing is painted after it.
			return false;
		}
		protected virtual void DrawHotRatingItemWithExactValue(ContextItemCollectionInfoArgs info, Rectangle itemRect, Rectangle glyphRect, decimal ratingFraction, decimal hotFraction, Rectangle glyphHotRect, int index) {
			Rectangle glyphEmptyRect;
			// If the rating reaches further into the glyph than the hover, the band between the
			// two edges is drawn checked and only the rest is plain. Otherwise everything past the
			// hover edge is plain. The helper returns the rating band first and the plain band
			// second.
			if (ratingFraction > hotFraction) {
				// The rating fraction is measured on the full glyph image, not on the possibly
				// clipped source rectangle.
				Rectangle rect = new Rectangle(Point.Empty, ItemInfo.Glyph.Size);
				Rectangle glyphRatingFractionRect = ItemInfo.Helper.CalcFractionRect(rect, ratingFraction);
				if (glyphRatingFractionRect.Right > glyphRect.Right)
					glyphRect.Width -= glyphRatingFractionRect.Width - glyphRect.Width;
				List<Rectangle> rectangles = ItemInfo.Helper.CalcGlyphRatingAndEmptySection(glyphRect, glyphHotRect, glyphRatingFractionRect);
				Rectangle glyphRatingRect = rectangles[0];
				glyphEmptyRect = rectangles[1];
				Rectangle ratingItemRect = ItemInfo.Helper.OffsetRect(glyphRatingRect, itemRect.Location);
				DrawRatingGlyphCore(info, ItemInfo.CheckedGlyph, ratingItemRect, glyphRatingRect, index);
			}
			else {
				glyphEmptyRect = ItemInfo.Helper.CalcGlyphEmptySection(glyphRect, glyphHotRect);
			}
			Rectangle glyphEmptyItemRect = ItemInfo.Helper.OffsetRect(glyphEmptyRect, itemRect.Location);
			DrawRatingGlyphCore(info, ItemInfo.Glyph, glyphEmptyItemRect, glyphEmptyRect, index);
		}
		protected virtual void DrawRatingGlyphCore(ContextItemCollectionInfoArgs info, Image glyph, Rectangle itemRect, Rectangle glyphRect, int index) {
			// Without animation, colorizing always goes through the color matrix. Otherwise a
			// plain draw happens only at exactly full opacity, and any other opacity goes through
			// the color matrix.
			if (!ItemInfo.IsAnimated) {
				if (ItemInfo.AllowGlyphColorize) {
					info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, itemRect, glyphRect, ItemInfo.GetImageColorMatrix());
					return;
				}
				else {
					if (ItemInfo.Opacity == 1f) {
						info.Cache.Paint.DrawImage(info.Graphics, glyph, itemRect, glyphRect, (ImageAttributes)null);
						return;
					}
					else {
						info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, itemRect, glyphRect, ItemInfo.GetImageColorMatrix());
						return;
					}
				}
			}
			DrawAnimatedRatingGlyph(info, glyph, itemRect, glyphRect, index);
		}
		protected virtual void DrawAnimatedRatingGlyph(ContextItemCollectionInfoArgs info, Image glyph, Rectangle itemRect, Rectangle glyphRect, int index) {
			// A fully transparent item draws nothing in any animation mode.
			if (ItemInfo.Opacity == 0) return;
			if (ItemInfo.GetAnimationType() == ContextAnimationType.OpacityAnimation)
				info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, itemRect, glyphRect, ItemInfo.GetImageColorMatrix());
			if (ItemInfo.GetAnimationType() == ContextAnimationType.OutAnimation) {
				// Maps the glyph index back to its rectangle with the same reversal
				// DrawRatingButton applied, so each glyph animates from its own starting
				// rectangle.
				Rectangle initialRatingRect = ItemInfo.RatingRects[ItemInfo.IsRightToLeft && Button.Orientation == System.Windows.Forms.Orientation.Horizontal || Button.Orientation == System.Windows.Forms.Orientation.Vertical ?
					ItemInfo.RatingRects.Count - 1 - index : index];
				RectangleF ratingAnimatedRect = ItemInfo.GetAnimatedRect(itemRect, initialRatingRect);
				// The three points are the upper-left, upper-right and lower-left corners of the
				// destination, which lets the GDI+ point overload scale the glyph into the
				// fractional animated rectangle.
				PointF[] destRectPara = {new PointF(ratingAnimatedRect.X, ratingAnimatedRect.Y),
					new PointF(ratingAnimatedRect.Right, ratingAnimatedRect.Y),
					new PointF(ratingAnimatedRect.X, ratingAnimatedRect.Bottom)};
				info.Cache.Paint.DrawImageWithColorMatrix(info.Graphics, glyph, destRectPara, (RectangleF)glyphRect, ItemInfo.GetImageColorMatrix());
			}
			if (ItemInfo.GetAnimationType() == ContextAnimationType.SequenceAnimation) {
				// Opacities are captured in DrawItemCore and indexed by glyph index, not rectangle
				// position; without them nothing is drawn.
				if (RatingOpacities == null) return;
				info.Cache.Paint.DrawImage(info.Graphics, glyph, itemRect, glyphRect, ItemInfo.GetRatingAnimatedImageAttributes(RatingOpacities[index]));
			}
		}
		RatingContextButton Button { get { return ItemInfo.Item; } }
		/// <summary>
		/// Hides the base property with a cast that yields null when the base view info is of
		/// another type; Button depends on it.
		/// </summary>
		public new RatingContextButtonViewInfo ItemInfo { get { return base.ItemInfo as RatingContextButtonViewInfo; } }
	}
	public class OverflowContextButton : ContextButton {
		public OverflowContextButton()
			: base() {
		}
	}
}
