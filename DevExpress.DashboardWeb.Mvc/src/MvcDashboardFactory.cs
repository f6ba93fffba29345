/*
 * Adds Dashboard methods to the MVC ExtensionsFactory. The Action overload creates settings with
 * the constructor defaults, lets the callback change them, then builds the extension.
 */
using System;
using DevExpress.Web.Mvc.UI;

namespace DevExpress.DashboardWeb.Mvc {
    public static class MvcDashboardFactory {
        public static DashboardExtension Dashboard(this ExtensionsFactory factory, DashboardExtensionSettings settings) {
            return new DashboardExtension(settings);
        }
        public static DashboardExtension Dashboard(this ExtensionsFactory factory, Action<DashboardExtensionSettings> method) {
            DashboardExtensionSettings settings = new DashboardExtensionSettings();
            method(settings);
            return new DashboardExtension(settings);
        }
    }
}
