/*
 * Declares the supplier campaign fields, the item id, title and SKU, and the item discounts, each
 * discount pairing a quantity and id with decimal Total and Seller amounts.
 */
namespace BelreVex.Cfe.Core.MercadoLibre.Entities;
using Newtonsoft.Json;

public class Supplier
{
    [JsonProperty("meli_campaign")]
    public string MeliCampaign { get; set; }

    [JsonProperty("offer_id")]
    public string OfferId { get; set; }

    [JsonProperty("funding_mode")]
    public string FundingMode { get; set; }
}

/// <summary>
/// Amounts and ItemDiscount have no JsonProperty attributes, so Newtonsoft binds them by matching
/// property names.
/// </summary>
public class Amounts
{
    public decimal Total { get; set; }

    public decimal Seller { get; set; }
}

public class ItemDiscount
{
    public int Quantity { get; set; }

    public Amounts Amounts { get; set; }

    public string Id { get; set; }
}

public class Item
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("seller_sku")]
    public string SellerSKU { get; set; }
}
