// Stand-in for DevExpress Dashboard (DevExpress.DashboardWeb, DevExpress.DashboardCommon): dashboard storage and the
// control's options; the data engine, designer and exporter are not part of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.Web;

namespace DevExpress.DashboardCommon
{
    /// <summary>
    /// Assign has an empty body here. The DevExpress export option classes carry page, size and
    /// format settings that Assign copies from the source, so in this stub nothing set on one
    /// options object reaches another.
    /// </summary>
    public class DashboardPdfExportOptions { public void Assign(DashboardPdfExportOptions source) { } }
    public class DashboardImageExportOptions { public void Assign(DashboardImageExportOptions source) { } }
    public class DashboardExcelExportOptions { public void Assign(DashboardExcelExportOptions source) { } }
}

namespace DevExpress.DashboardCommon.Native
{
    public static class ExtractCacheOptionsInitializer
    {
        /// <summary>The stand-in keeps no data extract cache: nothing to prepare.</summary>
        public static void InitializePersistenceCache() { }
    }
}

namespace DevExpress.DashboardCommon.Printing
{
    /// <summary>An exported file: its content, MIME type, name and format.</summary>
    public class ExportResponseInfo
    {
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public string FileFormat { get; set; }
    }
}

namespace DevExpress.DashboardWeb
{
    public enum WorkingMode { Designer, Viewer, ViewerOnly }
    public enum LimitVisibleDataMode { Off, DesignerAndViewer, Designer }
    public enum MobileLayoutMode { Auto, Always, Never }

    /// <summary>
    /// These Assign bodies are empty too, so no request or back-end setting is copied, unlike the
    /// DevExpress classes, whose Assign copies their settings.
    /// </summary>
    public class DataRequestOptions { public void Assign(DataRequestOptions source) { } }
    public class DashboardBackendOptions { public void Assign(DashboardBackendOptions source) { } }
    public class DashboardControlClientSideEvents : ClientSideEventsBase { }

    public class DashboardExportOptions
    {
        public DashboardPdfExportOptions PdfExportOptions { get; set; }
        public DashboardImageExportOptions ImageExportOptions { get; set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; set; }
        /// <summary>Gives every format an options object.</summary>
        public void InitializeExportOptions()
        {
            PdfExportOptions = PdfExportOptions ?? new DashboardPdfExportOptions();
            ImageExportOptions = ImageExportOptions ?? new DashboardImageExportOptions();
            ExcelExportOptions = ExcelExportOptions ?? new DashboardExcelExportOptions();
        }
        public void Assign(DashboardExportOptions source)
        {
            InitializeExportOptions();
            PdfExportOptions.Assign(source.PdfExportOptions);
            ImageExportOptions.Assign(source.ImageExportOptions);
            ExcelExportOptions.Assign(source.ExcelExportOptions);
        }
    }

    public class DashboardInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Where dashboards (their XML layouts) are kept.</summary>
    public interface IDashboardStorage
    {
        IEnumerable<DashboardInfo> GetAvailableDashboardsInfo();
        XDocument LoadDashboard(string dashboardID);
        void SaveDashboard(string dashboardID, XDocument dashboard);
    }

    public interface IEditableDashboardStorage : IDashboardStorage
    {
        string AddDashboard(XDocument dashboard, string dashboardName);
    }

    /// <summary>Dashboards kept in memory, by id.</summary>
    public class DashboardInMemoryStorage : IEditableDashboardStorage
    {
        private readonly Dictionary<string, XDocument> dashboards = new Dictionary<string, XDocument>();
        private readonly object sync = new object();

        public void RegisterDashboard(string dashboardID, XDocument dashboard)
        {
            lock (sync) dashboards[dashboardID] = new XDocument(dashboard);
        }
        protected virtual IEnumerable<DashboardInfo> GetAvailableDashboardsInfo()
        {
            var list = new List<DashboardInfo>();
            lock (sync)
                foreach (var pair in dashboards)
                    list.Add(new DashboardInfo { ID = pair.Key, Name = GetTitle(pair.Value) ?? pair.Key });
            return list;
        }
        protected virtual XDocument LoadDashboard(string dashboardID)
        {
            lock (sync)
            {
                XDocument doc;
                if (!dashboards.TryGetValue(dashboardID, out doc))
                    throw new ArgumentException("The dashboard '" + dashboardID + "' is not found.", "dashboardID");
                return new XDocument(doc);
            }
        }
        protected virtual void SaveDashboard(string dashboardID, XDocument dashboard)
        {
            lock (sync)
            {
                if (!dashboards.ContainsKey(dashboardID))
                    throw new ArgumentException("The dashboard '" + dashboardID + "' is not found.", "dashboardID");
                dashboards[dashboardID] = new XDocument(dashboard);
            }
        }
        protected virtual string AddDashboard(XDocument dashboard, string dashboardName)
        {
            lock (sync)
            {
                string id = dashboardName;
                for (int i = 1; string.IsNullOrEmpty(id) || dashboards.ContainsKey(id); i++)
                    id = (string.IsNullOrEmpty(dashboardName) ? "dashboard" : dashboardName) + i;
                dashboards[id] = new XDocument(dashboard);
                return id;
            }
        }
        private static string GetTitle(XDocument doc)
        {
            var title = doc.Root == null ? null : doc.Root.Element("Title");
            return title == null ? null : (string)title.Attribute("Text");
        }
        IEnumerable<DashboardInfo> IDashboardStorage.GetAvailableDashboardsInfo() { return GetAvailableDashboardsInfo(); }
        XDocument IDashboardStorage.LoadDashboard(string dashboardID) { return LoadDashboard(dashboardID); }
        void IDashboardStorage.SaveDashboard(string dashboardID, XDocument dashboard) { SaveDashboard(dashboardID, dashboard); }
        string IEditableDashboardStorage.AddDashboard(XDocument dashboard, string dashboardName) { return AddDashboard(dashboard, dashboardName); }
    }

    public interface IDataSourceProtectionService { }

    /// <summary>The dashboard back end's settings: where dashboards are stored.</summary>
    public class DashboardConfigurator
    {
        private static readonly DashboardConfigurator defaultConfigurator = new DashboardConfigurator();
        public static DashboardConfigurator Default { get { return defaultConfigurator; } }
        public IDataSourceProtectionService DataSourceProtectionService { get; set; }
        /// <summary>
        /// Only the storage and the protection service are kept. The DevExpress configurator also
        /// takes data source storage, connection string providers and data loading events, which
        /// have no counterpart here. The storage stays null until SetDashboardStorage is called.
        /// </summary>
        public IDashboardStorage DashboardStorage { get; private set; }
        public void SetDashboardStorage(IDashboardStorage storage) { DashboardStorage = storage; }
    }

    /// <summary>The dashboard web control: renders its container with the URLs of its controller's actions.</summary>
    public class ASPxDashboard : ASPxWebControl
    {
        public static readonly Unit DefaultWidth = Unit.Pixel(800);
        public static readonly Unit DefaultHeight = Unit.Pixel(600);

        public ASPxDashboard()
        {
            ExportOptions = new DashboardExportOptions();
            ExportOptions.InitializeExportOptions();
            PdfExportOptions = ExportOptions.PdfExportOptions;
            ImageExportOptions = ExportOptions.ImageExportOptions;
            ExcelExportOptions = ExportOptions.ExcelExportOptions;
            ClientSideEvents = new DashboardControlClientSideEvents();
            BackendOptions = new DashboardBackendOptions();
            DataRequestOptions = new DataRequestOptions();
        }

        public string DashboardId { get; set; }
        public WorkingMode WorkingMode { get; set; }
        public string DashboardState { get; set; }
        public bool IncludeDashboardIdToUrl { get; set; }
        public bool IncludeDashboardStateToUrl { get; set; }
        public bool AllowCreateNewDashboard { get; set; }
        public bool AllowOpenDashboard { get; set; }
        public bool AllowExportDashboard { get; set; }
        public bool AllowExportDashboardItems { get; set; }
        public bool EnableCustomSql { get; set; }
        public bool ShowConfirmationOnBrowserClosing { get; set; }
        public DashboardExportOptions ExportOptions { get; private set; }
        public DashboardPdfExportOptions PdfExportOptions { get; private set; }
        public DashboardImageExportOptions ImageExportOptions { get; private set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; private set; }
        public DashboardControlClientSideEvents ClientSideEvents { get; private set; }
        public LimitVisibleDataMode LimitVisibleDataMode { get; set; }
        public bool LoadDefaultDashboard { get; set; }
        public bool UseCardLegacyLayout { get; set; }
        public bool ResizeByTimer { get; set; }
        public MobileLayoutMode MobileLayoutEnabled { get; set; }
        public bool AllowMaximizeItems { get; set; }
        public bool AllowInspectAggregatedData { get; set; }
        public bool AllowInspectRawData { get; set; }
        public bool UseNeutralFilterMode { get; set; }
        public DashboardBackendOptions BackendOptions { get; private set; }
        public DataRequestOptions DataRequestOptions { get; private set; }
        public bool AllowCreateNewJsonConnection { get; set; }
        public bool EnableSqlDataSource { get; set; }
        public bool EnableJsonDataSource { get; set; }
        public bool EnableOlapDataSource { get; set; }
        public bool EnableFederationDataSource { get; set; }

        /// <summary>The query string that puts the dashboard id and state in the page URL, as the flags ask.</summary>
        protected string UrlState { get; private set; }

        public void InitializeUrlState()
        {
            var parts = new List<string>();
            if (IncludeDashboardIdToUrl && !string.IsNullOrEmpty(DashboardId))
                parts.Add("dashboardId=" + Uri.EscapeDataString(DashboardId));
            if (IncludeDashboardStateToUrl && !string.IsNullOrEmpty(DashboardState))
                parts.Add("dashboardState=" + Uri.EscapeDataString(DashboardState));
            UrlState = string.Join("&", parts);
        }

        /// <summary>URL of a back-end action; the page itself by default.</summary>
        protected virtual string GetUrl(string actionName)
        {
            return Page == null ? string.Empty : Page.Request.Path;
        }

        /// <summary>
        /// Only three data attributes are written and no client script is rendered, whereas the
        /// DevExpress control renders the full client-side viewer and designer. None of the Allow,
        /// Enable, export or layout options above is read anywhere in this class, so setting them
        /// changes nothing in the output.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute("data-dashboards-url", GetUrl("GetDashboardsAction"));
            writer.AddAttribute("data-dashboard-id", DashboardId ?? string.Empty);
            writer.AddAttribute("data-working-mode", WorkingMode.ToString());
        }
    }
}
