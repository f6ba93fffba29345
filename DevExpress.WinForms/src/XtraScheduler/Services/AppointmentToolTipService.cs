#region Using Directives

using DevExpress.Utils.Controls;
using System.Windows.Forms;
using System.ComponentModel.Design;
using DevExpress.XtraScheduler.Localization;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Services.Internal;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.UI;

#endregion

namespace DevExpress.XtraScheduler.Services {
}
