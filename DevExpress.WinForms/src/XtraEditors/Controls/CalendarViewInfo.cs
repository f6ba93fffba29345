/*
 * Builds the layout and behavior of a calendar control's view. The classic-new variant opens a
 * month-list popup when a pressed header is held for a moment. On the first check it records the
 * pressed hit object and starts a 300 ms timer. When the timer ticks, the popup opens only if the
 * same object is still pressed. When the popup closes, the chosen month is shifted back by the
 * calendar's position and becomes the selected date. The base variant keeps row and column counts
 * at least 1 and builds the header, footer and right area, whose view info computes clock-hand
 * line geometry from angles.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.Customization;
using DevExpress.XtraEditors.Mask;
using DevExpress.Utils.Text;
using DevExpress.Drawing;
namespace DevExpress.XtraEditors.Controls {
	public class ClassicNewCalendarViewInfo : CalendarViewInfo {
		/// <summary>
		/// Created lazily by PopupTimer and kept for the life of this view info.
		/// </summary>
		Timer popupTimer;
		/// <summary>
		/// Hit object captured when the press began; the tick compares against it, and popup bounds
		/// and the month offset are derived from it.
		/// </summary>
		object monthListObject;
		public ClassicNewCalendarViewInfo(CalendarControlBase owner)
			: base(owner) {
		}
		/// <summary>
		/// The first access creates the timer with a 300 ms delay and hooks its tick once; later
		/// accesses reuse it.
		/// </summary>
		protected Timer PopupTimer {
			get {
				if(popupTimer == null) {
					popupTimer = new Timer();
					popupTimer.Interval = 300;
					popupTimer.Tick += new EventHandler(OnPopupTimerTick);
				}
				return popupTimer;
			}
		}
		/// <summary>
		/// Reads the field rather than PopupTimer, so checking never allocates a timer.
		/// </summary>
		protected bool IsPopupTimerActivated { get { return popupTimer != null && popupTimer.Enabled; } }
		void OnPopupTimerTick(object sender, EventArgs e) {
			PopupTimer.Stop();
			// If the press ended or moved to a different object during the delay, no popup opens.
			if(PressedInfo.HitObject != monthListObject) return;
			ShowPopupMonthList();
		}
		protected internal virtual void CheckShowPopupMonthList() {
			// While the delay runs, repeated calls are ignored, so the object captured first is
			// the one tested at the tick.
			if(IsPopupTimerActivated) return;
			monthListObject = PressedInfo.HitObject;
			PopupTimer.Start();
		}
		/// <summary>
		/// Each call builds a new popup item anchored to the header's bounds, matching its width,
		/// starting at the current date and limited to the calendar's minimum and maximum values.
		/// </summary>
		protected virtual void ShowPopupMonthList() {
			PopupEditActivator activator = new PopupEditActivator();
			activator.UseEditValue = true;
			activator.EditValue = DateTime;
			activator.Owner = Calendar;
			Rectangle r = GetMonthListOwnerBounds();
			activator.OwnerFakeBounds = r;
			RepositoryItemMonthPopupEdit item = CreatePopupItem();
			item.Tag = activator;
			item.Closed += new ClosedEventHandler(OnPopupMonthListClosed);
			item.PopupFormSize = new Size(r.Width, 0);
			item.MinValue = Calendar.MinValue;
			item.MaxValue = Calendar.MaxValue;
			activator.PopupItem = item;
			activator.ShowPopup(r);
		}
		protected Rectangle GetMonthListOwnerBounds() {
			// A header hit gives that header's rectangle; anything else falls back to the whole
			// view's bounds.
			CalendarHeaderViewInfoBase headerInfo = monthListObject as CalendarHeaderViewInfoBase;
			if(headerInfo != null)
				return headerInfo.Bounds;
			return Bounds;
		}
		void OnPopupMonthListClosed(object sender, ClosedEventArgs e) {
			MonthPopupEdit edit = (MonthPopupEdit)sender;
			// Unhooks this handler from the item, then closes the activator stored in its Tag by
			// ShowPopupMonthList.
			edit.Properties.Closed -= new ClosedEventHandler(OnPopupMonthListClosed);
			((PopupEditActivator)edit.Properties.Tag).ClosePopup();
			// Clears the pressed state so a later tick or press does not treat the old header as
			// still held.
			PressedInfo = new DevExpress.XtraEditors.Calendar.CalendarHitInfo(Point.Empty);
			if(edit.EditValue != null) {
				DateTime d = (DateTime)edit.EditValue;
				// DateTime.MinValue is treated as no selection and leaves the calendar unchanged.
				if(d == DateTime.MinValue) return;
				CalendarObjectHeaderViewInfo cinfo = monthListObject as CalendarObjectHeaderViewInfo;
				int indx = 0;
				if(cinfo != null)
					indx = Calendars.IndexOf(cinfo.CalendarObjectInfo as CalendarObjectViewInfo);
				// The popup picks the month for the clicked calendar, so it is moved back by that
				// calendar's index. Example: index 2 with April chosen selects February, so the
				// third calendar shows April.
				d = d.AddMonths(-indx);
				UpdateSelectionOnMonthListEditChanged(d);
			}
		}
		/// <summary>
		/// Override point for how the chosen date is applied; the default only sets the handler's
		/// selected date.
		/// </summary>
		protected virtual void UpdateSelectionOnMonthListEditChanged(DateTime newDate) {
			Calendar.Handler.SelectedDate = newDate;
		}
		RepositoryItemMonthPopupEdit CreatePopupItem() {
			RepositoryItemMonthPopupEdit item = new RepositoryItemMonthPopupEdit();
			// One chained assignment centers text for normal, highlighted and selected list items.
			item.AppearanceItem.TextOptions.HAlignment =
				item.AppearanceItemHighlight.TextOptions.HAlignment = item.AppearanceItemSelected.TextOptions.HAlignment = HorzAlignment.Center;
			return item;
		}
		protected override CalendarHeaderViewInfoBase CreateHeaderInfo() {
			return new ClassicNewCalendarHeaderViewInfo(this);
		}
		/// <summary>
		/// Whether a calendar gets its own header depends on its index, through ShowCalendarHeader.
		/// </summary>
		protected override CalendarObjectViewInfo CreateCalendar(int index) { 
			return new ClassicNewCalendarObjectViewInfo(Calendar) { 
				ShowHeader = ShowCalendarHeader(index), 
				View = Calendar.View 
			}; 
		} 
		protected override CalendarPaintStyle CreatePaintStyle() {
			// Skinned look-and-feel gets the skin paint style; every other style gets the plain
			// one.
			if(LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin) return new ClassicNewPaintStyleSkin(this);
			return new ClassicNewPaintStyle(this);
		}
		protected override bool AllowAsyncAnimation { get { return false; } }
		protected internal override CalendarNavigationButtonViewInfo CreateNavigationButton(CalendarAreaViewInfoBase viewInfo, CalendarNavigationButtonPredefines kind) {
			// Kind is set before the skin update because that update branches on Kind.
			ClassicNewCalendarNavigationButtonViewInfo b = new ClassicNewCalendarNavigationButtonViewInfo(viewInfo);
			b.Kind = kind;
			UpdateSkinNavigationButton(b);
			return b;
		}
		protected internal override void UpdateSkinNavigationButton(CalendarNavigationButtonViewInfo vi) {
			base.UpdateSkinNavigationButton(vi);
			// The default kind is handled like Left: both get the left arrow skin element, Right
			// gets the right arrow skin element, and every other kind has no skin or background
			// element.
			if(vi.Kind == CalendarNavigationButtonPredefines.Left || vi.Kind == default(CalendarNavigationButtonPredefines)) {
				// Casts Header to the type created by CreateHeaderInfo in this class.
				vi.SkinElement = ((ClassicNewCalendarHeaderViewInfo)Header).GetLeftArrowElement();
				vi.BackgroundElement = null;
				return;
			}
			else if(vi.Kind == CalendarNavigationButtonPredefines.Right) {
				vi.SkinElement = ((ClassicNewCalendarHeaderViewInfo)Header).GetRightArrowElement();
				vi.BackgroundElement = null;
			}
			else {
				vi.SkinElement = null;
				vi.BackgroundElement = null;
			}
		}
	}
	public class CalendarViewInfo : CalendarViewInfoBase {
		public CalendarViewInfo(CalendarControlBase owner) : base(owner) { }
		protected CalendarControl Calendar { get { return (CalendarControl)base.Calendar; } }
		protected override int RowCount {
			get {
				// A count of zero is treated as one, so the layout always has at least one row;
				// ColumnCount does the same.
				if(Calendar.RowCount == 0) return 1;
				return Calendar.RowCount;
			}
		}
		protected override int ColumnCount {
			get {
				if(Calendar.ColumnCount == 0) return 1;
				return Calendar.ColumnCount;
			}
		}
		protected override CalendarHeaderViewInfoBase CreateHeaderInfo() {
			return new CalendarHeaderViewInfo(this);
		}
		protected override CalendarFooterViewInfoBase CreateFooterInfo() {
			return new CalendarFooterViewInfo(this);
		}
		protected internal override bool ShowCalendarHeader(int index) {
			// A calendar header shows only when the base rule allows it and month headers are
			// enabled.
			return base.ShowCalendarHeader(index) && ShowMonthHeaders;
		}
		protected override CalendarAreaViewInfoBase CreateRightAreaInfo() {
			return new VistaCalendarRightAreaViewInfo(this);
		}
	}
	public class VistaCalendarRightAreaViewInfo : CalendarAreaViewInfoBase {
		public VistaCalendarRightAreaViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) {
			SecArrow = new PointF[2];
			MinArrow = new PointF[2];
			HourArrow = new PointF[2];
		}
		public DateTime DateTime { get { return Calendar.Handler.SelectedDate; } }
		protected bool IsRightToLeft { get { return XtraEditors.WindowsFormsSettings.GetIsRightToLeft(Calendar); } }
		public virtual Rectangle ClockTextBounds { get; private set; }
		public virtual PointF ClockOrigin { get; private set; }
		public virtual PointF[] SecArrow { get; private set; }
		public virtual PointF[] MinArrow { get; private set; }
		public virtual PointF[] HourArrow { get; private set; }
		public virtual Rectangle DateContentRect { get; private set; }
		/// <summary>
		/// The angle runs clockwise from twelve o'clock, giving direction (sin a, cos a). The start
		/// sits offset behind the origin, and the end is length along the direction, with Y
		/// subtracted because screen Y grows downward. Example: angle 0 runs straight up from (Ox,
		/// Oy+offset) to (Ox, Oy+offset-length).
		/// </summary>
		protected virtual PointF[] CalcArrow(float angle, float length, float offset) {
			PointF[] ret = new PointF[2];
			SizeF size = new SizeF((float)Math.Cos(Math.PI / 2 - angle), (float)Math.Sin(Math.PI / 2 - angle));
			ret[0].X = ClockOrigin.X - offset * size.Width;
			ret[0].Y = ClockOrigin.Y + offset * size.Height;
			ret[1].X = (float)(ret[0].X + length * size.Width);
			ret[1].Y = (float)(ret[0].Y - length * size.Height);
			return ret;
		}
		/// <summary>
		/// Sixty units make a full turn: 15 gives π/2, the three o'clock direction.
		/// </summary>
		protected virtual float CalcAngle(float val) {
			return val * 2f * (float)Math.PI / 60f;
		}
		/// <summary>
		/// Twelve units make a full turn: 3 gives π/2.
		/// </summary>
		protected virtual float CalcHourAngle(float val) {
			return val * 2f * (float)Math.PI / 12f;
		}
		protected virtual float CalcAngleOffset(float val) {
			// Each unit is one sixtieth of 6 degrees in radians, so 60 units give 6 degrees and 30
			// give π/60.
			return val * 6f * (float)Math.PI / 180f / 60f;
		}
		/// <summary>
		/// Intentionally empty; this area contributes no content and, below, no size.
		/// </summary>
		public override void UpdateContent() {
		}
		protected override Size CalcBestSizeCore() {
			return Size.Empty;
		}
		protected CalendarControl DateEditCalendar { get { return (CalendarControl)Calendar; } }
	}
	/// <summary>
	/// Pairs a calendar cell with a context item; both are assigned only inside the library.
	/// </summary>
	public class CalendarContextButtonCustomizeEventArgs {
		public CalendarCellStyle Cell { get; internal set; }
		public ContextItem Item { get; internal set; }
	}
}
