/*
 * Part of the buyer billing data, deserialized with System.Text.Json using the snake_case names
 * below. The task reads DocType to choose e-Factura or e-Ticket, and DocNumber as the receiver's
 * document number.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class BillingInfo
    {
        /// <summary>
        /// Starts as an empty list, so a response without this field leaves it empty instead of
        /// null.
        /// </summary>
        [JsonPropertyName("additional_info")]
        public List<string> AdditionalInfo { get; set; } = new List<string>();

        /// <summary>
        /// Company Identifier.
        /// </summary>
        [JsonPropertyName("doc_number")]
        public string DocNumber { get; set; }

        /// <summary>
        /// Company Identification.
        /// Ex. RUT
        /// </summary>
        [JsonPropertyName("doc_type")]
        public string DocType { get; set; }

        /// <summary>
        /// Buyer Identifier.
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }
}
