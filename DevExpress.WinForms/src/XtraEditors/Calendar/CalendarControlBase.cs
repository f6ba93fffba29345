// The calendar engine that 001's calendar files derive from (CalendarControlBase and its enums), written from its
// callers: the control keeps the edit value, the shown period and the selected ranges, hands mouse and keys to its
// handler and paints through its painter.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Views from the narrowest (the days of a month) to the widest (a century of decades); Default is the days view.
	/// QuarterInfo sits after the widest so that stepping wider or narrower never passes through it.
	/// </summary>
	public enum DateEditCalendarViewType { MonthInfo, YearInfo, YearsInfo, YearsGroupInfo, QuarterInfo, Default = MonthInfo }
	public enum CalendarSelectionBehavior { Simple, OutlookStyle }
	public enum CalendarHitInfoType { Unknown, Cell, WeekNumber, WeekDay, Header, EditMonth, NavigationButton, FooterButton }
	public enum CalendarNavigationButtonPredefines { None, Left, Right, Text }
	/// <summary>Whether an item of a dynamic items list is selected by a click or as soon as the mouse is over it.</summary>
	public enum DynamicItemsControlSelectionMode { Click, Hover }
	/// <summary>Something in the calendar that reacts to a press and to a click (a release over it).</summary>
	public interface ICalendarClickableObject { void OnClick(); void OnPress(); }

	[ToolboxItem(false)]
	public class CalendarControlBase : BaseStyleControl, IDateRangeCollectionOwner, DevExpress.Utils.Drawing.Animation.ISupportXtraAnimation {
		object editValue;
		DateTime dateTime = DateTime.MinValue;
		DateTime minValue = DateTime.MinValue, maxValue = DateTime.MaxValue;
		DateTime startDate;
		DateEditCalendarViewType view = DateEditCalendarViewType.MonthInfo;
		CalendarView calendarView = CalendarView.Default;
		DayOfWeek? firstDayOfWeek;
		int rowCount = 1, columnCount = 1;
		bool showWeekNumbers, showMonthHeaders = true, showTodayButton, readOnly;
		CalendarControlHandler handler;
		CalendarSelectionManager selectionManager;

		public CalendarControlBase() {
			SelectedRanges = new DateRangeCollection(this);
			HeaderPadding = new Padding(-1);
			MonthHeaderPadding = new Padding(-1);
			UpdateDateTimeWhenNavigating = true;
			DateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
			TabStop = true;
			SetStyle(ControlStyles.Selectable, true);
			LookAndFeel.StyleChanged += (s, e) => { ViewInfo.ResetPaintStyle(); LayoutChanged(); };
		}
		/// <summary>Builds the view info, painter and handler; a derived control calls the Reset methods and then this.</summary>
		protected virtual void Init() {
			if(handler == null) ResetHandler();
			UpdateStartDate();
			LayoutChanged();
		}
		protected void ResetViewInfo() { LayoutChanged(); }
		protected void ResetPainter() { }
		protected void ResetHandler() { handler = CreateHandler(); selectionManager = CreateSelectionManager(); }
		protected virtual CalendarControlHandler CreateHandler() { return new CalendarControlHandler(this); }
		protected virtual CalendarSelectionManager CreateSelectionManager() { return new CalendarSelectionManager(this); }
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new CalendarViewInfoBase(this); }
		protected override BaseControlPainter CreatePainter() { return new CalendarPainter(); }
		public new CalendarViewInfoBase ViewInfo { get { return (CalendarViewInfoBase)base.ViewInfo; } }
		protected internal CalendarControlHandler Handler { get { return handler ?? (handler = CreateHandler()); } }
		protected internal CalendarSelectionManager SelectionManager { get { return selectionManager ?? (selectionManager = CreateSelectionManager()); } }

		#region values
		[Bindable(true), DefaultValue(null)]
		public object EditValue {
			get { return editValue; }
			set {
				if(object.Equals(editValue, value)) return;
				editValue = value;
				dateTime = value is DateTime ? (DateTime)value : DateTime.MinValue;
				OnEditValueChanged(false);
			}
		}
		public DateTime DateTime {
			get { return dateTime; }
			set { EditValue = value; }
		}
		/// <summary>
		/// After a new value (fromNavigation false) the handler's selected date and, in single selection, the selected
		/// range follow it; in both cases the shown period is brought round the selected date.
		/// </summary>
		protected internal virtual void OnEditValueChanged(bool fromNavigation) {
			if(!fromNavigation) {
				if(EditValue is DateTime) Handler.SetSelectedDateCore(DateTime);
				if(!IsMultiselectEnabled()) {
					SelectedRanges.BeginUpdate();
					try {
						SelectedRanges.Clear();
						if(EditValue is DateTime) SelectedRanges.Add(new DateRange(DateTime));
					}
					finally { SelectedRanges.EndUpdate(); }
				}
				RaiseEventHandler(editValueChanged);
			}
			UpdateStartDate();
			OnStartDateChanged();
		}
		/// <summary>Keeps the time of day of the current value on a newly picked date.</summary>
		protected internal virtual DateTime ApplyTime(DateTime date) {
			return date.Date + (EditValue is DateTime ? DateTime.TimeOfDay : TimeSpan.Zero);
		}
		/// <summary>A click on a day: the day is taken as the value and committed.</summary>
		protected internal virtual void SetSelectedDate(DateTime date, bool fromKeyboard) {
			DateTime value = ChangeSelectedDay(date);
			if(value < MinValue || value > MaxValue) return;
			Handler.SelectedDate = value;
			DateTime = ApplyTime(value);
			OnDateTimeCommit(DateTime);
		}
		protected virtual DateTime ChangeSelectedDay(DateTime value) { return value; }
		static readonly object dateTimeCommit = new object(), editValueChanged = new object();
		public event EventHandler DateTimeCommit { add { Events.AddHandler(dateTimeCommit, value); } remove { Events.RemoveHandler(dateTimeCommit, value); } }
		public event EventHandler EditValueChanged { add { Events.AddHandler(editValueChanged, value); } remove { Events.RemoveHandler(editValueChanged, value); } }
		protected virtual void OnDateTimeCommit(DateTime value) { RaiseEventHandler(dateTimeCommit); }
		void RaiseEventHandler(object key) {
			EventHandler h = Events[key] as EventHandler;
			if(h != null) h(this, EventArgs.Empty);
		}
		public DateTime MinValue {
			get { return minValue; }
			set { minValue = value; if(maxValue < minValue) maxValue = minValue; LayoutChanged(); }
		}
		public DateTime MaxValue {
			get { return maxValue; }
			set { maxValue = value; if(maxValue < minValue) minValue = maxValue; LayoutChanged(); }
		}
		[DefaultValue(false)]
		public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }
		protected internal virtual DateTime GetTodayDate() { return System.DateTime.Today; }
		// CalendarControl holds the today date-time, the today click and the wider-view step; the handler reaches them here.
		protected internal DateTime GetTodayDateTime() { CalendarControl c = this as CalendarControl; return c != null ? c.GetTodayDateTime() : GetTodayDate(); }
		protected internal void RaiseTodayClick() { CalendarControl c = this as CalendarControl; if(c != null) c.RaiseTodayClick(); }
		protected internal void IncView() { CalendarControl c = this as CalendarControl; if(c != null) c.IncView(); }
		Control DevExpress.Utils.Drawing.Animation.ISupportXtraAnimation.OwnerControl { get { return this; } }
		bool DevExpress.Utils.Drawing.Animation.ISupportXtraAnimation.CanAnimate { get { return false; } }
		#endregion

		#region view
		public DateEditCalendarViewType View {
			get { return view; }
			set {
				if(view == value || !IsAllowedView(value)) return;
				DateEditCalendarViewType prev = view;
				ViewInfo.OnViewChanging(prev, value, false);
				SetViewCore(value);
				ViewInfo.OnViewChanged(prev, value, false);
			}
		}
		protected internal void SetViewCore(DateEditCalendarViewType value) {
			view = value;
			UpdateStartDate();
			LayoutChanged();
		}
		protected internal virtual DateEditCalendarViewType GetMinView() { return DateEditCalendarViewType.MonthInfo; }
		protected internal virtual DateEditCalendarViewType GetMaxView() { return DateEditCalendarViewType.YearsGroupInfo; }
		protected internal virtual bool IsAllowedView(DateEditCalendarViewType value) {
			return value >= GetMinView() && value <= GetMaxView();
		}
		[DefaultValue(CalendarView.Default)]
		public CalendarView CalendarView { get { return calendarView; } set { calendarView = value; ViewInfo.ResetPaintStyle(); LayoutChanged(); } }
		/// <summary>The default look is the classic one: every month has its own header with its navigation arrows.</summary>
		public CalendarView ActualCalendarView { get { return CalendarView == CalendarView.Default ? CalendarView.Classic : CalendarView; } }
		[DefaultValue(1)]
		public int RowCount { get { return rowCount; } set { rowCount = Math.Max(0, value); LayoutChanged(); } }
		[DefaultValue(1)]
		public int ColumnCount { get { return columnCount; } set { columnCount = Math.Max(0, value); LayoutChanged(); } }
		[DefaultValue(false)]
		public bool ShowWeekNumbers { get { return showWeekNumbers; } set { showWeekNumbers = value; LayoutChanged(); } }
		[DefaultValue(true)]
		public bool ShowMonthHeaders { get { return showMonthHeaders; } set { showMonthHeaders = value; LayoutChanged(); } }
		[DefaultValue(false)]
		public bool ShowTodayButton { get { return showTodayButton; } set { showTodayButton = value; LayoutChanged(); } }
		WeekNumberRule weekNumberRule = WeekNumberRule.Default;
		public WeekNumberRule WeekNumberRule { get { return weekNumberRule; } set { weekNumberRule = value; LayoutChanged(); } }
		public DayOfWeek FirstDayOfWeek {
			get { return firstDayOfWeek ?? DateFormat.FirstDayOfWeek; }
			set { firstDayOfWeek = value; LayoutChanged(); }
		}
		public TextCaseMode CaseMonthNames { get; set; }
		public TextCaseMode CaseWeekDayAbbreviations { get; set; }
		public Padding HeaderPadding { get; set; }
		public Padding MonthHeaderPadding { get; set; }
		[Browsable(false)]
		public DateTimeFormatInfo DateFormat { get; set; }
		public bool UpdateDateTimeWhenNavigating { get; set; }
		public bool AutoSizeInLayoutControl { get; set; }
		protected internal bool SuppressDrawAnimationFrame { get; set; }
		protected internal bool HasRaiseCustomDrawDayNumberCellSubscribers { get; set; }
		/// <summary>No custom draw event for day cells is in this build, so nothing ever subscribes.</summary>
		protected internal bool GetHasRaiseCustomDrawDayNumberCellSubscribers() { return false; }
		protected internal virtual bool ClockIsLeft { get { return false; } }
		protected bool IsRightToLeft { get { return WindowsFormsSettings.GetIsRightToLeft(this); } }
		protected internal bool IsRightToLeftLayout { get { return IsRightToLeft; } }
		#endregion

		#region the shown period
		/// <summary>The first date of the first period shown: the 1st of the month, 1 January of the year, or the first
		/// year of the decade or century, for the view.</summary>
		public DateTime StartDate { get { return startDate; } }
		protected virtual void UpdateStartDate() {
			DateTime date = Handler.SelectedDate;
			if(date < MinValue) date = MinValue;
			if(date > MaxValue) date = MaxValue;
			DateTime start = GetPeriodStart(date);
			int count = Math.Max(1, RowCount) * Math.Max(1, ColumnCount);
			// With several panels the shown period stays put while the selected date is still in it.
			if(count > 1 && startDate != System.DateTime.MinValue && start >= startDate && start <= AddPeriods(startDate, count - 1)) return;
			startDate = start;
		}
		protected internal void SetStartDate(DateTime value) { startDate = value; }
		protected internal DateTime GetPeriodStart(DateTime date) {
			switch(View) {
				case DateEditCalendarViewType.YearInfo:
				case DateEditCalendarViewType.QuarterInfo: return new DateTime(date.Year, 1, 1);
				case DateEditCalendarViewType.YearsInfo: return new DateTime(Math.Max(1, date.Year / 10 * 10), 1, 1);
				case DateEditCalendarViewType.YearsGroupInfo: return new DateTime(Math.Max(1, date.Year / 100 * 100), 1, 1);
			}
			return new DateTime(date.Year, date.Month, 1);
		}
		/// <summary>The start of the period count panels after start: months, years, decades or centuries.</summary>
		protected internal DateTime AddPeriods(DateTime start, int count) {
			switch(View) {
				case DateEditCalendarViewType.YearInfo:
				case DateEditCalendarViewType.QuarterInfo: return CalendarControlHelper.AddYears(start, count);
				case DateEditCalendarViewType.YearsInfo: return CalendarControlHelper.AddYears(start, count * 10);
				case DateEditCalendarViewType.YearsGroupInfo: return CalendarControlHelper.AddYears(start, count * 100);
			}
			return CalendarControlHelper.AddMonths(start, count);
		}
		/// <summary>The exclusive end of a cell that starts at date in the view: a day, a month, a quarter, a year or a decade.</summary>
		protected internal DateTime GetCellEnd(DateEditCalendarViewType view, DateTime date) {
			switch(view) {
				case DateEditCalendarViewType.YearInfo: return CalendarControlHelper.AddMonths(date, 1);
				case DateEditCalendarViewType.QuarterInfo: return CalendarControlHelper.AddMonths(date, 3);
				case DateEditCalendarViewType.YearsInfo: return CalendarControlHelper.AddYears(date, 1);
				case DateEditCalendarViewType.YearsGroupInfo: return CalendarControlHelper.AddYears(date, 10);
			}
			return CalendarControlHelper.AddDays(date, 1);
		}
		protected virtual void OnStartDateChanged() { LayoutChanged(); }
		/// <summary>The first day of the week that holds date.</summary>
		public static DateTime GetStartOfWeekCore(DateTime date, DayOfWeek firstDayOfWeek) {
			int delta = ((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
			return CalendarControlHelper.AddDays(date.Date, -delta);
		}
		/// <summary>
		/// The number of the week that starts on weekStart, under the control's rule (the culture's when Default). A week
		/// at the turn of a year is counted by the day that decides its year: its last day under FirstDay (the week that
		/// holds 1 January is week 1), its fourth day under FirstFourDayWeek, its first day under FirstFullWeek.
		/// </summary>
		public virtual int GetWeekNumber(DateTime weekStart) {
			CalendarWeekRule rule = WeekNumberRule == WeekNumberRule.Default ? DateFormat.CalendarWeekRule : (CalendarWeekRule)WeekNumberRule;
			int offset = rule == CalendarWeekRule.FirstDay ? 6 : rule == CalendarWeekRule.FirstFourDayWeek ? 3 : 0;
			return DateFormat.Calendar.GetWeekOfYear(CalendarControlHelper.AddDays(weekStart, offset), rule, FirstDayOfWeek);
		}
		#endregion

		#region selection
		public DateRangeCollection SelectedRanges { get; private set; }
		[DefaultValue(CalendarSelectionMode.Single)]
		public CalendarSelectionMode SelectionMode { get; set; }
		public CalendarSelectionBehavior SelectionBehavior { get; set; }
		protected internal virtual bool IsMultiselectEnabled() { return SelectionMode == CalendarSelectionMode.Multiple; }
		void IDateRangeCollectionOwner.OnSelectionChanged() {
			ViewInfo.UpdateCellStates();
			Invalidate();
		}
		#endregion

		#region layout and paint
		protected internal void CheckViewInfo() { CheckViewInfo(null); }
		protected internal void CheckViewInfo(Graphics g) {
			if(ViewInfo.IsReady && ViewInfo.Bounds == ClientRectangle) return;
			ViewInfo.GInfo.AddGraphics(g);
			try { ViewInfo.CalcViewInfo(ViewInfo.GInfo.Cache, ClientRectangle); }
			finally { ViewInfo.GInfo.ReleaseGraphics(); }
		}
		public CalendarHitInfo GetHitInfo(MouseEventArgs e) { return GetHitInfo(e.Location); }
		public virtual CalendarHitInfo GetHitInfo(Point pt) {
			CheckViewInfo(null);
			CalendarHitInfo hitInfo = new CalendarHitInfo(pt);
			ViewInfo.CalcHitInfo(hitInfo);
			return hitInfo;
		}
		public override Size CalcBestSize() {
			ViewInfo.GInfo.AddGraphics(null);
			try { return ViewInfo.CalcBestSize(); }
			finally { ViewInfo.GInfo.ReleaseGraphics(); }
		}
		public override Size GetPreferredSize(Size proposedSize) { return CalcBestSize(); }
		protected virtual Size CalcSizeableMaxSize() { return CalcBestSize(); }
		protected virtual Color GetBackColorCore() { return ViewInfo.PaintStyle.GetBackgroundColor(); }
		protected Color GetColor(Color appearanceColor, Color defaultColor, bool useAppearanceColor) {
			return useAppearanceColor ? appearanceColor : defaultColor;
		}
		public override Color BackColor { get { return GetBackColorCore(); } set { Appearance.BackColor = value; } }
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if(AutoSize) {
				Size best = CalcBestSize();
				width = best.Width; height = best.Height;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}
		protected override void OnResize(EventArgs e) { base.OnResize(e); LayoutChanged(); }
		protected override void OnPaint(PaintEventArgs e) {
			CheckViewInfo(e.Graphics);
			using(GraphicsCache cache = new GraphicsCache(e.Graphics)) {
				ViewInfo.GInfo.AddGraphics(e.Graphics);
				try { Painter.Draw(new CalendarControlInfoArgs(ViewInfo, cache, ClientRectangle)); }
				finally { ViewInfo.GInfo.ReleaseGraphics(); }
			}
		}
		#endregion

		#region mouse and keys
		protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); if(CanFocus) Focus(); Handler.OnMouseDown(e); }
		protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); Handler.OnMouseUp(e); }
		protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); Handler.OnMouseMove(e); }
		protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); Handler.OnMouseEnter(e); }
		protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); Handler.OnMouseLeave(e); }
		protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); Handler.OnMouseWheel(e); }
		protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); if(!e.Handled) e.Handled = Handler.OnKeyDown(e); }
		protected override bool IsInputKey(Keys keyData) { return !Handler.ShouldProcessDialogKey(keyData) || base.IsInputKey(keyData); }
		#endregion
	}
}
