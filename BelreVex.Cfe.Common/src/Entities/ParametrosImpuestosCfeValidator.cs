using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Tolerance of the impuestos check of a CFE; same rule as the header-versus-detail check.
    /// </summary>
    [DataContract]
    public class ParametrosImpuestosCfeValidator : ParametrosCabezalVsDetalleCfeValidator
    {
    }
}
