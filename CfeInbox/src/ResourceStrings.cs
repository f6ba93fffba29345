// Table of the service's hidden strings (its resource file is not in these sources).
// It decodes nothing: every entry is null, so a job that needs one of these texts stops there.
namespace CfeInbox
{
    /// <summary>
    /// Texts can be requested in two ways, by a numeric id or by a named property. Both give the
    /// same null result, whatever the caller asks for.
    /// </summary>
    internal static class ResourceStrings
    {
        /// <summary>
        /// Every int is accepted, including negative or unknown ids, without any range check.
        /// Appending the null result to a string with + counts as appending nothing, but using it
        /// as the format of string.Format throws ArgumentNullException.
        /// </summary>
        public static string Get(int id) { return null; }
        public static string GetString(int id) { return null; }

        /// <summary>
        /// Each property is an expression-bodied getter that is evaluated again on every read. None
        /// of them caches a value or touches shared state, so reading them has no side effects and
        /// the order of reads does not matter.
        /// </summary>
        public static string Argument_Adenda => null;
        public static string Argument_Data => null;
        public static string Argument_Modalidad => null;
        public static string Argument_NumeroCaja => null;
        public static string Argument_SerieNumeroCfe_Numero => null;
        public static string Argument_SerieNumeroCfe_Serie => null;
        public static string Argument_SerieNumeroCfe_TipoCfe => null;
        /// <summary>
        /// With the == operator, a null value is equal only to another null. No non-null text read
        /// from a request or a setting can therefore match any of these constants.
        /// </summary>
        public static string Const_ConsultarEstadoCfe => null;
        public static string Const_ConsultarEstadoCfeSerieNumero => null;
        public static string Const_EstadoConexion => null;
        public static string Const_LcFalse => null;
        public static string Const_LcTrue => null;
        public static string Const_SiguienteFolioCfe => null;
        public static string Const_Vacio => null;
        public static string Error_ConsultarCfe => null;
        public static string Error_ConsultarEstadoConexion => null;
        public static string Error_EmisorNoIniciado => null;
        public static string Error_FaltaArgumentos_Data => null;
        public static string Error_FaltaArgumentos_NumeroCaja => null;
        public static string Error_FaltaArgumentos_SerieNumeroCfe_Numero => null;
        public static string Error_FaltaArgumentos_SerieNumeroCfe_Serie => null;
        public static string Error_FaltaArgumentos_SerieNumeroCfe_TipoCfe => null;
        public static string Error_FirmarYEnviarXmlCfe => null;
        public static string Error_SerieNro_NroComprobanteInvalido => null;
        public static string Error_SerieNumeroCfe_TipoCfeInvalido => null;
        public static string Error_SiguienteFolioCfeAEmplear => null;
        public static string Error_SiguienteFolioCfeAEmplearExcepcion => null;
        public static string Error_TraceStr => null;
        public static string LogEvent_DespacharCFE => null;
        /// <summary>
        /// Like the other names ending in Template, this value is null. Passing it as a format to
        /// string.Format throws ArgumentNullException instead of producing text.
        /// </summary>
        public static string LogEvent_DespacharCFE_ResultadoTemplate => null;
        public static string LogEvent_InternarConsultarCfe => null;
        public static string LogEvent_InternarConsultarCfeDesdeSerieNumero => null;
        public static string LogEvent_InternarFirmarYEnviarXmlCfe => null;
        public static string LogEvent_InternarObtenerEstadoConexion => null;
        public static string LogEvent_InternarObtenerSiguienteFolioCfeAEmplear => null;
        public static string LogEvent_InterpretarEstadoCfe => null;
        public static string LogEvent_Trace => null;
        public static string LogEvent_TraceConsultarCfe => null;
        public static string LogEvent_TraceObtenerEstadoConexion => null;
        public static string LogEvent_TraceSiguienteFolioCfeAEmplear => null;
        public static string ObtenerEstadoConexionTemplate => null;
        /// <summary>
        /// Every Protocol_ name is null. A comparison of a non-null field name against any of them
        /// with == gives false, so no name is recognized through them.
        /// </summary>
        public static string Protocol_Autorizacion => null;
        public static string Protocol_CausalCaeEsp => null;
        public static string Protocol_CodigoRespuesta => null;
        public static string Protocol_CodigoSeguridad => null;
        public static string Protocol_DatosQr => null;
        public static string Protocol_Desde => null;
        public static string Protocol_FechaFirma => null;
        public static string Protocol_Guid => null;
        public static string Protocol_Hasta => null;
        public static string Protocol_Mensaje => null;
        public static string Protocol_MensajeError => null;
        public static string Protocol_Numero => null;
        public static string Protocol_PendienteDeEnvio => null;
        public static string Protocol_Serie => null;
        public static string Protocol_TipoCaeEspecial => null;
        public static string Protocol_TipoCfe => null;
        public static string Protocol_Vencimiento => null;
        public static string Protocol_Xml => null;
        /// <summary>
        /// Each result code is null as well. A null code is only equal to another null, so checking
        /// a received code against ResultCode_OK succeeds only when the code itself is null.
        /// </summary>
        public static string ResultCode_FiscalReserved => null;
        public static string ResultCode_OK => null;
        public static string SiguienteFolioCfeAEmplearTemplate => null;
        public static string Warning_ThreadPoolBusy => null;
    }
}
