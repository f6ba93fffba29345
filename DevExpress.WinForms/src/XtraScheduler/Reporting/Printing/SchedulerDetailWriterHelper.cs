/*
 * Feeds detail rows of a scheduler report: each row index goes to the print manager to prepare
 * data, rows end at a positive DetailCount or when the print manager says so, and group indexes
 * count up within a row.
 */
using DevExpress.XtraReports.Native.Printing;
using DevExpress.XtraReports.UI;
namespace DevExpress.XtraScheduler.Reporting.Printing {
	class SchedulerDetailWriterHelper : DetailWriterHelper {
		public SchedulerDetailWriterHelper(XtraSchedulerReport report)
			: base(report) {
		}
		XtraSchedulerReport SchedulerReport {
			get { return (XtraSchedulerReport)Report; }
		}
		public override int RowIndex { get { return base.RowIndex; } }
		public int GroupIndex { get; set; }
		public override void Initialize() {
			CalculateDataForRow(RowIndex);
		}
		public override bool EndOfData() {
			// With DetailCount 3, row 2 gives 3 >= 3 and ends; 0 leaves the end to the print
			// manager.
			if (SchedulerReport.ReportPrintOptions.DetailCount > 0 && RowIndex + 1 >= SchedulerReport.ReportPrintOptions.DetailCount)
				return true;
			return SchedulerReport.PrintManager.IsEndOfData();
		}
		public override void MoveNextRow() {
			base.MoveNextRow();
			// Group numbering restarts for each row.
			GroupIndex = 0;
			CalculateDataForRow(RowIndex);
		}
		public override int GetRowCount() {
			return Report == null ? 0 : 1;
		}
		public override int FindNextGroupIndex() {
			if (EndOfData()) {
				return base.FindNextGroupIndex();
			}
			return ++GroupIndex;
		}
		void CalculateDataForRow(int index) {
			if (SchedulerReport.IsDesignMode) {
				return;
			}
			if (SchedulerReport.ReportPrintOptions.DetailCount > 0 && index >= SchedulerReport.ReportPrintOptions.DetailCount) {
				return;
			}
			SchedulerReport.PrintManager.CalculateDataForRow(index);
		}
	}
}
