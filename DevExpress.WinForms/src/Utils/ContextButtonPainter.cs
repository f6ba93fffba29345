/*
 * Paints a context button from its ContextButtonViewInfo: the background first, then the glyph,
 * the caption, or both, depending on the mode. The appearance used is the hover one while the item
 * is hovered and the normal one otherwise. For items with Auto visibility, an opacity animation
 * fades the back colours and an out animation fills only the animated rectangle. During those
 * animations the caption appears only once opacity passes half of the hover opacity.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.Utils {
	public class ContextButtonPainter : ContextButtonPainterBase {
		public ContextButtonPainter(ContextButtonViewInfo viewInfo) : base(viewInfo) { }
		public ContextButtonViewInfo ButtonInfo { get { return ItemInfo as ContextButtonViewInfo; } }
		public ContextButton Button { get { return ButtonInfo.Button; } }
		protected AppearanceObject GetCurrentAppearance() {
			return ItemInfo.IsHovered ? ButtonInfo.PaintAppearanceHover : ButtonInfo.PaintAppearanceNormal;
		}
		/// <summary>
		/// Replaces only the alpha of each non-empty back colour and keeps its RGB, so opacity 128
		/// turns opaque red into half-transparent red. Empty colours stay empty. The appearance
		/// object passed in is changed in place.
		/// </summary>
		protected void UpdateOpacity(AppearanceObject appearance, int opacity) {
			if (!appearance.BackColor.IsEmpty)
				appearance.BackColor = Color.FromArgb(opacity, appearance.BackColor);
			if (!appearance.BackColor2.IsEmpty)
				appearance.BackColor2 = Color.FromArgb(opacity, appearance.BackColor2);
		}
		protected virtual void DrawBackground(ContextItemCollectionInfoArgs info) {
			AppearanceObject appearance = GetCurrentAppearance();
			// Animation affects only Auto visibility. Visible and Hidden items, or cases with no
			// animation, get the full fill at the bottom of this method.
			if (Options.GetAnimationType() != ContextAnimationType.None && ButtonInfo.GetActualVisibility() == ContextItemVisibility.Auto) {
				// A glyph-only button with empty padding gets no background while it animates.
				if (ButtonInfo.Mode == ContextButtonMode.Glyph && Button.IsEmptyPadding) return;
				if (Options.GetAnimationType() == ContextAnimationType.OpacityAnimation) UpdateOpacity(appearance, GetItemOpacity());
				if (Options.GetAnimationType() == ContextAnimationType.OutAnimation) {
					// The fill uses the float rectangle, while the rounded copy only sizes the
					// brush.
					RectangleF bounds = ButtonInfo.GetAnimatedBackgroundRect();
					Rectangle r = Rectangle.Round(bounds);
					info.Cache.Paint.FillRectangle(info.Graphics, appearance.GetBackBrush(info.Cache, r), bounds);
					return;
				}
			}
			info.Cache.FillRectangle(appearance.GetBackBrush(info.Cache, ButtonInfo.Bounds), ButtonInfo.Bounds);
		}
		protected override void DrawItemCore(ContextItemCollectionInfoArgs info) {
			// A fully transparent item draws nothing at all, not even its background.
			if (ButtonInfo.Opacity == 0) return;
			DrawBackground(info);
			// In CaptionGlyph mode the glyph is drawn before the text, so the text lies on top.
			// Modes not listed here draw only the background.
			switch (ButtonInfo.Mode) {
				case ContextButtonMode.Glyph: base.DrawItemCore(info); break;
				case ContextButtonMode.Caption: DrawText(info); break;
				case ContextButtonMode.CaptionGlyph: base.DrawItemCore(info); DrawText(info); break;
			}
		}
		protected virtual bool ShouldDrawText() {
			if (ItemInfo.GetActualVisibility() == ContextItemVisibility.Visible) return true;
			if (ItemInfo.GetActualVisibility() == ContextItemVisibility.Hidden) return false;
			if (ItemInfo.GetAnimationType() != ContextAnimationType.OpacityAnimation && 
				ItemInfo.GetAnimationType() != ContextAnimationType.OutAnimation) return true;
			// Visible always draws and Hidden never does. With a HoverItemOpacity of 255, text
			// appears once opacity exceeds 127.5, that is from 128 up.
			return ItemInfo.Opacity > ItemInfo.ViewInfo.HoverItemOpacity * 0.5f;
		}
		protected virtual void DrawText(ContextItemCollectionInfoArgs info) {
			AppearanceObject appearance = GetCurrentAppearance();
			if (!ShouldDrawText()) return;
			// HTML captions use the prepared StringInfo, which is first moved to the caption's
			// location.
			if (ButtonInfo.AllowHtmlText) {
				StringPainter.Default.UpdateLocation(ButtonInfo.StringInfo, ButtonInfo.CaptionBounds.Location);
				StringPainter.Default.DrawString(info.Cache, ButtonInfo.StringInfo);
				return;
			}
			if (ButtonInfo.IsHorizontal) {
				appearance.DrawString(info.Cache, ButtonInfo.Caption, ButtonInfo.CaptionBounds);
				return;
			}
			// Vertical captions are drawn rotated by 90 degrees, using the appearance's font, fore
			// colour and string format.
			appearance.DrawVString(info.Cache, ButtonInfo.Caption, appearance.Font, info.Cache.GetSolidBrush(appearance.GetForeColor()), ButtonInfo.CaptionBounds, appearance.GetStringFormat(), 90); 
		}
	}
}
