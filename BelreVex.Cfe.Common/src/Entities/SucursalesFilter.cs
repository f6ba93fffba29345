/*
 * Serializable data contract of five values whose IdEmpresa and Deshabilitada are nullable, so
 * each can be sent without a value.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SucursalesFilter
    {
        [DataMember]
        public int? IdEmpresa { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string CodigoComercio { get; set; }

        /// <summary>
        /// Direccion appears here but has no matching member in SucursalResumido.
        /// </summary>
        [DataMember]
        public string Direccion { get; set; }

        [DataMember]
        public bool? Deshabilitada { get; set; }
    }
}
