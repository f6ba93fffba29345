/*
 * Renders the password reset page on GET after putting the version strings in the ViewBag; if
 * building the result throws, it logs the error and renders the same view with an error message
 * and both menus switched off.
 */
using GestionCFE.Utils;
using System;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {
        [HttpGet]
        public ActionResult RestablecerContrasena(string key)
        {
            ViewBag.Version = GestionCFE.Utils.Version.getVersionConParentesis();
            ViewBag.userSession = GestionCFE.Utils.Version.getVersion();

            try
            {
                // The reset form, with the ViewBag as its model (as the form's post shows it again).
                return View(ViewBag);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, "Error en el restablecimiento de contraseña en la solapa Inicio", e);

                ViewBag.Error = "ERROR = Error en el restablecimiento de contraseña";
                // The menu flags are the strings "false", not booleans.
                ViewBag.MenuInicio = "false";
                ViewBag.MenuMantenimiento = "false";
                return View("RestablecerContrasena");
            }
        }
    }
}
