namespace BelreVex.Cfe.Common.Monitor
{
    /// <summary>
    /// Clase para definir los niveles de alertas mediante un Enum.
    /// </summary>
    public enum NivelTipoDeNotificacion
    {
        /// <summary>
        /// Informativo is 0; implicit values follow declaration order, so appending keeps existing
        /// numbers.
        /// </summary>
        Informativo,
        AlertaNivelBaja,
        AlertaNivelMedia,
        AlertaNivelAlta,
        Pendiente,
        SinMonitorear
    }
}
