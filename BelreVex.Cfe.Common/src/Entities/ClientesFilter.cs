/*
 * Holds the search criteria for customer queries as a serialized data contract; the nullable
 * members can stay unset, and document types come singly or as a set.
 */
using System.Runtime.Serialization;
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ClientesFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public Int32? TipoDocumento { get; set; }
        [DataMember]
        public Int32 [] ColeccionTipoDocumento{ get; set; }
        [DataMember]
        public string NroDocumento { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
        [DataMember]
        public TipoCliente? Tipo { get; set; }
    }
}
