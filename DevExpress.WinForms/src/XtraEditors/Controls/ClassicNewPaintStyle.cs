/*
 * Extends the base calendar paint style so the arrow buttons take the back colors of pressed and
 * highlighted day cells, and the ClassicNew header painter draws the header. Each arrow appearance
 * is cloned from the base appearance on first read and cached in a field. Later changes to the day
 * cell back colors therefore do not reach the arrows.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.XtraEditors.Controls {
	public class ClassicNewPaintStyle : CalendarPaintStyle {
		AppearanceObject pressedArrowAppearance, highlighArrowAppearance;
		public ClassicNewPaintStyle(CalendarViewInfoBase viewInfo) : base(viewInfo) { }
		public override AppearanceObject PressedArrowAppearance {
			get {
				if (pressedArrowAppearance == null) {
					// Cloning leaves the base appearance untouched while only the copy's back
					// color changes.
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
		/// A new header painter is created on every read.
		/// </summary>
		protected internal override DevExpress.XtraEditors.Drawing.CalendarHeaderObjectPainter HeaderPainter { get { return new Drawing.ClassicNewCalendarHeaderObjectPainter(); } }
	}
}
