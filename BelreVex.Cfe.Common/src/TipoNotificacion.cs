namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// 0 to 4 are push notices for internal issuers, 5 to 20 are pull mirrors, and 21 works for
    /// both; new values go at the end.
    /// </summary>
    public enum TipoNotificacion
    {
        /// <summary>
        /// Notificador CfeEmitidoRechazadoDgi push que notifica reporte de CfeEmitido rechazado en caso de emisor que emite CFEs internos
        /// </summary>
        AvisoCfeEmitidoRechazadoPorDgi = 0,

        /// <summary>
        /// Notificador CfeEmitidoRechazadoReceptor push que notifica reporte de CfeEmitido rechazado en caso de emisor que emite CFEs internos
        /// </summary>
        AvisoCfeEmitidoRechazadoPorReceptor = 1,

        /// <summary>
        /// Notificador CfeRecibido push que notifica reporte de CfeRecibido para guardar el CFE recibido en caso de emisor que emite CFEs internos
        /// </summary>
        AvisoCfeRecibido = 2,

        /// <summary>
        /// Notificador CfeRecibidoAnulado push que notifica reporte de CfeRecibidoAnulado en caso de emisor que emite CFEs internos
        /// </summary>
        AvisoCfeRecibidoAnulado = 3,

        /// <summary>
        /// Notificador AvisoAlReceptorCfeEmitidoRechazadoPorDgi que notifica al receptor de CfeEmitido rechazado en caso de emisor que emite CFEs internos
        /// </summary>
        AvisoAlReceptorCfeEmitidoRechazadoPorDgi = 4,



        /// // NOTIFICADORES ESPEJO
        /// // PULL

        /// <summary>
        /// Notificador CfeEmitidoRechazadoDgi en forma Pull que notifica reporte de CfeEmitido rechazado
        /// </summary>
        CfeEmitidoRechazadoDgiPull = 5,

        /// <summary>
        /// Notificador CfeEmitidoRechazadoReceptor en forma Pull que notifica reporte de CfeEmitido rechazado 
        /// </summary>
        CfeEmitidoRechazadoReceptorPull = 6,

        /// <summary>
        /// Notificador CfeRecibido en forma Pull que notifica reporte de CfeRecibido para guardar el CFE recibido
        /// </summary>
        CfeRecibidoPull = 7,

        /// <summary>
        /// Notificador CfeRecibidoAnulado Pull que notifica reporte de CfeRecibidoAnulado 
        /// </summary>
        AnulacionCfeRecibidoPull = 8,

        /// <summary>
        /// Notificador AceptacionComercialCfeRecibido Pull que notifica reporte de CfeRecibido aceptado comercialmente
        /// </summary>
        AceptacionComercialCfeRecibidoPull = 9,

        /// <summary>
        /// Notificador AceptacionComercialGestionCfeRecibido Pull que notifica reporte de CfeRecibido aceptado comercialmente (con ventas en gestion)
        /// </summary>
        AceptacionComercialGestionCfeRecibidoPull = 10,

        /// <summary>
        /// Notificador CfeEmitido Pull que notifica reporte de CfeEmitido
        /// </summary>
        CfeEmitidoPull = 11,

        /// <summary>
        /// Notificador CfeEmitidoGestion Pull que notifica reporte de CfeEmitido con ventas en gestion
        /// </summary>
        CfeEmitidoGestionPull = 12,

        /// <summary>
        /// Notificador RechazoComercialCfeRecibido Pull que notifica reporte de CfeRecibido rechazado comercialmente
        /// </summary>
        RechazoComercialCfeRecibidoPull = 13,

        /// <summary>
        /// Notificador RechazoComercialCfeRecibidoGestion Pull que notifica reporte de CfeRecibido rechazado comercialmente (con ventas en gestion)
        /// </summary>
        RechazoComercialCfeRecibidoGestionPull = 14,

        /// <summary>
        /// Notificador CfeEmitidoAceptadoDgi Pull que notifica reporte de CfeEmitido aceptado por DGI
        /// </summary>
        CfeEmitidoAceptadoDgiPull = 15,
        /// <summary>
        /// Notificador CfeEmitidoAceptadoReceptor Pull que notifica reporte de CfeEmitido aceptado por receptor
        /// </summary>
        CfeEmitidoAceptadoReceptorPull = 16,

        /// <summary>
        /// Notificador CfeEmitidoEtiquetaAsignada Pull que notifica reporte de etiqueta de CfeEmitido asignada
        /// </summary>
        CfeEmitidoEtiquetaAsignadaPull = 17,

        /// <summary>
        /// Notificador CfeEmitidoEtiquetaRemovida Pull que notifica reporte de etiqueta de CfeEmitido removida
        /// </summary>
        CfeEmitidoEtiquetaRemovidaPull = 18,

        /// <summary>
        /// Notificador CfeRecibidoEtiquetaAsignada Pull que notifica reporte de etiqueta de CfeRecibido asignada
        /// </summary>
        CfeRecibidoEtiquetaAsignadaPull = 19,

        /// <summary>
        /// Notificador CfeRecibidoEtiquetaRemovida Pull que notifica reporte de etiqueta de CfeRecibido removida
        /// </summary>
        CfeRecibidoEtiquetaRemovidaPull = 20,

        /// <summary>
        /// Notificador AvisoCfeEmitido push o pull que notifica reporte de CfeEmitido
        /// </summary>
        AvisoCfeEmitido = 21,
    // Notification kinds 012's POS/ERP processor (PosErpProcessor) and tasks read: acknowledgements,
        // answers and resolutions of emitted and received CFEs (by DGI, RUC, receiver, supplier, sender).
        CfeAcuseEmitidoDgi = 22,
        CfeAcuseEmitidoRuc = 23,
        CfeAcuseEmitidoRucXml = 24,
        CfeAcuseRecibidoDgi = 25,
        CfeAcuseRecibidoRuc = 26,
        CfeAcuseRecibidoRucXml = 27,
        CfeResolucionEmitidoCylarix = 28,
        CfeResolucionEmitidoProveedor = 29,
        CfeResolucionEmitidoReceptor = 30,
        CfeResolucionEmitidoRemitente = 31,
        CfeResolucionRecibidoCylarix = 32,
        CfeResolucionRecibidoProveedor = 33,
        CfeResolucionRecibidoReceptor = 34,
        CfeResolucionRecibidoRemitente = 35,
        CfeRespuestaEmitidoRuc = 36,
        CfeRespuestaRecibidoRuc = 37,
        SOBRE_PENDIENTE_RECEPTOR = 38,
    }
}
