#region Using Directives
using System.Drawing.Printing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Printing.Native;
#endregion

namespace DevExpress.XtraScheduler.Printing {
}
