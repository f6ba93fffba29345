using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region AnchorBase
	/// <summary>
	/// A place in a printed control: the resource and interval shown at Bounds, split further into
	/// its inner anchors (a resource's area into rows, a row into cells).
	/// </summary>
	public class AnchorBase {
		readonly AnchorCollection innerAnchors = new AnchorCollection();
		public AnchorBase(Resource resource, TimeInterval interval, Rectangle bounds) {
			Resource = resource;
			Interval = interval;
			Bounds = bounds;
		}
		public Resource Resource { get; private set; }
		public TimeInterval Interval { get; private set; }
		public Rectangle Bounds { get; private set; }
		public AnchorCollection InnerAnchors { get { return innerAnchors; } }
	}
	#endregion
	#region AnchorCollection
	public class AnchorCollection : DXCollection<AnchorBase> {
		public TimeIntervalCollection GetAnchorIntervals() {
			TimeIntervalCollection result = new TimeIntervalCollection();
			for (int i = 0; i < Count; i++)
				result.Add(this[i].Interval);
			return result;
		}
	}
	#endregion
}
