namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Formats and file names shared by the entities.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// ISO 8601 date and time, used to carry dates as text in JSON.
        /// </summary>
        public const string ISODateFormatFromDateTimeToString = "yyyy-MM-ddTHH:mm:ss";

        public const string ExtensionsXml = ".xml";

        /// <summary>Session key holding the signed-in portal user.</summary>
        public const string SessionUser = "Usuario";

        /// <summary>
        /// Names of the files attached to an asynchronous-issue notification: the request that
        /// timed out, or the one that failed.
        /// </summary>
        public const string FileNameTimeOut = "TimeOut";

        public const string FileNameError = "Error";

        /// <summary>
        /// Tokens of the accounting-export account rules (beside "&lt;CAJAOCTA&gt;"): replaced by
        /// the currency's account code and by the partner's (customer's) code.
        /// </summary>
        public const string TokenReglaMoneda = "<MONEDA>";

        public const string ReglaSocio = "<SOCIO>";

        /// <summary>
        /// ISO 3166 code of Uruguay, as DGI documents carry the receiver's country.
        /// </summary>
        public const string CodigoUruguay = "UY";

        /// <summary>
        /// Portal (007) session keys and login messages: the logged user, its permissions, the
        /// chosen installation and company, and what the login page offers to choose from.
        /// </summary>
        public const string SessionUsuario = "Usuario";
        public const string SessionPermisos = "Permisos";
        public const string InstalacionSesion = "InstalacionUcfe";
        public const string EmpresaSesion = "EmpresaSeleccionada";
        public const string ViewBagInstalacionesQuePuedeAcceder = "InstalacionesQuePuedeAcceder";
        public const string ViewBagEmpresasQuePuedeAcceder = "EmpresasQuePuedeAcceder";
        public const string ViewBagIdEmpresa = "IdEmpresa";
        public const string LoginExecutionTime = "LoginExecutionTime";
        public const string ErrorAlValidarCaptcha = "Error al validar el código de verificación.";
        public const string FaultCommunicationException = "No se pudo comunicar con el servidor UCFE.";
    }
}
