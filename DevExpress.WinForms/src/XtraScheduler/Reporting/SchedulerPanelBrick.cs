using System.Collections.Generic;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BrickExporters;

namespace DevExpress.XtraScheduler.Reporting {
	#region SchedulerPanelBrick
	/// <summary>
	/// The panel a scheduler report control is printed into; the control owns it.
	/// </summary>
	[BrickExporter(typeof(SchedulerPanelBrickExporter))]
	public class SchedulerPanelBrick : PanelBrick {
		public SchedulerPanelBrick(ReportViewControlBase control) {
			BrickOwner = control;
		}
	}
	#endregion
	#region SchedulerPanelBrickExporter
	public class SchedulerPanelBrickExporter : PanelBrickExporter {
	}
	#endregion
	#region VerticalResourceHeaders
	/// <summary>
	/// Prints the resource headers beside a time cells control.
	/// </summary>
	public class VerticalResourceHeaders : ReportViewControlBase {
		public TimeCellsControlBase TimeCells { get; set; }
	}
	#endregion
}
namespace DevExpress.XtraScheduler.Reporting.Native {
	#region SplitPoints
	/// <summary>
	/// Offsets from a brick's top where a page may end.
	/// </summary>
	public class SplitPoints : List<float> {
	}
	#endregion
}
