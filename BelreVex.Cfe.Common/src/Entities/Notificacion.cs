/*
 * Describes one queued notification as a serializable entity that does no storage work itself:
 * every query and write is passed to EntityBase.EntityServices. Static methods find the next
 * notification to send, load one by id, return date-filtered pages with a total row count, count
 * notifications per state for a company and day, and queue resends. Insert and Update write the
 * current instance, and Insert copies the generated key back into Id. Two static helpers turn
 * TipoNotificacion and EstadoNotificacion values into Spanish display text and throw BugException
 * for any value they don't list. Equality and hashing depend only on Id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Trx.Exceptions;
namespace BelreVex.Cfe.Common.Entities {
    [DataContract()]
    public class Notificacion : EntityBase {
        /// <summary>
        /// Sets FechaAlta to the local clock (DateTime.Now, not UTC), so a new instance carries its
        /// creation time before it is inserted; code that rebuilds an instance from stored data
        /// must set FechaAlta itself.
        /// </summary>
        public Notificacion() {
            this.FechaAlta = System.DateTime.Now;
        }

        [DataMember()]
        public int Id { get; set; }

        [DataMember()]
        public int IdEmpresa { get; set; }

        [DataMember()]
        public EstadoNotificacion Estado { get; set; }

        [DataMember()]
        public System.DateTime? FechaUltimoEnvio { get; set; }

        [DataMember()]
        public System.DateTime? FechaSiguienteEnvio { get; set; }

        [DataMember()]
        public int CantidadIntentos { get; set; }

        [DataMember()]
        public TipoNotificacion TipoNotificacion { get; set; }

        [DataMember()]
        public System.DateTime FechaAlta { get; set; }

        [DataMember()]
        public string Comentarios { get; set; }

        [DataMember()]
        public long IdRegistro { get; set; }


        [DataMember()]
        public int? IdAccion { get; set; }

        [DataMember()]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember()]
        public string SerieCfe { get; set; }

        [DataMember()]
        public int? NumeroCfe { get; set; }

        /// <summary>
        /// Compares Id alone, so two distinct unsaved instances that both still have Id 0 count as
        /// equal. This is an overload and doesn't override Equals(object), so it applies only when
        /// the argument's static type is Notificacion.
        /// </summary>
        public bool Equals(Notificacion other) {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return (other.Id == this.Id);
        }

        /// <summary>
        /// The hash is the Id itself, which matches Equals. Insert changes Id, so insert an
        /// instance before putting it in a hash-based collection, or it will sit in the wrong
        /// bucket.
        /// </summary>
        public override int GetHashCode() {
            return this.Id;
        }


        /// <summary>
        /// The service chooses which pending notification comes first; this overload applies no
        /// type filter, and the overload below restricts the choice to one TipoNotificacion.
        /// </summary>
        public static Notificacion GetFirstToSend() {
            return EntityBase.EntityServices.GetFirstNotificacionToSend();
        }

        public static Notificacion GetFirstToSend(TipoNotificacion tipoNotificacion) {
            return EntityBase.EntityServices.GetFirstNotificacionToSendForType(tipoNotificacion);
        }

        /// <summary>
        /// The service returns the new key and it is written into Id, which also changes the value
        /// used by Equals and GetHashCode.
        /// </summary>
        public void Insert() {
            this.Id = EntityBase.EntityServices.InsertNotificacion(this);
        }

        public void Update() {
            EntityBase.EntityServices.UpdateNotificacion(this);
        }

        /// <summary>
        /// Returns per-state summaries for one company's notifications whose FechaAlta matches the
        /// given date, as the service computes them.
        /// </summary>
        public static List<NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(int idEmpresa, System.DateTime fechaAlta) {
            return EntityBase.EntityServices.ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(idEmpresa, fechaAlta);
        }


        /// <summary>
        /// Each listed case returns its text directly, so control reaches the throw only for a
        /// value missing from the switch, for example an integer cast to TipoNotificacion. A new
        /// enum member needs a case here.
        /// </summary>
        public static string DescripcionTipoNotificacion(TipoNotificacion tipo) {
            switch (tipo) {
                case TipoNotificacion.AvisoCfeEmitido:
                    return "Aviso de CFE emitido";
                case TipoNotificacion.AvisoCfeEmitidoRechazadoPorDgi:
                    return "Aviso de CFE rechazado por DGI";
                case TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor:
                    return "Gestión de CFE rechazado por receptor";
                case TipoNotificacion.AvisoCfeRecibido:
                    return "Aviso de CFE recibido";
                case TipoNotificacion.AvisoCfeRecibidoAnulado:
                    return "Aviso de CFE anulado";
                case TipoNotificacion.AvisoAlReceptorCfeEmitidoRechazadoPorDgi:
                    return "Aviso al receptor de CFE rechazado por DGI";
                case TipoNotificacion.CfeEmitidoRechazadoDgiPull:
                    return "CFE emitido rechazado por DGI";
                case TipoNotificacion.CfeEmitidoRechazadoReceptorPull:
                    return "Gestión de CFE emitido rechazado por receptor";
                case TipoNotificacion.CfeRecibidoPull:
                    return "CFE Recibido";
                case TipoNotificacion.AnulacionCfeRecibidoPull:
                    return "Anulación de CFE Recibido";
                case TipoNotificacion.AceptacionComercialCfeRecibidoPull:
                    return "Gestión de aceptación comercial de CFE Recibido (Enviada por receptor de mi CFE)";
                case TipoNotificacion.AceptacionComercialGestionCfeRecibidoPull:
                    return "Gestión de aceptación comercial de CFE Recibido (Enviada por emisor del CFE recibido)";
                case TipoNotificacion.CfeEmitidoPull:
                    return "CFE Emitido";
                case TipoNotificacion.CfeEmitidoGestionPull:
                    return "CFE Emitido (gestión)";
                case TipoNotificacion.RechazoComercialCfeRecibidoPull:
                    return "Gestión de rechazo comercial de CFE Recibido (Enviada por receptor de mi CFE)";
                case TipoNotificacion.RechazoComercialCfeRecibidoGestionPull:
                    return "Gestión de rechazo comercial de CFE Recibido (Enviada por emisor del CFE recibido)";
                case TipoNotificacion.CfeEmitidoAceptadoDgiPull:
                    return "CFE emitido aceptado por DGI";
                case TipoNotificacion.CfeEmitidoAceptadoReceptorPull:
                    return "Gestión de CFE emitido aceptado por receptor";
                case TipoNotificacion.CfeEmitidoEtiquetaAsignadaPull:
                    return "CFE Emitido: etiqueta asignada";
                case TipoNotificacion.CfeEmitidoEtiquetaRemovidaPull:
                    return "CFE Emitido: etiqueta removida";
                case TipoNotificacion.CfeRecibidoEtiquetaAsignadaPull:
                    return "CFE Recibido: etiqueta asignada";
                case TipoNotificacion.CfeRecibidoEtiquetaRemovidaPull:
                    return "CFE Recibido: etiqueta removida";
            }
            throw new BugException();
        }

        /// <summary>
        /// plural only picks the suffix: Aceptada becomes Aceptadas when plural is true. The EnCola
        /// format string has no {0} placeholder, so its argument is ignored and both forms give "En
        /// cola". ErrorAlIntentarNotificar returns the same text for both forms.
        /// </summary>
        public static string DescripcionEstadoNotificacion(EstadoNotificacion estado, bool plural) {
            switch (estado) {
                case EstadoNotificacion.Aceptada:
                    return string.Format("Aceptad{0}", plural ? "as" : "a");
                case EstadoNotificacion.DescartadoPorFaltaNotificador:
                    return string.Format("Descartad{0} por falta de notificador", plural ? "as" : "a");
                case EstadoNotificacion.DescartadoPorOtraNotificacion:
                    return string.Format("Descartad{0} por otra notificación", plural ? "as" : "a");
                case EstadoNotificacion.EnCola:
                    return string.Format("En cola", plural ? "as" : "");
                case EstadoNotificacion.ErrorAlIntentarNotificar:
                    return "Error al intentar notificar";
                case EstadoNotificacion.Rechazada:
                    return string.Format("Rechazad{0}", plural ? "as" : "a");
            }
            throw new BugException();
        }

        /// <summary>
        /// Fetches the first page and returns the matching row count through totalRows, so the
        /// caller can size the paging. Later pages are read with GetWithFilterByDatePage using the
        /// same filter and pageSize.
        /// </summary>
        public static List<Notificacion> GetWithFilterByDateFirst(NotificacionFilterByDate filter, int pageSize, out int totalRows) {
            return EntityBase.EntityServices.GetNotificacionesWithFilterByDateFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Loads a later page without recounting rows. How pageNumber is counted is up to the
        /// service.
        /// </summary>
        public static List<Notificacion> GetWithFilterByDatePage(NotificacionFilterByDate filter, int pageSize, int pageNumber) {
            return EntityBase.EntityServices.GetNotificacionesWithFilterByDatePage(filter, pageSize, pageNumber);
        }

        public static Notificacion Get(int id) {
            return EntityBase.EntityServices.GetNotificacionById(id);
        }

        /// <summary>
        /// Passes a single id to the service to send that notification again.
        /// </summary>
        public static void Reenviar(int id) {
            EntityBase.EntityServices.ReenviarNotificacion(id);
        }

        /// <summary>
        /// The list overload hands every id to the service in one call instead of calling
        /// Reenviar(int) once per id.
        /// </summary>
        public static void Reenviar(List<int> ids) {
            EntityBase.EntityServices.ReenviarNotificaciones(ids);
        }
    }
}
