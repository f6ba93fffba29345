/*
 * Lays out timeline cells for scheduler reports by creating report-specific timeline containers,
 * building each one's cells from anchors in a preliminary pass, then recomputing only its vertical
 * layout in a final pass, with both passes measured by the control's cell painter.
 */
using DevExpress.XtraScheduler.Drawing;
namespace DevExpress.XtraScheduler.Reporting.Native {
	#region TimelineCellsLayoutCalculator
	public class TimelineCellsLayoutCalculator : AutoHeightCellsLayoutCalculator {
		public TimelineCellsLayoutCalculator(TimelineCells control)
			: base(control) {
		}
		/// <summary>
		/// Hides the base property with a cast to TimelineCells.
		/// </summary>
		protected internal new TimelineCells Control { get { return (TimelineCells)base.Control; } }
		protected internal override SchedulerViewCellContainer CreateCellContainerInstance(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return new ReportTimelineCellContainer(Control, resource, interval, colorSchema);
		}
		/// <summary>
		/// Cells are created from the anchors before CalcLayout so the layout step has cells to
		/// position.
		/// </summary>
		internal override void CalculatePreliminaryContainer(SchedulerViewCellContainer container, AnchorCollection cellsAnchors) {
			// The cast throws InvalidCastException unless the container came from
			// CreateCellContainerInstance.
			ReportTimelineCellContainer reportTimelineCellContainer = (ReportTimelineCellContainer)container;
			reportTimelineCellContainer.CreateCellsByAnchors(cellsAnchors);
			reportTimelineCellContainer.CalcLayout(cellsAnchors, Control.Painter.CellPainter);
		}
		internal override void CalculateFinalContainer(ReportCellsLayerInfo layerInfo, SchedulerViewCellContainer container) {
			ReportTimelineCellContainer reportTimelineCellContainer = (ReportTimelineCellContainer)container;
			reportTimelineCellContainer.RecalcVerticalLayout(Control.Painter.CellPainter);
		}
		internal override ReportCellsLayerInfo CreateLayerInfo() {
			AppointmentPainter appointmentPainter = Control.Painter.AppointmentPainter;
			return new ReportCellsLayerInfo(MoreButtonSize.Height, appointmentPainter.BottomPadding);
		}
		/// <summary>
		/// The interval comes from the cells anchor's inner anchors; containerAnchor is not used.
		/// </summary>
		protected override TimeInterval GetCellContainerInterval(AnchorBase cellsAnchor, AnchorBase containerAnchor) {
			return cellsAnchor.InnerAnchors.GetAnchorIntervals().Interval;
		}
	}
	#endregion
}
