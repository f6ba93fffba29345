/*
 * Builds the partial view for the CFC entry screen. It reads the logged-in user, the company and a
 * set of per-session flags, copies them into ViewBag and renders the company's print options as
 * the model. Any exception is logged and replaced by the loading partial, including the one thrown
 * when the session flag blocks entry. The action expects the user, company id and option keys to
 * be present in the session; a missing one makes a cast or dereference throw, which also ends in
 * the catch.
 */
using GestionCFE.Utils;
using System;
using System.Net.Http;
using System.Web.Mvc;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        //***************************************************************************************************************
        #region AltaCFC2
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.CFC)]
        public ActionResult AltaCFC2(int? id)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Session["User"];
                Logger.Instance.Log(LogType.Info, String.Format("PagesController.AltaCFC2(): Usuario = {0}", user.Login));

                bool? enviosHabilitados = (bool?)Session["EnviosHabilitados"];
                // Entry is blocked only when the flag exists and is true; a missing flag lets the
                // user through.
                if (enviosHabilitados.HasValue && enviosHabilitados.Value)
                {
                    throw new Exception("No puede ingresar al Alta de CFE debido a que se encuentra Deshabilitado Temporalmente. Para mas información contáctese con el administrador o con el proveedor del sistema.");
                }

                ViewBag.version = GestionCFE.Utils.Version.getVersion();
                Session["intenryQuery"] = null;


                // With no id the view receives 0.
                ViewBag.IDTran = id.HasValue ? id.Value : 0;

                Empresa empresa = Empresa.Get((int)HttpContext.Session["IdEmpresa"]);
                // The receiver is required only when both company settings hold; a null
                // DebeEnviarTodosLosCfeADgi counts as false.
                ViewBag.ReceptorObl = empresa.DebeEnviarTodosLosCfeADgi.GetValueOrDefault() && empresa.ReceptorObligatorio;

                OpcionesRepresentacionImpresa opcionesRepImpresa = empresa.OpcionesRepImpresa;

                ViewBag.PrintDirectamente = empresa.OpcionesRepImpresa.ImprimirDirectamente;
                ViewBag.NoMostrar = empresa.OpcionesRepImpresa.NoMostrar;
                // These direct casts throw if a key is absent, unlike ParametroNumerarCompra,
                // whose nullable cast yields null.
                ViewBag.CambiarNumeroTicket = (bool)this.Session["CambiarNumeroTicket"];
                ViewBag.TicketAutogenerado = (bool)this.Session["TicketAutogenerado"];
                ViewBag.EditarNumero = (bool)this.Session["EditarNumero"];
                ViewBag.TipoCFMostrar = (bool)this.Session["TipoCFMostrar"];
                ViewBag.OpcionAltaCfc1 = (bool)this.Session["OpcionAltaCfc1"];
                ViewBag.OpcionAltaCfc2 = (bool)this.Session["OpcionAltaCfc2"];
                ViewBag.TipoCFValor = (int)this.Session["TipoCFValor"];
                ViewBag.ParametroNumerarCompra = (int?)this.Session["ParametroNumerarCompra"];
                ViewBag.DeshabilitarAlerta = empresa.DeshabilitarAlertaFecha;
                ViewBag.HabilitarAlertaPrimerEnvio = empresa.HabilitarAlertaPrimerEnvio;

                ViewBag.AutorizarFeatureUsuario = Utils.Autorizador.autorizarFeatureUsuario(Features.ALERTACAJEROOCULTO);


                ViewBag.Formato25Activo = UtilsFormato25.Formato25Activo();
                ViewBag.NumeroMaxLineasDetalle = 1;


                string urlMiFactura = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPortalMiFactura;

                if (urlMiFactura != null)
                {
                    // Adds a trailing slash when one is missing, so "portal" becomes "portal/". An
                    // empty string makes Substring throw, which the catch handles.
                    string lastChar = urlMiFactura.Substring(urlMiFactura.Length - 1);
                    if (lastChar != "/")
                        urlMiFactura += "/";

                    ViewBag.UrlPortalMiFactura = urlMiFactura;
                }

                // With no system parameter the links are shown by default. When the parameter
                // exists, only the value "1" shows them.
                ParametroNvDeSistema parametroNvSis = CacheParametrosSistema.GetCacheMostrarEnlacesMiFactura();
                if (parametroNvSis != null)
                {
                    ViewBag.MostrarEnlacesMiFactura = (parametroNvSis.Valor == "1") ? true : false;
                }
                else
                {
                    ViewBag.MostrarEnlacesMiFactura = true;
                }

                ViewBag.LiquidarCF274 = false;

                // This company-level parameter can only switch the option on, and only with the
                // value "1". Otherwise it stays false.
                ParametroNvDeEmpresa parametroNvEmp = ParametroNvDeEmpresa.Get((int)HttpContext.Session["IdEmpresa"], "LiquidarCF274");
                if (parametroNvEmp != null)
                {
                    if (parametroNvEmp.Valor == "1")
                    {
                        ViewBag.LiquidarCF274 = true;
                    }
                }

                return PartialView(opcionesRepImpresa);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                // On any failure the view shows the loading partial instead of the form.
                return PartialView("_LoadingPartial");
            }

        }
    }
    #endregion
}
