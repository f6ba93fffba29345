/*
 * Renders the partial views behind several pages of this controller: received envelopes, the
 * recurring billing template, issued envelopes and CFE export. Each action reads the user stored
 * in session, logs the request under that user's login, fills ViewBag with the application version
 * and page flags, and returns its default partial view. Any exception along the way, including a
 * missing session entry, is logged as an error and answered with the Error partial instead. The
 * actions share no state beyond the session and ViewBag.
 */
using System;
using System.Web;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using static BelreVex.Cfe.Common.Entities.ParametroNvDeSistema;
using Version = GestionCFE.Utils.Version;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        /// <summary>
        /// Serves the received-envelopes page, with access gated by the anti-forgery attribute and
        /// the SobresRecibidos feature attribute.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.SobresRecibidos)]
        public ActionResult SobresRecibidos()
        {
            try
            {
                // A missing session user makes usuario null, so usuario.Login throws. The visit is then
                // logged as an error and the Error partial is returned instead of the page.
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.sesionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {0} ha solicitado acceder a los sobres recibidos", usuario.Login));
                ViewBag.version = Version.getVersion();
                ParametroNvDeSistema ps = Get("SP_FORMULARIO_INDIVIDUALIZACION");
                // Get is the static lookup imported from ParametroNvDeSistema; when the parameter
                // is absent or its Valor is null, the view receives the string "false".
                ViewBag.spFormularioIndiv = ps?.Valor ?? "false";
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult PlantillaFacturacionRecurrente(int? idPlantilla)
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.sesionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {0} ha solicitado acceder a plantilla facturacion recurrente", usuario.Login));
                // Each of these session entries must hold a boxed bool: a missing key unboxes null
                // and throws NullReferenceException, and a value of another type throws
                // InvalidCastException, both ending in the Error partial.
                this.ViewBag.esGalrator = (bool)this.Session[Constants.claveSesionEsGalrator];
                this.ViewBag.horaReseteoConAuditoriaRFCE = (bool)this.Session[Constants.claveSesionHoraReseteoConAuditoriaRFCE];
                this.ViewBag.maxEmailLength = (bool)this.Session[Constants.claveSesionMaxEmailLength];
                this.ViewBag.configuracionHoraBatchRecurrenciaCFE = (bool)this.Session[Constants.claveSesionHoraBatchRecurrenciaCFE];
                // A request without idPlantilla passes 0 to the view, so a call with no id yields
                // idPlantilla = 0.
                this.ViewBag.idPlantilla = idPlantilla ?? 0;
                ViewBag.version = Version.getVersion();
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }
        /// <summary>
        /// Mirrors SobresRecibidos, but is gated by the SobresEmitidos feature and logs a different
        /// message.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.SobresEmitidos)]
        public ActionResult SobresEmitidos()
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.sesionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {0} ha solicitado acceder a los sobres emitidos", usuario.Login));
                ViewBag.version = Version.getVersion();
                ParametroNvDeSistema ps = Get("SP_FORMULARIO_INDIVIDUALIZACION");
                ViewBag.spFormularioIndiv = ps?.Valor ?? "false";
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        /// <summary>
        /// Only sets the version, and unlike the envelope pages it reads no system parameter.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.exportarCFE)]
        public ActionResult ExportarCFE()
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.sesionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {0} ha solicitado acceder a Exportar CFE", usuario.Login));
                ViewBag.version = Version.getVersion();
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
