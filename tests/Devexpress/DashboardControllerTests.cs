/*
 * Runs dashboard web controllers against an in-memory dashboard storage: listing and loading
 * stored dashboards, and creating one from a JSON request body. Nested subclasses expose the
 * restricted and the full base controller with a chosen configurator. A minimal request and
 * context pair supplies only the input stream, which WithBody attaches through a ControllerContext
 * before the action reads it. Only the full controller writes a dashboard. The portal's indicator
 * controller takes no configurator and reads DashboardConfigurator.Default, so its test sets the
 * default storage first.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Mvc;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class DashboardControllerTests
    {
        /// <summary>
        /// Restricted variant: the tests expect it to list and load dashboards but throw on
        /// creation.
        /// </summary>
        private class ViewerController : RestrictedDashboardController
        {
            public ViewerController(DashboardConfigurator configurator) : base(configurator) { }
        }

        private class DesignerController : DashboardController
        {
            public DesignerController(DashboardConfigurator configurator) : base(configurator) { }
        }

        /// <summary>
        /// Only InputStream is overridden; other members keep the base HttpRequestBase behaviour of
        /// throwing NotImplementedException, so an action under test may use nothing but the body.
        /// </summary>
        private class BodyRequest : HttpRequestBase
        {
            private readonly Stream body;
            /// <summary>
            /// The body is encoded as UTF-8 once, and the stream starts at position zero for the
            /// reader.
            /// </summary>
            public BodyRequest(string body) { this.body = new MemoryStream(Encoding.UTF8.GetBytes(body)); }
            public override Stream InputStream { get { return body; } }
        }

        private class BodyContext : HttpContextBase
        {
            private readonly HttpRequestBase request;
            public BodyContext(string body) { request = new BodyRequest(body); }
            public override HttpRequestBase Request { get { return request; } }
        }

        private static T WithBody<T>(T controller, string body) where T : Controller
        {
            // Replaces the controller's context so a following action reads this body. The route
            // data is empty, and the same controller is returned so the call can be chained.
            controller.ControllerContext = new ControllerContext(new BodyContext(body), new RouteData(), controller);
            return controller;
        }

        [Fact]
        public void OnlyAFullTrustControllerCreatesDashboards()
        {
            var storage = new DashboardInMemoryStorage();
            var configurator = new DashboardConfigurator();
            configurator.SetDashboardStorage(storage);
            // JSON carrying the new dashboard's name and its XML; the created id echoes the name.
            const string body = "{\"name\":\"Ventas\",\"dashboard\":\"<Dashboard />\"}";

            // The viewer controller throws InvalidOperationException, while the designer
            // controller answers with the new id and stores the XML under it.
            Assert.Throws<InvalidOperationException>(() => WithBody(new ViewerController(configurator), body).CreateNewDashboard());
            Assert.Equal("{\"id\":\"Ventas\"}", WithBody(new DesignerController(configurator), body).CreateNewDashboard().Content);
            Assert.Equal("<Dashboard />", ((IDashboardStorage)storage).LoadDashboard("Ventas").ToString());
        }

        [Fact]
        public void ThePortalIndicatorControllerAnswersFromTheConfiguredStorageAndCreatesNoDashboards()
        {
            var storage = new DashboardInMemoryStorage();
            storage.RegisterDashboard("3", XDocument.Parse("<Dashboard><Title Text=\"Indicador\" /></Dashboard>"));
            // Sets storage on the shared static default, because that is where this controller
            // finds dashboard 3; the state stays set for later tests.
            DashboardConfigurator.Default.SetDashboardStorage(storage);
            var controller = new GestionCFE.Controllers.IndicadoresController();

            // The listed name comes from the Title element's Text attribute.
            Assert.Equal("[{\"id\":\"3\",\"name\":\"Indicador\"}]", controller.GetDashboards().Content);
            Assert.Throws<InvalidOperationException>(() => WithBody(controller, "{\"name\":\"Nuevo\",\"dashboard\":\"<Dashboard />\"}").CreateNewDashboard());
        }

        [Fact]
        public void ListsAndLoadsTheStoredDashboards()
        {
            var storage = new DashboardInMemoryStorage();
            storage.RegisterDashboard("7", XDocument.Parse("<Dashboard><Title Text=\"Ventas\" /></Dashboard>"));
            var configurator = new DashboardConfigurator();
            configurator.SetDashboardStorage(storage);
            var controller = new ViewerController(configurator);

            var list = controller.GetDashboards();
            // The list is returned as JSON content.
            Assert.Equal("application/json", list.ContentType);
            Assert.Equal("[{\"id\":\"7\",\"name\":\"Ventas\"}]", list.Content);
            // The dashboard XML is embedded in JSON, so the attribute's quotes appear escaped with
            // backslashes.
            Assert.Contains("Title Text=\\\"Ventas\\\"", controller.GetDashboard("7").Content);
        }
    }
}
