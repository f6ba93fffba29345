using System;
using DevExpress.XtraScheduler.Reporting.Native;

namespace DevExpress.XtraScheduler.Reporting {
	#region TimelineCells
	/// <summary>
	/// Prints the time cells of a timeline: one row of day cells for each resource.
	/// </summary>
	public class TimelineCells : TimeCellsControlBase {
		public TimelineCells() {
		}
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportViewBase) }; } }
		protected internal override TimeCellsControlPainter CreatePainter() {
			return new TimelineControlPainter(false);
		}
	}
	#endregion
	#region ReportTimelineCellContainer
	/// <summary>
	/// A printed timeline of one resource, drawn by the timeline painter.
	/// </summary>
	public class ReportTimelineCellContainer : ReportCellContainer {
		public ReportTimelineCellContainer(TimelineCells control, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(control, resource, interval, colorSchema) {
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler.Reporting.Native {
	#region TimelineAppointmentsLayoutStrategy
	public class TimelineAppointmentsLayoutStrategy : AppointmentsLayoutStrategyBase {
		public TimelineAppointmentsLayoutStrategy(TimelineCells control)
			: base(control) {
		}
	}
	#endregion
}
