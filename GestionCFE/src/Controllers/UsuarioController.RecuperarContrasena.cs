/*
 * Handles the posted password-recovery form by checking the user name, the RUT and a captcha in
 * turn. On a failed check it returns the recovery view, keeping the entered fields in the ViewBag
 * and setting Recuperar to a value for that check. When all checks pass it asks the Usuario entity
 * to recover the password and records the user and RUT in a resend cache. It then shows the
 * CambiarPassword view with Verificar set, whether or not the recovery call threw.
 */
using System.Web.Mvc;
using System.Web.Security;
using Trx;
using System;
using System.Security.Cryptography;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using static iTextSharp.text.pdf.AcroFields;
using System.Web.UI;
using Newtonsoft.Json;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {
        [HttpPost]
        public ActionResult RecuperarContrasena(string username, string Rut, string url, string inicioIR)
        {
            // Both version strings are set before any branch, so every rendered view gets them.
            ViewBag.version = Utils.Version.getVersionConParentesis();
            ViewBag.Correoversion = Utils.Version.getVersion();
            // When inicioIR is "1" the request goes straight to Login and no other field is
            // checked.
            if (inicioIR == "1")
            {
                return RedirectToAction("Login", "Usuario");
            }
            else
            {
                if (string.IsNullOrEmpty(username))
                {
                    ViewBag.Recuperar = "1";
                    ViewBag.Rut = Rut;
                    return retornarVista(ViewBag);
                }
                else
                {
                    if (username.Length > 255)
                    {
                        ViewBag.Rut = Rut;
                        ViewBag.Recuperar = "2";
                        Logger.Instance.Log(LogType.Warning, "Los datos para el olvido de contraseña superan lo establecido");
                        return retornarVista(ViewBag);
                    }
                    else if (Rut == null || Rut.Length <= 12)
                    {
                        if (Rut == null || !VerificacionDocumentos.validarRUT(Rut))
                        {
                            ViewBag.Recuperar = "3";
                            ViewBag.Usuario = username;
                            return retornarVista(ViewBag);
                        }
                    }
                    else
                    {
                        // A RUT over 12 characters only logs this warning and then falls through
                        // to the captcha check.
                        Logger.Instance.Log(LogType.Warning, "Los datos para el olvido de contraseña superan lo establecido por Rut");
                    }
                    // The captcha is checked only after the field checks pass, so a field error is
                    // reported ahead of a captcha error.
                    if (!CaptchaMvc.HtmlHelpers.CaptchaHelper.IsCaptchaValid(this, "ErrorCode"))
                    {
                        ViewBag.Rut = Rut;
                        ViewBag.Usuario = username;
                        ViewBag.Recuperar = "4";
                        return retornarVista(ViewBag);
                    }
                    else
                    {
                        ViewBag.Recuperar = "";
                        // Failures are logged and swallowed, so the user reaches the same
                        // CambiarPassword page whether recovery succeeded or not.
                        try
                        {
                            Logger.Instance.Log(LogType.Info, string.Format("Recuperando contraseña para RUT: {0} usuario: {1}", username, Rut));
                            BelreVex.Cfe.Common.Entities.Usuario.RecuperarPassword(username, Rut);
                            // The cache entry is added only when RecuperarPassword returns without
                            // throwing.
                            CacheReenvioCodigoRecuperarContraseña.AddValue(username, Rut);
                        }
                        catch(Exception ex)
                        {
                            Logger.Instance.Log(LogType.Error, "Ocurrió un error al recuperar la contraseña", ex);
                        }
                        ViewBag.Usuario = username;
                        ViewBag.Rut = Rut;
                        ViewBag.Verificar = true;
                        return View("CambiarPassword");
                    }
                }
            }
           
        }
    
        /// <summary>The password-recovery page again, showing what the ViewBag holds (the failed check's code, the fields entered).</summary>
        private ActionResult retornarVista(dynamic viewBag)
        {
            // The view is chosen by name, so this page renders even when the calling action has a
            // different name.
            return View("RecuperarContrasena");
        }
    }
}
