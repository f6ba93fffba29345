namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Base para todas las clases notificador TipoCfeRecibidoAnulado que se disparan en la 
    /// recepcion de un cfe recibido
    /// </summary>
    public interface INotificadorCfeRecibidoAnulado : INotificador
    {
        /// <summary>
        /// Le informa al notificador que se recibio un Aviso CFE Anulado bien formado
        /// </summary>
        /// <param name="cfe">CFE bien formado</param>
        /// <returns>true si se crea la notificacion</returns>
        ResultadoNotificacion NotificarCfeRecibidoAnulado(Entities.CfeRecibido cfe);
    }
}
