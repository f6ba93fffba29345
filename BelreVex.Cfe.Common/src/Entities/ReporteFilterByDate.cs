/*
 * Holds the company, date range and an optional status used to filter and page daily reports.
 */
using System;
using System.Runtime.Serialization;  //DataContract

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ReporteFilterByDate
	{
		[DataMember]
		public int IdEmpresa { get; set; }

		[DataMember]
		public DateTime FechaFrom { get; set; }

		[DataMember]
		public DateTime FechaTo { get; set; }

		[DataMember]
		public EstadoReporte? Estado { get; set; }
	}
}
