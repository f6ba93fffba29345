/*
 * Keeps the error code and message templates of the TXT conversion as constants. Each message
 * template takes the rejected value as its {0} argument for string.Format.
 */
namespace Cylarix.Ucfe.Inbox
{
    /// <summary>
    /// Error codes and texts of the TXT conversion.
    /// </summary>
    internal static class MessageBag
    {
        internal const string angelico_error_validacion_xml = "214";
    }

    internal static class Resources
    {
        internal const string CudError_TipMon = "Tipo de moneda '{0}' incorrecto.";
    }

    internal static class AppMessages
    {
        internal const string txt2xmlTipoDocumentoMockupInvalido = "Tipo de documento del mandante '{0}' incorrecto.";
        internal const string txt2xmlPaisInvalido = "País '{0}' incorrecto.";
    }
}
