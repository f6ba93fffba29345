/*
 * Base for appointment layout strategies that keeps the time-cells control they work on, checked
 * with Guard.ArgumentNotNull before it is stored.
 */
#region Using Directives

using DevExpress.Utils;
#endregion

namespace DevExpress.XtraScheduler.Reporting {
	#region AppointmentsLayoutStrategyBase
	public abstract class AppointmentsLayoutStrategyBase {
		readonly TimeCellsControlBase control;
		protected AppointmentsLayoutStrategyBase(TimeCellsControlBase control) {
			Guard.ArgumentNotNull(control, "control");
			this.control = control;
		}
		protected internal TimeCellsControlBase Control { get { return control; } }
	}
	#endregion
}
