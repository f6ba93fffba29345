/*
 * Extends CfeEmitidoFilter with a CFE type, a voucher date range and a sale mode. Each of these is
 * nullable and can be left unset. It also carries a label id and a flag that loads CFE labels.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterByModalidadDeVenta : CfeEmitidoFilter
	{
		[DataMember]
		public CfeTypes? TipoCfe { get; set; }

		[DataMember]
		public DateTime? FechaComprobanteFrom { get; set; }
	
		[DataMember]
		public DateTime? FechaComprobanteTo { get; set; }

		[DataMember]
		public int? ModalidadDeVenta { get; set; }

		[DataMember]
		public bool CargarEtiquetasCfe { get; set; }

		[DataMember]
		public int? IdEtiqueta { get; set; }
	}
}
