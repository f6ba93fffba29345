/*
 * Carries one line of a sales-by-article summary: article name and code, quantity, currency and
 * amount. Quantity and amount are nullable and may be absent.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
	public class LineaVentaPorArticulos
	{
		public LineaVentaPorArticulos()
		{
		}

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string Codigo { get; set; }

		[DataMember]
		public decimal? Cantidad { get; set; }

		[DataMember]
		public string Moneda { get; set; }

		[DataMember]
		public decimal? Monto { get; set; }
	}
}
