/*
 * Skins check buttons. When a button is pressed, the painter forces the skin image index to 5. For
 * buttons that are not built in, it swaps in the skin's pressed check-button fore color, unless
 * the user has set a custom fore color.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Drawing {
	public class SkinCheckButtonPainter : StyledSkinEditorButtonPainter {
		public SkinCheckButtonPainter(ISkinProvider provider) : base(provider) { }
		public SkinCheckButtonPainter(ISkinProvider provider, PaintStyles paintStyle) : base(provider, paintStyle) { }
		protected override void UpdateButtonInfo(ObjectInfoArgs e) {
			base.UpdateButtonInfo(e);
			EditorButtonObjectInfoArgs buttonInfo = e as EditorButtonObjectInfoArgs;
#pragma warning disable CS0618
			if((buttonInfo.State & ObjectState.Pressed) != 0) info.ImageIndex = 5;
#pragma warning restore CS0618
		}
		protected internal override Color GetForeColor(EditorButtonObjectInfoArgs e) {
			if(!e.BuiltIn && ((e.State & ObjectState.Pressed) != 0)) {
				Color skinColor = GetButtonSkinElement().GetForeColor(e.State);
				// The replacement applies only when the fore color is still the skin's or
				// ControlText; a color the user picked is kept. An empty skin color also falls
				// through to the base.
				if(e.Appearance.ForeColor == skinColor || e.Appearance.ForeColor == SystemColors.ControlText) {
					Color color = GetButtonSkinColor(CommonSkins.SkinCheckButtonPressedForeColor);
					if(color != Color.Empty) return color;
				}
			}
			return base.GetForeColor(e);
		}
	}
}
