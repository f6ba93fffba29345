/*
 * Declares the scheduler's drag-and-drop mode enum with two values, Standard at 0 and Manual at 1.
 */
using System.Windows.Forms;

using DevExpress.XtraScheduler;
using System.Security.Permissions;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.Data.Helpers;

namespace DevExpress.XtraScheduler {
	#region DragDropMode
	public enum DragDropMode {
		Standard,
		Manual
	}
	#endregion
}
