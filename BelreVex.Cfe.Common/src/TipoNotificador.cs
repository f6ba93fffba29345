namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Tipos de notificadores, en forma Push. Tipos de accion que se disparan en el raiz en forma Push.
    /// </summary>
    public enum TipoNotificador
    {
        /// <summary>
        /// Notificador CfeEmitidoRechazadoDgi push que notifica reporte de CfeEmitido rechazado (CfeEmitido rechazado por DGI - CFE Interno)
        /// </summary>
        CfeEmitidoRechazadoDgi = 0,

        /// <summary>
        /// Notificador CfeEmitidoRechazadoReceptor push que notifica reporte de CfeEmitido rechazado (CfeEmitido rechazado por Receptor - CFE Interno)
        /// </summary>
        CfeEmitidoRechazadoReceptor = 1,

        /// <summary>
        /// Notificador CfeRecibido push que notifica reporte de CfeRecibido (CfeRecibido - CFE Interno)
        /// </summary>
        CfeRecibido = 2,

        /// <summary>
        /// Notificador CfeRecibidoAnulado push que notifica reporte de CfeRecibidoAnulado (CfeRecibidoAnulado - CFE Interno)
        /// </summary>
        CfeRecibidoAnulado = 3,

        /// <summary>
        /// Notificador CfeEmitido push que notifica reporte de CfeEmitido
        /// </summary>
        CfeEmitido = 4

    }
}
