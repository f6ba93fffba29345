#region Using Directives


using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.UI;

#endregion

namespace DevExpress.XtraScheduler {
}
