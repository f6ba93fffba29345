/*
 * Defines the exception the MapDashboardRoute overloads without a controller name throw, plus the
 * text of their Obsolete attributes. Both point callers to the overload that takes a controller
 * name. ObsoleteMessage is a const so it can be used as an attribute argument.
 */
using System;

namespace DevExpress.DashboardWeb.Native {

    public class DefaultDasbhoardControllerNotSupportedException : Exception {

        public const string ObsoleteMessage = "Use the MapDashboardRoute overload with the controllerName parameter instead. " +
          "Create the DevExpress.DashboardWeb.Mvc.DashboardController descendant and pass its name as the controllerName parameter's value. " +
          "For more information, see the following BC article: https://go.devexpress.com/Dashboard_BC1018632.aspx.";
        public DefaultDasbhoardControllerNotSupportedException()
            : base("Routing to a built-in DevExpress.DashboardWeb.Mvc.DashboardController is not allowed. " +
                  "Create the DevExpress.DashboardWeb.Mvc.DashboardController descendant and pass its name to the " +
                  "MapDashboardRoute method overload with the controllerName parameter. " +
                  "For more information, see the following BC article: https://go.devexpress.com/Dashboard_BC1018632.aspx.") {
        }
    }
}
