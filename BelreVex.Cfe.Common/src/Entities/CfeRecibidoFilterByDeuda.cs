/*
 * Filter data for received Cfe records: it extends CfeRecibidoFilter with a voucher-date range and
 * optional criteria on type, currency, label, supplier and payment or due state. It holds data
 * only, and each property is serialized as a data member.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByDeuda : CfeRecibidoFilter
    {
        /// <summary>
        /// Non-nullable, so an unset value serializes as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
	    public System.DateTime FechaComprobanteDesde { get; set; }
        
        [DataMember]
	    public System.DateTime FechaComprobanteHasta { get; set; }
        
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }
        
        [DataMember]
        public string Moneda { get; set; }
        
        [DataMember]
        public int? IdEtiqueta { get; set; }
        
        [DataMember]
        public bool? PendienteDePago { get; set; }
        
        [DataMember]
        public long? IdProveedor { get; set; }
        
        [DataMember]
        public bool? ReciboEmitido { get; set; }
              
        [DataMember]
        public bool? Vencidos { get; set; }
    }
}
