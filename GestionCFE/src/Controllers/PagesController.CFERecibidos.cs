/*
 * Prepares the partial view for received CFEs by reading the Usuario stored in session and filling
 * ViewBag with the session company's tags sorted by name, the chosen tag's label, the user's
 * visible tags when that feature is authorized, the version, a default page and a per-user day
 * limit. Any exception along the way is logged and a different partial view is returned.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        #region Inicio
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.CFEsRecibidos)]
        public ActionResult CFERecibidos(int? idEtiqueta)
        {
            // All steps sit inside this try, so a missing session user, a failed unboxing or a
            // non-numeric parameter ends in the catch below.
            try
            {
                var user = (Usuario)Session["00023"];
                Logger.Instance.Log(LogType.Info, string.Format("idEtiqueta: {0} usuario: {1}", idEtiqueta, user.Login));
                var usuario = ((Usuario)Session["00023"]);

                if (Session["00007"] != null)
                {
                    List<EtiquetaCfeRecibido> etiquetas = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.GetParaEmpresa((int)Session["00007"]);
                    // The null check keeps OrderBy from running on a missing list.
                    if (etiquetas != null)
                        etiquetas = etiquetas.OrderBy(s => s.Nombre).ToList();

                    ViewBag.EtiquetasTabla = etiquetas;
                }

                if (idEtiqueta != null)
                {
                    ViewBag.EtiquetaId = idEtiqueta;
                    EtiquetaCfeRecibido objetoEtiqueta = EtiquetaCfeRecibido.Get((int)idEtiqueta);
                    // For Nombre "Ventas" and Acronimo "VT" this yields "Ventas (VT)".
                    ViewBag.EtiquetaName = string.Format("{0} ({1})", objetoEtiqueta.Nombre, objetoEtiqueta.Acronimo);
                }
                if (Autorizador.autorizarFeatureUsuario(Features.EtiquetasCfesRecibidos))
                {
                    AlcanceVisionUsuario alcance = usuario.ObtenerAlcanceVision();
                    ViewBag.EtiquetasRecibidos = alcance.AlcanceVisionEtiquetaCfeRecibidos();
                }

                ViewBag.Version = Utils.Version.getVersion();
                // Unboxing a missing session entry throws here and falls to the catch.
                ViewBag.PestanaAnteriorActivaCliente = (bool)Session["00036"] ? true : false;

                string paginaDefault = ParametroNvDeSistema.Get("00009")?.Valor;
                // The fallback covers both a missing parameter and one whose Valor is null.
                ViewBag.PaginaDefault = paginaDefault ?? "00076";

                // Stays 0 when the user has no such parameter or its Valor is null.
                int LimiteDiasEntreFechasReporte = 0;
                ParametroNvDeUsuario parametroDiasEntreFechasReporteUsuario = ParametroNvDeUsuario.Get(usuario.Login, "00038");
                if (parametroDiasEntreFechasReporteUsuario != null && parametroDiasEntreFechasReporteUsuario.Valor != null)
                    LimiteDiasEntreFechasReporte = int.Parse(parametroDiasEntreFechasReporteUsuario.Valor);
                ViewBag.LimiteDiasEntreFechasReporte = LimiteDiasEntreFechasReporte;

                return PartialView();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return PartialView("00141");
            }

        }
        #endregion
    }
}
