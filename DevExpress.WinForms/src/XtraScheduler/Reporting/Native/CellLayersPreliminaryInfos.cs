/*
 * Pairs an anchor for cell containers with the cell layer infos laid out under it, and gathers
 * such pairs into a collection; each pair keeps both values exactly as given and exposes them
 * read-only.
 */
using DevExpress.Utils;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region CellsLayoutPreliminaryInfos
	public class CellsLayoutPreliminaryInfos : DXCollection<CellsLayoutPreliminaryInfo> {
	}
	#endregion
	#region CellsLayoutPreliminaryInfo
	public class CellsLayoutPreliminaryInfo {
		AnchorInfo containersAnchor;
		CellsLayerInfos layers;
		/// <summary>
		/// Neither argument is checked, so either property can return null if null was passed.
		/// </summary>
		public CellsLayoutPreliminaryInfo(AnchorInfo containersAnchor, CellsLayerInfos layers) {
			this.containersAnchor = containersAnchor;
			this.layers = layers;
		}
		public CellsLayerInfos CellLayers { get { return layers; } }
		public AnchorInfo ContainersAnchor { get { return containersAnchor; } }
	}
	#endregion
}
