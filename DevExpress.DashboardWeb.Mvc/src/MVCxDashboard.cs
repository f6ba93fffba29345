/*
 * Dashboard control for MVC: it builds its action URLs from ControllerName and adds the MVC
 * utility script to the base include scripts.
 */
using System;
using DevExpress.Web;
using DevExpress.DashboardCommon.Native;
using DevExpress.Web.Mvc;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc {
    public class MVCxDashboard : ASPxDashboard {
        public string ControllerName { get; set; }

        /// <summary>
        /// Runs once, before the first use of the type, so the persistence cache is initialized
        /// before any instance exists.
        /// </summary>
        static MVCxDashboard() {
            ExtractCacheOptionsInitializer.InitializePersistenceCache();
        }

        protected override string GetUrl(string actionName) {
            // Every action URL depends on ControllerName, so an empty name fails as soon as any
            // URL is built.
            if(string.IsNullOrEmpty(ControllerName)) {
                throw new Exception("The controller name (DashboardExtensionSettings.ControllerName) should be specified.");
            }
            // LibsVersion and DashboardVersion are passed as empty route values.
            return DevExpress.Web.Mvc.Internal.Utils.GetUrl(new { Controller = ControllerName, Action = actionName, LibsVersion = string.Empty, DashboardVersion = string.Empty });
        }
        protected override void RegisterIncludeScripts() {
            base.RegisterIncludeScripts();
            ((ASPxWebControl)this).RegisterIncludeScript(typeof(DevExpressHelper), "DevExpress.Web.Mvc.Scripts.Utils.js");
        }
    }
}
