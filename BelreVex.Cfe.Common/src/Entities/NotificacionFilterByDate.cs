/*
 * Serializable notification filter for one company between FechaFrom and FechaTo. Tipo and Estado
 * are nullable and may be left unset, while Grupo always holds a value.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionFilterByDate
    {
        public NotificacionFilterByDate() { }

        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public DateTime FechaFrom { get; set; }
        [DataMember]
        public DateTime FechaTo { get; set; }
        [DataMember]
        public TipoNotificacion? Tipo { get; set; }
        [DataMember]
        public EstadoNotificacion? Estado { get; set; }
        [DataMember]
        public GrupoNotificacion Grupo { get; set; }
    }
}
