/*
 * Sizes and positions the controls of the predefined scheduler report styles so they fill the
 * printable page area. The static helper's Init methods set fonts, sizes and display options once.
 * Its Arrange methods lay controls out top to bottom. Each Stretch call returns the space it used,
 * and the caller adds that to the top or left offset of the next control, so the order of the
 * calls fixes the stacking. The monthly style builds its controls, applies the Init settings, and
 * delegates positioning to ArrangeMonthly through AdjustControlsPosition.
 */
namespace DevExpress.XtraScheduler.Reporting.Native {
	using System;
	using System.Drawing;
	using global::DevExpress.Utils;
	using global::DevExpress.XtraReports.UI;
	using global::DevExpress.XtraScheduler.Reporting;
	using global::DevExpress.XtraScheduler.Drawing;
	using global::DevExpress.XtraScheduler.Native;
	public static class XtraSchedulerReportHelper {
		/// <summary>
		/// Gaps in report units: the Stretch methods add one of these before a control's left and
		/// top edges and subtract one from its right or bottom, so each stretched control keeps 8
		/// units from the content edge.
		/// </summary>
		const int vMargin = 8;
		const int hMargin = 8;
		const int timeRulerWidth = 50;
		const int headerHeight = 25;
		const int verticalHeaderWidth = 25;
		const int resourceHeaderHeight = 35;
		const int timeIntervalHeight = 60;
		const int timeIntervalSmallHeight = 50;
		/// <summary>
		/// Runs once, before the first use of any helper member, so the painter flag is already set
		/// when any Init or Arrange method runs.
		/// </summary>
		static XtraSchedulerReportHelper() {
			ReportAppointmentStatusPainter.IsWPF = true;
		}
		public static void InitCalendarControl(CalendarControl calendarControl1) {
			calendarControl1.SizeF = new SizeF(350f, 142f);
		}
		public static void InitTimeIntervalInfo(TimeIntervalInfo timeIntervalInfo1) {
			timeIntervalInfo1.Font = new global::DevExpress.Drawing.DXFont("Times New Roman", 20f);
			timeIntervalInfo1.AutoScaleFont = false;
			timeIntervalInfo1.ForeColor = Color.Navy;
		}
		public static void InitSmallTimeIntervalInfo(TimeIntervalInfo timeIntervalInfo1) {
			timeIntervalInfo1.Font = new global::DevExpress.Drawing.DXFont("Times New Roman", 14f);
			timeIntervalInfo1.AutoScaleFont = false;
		}
		public static void InitResourceInfo(ResourceInfo resourceInfo1) {
			resourceInfo1.Font = new global::DevExpress.Drawing.DXFont("Times New Roman", 20f);
			resourceInfo1.ForeColor = Color.Navy;
			resourceInfo1.AutoScaleFont = false;
		}
		public static void InitReportDayView(ReportDayView reportDayView1) {
			reportDayView1.Appearance.AllDayArea.BackColor = System.Drawing.Color.White;
			reportDayView1.Appearance.AllDayArea.BackColor2 = System.Drawing.Color.White;
			reportDayView1.Appearance.TimeRulerLine.BackColor = System.Drawing.Color.Transparent;
			reportDayView1.Appearance.TimeRulerLine.BackColor2 = System.Drawing.Color.Transparent;
		}
		public static void InitAppointmentDisplayOptions(AppointmentDisplayOptions displayOptions) {
			displayOptions.EndTimeVisibility = AppointmentTimeVisibility.Never;
			displayOptions.StartTimeVisibility = AppointmentTimeVisibility.Never;
		}
		public static void ArrangeDaily(XtraSchedulerReportDailyStyle report) {
			// A missing Options object falls back to Resource grouping. Date grouping is laid out
			// like Resource grouping. None unlinks the date headers from the resource headers and
			// hides the resource row.
			SchedulerGroupType groupType = report.Options?.GroupType ?? SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.Date) groupType = SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.None) {
				report.horizontalDateHeaders1.HorizontalHeaders = null;
				report.horizontalResourceHeaders1.Visible = false;
			}
			// Each option that is absent takes the default on the right, e.g. one day and one
			// resource per page, a 30-minute scale and the all-day area shown.
			report.reportDayView1.VisibleDayCount = report.Options?.DailyReportDaysPerPage ?? 1;
			report.reportDayView1.VisibleResourceCount = report.Options?.DailyReportResourcesPerPage ?? 1;
			report.dayViewTimeCells1.VerticalLayoutType = ControlContentLayoutType.Fit;
			report.dayViewTimeCells1.ExtraCells.Visible = false;
			report.dayViewTimeCells1.VisibleTime = report.Options?.VisibleTime ?? TimeOfDayInterval.Day; 
			report.dayViewTimeCells1.TimeScale = report.Options?.TimeScale ?? TimeSpan.FromMinutes(30);
			report.dayViewTimeCells1.ShowAllDayArea = report.Options?.ShowAllDayArea ?? true;
			report.calendarControl1.Visible = report.Options?.DailyReportShowCalendar ?? true;
			report.timeIntervalInfo1.Visible = report.Options?.DailyReportShowInterval ?? true;
			// The ruler's top corner spans the header rows above the time cells: one 25-high date
			// row without grouping, or the resource row plus the date row (2 × 25 = 50) with
			// grouping.
			report.dayViewTimeRuler1.Corners.Top = groupType == SchedulerGroupType.None ? headerHeight : verticalHeaderWidth * 2;
			// Each result feeds the next offset. For example, with a 650 × 900 content area and
			// both header items visible, the header is max(60,142)+8 = 150 high. The ruler gets
			// left 8, top 158, 50 × 734. The resource row gets left 58, top 158, width 584. The
			// date row gets top 183. The time cells get top 208 and height 684.
			Size calendarControlSize = ArrangePageHeader(report, report.timeIntervalInfo1, report.calendarControl1);
			Size viewControlSize = StretchVertically(report, report.dayViewTimeRuler1, 0, calendarControlSize.Height, 0, XtraSchedulerReportHelper.timeRulerWidth);
			Size resourceSize = StretchHorizontally(report, report.horizontalResourceHeaders1, viewControlSize.Width, 0, calendarControlSize.Height, headerHeight);
			Size dateSize = StretchHorizontally(report, report.horizontalDateHeaders1, viewControlSize.Width, 0, calendarControlSize.Height + resourceSize.Height, headerHeight);
			Size dayViewSize = StretchBoth(report, report.dayViewTimeCells1, viewControlSize.Width, calendarControlSize.Height + resourceSize.Height + dateSize.Height, 0, 0);
			// The detail band takes the full content height, so the laid-out controls fit within
			// one band.
			report.detail.HeightF = GetContentSize(report).Height;
		}
		public static void ArrangeMonthly(XtraSchedulerReportMonthlyStyle report) {
			SchedulerGroupType groupType = report.Options?.GroupType ?? SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.Date) groupType = SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.None) {
				report.horizontalWeek1.HorizontalHeaders = null;
				report.horizontalResourceHeaders1.Visible = false;
			}
			report.reportMonthView1.VisibleResourceCount = report.Options?.MonthlyReportResourcesPerPage ?? 1;
			// Keeps weekend days at full width in the month grid.
			report.horizontalWeek1.CompressWeekend = false; 
			report.calendarControl1.Visible = report.Options?.MonthlyReportShowCalendar ?? true;
			report.timeIntervalInfo1.Visible = report.Options?.MonthlyReportShowInterval ?? true;
			Size calendarControlSize = ArrangePageHeader(report, report.timeIntervalInfo1, report.calendarControl1);
			// Month controls use the full width; there is no time ruler, so the left offset is 0.
			Size resourceSize = StretchHorizontally(report, report.horizontalResourceHeaders1, 0, 0,  calendarControlSize.Height, headerHeight);
			Size dateSize = StretchHorizontally(report, report.dayOfWeekHeaders1, 0, 0,  calendarControlSize.Height + resourceSize.Height, headerHeight);
			Size viewSize = StretchBoth(report, report.horizontalWeek1, 0, calendarControlSize.Height + resourceSize.Height + dateSize.Height, 0, 0);
			report.detail.HeightF = GetContentSize(report).Height;
		}
		public static void ArrangeWeekly(XtraSchedulerReportWeeklyStyle report) {
			SchedulerGroupType groupType = report.Options?.GroupType ?? SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.Date) groupType = SchedulerGroupType.Resource;
			if (groupType == SchedulerGroupType.None) {
				report.fullWeek1.HorizontalHeaders = null;
				report.horizontalResourceHeaders1.Visible = false;
			}
			report.calendarControl1.Visible = report.Options?.WeeklyReportShowCalendar ?? true;
			report.timeIntervalInfo1.Visible = report.Options?.WeeklyReportShowInterval ?? true;
			report.reportWeekView1.VisibleResourceCount = report.Options?.WeeklyReportResourcesPerPage ?? 1;
			Size calendarControlSize = ArrangePageHeader(report, report.timeIntervalInfo1, report.calendarControl1);
			Size resourceSize = StretchHorizontally(report, report.horizontalResourceHeaders1, 0, 0, calendarControlSize.Height, headerHeight);
			// The week grid fills everything below the page header and the optional resource row.
			Size viewSize = StretchBoth(report, report.fullWeek1, 0, calendarControlSize.Height + resourceSize.Height, 0, 0);
			report.Detail.HeightF = GetContentSize(report).Height;
		}
		public static void ArrangeTrifold(XtraSchedulerReportTrifoldStyle report) {
				   report.dayViewTimeCells1.VerticalLayoutType = ControlContentLayoutType.Fit;
				   report.dayViewTimeCells1.ExtraCells.Visible = false;
			// Unlike the other styles, the trifold hides the calendar unless the option asks for
			// it. ArrangePageHeader still pins it to the top right.
			report.calendarControl1.Visible = report.Options?.TrifoldReportShowCalendar ?? false;
			Size calendarControlSize = ArrangePageHeader(report, null, report.calendarControl1);
			int leftOffset = 0;
			// This value is passed as the right offset of the resource info, reserving the
			// calendar's width plus 8 so the resource title stays left of the calendar.
			if (report.calendarControl1.Visible)
				leftOffset = (int)report.calendarControl1.SizeF.Width + hMargin;
			Size resourceSize = StretchHorizontally(report, report.resourceInfo1, 0, leftOffset, 0, resourceHeaderHeight);
			if (report.calendarControl1.Visible)
				resourceSize.Height = Math.Max(resourceSize.Height, (int)report.calendarControl1.SizeF.Height);
			Size xrLineSize = StretchHorizontally(report, report.xrLine1, 0, 0, resourceSize.Height, 1);
			// The column area starts below the resource title, the 1-high line and an 8 gap.
			int leftHeaderPanelTop = resourceSize.Height + xrLineSize.Height + hMargin;
			Size contentSize = GetContentSize(report);
			// The page splits into three equal columns by integer division: day view on the left,
			// week in the middle, month on the right. For example, width 660 gives 220 per column.
			// Day spans 8–212, week spans 228–432 and month spans 448–652.
			int pageViewWidth = contentSize.Width / 3;
			int dayViewStartShift = 0;
			int dayViewEndShift = pageViewWidth * 2;
			int weekViewStartShift = pageViewWidth;
			int weekViewEndShift = pageViewWidth;
			int monthViewStartShift = pageViewWidth * 2;
			int monthViewEndShift = 0;
			Size timeIntervalInfoSize1 = StretchHorizontally(report, report.timeIntervalInfo1, dayViewStartShift, dayViewEndShift, leftHeaderPanelTop, timeIntervalSmallHeight);
			Size timeIntervalInfoSize2 = StretchHorizontally(report, report.timeIntervalInfo2, weekViewStartShift, weekViewEndShift, leftHeaderPanelTop, timeIntervalSmallHeight);
			Size timeIntervalInfoSize3 = StretchHorizontally(report, report.timeIntervalInfo3, monthViewStartShift, monthViewEndShift, leftHeaderPanelTop, timeIntervalSmallHeight);
			// The three period captions share one row, so the columns start below the tallest of
			// them. A hidden caption returns height 0.
			leftHeaderPanelTop += Math.Max(Math.Max(timeIntervalInfoSize1.Height, timeIntervalInfoSize2.Height), timeIntervalInfoSize3.Height) + hMargin;
			Size dayRulerSize = StretchVertically(report, report.dayViewTimeRuler1, dayViewStartShift, leftHeaderPanelTop, 0, timeRulerWidth);
			// The day cells start to the right of the 50-wide ruler in the same left column.
			Size dayViewSize = StretchBoth(report, report.dayViewTimeCells1, dayViewStartShift + dayRulerSize.Width, leftHeaderPanelTop, dayViewEndShift, 0);
			Size weekViewSize = StretchBoth(report, report.fullWeek1, weekViewStartShift, leftHeaderPanelTop, weekViewEndShift, 0);
			// The month column puts a 25-high day-of-week row above its grid.
			Size headerSize = StretchHorizontally(report, report.dayOfWeekHeaders1, monthViewStartShift , monthViewEndShift, leftHeaderPanelTop, verticalHeaderWidth);
			Size monthCalendarControlSize = StretchBoth(report, report.horizontalWeek1, monthViewStartShift, leftHeaderPanelTop + headerSize.Height, monthViewEndShift, 0);
			report.Detail.HeightF = GetContentSize(report).Height;
		}
		/// <summary>
		/// Spans the content width minus both offsets and margins, with width clamped at 0. A
		/// hidden control is not moved. It reports height 0 so callers reserve no vertical space
		/// for it, but it still reports the width.
		/// </summary>
		static Size StretchHorizontally(XtraReport report, XRControl control, int leftOffset, int rightOffset, int topOffset, int height) {
			Size contentSize = GetContentSize(report);
			int left = leftOffset + hMargin;
			int width = Math.Max(0, contentSize.Width - left - rightOffset - hMargin);
			int top = topOffset + vMargin;
		   if (!control.Visible)
				return new Size(width, 0);
			control.SizeF = new SizeF(width, height);
			control.LocationFloat = new PointFloat(left, top);
			return new Size(width, height);
		}
		/// <summary>
		/// The vertical counterpart of StretchHorizontally: it fills down to the bottom margin. A
		/// hidden control reports width 0 and is not moved.
		/// </summary>
		static Size StretchVertically(XtraReport report, XRControl control, int leftOffset, int topOffset, int bottomOffset, int width) {
			Size contentSize = GetContentSize(report);
			int left = leftOffset + hMargin;
			int top = topOffset + vMargin;
			int height = Math.Max(0, contentSize.Height - top - bottomOffset - vMargin);
			if (!control.Visible)
				return new Size(0, height);
			control.SizeF = new SizeF(width, height);
			control.LocationFloat = new PointFloat(left, top);
			return new Size(width, height);
		}
		/// <summary>
		/// Fills the remaining area in both directions. It has no visibility check, so the control
		/// is always resized and moved.
		/// </summary>
		static Size StretchBoth(XtraReport report, XRControl control, int leftOffset, int topOffset, int rightOffset, int bottomOffset) {
			Size contentSize = GetContentSize(report);
			int left = leftOffset + hMargin;
			int width = Math.Max(0, contentSize.Width - left - rightOffset - hMargin);
			int top = topOffset + vMargin;
			int height = Math.Max(0, contentSize.Height - top - bottomOffset - vMargin);
			control.SizeF = new SizeF(width, height);
			control.LocationFloat = new PointFloat(left, top);
			return new Size(width, height);
		}
		/// <summary>
		/// Places the calendar against the top-right margin even when it is hidden. A hidden
		/// calendar counts as 0 × 0 in the returned height. The interval caption, if given and
		/// visible, is stretched from the left and stops short of the calendar: its width is the
		/// content width minus the calendar width minus 8. The header height is max(60, calendar
		/// height) when the caption shows, or just the calendar height otherwise. The result gets 8
		/// added only when positive, so an empty header takes 0 rows.
		/// </summary>
		static Size ArrangePageHeader(XtraReport report, TimeIntervalInfo timeIntervalInfo1, CalendarControl calendarControl1) {
			Size contentSize = GetContentSize(report);
			calendarControl1.LocationFloat = new PointFloat(Math.Max(0, contentSize.Width - calendarControl1.SizeF.Width - hMargin), vMargin);
			SizeF calendarControlSize = !calendarControl1.Visible ? new SizeF(0f, 0f) : calendarControl1.SizeF;
			float reportHeaderHeight = calendarControlSize.Height;
			if (timeIntervalInfo1 != null && timeIntervalInfo1.Visible) {
				StretchHorizontally(report, timeIntervalInfo1, 0, Math.Max(0, (int)calendarControlSize.Width - vMargin), 0, timeIntervalHeight);
				reportHeaderHeight = Math.Max(timeIntervalHeight, calendarControlSize.Height);
			}
			if ((int)reportHeaderHeight > 0)
				reportHeaderHeight += hMargin;
			return new Size(contentSize.Width, (int)reportHeaderHeight);
		}
		/// <summary>
		/// The printable area is the page size minus the left/right and top/bottom margins, rounded
		/// to whole units.
		/// </summary>
		static Size GetContentSize(XtraReport report) {
			float width = report.PageWidth - report.Margins.Right - report.Margins.Left;
			float height = report.PageHeight - report.Margins.Top - report.Margins.Bottom;
			return Size.Round(new SizeF(width, height));
		}
	}
}
namespace DevExpress.XtraScheduler.Reporting.Native {
	using System;
	using System.Drawing;
	using global::DevExpress.XtraReports.UI;
	#region XtraSchedulerReportMonthlyStyle
	/// <summary>
	/// The monthly calendar report: a page header, an optional resource row, day-of-week headers
	/// and a month grid in a single detail band that breaks to a new page before each entry except
	/// the first.
	/// </summary>
	public class XtraSchedulerReportMonthlyStyle : XtraSchedulerPredefinedReportBase {
		/// <summary>
		/// These fields are internal so the helper's ArrangeMonthly can position them directly.
		/// </summary>
		internal global::DevExpress.XtraScheduler.Reporting.CalendarControl calendarControl1;
		internal global::DevExpress.XtraScheduler.Reporting.HorizontalWeek horizontalWeek1;
		internal global::DevExpress.XtraScheduler.Reporting.HorizontalResourceHeaders horizontalResourceHeaders1;
		internal global::DevExpress.XtraScheduler.Reporting.ReportMonthView reportMonthView1;
		internal global::DevExpress.XtraScheduler.Reporting.DayOfWeekHeaders dayOfWeekHeaders1;
		internal global::DevExpress.XtraScheduler.Reporting.TimeIntervalInfo timeIntervalInfo1;
		internal global::DevExpress.XtraReports.UI.DetailBand detail;
		/// <summary>
		/// InitializeComponent must run first because the Init calls use the fields it creates. The
		/// later InitCalendarControl call overrides the designer's 358-wide calendar with 350 ×
		/// 142.
		/// </summary>
		public XtraSchedulerReportMonthlyStyle() {
			InitializeComponent();
			XtraSchedulerReportHelper.InitCalendarControl(calendarControl1);
			XtraSchedulerReportHelper.InitTimeIntervalInfo(timeIntervalInfo1);
			XtraSchedulerReportHelper.InitAppointmentDisplayOptions(horizontalWeek1.AppointmentDisplayOptions);
		}
		/// <summary>
		/// Recomputes all positions from the current page size and Options, replacing the designer
		/// coordinates set in InitializeComponent.
		/// </summary>
		protected override void AdjustControlsPosition() {
			XtraSchedulerReportHelper.ArrangeMonthly(this);
		}
		/// <summary>
		/// Creates the controls, links each header and the calendar to the month view and the week
		/// grid, and places them in the detail band. The coordinates are starting values that
		/// ArrangeMonthly overwrites. The month view starts with Date grouping inside its
		/// BeginInit/EndInit pair.
		/// </summary>
		void InitializeComponent() {
			this.calendarControl1 = new global::DevExpress.XtraScheduler.Reporting.CalendarControl();
			this.dayOfWeekHeaders1 = new global::DevExpress.XtraScheduler.Reporting.DayOfWeekHeaders();
			this.timeIntervalInfo1 = new global::DevExpress.XtraScheduler.Reporting.TimeIntervalInfo();
			this.detail = new global::DevExpress.XtraReports.UI.DetailBand();
			this.reportMonthView1 = new global::DevExpress.XtraScheduler.Reporting.ReportMonthView();
			this.horizontalWeek1 = new global::DevExpress.XtraScheduler.Reporting.HorizontalWeek();
			this.horizontalResourceHeaders1 = new global::DevExpress.XtraScheduler.Reporting.HorizontalResourceHeaders();
			((System.ComponentModel.ISupportInitialize)(this.reportMonthView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.calendarControl1.LocationFloat = new global::DevExpress.Utils.PointFloat(283F, 8F);
			this.calendarControl1.Name = "calendarControl1";
			this.calendarControl1.SizeF = new System.Drawing.SizeF(358F, 142F);
			this.calendarControl1.TimeCells = this.horizontalWeek1;
			this.calendarControl1.View = this.reportMonthView1;
			this.dayOfWeekHeaders1.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 175F);
			this.dayOfWeekHeaders1.Name = "dayOfWeekHeaders1";
			this.dayOfWeekHeaders1.SizeF = new System.Drawing.SizeF(650F, 25F);
			this.dayOfWeekHeaders1.TimeCells = this.horizontalWeek1;
			this.dayOfWeekHeaders1.View = this.reportMonthView1;
			this.timeIntervalInfo1.LocationFloat = new global::DevExpress.Utils.PointFloat(25F, 33F);
			this.timeIntervalInfo1.Name = "timeIntervalInfo1";
			this.timeIntervalInfo1.SizeF = new System.Drawing.SizeF(233F, 92F);
			this.timeIntervalInfo1.TimeCells = this.horizontalWeek1;
			this.detail.Controls.AddRange(new global::DevExpress.XtraReports.UI.XRControl[] {
            this.horizontalResourceHeaders1,
            this.dayOfWeekHeaders1,
            this.timeIntervalInfo1,
            this.calendarControl1,
            this.horizontalWeek1});
			this.detail.HeightF = 906F;
			this.detail.Name = "Detail";
			this.detail.Padding = new global::DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.detail.PageBreak = global::DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
			this.detail.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.reportMonthView1.GroupType = global::DevExpress.XtraScheduler.SchedulerGroupType.Date;
			this.horizontalWeek1.HorizontalHeaders = this.horizontalResourceHeaders1;
			this.horizontalWeek1.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 200F);
			this.horizontalWeek1.Name = "horizontalWeek1";
			this.horizontalWeek1.SizeF = new System.Drawing.SizeF(650F, 700F);
			this.horizontalWeek1.View = this.reportMonthView1;
			this.horizontalResourceHeaders1.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 150F);
			this.horizontalResourceHeaders1.Name = "horizontalResourceHeaders1";
			this.horizontalResourceHeaders1.SizeF = new System.Drawing.SizeF(650F, 25F);
			this.horizontalResourceHeaders1.View = this.reportMonthView1;
			this.Bands.AddRange(new global::DevExpress.XtraReports.UI.Band[] {
            this.detail});
			this.Name = "MonthlyStyle";
			this.Version = "13.1";
			((System.ComponentModel.ISupportInitialize)(this.reportMonthView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
	#endregion
}
