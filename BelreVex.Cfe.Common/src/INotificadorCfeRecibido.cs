namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Base para todas las clases notificador TipoCfeRecibido que se disparan en la 
    /// recepcion de un cfe recibido
    /// </summary>
    public interface INotificadorCfeRecibido : INotificador
    {
        /// <summary>
        /// Le informa al notificador que se recibio un CFE bien formado
        /// </summary>
        /// <param name="cfe">CFE bien formado</param>
        /// <returns>true si se crea la notificacion</returns>
        ResultadoNotificacion NotificarCfeRecibido(Entities.CfeRecibido cfe);
    }
}
