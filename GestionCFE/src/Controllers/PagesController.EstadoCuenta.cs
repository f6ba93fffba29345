/*
 * Three actions on the pages controller each render a partial view. Each reads the logged-in user
 * from session and logs the access, copies session flags and identifiers into ViewData/ViewBag for
 * the view, and returns the default partial view. Any exception raised along the way, including
 * one from a missing session entry, is logged and turns into the "Error" partial instead. The
 * class-level filters apply shared exception handling and a session-expiry check to every action
 * here.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using System.Net.Http.Headers;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [GestionCFE.Utils.ExceptionHandling]
    [GestionCFE.Utils.SessionExpireFilter]
    public partial class PagesController : Controller
    {
        /// <summary>
        /// The required features are combined as bit flags into one value for the authorization
        /// filter.
        /// </summary>
        [GestionCFE.Utils.ValidateAntiForgeryTokenAjaxToController]
        [GestionCFE.Utils.AuthorizeUser(feature = (Features.ADMINISTRACION_CUENTAS | Features.INGRESOS_EGRESOS_CUENTAS | Features.ACCTE_RECIBOS))]
        public ActionResult EstadoCuenta(int idCliente)
        {
            // Everything, including the session reads, sits inside the try, so a missing user or
            // flag ends in the Error partial rather than an unhandled exception.
            try
            {
                // If no user is in session, user is null and user.Login throws, which sends
                // control to the catch block.
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["UsuarioEnSesion"];
                Logger.Instance.Log(LogType.Info, String.Format("Usuario {0} - Acceso a EstadoCuenta", user.Login));

                ViewData["IdClienteEnSesion"] = idCliente;
                ViewBag.Version = GestionCFE.Utils.Version.getVersion();
                // Unboxing to bool throws when the session key is absent, so these flags must be
                // set in session before this action is reached.
                ViewBag.envVariables = (bool)Session["envVariables"];
                ViewBag.PanelCuentas = (bool)Session["PanelCuentas"];

                // A missing entry yields null here rather than throwing, because the cast is to a
                // nullable int.
                int? idEmpresaActual = (int?)System.Web.HttpContext.Current.Session["IdEmpresaEnSesion"];

                if (idEmpresaActual != null)
                {
                    // The company record is loaded only when a company id is in session, and its
                    // POS settings are passed to the view.
                    Empresa emp = Empresa.Get((int)idEmpresaActual);
                    ViewBag.HabilitarPos = emp.HabilitarPos;
                    ViewBag.HabilitarPostAdmin = emp.HabilitarPosAdmin;
                    ViewBag.TipoPOS = emp.TipoPos;
                }
                else
                {
                    // TipoPOS is left unset on this path, so the view gets no value for it.
                    ViewBag.HabilitarPos = false;
                    ViewBag.HabilitarPostAdmin = false;
                }
                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [GestionCFE.Utils.ValidateAntiForgeryTokenAjaxToController]
        [GestionCFE.Utils.AuthorizeUser(feature = (Features.ADMINISTRACION_CUENTAS_PROVEEDORES | Features.INGRESOS_EGRESOS_CUENTAS_PROVEEDORES))]
        public ActionResult EstadoCuentaProveedor(int idProveedor)
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["UsuarioEnSesion"];
                Logger.Instance.Log(LogType.Info, String.Format("Usuario {0} - Acceso a EstadoCuenta", user.Login));

                // Unlike the client view, this one sets no panel or POS values.
                ViewData["IdProveedorEnSesion"] = idProveedor;
                ViewBag.Version = GestionCFE.Utils.Version.getVersion();
                ViewBag.envVariables = (bool)Session["envVariables"];

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }

        [GestionCFE.Utils.ValidateAntiForgeryTokenAjaxToController]
        [GestionCFE.Utils.AuthorizeUser(feature = Features.CONSULTA_PRODUCTOS)]
        public ActionResult Productos()
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["UsuarioEnSesion"];
                Logger.Instance.Log(LogType.Info, String.Format("Usuario {0} - Acceso a página Productos", user.Login));

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();
                ViewBag.envVariables = (bool)Session["envVariables"];
                ViewBag.PanelCalculadora = (bool)Session["PanelCalculadora"];

                // This reads the IdEmpresa key, not IdEmpresaEnSesion, and passes the value
                // through unchecked, so the view may receive null.
                int? idEmpActual = (int?)Session["IdEmpresa"];
                ViewBag.IdEmpresa = idEmpActual;

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("Error");
            }
        }
    }
}
