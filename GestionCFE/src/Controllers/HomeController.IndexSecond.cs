/*
 * Builds the home partial view for the signed-in user. It loads the start-screen data from the
 * service layer, caches the installation flags, and copies session flags, user data and
 * start-screen values into ViewBag. It also builds the Microsoft and MercadoLibre OAuth redirect
 * URLs and, when a Sumpays endpoint is configured, gets Sumpays tokens and keeps them in session.
 * It then resolves the broken-down fiscal benefit flag and writes it back to session. Any
 * exception is logged and the generic error view is returned instead of the partial.
 */
using System;
using System.Web.Mvc;
using GestionCFE.Utils;
using System.Collections.Generic;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Configuration;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class HomeController : Controller
    {
        [Authorize]
        [GestionCFE.Utils.ValidateAntiForgeryTokenAjaxToController]
        public ActionResult IndexSecond(string tab = null)
        {
            try
            {
                // Every later step reads from this one object, so a failure here goes straight to
                // the catch and no ViewBag value is used.
                DatosPantallaInicial parametros = ServiciosUcfe.CargarDatosParaPantallaInicial();

                Usuario user = (Usuario)Session[Consts.Session_User];
                // The three installation flags are stored in the system parameter cache before
                // anything else runs, so code that reads the cache later in this request sees the
                // values just loaded.
                CacheParametrosSistema.SetCacheEsServicioEnLaNubeCylarix(parametros.EsServicioEnLaNubeCylarix);
                CacheParametrosSistema.SetCacheEsInstalacionDeHomologacion(parametros.EsInstalacionDeHomologacion);
                CacheParametrosSistema.SetCacheEsInstalacionDeTesting(parametros.EsInstalacionDeTesting);


                ViewBag.EsInstalacionDeHomologacion = parametros.EsInstalacionDeHomologacion; // SOLO para mostrar DatosBasicos 

                ViewBag.EsInstalacionDeTesting = parametros.EsInstalacionDeTesting; // SOLO para mostrar DatosBasicos 



                // These casts unbox session values that login must already have stored; a missing
                // key makes the cast throw, and the catch then returns the error page.
                ViewBag.GlobalTieneUnaSolaEmpresaEnElSistema = (bool)Session["GlobalTieneUnaSolaEmpresaEnElSistema"];
                ViewBag.Tab = tab;
                // Homologation processes are shown only when a company is selected in session and
                // the user is authorized for the feature. Otherwise the view gets an empty list
                // rather than null.
                ViewBag.ProcesosHomologacion = ((int?)Session[Consts.Session_EmpresaCodigo]).HasValue && Autorizador.autorizarFeatureUsuario(Features.Homologacion) ? parametros.ProcesosHomologacion : new List<ProcesoHomologacion>();
                ViewBag.TxtLoginGenericoKpi = null;
                ViewBag.MostrarAutorizacionMFVuelveSiete = (bool)Session["MostrarAutorizacionMFVuelveSiete"];
                ViewBag.MostrarComprobantesPendientesDeAprobacionComoEmisorElectronico = (bool)Session["MostrarComprobantesPendientesDeAprobacionComoEmisorElectronico"];
                ViewBag.MostrarTablaParaSubirExcelIcaDeEstadosActuales = (bool)Session["MostrarTablaParaSubirExcelIcaDeEstadosActuales"];
                ViewBag.MostrarComprobantesRecibidosLimitados4MesesDesdeFecha = (bool)Session["ComprobantesRecibidosLimitados4MesesDesdeFecha"];
                ViewBag.PermitirModoSoloLectura = (bool)Session["PermitirModoSoloLectura"];
                ViewBag.PlanPermiteUsuarioKpi = (bool)Session["PermiteUsuarioKpi"];
                ViewBag.EnviarRespuestasACorreoYACFE = (bool)Session["EnviarRespuestasACorreoYACFE"];
                ViewBag.MostrarTipoLetra = (bool)Session["MostrarTipoLetra"];
                ViewBag.MostrarAutorizaDgi = (bool)Session["MostrarAutorizaDgi"];
                ViewBag.EnviarEmailDestinatarioEnActualizarEstadosDeUcfe = (bool)Session["EnviarEmailDestinatarioEnActualizarEstadosDeUcfe"];
                ViewBag.ElEmisorElectronicoPuedeVerReportesComoFe = (bool)Session["ElEmisorElectronicoPuedeVerReportesComoFe"];

                ViewBag.CuentaValidada = user.CuentaValidada;
                ViewBag.RecibirBoletines = user.RecibirBoletines;
                // Outside the cloud service the history check is skipped and always passes; only
                // cloud users depend on their own authorization flag.
                ViewBag.HistorificacionAutorizada = parametros.EsServicioEnLaNubeCylarix ? user.HistorificacionAutorizada : true;

                // Para manuales
                ViewBag.UrlManualDeUsuarioUcfeGestionWeb = parametros.UrlManualDeUsuarioUcfeGestionWeb;
                ViewBag.UrlManualDeUsuarioUcfeGestionWebPlus = parametros.UrlManualDeUsuarioUcfeGestionWebPlus;

                CargarReferenciaGeneralPdf(parametros);

                // For example, a previous login at 14:05 on the 3rd of March of some year renders
                // as "Último ingreso: 03/03/yyyy 14:05 hs."; without a date the view gets an empty
                // string.
                if (user.FechaIngresoAnterior != null)
                    ViewBag.FechaUltimoIngreso = "Último ingreso: " + user.FechaIngresoAnterior.Value.ToString("dd/MM/yyyy HH:mm") + " hs.";
                else
                    ViewBag.FechaUltimoIngreso = "";

                if (user.FechaUltimoCambioClave != null)
                    ViewBag.FechaUltimoCambioClave = "Última actualización de clave: " + user.FechaUltimoCambioClave.Value.ToString("dd/MM/yyyy");
                else
                    ViewBag.FechaUltimoCambioClave = "";

                // The company code comes from session and may be null when no company is selected.
                HomeModel homeModel = GetHomeModel(user, (int?)Session[Consts.Session_EmpresaCodigo], parametros);
                // Si se conecto con un usuario emisor electronico o el parametro de EnvioReporteDiario en Empresa esta en True
                ViewBag.MostrarCambioDeEmpresa = (System.Web.HttpContext.Current.Session[Consts.Session_EmpresaCodigo] != null && Empresa.Get((int)System.Web.HttpContext.Current.Session[Consts.Session_EmpresaCodigo]).EnvioReporteDiario) || user.Tipo == BelreVex.Cfe.Common.TipoUsuario.EmisorElectronico ? true : false;

                // The session user is read again here. Only electronic issuers inherit the session
                // permission to see reports as FE; every other user type gets false, which later
                // gates the client-code lookup flag.
                if (((Usuario)Session[Consts.Session_User]).Tipo == BelreVex.Cfe.Common.TipoUsuario.EmisorElectronico)
                    ViewBag.MostrarReportesComoFe = (bool)Session["ElEmisorElectronicoPuedeVerReportesComoFe"];
                else
                    ViewBag.MostrarReportesComoFe = false;


                /*Nueva forma de acceso a portal mi factura*/

                string urlPortalMiFactura = parametros.UrlPortalMiFactura;
                // A trailing slash is added when missing so the view can append paths directly.
                // For example, a configured portal URL ending in "/portal" becomes "/portal/".
                // Nothing is set when the URL is null.
                if (urlPortalMiFactura != null)
                {
                    string ult = urlPortalMiFactura.Substring(urlPortalMiFactura.Length - 1);
                    if (ult != "/") urlPortalMiFactura += "/";
                    ViewBag.UrlPortalMiFactura = urlPortalMiFactura;
                }


                // A missing cached parameter defaults to showing the links; when present, only the
                // exact string "True" enables them.
                ParametroNvDeSistema parametroMostrarEnlaces = CacheParametrosSistema.GetCacheMostrarEnlacesMiFactura();
                if (parametroMostrarEnlaces != null)
                    ViewBag.MostrarEnlacesMiFactura = parametroMostrarEnlaces.Valor == "True";
                else
                    ViewBag.MostrarEnlacesMiFactura = true;
                ViewBag.PantallaInicial = parametros.PantallaInicial;
                // This overwrites the session-based value set above with the app setting, where
                // only "1" counts as true; this setting is what the next expression reads.
                ViewBag.GlobalTieneUnaSolaEmpresaEnElSistema = ConfigurationManager.AppSettings["GlobalTieneUnaSolaEmpresaEnElSistema"] == "1" ? true : false;
                // True only when FE reports are shown and either the installation is neither
                // testing nor homologation, or the system has a single company.
                ViewBag.ObtenerCodigoClienteConRutRazonSocialParaGestionWeb = ViewBag.MostrarReportesComoFe &&
                    ((!Autorizador.EsInstalacionDeTesting() && !Autorizador.EsInstalacionDeHomologacion()) ||
                    ViewBag.GlobalTieneUnaSolaEmpresaEnElSistema != null && ViewBag.GlobalTieneUnaSolaEmpresaEnElSistema);

                // oAuth 
                var obtenerClientIdSecretMicrosoftOauth = ServiciosUcfe.ObtenerClientIdSecretMicrosoftOauth();
                // Only the client id goes to the view; the second item of the returned tuple is
                // not used here.
                ViewBag.ClientIdMicrosoftOauth = obtenerClientIdSecretMicrosoftOauth.Item1;
                // The "/ConModoSoloLectura" segment is removed from the current absolute URL
                // before the login path is appended. The result is URL-encoded so it can be passed
                // as a query value to the provider.
                var url = HttpContext.Request.Url.AbsoluteUri.Replace("/ConModoSoloLectura", "") + "Loguearse/LoguearseConMicrosoftOauth";
                ViewBag.UrlRedirectAuthMicrosoftOauthUrlEncoded = Url.Encode(url);

                var obtenerClientIdSecretMercadoLibreOauth = ServiciosUcfe.ObtenerClientIdSecretMercadoLibreOauth();
                ViewBag.ClientIdMercadoLibreOauth = obtenerClientIdSecretMercadoLibreOauth.Item1;
                var urlMercadoLibre = HttpContext.Request.Url.AbsoluteUri.Replace("/ConModoSoloLectura", "") + "Loguearse/LoguearseConMercadoLibreOauth";
                ViewBag.UrlRedirectAuthMercadoLibreOauthUrlEncoded = Url.Encode(urlMercadoLibre);

                // The view only needs to know whether Okta server parameters exist, not their
                // content.
                var parametrosOkta = CacheOkta.GetParametrosOkta();
                if (parametrosOkta != null)
                    ViewBag.EnConfiguracionDeServidorOAuthDeOkta = true;
                else
                    ViewBag.EnConfiguracionDeServidorOAuthDeOkta = false;


                if (parametros.SumpaysEndpoint != null)
                {
                    // The connect token is requested first because the ASM token call needs it,
                    // together with the company RUT and the user's login.
                    string _SumpaysConnectToken = Utils.Sumpays.GetConnectTokenAsync(parametros.SumpaysEndpoint, parametros.SumpaysSecret); 
                    string _SumpaysToken = Utils.Sumpays.GetAsmTokenAsync(parametros.SumpaysEndpoint, _SumpaysConnectToken, parametros.Empresa.Rut, user.Login);

                    //BENEFICIO FISCAL
                    Session["PlanesConControlDeEmision"] = parametros.PlanesConControlDeEmision;
                    // The secret, connect token and endpoint are kept in session so later requests
                    // can call Sumpays without loading the start-screen data again.
                    Session["MostrarBeneficioFiscal"] = parametros.MostrarBeneficioFiscal;
                    Session["EsLiteralEBeneficioFiscal"] = parametros.EsLiteralEBeneficioFiscal;
                    Session["SinCaeLiteralEBeneficioFiscal"] = parametros.SinCaeLiteralEBeneficioFiscal;
                    Session["MostrarBeneficioFiscalDeCfeEnPdf"] = false;
                    Session["SumpaysSecret"] = parametros.SumpaysSecret;
                    Session["SumpaysConnectToken"] = _SumpaysConnectToken;
                    Session["SumpaysEndpoint"] = parametros.SumpaysEndpoint;

                    // The ASM token is exposed to the view as the link for the commerce page.
                    ViewBag.LinkMicomercio = _SumpaysToken;
                    ViewBag.SumpaysEndpoint = parametros.SumpaysEndpoint;
                    ViewBag.SumpaysLinksEndpoint = parametros.SumpaysLinksEndpoint;
                }
                ViewBag.MostrarBenFisDesglosado = false;


                // Electronic issuer, issuer SD and KPI users skip resolution and keep false. For
                // everyone else the flag comes from session if cached, else the user parameter,
                // else the company parameter, else it stays false.
                if (user.Tipo != BelreVex.Cfe.Common.TipoUsuario.EmisorElectronico && user.Tipo != BelreVex.Cfe.Common.TipoUsuario.EmisorElectronicoSD && user.Tipo != BelreVex.Cfe.Common.TipoUsuario.UsuarioKPI)
                {
                    if (Session["MostrarBenFisDesglosado"] == null)
                    {
                        var valor = ParametroNvDeUsuario.Get(user.Login, "MostrarBenFisDesglosado");
                        if (valor != null)
                            ViewBag.MostrarBenFisDesglosado = valor.Valor == "True";
                        else
                        {
                            if (Session[Consts.Session_EmpresaCodigo] != null)

                            {
                                ParametroNvDeEmpresa parametroEmpresa = ParametroNvDeEmpresa.Get((int)Session[Consts.Session_EmpresaCodigo], "MostrarBenFisDesglosado");
                                if (parametroEmpresa != null)
                                    ViewBag.MostrarBenFisDesglosado = parametroEmpresa.Valor == "True";
                            }
                        }
                    }
                    else
                        ViewBag.MostrarBenFisDesglosado = (bool)Session["MostrarBenFisDesglosado"];
                }

                if (parametros.Empresa != null)
                    ViewBag.LoginConOkta = parametros.Empresa.LoginConOkta;
                else
                    ViewBag.LoginConOkta = false;

                // Writing the resolved flag back to session makes later calls take the cached
                // branch instead of querying the parameters again.
                Session["MostrarBenFisDesglosado"] = ViewBag.MostrarBenFisDesglosado;

                // The model is returned as a partial view, to be embedded in an existing page.
                return PartialView(homeModel);
            }
            catch (Exception ex)
            {
                // The logged message is the general constant, and a full error view replaces the
                // partial.
                string CommandName = Consts.MensajeErrorGeneral;
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, CommandName, ex);
                return View("~/Views/Error/ErrorGenerico.cshtml");
            }
        }
    }
}
