using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class ItemDiscount
    {
        /// <summary>
        /// Defaults to an object with zero amounts, so Seller reads 0 when amounts is absent. Only
        /// Seller reduces the amount of a line.
        /// </summary>
        [JsonPropertyName("amounts")]
        public ItemAmounts Amounts { get; set; } = new ItemAmounts();

        /// <summary>
        /// Item ID related to a promotion or a coupon.		
        /// </summary>
        [JsonPropertyName("coupon_id")]
        public decimal? CouponId { get; set; } = 0;
        
        /// <summary>
        /// Matched against OrderItem.Item.Id to decide which line this discount reduces.
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }


    }
    /// <summary>
    /// Represents the discount price on the item.
    /// </summary>
    public partial class ItemAmounts {
        /// <summary>
        /// Discount price, this price is final for the buyer.
        /// </summary>
        [JsonPropertyName("meli_percent")]
        public decimal MeliPercent { get; set; } = 0;
        /// <summary>
        /// Discount per item.
        /// A buyer receives a discount per item, expressed through amounts.meli_amount.
        /// </summary>
        [JsonPropertyName("meli_amount")]
        public decimal MeliAmount { get; set; } = 0;
        /// <summary>	
        /// Discount amount assumed by the seller.
        /// </summary>
        [JsonPropertyName("seller")]
        public decimal Seller { get; set; } = 0;
        /// <summary>	
        /// Discount type.
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; }
    
    }

}
