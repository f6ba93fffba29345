// The calendar engine's colours and painters (CalendarPaintStyle, the calendar object painter, the day cell painters,
// the footer), written from 001's calendar files: a flat look in the system colours, which the skin paint style
// recolours from the skin's calendar colours.
using System;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Supplies every appearance a calendar draws with, each built once on first read from the
	/// virtual colour properties below, and hands out the painters. A subclass changes the look by
	/// overriding those colour properties, but the override must be in place before the matching
	/// appearance is first read, because after that the cached object is returned.
	/// </summary>
	public class CalendarPaintStyle {
		/// <summary>
		/// Appearance caches: each stays null until its property is first read, then holds the
		/// object built at that moment, so a colour that changes later never reaches an appearance
		/// already made.
		/// </summary>
		AppearanceObject dayCell, highlightDayCell, pressedDayCell, selectedDayCell, disabledDayCell, inactiveDayCell, todayDayCell, holidayDayCell;
		AppearanceObject weekDay, weekNumber, header, highlightHeader, pressedHeader, calendarHeader, arrow, highlightArrow, pressedArrow, button, highlightButton, pressedButton;
		public CalendarPaintStyle(CalendarViewInfoBase viewInfo) { ViewInfo = viewInfo; }
		public CalendarViewInfoBase ViewInfo { get; private set; }
		public UserLookAndFeel LookAndFeel { get { return ViewInfo.LookAndFeel; } }
		protected Font Font { get { return ViewInfo.OwnerControl.Font; } }
		/// <summary>
		/// Lazy builder shared by most appearance properties: ref lets one helper fill whichever
		/// cache field is passed. On later reads the stored object comes back unchanged and the
		/// colours passed that time are ignored.
		/// </summary>
		protected AppearanceObject Create(ref AppearanceObject field, Color foreColor, Color backColor) {
			if(field == null) field = CreateAppearance(foreColor, backColor, Font);
			return field;
		}
		/// <summary>
		/// Every appearance centres its text both ways, so a day number or a header caption sits in
		/// the middle of whatever bounds it is drawn in.
		/// </summary>
		protected AppearanceObject CreateAppearance(Color foreColor, Color backColor, Font font) {
			AppearanceObject res = new AppearanceObject();
			res.ForeColor = foreColor;
			res.BackColor = backColor;
			res.Font = font;
			res.TextOptions.HAlignment = HorzAlignment.Center;
			res.TextOptions.VAlignment = VertAlignment.Center;
			return res;
		}
		/// <summary>
		/// These system colours make the default flat look. Each is virtual, so a derived style can
		/// swap one colour and every appearance built from it follows.
		/// </summary>
		public virtual Color GetBackgroundColor() { return SystemColors.Window; }
		public virtual Color TodayFrameColor { get { return SystemColors.Highlight; } }
		public virtual Color WeekNumbersSeparatorColor { get { return SystemColors.ControlDark; } }
		public virtual Color WeekDaySeparatorColor { get { return SystemColors.ControlDark; } }
		protected virtual Color ButtonForeColor { get { return SystemColors.ControlText; } }
		protected virtual Color HeaderBackColor { get { return SystemColors.Control; } }
		protected virtual Color HeaderBackColorHighlight { get { return SystemColors.ControlLight; } }
		protected virtual Color HeaderBackColorPressed { get { return SystemColors.ControlDark; } }
		protected virtual Color HeaderForeColor { get { return SystemColors.ControlText; } }
		/// <summary>
		/// Highlighted and pressed header text fall back to HeaderForeColor, so overriding that one
		/// property recolours the header text in all three states.
		/// </summary>
		protected virtual Color HeaderForeColorHighlight { get { return HeaderForeColor; } }
		protected virtual Color HeaderForeColorPressed { get { return HeaderForeColor; } }
		protected virtual Color CalendarHeaderForeColor { get { return SystemColors.WindowText; } }
		protected virtual Color DayCellForeColor { get { return SystemColors.WindowText; } }
		protected virtual Color DayCellForeColorHighlight { get { return SystemColors.WindowText; } }
		protected virtual Color DayCellForeColorPressed { get { return SystemColors.WindowText; } }
		protected virtual Color DayCellForeColorSelected { get { return SystemColors.HighlightText; } }
		protected virtual Color DayCellForeColorDisabled { get { return SystemColors.GrayText; } }
		protected virtual Color DayCellForeColorInactive { get { return SystemColors.GrayText; } }
		/// <summary>
		/// The special day colours default to the matching plain day colours, so unless a subclass
		/// overrides them, special days look like ordinary ones in every state.
		/// </summary>
		protected virtual Color DayCellSpecialForeColor { get { return DayCellForeColor; } }
		protected virtual Color DayCellSpecialForeColorHighlight { get { return DayCellForeColorHighlight; } }
		protected virtual Color DayCellSpecialForeColorPressed { get { return DayCellForeColorPressed; } }
		protected virtual Color DayCellSpecialForeColorSelected { get { return DayCellForeColorSelected; } }
		protected virtual Color DayCellSpecialForeColorInactive { get { return DayCellForeColorInactive; } }
		protected virtual Color DayCellSpecialForeColorDisabled { get { return DayCellForeColorDisabled; } }
		protected virtual Color DayCellForeColorToday { get { return SystemColors.Highlight; } }
		protected virtual Color DayCellForeColorHoliday { get { return Color.Red; } }
		protected virtual Color WeekDayForeColor { get { return SystemColors.WindowText; } }
		protected virtual Color WeekNumberForeColor { get { return SystemColors.GrayText; } }
		/// <summary>
		/// Defaults to the owner control's font; it is read only once, when
		/// CalendarHeaderAppearance is first built.
		/// </summary>
		protected virtual Font CreateHeaderFont() { return Font; }
		/// <summary>
		/// Color.Empty as the back colour means no fill: CalendarCellPainter skips the background
		/// when the colour is empty or fully transparent.
		/// </summary>
		public AppearanceObject DayCellAppearance { get { return Create(ref dayCell, DayCellForeColor, Color.Empty); } }
		public AppearanceObject HighlightDayCellAppearance { get { return Create(ref highlightDayCell, DayCellForeColorHighlight, SystemColors.ControlLight); } }
		public AppearanceObject PressedDayCellAppearance { get { return Create(ref pressedDayCell, DayCellForeColorPressed, SystemColors.ControlDark); } }
		public AppearanceObject SelectedDayCellAppearance { get { return Create(ref selectedDayCell, DayCellForeColorSelected, SystemColors.Highlight); } }
		public AppearanceObject DisabledDayCellAppearance { get { return Create(ref disabledDayCell, DayCellForeColorDisabled, Color.Empty); } }
		public AppearanceObject InactiveDayCellAppearance { get { return Create(ref inactiveDayCell, DayCellForeColorInactive, Color.Empty); } }
		public AppearanceObject TodayDayCellAppearance { get { return Create(ref todayDayCell, DayCellForeColorToday, Color.Empty); } }
		public AppearanceObject HolidayDayCellAppearance { get { return Create(ref holidayDayCell, DayCellForeColorHoliday, Color.Empty); } }
		public AppearanceObject WeekDayAppearance { get { return Create(ref weekDay, WeekDayForeColor, Color.Empty); } }
		public AppearanceObject WeekNumberAppearance { get { return Create(ref weekNumber, WeekNumberForeColor, Color.Empty); } }
		public AppearanceObject HeaderAppearance { get { return Create(ref header, HeaderForeColor, HeaderBackColor); } }
		public AppearanceObject HighlightHeaderAppearance { get { return Create(ref highlightHeader, HeaderForeColorHighlight, HeaderBackColorHighlight); } }
		public AppearanceObject PressedHeaderAppearance { get { return Create(ref pressedHeader, HeaderForeColorPressed, HeaderBackColorPressed); } }
		/// <summary>
		/// Built directly instead of through Create because its font comes from CreateHeaderFont
		/// rather than from the control's font.
		/// </summary>
		public AppearanceObject CalendarHeaderAppearance {
			get {
				if(calendarHeader == null) calendarHeader = CreateAppearance(CalendarHeaderForeColor, Color.Empty, CreateHeaderFont());
				return calendarHeader;
			}
		}
		public AppearanceObject ArrowAppearance { get { return Create(ref arrow, ButtonForeColor, HeaderBackColor); } }
		/// <summary>
		/// Only the arrow highlight and pressed appearances are virtual, so a subclass may return
		/// different objects for them altogether instead of only recolouring.
		/// </summary>
		public virtual AppearanceObject HighlightArrowAppearance { get { return Create(ref highlightArrow, ButtonForeColor, HeaderBackColorHighlight); } }
		public virtual AppearanceObject PressedArrowAppearance { get { return Create(ref pressedArrow, ButtonForeColor, HeaderBackColorPressed); } }
		public AppearanceObject ButtonAppearance { get { return Create(ref button, ButtonForeColor, SystemColors.Control); } }
		public AppearanceObject HighlightButtonAppearance { get { return Create(ref highlightButton, ButtonForeColor, SystemColors.ControlLight); } }
		public AppearanceObject PressedButtonAppearance { get { return Create(ref pressedButton, ButtonForeColor, SystemColors.ControlDark); } }
		/// <summary>Selected, pressed and hot win over disabled, inactive, today and holiday colours, in that order.</summary>
		public virtual AppearanceObject GetCellAppearance(CalendarCellViewInfo cell) {
			// Weekday names and week numbers keep their own appearance whatever their state, and a
			// disabled day is tested before any state flag, so it is never given the selected,
			// pressed or hot look.
			if(cell.IsWeekDayAbbreviation) return WeekDayAppearance;
			if(cell.IsWeekNumber) return WeekNumberAppearance;
			if(cell.IsDisabled) return DisabledDayCellAppearance;
			// State is a flag set, so a cell that is both selected and hot matches here first and
			// gets the selected colours. Example: a hot today cell that is not selected reaches
			// the Hot test before the Today test and gets HighlightDayCellAppearance.
			if((cell.State & ObjectState.Selected) != 0) return SelectedDayCellAppearance;
			if((cell.State & ObjectState.Pressed) != 0) return PressedDayCellAppearance;
			if((cell.State & ObjectState.Hot) != 0) return HighlightDayCellAppearance;
			if(cell.Inactive) return InactiveDayCellAppearance;
			if(cell.Today) return TodayDayCellAppearance;
			if(cell.Holiday) return HolidayDayCellAppearance;
			return DayCellAppearance;
		}
		/// <summary>
		/// Each read of these painter properties creates a new painter. DrawObject reads
		/// DayCellPainter once per calendar object and reuses it for all of that object's cells.
		/// </summary>
		public virtual ObjectPainter NavigationButtonPainter { get { return new CalendarNavigationButtonPainter(); } }
		public virtual ObjectPainter ButtonPainter { get { return new CalendarFooterButtonPainter(); } }
		protected internal virtual CalendarHeaderObjectPainter HeaderPainter { get { return new CalendarHeaderObjectPainter(); } }
		protected internal virtual CalendarCellPainter DayCellPainter { get { return new CalendarCellPainter(); } }
	}

	/// <summary>What a calendar object painter draws: one calendar object of a control being painted.</summary>
	public class CalendarControlObjectInfoArgs : ObjectInfoArgs {
		/// <summary>
		/// The base receives the calendar object's own bounds and always the Normal state; per-cell
		/// states are kept on the cells themselves.
		/// </summary>
		public CalendarControlObjectInfoArgs(CalendarControlInfoArgs controlInfo, CalendarObjectViewInfoBase viewInfo, GraphicsCache cache) : base(cache, viewInfo.Bounds, ObjectState.Normal) {
			ControlInfo = controlInfo;
			ViewInfo = viewInfo;
		}
		public CalendarControlInfoArgs ControlInfo { get; private set; }
		public CalendarObjectViewInfoBase ViewInfo { get; private set; }
	}
	/// <summary>Draws a calendar object: its header, the weekday row and its separator, the week numbers and the cells.</summary>
	public class CalendarObjectPainterBase : ObjectPainter {
		/// <summary>
		/// Order matters: header, then every cell, then the separators last, so the separator lines
		/// lie on top of any cell backgrounds that touch them.
		/// </summary>
		public override void DrawObject(ObjectInfoArgs e) {
			CalendarControlObjectInfoArgs info = (CalendarControlObjectInfoArgs)e;
			CalendarObjectViewInfoBase vi = info.ViewInfo;
			if(vi.ShowHeader) DrawHeader(info);
			// The paint style and its cell painter are fetched once, before the loop, rather than
			// once per cell.
			CalendarPaintStyle style = vi.CalendarInfo.PaintStyle;
			CalendarCellPainter cellPainter = style.DayCellPainter;
			foreach(CalendarCellViewInfo cell in vi.AllCells)
				cellPainter.DrawCell(info.Cache, cell, style);
			DrawSeparators(info, style);
		}
		protected virtual void DrawHeader(CalendarControlObjectInfoArgs e) {
			e.ViewInfo.CalendarInfo.PaintStyle.CalendarHeaderAppearance.DrawString(e.Cache, e.ViewInfo.Header.Caption, e.ViewInfo.Header.ContentBounds);
		}
		protected virtual void DrawSeparators(CalendarControlObjectInfoArgs e, CalendarPaintStyle style) {
			CalendarObjectViewInfoBase vi = e.ViewInfo;
			if(vi.WeekDayCells.Count > 0) {
				// The line runs along the first weekday cell's bottom, from the leftmost to the
				// rightmost edge of the first and last cells, so it fits both a normal and a
				// mirrored row. Example: a first cell at X=10 and a last cell at X=190, each 30
				// wide, give a line from 10 to 219.
				Rectangle first = vi.WeekDayCells[0].Bounds, last = vi.WeekDayCells[vi.WeekDayCells.Count - 1].Bounds;
				int y = first.Bottom;
				e.Cache.DrawLine(new Point(Math.Min(first.X, last.X), y), new Point(Math.Max(first.Right, last.Right) - 1, y), style.WeekDaySeparatorColor, 1);
			}
			if(vi.WeekNumberCells.Count > 0) {
				Rectangle top = vi.WeekNumberCells[0].Bounds, bottom = vi.WeekNumberCells[vi.WeekNumberCells.Count - 1].Bounds;
				// In right-to-left layout the separator moves to the column's left edge; otherwise
				// it sits on the last pixel column at its right (Right - 1). Vertically it spans
				// from the first week cell's top to the last one's bottom pixel row.
				int x = vi.Calendar.IsRightToLeftLayout ? top.X : top.Right - 1;
				e.Cache.DrawLine(new Point(x, top.Y), new Point(x, bottom.Bottom - 1), style.WeekNumbersSeparatorColor, 1);
			}
		}
	}

	/// <summary>A footer with the Today button (shown when the control's ShowTodayButton is on).</summary>
	public class CalendarFooterViewInfo : CalendarFooterViewInfoBase {
		/// <summary>
		/// Each footer button carries its click action as a delegate. Clear sets EditValue to null,
		/// and the OK and Cancel actions do nothing unless the calendar is a CalendarControl.
		/// </summary>
		public CalendarFooterViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) {
			TodayButtonInfo = new CalendarFooterButtonInfoArgs(new EditorButton(ButtonPredefines.Glyph), this, () => Calendar.Handler.PerformTodayClick());
			ClearButtonInfo = new CalendarFooterButtonInfoArgs(new EditorButton(ButtonPredefines.Clear), this, () => Calendar.EditValue = null);
			OkButtonInfo = new CalendarFooterButtonInfoArgs(new EditorButton(ButtonPredefines.OK), this, () => { CalendarControl c = Calendar as CalendarControl; if(c != null) c.RaiseOkClick(); });
			CancelButtonInfo = new CalendarFooterButtonInfoArgs(new EditorButton(ButtonPredefines.Close), this, () => { CalendarControl c = Calendar as CalendarControl; if(c != null) c.RaiseCancelClick(); });
		}
		/// <summary>
		/// Only the Today button follows a setting; the other three Show flags return false, and
		/// the layout, hit test and state check below deal with the Today button alone.
		/// </summary>
		public bool ShowTodayButton { get { return Calendar.ShowTodayButton; } }
		public bool ShowClearButton { get { return false; } }
		public bool ShowOkButton { get { return false; } }
		public bool ShowCancelButton { get { return false; } }
		public EditorButtonObjectInfoArgs TodayButtonInfo { get; private set; }
		public EditorButtonObjectInfoArgs ClearButtonInfo { get; private set; }
		public EditorButtonObjectInfoArgs OkButtonInfo { get; private set; }
		public EditorButtonObjectInfoArgs CancelButtonInfo { get; private set; }
		/// <summary>The Today caption is the today date in the culture's short date pattern.</summary>
		public override void UpdateContent() {
			// Must run before sizing: CalcBestSizeCore measures this caption, and it measures a
			// null caption as an empty string.
			TodayButtonInfo.Button.Caption = Calendar.GetTodayDate().ToString(Calendar.DateFormat.ShortDatePattern, Calendar.DateFormat);
		}
		protected override Size CalcBestSizeCore() {
			// The best size is the caption's text size plus scaled padding of 16 across and 12
			// down. At 100% scaling, a 70×13 caption gives 86×25.
			Size text = ViewInfo.PaintStyle.ButtonAppearance.CalcTextSizeInt(ViewInfo.GInfo.Cache, TodayButtonInfo.Button.Caption ?? string.Empty, 0);
			return new Size(text.Width + ViewInfo.ScaleInteger(16), text.Height + ViewInfo.ScaleInteger(12));
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			// The button is centred at its best width and fills the footer height minus a scaled
			// 3-pixel margin above and below. Example: a footer at X=0, 200 wide and 30 high, with
			// a best width of 86, gives X=57, Y=3 and a height of 24.
			Size size = CalcBestSizeCore();
			int pad = ViewInfo.ScaleInteger(3);
			TodayButtonInfo.Bounds = new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + pad, size.Width, bounds.Height - pad * 2);
		}
		public override void CalcHitInfo(CalendarHitInfo hitInfo) {
			// The Today button becomes the hit object only while it is shown. The mouse handler
			// then treats that object as an ICalendarClickableObject on press and release.
			if(ShowTodayButton && hitInfo.ContainsSet(TodayButtonInfo.Bounds, CalendarHitInfoType.FooterButton))
				hitInfo.HitObject = TodayButtonInfo;
		}
		protected internal override bool UpdateVisualInfo(CalendarHitInfo info) {
			// Checks only the Today button's state against the FooterButton hit type, then returns
			// false in every case.
			CheckButtonState(CalendarHitInfoType.FooterButton, TodayButtonInfo);
			return false;
		}
	}
	/// <summary>A footer button: a flat button background with the button's caption in its appearance.</summary>
	public class CalendarFooterButtonPainter : FlatButtonObjectPainter {
		/// <summary>
		/// The base draws the flat button background first, so the caption lands on top. Nothing
		/// more is drawn for args of another type or for an empty caption.
		/// </summary>
		public override void DrawObject(ObjectInfoArgs e) {
			base.DrawObject(e);
			EditorButtonObjectInfoArgs info = e as EditorButtonObjectInfoArgs;
			if(info == null || string.IsNullOrEmpty(info.Button.Caption)) return;
			// Falls back to an empty appearance when the button has none, and to the control text
			// colour when the fore colour is empty, so the caption always has a colour to draw in.
			AppearanceObject app = info.Appearance ?? AppearanceObject.EmptyAppearance;
			e.Cache.DrawString(info.Button.Caption, app.GetFont(), app.ForeColor.IsEmpty ? SystemColors.ControlText : app.ForeColor, e.Bounds, app.GetStringFormatInfo());
		}
	}
	/// <summary>
	/// Connects a footer button to the mouse handler, which calls OnPress on mouse down and OnClick
	/// when the release lands on the same object. Only OnClick acts, by running the delegate given
	/// to the constructor.
	/// </summary>
	public class CalendarFooterButtonInfoArgs : CalendarEditorButtonObjectInfoArgs, ICalendarClickableObject {
		readonly Action click;
		/// <summary>
		/// Every footer button starts from the paint style's ButtonAppearance.
		/// </summary>
		public CalendarFooterButtonInfoArgs(EditorButton button, CalendarFooterViewInfo footer, Action click) : base(button, footer.ViewInfo.PaintStyle.ButtonAppearance) { this.click = click; }
		void ICalendarClickableObject.OnClick() { click(); }
		void ICalendarClickableObject.OnPress() { }
	}
}

namespace DevExpress.XtraEditors.Calendar {
	using DevExpress.XtraEditors.Controls;
	/// <summary>Draws a cell: its background for the selected, hot and pressed states, its text and the today frame.</summary>
	public class CalendarCellPainter {
		public virtual void DrawCell(GraphicsCache cache, CalendarCellViewInfo cell, CalendarPaintStyle style) {
			// Uses the cell's own appearance when one is set; otherwise falls back to the plain
			// day appearance.
			AppearanceObject app = cell.Appearance ?? style.DayCellAppearance;
			// Fills the background only for a non-empty colour with some opacity, so appearances
			// built with Color.Empty leave the calendar background showing.
			if(!app.BackColor.IsEmpty && app.BackColor.A > 0) cache.FillRectangle(app.BackColor, cell.Bounds);
			app.DrawString(cache, cell.Text ?? string.Empty, cell.Bounds);
			// The today frame follows the cell's flags, not its appearance, so a hot or selected
			// today cell still gets it. It is drawn after the text and shrunk by one pixel on the
			// right and bottom so it stays inside the cell's bounds. Inactive cells and non-day
			// cells get no frame.
			if(cell.Today && cell.IsDayCell && !cell.Inactive)
				cache.DrawRectangle(new Rectangle(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width - 1, cell.Bounds.Height - 1), style.TodayFrameColor);
		}
	}
	/// <summary>The cell painter of skinned calendars; skin elements carry no images here, so cells are drawn in the skin's colours.</summary>
	public class SkinCalendarCellPainter : CalendarCellPainter { }
	public enum FluentCalendarCellState { Normal, Highlighted, Pressed, Selected, SelectedHighlighted, SelectedPressed, Inactive, Disabled }
	/// <summary>The background of a navigation arrow in skinned calendars: drawn like a flat button in the skin's colours.</summary>
	public class SkinCalendarNavigationButtonPainter : FlatButtonObjectPainter {
		/// <summary>
		/// The look and feel is only stored here; the drawing itself comes from
		/// FlatButtonObjectPainter.
		/// </summary>
		public SkinCalendarNavigationButtonPainter(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) { LookAndFeel = lookAndFeel; }
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; private set; }
	}
}
