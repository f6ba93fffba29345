/*
 * Handles the password-reset form post, which checks the submitted data in a fixed order before
 * changing the password. First it requires the fields, then it checks that the two passwords match
 * and that the captcha is valid. Then the code must equal the value cached for the username. Only
 * then does it call ChangeForgetPassword. Outcomes render either the recovery view with a message
 * key or the form view again with the entered fields.
 */
using System;
using Newtonsoft.Json;
using System.ServiceModel;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;
using System.Linq.Expressions;
using System.Net.Http;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using DevExpress.DataProcessing;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {

        [HttpPost]
        public ActionResult RestablecerContrasena(string username, string password, string validacionPassword, string Rut, string codigo)
        {
            ViewBag.version = Utils.Version.getVersionConParentesis();
            ViewBag.versionConNumero = Utils.Version.getVersion();

            // Both password fields are URL-decoded before they are compared, so the equality check
            // and the change call see the decoded text; username, Rut and codigo are used as
            // received.
            password = System.Web.HttpUtility.UrlDecode(password);
            validacionPassword = System.Web.HttpUtility.UrlDecode(validacionPassword);

            // validacionPassword is not required here; if it is empty while password is not, the
            // mismatch branch below catches it.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(Rut) || string.IsNullOrEmpty(codigo))
            {
                Logger.Instance.Log(LogType.Error, "Faltan datos");
                ViewBag.titulo = "Restablecer contraseña";
                ViewBag.mensaje = "faltanDatos";
                ViewBag.tipoMensaje = "error";
                return View("RecuperarContrasena");
            }
            // On a mismatch the form is shown again with the identity fields filled in but not the
            // password, so both must be typed again.
            if (password != validacionPassword)
            {
                ViewBag.codError = "reingreseNuevaContrasena";
                ViewBag.Rut = Rut;
                ViewBag.username = username;
                ViewBag.codigo = codigo;
                return View(ViewBag);
            }
            if (!CaptchaMvc.HtmlHelpers.CaptchaHelper.IsCaptchaValid(this, "Respuesta invalida"))
            {
                ViewBag.codError = "RespuestaInvalida";
                ViewBag.Rut = Rut;
                ViewBag.username = username;
                ViewBag.codigo = codigo;
                ViewBag.password = password;
                return View(ViewBag);
            }
            // A missing cache entry and a wrong code lead to the same error view.
            string intentos = CacheRecuperarContrasenia.GetValue(username);
            if (intentos == null || codigo != intentos)
            {
                Logger.Instance.Log(LogType.Error, "Usuario state consulted.");
                ViewBag.titulo = "Restablecer contraseña";
                ViewBag.mensaje = "Usuario state consulted.";
                ViewBag.tipoMensaje = "error";
                return View("RecuperarContrasena");
            }
            //VALIDACION PASSWORD
            try
            {
                ResultadoCambioPassword resultado = BelreVex.Cfe.Common.Entities.Usuario.ChangeForgetPassword(username, Rut, password, codigo);
                if (resultado.CambioExitoso)
                {
                    ActualizarAlertaPasswordProximoVencimiento(100, username);
                    ViewBag.mensaje = "successMsg";
                    ViewBag.tipoMensaje = "success";
                    ViewBag.titulo = "Restablecer contraseña";
                    return View("RecuperarContrasena");
                }
                else
                {
                    // On a rejected change the code goes back into the cache under the username,
                    // so the same code can be submitted again; resultado is passed to the view.
                    CacheRecuperarContrasenia.AddValue(username, intentos);
                    ViewBag.resultado = resultado;
                    ViewBag.Rut = Rut;
                    ViewBag.username = username;
                    ViewBag.codigo = codigo;
                    ViewBag.password = password;
                    return View(ViewBag);
                }
            }
            catch (Exception e)
            {
                // Any exception from the change ends on the recovery view with the same message as
                // a bad code.
                Logger.Instance.Log(LogType.Error, "UNA MALDITA EXCEPCION.",e);
                ViewBag.titulo = "Restablecer contraseña";
                ViewBag.mensaje = "Usuario state consulted.";
                ViewBag.tipoMensaje = "error";
                return View("RecuperarContrasena");
            }
        }
    }
}
