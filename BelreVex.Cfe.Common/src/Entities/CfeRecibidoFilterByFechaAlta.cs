/*
 * Filter data for received Cfe records: it extends CfeRecibidoFilter with a creation-date range,
 * an issuer RUT and optional criteria on status, type, labels and flags. It has no behaviour, and
 * every property is a data member.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByFechaAlta : CfeRecibidoFilter
    {
        [DataMember]
        public string RutEmisor { get; set; }
        
        [DataMember]
        public System.DateTime FechaAltaFrom { get; set; }
        
        [DataMember]
        public System.DateTime FechaAltaTo { get; set; }
        
        [DataMember]
        public bool? Anulado { get; set; }
        
        [DataMember]
        public EstadoCfeRecibido? Estado { get; set; }
        
        /// <summary>
        /// A second EstadoCfeRecibido value, set independently of Estado.
        /// </summary>
        [DataMember]
        public EstadoCfeRecibido? EstadoAlternativo { get; set; }
        
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }
        
        [DataMember]
        public bool? Cobranza { get; set; }
        
        /// <summary>
        /// Plain bool, so it is false unless set, unlike the nullable flags beside it.
        /// </summary>
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        
        [DataMember]
        public int? IdEtiqueta { get; set; }
        
        [DataMember]
        public bool? PagoTerceros { get; set; }
    }
}
