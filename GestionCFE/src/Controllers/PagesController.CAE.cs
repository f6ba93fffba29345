/*
 * Three PagesController actions that each render a partial view for a user authorized for the
 * matching feature: each logs the request with the session user's login, then fills ViewBag values
 * the view reads. Every action casts the session "Usuario" entry and reads its Login first, so a
 * missing entry makes the cast give null and the Login access throw. Any exception in an action is
 * logged and answered with the shared "Error" partial view.
 */
using System;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;
using System.Web;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Models;
using BelreVex.Cfe.Common;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
       
        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Utils.AuthorizeUser(feature = Features.CAE)]
        public ActionResult CAE()
        {
            try
            {
                var usuarioDesdeSesion = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Usuario {0} desea gestionar CAE", usuarioDesdeSesion.Login));
                
                ViewBag.version = Utils.Version.getVersion();
                ViewBag.tipo = ((Usuario)Session["Usuario"]).Tipo.GetHashCode();

                // Parametro visibilidad enlace a MiFactura por nivel de sistema
                var cacheMostrarEnlacesMiFactura = Utils.CacheParametrosSistema.GetCacheMostrarEnlacesMiFactura();

                // With no cached parameter the link defaults to visible; otherwise it is visible
                // only when the stored Valor equals Parametros.VerdadEnString.
                if (cacheMostrarEnlacesMiFactura != null)
                    ViewBag.mostrarEnlaceMiFactura = cacheMostrarEnlacesMiFactura.Valor == BelreVex.Cfe.Common.Entities.Parametros.VerdadEnString;
                else
                    ViewBag.mostrarEnlaceMiFactura = true;

                string urlMiFactura = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPortalMiFactura;

                // When the portal URL is null, ViewBag.urlMiFactura is never set and the view gets
                // no value.
                if (urlMiFactura != null)
                {
                    // Adds a trailing slash only when one is missing, e.g. "portal/mifactura"
                    // becomes "portal/mifactura/" while "portal/mifactura/" is left as is, so the
                    // view can append paths directly.
                    string lastCaracter = urlMiFactura.Substring(urlMiFactura.Length - 1);
                    if (lastCaracter != "/") urlMiFactura += "/";

                    ViewBag.urlMiFactura = urlMiFactura;
                }

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                // Lets an exception from any of the steps above reach the user as the "Error" view
                // instead of a failed request.
                return PartialView("Error");
            }
        }

        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Utils.AuthorizeUser(feature = Features.CAE)]
        public ActionResult RangoCAE()
        {
            try
            {
                var usuarioDesdeSesion = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Usuario {0} desea gestionar RangoCAE", usuarioDesdeSesion.Login));

                ViewBag.version = Utils.Version.getVersion();
                ViewBag.tipo = usuarioDesdeSesion.Tipo.GetHashCode();

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Utils.AuthorizeUser(feature = Features.Reportes)]
        public ActionResult Reportes()
        {
            try
            {
                var usuarioDesdeSesion = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Usuario {0} desea gestionar Reportes", usuarioDesdeSesion.Login));

                ViewBag.version = Utils.Version.getVersion();

                // && binds tighter than ||, so this is true when a current company id is in
                // session and that company has EnvioReporteDiario set, or when the user is an
                // administrator; short-circuiting means Empresa.Get runs only when the session id
                // is present.
                ViewBag.principalesAdmin = System.Web.HttpContext.Current.Session["IdEmpresaActual"] != null && 
                    Empresa.Get((int)System.Web.HttpContext.Current.Session["IdEmpresaActual"]).EnvioReporteDiario ||
                    usuarioDesdeSesion.Tipo == TipoUsuario.TipoAdministrador;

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
