/*
 * Declares the enums and interfaces for walking scheduler report data by date or by resource.
 * ISupportDataIterationPriority states which of the two comes first and hands out one iterator of
 * each kind, and each iterator returns its own data cache.
 */
#region Using Directives

using System;

#endregion

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region AnchorBuilderType
	public enum AnchorBuilderType {
		FitRelated,
		SnapRelated,
		FitNonRelated,
		TileNonRelated
	}
	#endregion
	#region AnchorDirection
	public enum AnchorDirection {
		Horizontal,
		Vertical
	}
	#endregion
	#region ControlContentAnchorType
	public enum ControlContentAnchorType {
		Fit,
		Snap
	}
	#endregion
	#region IReportDateNavigatorControllerOwner
	public interface IReportDateNavigatorControllerOwner {
		DateTime StartDate { get; }
		DateTime EndDate { get; }
	}
	#endregion
	#region ISchedulerDateIterator
	/// <summary>
	/// Besides its TimeIntervalDataCache, the date iterator reports a visible column count and the
	/// ColumnArrangementMode, ascending or descending, declared in the Reporting namespace.
	/// </summary>
	public interface ISchedulerDateIterator {
		TimeIntervalDataCache GetTimeIntervalDataCache();
		int VisibleIntervalColumnCount { get; }
		global::DevExpress.XtraScheduler.Reporting.ColumnArrangementMode ColumnArrangement { get; }
	}
	#endregion
	#region ISchedulerResourceIterator
	public interface ISchedulerResourceIterator {
		ResourceDataCache GetResourceDataCache();
	}
	#endregion
	#region ISupportDataIterationPriority
	public interface ISupportDataIterationPriority {
		SchedulerDataIterationPriority IterationPriority { get; }
		ISchedulerResourceIterator GetResourceIterator();
		ISchedulerDateIterator GetDateIterator();
	}
	#endregion
	#region SchedulerDataIterationPriority
	/// <summary>
	/// Date is 0, so an unset priority value means Date.
	/// </summary>
	public enum SchedulerDataIterationPriority {
		Date,
		Resource
	}
	#endregion
	#region WeekControlDataType
	public enum WeekControlDataType {
		Weeks,
		Months
	}
	#endregion
}
