/*
 * Holds a supplier's balance on account in one currency. The pair of supplier id and currency is
 * the identity, and Equals and GetHashCode both use that pair. Get loads one balance for such a
 * pair through EntityServices.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SaldoACuentaProveedor : EntityBase
    {
        public SaldoACuentaProveedor() { }

        #region Properties

        [DataMember]
        public long IdProveedor { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public decimal Saldo { get; set; }

        #endregion

        #region Public Methods

        public bool Equals(SaldoACuentaProveedor other)
        {
            if (other == null)
                return false;

            // Currency uses string ==, an ordinal, case-sensitive match in which two null
            // currencies are equal.
            return ReferenceEquals(this, other)
                || (other.IdProveedor == IdProveedor && other.Moneda == Moneda);
        }

        /// <summary>
        /// Combines the hash codes of the supplier id and the currency, the same fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplication wrap on overflow instead of throwing.
            unchecked
            {
                // Example: IdProveedor 5 hashes to 5, and 5 * 397 = 1985, which is XORed with the
                // currency hash, or with 0 when the currency is null.
                return (IdProveedor.GetHashCode() * 397) ^ (Moneda?.GetHashCode() ?? 0);
            }
        }

        public static SaldoACuentaProveedor Get(long idProveedor, string moneda)
        {
            return EntityServices.GetSaldoACuentaProveedor(idProveedor, moneda);
        }

        #endregion
    }
}
