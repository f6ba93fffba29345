/*
 * Account actions for signed-in users: the activation view, logout, password and profile changes,
 * the password-expiry alert setting, a popup flag, and a filtered first page of the user list.
 * Every action except ActivacionCuenta reads the current Usuario from Session["UsuarioIniciado"].
 * ChangePass and ChangeInfoUsuario write the updated user back there so later requests see the
 * change. ChangePass also calls ActualizarAlertaPasswordProximoVencimiento directly. Most POST
 * actions answer with JSON "ok" or with an exception message instead of letting errors propagate.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using GestionCFE.Utils;
using System.Web.Security;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {

        public ActionResult ActivacionCuenta(string uuid) {
            ViewBag.Version = Utils.Version.getVersionConParentesis();
            ViewBag.VersionApp = Utils.Version.getVersion();
            // Only the exact value "activar-password" selects the password-creation titles; any
            // other value, null included, gets the account-activation titles.
            if ("activar-password".Equals(uuid))
            {
                ViewBag.TituloVistaActCuenta = "Complete los datos y cree su contraseña";
                ViewBag.SubtituloVistaActCuenta = "Descripción de la pantalla";
            }
            else { 
                ViewBag.TituloVistaActCuenta = "Activación de cuenta";
                ViewBag.SubtituloVistaActCuenta = "Complete los datos para el alta de usuario";
            }
            return View();
        }

        public ActionResult Logout()
        {

            try
            {
                // When no user is in session, the news update and logging are skipped. Any
                // exception from these steps is swallowed, so the session cleanup and sign-out
                // below still run.
                if (Session["UsuarioIniciado"] != null)
                {
                    new HomeController().UpdateLastNews();
                    Logger.Instance.Log(LogType.Info, $"El usuario {((Usuario)Session["UsuarioIniciado"]).Login} ha cerrado la sesión correctamente.");
                    ((Usuario)Session["UsuarioIniciado"]).Logout();
                }

            }
            catch (Exception )
            {
            }

            
            // Clear empties the session but keeps it alive, while Abandon ends it. With MVC's
            // default session-based TempData, keeping the session lets these TempData messages
            // reach the Login page after the redirect.
            if(TempData["SessionNoExpiraLoginForm"] != null || TempData["Detalle"] != null)
            {
                Session.Clear();
            }
            else
            {
                Session.Abandon();
            }
            // Removes the forms-authentication ticket; the session steps above only discard
            // server-side state.
            FormsAuthentication.SignOut();
            return RedirectToAction("Login", "Usuario");
        }

        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Authorize]
        [HttpPost]
        public ActionResult ChangePass(string contraAnterior, string passNuevo) {
            try
            {
                Usuario usuario = ((Usuario)Session["UsuarioIniciado"]);
                Logger.Instance.Log(LogType.Info, $"El usuario {usuario.Login} está cambiando de contraseña.");
                // HttpUtility.UrlDecode turns "%2B" into "+" and a bare "+" into a space, so the
                // values are compared and stored in decoded form.
                contraAnterior = HttpUtility.UrlDecode(contraAnterior);
                passNuevo = HttpUtility.UrlDecode(passNuevo);

                var login = ((Usuario) Session["UsuarioIniciado"]).Login;
                // The user is reloaded from storage by login rather than taken from the session
                // object. The returned result reports success through CambioExitoso.
                var resultado = Usuario.Get(login, false).ChangePassword(contraAnterior, passNuevo);
                // On success, 100 days is passed so the alert is reset to the Minima level (see
                // the thresholds below); the returned ActionResult is not used. The session user
                // is then reloaded to pick up the new password state.
                if (resultado.CambioExitoso)
                {
                    //se actualiza el alerta
                    ActionResult alert = ActualizarAlertaPasswordProximoVencimiento(100, usuario.Login);

                    // Se actualiza el usuario en session
                    Session["UsuarioIniciado"] = Usuario.Get(login, false);

                    return Json("ok");
                }
                else
                {
                    // On failure, the whole result object is serialized so the client can read its
                    // details; exceptions instead yield just the message string.
                    return Json(resultado);
                }
            }
            catch (Exception e)
            {
                return Json(e.Message);
            }
        }

        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Authorize]
        [HttpPost]
        public ActionResult ChangeInfoUsuario(string nombre, string apellido, string email)
        {
            try
            {
                Usuario usuario = ((Usuario) Session["UsuarioIniciado"]);
                Logger.Instance.Log(LogType.Info, $"El usuario {usuario.Login} está actualizando la información del perfil.");
                var login = ((Usuario)Session["UsuarioIniciado"]).Login;
                // Only the names and email are overwritten; every other field keeps its loaded
                // value.
                Usuario user = Usuario.Get(login, true);

                user.Apellidos = apellido;
                user.Nombres = nombre;
                user.Email = email;
                // PorEmpresa users go through the one-argument Update overload and all other types
                // through the four-argument one, each passed nulls.
                if (user.Tipo != TipoUsuario.PorEmpresa)
                {
                    user.Update(null, null, null, null);
                }
                else
                {
                    user.Update(null);
                }

                // Replaces the session copy so the profile shows the new names and email without
                // signing in again.
                Session["UsuarioIniciado"] = user;
                return Json("ok");
            }
            catch (Exception e)
            {
                return Json(e.Message);
            }
        }

        [Utils.ValidateJsonAntiForgeryToken]
        [Authorize]
        [HttpPost]
        public ActionResult ActualizarAlertaPasswordProximoVencimiento(Int32 vencimientoClaveEnDias, string loginUsuario)
        {
            var user = ((Usuario)Session["UsuarioIniciado"]);
            // The posted login is discarded and replaced by the session user's login, so the alert
            // is always written for the caller.
            loginUsuario = user.Login;

            Logger.Instance.Log(LogType.Info, $"El usuario {loginUsuario} está actualizando la alerta de password próximo vencimiento.");
            var parametroNvDeUsuario = new ParametroNvDeUsuario();
            parametroNvDeUsuario.Login = loginUsuario;
            parametroNvDeUsuario.Nombre = "AlertaPasswordProximoVencimiento";
            // Thresholds: 1 or less (0 and negatives included) is Critico, 2–5 Alta, 6–10 Media,
            // above 10 Minima. For example, 7 gives Media and 100 gives Minima. The enum's integer
            // value is stored as a string.
            if (vencimientoClaveEnDias <= 1)
            {
                parametroNvDeUsuario.Valor = ((int)AlertasPasswordProximoVencimiento.Critico).ToString();
            }
            else if (vencimientoClaveEnDias <= 5)
            {
                parametroNvDeUsuario.Valor = ((int)AlertasPasswordProximoVencimiento.Alta).ToString();
            }
            else if (vencimientoClaveEnDias <= 10)
            {
                parametroNvDeUsuario.Valor = ((int)AlertasPasswordProximoVencimiento.Media).ToString();
            }
            else
            {
                parametroNvDeUsuario.Valor = ((int)AlertasPasswordProximoVencimiento.Minima).ToString();
            }

            // Upsert keyed on login and parameter name: insert when no row exists, otherwise
            // update.
            if (ParametroNvDeUsuario.Get(loginUsuario, "AlertaPasswordProximoVencimiento") == null)
            {
                parametroNvDeUsuario.Insert();
            }
            else
            {
                parametroNvDeUsuario.Update();
            }

            return Json("ok");
        }

        [Authorize]
        [HttpPost]
        public void SavePopupMenuParam() {
            // Returns nothing; failures are only logged, so the client gets the same empty
            // response either way.
            try
            {
                string loginUsuario = ((Usuario)Session["UsuarioIniciado"]).Login;
                var parametroNvDeUsuario = new ParametroNvDeUsuario() { Login = loginUsuario, Nombre = "PopupMenu", Valor = "ok" };
                Logger.Instance.Log(LogType.Info, $"El usuario {loginUsuario} está guardando la alerta del comando popup");
                parametroNvDeUsuario.Insert();
            }
            catch(Exception e)
            {
                string mensaje = "Hubo un error al intentar guardar el mostrar el mensaje popup";
                Logger.Instance.Log(LogType.Error, mensaje, e);
            }
        }

        [Utils.ValidateAntiForgeryTokenAjaxToController]
        [Utils.AuthorizeUser(feature = Features.ABMUsuarios)]
        [HttpPost]
        public ActionResult GetUsuariosInicial(int tam, string login, string apellido, string tipoUsuario, string empresa, bool? bloqueado = null)
        {
            try
            {
                Usuario user = ((Usuario)Session["UsuarioIniciado"]);
                Logger.Instance.Log(LogType.Info, $"GetUsuariosInicial({login}, {apellido}, {tipoUsuario}, {empresa}, {bloqueado}, {user.Login})");
                // An explicitly requested company is authorized before anything else; the catch
                // block below handles the "Empresa no Autorizada." failure.
                if (!string.IsNullOrWhiteSpace(empresa)) Autorizador.autorizarEmpresas(new[] {empresa});
                if (user.Tipo != TipoUsuario.PorEmpresa)
                {
                    // Non-PorEmpresa users on a company portal who send no company are limited to
                    // their own RutEmpresa. A missing EsPortalPorEmpresa flag counts as false.
                    if (string.IsNullOrWhiteSpace(empresa) && ((bool?)Session["EsPortalPorEmpresa"]).GetValueOrDefault())
                    {
                        empresa = user.RutEmpresa;
                    }
                }

                var filtro = new UsuariosFilter();
                filtro.RutEmpresa = empresa;
                // Empty strings become null so those fields are not filtered. The company value is
                // passed through unchanged.
                filtro.Apellidos = (string.IsNullOrEmpty(apellido)) ? null: apellido;
                filtro.Login = (string.IsNullOrEmpty(login)) ? null : login;
                // Both branches assign the same value; null means no filter on blocked state.
                if (bloqueado == null)
                {
                    filtro.Bloqueado = null;
                }
                else
                {
                     filtro.Bloqueado = bloqueado;
                }

                // Maps the UI's type names to TipoUsuario. "Administrador" sets Tipo to null (no
                // type filter). An unrecognized name such as "Otro" leaves Tipo at the filter's
                // initial value.
                switch (tipoUsuario)
                {
                    case "Administrador":
                        filtro.Tipo = null;
                        break;
                    case "Consultor":
                        filtro.Tipo = TipoUsuario.PorEmpresa;
                        break;
                    case "ConsultorTrx":
                        filtro.Tipo = TipoUsuario.ConsultorTrx;
                        break;
                    case "AdministradorEmpresaPae":
                        filtro.Tipo = TipoUsuario.AdministradorEmpresaPAE;
                        break;
                    case "AdministradorEmpresaPaeSub":
                        filtro.Tipo = TipoUsuario.AdministradorEmpresaPAESub;
                        break;
                    case "ConsultorEmpresasPae":
                        filtro.Tipo = TipoUsuario.ConsultorEmpresasPAE;
                        break;
                    case "ConsultaPrevio":
                        filtro.Tipo = TipoUsuario.ConsultaPrevio;
                        break;
                    case "AdministradorSucursalPae":
                        filtro.Tipo = TipoUsuario.AdministradorSucursalPAE;
                        break;
                    case "Desarrollador":
                        filtro.Tipo = TipoUsuario.Desarrollador;
                        break;
                    case "ConsultaVision":
                        filtro.Tipo = TipoUsuario.ConsultaVision;
                        break;
                    case "ConsultorAsistidoPae":
                        filtro.Tipo = TipoUsuario.ConsultorAsistidoPae;
                        break;
                    case "ConsultorLimiteCredito":
                        filtro.Tipo = TipoUsuario.ConsultorLimiteCredito;
                        break;
                    default: 
                        break;
                }

                var retorno = new ListaVM<UsuarioVM>();
                int cantidadTotal;

                // Fetches the first page of size tam and reports the full match count through
                // cantidadTotal, which becomes the grid's total.
                var usuarios = Usuario.GetWithFilterFirst(filtro, tam, out cantidadTotal, true);                

                retorno.rows = new List<UsuarioVM>();

                if (usuarios != null)
                {
                    // Only these fields are copied into the view model sent to the client.
                    usuarios.ForEach(us => retorno.rows.Add(new UsuarioVM() { Apellidos = us.Apellidos, Bloqueado = us.Bloqueado, Email = us.Email, Login = us.Login, Nombres = us.Nombres, Tipo = us.Tipo, RutEmpresa = us.RutEmpresa }));
                }
                retorno.total = cantidadTotal;

                return Json(retorno);
            }
            catch (Exception e)
            {
                var msg = "Error al obtener la información de los Usuarios.";
                Logger.Instance.Log(LogType.Error, msg, e);
                // For this error, the session user is removed and a TempData["Detalle"] message is
                // set before redirecting to Login. That message is one of the TempData values
                // Logout checks.
                if (e.Message == "Empresa no Autorizada.")
                {
                    Session["UsuarioIniciado"] = null;
                    TempData["Detalle"] = "Esta funcionalidad no está habilitada en su perfil";
                    return RedirectToAction("Login", "Usuario");
                }
                // Any other error yields a null result, which MVC turns into an empty response.
                return null;
            }
        }


    }
}
