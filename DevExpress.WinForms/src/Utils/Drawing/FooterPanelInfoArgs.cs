/*
 * Describes a footer panel for painting. The base class holds the bounds and appearance, with the
 * state fixed at Normal, and this class adds the number of cell rows and the height of one cell.
 */
using System.Drawing;
namespace DevExpress.Utils.Drawing {
	public class FooterPanelInfoArgs : StyleObjectInfoArgs {
		int rowCount;
		int cellHeight;
		public FooterPanelInfoArgs(GraphicsCache cache, int rowCount, int cellHeight) : this(cache, null, Rectangle.Empty, rowCount, cellHeight) {
		}
		public FooterPanelInfoArgs(GraphicsCache cache, AppearanceObject style, Rectangle bounds, int rowCount, int cellHeight)
			: base(cache, bounds, style, ObjectState.Normal) {
			this.cellHeight = cellHeight;
			this.rowCount = rowCount;
		}
		public int CellHeight {
			get { return cellHeight; }
			set { cellHeight = value; }
		}
		public int RowCount {
			get { return rowCount; }
			set { rowCount = value; }
		}
		/// <summary>
		/// True only for two or more rows; zero or negative counts read as single-row.
		/// </summary>
		public bool IsMultiRow { get { return RowCount > 1; } }
	}
}
