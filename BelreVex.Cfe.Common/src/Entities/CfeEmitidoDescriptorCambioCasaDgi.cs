/*
 * Describes a house-code change for one emitted CFE, identified by Id, and whether it leaves the
 * branch.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    public class CfeEmitidoDescriptorCambioCasaDgi
    {
        public Int64 Id;   // N√∫mero Interno del CFE

        public int ActualCodigoCasaDgi { get; set; }
        public int NuevoCodigoCasaDgi { get; set; }

        public bool NuevoCodigoSaleDeLaSucursal { get; set; }
    }
}
