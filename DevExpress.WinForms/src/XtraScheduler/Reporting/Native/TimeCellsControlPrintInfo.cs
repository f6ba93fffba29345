/*
 * Holds the print data of a time-cells control, namely the cell containers and the appointment
 * layout result gathered for it. Print hands both to the control's painter, together with the
 * control itself and its view's scheduler adapter. Cloning builds a new instance for the same
 * control and refills it from this one.
 */
using System.Collections.Generic;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraScheduler.Reporting.Native {
	public class TimeCellsControlPrintInfo : ControlPrintInfo {
		SchedulerViewCellContainerCollection cellContainers;
		AppointmentsLayoutResult appointmentsLayoutResult;
		public TimeCellsControlPrintInfo(TimeCellsControlBase control)
			: base(control) {
			cellContainers = new SchedulerViewCellContainerCollection();
			// A virtual call from the constructor, so an override runs before any constructor body
			// of a derived class.
			appointmentsLayoutResult = CreateAppointmentsLayoutResult();
		}
		protected internal TimeCellsControlBase Control { get { return (TimeCellsControlBase)base.Control; } }
		public AppointmentsLayoutResult AppointmentsLayoutResult { get { return appointmentsLayoutResult; } set { appointmentsLayoutResult = value; } }
		public SchedulerViewCellContainerCollection CellContainers { get { return cellContainers; } set { cellContainers = value; } }
		protected internal virtual AppointmentsLayoutResult CreateAppointmentsLayoutResult() {
			return new AppointmentsLayoutResult();
		}
		/// <summary>
		/// The clone gets its own container collection and its own layout result, which this
		/// instance's layout is merged into; the containers are added as the same objects, not
		/// copies.
		/// </summary>
		protected internal override ControlPrintInfo CloneCore() {
			TimeCellsControlPrintInfo result = new TimeCellsControlPrintInfo(Control);
			result.AppointmentsLayoutResult.Merge(AppointmentsLayoutResult);
			result.CellContainers.AddRange(CellContainers);
			return result;
		}
		public override void Print(GraphicsCache cache) {
			Control.Painter.Print(cache, CellContainers, AppointmentsLayoutResult,
				Control, Control.View.SchedulerAdapter);
		}
	}
}
