using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Printing.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Internal;

namespace DevExpress.XtraScheduler.Printing.Native {
}
