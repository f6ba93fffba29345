using System;
using System.Security.Principal;
using log4net;
using Cylarix.LibUcfe.Entities;

namespace CfeInbox
{
    /// <summary>Whether this process may install and query services.</summary>
    internal static class ElevationHelper
    {
        public static bool IsRunningAsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    internal static class ConnectionStringHelper
    {
        /// <summary>The connection string of the system configuration database: the service's own one (null or empty when none is set).</summary>
        public static string SelectSystemConfigString(string connectionString)
        {
            return connectionString;
        }
    }

    /// <summary>Errors of the settings window, written to the service's log.</summary>
    internal static class Logger
    {
        private static readonly ILog log = LogManager.GetLogger("LibUcfeService");

        public static string FormatExceptionDetails(string message, Exception ex)
        {
            return message + Environment.NewLine + ex;
        }

        public static void LogError(string message, bool notify)
        {
            log.Error(message);
        }
    }

    /// <summary>The database server could not be reached.</summary>
    internal class ConnectionException : Exception
    {
        public ConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Helpers known only by hashed names (hidden): they decode nothing and stop here.</summary>
    internal static class ServerSettings
    {
        public static void cd7e63102cac85a9a7bf6ea4011bdfb98(ConfiguracionPosCfe configuracion, bool soloParametrosCfe)
        {
            throw new NotSupportedException("Hidden helper: not available.");
        }
    }
}
