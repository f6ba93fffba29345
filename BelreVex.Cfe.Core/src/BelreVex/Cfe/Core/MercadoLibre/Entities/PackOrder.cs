/*
 * Paged API response with paging, totals, sorting and a list of PackOrderItem results, read with
 * System.Text.Json.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class PackOrder
    {
        /// <summary>
        /// Paging and Totals start as empty objects, so a response lacking them still gives
        /// non-null values.
        /// </summary>
        [JsonPropertyName("paging")]
        public Paging Paging { get; set; } = new Paging();


        [JsonPropertyName("totals")]
        public Totals Totals { get; set; } = new Totals();

        [JsonPropertyName("results")]
        public List<PackOrderItem> Results { get; set; } = new List<PackOrderItem>();

        [JsonPropertyName("sorting")]
        public string Sorting { get; set; }
    }
}
