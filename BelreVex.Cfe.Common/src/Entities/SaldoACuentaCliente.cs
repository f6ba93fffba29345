/*
 * Holds one customer's on-account balance in a single currency. Its identity is the pair IdCliente
 * and Moneda, used by both Equals and GetHashCode, and Get loads an instance through
 * EntityServices by that same pair.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class SaldoACuentaCliente : EntityBase
	{
		private long _IdCliente;
		private string _Moneda;
		private decimal _Saldo;

		public SaldoACuentaCliente()
			: base()
		{ }



		[DataMember]
		public long IdCliente {
            get { return _IdCliente; }
            set { _IdCliente = value; }
        }

		[DataMember]
		public string Moneda {
            get { return _Moneda; }
            set { _Moneda = value; }
        }

		[DataMember]
		public decimal Saldo {
            get { return _Saldo; }
            set { _Saldo = value; }
        }


        /// <summary>
        /// The string == compares Moneda by ordinal, case-sensitive rules, so "USD" and "usd" count
        /// as different balances, and two null currencies count as equal. Saldo plays no part.
        /// </summary>
        public bool Equals(SaldoACuentaCliente other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.IdCliente == IdCliente && other.Moneda == Moneda;
        }

        public override int GetHashCode()
        {
            // Combines the customer id and currency, the same fields that Equals compares.
            return this.IdCliente.GetHashCode() ^ (this.Moneda == null ? 0 : this.Moneda.GetHashCode());
        }

        /// <summary>
        /// Passes the same pair that identifies an instance in Equals.
        /// </summary>
        public static SaldoACuentaCliente Get(long idCliente, string moneda)
        {
            return EntityServices.GetSaldoACuentaCliente(idCliente, moneda);
        }
	}
}
