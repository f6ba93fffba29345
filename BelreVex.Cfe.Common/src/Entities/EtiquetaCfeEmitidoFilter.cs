/*
 * Restricts queries on issued-CFE tags to a single company's id.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EtiquetaCfeEmitidoFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
