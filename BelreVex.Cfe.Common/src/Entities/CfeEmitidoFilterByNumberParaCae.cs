/*
 * Extends CfeEmitidoFilter to pick one CFE type and series over the numbers NumeroDesde to
 * NumeroHasta. These members are not nullable, so each one always carries a value.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterByNumberParaCae : CfeEmitidoFilter
	{
		[DataMember]
		public CfeTypes TipoCfe { get; set; }

		[DataMember]
		public string Serie { get; set; }

		[DataMember]
		public int NumeroDesde { get; set; }

		[DataMember]
		public int NumeroHasta { get; set; }
	}
}
