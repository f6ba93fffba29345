/*
 * Adds a long NumeroDesde to NumeroHasta range and a Serie to the shared receipt criteria. Both
 * numbers are non-nullable, so if never set they are sent as 0, and Serie stays null.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ReciboFilterByNumero : ReciboFilter
	{
		private long _NumeroDesde;
		private long _NumeroHasta;
		private string _Serie;

		public ReciboFilterByNumero()
			: base()
		{ }



		[DataMember]
		public long NumeroDesde {
            get { return _NumeroDesde; }
            set { _NumeroDesde = value; }
        }

		[DataMember]
		public long NumeroHasta {
            get { return _NumeroHasta; }
            set { _NumeroHasta = value; }
        }

		[DataMember]
		public string Serie {
            get { return _Serie; }
            set { _Serie = value; }
        }
	}
}
