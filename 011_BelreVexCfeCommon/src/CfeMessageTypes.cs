namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Message codes pair a request with its response at request plus one, e.g. 300 and 301.
    /// </summary>
    public enum CfeMessageTypes
    {
        InicioDeSesionReq = 100,
        InicioDeSesionRsp = 101,
        SolicitudDeCertificadoReq = 200,
        SolicitudDeCertificadoRsp = 201,
        SolicitudDeClaveDeCertificadoReq = 210,
        SolicitudDeClaveDeCertificadoRsp = 211,
        SolicitudDeRangoDeNumeracionReq = 220,
        SolicitudDeRangoDeNumeracionRsp = 221,
        ConsultaCaeReq = 230,
        ConsultaCaeRsp = 231,
        CargaCaeReq = 240,
        CargaCaeRsp = 241,
        EnvioDeCfeFirmadoReq = 300,
        EnvioDeCfeFirmadoRsp = 301,
        SolicitudDeFirmaDeCfeReq = 310,
        SolicitudDeFirmaDeCfeRsp = 311,
        AnulacionDeCfeReq = 320,
        AnulacionDeCfeRsp = 321,
        EnvioDeCfeFirmadoBatchReq = 330,
        EnvioDeCfeFirmadoBatchRsp = 331,
        SolicitudDeFirmaDeCfeBatchReq = 340,
        SolicitudDeFirmaDeCfeBatchRsp = 341,
        ValidarCfeReq = 350,
        ValidarCfeRsp = 351,
        ConsultaEstadoCfeReq = 360,
        ConsultaEstadoCfeRsp = 361,
        ReimpresionCfeReq = 370,
        ReimpresionCfeRsp = 371,
        AnulacionDeNumeroSinUsarReq = 380,
        AnulacionDeNumeroSinUsarRsp = 381,
        ReenvioCorreoCfeReq = 390,
        /// <summary>
        /// The response name ends in Resp, not Rsp, but the value still follows the plus-one rule.
        /// </summary>
        ReenvioCorreoCfeResp = 391,
        EnvioDeCfeRecibidoReq = 400,
        EnvioDeCfeRecibidoRsp = 401,
        NotificacionAceptacionComReq = 410,
        NotificacionAceptacionComRsp = 411,
        EnsobradoBatchReq = 500,
        EnsobradoBatchRsp = 501,
        ConsultaNotificacionDisponibleReq = 600,
        ConsultaNotificacionDisponibleRsp = 601,
        RecuperarDatosNotificacionReq = 610,
        RecuperarDatosNotificacionRsp = 611,
        DescartarNotificacionReq = 620,
        DescartarNotificacionRsp = 621,
        ConsultarSiRutEsEmisorElectronicoReq = 630,
        ConsultarSiRutEsEmisorElectronicoRsp = 631,
        ConsultaDgiDatosRutReq = 640,
        ConsultaDgiDatosRutRsp = 641,
        ConsultaDgiPorCfeRecibidoReq = 650,
        ConsultaDgiPorCfeRecibidoRsp = 651,
        ConsultaSiguienteNumeroReq = 660,
        ConsultaSiguienteNumeroRsp = 661,
        ConsultaEstadoPlataformaPagoReq = 670,
        ConsultaEstadoPlataformaPagoRsp = 671,
        EnvioBatchReq = 700,
        EnvioBatchResp = 701,
        EjecucionBatchReq = 710,
        EjecucionBatchResp = 711,
        ConsultaBatchReq = 720,
        ConsultaBatchResp = 721,
        MensajeDeReporteDeEstadoReq = 800,
        MensajeDeReporteDeEstadoRsp = 801,
        EchoTestReq = 820,
        EchoTestRsp = 821,
        /// <summary>
        /// 811 is odd and breaks the plus-one pairing; it is a standalone error message, not the
        /// reply to any request.
        /// </summary>
        MensajeDeError = 811,
        AlmacenarTransaccionTarjetaReq = 900,
        AlmacenarTransaccionTarjetaRsp = 901,
    }
}
