using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.XtraScheduler.Internal;
using DevExpress.Data;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraScheduler.Printing.Native {
}
