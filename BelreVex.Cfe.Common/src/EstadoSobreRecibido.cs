namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// States with Debe still owe a response: first, second, or both.
    /// </summary>
    public enum EstadoSobreRecibido
    {
        /// <summary>
        /// Posible situacion sobre dgi recibido se debe enviar la primera respuesta
        /// </summary>
        AceptadoDebeEnviarsePrimeraRespuesta = 0,
        /// <summary>
        /// Posible situacion sobre dgi recibido se debe enviar la primera y segunda respuesta
        /// </summary>
        AceptadoDebeEnviarsePrimeraYSegundaRespuesta = 1,
        /// <summary>
        /// Posible situacion sobre dgi enviada primera respuesta esperando ERP
        /// </summary>
        AceptadoPrimeraRespuestaEnviadaEsperandoErp = 2,
        /// <summary>
        /// Posible situacion sobre dgi debe enviar la segunda respuesta
        /// </summary>
        AceptadoDebeEnviarseSegundaRespuesta = 3,
        /// <summary>
        /// Aceptado
        /// </summary>
        Aceptado = 4,
        /// <summary>
        /// Debe enviar la primera respuesta
        /// </summary>
        RechazadoDebeEnviarsePrimeraRespuesta = 5,

        Rechazado = 6,
        DescartadoCfesAnuladosPorDgi = 7,

        /// <summary>
        /// Received and queued, not yet processed.
        /// </summary>
        WaitingForProcess = 8,
        Procesado = 9,
        DGI_EN_ESPERA = 10,
        NO_NOTIFICADO = 11,
        NOTIFICADO_ENVIADO = 12,
        NOTIFICADO_NO_ENVIADO = 13,
        PROCESADO = 14,
        ANULADO = 15,
        Recibido = 16,
        EnProceso = 17,
        Dummy = 18,
        Duplicado = 19,
        ErrorEnProceso = 20,
        CFERepetido = 21,
    }
}
