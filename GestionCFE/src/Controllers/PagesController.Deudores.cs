/*
 * Renders the Deudores partial view after copying the session user's login, role flags, branch and
 * the company's POS settings into ViewBag. Any exception is logged and the Error partial is
 * returned instead.
 */
using GestionCFE.Utils;
using System;
using System.Web.Mvc;
using Ionic.Zip;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Web;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.WebPosAdmin)]
        public ActionResult Deudores(int esCliente)
        {
            try
            {
                // If no user is in session, user.Login on the next line throws, and the catch
                // returns the Error view.
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session[SessionData.USER];
                
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Entrando a registrar pago Usuario: {0}", user.Login));
                ViewBag.buildVersion = Utils.Version.getVersion();
                ViewBag.esCliente = esCliente;
                // Direct casts throw when a session key is missing, which also ends in the Error
                // view.
                ViewBag.cliente = (bool)Session["cliente"];
                ViewBag.esAdmin = (bool)Session["esAdmin"];
                ViewBag.esSuperAdmin = (bool)Session["esSuperAdmin"];
                ViewBag.esSoporte = (bool)Session["esSoporte"];
                ViewBag.usuario = user.Login;
                ViewBag.rol = (int)Session["rol"];
                // A missing branch gives null; otherwise the boxed int is unboxed.
                ViewBag.sucursal = Session["sucursal"] != null ? (int?)(int)Session["sucursal"] : null;

                // Without a company, both POS flags become false and tipoPos is left unset.
                int? empresaId = (int?)Session["empresa"];
                if (empresaId.HasValue)
                {
                    Empresa empresa = Empresa.Get(empresaId.Value);
                    ViewBag.habilitarPos = empresa.HabilitarPos;
                    ViewBag.habilitarPosAdmin = empresa.HabilitarPosAdmin;
                    ViewBag.tipoPos = empresa.TipoPos;
                }
                else
                {
                    ViewBag.habilitarPos = false;
                    ViewBag.habilitarPosAdmin = false;
                }

                // With no name given, MVC resolves the view named after the action.
                return PartialView();
            }
            catch (Exception e)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, e);
                return PartialView("Error");
            }
        }
    }
}
