/*
 * Declares what a time ruler can query: a time-zone helper, the day-view paint appearance, a
 * format-string provider and its TimeSpan scale.
 */
#region Using Directives

using System;
using DevExpress.XtraScheduler.Services;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportTimeRuler	
	public interface ISupportTimeRuler {
		TimeZoneHelper TimeZoneHelper { get; }
		DayViewAppearance PaintAppearance { get; }
		ITimeRulerFormatStringService GetFormatStringProvider();
		TimeSpan TimeScale { get; }
	}
	#endregion
}
