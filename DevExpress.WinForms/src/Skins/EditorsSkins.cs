/*
 * Resolves the Editors skin for a provider and can cache it per thread. It also holds a large set
 * of fixed name strings. GetSkin falls back to the default look-and-feel when no provider is
 * given. It applies the provider's Office color scheme through the default SkinManager, then
 * fetches the Editors product skin. With AllowCache on, the skin found is kept in a thread-local
 * field and reused while the provider's skin name matches the cached skin's container name. The
 * remaining fields are writable static strings.
 */
using System;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins {
	public class EditorsSkins	{
		/// <summary>
		/// Marked ThreadStatic, so every thread keeps its own cached skin. The field starts null on
		/// each thread, so the first cached GetSkin call there always does a full lookup.
		/// </summary>
		[ThreadStatic]
		private static Skin CachedSkin;
		/// <summary>
		/// Shared by all threads, unlike CachedSkin. The uncached path clears only the calling
		/// thread's cache, so threads that have not called GetSkin since caching was switched off
		/// may still hold a skin cached earlier.
		/// </summary>
		public static bool AllowCache {
			get;
			set;
		}
		public static Skin GetSkin(ISkinProvider provider) {
			// A null provider is replaced by the default look-and-feel before any other step.
			if(provider == null) provider = UserLookAndFeel.Default;
			if(AllowCache) {
				// The cache is checked only by skin name. A provider whose SkinName equals the
				// cached skin's container name gets the cached object back, and
				// ApplyOfficeColorScheme is not called again. Example: after a lookup for a
				// provider using skin A, a different provider also using skin A returns that same
				// Skin.
				if(CachedSkin == null || CachedSkin.Container.SkinName != provider.SkinName) {
					// In both branches the color scheme is applied before the Editors skin is
					// fetched.
					SkinManager.Default.ApplyOfficeColorScheme(provider);
					CachedSkin = SkinManager.Default.GetSkin(SkinProductId.Editors, provider);
				}
				return CachedSkin;
			}
			else {
				// Clearing here means that, if AllowCache is turned on later, this thread starts
				// with a fresh lookup rather than a skin cached earlier.
				CachedSkin = null;
				SkinManager.Default.ApplyOfficeColorScheme(provider);
				return SkinManager.Default.GetSkin(SkinProductId.Editors, provider);
			}
		}
		/// <summary>
		/// Each field's string value is independent of its field name, and several differ from it.
		/// Because the fields are public and not readonly, assigning one changes the string every
		/// later reader sees, across the whole process.
		/// </summary>
		public static string ChartRangeControlClientPaletteName = "PaletteName";
		public static string ChartRangeControlClientElement = "ChartRangeControlClient";
		public static string SkinTileItemSelected = "TileItemSelected";
		public static string SkinTileItemChecked = "TileItemChecked";
		/// <summary>
		/// Holds the short word Indent rather than anything matching the field name.
		/// </summary>
		public static string OptTileItemBorderIndent = "Indent";
		public static string OptBreadCrumbDrawDefaultBackground = "BreadCrumbDrawDefaultBackground";
		/// <summary>
		/// Range control option names. Several values are generic words, such as BorderColor and
		/// BackColor, with no RangeControl prefix.
		/// </summary>
		public static string OptRangeControlRuleColor = "RuleColor";
		public static string OptRangeControlRuleOpacity = "RuleOpacity";
		public static string OptRangeControlBorderColor = "BorderColor";
		public static string OptRangeControlBackColor = "BackColor";
		public static string OptRulerTopLineColor = "TopLineColor";
		public static string OptRulerBottomLineColor = "BottomLineColor";
		public static string OptSwitchWidth = "SwitchWidth";
		public static string OptTextMargin = "TextMargin";
		/// <summary>
		/// The field named OutOfRangeColorMask holds that same word. The next field, named
		/// OutOfRangeColorOpacity, holds OutOfRangeColorMaskOpacity.
		/// </summary>
		public static string OptRangeControlOutOfRangeColorMask = "OutOfRangeColorMask";
		public static string OptRangeControlOutOfRangeColorOpacity = "OutOfRangeColorMaskOpacity";
		public static string OptRangeControlScrollAreaColor = "ScrollAreaColor";
		public static string OptRangeControlViewPortPreviewColor = "ViewPortPreviewColor";
		public static string OptRangeControlViewPortPreviewColorHot = "ViewPortPreviewColorHot";
		public static string OptRangeControlViewPortPreviewColorPressed = "ViewPortPreviewColorPressed";
		public static string OptRangeControlRangePreviewColor = "RangePreviewColor";
		public static string OptRangeControlRangePreviewColorHot = "RangePreviewColorHot";
		public static string OptRangeControlRangePreviewColorPressed = "RangePreviewColorPressed";
		public static string OptRangeControlScrollAreaHeight = "ScrollAreaHeight";
		public static string OptRangeControlLabelColor = "LabelColor";
		public static string OptRangeControlElementColor = "ElementColor";
		public static string OptRangeControlHeaderPadding = "HeaderPadding";
		public static string OptRangeControlDefaultElementColor = "DefaultElementColor";
		public static string OptRangeControlElementBaseColor = "ElementBaseColor";
		public static string OptRangeControlElementForeColor = "ElementForeColor";
		public static string OptRangeControlElementFontSize = "ElementFontSize";
		public static string OptUseForeColorInFocusedRow = "UseForeColorInFocusedRow";
		public static string OptButtonPanelNormalForeColor = "ButtonPanelNormalForeColor";
		public static string OptSplashScreenTopPanelBackColor = "TopPanelBackColor";
		public static string OptSplashScreenTitleForeColor = "TitleForeColor";
		public static string OptSplashScreenSubtitleForeColor = "SubtitleForeColor";
		/// <summary>
		/// The value spells Viewport with a lowercase p, while the field name uses ViewPort.
		/// </summary>
		public static string SkinRangeControlViewPortPreview = "RangeControlViewportPreview";
		public static string SkinRangeControlRangeIndicator = "RangeControlRangeIndicator";
		public static string SkinRangeControlSizingGlyph = "RangeControlSizingGlyph";
		public static string SkinRangeControlLabel = "RangeControlLabel";
		public static string SkinRangeControlBorder = "RangeControlBorder";
		public static string SkinRangeControlLeftThumb = "RangeControlLeftThumb";
		public static string SkinRangeControlRightThumb = "RangeControlRightThumb";
		public static string SkinRangeControlRulerHeader = "RangeControlRulerHeader";
		public static string SkinSliderLeftArrow = "SliderLeftArrow";
		public static string SkinSliderRightArrow = "SliderRightArrow";
		public static string SkinSliderUpArrow = "SliderUpArrow";
		public static string SkinSliderDownArrow = "SliderDownArrow";
		public static string SkinNavigator = "Navigator";
		public static string SkinPopupFormBorder = "PopupFormBorder";
		public static string SkinEditorButton = "EditorButton";
		/// <summary>
		/// Classic and Fluent calendar names. In several Fluent fields the word order of the value
		/// differs from the field name: SkinFluentCalendarCell holds CalendarFluentCell, while
		/// SkinFluentCalendarCellHoliday holds FluentCalendarCellHoliday.
		/// </summary>
		public static string SkinCalendarHeaderClassicNew = "CalendarHeaderClassicNew";
		public static string SkinFluentCalendarHeader = "FluentCalendarHeader";
		public static string SkinFluentCalendarUpArrow = "FluentCalendarUpArrow";
		public static string SkinFluentCalendarDownArrow = "FluentCalendarDownArrow";
		public static string SkinCalendarLeftArrowClassicNew = "CalendarLeftArrowClassicNew";
		public static string SkinCalendarRightArrowClassicNew = "CalendarRightArrowClassicNew";
		public static string OptFluentCalendarArrowsIndent = "FluentCalendarArrowsIndent";
		public static string OptCalendarBackColor = "CalendarBackColor";
		public static string OptFluentCalendarBackColor = "FluentCalendarBackColor";
		public static string OptFluentCalendarHeaderBottomIndent = "FluentCalendarHeaderBottomIndent";
		public static string SkinCalendarHeaderColor = "CalendarHeaderColor";
		public static string SkinFluentCalendarCell = "CalendarFluentCell";
		public static string SkinFluentCalendarCellToday = "CalendarFluentCellToday";
		public static string SkinFluentCalendarCellSpecial = "CalendarFluentCellSpecial";
		public static string SkinFluentCalendarCellInactive = "CalendarFluentCellInactive";
		public static string SkinFluentCalendarCellHoliday = "FluentCalendarCellHoliday";
		public static string SkinFluentCalendarButton = "CalendarFluentButton";
		public static string SkinCalendarNavigationButton = "CalendarNavigationButton";
		public static string SkinCalendarNavigationButtonForeColor = "CalendarNavigationButtonForeColor";
		public static string SkinCalendarNavigationButtonHighlightedForeColor = "CalendarNavigationButtonHighlightedForeColor";
		public static string SkinCalendarNavigationButtonPressedForeColor = "CalendarNavigationButtonPressedForeColor";
		public static string SkinCalendarNormalCellColor = "CalendarNormalCellColor";
		public static string SkinCalendarHighlightedCellColor = "CalendarHighlightedCellColor";
		public static string SkinCalendarPressedCellColor = "CalendarPressedCellColor";
		public static string SkinCalendarDisabledCellColor = "CalendarDisabledCellColor";
		public static string SkinCalendarSelectedCellColor = "CalendarSelectedCellColor";
		public static string SkinCalendarWeekNumberForeColor = "CalendarWeekNumberForeColor";
		public static string SkinCalendarSeparatorColor = "CalendarSeparatorColor";
		public static string SkinCalendarWeekDayForeColor = "CalendarWeekDayForeColor";
		public static string SkinCalendarHeaderForeColor = "CalendarHeaderForeColor";
		public static string SkinFluentCalendarArrowForeColor = "FluentCalendarArrowForeColor";
		public static string SkinFluentCalendarArrowForeColorHot = "FluentCalendarArrowForeColorHot";
		public static string SkinFluentCalendarArrowForeColorPressed = "FluentCalendarArrowForeColorPressed";
		public static string SkinCalendarHeaderHighlightedForeColor = "CalendarHeaderHighlightedForeColor";
		public static string SkinCalendarHeaderPressedForeColor = "CalendarHeaderPressedForeColor";
		public static string SkinCalendarSpecialCellColor = "CalendarSpecialCellColor";
		public static string SkinCalendarHighlightedSpecialCellColor = "CalendarHighlightedSpecialCellColor";
		public static string SkinCalendarPressedSpecialCellColor = "CalendarPressedSpecialCellColor";
		public static string SkinCalendarSelectedSpecialCellColor = "CalendarSelectedSpecialCellColor";
		public static string SkinCalendarInactiveCellColor = "CalendarInactiveCellColor";
		public static string SkinCalendarInactiveSpecialCellColor = "CalendarInactiveSpecialCellColor";
		public static string SkinCalendarDisabledSpecialCellColor = "CalendarDisabledSpecialCellColor";
		public static string SkinCalendarTodayCellColor = "CalendarTodayCellColor";
		public static string SkinCalendarHolidayCellColor = "CalendarHolidayCellColor";
		public static string SkinCalendarTodayFrameColor = "CalendarTodayFrameColor";
		public static string SkinCalendarTodayCellBackColor = "CalendarTodayCellBackColor";
		/// <summary>
		/// Holds a font size name, placed among the calendar color names.
		/// </summary>
		public static string SkinCalendarMonthHeaderFontSize = "CalendarMonthHeaderFontSize";
		public static string SkinTouchCalendarActiveCellColor = "TouchCalendarActiveCellColor";
		public static string SkinTouchCalendarSelectedCellColor = "TouchCalendarSelectedCellColor";
		public static string SkinComboButton = "ComboButton";
		public static string SkinNavigatorButton = "NavigatorButton";
		public static string SkinCloseButton = "CloseButton";
		public static string SkinSearchButton = "SearchButton";
		public static string SkinClearButton = "ClearButton";
		public static string SkinCheckBox = "CheckBox";
		public static string SkinTextBox = "TextBox";
		public static string SkinTokenEdit = "TokenEdit";
		public static string SkinTokenEditCloseButton = "TokenEditCloseButton";
		public static string SkinTokenEditCloseButtonSelected = "TokenEditCloseButtonSelected";
		public static string SkinToggleSwitch = "ToggleSwitch";
		public static string SkinToggleSwitchThumb = "ToggleSwitchThumb";
		public static string SkinRadioButton = "RadioButton";
		/// <summary>
		/// Four spin names, one per value: Down, Up, Left and Right.
		/// </summary>
		public static string SkinSpinDown = "SpinDown";
		public static string SkinSpinUp = "SpinUp";
		public static string SkinSpinLeft = "SpinLeft";
		public static string SkinSpinRight = "SpinRight";
		/// <summary>
		/// Each progress name pairs with one whose value differs only by a Vert suffix.
		/// </summary>
		public static string SkinProgressBorder = "ProgressBorder";
		public static string SkinProgressBorderVert = "ProgressBorderVert";
		public static string SkinProgressChunk = "ProgressChunk";
		public static string SkinProgressChunkVert = "ProgressChunkVert";
		public static string SkinProgressFlowIndicator = "ProgressFlowIndicator";
		public static string SkinProgressFlowIndicatorVert = "ProgressFlowIndicatorVert";
		public static string SkinTrackBarTickLine = "TrackBarTickLine";
		public static string SkinTrackBarThumb = "TrackBarThumb";
		public static string SkinTrackBarThumbBoth = "TrackBarThumbBoth";
		public static string SkinTrackBarTrack = "TrackBarTrack";
		public static string SkinRangeTrackBarLeftThumb = "RangeTrackBarLeftThumb";
		public static string SkinRangeTrackBarRightThumb = "RangeTrackBarRightThumb";
		public static string SkinRangeTrackBarThumbBoth = "RangeTrackBarThumbBoth";
		/// <summary>
		/// The values are ClockFace and ClockGlass, without the DateEdit part of the field names.
		/// </summary>
		public static string SkinDateEditClockFace = "ClockFace";
		public static string SkinDateEditClockGlass = "ClockGlass";
		public static string SkinZoomTrackBarZoomInButton = "ZoomTrackBarZoomInButton";
		public static string SkinZoomTrackBarZoomOutButton = "ZoomTrackBarZoomOutButton";
		public static string SkinZoomTrackBarMiddleLine = "ZoomTrackBarMiddleLine";
		public static string SkinProgressBarEmptyTextColor = "ProgressBarEmptyTextColor";
		public static string SkinProgressBarFilledTextColor = "ProgressBarFilledTextColor";
		public static string SkinFilterControlGroupOperatorTextColor = "FilterControlGroupOperatorTextColor";
		public static string SkinFilterControlFieldNameTextColor = "FilterControlFieldNameTextColor";
		public static string SkinFilterControlOperatorTextColor = "FilterControlOperatorTextColor";
		public static string SkinFilterControlValueTextColor = "FilterControlValueTextColor";
		public static string SkinFilterControlEmptyValueTextColor = "FilterControlEmptyValueTextColor";
		/// <summary>
		/// The values spell HyperLink with a capital L, while the field names use Hyperlink.
		/// </summary>
		public static string SkinHyperlinkTextColor = "HyperLinkTextColor";
		public static string SkinHyperlinkTextColorPressed = "HyperLinkTextColorPressed";
		public static string SkinHyperlinkTextColorVisited = "HyperLinkTextColorVisited";
		public static string SkinCalcEditOperationTextColor = "CalcEditOperationTextColor";
		public static string SkinCalcEditDigitTextColor = "CalcEditDigitTextColor";
		public static string SkinSplashForm = "SplashForm";
		public static string SkinBeakFormBorderColor = "BeakFormBorderColor";
		public static string SkinRatingIndicator = "RatingIndicator";
		public static string SkinRatingIndicatorColor = "RatingIndicatorColor";
		/// <summary>
		/// The context item values repeat earlier values with a ContextItem prefix, e.g.
		/// ContextItemCheckBox beside CheckBox.
		/// </summary>
		public static string SkinContextItemCheckBox = "ContextItemCheckBox";
		public static string SkinContextItemRatingIndicator = "ContextItemRatingIndicator";
		public static string SkinContextItemTrackBarTrack = "ContextItemTrackBarTrack";
		public static string SkinContextItemTrackBarThumb = "ContextItemTrackBarThumb";
		public static string SkinContextItemTrackBarMiddleLine = "ContextItemTrackBarMiddleLine";
		public static string SkinContextItemZoomInButton = "ContextItemZoomInButton";
		public static string SkinContextItemZoomOutButton = "ContextItemZoomOutButton";
		public static string SkinButtonPanel = "ButtonPanel";
		public static string SkinDeleteListBoxButton = "DeleteListBoxButton";
		public static string SkinFormatRuleDirectional = "FormatRuleDirectional";
		public static string SkinFormatRuleIndicators = "FormatRuleIndicators";
		public static string SkinFormatRuleRatings = "FormatRuleRatings";
		public static string SkinFormatRuleShapes = "FormatRuleShapes";
		public static string OptIsSingleLineBorder = "IsSingleLineBorder";
		/// <summary>
		/// The values drop the New part of the field names: CalendarPadding, TextIndent and
		/// CalendarIndent.
		/// </summary>
		public static string OptNewCalendarPadding = "CalendarPadding";
		public static string OptNewCalendarTextIndent = "TextIndent";
		public static string OptNewCalendarIndent = "CalendarIndent";
	}
}
