// Stand-in for the DevExpress scheduler header layout core (XtraScheduler: the SchedulerHeader base, its preliminary
// layout result and content layout calculator, the tab-area layout, hit information, resource header options) that
// 001's Drawing/SchedulerHeaderTab.cs, SchedulerHeaderTabContentLayoutCalculator.cs and TabArea.cs derive from. It lays
// headers out as plain boxes: one-pixel borders, no separator, the caption measured with the caption appearance's font;
// skin images and header painting are not rebuilt. Built into DevExpress.WinForms.
using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing.Headers.Native;

namespace DevExpress.XtraScheduler
{
    public enum SchedulerHitTest { None, TabArea, TabHeader }
    public enum HeaderImageAlign { Left, Top, Right, Bottom }
    public enum HeaderImageSizeMode { Normal, CenterImage, StretchImage, ZoomImage }
    /// <summary>How resource headers are sized and show their image; Height 0 means from the caption.</summary>
    public class SchedulerResourceHeaderOptions
    {
        public int Height { get; set; }
        public Size ImageSize { get; set; }
        public HeaderImageAlign ImageAlign { get; set; }
        public HeaderImageSizeMode ImageSizeMode { get; set; }
        public bool RotateCaption { get; set; }
    }
    public partial class CustomDrawObjectEventArgs
    {
        readonly DefaultDrawDelegate defaultDraw;
        public CustomDrawObjectEventArgs() { }
        public CustomDrawObjectEventArgs(object objectInfo, Rectangle bounds, DefaultDrawDelegate defaultDraw)
        {
            ObjectInfo = objectInfo;
            Bounds = bounds;
            this.defaultDraw = defaultDraw;
        }
        public object ObjectInfo { get; private set; }
        public Rectangle Bounds { get; private set; }
        public bool Handled { get; set; }
        public void DrawDefault() { if (defaultDraw != null) defaultDraw(); }
    }
}
namespace DevExpress.XtraScheduler.Native
{
    public static class Exceptions
    {
        public static void ThrowArgumentException(string propName, object val)
        {
            throw new ArgumentException(string.Format("The value '{0}' of {1} is not valid.", val, propName), propName);
        }
        public static void ThrowArgumentNullException(string propName)
        {
            throw new ArgumentNullException(propName);
        }
    }
}
namespace DevExpress.XtraScheduler.Drawing
{
    /// <summary>What was hit at a point: the object, its kind and what lies under it.</summary>
    public class SchedulerHitInfo
    {
        public static readonly SchedulerHitInfo None = new SchedulerHitInfo(null, SchedulerHitTest.None, null);
        public SchedulerHitInfo(object hitObject, SchedulerHitTest hitTest, SchedulerHitInfo nextHitInfo)
        {
            HitObject = hitObject;
            HitTest = hitTest;
            NextHitInfo = nextHitInfo;
        }
        public object HitObject { get; private set; }
        public SchedulerHitTest HitTest { get; private set; }
        public SchedulerHitInfo NextHitInfo { get; private set; }
    }
    /// <summary>A header's measures found before its final layout.</summary>
    public class SchedulerHeaderPreliminaryLayoutResult
    {
        public SchedulerHeaderPreliminaryLayoutResult() { ContentLeftPadding = 2; ContentRightPadding = 2; }
        public SchedulerHeaderPainter Painter { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public int ContentLeftPadding { get; set; }
        public int ContentRightPadding { get; set; }
        public int FixedHeaderHeight { get; set; }
        public Size FixedImageSize { get; set; }
        public HeaderImageAlign ImageAlign { get; set; }
        public HeaderImageSizeMode ImageSizeMode { get; set; }
        public bool RotateCaption { get; set; }
    }
    /// <summary>A box with a caption (and image) inside one-pixel borders; it is measured, laid out and hit-tested.</summary>
    public partial class SchedulerHeader : IDisposable
    {
        public SchedulerHeader() { }
        public SchedulerHeader(BaseHeaderAppearance appearance) { Appearance = appearance; }
        public BaseHeaderAppearance Appearance { get; protected set; }
        public string Caption { get; set; }
        public Image Image { get; set; }
        public Rectangle Bounds { get; set; }
        public Rectangle ContentBounds { get; set; }
        public Rectangle TextBounds { get; set; }
        public Rectangle ImageBounds { get; set; }
        public virtual Rectangle HitTestBounds { get { return Bounds; } }
        public bool ShouldShowToolTip { get; set; }
        public AppearanceObject CaptionAppearance { get; private set; }
        public string SkinElementName { get; private set; }
        protected internal GraphicsCache Cache { get; set; }
        protected internal bool HotTrackedInternal { get; set; }
        protected internal virtual bool AllowHotTrack { get { return false; } }
        public virtual SchedulerHitTest HitTestType { get { return SchedulerHitTest.None; } }

        public virtual SchedulerHeaderPreliminaryLayoutResult CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter)
        {
            InitializeHeaderImage();
            SchedulerHeaderPreliminaryLayoutResult result = CreatePreliminaryLayoutResultObject();
            result.Painter = painter;
            CalculateIntermediateParameters(result);
            CalculateHeaderAppearances(painter);
            CreateContentLayoutCalculator(result).CalcPreliminaryLayout(cache);
            return result;
        }
        public virtual void CalcLayout(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            SchedulerHeaderPainter painter = preliminaryResult.Painter;
            ContentBounds = Rectangle.FromLTRB(Bounds.Left + GetLeftBorderWidth(painter) + preliminaryResult.ContentLeftPadding, Bounds.Top + GetTopBorderWidth(painter),
                Bounds.Right - GetRightBorderWidth(painter) - GetFullSeparatorWidth(painter) - preliminaryResult.ContentRightPadding, Bounds.Bottom - GetBottomBorderWidth(painter));
            CreateContentLayoutCalculator(preliminaryResult).CalcLayout(cache);
        }
        public virtual SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo)
        {
            return HitTestBounds.Contains(pt) ? new SchedulerHitInfo(this, HitTestType, nextHitInfo) : nextHitInfo;
        }
        public virtual void AssignAppearance(BaseHeaderAppearance appearance) { Appearance = appearance; }
        protected virtual void InitializeHeaderImage()
        {
            if (Image == null && Resource != null) Image = Resource.GetImage();
        }
        /// <summary>
        /// The painter argument is ignored here: this stub gives every border one pixel and, at
        /// 721, no separator. In the library these widths come from the header painter, so content
        /// bounds and header heights can differ from the library's.
        /// </summary>
        protected int GetLeftBorderWidth(SchedulerHeaderPainter painter) { return 1; }
        protected int GetRightBorderWidth(SchedulerHeaderPainter painter) { return 1; }
        protected int GetTopBorderWidth(SchedulerHeaderPainter painter) { return 1; }
        protected int GetBottomBorderWidth(SchedulerHeaderPainter painter) { return 1; }
        protected int GetFullSeparatorWidth(SchedulerHeaderPainter painter) { return 0; }
        protected internal virtual SchedulerHeaderPreliminaryLayoutResult CreatePreliminaryLayoutResultObject() { return new SchedulerHeaderPreliminaryLayoutResult(); }
        protected internal virtual SchedulerHeaderContentLayoutCalculator CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            return new SchedulerHeaderContentLayoutCalculator(this, preliminaryResult);
        }
        protected internal virtual string CalcActualSkinElementName(bool hideSelection) { return SchedulerSkins.SkinHeader; }
        protected internal virtual void CalculateIntermediateParameters(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) { }
        protected internal virtual bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) { return false; }
        protected virtual void CalculateHeaderAppearances(SchedulerHeaderPainter painter)
        {
            SetAppearanceParameters(painter, Appearance != null ? Appearance.HeaderCaption : null, SchedulerSkins.SkinHeader);
        }
        protected void SetAppearanceParameters(SchedulerHeaderPainter painter, AppearanceObject appearance, string skinElementName)
        {
            CaptionAppearance = appearance;
            SkinElementName = skinElementName;
        }
        protected virtual SchedulerHeader CreateCloneInstance() { return new SchedulerHeader(Appearance); }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }
    /// <summary>Measures a header's caption and places its text and image in the content bounds.</summary>
    public class SchedulerHeaderContentLayoutCalculator
    {
        public SchedulerHeaderContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            Header = header;
            PreliminaryResult = preliminaryResult;
        }
        public SchedulerHeader Header { get; private set; }
        public SchedulerHeaderPreliminaryLayoutResult PreliminaryResult { get; private set; }
        const int BordersWidth = 2;
        public virtual void CalcPreliminaryLayout(GraphicsCache cache)
        {
            int width = CalculatePreliminaryContentWidth(PreliminaryResult);
            Size textSize = CalculateUnclippedOutputTextSize(cache, new Size(width, int.MaxValue));
            PreliminaryResult.TextSize = new Size(Math.Min(width, textSize.Width), textSize.Height);
            int height = PreliminaryResult.FixedHeaderHeight > 0 ? PreliminaryResult.FixedHeaderHeight : CalculateHeaderHeight(textSize.Height, PreliminaryResult.Painter, PreliminaryResult);
            PreliminaryResult.Size = new Size(Header.Bounds.Width, height);
        }
        public virtual void CalcLayout(GraphicsCache cache)
        {
            Rectangle content = Header.ContentBounds;
            if (Header.Image != null)
            {
                Size imageSize = PreliminaryResult.FixedImageSize.IsEmpty ? Header.Image.Size : PreliminaryResult.FixedImageSize;
                Header.ImageBounds = new Rectangle(content.Left, content.Top + (content.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                content = Rectangle.FromLTRB(Header.ImageBounds.Right, content.Top, content.Right, content.Bottom);
            }
            Header.TextBounds = content;
            UpdateToolTipVisibility(cache);
        }
        protected int CalculatePreliminaryContentWidth(SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            return Math.Max(0, Header.Bounds.Width - BordersWidth - preliminaryResult.ContentLeftPadding - preliminaryResult.ContentRightPadding);
        }
        protected Size CalculateUnclippedOutputTextSize(GraphicsCache cache, Size maxSize)
        {
            AppearanceObject appearance = Header.CaptionAppearance ?? new AppearanceObject();
            return Size.Ceiling(appearance.CalcTextSize(cache.Graphics, Header.Caption, 0));
        }
        protected int CalculateHeaderHeight(int textHeight, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            return textHeight + BordersWidth;
        }
        protected int CalculateAvailableContentHeight(int headerHeight, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
        {
            return Math.Max(0, headerHeight - BordersWidth);
        }
        protected void UpdateToolTipVisibility(GraphicsCache cache)
        {
            Header.ShouldShowToolTip = PreliminaryResult.TextSize.Width > Header.TextBounds.Width;
        }
    }
}
namespace DevExpress.XtraScheduler.Drawing.Headers.Native
{
    public class TabAreaPreliminaryLayoutResult : SchedulerHeaderPreliminaryLayoutResult { }
    /// <summary>Lays a tab area's tabs out from the left, each as wide as its caption needs and the rest of the area allows.</summary>
    public class TabAreaContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator
    {
        public TabAreaContentLayoutCalculator(TabArea header, TabAreaPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) { }
        public new TabArea Header { get { return (TabArea)base.Header; } }
        public override void CalcLayout(GraphicsCache cache)
        {
            int left = Header.ContentBounds.Left;
            bool first = true;
            foreach (SchedulerHeaderTab tab in Header.HeaderTabs)
            {
                tab.IsFirst = first;
                first = false;
                tab.Bounds = Rectangle.FromLTRB(left, Header.ContentBounds.Top, Math.Max(left, Header.ContentBounds.Right), Header.ContentBounds.Bottom);
                SchedulerHeaderPreliminaryLayoutResult result = tab.CalculateHeaderPreliminaryLayout(cache, PreliminaryResult.Painter);
                tab.CalcLayout(cache, result);
                left = tab.Bounds.Right;
            }
            Header.TextBounds = Header.ContentBounds;
        }
    }
}
