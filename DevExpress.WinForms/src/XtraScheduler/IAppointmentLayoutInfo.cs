/*
 * Declares a getter-only view of an appointment's placement: the appointment, its resource, and
 * its start and end DateTimes.
 */
using System;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraScheduler {
	#region IAppointmentLayoutInfo
	public interface IAppointmentLayoutInfo {
		Appointment Appointment { get; }
		Resource Resource { get; }
		DateTime Start { get; }
		DateTime End { get; }
	}
	#endregion
}
