using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;
using DevExpress.XtraScheduler.Printing.Drawing;
using DevExpress.XtraScheduler.Internal.Diagnostics;

namespace DevExpress.XtraScheduler.Printing.Native {
}
