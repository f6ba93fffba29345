namespace BelreVex.Cfe.Core.Resources
{
    /// <summary>
    /// Texts of the MercadoLibre integration task (IntegracionMercadoLibreTask): its log lines, the
    /// comments it writes to the meta orders' logs, and the fields of the emission requests it
    /// submits (CodRtaOk and CodRtaComprobanteYaEmitido are the server's answer codes, see
    /// PosErpProcessorCodes).
    /// </summary>
    internal static partial class Resources
    {
        public const string TitleStartTask = "[{0}] Inicio de la integración con MercadoLibre.";
        public const string ErrorTask = "[{0}] Error en la integración con MercadoLibre.";
        public const string TitleEndTask = "[{0}] Fin de la integración con MercadoLibre. ";
        public const string InitDateTaskEnd = "Inicio: {0:yyyy-MM-dd HH:mm:ss}. ";
        public const string PassedDateTaskEnd = "Fin: ";
        public const string ExecTimeTaskEnd = ". Duración: ";
        public const string FormatDuracionEjecucion = "{0:00}:{1:00}:{2:00}.{3:00}";
        public const string DescripcionFinalProceso = ".";
        public const string DateFormat = "yyyy-MM-dd";
        public const string HourStringFormat = "HH:mm:ss";
        public const string LocalHost = "localhost";
        public const string UsuarioSistema = global::BelreVex.Cfe.Common.Constants.UsuarioSistema;
        public const string ErrorProcesarMetaOrden = "Error al emitir el comprobante de la orden.";
        public const string InsercionInicial = "Alta de la orden descargada de MercadoLibre.";
        public const string CodRtaOk = "00";
        public const string CodRtaComprobanteYaEmitido = "94";
    }
}
