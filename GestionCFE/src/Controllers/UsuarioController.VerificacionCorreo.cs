/*
 * Handles e-mail account verification: resending the verification message, requesting verification
 * with a newsletter preference, and confirming an account from a link key. Both POST actions
 * follow the same sequence. They check the client-supplied URL against the current request host,
 * cut it at the configured verify-mail marker, append the configured UCFE suffix and pass that
 * base address to Usuario. The GET action checks the key, splits it on a configured separator and
 * reads values from fixed positions. Failures inside each try block are logged and answered with a
 * fixed error text.
 */
using System;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {
        [HttpPost]
        public ActionResult VerificarDatosUsuario(string email, string url)
        {
            try
            {
                Logger.Instance.Log(LogType.Info, "Reenvío de correo para verificación");
                Usuario usuario = null;
                usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioGestion"];
                // Proceeds only when the session user's account is not yet validated and the given
                // e-mail equals the stored one. Otherwise the client gets the literal string
                // "null". A missing session user throws here and ends in the catch.
                if (!(usuario.CuentaValidada || usuario.Email != email))
                {
                    Logger.Instance.Log(LogType.Info, "Reenviando correo para verificación");
                    // Throws for a malformed or foreign URL, which the catch turns into the
                    // generic error message.
                    ValidarUrlAplicacion(url);
                    string[] separador = { System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.VerificarCorreo"] };
                    // Only the text before the first occurrence of the marker is kept. For
                    // example, base + marker + rest gives partesUrl[0] = base, and the UCFE
                    // setting is appended to it. Without the marker, the whole URL is kept.
                    string[] partesUrl = url.Split(separador, StringSplitOptions.None);
                    string urlAplicacion = partesUrl[0] + System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.UCFE"];
                    Usuario.VerificarDatosUsuario(urlAplicacion, email);
                    Logger.Instance.Log(LogType.Info, "Reenviando correo para verificación O.K.");
                    return Json("La confirmación se ha reenviado al correo registrado");
                }
                else
                {
                    Logger.Instance.Log(LogType.Info, "Reenviando correo para verificación - ERROR DE CORREO");
                    return Json("null");
                };
            }
            catch (Exception ex)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "-ERROR-", ex);
                Logger.Instance.Log(LogType.Error, "Reenviando correo para verificación - ERROR DE DESCONOCIDO");
                return Json("Ha ocurrido un error, por favor inténtelo más tarde.");
            }
        }
        [HttpPost]
        public ActionResult VerificarCuentaCorreo(bool recibirBoletines, string url, string login = null)
        {
            Usuario usuario = null;
            // An explicit login loads that user instead of the one stored in the session.
            if (login != null)
                usuario = Usuario.Get(login);
            else
                usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioGestion"];

            Logger.Instance.Log(LogType.Info, string.Format("Cuenta de correo a validar: {0} Usuario: {1}", usuario.Email, usuario.Login));
            try
            {
                // Same URL check and base-address construction as in VerificarDatosUsuario.
                ValidarUrlAplicacion(url);
                string[] separador = { System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.VerificarCorreo"] };
                string[] partesUrl = url.Split(separador, StringSplitOptions.None);
                string urlAplicacion = partesUrl[0] + System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.UCFE"];
                Usuario.VerificarCorreo(usuario.Login, urlAplicacion, recibirBoletines);
                return Json("OK");
            }
            catch (Exception ex)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "-ERROR-", ex);
                return Json("Ha ocurrido un error, por favor inténtelo más tarde.");
            }
        }

        private void ValidarUrlAplicacion(string url)
        {
            Uri uri;
            // Accepts only absolute http or https URLs whose host equals the current request's
            // host, compared case-insensitively. Port and path are not compared.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                || !string.Equals(uri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("La URL de la aplicación no es válida.", "url");
        }

        [HttpGet]
        public ActionResult VerificarCorreo(string key)
        {
            // Set before the try so that both the success view and the error view show the
            // version.
            ViewBag.Version = GestionCFE.Utils.Version.getVersionConParentesis();
            ViewBag.NroVersion = GestionCFE.Utils.Version.getVersion();
            try
            {
                // Runs before the key is parsed. If it throws, the error view is shown.
                Usuario.ValidarTokenVerificarCorreo(key);
                // Position 1 and the boolean at position 3 are passed on. A key with fewer than
                // four parts, or a non-boolean at position 3, throws and leads to the error view.
                string[] text = key.Split(new string[] { System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.Fecha"] }, StringSplitOptions.None);
                Usuario usuarioRetorno = Usuario.CuentaVerificadaUsuario(text[1], Boolean.Parse(text[3]));

                ViewBag.TituloVerificacion = "Verificación de cuenta";

                string puedeLoguearseTexto = "";
                if (usuarioRetorno.PuedeLoguearseConMail)
                    puedeLoguearseTexto = System.Configuration.ConfigurationManager.AppSettings["Usuario.PuedeLoguearseConMail"];

                // The message is the configured prefix, then an optional configured sentence for
                // users who may log in with their e-mail, then the configured suffix.
                ViewBag.VerificarCuenta = System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.ValidarCuenta"] + puedeLoguearseTexto + System.Configuration.ConfigurationManager.AppSettings["VerificaCredenciales.ValidarCuenta2"];

                return View(ViewBag);
            }
            catch (Exception ex)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "-ERROR-", ex);
                // The error view uses the same title and message keys, plus VerificarCuentaError.
                ViewBag.VerificarCuentaError = "Ha ocurrido un error, por favor inténtelo más tarde.";
                ViewBag.TituloVerificacion = "Error en la verificación de cuenta";
                ViewBag.VerificarCuenta = "No fue posible verificar la cuenta de correo.";
                return View(ViewBag);
            }
        }
    }
}
