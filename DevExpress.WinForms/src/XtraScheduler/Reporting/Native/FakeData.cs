#region Using Directives

using DevExpress.XtraPrinting;

#endregion

namespace DevExpress.XtraScheduler.Reporting.Native {
}
