/*
 * Builds the users page as a partial view, filling the ViewBag with flags from the session user
 * and session values, system parameters and installation checks. Any exception, including a
 * session value that is missing or of the wrong type when cast, is logged and answered with the
 * error partial view.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Web.Script.Serialization;
using GestionCFE.Models;
using GestionCFE.Utils;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.Data.SqlTypes;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.CUConfiguracion)]
        [OutputCache(Duration = 0)]
        public ActionResult Usuarios()
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[Constants.SesionUsuario];
                Logger.Instance.Log(LogType.Info, "Ingreso de " + usuario.Login);
                ViewBag.TipoUsuario = ((Usuario)Session[Constants.SesionUsuario]).Tipo.GetHashCode();
                ViewBag.Soporte = (bool)Session[Constants.SesionSoporte];
                ViewBag.SoporteCylarix = (bool)Session[Constants.SesionSoporteCylarix];
                ViewBag.SoporteCalvoliaRestringido = (bool)Session[Constants.SesionSoporteUwRestringido];
                ViewBag.Version = Utils.Version.getVersion();
                ViewBag.Mail = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get(Constants.SesionMail)?.Valor ?? "-";
                ViewBag.SitioComision = (bool)Session[Constants.SesionSitioComision];
                ViewBag.ModoNube = Autorizador.EsServicioEnLaNubeCylarix();
                // Technicians get the commission-site flag directly as Mandante. Other users also
                // need their session company to have no distributor.
                if (((Usuario)Session[Constants.SesionUsuario]).Tipo == TipoUsuario.Tecnico)
                    ViewBag.Mandante = (bool)Session[Constants.SesionSitioComision];
                else
                {
                    Empresa emp = Empresa.Get((int)Session[Constants.SesionIdEmpresa]);
                    ViewBag.Mandante = !emp.IdDistribuidor.HasValue && (bool)Session[Constants.SesionSitioComision];
                }
                // True only when the app setting equals that constant exactly. A missing setting
                // compares as null and gives false.
                ViewBag.NetPrueba = System.Configuration.ConfigurationManager.AppSettings[Constants.SesionNetPrueba] == Constants.SesionRutCI;
                ViewBag.ModoUnidadeNegocio = (bool)Session[Constants.SesionUnidadNegocio];
                // Needs Mandante, plus either an installation that is neither testing nor
                // homologation, or NetPrueba. For example, a testing installation with NetPrueba
                // false gives false even for a Mandante.
                ViewBag.SoporteActivarTodos = ViewBag.Mandante
                    && ((!Autorizador.EsInstalacionDeTesting() && !Autorizador.EsInstalacionDeHomologacion()) || (ViewBag.NetPrueba != null && ViewBag.NetPrueba));
                ViewBag.CreaAdminSistema = ((Usuario)Session[Constants.SesionUsuario]).CreaAdminSistema;
                string mfUrl = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPortalMiFactura;
                // When the portal URL parameter is null, UrlMiFactura stays unset for the view.
                if(mfUrl != null)
                {
                    // Adds a trailing slash so the view can append paths. A value ending in
                    // "portal" becomes "portal/", and one already ending in "/" is left unchanged.
                    var lastChar = mfUrl.Substring(mfUrl.Length - 1);
                    if (lastChar != "/")
                        mfUrl += "/";
                    ViewBag.UrlMiFactura = mfUrl;
                }
               return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(Constants.PageError);
            }
        }
    }
}
