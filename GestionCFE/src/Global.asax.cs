using System;
using System.Web;
using System.Web.Http;
using System.Web.Http.WebHost;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;

namespace GestionCFE
{
    /// <summary>
    /// The portal's application: routes, Web API with session state, and the WCF services factory
    /// the entities call through.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>Session keys of the logged user and of the data-processing consent.</summary>
        public const string SESSION_USUARIO_ACTIVO = global::Common.SesionKey.Usuario;
        public const string SESSION_TRATAMIENTO_ACTIVO = "TratamientoActivo";

        /// <summary>Placeholder shown instead of a stored password; a posted value equal to it means unchanged.</summary>
        public const string DUMMY_STRING = "********";

        protected void Application_Start()
        {
            ServicesFactoryProvider.Factory = new WebWcfServicesFactory();
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                var route = config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            });
            // Web API routes in RouteTable get a handler that requires session state, since the
            // API controllers read HttpContext.Current.Session.
            foreach (var r in RouteTable.Routes)
                if (r is Route route && route.RouteHandler is HttpControllerRouteHandler)
                    route.RouteHandler = new SessionControllerRouteHandler();
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // The indicators dashboard: its storage and its routes, served by IndicadoresController.
            DevExpress.DashboardWeb.DashboardConfigurator.Default.SetDashboardStorage(new GestionCFE.Controllers.MyDashboardInMemoryStorage());
            DevExpress.DashboardWeb.Mvc.RouteCollectionExtension.MapDashboardRoute(RouteTable.Routes, "dashboardControl", "Indicadores");
            // Content/homePanel is also the folder of the script it serves, and routing leaves an
            // existing folder to the file handler: the themed script answers here.
            RouteTable.Routes.MapRoute("homePanel", "Content/homePanel.js", new { controller = "Content", action = "homePanel" });
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Usuario", action = "Login", id = UrlParameter.Optional });
        }

        class SessionControllerRouteHandler : HttpControllerRouteHandler
        {
            protected override IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return new SessionControllerHandler(requestContext.RouteData);
            }
        }

        class SessionControllerHandler : HttpControllerHandler, IRequiresSessionState
        {
            public SessionControllerHandler(RouteData routeData) : base(routeData) { }
        }

        /// <summary>
        /// Marks a Web API action with the session behaviour it needs; API requests get read-write
        /// session state, which covers read-only use.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        public class ActionSessionStateAttribute : Attribute
        {
            public SessionStateBehavior Behavior { get; private set; }

            public ActionSessionStateAttribute(SessionStateBehavior behavior)
            {
                Behavior = behavior;
            }
        }
    }
}
