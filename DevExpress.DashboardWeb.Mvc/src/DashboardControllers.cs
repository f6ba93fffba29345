/*
 * Serves the dashboard control's client requests as MVC actions. Each action asks the factory
 * built in the constructor for an adapter and passes it either the query string as a dictionary
 * (GET) or the raw request body (POST), then returns the adapter's string as JSON. GET and POST
 * pairs share one ActionName and are told apart by the HttpGet/HttpPost selectors. Export is the
 * one action that returns a file. Exceptions that nothing else handled are written to the response
 * by DashboardExceptionHelper. DashboardController differs from RestrictedDashboardController by
 * returning true from FullClientTrustLevelAllowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using DevExpress.DashboardWeb.Native;
using DevExpress.DashboardCommon.Printing;
using DevExpress.Web;
using DevExpress.Web.Internal;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc {
    public abstract class DashboardController : RestrictedDashboardController {
        /// <summary>
        /// The RestrictedDashboardController constructor reads this when it builds the adapter
        /// factory, so every controller of this type passes true to the factory.
        /// </summary>
        protected override bool FullClientTrustLevelAllowed {
            get { return true; }
        }

        public DashboardController(DashboardConfigurator dashboardConfigurator)
            : base(dashboardConfigurator) {
        }

        /// <summary>
        /// Chains to the base parameterless constructor, which uses DashboardConfigurator.Default.
        /// </summary>
        public DashboardController() {
        }
    }

    public abstract class RestrictedDashboardController : AsyncController {
        public static string DashboardStorageRouteName = "DX_DashboardStorageRouteName";
        public static string DashboardStorageInstanceRouteName = "DX_DashboardStorageInstanceRouteName";
        public static string DataSourceStorageRouteName = "DX_DataSourceStorageRouteName";
        public static string DataServerRouteName = "DX_DataServerRouteName";

        /// <summary>
        /// Built once per controller instance; every action asks it for a new adapter.
        /// </summary>
        private readonly AdaptersFactory factory;

        protected virtual bool FullClientTrustLevelAllowed {
            get { return false; }
        }

        /// <summary>
        /// Base handling runs first; if it or another filter already handled the exception, nothing
        /// more is done. Otherwise the helper writes the error to the response, and marking it
        /// handled keeps MVC from rethrowing it.
        /// </summary>
        protected override void OnException(ExceptionContext context) {
            base.OnException(context);

            if(context.ExceptionHandled)
                return;

            var exception = context.Exception;
            // Without an exception or an HTTP context, nothing is written and the exception stays
            // unhandled.
            if(exception != null && context.HttpContext != null) {
                DashboardExceptionHelper.HandleException(exception, context.HttpContext.Response);
                context.ExceptionHandled = true;
            }
        }

        /// <summary>
        /// FullClientTrustLevelAllowed is virtual and is read here, during base construction. A
        /// subclass override therefore runs before the subclass constructor body and must not
        /// depend on the subclass's fields. One converter instance is shared by the factory and the
        /// protector service.
        /// </summary>
        public RestrictedDashboardController(DashboardConfigurator dashboardConfigurator) {
            var dataSourceConverter = new SecureDataConverter();
            // When the configurator has no protection service, a StubDataSourceProtectionService
            // is used, so the protector always gets a non-null service.
            var protectionService = dashboardConfigurator.DataSourceProtectionService ?? new StubDataSourceProtectionService();
            factory = new AdaptersFactory(
                FullClientTrustLevelAllowed,
                dashboardConfigurator,
                new WebFormsJsonSerializer(),
                dataSourceConverter,
                new DataSourceProtectorService(dataSourceConverter, protectionService));
        }

        /// <summary>
        /// Uses the shared DashboardConfigurator.Default.
        /// </summary>
        public RestrictedDashboardController() : this(DashboardConfigurator.Default) { }

        /// <summary>
        /// GET on GetDashboardsAction lists dashboards; POST on the same action name creates one
        /// from the body.
        /// </summary>
        [ActionName("GetDashboardsAction"), HttpGet]
        public ContentResult GetDashboards() {
            return GetResult(factory.CreateDashboardStorageAdapter().GetDashboards());
        }
        [ActionName("GetDashboardsAction"), HttpPost]
        public ContentResult CreateNewDashboard() {
            return GetResult(factory.CreateDashboardStorageAdapter().CreateNewDashboard(GetRequestBody()));
        }
        /// <summary>
        /// dashboardId is bound from the "dashboards/{dashboardId}" route value or from the query
        /// string.
        /// </summary>
        [ActionName("DashboardAction"), HttpGet]
        public ContentResult GetDashboard(string dashboardId) {
            return GetResult(factory.CreateDashboardStorageAdapter().LoadDashboard(dashboardId));
        }
        [ActionName("DashboardAction"), HttpPost]
        public ContentResult SaveDashboard() {
            // The id comes from RouteData, not from a parameter. If the URL has no id segment, the
            // lookup gives null, ToString throws, and OnException reports the error.
            return GetResult(factory.CreateDashboardStorageAdapter().SaveDashboard(RouteData.Values["dashboardId"].ToString(), GetRequestBody()));
        }
        [ActionName("GetDataSourcesAction"), HttpGet]
        public ContentResult GetDataSources() {
            return GetResult(factory.CreateDataSourceRepositoryAdapter().GetDataSources());
        }
        /// <summary>
        /// The GET and POST variants reach the same GetItemData: one with the query dictionary, the
        /// other with the body string.
        /// </summary>
        [ActionName("DashboardItemGetAction"), HttpGet]
        public ContentResult GetItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemData(GetQueryParams()));
        }
        [ActionName("DashboardItemGetAction"), HttpPost]
        public ContentResult PostItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemData(GetRequestBody()));
        }
        /// <summary>
        /// Same GET/POST split, for batch item requests.
        /// </summary>
        [ActionName("DashboardItemBatchGetAction"), HttpGet]
        public ContentResult GetBatchItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemBatchData(GetQueryParams()));
        }
        [ActionName("DashboardItemBatchGetAction"), HttpPost]
        public ContentResult PostBatchItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemBatchData(GetRequestBody()));
        }
        [ActionName("ParameterValuesAction"), HttpGet]
        public ContentResult GetParameterValues() {
            return GetResult(factory.CreateDataServiceAdapter().GetParameterValues(GetQueryParams()));
        }
        [ActionName("ParameterValuesAction"), HttpPost]
        public ContentResult PostParameterValues() {
            return GetResult(factory.CreateDataServiceAdapter().GetParameterValues(GetRequestBody()));
        }
        [ActionName("PerformExportAction"), HttpPost]
        public FileResult PerformExport() {
            // The model arrives URL-escaped in the form field "dx-db-export". If the field is
            // missing, UnescapeDataString throws ArgumentNullException.
            string exportModel = Uri.UnescapeDataString(Request.Form["dx-db-export"]);

            // HttpUtils.GetContentType is passed as a delegate, so the adapter can resolve content
            // types.
            ExportResponseInfo exportResponse = factory.CreateDataServiceAdapter().GetExportData(exportModel, new ExportUriResolver(), HttpUtils.GetContentType);
            // FileStreamResult disposes the export stream after writing it to the response.
            FileStreamResult result = new FileStreamResult(exportResponse.Stream, exportResponse.ContentType);
            // result is passed by ref, so the value returned is whatever this call leaves in the
            // variable.
            ExportUtils.PrepareDownloadResult(null, exportResponse.FileName, true, exportResponse.FileFormat, ref result);

            return result;
        }
        [ActionName("GetUnderlyingDataAction"),HttpGet]
        public ContentResult GetUnderlyingData() {
            return GetResult(factory.CreateDataServiceAdapter().GetUnderlyingData(GetQueryParams()));
        }
        [ActionName("GetUnderlyingDataAction"), HttpPost]
        public ContentResult PostUnderlyingData() {
            return GetResult(factory.CreateDataServiceAdapter().GetUnderlyingData(GetRequestBody()));
        }

        [ActionName("GetMapShapeFileAction"), HttpGet]
        public ContentResult GetMapShapeFileAction() {
            return GetResult(factory.CreateDataServiceAdapter().GetMapShapeFile(GetQueryParams()));
        }

        [ActionName("GetMapShapeFileAction"), HttpPost]
        public ContentResult PostMapShapeFileAction() {
            return GetResult(factory.CreateDataServiceAdapter().GetMapShapeFile(GetRequestBody()));
        }

        /// <summary>
        /// POST only, because the request lives in the body.
        /// </summary>
        [ActionName("MarkDataSourcesForReloadAction"), HttpPost]
        public ContentResult MarkDataSourcesForReloadAction() {
            return GetResult(factory.CreateDataServiceAdapter().MarkDataSourcesForReload(GetRequestBody()));
        }
        /// <summary>
        /// Designer operations go through the designer-ready adapter and accept POST only.
        /// </summary>
        [ActionName("FieldListAction"), HttpPost]
        public ContentResult GetFieldList() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetFieldList(GetRequestBody()));
        }
        [ActionName("ConvertItemAction"), HttpPost]
        public ContentResult ConvertItem() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetConvertedItem(GetRequestBody()));
        }
        [ActionName("DimensionUniqueValuesAction"), HttpPost]
        public ContentResult GetDimensionUniqueValues() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetDimensionUniqueValues(GetRequestBody()));
        }
        [ActionName("DimensionFilterItemsAction"), HttpPost]
        public ContentResult GetDimensionFilterItems() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetDimensionFilterItems(GetRequestBody()));
        }
        [ActionName("DimensionFilterStringAction"), HttpPost]
        public ContentResult GetDimensionFilterString() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetDimensionFilterString(GetRequestBody()));
        }
        /// <summary>
        /// Data source wizard requests use their own adapter; GetConnectionStrings below uses the
        /// same adapter through GET.
        /// </summary>
        [ActionName("DataSourceWizardAction"), HttpPost]
        public ContentResult DataSourceWizardAction() {
            return GetResult(factory.CreateDataSourceWizardAdapter().Execute(GetRequestBody()));
        }
        [ActionName("GetColoringSchemeAction"), HttpPost]
        public ContentResult PostColoringScheme() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetColoringScheme(GetRequestBody()));
        }
        [ActionName("GetDashboardPaletteAction"), HttpPost]
        public ContentResult PostDashboardPalette() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetDashboardPalette(GetRequestBody()));
        }
        [ActionName("GetConnectionStringsAction"), HttpGet]
        public ContentResult GetConnectionStrings() {
            return GetResult(factory.CreateDataSourceWizardAdapter().GetConnectionStrings());
        }

        /// <summary>
        /// Every JSON action ends here; the adapter's string is sent as-is with the
        /// application/json content type.
        /// </summary>
        private ContentResult GetResult(string result) {
            return Content(result, "application/json");
        }
        /// <summary>
        /// NameValueCollection merges repeated keys, so "?a=1&amp;a=2" gives one entry, "a" →
        /// "1,2", and ToDictionary sees no duplicate keys.
        /// </summary>
        private Dictionary<string, string> GetQueryParams() {
            return Request.QueryString.AllKeys.ToDictionary(key => key, value => Request.QueryString[value]);
        }
        private string GetRequestBody() {
            string result = "";
            Stream requestStream = Request.InputStream;
            // Rewinding lets the body be read even after something else has moved the stream.
            // Without it, an already consumed stream would give "". Disposing the reader also
            // closes the input stream. An empty body yields "".
            requestStream.Position = 0;
            using(var reader = new StreamReader(requestStream))
                result = reader.ReadToEnd();
            return result;
        }
    }
}
