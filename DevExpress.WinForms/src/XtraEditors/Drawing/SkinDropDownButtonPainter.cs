/*
 * Skins split drop-down buttons. When the owner shows the split button, the main part (Glyph kind)
 * and the drop-down part use two separate skin elements; otherwise the base element is used. Other
 * kinds get no element and are treated as custom content. In light-paint mode, an enabled
 * drop-down part has its image recolored to the fore color.
 */
using DevExpress.Skins;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.Drawing {
	public class SkinDropDownButtonPainter : StyledSkinEditorButtonPainter {
		public SkinDropDownButtonPainter(ISkinProvider provider) : base(provider) { }
		public SkinDropDownButtonPainter(ISkinProvider provider, PaintStyles paintStyle) : base(provider, paintStyle) { }
		/// <summary>
		/// Every kind except DropDown is treated as custom content.
		/// </summary>
		protected override bool IsCustomContent(ButtonPredefines kind) {
			return kind != ButtonPredefines.DropDown;
		}
		/// <summary>
		/// All three conditions must hold: drop-down kind, light paint, and no Disabled flag.
		/// </summary>
		bool CanUseLightPaintDropDownGlyphSkinning(EditorButtonObjectInfoArgs e) { 
			return e.Button.Kind == ButtonPredefines.DropDown && 
				IsUseLightPaint && (e.State & ObjectState.Disabled) == 0; 
		}
		protected override DevExpress.Skins.SkinElement GetSkinElement(EditorButtonObjectInfoArgs e, ButtonPredefines kind) {
			DevExpress.XtraEditors.ViewInfo.DropDownButtonObjectInfoArgs button = e as DevExpress.XtraEditors.ViewInfo.DropDownButtonObjectInfoArgs;
			if(button != null) {
				// A hidden split button means the whole control draws as a plain button.
				if(!button.ViewInfo.OwnerControl.IsSplitButtonVisible) return base.GetSkinElement(e, kind);
			}
			if(kind == ButtonPredefines.Glyph) return CommonSkins.GetSkin(Provider)[CommonSkins.SkinDropDownButton1];
			if(kind == ButtonPredefines.DropDown) return CommonSkins.GetSkin(Provider)[CommonSkins.SkinDropDownButton2];
			return null;
		}
		protected override void DrawButton(ObjectInfoArgs e) {
			EditorButtonObjectInfoArgs skinInfo = e as EditorButtonObjectInfoArgs;
			if(CanUseLightPaintDropDownGlyphSkinning(skinInfo)) {
				// The colorizer matrix reuses the fore color's alpha; for example, a color with
				// alpha 128 draws the image at that alpha.
				Color toColor = GetForeColor(skinInfo);
#pragma warning disable CS0618
				// The previous matrix is saved and then restored after drawing, so the recoloring
				// affects only this button.
				ColorMatrix prev = info.ColorMatrix;
				info.ColorMatrix = ImageColorizer.GetColorMatrix(toColor, toColor.A);
#pragma warning restore CS0618
				base.DrawButton(e);
				info.ColorMatrix = prev;
			} else base.DrawButton(e);
		}
		/// <summary>
		/// The empty body suppresses the base arrow drawing.
		/// </summary>
		protected override void DrawArrow(EditorButtonObjectInfoArgs e, Rectangle rect) {
		}
	}
}
