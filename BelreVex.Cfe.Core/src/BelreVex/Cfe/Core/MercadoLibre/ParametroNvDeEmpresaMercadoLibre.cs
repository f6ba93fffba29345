namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Names of the company parameters (ParametroNvDeEmpresa) of the MercadoLibre integration.
    /// </summary>
    public static class ParametroNvDeEmpresaMercadoLibre
    {
        /// <summary>
        /// The UTC date up to which the company's orders were read: EntityServices writes it when
        /// the integration is switched on, and IntegracionMercadoLibreTask moves it on.
        /// </summary>
        public const string UltimaFechaInformeDiaUtc = "FechaMercadoLibre";
    }
}
