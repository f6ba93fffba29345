/*
 * Filter data for received Cfne records over a voucher-date range for one company, optionally
 * narrowed by issuer RUT and Cfe type. It is the filter type taken by the CfneRecibido
 * FechaComprobante paging methods.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfneRecibidoFilterByFechaComprobante : CfneRecibidoFilter
    {
        [DataMember]
	    public int IdEmpresa { get; set; }
        
        [DataMember]
	    public System.DateTime FechaComprobanteDesde { get; set; }
        
        [DataMember]
	    public System.DateTime FechaComprobanteHasta { get; set; }
        
        [DataMember]
	    public string RutEmisor { get; set; }
        
        [DataMember]
	    public CfeTypes? TipoCfe { get; set; }
    }
}
