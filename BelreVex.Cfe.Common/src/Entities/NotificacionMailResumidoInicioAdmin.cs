/*
 * Extends the summarized notification with a nullable company id and a company name, both added as
 * data members.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionMailResumidoInicioAdmin : NotificacionMailResumidoInicio
    {
        #region Public Properties

        [DataMember]
        public int? IdEmpresa { get; set; }

        [DataMember]
        public string NombreEmpresa { get; set; }

        #endregion
    }
}
