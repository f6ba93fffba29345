/*
 * Paints a text editor's content: the background, the strips between the content rectangle and the
 * text (mask box) rectangle, context-image hooks, and the text. DrawContent runs the background
 * and base steps first and calls DrawText last, so the text lands on top. DrawTextCore uses the
 * first path that applies: incremental-search highlighting, skipping when field-binding text is
 * shown, glass drawing, value-change animation, or DrawString. DrawString either lays out HTML
 * once and caches the result in the view info's StringInfo, or draws plain text through the
 * appearance. The static IsTextMatch decides how much of the search string matches the displayed
 * text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Text;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Text.Internal;
using DevExpress.XtraEditors.ViewInfo;
using PopupArgs = DevExpress.Utils.PopupArgs;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Skins;

namespace DevExpress.XtraEditors.Drawing {
	public class TextEditPainter : BaseEditPainter {
		/// <summary>
		/// Fills the whole border rectangle when background filling is on, then fills the gaps
		/// around the mask box.
		/// </summary>
		protected virtual void DrawTextBoxArea(ControlGraphicsInfoArgs info) {
			TextEditViewInfo vi = info.ViewInfo as TextEditViewInfo;
			if(vi.FillBackground) {
				info.Cache.Paint.FillRectangle(info.Graphics, vi.PaintAppearance.GetBackBrush(info.Cache), vi.BorderRect);
			}
			DrawEmptyArea(info, vi.MaskBoxRect);
		}
		protected virtual void DrawEmptyArea(ControlGraphicsInfoArgs info, Rectangle maskBoxRect) {
			TextEditViewInfo vi = info.ViewInfo as TextEditViewInfo;
			// Nothing to fill when filling is off, the mask box covers the whole content, or the
			// mask box is empty.
			if(!vi.FillBackground || maskBoxRect == vi.ContentRect || maskBoxRect.IsEmpty) return;
			Brush brush = vi.PaintAppearance.GetBackBrush(info.Cache, vi.Bounds);
			Rectangle rect = vi.ContentRect;
			// Four strips are filled: above, below, left and right of the mask box; the side
			// strips span the full content height. Example: content (0,0,100,20) and mask
			// (5,3,90,14) give a top strip of height 3, a bottom strip at Y 17 of height 3, a left
			// strip of width 5 and a right strip at X 95 of width 5.
			rect.Height = maskBoxRect.Y - vi.ContentRect.Y;
			if(rect.Height > 0) info.Paint.FillRectangle(info.Graphics, brush, rect);
			rect.Y = maskBoxRect.Bottom;
			rect.Height = vi.ContentRect.Bottom - maskBoxRect.Bottom;
			if(rect.Height > 0) info.Paint.FillRectangle(info.Graphics, brush, rect);
			rect = vi.ContentRect;
			rect.Width = maskBoxRect.X - vi.ContentRect.X;
			if(rect.Width>0) info.Paint.FillRectangle(info.Graphics, brush, rect);
			rect = vi.ContentRect;
			rect.X = maskBoxRect.Right;
			rect.Width = vi.ContentRect.Right - maskBoxRect.Right;
			if(rect.Width>0) info.Paint.FillRectangle(info.Graphics, brush, rect);
		}
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			TextEditViewInfo textViewInfo = info.ViewInfo as TextEditViewInfo;
			// When content drawing is off, the text box area is painted here instead, and the
			// context image goes under the base content. When content drawing is on, the context
			// image is drawn after the base content.
			if(!textViewInfo.AllowDrawContent) {
				DrawTextBoxArea(info);
				if(textViewInfo.DrawFocusRect) {
					DrawContextImage(info);
				}
			}
			base.DrawContent(info);
			if(textViewInfo.AllowDrawContent && textViewInfo.DrawFocusRect) {
				DrawContextImage(info);
			}
			DrawText(info);
		}
		/// <summary>
		/// When DrawFocusRect is false, DrawContent skips the context image, so it is drawn during
		/// the focus-rectangle step instead.
		/// </summary>
		protected override void DrawFocusRect(ControlGraphicsInfoArgs info) {
			base.DrawFocusRect(info);
			TextEditViewInfo textViewInfo = info.ViewInfo as TextEditViewInfo;
			if(textViewInfo != null && !textViewInfo.DrawFocusRect) {
				DrawContextImage(info);
			}
		}
		/// <summary>
		/// Empty hook; derived painters draw the context image here.
		/// </summary>
		protected virtual void DrawContextImage(ControlGraphicsInfoArgs info) {
			//nothing
		}
		private Image GetContextImage(ISkinProvider skinProvider, TextEditViewInfo vi, TextEditViewInfoContextImageContainer contextImage, Rectangle bounds, bool useReporitoryItem = true) {
			Image image = null;
			// A selected cell in a focused grid uses the "Selected" state; otherwise the view info
			// state name picks the grid-row SVG palette.
			string state = vi.IsCellSelected && vi.IsGridFocused ? "Selected" : vi.State.ToString();
			if(contextImage != null && contextImage.HasImage) {
				image = contextImage.GetImage(SvgPaletteHelper.GetElementSvgPalette(skinProvider, state, SkinProductId.Grid, GridSkins.SkinGridRow), vi.GInfo.Cache.ScaleFactor);
			}
			else {
				// The container's own image is preferred; without one, the item's
				// ContextImageOptions are used, unless useReporitoryItem is false, which returns
				// null.
				if(!useReporitoryItem) return null;
				image = vi.Item.ContextImageOptions.GetImage(Size.Empty, true, SvgPaletteHelper.GetElementSvgPalette(skinProvider, state, SkinProductId.Grid, GridSkins.SkinGridRow));
			}
			return image;
		}
		private ISkinProvider GetRealLookAndFeelForSvgPalette(TextEditViewInfo vi) {
			return vi.GetRealLookAndFeelForSvgPalette();
		}
		protected virtual void DrawAnimatedContextImage(GraphicsCache cache, TextEditViewInfo vi, Rectangle r) {
			bool allowGlyphSkinning = vi.Item.GetAllowGlyphSkinning();
			Color foreColor = vi.Appearance.GetForeColor();
			// Cross-fades two images: the previous one fades out over the first half of the frame
			// value and the current one fades in over the second half. For example, at 0.75 the
			// first opacity is 0 and the second is 0.5.
			float currf = vi.Item.ImageChangingAnimationProvider.CurrentFrame;
			float firstImageOpacity = Math.Max(0f, 1 - currf * 2);
			float secondImageOpacity = Math.Min(1, currf * 2 - 1);
			Image firstContextImage = vi.Item.GetPrevContextImage();
			if(firstContextImage != null) {
				ColorMatrix matrix = GetAnimatedColorMatrix(allowGlyphSkinning, foreColor, firstImageOpacity);
				cache.Paint.DrawImageWithColorMatrix(cache.Graphics, firstContextImage, r,
					new Rectangle(Point.Empty, firstContextImage.Size), matrix);
			}
			if(vi.ContextImage != null) {
				ColorMatrix matrix = GetAnimatedColorMatrix(allowGlyphSkinning, foreColor, secondImageOpacity);
				cache.Paint.DrawImageWithColorMatrix(cache.Graphics, vi.ContextImage, r,
					new Rectangle(Point.Empty, vi.ContextImage.Size), matrix);
			}
		}
		/// <summary>
		/// With glyph skinning, the image is tinted with the fore color at alpha 255 times opacity,
		/// so 0.5 gives 127; otherwise only opacity is applied.
		/// </summary>
		protected internal ColorMatrix GetAnimatedColorMatrix(bool allowGlyphSkinning, Color foreColor, float opacity) {
			if(allowGlyphSkinning) {
				return DevExpress.Utils.Drawing.ImageColorizer.GetColorMatrix(foreColor, (int)(255f * opacity));
			}
			else {
				return DevExpress.Utils.Drawing.ImageColorizer.GetOpacityColorMatrix(opacity);
			}
		}
		internal bool IsTextMatch(TextEditViewInfo viewInfo, out int containsIndex, out int matchedLength) {
			return IsTextMatch(viewInfo.DisplayText, viewInfo.MatchedString, viewInfo.MatchedStringUseContains,
				viewInfo.MatchedStringAllowPartial, out containsIndex, out matchedLength);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsTextMatch(string sourceText, string matchedText, bool allowContains, bool allowPartial, out int containsIndex, out int matchedLength) {
			containsIndex = 0;
			string baseText = sourceText;
			string startsText = matchedText;
			matchedLength = startsText.Length;
			if(baseText == startsText) return true;
			if(BaseEdit.StringStartsWidth(baseText, startsText, true)) {
				return true;
			}
			if(allowContains) { 
				containsIndex = baseText.IndexOf(startsText, StringComparison.CurrentCultureIgnoreCase);
				if(containsIndex > -1) return true;
			}
			if(allowPartial) {
				// Drops one trailing character per pass and retries both checks: "Bern" is tried
				// as "Bern", "Ber", "Be", then "B". The loop ends when the length reaches 0.
				while(matchedLength > 0) {
					startsText = startsText.Substring(0, matchedLength);
					if(BaseEdit.StringStartsWidth(baseText, startsText, true)) return true;
					if(allowContains){ 
						containsIndex = baseText.IndexOf(startsText, StringComparison.CurrentCultureIgnoreCase);
						if(containsIndex > -1) return true;
					}				
					matchedLength--;
				}
			}
			containsIndex = -1;
			return false;
		}
		protected virtual bool CheckAllowDrawMatchedText(TextEditViewInfo textInfo, string displayText) {
			// HTML text that contains a tag opener is not highlighted and falls back to normal
			// drawing.
			if(textInfo.AllowHtmlString && displayText.Contains("<")) return false;
			return true;
		}
		/// <summary>
		/// Returns true only when it has drawn the text, so the caller must not draw it again.
		/// </summary>
		internal bool CheckDrawMatchedText(ControlGraphicsInfoArgs info, string displayText) {
			TextEditViewInfo textInfo = (info.ViewInfo as TextEditViewInfo);
			Rectangle maskInfo = textInfo.MaskBoxRect;
			if(textInfo.HasMatchedString && CheckAllowDrawMatchedText(textInfo, displayText)) {
				// Explicit matched ranges take priority over string matching.
				if(textInfo.MatchedRanges != null) {
					DrawMatchedRanges(info, displayText);
					return true;
				}
				string baseText = displayText.ToLower();
				string startsText = textInfo.MatchedString.ToLower();
				string drawText = textInfo.MatchedString;
				int containsIndex, matchedLength;
				if(IsTextMatch(textInfo, out containsIndex, out matchedLength)) {
					// Only the matched prefix of the search string is highlighted, and
					// containsIndex is forced to -1 when contains matching is disabled.
					drawText = drawText.Substring(0, matchedLength);
					if(!textInfo.MatchedStringUseContains) containsIndex = -1;
					DrawMatchedString(info, maskInfo, displayText, drawText, textInfo.PaintAppearance,
						textInfo.IsInvertIncrementalSearchString, containsIndex);
					return true;
				}
			}
			return false;
		}
		protected virtual void DrawMatchedRanges(ControlGraphicsInfoArgs info, string displayText) {
			TextEditViewInfo textInfo = (info.ViewInfo as TextEditViewInfo);
			AppearanceDefault highlightApp = LookAndFeelHelper.GetHighlightSearchAppearance(textInfo.LookAndFeel, !textInfo.UseHighlightSearchAppearance);
			info.Cache.Paint.DrawMultiColorString(info.Cache, textInfo.MaskBoxRect, displayText,
				textInfo.MatchedRanges,
				textInfo.PaintAppearance, textInfo.PaintAppearance.GetTextOptions().GetStringFormat(info.ViewInfo.DefaultTextOptions),
				highlightApp.ForeColor, highlightApp.BackColor,
				textInfo.IsInvertIncrementalSearchString);
		}
		protected virtual void DrawText(ControlGraphicsInfoArgs info) {
			TextEditViewInfo textInfo = info.ViewInfo as TextEditViewInfo;
			string displayText = textInfo.DisplayText;
			DrawTextCore(info, textInfo, displayText);
		}
		internal virtual void DrawTextCore(ControlGraphicsInfoArgs info, TextEditViewInfo vi, string displayTextToDrawText) {
			// Nothing is drawn when text drawing is off or the mask box is empty; each branch
			// below returns once it has drawn.
			if(vi.AllowDrawText) {
				if(!vi.MaskBoxRect.IsEmpty) {
					Rectangle maskInfo = vi.MaskBoxRect;
					if(vi.IsSupportIncrementalSearch && CheckDrawMatchedText(info, displayTextToDrawText)) return;
					// While field bindings are shown and the editor has binding text, the
					// displayed value is not drawn.
					if(BaseEditViewInfo.ShowFieldBindings && vi.GetDataBindingText() != "") return;
					if(info.IsDrawOnGlass && NativeVista.IsVista) {
						ObjectPainter.DrawTextOnGlass(info.Graphics, vi.PaintAppearance, displayTextToDrawText, maskInfo, vi.PaintAppearance.GetStringFormat());
						return;
					}
					if(vi.InValueChangeAnimation) {
						var anim = (TextEditValueAnimationInfo)vi.GetValueChangeAnimation();
						anim.Draw(info.Cache, info, maskInfo);
						return;
					}
					DrawString(info, maskInfo, displayTextToDrawText, vi.PaintAppearance);
				}
			}
		}
		protected virtual void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, AppearanceObject appearance) {
			DrawString(info, bounds, text, appearance, appearance.ForeColor);
		}
		/// <summary>
		/// Returns null when HTML is off. The HTML size is recalculated when the source text
		/// changed or the cached height is 0. The cached StringInfo is only moved when the text,
		/// height and width still match; otherwise it is laid out again.
		/// </summary>
		protected StringInfo CheckPrepareHtmlString(ControlGraphicsInfoArgs info, AppearanceObject appearance, Rectangle bounds, string text, Color foreColor) {
			TextEditViewInfo vi = (TextEditViewInfo)info.ViewInfo;
			if(!vi.AllowHtmlString) return null;
			bool recalcStringInfo = (vi.StringInfo == null) || vi.StringInfo.SourceString != text;
			if(recalcStringInfo || vi.HtmlTextSizeCore.Height == 0) {
				vi.RecalcHtmlTextSize(info.Cache, bounds, text);
			}
			if(vi.StringInfo != null && vi.StringInfo.SourceString == text && vi.HtmlTextBoundsWithoutImages.Height == bounds.Height && vi.StringInfo.OriginalBounds.Width == bounds.Width) {
				StringPainter.Default.UpdateLocation(vi.StringInfo, bounds.Location);
			} else {
				// Taller HTML grows the bounds evenly on both sides, up to the client height. For
				// example, bounds of 16, HTML of 24 and client of 20 inflate by (20-16)/2 = 2,
				// giving 20.
				if(vi.HtmlTextSizeCore.Height > bounds.Height) {
					bounds.Inflate(0, (Math.Min(vi.ClientRect.Height, vi.HtmlTextSizeCore.Height) - bounds.Height) / 2);
				}
				StringCalculateArgs args = new StringCalculateArgs(info.Cache, appearance, vi.GetDefaultTextOptionsForHtmlText(), text, bounds, vi.GetHtmlContext());
				args.RoundTextHeight = true;
				args.HyperlinkColor = vi.LinkColor;
				vi.StringInfo = StringPainter.Default.Calculate(args);
			}
			// Colors are pushed into the cached layout when a derived painter requests it or the
			// view info flags them, and the dirty flag is then cleared.
			if(ShouldUpdateStringInfoAppearanceColors || vi.ShouldUpdateStringInfoColors) {
				vi.StringInfo.UpdateAppearanceColors(foreColor, appearance.BackColor, appearance.BackColor2);
				vi.IsStringInfoColorsDirty = false;
			}
			vi.StringInfo.AutoCorrectForeColor = vi.GetAutoCorrectForeColor() ? DefaultBoolean.True : DefaultBoolean.False;
			vi.StringInfo.UseHighlightTextColorForDXSkinColors = vi.InplaceType == InplaceType.Grid && vi.IsCellSelected && vi.IsGridFocused && SvgPaletteHelper.HasSvgPalette(vi.LookAndFeel, "Selected", SkinProductId.Grid, GridSkins.SkinGridRow);
			StringPainter.Default.ResetMatchInfo(vi.StringInfo);
			return vi.StringInfo;
		}
		/// <summary>
		/// Skips bounds narrower or shorter than 1 pixel. It then tries glass drawing, then the
		/// cached HTML layout, and otherwise draws plain text, contrast-adjusting the fore color
		/// against the back color when the view info requests it.
		/// </summary>
		protected internal virtual void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, AppearanceObject appearance, Color foreColor) {
			if(bounds.Width < 1 || bounds.Height < 1) return;
			if(info.IsDrawOnGlass && DevExpress.Utils.Drawing.Helpers.NativeVista.IsVista) {
				ObjectPainter.DrawTextOnGlass(info.Graphics, appearance, text, bounds);
				return;
			}
			TextEditViewInfo vi = (TextEditViewInfo)info.ViewInfo;
			if(vi.AllowHtmlString) {
				var sInfo = CheckPrepareHtmlString(info, appearance, bounds, text, foreColor);
				if(sInfo != null) {
					StringPainter.Default.DrawString(info.Cache, sInfo);
					return;
				}
			}
			StringFormatInfo format = appearance.GetTextOptions().GetStringFormatInfo(vi.DefaultTextOptions);
			if(vi.GetAutoCorrectForeColor())
				foreColor = ContrastColor.CalcDefaultForeColor(appearance.BackColor, foreColor);
			appearance.DrawString(info.Cache, text, bounds, foreColor, format);
		}
		/// <summary>
		/// Derived painters return true to refresh the HTML layout colors on every draw.
		/// </summary>
		protected virtual bool ShouldUpdateStringInfoAppearanceColors { 
			get { return false; } 
		}
		protected virtual void DrawMatchedString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, string matchedText, AppearanceObject appearance, bool invert, int containsIndex) {
			TextEditViewInfo textInfo = info.ViewInfo as TextEditViewInfo;
			// A search string longer than the text is clamped to the whole text before
			// highlighting.
			if(matchedText.Length > text.Length) matchedText = text;
			AppearanceDefault highlightApp = LookAndFeelHelper.GetHighlightSearchAppearance(textInfo.LookAndFeel, !textInfo.UseHighlightSearchAppearance);
			info.Cache.Paint.DrawMultiColorString(info.Cache, bounds, text, matchedText,
				appearance, appearance.GetTextOptions().GetStringFormat(info.ViewInfo.DefaultTextOptions),
				highlightApp.ForeColor, highlightApp.BackColor,
				invert, containsIndex);
		}
	}
}
