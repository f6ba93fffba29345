namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric notification states; 0 means still queued.
    /// </summary>
    public enum EstadoNotificacion
    {
        EnCola = 0,
        Aceptada = 1,
        DescartadoPorOtraNotificacion = 2,
        DescartadoPorFaltaNotificador = 3,
        ErrorAlIntentarNotificar = 4,
        Rechazada = 5,
        // The name 007 NotificationController gives a notification that was delivered.
        Enviada = Aceptada,
    }
}
