/*
 * Declares the public option enums for scheduler report controls: column order, content layout,
 * color schema, content mode, printing all, odd or even columns, interval format type, and how
 * finely visible intervals are split.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Design;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.Services.Internal;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Localization.Design;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Drawing;
using System.Security.Permissions;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraScheduler.Reporting.Native;
using DevExpress.Printing.Native;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.Internal.Printing;
using System.Web;
using DevExpress.XtraScheduler.Styles;
using DevExpress.Data;

namespace DevExpress.XtraScheduler.Reporting {
	#region ColumnArrangementMode
	/// <summary>
	/// Ascending is 0, so it is the value of an unset field.
	/// </summary>
	public enum ColumnArrangementMode {
		Ascending,
		Descending
	}
	#endregion
	#region ControlContentLayoutType
	public enum ControlContentLayoutType {
		Fit,
		Tile
	}
	#endregion
	#region PrintColorSchema
	public enum PrintColorSchema {
		Default,
		FullColor,
		GrayScale,
		BlackAndWhite
	}
	#endregion
	#region PrintContentMode
	public enum PrintContentMode {
		CurrentColumn,
		AllColumns
	}
	#endregion
	#region PrintInColumnMode
	/// <summary>
	/// All is 0 and therefore the default value.
	/// </summary>
	public enum PrintInColumnMode {
		All,
		Odd,
		Even
	}
	#endregion
	#region TimeIntervalFormatType
	public enum TimeIntervalFormatType {
		Default,
		Daily,
		Weekly,
		Monthly,
		Timeline
	}
	#endregion
	#region VisibleIntervalsSplitting
	/// <summary>
	/// Values run from None at 0 through Hour at 1 up to Year at 6, in order of growing span, so
	/// comparing the integers compares span length.
	/// </summary>
	public enum VisibleIntervalsSplitting {
		None,
		Hour,
		Day,
		Week,
		Month,
		Quarter,
		Year
	}
	#endregion
}
