/*
 * View model for one received CFNE: identifiers, series and number, dates, currency and exchange
 * rate, payment and delivery data, detail lines, totals and the supplier. It has no logic of its
 * own; nullable types allow the period, rate, due date and totals to be absent.
 */
using GestionCFE.GestionLib.Entities;

namespace GestionCFE.Models
{
    public class CfneVM
    {
        public CfneVM()
        {
        }

        public long Id { get; set; }
        public long IdEmpresa { get; set; }
        public int TipoCfne { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public System.DateTime FechaComprobante { get; set; }
        public System.Nullable<System.DateTime> PeriodoDesde { get; set; }
        public System.Nullable<System.DateTime> PeriodoHasta { get; set; }
        public string Moneda { get; set; }
        public System.Nullable<decimal> TipoCambio { get; set; }
        public System.Nullable<System.DateTime> FechaVencimiento { get; set; }
        public string CompraId { get; set; }
        public string LugarDestinoEntrega { get; set; }
        public bool DetalleConIVA { get; set; }
        public string FormaPago { get; set; }
        /// <summary>
        /// Entries are typed as object, so this model fixes no shape for discounts or surcharges.
        /// </summary>
        public System.Collections.Generic.List<object> descuentosRecargos { get; set; }
        /// <summary>
        /// Detail lines reuse the Lineasdetalle entity directly rather than a separate view model.
        /// </summary>
        public System.Collections.Generic.List<GestionLib.Entities.Lineasdetalle> LineasDetalle { get; set; }
        public System.Nullable<decimal> MontoTotalSinImpuestos { get; set; }
        public System.Nullable<decimal> TotalIVA { get; set; }
        public System.Nullable<decimal> TotalMontoPagar { get; set; }
        public System.Nullable<decimal> MontoTotal { get; set; }
        public System.DateTime FechaUltimaActualizacion { get; set; }
        public Proveedor Proveedor { get; set; }
    }
}
