/*
 * Registers the four routes a dashboard controller needs. Each is inserted at the front of the
 * route table under an optional prefix, with defaults and a constraint for the given controller.
 * The overloads without a controller name are compile errors through Obsolete(..., true) and throw
 * if reached anyway. The others chain to the five-argument overload: empty namespaces and no area
 * by default, or the area's name and routes for AreaRegistrationContext.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardWeb.Mvc {
    public static class RouteCollectionExtension {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete(DefaultDasbhoardControllerNotSupportedException.ObsoleteMessage, true)]
        public static void MapDashboardRoute(this RouteCollection routes) {
            throw new DefaultDasbhoardControllerNotSupportedException();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete(DefaultDasbhoardControllerNotSupportedException.ObsoleteMessage, true)]
        public static void MapDashboardRoute(this RouteCollection routes, string routePrefix) {
            throw new DefaultDasbhoardControllerNotSupportedException();
        }
        public static void MapDashboardRoute(this RouteCollection routes, string routePrefix, string controllerName) {
            string[] namespaces = new string[] { };
            MapDashboardRoute(routes, routePrefix, controllerName, namespaces);
        }
        public static void MapDashboardRoute(this RouteCollection routes, string routePrefix, string controllerName, string[] namespaces) {
            MapDashboardRoute(routes, routePrefix, controllerName, namespaces, string.Empty);
        }
        public static void MapDashboardRoute(this RouteCollection routes, string routePrefix, string controllerName, string[] namespaces, string areaName) {
            // "api" becomes "api/", "api/" stays as it is, and a null or empty prefix leaves the
            // route as plain "dashboards".
            if (!string.IsNullOrEmpty(routePrefix) && routePrefix.Last() != '/') {
                routePrefix += "/";
            }
            // Namespaces and the optional area go into the route's DataTokens, which MVC uses when
            // it looks up the controller.
            var namespacesDict = new RouteValueDictionary { { "namespaces", namespaces } };
            if (!string.IsNullOrEmpty(areaName)) {
                namespacesDict.Add("area", areaName);
            }
            // The URL patterns have no {controller} segment, so the controller value is always the
            // default and this constraint always passes.
            var constraints = new RouteValueDictionary(new {controller = controllerName});

            // Each Insert(0) puts its route ahead of the ones before it. The final order is
            // "dashboards", "dashboards/{dashboardId}", "dataSources", "data/{action}", all ahead
            // of existing routes. With prefix "api", "api/data/PerformExportAction" reaches
            // PerformExport, and "api/data" falls back to DashboardItemGetAction.
            routes.Insert(0, new Route(
                routePrefix + "data/{action}", new RouteValueDictionary { { "controller", controllerName }, { "action", "DashboardItemGetAction" } }, constraints, namespacesDict, new MvcRouteHandler()));
            routes.Insert(0, new Route(
                routePrefix + "dataSources", new RouteValueDictionary { { "controller", controllerName }, { "action", "GetDataSourcesAction" } }, constraints, namespacesDict, new MvcRouteHandler()));
            routes.Insert(0, new Route(
                routePrefix + "dashboards/{dashboardId}", new RouteValueDictionary { { "controller", controllerName }, { "action", "DashboardAction" }, { "dashboardId", UrlParameter.Optional } }, constraints, namespacesDict, new MvcRouteHandler()));
            // Being inserted last, this route is checked first, so "api/dashboards" goes to
            // GetDashboardsAction rather than to the optional-id route.
            routes.Insert(0, new Route(
                routePrefix + "dashboards", new RouteValueDictionary { { "controller", controllerName }, { "action", "GetDashboardsAction" } }, constraints, namespacesDict, new MvcRouteHandler()));
        }
        public static void MapDashboardRoute(this AreaRegistrationContext context, string routePrefix, string controllerName, string[] namespaces) {
            MapDashboardRoute(context.Routes, routePrefix, controllerName, namespaces, context.AreaName);
        }
    }
}
