/*
 * Plain holder of a numeric code, a description, extra text and a rate, with no logic of its own.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    public class RetencionPercepcionProducto
    {
        public RetencionPercepcionProducto() { }

        #region Properties

        [DataMember]
        public int Codigo { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string InformacionAdicional { get; set; }

        /// <summary>
        /// Decimal keeps the rate as an exact base-10 value.
        /// </summary>
        [DataMember]
        public decimal Tasa { get; set; }

        #endregion
    }
}
