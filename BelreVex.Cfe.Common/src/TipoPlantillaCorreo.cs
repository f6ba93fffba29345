namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric template kinds.
    /// </summary>
    public enum TipoPlantillaCorreo
    {
        /// <summary>
        /// Plantilla utilizada en Comparobantes
        /// </summary>
        Comprobante = 0,
        /// <summary>
        /// Plantilla utilizada en Estados de Cuenta
        /// </summary>
        EstadoDeCuenta = 1,
        Generica = 2

    }
}
