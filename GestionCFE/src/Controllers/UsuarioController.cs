/*
 * Handles the login page and sign-in through an external OpenID Connect provider using the
 * authorization code flow. LoginWithOkta sends the browser to the provider's authorize endpoint
 * with a fresh state that is cached and also kept in Session["OktaState"]. ExternalLoginCallback
 * requires the returned state to match that session value, trades the code for tokens through
 * PostOktaTokenAsync, finds the account by the e-mail read from the tokens and signs it in.
 * GetBaseUrlWithSubdomain builds the callback address from the current request, so both steps send
 * the same redirect URI. Login either keeps a signed-in user's session or prepares the login page.
 */
using GestionCFE.BLL;
using GestionCFE.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;
using Cylarix.Entities;
using Cylarix.GestionUcfe.Logging;
using Cylarix.Lib.Security;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class UsuarioController : Controller
    {
        #region Okta

        public ActionResult LoginWithOkta()
        {
            // Here the first tuple item is used as the client id and the third as the provider's
            // base address for the authorize URL.
            var parametros = CacheOkta.GetParametrosOkta();
            string oktaDomain = parametros.Item3;
            var clientId = parametros.Item1;


            // URL base a partir de la solicitud (subdominio)
            string baseRedirectUri = GetBaseUrlWithSubdomain(Request);
            string oktaRedirectUri = baseRedirectUri + "/Usuario/ExternalLoginCallback";


            // The same state goes to the cache and to the session. ExternalLoginCallback compares
            // only against the session copy.
            var state = CacheOkta.GenerateAndCacheState();
            Session["OktaState"] = state;


            // offline_access asks the provider for a refresh token along with the access and ID
            // tokens.
            var scope = "openid profile email offline_access";
            var responseType = "code";


            // The scope is escaped because its spaces are not allowed in a query string.
            var authUrl = $"{oktaDomain}/oauth2/default/v1/authorize" +
                    $"?client_id={clientId}&response_type={responseType}&scope={Uri.EscapeDataString(scope)}" +
                    $"&redirect_uri={oktaRedirectUri}&state={Uri.EscapeDataString(state)}";

            return Redirect(authUrl);
        }
        /// <summary>
        /// Returns the request's scheme, host and port plus the application path, with no trailing
        /// slash. At the site root the path part is dropped, and under "/app" the result ends in
        /// "/app". Callers append their own route.
        /// </summary>
        public static string GetBaseUrlWithSubdomain(HttpRequestBase request)
        {
            string scheme = request.Url.GetLeftPart(UriPartial.Authority); // http://subdominio.localhost:46487
            string path = request.ApplicationPath; // "/" o "/mi-proyecto"

            return scheme + (path == "/" ? "" : path);
        }
        /// <summary>
        /// Has no await, so deserialization runs synchronously and the returned task is already
        /// complete. A JSON body of null gives a null result, and malformed JSON throws.
        /// </summary>
        public static async Task<OktaTokenResponse> DeserializeTokenResponseAsync(string json)
        {
            return JsonConvert.DeserializeObject<OktaTokenResponse>(json);
        }

        public async Task<ActionResult> ExternalLoginCallback(string code, string state)
        {
            var general = CacheOkta.GetParametrosOkta();
            string oktaDomain = general.Item3;
            var clientId = general.Item1;
            // In this action the second tuple item is used as the client secret.
            var clientSecret = general.Item2;
            var redirectUri = GetBaseUrlWithSubdomain(Request) + "/Usuario/ExternalLoginCallback";

            // The expected state is removed from the session before the comparison. Each state
            // therefore serves one callback only, and a repeated or mismatched state ends on the
            // error message.
            var estadoEsperado = Session["OktaState"] as string;
            Session.Remove("OktaState");
            if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(estadoEsperado) ||
                !string.Equals(state, estadoEsperado, StringComparison.Ordinal))
            {
                ViewBag.mensaje = "Solicitud de inicio de sesión no válida";
                return View();
            }
           

            {
                // Intercambio de código por access_token
                var tokenResponse = PostOktaTokenAsync(oktaDomain, clientId, clientSecret, code, redirectUri);
                // A failed token request throws from PostOktaTokenAsync and is not caught in this
                // action.
                var tokenObj = await DeserializeTokenResponseAsync(tokenResponse);

                if (tokenObj != null && !string.IsNullOrEmpty(tokenObj.AccessToken))
                {
                    // The ID and access tokens are passed together. The e-mail they yield is the
                    // key for the account lookup below.
                    var usuarioInfo = OktaHelper.ObtenerDatosUsuario(tokenObj.IdToken, tokenObj.AccessToken);
                    Session["email"] = usuarioInfo.correoElectronico;

                    if (usuarioInfo != null && !String.IsNullOrEmpty(usuarioInfo.correoElectronico))
                    {
                        // Only the first returned row is used. A null row returns the view with no
                        // message set.
                        var psActivoCorreoElectronico = new ReglasUsuario().ObtenerPs(false, usuarioInfo.correoElectronico);
                        Session["email"] = usuarioInfo.correoElectronico;
                        var usr = psActivoCorreoElectronico[0];
                        if (usr == null) return View();

                        var idUsuario = Convert.ToInt64(usr["IdUsuario"]);
                        var nombreUsuario = usr["NombreUsuario"].ToString();
                        var pass = usr["Clave"].ToString();
                        Session["pass"] = pass;
                        var rut = Convert.ToInt64(usr["Rut"]);
                        var datosPersona = new DatosPersona(rut);
                        // The account's id, name and stored password from that row are passed to
                        // AuthenticateOkta, and its return code decides the outcome.
                        var rto = UcfeUsuario.AuthenticateOkta(idUsuario, nombreUsuario, pass);
                        // Code 0 is success. The session is initialised, the user and person data
                        // are stored, and ClaveCaducada is set to false before going to the home
                        // page.
                        if (rto.CodigoRetorno == 0)
                        {
                            UcfeUsuario.InicializarSesion();
                            Session[Constantes.DATOS_USUARIO] = UcfeUsuario.DatosUsuario;
                            Session[Constantes.DATOS_PERSONA] = datosPersona;

                            Session["IdUsuario"] = UcfeUsuario.Id;
                            Session["Nombre"] = UcfeUsuario.CodigoUsuario;
                            Session["ClaveCaducada"] = false;
                            return RedirectToAction("Index", "Home");
                        }
                        // Maps failure codes -2 to -6 to messages. Any other non-zero code returns
                        // the view with no message set.
                        switch (rto.CodigoRetorno)
                        {
                            case -2: ViewBag.mensaje = "Usuario no existe"; break;
                            case -3: ViewBag.mensaje = "Clave incorrecta"; break;
                            case -4: ViewBag.mensaje = "Usuario bloqueado"; break;
                            case -5: ViewBag.mensaje = "Error al autenticar"; break;
                            case -6: ViewBag.mensaje = "No está autorizado a ingresar al Sistema"; break;
                        }
                    }



                }
                else
                {
                    // Error al obtener token
                    ViewBag.mensaje = "No se pudo obtener token";
                }

                return View();


            }
        }





        /// <summary>
        /// Exchanges an authorization code for tokens at the provider's token endpoint and returns
        /// the raw JSON body. The client id and secret go in an HTTP Basic header as Base64 of
        /// "id:secret". The redirect URI must equal the one used in the authorize request.
        /// </summary>
        public static string PostOktaTokenAsync(string oktaDomain, string clientId, string clientSecret, string code, string redirectUri)
        {
            var tokenUrl = $"{oktaDomain}/oauth2/default/v1/token";

            // Codificar clientId y clientSecret en Base64
            var authHeader = $"{clientId}:{clientSecret}";
            var authHeaderBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(authHeader));

            using (var httpClient = new HttpClient())
            {
                using (var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("grant_type", "authorization_code"),
                    new KeyValuePair<string, string>("redirect_uri", redirectUri),
                    new KeyValuePair<string, string>("code", code)
                }))
                using (var request = new HttpRequestMessage(HttpMethod.Post, tokenUrl))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", authHeaderBase64);
                    request.Content = content;

                    // Blocks on the async calls with .Result, so network errors surface wrapped in
                    // an AggregateException.
                    var response = httpClient.SendAsync(request).Result;
                    string responseString = response.Content.ReadAsStringAsync().Result;

                    // The body is read before the status check, so a non-success response throws
                    // with both the status code and the provider's error text.
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception($"Error al obtener token: {response.StatusCode} - {responseString}");
                    }

                    return responseString;
                }
            }
        }
        #endregion
        public ActionResult Login()
        {

            Logger.Instance.Log(LogType.Info, string.Format("Iniciando sesión"));

            // When a user id is already in the session, only the listed keys survive. They are
            // read, the session is cleared and they are written back, which drops every other
            // entry before the redirect home.
            if (Session[Constantes.ID_USUARIO] != null)
            {
                var sesionIdUsuario = Session[Constantes.ID_USUARIO];
                var sesionNombre = Session[Constantes.NOMBRE];
                var sesionDatosUsuario = Session[Constantes.DATOS_USUARIO];
                var sesionDatosPersona = Session[Constantes.DATOS_PERSONA];
                var usuarioAD = Session[Constantes.USUARIOAD];
                var rutAsociado = Session[Constantes.RUT_ASOCIADO];
                var nombreAsociado = Session[Constantes.NOMBRE_ASOCIADO];
                var clavesPsSinActivar = Session[Constantes.CLAVES_PS_SIN_ACTIVAR];
                var mensajeNotiPortada = Session[Constantes.NOTIFICACION_MENSAJE];
                var mensajeNotiPortadaRechazados = Session[Constantes.NOTIFICACION_MENSAJE_RECHAZADOS];


                Session.Clear();
                Session[Constantes.ID_USUARIO] = sesionIdUsuario;
                Session[Constantes.NOMBRE] = sesionNombre;
                Session[Constantes.DATOS_USUARIO] = sesionDatosUsuario;
                Session[Constantes.DATOS_PERSONA] = sesionDatosPersona;
                Session[Constantes.USUARIOAD] = usuarioAD;
                Session[Constantes.RUT_ASOCIADO] = rutAsociado;
                Session[Constantes.NOMBRE_ASOCIADO] = nombreAsociado;
                Session[Constantes.CLAVES_PS_SIN_ACTIVAR] = clavesPsSinActivar;
                Session[Constantes.NOTIFICACION_MENSAJE] = mensajeNotiPortada;
                Session[Constantes.NOTIFICACION_MENSAJE_RECHAZADOS] = mensajeNotiPortadaRechazados;

                return RedirectToAction(nameof(HomeController.Index), "Home");
            }
            else
            {
                // Without a signed-in user the whole session is cleared. SGS values left in
                // TempData by an earlier request (response, time, notice and verification flag)
                // are copied into ViewBag for this page.
                Session.Clear();
                if (TempData[SGS.SGS_RESPONSE] != null)
                {
                    var sgsResponse = (SGS.SGSResponse)TempData[SGS.SGS_RESPONSE];
                    if (TempData[SGS.SGS_FECHA_HORA] != null) ViewBag.FechaHora = (String)TempData[SGS.SGS_FECHA_HORA];
                    if (TempData[SGS.SGS_AVISO] != null) ViewBag.Aviso = (String)TempData[SGS.SGS_AVISO];
                    ViewBag.LinkNotificaciones = sgsResponse;
                }
                if (TempData[SGS.SGS_VERIFICAR] != null) ViewBag.Fail2LogginWithKey = TempData[SGS.SGS_VERIFICAR].ToString();

                ViewBag.Version = Utils.Version.getVersionConParentesis();
                ViewBag.VersionFinal = Utils.Version.getVersion();
                var autorizadorCylarix = Autorizador.EsInstanciaDeCylarix();
                ViewBag.AutorizadorCylarix = autorizadorCylarix;
                ViewBag.URLAutorizador = URLAutorizadorCorreo();
                // The provider sign-in option is offered whenever GetParametrosOkta returns
                // non-null.
                ViewBag.AutenticarOkta = CacheOkta.GetParametrosOkta() != null;

                var mostrarLinkMobileLogin = CacheParametrosSistema.GetCacheMostrarLinkMobile();
                // The mobile login link is shown only when the system parameter exists and its
                // value is exactly "S".
                ViewBag.mostrarLinkMobileLogin = mostrarLinkMobileLogin != null && mostrarLinkMobileLogin.Valor == "S";

                return View();

            }


        }

        /// <summary>
        /// Builds a base address from the current URL. A URL containing "GestionCFE"
        /// (case-sensitive) gets a fixed address. Otherwise the URL is cut after "/80/" and
        /// "GestionCFE/" is appended. When neither applies, an empty string is returned.
        /// </summary>
        private String URLAutorizadorCorreo()
        {
            string url = "";
            var urlGestion = Request.Url.AbsoluteUri;

            // 🔹 1. Caso contiene /GestionCFE/
            if (urlGestion.Contains("GestionCFE"))
            {
                url = "https://203.0.113.10/GestionCFE/";

            }
            else
            {
                // 🔹 2. Caso /80/ funciona igual que /GestionCFE/
                int index = urlGestion.IndexOf(("/80/"));
                if (index > -1)
                {
                    // Cortar justo después del número 80 (incluyendo la barra final)
                    int endIndex = index + 3;
                    // Example: for "x/80/a", "/80/" starts at index 1 and endIndex is 4, the slash
                    // after 80. Substring(0, 5) gives "x/80/", so the result is
                    // "x/80/GestionCFE/".
                    string partial = urlGestion.Substring(0, endIndex + 1);

                    // Agregar GestionCFE automáticamente
                    partial += "GestionCFE/";

                    url = partial;
                }
            }
            return url;

        }
    }
}
