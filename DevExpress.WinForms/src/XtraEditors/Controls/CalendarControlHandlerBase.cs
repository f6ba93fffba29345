/*
 * Keeps the calendar's selected date and writes changes back to the owning calendar, and offers
 * empty virtual mouse, key and message hooks for derived handlers. The selected date starts from
 * the calendar's current DateTime, or today when the calendar has no value. Setting SelectedDate
 * runs OnSelectedDateChanged, which raises SuppressChangeSelectedDate while it writes to the
 * calendar. Any change to the selected date made during that write is ignored.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors.Styles;
using DevExpress.Utils.Internal;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Native;
using DevExpress.Utils;
using DevExpress.Utils.Diagnostics;
namespace DevExpress.XtraEditors.Controls {
	public class CalendarControlHandlerBase {
		bool shouldRaiseTodayClickEvent;
		DateTime selectedDate = DateTime.Today;
		public CalendarControlHandlerBase(CalendarControlBase calendar) {
			this.Calendar = calendar;
			this.selectedDate = GetCalendarDateTime();
		}
		public virtual void PerformTodayClick() { }
		protected virtual DateTime GetCalendarDateTime() {
			// A null EditValue together with DateTime.MinValue is treated as no date, so the
			// handler starts on today instead of year 1.
			if(Calendar.EditValue == null && Calendar.DateTime == DateTime.MinValue) return DateTime.Today;
			return Calendar.DateTime;
		}
		public virtual CalendarControlBase Calendar { get; private set; }
		protected internal virtual bool ShouldUpdateOnDateChange { get; internal set; }
		/// <summary>
		/// Assigns without calling OnSelectedDateChanged, yet still honors the suppression flag.
		/// </summary>
		public void SetSelectedDateCore(DateTime dateTime) {
			if(SuppressChangeSelectedDate) return;
			this.selectedDate = dateTime;
		}
		public DateTime SelectedDate {
			get { return selectedDate; }
			set {
				if(SuppressChangeSelectedDate) return;
				if(this.SelectedDate == value) return;
				this.selectedDate = value;
				OnSelectedDateChanged();
			}
		}
		protected bool SuppressChangeSelectedDate { get; set; }
		protected virtual void OnSelectedDateChanged() {
			// A read-only calendar keeps its value even though SelectedDate has already changed.
			if(Calendar.ReadOnly) return;
			// Raised before writing to the calendar so that calls back into SelectedDate or
			// SetSelectedDateCore are ignored instead of recursing; the finally block clears it
			// even if the write throws.
			SuppressChangeSelectedDate = true;
			try {
				if(Calendar.UpdateDateTimeWhenNavigating)
					Calendar.DateTime = Calendar.ApplyTime(SelectedDate);
				else Calendar.OnEditValueChanged(true);
			}
			finally {
				SuppressChangeSelectedDate = false;
			}
		}
		public virtual void OnMouseEnter(EventArgs e) { }
		public virtual void OnMouseLeave(EventArgs e) { }
		public virtual void OnMouseDown(MouseEventArgs e) { }
		public virtual void OnMouseUp(MouseEventArgs e) { }
		public virtual void OnMouseMove(MouseEventArgs e) { }
		public virtual void OnMouseClick(MouseEventArgs e) { }
		public virtual void OnMouseWheel(MouseEventArgs e) { }
		public virtual bool OnKeyDown(KeyEventArgs e) { return false; }
		public virtual void OnKeyUp(KeyEventArgs e) { }
		public virtual void OnDoubleClick(EventArgs e) { }
		/// <summary>
		/// Returns false for the four arrow keys, Space and Return, and true for anything else; a
		/// combined value such as Shift+Left matches no case and returns true.
		/// </summary>
		protected internal bool ShouldProcessDialogKey(Keys keyData) {
			switch(keyData) {
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Space:
				case Keys.Return: return false;
			}
			return true;
		}
		protected internal virtual void UpdatePickContainer() { }
		protected internal virtual bool WndProc(ref Message m) { return false; }
		protected internal bool ShouldRaiseTodayClickEvent {
			get { return shouldRaiseTodayClickEvent; }
			set { shouldRaiseTodayClickEvent = value; }
		}
		protected internal void RaiseTodayClick() {
			// Cleared before the type check, so the pending request is consumed even when Calendar
			// is not a CalendarControl and nothing is raised.
			this.ShouldRaiseTodayClickEvent = false;
			CalendarControl control = this.Calendar as CalendarControl;
			if(control != null)
				control.RaiseTodayClick();
		}
	}
}
