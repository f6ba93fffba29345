/*
 * Serializable data contract that flattens one record's Id, CodigoComercio, Name and Deshabilitada
 * flag with its IdEmpresa and three company strings. Every property is a DataMember.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SucursalResumido
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string CodigoComercio { get; set; }

        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Nullable, so a serialized record can carry no value here as well as true or false.
        /// </summary>
        [DataMember]
        public bool? Deshabilitada { get; set; }
        
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string NombreFantasiaEmpresa { get; set; }

        [DataMember]
        public string RazonSocialEmpresa { get; set; }

        [DataMember]
        public string RutEmpresa { get; set; }
    }
}
