/*
 * Two partial-view actions of the pages controller fill ViewBag from session values and request
 * arguments, then render the view named after the action. ListaPreciosItem goes on only when the
 * session flag AutenticacionOk is true. Clientes also adds role flags, the portal address from
 * Parametros and a cached display setting. Both log the user's login on entry, and on any
 * exception log it and return the ErrorPage partial.
 */
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System;
using System.Web;
using System.Xml.Schema;
using System.Web.UI;
using System.Web.Mvc;
using System.ServiceModel;
using System.Resources;
using log4net;
using Cylarix.GestionUcfe.Logging;
using Trx;
using System.Web.Mvc.Razor;
using System.Web.Security;
using CaptchaMvc.HtmlHelpers;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        /// <summary>
        /// Lista de Precios y Paquetes Item.
        /// </summary>
        [AuthorizeUser(features = new Features[] { Features.ListaPrecios, Features.ConsultasPaquetes })]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult ListaPreciosItem(int entidad, string nombre)
        {
            // A missing AutenticacionOk or ObjetoUsuario entry makes its cast throw, so it also
            // lands in the catch and renders ErrorPage.
            try
            {
                // A false flag throws a bare Exception, so a denial takes the same
                // log-and-ErrorPage path as any other failure.
                if ((bool)System.Web.HttpContext.Current.Session["AutenticacionOk"])
                {
                    Usuario usuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["ObjetoUsuario"];

                    Logger.Instance.Log(LogType.Info, "ENTIDAD/LISTAPRECIOS_ENTRA/" + usuario.Login);

                    ViewBag.VersionActual = GestionCFE.Utils.Version.getVersion();
                    // The action's arguments pass straight to the view with no checks.
                    ViewBag.entidad       = entidad;
                    ViewBag.nombre        = nombre;
                    ViewBag.EsCliente     = (bool)Session["EsCliente"];
                    return PartialView();
                }
                else
                    throw new Exception();
            }
            catch (Exception exc)
            {
                Logger.Instance.Log(LogType.Error, exc);
                return PartialView("ErrorPage");
            }
        }

        /// <summary>
        /// Clientes.
        /// </summary>
        [Authorize]
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult Clientes(int esCliente)
        {
            // Every Session cast below throws if its key is absent, and the catch turns that into
            // ErrorPage.
            try
            {
                Usuario usuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["ObjetoUsuario"];

                Logger.Instance.Log(LogType.Info, "CLIENTES/ENTRA/" + usuario.Login);

                ViewBag.VersionActual   = GestionCFE.Utils.Version.getVersion();
                ViewBag.esCliente       = esCliente;
                ViewBag.EsCliente       = (bool)Session["EsCliente"];
                ViewBag.AutenticacionOk = (bool)Session["AutenticacionOk"];
                ViewBag.EsAdministrador = (bool)Session["EsAdministrador"];

                ViewBag.FacturanteComercio    = (int)Session["FacturanteComercio"];
                // The null check lets an absent EmisoraPredeterminada reach the view as null
                // instead of failing the cast.
                ViewBag.EmisoraPredeterminada = Session["EmisoraPredeterminada"] != null ? (int?)Session["EmisoraPredeterminada"] : null;

                string UrlMiFactura = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPortalMiFactura;
                if (!string.IsNullOrEmpty(UrlMiFactura))
                {
                    // The empty check above keeps Length - 1 at zero or more; "abc" becomes
                    // "abc/", while "abc/" is left as it is.
                    string ultimocaracter = UrlMiFactura.Substring(UrlMiFactura.Length - 1);
                    if (ultimocaracter != "/")
                        UrlMiFactura = UrlMiFactura + "/";
                    ViewBag.urlminifactura = UrlMiFactura;
                }

                ParametroNvDeSistema parametroNvDeSistema = CacheParametrosSistema.GetCacheMostrarEnlacesMiFactura();
                // Only the exact string "true" enables the links, so "True" gives false; an absent
                // parameter shows them.
                if (parametroNvDeSistema != null)
                    ViewBag.mostrarenlacesminifactura = parametroNvDeSistema.Valor == "true";
                else
                    ViewBag.mostrarenlacesminifactura = true;

                return PartialView();
            }
            catch (Exception exc)
            {
                Logger.Instance.Log(LogType.Error, exc);
                return PartialView("ErrorPage");
            }
        }
    }
}
