/*
 * Serves the notification grid of the web UI. The two GET actions read the user and company from
 * the ASP.NET session, build a date-range filter with optional status and type plus a required
 * group, and wrap the results as NotificacionVM rows in a ListaVM. The first-load action also
 * fills in the total count, and the paged action returns rows only. The POST action resends
 * notifications by numeric id. The actions need the session user and company to be already stored
 * under the Constants keys.
 */
using Gma.QrCodeNet.Encoding;
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    [ValidateJsonAntiForgeryToken]
    public class NotificationController : ApiController
    {
        public NotificationController() : base()
        {
        }

        [HttpGet]
        [AuthorizeApi(features = new Features[] { Features.GestionNotificaciones, Features.GestionNotificacionesIntercambioErp })]
        public ListaVM<NotificacionVM> GetNotificacionesInicial(int tam, DateTime? fechaDesde, DateTime? fechaHasta,
                                                                       int? estadoNotificacion, int? tipoNotificacion, int grupo)
        {
            // The session user is used only to build the log line.
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Constants.SessionUser];
            Logger.Instance.Log(LogType.Info, $"Usuario: {usuario.NombreFantasiaEmpresa}-{usuario.Login} carga decarga inicial de notificaciones");

            var cList = new ListaVM<NotificacionVM>();

            // A missing estado or tipo is passed on as null instead of being cast. Grupo is not
            // optional and is cast straight to GrupoNotificacion.
            var filters = new NotificacionFilterByDate
            {
                IdEmpresa = (int)HttpContext.Current.Session[Constants.SessionCompany],
                FechaFrom = fechaDesde.Value,
                FechaTo = fechaHasta.Value,
                Estado = estadoNotificacion == null ? (EstadoNotificacion?)null : (EstadoNotificacion)estadoNotificacion,
                Tipo = tipoNotificacion == null ? (TipoNotificacion?)null : (TipoNotificacion)tipoNotificacion,
                Grupo = (GrupoNotificacion)grupo
            };

            var total = 0;
            // GetWithFilterByDateFirst returns at most tam rows and sets total through the out
            // parameter, so one call gives both the first page and the overall count.
            var notificaciones = Notificacion.GetWithFilterByDateFirst(filters, tam, out total);


            // Rows start as an empty list, so a null result from the query gives an empty grid
            // instead of null rows.
            cList.rows = new List<NotificacionVM>();
            if (notificaciones != null)
            {
                notificaciones.ForEach(n => cList.rows.Add(new NotificacionVM(n)));

            }
            // The total is set only in this first-load action.
            cList.total = total;

            return cList;
        }

        [HttpGet]
        [AuthorizeApi(features = new Features[] { Features.GestionNotificaciones, Features.GestionNotificacionesIntercambioErp })]
        public ListaVM<NotificacionVM> GetNotificaciones(int tam, DateTime? fechaDesde, DateTime? fechaHasta,
                                                        int? estadoNotificacion, int? tipoNotificacion, int page, int grupo)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Constants.SessionUser];
            Logger.Instance.Log(LogType.Info, $"Usuario: {usuario.NombreFantasiaEmpresa}-{usuario.Login}carga notificaciones con filtros de tipoNotificacion: {tipoNotificacion}, grupo: {grupo}, page: {page}");

            var cList = new ListaVM<NotificacionVM>();

            var filters = new NotificacionFilterByDate
            {
                IdEmpresa = (int)HttpContext.Current.Session[Constants.SessionCompany],
                FechaFrom = fechaDesde.Value,
                FechaTo = fechaHasta.Value,
                Estado = estadoNotificacion == null ? (EstadoNotificacion?)null : (EstadoNotificacion)estadoNotificacion,
                Tipo = tipoNotificacion == null ? (TipoNotificacion?)null : (TipoNotificacion)tipoNotificacion,
                Grupo = (GrupoNotificacion)grupo
            };

            // This query returns only the requested page, so cList.total is never assigned here.
            var notificaciones = Notificacion.GetWithFilterByDatePage(filters, tam, page);

            cList.rows = new List<NotificacionVM>();
            if (notificaciones != null)
            {
                notificaciones.ForEach(n => cList.rows.Add(new NotificacionVM(n)));

            }

            return cList;
        }


        [AuthorizeApi(features = new Features[] { Features.GestionNotificaciones, Features.GestionNotificacionesIntercambioErp })]
        [HttpPost]
        public bool Reenviar(List<string> ids)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Constants.SessionUser];
            Logger.Instance.Log(LogType.Info, $"Usuario: {ids} reenvia notificaciones de {usuario.Login}");

            // The ids arrive as strings and are converted before the try. A non-numeric id throws
            // out of the action instead of returning false, and a null entry becomes 0 through
            // Convert.ToInt32.
            var ints = new List<Int32>();
            foreach (var id in ids)
            {
                ints.Add(Convert.ToInt32(id));
            }
            // Any failure while resending is logged and reported to the caller as false instead of
            // being rethrown.
            try
            {
                Notificacion.Reenviar(ints);
                return true;
            }
            catch(Exception e)
            {
                var msgError = "PostMarkAsRead - error marcando notificación como leída.";
                Logger.Instance.Log(LogType.Error, msgError, e);
                return false;
            }
        }

        /// <summary>
        /// This is the row shape sent to the grid. Some fields hold display text rather than raw
        /// data.
        /// </summary>
        public class NotificacionVM
        {
            public CfeTypes TipoCfe { get; set; }

            public string SerieNumero { get; set; }

            public string Serie { get; set; }

            public int Numero { get; set; }

            public DateTime Fecha { get; set; }

            public DateTime? FechaUltimoEnvio { get; set; }

            public TipoNotificacion TipoNotificacion { get; set; }

            public EstadoNotificacion Estado { get; set; }

            public string Comentarios { get; set; }

            public string Error { get; set; }

            public string Reenviar { get; set; }

            public long IdCfe { get; set; }

            public NotificacionVM()
            {

            }

            public NotificacionVM(Notificacion n)
            {
                this.TipoCfe = (CfeTypes)n.TipoCfe;
                this.Serie = n.SerieCfe;
                this.Numero = (int)n.NumeroCfe;
                // The series is trimmed before the number is appended. For example, series "A "
                // with number 123 gives "A123".
                this.SerieNumero = $"{n.SerieCfe.Trim()}{n.NumeroCfe}";
                this.Fecha = n.FechaAlta;
                this.FechaUltimoEnvio = n.FechaUltimoEnvio;
                this.TipoNotificacion = n.TipoNotificacion;
                this.Estado = n.Estado;
                // The Comentarios column shows only the marker "Ver" when there is text. The full
                // comment text is copied into Error just below, whether or not it is blank.
                if (!String.IsNullOrWhiteSpace(n.Comentarios))
                {
                    this.Comentarios = "Ver";
                }
                this.Error = n.Comentarios;
                // Only notifications not in the Enviada state get the link. Its onclick calls the
                // page's reenviar function with the notification id and false, and an already-sent
                // row leaves Reenviar null.
                if (n.Estado != EstadoNotificacion.Enviada)
                {
                    this.Reenviar = @"<a href=# onclick=""reenviar('" + n.Id + "',false);\" id=\"linkReenviarNotificacion\">Reenviar</a>";
                }
                this.IdCfe = n.IdRegistro;
            }
        }
    }
}
