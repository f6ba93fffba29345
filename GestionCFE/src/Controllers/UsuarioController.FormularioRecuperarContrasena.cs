/*
 * Serves the password-recovery pages and an endpoint that resends a recovery email. The two view
 * actions fill ViewBag with version strings and an empty message, then render their view without
 * reading uuid. The resend action sends only when the posted Rut equals the value cached for that
 * username. After a successful send it stores the pair in the cache again.
 */
using System;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Models;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using DevExpress.Data.Helpers;
using CaptchaMvc.HtmlHelpers;

namespace GestionCFE.Controllers
{
    public partial class UsuarioController : Controller
    {
       
        [HttpGet]       
        public ActionResult RecuperarContrasena(string uuid)
        {
            ViewBag.Version = Utils.Version.getVersionConParentesis();
            ViewBag.IncludedFilePath = Utils.Version.getVersion();
            ViewBag.Mensaje = "";
            return View();
        }

        [HttpPost]
        public ActionResult RecuperarContrasenaCodigo(string uuid)
        {
            ViewBag.Version = Utils.Version.getVersionConParentesis();
            ViewBag.IncludedFilePath = Utils.Version.getVersion();
            ViewBag.Mensaje = "";
            return View();
        }

        [HttpPost]
        public ActionResult ReenviarMailActivacion(string username, string Rut)
        {
            
            string rut = GestionCFE.Utils.CacheReenvioCodigoRecuperarContraseña.GetValue(username);
            if(rut == Rut )
            {
                if (!String.IsNullOrEmpty(username))
                {
                    try
                    {
                        Logger.Instance.Log(LogType.Info, string.Format("Intento de reenvio mail activacion usuario {0}, rut {1}", username, Rut));
                        Usuario.RecuperarPassword(username, Rut);
                        // Reached only if RecuperarPassword did not throw, so a failed send leaves
                        // the cache unchanged.
                        GestionCFE.Utils.CacheReenvioCodigoRecuperarContraseña.AddValue(username, Rut);
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so the caller cannot tell success
                        // from failure.
                        Logger.Instance.Log(LogType.Error, "Intento de reenvio mail activacion usuario sin exito", ex);
                    }
                }
            }
            
            // ASP.NET MVC turns a null result into an empty response, so every outcome looks the
            // same to the client.
            return null;
        }

    }
}
