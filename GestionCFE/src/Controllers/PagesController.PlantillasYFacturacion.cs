/*
 * Serves the partial views for the product-family, template, mandatory-legend, recurring-billing,
 * MercadoLibre billing and distributor screens, plus an AJAX post that saves an email template.
 * Most actions read the logged-in Usuario from session, log its login, fill ViewBag values and
 * return the view. In those actions any exception, including a missing session user, is logged and
 * becomes the error-page partial. The template save relies on a PlantillaCorreo already stored in
 * session under "PlantillaCorreoSeleccionada" and on the "htmlEditorTemplate" editor content
 * posted with the same request.
 */
using System;
using System.Web;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using GestionCFE.Utils;
using Newtonsoft.Json;
using Trx;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using Version = GestionCFE.Utils.Version;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.MENU_FAMILIA_DE_PRODUCTOS_FACTURACION_RECURRENTE)]
        public ActionResult FamiliaProductos()
        {
            try
            {
                // Unboxing a missing "sesionRegular" entry throws, so an absent flag reaches the
                // catch and the error partial just like a false one.
                if ((bool) HttpContext.Session["sesionRegular"])
                {
                    var u = (Usuario) System.Web.HttpContext.Current.Session[SessionKey.User];
                    Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");
                    ViewBag.version = Version.getVersion();
                    // The "multiEmpresa" session entry is cleared each time this page opens, so
                    // later readers see null until something sets it again.
                    System.Web.HttpContext.Current.Session["multiEmpresa"] = null;
                    return PartialView();
                }
                else
                {
                    // This empty exception only routes a non-regular session into the catch, which
                    // logs it and returns the error partial.
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
    
        }

        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult Plantillas()
        {
            try
            {
                var u = (Usuario) System.Web.HttpContext.Current.Session[SessionKey.User];
                Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");

                ViewBag.version = Version.getVersion();
                ViewBag.sesionRegular = HttpContext.Session["sesionRegular"];
                // GetHashCode on an enum returns its underlying integer, so the view gets the
                // numeric user type, not its name.
                ViewBag.tipoUsuario = ((Usuario) HttpContext.Session["Usuario"]).Tipo.GetHashCode();

                return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
        }
        [ValidateAntiForgeryTokenAjaxToController]
        public ActionResult LeyendasObligatorias()
        {
            try
            {
                var u = (Usuario)System.Web.HttpContext.Current.Session[SessionKey.User];
                Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");

                ViewBag.version = Version.getVersion();
                ViewBag.sesionRegular = HttpContext.Session["sesionRegular"];
                ViewBag.tipoUsuario = ((Usuario) HttpContext.Session["Usuario"]).Tipo.GetHashCode();

                return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
        }



        [AuthorizeUser(feature = Features.MENU_PLANTILLAS_MENSAJES)]
        public ActionResult HtmlEditorPart()
        {
            // With no try/catch here, a failure while rendering goes to the framework's normal
            // error handling instead of the error partial.
            return PartialView(@"Pages/HtmlEditor");
        }

        [AuthorizeUser(feature = Features.MENU_PLANTILLAS_MENSAJES)]
        public ActionResult HtmlEditorPart2()
        {
            return PartialView(@"Pages/HtmlEditor2");
        }


        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.MENU_PLANTILLAS_MENSAJES)]
        [HttpPost]
        public string GuardarCuerpoAsunto()
        {
            var asunto = (PlantillaCorreo) HttpContext.Session["PlantillaCorreoSeleccionada"];
            var usuario = (Usuario) HttpContext.Session[SessionKey.User];

            // This log runs before the try, so a missing template or user in session is not turned
            // into the "error" reply by the catch below.
            Logger.Instance.Log(LogType.Info, $"Recibida solicitud de guardado de plantilla \"{asunto.Nombre}\" por usuario \"{usuario.Login}\" para empresa {asunto.IdEmpresa}.");

            try
            {
                // A template without a name is never saved, and the caller gets the same "error"
                // reply as on an exception.
                if (asunto.Nombre != null)
                {

                    // The body is taken from the posted value of the editor named
                    // "htmlEditorTemplate", so that name must match the editor in the view.
                    asunto.Cuerpo = HtmlEditorExtension.GetHtml("htmlEditorTemplate");

                    if (usuario.Tipo != TipoUsuario.SUPER_ADMINISTRADOR)
                    {
                        // Only non-super-administrators are checked against the template's
                        // company, and an exception from this check ends in the catch.
                        Autorizador.autorizarEmpresa(asunto.IdEmpresa);
                    }

                    // An Id of 0 marks a template not yet stored, so it is inserted, while any
                    // other Id updates the existing record.
                    if (asunto.Id == 0)
                    {
                        asunto.Insert();
                    }
                    else
                    {
                        asunto.Update();
                    }

                    // The reply joins the Id straight onto "guardadoCorrecto", then the name and
                    // numeric type with ¤. For example, Id 15, name "Bienvenida" and type 2 give
                    // "guardadoCorrecto15¤Bienvenida¤2".
                    return "guardadoCorrecto" + asunto.Id + "¤" + asunto.Nombre + "¤" + (int) asunto.Tipo;
                }
                return "error";
            }
            catch (Exception e)
            {
                // Failures return the same "error" string as an unnamed template, so the caller
                // cannot tell the two apart.
                Logger.Instance.Log(LogType.Error, "Error inesperado al guardar la plantilla.", e);
                return "error";
            }
        }

        public ActionResult FacturacionRecurrente()
        {
            try
            {
                var u = (Usuario) System.Web.HttpContext.Current.Session[SessionKey.User];
                Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");

                ViewBag.sesionRegular = HttpContext.Session["sesionRegular"];

                return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
        }

        public ActionResult FacturacionMercadoLibre()
        {
            try
            {
                var u = (Usuario) System.Web.HttpContext.Current.Session[SessionKey.User];
                Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");

                var datosPantallaInicial = ServiciosUcfe.CargarDatosParaPantallaInicial();
                var usuario = datosPantallaInicial.Usuario;

                // When no company is loaded, IntegracionConMercadoLibre is left unset and reads as
                // null in the view.
                if (datosPantallaInicial.Empresa != null)
                {
                    ViewBag.IntegracionConMercadoLibre = datosPantallaInicial.Empresa.IntegracionConMercadoLibre;
                }

                // A super administrator always gets the integration shown as enabled, whatever the
                // company setting is.
                if (usuario.Tipo == TipoUsuario.SUPER_ADMINISTRADOR)
                {
                    ViewBag.IntegracionConMercadoLibre = true;
                }

                return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
        }

        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.MENU_DISTRIBUIDORES)]
        public ActionResult Distribuidores()
        {
            try
            {
                var u = (Usuario) System.Web.HttpContext.Current.Session[SessionKey.User];
                Logger.Instance.Log(LogType.Info, $"Desde ViewBag de PagesController (usuario: {u.Login})");

                ViewBag.version = Version.getVersion();

                return PartialView();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                return PartialView(GestionControllersConst.ERROR_PAGE_PATH);
            }
        }
    }
}
