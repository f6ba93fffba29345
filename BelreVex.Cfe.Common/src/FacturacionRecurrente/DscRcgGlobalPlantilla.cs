/*
 * Data-contract entity derived from EntityBase that only carries eight serialized members: five
 * integers, a decimal Valor, a nullable Codigo and a Glosa string.
 */
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class DscRcgGlobalPlantilla : EntityBase
    {
        [DataMember]
        public int IdPlantilla { get; set; }
        [DataMember]
        public int TipoDR { get; set; }
        [DataMember]
        public int TipoMovDR { get; set; }
        [DataMember]
        public decimal Valor { get; set; }
        [DataMember]
        public int IndFact { get; set; }
        /// <summary>
        /// Codigo is the only nullable number, so it can be absent, while the other integers
        /// default to zero when unset.
        /// </summary>
        [DataMember]
        public int? Codigo { get; set; }
        [DataMember]
        public string Glosa { get; set; }
        [DataMember]
        public int Orden { get; set; }
    }
}
