// Stand-in for the DevExpress report class core (XtraReports: the report with its margins, paper, bands and printing
// system, the printing system's page settings and their change events, margins, the scheduler report's print options
// and print manager, the document builder and its detail writer) that 001's Reporting/XtraSchedulerPredefinedReportBase.cs,
// the predefined report styles and Reporting/Printing derive from. The report engine is not
// rebuilt: CreateDocument runs the report's initialize and before-print steps, then its document builder lists the
// document's bands (margins, page header and footer, one detail band per data row); no brick is laid out on a page or
// printed. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;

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
    /// <summary>A report or subreport: the document builder that turns its bands into document bands.</summary>
    public class XtraReportBase : Component
    {
        protected internal virtual global::DevExpress.XtraReports.Native.Printing.DocumentBuilder CreateDocumentBuilder(DocumentBand docBand)
        {
            return new global::DevExpress.XtraReports.Native.Printing.DocumentBuilder(this, docBand);
        }
    }
    public enum PageBreak { None, BeforeBand, AfterBand, BeforeBandExceptFirstEntry, AfterBandExceptLastEntry }
    public class XRControlCollection : List<XRControl>
    {
        public void AddRange(XRControl[] controls) { base.AddRange(controls); }
    }
    /// <summary>A band of a report: the controls it holds and its height.</summary>
    public class Band : XRControl
    {
        public Band() { Controls = new XRControlCollection(); }
        public XRControlCollection Controls { get; private set; }
        public float HeightF { get; set; }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; }
    }
    public class DetailBand : Band
    {
        public PageBreak PageBreak { get; set; }
    }
    public class BandCollection : List<Band>
    {
        public void AddRange(Band[] bands) { base.AddRange(bands); }
    }
    /// <summary>A line drawn on a report.</summary>
    public class XRLine : XRControl { }
    /// <summary>A report: its page margins, paper and orientation, its bands, the printing system that prints it and the document it built.</summary>
    public class XtraReport : XtraReportBase, ISupportInitialize
    {
        int initCount;
        bool initialized;
        public XtraReport()
        {
            PrintingSystem = new PrintingSystemBase();
            Margins = new DXMargins(100, 100, 100, 100);
            PaperKind = PaperKind.Letter;
        }
        public PrintingSystemBase PrintingSystem { get; private set; }
        public DXMargins Margins { get; set; }
        public BandCollection Bands { get; } = new BandCollection();
        public DetailBand Detail { get { return Bands.OfType<DetailBand>().FirstOrDefault(); } }
        public string Name { get; set; }
        public string Version { get; set; }
        public bool IsInitializing { get { return initCount > 0; } }
        void ISupportInitialize.BeginInit() { initCount++; }
        void ISupportInitialize.EndInit() { initCount--; }
        /// <summary>The page width in hundredths of an inch, of the paper (Letter unless A4, A5 or Legal) in its orientation.</summary>
        public int PageWidth { get { return Landscape ? PaperSize.Height : PaperSize.Width; } }
        public int PageHeight { get { return Landscape ? PaperSize.Width : PaperSize.Height; } }
        System.Drawing.Size PaperSize
        {
            get
            {
                switch (PaperKind)
                {
                    case PaperKind.A4: return new System.Drawing.Size(827, 1169);
                    case PaperKind.A5: return new System.Drawing.Size(583, 827);
                    case PaperKind.Legal: return new System.Drawing.Size(850, 1400);
                    default: return new System.Drawing.Size(850, 1100);
                }
            }
        }
        /// <summary>The colour of the report's pages (white unless set).</summary>
        public System.Drawing.Color PageColor { get; set; } = System.Drawing.Color.White;
        public PaperKind PaperKind { get; set; }
        public bool Landscape { get; set; }
        public DocumentBand Document { get; private set; }
        public void CreateDocument()
        {
            if (!initialized)
            {
                initialized = true;
                OnReportInitialize();
            }
            CancelEventArgs e = new CancelEventArgs();
            OnBeforePrint(e);
            if (e.Cancel) return;
            Document = new DocumentBand(DocumentBandKind.Root, -1);
            CreateDocumentBuilder(Document).Build();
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
    public interface ISchedulerPrintAdapterPropertiesEx
    {
        SchedulerGroupType GroupType { get; }
        TimeOfDayInterval VisibleTime { get; }
        TimeSpan TimeScale { get; }
        bool ShowAllDayArea { get; }
        int DailyReportDaysPerPage { get; }
        int DailyReportResourcesPerPage { get; }
        bool DailyReportShowCalendar { get; }
        bool DailyReportShowInterval { get; }
        int WeeklyReportResourcesPerPage { get; }
        bool WeeklyReportShowCalendar { get; }
        bool WeeklyReportShowInterval { get; }
        int MonthlyReportResourcesPerPage { get; }
        bool MonthlyReportShowCalendar { get; }
        bool MonthlyReportShowInterval { get; }
        bool TrifoldReportShowCalendar { get; }
    }
    /// <summary>Hands a scheduler's data to a report (the scheduler is not rebuilt).</summary>
    public class SchedulerPrintAdapter
    {
        public object Properties { get; set; }
        /// <summary>The interval the report prints.</summary>
        public TimeInterval TimeInterval { get; set; }
    }
    /// <summary>A scheduler report: a report printing a scheduler's data through its adapter, one detail row per printed interval.</summary>
    public class XtraSchedulerReport : global::DevExpress.XtraReports.UI.XtraReport
    {
        public XtraSchedulerReport()
        {
            ReportPrintOptions = new SchedulerReportPrintOptions();
            PrintManager = new ReportPrintManager(this);
        }
        public SchedulerPrintAdapter SchedulerAdapter { get; set; }
        public SchedulerReportPrintOptions ReportPrintOptions { get; private set; }
        internal ReportPrintManager PrintManager { get; private set; }
        internal bool IsDesignMode { get { return DesignMode; } }
        protected void InitializeViewControls(XtraSchedulerReport report) { }
        protected internal override global::DevExpress.XtraReports.Native.Printing.DocumentBuilder CreateDocumentBuilder(DocumentBand docBand)
        {
            return new global::DevExpress.XtraScheduler.Reporting.Printing.SchedulerDocumentBuilder(this, docBand);
        }
    }
    /// <summary>How many detail rows a scheduler report prints at most (0: all its data).</summary>
    public class SchedulerReportPrintOptions
    {
        public int DetailCount { get; set; }
    }
    /// <summary>
    /// Hands a scheduler report's rows their data: row N prints day N of the adapter's time interval; the data ends
    /// with the row whose day reaches the interval's end (a report without an interval prints one row).
    /// </summary>
    public class ReportPrintManager
    {
        readonly XtraSchedulerReport report;
        public ReportPrintManager(XtraSchedulerReport report) { this.report = report; }
        public TimeInterval CurrentInterval { get; private set; }
        TimeInterval PrintInterval { get { return report.SchedulerAdapter == null ? null : report.SchedulerAdapter.TimeInterval; } }
        public void CalculateDataForRow(int index)
        {
            if (PrintInterval == null) return;
            CurrentInterval = new TimeInterval(PrintInterval.Start.Date.AddDays(index), TimeSpan.FromDays(1));
        }
        public bool IsEndOfData()
        {
            return PrintInterval == null || CurrentInterval == null || CurrentInterval.End >= PrintInterval.End;
        }
    }
}
namespace DevExpress.XtraPrinting.Native
{
    public enum DocumentBandKind { Root, TopMargin, PageHeader, Detail, PageFooter, BottomMargin }
    /// <summary>A band of a built document: its kind, the data row it prints (detail bands) and its nested bands.</summary>
    public class DocumentBand
    {
        public DocumentBand(DocumentBandKind kind, int rowIndex) { Kind = kind; RowIndex = rowIndex; Bands = new List<DocumentBand>(); }
        public DocumentBandKind Kind { get; private set; }
        public int RowIndex { get; private set; }
        public List<DocumentBand> Bands { get; private set; }
    }
}
namespace DevExpress.XtraReports.Native.Printing
{
    using DevExpress.XtraPrinting.Native;
    using DevExpress.XtraReports.UI;
    /// <summary>Walks a report's data rows for the document builder (a report without a data source has one row).</summary>
    public class DetailWriterHelper
    {
        public DetailWriterHelper(XtraReportBase report) { Report = report; }
        protected XtraReportBase Report { get; private set; }
        int rowIndex;
        public virtual int RowIndex { get { return rowIndex; } }
        public virtual void Initialize() { rowIndex = 0; }
        public virtual bool EndOfData() { return rowIndex + 1 >= GetRowCount(); }
        public virtual void MoveNextRow() { rowIndex++; }
        public virtual int GetRowCount() { return 1; }
        /// <summary>The next group header's index, -1 when no group follows.</summary>
        public virtual int FindNextGroupIndex() { return -1; }
    }
    /// <summary>Builds a report's document: margin and page bands when asked, and one detail band per data row its detail writer walks.</summary>
    public class DocumentBuilder
    {
        readonly XtraReportBase report;
        readonly DocumentBand docBand;
        readonly bool buildPageBands;
        readonly bool buildMarginBands;
        public DocumentBuilder(XtraReportBase report, DocumentBand docBand, bool buildPageBands = true, bool buildMarginBands = true)
        {
            this.report = report;
            this.docBand = docBand;
            this.buildPageBands = buildPageBands;
            this.buildMarginBands = buildMarginBands;
        }
        protected virtual DetailWriterHelper CreateDetailWriterHelper(XtraReportBase report) { return new DetailWriterHelper(report); }
        public void Build()
        {
            if (buildMarginBands) AddBand(DocumentBandKind.TopMargin, -1);
            if (buildPageBands) AddBand(DocumentBandKind.PageHeader, -1);
            DetailWriterHelper helper = CreateDetailWriterHelper(report);
            helper.Initialize();
            while (true)
            {
                AddBand(DocumentBandKind.Detail, helper.RowIndex);
                if (helper.EndOfData()) break;
                helper.MoveNextRow();
            }
            if (buildPageBands) AddBand(DocumentBandKind.PageFooter, -1);
            if (buildMarginBands) AddBand(DocumentBandKind.BottomMargin, -1);
        }
        void AddBand(DocumentBandKind kind, int rowIndex) { docBand.Bands.Add(new DocumentBand(kind, rowIndex)); }
    }
}
namespace DevExpress.Utils
{
    /// <summary>A point of a report control's location, in report units.</summary>
    public struct PointFloat
    {
        public PointFloat(float x, float y) : this() { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
