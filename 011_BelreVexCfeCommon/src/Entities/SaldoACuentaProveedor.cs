using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Supplier on-account balance. Each balance is keyed by supplier and currency.
    /// </summary>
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

        /// <summary>
        /// Equal when the supplier and the currency code both match. Saldo is not compared.
        /// </summary>
        public bool Equals(SaldoACuentaProveedor other)
        {
            if (other == null)
                return false;

            return ReferenceEquals(this, other)
                || (other.IdProveedor == IdProveedor && other.Moneda == Moneda);
        }

        /// <summary>
        /// Joins the supplier id and the currency as digits. For example, IdProveedor 12 with
        /// Moneda "858" gives "12858", which yields 12858. Moneda must parse as an int, or this
        /// throws.
        /// </summary>
        public override int GetHashCode()
        {
            return int.Parse($"{(int)IdProveedor}{int.Parse(Moneda)}");
        }

        public static SaldoACuentaProveedor Get(long idProveedor, string moneda)
        {
            return EntityServices.GetSaldoACuentaProveedor(idProveedor, moneda);
        }

        #endregion
    }
}
