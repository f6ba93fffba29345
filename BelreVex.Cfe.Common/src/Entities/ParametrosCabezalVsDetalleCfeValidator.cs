using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Tolerance of a CFE amount check: how far a stated amount may differ from the computed one
    /// (an absolute amount, or a percentage of the computed amount), the amount below which a
    /// difference is not significant, and whether a failing CFE is rejected or only observed.
    /// </summary>
    [DataContract]
    public class ParametrosCabezalVsDetalleCfeValidator
    {
        [DataMember] public bool Rechazar { get; set; }
        [DataMember] public bool MaximaDesviacionEsImporte { get; set; }
        [DataMember] public decimal MaximaDesviacion { get; set; }
        [DataMember] public decimal? ImporteSignificativo { get; set; }

        /// <summary>
        /// True when importe and calculado differ by more than the tolerance. Differences between
        /// amounts that both stay under ImporteSignificativo are ignored.
        /// </summary>
        public bool ImporteSeDesvia(decimal importe, decimal calculado)
        {
            if (ImporteSignificativo.HasValue && Math.Abs(importe) < ImporteSignificativo.Value && Math.Abs(calculado) < ImporteSignificativo.Value)
                return false;
            decimal tolerancia = MaximaDesviacionEsImporte ? MaximaDesviacion : Math.Abs(calculado) * MaximaDesviacion / 100m;
            return Math.Abs(importe - calculado) > tolerancia;
        }

        /// <summary>
        /// For an amount that the CFE should not carry at all: true when the computed amount is
        /// beyond the tolerance from zero.
        /// </summary>
        public bool ImporteCalculadoMayorDesviacion(decimal calculado)
        {
            return ImporteSeDesvia(0m, calculado);
        }
    }
}
