using System;

namespace BelreVex.Cfe.Common
{

    /// <summary>
    /// Flags: each member is its own bit, so values combine with bitwise OR.
    /// </summary>
    [Flags]
    public enum EntidadIndicador
    {
        Ninguno = 0,

        /// <summary>
        /// No se usa BITMASK con los enteros porque mi normalizacion es numero par y el correspondiente recibido
        /// </summary>
        CfeEmitido = 1,
        CfneEmitido = 1 << 1,

        CfeRecibido = 1 << 2,
        CfneRecibido = 1 << 3
    }
}
