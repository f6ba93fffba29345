/*
 * Declares scheduler drawing contracts: a cell-fit result enum, an appointment-processing filter
 * enum, an interface that carries appointment customization events, and anchors that tie a
 * resource and a time interval to screen bounds, gathered in an indexed read-only collection.
 */
#region Using Directives

using System.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region FitIntoCellResult
	/// <summary>
	/// Fitted is 0, so a default value of this type reads as Fitted.
	/// </summary>
	public enum FitIntoCellResult {
		Fitted,
		Truncated,
		NotFitted
	}
	#endregion
	#region IAppointmentContentCustomization
	public interface IAppointmentContentCustomization {
		event AppointmentImagesEventHandler InitAppointmentImages;
		event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
		event AppointmentDisplayTextEventHandler InitAppointmentDisplayText;
	}
	#endregion
	#region ISchedulerObjectAnchor
	/// <summary>
	/// All three properties are settable, so an anchor's resource, interval and bounds can be
	/// updated in place.
	/// </summary>
	public interface ISchedulerObjectAnchor {
		Resource Resource { get; set; }
		TimeInterval Interval { get; set; }
		Rectangle Bounds { get; set; }
	}
	#endregion
	#region ISchedulerObjectAnchorCollection
	public interface ISchedulerObjectAnchorCollection {
		ISchedulerObjectAnchor this[int index] { get; }
		int Count { get; }
	}
	#endregion
	#region ProcessAppointmentType
	public enum ProcessAppointmentType {
		All,
		Selected,
		NotSelected
	}
	#endregion
	#region ShadowImageIndexes
	public enum ShadowImageIndexes {
		BottomLeftCorner,
		BottomSide,
		BottomRightCorner,
		RightSide,
		TopRightCorner
	}
	#endregion
}
