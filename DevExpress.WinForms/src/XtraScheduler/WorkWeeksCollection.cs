#region Using Directives

using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Internal.Diagnostics;

#endregion

namespace DevExpress.XtraScheduler {
}
