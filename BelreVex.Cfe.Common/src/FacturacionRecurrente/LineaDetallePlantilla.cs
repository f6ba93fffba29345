/*
 * Holds one detail line of a recurring-invoicing template: product reference, code, names, unit,
 * quantity, optional price, an indicator and optional per-line discount and surcharge. Lines
 * travel in FacturacionRecurrentePlantilla.Detalle, and no code here checks IdPlantilla or Orden.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class LineaDetallePlantilla
    {
        [DataMember]
        public int IdPlantilla { get; set; }

        [DataMember]
        public long? IdProducto { get; set; }

        [DataMember]
        public string TipoCodigo { get; set; }

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string Unidad { get; set; }

        /// <summary>
        /// Not nullable, so a line built without a quantity serializes as 0.
        /// </summary>
        [DataMember]
        public decimal Cantidad { get; set; }

        [DataMember]
        public decimal? Precio { get; set; }

        [DataMember]
        public int? IndFact { get; set; }

        /// <summary>
        /// Discount and surcharge each offer a percentage and an amount field, and nothing here
        /// stops both from being set.
        /// </summary>
        [DataMember]
        public decimal? DescuentoPct { get; set; }

        [DataMember]
        public decimal? DescuentoMonto { get; set; }

        [DataMember]
        public decimal? RecargoPct { get; set; }

        [DataMember]
        public decimal? RecargoMonto { get; set; }

        [DataMember]
        public int Orden { get; set; }
    }
}
