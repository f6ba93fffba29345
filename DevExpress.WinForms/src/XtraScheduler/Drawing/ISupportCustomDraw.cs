/*
 * Declares the hooks through which drawing code raises custom-draw events for each scheduler
 * element, and, in the parent namespace, the handler delegate for CustomDrawObjectEventArgs. Every
 * hook takes CustomDrawObjectEventArgs except the time-region one, which takes
 * CustomDrawTimeRegionEventArgs, and BackgroundColor is the only member that is not a method.
 */
#region Using Directives

using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.XtraScheduler;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportCustomDraw
	public interface ISupportCustomDraw {
		Color BackgroundColor { get;  }
		void RaiseCustomDrawTimeCell(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayViewAllDayArea(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawResourceHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawGroupSeparator(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawWeekViewTopLeftCorner(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayOfWeekHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayViewTimeRuler(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawTimeIndicator(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawAppointmentBackground(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawAppointment(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDependency(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawTimeRegion(CustomDrawTimeRegionEventArgs e);
        void RaiseCustomDrawTabHeader(CustomDrawObjectEventArgs e);
	}
	#endregion
}
namespace DevExpress.XtraScheduler {
	#region CustomDrawObjectEventHandler
	/// <summary>
	/// Uses the usual void handler shape of an object sender plus the args object.
	/// </summary>
	public delegate void CustomDrawObjectEventHandler(object sender, CustomDrawObjectEventArgs e);
    #endregion
}
