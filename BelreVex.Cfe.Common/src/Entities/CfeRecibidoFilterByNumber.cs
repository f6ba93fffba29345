/*
 * Serializable filter, derived from CfeRecibidoFilter, that selects by Serie and a NumeroDesde to
 * NumeroHasta range. Unlike the date-based filters, TipoCfe and Cobranza are non-nullable here, so
 * they always serialize a value. Only IdEtiqueta and the import bounds are optional.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByNumber : CfeRecibidoFilter
    {
        [DataMember]
        public string RutEmisor { get; set; }
        [DataMember]
        public CfeTypes TipoCfe { get; set; }
        [DataMember]
        public bool Cobranza { get; set; }
        [DataMember]
        public string Serie { get; set; }
        [DataMember]
        public int NumeroDesde { get; set; }
        [DataMember]
        public int NumeroHasta { get; set; }
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        [DataMember]
        public int? IdEtiqueta { get; set; }
        [DataMember]
        public decimal? ImporteMayorA { get; set; }
        [DataMember]
        public decimal? ImporteMenorA { get; set; }
    }
}
