/*
 * Exposes each text as a static property that looks up the key of the same name through one shared
 * ResourceManager, so adding a text needs both a resource entry and a property with the matching
 * key.
 */
using System.Resources;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Texts of EntityServices (saldo a favor, receipts, envelopes), read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// The base name must equal the embedded resource's full name, namespace plus file name
        /// without extension; if no such resource is found, GetString throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("BelreVex.Cfe.Core.Services.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// Each read looks the key up again under the calling thread's current UI culture, falling
        /// back to the neutral resources; a key missing from them yields null.
        /// </summary>
        internal static string And => resourceManager.GetString("And");
        internal static string ErrorMontoSeleccionadoMayorAlSaldoDeCliente => resourceManager.GetString("ErrorMontoSeleccionadoMayorAlSaldoDeCliente");
        internal static string ErrorProveedor => resourceManager.GetString("ErrorProveedor");
        internal static string ErrorSaldoDefecto => resourceManager.GetString("ErrorSaldoDefecto");
        internal static string ErrorSaldoMontoUsado => resourceManager.GetString("ErrorSaldoMontoUsado");
        internal static string ErrorSaldoRegistro => resourceManager.GetString("ErrorSaldoRegistro");
        internal static string Espacio => resourceManager.GetString("Espacio");
        internal static string MensajeSaldoAFavor => resourceManager.GetString("MensajeSaldoAFavor");
        internal static string MensajeSaldoAFavorProveedor => resourceManager.GetString("MensajeSaldoAFavorProveedor");
        internal static string MensajeSaldoAFavorTitulo => resourceManager.GetString("MensajeSaldoAFavorTitulo");
        internal static string NombreArchivoNoValido => resourceManager.GetString("NombreArchivoNoValido");
        internal static string RecibidoPorConectorWs => resourceManager.GetString("RecibidoPorConectorWs");
        internal static string SerieRecibosCylarix => resourceManager.GetString("SerieRecibosCylarix");
        internal static string TieneSaldo0 => resourceManager.GetString("TieneSaldo0");
        internal static string YiSe => resourceManager.GetString("YiSe");
    }
}
