namespace BelreVex.Cfe.Common.Exportation
{
    /// <summary>
    /// Estados de exportacion CFE diferida.
    /// </summary>
    public enum EstadoExportacionDiferida
    {
        /// <summary>
        /// EnProgreso is 0, the default value of an unset field.
        /// </summary>
        EnProgreso,
        Transfiriendo
    }
}
