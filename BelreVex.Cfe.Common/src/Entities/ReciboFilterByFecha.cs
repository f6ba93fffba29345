/*
 * Adds a FechaDesde to FechaHasta date range to the shared receipt criteria. Both are non-nullable
 * DateTime, so a filter that never sets them sends DateTime.MinValue.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ReciboFilterByFecha : ReciboFilter
	{
		private DateTime _FechaDesde;
		private DateTime _FechaHasta;

		public ReciboFilterByFecha()
			: base()
		{ }



		[DataMember]
		public DateTime FechaDesde {
            get { return _FechaDesde; }
            set { _FechaDesde = value; }
        }

		[DataMember]
		public DateTime FechaHasta {
            get { return _FechaHasta; }
            set { _FechaHasta = value; }
        }
	}
}
