/*
 * Gets the Scheduler product skin from SkinManager.Default and lists the string names of scheduler
 * elements, options, properties and colors. Unlike the Bars and Common lookups in this namespace,
 * GetSkin keeps no cache. It does not replace a null provider with a default, and it does not
 * apply the Office color scheme first; it passes the provider straight to the manager. The names
 * cover headers, time rulers, all-day areas, appointments and their borders and shadows,
 * navigation buttons, and dependencies. They also cover layout and colorization options,
 * appointment label colors, numbered resource colors, time-region colors and brushes, fore-color
 * thresholds, and tab headers.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins.XtraForm;    
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils;

namespace DevExpress.Skins {
    #region Scheduler Skin

    public class SchedulerSkins  {
        /// <summary>
        /// Every call goes to the manager again. Because nothing is stored, there is no per-thread
        /// state and no switch to manage.
        /// </summary>
        public static Skin GetSkin(ISkinProvider provider) {
            return SkinManager.Default.GetSkin(SkinProductId.Scheduler, provider);
        }

        /// <summary>
        /// Header names come in plain, vertical, selected, alternate and resource variants,
        /// followed by ruler, separator, all-day and appointment element names.
        /// </summary>
        public static string SkinHeader = "Header";
        public static string SkinHeaderVertical = "HeaderVertical";
        public static string SkinHeaderSelected = "HeaderSelected";
        public static string SkinHeaderAlternate = "HeaderAlternate";
        public static string SkinHeaderAlternateSelected = "HeaderAlternateSelected";
        public static string SkinHeaderResource = "HeaderResource";
        public static string SkinHeaderResourceVertical = "HeaderResourceVertical";
        public static string SkinDefaultTimeLine = "DefaultTimeLine";
        public static string SkinRulerHeader = "RulerHeader";
        public static string SkinRuler = "Ruler";
        public static string SkinRulerHourLine = "RulerHourLine";
        public static string SkinRulerMinLine = "RulerMinLine";
        public static string SkinGroupSeparatorVertical = "GroupSeparatorVertical";
        public static string SkinGroupSeparatorHorizontal = "GroupSeparatorHorizontal";
        public static string SkinAllDayArea = "AllDayArea";
        public static string SkinAllDayAreaSelected = "AllDayAreaSelected";
        public static string SkinAppointmentBorder = "AppointmentBorder";
        public static string SkinAppointment = "Appointment";
        public static string SkinCurrentTimeIndicator = "CurrentTimeIndicator";
        public static string SkinBorder = "Border";
        public static string SkinMoreButton = "MoreButton";
        public static string SkinUpperLeftCorner = "UpperLeftCorner";
        public static string SkinCellBorder = "CellBorder";

        /// <summary>
        /// Each appointment style has four border names plus a content name. The SameDay set below
        /// repeats them with the SameDay infix.
        /// </summary>
        public static string SkinAppointmentLeftBorder = "AppointmentLeftBorder";
        public static string SkinAppointmentRightBorder = "AppointmentRightBorder";
        public static string SkinAppointmentNoLeftBorder = "AppointmentNoLeftBorder";
        public static string SkinAppointmentNoRightBorder = "AppointmentNoRightBorder";
        public static string SkinAppointmentContent = "AppointmentContent";

        public static string SkinAppointmentSameDayContent = "AppointmentSameDayContent";
        public static string SkinAppointmentSameDay = "AppointmentSameDay";
        public static string SkinAppointmentSameDayLeftBorder = "AppointmentSameDayLeftBorder";
        public static string SkinAppointmentSameDayRightBorder = "AppointmentSameDayRightBorder";
        public static string SkinAppointmentSameDayNoLeftBorder = "AppointmentSameDayNoLeftBorder";
        public static string SkinAppointmentSameDayNoRightBorder = "AppointmentSameDayNoRightBorder";

        /// <summary>
        /// Status masks for the top and left edges, and shadows for the right and bottom edges of
        /// an appointment.
        /// </summary>
        public static string SkinAppointmentStatusTopMask = "AppointmentStatusTopMask";
        public static string SkinAppointmentStatusLeftMask = "AppointmentStatusLeftMask";
        public static string SkinAppointmentRightShadow = "AppointmentRightShadow";
        public static string SkinAppointmentBottomShadow = "AppointmentBottomShadow";

        /// <summary>
        /// The values shorten Navigation to NavButton ("NavButtonPrev", "NavButtonNextArrow"), so
        /// they do not repeat the field names.
        /// </summary>
        public static string SkinNavigationButtonPrev = "NavButtonPrev";
        public static string SkinNavigationButtonNext = "NavButtonNext";
        public static string SkinNavigationButtonPrevArrow = "NavButtonPrevArrow";
        public static string SkinNavigationButtonNextArrow = "NavButtonNextArrow";

        public static string SkinDependency = "Dependency";
        public static string SkinSelectedDependency = "SelectedDependency";
        public static string SkinDependencyCorner = "DependencyCorner";
        public static string SkinTimeIndicator = "TimeIndicator";
        public static string SkinDateNavigationBar = "DateNavigationBar";
        public static string SkinLabelCircle = "LabelCircle";
        public static string SkinCommandButton = "CommandButton";

        /// <summary>
        /// Option names for header offsets, resource-color painting, appointment padding and status
        /// lines, fonts, alignment and colorization switches.
        /// </summary>
        public static string OptHeaderRequireHorzOffset = "HeaderRequireHorzOffset";
        public static string OptHeaderRequireVertOffset = "HeaderRequireVertOffset";
        public static string OptPaintResourceHeaderWithResourceColor = "PaintResourceHeaderWithResourceColor";
        public static string OptPaintHotTrackedWithResourceColor = "PaintHotTrackedWithResourceColor";
        /// <summary>
        /// The field names say Vertical and Horizontal, but the values
        /// ("AppointmentStatusLineWidth", "AppointmentStatusLineHeight") do not include those
        /// words.
        /// </summary>
        public static string OptAppointmentVerticalStatusLineWidth = "AppointmentStatusLineWidth";
        public static string OptAppointmentHorizontalStatusLineHeight = "AppointmentStatusLineHeight";
        public static string OptDayViewAppointmentLeftPadding = "DayViewAppointmentLeftPadding";
        public static string OptDayViewAppointmentRightPadding = "DayViewAppointmentRightPadding";
        public static string OptDayViewAppointmentInterspacing = "DayViewAppointmentInterspacing";
        public static string OptMonthViewCellHeaderForeColor = "MonthViewCellHeaderForeColor";
        public static string OptMonthViewSelectedCellHeaderForeColor = "MonthViewSelectedCellHeaderForeColor";
        public static string OptDrawFullCellSelection = "DrawFullCellSelection";
        public static string OptCellFontSizeDelta = "CellFontSizeDelta";
        public static string OptUseNearCellAlignment = "UseNearCellAlignment";
        public static string OptDateNavigationFontSizeDelta = "DateNavigationFontSizeDelta";
        public static string OptHeaderTopBorderSize = "HeaderTopBorderSize";
        public static string OptUseButtonsTextColorization = "UseButtonsTextColorization";
        public static string OptUseAppointmentColorization = "UseAppointmentColorization";
        public static string OptUseHeaderAlternateColorization = "UseHeaderAlternateColorization";
        public static string OptAgendaAppointmentPaddings = "AgendaAppointmentPaddings";
        public static string OptViewAreaOverlap = "ViewAreaOverlap";
        public static string OptCanAdjustAppointmentForeColor = "CanAdjustAppointmentForeColor";
        /// <summary>
        /// Status padding and selected status padding are two separate option names.
        /// </summary>
        public static string OptStatusPadding= "StatusPadding";
        public static string OptSelectedStatusPadding = "SelectedStatusPadding";

        /// <summary>
        /// Property names for base, alternate and selected colors, opacities and a vertical content
        /// gap, kept apart from the Opt names above.
        /// </summary>
        public static string PropBaseColor = "BaseColor";
        public static string PropAlternateColor = "AlternateColor";
        public static string PropContentVerticalGap = "ContentVerticalGap";
        public static string PropOpacity = "Opacity";
        public static string PropSelectedOpacity = "SelectedOpacity";
        public static string PropSelectedColor = "SelectedColor";

        /// <summary>
        /// Cell color-ratio names in plain and light sets, each with a border and a dark-border
        /// variant.
        /// </summary>
        public static string ColorRatioCell = "ColorRatioCell";
        public static string ColorRatioCellBorder = "ColorRatioCellBorder";
        public static string ColorRatioCellBorderDark = "ColorRatioCellBorderDark";
        public static string ColorRatioCellLight = "ColorRatioCellLight";
        public static string ColorRatioCellLightBorder = "ColorRatioCellLightBorder";
        public static string ColorRatioCellLightBorderDark = "ColorRatioCellLightBorderDark";

        public static string HighlightColor = "HighlightColor";
        public static string HighlightTextColor = "HighlightTextColor";

        /// <summary>
        /// Eleven label color names, one for each label kind listed, ending with a name for no
        /// label.
        /// </summary>
        public static string ImportantLabelColor = "ImportantLabelColor";
        public static string BusinessLabelColor = "BusinessLabelColor";
        public static string PersonalLabelColor = "PersonalLabelColor";
        public static string VacationLabelColor = "VacationLabelColor";
        public static string MustAttendLabelColor = "MustAttendLabelColor";
        public static string TravelRequiredLabelColor = "TravelRequiredLabelColor";
        public static string NeedsPreparationLabelColor = "NeedsPreparationLabelColor";
        public static string BirthdayLabelColor = "BirthdayLabelColor";
        public static string AnniversaryLabelColor = "AnniversaryLabelColor";
        public static string PhoneCallLabelColor = "PhoneCallLabelColor";
        public static string NoneLabelColor = "NoneLabelColor";

        /// <summary>
        /// The values put Color after Resource and number the entries 01 to 12 with two digits. For
        /// example, index 3 corresponds to "ResourceColor03", not "ResourceColor3". The base color
        /// has no number.
        /// </summary>
        public static string ColorResourceBase = "ResourceColorBase";
        public static string ColorResource01 = "ResourceColor01";
        public static string ColorResource02 = "ResourceColor02";
        public static string ColorResource03 = "ResourceColor03";
        public static string ColorResource04 = "ResourceColor04";
        public static string ColorResource05 = "ResourceColor05";
        public static string ColorResource06 = "ResourceColor06";
        public static string ColorResource07 = "ResourceColor07";
        public static string ColorResource08 = "ResourceColor08";
        public static string ColorResource09 = "ResourceColor09";
        public static string ColorResource10 = "ResourceColor10";
        public static string ColorResource11 = "ResourceColor11";
        public static string ColorResource12 = "ResourceColor12";

        /// <summary>
        /// Time-region color, brush-type and opacity names, each in a normal and a read-only form.
        /// The read-only word sits at different positions in these names.
        /// </summary>
        public static string ReadonlyTimeRegionColor = "ReadonlyTimeRegionColor";
        public static string TimeRegionColor = "TimeRegionColor";

        public static string TimeRegionBrushType = "TimeRegionBrushType";
        public static string ReadonlyTimeRegionBrushType = "ReadonlyTimeRegionBrushType";
        public static string TimeRegionOpacity = "TimeRegionOpacity";
        public static string TimeRegionReadOnlyOpacity = "TimeRegionReadOnlyOpacity";

        /// <summary>
        /// Each threshold name is paired with the alternate fore color it refers to, once for
        /// appointments and once for headers.
        /// </summary>
        public static string AppointmentAlternateForeColorThreshold = "AppointmentAlternateForeColorThreshold";
        public static string AppointmentAlternateForeColor = "AppointmentAlternateForeColor";

        public static string HeaderAlternateForeColorThreshold = "HeaderAlternateForeColorThreshold";
        public static string HeaderAlternateForeColor = "HeaderAlternateForeColor";

        /// <summary>
        /// Tab area, separator and header element names, with a separate name for the first tab
        /// header.
        /// </summary>
        public static string SkinTabAreaSeparator = "TabAreaSeparator";
        public static string SkinTabArea = "TabArea";
        public static string SkinTabHeader = "TabHeader";
        public static string SkinTabHeaderFirst = "TabHeaderFirst";

        /// <summary>
        /// Unlike the other Opt fields in these files, these values keep the Opt prefix inside the
        /// string ("OptTabRowIndentNear").
        /// </summary>
        public static string OptTabRowIndentNear = "OptTabRowIndentNear";
        public static string OptTabRowIndentFar = "OptTabRowIndentFar";
        public static string OptTabHeaderDownGrow = "OptTabHeaderDownGrow";
        public static string OptTabHeaderHGrow = "OptTabHeaderHGrow";
        public static string OptTabSelectedHeaderDownGrow = "OptTabSelectedHeaderDownGrow";
        public static string OptTabSelectedHeaderUpGrow = "OptTabSelectedHeaderUpGrow";
        public static string OptTabSelectedHeaderHGrow = "OptTabSelectedHeaderHGrow";
    }
    #endregion
}
