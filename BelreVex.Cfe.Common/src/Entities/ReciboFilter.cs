/*
 * An abstract, serializable base for receipt search criteria. It holds the fields shared by the
 * date-based and number-based forms, and those subclasses add their own range. Apart from
 * IdEmpresa, every field is nullable and so can stay without a value.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// The DataContractSerializer accepts a derived type in place of ReciboFilter only when it is
	/// listed here, so a new subclass needs its own KnownType entry.
	/// </summary>
	[DataContract]
	[KnownType(typeof(ReciboFilterByFecha))]
	[KnownType(typeof(ReciboFilterByNumero))]
	public abstract class ReciboFilter
	{
		private int _IdEmpresa;
		private long? _IdCliente;
		private string _Moneda;
		private bool? _Anulado;
		private int? _IdCobrador;
		/// <summary>
		/// ReciboOrder? is nullable, so a caller can send a filter with no order.
		/// </summary>
		private ReciboOrder? _Order;

		protected ReciboFilter()
			: base()
		{ }



		[DataMember]
		public int IdEmpresa {
            get { return _IdEmpresa; }
            set { _IdEmpresa = value; }
        }

		[DataMember]
		public long? IdCliente {
            get { return _IdCliente; }
            set { _IdCliente = value; }
        }

		[DataMember]
		public string Moneda {
            get { return _Moneda; }
            set { _Moneda = value; }
        }

		[DataMember]
		public bool? Anulado {
            get { return _Anulado; }
            set { _Anulado = value; }
        }

		[DataMember]
		public int? IdCobrador {
            get { return _IdCobrador; }
            set { _IdCobrador = value; }
        }

		[DataMember]
		public ReciboOrder? Order {
            get { return _Order; }
            set { _Order = value; }
        }
	}
}
