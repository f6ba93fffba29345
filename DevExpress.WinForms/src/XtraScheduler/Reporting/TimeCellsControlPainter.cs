/*
 * Prints one time cells control in two passes: every cell container through the cell painter, then
 * every laid-out appointment through the appointment painter, so appointments end up on top of the
 * cells. Both painters are built lazily on first use and take the right-to-left flag fixed at
 * construction. Each appointment is first offered to the custom-draw provider, which gets a
 * callback that does the default drawing and can mark the event handled to skip that drawing.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Reporting {
	#region TimeCellsControlPainter
	/// <summary>
	/// Prints a time cells control: its cell containers first, then the appointments over them.
	/// </summary>
	public class TimeCellsControlPainter {
		/// <summary>
		/// Fixed for the painter's lifetime; it reaches each lazily created painter only through
		/// IsRightToLeft.
		/// </summary>
		readonly bool isRightToLeft;
		ViewPainterBase cellPainter;
		AppointmentPainter appointmentPainter;
		public TimeCellsControlPainter(bool isRightToLeft) {
			this.isRightToLeft = isRightToLeft;
		}
		public bool IsRightToLeft { get { return isRightToLeft; } }
		/// <summary>
		/// Created on first access and reused afterwards; overriding the virtual Create methods is
		/// how a derived painter substitutes its own cell or appointment painter.
		/// </summary>
		public ViewPainterBase CellPainter { get { return cellPainter ?? (cellPainter = CreateCellPainter()); } }
		public AppointmentPainter AppointmentPainter { get { return appointmentPainter ?? (appointmentPainter = CreateAppointmentPainter()); } }
		protected internal virtual AppointmentPainter CreateAppointmentPainter() {
			return new AppointmentPainter(IsRightToLeft);
		}
		protected internal virtual ViewPainterBase CreateCellPainter() {
			return new ViewPainterBase(IsRightToLeft);
		}
		public virtual void Print(GraphicsCache cache, SchedulerViewCellContainerCollection cellContainers, AppointmentsLayoutResult appointmentsLayoutResult, ISupportCustomDraw customDrawProvider, SchedulerPrintAdapter schedulerAdapter) {
			PrintCells(cache, cellContainers, customDrawProvider);
			PrintAppointments(cache, appointmentsLayoutResult, customDrawProvider);
		}
		protected internal virtual void PrintCells(GraphicsCache cache, SchedulerViewCellContainerCollection cells, ISupportCustomDraw customDrawProvider) {
			for (int i = 0; i < cells.Count; i++)
				CellPainter.DrawCells(cache, cells[i], customDrawProvider);
		}
		protected internal virtual void PrintAppointments(GraphicsCache cache, AppointmentsLayoutResult appointmentsLayoutResult, ISupportCustomDraw customDrawProvider) {
			foreach (AppointmentViewInfo viewInfo in appointmentsLayoutResult.AppointmentViewInfos) {
				// This iteration's item, captured by the deferred default-draw callback.
				AppointmentViewInfo current = viewInfo;
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(viewInfo, viewInfo.Bounds, () => AppointmentPainter.DrawAppointment(cache, current));
				customDrawProvider.RaiseCustomDrawAppointment(e);
				// Handled set by a custom-draw handler skips the default drawing; otherwise the
				// appointment painter draws it here.
				if (!e.Handled)
					AppointmentPainter.DrawAppointment(cache, viewInfo);
			}
		}
	}
	#endregion
}
