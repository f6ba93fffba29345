using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// What a notifier reports back: whether the notified party accepted the notification.
    /// </summary>
    [DataContract]
    public class ResultadoNotificacion
    {
        public ResultadoNotificacion(bool aceptaronLaNotificacion)
        {
            this.AceptaronLaNotificacion = aceptaronLaNotificacion;
        }

        [DataMember]
        public bool AceptaronLaNotificacion { get; set; }
    }
}
