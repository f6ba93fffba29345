/*
 * Paints a calendar control. CalendarPainter.Draw runs a fixed sequence: background, border,
 * header, footer, then the month grids, with skin caching switched on only for that pass. Header
 * and footer buttons are drawn by separate painter classes. Each button first tries to show its
 * current animation frame and otherwise falls back to the paint style's static button painter.
 * While the calendar switches between states, the grids are drawn from two captured images
 * instead. Left or right switches slide the images using rectangles that CalendarScrollInfo
 * computes, and other switches cross-fade them through a color matrix that scales alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Frames;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Internal;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraScheduler.Services.Implementation;
namespace DevExpress.XtraEditors.Drawing {
    /// <summary>
    /// Draws a calendar header: the month and year captions plus whichever navigation buttons are
    /// enabled. It holds no state, so a fresh instance per call behaves the same as a shared one.
    /// </summary>
    public class CalendarHeaderObjectPainter {
        public virtual void Draw(CalendarHeaderInfoArgs info) {
            // During a state switch the header goes through DrawSwitchState, which by default only
            // calls DrawContent. Overriding DrawSwitchState changes the header's look during
            // switches without touching normal drawing.
            if(info.ViewInfo.SwitchState) {
                DrawSwitchState(info);
                return;
            }
            DrawContent(info);
        }
        protected virtual void DrawCaptions(CalendarHeaderInfoArgs info) {
            CalendarHeaderViewInfo viewInfo = (CalendarHeaderViewInfo)info.Header;
            // The month caption is always drawn, and the year caption only when ShowYearCaption is
            // set.
            viewInfo.MonthCaptionAppearance.DrawString(info.Cache, viewInfo.MonthCaption, viewInfo.MonthCaptionContentBounds);
            if(viewInfo.ShowYearCaption)
                viewInfo.YearCaptionAppearance.DrawString(info.Cache, viewInfo.YearCaption, viewInfo.YearCaptionContentBounds);
        }
        protected virtual void DrawContent(CalendarHeaderInfoArgs info) {
            // Captions are painted before the buttons, so where the two overlap the buttons end up
            // on top.
            DrawCaptions(info);
            CalendarHeaderViewInfo viewInfo = (CalendarHeaderViewInfo)info.Header;
            // A button is drawn only when both its group flag on the header and its own Show flag
            // are true.
            if(info.Header.ShowMonthNavigationButtons) {
                if(viewInfo.ShowMonthIncreaseButton)
                    DrawNavigationButton(info, viewInfo.MonthIncreaseButton);
                if(viewInfo.ShowMonthDecreaseButton)
                    DrawNavigationButton(info, viewInfo.MonthDecreaseButton);
            }
            if(info.Header.ShowYearNavigationButtons) {
                if(viewInfo.ShowYearDecreaseButton)
                    DrawNavigationButton(info, viewInfo.YearDecreaseButton);
                if(viewInfo.ShowYearIncreaseButton)
                    DrawNavigationButton(info, viewInfo.YearIncreaseButton);
            }
        }
        protected virtual void DrawSwitchState(CalendarHeaderInfoArgs info) {
            DrawContent(info);
        }
        protected virtual void DrawNavigationButton(CalendarHeaderInfoArgs info, CalendarNavigationButtonViewInfo button) {
            // When animation drawing is not suppressed and the animator holds a frame for this
            // calendar and button, that frame replaces the static button. The static painter below
            // runs only when no frame was drawn.
            if(!button.CalendarInfo.Calendar.SuppressDrawAnimationFrame) {
                BitmapBaseAnimationInfo ai = (BitmapBaseAnimationInfo)XtraAnimator.Current.Get(info.ViewInfo.Calendar, button);
                if((ai != null && XtraAnimator.Current.DrawFrame(info.Cache, ai)))
                    return;
            }
            info.ViewInfo.PaintStyle.NavigationButtonPainter.DrawObject(new CalendarNavigationButtonInfoArgs(info.Cache, button));
        }
    }
    /// <summary>
    /// Draws the footer buttons in the fixed order Today, Clear, OK, Cancel, each gated by its own
    /// Show flag.
    /// </summary>
    public class CalendarFooterObjectPainter {
        public virtual void Draw(CalendarControlInfoArgs info) {
            CalendarFooterViewInfo footerInfo = (CalendarFooterViewInfo)((CalendarViewInfo)info.ViewInfo).Footer;
            if(footerInfo.ShowTodayButton)
                DrawButton(info, footerInfo.TodayButtonInfo);
            if(footerInfo.ShowClearButton)
                DrawButton(info, footerInfo.ClearButtonInfo);
            if(footerInfo.ShowOkButton)
                DrawButton(info, footerInfo.OkButtonInfo);
            if(footerInfo.ShowCancelButton)
                DrawButton(info, footerInfo.CancelButtonInfo);
        }
        protected virtual void DrawButton(CalendarControlInfoArgs info, EditorButtonObjectInfoArgs buttonInfo) {
            CalendarFooterViewInfo footerInfo = (CalendarFooterViewInfo)((CalendarViewInfo)info.ViewInfo).Footer;
            // The cache is attached to the button's arguments only for this draw. The finally
            // block detaches it on every exit, including the early return after an animation frame
            // and any exception. This keeps button info from holding a cache beyond the paint
            // pass.
            try {
                // The button painter draws through buttonInfo.Cache, so it must be assigned before
                // DrawObject runs.
                buttonInfo.Cache = info.Cache;
                if(!footerInfo.Calendar.SuppressDrawAnimationFrame) {
                    BitmapBaseAnimationInfo ai = (BitmapBaseAnimationInfo)XtraAnimator.Current.Get(info.ViewInfo.Calendar, buttonInfo);
                    if((ai != null && XtraAnimator.Current.DrawFrame(info.Cache, ai)))
                        return;
                }
                footerInfo.ViewInfo.PaintStyle.ButtonPainter.DrawObject(buttonInfo);
            }
            finally {
                buttonInfo.Cache = null;
            }
        }
    }
    /// <summary>
    /// Computes the four rectangles of a slide transition. Two describe which part of the outgoing
    /// image is still visible and where it sits on screen, and two do the same for the incoming
    /// image. The deltaF argument is the distance already scrolled in pixels. Source rectangles are
    /// in image coordinates starting at 0,0, and screen rectangles are in control coordinates.
    /// </summary>
    public class CalendarScrollInfo {
        public RectangleF PrevScreenBounds { get; set; }
        public RectangleF PrevSourceBounds { get; set; }
        public RectangleF NextScreenBounds { get; set; }
        public RectangleF NextSourceBounds { get; set; }
        public Rectangle ScrollAreaBounds { get; set; }
        public bool ScrollForward { get; set; }
        /// <summary>
        /// Full travel distance of the slide. The current-image source offsets are measured from
        /// it, so the captured images are expected to span ScrollLength along the scroll axis.
        /// </summary>
        public int ScrollLength { get; set; }
        public Orientation Orientation { get; set; }
        /// <summary>
        /// Forward: the outgoing image keeps its left edge on screen and loses deltaF of width,
        /// while its source skips the first deltaF pixels, so content appears to move left.
        /// Backward: the screen rectangle shifts right by deltaF instead.
        /// </summary>
        protected virtual RectangleF CalcPrevScreenBoundsHorizontal(float deltaF) {
            if(ScrollForward)
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width - deltaF, ScrollAreaBounds.Height);
            else
                return new RectangleF(ScrollAreaBounds.X + deltaF, ScrollAreaBounds.Y, ScrollAreaBounds.Width - deltaF, ScrollAreaBounds.Height);
        }
        protected virtual RectangleF CalcPrevSourceBoundsHorizontal(float deltaF) {
            if(ScrollForward)
                return new RectangleF(0 + deltaF, 0, ScrollAreaBounds.Width - deltaF, ScrollAreaBounds.Height);
            else
                return new RectangleF(0, 0, ScrollAreaBounds.Width - deltaF, ScrollAreaBounds.Height);
        }
        /// <summary>
        /// Example with bounds (10,0,200,100), ScrollLength 200 and deltaF 50. Forward puts the
        /// incoming strip at (160,0,50,100), and backward puts it at (10,0,50,100).
        /// </summary>
        protected virtual RectangleF CalcCurrScreenBoundsHorizontal(float deltaF) {
            if(ScrollForward)
                return new RectangleF(ScrollAreaBounds.Right - deltaF, ScrollAreaBounds.Y, deltaF, ScrollAreaBounds.Height);
            else
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Y, deltaF, ScrollAreaBounds.Height);
        }
        /// <summary>
        /// Forward takes the incoming image's leading columns from x = Width - ScrollLength, which
        /// is 0 when both are 200. Backward takes its trailing deltaF columns: ScrollLength 200 and
        /// deltaF 50 give source x 150, so the new content's right edge enters from the left.
        /// </summary>
        protected virtual RectangleF CalcCurrSourceBoundsHorizontal(float deltaF) {
            if(ScrollForward)
                return new RectangleF(ScrollAreaBounds.Width - ScrollLength, 0, deltaF, ScrollAreaBounds.Height);
            else
                return new RectangleF(ScrollLength - deltaF, 0, deltaF, ScrollAreaBounds.Height);
        }
        /// <summary>
        /// Vertical counterpart of the horizontal methods, using Y and Height. Forward moves
        /// content upward, with the incoming image entering from the bottom.
        /// </summary>
        protected virtual RectangleF CalcPrevScreenBoundsVertical(float deltaF) {
            if(ScrollForward)
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width, ScrollAreaBounds.Height - deltaF);
            else
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Y + deltaF, ScrollAreaBounds.Width, ScrollAreaBounds.Height - deltaF);
        }
        protected virtual RectangleF CalcPrevSourceBoundsVertical(float deltaF) {
            if(ScrollForward)
                return new RectangleF(0, 0 + deltaF, ScrollAreaBounds.Width, ScrollAreaBounds.Height - deltaF);
            else
                return new RectangleF(0, 0, ScrollAreaBounds.Width, ScrollAreaBounds.Height - deltaF);
        }
        protected virtual RectangleF CalcCurrScreenBoundsVertical(float deltaF) {
            if(ScrollForward)
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Bottom - deltaF, ScrollAreaBounds.Width, deltaF);
            else
                return new RectangleF(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width, deltaF);
        }
        protected virtual RectangleF CalcCurrSourceBoundsVertical(float deltaF) {
            if(ScrollForward)
                return new RectangleF(0, ScrollAreaBounds.Height - ScrollLength, ScrollAreaBounds.Width, deltaF);
            else
                return new RectangleF(0, ScrollLength - deltaF, ScrollAreaBounds.Width, deltaF);
        }
        /// <summary>
        /// Only Orientation.Vertical selects the vertical formulas, and any other value uses the
        /// horizontal ones.
        /// </summary>
        protected virtual RectangleF CalcPrevScreenBounds(float deltaF) {
            if(Orientation == Orientation.Vertical)
                return CalcPrevScreenBoundsVertical(deltaF);
            else
                return CalcPrevScreenBoundsHorizontal(deltaF);
        }
        protected virtual RectangleF CalcPrevSourceBounds(float deltaF) {
            if(Orientation == Orientation.Vertical)
                return CalcPrevSourceBoundsVertical(deltaF);
            else
                return CalcPrevSourceBoundsHorizontal(deltaF);
        }
        protected virtual RectangleF CalcCurrScreenBounds(float deltaF) {
            if(Orientation == Orientation.Vertical)
                return CalcCurrScreenBoundsVertical(deltaF);
            else
                return CalcCurrScreenBoundsHorizontal(deltaF);
        }
        protected virtual RectangleF CalcCurrSourceBounds(float deltaF) {
            if(Orientation == Orientation.Vertical)
                return CalcCurrSourceBoundsVertical(deltaF);
            else
                return CalcCurrSourceBoundsHorizontal(deltaF);
        }
        /// <summary>
        /// The inputs must be stored before the Calc calls because every Calc method reads the
        /// properties rather than its arguments. The progress argument is already in pixels, not a
        /// fraction.
        /// </summary>
        public void Calculate(Rectangle scrollAreaBounds, int scrollLength, Orientation orientation, float progress, bool scrollForward) {
            ScrollAreaBounds = scrollAreaBounds;
            ScrollLength = scrollLength;
            Orientation = orientation;
            ScrollForward = scrollForward;
            PrevScreenBounds = CalcPrevScreenBounds(progress);
            PrevSourceBounds = CalcPrevSourceBounds(progress);
            NextScreenBounds = CalcCurrScreenBounds(progress);
            NextSourceBounds = CalcCurrSourceBounds(progress);
        }
    }
    public class CalendarPainter : BaseControlPainter {
        /// <summary>
        /// Order matters: the background is filled first so everything else paints over it, and the
        /// calendar grids come last. Skin caching is enabled only between CacheDrawParams and
        /// ClearDrawParamsCache.
        /// </summary>
        public override void Draw(ControlGraphicsInfoArgs info) {
            CalendarControlInfoArgs dinfo = (CalendarControlInfoArgs)info;
            CacheDrawParams(dinfo);
            DrawBackground(dinfo);
            DrawBorder(dinfo);
            DrawHeader(dinfo);
            DrawFooter(dinfo);
            DrawCalendars(dinfo);
            ClearDrawParamsCache(dinfo);
        }
        private void ClearDrawParamsCache(CalendarControlInfoArgs dinfo) {
            CommonSkins.AllowCache = false;
            EditorsSkins.AllowCache = false;
        }
        private void CacheDrawParams(CalendarControlInfoArgs dinfo) {
            // Checks once per paint pass whether day-number custom-draw handlers are subscribed,
            // and stores the result on the calendar before any grid is drawn.
            dinfo.ViewInfo.Calendar.HasRaiseCustomDrawDayNumberCellSubscribers = dinfo.ViewInfo.Calendar.GetHasRaiseCustomDrawDayNumberCellSubscribers();
            CommonSkins.AllowCache = true;
            EditorsSkins.AllowCache = true;
        }
        /// <summary>
        /// Returns a new painter on every access. The header and footer painters keep no fields, so
        /// nothing carries over between calls.
        /// </summary>
        public virtual CalendarHeaderObjectPainter HeaderPainter { get { return new CalendarHeaderObjectPainter(); } }
        public virtual CalendarFooterObjectPainter FooterPainter { get { return new CalendarFooterObjectPainter(); } }
        protected virtual void DrawFooter(CalendarControlInfoArgs info) {
            if(info.ViewInfo.ShowFooter) {
                // The footer is skipped when the current clip cannot touch its bounds, which
                // avoids work on partial repaints.
                if(!info.Cache.ClipInfo.CanDraw(info.ViewInfo.FooterBounds)) return;
                FooterPainter.Draw(info);
            }
        }
        protected virtual void DrawHeader(CalendarControlInfoArgs info) {
            if(info.ViewInfo.ShowHeader) {
                if(!info.Cache.ClipInfo.CanDraw(info.ViewInfo.HeaderBounds)) return;
                HeaderPainter.Draw(new CalendarHeaderInfoArgs { Header = info.ViewInfo.Header, Cache = info.Cache });
            }
        }
        protected override void DrawBorder(ControlGraphicsInfoArgs info) {
            CalendarControlInfoArgs ccInfo = (CalendarControlInfoArgs)info;
            // The border is always drawn in the Normal state, whatever the hover or focus state of
            // the control.
            ccInfo.ViewInfo.BorderPainter.DrawObject(new BorderObjectInfoArgs(ccInfo.Cache, ccInfo.ViewInfo.Bounds, ccInfo.ViewInfo.PaintAppearance, ObjectState.Normal));
        }
        protected virtual CalendarObjectPainterBase GetCalendarPainter() {
            return new CalendarObjectPainter();
        }
        public virtual void DrawCalendarsSwitchState(CalendarControlInfoArgs e) {
            // Clipping to the calendars' client bounds keeps the animated images off the header
            // and footer. The finally block restores the clip on both paths, including the early
            // return after the horizontal slide.
            GraphicsClipState state = e.Cache.ClipInfo.SaveAndSetClip(e.ViewInfo.CalendarsClientBounds);
            try {
                // SwitchToLeft and SwitchToRight slide the images, and every other switch type
                // fades between them.
                if(e.ViewInfo.SwitchType == SwitchStateType.SwitchToLeft || e.ViewInfo.SwitchType == SwitchStateType.SwitchToRight) {
                    DrawHorizontalSwitchState(e);
                    return;
                }
                DrawSwitchInOut(e);
            }
            finally {
                e.Cache.ClipInfo.RestoreClipRelease(state);
            }
        }
        /// <summary>
        /// When a matrix is passed in, only Matrix33 (the alpha scale) is overwritten, so the same
        /// matrix can be reused. Otherwise the method builds an identity matrix with alpha scaled
        /// by opacity. For example, opacity 0.25 turns a pixel alpha of 200 into 50.
        /// </summary>
        protected ColorMatrix GetOpacityMatrix(ColorMatrix m, float opacity) {
            if(m != null) {
                m.Matrix33 = opacity;
                return m;
            }
            float[][] ptsArray = {
                    new float[] {1,  0,  0,  0, 0},
                    new float[] {0,  1,  0,  0, 0},
                    new float[] {0,  0,  1,  0, 0},
                    new float[] {0,  0,  0,  opacity, 0},
                    new float[] {0, 0, 0, 0, 1}
                                  };
            return new ColorMatrix(ptsArray);
        }
        protected Rectangle ToRect(RectangleF r) {
            // Rounds by adding 0.5 and truncating toward zero. For negative values this rounds
            // toward zero instead, so -1.2 becomes 0.
            return new Rectangle((int)(r.X + 0.5f), (int)(r.Y + 0.5f), (int)(r.Width + 0.5f), (int)(r.Height + 0.5f));
        }
        protected void DrawImage(GraphicsCache cache, Image image, RectangleF screen, RectangleF source, ColorMatrix matrix) {
            // GDI+ reads three destination points as upper-left, upper-right and lower-left
            // corners. Because these points are axis-aligned, the source rectangle is simply
            // scaled into the screen rectangle with the color matrix applied.
            PointF[] destPoints = new PointF[] {
                                                   new PointF(screen.X, screen.Y),
                                                   new PointF(screen.Right, screen.Y),
                                                   new PointF(screen.X, screen.Bottom)
            };
            cache.DrawImage(image, destPoints, source, matrix);
        }
        protected virtual void DrawTwoImages(CalendarControlInfoArgs e, Image image1, Image image2, Rectangle srcRect1, RectangleF destRect1, Rectangle srcRect2, RectangleF destRect2, float opacity1, float opacity2) {
            ColorMatrix m = null;
            // An image whose opacity is exactly 0 is not drawn at all. One matrix object serves
            // both images because the first draw finishes before the second call overwrites its
            // alpha. image2 is drawn last, so it lies on top.
            if(opacity1 != 0f) {
                m = GetOpacityMatrix(m, opacity1);
                DrawImage(e.Cache, image1, destRect1, srcRect1, m);
            }
            if(opacity2 != 0f) {
                m = GetOpacityMatrix(m, opacity2);
                DrawImage(e.Cache, image2, destRect2, srcRect2, m);
            }
        }
        protected virtual void DrawSwitchInOut(CalendarControlInfoArgs e) {
            // The current-state image is drawn at NextStateCurrBounds with NextOpacity, then the
            // previous image at CurrStateBounds with Opacity on top of it. Both source rectangles
            // take their size from CurrStateImage, so the previous image is sampled over that same
            // area.
            Rectangle srcRect = new Rectangle(Point.Empty, e.ViewInfo.CurrStateImage.Size);
            DrawTwoImages(e, e.ViewInfo.CurrStateImage, e.ViewInfo.PrevStateImage, srcRect, e.ViewInfo.NextStateCurrBounds, srcRect, e.ViewInfo.CurrStateBounds, e.ViewInfo.NextOpacity, e.ViewInfo.Opacity);
        }
        protected virtual void DrawHorizontalSwitchState(CalendarControlInfoArgs e) {
            int scrollLength = e.ViewInfo.CalendarsClientBounds.Width;
            // Converts the fractional progress into pixels of travel. Every switch except
            // SwitchToRight counts as forward. Example with width 300 and progress 0.4, which
            // gives 120 px: on SwitchToLeft the previous image fills the left 180 px showing its
            // columns 120 to 300, and the current image fills the right 120 px showing its columns
            // 0 to 120.
            float progress = e.ViewInfo.AnimatedContentProgress * scrollLength;
            CalendarScrollInfo ci = new CalendarScrollInfo();
            ci.Calculate(e.ViewInfo.CalendarsClientBounds, scrollLength, Orientation.Horizontal, progress, e.ViewInfo.SwitchType != SwitchStateType.SwitchToRight);
            e.Cache.DrawImage(e.ViewInfo.PrevStateImage, ci.PrevScreenBounds, ci.PrevSourceBounds, GraphicsUnit.Pixel);
            e.Cache.DrawImage(e.ViewInfo.CurrStateImage, ci.NextScreenBounds, ci.NextSourceBounds, GraphicsUnit.Pixel);
        }
        protected virtual void DrawCalendars(CalendarControlInfoArgs info) {
            CalendarViewInfoBase viewinfo = info.ViewInfo;
            if(viewinfo.SwitchState) {
                DrawCalendarsSwitchState(info);
                return;
            }
            // One painter instance serves every calendar in this pass.
            ObjectPainter painter = GetCalendarPainter();
            Rectangle clipBounds = info.Cache.ClipInfo.MaximumBounds;
            foreach(CalendarObjectViewInfo c in viewinfo.Calendars) {
                // A calendar is skipped only when it is neither inside the clip's maximum bounds,
                // nor containing them, nor intersecting them. In other words, only calendars lying
                // completely outside the repaint area are skipped.
                if(!clipBounds.Contains(c.Bounds)) {
                    if(!c.Bounds.Contains(clipBounds) && !clipBounds.IntersectsWith(c.Bounds))
                        continue;
                }
                painter.DrawObject(new CalendarControlObjectInfoArgs(info, c, info.Cache));
            }
        }
        protected virtual void DrawBackground(CalendarControlInfoArgs info) {
            CalendarViewInfoBase viewInfo = info.ViewInfo;
            // When SuppressDrawBackground is set, the control leaves its background unfilled.
            if(viewInfo.SuppressDrawBackground) return;
            viewInfo.PaintAppearance.FillRectangle(info.Cache, info.ViewInfo.Bounds);
        }
        /// <summary>
        /// Splits bounds minus exclude into up to four strips. The left and right strips span the
        /// full height, and the top and bottom strips cover only the horizontal overlap. Strips
        /// that do not exist stay Rectangle.Empty. Example: bounds (0,0,100,100) with exclude
        /// (20,30,50,40) yields (0,0,20,100), (70,0,30,100), (20,0,50,30) and (20,70,50,30).
        /// </summary>
        private Rectangle[] ExcludeRectangle(Rectangle bounds, Rectangle exclude) {
            Rectangle[] rects = new Rectangle[] { Rectangle.Empty, Rectangle.Empty, Rectangle.Empty, Rectangle.Empty };
            if(exclude.X > bounds.X) {
                rects[0] = new Rectangle(bounds.X, bounds.Y, exclude.X - bounds.X, bounds.Height);
            }
            if(exclude.Right < bounds.Right) {
                rects[1] = new Rectangle(exclude.Right, bounds.Y, bounds.Right - exclude.Right, bounds.Height);
            }
            int minX = Math.Max(exclude.X, bounds.X);
            int maxX = Math.Min(exclude.Right, bounds.Right);
            int kx = maxX - minX;
            // With no horizontal overlap there is nothing above or below the excluded area to add,
            // so only the side strips are returned.
            if(kx <= 0) return rects;
            if(exclude.Y > bounds.Y) {
                rects[2] = new Rectangle(minX, bounds.Y, kx, exclude.Y - bounds.Y);
            }
            if(exclude.Bottom < bounds.Bottom) {
                rects[3] = new Rectangle(minX, exclude.Bottom, kx, bounds.Bottom - exclude.Bottom);
            }
            return rects;
        }
    }
    /// <summary>
    /// Draws a single calendar's header. Classic and ClassicNew views get the full header painter
    /// of the paint style, including navigation buttons. Every other view draws only the caption
    /// text in the calendar header appearance.
    /// </summary>
    public class CalendarObjectPainter : CalendarObjectPainterBase {
        protected override void DrawHeader(CalendarControlObjectInfoArgs e) {
            CalendarObjectViewInfo vi = (CalendarObjectViewInfo)e.ViewInfo;
            if(vi.Calendar.ActualCalendarView == CalendarView.Classic || vi.Calendar.ActualCalendarView == CalendarView.ClassicNew) {
                vi.CalendarInfo.PaintStyle.HeaderPainter.Draw(new CalendarHeaderInfoArgs() { Cache = e.Cache, Header = vi.Header });
                return;
            }
            vi.CalendarInfo.PaintStyle.CalendarHeaderAppearance.DrawString(e.Cache, vi.Header.Caption, vi.Header.ContentBounds);
        }
    }
}
