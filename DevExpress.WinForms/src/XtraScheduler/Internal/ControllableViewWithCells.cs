#region Using Directives

using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraScheduler.UI;
#endregion

namespace DevExpress.XtraScheduler.Internal {
}
