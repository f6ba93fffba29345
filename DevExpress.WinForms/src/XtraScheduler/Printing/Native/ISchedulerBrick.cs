/*
 * Declares a getter-only contract exposing an AppointmentViewInfo.
 */
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Printing.Native {
	public interface ISchedulerBrick {
		AppointmentViewInfo ViewInfo { get; }
	}
}
