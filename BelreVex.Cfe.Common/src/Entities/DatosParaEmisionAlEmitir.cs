/*
 * Carries optional dates, a debt balance, credit limits, alert flags, an error text and legend
 * text as one DataContract object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class DatosParaEmisionAlEmitir : EntityBase
	{
		/// <summary>
		/// Nullable, so null means no date was set, while the plain decimal SaldoDeuda defaults to
		/// zero.
		/// </summary>
		[DataMember]
		public DateTime? FechaComprobanteUltimoCFEEmitido { get ; set ; }
		
		[DataMember]
		public DateTime? FechaComprobanteUltimoResguardoEmitido { get ; set ; }

		[DataMember]
		public decimal SaldoDeuda { get ; set ; }

		[DataMember]
		public List<LimiteCreditoCliente> LimitesCredito { get ; set ; }

		[DataMember]
		public bool AlertarPorPeriodoContable { get ; set ; }

		[DataMember]
		public bool AlertarPrimerEnvioDelMes { get ; set ; }

		[DataMember]
		public bool AlertarEnvioDeComprobante { get ; set ; }

		[DataMember]
		public string Error { get ; set ; }

		[DataMember]
		public string LeyendasObligatorias { get ; set ; }

		[DataMember]
		public Decimal? SaldoAFavorGenerado { get ; set ; }
	}
}
