using System;
namespace DevExpress.XtraScheduler.Reporting {
	#region ReportWeekView
	/// <summary>
	/// A View component for a weekly style report: seven days a page.
	/// </summary>
	public class ReportWeekView : ReportViewBase {
		public ReportWeekView() : base() {
		}
		public new ReportWeekViewAppearance Appearance { get { return (ReportWeekViewAppearance)base.Appearance; } }
		protected internal override TimeIntervalCollection CreateTimeIntervalCollection() {
			return new TimeIntervalCollection();
		}
		protected internal override TimeIntervalFormatType GetDefaultTimeIntervalFormatType() {
			return TimeIntervalFormatType.Weekly;
		}
		protected override BaseViewAppearance CreateAppearance() {
			return new ReportWeekViewAppearance();
		}
		protected internal override global::DevExpress.XtraScheduler.Drawing.ViewPainter CreateViewPainter() {
			return new global::DevExpress.XtraScheduler.Drawing.ViewPainter();
		}
		/// <summary>
		/// One design-time interval of VisibleIntervalCount weeks from midnight of the given date.
		/// </summary>
		protected internal override TimeIntervalCollection CreateFakeTimeIntervalsCore(DateTime date) {
			TimeIntervalCollection result = CreateTimeIntervalCollection();
			result.Add(new TimeInterval(date.Date, TimeSpan.FromDays(7 * VisibleIntervalCount)));
			return result;
		}
	}
	#endregion
	#region ReportMonthView
	/// <summary>
	/// A View component for a monthly style report.
	/// </summary>
	public class ReportMonthView : ReportWeekView {
		public ReportMonthView() : base() {
		}
		public new ReportMonthViewAppearance Appearance { get { return (ReportMonthViewAppearance)base.Appearance; } }
		protected internal override TimeIntervalFormatType GetDefaultTimeIntervalFormatType() {
			return TimeIntervalFormatType.Monthly;
		}
		protected override BaseViewAppearance CreateAppearance() {
			return new ReportMonthViewAppearance();
		}
		/// <summary>
		/// One design-time interval of VisibleIntervalCount months from the first of the given
		/// date's month.
		/// </summary>
		protected internal override TimeIntervalCollection CreateFakeTimeIntervalsCore(DateTime date) {
			DateTime start = new DateTime(date.Year, date.Month, 1);
			TimeIntervalCollection result = CreateTimeIntervalCollection();
			result.Add(new TimeInterval(start, start.AddMonths(VisibleIntervalCount) - start));
			return result;
		}
	}
	#endregion
}
