/*
 * Data contract for one price entry: a product's price within a named price list, with its
 * currency. Precio is nullable, so an entry may carry no price.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PrecioProducto
    {
        [DataMember]
        public int IdListaPreciosItem { get; set; }

        [DataMember]
        public int IdListaPrecios { get; set; }

        [DataMember]
        public string NombreListaPrecios { get; set; }

        [DataMember]
        public long IdProducto { get; set; }

        [DataMember]
        public decimal? Precio { get; set; }

        [DataMember]
        public string TipoMoneda { get; set; }
    }
}
