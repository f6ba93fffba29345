/*
 * Declares what week-cell drawing can query: weekend compression, the first day of the week, paint
 * appearance, a caption format provider and a test for hiding each cell's content.
 */
#region Using Directives

using System;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Services.Internal;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportWeekCells	
	public interface ISupportWeekCells {
		bool CompressWeekend { get; }
		System.DayOfWeek FirstDayOfWeek { get; }
		WeekViewAppearance PaintAppearance { get; }
		HeaderCaptionFormatProviderBase GetCaptionFormatProvider();
		bool ShouldHideCellContent(SchedulerViewCellBase cell);
	}
	#endregion

}
