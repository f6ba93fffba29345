// The calendar engine's layout (CalendarViewInfoBase, the per-period calendar objects, their cells, the header with
// its navigation buttons, the footer, hit info and the navigation grid), written from 001's calendar files: it
// computes the days a month shows, lays the cells out, keeps their states and answers hit tests.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Calendar {
	using DevExpress.XtraEditors.Controls;
	/// <summary>What lies under a point of the calendar.</summary>
	public class CalendarHitInfo {
		/// <summary>
		/// The hit point is fixed at construction; a new point needs a new instance, while the hit
		/// type, hit object and cell are filled in later by the CalcHitInfo methods.
		/// </summary>
		public CalendarHitInfo(Point hitPoint) { HitPoint = hitPoint; }
		public Point HitPoint { get; private set; }
		public CalendarHitInfoType HitTest { get; set; }
		public object HitObject { get; set; }
		public CalendarCellViewInfo Cell { get; set; }
		public bool IsInCell { get { return Cell != null; } }
		/// <summary>When bounds hold the point, records the hit type and answers true.</summary>
		public bool ContainsSet(Rectangle bounds, CalendarHitInfoType hitTest) {
			// When the point lies outside the bounds, HitTest keeps whatever an earlier check
			// wrote, so callers test the return value rather than HitTest.
			if(!bounds.Contains(HitPoint)) return false;
			HitTest = hitTest;
			return true;
		}
		/// <summary>
		/// HitPoint is not compared, so two hits at different points on the same cell or button
		/// count as equal; this lets hot tracking skip repaints while the mouse moves inside one
		/// object.
		/// </summary>
		public bool IsEquals(CalendarHitInfo info) {
			return info != null && info.HitTest == HitTest && info.HitObject == HitObject && info.Cell == Cell;
		}
	}
	/// <summary>One cell of a calendar object: a day (or month, year, decade), a weekday abbreviation or a week number.</summary>
	public class CalendarCellViewInfo {
		/// <summary>
		/// Each cell keeps a back reference to the calendar object that created it, which is how
		/// state code reaches the object's view and selection rules.
		/// </summary>
		public CalendarCellViewInfo(CalendarObjectViewInfoBase viewInfo) { ViewInfo = viewInfo; }
		public CalendarObjectViewInfoBase ViewInfo { get; private set; }
		public DateTime Date { get; set; }
		public string Text { get; set; }
		public Rectangle Bounds { get; set; }
		/// <summary>
		/// Row and Column are positions inside the owning object's own cell grid; in the days view
		/// row 0 is the weekday row and, with week numbers, column 0 is the week number column.
		/// </summary>
		public int Row { get; set; }
		public int Column { get; set; }
		public bool IsWeekNumber { get; set; }
		public bool IsWeekDayAbbreviation { get; set; }
		/// <summary>A day of a neighbouring month shown to fill the weeks.</summary>
		public bool Inactive { get; set; }
		/// <summary>
		/// Set when the cell lies outside the control's MinValue to MaxValue range;
		/// UpdateCellStates then gives it the Disabled state ahead of any hot or selected state.
		/// </summary>
		public bool IsDisabled { get; set; }
		public bool Today { get; set; }
		public bool Selected { get; set; }
		public bool Holiday { get; set; }
		public bool IsSpecial { get; set; }
		public ObjectState State { get; set; }
		public AppearanceObject Appearance { get; set; }
		/// <summary>
		/// True also for the month, quarter, year and decade cells of the wider views, because
		/// those are created without either flag.
		/// </summary>
		public bool IsDayCell { get { return !IsWeekNumber && !IsWeekDayAbbreviation; } }
	}
}

namespace DevExpress.XtraEditors.Controls {
	/// <summary>The cells of all calendar objects as one grid of rows and columns, for drag selection.</summary>
	public class CalendarNavigationGrid {
		/// <summary>
		/// Indexed [row, column] across every calendar object, so one grid row can hold cells of
		/// several objects placed side by side.
		/// </summary>
		CalendarCellViewInfo[,] cells;
		public CalendarNavigationGrid(int rowCount, int columnCount) {
			cells = new CalendarCellViewInfo[rowCount, columnCount];
			RowsBounds = new Rectangle[rowCount];
			ColumnBounds = new Rectangle[columnCount];
		}
		public int RowCount { get { return RowsBounds.Length; } }
		public int ColumnCount { get { return ColumnBounds.Length; } }
		public Rectangle[] RowsBounds { get; private set; }
		public Rectangle[] ColumnBounds { get; private set; }
		public CalendarCellViewInfo this[int row, int column] { get { return cells[row, column]; } }
		/// <summary>
		/// Each row's and column's bounds grow as the union of all cells put in it. Cells therefore
		/// need their final bounds before Set is called, which is why the grid is built after
		/// layout.
		/// </summary>
		public void Set(int row, int column, CalendarCellViewInfo cell) {
			cells[row, column] = cell;
			RowsBounds[row] = RowsBounds[row].IsEmpty ? cell.Bounds : Rectangle.Union(RowsBounds[row], cell.Bounds);
			ColumnBounds[column] = ColumnBounds[column].IsEmpty ? cell.Bounds : Rectangle.Union(ColumnBounds[column], cell.Bounds);
		}
		/// <summary>The (row, column) of a cell as X and Y, or (-1, -1).</summary>
		public Point GetPosition(CalendarCellViewInfo cell) {
			// A linear search over the whole grid; the answer puts the row in X and the column in
			// Y, the reverse of screen order.
			if(cell != null)
				for(int r = 0; r < RowCount; r++)
					for(int c = 0; c < ColumnCount; c++)
						if(cells[r, c] == cell) return new Point(r, c);
			return new Point(-1, -1);
		}
	}

	/// <summary>Layout and state of a calendar control: its header, footer and the grid of calendar objects.</summary>
	public class CalendarViewInfoBase : BaseStyleControlViewInfo {
		/// <summary>
		/// The paint style, header, footer and right area are created on first use and kept until
		/// reset.
		/// </summary>
		CalendarPaintStyle paintStyle;
		CalendarHeaderViewInfoBase header;
		CalendarFooterViewInfoBase footer;
		CalendarAreaViewInfoBase rightArea;
		public CalendarViewInfoBase(CalendarControlBase owner) : base(owner) {
			Calendars = new CalendarCollection();
			// Pressed and hot hit infos start with no hit object, so no cell or button looks
			// pressed or hot before the mouse is used.
			PressedInfo = new CalendarHitInfo(Point.Empty);
			HotInfo = new CalendarHitInfo(new Point(-10000, -10000));
			// Both opacities start fully opaque, so content draws normally while no transition is
			// running.
			Opacity = NextOpacity = 1f;
		}
		public CalendarControlBase Calendar { get { return (CalendarControlBase)OwnerControl; } }
		public UserLookAndFeel LookAndFeel { get { return Calendar.LookAndFeel; } }
		public CalendarCollection Calendars { get; private set; }
		public CalendarNavigationGrid NavigationGrid { get; private set; }
		public CalendarPaintStyle PaintStyle { get { return paintStyle ?? (paintStyle = CreatePaintStyle()); } }
		/// <summary>
		/// The header is dropped with the paint style because its navigation buttons take their
		/// skin elements from the active look and feel when they are created.
		/// </summary>
		protected internal void ResetPaintStyle() { paintStyle = null; header = null; }
		protected virtual CalendarPaintStyle CreatePaintStyle() {
			// A skin look and feel gets the skin paint style; every other active style uses the
			// plain one.
			if(LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin) return new CalendarPaintStyleSkin(this);
			return new CalendarPaintStyle(this);
		}
		public CalendarHeaderViewInfoBase Header { get { return header ?? (header = CreateHeaderInfo()); } }
		public CalendarFooterViewInfoBase Footer { get { return footer ?? (footer = CreateFooterInfo()); } }
		public CalendarAreaViewInfoBase RightArea { get { return rightArea ?? (rightArea = CreateRightAreaInfo()); } }
		protected virtual CalendarHeaderViewInfoBase CreateHeaderInfo() { return new CalendarHeaderViewInfo(this); }
		protected virtual CalendarFooterViewInfoBase CreateFooterInfo() { return new CalendarFooterViewInfoBase(this); }
		protected virtual CalendarAreaViewInfoBase CreateRightAreaInfo() { return new CalendarAreaViewInfoBase(this); }
		protected virtual CalendarObjectViewInfo CreateCalendar(int index) {
			// Each calendar object is told whether to show its own header by index and takes the
			// control's current view.
			return new CalendarObjectViewInfo(Calendar) { ShowHeader = ShowCalendarHeader(index), View = Calendar.View };
		}
		protected internal virtual bool ShowCalendarHeader(int index) { return true; }
		protected internal virtual CalendarNavigationButtonViewInfo CreateNavigationButton(CalendarAreaViewInfoBase viewInfo, CalendarNavigationButtonPredefines kind) {
			CalendarNavigationButtonViewInfo b = new CalendarNavigationButtonViewInfo(viewInfo) { Kind = kind };
			UpdateSkinNavigationButton(b);
			return b;
		}
		protected internal virtual void UpdateSkinNavigationButton(CalendarNavigationButtonViewInfo vi) {
			// The button's skin element is looked up from the editors skin of the active look and
			// feel; UpdateSkinInfo calls this again on each header layout so a changed skin is
			// picked up.
			vi.SkinElement = EditorsSkins.GetSkin(LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarNavigationButton];
		}
		protected virtual bool AllowAsyncAnimation { get { return false; } }
		protected virtual int RowCount { get { return 1; } }
		protected virtual int ColumnCount { get { return 1; } }
		/// <summary>
		/// Clamped so that a derived class returning zero or a negative count still gets one
		/// calendar object.
		/// </summary>
		public int ActualRowCount { get { return Math.Max(1, RowCount); } }
		public int ActualColumnCount { get { return Math.Max(1, ColumnCount); } }
		public DateTime DateTime { get { return Calendar.DateTime; } }
		/// <summary>The control-wide header shows in the views that have no header per month.</summary>
		public virtual bool ShowHeader { get { return Calendar.ActualCalendarView != CalendarView.Classic && Calendar.ActualCalendarView != CalendarView.ClassicNew; } }
		public virtual bool ShowFooter { get { return Calendar.ShowTodayButton; } }
		public bool ShowMonthHeaders { get { return Calendar.ShowMonthHeaders; } }
		public Rectangle HeaderBounds { get; private set; }
		public Rectangle FooterBounds { get; private set; }
		public Rectangle CalendarsClientBounds { get; private set; }
		public Size CellSize { get; private set; }
		public CalendarHitInfo PressedInfo { get; set; }
		public CalendarHitInfo HotInfo { get; set; }
		// The animated switch between periods is not run: the switch state stays off and the new period is drawn at once.
		public bool SwitchState { get; protected set; }
		public SwitchStateType SwitchType { get; set; }
		public float AnimatedContentProgress { get; protected set; }
		public Image CurrStateImage { get; protected set; }
		public Image PrevStateImage { get; protected set; }
		public Rectangle CurrStateBounds { get; protected set; }
		public Rectangle NextStateCurrBounds { get; protected set; }
		public float Opacity { get; protected set; }
		public float NextOpacity { get; protected set; }
		public bool SuppressStateChangeAnimation { get; set; }
		public bool SuppressDrawBackground { get; set; }
		protected internal virtual void OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool animated) {
			Header.OnStateChanging(prevView, currView);
		}
		/// <summary>
		/// LayoutChanged makes the control recompute this layout for the new state.
		/// </summary>
		protected internal virtual void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool animated) {
			Header.OnStateChanged(prevView, currView);
			Calendar.LayoutChanged();
		}
		protected internal virtual void OnViewChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool animated) {
			Header.OnStateChanging(prevView, currView);
		}
		protected internal virtual void OnViewChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool animated) {
			Header.OnStateChanged(prevView, currView);
			Calendar.LayoutChanged();
		}
		/// <summary>
		/// The scaled value is truncated, not rounded: 4 at a scale factor of 1.25 gives 5, and 6
		/// at 1.5 gives 9.
		/// </summary>
		public int ScaleInteger(int value) { return (int)(value * CommonSkins.GetSkin(LookAndFeel).DpiScaleFactor); }
		public string GetTextCase(string text, TextCaseMode mode) {
			// Null and empty text come back unchanged, which also keeps the SentenceCase branch
			// from reading text[0] of an empty string.
			if(string.IsNullOrEmpty(text)) return text;
			switch(mode) {
				case TextCaseMode.LowerCase: return text.ToLower(CultureInfo.CurrentCulture);
				case TextCaseMode.UpperCase: return text.ToUpper(CultureInfo.CurrentCulture);
				// SentenceCase raises the first character and lowers the rest, so "mONDAY" becomes
				// "Monday"; any other mode returns the text as given.
				case TextCaseMode.SentenceCase: return char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1).ToLower(CultureInfo.CurrentCulture);
			}
			return text;
		}
		protected internal override AppearanceDefault DefaultAppearance {
			get { return new AppearanceDefault(SystemColors.WindowText, PaintStyle.GetBackgroundColor(), SystemColors.ControlDark, Color.Empty, HorzAlignment.Center, VertAlignment.Center, OwnerControl.Font); }
		}
		/// <summary>Pressed while pressed and under the mouse, hot while under the mouse, else normal.</summary>
		public virtual ObjectState CalcObjectState(CalendarHitInfoType hitTest, object obj) {
			// Pressed needs the object to be both hot and pressed, so pressing a button and
			// dragging off it shows Normal until the mouse comes back.
			if(obj == null) return ObjectState.Normal;
			bool hot = HotInfo.HitObject == obj;
			if(hot && PressedInfo.HitObject == obj) return ObjectState.Pressed;
			return hot ? ObjectState.Hot : ObjectState.Normal;
		}

		#region layout
		/// <summary>
		/// A cell is as wide as the wider of the text "00" and the longest cased weekday
		/// abbreviation, plus 8 scaled pixels, and as high as "00" plus 6. For example, "00" at 14
		/// by 13 and a longest abbreviation 20 wide give 28 by 19 at 100%.
		/// </summary>
		protected virtual Size CalcCellSize() {
			AppearanceObject app = PaintStyle.DayCellAppearance;
			Size size = app.CalcTextSizeInt(GInfo.Cache, "00", 0);
			foreach(string name in Calendar.DateFormat.AbbreviatedDayNames)
				size.Width = Math.Max(size.Width, PaintStyle.WeekDayAppearance.CalcTextSizeInt(GInfo.Cache, GetDayAbbreviation(name), 0).Width);
			return new Size(size.Width + ScaleInteger(8), size.Height + ScaleInteger(6));
		}
		protected internal virtual string GetDayAbbreviation(string abbreviatedDayName) {
			return GetTextCase(abbreviatedDayName, Calendar.CaseWeekDayAbbreviations);
		}
		protected virtual void CreateCalendars() {
			// Cleared first so a new layout never keeps calendar objects from an earlier one.
			Calendars.Clear();
			int count = ActualRowCount * ActualColumnCount;
			for(int i = 0; i < count; i++) {
				CalendarObjectViewInfo c = CreateCalendar(i);
				// Objects are placed row by row: with two columns, index 3 lands in row 1, column
				// 1 and shows the period three steps after StartDate.
				c.Row = i / ActualColumnCount;
				c.Column = i % ActualColumnCount;
				c.CurrentDate = Calendar.AddPeriods(Calendar.StartDate, i);
				Calendars.Add(c);
				// Content is built after the object is added, and needs CellSize to have been
				// computed already for later sizing.
				c.UpdateContent();
			}
		}
		/// <summary>
		/// Also recomputes CellSize and rebuilds the calendar objects as a side effect, so it
		/// changes the state the next layout starts from.
		/// </summary>
		public virtual Size CalcBestSize() {
			CellSize = CalcCellSize();
			CreateCalendars();
			Size one = Calendars.Count > 0 ? Calendars[0].CalcBestSize() : Size.Empty;
			int indent = ScaleInteger(4);
			// Indents go around and between objects. For example, two 200 by 180 objects side by
			// side with an indent of 4 need 2*200+3*4 = 412 by 180+2*4 = 188.
			Size res = new Size(one.Width * ActualColumnCount + indent * (ActualColumnCount + 1), one.Height * ActualRowCount + indent * (ActualRowCount + 1));
			if(ShowHeader) res.Height += Header.CalcBestSize().Height;
			if(ShowFooter) res.Height += Footer.CalcBestSize().Height;
			// Two extra pixels leave room for the one-pixel border that CalcViewInfo removes on
			// each side.
			return new Size(res.Width + 2, res.Height + 2);
		}
		public override void CalcViewInfo(GraphicsCache cache, Rectangle bounds) {
			base.CalcViewInfo(cache, bounds);
			BorderRect = bounds;
			// The cell size must be known before the calendars are created and sized, because
			// their best size is built from it.
			CellSize = CalcCellSize();
			CreateCalendars();
			// The one-pixel deflation matches the two pixels added in CalcBestSize.
			Rectangle content = Rectangle.Inflate(bounds, -1, -1);
			if(ShowHeader) {
				Header.UpdateContent();
				Size hs = Header.CalcBestSize();
				HeaderBounds = new Rectangle(content.X, content.Y, content.Width, hs.Height);
				Header.CalcViewInfo(HeaderBounds);
				// The header takes its height off the top of the area left for calendars.
				content.Y += hs.Height; content.Height -= hs.Height;
			}
			else HeaderBounds = Rectangle.Empty;
			if(ShowFooter) {
				Footer.UpdateContent();
				Size fs = Footer.CalcBestSize();
				// The footer sits at the bottom of the remaining area, which then shrinks by its
				// height.
				FooterBounds = new Rectangle(content.X, content.Bottom - fs.Height, content.Width, fs.Height);
				Footer.CalcViewInfo(FooterBounds);
				content.Height -= fs.Height;
			}
			else FooterBounds = Rectangle.Empty;
			CalendarsClientBounds = content;
			// Layout, grid and states must run in this order: the grid reads the cell bounds that
			// layout sets, and states are set on the cells just created.
			LayoutCalendars(content);
			CreateNavigationGrid();
			UpdateCellStates();
		}
		/// <summary>The calendar objects keep their best size and are centred as a grid in the client area.</summary>
		protected virtual void LayoutCalendars(Rectangle content) {
			if(Calendars.Count == 0) return;
			Size one = Calendars[0].CalcBestSize();
			int indent = ScaleInteger(4);
			int width = one.Width * ActualColumnCount + indent * (ActualColumnCount - 1);
			int height = one.Height * ActualRowCount + indent * (ActualRowCount - 1);
			int x0 = content.X + Math.Max(0, (content.Width - width) / 2), y0 = content.Y + Math.Max(0, (content.Height - height) / 2);
			foreach(CalendarObjectViewInfo c in Calendars) {
				// In right-to-left layout the columns are mirrored: with three columns, column 0
				// is drawn in the third slot.
				int column = Calendar.IsRightToLeftLayout ? ActualColumnCount - 1 - c.Column : c.Column;
				c.CalcViewInfo(new Rectangle(x0 + column * (one.Width + indent), y0 + c.Row * (one.Height + indent), one.Width, one.Height));
			}
		}
		protected virtual void CreateNavigationGrid() {
			// With no calendars an empty 0 by 0 grid is kept, so NavigationGrid is never left null
			// after a layout.
			if(Calendars.Count == 0) { NavigationGrid = new CalendarNavigationGrid(0, 0); return; }
			// The first object's cell counts are used for all of them, so every object is expected
			// to share one view.
			int rows = Calendars[0].CellRowCount, cols = Calendars[0].CellColumnCount;
			NavigationGrid = new CalendarNavigationGrid(rows * ActualRowCount, cols * ActualColumnCount);
			foreach(CalendarObjectViewInfo c in Calendars)
				foreach(CalendarCellViewInfo cell in c.AllCells)
					NavigationGrid.Set(c.Row * rows + cell.Row, c.Column * cols + cell.Column, cell);
		}
		/// <summary>Works out each cell's selected, today, hot, pressed and disabled state and its appearance.</summary>
		protected internal virtual void UpdateCellStates() {
			foreach(CalendarObjectViewInfo c in Calendars)
				foreach(CalendarCellViewInfo cell in c.AllCells) {
					// The state is reset on each pass so a cell the mouse has left loses its hot
					// or pressed state.
					cell.State = ObjectState.Normal;
					if(cell.IsDayCell) {
						if(HotInfo.Cell == cell) cell.State = PressedInfo.Cell == cell ? ObjectState.Pressed : ObjectState.Hot;
						cell.Selected = c.IsCellSelected(cell);
						// Selected is added as a flag on top of Hot or Pressed, so a selected cell
						// under the mouse carries both.
						if(cell.Selected) cell.State |= ObjectState.Selected;
						// Disabled replaces every other state, so a disabled cell never looks hot,
						// pressed or selected.
						if(cell.IsDisabled) cell.State = ObjectState.Disabled;
					}
					// Every cell, weekday and week number cells included, gets its appearance from
					// the paint style after its state is settled.
					cell.Appearance = PaintStyle.GetCellAppearance(cell);
				}
		}
		#endregion

		public virtual void CalcHitInfo(CalendarHitInfo hitInfo) {
			// The header is checked first and the footer only when the header found no object; the
			// calendar objects are tried only after both.
			if(ShowHeader) Header.CalcHitInfo(hitInfo);
			if(hitInfo.HitObject == null && ShowFooter) Footer.CalcHitInfo(hitInfo);
			// Cell hits set Cell, not HitObject, so this check is about header and footer objects
			// only.
			if(hitInfo.HitObject != null) return;
			foreach(CalendarObjectViewInfo c in Calendars) {
				// Only the first object whose bounds hold the point is asked; objects do not
				// overlap, so at most one can match.
				if(!c.Bounds.Contains(hitInfo.HitPoint)) continue;
				c.CalcHitInfo(hitInfo);
				return;
			}
		}
		/// <summary>
		/// Goes through objects in creation order and their day cells in date order. In the wider
		/// views DayCells holds the period cells, so the result can be a month, year or decade
		/// cell; null comes back when every cell is inactive or disabled.
		/// </summary>
		public virtual CalendarCellViewInfo GetFirstActiveVisibleCellInfo() {
			foreach(CalendarObjectViewInfo c in Calendars)
				foreach(CalendarCellViewInfo cell in c.DayCells)
					if(!cell.Inactive && !cell.IsDisabled) return cell;
			return null;
		}
	}

	/// <summary>One shown period: a month of days, a year of months, a decade of years or a century of decades.</summary>
	public class CalendarObjectViewInfoBase {
		CalendarObjectHeaderViewInfoBase header;
		public CalendarObjectViewInfoBase(CalendarControlBase calendar) {
			Calendar = calendar;
			// The control's view info is captured once here, so this object keeps using the one it
			// was created under.
			CalendarInfo = calendar.ViewInfo;
			DayCells = new List<CalendarCellViewInfo>();
			WeekDayCells = new List<CalendarCellViewInfo>();
			WeekNumberCells = new List<CalendarCellViewInfo>();
		}
		public CalendarControlBase Calendar { get; private set; }
		public CalendarViewInfoBase CalendarInfo { get; private set; }
		public DateTime CurrentDate { get; set; }
		public int Row { get; set; }
		public int Column { get; set; }
		public DateEditCalendarViewType View { get; set; }
		public bool ShowHeader { get; set; }
		public Rectangle Bounds { get; private set; }
		public Rectangle CellsBounds { get; private set; }
		public CalendarObjectHeaderViewInfoBase Header { get { return header ?? (header = CreateHeader()); } }
		protected virtual CalendarObjectHeaderViewInfoBase CreateHeader() { return new CalendarObjectHeaderViewInfo(this); }
		public List<CalendarCellViewInfo> DayCells { get; private set; }
		public List<CalendarCellViewInfo> WeekDayCells { get; private set; }
		public List<CalendarCellViewInfo> WeekNumberCells { get; private set; }
		/// <summary>
		/// Weekday cells are yielded first, then week numbers, then days; hit testing and state
		/// updates follow this order. The lists are read lazily, so they must not change while this
		/// is being enumerated.
		/// </summary>
		public IEnumerable<CalendarCellViewInfo> AllCells {
			get {
				foreach(CalendarCellViewInfo c in WeekDayCells) yield return c;
				foreach(CalendarCellViewInfo c in WeekNumberCells) yield return c;
				foreach(CalendarCellViewInfo c in DayCells) yield return c;
			}
		}
		bool IsDaysView { get { return View == DateEditCalendarViewType.MonthInfo; } }
		bool ShowWeekNumbers { get { return IsDaysView && Calendar.ShowWeekNumbers; } }
		/// <summary>
		/// With week numbers the seven day columns move right by one to leave column 0 for the week
		/// number.
		/// </summary>
		int FirstDayColumn { get { return ShowWeekNumbers ? 1 : 0; } }
		/// <summary>Rows of the cell grid: the weekday row and six weeks for days, three rows otherwise (one for quarters).</summary>
		public int CellRowCount { get { return IsDaysView ? 7 : View == DateEditCalendarViewType.QuarterInfo ? 1 : 3; } }
		public int CellColumnCount { get { return IsDaysView ? 7 + FirstDayColumn : 4; } }
		/// <summary>
		/// The first day a month shows: the first day of the week that holds the 1st, so the 1st itself opens the grid
		/// when it falls on the first day of the week.
		/// </summary>
		public DateTime GetFirstVisibleDate() {
			// The date is rebuilt from year, month and day 1, so the time of day and the day
			// within the month of CurrentDate play no part.
			return CalendarControlBase.GetStartOfWeekCore(new DateTime(CurrentDate.Year, CurrentDate.Month, 1), Calendar.FirstDayOfWeek);
		}
		public virtual void UpdateContent() {
			// The lists are cleared so that calling this again replaces the cells instead of
			// adding to them.
			DayCells.Clear(); WeekDayCells.Clear(); WeekNumberCells.Clear();
			if(IsDaysView) CreateDayCells();
			else CreatePeriodCells();
			// The header is updated after the cells so it describes the newly built period.
			Header.UpdateContent();
		}
		protected virtual void CreateDayCells() {
			DateTimeFormatInfo format = Calendar.DateFormat;
			for(int i = 0; i < 7; i++) {
				// Weekdays rotate from the first day of the week: with Monday (1) first, i = 6
				// gives (1+6) % 7 = 0, Sunday.
				DayOfWeek day = (DayOfWeek)(((int)Calendar.FirstDayOfWeek + i) % 7);
				WeekDayCells.Add(new CalendarCellViewInfo(this) { IsWeekDayAbbreviation = true, Row = 0, Column = FirstDayColumn + i,
					Text = CalendarInfo.GetDayAbbreviation(format.AbbreviatedDayNames[(int)day]), Date = CalendarControlHelper.AddDays(GetFirstVisibleDate(), i) });
			}
			// Days run on from the first visible date through six weeks, 42 cells, taking in days
			// of the months before and after.
			DateTime date = GetFirstVisibleDate();
			DateTime today = Calendar.GetTodayDate();
			for(int week = 0; week < 6; week++) {
				if(ShowWeekNumbers)
					WeekNumberCells.Add(new CalendarCellViewInfo(this) { IsWeekNumber = true, Row = week + 1, Column = 0, Date = date,
						Text = Calendar.GetWeekNumber(date).ToString(CultureInfo.CurrentCulture) });
				for(int i = 0; i < 7; i++) {
					DayCells.Add(new CalendarCellViewInfo(this) {
						Date = date, Row = week + 1, Column = FirstDayColumn + i,
						Text = format.Calendar.GetDayOfMonth(date).ToString(CultureInfo.CurrentCulture),
						Inactive = date.Month != CurrentDate.Month, Today = date == today,
						Holiday = date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday,
						IsDisabled = date < Calendar.MinValue.Date || date > Calendar.MaxValue
					});
					DateTime next = CalendarControlHelper.AddDays(date, 1);
					// If adding a day gives back the same date, filling stops there, so the grid
					// can end with fewer than 42 day cells.
					if(next == date) return;
					date = next;
				}
			}
		}
		/// <summary>Months of the year (or its quarters), years of the decade with one before and after, or decades of the century likewise.</summary>
		protected virtual void CreatePeriodCells() {
			// Quarters need four cells; months, years and decades each use twelve.
			int count = View == DateEditCalendarViewType.QuarterInfo ? 4 : 12;
			for(int i = 0; i < count; i++) {
				DateTime date; string text; bool inactive = false;
				switch(View) {
					case DateEditCalendarViewType.YearInfo:
						date = new DateTime(CurrentDate.Year, i + 1, 1);
						text = Calendar.DateFormat.GetAbbreviatedMonthName(i + 1);
						break;
					case DateEditCalendarViewType.QuarterInfo:
						// The quarter cells start at months 1, 4, 7 and 10.
						date = new DateTime(CurrentDate.Year, i * 3 + 1, 1);
						text = "Q" + (i + 1).ToString(CultureInfo.InvariantCulture);
						break;
					case DateEditCalendarViewType.YearsInfo:
						// Years start one before CurrentDate's year: for year Y the cells run from
						// Y-1 to Y+10, and the two outer cells are marked inactive.
						date = CalendarControlHelper.AddYears(CurrentDate, i - 1);
						text = date.Year.ToString(CultureInfo.CurrentCulture);
						inactive = i == 0 || i == 11;
						break;
					default:
						// Decades step by ten from one decade before: for year Y the cells start
						// at Y-10, Y, Y+10 and so on, each labelled with its first and last year,
						// Y to Y+9 for the second cell.
						date = CalendarControlHelper.AddYears(CurrentDate, (i - 1) * 10);
						text = string.Format("{0}-{1}", date.Year, date.Year + 9);
						inactive = i == 0 || i == 11;
						break;
				}
				DayCells.Add(new CalendarCellViewInfo(this) { Date = date, Text = text, Row = i / 4, Column = i % 4, Inactive = inactive,
					IsDisabled = Calendar.GetCellEnd(View, date) <= Calendar.MinValue || date > Calendar.MaxValue });
			}
		}
		protected internal virtual bool IsCellSelected(CalendarCellViewInfo cell) {
			// Days of neighbouring months never show as selected, even when their date is in a
			// selected range.
			if(IsDaysView) return !cell.Inactive && Calendar.SelectedRanges.IsDateSelected(cell.Date);
			DateTime selected = Calendar.Handler.SelectedDate;
			// In the wider views a cell is selected when the handler's selected date falls in the
			// span from the cell's start up to, not including, its end.
			return selected >= cell.Date && selected < Calendar.GetCellEnd(View, cell.Date);
		}
		Size CellSizeForView {
			get {
				Size cell = CalendarInfo.CellSize;
				if(IsDaysView) return cell;
				// Wide enough for the longest cell text, a decade such as 2000-2009.
				int text = CalendarInfo.PaintStyle.DayCellAppearance.CalcTextSizeInt(CalendarInfo.GInfo.Cache, "0000-0000", 0).Width + CalendarInfo.ScaleInteger(8);
				// The wider views use seven day widths split over four columns, plus one pixel,
				// and double height. From a 28 by 19 day cell, 28*7/4+1 = 50 by 38, so four
				// columns are 200 wide against 196 for seven days; decade cells also grow to fit
				// the text "0000-0000".
				return new Size(Math.Max(cell.Width * 7 / 4 + 1, View == DateEditCalendarViewType.YearsGroupInfo ? text : 0), cell.Height * 2);
			}
		}
		public virtual Size CalcBestSize() {
			Size cell = CellSizeForView;
			// Two scaled pixels are added in the days view for the gap below the weekday row that
			// CalcViewInfo leaves. For example, 28 by 19 cells with week numbers give 8*28 = 224
			// by 7*19+2 = 135.
			Size res = new Size(cell.Width * CellColumnCount, cell.Height * CellRowCount + (IsDaysView ? CalendarInfo.ScaleInteger(2) : 0));
			if(ShowHeader) {
				Size hs = Header.CalcBestSize();
				// A wider header widens the whole object.
				res.Width = Math.Max(res.Width, hs.Width);
				res.Height += hs.Height;
			}
			return res;
		}
		public virtual void CalcViewInfo(Rectangle bounds) {
			Bounds = bounds;
			Rectangle cells = bounds;
			if(ShowHeader) {
				Size hs = Header.CalcBestSize();
				Header.CalcViewInfo(new Rectangle(bounds.X, bounds.Y, bounds.Width, hs.Height));
				// The header takes its height off the top and the cells fill what is left.
				cells.Y += hs.Height; cells.Height -= hs.Height;
			}
			CellsBounds = cells;
			Size cell = CellSizeForView;
			// The cells are centred horizontally but kept at the top vertically.
			int x0 = cells.X + Math.Max(0, (cells.Width - cell.Width * CellColumnCount) / 2);
			bool rtl = Calendar.IsRightToLeftLayout;
			foreach(CalendarCellViewInfo c in AllCells) {
				// In right-to-left layout the columns are mirrored, which also moves the week
				// number column to the right edge.
				int column = rtl ? CellColumnCount - 1 - c.Column : c.Column;
				// The weekday row is followed by a separator line, so the weeks start a little lower.
				int y = cells.Y + c.Row * cell.Height + (IsDaysView && c.Row > 0 ? CalendarInfo.ScaleInteger(2) : 0);
				c.Bounds = new Rectangle(x0 + column * cell.Width, y, cell.Width, cell.Height);
			}
		}
		public virtual void CalcHitInfo(CalendarHitInfo hitInfo) {
			if(ShowHeader) {
				Header.CalcHitInfo(hitInfo);
				if(hitInfo.HitObject != null) return;
				// A point in the header that misses its buttons still hits the header itself, so
				// it never falls through to the cells.
				if(hitInfo.ContainsSet(Header.Bounds, CalendarHitInfoType.Header)) { hitInfo.HitObject = Header; return; }
			}
			foreach(CalendarCellViewInfo c in AllCells) {
				CalendarHitInfoType type = c.IsWeekNumber ? CalendarHitInfoType.WeekNumber : c.IsWeekDayAbbreviation ? CalendarHitInfoType.WeekDay : CalendarHitInfoType.Cell;
				// The first cell that holds the point wins, and its kind picks the hit type.
				if(hitInfo.ContainsSet(c.Bounds, type)) { hitInfo.Cell = c; return; }
			}
		}
	}
	/// <summary>
	/// Adds nothing to the base class; the control's view info creates this type for each shown
	/// period.
	/// </summary>
	public class CalendarObjectViewInfo : CalendarObjectViewInfoBase {
		public CalendarObjectViewInfo(CalendarControlBase calendar) : base(calendar) { }
	}
	public class ClassicNewCalendarObjectViewInfo : CalendarObjectViewInfo {
		public ClassicNewCalendarObjectViewInfo(CalendarControlBase calendar) : base(calendar) { }
		/// <summary>
		/// Differs from the base object only in the header it creates.
		/// </summary>
		protected override CalendarObjectHeaderViewInfoBase CreateHeader() { return new ClassicNewCalendarObjectHeaderViewInfo(this); }
	}

	/// <summary>A header with a month caption and a year caption, each between two navigation arrows.</summary>
	public class CalendarHeaderViewInfo : CalendarHeaderViewInfoBase {
		public CalendarHeaderViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) {
			// The month and year pairs use the same Left and Right arrow kinds; their clicks are
			// what tell them apart.
			MonthDecreaseButton = viewInfo.CreateNavigationButton(this, CalendarNavigationButtonPredefines.Left);
			MonthIncreaseButton = viewInfo.CreateNavigationButton(this, CalendarNavigationButtonPredefines.Right);
			YearDecreaseButton = viewInfo.CreateNavigationButton(this, CalendarNavigationButtonPredefines.Left);
			YearIncreaseButton = viewInfo.CreateNavigationButton(this, CalendarNavigationButtonPredefines.Right);
			InitializeMonthDecreaseSkinElement();
			InitializeMonthIncreaseSkinElement();
			// Each click moves the view by a delta given as (months, years): the month arrows pass
			// -1 or 1 as the first value, the year arrows as the second.
			MonthDecreaseButton.Click += (s, e) => Calendar.Handler.NavigateNextView(-1, 0);
			MonthIncreaseButton.Click += (s, e) => Calendar.Handler.NavigateNextView(1, 0);
			YearDecreaseButton.Click += (s, e) => Calendar.Handler.NavigateNextView(0, -1);
			YearIncreaseButton.Click += (s, e) => Calendar.Handler.NavigateNextView(0, 1);
			// All four buttons start visible; derived headers can hide them through the protected
			// setters.
			ShowMonthDecreaseButton = ShowMonthIncreaseButton = ShowYearDecreaseButton = ShowYearIncreaseButton = true;
		}
		public CalendarNavigationButtonViewInfo MonthDecreaseButton { get; private set; }
		public CalendarNavigationButtonViewInfo MonthIncreaseButton { get; private set; }
		public CalendarNavigationButtonViewInfo YearDecreaseButton { get; private set; }
		public CalendarNavigationButtonViewInfo YearIncreaseButton { get; private set; }
		public bool ShowMonthDecreaseButton { get; protected set; }
		public bool ShowMonthIncreaseButton { get; protected set; }
		public bool ShowYearDecreaseButton { get; protected set; }
		public bool ShowYearIncreaseButton { get; protected set; }
		protected internal override bool ShowMonthNavigationButtons { get { return true; } }
		/// <summary>
		/// The year arrows are hit-tested only when the year caption is shown.
		/// </summary>
		protected internal override bool ShowYearNavigationButtons { get { return ShowYearCaption; } }
		/// <summary>The year caption and its arrows show in the days view; the wider views name their period in the one caption.</summary>
		public virtual bool ShowYearCaption { get { return Calendar.View == DateEditCalendarViewType.MonthInfo; } }
		public string MonthCaption { get; protected set; }
		public string YearCaption { get; protected set; }
		public AppearanceObject MonthCaptionAppearance { get { return ViewInfo.PaintStyle.HeaderAppearance; } }
		public AppearanceObject YearCaptionAppearance { get { return ViewInfo.PaintStyle.HeaderAppearance; } }
		public Rectangle MonthCaptionBounds { get; protected set; }
		/// <summary>
		/// The content bounds are the caption bounds themselves, with no padding.
		/// </summary>
		public Rectangle MonthCaptionContentBounds { get { return MonthCaptionBounds; } }
		public Rectangle YearCaptionBounds { get; protected set; }
		public Rectangle YearCaptionContentBounds { get { return YearCaptionBounds; } }
		protected virtual int ButtonToCaptionIndent { get { return ViewInfo.ScaleInteger(4); } }
		protected virtual int CaptionIndent { get { return ViewInfo.ScaleInteger(8); } }
		protected int RealButtonToCaptionIndent { get { return ButtonToCaptionIndent; } }
		/// <summary>The date whose month and year the header names: the first shown period.</summary>
		protected virtual DateTime DateTime { get { return Calendar.StartDate; } }
		/// <summary>
		/// The year and quarter views show the year, the years view a ten-year span and the
		/// years-group view a hundred-year span, each counted from DateTime's year; only the days
		/// view shows a cased month name.
		/// </summary>
		protected virtual string GetMonthCaption() {
			switch(Calendar.View) {
				case DateEditCalendarViewType.YearInfo:
				case DateEditCalendarViewType.QuarterInfo: return YearToString(DateTime);
				case DateEditCalendarViewType.YearsInfo: return YearsToString(DateTime.Year, DateTime.Year + 9);
				case DateEditCalendarViewType.YearsGroupInfo: return YearsToString(DateTime.Year, DateTime.Year + 99);
			}
			return ViewInfo.GetTextCase(Calendar.DateFormat.GetMonthName(DateTime.Month), Calendar.CaseMonthNames);
		}
		/// <summary>Wide enough for the longest month name, so the arrows stay put from month to month.</summary>
		protected virtual Size CalcMonthTextSize() {
			Size res = MonthCaptionAppearance.CalcTextSizeInt(ViewInfo.GInfo.Cache, GetMonthCaption() ?? string.Empty, 0);
			for(int i = 1; i <= 12; i++) {
				Size s = MonthCaptionAppearance.CalcTextSizeInt(ViewInfo.GInfo.Cache, ViewInfo.GetTextCase(Calendar.DateFormat.GetMonthName(i), Calendar.CaseMonthNames), 0);
				res = new Size(Math.Max(res.Width, s.Width), Math.Max(res.Height, s.Height));
			}
			return res;
		}
		/// <summary>
		/// The year caption is sized from "0000", enough for any four-digit year.
		/// </summary>
		protected virtual Size CalcYearTextSize() { return YearCaptionAppearance.CalcTextSizeInt(ViewInfo.GInfo.Cache, "0000", 0); }
		protected virtual void UpdateSkinInfo() {
			ViewInfo.UpdateSkinNavigationButton(MonthDecreaseButton);
			ViewInfo.UpdateSkinNavigationButton(MonthIncreaseButton);
			ViewInfo.UpdateSkinNavigationButton(YearDecreaseButton);
			ViewInfo.UpdateSkinNavigationButton(YearIncreaseButton);
			InitializeMonthDecreaseSkinElement();
			InitializeMonthIncreaseSkinElement();
		}
		protected virtual void InitializeMonthIncreaseSkinElement() { }
		protected virtual void InitializeMonthDecreaseSkinElement() { }
		public override void UpdateContent() {
			MonthCaption = GetMonthCaption();
			// The year caption is built from the same date in every view, even those where
			// ShowYearCaption keeps it hidden.
			YearCaption = YearToString(DateTime);
		}
		protected override Size CalcBestSizeCore() {
			Size button = MonthDecreaseButton.CalcBestSize();
			Size month = CalcMonthTextSize();
			// All four buttons are sized from the month decrease button. For example, 16-pixel
			// buttons, a 60-pixel month caption and an indent of 4 give 32+60+8 = 100; a shown
			// year part with a caption indent of 8 and a 30-pixel year adds 8+32+30+8 = 78, making
			// 178.
			int width = button.Width * 2 + month.Width + RealButtonToCaptionIndent * 2;
			int height = Math.Max(button.Height, month.Height);
			if(ShowYearCaption) width += CaptionIndent + button.Width * 2 + CalcYearTextSize().Width + RealButtonToCaptionIndent * 2;
			return new Size(width, height);
		}
		protected virtual Rectangle CalcMonthDecreaseButtonBounds() {
			Size size = MonthDecreaseButton.Bounds.Size;
			// The left month arrow sits at the left edge of the content, centred vertically.
			return new Rectangle(ContentBounds.X, ContentBounds.Y + (ContentBounds.Height - size.Height) / 2, size.Width, size.Height);
		}
		protected virtual Rectangle CalcMonthIncreaseButtonBounds() {
			Size size = MonthIncreaseButton.Bounds.Size;
			// With a year caption the right month arrow follows the month caption; without one it
			// goes to the right edge, leaving the centred caption between the arrows.
			int x = ShowYearCaption ? MonthCaptionBounds.Right + RealButtonToCaptionIndent : ContentBounds.Right - size.Width;
			return new Rectangle(x, ContentBounds.Y + (ContentBounds.Height - size.Height) / 2, size.Width, size.Height);
		}
		/// <summary>With a year caption the month caption follows the left arrow; without one it is centred.</summary>
		protected virtual Rectangle CalcMonthCaptionBounds() {
			Size size = MonthCaptionBounds.Size;
			int y = ContentBounds.Y + (ContentBounds.Height - size.Height) / 2;
			if(ShowYearCaption) return new Rectangle(MonthDecreaseButton.Bounds.Right + RealButtonToCaptionIndent, y, size.Width, size.Height);
			return new Rectangle(ContentBounds.X + (ContentBounds.Width - size.Width) / 2, y, size.Width, size.Height);
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			// The skin is reapplied on every layout, so a changed look and feel reaches the
			// buttons without rebuilding the header.
			UpdateSkinInfo();
			foreach(CalendarNavigationButtonViewInfo b in new[] { MonthDecreaseButton, MonthIncreaseButton, YearDecreaseButton, YearIncreaseButton })
				b.Bounds = new Rectangle(Point.Empty, b.CalcBestSize());
			// The caption bounds are first set at the origin with only a size, because
			// CalcMonthCaptionBounds reads that size to place the caption.
			MonthCaptionBounds = new Rectangle(Point.Empty, CalcMonthTextSize());
			// The order matters: the month caption is placed after its left arrow, and the right
			// arrow after the caption.
			MonthDecreaseButton.CalcViewInfo(CalcMonthDecreaseButtonBounds());
			MonthCaptionBounds = CalcMonthCaptionBounds();
			MonthIncreaseButton.CalcViewInfo(CalcMonthIncreaseButtonBounds());
			if(ShowYearCaption) {
				Size yb = YearIncreaseButton.Bounds.Size, text = CalcYearTextSize();
				int cy = ContentBounds.Y + (ContentBounds.Height - yb.Height) / 2;
				// The year group is laid out from the right: the right arrow at the edge, the
				// caption to its left, then the left arrow to the caption's left.
				YearIncreaseButton.CalcViewInfo(new Rectangle(ContentBounds.Right - yb.Width, cy, yb.Width, yb.Height));
				YearCaptionBounds = new Rectangle(YearIncreaseButton.Bounds.X - RealButtonToCaptionIndent - text.Width, ContentBounds.Y + (ContentBounds.Height - text.Height) / 2, text.Width, text.Height);
				YearDecreaseButton.CalcViewInfo(new Rectangle(YearCaptionBounds.X - RealButtonToCaptionIndent - yb.Width, cy, yb.Width, yb.Height));
			}
		}
		public override void CalcHitInfo(CalendarHitInfo hitInfo) {
			// Month arrows are checked before year arrows and the first hit stops the search;
			// hidden buttons are skipped even when the point lies on their bounds.
			if(ShowMonthNavigationButtons) {
				if(CheckButton(hitInfo, ShowMonthDecreaseButton, MonthDecreaseButton) || CheckButton(hitInfo, ShowMonthIncreaseButton, MonthIncreaseButton)) return;
			}
			if(ShowYearNavigationButtons) {
				if(CheckButton(hitInfo, ShowYearDecreaseButton, YearDecreaseButton) || CheckButton(hitInfo, ShowYearIncreaseButton, YearIncreaseButton)) return;
			}
		}
		bool CheckButton(CalendarHitInfo hitInfo, bool visible, CalendarNavigationButtonViewInfo button) {
			// HitTest is written only when the button is visible and holds the point, and then the
			// button becomes the hit object.
			if(!visible || !hitInfo.ContainsSet(button.Bounds, CalendarHitInfoType.NavigationButton)) return false;
			hitInfo.HitObject = button;
			return true;
		}
		/// <summary>
		/// States of all four buttons are recomputed through CheckButtonState, hidden year arrows
		/// included; the result is true if any state changed, so the caller knows whether to
		/// redraw.
		/// </summary>
		protected internal override bool UpdateVisualInfo(CalendarHitInfo info) {
			bool changed = false;
			foreach(CalendarNavigationButtonViewInfo b in new[] { MonthDecreaseButton, MonthIncreaseButton, YearDecreaseButton, YearIncreaseButton }) {
				ObjectState prev = b.State;
				CheckButtonState(CalendarHitInfoType.NavigationButton, b);
				changed |= prev != b.State;
			}
			return changed;
		}
	}
	/// <summary>The footer; it shows no buttons unless a derived footer adds them.</summary>
	public class CalendarFooterViewInfoBase : CalendarAreaViewInfoBase {
		public CalendarFooterViewInfoBase(CalendarViewInfoBase viewInfo) : base(viewInfo) { }
	}
}
