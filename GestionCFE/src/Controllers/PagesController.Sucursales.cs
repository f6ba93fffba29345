/*
 * Two page actions each read the session user, log the visit, fill ViewBag with the system version
 * and user type, and return their partial view. Each is guarded by a feature permission and an
 * AJAX anti-forgery check, and is not cached. Any exception is logged and the error partial view
 * is returned instead.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Cylarix.GestionUcfe.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Models;
using GestionCFE.Utils;
using Ionic.Zip;
using System.Xml.Serialization;

namespace GestionCFE.Controllers
{
    public partial class PagesController : System.Web.Mvc.Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.SucursalesVisualizar)]
        [OutputCache(Duration = 0)]
        public ActionResult Sucursales()
        {
            try
            {
                // If the session holds no user, the next line throws and the catch returns the
                // error view.
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[SessionVariables.USUARIO];
                Logger.Instance.Log(LogType.Info, $"Sucursales => {usuario.Login}");
                ViewBag.VersionSistema = GestionCFE.Utils.Version.getVersion();
                ViewBag.TipoUsuario = ((Usuario)Session[SessionVariables.USUARIO]).Tipo.GetHashCode();                 
                // Unboxing to bool throws if these session keys are missing, which also ends in
                // the error view.
                ViewBag.isTrxUser = (bool)Session[SessionVariables.ISTRXUSER];
                ViewBag.isSuperUsuario = (bool)Session[SessionVariables.ISSUPERUSUARIO];
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                // The default error model is passed to the same partial view.
                return PartialView(ErrorHelper.GetDefaultError());
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.PuntosDeVentaVisualizar)]
        [OutputCache(Duration = 0)]
        public ActionResult PuntosDeVenta()
        {
            try
            {
                var usuario = (Usuario)System.Web.HttpContext.Current.Session[SessionVariables.USUARIO];
                Logger.Instance.Log(LogType.Info, $"PuntosDeVenta => {usuario.Login}");                
                ViewBag.VersionSistema = GestionCFE.Utils.Version.getVersion();
                // Unlike Sucursales, this action does not set isTrxUser or isSuperUsuario, so its
                // view gets neither flag.
                ViewBag.TipoUsuario = ((Usuario)Session[SessionVariables.USUARIO]).Tipo.GetHashCode();                

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView(ErrorHelper.GetDefaultError());
            }
        }
    }
}
