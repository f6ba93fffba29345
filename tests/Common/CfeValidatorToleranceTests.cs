using BelreVex.Cfe.Common.Entities;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    /// <summary>
    /// The tolerance the CFE amount validators apply: a fixed amount or a percentage of the
    /// computed amount, with differences between insignificant amounts ignored.
    /// </summary>
    public class CfeValidatorToleranceTests
    {
        [Fact]
        public void DeviationIsMeasuredAsAmountOrPercentAboveTheSignificantAmount()
        {
            var importe = new ParametrosTotalesCfeValidator { MaximaDesviacion = 1m, MaximaDesviacionEsImporte = true };
            Assert.False(importe.ImporteSeDesvia(1000.90m, 1000m));
            Assert.True(importe.ImporteSeDesvia(1001.10m, 1000m));

            var porcentaje = new ParametrosImpuestosCfeValidator { MaximaDesviacion = 1m, MaximaDesviacionEsImporte = false };
            Assert.False(porcentaje.ImporteSeDesvia(1009m, 1000m));
            Assert.True(porcentaje.ImporteSeDesvia(1011m, 1000m));

            var significativo = new ParametrosCabezalVsDetalleCfeValidator { MaximaDesviacion = 0m, MaximaDesviacionEsImporte = true, ImporteSignificativo = 5m };
            Assert.False(significativo.ImporteSeDesvia(4m, 1m));
            Assert.True(significativo.ImporteSeDesvia(6m, 1m));
            Assert.True(significativo.ImporteCalculadoMayorDesviacion(7m));
        }
    }
}
