/*
 * Lays out and draws a grid footer panel by handing frame geometry and drawing to a wrapped button
 * painter, then moving its rectangles in or out by one pixel. CalcObjectMinBounds sizes the panel
 * from the row count and cell height. CalcCellBounds places each cell in the client area, clipped
 * to it horizontally and stacked by row with a RowIndent gap. UpdateInfo is the hook through which
 * subclasses can change the info before the button painter sees it.
 */
using System.Drawing;
using DevExpress.Utils.Paint;
namespace DevExpress.Utils.Drawing {
	public class FooterPanelPainter : StyleObjectPainter {
		ObjectPainter panelButtonPainter;
		public FooterPanelPainter(ObjectPainter panelButtonPainter) {
			this.panelButtonPainter = panelButtonPainter;
		}
		public ObjectPainter PanelButtonPainter { get { return panelButtonPainter; } set { panelButtonPainter = value; } }
		protected virtual ObjectInfoArgs UpdateInfo(ObjectInfoArgs e) { return e; }
		protected virtual int RowIndent { get { return 1; } }
		public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
			Rectangle bounds = PanelButtonPainter.GetObjectClientRectangle(UpdateInfo(e));
			// The client area sits one pixel inside the button's client on each side;
			// CalcBoundsByClientRectangle inflates by one to undo this.
			bounds.Inflate(-1, -1);
			return bounds;
		}
		public override Rectangle CalcObjectBounds(ObjectInfoArgs e) { return e.Bounds; }
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			Rectangle res = PanelButtonPainter.CalcBoundsByClientRectangle(UpdateInfo(e), client);
			res.Inflate(1, 1);
			return res;
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			FooterPanelInfoArgs info = e as FooterPanelInfoArgs;
			// Width is fixed at 100; only the height depends on the info.
			Rectangle bounds = new Rectangle(0, 0, 100, info.CellHeight);
			if(info.RowCount > 1) {
				// Each row after the first adds the indent gap: CellHeight 20, RowCount 3,
				// RowIndent 1 gives (20 + 1) * 3 = 63.
				bounds.Height = (info.CellHeight + RowIndent) * info.RowCount;
			}
			return CalcBoundsByClientRectangle(e, bounds);
		}
		public virtual Rectangle CalcCellBounds(Rectangle footerClient, Rectangle column, int cellHeight, int rowIndex, int rowCount) {
			// The height spans rowCount cell heights and does not include the indent gaps.
			Rectangle cellBounds = new Rectangle(column.X, footerClient.Y, column.Width, cellHeight * rowCount);
			// Clips the left edge: a column at X = 5 with width 50 in a client starting at X = 10
			// becomes X = 10, width 45.
			if(cellBounds.X < footerClient.X) {
				cellBounds.Width = cellBounds.Right - footerClient.X;
				cellBounds.X = footerClient.X;
			}
			if(cellBounds.Right > footerClient.Right) {
				cellBounds.Width = footerClient.Right - cellBounds.X;
			}
			// Takes one pixel off each side, which leaves a two-pixel gap between neighbouring
			// cells.
			cellBounds.Inflate(-1, 0);
			// Row k starts k * (cellHeight + RowIndent) below the client top; row 2 with height 20
			// and indent 1 starts 42 pixels down.
			if(rowIndex > 0) cellBounds.Y += (cellHeight + RowIndent) * rowIndex;
			return cellBounds;
		}
		public override void DrawObject(ObjectInfoArgs e) {
			PanelButtonPainter.DrawObject(UpdateInfo(e));
		}
	}
}
