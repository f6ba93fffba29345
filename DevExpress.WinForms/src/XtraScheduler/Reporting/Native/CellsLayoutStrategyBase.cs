/*
 * Base for layout strategies of report time-cell controls: holds the control plus an appointments
 * layout strategy and a cells calculator, each built once by subclass factory methods.
 */
using DevExpress.Utils;
namespace DevExpress.XtraScheduler.Reporting.Native {
	public abstract class CellsLayoutStrategyBase {
		readonly TimeCellsControlBase control;
		readonly AppointmentsLayoutStrategyBase appointmentsLayoutStrategy;
		readonly CellsLayoutCalculatorBase cellsCalculator;
		internal TimeCellsControlBase Control { get { return control; } }
		internal AppointmentsLayoutStrategyBase AppointmentsLayoutStrategy { get { return appointmentsLayoutStrategy; } }
		internal CellsLayoutCalculatorBase CellsCalculator { get { return cellsCalculator; } }
		protected CellsLayoutStrategyBase(TimeCellsControlBase control) {
			Guard.ArgumentNotNull(control, "control");
			// Assigned before the factory calls, which run before any subclass constructor body
			// and whose overrides may read Control.
			this.control = control;
			this.appointmentsLayoutStrategy = CreateAppointmentsLayoutStrategy();
			this.cellsCalculator = CreateCellsCalculator();
		}
		internal abstract AppointmentsLayoutStrategyBase CreateAppointmentsLayoutStrategy();
		internal abstract CellsLayoutCalculatorBase CreateCellsCalculator();
		public abstract void CalculateLayout(ControlLayoutInfo info);
	}
}
