/*
 * Holds the fixed Spanish message texts of the delivery connectors, grouped in two internal
 * classes, and one format string that takes the envelope in its {0} placeholder.
 */
namespace BelreVex.Cfe.Core.Conectores
{
    /// <summary>Errors of the connectors that deliver envelopes to the receptors.</summary>
    internal static class ErrorCodes
    {
        public const string ERROR_NO_HAY_URL_WS = "El receptor no tiene URL de servicio web (sobre {0}).";
    }

    /// <summary>
    /// The texts here are fixed, with no placeholders, so they need no formatting.
    /// </summary>
    internal static class ErrorHelper
    {
        public const string ErrorEmpresaReceptorNoConfigurada = "La empresa receptora no está configurada en el sistema.";
        public const string ErrorEmisorEmpresaNoConfigurado = "La empresa emisora no está configurada en el sistema.";
        public const string ErrorAvisoAnuladoValidacionAnalizadorSintactico = "El nombre del archivo del aviso de anulación no es válido.";
    }
}
