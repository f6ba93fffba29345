/*
 * Declares handler delegates for appointment images and view-info customizing, a parameterless
 * default-draw callback, and a four-valued time-region brush enum.
 */
namespace DevExpress.XtraScheduler {
	#region AppointmentImagesEventHandler
	public delegate void AppointmentImagesEventHandler(object sender, AppointmentImagesEventArgs e);
	#endregion
	#region AppointmentViewInfoCustomizingEventHandler
	public delegate void AppointmentViewInfoCustomizingEventHandler(object sender, AppointmentViewInfoCustomizingEventArgs e);
	#endregion
	#region DefaultDrawDelegate
	/// <summary>
	/// Takes and returns nothing, so any void method with no parameters fits it.
	/// </summary>
	public delegate void DefaultDrawDelegate();
	#endregion
	#region TimeRegionBrushType
	public enum TimeRegionBrushType {
		Solid,
		OutlinedDiamond,
		ForwardDiagonal,
		BackwardDiagonal
	}
	#endregion
}
