using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class OrderItem
    {
        /// <summary>
        /// Number of units ordered.
        /// </summary>
        [JsonPropertyName("quantity")]
        public decimal Quantity { get; set; } = 0;

        /// <summary>
        /// ID of item.
        /// </summary>
        [JsonPropertyName("item")]
        public Item Item { get; set; }
        /// <summary>
        /// Unit price.
        /// </summary>
        [JsonPropertyName("unit_price")]
        public decimal? UnitPrice { get; set; }
    }

}
