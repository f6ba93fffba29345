namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Element names of the DGI documents that ImportacionXml reads (envelope, daily report, CFE
    /// with addendum), the text fixes it applies to them, the publication URL format and its
    /// error messages.
    /// </summary>
    internal static class ConstantesImportacion
    {
        public const string SobreXml = "EnvioCFE";
        public const string ReporteConsumo = "Reporte";
        public const string EnvioConsumo = "EnvioReporte";
        public const string CfeEmitido = "CFE_Adenda";
        public const string CfeEmitidoReporte = "CFE";
        public const string ReceptorID = "Adenda";
        public const string Signature = "Signature";
        public const string Xmlns = "xmlns";
        public const string RucEmisorReporte = "RUCEmisor";
        public const string SecuenciaEnvioReporte = "SecEnvio";
        public const string FechaResumenReporte = "FechaResumen";
        public const string FormatoFechaResumenReporte = "yyyy-MM-dd";

        /// <summary>
        /// The empty default-namespace declaration some senders leave inside signed content; it
        /// is taken out to check the signature and put back afterwards.
        /// </summary>
        public const string EmprentyNamespacePlaceHolder = " xmlns=\"\"";

        /// <summary>
        /// A CFE root without the DGI namespace gets it right after "&lt;CFE ".
        /// </summary>
        public const string CfeExtremoCierreFull = "<CFE ";
        public const string CfeReporteNms = "xmlns=\"http://cfe.dgi.gub.uy\" ";

        /// <summary>
        /// Sending mode stored for reports that came in by import (the others are WS and FT).
        /// </summary>
        public const string ModoEnvioImportacion = "IM";

        /// <summary>
        /// DGI check URL: base?RUC,type,series,number,total,dd/MM/yyyy,signature.
        /// </summary>
        public const string UrlPublicacionFormat = "{0}?{1},{2},{3},{4},{5},{6:00}/{7:00}/{8:0000},{9}";
        public const string UrlCfeTotalFormat = "{0:0.00}";

        /// <summary>
        /// Publication URL the unit tests pass; a CFE imported with it is marked as a test one.
        /// </summary>
        public const string UrlPublicacionTest = "http://127.0.0.1/test";

        public const string CampoEncabezadoIdDocSecretoProf = "Encabezado/IdDoc/SecProf";

        public const string DocumentoNoContieneElementos = "El documento no contiene elementos.";
        public const string ReporteMalFormado = "El reporte está mal formado: no tiene firma.";
        public const string NoCFE = "El documento no contiene un CFE.";
        public const string NoFirma = "El documento no está firmado.";
        public const string ErrorValidandoFirma = "La firma del documento no es válida.";
        public const string MenosDeUnaFirma = "El documento no tiene firma.";
        public const string MasDeUnaFirma = "El documento tiene más de una firma.";
        public const string NombreEmisorInvalido = "El emisor del certificado de firma no es válido.";
        public const string NumeroSerieCertificadoFirmaInvalido = "El número de serie del certificado de firma no es válido.";
        public const string ReceptorREmitenteNoCoinciden = "El receptor del CFE no coincide con la empresa.";
        public const string NoRucEmisorReporte = "El reporte no indica el RUC emisor.";
        public const string RucEmisorReporteNoCoincide = "El RUC emisor del reporte no coincide con la empresa.";
        public const string NoSecuenciaEnvioReporte = "El reporte no indica la secuencia de envío.";
        public const string SecuenciaEnvioReporteInvalida = "La secuencia de envío del reporte no es válida.";
        public const string NoFechaResumenReporte = "El reporte no indica la fecha de resumen.";
        public const string FechaResumenReporteInvalida = "La fecha de resumen del reporte no es válida.";
        public const string ErrorDeserializandoXMLAEntity = "No se pudo leer el CFE.";
        public const string NoTieneFechaFirma = "El CFE no tiene fecha de firma.";
        public const string NoExisteCalculoUi = "No existe el valor de la UI para la fecha de firma.";
        public const string NoConfiguracionValorUi = "No hay valores de la UI configurados.";
    }

    /// <summary>
    /// Settings of the XML security library. Its licence key is not part of this code.
    /// </summary>
    internal static class WebServicesConstants
    {
        public const string nativeessentiallicense = "";
    }
}
