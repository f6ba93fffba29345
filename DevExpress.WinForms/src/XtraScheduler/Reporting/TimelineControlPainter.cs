/*
 * Painters for printing timeline views. The control painter builds a plain appointment painter and
 * a timeline cells painter, both with the right-to-left setting it was given. It prints cells by
 * having the cells painter draw each container in order.
 */
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Native;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Reporting {
	public class TimelineControlPainter : TimeCellsControlPainter {
		public TimelineControlPainter(bool isRightToLeft) : base(isRightToLeft) { }
		/// <summary>
		/// The cast holds because CreateCellPainter below returns a TimelineCellsPainter.
		/// </summary>
		public new TimelineCellsPainter CellPainter { get { return (TimelineCellsPainter)base.CellPainter; } }
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new AppointmentPainter(IsRightToLeft);
		}
		protected internal override ViewPainterBase CreateCellPainter() {
			return new TimelineCellsPainter(IsRightToLeft);
		}
		protected internal override void PrintCells(GraphicsCache cache, SchedulerViewCellContainerCollection cells, ISupportCustomDraw customDrawProvider) {
			CellPainter.DrawTimelines(cache, cells, customDrawProvider);
		}
	}
	#region TimelineCellsPainter
	public class TimelineCellsPainter : TimelinePainter {
		public TimelineCellsPainter(bool isRightToLeft) : base(isRightToLeft) { }
		/// <summary>
		/// Every container must be a ReportTimelineCellContainer, since any other type makes the
		/// cast throw. Containers are drawn in collection order.
		/// </summary>
		protected internal virtual void DrawTimelines(GraphicsCache cache, SchedulerViewCellContainerCollection timeLines, ISupportCustomDraw customDrawProvider) {
			for (int i = 0, count = timeLines.Count; i < count; i++) {
				ReportTimelineCellContainer container = (ReportTimelineCellContainer)timeLines[i];
				Draw(cache, container, customDrawProvider);
			}
		}
	}
	#endregion
}
