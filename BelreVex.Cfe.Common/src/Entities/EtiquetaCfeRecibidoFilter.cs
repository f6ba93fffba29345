/*
 * Restricts queries on received-CFE tags to a single company's id.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EtiquetaCfeRecibidoFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
