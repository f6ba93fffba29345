/*
 * Serves the receipt-related pages as partial views for AJAX requests, each action behind an
 * anti-forgery check and most behind a feature permission. Every action stamps the application
 * version into ViewBag, logs the session user's login and returns its default partial view. Any
 * exception, including a missing session value, is logged and answered with the shared error
 * partial instead. The actions rely on the session already holding the keys they read: the user
 * object, and for Recibos and Acciones the flag and company entries.
 */
#region
using System;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;
using Version = GestionCFE.Utils.Version;
#endregion

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class PagesController : Controller
    {
        /// <summary>
        /// Builds the historic receipts page, passing the view the session flag for ST queries and
        /// the current company's POS settings.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.CONSULTA_HISTORICO_COMPROBANTES)]
        public ActionResult Recibos()
        {
            try
            {
                ViewBag.appVersion = Version.getVersion();
                // This is an unboxing cast, so if the key is absent it throws, and the catch below
                // returns the error partial instead of the page.
                ViewBag.habilitarConsultaST = (bool)Session["GC.HACER.CONSULTAS.ST"];
                var e = (int?)Session["GC.EMPRESA.ACTUAL.ID"];
                // With no current company both POS switches are forced off and tipoPos is left
                // unset, so the view reads it as null.
                if (e != null)
                {
                    var empresa = Empresa.Get(e.Value);
                    ViewBag.habilitarPosTicket = empresa.HabilitarPos;
                    ViewBag.habilitarFuncionalidadPosAdmin = empresa.HabilitarPosAdmin;
                    ViewBag.tipoPos = empresa.TipoPos;
                }
                else
                {
                    ViewBag.habilitarPosTicket = false;
                    ViewBag.habilitarFuncionalidadPosAdmin = false;
                }
                // The user is read from the HttpContext session; if it is missing, reading Login
                // throws and the error partial is shown.
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["ATTR_USUARIO"];
                Logger.Instance.Log(LogType.Info, $"PartialViewResult PagesController.Recibos => Iniciada sesión de {usuario.Login}");
                return PartialView();
            }
            catch (Exception ex)
            {
                // Because the exception is caught here, it never reaches the class-level filters;
                // it is only logged, and the caller still gets a view.
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("~/Views/Shared/Errors/Error.cshtml");
            }
        }

        /// <summary>
        /// Builds the supplier receipts page; unlike Recibos it puts only the version in ViewBag.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.CONSULTA_COMPROBANTES_PROVEEDOR)]
        public ActionResult RecibosProveedores() 
        {
            try
            {
                ViewBag.appVersion = Version.getVersion();
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["ATTR_USUARIO"];
                Logger.Instance.Log(LogType.Info, $"PartialViewResult PagesController.RecibosProveedores => Iniciada sesión de {usuario.Login}");
            
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("~/Views/Shared/Errors/Error.cshtml");
            }
        }

        /// <summary>
        /// Builds the actions panel for the given entity id, which goes to the view unchanged; no
        /// feature permission is checked beyond the class filters and the anti-forgery check.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult Acciones(int entidad)
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["ATTR_USUARIO"];
                Logger.Instance.Log(LogType.Info, $"PartialViewResult PagesController.Acciones => Iniciada sesión de {usuario.Login}");
                
                ViewBag.appVersion = Version.getVersion();
                ViewBag.entidad = entidad;
                // The same unboxing rule as in Recibos applies: a missing POS flag sends the
                // request to the error partial.
                ViewBag.habilitarFuncionalidadPosAdmin = (bool)Session["GC.HACER.ACCIONES.POS"];

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("~/Views/Shared/Errors/Error.cshtml");
            }
        }

        /// <summary>
        /// Builds the received CFNE page; only the version reaches the view.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.RECIBIR_CFNE)]
        public ActionResult CfneRecibido()
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["ATTR_USUARIO"];
                Logger.Instance.Log(LogType.Info, $"PartialViewResult PagesController.CfneRecibido => Iniciada sesión de {usuario.Login}");
                
                ViewBag.appVersion = Version.getVersion();

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("~/Views/Shared/Errors/Error.cshtml");
            }
        }

        /// <summary>
        /// Builds the annulled numbering page, following the same version, log and error pattern.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.NUMERACION_ANULADA)]
        public ActionResult NumeracionAnulada()
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session["ATTR_USUARIO"];
                Logger.Instance.Log(LogType.Info, $"PartialViewResult PagesController.NumeracionAnulada => Iniciada sesión de {usuario.Login}");
                
                ViewBag.appVersion = Version.getVersion();

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("~/Views/Shared/Errors/Error.cshtml");
            }
        }

    }
}
