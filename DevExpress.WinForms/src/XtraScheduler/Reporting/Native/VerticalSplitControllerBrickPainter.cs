/*
 * Exports a vertical split controller brick to table formats as a picture. For RTF and XLS, the
 * cell is filled through the base table-cell image path, stretched and drawn with antialiased
 * text. For HTML, the brick is drawn onto a 24-bit bitmap of its pixel bounds over a resolved
 * background color. That bitmap is copied into a smaller bitmap that trims the borders, and the
 * result is set as a stretched cell image. Its reported size is scaled by the export context's
 * scale factor.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BrickExporters;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraReports.UI;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Reporting.Native;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.Utils.Internal;
using DevExpress.XtraScheduler.Reporting;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region VerticalSplitControllerBrickPainter

	public class VerticalSplitControllerBrickPainter : SchedulerPanelBrickExporter {
		VerticalSplitControllerBrick VerticalSplitControllerBrick { get { return Brick as VerticalSplitControllerBrick; } }
		protected internal override BrickViewData[] GetExportData(ExportContext exportContext, RectangleF rect, RectangleF clipRect) {
			// The whole brick rectangle, rounded, becomes a single table cell; clipRect plays no
			// part.
			return exportContext.CreateBrickViewDataArray(Style, GraphicsUnitConverter.Round(rect), TableCell);
		}
		protected internal override void FillHtmlTableCellInternal(IHtmlExportProvider exportProvider) {
			// The cell image is set first, and the base handling runs afterwards.
			FillHtmlTableCellCore(exportProvider);
			base.FillHtmlTableCellInternal(exportProvider);
		}
		protected internal override void FillRtfTableCellInternal(IRtfExportProvider exportProvider) {
		   FillTableCell(exportProvider);
		}
		protected override DXImage CreateTableCellImage(ITableExportProvider exportProvider, RectangleF rect) {
			// The callback switches text rendering to antialias before the cell image is drawn.
			return CreateTableCellImageCore(exportProvider, rect, false, x => {
				x.TextRenderingHint = global::DevExpress.Drawing.DXTextRenderingHint.AntiAlias;
			});
		}
		protected internal override void FillXlTableCellInternal(IXlExportProvider exportProvider) {
		   FillTableCell(exportProvider);
		}
		void FillTableCell(ITableExportProvider exportProvider) {
		   FillTableCellWithImage(exportProvider, ImageSizeMode.StretchImage, ImageAlignment.Default);
		}
		protected override void FillHtmlTableCellCore(IHtmlExportProvider exportProvider) {
		   Rectangle cellBounds = exportProvider.CurrentData.OriginalBounds;
		   // The cell keeps its original position, but its size becomes the client rectangle the
		   // brick reports at pixel resolution.
		   cellBounds.Size = Size.Round(VerticalSplitControllerBrick.GetClientRectangle(cellBounds, GraphicsDpi.Pixel).Size);
		   DXImage image = CreateExportImage(exportProvider.CurrentData);
		   Size resImageSize = GetResolutionImageSize(image, exportProvider.ExportContext);
		   TableCellImageInfo imageInfo = new TableCellImageInfo(resImageSize, ImageSizeMode.StretchImage, ImageAlignment.Default);
		   exportProvider.SetCellImage(image, imageInfo, cellBounds, PaddingInfo.Empty, VerticalSplitControllerBrick.Padding);
		}
		DXImage CreateExportImage(IBrickViewData brickViewData) {
			Rectangle brickBounds = brickViewData.OriginalBounds;
			// The bitmap is sized in pixels while drawing works in document units, so the same
			// size is converted with PixelToDoc for the drawing rectangle.
			Bitmap image = new Bitmap(brickBounds.Width, brickBounds.Height, PixelFormat.Format24bppRgb);
			Bitmap bitmapWithBorders = null;
			RectangleF brickRect = GraphicsUnitConverter.PixelToDoc(new RectangleF(0, 0, brickBounds.Width, brickBounds.Height));

			using (GdiGraphics gr = new ImageGraphics(image, VerticalSplitControllerBrick.PrintingSystem)) {
				gr.FillRectangle(new DXSolidBrush(GetExportImageBackColor()), brickRect);
				Draw(gr, brickRect);
			}

			// The negative origin shifts the full image up and left, cropping the top and left
			// borders, while the reduced size crops the right and bottom ones.
			RectangleF clientBoundsWithoutBorders = CalculateBorderFreeClientBounds(VerticalSplitControllerBrick, brickBounds);
			bitmapWithBorders = new Bitmap((int)clientBoundsWithoutBorders.Width, (int)clientBoundsWithoutBorders.Height, PixelFormat.Format24bppRgb);

			using (Graphics g = System.Drawing.Graphics.FromImage(bitmapWithBorders)) {
				g.DrawImage(image, clientBoundsWithoutBorders.X, clientBoundsWithoutBorders.Y);
			}
			return (global::DevExpress.XtraPrinting.Native.ImageHelper.ToDXImage(bitmapWithBorders));
		}
		/// <summary>
		/// Example: bounds of 100x50 with a border width of 2 on all four sides give (-2, -2, 96,
		/// 46). Sides without a border flag leave that edge alone, and a zero width returns the
		/// full bounds.
		/// </summary>
		RectangleF CalculateBorderFreeClientBounds(VisualBrick brick, RectangleF bounds) {
			float x = 0;
			float y = 0;
			float width = bounds.Width;
			float height = bounds.Height;
			float borderWidth = brick.BorderWidth;

			if (borderWidth == 0)
				return new RectangleF(x, y, width, height);
			if ((brick.Sides & BorderSide.Left) != 0) {
				x -= borderWidth;
				width -= borderWidth;
			}
			if ((brick.Sides & BorderSide.Right) != 0) {
				width -= borderWidth;
			}
			if ((brick.Sides & BorderSide.Top) != 0) {
				y -= borderWidth;
				height -= borderWidth;
			}
			if ((brick.Sides & BorderSide.Bottom) != 0) {
				height -= borderWidth;
			}
			return new RectangleF(x, y, width, height);
		}
		protected internal virtual Color GetExportImageBackColor() {
			// A transparent control back color falls back to the report's page color, and a
			// transparent page color falls back to white.
			Color backColor = VerticalSplitControllerBrick.Control.BackColor;
			if (backColor == Color.Transparent) {
				backColor = ((XtraReport)VerticalSplitControllerBrick.Control.Report).PageColor;
			}
			if (backColor == Color.Transparent) {
				backColor = Color.White;
			}
			return backColor;
		}
		protected System.Drawing.Size GetResolutionImageSize(DXImage image, IPrintingSystemContext context) {
			// A null image gives an empty size. Otherwise the image size is scaled, so 200x100 at
			// a factor of 1.5 becomes 300x150.
			if (image == null)
				return Size.Empty;
			return MathMethods.Scale(image.Size, VisualBrick.GetScaleFactor(context)).ToSize();
		}
	}
	#endregion
}
