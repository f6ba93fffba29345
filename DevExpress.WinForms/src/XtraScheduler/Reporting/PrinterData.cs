#region Using Directives

using System.Drawing.Printing;

using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Reporting;
#endregion

namespace DevExpress.XtraScheduler.Reporting {
}
