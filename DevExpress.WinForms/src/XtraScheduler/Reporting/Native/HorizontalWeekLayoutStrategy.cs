/*
 * Layout strategy for a HorizontalWeek control: its factory overrides supply a week layout
 * calculator and a week appointments strategy, and the hiding properties expose those objects with
 * their concrete types.
 */
namespace DevExpress.XtraScheduler.Reporting.Native {
	public class HorizontalWeekLayoutStrategy : AutoHeightCellsLayoutStrategy {
		public HorizontalWeekLayoutStrategy(HorizontalWeek control)
			: base(control) {
		}
		/// <summary>
		/// These casts hold because the constructor accepts only a HorizontalWeek and the factories
		/// below create these exact types.
		/// </summary>
		new internal HorizontalWeek Control { get { return (HorizontalWeek)base.Control; } }
		internal new HorizontalWeekLayoutCalculator CellsCalculator { get { return (HorizontalWeekLayoutCalculator)base.CellsCalculator; } }
		internal new HorizontalWeekAppointmentsLayoutStrategy AppointmentsLayoutStrategy { get { return (HorizontalWeekAppointmentsLayoutStrategy)base.AppointmentsLayoutStrategy; } }
		internal override CellsLayoutCalculatorBase CreateCellsCalculator() {
			return new HorizontalWeekLayoutCalculator(Control);
		}
		internal override AppointmentsLayoutStrategyBase CreateAppointmentsLayoutStrategy() {
			return new HorizontalWeekAppointmentsLayoutStrategy(Control);
		}
	}
}
