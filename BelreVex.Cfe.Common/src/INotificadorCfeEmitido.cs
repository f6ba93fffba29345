namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Base para todas las clases notificador TipoCfeEmitido que se disparan en la 
    /// recepcion de un mensaje de solicitud de firma. Tanto en pull como en push
    /// </summary>
    public interface INotificadorCfeEmitido : INotificador
    {
        /// <summary>
        /// Notificador de TipoCfeEmitido que se dispara en la 
        /// recepcion de un mensaje de solicitud de firma. 
        /// </summary>
        /// <param name="cfe">CFE bien formado</param>
        /// <returns></returns>
        ResultadoNotificacion NotificarCfeEmitido(Entities.CfeEmitido cfe);
    }
}
