using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Clas para filtrar la búsqueda de distribuidores.
    /// </summary>
    [DataContract]
    public class DistribuidoresFilter
    {
        /// <summary>
        /// Rut del distribuidor.
        /// </summary>
        [DataMember]
        public string Rut { get; set; }

        /// <summary>
        /// Razón social del distribuidor.
        /// </summary>
        [DataMember]
        public string RazonSocial { get; set; }
    }
}
