/*
 * Handles the security-code step of password recovery. The GET action shows the message page with
 * version strings. The POST action first checks the username, RUT and code against a RUT cached
 * under the username. It then validates the code through Usuario with request details, stores the
 * accepted code in a second cache and renders the new-password view. Any failure goes back to the
 * message page with the error and the entered values.
 */
using GestionCFE.Utils;
using System;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class UsuarioController : Controller
    {

        #region MsjsRecuperarContrasena
        //METODO PARA CARGAR LA PAGINA DONDE ESTAN LOS MENSAJES PARA INGRESAR EL CODIGO DE SEGURIDAD Y VOLVER A GENERAR LA CONTRASEÑA
        [HttpGet]
        public ActionResult MsjsRecuperarContrasena(string uuid)
        {
            //para no hardcodear la version
            ViewBag.Version = Utils.Version.getVersionConParentesis();
            ViewBag.Version2 = Utils.Version.getVersion();
            ViewBag.Error = "";

            return View(ViewBag);
        }
        #endregion

        #region NuevaContrasenaCodigo
        [HttpPost]
        public ActionResult NuevaContrasenaCodigo(string username, string Rut, string codigo)
        {
            // A missing cache entry or a different RUT makes the check below reject the request.
            var referer = CacheReenvioCodigoRecuperarContraseña.GetValue(username);
            if (username == null || !VerificacionDocumentos.validarRUT(Rut) || codigo == null || referer != Rut)
            {
                ViewBag.Username = username;
                ViewBag.Rut = Rut;
                ViewBag.Error = "Cambio de contraseña no autorizado";
                ViewBag.Focus = true;
                return (View("MsjsRecuperarContrasena"));
            }
            try
            {
                var Parametro = new RequestParameters()
                {
                    Ip = Request.UserHostAddress,
                    FechaCreacion = DateTime.Now,
                    Usuario = username,
                    UserAgent = Request.UserAgent
                };
                // If this throws, the catch shows the exception message and the code is not
                // cached.
                Usuario.ValidarCodigoCambioPassword(username, Rut, codigo, Parametro);
                CacheRecuperarContrasenia.AddValue(username, codigo);
            }
            catch (Exception e)
            {
                ViewBag.Username = username;
                ViewBag.Rut = Rut;
                ViewBag.Error = e.Message;
                ViewBag.Focus = true;

                return View("MsjsRecuperarContrasena");
            }

            ViewBag.Username = username;
            ViewBag.Rut = Rut;
            // The accepted code goes to the new-password view with the username and RUT.
            ViewBag.Codigo = codigo;
            ViewBag.Focus = true;
            return (View("NuevaContrasena"));
        }
        #endregion
    }
}
