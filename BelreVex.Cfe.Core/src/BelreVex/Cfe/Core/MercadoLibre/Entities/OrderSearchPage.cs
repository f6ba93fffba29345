// MercadoLibre API answer parts that the code's entities name but do not hold, written
// from their callers (Order, PackOrder, OrderItem, IntegracionMercadoLibreTask, MercadoLibreApi).
// Item and Supplier are the built copies of those in Supplier.cs, which stays out of the build
// because its ItemDiscount duplicates ItemDiscount.cs.
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    /// <summary>
    /// One page of an order search (/orders/search).
    /// </summary>
    public class OrderSearchPage
    {
        [JsonPropertyName("paging")]
        [Newtonsoft.Json.JsonProperty("paging")]
        public Paging Paging { get; set; } = new Paging();

        [JsonPropertyName("results")]
        [Newtonsoft.Json.JsonProperty("results")]
        public List<Order> Result { get; set; } = new List<Order>();
    }

    public class Paging
    {
        [JsonPropertyName("total")]
        public int Total { get; set; }

        [JsonPropertyName("offset")]
        public int Offset { get; set; }

        [JsonPropertyName("limit")]
        public int Limit { get; set; }
    }

    public class Totals
    {
    }

    public class OrderShipping
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }

    public class Payment
    {
        /// <summary>
        /// Amount given back to the buyer; a positive amount becomes a line of the credit note.
        /// </summary>
        [JsonPropertyName("transaction_amount_refunded")]
        public decimal TransactionAmountRefunded { get; set; }
    }

    public class Item
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [JsonPropertyName("title")]
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }

        [JsonPropertyName("seller_sku")]
        [Newtonsoft.Json.JsonProperty("seller_sku")]
        public string SellerSKU { get; set; }
    }

    /// <summary>
    /// The seller-side data of a discount (Reports.OrderDetails).
    /// </summary>
    public class Supplier
    {
        [Newtonsoft.Json.JsonProperty("meli_campaign")]
        public string MeliCampaign { get; set; }

        /// <summary>
        /// Stored as text, so numeric ids in the JSON convert to strings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("offer_id")]
        public string OfferId { get; set; }

        [Newtonsoft.Json.JsonProperty("funding_mode")]
        public string FundingMode { get; set; }
    }
}
