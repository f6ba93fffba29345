/*
 * Holds a buyer's identity, country, address and document fields. Only CountryId and UserType
 * carry snake_case JSON names.
 */
using Newtonsoft.Json;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities;
public partial class Buyer
{
    public long Id { get; set; }

    public string Nickname { get; set; }

    [JsonProperty("country_id")]
    public string CountryId { get; set; }

    public Address Address { get; set; }

    [JsonProperty("user_type")]
    public string UserType { get; set; }

    public string DocNumber { get; set; }

    public string DocType { get; set; }
}
