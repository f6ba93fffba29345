using System;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Parameters of the printed representation of an issued CFE: the base parameters plus the
    /// entity they were taken from.
    /// </summary>
    [Serializable]
    public class ParametrosGenRepImpCfeEmitido : ParametrosBaseGenRepImpresa
    {
        public CfeEmitido CfeEntity { get; set; }
    }
}
