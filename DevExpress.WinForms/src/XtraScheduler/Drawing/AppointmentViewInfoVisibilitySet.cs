/*
 * Declares one bit-flag enum for appointment view-info visibility.
 */
#region Using Directives

using System;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.UI;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region AppointmentViewInfoVisibilitySet
	/// <summary>
	/// Visible is 0, meaning no flag is set, so HasFlag(Visible) is always true and Visible must be
	/// tested by equality. For example, InvisibleTopResource | InvisibleInterval is 5.
	/// </summary>
	[Flags]
	public enum AppointmentViewInfoVisibilitySet : int {
		Visible = 0, 
		InvisibleTopResource = 1, 
		InvisibleBottomResource = 2,
		InvisibleInterval = 4,
		InvisibleMoreButton = 8
	}
	#endregion
}
