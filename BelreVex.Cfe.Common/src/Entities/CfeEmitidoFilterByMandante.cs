/*
 * Extends CfeEmitidoFilter with an optional voucher date range, the recipient's document type,
 * number and name, and a label id. Most of these are nullable, so they can be left unset, and a
 * separate flag says whether labels are loaded.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterByMandante : CfeEmitidoFilter
	{

		[DataMember]
		public DateTime? FechaComprobanteFrom { get; set; }
	
		[DataMember]
		public DateTime? FechaComprobanteTo { get; set; }

		[DataMember]
		public int? TipoDoc { get; set; }

		[DataMember]
		public string NumeroDoc { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		/// <summary>
		/// This flag is a plain bool, so it is false unless it is set.
		/// </summary>
		[DataMember]
		public bool CargarEtiquetasCfe { get; set; }

		[DataMember]
		public int? IdEtiqueta { get; set; }
	}
}
