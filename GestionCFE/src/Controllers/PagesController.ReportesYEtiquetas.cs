/*
 * Serves three partial-view actions for the pages controller. Each one reads the logged-in user
 * from session, logs the action name with the login, puts the framework version in ViewBag and
 * returns the partial view named after the action. Any exception is logged and turned into the
 * "Error" partial view. The actions depend on the session entry "Usuario", plus "esAdmin" for the
 * report view, being set before the call.
 */
using DevExpress.Dashboard.Common;
using DevExpress.Web.Data;
using DevExpress.Web.Mvc;
using GestionCFE.Models;
using GestionCFE.Utils;
using LiquidTechnologies.Runtime;
using Newtonsoft.Json;
using System;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Net.Http;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Version = GestionCFE.Utils.Version;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.REPORTECFEEMITIDO)]
        public ActionResult ReportesCfeEmitidos()
        {
            try
            {
                ViewBag.VersionFW = GestionCFE.Utils.Version.getVersion();

                // If the session has no "Usuario", u is null and the log call throws, so the
                // request ends in the Error view.
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"ReportesCfeEmitidos - Usuario: {u.Login}");

                // The unboxing cast throws when "esAdmin" is missing or not a bool, which also
                // leads to the Error view.
                @ViewBag.esAdmin = (bool)Session["esAdmin"];
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [Authorize]
        public ActionResult Etiquetas(int entidadAEtiquetar)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"Etiquetas - Usuario: {u.Login}");

                ViewBag.VersionFW = GestionCFE.Utils.Version.getVersion();
                // The value is passed to the view unchecked, so any integer the client sends
                // reaches it.
                @ViewBag.entidadAEtiquetar = entidadAEtiquetar;
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [Authorize]
        public ActionResult PruebaXml()
        {
            try
           {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, $"PruebaXml - Usuario: {u.Login}");

                @ViewBag.VersionFW = GestionCFE.Utils.Version.getVersion();
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }
    }
}
