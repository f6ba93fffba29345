using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using GestionCFE.Utils;
using Newtonsoft.Json;
using DevExpress.Web.Office;
using static Cylarix.Ucfe.Inbox.Txt2Xml;


namespace GestionCFE.Controllers
{
    public partial class PagesController : Controller
    {
        #region Error
        /// <summary>
        /// Returns the shared Error partial that the actions below render from their catch blocks
        /// when anything throws.
        /// </summary>
        public ActionResult Error()
        {
            return PartialView();
        }
        #endregion

        #region EmisorReceptor
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.EmisorReceptor)]
        [OutputCache(Duration=0)]
        public ActionResult EmisorReceptor()
        {
            try
            {
                // The signed-in user is read from session; if it is absent, the Login access below
                // throws and the catch returns the Error partial instead of the view.
                Usuario usuario = (Usuario)HttpContext.Session[ConstantesGestion.SessionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("EmisorReceptor llamado por {0}", usuario.Login));

                // The view gets the application version string through ViewBag for display.
                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                return PartialView();
            }
            catch (Exception exc)
            {
                Logger.Instance.Log(LogType.Error, exc);
                return PartialView("Error");
            }
        }
        #endregion

        #region AceptacionCFE
        /// <summary>
        /// Builds the received-CFE acceptance view, adding mail-read freshness, the company's
        /// received-CFE labels and an optional selected label to ViewBag.
        /// </summary>
        [ValidateAntiForgeryTokenAjaxToController]
        [AuthorizeUser(feature = Features.AceptacionReCF)]
        public ActionResult AceptacionCFE(int? idEtiqueta)
        {
            try
            {
                Usuario usuario = (Usuario)HttpContext.Session[ConstantesGestion.SessionUsuario];
                Logger.Instance.Log(LogType.Info, string.Format("AceptacionCFE llamado por {0}.{1}", idEtiqueta, usuario.Login));

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                // The session flag is unboxed directly, so a missing MostrarMenuAC entry throws
                // and sends the request to the Error partial.
                ViewBag.MostrarMenuAC = (bool)Session["MostrarMenuAC"];

                EmpresaController controller = new EmpresaController();
                // The company's last mail-read time decides which freshness indicator the view
                // shows.
                DateTime? ultimaLecturaCorreo = controller.GetEmpresaUsuario().UltimaLecturaCorreo;
                if (ultimaLecturaCorreo != null)
                {
                    DateTime? fechaHoraLectura = ultimaLecturaCorreo;
                    DateTime? fechaHora = DateTime.Now;

                    // Both operands are non-null here, so the cast of the nullable difference to
                    // TimeSpan cannot fail.
                    TimeSpan tiempoConsulta = (TimeSpan)(fechaHora - fechaHoraLectura); 

                    ParametroNvDeSistema parametroTiempoLecturaCorreos = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get(ConstantesGestion.TiempoLimiteLecturaDeCorreos);
                    string valorTiempo = null;
                    if (parametroTiempoLecturaCorreos != null)
                    {
                        valorTiempo = parametroTiempoLecturaCorreos.Valor;
                    }

                    // The limit is whole hours and defaults to 1 when the system parameter is
                    // missing; a non-numeric value makes int.Parse throw, which ends in the Error
                    // partial.
                    Int32 parametroHorasLecturaCorreos = int.Parse(valorTiempo == null ? "1" : valorTiempo);

                    // Example: a last read 2.5 hours ago with a limit of 2 gives 2.5 >= 2, so the
                    // read counts as stale and is flagged text-danger; at 1.5 hours it would be
                    // text-success.
                    bool lecturaCorreoAntigua = tiempoConsulta.TotalHours >= parametroHorasLecturaCorreos;

                    // Holds the formatted last-read timestamp itself, not the elapsed span.
                    ViewBag.TiempoDesdeUltimaConsulta = ultimaLecturaCorreo.Value.ToString(ConstantesGestion.FormatoFechaConHoraYSegundos);
                    ViewBag.LecturaCorreoIncompleta = lecturaCorreoAntigua ? "text-danger" :"text-success";
                }
                else
                {
                    // With no recorded read, a dash is shown and the indicator is always red.
                    ViewBag.TiempoDesdeUltimaConsulta = "-";
                    ViewBag.LecturaCorreoIncompleta = "text-danger";
                }
             
                Usuario u = (Usuario)HttpContext.Session[ConstantesGestion.SessionUsuario];


                // Labels load only when a company id is in session; a null list is passed through
                // unsorted rather than replaced with an empty one.
                if (HttpContext.Session[ConstantesGestion.IdEmpresa] != null)
                {
                    List<BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido> r = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.GetParaEmpresa((int)HttpContext.Session[ConstantesGestion.IdEmpresa]);
                    if (r != null)
                        r = r.OrderBy(o => o.Nombre).ToList();
                    ViewBag.EtiquetaCfeRecibidos = r;
                }

                // The vision-scope restriction is exposed only to users authorized for that
                // feature, so the view must cope with it being absent.
                if (Utils.Autorizador.autorizarFeatureUsuario(Features.LimitarAlcanceVision))
                {
                    AlcanceVisionUsuario alcance = u.ObtenerAlcanceVision();
                    ViewBag.AlcanceVisionEtiquetasCfeRecibidos = alcance.AlcanceVisionEtiquetaCfeRecibidos();
                }

                if(idEtiqueta != null)
                {
                    ViewBag.idEtiqueta = idEtiqueta;
                    // If Get returns null for the id, reading Nombre throws and the catch returns
                    // the Error partial.
                    BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido Etiqueta = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.Get((int)idEtiqueta);
                    ViewBag.Title = string.Format("SMCfe - AceptacionCFE  {0} {1}", Etiqueta.Nombre, Etiqueta.Acronimo);
                }

                return PartialView();
            }
            catch (Exception exc)
            {
                Logger.Instance.Log(LogType.Error, exc);
                return PartialView("Error");
            }
        }
        #endregion
    }
}
