/*
 * A company summary serialized by data contract; each of Id, NombreFantasia, Rut and RazonSocial
 * is a DataMember.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EmpresaResumido
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string NombreFantasia { get; set; }
        [DataMember]
        public string Rut { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
    }
}
