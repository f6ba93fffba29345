/*
 * Groups appearance names as string constants in four static classes named for the header,
 * day-view, scheduler and week-view areas. Each value equals its member name, and all 26 values
 * differ from one another, so a name can be found by searching for its literal.
 */
namespace DevExpress.XtraScheduler.Drawing {
	#region BaseHeaderAppearanceNames
	/// <summary>
	/// Each header element comes in a plain form and an Alternate form with the same suffix, and
	/// Selection stands alone.
	/// </summary>
	public static class BaseHeaderAppearanceNames {
		/// <summary>
		/// Because these are const, their strings are copied into calling assemblies at compile
		/// time, so changing a value requires recompiling those callers.
		/// </summary>
		public const string HeaderCaption = "HeaderCaption";
		public const string AdditionalHeaderCaption = "AdditionalHeaderCaption";
		public const string HeaderCaptionLine = "HeaderCaptionLine";
		public const string AlternateHeaderCaption = "AlternateHeaderCaption";
		public const string AlternateAdditionalHeaderCaption = "AlternateAdditionalHeaderCaption";
		public const string AlternateHeaderCaptionLine = "AlternateHeaderCaptionLine";
		public const string Selection = "Selection";
	}
	#endregion
	#region DayViewAppearanceNames
	public static class DayViewAppearanceNames {
		public const string TimeRuler = "TimeRuler";
		public const string TimeRulerLine = "TimeRulerLine";
		public const string TimeRulerHourLine = "TimeRulerHourLine";
		public const string TimeRulerNowLine = "TimeRulerNowLine";
		public const string TimeRulerNowArea = "TimeRulerNowArea";
		public const string AllDayArea = "AllDayArea";
		public const string AllDayAreaSeparator = "AllDayAreaSeparator";
		public const string SelectedAllDayArea = "SelectedAllDayArea";
	}
	#endregion
	#region SchedulerAppearanceNames
	public static class SchedulerAppearanceNames {
		public const string Appointment = "Appointment";
		public const string NavigationButton = "NavigationButton";
		public const string NavigationButtonDisabled = "NavigationButtonDisabled";
		public const string ResourceHeaderCaption = "ResourceHeaderCaption";
		public const string ResourceHeaderCaptionLine = "ResourceHeaderCaptionLine";
		public const string TabArea = "TabArea";
		public const string TabHeader = "TabHeader";
	}
	#endregion
	#region WeekViewAppearanceNames
	/// <summary>
	/// Each caption name has a Line variant, and both have a Today counterpart.
	/// </summary>
	public static class WeekViewAppearanceNames {
		public const string CellHeaderCaption = "CellHeaderCaption";
		public const string CellHeaderCaptionLine = "CellHeaderCaptionLine";
		public const string TodayCellHeaderCaption = "TodayCellHeaderCaption";
		public const string TodayCellHeaderCaptionLine = "TodayCellHeaderCaptionLine";
	}
	#endregion
}
