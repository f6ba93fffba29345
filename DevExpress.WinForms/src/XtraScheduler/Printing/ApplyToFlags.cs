/*
 * Declares an internal bit-mask enum of scheduler areas, plus an All mask that combines them.
 */
#region Using Directives

using DevExpress.XtraScheduler.Design;
using System.ComponentModel.Design;
using DevExpress.XtraScheduler.UI;
using DevExpress.XtraScheduler;
using System.Security.Permissions;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.Utils;

#endregion

namespace DevExpress.XtraScheduler.Printing {
	#region ApplyToFlags
	/// <summary>
	/// There is no [Flags] attribute, but each value is a distinct power of two, so masks combine
	/// with the | operator: All is 0x3F (63), and Header | Cells is 0x28 (40).
	/// </summary>
	enum ApplyToFlags {
		AllDayArea = 0x01,
		Appointment = 0x02,
		AppointmentStatus = 0x04,
		Header = 0x08,
		TimeRuler = 0x10,
		Cells = 0x20,
		All = AllDayArea | Appointment | AppointmentStatus | Header | TimeRuler | Cells
	}
	#endregion
}
