/*
 * Prepares the company-editing partial view for a user with the company feature. It copies session
 * values into ViewBag, flags Master users, and decides whether homologation is available. It also
 * supplies Microsoft and MercadoLibre OAuth client ids with URL-encoded redirect addresses, plus
 * an Okta flag. It relies on the session already holding the user and company entries, and any
 * failure is logged before a fallback view is returned.
 */
using System;
using System.Configuration;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class PagesController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.EMPRESA)]
        public ActionResult EdicionEmpresa()
        {
            try
            {
                // A missing session user throws at user.Login, which sends execution to the catch
                // block.
                var user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SESSION_USER]);
                Logger.Instance.Log(LogType.Info, string.Format("Ingresa a Edición de Empresa  - Usuario: {0}", user.Login));

                // Each unboxing cast throws if its session key is absent, so the view is then
                // rendered by the catch with ViewBag only partly filled.
                ViewBag.modoConfiguracionManual = (bool)Session[Constants.SESSION_MODO_CONF_MANUAL];
                ViewBag.modoConfiguracionManualDisabled = (bool)Session[Constants.SESSION_MODO_CONF_MANUAL_DISABLED];
                ViewBag.IdEmpresa = (bool)Session[Constants.SESSION_ID_EMPRESA];
                ViewBag.NombreEmpresa = (bool)Session[Constants.SESSION_NOMBRE_EMPRESA];
                ViewBag.NombreFantasiaEmpresa = (bool)Session[Constants.SESSION_NOMBRE_FANTASIA_EMPRESA];
                ViewBag.DireccionEmpresa = (bool)Session[Constants.SESSION_DIRECCION_EMPRESA];
                ViewBag.CiudadEmpresa = (bool)Session[Constants.SESSION_CIUDAD_EMPRESA];
                ViewBag.DepartamentoEmpresa = (bool)Session[Constants.SESSION_DEPARTAMENTO_EMPRESA];
                ViewBag.VersionXML = Utils.Version.getVersion();
                ViewBag.TelefonoEmpresa = (bool)Session[Constants.SESSION_TELEFONO_EMPRESA];

                if (((Usuario)Session[Constants.SESSION_USER]).Tipo == TipoUsuario.Master)
                {
                    ViewBag.Master = true;
                }
                else
                {
                    ViewBag.Master = false;
                }

                // Only the exact string "true" enables this, and a missing key yields false.
                ViewBag.HomologacionXmlEnPortal = ConfigurationManager.AppSettings["HomologacionXmlEnPortal"] == "true";

                // Non-Master users always get false. A Master user gets true on an installation
                // that is neither testing nor homologation, or when the portal setting is enabled.
                ViewBag.HomologacionHabilitada = ViewBag.Master && ((!Autorizador.EsInstalacionDeTesting() && !Autorizador.EsInstalacionDeHomologacion()) || (ViewBag.HomologacionXmlEnPortal != null && ViewBag.HomologacionXmlEnPortal));

                // Only Item1, the client id, reaches the view.
                var microsoftClientIdClientSecret = ServiciosUcfe.ObtenerClientIdSecretMicrosoftOauth();
                ViewBag.MicrosoftClientId = microsoftClientIdClientSecret.Item1;
                ViewBag.MicrosoftRedirect = HttpContext.Request.Url.AbsoluteUri.Replace("testing-portal.example", "") + "Microsoft";
                ViewBag.MicrosoftRedirect = Url.Encode(ViewBag.MicrosoftRedirect);

                var mercadoLibreIdSecret = ServiciosUcfe.ObtenerClientIdSecretMercadoLibreOauth();
                ViewBag.MercadoLibreClientId = mercadoLibreIdSecret.Item1;
                var redirectUri = HttpContext.Request.Url.AbsoluteUri.Replace("testing-portal.example", "") + "MercadoLibre";
                ViewBag.MercadoLibreAuthorizeEmpresaCodeUrl = Url.Encode(redirectUri);

                // Okta is reported as enabled exactly when cached parameters exist.
                var param = CacheOkta.GetParametrosOkta();
                if(param != null)
                {
                    ViewBag.OktaEnabled = true;
                }
                else
                {
                    ViewBag.OktaEnabled = false;
                }

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                // The fallback renders a view chosen by its constant name rather than the action's
                // default view.
                return PartialView(Constants.VIEW_EDICION_EMPRESA);
            }
        }
    }
}
