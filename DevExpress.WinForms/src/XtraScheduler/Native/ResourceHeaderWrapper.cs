/*
 * Records a resource's expanded state once, when it is built, from either a header's resource or a
 * cell layer, so IsExpanded doesn't follow later changes.
 */
#region Using Directives

using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region ResourceHeaderWrapper
	public class ResourceHeaderWrapper {
		bool isExpanded;
		public ResourceHeaderWrapper(SchedulerHeader header) {
			// The header's resource must implement IInternalResource, or this cast throws.
			this.isExpanded = ((IInternalResource)header.Resource).IsExpanded;
		}
		public ResourceHeaderWrapper(CellsLayerInfoBase layerInfo) {
			this.isExpanded = layerInfo.IsExpanded;
		}
		public bool IsExpanded { get { return isExpanded; } }
	}
	#endregion
}
