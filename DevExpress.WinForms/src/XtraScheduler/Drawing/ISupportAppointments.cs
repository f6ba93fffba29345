/*
 * On top of ISupportAppointmentsBase, collects what appointment drawing can query: appearance and
 * images, more-button settings, clipping flags, a time-zone helper, status and label lookups, and
 * a format-string provider.
 */
using DevExpress.Utils;
#region Using Directives

using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.UI;
using System.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportAppointments
	/// <summary>
	/// GetStatus and GetLabelColor take untyped object ids, so the implementation decides what type
	/// of key they expect.
	/// </summary>
	public interface ISupportAppointments : ISupportAppointmentsBase {
		object AppointmentImages { get; }
		Size CalculateMoreButtonMinSize();
		AppearanceObject AppointmentAppearance { get; }
		MoreButton CreateMoreButton();
		bool ShowMoreButtons { get; }
		bool ShowClippedImages { get; }
		bool ShowClippedText { get; }
		TimeZoneHelper TimeZoneHelper { get; }
		IAppointmentFormatStringService GetFormatStringProvider();
		IAppointmentStatus GetStatus(object statusId);
		Color GetLabelColor(object labelId);
		bool DrawMoreButtonsOverAppointments { get; }
		bool ShouldShowContainerScrollBar();
		bool OverriddenAppointmentForeColor { get; }
		AppointmentImageProvider AppointmentImageProvider { get; }
		ImageCollection DefaultAppointmentImages { get; }
		SvgImageCollection DefaultAppointmentSvgImages { get; }
	}
	#endregion
}
