/*
 * Provides four message strings, each looked up by name through one shared ResourceManager every
 * time its property is read.
 */
using System.Resources;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Error texts of the account-initialisation pieces of EntityServices, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Reads the "BelreVex.Cfe.Core.Services.Resources" resources embedded in this assembly.
        /// GetString returns null for a name the set lacks.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("BelreVex.Cfe.Core.Services.Resources", typeof(Resources).Assembly);

        internal static string IdClienteDuplicado => resourceManager.GetString("IdClienteDuplicado");
        internal static string EmpresaTieneSaldoInicialInicializado => resourceManager.GetString("EmpresaTieneSaldoInicialInicializado");
        internal static string Inicializacion_NC_AsociacionInvalida => resourceManager.GetString("Inicializacion_NC_AsociacionInvalida");
        internal static string ExceptionFechaMovimientoCuentaClienteNoValida => resourceManager.GetString("ExceptionFechaMovimientoCuentaClienteNoValida");
    }
}
