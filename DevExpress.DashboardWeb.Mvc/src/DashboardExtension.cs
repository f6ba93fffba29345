/*
 * Connects DashboardExtensionSettings to the MVCxDashboard control. CreateControl makes the
 * control, and AssignInitialProperties copies each setting onto it, ending with
 * InitializeUrlState. The Control and Settings properties only cast the base members. They rely on
 * CreateControl returning MVCxDashboard and on the constructors accepting only
 * DashboardExtensionSettings. The license provider attribute ties the extension to
 * DashboardViewerExtensionLicenseProvider.
 */
using System.Web.Mvc;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc {
    [System.ComponentModel.LicenseProvider(typeof(DashboardViewerExtensionLicenseProvider))]
    public class DashboardExtension : ExtensionBase {
        public DashboardExtension(DashboardExtensionSettings settings) : base(settings) {
        }
        public DashboardExtension(DashboardExtensionSettings settings, ViewContext viewContext) : base(settings, viewContext) {
        }
        /// <summary>
        /// The cast holds because CreateControl returns an MVCxDashboard.
        /// </summary>
        protected internal new MVCxDashboard Control { get { return (MVCxDashboard)base.Control; } }
        /// <summary>
        /// The cast holds because both constructors accept only DashboardExtensionSettings.
        /// </summary>
        protected internal new DashboardExtensionSettings Settings { get { return (DashboardExtensionSettings)base.Settings; } }

        protected override void AssignInitialProperties() {
            // Base assignments run first, then the dashboard-specific ones.
            base.AssignInitialProperties();
            Control.DashboardId = Settings.InitialDashboardId;
            Control.WorkingMode = Settings.WorkingMode;
            Control.DashboardState = Settings.InitialDashboardState;
            Control.IncludeDashboardIdToUrl = Settings.IncludeDashboardIdToUrl;
            Control.IncludeDashboardStateToUrl = Settings.IncludeDashboardStateToUrl;

#pragma warning disable DX0105
            Control.AllowCreateNewDashboard = Settings.AllowCreateNewDashboard;
            Control.AllowOpenDashboard = Settings.AllowOpenDashboard;
            Control.ControllerName = Settings.ControllerName;
            Control.AllowExportDashboard = Settings.AllowExportDashboard;
            Control.AllowExportDashboardItems = Settings.AllowExportDashboardItems;
            Control.EnableCustomSql = Settings.EnableCustomSql;
#pragma warning restore DX0105

            Control.ShowConfirmationOnBrowserClosing = Settings.ShowConfirmationOnBrowserClosing;

            // The obsolete aggregate is assigned before the per-format options. The settings wire
            // the aggregate to the same three objects by default, so the per-format values are
            // applied last.
            Control.ExportOptions.Assign(Settings.ExportOptions);
            Control.PdfExportOptions.Assign(Settings.PdfExportOptions);
            Control.ImageExportOptions.Assign(Settings.ImageExportOptions);
            Control.ExcelExportOptions.Assign(Settings.ExcelExportOptions);
            Control.ClientSideEvents.Assign(Settings.ClientSideEvents);
            Control.LimitVisibleDataMode = Settings.LimitVisibleDataMode;
            Control.LoadDefaultDashboard = Settings.LoadDefaultDashboard;
            Control.UseCardLegacyLayout = Settings.UseCardLegacyLayout;
            Control.ResizeByTimer = Settings.ResizeByTimer;
            Control.MobileLayoutEnabled = Settings.MobileLayoutEnabled;

#pragma warning disable DX0105
            Control.AllowMaximizeItems = Settings.AllowMaximizeItems;
            Control.AllowInspectAggregatedData = Settings.AllowInspectAggregatedData;
            Control.AllowInspectRawData = Settings.AllowInspectRawData;
#pragma warning restore DX0105

            Control.UseNeutralFilterMode = Settings.UseNeutralFilterMode;
            Control.BackendOptions.Assign(Settings.BackendOptions);
            Control.DataRequestOptions.Assign(Settings.DataRequestOptions);

            Control.AllowCreateNewJsonConnection = Settings.AllowCreateNewJsonConnection;
            Control.EnableSqlDataSource = Settings.EnableSqlDataSource;
            Control.EnableJsonDataSource = Settings.EnableJsonDataSource;
            Control.EnableOlapDataSource = Settings.EnableOlapDataSource;
            Control.EnableFederationDataSource = Settings.EnableFederationDataSource;

            // Adds the handler from the settings to the control's event; a null handler adds
            // nothing.
            Control.CustomJSProperties += Settings.CustomJSProperties;
            
            // Comes last, so it runs after DashboardId, DashboardState and both URL flags have
            // been set.
            Control.InitializeUrlState();
        }
        
        /// <summary>
        /// The only place the control is created; the cast in Control depends on it.
        /// </summary>
        protected override ASPxWebControl CreateControl() {
            return new MVCxDashboard();
        }
    }
}
