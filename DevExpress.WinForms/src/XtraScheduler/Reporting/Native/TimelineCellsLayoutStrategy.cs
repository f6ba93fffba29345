/*
 * Layout strategy for a TimelineCells control; its factories, called from the base constructor,
 * build a timeline calculator and appointments strategy from the typed Control.
 */
namespace DevExpress.XtraScheduler.Reporting.Native {
	public class TimelineCellsLayoutStrategy : AutoHeightCellsLayoutStrategy {
		public TimelineCellsLayoutStrategy(TimelineCells control)
			: base(control) {
		}
		public TimelineCells Control { get { return (TimelineCells)base.Control; } }
		internal override CellsLayoutCalculatorBase CreateCellsCalculator() {
			return new TimelineCellsLayoutCalculator(Control);
		}
		internal override AppointmentsLayoutStrategyBase CreateAppointmentsLayoutStrategy() {
			return new TimelineAppointmentsLayoutStrategy(Control);
		}
	}
}
