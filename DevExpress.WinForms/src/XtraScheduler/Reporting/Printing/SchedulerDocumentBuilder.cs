/*
 * Document builder for scheduler reports that changes only the detail writer, returning a
 * SchedulerDetailWriterHelper so detail rows follow that helper's row and data logic.
 */
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraReports.Native.Printing;
using DevExpress.XtraReports.UI;
namespace DevExpress.XtraScheduler.Reporting.Printing {
	class SchedulerDocumentBuilder : DocumentBuilder {
		public SchedulerDocumentBuilder(XtraSchedulerReport report, DocumentBand docBand, bool buildPageBands = true, bool buildMarginBands = true)
			: base(report, docBand, buildPageBands, buildMarginBands) {
		}
		protected override DetailWriterHelper CreateDetailWriterHelper(XtraReportBase report) {
			return new SchedulerDetailWriterHelper((XtraSchedulerReport)report);
		}
	}
}
