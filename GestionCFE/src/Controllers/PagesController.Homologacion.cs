/*
 * Serves the partial views for the parameters screen and the draft-creation and homologation
 * steps. Each action reads the logged-in user from session, logs the call, optionally fills
 * ViewBag values, and returns its partial view. Any exception is logged and answered with the
 * access-error partial. A missing "usuario" session entry makes the Login access throw, so it also
 * ends in that error view.
 */
namespace GestionCFE.Controllers
{
    using GestionCFE.Utils;
    using System;
    using System.Web;
    using System.Web.Mvc;
    using Cylarix.GestionUcfe.Logging;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using System.Net.Http;


    public partial class PagesController : Controller
    {

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.Parametros)]
        public ActionResult Parametros()
        {
            try
            {
                // A null session entry is not caught by the cast but by the u.Login dereference
                // below, which throws into the catch.
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PagesController::Parametros [{0}]", u.Login));

                ViewBag.Version = Utils.Version.getVersion();

                // Only Item1, the client id, reaches the view; Item2 is read here but never
                // exposed.
                var cidsecret = ServiciosUcfe.ObtenerClientIdSecretMicrosoftOauth();

                ViewBag.MicrosoftClientId = cidsecret.Item1;

                string redirectUri = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.Replace("/Parametros", "") + "/login-microsoft";

                // URL-encoded so the view can embed it as a query-parameter value without its
                // slashes and colon breaking the enclosing URL.
                ViewBag.RedirectLogin = Url.Encode(redirectUri); 

                return PartialView();

            }
            catch (Exception ex)
            {
                // Logs the full exception before it is replaced by a generic view, so the cause is
                // only visible in the log.
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ViewStrings.ErrorAcceso);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AltaBorrador)]
        public ActionResult Paso1()
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PagesController::Paso1 [{0}]", u.Login));

                return PartialView();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ViewStrings.ErrorAcceso);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AltaBorrador)]
        public ActionResult Paso2()
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PagesController::Paso2 [{0}]", u.Login));

                ViewBag.Version = Utils.Version.getVersion();
                // Unlike the other steps, Paso2 also sends this view flag set to true.
                ViewBag.FormatosEditables = true;

                return PartialView();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ViewStrings.ErrorAcceso);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AltaBorrador)]
        public ActionResult HomologacionSimplificada()
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PagesController::HomologacionSimplificada [{0}]", u.Login));

                return PartialView();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ViewStrings.ErrorAcceso);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AltaBorrador)]
        public ActionResult Postulacion()
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PagesController::Postulacion [{0}]", u.Login));

                // Postulacion, Paso2 and Parametros are the only actions here that pass the
                // version string to their views.
                ViewBag.Version = Utils.Version.getVersion();

                return PartialView();

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ViewStrings.ErrorAcceso);
            }
        }
    }
}
