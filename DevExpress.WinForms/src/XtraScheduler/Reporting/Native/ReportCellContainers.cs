using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region ReportCellContainer
	/// <summary>
	/// A printed row of cells of one resource: a cell at each anchor, the row spanning them.
	/// </summary>
	public class ReportCellContainer : SchedulerViewCellContainer {
		readonly TimeCellsControlBase control;
		public ReportCellContainer(TimeCellsControlBase control, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			Guard.ArgumentNotNull(control, "control");
			this.control = control;
			Resource = resource;
			Interval = interval;
			ColorSchema = colorSchema;
		}
		public TimeCellsControlBase Control { get { return control; } }
		public virtual void CreateCellsByAnchors(AnchorCollection anchors) {
			Cells.Clear();
			foreach (AnchorBase anchor in anchors)
				Cells.Add(new SchedulerViewCellBase() { Interval = anchor.Interval, Resource = Resource });
		}
		/// <summary>
		/// Puts each cell at its anchor (cells and anchors pair up by index) and makes the row their
		/// union.
		/// </summary>
		public virtual void CalcLayout(AnchorCollection anchors, ViewPainterBase painter) {
			Rectangle bounds = Rectangle.Empty;
			for (int i = 0; i < Cells.Count; i++) {
				Rectangle cellBounds = anchors[i].Bounds;
				Cells[i].Bounds = cellBounds;
				bounds = bounds.IsEmpty ? cellBounds : Rectangle.Union(bounds, cellBounds);
			}
			Bounds = bounds;
		}
		/// <summary>
		/// Gives every cell the row's final top and height.
		/// </summary>
		public virtual void RecalcVerticalLayout(ViewPainterBase painter) {
			foreach (SchedulerViewCellBase cell in Cells)
				cell.Bounds = new Rectangle(cell.Bounds.X, Bounds.Y, cell.Bounds.Width, Bounds.Height);
		}
	}
	#endregion
}
