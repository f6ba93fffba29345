/*
 * Carries the criteria for looking up emitted CFEs by number: a CFE type, a series, a number
 * range, and optional tag and amount bounds. These are added to whatever CfeEmitidoFilter holds.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeEmitidoFilterByNumber : CfeEmitidoFilter
    {
		#region Constructors

		public CfeEmitidoFilterByNumber()
		{}

		#endregion Constructors

        #region Properties
        [DataMember]
        public CfeTypes TipoCfe { get; set; }
        [DataMember]
        public bool Cobranza { get; set; }
        [DataMember]
        public string Serie { get; set; }
        [DataMember]
        public int NumeroDesde { get; set; }
        [DataMember]
        public int NumeroHasta { get; set; }
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        /// <summary>
        /// Nullable, so the tag and amount criteria can be left unset.
        /// </summary>
        [DataMember]
        public int? IdEtiqueta { get; set; }
        [DataMember]
        public decimal? ImporteMayorA { get; set; }
        [DataMember]
        public decimal? ImporteMenorA { get; set; }
        #endregion
    }
}
