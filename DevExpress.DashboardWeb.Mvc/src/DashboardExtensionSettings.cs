/*
 * Holds the options an MVC view sets for the dashboard extension, with defaults set in the
 * constructor; DashboardExtension copies them onto MVCxDashboard. Several members are aliases:
 * DashboardId and DashboardState read and write InitialDashboardId and InitialDashboardState, and
 * CanCreateNewJsonDataSource forwards to AllowCreateNewJsonConnection. The obsolete ExportOptions
 * aggregate wraps the same three per-format option objects the class exposes. ClientSideEvents is
 * created by CreateClientSideEvents and read through the base's ClientSideEventsInternal.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.About;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using DevExpress.DashboardCommon;

namespace DevExpress.DashboardWeb.Mvc {
    public class DashboardExtensionSettings : DashboardControlSettingsBase {
        /// <summary>
        /// Copied to the control's DashboardId; empty by default.
        /// </summary>
        public string InitialDashboardId { get; set; }
        public WorkingMode WorkingMode { get; set; }
        public string InitialDashboardState { get; set; }
        public bool IncludeDashboardIdToUrl { get; set; }
        public bool IncludeDashboardStateToUrl { get; set; }
        public bool AllowCreateNewDashboard { get; set; }
        public bool AllowOpenDashboard { get; set; }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string ClientInstanceName { get; set; }
        /// <summary>
        /// Left null by the constructor. MVCxDashboard.GetUrl throws while it is null or empty, so
        /// a view must set it.
        /// </summary>
        public string ControllerName { get; set; }
        public bool AllowExportDashboard { get; set; }
        public bool AllowExportDashboardItems { get; set; }
        public bool ShowConfirmationOnBrowserClosing { get; set; }

        /// <summary>
        /// Holds the per-format objects set in the constructor. Assigning a new PdfExportOptions,
        /// ImageExportOptions or ExcelExportOptions later leaves this aggregate on the earlier
        /// objects.
        /// </summary>
        [Obsolete("This property is obsolete now. Use DashboardExtensionSettings.PdfExportOptions, DashboardExtensionSettings.ImageExportOptions and DashboardExtensionSettings.ExcelExportOptions instead.")]
        public DashboardExportOptions ExportOptions { get; set; }
        public DashboardPdfExportOptions PdfExportOptions { get; set; }
        public DashboardImageExportOptions ImageExportOptions { get; set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; set; }
        public bool EnableCustomSql { get; set; }
        public LimitVisibleDataMode LimitVisibleDataMode { get; set; }
        public bool UseCardLegacyLayout { get; set; }
        public bool LoadDefaultDashboard { get; set; }
        public bool ResizeByTimer { get; set; }
        public MobileLayoutMode MobileLayoutEnabled { get; set; }
        public bool AllowMaximizeItems { get; set; }
        public DataRequestOptions DataRequestOptions { get; set; }
        public DashboardBackendOptions BackendOptions { get; set; }
        public bool UseNeutralFilterMode { get; set; }
        public bool AllowInspectAggregatedData { get; set; }
        public bool AllowInspectRawData { get; set; }
        public bool AllowCreateNewJsonConnection { get; set; }
        public bool EnableSqlDataSource { get; set; }
        public bool EnableJsonDataSource { get; set; }
        public bool EnableOlapDataSource { get; set; }
        public bool EnableFederationDataSource { get; set; }
        /// <summary>
        /// Null by default. DashboardExtension adds it to the control's CustomJSProperties event.
        /// </summary>
        public CustomJSPropertiesEventHandler CustomJSProperties { get; set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property is obsolete now. Use DashboardExtensionSettings.AllowCreateNewJsonConnection instead.")]
        public bool CanCreateNewJsonDataSource { get { return AllowCreateNewJsonConnection; } set { AllowCreateNewJsonConnection = value; } }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DashboardId { get { return InitialDashboardId; } set { InitialDashboardId = value; } }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DashboardState { get { return InitialDashboardState; } set { InitialDashboardState = value; } }

        /// <summary>
        /// Width and Height take ASPxDashboard's defaults. WorkingMode and MobileLayoutEnabled take
        /// their enums' zero values.
        /// </summary>
        public DashboardExtensionSettings() {
            InitialDashboardId = string.Empty;
            this.WorkingMode = default(WorkingMode);
            InitialDashboardState = string.Empty;
            IncludeDashboardIdToUrl = false;
            IncludeDashboardStateToUrl = false;
            AllowCreateNewDashboard = true;
            AllowOpenDashboard = true;
            this.Width = DashboardWeb.ASPxDashboard.DefaultWidth;
            this.Height = DashboardWeb.ASPxDashboard.DefaultHeight;
            AllowExportDashboard = true;
            AllowExportDashboardItems = true;

            PdfExportOptions = new DashboardPdfExportOptions();
            ImageExportOptions = new DashboardImageExportOptions();
            ExcelExportOptions = new DashboardExcelExportOptions();
            // The aggregate receives the same three instances before InitializeExportOptions runs,
            // so that call works on the objects the settings expose.
            ExportOptions = new DashboardExportOptions();
            ExportOptions.PdfExportOptions = PdfExportOptions;
            ExportOptions.ImageExportOptions = ImageExportOptions;
            ExportOptions.ExcelExportOptions = ExcelExportOptions;
            ExportOptions.InitializeExportOptions();
            // Custom SQL and new JSON connections start disabled; every data source kind below
            // starts enabled.
            EnableCustomSql = false;
            ShowConfirmationOnBrowserClosing = true;
            this.LimitVisibleDataMode = LimitVisibleDataMode.Off;
            UseCardLegacyLayout = false;
            LoadDefaultDashboard = true;
            ResizeByTimer = true;
            MobileLayoutEnabled = default(MobileLayoutMode);
            AllowMaximizeItems = true;
            AllowInspectAggregatedData = false;
            AllowInspectRawData = false;
            BackendOptions = new DashboardBackendOptions();
            UseNeutralFilterMode = true;
            DataRequestOptions = new DataRequestOptions();
            AllowCreateNewJsonConnection = false;
            EnableSqlDataSource = true;
            EnableJsonDataSource = true;
            EnableOlapDataSource = true;
            EnableFederationDataSource = true;
        }

        /// <summary>
        /// The cast holds because CreateClientSideEvents returns a
        /// DashboardControlClientSideEvents.
        /// </summary>
        public DashboardControlClientSideEvents ClientSideEvents { get { return (DashboardControlClientSideEvents)base.ClientSideEventsInternal; } }

        protected override ClientSideEventsBase CreateClientSideEvents() {
            return new DashboardControlClientSideEvents();
        }
    }
}
