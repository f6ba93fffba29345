/*
 * Predefined scheduler reports built on this base keep their paper kind, orientation and margins
 * in step with the printing system. The constructor subscribes to page-setting and margin events.
 * Their handlers copy the new values into the report and rebuild the document through
 * CreateDocument, and disposal unsubscribes them. Initialization wires up view controls, and each
 * print pass first runs the overridable AdjustControlsPosition hook. A notification collection
 * holds report views.
 */
#region Using Directives
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.XtraScheduler.Reporting.Native;
using System;
using System.ComponentModel;
#endregion
namespace DevExpress.XtraScheduler.Reporting {
	public class XtraSchedulerPredefinedReportBase : XtraSchedulerReport {
		#region Properties
		/// <summary>
		/// Yields null when the adapter's properties don't implement the extended interface.
		/// </summary>
		protected internal ISchedulerPrintAdapterPropertiesEx Options {
			get { return SchedulerAdapter.Properties as ISchedulerPrintAdapterPropertiesEx; }
		}
		#endregion
		public XtraSchedulerPredefinedReportBase() {
			PrintingSystem.PageSettingsChanged += OnPrintingSystemPageSettingsChanged;
			PrintingSystem.AfterMarginsChange += OnPrintingSystemAfterMarginsChange;
		}
		protected override void OnReportInitialize() {
			base.OnReportInitialize();
			InitializeViewControls(this);
		}
		protected override void OnBeforePrint(CancelEventArgs e) {
			base.OnBeforePrint(e);
			AdjustControlsPosition();
		}
		protected override void OnDisposing() {
			// Handlers are detached only while a printing system still exists.
			if (PrintingSystem != null) {
				PrintingSystem.PageSettingsChanged -= OnPrintingSystemPageSettingsChanged;
				PrintingSystem.AfterMarginsChange -= OnPrintingSystemAfterMarginsChange;
			}
			base.OnDisposing();
		}
		protected override void CopyFrom(global::DevExpress.XtraReports.UI.XtraReport source, bool forceDataSource) {
			throw new NotSupportedException();
		}
		/// <summary>
		/// Empty by default; derived reports reposition their controls here before each print.
		/// </summary>
		protected virtual void AdjustControlsPosition() {
		}
		void OnPrintingSystemAfterMarginsChange(object sender, MarginsChangeEventArgs e) {
			int result = Convert.ToInt32(Math.Round((double)e.Value));
			// Sides other than Left, Right and All leave the margins unchanged and don't rebuild
			// the document.
			switch (e.Side) {
				case MarginSide.Left:
					// Only the changed side is replaced; the other three margins are kept as they
					// were.
					Margins = new global::DevExpress.Drawing.DXMargins((int)e.Value, Margins.Right, Margins.Top, Margins.Bottom);
					CreateDocument();
					break;
				case MarginSide.Right:
					Margins = new global::DevExpress.Drawing.DXMargins(Margins.Left, (int)e.Value, Margins.Top, Margins.Bottom);
					CreateDocument();
					break;
				case MarginSide.All:
					Margins = (sender as PrintingSystemBase).PageSettings.Margins;
					CreateDocument();
					break;
			}
		}
		void OnPrintingSystemPageSettingsChanged(object sender, EventArgs e) {
            PaperKind = ((PrintingSystemBase)sender).PageSettings.PaperKind;
			Landscape = ((PrintingSystemBase)sender).PageSettings.Landscape;
			Margins = ((PrintingSystemBase)sender).PageSettings.Margins;
			CreateDocument();
		}
	}
	#region ReportViewCollection
	public class ReportViewCollection : NotificationCollection<ReportViewBase> {
		public ReportViewCollection() { }
		public void AddRange(ReportViewBase[] items) {
			base.AddRange(items);
		}
	}
	#endregion
}
