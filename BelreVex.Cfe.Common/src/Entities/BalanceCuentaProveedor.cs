/*
 * Data-contract record of one supplier's account balance for a company, currency and date, with
 * the supplier's business name and document type and number.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class BalanceCuentaProveedor : EntityBase
	{
		[DataMember]
		public int IdProveedor { get; set; }

		[DataMember]
		public int IdEmpresa { get; set; }

		[DataMember]
		public string Moneda { get; set; }

		[DataMember]
		public DateTime Fecha { get; set; }

		/// <summary>
		/// The debit and credit amounts are nullable, so an amount that was not given stays
		/// distinct from zero.
		/// </summary>
		[DataMember]
		public decimal? MontoDebe { get; set; }

		[DataMember]
		public decimal? MontoHaber { get; set; }

		[DataMember]
		public string RazonSocial { get; set; }

		[DataMember]
		public int TipoDocumento { get; set; }

		[DataMember]
		public string Documento { get; set; }
	}
}
