namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Values are stored codes; new states are appended with the next number.
    /// </summary>
    public enum EstadoSobreEmitido
    {
        EnEsperaPorSobreDgi = 0,
        EnEsperaDeEnvio = 1,
        EsperandoRespuesta = 2,
        AceptadoEsperandoSegundaRespuesta = 3,
        Rechazado = 4,
        AceptadoSegundaRespuestaRecibida = 5,
        Error = 6,
        DescartadoSobreDgiRechazado = 7,
        IntentoDeEnvioSobreExcedidos = 8,
        IntentoDeEnvioSdaRtaExcedidos = 9,
        DescartadoCfesAnuladosPorDgi = 10,
        /// <summary>
        /// Reemplazado por un sobre de CFEs anulados
        /// </summary>
        Reemplazado = 11,
        /// <summary>
        /// Se forzo manualmente que se envie el sobre cambiando su estado a aceptado esperando segunda.
        /// </summary>
        ConfirmadoManualmente = 12,
        /// <summary>
        /// Se ignora para que nunca se envie
        /// </summary>
        Descartado = 13,

        NoSePudoEnviar = 14,
        Sincronizado = 15,
        Reensobrado = 16,
        NoEnviado = 17,
        TimeOutRechazado = 18,
        Listo = 19,
        Aprobado = 20,
        Procesado = 21,
        // An envelope DGI rejected for its addenda (007 SobreEmitidoController).
        RechazadoAdenda = 22,
        // An envelope DGI does not know (007 Utils/CfeEmitidoVM).
        DesconocidoEnDGI = 23,
    }
}
