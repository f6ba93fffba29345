#region Using Directives

using System.Security.Permissions;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraScheduler.UI;
#endregion

namespace DevExpress.XtraScheduler.Internal {
}
