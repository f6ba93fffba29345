/*
 * Controller actions that prepare and return partial views for the screens for received-document
 * providers, accounting export, received-document accounting export and notifications. Each action
 * reads values from the session, puts what the view needs into the ViewBag and returns a partial
 * view. The three actions wrapped in try/catch log the entry with the session user's login and
 * return the "Error" partial view if anything throws.
 */
using System;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using DevExpress.Web.Mvc;

#pragma warning disable 0168, 0219, 0414
namespace GestionCFE.Controllers
{
	public partial class PagesController : Controller
	{
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.Proveedores)]
        /// <summary>
        /// Gestiona el alta y la edición de los datos del proveedor de un comprobante electrónico recibido
        /// </summary>
        /// <param name="cfneId"></param>
        /// <returns></returns>
        public ActionResult CfneRecibidoAdd(long? cfneId)
        {
            // The view always receives a number here: null, 0 or -3 all become 0, while 42 stays
            // 42.
            if (cfneId != null && cfneId > 0)
                ViewBag.cfneId = cfneId;
            else
                ViewBag.cfneId = 0;
            ViewBag.version = GestionCFE.Utils.Version.getVersion();
            // These unboxing casts need the session keys to hold bool values; a missing key makes
            // the cast throw, and this action has no catch of its own.
            ViewBag.canalAnuncios = (bool)Session["canalAnuncios"];
            ViewBag.canalAnunciosAllUsers = (bool)Session["canalAnunciosAllUsers"];
            ViewBag.canalNotificaciones = (bool)Session["canalNotificaciones"];
            ViewBag.Notificaciones = Autorizador.autorizarFeatureUsuario(Features.NotificacionesConsultableEntidad);
            ViewBag.notiEntidad = 2;//Para mostrar el popup de notificaciones por entidad
            ViewBag.TipoBusquedaCFERecibido = (int)Session["TipoBusquedaCFERecibido"];
            // A missing key yields null instead of throwing; a stored boxed int is unboxed and
            // then widened to int?.
            ViewBag.EntidadSeleccionada = Session["EntidadSeleccionada"] != null ? (int?)(int)Session["EntidadSeleccionada"] : null;

            return PartialView("CFERecibidoAdd");
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.ExportacionContable)]
        public ActionResult ExportacionContable()
        {
            try
            {
                // If no user is in the session, reading Login throws, and the catch below turns
                // that into the Error view.
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Ingreso a Exportación Contable. Usuario: {0}", usuario.Login));
                ViewBag.version = GestionCFE.Utils.Version.getVersion();
                // With no view name given, MVC looks up the view named after the action.
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.ExportacionContable)]
        public ActionResult ExportacionContableRecibidos()
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Ingreso a Exportación Contable de Recibidos. Usuario: {0}", usuario.Login));
                ViewBag.version = GestionCFE.Utils.Version.getVersion();
                // Same pattern as ExportacionContable, differing only in the log text and the view
                // resolved.
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult Notificaciones(int entidad)
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("Ingreso a Notificaciones. Usuario: {0}", usuario.Login));
                ViewBag.version = GestionCFE.Utils.Version.getVersion();
                // The entity code requested by the caller is passed unchanged to the view.
                ViewBag.entidad = entidad;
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
