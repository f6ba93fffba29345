/*
 * Declares the print-state enum for report controls and a predicate delegate that accepts or
 * rejects a TimeInterval.
 */
#region Using Directives

using DevExpress.XtraPrinting;

#endregion

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region ControlPrintState
	public enum ControlPrintState {
		None,
		Reset,
		Print,
		KeepCurrent,
		EndOfData,
		Freeze
	}
	#endregion
	#region AppointmentViewInfoFilter
	public delegate bool AppointmentViewInfoFilter(global::DevExpress.XtraScheduler.TimeInterval interval);
	#endregion
}
