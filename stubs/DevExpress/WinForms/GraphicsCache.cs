// Stand-in for the DevExpress WinForms drawing surface (DevExpress.Utils.Drawing.GraphicsCache, DevExpress.Utils.Paint.XPaint):
// a GDI+ Graphics with cached brushes and pens, clipping and DPI scale. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Paint event data with the graphics and the clip to paint.</summary>
    public class DXPaintEventArgs : EventArgs
    {
        public DXPaintEventArgs(PaintEventArgs e) : this(e.Graphics, e.ClipRectangle) { }
        public DXPaintEventArgs(Graphics graphics, Rectangle clipRectangle) { Graphics = graphics; ClipRectangle = clipRectangle; }
        public Graphics Graphics { get; private set; }
        public Rectangle ClipRectangle { get; private set; }
    }

    /// <summary>Saves, sets and restores the clip region of a GraphicsCache.</summary>
    public class GraphicsClip
    {
        private readonly GraphicsCache cache;
        internal GraphicsClip(GraphicsCache cache) { this.cache = cache; }
        /// <summary>The bounds that can be painted: the graphics' visible clip.</summary>
        public Rectangle MaximumBounds { get { return cache.Graphics == null ? Rectangle.Empty : Rectangle.Round(cache.Graphics.VisibleClipBounds); } }
        public GraphicsClipState SaveClip() { return new GraphicsClipState(cache.Graphics == null ? null : cache.Graphics.Clip); }
        public GraphicsClipState SaveAndSetClip(Rectangle bounds) { var state = SaveClip(); SetClip(bounds); return state; }
        public void SetClip(Rectangle bounds) { if (cache.Graphics != null) cache.Graphics.SetClip(bounds); }
        public void SetClip(Rectangle bounds, CombineMode mode) { if (cache.Graphics != null) cache.Graphics.SetClip(bounds, mode); }
        public void ExcludeClip(Rectangle bounds) { if (cache.Graphics != null) cache.Graphics.ExcludeClip(bounds); }
        public void RestoreClip(GraphicsClipState state) { if (cache.Graphics != null && state != null && state.Region != null) cache.Graphics.Clip = state.Region; }
        public void RestoreClipRelease(GraphicsClipState state) { RestoreClip(state); if (state != null) state.Dispose(); }
        /// <summary>False when the bounds lie wholly outside the clip, so painting them can be skipped.</summary>
        public bool CanDraw(Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0) return false;
            return cache.Graphics == null || cache.Graphics.IsVisible(bounds);
        }
    }

    public sealed class GraphicsClipState : IDisposable
    {
        internal GraphicsClipState(Region region) { Region = region; }
        internal Region Region { get; private set; }
        public void Dispose() { if (Region != null) Region.Dispose(); Region = null; }
    }

    /// <summary>A Graphics with cached solid brushes and pens, its clip helper and the DPI scale of the control it paints.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
        private readonly Dictionary<KeyValuePair<Color, float>, Pen> pens = new Dictionary<KeyValuePair<Color, float>, Pen>();
        private Graphics graphics;
        private XPaint paint;
        private GraphicsClip clipInfo;
        internal bool basedOnInvalidSharedGraphics;

        public GraphicsCache(Graphics graphics) : this(graphics, null) { }
        public GraphicsCache(Graphics graphics, ScaleHelper scaleDPI) { this.graphics = graphics; ScaleDPI = scaleDPI; }

        public Graphics Graphics { get { return graphics; } }
        public DXPaintEventArgs PaintArgs { get; private set; }
        public ScaleHelper ScaleDPI { get; set; }
        public float? ScaleFactor { get { return graphics == null ? 1f : graphics.DpiX / 96f; } }
        public int DeviceDpi { get { return graphics == null ? 96 : (int)graphics.DpiX; } }
        /// <summary>
        /// Always false in this stub, so callers take their GDI+ path; in DevExpress this is true
        /// when the cache paints through DirectX.
        /// </summary>
        public bool UseDirectXPaint { get { return false; } }
        public XPaint Paint { get { return paint ?? (paint = XPaint.Graphics); } set { paint = value; } }
        public GraphicsClip ClipInfo { get { return clipInfo ?? (clipInfo = new GraphicsClip(this)); } }
        public SmoothingMode SmoothingMode { get { return graphics.SmoothingMode; } set { graphics.SmoothingMode = value; } }
        public object ActiveSkinInfo { get; private set; }

        public void SetGraphics(Graphics value) { graphics = value; }
        public void SetActiveSkinInfo(object lookAndFeel) { ActiveSkinInfo = lookAndFeel; }
        public Rectangle CalcRectangle(Rectangle bounds) { return bounds; }

        public SolidBrush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush)) brushes[color] = brush = new SolidBrush(color);
            return brush;
        }
        public Pen GetPen(Color color) { return GetPen(color, 1); }
        public Pen GetPen(Color color, int width) { return GetPen(color, (float)width); }
        public Pen GetPen(Color color, float width)
        {
            Pen pen;
            var key = new KeyValuePair<Color, float>(color, width);
            if (!pens.TryGetValue(key, out pen)) pens[key] = pen = new Pen(color, width);
            return pen;
        }
        public Brush GetGradientBrush(Rectangle rect, Color color1, Color color2, LinearGradientMode mode)
        {
            return new LinearGradientBrush(rect, color1, color2, mode);
        }

        public void FillRectangle(Brush brush, Rectangle rect) { if (rect.Width > 0 && rect.Height > 0) graphics.FillRectangle(brush, rect); }
        public void FillRectangle(Brush brush, RectangleF rect) { graphics.FillRectangle(brush, rect); }
        public void FillRectangle(Color color, Rectangle rect) { FillRectangle(GetSolidBrush(color), rect); }
        public void FillRectangle(Color color, RectangleF rect) { FillRectangle(GetSolidBrush(color), rect); }
        public void FillPolygon(Point[] points, Color color) { graphics.FillPolygon(GetSolidBrush(color), points); }
        public void FillPolygon(Point[] points, Brush brush) { graphics.FillPolygon(brush, points); }
        public void FillEllipse(Brush brush, Rectangle rect) { graphics.FillEllipse(brush, rect); }
        public void DrawRectangle(Pen pen, Rectangle rect) { graphics.DrawRectangle(pen, rect); }
        public void DrawRectangle(Rectangle rect, Color color) { graphics.DrawRectangle(GetPen(color), rect); }
        public void DrawLine(Pen pen, Point p1, Point p2) { graphics.DrawLine(pen, p1, p2); }
        public void DrawLine(Point p1, Point p2, Color color, int width) { graphics.DrawLine(GetPen(color, width), p1, p2); }
        public void DrawImage(Image image, Rectangle dest) { graphics.DrawImage(image, dest); }
        public void DrawImage(Image image, Point location) { graphics.DrawImage(image, location); }
        public void DrawImage(Image image, Rectangle dest, Rectangle src, GraphicsUnit unit) { graphics.DrawImage(image, dest, src, unit); }
        public void DrawImage(Image image, Point[] destPoints, Rectangle src, ColorMatrix matrix)
        {
            using (var attributes = new ImageAttributes())
            {
                if (matrix != null) attributes.SetColorMatrix(matrix);
                graphics.DrawImage(image, destPoints, src, GraphicsUnit.Pixel, attributes);
            }
        }
        public void DrawImage(Image image, PointF[] destPoints, RectangleF src, ColorMatrix matrix)
        {
            using (var attributes = new ImageAttributes())
            {
                if (matrix != null) attributes.SetColorMatrix(matrix);
                graphics.DrawImage(image, destPoints, src, GraphicsUnit.Pixel, attributes);
            }
        }
        public void DrawImage(Image image, RectangleF dest, RectangleF src, GraphicsUnit unit) { graphics.DrawImage(image, dest, src, unit); }
        public void FillPolygon(PointF[] points, Color color) { graphics.FillPolygon(GetSolidBrush(color), points); }
        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) { graphics.DrawString(text, font, brush, bounds, format); }
        public void DrawString(string text, Font font, Color foreColor, Rectangle bounds, StringFormat format) { graphics.DrawString(text, font, GetSolidBrush(foreColor), bounds, format); }
        public void DrawString(string text, Font font, Brush brush, Rectangle bounds) { graphics.DrawString(text, font, brush, bounds); }
        public void DrawVString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format, int angle)
        {
            GraphicsState state = graphics.Save();
            try
            {
                graphics.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                graphics.RotateTransform(-angle);
                bool turned = angle % 180 != 0;
                float w = turned ? bounds.Height : bounds.Width, h = turned ? bounds.Width : bounds.Height;
                graphics.DrawString(text, font, brush, new RectangleF(-w / 2, -h / 2, w, h), format);
            }
            finally { graphics.Restore(state); }
        }
        public SizeF CalcTextSize(string text, Font font, StringFormat format, int maxWidth) { return graphics.MeasureString(text, font, maxWidth <= 0 ? int.MaxValue : maxWidth, format); }
        public void DrawFocusRectangle(Rectangle bounds, Color foreColor, Color backColor) { ControlPaint.DrawFocusRectangle(graphics, bounds, foreColor, backColor); }

        /// <summary>Frees the cached brushes and pens; the graphics stays.</summary>
        public void Clear()
        {
            foreach (var brush in brushes.Values) brush.Dispose();
            foreach (var pen in pens.Values) pen.Dispose();
            brushes.Clear();
            pens.Clear();
        }
        public void Dispose() { Clear(); }
    }
}

namespace DevExpress.Utils.Paint
{
    /// <summary>Drawing primitives over a Graphics; one shared instance paints with GDI+.</summary>
    public class XPaint
    {
        private static readonly XPaint graphicsPaint = new XPaint();
        public static XPaint Graphics { get { return graphicsPaint; } }
        public int DeviceDpi { get; set; }

        public XPaint() { DeviceDpi = 96; }

        public virtual void FillRectangle(Graphics g, Brush brush, Rectangle r) { if (r.Width > 0 && r.Height > 0) g.FillRectangle(brush, r); }
        public virtual void FillRectangle(Graphics g, Brush brush, RectangleF r) { if (r.Width > 0 && r.Height > 0) g.FillRectangle(brush, r); }
        public virtual void DrawRectangle(Graphics g, Pen pen, Rectangle r) { g.DrawRectangle(pen, r); }
        public virtual void FillPolygon(Graphics g, Brush brush, Point[] points) { g.FillPolygon(brush, points); }
        public virtual void FillPolygon(DevExpress.Utils.Drawing.GraphicsCache cache, Color color, Point[] points) { cache.FillPolygon(points, color); }
        public virtual void DrawImage(Graphics g, Image image, Rectangle r) { g.DrawImage(image, r); }
        public virtual void DrawImage(Graphics g, Image image, RectangleF r) { g.DrawImage(image, r); }
        public virtual void DrawImage(Graphics g, Image image, Rectangle dest, Rectangle src, ImageAttributes attributes)
        {
            if (attributes == null) g.DrawImage(image, dest, src, GraphicsUnit.Pixel);
            else g.DrawImage(image, dest, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
        }
        /// <summary>
        /// The enabled flag is ignored here and the image is drawn as it is; DevExpress XPaint
        /// draws it in a greyed, disabled style when enabled is false.
        /// </summary>
        public virtual void DrawImage(Graphics g, Image image, Rectangle dest, Rectangle src, bool enabled) { DrawImage(g, image, dest, src, (ImageAttributes)null); }
        public virtual void DrawImageWithColorMatrix(Graphics g, Image image, Rectangle dest, Rectangle src, ColorMatrix matrix)
        {
            DrawImageWithColorMatrix(g, image, dest, src.X, src.Y, src.Width, src.Height, matrix);
        }
        public virtual void DrawImageWithColorMatrix(Graphics g, Image image, RectangleF dest, RectangleF src, ColorMatrix matrix)
        {
            using (var attributes = Attributes(matrix))
                g.DrawImage(image, new[] { dest.Location, new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Bottom) }, src, GraphicsUnit.Pixel, attributes);
        }
        public virtual void DrawImageWithColorMatrix(Graphics g, Image image, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, ColorMatrix matrix)
        {
            using (var attributes = Attributes(matrix))
                g.DrawImage(image, dest, srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel, attributes);
        }
        public virtual void DrawImageWithColorMatrix(Graphics g, Image image, PointF[] destPoints, RectangleF src, ColorMatrix matrix)
        {
            using (var attributes = Attributes(matrix))
                g.DrawImage(image, destPoints, src, GraphicsUnit.Pixel, attributes);
        }
        private static ImageAttributes Attributes(ColorMatrix matrix)
        {
            var attributes = new ImageAttributes();
            if (matrix != null) attributes.SetColorMatrix(matrix);
            return attributes;
        }
    }
}
