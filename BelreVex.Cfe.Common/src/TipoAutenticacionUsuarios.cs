namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric authentication source.
    /// </summary>
    public enum TipoAutenticacionUsuarios
    {
        Ucfe = 0,

        /// <summary>
        /// Autenticacion usuarios windows de AD
        /// </summary>
        Ads = 1
        ,
        // The name the portal (007 EmpresaController) uses.
        UsadoActiveDirectory = Ads,
        // The name the portal (007 EmpresaController) uses.
        ADS = Ads
    }
}
