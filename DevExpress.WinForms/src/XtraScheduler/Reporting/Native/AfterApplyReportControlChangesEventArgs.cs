/*
 * Declares the handler delegate for after-apply report-control-changes events.
 */
#region using

using System.Drawing.Design;
using System.Security.Permissions;

#endregion

namespace DevExpress.XtraScheduler.Reporting.Native {
	public delegate void AfterApplyReportControlChangesEventHandler(object sender, AfterApplyReportControlChangesEventArgs e);
}
