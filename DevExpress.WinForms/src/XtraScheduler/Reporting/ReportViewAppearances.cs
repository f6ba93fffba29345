/*
 * Appearance classes for day, week, month and timeline reports. Each redeclares some interactive
 * appearances of its base with new, returning the base object but marked non-browsable and hidden
 * from designer serialization, so they stay out of the property grid and the generated designer
 * code. The month class reuses the week class unchanged.
 */
#region Using Directives

using System.ComponentModel;
using DevExpress.Utils;
#endregion

namespace DevExpress.XtraScheduler.Reporting {
	#region ReportDayViewAppearance
	public class ReportDayViewAppearance : DayViewAppearance {
		/// <summary>
		/// Because these members hide with new rather than override, the attributes apply only when
		/// the property is reached through this type, and a DayViewAppearance reference still
		/// reaches the same object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject Selection { get { return base.Selection; } }
		/// <summary>
		/// Among these classes, only the day class also hides the selected all-day area appearance.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject SelectedAllDayArea { get { return base.SelectedAllDayArea; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButton { get { return base.NavigationButton; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButtonDisabled { get { return base.NavigationButtonDisabled; } }
	}
	#endregion
	#region ReportWeekViewAppearance
	public class ReportWeekViewAppearance : WeekViewAppearance {
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject Selection { get { return base.Selection; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButton { get { return base.NavigationButton; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButtonDisabled { get { return base.NavigationButtonDisabled; } }
		/// <summary>
		/// Only the week class, and the month class through it, hides the today-cell header caption
		/// appearances.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject TodayCellHeaderCaption { get { return base.TodayCellHeaderCaption; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject TodayCellHeaderCaptionLine { get { return base.TodayCellHeaderCaptionLine; } }
	}
	#endregion
	#region ReportMonthViewAppearance
	/// <summary>
	/// Inherits the week class's hidden members without adding any.
	/// </summary>
	public class ReportMonthViewAppearance : ReportWeekViewAppearance {
	}
	#endregion
	#region ReportTimelineViewAppearance
	/// <summary>
	/// The timeline class hides only selection and the two navigation-button appearances.
	/// </summary>
	public class ReportTimelineViewAppearance : TimelineViewAppearance {
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject Selection { get { return base.Selection; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButton { get { return base.NavigationButton; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AppearanceObject NavigationButtonDisabled { get { return base.NavigationButtonDisabled; } }
	}
	#endregion
}
