/*
 * Declares a service that builds caption strings for scheduler headers: day columns, days of the
 * week in full or abbreviated form, week cells laid out horizontally or vertically, and time-scale
 * headers.
 */
#region Using Directives

using System.ComponentModel.Design;
using DevExpress.XtraScheduler.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Services {
	#region IHeaderCaptionService
	public interface IHeaderCaptionService {
		string GetDayColumnHeaderCaption(DayHeader header);
		string GetDayOfWeekHeaderCaption(DayOfWeekHeader header);
		string GetDayOfWeekAbbreviatedHeaderCaption(DayOfWeekHeader header);
		string GetHorizontalWeekCellHeaderCaption(SchedulerHeader header);
		/// <summary>
		/// Only horizontal week cells have a method for an additional caption.
		/// </summary>
		string GetHorizontalWeekCellAdditionalHeaderCaption(SchedulerHeader header);
		string GetVerticalWeekCellHeaderCaption(SchedulerHeader header);
		string GetTimeScaleHeaderCaption(TimeScaleHeader header);
	}
	#endregion
}
