// Stand-in for the DevExpress report class core (XtraReports: the report with its margins, paper and printing system,
// the printing system's page settings and their change events, margins) that 001's
// Reporting/XtraSchedulerPredefinedReportBase.cs derives from. The report engine is not rebuilt: CreateDocument only
// runs the report's initialize and before-print steps; no page is laid out or printed. Built into 001_DevExpress.
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;

namespace DevExpress.Drawing
{
    public class DXMargins
    {
        public DXMargins(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; private set; }
        public int Right { get; private set; }
        public int Top { get; private set; }
        public int Bottom { get; private set; }
    }
}
namespace DevExpress.XtraPrinting
{
    public enum MarginSide { Left, Right, Top, Bottom, All }
    public class MarginsChangeEventArgs : EventArgs
    {
        public MarginsChangeEventArgs(MarginSide side, float value) { Side = side; Value = value; }
        public MarginSide Side { get; private set; }
        public float Value { get; private set; }
    }
    public delegate void MarginsChangeEventHandler(object sender, MarginsChangeEventArgs e);
    /// <summary>The page a printing system prints on; each change is told through its printing system.</summary>
    public class XtraPageSettingsBase
    {
        readonly PrintingSystemBase owner;
        DXMargins margins = new DXMargins(100, 100, 100, 100);
        PaperKind paperKind = PaperKind.Letter;
        bool landscape;
        public XtraPageSettingsBase(PrintingSystemBase owner) { this.owner = owner; }
        public DXMargins Margins { get { return margins; } set { margins = value; owner.OnPageSettingsChanged(); } }
        public PaperKind PaperKind { get { return paperKind; } set { paperKind = value; owner.OnPageSettingsChanged(); } }
        public bool Landscape { get { return landscape; } set { landscape = value; owner.OnPageSettingsChanged(); } }
    }
    /// <summary>The printing system a report prints through: its page settings and their change events (it pages nothing).</summary>
    public class PrintingSystemBase
    {
        XtraPageSettingsBase pageSettings;
        public XtraPageSettingsBase PageSettings { get { return pageSettings ?? (pageSettings = new XtraPageSettingsBase(this)); } }
        public event EventHandler PageSettingsChanged;
        public event MarginsChangeEventHandler AfterMarginsChange;
        protected internal virtual void OnPageSettingsChanged() { if (PageSettingsChanged != null) PageSettingsChanged(this, EventArgs.Empty); }
        protected internal virtual void OnAfterMarginsChange(MarginsChangeEventArgs e) { if (AfterMarginsChange != null) AfterMarginsChange(this, e); }
    }
}
namespace DevExpress.XtraReports.UI
{
    /// <summary>A report: its page margins, paper and orientation, and the printing system that prints it.</summary>
    public class XtraReport : Component
    {
        bool initialized;
        public XtraReport()
        {
            PrintingSystem = new PrintingSystemBase();
            Margins = new DXMargins(100, 100, 100, 100);
            PaperKind = PaperKind.Letter;
        }
        public PrintingSystemBase PrintingSystem { get; private set; }
        public DXMargins Margins { get; set; }
        public PaperKind PaperKind { get; set; }
        public bool Landscape { get; set; }
        public void CreateDocument()
        {
            if (!initialized)
            {
                initialized = true;
                OnReportInitialize();
            }
            OnBeforePrint(new CancelEventArgs());
        }
        protected virtual void OnReportInitialize() { }
        protected virtual void OnBeforePrint(CancelEventArgs e) { }
        protected virtual void OnDisposing() { }
        protected virtual void CopyFrom(XtraReport source, bool forceDataSource) { }
        protected override void Dispose(bool disposing)
        {
            if (disposing) OnDisposing();
            base.Dispose(disposing);
        }
    }
}
namespace DevExpress.XtraScheduler.Reporting
{
    /// <summary>The scheduler print options a predefined report reads.</summary>
    public interface ISchedulerPrintAdapterPropertiesEx { }
    /// <summary>Hands a scheduler's data to a report (the scheduler is not rebuilt).</summary>
    public class SchedulerPrintAdapter
    {
        public object Properties { get; set; }
    }
    /// <summary>A scheduler report: a report printing a scheduler's data through its adapter.</summary>
    public class XtraSchedulerReport : global::DevExpress.XtraReports.UI.XtraReport
    {
        public SchedulerPrintAdapter SchedulerAdapter { get; set; }
        protected void InitializeViewControls(XtraSchedulerReport report) { }
    }
}
