/*
 * JSON-mapped buyer billing info that carries only its "id" value.
 */
namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    using global::Newtonsoft.Json;

    public class BuyerBillingInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
