/*
 * Maps each system-parameter property name to the key string that is stored for it. Each value is
 * the property name written in upper case with underscores. A lookup matches the stored key
 * exactly, so changing a value changes which stored parameter is read.
 */
namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Names of the system parameters (ParametroNvDeSistema) that ParametrosManager reads.
    /// </summary>
    public static class ParametrosDelSistema
    {
        /// <summary>
        /// These are plain compile-time constants, so code in other assemblies gets the value
        /// copied in when it is built and must be rebuilt if a value changes.
        /// </summary>
        public const string TieneControlesNuevos = "TIENE_CONTROLES_NUEVOS";
        public const string TieneControlesReceptor = "TIENE_CONTROLES_RECEPTOR";
        public const string TieneControlesReceptorCfeFirmados = "TIENE_CONTROLES_RECEPTOR_CFE_FIRMADOS";
        public const string TieneControlesAdicionales = "TIENE_CONTROLES_ADICIONALES";
        public const string CalculoReporteEstadoDeshabilitado = "CALCULO_REPORTE_ESTADO_DESHABILITADO";
        public const string ValidarGTINFirmados = "VALIDAR_GTIN_FIRMADOS";
        public const string MinutosCacheEstadoSituacionEmpresa = "MINUTOS_CACHE_ESTADO_SITUACION_EMPRESA";
        public const string PantallaInicial = "PANTALLA_INICIAL";
        public const string MicrosoftOauth = "MICROSOFT_OAUTH";
        public const string MercadolibreOauth = "MERCADOLIBRE_OAUTH";
        public const string OktaOauth = "OKTA_OAUTH";
        public const string PlanesConControlDeEmision = "PLANES_CON_CONTROL_DE_EMISION";
        public const string SumpaysEndpoint = "SUMPAYS_ENDPOINT";
        public const string SumpaysLinksEndpoint = "SUMPAYS_LINKS_ENDPOINT";
        public const string SumpaysSecret = "SUMPAYS_SECRET";
        public const string GeneracionAutoPassword = "GENERACION_AUTO_PASSWORD";
        public const string FechaFormato25 = "FECHA_FORMATO_25";
        public const string FechaCamposFormato25 = "FECHA_CAMPOS_FORMATO_25";
    }
}
