/*
 * Holds a fixed set of message strings that tell a reader which property, event, control or
 * component to use in place of an outdated member, or that a member is simply no longer in use.
 * Each value is an internal compile-time constant, so it is visible only inside its own assembly
 * and can serve as an attribute argument, which accepts only constants. No method or state is
 * involved, and the strings are read by whatever code names them.
 */
namespace DevExpress.XtraEditors.Repository {
    /// <summary>
    /// Constant members belong to the type itself, so callers read them as ObsoleteText plus the
    /// constant name, with no instance.
    /// </summary>
    internal class ObsoleteText {
        /// <summary>
        /// Tells callers to drop the intermediate Properties segment of a member path, so the
        /// member is reached directly.
        /// </summary>
        internal const string SRObsoletePropertiesText = "Please remove the 'Properties.' string from the call.";
        internal const string SRObsoleteComboBox = "Use the ComboBoxEdit control instead.";
        internal const string SRObsoleteProgressBar = "Use the ProgressBarControl control instead.";
        internal const string SRObsoletePickValue = "Use the EditValue property instead.";
        internal const string SRObsoletePickImage = "Use the ImageComboBoxEdit control instead.";
        internal const string SRObsoletePickImageRepository = "Use the RepositoryItemImageComboBox component instead.";
        internal const string SRObsoletePickImageItem = "Use the ImageComboBoxItem item instead.";
        internal const string SRObsoleteButtonsBorderStyle = "Use the ButtonsStyle property instead.";
        internal const string SRObsoleteCheckEditAllowHtmlString = "Use the AllowHtmlDraw property instead.";
        /// <summary>
        /// Same pattern as the Properties message, here for the LookUpData segment of a member
        /// path.
        /// </summary>
        internal const string SRObsoleteLookUpData = "Please remove the 'LookUpData.' string from the call.";
        internal const string SRObsoleteLookUpKeyValue = "Use the editor's EditValue property instead.";
        internal const string SRObsoleteLookUpKeyField = "Use the ValueMember property instead.";
        internal const string SRObsoleteLookUpDisplayField = "Use the DisplayMember property instead.";
        internal const string SRObsoleteLookUpNullString = "Use the NullText property instead.";
        /// <summary>
        /// This and the other two entries with the same text name no replacement, unlike most
        /// entries here. The shared wording lets each outdated member keep its own constant name
        /// while showing one message.
        /// </summary>
        internal const string SRObsoleteDateOnError = "This property is obsolete.";
        internal const string SRObsoleteCycleEditing = "This property is obsolete.";
        /// <summary>
        /// TimeFormat and HourFormat both lead to EditMask, so two outdated settings map to one
        /// current one.
        /// </summary>
        internal const string SRObsoleteTimeFormat = "Use the EditMask property instead.";
        internal const string SRObsoleteHourFormat = "Use the EditMask property instead.";
        internal const string SRObsoleteImage = "Use the Image property instead.";
        internal const string SRObsoleteImageAlignment = "Use the ImageAlignment property instead.";
        internal const string SRObsoleteImageLocation = "Use the ImageLocation propery instead";
        internal const string SRObsoleteMaskData = "Use the Mask property instead.";
        internal const string SRObsoleteHotTrackItems = "Use the HotTrackItems property instead.";
        internal const string SRObsoleteDrawItem = "Use the DrawItem event instead.";
        internal const string SRObsoleteUseCtrlIncrement = "This property is obsolete.";
        internal const string SRObsoleteDefaultPopupHeight = "Use the DropDownRows property instead.";
        internal const string SRObsoletePopupStartSize = "Use the PopupFormSize property instead.";
        internal const string SRObsoleteShowAllItemCaption = "Use the SelectAllItemCaption property instead.";
        internal const string SRObsoleteShowAllItemVisible = "Use the SelectAllItemVisible property instead.";
        /// <summary>
        /// Style-based members here each map to an Appearance-named property. The base style
        /// control and the style controller share one text, as do the look-up and date editor popup
        /// pairs below.
        /// </summary>
        internal const string SRBaseStyleControl_Style = "Use the Appearance property instead.";
        internal const string SRLookUp_PopupHeaderStyle = "Use the AppearanceDropDownHeader property instead.";
        internal const string SRLookUp_PopupCellStyle = "Use the AppearanceDropDown property instead.";
        internal const string SRStyleController_Style = "Use the Appearance property instead.";
        internal const string SRDateEdit_PopupHeaderStyle = "Use the AppearanceDropDownHeader property instead.";
        internal const string SRDateEdit_PopupCalendarStyle = "Use the AppearanceDropDown property instead.";
        internal const string SRCalendarControl_AppearanceCalendar = "Use the CalendarAppearance property instead.";
        /// <summary>
        /// Points to a nested path rather than a top-level property: a border color inside the
        /// today cell of the calendar appearance.
        /// </summary>
        internal const string SRCalendarControl_TodayDayCellFrameColor = "Use the CalendarAppearance.DayCellToday.BorderColor property instead.";
        internal const string SRCalendarControl_AppearanceCalendar_DayCellDisabled = "Use the CalendarAppearance.DayCellDisabled property instead.";
        /// <summary>
        /// This is the only entry that names two replacements, since the old calendar header
        /// setting maps to both CalendarHeader and Header.
        /// </summary>
        internal const string SRCalendarControl_AppearanceCalendar_CalendarHeader = "Use the CalendarAppearance.CalendarHeader and CalendarAppearance.Header property instead.";
        internal const string SRCalendarControl_AppearanceCalendar_WeekNumber = "Use the CalendarAppearance.WeekNumber property instead.";
        /// <summary>
        /// Because const values are copied into the code that uses them at compile time, a change
        /// to any text here only appears in code compiled after the change.
        /// </summary>
        internal const string SRCalendarControl_EditValueChanged = "Use the EditValueChanged event instead.";
    }
}
