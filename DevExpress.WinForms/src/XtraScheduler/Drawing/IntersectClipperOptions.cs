/*
 * Declares three clipping choices: skip the current clip, apply it, or apply it in a
 * performance-oriented way, valued 0 to 2.
 */
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.UI;
namespace DevExpress.XtraScheduler.Drawing {
	#region IntersectClipperOptions
	public enum IntersectClipperOptions {
		SkipCurrentClip,
		ApplyCurrentClip,
		ApplyCurrentClipOptimizePerformance
	}
	#endregion
}
