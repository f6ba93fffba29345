/*
 * Extends IVisuallyContinuousCellsInfoCore with the visible cells and their bounds, the scroll
 * container, more buttons, the first and last visible indexes and display bounds, interval
 * resources, and a query that maps a date range to AppointmentCellIndexes, starting no lower than
 * a given minimum index.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.XtraScheduler.Internal;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region IVisuallyContinuousCellsInfo
	public interface IVisuallyContinuousCellsInfo : IVisuallyContinuousCellsInfoCore {
		SchedulerViewCellBaseCollection VisibleCells { get; }
		System.Drawing.Rectangle GetContentBounds(int index);
		System.Drawing.Rectangle GetTotalBounds();
		SchedulerViewCellContainer ScrollContainer { get; }
		MoreButton[] MoreButtons { get; }
		System.Drawing.Rectangle FirstVisibleCellDisplayBounds { get; }
		System.Drawing.Rectangle LastVisibleCellDisplayBounds { get; }
		int FirstVisibleCellIndex { get; }
		int LastVisibleCellIndex { get; }
		List<IntervalResource> IntervalResources { get; }
		AppointmentCellIndexes CalculateCellIndexes(DateTime startDate, DateTime endDate, int minFirstCellIndex);
	}
	#endregion
}
