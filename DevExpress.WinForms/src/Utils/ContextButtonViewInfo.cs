/*
 * Measures and places one context button. CalcBestSize works out the button's size from its glyph,
 * its caption and the button's size limits. CalcViewInfo takes the final bounds, splits the
 * content area into glyph and caption rectangles, and fills StringInfo for drawing and link
 * lookup. The glyph used depends on the pressed and hover state. The caption is always measured
 * with the normal appearance, and its width and height are swapped for vertical buttons.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
namespace DevExpress.Utils {
	/// <summary>
	/// A context button's layout: its glyph and caption side by side (one above the other when
	/// vertical) inside its padding, sized to them unless the button sets Width, Height or their
	/// maximums.
	/// </summary>
	public class ContextButtonViewInfo : ContextButtonViewInfoBase {
		/// <summary>
		/// This gap is added only between a glyph and a caption that are both present.
		/// </summary>
		const int glyphToCaptionIndent = 3;
		/// <summary>
		/// Set by CalcBestSize. For vertical buttons it already holds the swapped width and height.
		/// </summary>
		Size captionSize;
		public ContextButtonViewInfo(ContextButton button, ContextItemCollectionViewInfo collectionViewInfo)
			: base(button, collectionViewInfo) {
			StringInfo = new StringInfo();
		}
		public ContextButton Button { get { return (ContextButton)Item; } }
		public string Caption { get { return Button.Caption; } }
		public ContextButtonMode Mode {
			get {
				// An empty caption gives Glyph mode even when there is no glyph either. Otherwise
				// the current glyph decides between CaptionGlyph and Caption.
				if(string.IsNullOrEmpty(Caption)) return ContextButtonMode.Glyph;
				return GetActualGlyph() != null ? ContextButtonMode.CaptionGlyph : ContextButtonMode.Caption;
			}
		}
		public bool AllowHtmlText {
			// Default on the button defers to the collection options, while True or False
			// overrides them.
			get { return Button.AllowHtmlText == DefaultBoolean.Default ? Options.AllowHtmlText : Button.AllowHtmlText == DefaultBoolean.True; }
		}
		public StringInfo StringInfo { get; private set; }
		public Rectangle CaptionBounds { get; private set; }
		Rectangle glyphBounds;
		protected internal override Rectangle GlyphBounds { get { return glyphBounds; } }
		public AppearanceObject PaintAppearanceNormal { get { return CreatePaintAppearance(Button.AppearanceNormal); } }
		public AppearanceObject PaintAppearanceHover { get { return CreatePaintAppearance(Button.AppearanceHover); } }
		/// <summary>
		/// Builds a new appearance from source on each call. An unset fore color falls back to the
		/// system control text color.
		/// </summary>
		AppearanceObject CreatePaintAppearance(AppearanceObject source) {
			AppearanceObject res = new AppearanceObject();
			res.Assign(source);
			if(res.ForeColor.IsEmpty) res.ForeColor = SystemColors.ControlText;
			return res;
		}
		public override Image GetActualGlyph() {
			// A pressed button with its own pressed glyph shows that glyph. Otherwise the hover
			// state picks between HoverGlyph and Glyph.
			if(PressedInfo != null && Button.HasPressedGlyph) return Button.GetActualPressedGlyph(SkinProvider);
			return IsHovered ? HoverGlyph : Glyph;
		}
		Size CalcCaptionSize() {
			if(string.IsNullOrEmpty(Caption)) return Size.Empty;
			// With HTML allowed, the text is measured after StringPainter.RemoveFormat.
			string text = AllowHtmlText ? StringPainter.RemoveFormat(Caption) : Caption;
			// A MaxWidth of zero or less is passed to the measurement as 0.
			int maxWidth = Button.MaxWidth > 0 ? Button.MaxWidth : 0;
			// A 1x1 bitmap supplies a Graphics for measuring, and both are disposed after use.
			using(Bitmap bitmap = new Bitmap(1, 1))
			using(Graphics graphics = Graphics.FromImage(bitmap)) {
				Size size = Size.Ceiling(PaintAppearanceNormal.CalcTextSize(graphics, text, maxWidth));
				// A vertical caption swaps its measured size, so 60x14 becomes 14x60.
				return IsHorizontal ? size : new Size(size.Height, size.Width);
			}
		}
		protected internal override void CalcBestSize() {
			Size glyphSize = GetGlyphSize(GetActualGlyph());
			captionSize = CalcCaptionSize();
			Size content;
			// Example for a horizontal button: a 16x16 glyph and a 40x13 caption give content
			// 16+3+40 = 59 wide and max(16, 13) = 16 high.
			if(captionSize.IsEmpty) content = glyphSize;
			else if(glyphSize.IsEmpty) content = captionSize;
			else content = IsHorizontal ?
				new Size(glyphSize.Width + glyphToCaptionIndent + captionSize.Width, Math.Max(glyphSize.Height, captionSize.Height)) :
				new Size(Math.Max(glyphSize.Width, captionSize.Width), glyphSize.Height + glyphToCaptionIndent + captionSize.Height);
			Size size = GetSizeWithPadding(content);
			// Width and Height replace the measured values first, then the maxima clip the result,
			// so a Width above MaxWidth ends at MaxWidth.
			if(Button.Width > 0) size.Width = Button.Width;
			if(Button.Height > 0) size.Height = Button.Height;
			if(Button.MaxWidth > 0) size.Width = Math.Min(size.Width, Button.MaxWidth);
			if(Button.MaxHeight > 0) size.Height = Math.Min(size.Height, Button.MaxHeight);
			Size = size;
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			Rectangle content = ContentBounds;
			// Caption mode reserves no space for a glyph.
			Size glyphSize = Mode == ContextButtonMode.Caption ? Size.Empty : GetGlyphSize(GetActualGlyph());
			if(Mode == ContextButtonMode.Glyph) {
				// Centers the glyph both ways and leaves the caption empty.
				glyphBounds = new Rectangle(content.X + (content.Width - glyphSize.Width) / 2, content.Y + (content.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Height);
				CaptionBounds = Rectangle.Empty;
			}
			else if(IsHorizontal) {
				int indent = glyphSize.IsEmpty ? 0 : glyphSize.Width + glyphToCaptionIndent;
				// Right-to-left puts the glyph at the right edge and starts the caption at the
				// left. The caption gets the remaining width, never less than zero.
				glyphBounds = new Rectangle(IsRightToLeft ? content.Right - glyphSize.Width : content.X, content.Y + (content.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Height);
				// Example: content 100 wide with a 16-wide glyph leaves 100 - 19 = 81 for the
				// caption.
				CaptionBounds = new Rectangle(IsRightToLeft ? content.X : content.X + indent, content.Y, Math.Max(0, content.Width - indent), content.Height);
			}
			else {
				int indent = glyphSize.IsEmpty ? 0 : glyphSize.Height + glyphToCaptionIndent;
				// Puts the glyph on top, centered across, with the caption below it taking the
				// remaining height.
				glyphBounds = new Rectangle(content.X + (content.Width - glyphSize.Width) / 2, content.Y, glyphSize.Width, glyphSize.Height);
				CaptionBounds = new Rectangle(content.X, content.Y + indent, content.Width, Math.Max(0, content.Height - indent));
			}
			// Refreshed on each layout, so drawing and link lookup by point use the current
			// caption bounds.
			StringInfo.SourceString = Caption;
			StringInfo.OriginalBounds = CaptionBounds;
			StringInfo.Appearance = PaintAppearanceNormal;
		}
		public RectangleF GetAnimatedBackgroundRect() {
			// Passes a zero-size rectangle at the center of Bounds, Bounds itself and the
			// collection's fade coefficient to CalcOutAnimationRect.
			RectangleF center = new RectangleF(Bounds.X + Bounds.Width / 2f, Bounds.Y + Bounds.Height / 2f, 0, 0);
			return CalcOutAnimationRect(center, Bounds, ViewInfo.GetCurrentAnimationCoeff());
		}
		protected override ContextItemPainter CreatePainter() { return new ContextButtonPainter(this); }
	}
}
