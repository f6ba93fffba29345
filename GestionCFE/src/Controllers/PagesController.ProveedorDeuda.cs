/*
 * Renders a partial view that is guarded by an anti-forgery check and a feature authorization,
 * copying the logged-in user's details and session flags into ViewBag; any exception is logged and
 * the "Error" partial view is returned instead.
 */
using System;
using System.Web;
using System.Web.Mvc;
using GestionCFE.Utils;
using Ionic.Zip;
using System.Xml.Xsl;
using System.Web.UI;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using RenlaNor.Client.Common;
using GestionCFE.Models;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using System.Net.Http;
using Newtonsoft.Json;
using System.Web.Http;


namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AuditoSaldoConvenio)]
        public ActionResult ProveedorDeuda(int esCliente)
        {
            try
            {
                // A missing session user makes usuario null, so the Login reads below throw and
                // control goes to the catch.
                Usuario usuario = ((Usuario)System.Web.HttpContext.Current.Session["Usuario"]);
                Logger.Instance.Log(LogType.Info, string.Format("Of AuditosController.Index {0}", usuario.Login));

                // Never reassigned, so ViewBag.RutProveedor is always 0.
                int rutProv = 0;

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                // esCliente is passed to the view unchanged.
                ViewBag.TipoProveedor = esCliente;
                // An absent flag defaults to false.
                ViewBag.ClienteEmail = (bool)(Session["Email"] ?? false);
                ViewBag.ClienteCFM = (bool)(Session["CFM"] ?? false);
                ViewBag.ClienteRecepcion = (bool)(Session["Recepcion"] ?? false);
                ViewBag.UsuarioLogin = usuario.Login;
                // Unlike IdSucursal below, a missing IdEmpresa has no fallback, so the cast throws
                // and the Error view is returned.
                ViewBag.IdEmpresa = (int)Session["IdEmpresa"];
                ViewBag.IdSucursal = Session["IdSucursal"] != null ? (int?)(int)Session["IdSucursal"] : null;

                // emisor electronico supone que es uno solo
                ViewBag.RutProveedor = rutProv;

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
