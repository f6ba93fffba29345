/*
 * Deserialize reads a JSON response's nested billing_info object by hand and flattens its
 * doc_type, name and billing_address parts into BillingInfo's flat properties. GetFullName and
 * GetFullAdress then join those fields into display strings. Id is never set by Deserialize.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public class BillingInfo
    {
        [JsonProperty("doc_number")]
        public string DocNumber { get; set; }

        [JsonProperty("doc_type")]
        public string DocType { get; set; }

        /// <summary>
        /// Buyer's billing info id (Order.Buyer.BuyerBillingInfo), used to fetch the billing info.
        /// </summary>
        [JsonProperty("id")]
        [System.Text.Json.Serialization.JsonPropertyName("id")]
        public string Id { get; set; }

        public string StreetName { get; set; }

        public string ZipCode { get; set; }

        public string StreetNumber { get; set; }

        public string CityName { get; set; }

        public string LastName { get; set; }

        public string SiteId { get; set; }

        public string Comment { get; set; }

        public string FirstName { get; set; }

        public string Neighborhood { get; set; }

        public string StateName { get; set; }

        /// <summary>
        /// Joins the non-empty parts with one space: FirstName "Ana" with a null LastName gives
        /// "Ana", and both empty gives an empty string, never null.
        /// </summary>
        public string GetFullName()
        {
            if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName))
            {
                return FirstName + " " + LastName;
            }
            else if (!string.IsNullOrEmpty(FirstName))
            {
                return FirstName;
            }
            else if (!string.IsNullOrEmpty(LastName))
            {
                return LastName;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Null or empty parts are skipped: "Rivera" and "1234" give "Rivera 1234", and neither
        /// part gives an empty string.
        /// </summary>
        public string GetFullAdress()
        {
            var addressList = new List<string>();
            if (!string.IsNullOrEmpty(StreetName)) addressList.Add(StreetName);
            if (!string.IsNullOrEmpty(StreetNumber)) addressList.Add(StreetNumber);
            return string.Join(" ", addressList);
        }
    }

    public class BillingInfoDeserializer
    {
        public static BillingInfo Deserialize(string jsonString)
        {
            // JObject.Parse throws on malformed JSON or a non-object root.
            var json = JObject.Parse(jsonString);
            var billingInfo = new BillingInfo();

            var responseInfo = json.SelectToken("billing_info");
            // A response without billing_info yields a BillingInfo with every property null, not a
            // null result.
            if (responseInfo == null) return billingInfo;

            var docInfo = responseInfo["doc_type"];
            // Here doc_type is an object whose id and number keys fill DocType and DocNumber. The
            // ?. operator leaves a property null when its key is absent.
            if (docInfo != null)
            {
                billingInfo.DocType = docInfo["id"]?.ToString();
                billingInfo.DocNumber = docInfo["number"]?.ToString();
            }

            billingInfo.FirstName = responseInfo["name"]?.ToString();
            billingInfo.LastName = responseInfo["last_name"]?.ToString();

            var addressInfo = responseInfo["billing_address"];
            if (addressInfo != null)
            {
                billingInfo.CityName = addressInfo["city_name"]?.ToString();
                billingInfo.StreetName = addressInfo["street_name"]?.ToString();
                billingInfo.StreetNumber = addressInfo["street_number"]?.ToString();
                billingInfo.StateName = addressInfo["state"]?["name"]?.ToString();
            }

            return billingInfo;
        }
    }
}
