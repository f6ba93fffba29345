/*
 * Cross-fades an editor's text from its previous value to its new one, driven by a float animation
 * whose Value runs from 0 to 1. Each frame step recomputes two interpolated fore colors, and
 * Invalidate repaints either the editor's bounds or its in-place animation bounds on the owner
 * control. When the cache uses DirectX paint, Draw paints both strings directly with complementary
 * alpha. Otherwise CheckImages renders each string once into a bitmap, and Draw blends the two
 * bitmaps by opacity. On the final frame the bitmaps are disposed and the view info's string
 * colors are marked dirty.
 */
using System.ComponentModel.Design;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Paint;
using DevExpress.Skins;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.XtraEditors.ViewInfo {
	public class TextEditValueAnimationInfo : FloatAnimationInfo {
		/// <summary>
		/// Value goes from 0 to 1 over duration, under the view info's value-change animation id.
		/// </summary>
		public TextEditValueAnimationInfo(TextEditViewInfo viewInfo, int duration, string prev, string current) : base(viewInfo, viewInfo.ValueChangeAnimationId, duration, 0f, 1f, true) {
			this.ViewInfo = viewInfo;
			this.PrevDisplayText = prev;
			this.DisplayText = current;
			RunThread = false;
		}
		public TextEditViewInfo ViewInfo { get; protected set; }
		public string PrevDisplayText { get; protected set; }
		public string DisplayText { get; protected set; }
		public Color PrevDisplayTextForeColor { get; protected set; }
		public Color DisplayTextForeColor { get; protected set; }
		public Image PrevImage { get; protected set; }
		public Image CurrImage { get; protected set; }
		/// <summary>
		/// Each bitmap is built at most once, so later frames reuse it; a null result from empty
		/// bounds is attempted again on the next call.
		/// </summary>
		public void CheckImages(TextEditPainter painter, AppearanceObject app, ControlGraphicsInfoArgs e, Rectangle bounds) {
			if(PrevImage == null) PrevImage = CreateTextImage(painter, e, app, PrevDisplayText, bounds);
			if(CurrImage == null) CurrImage = CreateTextImage(painter, e, app, DisplayText, bounds);
		}
		/// <summary>
		/// Renders text over the appearance background into a bitmap the size of bounds, and
		/// returns null when the width or height is zero or negative.
		/// </summary>
		Image CreateTextImage(TextEditPainter painter, ControlGraphicsInfoArgs e, AppearanceObject app, string text, Rectangle bounds) {
			if(bounds.Width <= 0 || bounds.Height <= 0) return null;
			Graphics oldG = e.Graphics;
			XPaint oldPainter = e.Cache.Paint;
			Image res = new Bitmap(bounds.Width, bounds.Height);
			using(Graphics g = Graphics.FromImage(res)) {
				using(BufferedGraphics buff = BufferedGraphicsManager.Current.Allocate(g, new Rectangle(Point.Empty, bounds.Size))) {
					Graphics graphics = buff.Graphics;
					using(GraphicsCache cache = new GraphicsCache(graphics)) {
						cache.SetActiveSkinInfo(ViewInfo.GetLookAndFeel().ActiveLookAndFeel);
						// e.Graphics is swapped so that painter.DrawString draws into the buffer;
						// the original graphics and cache paint are restored after the using
						// blocks.
						e.Graphics = graphics;
						cache.Graphics.Clear(Color.Transparent);
						// Shifts the origin so drawing at bounds coordinates lands at the bitmap's
						// top-left; for bounds at (10,5), screen point (10,5) maps to pixel (0,0).
						cache.Graphics.TranslateTransform(-bounds.X, -bounds.Y);
						app.DrawBackground(cache, bounds);
						cache.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
						painter.DrawString(e, bounds, text, app, app.ForeColor);
						// Copies the buffered drawing onto the bitmap's graphics before both are
						// disposed.
						buff.Render();
					}
				}
			}
			e.Cache.Paint = oldPainter;
			e.Graphics = oldG;
			return res;
		}
		protected override void FrameStepCore(float k) {
			base.FrameStepCore(k);
			// As Value rises, the old text's color moves toward the back color and the new text's
			// color moves toward the fore color.
			PrevDisplayTextForeColor = CalcColor(1f - this.Value);
			DisplayTextForeColor = CalcColor(this.Value);
		}
		public override void FrameStep() {
			base.FrameStep();
			// After the last frame, string colors must be recomputed and both cached bitmaps are
			// released.
			if(IsFinalFrame) {
				ViewInfo.IsStringInfoColorsDirty = true;
				if(PrevImage != null) PrevImage.Dispose();
				if(CurrImage != null) CurrImage.Dispose();
			}
		}
		/// <summary>
		/// Interpolates each channel linearly from BackColor at 0 to ForeColor at 1, with alpha
		/// forced to 255; for back R 255, fore R 0 and val 0.25, the result is 255 - 63.75 =
		/// 191.25, truncated to 191.
		/// </summary>
		protected Color CalcColor(float val) {
			if(val == 0f) return ViewInfo.PaintAppearance.BackColor;
			if(val == 1f) return ViewInfo.PaintAppearance.ForeColor;
			float fr = ViewInfo.PaintAppearance.BackColor.R + (ViewInfo.PaintAppearance.ForeColor.R - ViewInfo.PaintAppearance.BackColor.R) * val;
			float fg = ViewInfo.PaintAppearance.BackColor.G + (ViewInfo.PaintAppearance.ForeColor.G - ViewInfo.PaintAppearance.BackColor.G) * val;
			float fb = ViewInfo.PaintAppearance.BackColor.B + (ViewInfo.PaintAppearance.ForeColor.B - ViewInfo.PaintAppearance.BackColor.B) * val;
			return Color.FromArgb(255, (int)fr, (int)fg, (int)fb);
		}
		/// <summary>
		/// Uses the fore color with alpha 255*val truncated, so 0.5 gives 127.
		/// </summary>
		protected Color CalcOpacity(float val) { return Color.FromArgb((int)(255f * val), ViewInfo.PaintAppearance.ForeColor); }
		protected override void Invalidate() {
			Control ctrl = ((ISupportXtraAnimation)ViewInfo).OwnerControl;
			if(ctrl == null) return;
			// Standalone editors repaint their own bounds; in-place editors repaint only when an
			// animation rectangle is set, otherwise nothing is invalidated.
			if(ViewInfo.InplaceType == XtraEditors.InplaceType.Standalone || !ViewInfo.InplaceAnimationBounds.IsEmpty) {
				Rectangle r = ViewInfo.InplaceType == XtraEditors.InplaceType.Standalone ? ViewInfo.Bounds : ViewInfo.InplaceAnimationBounds;
				XtraAnimator.Current.Invalidate(ctrl, r);
			}
		}
		public void Draw(DevExpress.Utils.Drawing.GraphicsCache cache, ControlGraphicsInfoArgs e, Rectangle r) {
			// The casts require e.ViewInfo to be a TextEditViewInfo whose painter is a
			// TextEditPainter.
			TextEditViewInfo ei = (TextEditViewInfo)e.ViewInfo;
			TextEditPainter myPainter = (TextEditPainter)ei.Painter;
			// The DirectX path skips the bitmaps and fades the strings through alpha colors.
			if(cache.UseDirectXPaint) {
				myPainter.DrawString(e, r, PrevDisplayText, ei.PaintAppearance, CalcOpacity(1f - Value));
				myPainter.DrawString(e, r, DisplayText, ei.PaintAppearance, CalcOpacity(Value));
				return;
			}
			CheckImages(myPainter, ei.PaintAppearance, e, r);
			// The old image is drawn at opacity 1-Value and the new one at Value, so at 0.3 the
			// old text shows at 70% and the new at 30%.
			if(PrevImage != null) e.Cache.Paint.DrawImageWithColorMatrix(e.Graphics, PrevImage, r, 0, 0, r.Width, r.Height, ImageColorizer.GetOpacityColorMatrix(1f - Value));
			if(CurrImage != null) e.Cache.Paint.DrawImageWithColorMatrix(e.Graphics, CurrImage, r, 0, 0, r.Width, r.Height, ImageColorizer.GetOpacityColorMatrix(Value));
		}
	}
}
