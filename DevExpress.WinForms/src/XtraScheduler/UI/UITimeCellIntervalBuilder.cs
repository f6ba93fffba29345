#region Using Directives

using DevExpress.Utils;
using DevExpress.XtraScheduler.Internal.Diagnostics;

#endregion

namespace DevExpress.XtraScheduler.UI {
}
