using System;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    // The two helpers the home panel (IndexSecond) calls.
    public partial class HomeController : Controller
    {
        /// <summary>The home panel's model from the server's start-up data: the news since the user's last visit, the company's status summary and the pending mail notifications.</summary>
        private HomeModel GetHomeModel(Usuario user, int? idEmpresa, DatosPantallaInicial parametros)
        {
            return new HomeModel
            {
                News = GetNoticias(user.FechaIngresoAnterior ?? DateTime.MinValue),
                EstadoSituacion = idEmpresa.HasValue ? parametros.EstadoSituacionEmpresa : null,
                CantNotifications = parametros.CantidadDeNotificacionesMailPendientes.ToString(),
                PanelPrincipalDeshabilitado = parametros.DeshabilitarCalculoReporteEstado,
            };
        }

        /// <summary>The dates from which the printed representation follows the DGI's format 25 (system-wide, and for its fields).</summary>
        private void CargarReferenciaGeneralPdf(DatosPantallaInicial parametros)
        {
            ViewBag.FechaFormato25Sistema = parametros.FechaFormato25Sistema;
            ViewBag.FechaCamposFormato25Sistema = parametros.FechaCamposFormato25Sistema;
        }
    }
}
