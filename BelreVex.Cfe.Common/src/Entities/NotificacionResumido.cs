/*
 * Carries the count of notifications for one notification type and state, serialized as a data
 * contract.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionResumido
    {
        [DataMember]
        public TipoNotificacion TipoNotificacion { get; set; }

        [DataMember]
        public EstadoNotificacion Estado { get; set; }

        [DataMember]
        public int Cantidad { get; set; }
    }
}
