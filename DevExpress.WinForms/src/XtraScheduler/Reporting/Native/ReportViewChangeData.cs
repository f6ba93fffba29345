/*
 * Declares how report-control changes are described and passed on: a target contract, a flags enum
 * of resulting actions, a change-type enum, and three handler delegates.
 */
#region Using Directives

using System;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Reporting;

#endregion

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region IReportControlChangeTarget
	public interface IReportControlChangeTarget {
		ReportControlChangeActions UpdateVisibleIntervals();
		void NotifyDependents(ReportControlChangeActions actions);
	}
	#endregion
	#region ReportControlChangeActions
	/// <summary>
	/// Every member except UpdateVisibleIntervals shares the 0x100000 bit, so (actions &amp;
	/// AppearanceChanges) != 0 also holds for any other such member; compare the masked value with
	/// the whole member instead. For example, RaiseVisibleIntervalChanged |
	/// InitializePrintController is 0x100006.
	/// </summary>
	[Flags]
	public enum ReportControlChangeActions {
		None = 0,
		UpdateVisibleIntervals = 0x000001,
		RaiseVisibleIntervalChanged = 0x100002,
		InitializePrintController = 0x100004,
		AppearanceChanges = 0x100008,
		UpdateTimeScales = 0x100010,
		NotifyDependents = 0x100020
	}
	#endregion
	#region ReportControlChangeType
	public enum ReportControlChangeType {
		None,
		SchedulerAdapterChanged,
		VisibleResourceCountChanged,
		VisibleIntervalCountChanged,
		ViewStartChanged,
		AppearanceChanged,
		TimelineScalesChanged,
		AllowFakeDataChanged
	}
	#endregion
	public delegate void ReportControlStateChangedEventHandler(object sender, ReportControlStateChangedEventArgs e);
	/// <summary>
	/// Shares its args type with the state-changed delegate but is a separate delegate type, so the
	/// two cannot be assigned to each other.
	/// </summary>
	public delegate void ReportSourceChangedEventHandler(object sender, ReportControlStateChangedEventArgs e);
	public delegate void ReportViewControlCancelEventHandler(object sender, ReportViewControlCancelEventArgs e);
}
