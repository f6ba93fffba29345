/*
 * Serializable search criteria for annulled CFE ranges: the company id is required, while CFE
 * type, series and number are optional.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RangoCfeAnuladoFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public int? Numero { get; set; }
    }
}
