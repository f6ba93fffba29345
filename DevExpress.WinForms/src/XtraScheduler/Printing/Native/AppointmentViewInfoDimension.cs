using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal;

namespace DevExpress.XtraScheduler.Printing.Native {
}
