/*
 * Three predefined scheduler report styles, each holding its report controls in fields. Each
 * constructor wires the controls together: View ties a control to a report view, TimeCells ties
 * the calendar and info texts to the time cells they describe, and HorizontalHeaders ties the
 * cells or date headers to the resource headers. The constructor then puts the controls in a
 * detail band, names the report and runs the helper initializers. Placement is left to
 * AdjustControlsPosition, which hands the whole report to a matching helper Arrange method.
 */
namespace DevExpress.XtraScheduler.Reporting.Native {
	using global::DevExpress.XtraReports.UI;
	#region XtraSchedulerReportDailyStyle
	/// <summary>
	/// A page a day: page header (interval and calendar), resource and date headers over day view
	/// time cells with their time ruler. ArrangeDaily places the controls.
	/// </summary>
	public class XtraSchedulerReportDailyStyle : XtraSchedulerPredefinedReportBase {
		internal CalendarControl calendarControl1 = new CalendarControl();
		internal TimeIntervalInfo timeIntervalInfo1 = new TimeIntervalInfo();
		internal HorizontalResourceHeaders horizontalResourceHeaders1 = new HorizontalResourceHeaders();
		internal HorizontalDateHeaders horizontalDateHeaders1 = new HorizontalDateHeaders();
		internal DayViewTimeRuler dayViewTimeRuler1 = new DayViewTimeRuler();
		internal DayViewTimeCells dayViewTimeCells1 = new DayViewTimeCells();
		internal ReportDayView reportDayView1 = new ReportDayView();
		internal DetailBand detail = new DetailBand();
		public XtraSchedulerReportDailyStyle() {
			// The chained assignment gives all five controls the same day view, so headers,
			// calendar and cells print the same dates.
			calendarControl1.View = horizontalResourceHeaders1.View = horizontalDateHeaders1.View = dayViewTimeCells1.View = reportDayView1;
			// The ruler follows the same view as the cells, so its hours line up with theirs.
			dayViewTimeRuler1.View = reportDayView1;
			// Both the calendar and the interval text describe the day view cells.
			calendarControl1.TimeCells = timeIntervalInfo1.TimeCells = dayViewTimeCells1;
			// The date headers print beneath these resource headers.
			horizontalDateHeaders1.HorizontalHeaders = horizontalResourceHeaders1;
			detail.Controls.AddRange(new XRControl[] { calendarControl1, timeIntervalInfo1, horizontalResourceHeaders1, horizontalDateHeaders1, dayViewTimeRuler1, dayViewTimeCells1 });
			// The first entry stays on the first page and each later entry starts a new one.
			detail.PageBreak = PageBreak.BeforeBandExceptFirstEntry;
			Bands.Add(detail);
			Name = "DailyStyle";
			// The helpers run only after every link is set, on controls already in the band.
			XtraSchedulerReportHelper.InitCalendarControl(calendarControl1);
			XtraSchedulerReportHelper.InitTimeIntervalInfo(timeIntervalInfo1);
			// Of the three styles, only the daily one initializes its report view through the
			// helper.
			XtraSchedulerReportHelper.InitReportDayView(reportDayView1);
		}
		protected override void AdjustControlsPosition() {
			XtraSchedulerReportHelper.ArrangeDaily(this);
		}
	}
	#endregion
	#region XtraSchedulerReportWeeklyStyle
	/// <summary>
	/// A page a week: page header, resource headers over the full week cells. ArrangeWeekly places
	/// the controls.
	/// </summary>
	public class XtraSchedulerReportWeeklyStyle : XtraSchedulerPredefinedReportBase {
		internal CalendarControl calendarControl1 = new CalendarControl();
		internal TimeIntervalInfo timeIntervalInfo1 = new TimeIntervalInfo();
		internal HorizontalResourceHeaders horizontalResourceHeaders1 = new HorizontalResourceHeaders();
		internal FullWeek fullWeek1 = new FullWeek();
		internal ReportWeekView reportWeekView1 = new ReportWeekView();
		public XtraSchedulerReportWeeklyStyle() {
			calendarControl1.View = horizontalResourceHeaders1.View = fullWeek1.View = reportWeekView1;
			// The calendar and the interval text follow the week cells.
			calendarControl1.TimeCells = timeIntervalInfo1.TimeCells = fullWeek1;
			fullWeek1.HorizontalHeaders = horizontalResourceHeaders1;
			// Same paging as the daily style: a new page before every entry except the first.
			DetailBand detail = new DetailBand() { PageBreak = PageBreak.BeforeBandExceptFirstEntry };
			detail.Controls.AddRange(new XRControl[] { calendarControl1, timeIntervalInfo1, horizontalResourceHeaders1, fullWeek1 });
			Bands.Add(detail);
			Name = "WeeklyStyle";
			XtraSchedulerReportHelper.InitCalendarControl(calendarControl1);
			XtraSchedulerReportHelper.InitTimeIntervalInfo(timeIntervalInfo1);
		}
		/// <summary>
		/// Placement goes through the weekly arrangement, not the daily one.
		/// </summary>
		protected override void AdjustControlsPosition() {
			XtraSchedulerReportHelper.ArrangeWeekly(this);
		}
	}
	#endregion
	#region XtraSchedulerReportTrifoldStyle
	/// <summary>
	/// A page in three panels (day, week, month) under the resource name and the calendar.
	/// ArrangeTrifold places the controls.
	/// </summary>
	public class XtraSchedulerReportTrifoldStyle : XtraSchedulerPredefinedReportBase {
		internal CalendarControl calendarControl1 = new CalendarControl();
		internal ResourceInfo resourceInfo1 = new ResourceInfo();
		internal XRLine xrLine1 = new XRLine();
		internal TimeIntervalInfo timeIntervalInfo1 = new TimeIntervalInfo();
		internal TimeIntervalInfo timeIntervalInfo2 = new TimeIntervalInfo();
		internal TimeIntervalInfo timeIntervalInfo3 = new TimeIntervalInfo();
		internal DayViewTimeRuler dayViewTimeRuler1 = new DayViewTimeRuler();
		internal DayViewTimeCells dayViewTimeCells1 = new DayViewTimeCells();
		internal FullWeek fullWeek1 = new FullWeek();
		internal DayOfWeekHeaders dayOfWeekHeaders1 = new DayOfWeekHeaders();
		internal HorizontalWeek horizontalWeek1 = new HorizontalWeek();
		internal ReportDayView reportDayView1 = new ReportDayView();
		internal ReportWeekView reportWeekView1 = new ReportWeekView();
		internal ReportMonthView reportMonthView1 = new ReportMonthView();
		public XtraSchedulerReportTrifoldStyle() {
			dayViewTimeCells1.View = reportDayView1;
			dayViewTimeRuler1.View = reportDayView1;
			fullWeek1.View = reportWeekView1;
			// Each panel has its own view: the day cells and ruler use the day view, FullWeek the
			// week view, and the calendar, day-of-week headers and HorizontalWeek the month view.
			calendarControl1.View = dayOfWeekHeaders1.View = horizontalWeek1.View = reportMonthView1;
			timeIntervalInfo1.TimeCells = dayViewTimeCells1;
			timeIntervalInfo2.TimeCells = fullWeek1;
			// Each interval text describes one panel, the third being the month; the calendar,
			// resource name and day-of-week headers also follow the month's HorizontalWeek.
			calendarControl1.TimeCells = timeIntervalInfo3.TimeCells = resourceInfo1.TimeCells = dayOfWeekHeaders1.TimeCells = horizontalWeek1;
			DetailBand detail = new DetailBand() { PageBreak = PageBreak.BeforeBandExceptFirstEntry };
			detail.Controls.AddRange(new XRControl[] { calendarControl1, resourceInfo1, xrLine1, timeIntervalInfo1, timeIntervalInfo2, timeIntervalInfo3, dayViewTimeRuler1, dayViewTimeCells1, fullWeek1, dayOfWeekHeaders1, horizontalWeek1 });
			Bands.Add(detail);
			Name = "TrifoldStyle";
			XtraSchedulerReportHelper.InitCalendarControl(calendarControl1);
			XtraSchedulerReportHelper.InitResourceInfo(resourceInfo1);
			// All three interval texts use the small initializer, since each describes only one
			// panel of the page.
			XtraSchedulerReportHelper.InitSmallTimeIntervalInfo(timeIntervalInfo1);
			XtraSchedulerReportHelper.InitSmallTimeIntervalInfo(timeIntervalInfo2);
			XtraSchedulerReportHelper.InitSmallTimeIntervalInfo(timeIntervalInfo3);
			// Only the month panel's appointment options are set through the helper.
			XtraSchedulerReportHelper.InitAppointmentDisplayOptions(horizontalWeek1.AppointmentDisplayOptions);
		}
		protected override void AdjustControlsPosition() {
			// Placement goes through the trifold arrangement, which lays out the three panels.
			XtraSchedulerReportHelper.ArrangeTrifold(this);
		}
	}
	#endregion
}
