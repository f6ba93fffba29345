/*
 * Serializable query filter, derived from CfeRecibidoFilter, that selects by a date range from
 * FechaComprobanteFrom to FechaComprobanteTo, narrowed by other criteria. Most extra criteria,
 * including both EstadoCfeRecibido fields, TipoCfe, IdEtiqueta and the two import bounds, are
 * nullable and can be left unset. The range dates and CargarEtiquetasCfe are non-nullable, so they
 * always carry a value, a default one if never assigned.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByFechaComprobante : CfeRecibidoFilter
    {
        [DataMember]
        public string RutEmisor { get; set; }
        [DataMember]
        public DateTime FechaComprobanteFrom { get; set; }
        [DataMember]
        public DateTime FechaComprobanteTo { get; set; }
        [DataMember]
        public bool? Anulado { get; set; }
        [DataMember]
        public EstadoCfeRecibido? Estado { get; set; }
        [DataMember]
        public EstadoCfeRecibido? EstadoAlternativo { get; set; }
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }
        [DataMember]
        public bool? Cobranza { get; set; }
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        [DataMember]
        public int? IdEtiqueta { get; set; }
        [DataMember]
        public decimal? ImporteMayorA { get; set; }
        [DataMember]
        public decimal? ImporteMenorA { get; set; }
        [DataMember]
        public string RutEmpresa { get; set; }
        [DataMember]
        public bool? PagoTerceros { get; set; }
    }
}
