using DevExpress.XtraScheduler.Internal.Diagnostics;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.XtraScheduler.Services;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraScheduler.Printing.Native {
}
