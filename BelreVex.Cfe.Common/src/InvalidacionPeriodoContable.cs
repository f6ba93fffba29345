/*
 * Flags for what invalidated an accounting period; each value is a power of two, so flags combine,
 * e.g. 1|4 = 5.
 */
using System;

namespace BelreVex.Cfe.Common
{

    [Flags]
    public enum InvalidacionPeriodoContable
    {
        CfeEmitido = 1,
        CfeEmitidoAnulado = 2,
        ReciboEmitido = 4,
        ReciboAnulado = 8,
        ReporteContable = 16,
    }
}
