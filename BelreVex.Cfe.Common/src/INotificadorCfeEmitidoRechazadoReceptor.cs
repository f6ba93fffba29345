namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Base para todas las clases notificador TipoCfeEmitidoRechazadoReceptor que se disparan en la 
    /// recepcion de un mensaje de solicitud de firma. Tanto en pull como en push
    /// </summary>
    public interface INotificadorCfeEmitidoRechazadoReceptor : INotificador
    {
        /// <summary>
        /// Le solicitamos al notificador que Notifique el que se rechazó el cfe emitido por parte del receptor
        /// </summary>
        /// <param name="cfe">CFE bien formado</param>
        /// <returns>true si se crea la notificacion</returns>
        ResultadoNotificacion NotificarCfeEmitidoRechazadoPorReceptor(Entities.CfeEmitido cfe);
    }
}
