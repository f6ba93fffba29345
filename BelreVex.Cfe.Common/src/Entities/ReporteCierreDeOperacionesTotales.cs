/*
 * Carries one serializable row of decimal amounts keyed by Usuario and TipoMoneda, with every
 * property marked DataMember. The type only stores values and computes nothing, so the code that
 * fills it is responsible for keeping the totals consistent with the parts.
 */
namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class ReporteCierreDeOperacionesTotales : EntityBase
    {
        [System.Runtime.Serialization.DataMember()]
        public string Usuario { get; set; }

        /// <summary>
        /// TipoMoneda is a free string, and the amounts are stored as given with no conversion
        /// between rows whose TipoMoneda differs.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public string TipoMoneda { get; set; }

        /// <summary>
        /// The amounts use decimal, which keeps base-10 values exact, so 0.10 plus 0.20 sums to
        /// exactly 0.30 without binary rounding.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public decimal MontoNoGravado { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoExportacionYAsimilados { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoImpuestoPercibido { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoIvaEnSuspenso { get; set; }

        /// <summary>
        /// Each Monto…Tasa has a matching Total…Tasa member, but neither is derived from the other,
        /// so both must be set.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public decimal MontoNetoIvaTasaMinima { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoNetoIvaTasaBasica { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoNetoIvaOtraTasa { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal TotalIvaTasaMinima { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal TotalIvaTasaBasica { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal TotalIvaOtraTasa { get; set; }

        /// <summary>
        /// MontoTotal, MontoNoFacturable and MontoTotalAPagar are independent members, and no
        /// property recomputes one from the others.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public decimal MontoTotal { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoNoFacturable { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public decimal MontoTotalAPagar { get; set; }
    }
}
