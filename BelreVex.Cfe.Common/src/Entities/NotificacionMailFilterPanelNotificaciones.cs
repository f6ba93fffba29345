/*
 * Carries four data-contract properties used as query criteria: a company id, a login, a flag for
 * not-yet-seen items only, and an optional start date.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionMailFilterPanelNotificaciones
    {
        #region Ctors

        public NotificacionMailFilterPanelNotificaciones()
        {
        }

        #endregion

        #region Props

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Login { get; set; }
        
        [DataMember]
        public bool RecuperarSoloAquellasNoVistas { get; set; }

        /// <summary>
        /// Nullable, so leaving it null expresses that no start date was given.
        /// </summary>
        [DataMember]
        public DateTime? FechaDesde { get; set; }

        #endregion
    }
}
