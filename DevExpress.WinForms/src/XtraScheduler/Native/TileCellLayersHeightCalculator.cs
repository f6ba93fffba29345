/*
 * Sets each cell layer's actual height from its content height, clamped toward a given height as
 * the shrink and grow flags allow.
 */
#region Using Directives

using System;
using DevExpress.XtraScheduler.Drawing;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region TileCellLayersHeightCalculator
	public class TileCellLayersHeightCalculator : CellLayersHeightCalculator {
		public override void CalculateLayersHeight(CellsLayerInfos containers, bool canShrink, bool canGrow, int height) {
			for (int i = 0; i < containers.Count; i++) {
				CellsLayerInfoBase layerInfo = containers[i];
				layerInfo.ActualHeight = CalculateCore(layerInfo.ContentHeight, canShrink, canGrow, height);
			}
		}
		/// <summary>
		/// Starts from the content height. Without shrink the result is raised to at least height,
		/// and without grow it is cut to at most height, so with neither it equals height. For
		/// example, content 50 and height 80 with canShrink false gives 80.
		/// </summary>
		protected internal virtual int CalculateCore(int totalContaintHeight, bool canShrink, bool canGrow, int height) {
			int result = totalContaintHeight;
			if (!canShrink)
				result = Math.Max(result, height);
			if (!canGrow)
				result = Math.Min(result, height);
			return result;
		}
	}
	#endregion
}
