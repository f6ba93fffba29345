/*
 * Describes one serializable row per Usuario and TipoCfe that gives a Serie, a Numero, a currency
 * string and an optional amount.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [System.Runtime.Serialization.DataContract()]
    public class ReporteCierreDeOperacionesUltimoEmitido : EntityBase
    {
        [System.Runtime.Serialization.DataMember()]
        public string Usuario { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public CfeTypes TipoCfe { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string Serie { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int Numero { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string TipoMoneda { get; set; }

        /// <summary>
        /// Importe is nullable, so a row can carry no amount at all, and that stays distinct from
        /// an amount of 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Nullable<decimal> Importe { get; set; }
    }
}
