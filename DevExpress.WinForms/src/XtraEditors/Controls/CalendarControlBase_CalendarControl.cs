/*
 * Builds a calendar control together with the view-info objects that lay out and paint its month
 * headers and navigation buttons. The control raises OK, Cancel and Today events and steps its
 * view between allowed levels. Each area view info is laid out in two steps: CalcBestSize stores a
 * Size, then CalcViewInfo sets Bounds and ContentBounds, and the header reads that stored Size.
 * The month header then builds its caption text and decides which month and year buttons to show.
 * A header variant draws skin arrows and opens a month list when its caption is pressed, and a
 * resource localizer closes the file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using System.Collections.Generic;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
namespace DevExpress.XtraEditors.Controls {
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraEditors.Drawing;
	using DevExpress.Utils.Drawing;
	/// <summary>
	/// Carries one cell's date, view, state, bounds and paint settings; the setters marked internal
	/// are filled by the control, while appearance, image and description settings can be changed
	/// by the caller.
	/// </summary>
	public class CalendarCellStyle {
		public DateEditCalendarViewType View { get; internal set; }
		public DateTime Date { get; internal set; }
		public AppearanceObject Appearance { get; set; }
		public bool Holiday { get; internal set; }
		public bool IsSpecial { get; internal set; }
		public bool Active { get; internal set; }
		public ObjectState State { get; internal set; }
		public CalendarPaintStyle PaintStyle { get; internal set; }
		public Image Image { get; set; }
		public ImageScaleMode ImageSizeMode { get; set; }
		public ImageAlignmentMode ImageAlignment { get; set; }
		public Rectangle Bounds { get; internal set; }
		public SkinPaddingEdges ImageMargins { get; set; }
		public string Description { get; set; }
		public AppearanceObject DescriptionAppearance { get; set; }
	}
	[DXToolboxItem(DXToolboxItemKind.Hidden), ToolboxItem(false)]
	public class CalendarControl : CalendarControlBase {
		public CalendarControl() {
			ResetViewInfo();
			ResetPainter();
			ResetHandler();
			Init();
		}
		/// <summary>
		/// Moves to the next higher view that IsAllowedView accepts. If none between the current
		/// and the maximum view is allowed, the loop ends at the maximum view, which is taken
		/// without being checked; at the maximum it does nothing.
		/// </summary>
		protected internal virtual void IncView() {
			if(View == GetMaxView()) return;
			DateEditCalendarViewType nextView = View + 1;
			for(; nextView < GetMaxView(); nextView++) {
				if(IsAllowedView(nextView)) break;
			}
			View = nextView;
		}
		/// <summary>
		/// Mirror of IncView going down: walks toward the minimum view, stops at the first allowed
		/// one, and falls back to the minimum view unchecked.
		/// </summary>
		protected internal virtual void DecView() {
			if(View == GetMinView()) return;
			DateEditCalendarViewType nextView = View - 1;
			for(; nextView > GetMinView(); nextView--) {
				if(IsAllowedView(nextView)) break;
			}
			View = nextView;
		}
		/// <summary>
		/// Handlers live in the inherited Events list under this static key, so each control stores
		/// only the handlers actually attached.
		/// </summary>
		static readonly object okClick = new object();
		/// <summary>
		/// Calls OkClick subscribers with EventArgs.Empty; does nothing when no handler is
		/// attached.
		/// </summary>
		protected internal virtual void RaiseOkClick() {
			EventHandler handler = Events[okClick] as EventHandler;
			if(handler != null) handler(this, EventArgs.Empty);
		}
		[DXCategory("Events"), Description("")]
		public event EventHandler OkClick { add { Events.AddHandler(okClick, value); } remove { Events.RemoveHandler(okClick, value); } }
		static readonly object cancelClick = new object();
		[Description(""), DXCategory("Events")]
		public event EventHandler CancelClick { add { Events.AddHandler(cancelClick, value); } remove { Events.RemoveHandler(cancelClick, value); } }
		protected internal virtual void RaiseCancelClick() {
			EventHandler handler = Events[cancelClick] as EventHandler;
			if(handler != null) handler(this, EventArgs.Empty);
		}
		/// <summary>
		/// In a right-to-left layout the clock goes on the left side.
		/// </summary>
		protected internal override bool ClockIsLeft { get { return IsRightToLeft; } }
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new CalendarViewInfo(this); }
		protected override BaseControlPainter CreatePainter() { return new CalendarPainter(); }
		protected virtual bool IsInOpenedPopup { get { return false; } }
		/// <summary>
		/// Used only when a single calendar is shown. In an opened popup, a day outside the current
		/// month snaps to the first day of its own month, for example March 30 while April is shown
		/// gives AddDays(1 - 30), which is March 1. With a grid of calendars the value is returned
		/// as is.
		/// </summary>
		protected override DateTime ChangeSelectedDay(DateTime value) {
			if(RowCount > 1 || ColumnCount > 1) return value;
			if(value.Month != DateTime.Month && IsInOpenedPopup)
				return value.AddDays(1 - value.Day);
			return value;
		}
		protected internal virtual void AccessibleNotifyClients(AccessibleEvents events, int childId) {
			AccessibilityNotifyClients(events, childId);
		}
		/// <summary>
		/// Tab in the popup commits the current DateTime.
		/// </summary>
		protected internal virtual void ProcessTabPopupKey() {
			OnDateTimeCommit(DateTime);
		}
		/// <summary>
		/// Only editDate is applied; the dateTime argument is not used here.
		/// </summary>
		public virtual void ResetState(object editDate, DateTime dateTime) {
			EditValue = editDate;
		}
		protected virtual void UpdateStartView() {
		}
		/// <summary>
		/// Uses the appearance back color when UseBackColor is set, otherwise the view info's
		/// default back color, or Color.Empty before a view info exists.
		/// </summary>
		protected override Color GetBackColorCore() { return GetColor(Appearance.BackColor, ViewInfo == null ? Color.Empty : ViewInfo.DefaultAppearance.BackColor, Appearance.Options.UseBackColor); }
		protected internal virtual DateTime GetTodayDateTime() {
			DateTime res = GetTodayDate();
			return res;
		}
		protected internal void CheckViewInfo() {
			CheckViewInfo(null);
		}
		protected internal virtual bool IsPopupCalendar { get { return false; } }
		/// <summary>
		/// Recomputes the start date and then raises the start-date change, in that order, so
		/// listeners see the new value.
		/// </summary>
		internal void ForceUpdateStartDate() {
			UpdateStartDate();
			OnStartDateChanged();
		}
		static readonly object todayClick = new object();
		protected internal virtual void RaiseTodayClick() {
			EventHandler handler = Events[todayClick] as EventHandler;
			if(handler != null) handler(this, EventArgs.Empty);
		}
		[Description(""), DXCategory("Events")]
		public event EventHandler TodayClick { add { Events.AddHandler(todayClick, value); } remove { Events.RemoveHandler(todayClick, value); } }
		/// <summary>
		/// Routes through the handler so a programmatic call follows the same path as a click on
		/// the Today button.
		/// </summary>
		public void PerformTodayClick() {
			Handler.PerformTodayClick();
		}
		/// <summary>
		/// Without AutoSize or AutoSizeInLayoutControl this returns Size.Empty in place of the base
		/// maximum size.
		/// </summary>
		protected override Size CalcSizeableMaxSize() {
			if(!AutoSizeInLayoutControl && !AutoSize)
				return Size.Empty;
			return base.CalcSizeableMaxSize();
		}
	}
	/// <summary>
	/// Ordered list of calendar view infos; the position in the list decides which calendar is
	/// treated as first or last.
	/// </summary>
	public class CalendarCollection : System.Collections.CollectionBase {
		public CalendarObjectViewInfo this[int index] {
			get { return (CalendarObjectViewInfo)InnerList[index]; }
		}
		/// <summary>
		/// A duplicate is not added again; its existing index is returned instead.
		/// </summary>
		public int Add(CalendarObjectViewInfo val) {
			if(!InnerList.Contains(val))
				return InnerList.Add(val);
			return InnerList.IndexOf(val);
		}
		public int IndexOf(CalendarObjectViewInfo val) {
			return InnerList.IndexOf(val);
		}
		public void Remove(CalendarObjectViewInfo val) {
			InnerList.Remove(val);
		}
		public bool IsFirstCalendar(int index) { return index == 0; }
		/// <summary>
		/// An object that is not in the list gets index -1, so it counts as last only when the list
		/// is empty.
		/// </summary>
		public bool IsLastCalendar(int index) { return index == Count - 1; }
		public bool IsFirstCalendar(CalendarObjectViewInfo calendar) { return IsFirstCalendar(IndexOf(calendar)); }
		public bool IsLastCalendar(CalendarObjectViewInfo calendar) { return IsLastCalendar(IndexOf(calendar)); }
	}
	public class CalendarAreaViewInfoBase {
		public CalendarAreaViewInfoBase(CalendarViewInfoBase viewInfo) {
			this.ViewInfo = viewInfo;
		}
		protected internal virtual void ResetAnimation() { }
		protected internal virtual void UpdateContentAnimationParams() { }
		protected internal virtual void UpdateVisualInfo() { }
		protected internal virtual void Clear() { }
		public CalendarControlBase Calendar { get { return ViewInfo.Calendar; } }
		/// <summary>
		/// Copies the paint style's appearance for the button's current state: hovered for Hot,
		/// pressed for Pressed, and normal for every other state. UpdateButtonAppearance on the
		/// button then applies it.
		/// </summary>
		protected internal void UpdateButtonAppearance(EditorButtonObjectInfoArgs button) {
			if(button.State == ObjectState.Hot)
				button.Button.AppearanceHovered.Assign(ViewInfo.PaintStyle.HighlightButtonAppearance);
			else if (button.State == ObjectState.Pressed)
				button.Button.AppearancePressed.Assign(ViewInfo.PaintStyle.PressedButtonAppearance);
			else
				button.Button.Appearance.Assign(ViewInfo.PaintStyle.ButtonAppearance);
			button.UpdateButtonAppearance();
		}
		/// <summary>
		/// Recomputes the state from the hit test and refreshes the appearance on every call, but
		/// repaints only when the state actually changed.
		/// </summary>
		protected virtual void CheckButtonState(CalendarHitInfoType calendarHitTest, EditorButtonObjectInfoArgs button) {
			ObjectState prev = button.State;
			button.State = ViewInfo.CalcObjectState(calendarHitTest, button);
			UpdateButtonAppearance(button);
			if(prev != button.State) {
				OnButtonStateChanged(button, prev, button.State);
			}
		}
		protected virtual void CheckButtonState(CalendarHitInfoType calendarHitTest, CalendarNavigationButtonViewInfo button) {
			ObjectState prev = button.State;
			button.State = ViewInfo.CalcObjectState(calendarHitTest, button);
			if(prev != button.State)
				OnButtonStateChanged(button, prev, button.State);
		}
		/// <summary>
		/// Invalidate followed by Update repaints the button's bounds at once instead of waiting
		/// for the next paint cycle.
		/// </summary>
		protected virtual void OnButtonStateChanged(CalendarNavigationButtonViewInfo button, ObjectState prevState, ObjectState newState) {
			button.State = newState;
			Calendar.Invalidate(button.Bounds);
			Calendar.Update();
		}
		protected virtual void OnButtonStateChanged(EditorButtonObjectInfoArgs button, ObjectState prevState, ObjectState newState) {
			button.State = newState;
			Calendar.Invalidate(button.Bounds);
			Calendar.Update();
		}
		public CalendarViewInfoBase ViewInfo { get; private set; }
		protected internal virtual bool UpdateVisualInfo(CalendarHitInfo info) { return false; }
		/// <summary>
		/// Stores the result in Size; CalcContentBounds overrides such as the header's read that
		/// Size, so this must run before CalcViewInfo.
		/// </summary>
		public Size CalcBestSize() {
			Size = CalcBestSizeCore();
			return Size;
		}
		protected virtual Size CalcBestSizeCore() {
			return Size.Empty;
		}
		/// <summary>
		/// Bounds must be set before ContentBounds, because CalcContentBounds is given the new
		/// Bounds.
		/// </summary>
		public virtual void CalcViewInfo(Rectangle bounds) {
			Bounds = bounds;
			ContentBounds = CalcContentBounds(Bounds);
		}
		protected virtual Rectangle CalcContentBounds(Rectangle bounds) {
			return bounds;
		}
		protected virtual Size CalcSizeFromContentSize(Size contentSize) {
			return contentSize;
		}
		public Size Size { get; protected set; }
		public Rectangle Bounds { get; private set; }
		public Rectangle ContentBounds { get; private set; }
		public virtual void UpdateContent() {
		}
		/// <summary>
		/// Strips only the first ampersand, so "&amp;Today" becomes "Today", "A&amp;&amp;B" becomes
		/// "A&amp;B", and a trailing one as in "OK&amp;" is simply dropped.
		/// </summary>
		protected internal virtual string FormatString(string str) {
			if(!str.Contains("&")) return str;
			int pos = str.IndexOf('&');
			string res = str.Substring(0, pos);
			if(pos != str.Length - 1) res += str.Substring(pos + 1);
			return res;
		}
		/// <summary>
		/// A missing calendar is treated as not read-only.
		/// </summary>
		protected bool ReadOnly {
			get { return Calendar != null ? Calendar.ReadOnly : false; }
		}
		public virtual void CalcHitInfo(CalendarHitInfo hitInfo) {
		}
	}
	/// <summary>
	/// Month header of one calendar in the grid; its date comes from the owning calendar object's
	/// CurrentDate, not from the control.
	/// </summary>
	public class CalendarObjectHeaderViewInfoBase : CalendarHeaderViewInfo {
		public CalendarObjectHeaderViewInfoBase(CalendarObjectViewInfoBase viewInfo)
			: base(viewInfo.CalendarInfo) {
			CalendarObjectInfo = viewInfo;
		}
		protected override int ButtonToCaptionIndent { get { return base.ButtonToCaptionIndent; } }
		protected override int CaptionIndent { get { return ViewInfo.ScaleInteger(2); } }
		public CalendarObjectViewInfoBase CalendarObjectInfo { get; private set; }
		protected DateTime CurrentMonth { get { return CalendarObjectInfo.CurrentDate; } }
		public string Caption { get; protected set; }
		public override void UpdateContent() {
			base.UpdateContent();
			Caption = GetHeaderText();
		}
		protected override DateTime DateTime { get { return CalendarObjectInfo.CurrentDate; } }
		protected virtual string GetHeaderText() {
			return GetHeaderText(CurrentMonth);
		}
		/// <summary>
		/// Checks the date against the range of the culture calendar that DateFormat uses; dates
		/// outside it get an empty header.
		/// </summary>
		protected bool IsLocalizedDateValid(DateTime date) {
			return date >= Calendar.DateFormat.Calendar.MinSupportedDateTime &&
				date <= Calendar.DateFormat.Calendar.MaxSupportedDateTime;
		}
		/// <summary>
		/// Text case is applied after formatting, according to CaseMonthNames.
		/// </summary>
		protected virtual string GetHeaderText(DateTime dateTime) {
			if(!IsLocalizedDateValid(dateTime)) return string.Empty;
			string s = GetHeaderTextCore(dateTime);
			return ViewInfo.GetTextCase(s, Calendar.CaseMonthNames);
		}
		/// <summary>
		/// With more than one calendar shown, the year views show intervals. YearsInfo spans
		/// CurrentDate to nine years later, clamped to MinValue and MaxValue, so 2020 gives
		/// "2020-2029". YearsGroupInfo spans a century: a start below MinValue is rounded down to
		/// its decade, and an end above MaxValue becomes the last year of MaxValue's decade, so a
		/// MaxValue in 2055 gives 2059. Any other view, or a single calendar, shows the month name
		/// and the year.
		/// </summary>
		protected virtual string GetHeaderTextCore(DateTime dateTime) {
			if(UseDateIntervalCaption) {
				DateEditCalendarViewType ddType = Calendar.View;
				switch(ddType) {
					case DateEditCalendarViewType.YearInfo: return YearToString(dateTime);
					case DateEditCalendarViewType.YearsInfo:
						DateTime minYear = CalendarObjectInfo.CurrentDate;
						if(minYear < Calendar.MinValue) minYear = Calendar.MinValue;
						DateTime maxYear = CalendarObjectInfo.CurrentDate.AddYears(9);
						if(maxYear > Calendar.MaxValue) maxYear = Calendar.MaxValue;
						return YearsToString(minYear, maxYear);
					case DateEditCalendarViewType.YearsGroupInfo:
						int min = CalendarObjectInfo.CurrentDate.Year;
						if(min < Calendar.MinValue.Year) min = Calendar.MinValue.Year / 10 * 10;
						int max = CalendarObjectInfo.CurrentDate.Year + 99;
						if(max > Calendar.MaxValue.Year) max = Calendar.MaxValue.Year / 10 * 10 + 9;
						return YearsToString(min, max);
				}
			}
			return string.Format("{0} {1}", Calendar.DateFormat.GetMonthName(dateTime.Month), YearToString(dateTime));
		}
		/// <summary>
		/// Measures the header for all twelve months of the current year and keeps the widest and
		/// tallest, so the header size stays the same as the month changes.
		/// </summary>
		protected virtual Size CalcHeaderTextSize() {
			Size res = Size.Empty;
			for(int i = 1; i <= 12; i ++) {
				DateTime date = new DateTime(CurrentMonth.Year, i, 1);
				Size textSize = ViewInfo.PaintStyle.CalendarHeaderAppearance.CalcTextSize(ViewInfo.GInfo.Cache, GetHeaderText(date), 0).ToSizeCeiling();
				res.Width = Math.Max(textSize.Width, res.Width);
				res.Height = Math.Max(textSize.Height, res.Height);
			}
			return res;
		}
		protected virtual SkinPaddingEdges GetHeaderContentPaddings() {
			return new SkinPaddingEdges(ViewInfo.ScaleInteger(5));
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			ShowMonthDecreaseButton = ShouldShowMonthDecrease();
			ShowMonthIncreaseButton = ShouldShowMonthIncrease();
			ShowYearDecreaseButton = ShouldShowYearDecrease();
			ShowYearIncreaseButton = ShouldShowYearIncrease();
		}
		/// <summary>
		/// Only the top-right calendar in the grid (last column, row 0) can show this button, and
		/// only while its year is below MaxValue's year.
		/// </summary>
		protected virtual bool ShouldShowYearIncrease() {
			if(CalendarObjectInfo.Column != ViewInfo.ActualColumnCount - 1 || CalendarObjectInfo.Row != 0 || Calendar == null)
				return false;
			return CalendarObjectInfo.CurrentDate.Year < Calendar.MaxValue.Year;
		}
		protected virtual bool ShouldShowYearDecrease() {
			if(CalendarObjectInfo.Column != 0 || CalendarObjectInfo.Row != 0 || Calendar == null)
				return false;
			return CalendarObjectInfo.CurrentDate.Year > Calendar.MinValue.Year;
		}
		/// <summary>
		/// The current month ends at 23:59:59 on its last day, and the button shows only if that
		/// moment is still before MaxValue; only the top-right calendar qualifies.
		/// </summary>
		protected virtual bool ShouldShowMonthIncrease() {
			if(CalendarObjectInfo.Column != ViewInfo.ActualColumnCount - 1 || CalendarObjectInfo.Row != 0 || Calendar == null)
				return false;
			DateTime nextMonth = CalendarObjectInfo.CurrentDate;
			DateTime end = new DateTime(nextMonth.Year, nextMonth.Month, DateTime.DaysInMonth(nextMonth.Year, nextMonth.Month), 23, 59, 59);
			return end < Calendar.MaxValue;
		}
		/// <summary>
		/// Shown only on the top-left calendar, and only when midnight on the first of the current
		/// month is later than MinValue.
		/// </summary>
		protected virtual bool ShouldShowMonthDecrease() {
			if(CalendarObjectInfo.Column != 0 || CalendarObjectInfo.Row != 0 || Calendar == null)
				return false;
			DateTime nextMonth = CalendarObjectInfo.CurrentDate;
			DateTime start = new DateTime(nextMonth.Year, nextMonth.Month, 1, 0, 0, 0);
			return start > Calendar.MinValue;
		}
		protected virtual Size CalcHeaderSize() {
			Size size = CalcHeaderTextSize();
			SkinPaddingEdges padding = GetHeaderContentPaddings();
			size.Width += padding.Width;
			size.Height += padding.Height;
			return size;
		}
		/// <summary>
		/// In the Vista view the size comes from the widest month caption; other views pad the base
		/// size.
		/// </summary>
		protected override Size CalcBestSizeCore() {
			if(Calendar.ActualCalendarView == CalendarView.Vista) return CalcHeaderSize();
			Size res = base.CalcBestSizeCore();
			SkinPaddingEdges padding = GetHeaderContentPaddings();
			res.Width += padding.Width;
			res.Height += padding.Height;
			return res;
		}
		/// <summary>
		/// The height is taken from the stored Size rather than from the given bounds, so
		/// CalcBestSize has to run first; the paddings are then removed from each side.
		/// </summary>
		protected override Rectangle CalcContentBounds(Rectangle bounds) {
			bounds.Height = Size.Height;
			SkinPaddingEdges padding = GetHeaderContentPaddings();
			return new Rectangle(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Width, bounds.Height - padding.Height);
		}
		public virtual void Offset(Rectangle bounds) {
			CalcViewInfo(bounds);
		}
	}
	public class CalendarObjectHeaderViewInfo : CalendarObjectHeaderViewInfoBase, ICalendarClickableObject {
		public CalendarObjectHeaderViewInfo(CalendarObjectViewInfoBase viewInfo) : base(viewInfo) { }
		protected override SkinPaddingEdges GetHeaderContentPaddings() {
			// A MonthHeaderPadding with All equal to -1 counts as unset; the default pads only top
			// and bottom by a scaled 5.
			if(Calendar.MonthHeaderPadding.All != -1) return new SkinPaddingEdges(Calendar.MonthHeaderPadding.Left, Calendar.MonthHeaderPadding.Top, Calendar.MonthHeaderPadding.Right, Calendar.MonthHeaderPadding.Bottom);
			return new SkinPaddingEdges(0, ViewInfo.ScaleInteger(5), 0, ViewInfo.ScaleInteger(5));
		}
		void ICalendarClickableObject.OnClick() {
			OnClickCore();
		}
		void ICalendarClickableObject.OnPress() {
			OnPressCore();
		}
		protected virtual void OnPressCore() {
		}
		protected virtual void OnClickCore() {
		}
	}
	/// <summary>
	/// Header variant that hides the year buttons in both the constructor and the overrides, and
	/// draws its month arrows from skin elements.
	/// </summary>
	public class ClassicNewCalendarObjectHeaderViewInfo : CalendarObjectHeaderViewInfo {
		public ClassicNewCalendarObjectHeaderViewInfo(CalendarObjectViewInfoBase viewInfo) : base(viewInfo) {
			ShowYearDecreaseButton = false;
			ShowYearIncreaseButton = false;
		}
		protected override bool ShouldShowYearDecrease() {
			return false;
		}
		protected override bool ShouldShowYearIncrease() {
			return false;
		}
		/// <summary>
		/// When the skin style is active and the header element exists, that element's content
		/// margins serve as padding; otherwise the base padding is used.
		/// </summary>
		protected override DevExpress.Skins.SkinPaddingEdges GetHeaderContentPaddings() {
			if(ViewInfo.LookAndFeel.ActiveStyle != ActiveLookAndFeelStyle.Skin) return base.GetHeaderContentPaddings();
			SkinElementInfo headerInfo = GetBackgroundInfo();
			if(headerInfo == null) return base.GetHeaderContentPaddings();
			return headerInfo.Element.ContentMargins;
		}
		protected override string GetMonthCaption() {
			return ViewInfo.GetTextCase(DateTime.ToString("MMMM yyyy", ViewInfo.Calendar.DateFormat), Calendar.CaseMonthNames);
		}
		protected override Size CalcMonthTextSize() {
			Size sz = base.CalcMonthTextSize();
			Size yearSize = ViewInfo.PaintStyle.HeaderAppearance
				.CalcTextSize(ViewInfo.GInfo.Cache, Calendar.DateTime.ToString(" YYYY"), 0).ToSize();
			return new Size(sz.Width + yearSize.Width, Math.Max(sz.Height, yearSize.Height));
		}
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
		}
		protected internal virtual SkinElement GetLeftArrowElement() {
			return EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarLeftArrowClassicNew];
		}
		protected internal virtual SkinElement GetRightArrowElement() {
			return EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarRightArrowClassicNew];
		}
		protected override void UpdateSkinInfo() {
			base.UpdateSkinInfo();
			MonthIncreaseButton.SkinElement = GetRightArrowElement();
			MonthDecreaseButton.SkinElement = GetLeftArrowElement();
		}
		protected override void InitializeMonthIncreaseSkinElement() {
		}
		/// <summary>
		/// Both month buttons take their width from the button's current bounds and their height
		/// from the content area, and sit at the left and right edges.
		/// </summary>
		protected override Rectangle CalcMonthDecreaseButtonBounds() {
			return new Rectangle(ContentBounds.X, ContentBounds.Y, MonthDecreaseButton.Bounds.Width, ContentBounds.Height);
		}
		protected override Rectangle CalcMonthIncreaseButtonBounds() {
			return new Rectangle(ContentBounds.Right - MonthIncreaseButton.Bounds.Width, ContentBounds.Y, MonthIncreaseButton.Bounds.Width, ContentBounds.Height);
		}
		public override bool ShowYearCaption {
			get {
				return false;
			}
		}
		/// <summary>
		/// Centers the caption inside the content area, so X 10, width 200 and a caption 80 wide
		/// give X 70.
		/// </summary>
		protected override Rectangle CalcMonthCaptionBounds() {
			return new Rectangle(ContentBounds.X + (ContentBounds.Width - MonthCaptionBounds.Width) / 2, ContentBounds.Y + (ContentBounds.Height - MonthCaptionBounds.Height) / 2, MonthCaptionBounds.Width, MonthCaptionBounds.Height);
		}
		/// <summary>
		/// A click that hit nothing else but lands on the caption is marked EditMonth and the
		/// header becomes the hit object, so a press reaches OnPressCore and may open the month
		/// list.
		/// </summary>
		public override void CalcHitInfo(CalendarHitInfo hitInfo) {
			base.CalcHitInfo(hitInfo);
			if(hitInfo.HitObject == null && hitInfo.ContainsSet(MonthCaptionBounds, CalendarHitInfoType.EditMonth))
				hitInfo.HitObject = this;
		}
		protected override void OnPressCore() {
			((ClassicNewCalendarViewInfo)(object)ViewInfo).CheckShowPopupMonthList();
		}
		/// <summary>
		/// Returns null when the current skin has no header element, which GetHeaderContentPaddings
		/// then treats as a fallback case.
		/// </summary>
		protected internal override SkinElementInfo GetBackgroundInfo() {
			SkinElement res = EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarHeaderClassicNew];
			if(res != null) return new SkinElementInfo(res, Bounds) { Cache = ViewInfo.GInfo.Cache };
			return null;
		}
	}
	public class CalendarHeaderViewInfoBase : CalendarAreaViewInfoBase {
		public CalendarHeaderViewInfoBase(CalendarViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected virtual int ButtonIndent {
			get { return 0; }
		}
		protected virtual SkinPaddingEdges DefaultCaptionPadding {
			get {
				return new SkinPaddingEdges(ViewInfo.ScaleInteger(2), ViewInfo.ScaleInteger(5), ViewInfo.ScaleInteger(2), ViewInfo.ScaleInteger(5));
			}
		}
		/// <summary>
		/// HeaderPadding with All equal to -1 counts as unset and gives the scaled default of 2 on
		/// each side and 5 on top and bottom.
		/// </summary>
		protected virtual SkinPaddingEdges CaptionPadding {
			get {
				if(Calendar.HeaderPadding.All == -1)
					return DefaultCaptionPadding;
				return new SkinPaddingEdges(Calendar.HeaderPadding.Left, Calendar.HeaderPadding.Top,
					Calendar.HeaderPadding.Right, Calendar.HeaderPadding.Bottom);
			}
		}
		protected internal virtual SkinElementInfo GetBackgroundInfo() {
			return null;
		}
		protected virtual Size CalcCaptionSize(Size textSize) {
			textSize.Width += CaptionPadding.Width;
			textSize.Height += CaptionPadding.Height;
			return textSize;
		}
		protected internal virtual bool ShowMonthNavigationButtons {
			get {
				return false;
			}
		}
		protected internal virtual bool ShowYearNavigationButtons {
			get {
				return false;
			}
		}
		protected internal virtual void OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
		}
		protected internal virtual void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
		}
		protected string YearToString(DateTime dateTime) { 
			return dateTime.ToString("yyyy", Calendar.DateFormat); }
		protected string YearToString(int year) {
			return YearToString(new DateTime(year, 1, 1));
		}
		/// <summary>
		/// Equal years give a single year; otherwise the two numbers are joined by a hyphen as
		/// plain integers, while the DateTime overload formats each year through DateFormat.
		/// </summary>
		protected string YearsToString(int minYear, int maxYear) {
			if(minYear == maxYear) return YearToString(minYear);
			return string.Format("{0}-{1}", minYear, maxYear);
		}
		protected string YearsToString(DateTime minYear, DateTime maxYear) {
			if(minYear.Year == maxYear.Year)
				return YearToString(minYear);
			return string.Format("{0}-{1}", YearToString(minYear), YearToString(maxYear));
		}
		/// <summary>
		/// True only when the view shows more than one calendar; a null list counts as one.
		/// </summary>
		protected bool UseDateIntervalCaption {
			get { return ViewInfo.Calendars != null && ViewInfo.Calendars.Count > 1; }
		}
	}
	/// <summary>
	/// Paint arguments that read state and appearance straight from the button view info; setting
	/// State here has no effect, so the state is changed only on the view info.
	/// </summary>
	public class CalendarNavigationButtonInfoArgs : StyleObjectInfoArgs {
		public CalendarNavigationButtonInfoArgs(GraphicsCache cache, CalendarNavigationButtonViewInfo viewInfo) : base(cache, viewInfo.Bounds, viewInfo.PaintAppearance) {
			ViewInfo = viewInfo;
			Bounds = ViewInfo.Bounds;
		}
		/// <summary>
		/// The returned skin info is made to draw with this argument's graphics cache.
		/// </summary>
		public SkinElementInfo GetSkinElementInfo() {
			SkinElementInfo res = ViewInfo.GetSkinElementInfo();
			if(res != null) res.Cache = Cache;
			return res;
		}
		public CalendarNavigationButtonViewInfo ViewInfo { get; private set; }
		public override ObjectState State { get { return ViewInfo.State; } set { } }
		public override AppearanceObject Appearance { get { return ViewInfo.PaintAppearance; } }
	}
	static class SizeFHelper {
		/// <summary>
		/// The width gets 0.1 added before rounding up, so 10.0 becomes 11 and 10.95 becomes 12;
		/// the height is only rounded up.
		/// </summary>
		public static Size ToSizeCeiling(this SizeF val) {
			return new Size((int)Math.Ceiling(val.Width + 0.1f),(int)Math.Ceiling(val.Height));
		}
	}
}
namespace DevExpress.XtraEditors.Controls {
	using DevExpress.Utils.Localization;
	using System.Resources;
	/// <summary>
	/// Supplies the editor strings keyed by StringId from a resource file embedded in this
	/// assembly.
	/// </summary>
	public class EditResLocalizer : XtraResXLocalizer<StringId> {
		public EditResLocalizer() : base(new Localizer()) { }
		protected override ResourceManager CreateResourceManagerCore() {
			return new ResourceManager("DevExpress.XtraScheduler.Reporting.DevExpress.XtraEditors.LocalizationRes", typeof(EditResLocalizer).Assembly);
		}
	}
}
