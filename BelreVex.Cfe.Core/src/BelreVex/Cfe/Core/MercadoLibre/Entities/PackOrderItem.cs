/*
 * One order inside a pack. The task counts these to decide whether a pack becomes one composite
 * meta-order, then fetches each entry's order detail to build the document lines.
 */
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class PackOrderItem
    {
        [JsonPropertyName("quantity")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Must name an order ConsultarOrderDetail can fetch, because each entry's items are read
        /// from that detail when lines are built.
        /// </summary>
        [JsonPropertyName("order_id")]
        public string OrderId { get; set; }

        [JsonPropertyName("shipping_id")]
        public string ShippingId { get; set; }

        [JsonPropertyName("pack_id")]
        public string PackId { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("id")]
        public string Id { get; set; }
    }
}
