/*
 * Serializable card-product entity holding an issuer code, an acquirer id, a name and a numeric
 * type. Two instances compare equal through Equals when their IdAdquirente values match. Get looks
 * a product up by issuer code through EntityServices.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ProductoTarjeta : EntityBase
    {
        public ProductoTarjeta()
        {
        }

        [DataMember]
        public string CodigoEmisor { get; set; }

        [DataMember]
        public string IdAdquirente { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public int Tipo { get; set; }

        /// <summary>
        /// Returns false for null and true for the same reference. Otherwise it returns true
        /// exactly when IdAdquirente matches, ignoring every other field.
        /// </summary>
        public bool Equals(ProductoTarjeta other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }

            return other.IdAdquirente == IdAdquirente;
        }

        public override int GetHashCode()
        {
            return CodigoEmisor.GetHashCode();
        }

        public static ProductoTarjeta Get(string codigoEmisor)
        {
            return EntityServices.GetProductoTarjetaPorCodigoEmisor(codigoEmisor);
        }
    }
}
