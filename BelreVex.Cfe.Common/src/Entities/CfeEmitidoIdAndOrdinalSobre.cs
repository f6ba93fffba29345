/*
 * Pairs IdCfeEmitido with Ordinal; [Serializable] covers both properties.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
	[Serializable]
	public class CfeEmitidoIdAndOrdinalSobre
	{
		public long IdCfeEmitido { get; set; }
		public int Ordinal { get; set; }
	}
}
