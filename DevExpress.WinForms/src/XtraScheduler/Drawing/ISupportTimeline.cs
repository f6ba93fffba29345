/*
 * Declares a getter-only contract exposing work days and the timeline paint appearance.
 */
#region Using Directives

using DevExpress.XtraScheduler.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportTimeline
	public interface ISupportTimeline {
		WorkDaysCollection WorkDays { get; }
		BaseViewAppearance TimelinePaintAppearance { get; }
	}
	#endregion
}
