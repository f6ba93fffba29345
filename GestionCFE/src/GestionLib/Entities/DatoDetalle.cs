/*
 * Holds one detail line of a document as plain settable properties: code, description, quantity,
 * unit price, subtotal, optional discount and surcharge values, and lists of extra codes,
 * withholdings and legends.
 */
using BelreVex.Cfe.Common.Entities;
using System.Collections.Generic;

namespace GestionCFE.GestionLib.Entities
{
    public class DatoDetalle
    {
        /// <summary>
        /// A new instance has id, NroLinea and Cantidad set to 99 and IndicadorFacturacion set to
        /// 0; other numbers start at 0 and strings at null.
        /// </summary>
        public DatoDetalle()
        {
            id = 99;
            NroLinea = 99;
            Cantidad = 99;
            IndicadorFacturacion = 0;
        }

        public int id { get; set; }
        public string Check { get; set; }
        public int NroLinea { get; set; }
        public string Codigo { get; set; }
        public string TipoCodigo { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Unitario { get; set; }
        public int IndicadorFacturacion { get; set; }
        public string UnidadMedida { get; set; }
        public decimal Subtotal { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// These are nullable, so a missing discount or surcharge stays distinct from zero.
        /// </summary>
        public decimal? DescuentoPorc { get; set; }
        public decimal? DescuentoMonto { get; set; }
        public decimal? RecargoPorc { get; set; }
        public decimal? RecargoMonto { get; set; }
        public bool EsAgenteResponsableProducto { get; set; }
        public bool EsAgenteResponsableConcepto { get; set; }
        /// <summary>
        /// The constructor does not create these lists, so they are null until assigned.
        /// </summary>
        public List<CodigoAdicionalDetalle> LineasCodigoAdicionalDetalle { get; set; }
        public List<RetencionPercepcionDetalle> LineasRetencionPercepcionDetalle { get; set; }
        public List<LeyendaObligatoria> LeyendasObligatoriasProducto { get; set; }
        public string NCM { get; set; }
    }
}
