/*
 * Mail notification states: queued, sent, or discarded for one of four reasons.
 */
namespace BelreVex.Cfe.Common
{
    public enum EstadoNotificacionMail
    {
        EnCola = 0,
        Enviado = 1,
        Descartado = 2,
        DescartadoPorFaltaDestinatarios = 3,
        DescartadoPorErrorAlCrearElMensaje = 4,
        DescartadoPorErrorDireccionCorreo = 5
    }
}
