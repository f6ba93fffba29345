// Stand-in for the DevExpress WinForms painter bases, animation and text helpers, menu painter and collection contracts
// that 001's Utils files derive from and call. Built into DevExpress.WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Menu;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Draws an object described by its info args; the static helpers hand the cache to the args first.</summary>
    public class ObjectPainter {
        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache old = e.Cache;
            e.Cache = cache;
            try { painter.DrawObject(e); }
            finally { e.Cache = old; }
        }
        public static Rectangle CalcObjectMinBounds(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache old = e.Cache;
            e.Cache = cache;
            try { return painter.CalcObjectMinBounds(e); }
            finally { e.Cache = old; }
        }
        public virtual void DrawObject(ObjectInfoArgs e) { }
        public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return Rectangle.Empty; }
        public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return e.Bounds; }
        public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) { return e.Bounds; }
        public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return default(Rectangle); }
        /// <summary>The bounds for the client rectangle the args hold in their Bounds.</summary>
        public Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e) { return CalcBoundsByClientRectangle(e, e.Bounds); }
        /// <summary>The client rectangle of the object laid out in bounds.</summary>
        public Rectangle GetObjectClientRectangle(ObjectInfoArgs e, Rectangle bounds)
        {
            Rectangle old = e.Bounds;
            e.Bounds = bounds;
            try { return GetObjectClientRectangle(e); }
            finally { e.Bounds = old; }
        }
    }
    /// <summary>
    /// Unlike DevExpress, where StyleObjectPainter derives from ObjectPainter, this stub has no
    /// base class, so it cannot be passed to the static ObjectPainter.DrawObject or
    /// CalcObjectMinBounds helpers. Each of its rectangle methods returns an empty rectangle, and
    /// DrawObject draws nothing.
    /// </summary>
    public class StyleObjectPainter {
        public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return default(Rectangle); }
        public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) { return default(Rectangle); }
        public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return default(Rectangle); }
        public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return default(Rectangle); }
        public virtual void DrawObject(ObjectInfoArgs e) { }
    }
    public class SimpleButtonObjectPainter {
        public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return default(Rectangle); }
        public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return default(Rectangle); }
        public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return default(Rectangle); }
        public virtual void DrawObject(ObjectInfoArgs e) { }
    }
    /// <summary>An appearance with the extra state of animated items.</summary>
    public class AppearanceObjectEx : AppearanceObject { }
    public enum ImageLayoutMode { BottomCenter, BottomLeft, BottomRight, MiddleCenter, MiddleLeft, MiddleRight, Original, Squeeze, Stretch, StretchHorizontal, StretchVertical, TopCenter, TopLeft, TopRight, ZoomInside, ZoomOutside }
    public enum GlyphTextSymbolCount { One }
    public enum GlyphTextCaseMode { Default }
    public enum GlyphBackgroundType { Rectangle }
    public enum GlyphColorMode { All }
    public enum ImageAlignmentMode { BottomCenter, BottomLeft, BottomRight, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, TopLeft, TopRight }
}
namespace DevExpress.Utils.Drawing.Animation
{
    /// <summary>A cubic Bezier segment from P1 to P2 with handles P3 (at P1) and P4 (at P2); Calc gives its Y at an X.</summary>
    public struct SplineNode
    {
        public static readonly SplineNode Empty = new SplineNode();
        public PointD P1, P2, P3, P4;
        double ax, bx, cx, ay, by, cy;
        public void CalcParams()
        {
            cx = 3 * (P3.X - P1.X); bx = 3 * (P4.X - P3.X) - cx; ax = P2.X - P1.X - cx - bx;
            cy = 3 * (P3.Y - P1.Y); by = 3 * (P4.Y - P3.Y) - cy; ay = P2.Y - P1.Y - cy - by;
        }
        public double Calc(double x)
        {
            double lo = 0, hi = 1;
            for (int i = 0; i < 40; i++)
            {
                double t = (lo + hi) / 2;
                if (((ax * t + bx) * t + cx) * t + P1.X < x) lo = t; else hi = t;
            }
            double u = (lo + hi) / 2;
            return ((ay * u + by) * u + cy) * u + P1.Y;
        }
    }
}
namespace DevExpress.Utils.Menu
{
    /// <summary>The parts of a menu item being drawn: the whole bounds and the text and image places in it.</summary>
    public class DrawInfo
    {
        public DrawInfo(Rectangle bounds) { Bounds = bounds; }
        public Rectangle Bounds { get; private set; }
    }
    /// <summary>Measures and draws the items of a standard owner-drawn menu in the appearance of their state.</summary>
    public class DXMenuItemPainter : DXCustomMenuItemPainter {
        public bool SupportsSkinHighlightItem { get; set; }
        protected virtual int ButtonItemContentIndent { get { return 4; } }
        protected virtual ISvgPaletteProvider GetPalette(ObjectState state) { return null; }
        protected internal virtual AppearanceDefault GetAppearanceDefault(ObjectState itemState)
        {
            var result = new AppearanceDefault(SystemColors.MenuText, SystemColors.Menu);
            if (itemState == ObjectState.Disabled) result.ForeColor = SystemColors.GrayText;
            if (itemState == ObjectState.Hot || itemState == ObjectState.Pressed) { result.BackColor = SystemColors.MenuHighlight; result.ForeColor = SystemColors.HighlightText; }
            return result;
        }
        protected static ObjectState GetItemState(DrawItemState state)
        {
            if ((state & DrawItemState.Disabled) != 0) return ObjectState.Disabled;
            return (state & DrawItemState.Selected) != 0 ? ObjectState.Hot : ObjectState.Normal;
        }
        public override void DoMeasureItem(DXMenuItem item, DXMeasureItemEventArgs e)
        {
            Size text = TextRenderer.MeasureText(item.Caption ?? string.Empty, SystemInformation.MenuFont);
            e.ItemWidth = e.MaxImageSize.Width + ButtonItemContentIndent * 3 + text.Width;
            e.ItemHeight = Math.Max(e.MaxImageSize.Height, text.Height) + ButtonItemContentIndent;
        }
        public override void DoDrawItem(DXMenuItem item, DXDrawItemEventArgs e)
        {
            var info = new DrawInfo(e.Bounds);
            DrawButtonItemBackground(item, e, info);
            AppearanceDefault appearance = GetAppearanceDefault(GetItemState(e.State));
            int x = e.Bounds.X + ButtonItemContentIndent;
            if (item.Image != null) e.Graphics.DrawImage(item.Image, x, e.Bounds.Y + (e.Bounds.Height - item.Image.Height) / 2);
            x += e.MaxImageSize.Width + ButtonItemContentIndent;
            TextRenderer.DrawText(e.Graphics, item.Caption ?? string.Empty, e.Font ?? SystemInformation.MenuFont, new Rectangle(x, e.Bounds.Y, e.Bounds.Right - x, e.Bounds.Height), appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
        public override void DoDrawSeparator(DXDrawItemEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Menu, e.Bounds);
            int y = e.Bounds.Y + e.Bounds.Height / 2;
            e.Graphics.DrawLine(SystemPens.ControlDark, e.Bounds.X + ButtonItemContentIndent, y, e.Bounds.Right - ButtonItemContentIndent, y);
        }
        public override void DoMeasureSeparator(DXMenuItem item, DXMeasureItemEventArgs e) { e.ItemHeight = ButtonItemContentIndent * 2 + 1; }
        protected virtual void DrawButtonItemBackground(DXMenuItem item, DXDrawItemEventArgs e, DrawInfo info)
        {
            using (var brush = new SolidBrush(GetAppearanceDefault(GetItemState(e.State)).BackColor))
                e.Graphics.FillRectangle(brush, info.Bounds);
        }
    }
}
namespace DevExpress.Utils.Base
{
    /// <summary>A collection of the XtraCollection kind, whatever its item type.</summary>
    public interface IXtraCollection
    {
    }
    public interface IXtraCollection<T> : IXtraCollection
    {
    }
    public enum ListChangeType { ItemAdded, ItemChanged, ItemDeleted, ItemDeleting, ItemMoved, Reset }
    public delegate void ListChangeEventHandler(object sender, ListChangeEventArgs e);
}
namespace DevExpress.Utils
{
    public class CollectionChangedEventArgs<T> : EventArgs
    {
        public CollectionChangedEventArgs(CollectionChangedAction action, T element) { Action = action; Element = element; }
        public CollectionChangedAction Action { get; private set; }
        public T Element { get; private set; }
    }
    public enum CollectionChangedAction { Add, Changed, Clear, Remove }
    public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedEventArgs<T> e);
    /// <summary>A bitmap collection of one image size: images added through it are resized to that size.</summary>
    public class ImageCollection : Component
    {
        public ImageCollection() { Images = new Images(this); }
        public Images Images { get; private set; }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public Color TransparentColor { get; set; }
        public event EventHandler Changed;
        protected virtual void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        /// <summary>Images taken from an image list are shared with it and are not disposed here.</summary>
        public static void DestroyImageListImage(Image image) { }

        // What an image list can be: an ImageList, an ImageCollection, its inner list, a DPI-aware or an SVG collection.
        private static object GetImageListItem(object images, int index)
        {
            if (index < 0 || images == null) return null;
            var imageList = images as ImageList;
            if (imageList != null) return index < imageList.Images.Count ? imageList.Images[index] : null;
            var collection = images as ImageCollection;
            if (collection != null) images = collection.Images.InnerImages;
            var infos = images as InnerImagesList;
            if (infos != null) return index < infos.Count ? infos[index].Image : null;
            var dpiAware = images as IImageCollection;
            if (dpiAware != null) return index < dpiAware.ImageCount ? dpiAware.GetImage(index) : null;
            var svgImages = images as SvgImageCollection;
            if (svgImages != null) return index < svgImages.Count ? svgImages[index] : null;
            return null;
        }
        public static bool IsImageListImageExists(object images, int index) { return GetImageListItem(images, index) != null; }
        public static bool IsSvgImageExists(object images, int index) { return GetImageListItem(images, index) is SvgImage; }
        /// <summary>Only GIF images in a list are animated.</summary>
        public static bool SupportAnimation(object images, int index)
        {
            var image = GetImageListItem(images, index) as Image;
            return image != null && image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif);
        }
        public static Image GetImageListImage(object images, int index, ISvgPaletteProvider palette = null, Size? size = null)
        {
            object item = GetImageListItem(images, index);
            var svg = item as SvgImage;
            if (svg != null) return SvgBitmap.Create(svg).Render(size ?? GetImageListImageSize(images, index), palette, DefaultBoolean.Default, DefaultBoolean.Default);
            return item as Image;
        }
        public static Size GetImageListImageSize(object images, int index = -1, float? scaleFactor = null)
        {
            var imageList = images as ImageList;
            if (imageList != null) return imageList.ImageSize;
            var collection = images as ImageCollection;
            if (collection != null) return collection.ImageSize;
            var dpiAware = images as IImageCollection;
            if (dpiAware != null) return dpiAware.ImageSize;
            var svgImages = images as SvgImageCollection;
            if (svgImages != null) return svgImages.ImageSize;
            var image = GetImageListItem(images, index) as Image;
            return image == null ? Size.Empty : image.Size;
        }
    }
    /// <summary>The images of an ImageCollection.</summary>
    public class Images
    {
        private readonly ImageCollection owner;
        public Images(ImageCollection owner) { this.owner = owner; InnerImages = new InnerImagesList(this); }
        public InnerImagesList InnerImages { get; private set; }
        public Image this[int index] { get { return InnerImages[index].Image; } }
        public Image this[string name] { get { var info = InnerImages.Find(x => x.Name == name); return info == null ? null : info.Image; } }
        public int Count { get { return InnerImages.Count; } }
        public IEnumerator<Image> GetEnumerator() { foreach (ImageInfo info in InnerImages) yield return info.Image; }
        public virtual Image Resize(Image image)
        {
            Size size = owner.ImageSize;
            return image == null || size.IsEmpty || image.Size == size ? image : new Bitmap(image, size);
        }
    }
}
namespace DevExpress.Data
{
    /// <summary>A highlighted run of a display text: where it starts and how long it is.</summary>
    public struct DisplayTextHighlightRange
    {
        public DisplayTextHighlightRange(int start, int length) { Start = start; Length = length; }
        public int Start { get; private set; }
        public int Length { get; private set; }
    }
}
