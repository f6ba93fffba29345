#region Using Directives

using System.Drawing.Design;
using System.Security;
using System.Security.Permissions;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler.Printing;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Design;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Services;
using System.Security.AccessControl;

#endregion

namespace DevExpress.XtraScheduler.Reporting {
}
