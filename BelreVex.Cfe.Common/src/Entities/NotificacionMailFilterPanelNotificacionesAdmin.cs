/*
 * Carries the same criteria as NotificacionMailFilterPanelNotificaciones, as a data contract with
 * no logic.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionMailFilterPanelNotificacionesAdmin
    {
        #region Ctors

        public NotificacionMailFilterPanelNotificacionesAdmin()
        {
        }

        #endregion

        #region Props

        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public bool RecuperarSoloAquellasNoVistas { get; set; }

        [DataMember]
        public DateTime? FechaDesde { get; set; }

        /// <summary>
        /// Unlike the non-admin filter, where it is a plain int, the company id here is nullable,
        /// so "no company" is null rather than 0.
        /// </summary>
        [DataMember]
        public int? IdEmpresa { get; set; }
        #endregion
    }
}
