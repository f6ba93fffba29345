/*
 * Provides a scheduler report view that lays out days, along with an abstract base for report
 * controls bound to such a view. ReportDayView relabels the base view's interval counts as day
 * counts and supplies the day-specific pieces the base view asks for: the interval collection, the
 * daily format type, the appearance and the painter. The same interval collection also holds the
 * single design-time interval. DayViewControlBase narrows its View property to ReportDayView and
 * declares that view as its only supported type.
 */
using System;
namespace DevExpress.XtraScheduler.Reporting {
	#region ReportDayView
	[global::DevExpress.Utils.ToolboxTabName("DX.22.2: Scheduler Reporting")]
	[System.ComponentModel.DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraScheduler.Reporting.ReportDayView", "ReportDayView")]
	[System.ComponentModel.DXToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(XtraSchedulerReport), "DevExpress.XtraScheduler.Reporting.Bitmaps256.dayview.bmp")]
	[System.ComponentModel.Description("A View component for a daily style report.")]
	public class ReportDayView : ReportViewBase {
		public ReportDayView() : base() {
		}
		#region Properties
		[global::DevExpress.Utils.Serializing.XtraSerializableProperty()]
		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.DefaultValue(1)]
		[System.ComponentModel.Description("")]
		public int VisibleDayCount { get { return base.VisibleIntervalCount; } set { base.VisibleIntervalCount = value; } }
		[global::DevExpress.Utils.Serializing.XtraSerializableProperty((global::DevExpress.Utils.Serializing.XtraSerializationVisibility)5)]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("")]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public new ReportDayViewAppearance Appearance { get { return (ReportDayViewAppearance)base.Appearance; } }
		[global::DevExpress.Utils.Serializing.XtraSerializableProperty()]
		[System.ComponentModel.Category("Layout")]
		[System.ComponentModel.DefaultValue(1)]
		[System.ComponentModel.Description("")]
		public int VisibleDayColumnCount { get { return base.VisibleIntervalColumnCount; } set { base.VisibleIntervalColumnCount = value; } }
		#endregion
		#region BaseView overrides
		/// <summary>
		/// Also used to build the design-time intervals.
		/// </summary>
		protected internal override TimeIntervalCollection CreateTimeIntervalCollection() {
			return new DayIntervalCollection();
		}
		protected internal override TimeIntervalFormatType GetDefaultTimeIntervalFormatType() {
			return TimeIntervalFormatType.Daily;
		}
		protected override BaseViewAppearance CreateAppearance() {
			return new ReportDayViewAppearance();
		}
		protected internal override global::DevExpress.XtraScheduler.Drawing.ViewPainter CreateViewPainter() {
			return new global::DevExpress.XtraScheduler.Drawing.DayViewPainterFlat(false);
		}
		/// <summary>
		/// Builds one design-time interval from midnight of the given date spanning VisibleDayCount
		/// days. For example, 10:30 on some day with a count of 3 gives a single interval covering
		/// that day and the next two.
		/// </summary>
		protected internal override TimeIntervalCollection CreateFakeTimeIntervalsCore(DateTime date) {
			// Going through CreateTimeIntervalCollection makes the result a DayIntervalCollection.
			TimeIntervalCollection result = CreateTimeIntervalCollection();
			((global::DevExpress.Utils.DXCollectionBase<TimeInterval>)result).Add(new TimeInterval(date.Date, TimeSpan.FromDays(VisibleDayCount)));
			return result;
		}
		#endregion
	}
	#endregion
	#region DayViewControlBase
	public abstract class DayViewControlBase : ReportRelatedControlBase {
		protected DayViewControlBase() : base() {
		}
		protected DayViewControlBase(ReportDayView dayView) : base(dayView) {
		}
		[global::DevExpress.Utils.Serializing.XtraSerializableProperty((global::DevExpress.Utils.Serializing.XtraSerializationVisibility)6, 0)]
		[System.ComponentModel.Category("Scheduler")]
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Description("")]
		public new ReportDayView View { get { return (ReportDayView)base.View; } set { base.View = value; } }
		/// <summary>
		/// Builds a new array on each call, and ReportDayView is its only entry.
		/// </summary>
		protected internal override System.Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportDayView) }; } }
	}
	#endregion
}
