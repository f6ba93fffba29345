namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Alert steps increase toward the forced password change: 10 days, then 5, then 1.
    /// </summary>
    public enum EstadoAlertaCambioClave
    {
        /// <summary>
        /// Ninguna alerta dada al usuario.
        /// </summary>
        SinAlertar=0,

        /// <summary>
        /// Usuario ya recibió alerta a 10 dias del cambio forzado de contraseña
        /// </summary>
        Alertado10Dias = 1,

        /// <summary>
        /// Usuario ya recibió alerta a 5 dias del cambio forzado de contraseña
        /// </summary>
        Alertado5Dias = 2,
        
        /// <summary>
        /// Usuario ya recibió alerta a 1 dia del cambio forzado de contraseña
        /// </summary>
        Alertado1Dia = 3
    }
}
