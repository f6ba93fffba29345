/*
 * Supplies the calendar's colors and day cell painter from the active skin. When the skin does not
 * define a color, it falls back to the base paint style or to system colors. Most colors go
 * through GetCellColor, which returns the fallback outside skin mode and otherwise looks the name
 * up in the skin's color table. Header back colors and the background color query the skin without
 * that mode check. Week day and week number fore colors chain two lookups, so a missing specific
 * color falls back to the normal cell color before the base color.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.XtraEditors.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Styles;
using DevExpress.XtraEditors;
namespace DevExpress.XtraEditors.Controls {
    public class CalendarPaintStyleSkin: CalendarPaintStyle {
        public CalendarPaintStyleSkin(CalendarViewInfoBase viewInfo) : base(viewInfo) {
        }
        /// <summary>
        /// A new painter instance is created on every read.
        /// </summary>
        protected internal override DevExpress.XtraEditors.Calendar.CalendarCellPainter DayCellPainter { get { return new XtraEditors.Calendar.SkinCalendarCellPainter();}}
        public override Color TodayFrameColor { get{ return GetCellColor(EditorsSkins.SkinCalendarTodayFrameColor, base.TodayFrameColor);}}
        public override Color WeekNumbersSeparatorColor { get { return GetCellColor(EditorsSkins.SkinCalendarSeparatorColor, SystemColors.ControlLight); }}
        public override Color WeekDaySeparatorColor { get { return GetCellColor(EditorsSkins.SkinCalendarSeparatorColor, SystemColors.ControlLight); }}
        /// <summary>
        /// The base background color is passed as the default for the skin's calendar back color
        /// option.
        /// </summary>
        public override Color GetBackgroundColor() {
            Color clr = base.GetBackgroundColor();
            return EditorsSkins.GetSkin(LookAndFeel).Properties.GetColor(EditorsSkins.OptCalendarBackColor, clr);
        }
        /// <summary>
        /// Returns defaultColor unchanged when the active style is not Skin; otherwise it returns
        /// the named skin color, with defaultColor passed as its default.
        /// </summary>
        protected internal virtual Color GetCellColor(string name, Color defaultColor) {
            if(LookAndFeel.ActiveStyle != ActiveLookAndFeelStyle.Skin) return defaultColor;
            return EditorsSkins.GetSkin(LookAndFeel).Colors.GetColor(name, defaultColor);
        }
        protected override Color ButtonForeColor { get { return base.ButtonForeColor; } }
        /// <summary>
        /// Unlike GetCellColor, this does not check whether the active style is Skin.
        /// </summary>
        protected override Color HeaderBackColor { get { return EditorsSkins.GetSkin(LookAndFeel).Colors.GetColor(EditorsSkins.SkinCalendarHeaderColor, SystemColors.ButtonFace); } }
        /// <summary>
        /// Highlighted and pressed header back colors read the same skin color as the normal one,
        /// so the header background looks the same in every state.
        /// </summary>
        protected override Color HeaderBackColorHighlight { get { return EditorsSkins.GetSkin(LookAndFeel).Colors.GetColor(EditorsSkins.SkinCalendarHeaderColor, SystemColors.ButtonFace); } }
        protected override Color HeaderBackColorPressed { get { return EditorsSkins.GetSkin(LookAndFeel).Colors.GetColor(EditorsSkins.SkinCalendarHeaderColor, SystemColors.ButtonFace); } }
        /// <summary>
        /// Returns the skin element registered under elementName, which the caller checks for null.
        /// </summary>
        protected SkinElement GetCellElement(string elementName) {
            return EditorsSkins.GetSkin(LookAndFeel)[elementName];
        }
        /// <summary>
        /// Maps a cell state to a fore color of the named skin element. Normal, and any state not
        /// listed, use the element's plain fore color. Highlighted, Pressed and Selected use the
        /// element's per-state fore colors. The selected-hot, selected-pressed, inactive and
        /// disabled states read named properties with defaultColor as fallback. defaultColor is
        /// also returned outside skin mode or when the element is missing.
        /// </summary>
        protected Color GetCellColor(string elementName, XtraEditors.Calendar.FluentCalendarCellState state, Color defaultColor) {
            if(LookAndFeel.ActiveStyle != ActiveLookAndFeelStyle.Skin) return defaultColor;
            SkinElement element = GetCellElement(elementName);
            if(element == null) return defaultColor;
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Normal) return element.Color.GetForeColor();
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Highlighted) return element.GetForeColor(ObjectState.Hot);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Pressed) return element.GetForeColor(ObjectState.Pressed);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Selected) return element.GetForeColor(ObjectState.Selected);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.SelectedHighlighted) return element.Properties.GetColor("ForeColorSelectedHot", defaultColor);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.SelectedPressed) return element.Properties.GetColor("ForeColorSelectedPressed", defaultColor);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Inactive) return element.Properties.GetColor("ForeColorInactive", defaultColor);
            if(state == XtraEditors.Calendar.FluentCalendarCellState.Disabled) return element.Properties.GetColor("ForeColorDisabled", defaultColor);
            return element.Color.GetForeColor();
        }
        protected override Color DayCellForeColor { get { return GetCellColor(EditorsSkins.SkinCalendarNormalCellColor, base.DayCellForeColor); } }
        protected override Color DayCellForeColorHighlight { get { return GetCellColor(EditorsSkins.SkinCalendarHighlightedCellColor, base.DayCellForeColorHighlight); } }
        /// <summary>
        /// The fallback is the base highlight color, not base.DayCellForeColorPressed.
        /// </summary>
        protected override Color DayCellForeColorPressed { get { return GetCellColor(EditorsSkins.SkinCalendarPressedCellColor, base.DayCellForeColorHighlight); } }
        /// <summary>
        /// The fallback is this class's own DayCellForeColorHighlight, so outside skin mode the
        /// result equals the base highlight color, and in skin mode the skin's highlighted cell
        /// color is passed as the default.
        /// </summary>
        protected override Color DayCellForeColorSelected { get { return GetCellColor(EditorsSkins.SkinCalendarSelectedCellColor, DayCellForeColorHighlight); } }
        protected override Color DayCellForeColorDisabled { get { return GetCellColor(EditorsSkins.SkinCalendarDisabledCellColor, base.DayCellForeColorDisabled); } }
        protected override Color DayCellForeColorInactive { get { return GetCellColor(EditorsSkins.SkinCalendarInactiveCellColor, base.DayCellForeColorInactive); } }
        protected override Color DayCellSpecialForeColor { get { return GetCellColor(EditorsSkins.SkinCalendarSpecialCellColor, base.DayCellSpecialForeColor); } }
        protected override Color DayCellSpecialForeColorHighlight { get { return GetCellColor(EditorsSkins.SkinCalendarHighlightedSpecialCellColor, base.DayCellSpecialForeColorHighlight); } }
        protected override Color DayCellSpecialForeColorPressed { get { return GetCellColor(EditorsSkins.SkinCalendarPressedSpecialCellColor, base.DayCellSpecialForeColorPressed); } }
        protected override Color DayCellSpecialForeColorSelected { get { return GetCellColor(EditorsSkins.SkinCalendarSelectedSpecialCellColor, base.DayCellSpecialForeColorSelected); } }
        protected override Color DayCellSpecialForeColorInactive { get { return GetCellColor(EditorsSkins.SkinCalendarInactiveSpecialCellColor, base.DayCellSpecialForeColorInactive); } }
        protected override Color DayCellSpecialForeColorDisabled { get { return GetCellColor(EditorsSkins.SkinCalendarDisabledSpecialCellColor, base.DayCellSpecialForeColorDisabled); } }
        protected override Color DayCellForeColorToday { get { return GetCellColor(EditorsSkins.SkinCalendarTodayCellColor, base.DayCellForeColorToday); } }
        protected override Color DayCellForeColorHoliday { get { return GetCellColor(EditorsSkins.SkinCalendarHolidayCellColor, base.DayCellForeColorHoliday); } }
        protected override Color WeekDayForeColor { get {
                // Two-level lookup: the skin's week day color is requested with the normal cell
                // color as default, and that color in turn is requested with the base week day
                // color as default.
                Color withDayForeColor = GetCellColor(EditorsSkins.SkinCalendarNormalCellColor, base.WeekDayForeColor);
                Color clr = GetCellColor(EditorsSkins.SkinCalendarWeekDayForeColor, withDayForeColor);
                return clr;
            }
        }
        protected override Color WeekNumberForeColor { get {
                // Same chain as WeekDayForeColor: the week number color, then the normal cell
                // color, then the base color.
                Color withDayForeColor = GetCellColor(EditorsSkins.SkinCalendarNormalCellColor, base.WeekNumberForeColor);
                Color clr = GetCellColor(EditorsSkins.SkinCalendarWeekNumberForeColor, withDayForeColor);
                return clr;
            }         
        }
        /// <summary>
        /// The skin color is named by a literal string rather than an EditorsSkins constant.
        /// </summary>
        protected override Color HeaderForeColor { get { return GetCellColor("VistaDateEditHeaderForeColor", base.HeaderForeColor); } }
    }
}
