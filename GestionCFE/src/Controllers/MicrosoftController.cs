/*
 * Handles the browser's return from a Microsoft OAuth authorization-code sign-in. It checks the
 * returned state against the one saved in session, then trades the code for an access token by
 * posting a form-encoded body to the token endpoint. The token is stored in one of two session
 * slots, chosen by the prefix of the saved state. Every outcome, success or failure, renders the
 * same view with a message in ViewBag. The session state must be set before the user is sent to
 * Microsoft, and this action clears it on every call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;
using Newtonsoft.Json;
using System.IO;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    [OutputCache(Duration = 1), ExceptionHandling, SessionExpireFilter]
    public class MicrosoftController : Controller
    {
        [AuthorizeUser(feature = BelreVex.Cfe.Common.Features.MicrosoftMultiAccounts)]
        [HttpGet]
        public ActionResult Autorizar(string code, string state, string error, string error_description)
        {
            try
            {
                var message = "";

                var sesstate = (string)System.Web.HttpContext.Current.Session[Literales.MicrosoftAuthStateLiteral];

                // The saved state is cleared before it is checked, so each value can be used once;
                // a repeated callback finds null and is rejected.
                System.Web.HttpContext.Current.Session[Literales.MicrosoftAuthStateLiteral] = null;

                // A state mismatch is checked before any error from Microsoft, and a missing code
                // is checked last, so error_description is shown only when the state is valid.
                if (state == null || state != sesstate)
                {
                    string mensajeLog = "Solicitud de acceso no autorizado";
                    Logger.Instance.Log(LogType.Error, mensajeLog + " : ", null);

                    message = "Solicitud recibida no válida";
                }
                else if (error != null)
                {
                    message = "Ha ocurrido el siguiente Error de autorización: " + error_description + ". Por favor informe al su administrador o a DRAVAFEN";
                }
                else if (code == null)
                    message = "Solicitud recibida no válida";

                if (!string.IsNullOrEmpty(message))
                {
                    ViewBag.message = message;
                    return View(ViewBag);
                }

                // Item1 is sent as the client id and Item2 as the client secret in the token
                // request body.
                var tupla = BelreVex.Cfe.Common.Entities.ServiciosUcfe.ObtenerClientIdSecretMicrosoftOauth();

                var clientID = tupla.Item1;

                var encodedReturnUrl = HttpUtility.UrlEncode(Literales.MicrosoftAuthorizePayMVCRedirectUri);

                var callbackUrl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.Replace(System.Web.HttpContext.Current.Request.Url.Query, "");
                var encodedCallBackUrl = HttpUtility.UrlEncode(callbackUrl);
                var clientSecret = tupla.Item2;
                var encodedClientSecret = HttpUtility.UrlEncode(clientSecret);

                // The literal prefixes supply the form parameter names and separators that sit
                // between the values.
                var body = Literales.MicrosoftTokenBodyClientId + clientID +
                           Literales.MicrosoftTokenBodyReturnUrl + encodedReturnUrl +
                           Literales.MicrosoftTokenBodyCode + code +
                           Literales.MicrosoftTokenBodyRedirectUri + encodedCallBackUrl +
                           Literales.MicrosoftTokenBodyClientSecret + encodedClientSecret;

                byte[] data = Encoding.UTF8.GetBytes(body);

                string pathSegment = Literales.MicrosoftTokenPathSegment;

                string requestUrl = Literales.MicrosoftLoginUrl + pathSegment + Literales.MicrosoftOAuthTokenAPI;

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(requestUrl);
                req.Method = Literales.HTTPPOST;
                req.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the UTF-8 byte count, not the character count, so non-ASCII
                // characters are measured correctly.
                req.ContentLength = data.Length;

                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                var json = new StreamReader(resp.GetResponseStream()).ReadToEnd();

                Dictionary<string, string> result = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

                // The saved state begins with a return-target key that ends at the first
                // separator; that key picks the session slot. If the separator is absent, IndexOf
                // gives -1 and Substring throws, which ends in the generic error view.
                int paramPos = sesstate.IndexOf(Literales.MicrosoftStateParamSeparator);
                string returnUrlKey = sesstate.Substring(0, paramPos);
                // A key that matches neither case stores no token, yet the view still reports
                // success.
                switch (returnUrlKey)
                {
                    case Literales.MicrosoftReturnUrlKeyBackoffice:
                        // The indexer throws KeyNotFoundException if the response has no
                        // access-token field; the general catch below handles it.
                        System.Web.HttpContext.Current.Session[Literales.MicrosoftResultTokenBackofficeSessionKey] = result[Literales.MicrosoftTokenResponseKeyAccessToken];
                        break;
                    case Literales.MicrosoftReturnUrlKeyClientes:
                        System.Web.HttpContext.Current.Session[Literales.MicrosoftResultTokenClientesSessionKey] = result[Literales.MicrosoftTokenResponseKeyAccessToken];
                        break;
                }

                ViewBag.message = "Solicitud autorizada";
                return View(ViewBag);

            }
            catch (WebException webEx)
            {
                // A null Response means no HTTP reply arrived, for example after a connection
                // failure, so only the exception is logged.
                if (webEx.Response == null)
                {
                    Logger.Instance.Log(LogType.Error, Literales.MicrosoftOAuthAuthorizeErrorOcurredLiteral, webEx);

                    ViewBag.message = "Solicitud recibida no válida";
                    return View(ViewBag);
                }

                // For an HTTP error status, the endpoint's response body is logged with the
                // exception, and the using blocks dispose the response and its stream.
                using (WebResponse response = webEx.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    var statusCode = httpResponse.StatusCode;
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string text = reader.ReadToEnd();

                        Logger.Instance.Log(LogType.Error, text,webEx);

                        ViewBag.message = "Solicitud recibida no válida";
                        return View(ViewBag);

                    }
                }
            }

            catch (Exception e)
            {
                // Any other failure, such as a JSON parse error or a missing session value, is
                // logged and shown with the same generic message as an invalid request.
                Logger.Instance.Log(LogType.Error, Literales.MicrosoftOAuthAuthorizeErrorOcurredLiteral, e);

                string errorMessage = "Solicitud recibida no válida";
                ViewBag.message = errorMessage;
                return View(ViewBag);

            }

        }
    }
}
