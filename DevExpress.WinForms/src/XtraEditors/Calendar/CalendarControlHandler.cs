// The calendar engine's input handler (CalendarControlHandler), written from 001's calendar files: presses and
// clicks on days, week numbers, weekday names and navigation arrows, hot tracking, the wheel and the keys.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Calendar;

namespace DevExpress.XtraEditors.Controls {
	public class CalendarControlHandler : CalendarControlHandlerBase {
		public CalendarControlHandler(CalendarControlBase calendar) : base(calendar) { }
		public CalendarViewInfoBase ViewInfo { get { return Calendar.ViewInfo; } }
		protected DateEditCalendarViewType View { get { return Calendar.View; } }
		protected bool IsRightToLeft { get { return Calendar.IsRightToLeftLayout; } }
		protected CalendarSelectionManager SelectionManager { get { return Calendar.SelectionManager; } }

		public override void OnMouseDown(MouseEventArgs e) {
			if(e.Button != MouseButtons.Left) return;
			CalendarHitInfo hitInfo = Calendar.GetHitInfo(e);
			ViewInfo.PressedInfo = hitInfo;
			SelectionManager.OnMouseDown(e);
			ICalendarClickableObject clickable = hitInfo.HitObject as ICalendarClickableObject;
			if(clickable != null) clickable.OnPress();
			UpdateHotInfo(hitInfo);
			Calendar.Invalidate();
		}
		/// <summary>A release over what was pressed is a click: on a navigation arrow or header, or on a cell.</summary>
		public override void OnMouseUp(MouseEventArgs e) {
			if(e.Button != MouseButtons.Left) return;
			CalendarHitInfo pressed = ViewInfo.PressedInfo;
			CalendarHitInfo hitInfo = Calendar.GetHitInfo(e);
			SelectionManager.OnMouseUp(e);
			ViewInfo.PressedInfo = new CalendarHitInfo(Point.Empty);
			if(pressed.HitObject != null && pressed.HitObject == hitInfo.HitObject) {
				ICalendarClickableObject clickable = hitInfo.HitObject as ICalendarClickableObject;
				if(clickable != null) clickable.OnClick();
			}
			else if(pressed.IsInCell && pressed.Cell == hitInfo.Cell && !Calendar.ReadOnly)
				OnCellClick(hitInfo.Cell);
			UpdateHotInfo(Calendar.GetHitInfo(e));
			Calendar.Invalidate();
		}
		protected virtual void OnCellClick(CalendarCellViewInfo cell) {
			if(cell.IsDisabled) return;
			if(cell.IsWeekNumber) { SelectionManager.ProcessWeekNumberClick(cell); return; }
			if(cell.IsWeekDayAbbreviation) { SelectionManager.ProcessWeekDayAbbreviationClick(cell); return; }
			if(View == Calendar.GetMinView()) {
				SelectionManager.ProcessDayNumberClick(cell, Calendar.SetSelectedDate);
				return;
			}
			// In a wider view a click opens the period the cell stands for in the next narrower allowed view.
			DateEditCalendarViewType next = View - 1;
			while(next > Calendar.GetMinView() && !Calendar.IsAllowedView(next)) next--;
			DateEditCalendarViewType prev = View;
			ViewInfo.OnViewChanging(prev, next, true);
			SelectedDate = ClampDate(cell.Date.AddDays(Math.Min(SelectedDate.Day, DateTime.DaysInMonth(cell.Date.Year, cell.Date.Month)) - 1));
			Calendar.SetViewCore(next);
			ViewInfo.OnViewChanged(prev, next, true);
		}
		public override void OnMouseMove(MouseEventArgs e) {
			SelectionManager.OnMouseMove(e);
			UpdateHotInfo(Calendar.GetHitInfo(e.Location));
		}
		public override void OnMouseLeave(EventArgs e) { UpdateHotInfo(new CalendarHitInfo(new Point(-10000, -10000))); }
		protected virtual void UpdateHotInfo(CalendarHitInfo hitInfo) {
			if(hitInfo.IsEquals(ViewInfo.HotInfo)) return;
			ViewInfo.HotInfo = hitInfo;
			ViewInfo.UpdateCellStates();
			if(ViewInfo.ShowHeader) ViewInfo.Header.UpdateVisualInfo(hitInfo);
			foreach(CalendarObjectViewInfo c in ViewInfo.Calendars)
				if(c.ShowHeader) c.Header.UpdateVisualInfo(hitInfo);
			Calendar.Invalidate();
		}
		public override void OnMouseWheel(MouseEventArgs e) {
			if(e.Delta > 0) OnScrollLeft();
			else if(e.Delta < 0) OnScrollRight();
		}
		protected virtual void OnScrollLeft() { NavigateNextView(-1, 0); }
		protected virtual void OnScrollRight() { NavigateNextView(1, 0); }
		/// <summary>Arrows move the selected date by a cell (a row up or down), page keys by a period, Enter takes it.</summary>
		public override bool OnKeyDown(KeyEventArgs e) {
			int row = View == DateEditCalendarViewType.MonthInfo ? 7 : 4;
			switch(e.KeyCode) {
				case Keys.Left: MoveSelection(IsRightToLeft ? 1 : -1); return true;
				case Keys.Right: MoveSelection(IsRightToLeft ? -1 : 1); return true;
				case Keys.Up: MoveSelection(-row); return true;
				case Keys.Down: MoveSelection(row); return true;
				case Keys.PageUp: NavigateNextView(-1, 0); return true;
				case Keys.PageDown: NavigateNextView(1, 0); return true;
				case Keys.Return:
				case Keys.Space:
					if(View == Calendar.GetMinView()) Calendar.SetSelectedDate(SelectedDate, true);
					return true;
			}
			return false;
		}
		protected virtual void MoveSelection(int cells) {
			DateTime date;
			switch(View) {
				case DateEditCalendarViewType.YearInfo: date = UpdateDateTime(0, cells, 0); break;
				case DateEditCalendarViewType.QuarterInfo: date = UpdateDateTime(0, cells * 3, 0); break;
				case DateEditCalendarViewType.YearsInfo: date = UpdateDateTime(cells, 0, 0); break;
				case DateEditCalendarViewType.YearsGroupInfo: date = UpdateDateTime(cells * 10, 0, 0); break;
				default: date = UpdateDateTime(0, 0, cells); break;
			}
			if(date == SelectedDate) return;
			SelectedDate = date;
			if(View == Calendar.GetMinView() && !Calendar.IsMultiselectEnabled()) SelectionManager.SetSelection(new DateRange(date));
			Calendar.LayoutChanged();
		}
		/// <summary>The selected date moved by years, months and days, kept inside the control's MinValue and MaxValue.</summary>
		protected DateTime UpdateDateTime(int years, int months, int days) {
			DateTime res = CalendarControlHelper.AddYears(SelectedDate, years);
			res = CalendarControlHelper.AddMonths(res, months);
			res = CalendarControlHelper.AddDays(res, days);
			return ClampDate(res);
		}
		protected DateTime ClampDate(DateTime date) {
			if(date < Calendar.MinValue) return Calendar.MinValue;
			if(date > Calendar.MaxValue) return Calendar.MaxValue;
			return date;
		}
		/// <summary>In the days view dir counts months and dir2 years; in the wider views dir counts their panels.</summary>
		protected virtual DateTime GetDateTimeAfterNavigating(int dir, int dir2) {
			switch(View) {
				case DateEditCalendarViewType.YearInfo:
				case DateEditCalendarViewType.QuarterInfo: return UpdateDateTime(dir, 0, 0);
				case DateEditCalendarViewType.YearsInfo: return UpdateDateTime(dir * 10, 0, 0);
				case DateEditCalendarViewType.YearsGroupInfo: return UpdateDateTime(dir * 100, 0, 0);
			}
			return UpdateDateTime(dir2, dir, 0);
		}
		/// <summary>Moves the shown periods by dir (and dir2 years in the days view), the selected date with them.</summary>
		protected internal virtual void NavigateNextView(int dir, int dir2) {
			DateTime date = GetDateTimeAfterNavigating(dir, dir2);
			if(date == SelectedDate) return;
			bool forward = date > SelectedDate;
			ViewInfo.SwitchType = forward ? SwitchStateType.SwitchToLeft : SwitchStateType.SwitchToRight;
			ViewInfo.OnStateChanging(View, View, true);
			int periods = View == DateEditCalendarViewType.MonthInfo ? dir + dir2 * 12 : dir;
			Calendar.SetStartDate(Calendar.GetPeriodStart(Calendar.AddPeriods(Calendar.StartDate, periods)));
			SelectedDate = date;
			ViewInfo.OnStateChanged(View, View, true);
		}
		public override void PerformTodayClick() {
			Calendar.SetSelectedDate(Calendar.GetTodayDate(), false);
			RaiseTodayClick();
		}
	}
}
