/*
 * Builds the company administration page as a partial view. It reads the logged-in user and
 * permission flags from the session into ViewBag, decides whether the admin URL link is enabled,
 * and prepares login settings for Microsoft, MercadoLibre and Okta. Any exception during this
 * setup is logged and the "Error" partial view is returned instead.
 */
using GestionCFE.Utils;
using System;
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling, SessionExpireFilter]
    public partial class PagesController : Controller
    {
        #region Administrar Empresas
        /// <summary>
        /// Duration 0 stops output caching, so every request rebuilds the flags from the current
        /// session.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.MantenimientoDatosEmpresa)]
        [OutputCache(Duration = 0)]
        public ActionResult Empresas()
        {
            // Each (bool) cast unboxes a session value, so a missing key yields null and the cast
            // throws, which the catch turns into the Error view.
            try
            {

                Usuario u = (Usuario)System.Web.HttpContext.Current.Session[SessionVariable.USUARIO];
                Logger.Instance.Log(LogType.Info, string.Format(@"Se accede a las empresas desde Pages. Usuario: {0}", u.Login));
                ViewBag.id = GestionCFE.Utils.Version.getVersion();
                ViewBag.EsTenant = (bool)Session["EsTenant"];
                ViewBag.EsAdministrador = (bool)Session["EsAdministrador"];
               
                ViewBag.obtenerValor = (bool)Session["EsUsuarioEsconder"];
                ViewBag.EsUCFE = (bool)Session["EsUCFE"];
                ViewBag.AltaEmpresas = (bool)Session["AltaEmpresas"];
                ViewBag.ModificaEmpresas = (bool)Session["ModificaEmpresas"];
                ViewBag.ConsultaEmpresas = (bool)Session["ConsultaEmpresas"];
                ViewBag.ConfiguraEmpresas = (bool)Session["ConfiguraEmpresas"];
                ViewBag.ExportaEmpresas = (bool)Session["ExportaEmpresas"];
                ViewBag.ImportaEmpresas = (bool)Session["ImportaEmpresas"];
                // This flag comes from the user object, not from a session key.
                ViewBag.EliminaEmpresas = u.EliminaEmpresas;
                ViewBag.AccesoUcfeAdmin = (bool)Session["AccesoUcfeAdmin"];
                // Only users of type TrxAdministracion take the session flag; every other type
                // gets false.
                if (((Usuario)Session[SessionVariable.USUARIO]).Tipo == TipoUsuario.TrxAdministracion)
                    ViewBag.UrlUcfeAdmin = (bool)Session["AccesoUcfeAdmin"];
                else
                    ViewBag.UrlUcfeAdmin = false;

                // The comparison is exact and case-sensitive, so "True" or a missing setting gives
                // false.
                ViewBag.MostrarUrlUcfeAdmin = ConfigurationManager.AppSettings["MostrarUrlUcfeAdmin"] == "true";
                // Enabled only when UrlUcfeAdmin is true and either the installation is neither
                // testing nor homologation or the setting is on; a testing installation with the
                // setting missing stays disabled.
                ViewBag.HabilitaUrlUcfeAdmin = ViewBag.UrlUcfeAdmin
                    && ((!Autorizador.EsInstalacionDeTesting() && !Autorizador.EsInstalacionDeHomologacion())
                        || (ViewBag.MostrarUrlUcfeAdmin != null && ViewBag.MostrarUrlUcfeAdmin));

              
                #region configuracion autenticador
                var parametrosOauthMicrosoft = ServiciosUcfe.ObtenerClientIdSecretMicrosoftOauth();
                ViewBag.ClientIdOauthMicrosoft = parametrosOauthMicrosoft.Item1;
                // Every "empresas.html" in the absolute URI is removed before "LoginMicrosoft" is
                // appended, so a path ending in /app/empresas.html becomes /app/LoginMicrosoft,
                // then URL-encoded.
                ViewBag.RedirectUrlMicrosoft = Url.Encode(Request.Url.AbsoluteUri.Replace("empresas.html", "") + "LoginMicrosoft");

                var parametrosOauthMercadoLibre = ServiciosUcfe.ObtenerClientIdSecretMercadoLibreOauth();

                ViewBag.ClientIdOauthMercadoLibre = parametrosOauthMercadoLibre.Item1;
                ViewBag.RedirectUrlMercadoLibre = Url.Encode(Request.Url.AbsoluteUri.Replace("empresas.html", "") + "LoginMercadoLibre");

                // Only whether Okta parameters exist reaches the view, not their values.
                var parametrosOkta = CacheOkta.GetParametrosOkta();
                if (parametrosOkta == null)
                {
                    ViewBag.OauthOkta = false;
                }
                else
                { 
                    ViewBag.OauthOkta = true;
                }
                #endregion

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);

                return PartialView("Error");
            }
            return PartialView();
        }
        #endregion
    }
}
