using System;
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class Shipment
    {
        /// <summary>
        /// Shipment ID.
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }
        /// <summary>
        /// Shipping status.
        /// Ex. ready_to_ship, active, shipped, delivered
        /// </summary>
        [JsonPropertyName("status")]
        public string Status { get; set; }
        
        /// <summary>
        /// Cost related to the shipment.
        /// </summary>
        [JsonPropertyName("cost")]
        public decimal Cost { get; set; } = 0;

        /// <summary>
        /// Shipments modes.
        /// Ex. me2, not_specified
        /// </summary>
        [JsonPropertyName("mode")]
        public string Mode { get; set; }
        
        [JsonPropertyName("source")]
        public ShipmentSource Source { get; set; }

        /// <summary>
        /// Logistic.Mode decides whether shipping is billed: only "me2", compared
        /// case-insensitively. The top-level Mode is not used for this.
        /// </summary>
        [JsonPropertyName("logistic")]
        public ShipmentLogistic Logistic { get; set; }

        /// <summary>
        /// LeadTime.Cost is the amount billed on the shipping line, not the top-level Cost. No
        /// shipping line is added when LeadTime is null or the cost is not positive.
        /// </summary>
        [JsonPropertyName("lead_time")]
        public ShipmentLeadTime LeadTime { get; set; }
    }

    /// <summary>
    /// Shipment origin.
    /// </summary>
    public partial class ShipmentSource
    {
        /// <summary>
        /// Source ID, this can be an order ID or kit ID, this can also be a FBM user ID related to.
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// Shipment source specify where the data comes from.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Source site from where the user contacted for the shipment.
        /// Ex. STORE, DOT_COM
        /// </summary>
        [JsonPropertyName("site_id")]
        public string SiteId { get; set; }
    }

    /// <summary>
    /// Returns the logistic mode and type related to the shipment, this identified the different way to send a product, this can also be modified during the shipment step.
    /// </summary>
    public partial class ShipmentLogistic
    {
        /// <summary>
        /// Shipments modes.
        /// Ex. me2, not_specified
        /// </summary>
        [JsonPropertyName("mode")]
        public string Mode { get; set; }
        
        /// <summary>
        ///  Logistic type for the shipment, this can be change during the shipment step.
        ///  Ex. drop_off, cross_docking, self_service
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; }
    }
    
    /// <summary>
    /// The values are estimated based on availability and current rate.
    /// </summary>
    public partial class ShipmentLeadTime {

        /// <summary>
        /// Cost related to the shipment.		
        /// </summary>
        [JsonPropertyName("cost")]
        public decimal Cost { get; set; } = 0;

        /// <summary>
        /// Estimated delivery data; it has no effect on the billed shipping amount.
        /// </summary>
        [JsonPropertyName("estimated_delivery_time")]
        public EstimatedDeliveryTime EstimatedDeliveryTime { get; set; }
    }

    /// <summary>
    /// Estimated delivery time for the shipment.
    /// </summary>
    public partial class EstimatedDeliveryTime {
        /// <summary>
        /// Delivery date where the shipment should be received.
        /// </summary>
        [JsonPropertyName("date")]
        public DateTime Date { get; set; }
    }
}
