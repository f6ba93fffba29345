#region Using Directives

using DevExpress.Data;
using DevExpress.XtraScheduler.Internal.Diagnostics;

#endregion

namespace DevExpress.XtraScheduler.UI {
}
