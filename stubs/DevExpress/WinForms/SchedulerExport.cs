// Stand-in for the DevExpress brick export core (XtraPrinting export: the export context and brick view data, the
// table export providers of HTML, RTF and spreadsheet cells, brick exporters named by a brick's BrickExporter attribute,
// GDI image graphics, DXImage) that 001's Reporting/Native/VerticalSplitControllerBrickPainter.cs derives from. A table
// export here lists the cells it was given (style, image and bounds); writing HTML, RTF or spreadsheet files is not
// rebuilt. Bricks are drawn as their back colour and borders (document units), nested bricks over them. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BrickExporters;
using DevExpress.XtraPrinting.Export;

namespace DevExpress.Drawing
{
    public enum DXTextRenderingHint { SystemDefault, AntiAlias, ClearTypeGridFit }
    /// <summary>An image of the drawing layer.</summary>
    public class DXImage
    {
        public DXImage(Image image) { Image = image; }
        public Image Image { get; private set; }
        public Size Size { get { return Image.Size; } }
    }
    public class DXFont
    {
        public DXFont(string name, float size) { Name = name; Size = size; }
        public string Name { get; private set; }
        public float Size { get; private set; }
    }
    public class DXSolidBrush
    {
        public DXSolidBrush(Color color) { Color = color; }
        public Color Color { get; private set; }
    }
}
namespace DevExpress.XtraPrinting
{
    public enum ImageSizeMode { Normal, StretchImage, ZoomImage }
    public enum ImageAlignment { Default, TopLeft, MiddleCenter }
    /// <summary>A brick's place in an export: its style, its bounds (pixels) and the brick that fills the cell.</summary>
    public interface IBrickViewData
    {
        BrickStyle Style { get; }
        Rectangle OriginalBounds { get; }
        VisualBrick TableCell { get; }
    }
    public class BrickViewData : IBrickViewData
    {
        public BrickViewData(BrickStyle style, RectangleF bounds, VisualBrick tableCell) { Style = style; OriginalBounds = Rectangle.Round(bounds); TableCell = tableCell; }
        public BrickStyle Style { get; private set; }
        public Rectangle OriginalBounds { get; private set; }
        public VisualBrick TableCell { get; private set; }
    }
    /// <summary>GDI+ graphics measured in document units (1/300 inch).</summary>
    public class GdiGraphics : IDisposable
    {
        readonly Graphics graphics;
        public GdiGraphics(Graphics graphics)
        {
            this.graphics = graphics;
            graphics.PageUnit = GraphicsUnit.Document;
        }
        public DXTextRenderingHint TextRenderingHint
        {
            get { return graphics.TextRenderingHint == System.Drawing.Text.TextRenderingHint.AntiAlias ? DXTextRenderingHint.AntiAlias : DXTextRenderingHint.SystemDefault; }
            set { graphics.TextRenderingHint = value == DXTextRenderingHint.AntiAlias ? System.Drawing.Text.TextRenderingHint.AntiAlias : System.Drawing.Text.TextRenderingHint.SystemDefault; }
        }
        public void FillRectangle(DXSolidBrush brush, RectangleF rect)
        {
            using (SolidBrush b = new SolidBrush(brush.Color))
                graphics.FillRectangle(b, rect);
        }
        public void Dispose() { graphics.Dispose(); }
    }
    /// <summary>Graphics that draw into an image, for a printing system.</summary>
    public class ImageGraphics : GdiGraphics
    {
        public ImageGraphics(Image image, PrintingSystemBase ps) : base(Graphics.FromImage(image)) { PrintingSystem = ps; }
        public PrintingSystemBase PrintingSystem { get; private set; }
    }
}
namespace DevExpress.XtraPrinting.Native
{
    public static class ImageHelper
    {
        public static DXImage ToDXImage(Image image) { return image == null ? null : new DXImage(image); }
    }
    public static class MathMethods
    {
        public static SizeF Scale(Size size, float factor) { return new SizeF(size.Width * factor, size.Height * factor); }
    }
}
namespace DevExpress.XtraPrinting.Export
{
    /// <summary>What an export runs in: its printing system and zoom.</summary>
    public class ExportContext : IPrintingSystemContext
    {
        public ExportContext(PrintingSystemBase ps) { PrintingSystem = ps; ScaleFactor = 1f; }
        public PrintingSystemBase PrintingSystem { get; private set; }
        public float ScaleFactor { get; set; }
        public BrickViewData[] CreateBrickViewDataArray(BrickStyle style, RectangleF bounds, VisualBrick tableCell)
        {
            return new[] { new BrickViewData(style, bounds, tableCell) };
        }
    }
    /// <summary>How an image fills a table cell.</summary>
    public class TableCellImageInfo
    {
        public TableCellImageInfo(Size size, ImageSizeMode sizeMode, ImageAlignment alignment) { Size = size; SizeMode = sizeMode; Alignment = alignment; }
        public Size Size { get; private set; }
        public ImageSizeMode SizeMode { get; private set; }
        public ImageAlignment Alignment { get; private set; }
    }
    /// <summary>An export into table cells: the current brick's view data, and the cell it is filling.</summary>
    public interface ITableExportProvider
    {
        IBrickViewData CurrentData { get; }
        ExportContext ExportContext { get; }
        void SetCellStyle(BrickStyle style);
        void SetCellImage(DXImage image, TableCellImageInfo imageInfo, Rectangle bounds, PaddingInfo imagePadding, PaddingInfo cellPadding);
    }
    public interface IRtfExportProvider : ITableExportProvider { }
    public interface IXlExportProvider : ITableExportProvider { }
    public enum TableExportFormat { Html, Rtf, Xls }
    /// <summary>A cell of a table export: its bounds, style and image.</summary>
    public class ExportedCell
    {
        public Rectangle Bounds { get; set; }
        public BrickStyle Style { get; set; }
        public DXImage Image { get; set; }
        public TableCellImageInfo ImageInfo { get; set; }
        public Rectangle ImageBounds { get; set; }
        public PaddingInfo CellPadding { get; set; }
    }
    /// <summary>
    /// Exports bricks into the cells of a table in one format: each brick's exporter (named by its BrickExporter
    /// attribute) gives the brick's view data, and fills one cell for each.
    /// </summary>
    public class TableExportProvider : global::DevExpress.XtraPrinting.Export.Web.IHtmlExportProvider, IRtfExportProvider, IXlExportProvider
    {
        readonly TableExportFormat format;
        ExportedCell cell;
        public TableExportProvider(ExportContext context, TableExportFormat format) { ExportContext = context; this.format = format; Cells = new List<ExportedCell>(); }
        public ExportContext ExportContext { get; private set; }
        public IBrickViewData CurrentData { get; private set; }
        public List<ExportedCell> Cells { get; private set; }
        public void ExportBrick(VisualBrick brick, RectangleF bounds)
        {
            VisualBrickExporter exporter = VisualBrickExporter.Create(brick);
            foreach (BrickViewData data in exporter.GetExportData(ExportContext, bounds, bounds))
            {
                CurrentData = data;
                cell = new ExportedCell { Bounds = data.OriginalBounds };
                Cells.Add(cell);
                if (format == TableExportFormat.Html) exporter.FillHtmlTableCellInternal(this);
                else if (format == TableExportFormat.Rtf) exporter.FillRtfTableCellInternal(this);
                else exporter.FillXlTableCellInternal(this);
            }
        }
        public void SetCellStyle(BrickStyle style) { cell.Style = style; }
        public void SetCellImage(DXImage image, TableCellImageInfo imageInfo, Rectangle bounds, PaddingInfo imagePadding, PaddingInfo cellPadding)
        {
            cell.Image = image;
            cell.ImageInfo = imageInfo;
            cell.ImageBounds = bounds;
            cell.CellPadding = cellPadding;
        }
    }
}
namespace DevExpress.XtraPrinting.Export.Web
{
    public interface IHtmlExportProvider : ITableExportProvider { }
}
namespace DevExpress.XtraPrinting.BrickExporters
{
    /// <summary>Names the exporter class of a brick class.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BrickExporterAttribute : Attribute
    {
        public BrickExporterAttribute(Type exporterType) { ExporterType = exporterType; }
        public Type ExporterType { get; private set; }
    }
    /// <summary>Exports a visual brick: draws its back colour and borders, and fills a table cell with its style.</summary>
    public class VisualBrickExporter
    {
        /// <summary>The exporter named by the brick's BrickExporter attribute (without one, a panel or visual brick exporter).</summary>
        public static VisualBrickExporter Create(VisualBrick brick)
        {
            BrickExporterAttribute attribute = (BrickExporterAttribute)Attribute.GetCustomAttribute(brick.GetType(), typeof(BrickExporterAttribute), true);
            VisualBrickExporter exporter = attribute != null ? (VisualBrickExporter)Activator.CreateInstance(attribute.ExporterType)
                : brick is PanelBrick ? new PanelBrickExporter() : new VisualBrickExporter();
            exporter.Brick = brick;
            return exporter;
        }
        public VisualBrick Brick { get; private set; }
        protected BrickStyle Style { get { return Brick.Style; } }
        protected VisualBrick TableCell { get { return Brick; } }
        protected internal virtual BrickViewData[] GetExportData(ExportContext exportContext, RectangleF rect, RectangleF clipRect)
        {
            return exportContext.CreateBrickViewDataArray(Style, rect, TableCell);
        }
        protected internal virtual void FillHtmlTableCellInternal(global::DevExpress.XtraPrinting.Export.Web.IHtmlExportProvider exportProvider)
        {
            exportProvider.SetCellStyle(Style);
        }
        protected internal virtual void FillRtfTableCellInternal(IRtfExportProvider exportProvider) { exportProvider.SetCellStyle(Style); }
        protected internal virtual void FillXlTableCellInternal(IXlExportProvider exportProvider) { exportProvider.SetCellStyle(Style); }
        protected virtual void FillHtmlTableCellCore(global::DevExpress.XtraPrinting.Export.Web.IHtmlExportProvider exportProvider) { }
        /// <summary>Fills the current cell with an image of the brick.</summary>
        protected void FillTableCellWithImage(ITableExportProvider exportProvider, ImageSizeMode sizeMode, ImageAlignment alignment)
        {
            Rectangle bounds = exportProvider.CurrentData.OriginalBounds;
            DXImage image = CreateTableCellImage(exportProvider, bounds);
            exportProvider.SetCellImage(image, new TableCellImageInfo(image.Size, sizeMode, alignment), bounds, PaddingInfo.Empty, Brick.Padding);
        }
        protected virtual DXImage CreateTableCellImage(ITableExportProvider exportProvider, RectangleF rect)
        {
            return CreateTableCellImageCore(exportProvider, rect, true, null);
        }
        /// <summary>
        /// Draws the brick into an image of rect's size (pixels): a transparent one, or a 24-bit one on white; customize
        /// sets the graphics up first.
        /// </summary>
        protected DXImage CreateTableCellImageCore(ITableExportProvider exportProvider, RectangleF rect, bool transparent, Action<GdiGraphics> customize)
        {
            Bitmap image = new Bitmap(Math.Max(1, (int)rect.Width), Math.Max(1, (int)rect.Height), transparent ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            using (GdiGraphics gr = new ImageGraphics(image, exportProvider.ExportContext.PrintingSystem))
            {
                RectangleF docRect = GraphicsUnitConverter.PixelToDoc(new RectangleF(0, 0, image.Width, image.Height));
                if (!transparent) gr.FillRectangle(new DXSolidBrush(Color.White), docRect);
                if (customize != null) customize(gr);
                Draw(gr, docRect);
            }
            return new DXImage(image);
        }
        /// <summary>Draws the brick at rect (document units): its back colour, then its borders.</summary>
        protected internal virtual void Draw(GdiGraphics gr, RectangleF rect)
        {
            if (Brick.BackColor.A > 0) gr.FillRectangle(new DXSolidBrush(Brick.BackColor), rect);
            float w = Brick.BorderWidth * GraphicsDpi.Document / GraphicsDpi.Pixel;
            if (w <= 0) return;
            DXSolidBrush border = new DXSolidBrush(Brick.Style.BorderColor);
            if ((Brick.Sides & BorderSide.Left) != 0) gr.FillRectangle(border, new RectangleF(rect.Left, rect.Top, w, rect.Height));
            if ((Brick.Sides & BorderSide.Top) != 0) gr.FillRectangle(border, new RectangleF(rect.Left, rect.Top, rect.Width, w));
            if ((Brick.Sides & BorderSide.Right) != 0) gr.FillRectangle(border, new RectangleF(rect.Right - w, rect.Top, w, rect.Height));
            if ((Brick.Sides & BorderSide.Bottom) != 0) gr.FillRectangle(border, new RectangleF(rect.Left, rect.Bottom - w, rect.Width, w));
        }
    }
    /// <summary>Exports a panel brick: the panel, then each nested visual brick at its place in it.</summary>
    public class PanelBrickExporter : VisualBrickExporter
    {
        protected internal override void Draw(GdiGraphics gr, RectangleF rect)
        {
            base.Draw(gr, rect);
            foreach (VisualBrick brick in ((PanelBrick)Brick).Bricks.OfType<VisualBrick>())
                Create(brick).Draw(gr, new RectangleF(rect.X + brick.Rect.X, rect.Y + brick.Rect.Y, brick.Rect.Width, brick.Rect.Height));
        }
    }
}
