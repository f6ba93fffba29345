/*
 * Holds one layer of visually continuous cells. Construction requires non-null cells and scopes
 * the layer's appointment view infos to the cells' resource and interval.
 */
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Drawing {
	#region CellsLayerInfo
	public class CellsLayerInfo : CellsLayerInfoBase {
		VisuallyContinuousCellsInfo cells;
		public CellsLayerInfo(int minHeight, int bottomPadding, VisuallyContinuousCellsInfo cells)
			: base(minHeight, bottomPadding) {
			Guard.ArgumentNotNull(cells, "cells");
			this.cells = cells;
			AppointmentViewInfos.SetResourceAndInterval(cells.Resource, cells.Interval);
		}
		public VisuallyContinuousCellsInfo CellsInfo { get { return cells; } }
		/// <summary>
		/// Returns null when no cells are visible.
		/// </summary>
		protected internal override SchedulerViewCellBase GetFirstCell() {
			if (CellsInfo.VisibleCells.Count == 0)
				return null;
			return CellsInfo.VisibleCells[0];
		}
	}
	#endregion
}
