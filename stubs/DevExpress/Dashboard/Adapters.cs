// Stand-in for DevExpress Dashboard's web back end (DevExpress.DashboardWeb.Native): the storage requests are served
// over the configured IDashboardStorage; the data engine, designer services and exporter are not part of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using DevExpress.DashboardCommon.Printing;

namespace DevExpress.DashboardWeb.Native
{
    public class WebFormsJsonSerializer
    {
        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        public string Serialize(object value) { return serializer.Serialize(value); }
        public Dictionary<string, object> Deserialize(string json)
        {
            return string.IsNullOrEmpty(json) ? new Dictionary<string, object>() : serializer.Deserialize<Dictionary<string, object>>(json);
        }
    }

    public class SecureDataConverter { }

    public class StubDataSourceProtectionService : IDataSourceProtectionService { }

    public class DataSourceProtectorService
    {
        public DataSourceProtectorService(SecureDataConverter converter, IDataSourceProtectionService protectionService)
        {
            Converter = converter;
            ProtectionService = protectionService;
        }
        public SecureDataConverter Converter { get; private set; }
        public IDataSourceProtectionService ProtectionService { get; private set; }
    }

    public class ExportUriResolver { }

    public static class DashboardExceptionHelper
    {
        /// <summary>Answers the request with status 500 and the error message as JSON.</summary>
        public static void HandleException(Exception exception, HttpResponseBase response)
        {
            response.Clear();
            response.StatusCode = 500;
            response.TrySkipIisCustomErrors = true;
            response.ContentType = "application/json";
            response.Write(new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { "Message", exception.Message } }));
        }
    }

    /// <summary>Creates the adapters that answer each kind of dashboard request.</summary>
    public class AdaptersFactory
    {
        private readonly bool fullClientTrust;
        private readonly DashboardConfigurator configurator;
        private readonly WebFormsJsonSerializer serializer;

        public AdaptersFactory(bool fullClientTrustLevelAllowed, DashboardConfigurator configurator, WebFormsJsonSerializer serializer,
            SecureDataConverter dataSourceConverter, DataSourceProtectorService protectorService)
        {
            this.fullClientTrust = fullClientTrustLevelAllowed;
            this.configurator = configurator;
            this.serializer = serializer;
        }

        public DashboardStorageAdapter CreateDashboardStorageAdapter()
        {
            return new DashboardStorageAdapter(configurator.DashboardStorage, serializer, fullClientTrust);
        }
        public DataSourceRepositoryAdapter CreateDataSourceRepositoryAdapter() { return new DataSourceRepositoryAdapter(serializer); }
        public DataServiceAdapter CreateDataServiceAdapter() { return new DataServiceAdapter(); }
        public DataServiceAdapter CreateDesignerReadyDataServiceAdapter()
        {
            RestrictedDashboardRequest.Check(fullClientTrust);
            return new DataServiceAdapter();
        }
        public DataSourceWizardAdapter CreateDataSourceWizardAdapter()
        {
            RestrictedDashboardRequest.Check(fullClientTrust);
            return new DataSourceWizardAdapter();
        }
    }

    internal static class RestrictedDashboardRequest
    {
        /// <summary>Designer requests (changing dashboards, data sources) need full client trust.</summary>
        public static void Check(bool fullClientTrust)
        {
            if (!fullClientTrust)
                throw new InvalidOperationException("This request is not allowed: the dashboard controller does not trust its client to design dashboards.");
        }
    }

    /// <summary>Lists, loads, creates and saves dashboards in the configured storage; answers JSON.</summary>
    public class DashboardStorageAdapter
    {
        private readonly IDashboardStorage storage;
        private readonly WebFormsJsonSerializer serializer;
        private readonly bool fullClientTrust;

        public DashboardStorageAdapter(IDashboardStorage storage, WebFormsJsonSerializer serializer, bool fullClientTrust)
        {
            this.storage = storage;
            this.serializer = serializer;
            this.fullClientTrust = fullClientTrust;
        }

        private IDashboardStorage Storage
        {
            get
            {
                if (storage == null)
                    throw new InvalidOperationException("No dashboard storage is set: call DashboardConfigurator.SetDashboardStorage.");
                return storage;
            }
        }

        public string GetDashboards()
        {
            return serializer.Serialize(Storage.GetAvailableDashboardsInfo()
                .Select(info => new Dictionary<string, object> { { "id", info.ID }, { "name", info.Name } }).ToList());
        }

        public string LoadDashboard(string dashboardId)
        {
            XDocument dashboard = Storage.LoadDashboard(dashboardId);
            return serializer.Serialize(new Dictionary<string, object> { { "id", dashboardId }, { "dashboard", dashboard.ToString(SaveOptions.DisableFormatting) } });
        }

        /// <summary>Body: {"name": ..., "dashboard": XML}; answers the new id.</summary>
        public string CreateNewDashboard(string body)
        {
            RestrictedDashboardRequest.Check(fullClientTrust);
            var editable = Storage as IEditableDashboardStorage;
            if (editable == null)
                throw new InvalidOperationException("The dashboard storage does not allow adding dashboards.");
            var request = serializer.Deserialize(body);
            string id = editable.AddDashboard(XDocument.Parse((string)request["dashboard"]), request.ContainsKey("name") ? (string)request["name"] : null);
            return serializer.Serialize(new Dictionary<string, object> { { "id", id } });
        }

        /// <summary>Body: {"dashboard": XML}.</summary>
        public string SaveDashboard(string dashboardId, string body)
        {
            RestrictedDashboardRequest.Check(fullClientTrust);
            var request = serializer.Deserialize(body);
            Storage.SaveDashboard(dashboardId, XDocument.Parse((string)request["dashboard"]));
            return serializer.Serialize(new Dictionary<string, object> { { "id", dashboardId } });
        }
    }

    /// <summary>The data sources the designer may choose from: this stand-in has no data source storage.</summary>
    public class DataSourceRepositoryAdapter
    {
        private readonly WebFormsJsonSerializer serializer;
        public DataSourceRepositoryAdapter(WebFormsJsonSerializer serializer) { this.serializer = serializer; }
        public string GetDataSources() { return serializer.Serialize(new object[0]); }
    }

    /// <summary>Requests for the dashboard data engine, which this stand-in does not hold.</summary>
    public class DataServiceAdapter
    {
        /// <summary>
        /// Every data request throws NotSupportedException here, where DevExpress computes item
        /// data, parameter values and exports from the dashboard's data sources. A viewer page can
        /// therefore list, load and save dashboard layouts, but it shows no data in any item.
        /// </summary>
        private static NotSupportedException NoEngine() { return new NotSupportedException("The dashboard data engine is not part of this stand-in."); }
        public string GetItemData(object request) { throw NoEngine(); }
        public string GetItemBatchData(object request) { throw NoEngine(); }
        public string GetParameterValues(object request) { throw NoEngine(); }
        public string GetUnderlyingData(object request) { throw NoEngine(); }
        public string GetMapShapeFile(object request) { throw NoEngine(); }
        public string MarkDataSourcesForReload(string request) { throw NoEngine(); }
        public string GetFieldList(string request) { throw NoEngine(); }
        public string GetConvertedItem(string request) { throw NoEngine(); }
        public string GetDimensionUniqueValues(string request) { throw NoEngine(); }
        public string GetDimensionFilterItems(string request) { throw NoEngine(); }
        public string GetDimensionFilterString(string request) { throw NoEngine(); }
        public string GetColoringScheme(string request) { throw NoEngine(); }
        public string GetDashboardPalette(string request) { throw NoEngine(); }
        public ExportResponseInfo GetExportData(string exportModel, ExportUriResolver resolver, Func<string, string> getContentType) { throw NoEngine(); }
    }

    /// <summary>The data source wizard, which this stand-in does not hold.</summary>
    public class DataSourceWizardAdapter
    {
        public string Execute(string request) { throw new NotSupportedException("The data source wizard is not part of this stand-in."); }
        public string GetConnectionStrings() { throw new NotSupportedException("The data source wizard is not part of this stand-in."); }
    }
}
