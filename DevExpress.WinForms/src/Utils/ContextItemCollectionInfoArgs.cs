/*
 * Carries drawing arguments for a collection of context items: the base class gets a graphics
 * cache or an existing argument set plus the bounds, and the class adds the collection view info
 * and a settable SuppressDrawAutoItems flag.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
namespace DevExpress.Utils {
	public class ContextItemCollectionInfoArgs : GraphicsInfoArgs {
		public ContextItemCollectionInfoArgs(ContextItemCollectionViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) {
			this.ViewInfo = viewInfo;
		}
		public ContextItemCollectionInfoArgs(ContextItemCollectionViewInfo viewInfo, GraphicsInfoArgs info, Rectangle bounds) : base(info, bounds) {
			this.ViewInfo = viewInfo;
		}
		public ContextItemCollectionViewInfo ViewInfo { get; set; }
		public bool SuppressDrawAutoItems { get; set; }
	}
}
