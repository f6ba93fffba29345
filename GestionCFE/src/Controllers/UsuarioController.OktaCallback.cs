/*
 * Completes an Okta authorization-code sign-in. The callback checks the returned state against the
 * cache, exchanges the code for tokens using the cached client parameters, validates the ID token
 * and reads its "sub" claim. A non-empty subject goes to Login with the ID token. An unknown
 * state, an empty subject or any exception ends at the UsuarioDesconocido page.
 */
using System;
using System.Threading.Tasks;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers {


    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class UsuarioController : Controller {

        public async Task<ActionResult> HandleOktaCallback(string code, string state) {
            bool codeNulo = string.IsNullOrEmpty(code);
            bool stateNulo = string.IsNullOrEmpty(state);
            // A null or empty code or state is logged as the word null, so a missing parameter
            // shows up in the log.
            Logger.Instance.Log(LogType.Info, "El valor del codigo es " + (codeNulo ? "null" : code) + " el valor del estado es " + (stateNulo ? "null" : state));

            try {
                // The state must map to a non-empty cached value; an unknown or empty state skips
                // the token exchange and falls through to the redirect.
                if (!string.IsNullOrEmpty(CacheOkta.GetState(state))) {
                    Logger.Instance.Log(LogType.Debug, "VALOR ESTADO= " + state);
                    var parametrosOkta = CacheOkta.GetParametrosOkta();
                    string clienteSecret = parametrosOkta.Item3;
                    string redictUri = parametrosOkta.Item2;
                    string clientId = parametrosOkta.Item1;
                    // This callback URL is built from the request's base URL with subdomain and is
                    // sent with the token request.
                    string url = GetBaseUrlWithSubdomain(HttpContext.Request) + "Usuario/HandleOktaCallback";
                    Logger.Instance.Log(LogType.Debug, "Audience= " + clientId + "  Resource= " + url);
                    var response = PostOktaTokenAsync(clienteSecret, clientId, redictUri, code, url);
                    Logger.Instance.Log(LogType.Debug, "Llegada de mensaje con el token del usuario okta");
                    // .Result blocks this thread until the token response has been deserialized.
                    var tokenResponse = DeserializeTokenResponseAsync(response).Result;
                    Logger.Instance.Log(LogType.Debug, "tokenResponse= " + (tokenResponse?.IdToken != null ? "recibido" : "null"));
                    // The ID token is validated with the client secret and client id, and only its
                    // "sub" claim is returned; a null tokenResponse throws here and is handled by
                    // the catch.
                    var userId = await JwtValidator.ValidateDecodeAndGetClaimTokenAsync(tokenResponse.IdToken, clienteSecret, clientId, "sub");
                    Logger.Instance.Log(LogType.Info, "identificador del usuario y correo consultado inicio LOGIN" + userId);
                    if (!string.IsNullOrEmpty(userId)) {
                        Logger.Instance.Log(LogType.Info, "se encontró la session con el usuario " + userId);
                        return this.Login(userId, null, null, null, null, tokenResponse.IdToken);
                    } else {
                        Logger.Instance.Log(LogType.Warning, "No se encontró la session con el usuario, el email es Nullo o undefined ");
                        parametrosOkta = null;
                        clienteSecret = null;
                        redictUri = null;
                        clientId = null;
                        url = null;
                        response = null;
                        tokenResponse = null;
                        userId = null;
                    }
                } else {
                    Logger.Instance.Log(LogType.Warning, "no se encontraron valor para el state del codigo de okta por lo tanto no se pudo autenticar");
                }
            } catch (Exception e) {
                Logger.Instance.Log(LogType.Error, "Error al intenatar el logon en el servirio de okta actualemtne no existe un usuario: ", e);
            }
            // Every path except a successful Login ends here.
            return this.RedirectToAction("UsuarioDesconocido", "Usuario");
        }

        /// <summary>The page the identity provider's callback ends on when it signs no user in.</summary>
        public ActionResult UsuarioDesconocido() {
            return View();
        }
    }
}
