/*
 * Skin-based form of the ClassicNew calendar style. As in the non-skin style, arrow appearances
 * are cloned once and given the pressed and highlighted day cell back colors. The header font is
 * the base header font made bold. Header fore colors come from the skin element behind the header
 * background, and fall back to the base calendar header color when the header has no background
 * info.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Styles;
using DevExpress.XtraEditors;
namespace DevExpress.XtraEditors.Controls {
	public class ClassicNewPaintStyleSkin : CalendarPaintStyleSkin {
		AppearanceObject pressedArrowAppearance, highlighArrowAppearance;
		public ClassicNewPaintStyleSkin(CalendarViewInfoBase viewInfo) : base(viewInfo) { }
		protected internal override DevExpress.XtraEditors.Drawing.CalendarHeaderObjectPainter HeaderPainter { get { return new Drawing.ClassicNewCalendarHeaderObjectPainter(); } }
		protected override System.Drawing.Font CreateHeaderFont() {
			// Wraps the base header font in a new bold Font each time it is called.
			return new Font(base.CreateHeaderFont(), FontStyle.Bold);
		}
		public override AppearanceObject PressedArrowAppearance {
			get {
				if (pressedArrowAppearance == null) {
					pressedArrowAppearance = (AppearanceObject)base.PressedArrowAppearance.Clone();
					pressedArrowAppearance.BackColor = PressedDayCellAppearance.BackColor;
				}
				return pressedArrowAppearance;
			}
		}
		public override AppearanceObject HighlightArrowAppearance {
			get {
				if (highlighArrowAppearance == null) {
					highlighArrowAppearance = (AppearanceObject)base.HighlightArrowAppearance.Clone();
					highlighArrowAppearance.BackColor = HighlightDayCellAppearance.BackColor;
				}
				return highlighArrowAppearance;
			}
		}
		/// <summary>
		/// The state argument is not read, so the normal, pressed and hot header colors all resolve
		/// to the background element's plain fore color.
		/// </summary>
		protected virtual Color GetHeaderForeColorCore(ObjectState state) {
			SkinElementInfo info = ViewInfo.Header.GetBackgroundInfo();
			if(info != null) return info.Element.Color.GetForeColor();
			return base.CalendarHeaderForeColor;
		}
		/// <summary>
		/// CalendarHeaderForeColor and HeaderForeColor share one source, so they always match.
		/// </summary>
		protected override Color CalendarHeaderForeColor { get { return GetHeaderForeColorCore(ObjectState.Normal); } }
		protected override Color HeaderForeColor { get { return GetHeaderForeColorCore(ObjectState.Normal); } }
		protected override Color HeaderForeColorPressed { get { return GetHeaderForeColorCore(ObjectState.Pressed); } }
		protected override Color HeaderForeColorHighlight { get { return GetHeaderForeColorCore(ObjectState.Hot); } }
	}
}
