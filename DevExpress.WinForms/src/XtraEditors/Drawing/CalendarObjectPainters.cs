/*
 * Holds the argument and painter types for drawing a calendar: an args object that exposes the
 * calendar view info, an args object that pairs a header view info with a graphics cache, and a
 * header painter that paints a background before the inherited header content.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using System.Drawing;

namespace DevExpress.XtraEditors.Drawing {
    public class CalendarControlInfoArgs : ControlGraphicsInfoArgs {
        public CalendarControlInfoArgs(BaseControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : 
            base(viewInfo, cache, bounds) {
        }

        /// <summary>
        /// The cast throws if the view info given to the constructor is not a CalendarViewInfoBase.
        /// </summary>
        public CalendarViewInfoBase ViewInfo { get { return (CalendarViewInfoBase)base.ViewInfo; } }
    }

    public class CalendarRightAreaObjectPainter {
        public virtual void Draw(CalendarControlInfoArgs info) {

        }
    }

    public class CalendarHeaderInfoArgs {
        public GraphicsCache Cache { get; set; }
        public CalendarHeaderViewInfoBase Header { get; set; }
        public CalendarViewInfoBase ViewInfo { get { return Header.ViewInfo; } }
    }

    public class ClassicNewCalendarHeaderObjectPainter : CalendarHeaderObjectPainter {
        /// <summary>
        /// The background is painted first so the inherited content is drawn on top of it.
        /// </summary>
        protected override void DrawContent(CalendarHeaderInfoArgs info) {
            DrawBackrgound(info);
            base.DrawContent(info);
        }
        /// <summary>
        /// Draws the skin element only when the skin style is active and the header supplies
        /// background info. Otherwise it fills the content bounds with the paint style's header
        /// appearance.
        /// </summary>
        void DrawBackrgound(CalendarHeaderInfoArgs info) {
            if(info.ViewInfo.LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin) {
                SkinElementInfo skinInfo = info.Header.GetBackgroundInfo();
                if(skinInfo != null) {
                    ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, skinInfo);
                    return;
                }
            }
            info.ViewInfo.PaintStyle.HeaderAppearance.FillRectangle(info.Cache, info.Header.ContentBounds);
        }
    }
}
