/*
 * Declares a service that returns tooltip strings for day-column, day-of-week and time-scale
 * headers, with one method for each.
 */
#region Using Directives

using System.ComponentModel.Design;
using DevExpress.XtraScheduler.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Services {
	#region IHeaderToolTipService
	public interface IHeaderToolTipService {
		string GetDayColumnHeaderToolTip(DayHeader header);
		string GetDayOfWeekHeaderToolTip(DayOfWeekHeader header);
		string GetTimeScaleHeaderToolTip(TimeScaleHeader header);
	}
	#endregion
}
