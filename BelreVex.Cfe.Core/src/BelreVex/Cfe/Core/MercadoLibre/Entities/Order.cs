using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    public partial class Order
    {
        /// <summary>
        /// Contains the buyer user and billing info related to the purchase.
        /// </summary>
        [JsonPropertyName("buyer")]
        public Buyer Buyer { get; set; } = new Buyer();

        /// <summary>
        /// Date when the order was created.
        /// </summary>
        [JsonPropertyName("date_created")]
        public DateTime? DateCreated  { get; set; }

        /// <summary>
        /// Date when the order was last updated. Note: Every time an order is updated, a new notification is generated.
        /// </summary>
        [JsonPropertyName("date_last_updated")]
        public DateTime? DateLastUpdated { get; set; }

        /// <summary>
        /// Expiration date for the order, this date should be used as a deadline to start processing the order.
        /// Note: Each time an order is updated, this expiration date may change.
        /// </summary>
        [JsonPropertyName("expiration_date")]
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Array containing the items that identify the order.
        /// </summary>
        [JsonPropertyName("order_items")]
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();

        /// <summary>
        /// Object containing the payments.
        /// </summary>
        [JsonPropertyName("payments")]
        public List<Payment> Payments { get; set; } = new List<Payment>();

        /// <summary>
        /// Order status.
        /// Ex. paid, cancelled
        /// </summary>
        [JsonPropertyName("status")]
        public string Status { get; set; }

        /// <summary>
        /// Returns the order status detail which explains the order status.
        /// Ex. rejected, expired
        /// </summary>
        [JsonPropertyName("status_detail")]
        public string StatusDetail { get; set; }

        /// <summary>
        /// Shown in payer’s card statement for the order ID related to.
        /// </summary>
        [JsonPropertyName("statement_description")]
        public string StatementDescription { get; set; }

        /// <summary>
        /// Currency ID, must be allowed to the site ID associated to.
        /// Ex. UYU
        /// </summary>
        [JsonPropertyName("currency_id")]
        public string CurrencyId { get; set; }

        /// <summary>
        /// Used as the meta order number for single orders; credit notes store it with the "NotaCr"
        /// prefix.
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// Used as the shared meta order number when the shipment lists more than one order.
        /// </summary>
        [JsonPropertyName("pack_id")]
        public string PackId { get; set; }

        [JsonPropertyName("paid_amount")]
        public decimal PaidAmount { get; set; } = 0;


        /// <summary>
        /// Null when the order has no shipping; a shipping object with an empty Id is treated as no
        /// shipment.
        /// </summary>
        [JsonPropertyName("shipping")]
        public OrderShipping Shipping { get; set; }


        /// <summary>
        /// Tags list which contains specifications for the order.
        /// </summary>
        [JsonPropertyName("tags")]
        public List<string> Tags { get; set; } = new List<string>();

        /// <summary>
        /// Joins the item titles with ", ". It returns an empty string when there are no items and
        /// throws when an item's Item is null.
        /// </summary>
        public string GetTitles() {
            return string.Join(", ", OrderItems.ConvertAll(item => item.Item.Title));
        }
    }

    /// <summary>
    /// User's buyer contains all the buyer billing info.
    /// </summary>
    public partial class Buyer {

        /// <summary>
        /// Buyer informations for the billing.
        /// </summary>
        [JsonPropertyName("buyer_billing_info")]
        public BillingInfo BuyerBillingInfo { get; set; } = new BillingInfo();
    }


    public partial class MetaOrden {
        public int Id  { get; set; }
        public string NumeroOrden { get; set; }
        public string Estado { get; set; }
        public DateTime FechaComprobante { get; set; }
        public string Razon { get; set; }
        public string Moneda { get; set; }
        /// <summary>
        /// Defaults to 0, not null.
        /// </summary>
        public decimal? Monto { get; set; } = 0;

        public int TipoCfe { get; set; }

        public string Xml { get; set; }
        public DateTime FechaUltimaConsulta { get; set; }
        public string MensajeError { get; set; }
        public int IdCaja { get; set; }
        public int IdEmpresa { get; set; }
        public decimal IdCfeEmitido { get; set; }
        public int Id_empresa { get; set; }
        public int? Id_cliente { get; set; }
        public int Id_suc { get; set; }
        public int Tipo_cfe { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
        public DateTime Fecha_cfe { get; set; }
        public decimal Total { get; set; } = 0;
    }
}
