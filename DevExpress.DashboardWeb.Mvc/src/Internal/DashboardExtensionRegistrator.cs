/*
 * Pairs the dashboard MVC extension type with its settings type for the base registrator, and
 * supplies its control.
 */
using System;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc.Internal {
    public class DashboardExtensionRegistrator : ExtensionRegistrator {
        public override Type ExtensionClass { get { return typeof(DashboardExtension); } }
        public override Type SettingsClass { get { return typeof(DashboardExtensionSettings); } }
        protected override DevExpress.Web.ASPxWebControl[] GetControls() {
            // Each call returns a new one-element array with a fresh MVCxDashboard, so calls share
            // no instance.
            return new DevExpress.Web.ASPxWebControl[]{ new MVCxDashboard() };
        }
    }
}
