/*
 * Assigns numeric codes to request and response messages, then lays two more sets of names over
 * the same numbers. Because many names share one value, a C# switch can hold only one of them as a
 * case label, and turning a value back into a name may give any of its aliases. Compare and store
 * codes by number.
 */
namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Message codes pair a request with its response at request plus one, e.g. 300 and 301.
    /// </summary>
    public enum CfeMessageTypes
    {
        /// <summary>
        /// Each request sits on a multiple of ten, which leaves its response at plus one; e.g.
        /// ConsultaCaeReq 230 is answered by ConsultaCaeRsp 231.
        /// </summary>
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
        /// <summary>
        /// From 700 on, responses are spelled Resp (701, 711, 721) but still sit at request plus
        /// one, so code that finds a response by name suffix must accept both spellings.
        /// </summary>
        EnvioBatchReq = 700,
        EnvioBatchResp = 701,
        EjecucionBatchReq = 710,
        EjecucionBatchResp = 711,
        ConsultaBatchReq = 720,
        ConsultaBatchResp = 721,
        MensajeDeReporteDeEstadoReq = 800,
        MensajeDeReporteDeEstadoRsp = 801,
        /// <summary>
        /// EchoTest starts at 820, so 810 has no name here and MensajeDeError at 811 sits between
        /// the 800 and 820 pairs.
        /// </summary>
        EchoTestReq = 820,
        EchoTestRsp = 821,
        /// <summary>
        /// 811 is odd and breaks the plus-one pairing; it is a standalone error message, not the
        /// reply to any request.
        /// </summary>
        MensajeDeError = 811,
        AlmacenarTransaccionTarjetaReq = 900,
        AlmacenarTransaccionTarjetaRsp = 901,

        // The names 012's PosErpProcessor dispatches on: CfeNNNRequest/Response is message NNN.
        Cfe100Request = 100, Cfe200Request = 200, Cfe210Request = 210, Cfe220Request = 220, Cfe230Request = 230, Cfe240Request = 240, Cfe300Request = 300, Cfe310Request = 310, Cfe320Request = 320, Cfe330Request = 330, Cfe340Request = 340, Cfe350Request = 350, Cfe360Request = 360, Cfe370Request = 370, Cfe380Request = 380, Cfe390Request = 390, Cfe410Request = 410, Cfe500Request = 500, Cfe600Request = 600, Cfe610Request = 610, Cfe620Request = 620, Cfe630Request = 630, Cfe640Request = 640, Cfe650Request = 650, Cfe660Request = 660, Cfe670Request = 670, Cfe700Request = 700, Cfe710Request = 710, Cfe720Request = 720, Cfe800Request = 800, Cfe820Request = 820, Cfe900Request = 900,
        /// <summary>
        /// Only these three response aliases exist, each equal to a first-block response: 311 is
        /// SolicitudDeFirmaDeCfeRsp, 341 is SolicitudDeFirmaDeCfeBatchRsp and 401 is
        /// EnvioDeCfeRecibidoRsp.
        /// </summary>
        Cfe310Response = 311, Cfe341Response = 341, Cfe401Response = 401,
        /// <summary>
        /// Takes its value from MensajeDeError (811), so the two names stay equal if that code
        /// changes.
        /// </summary>
        RespuestaInternaRequest = MensajeDeError,
        // The names of PosErpProcessor's other dispatch switch, numbered as its CfeNNNRequest switch numbers the same handler;
        // the three handlers it does not number take unused codes.
        RegistroConexion = 100, SolicitudNoSoportada = 200, SolicitudCertificado = 210, SolicitudRangoCae = 220,
        /// <summary>
        /// A number in this set need not mean what it means in the first block:
        /// SolicitudNoSoportada is 200, the value of SolicitudDeCertificadoReq.
        /// </summary>
        ConsultaCaeExistente = 230, ImportacionCaeXml = 240, EnvioCfe = 300, EnvioCfeConRespuesta = 310,
        /// <summary>
        /// ConsultaEstadoCfe is 370, the value of ReimpresionCfeReq, while ConsultaCfe is 360, the
        /// value of ConsultaEstadoCfeReq. A test for one of these names also matches every other
        /// name with the same value.
        /// </summary>
        AnulacionCfe = 320, ReenvioCfe = 330, ReenvioCfeConRespuesta = 340, ConsultaCfe = 360, ConsultaEstadoCfe = 370,
        ResumenAnulaciones = 380, EstadoSobreRecibido = 401, ConfirmacionCfeRecibido = 410, ObtenerSiguienteNotificacion = 600,
        DetalleNotificacion = 610, ConfirmacionNotificacion = 620, ControlEmisor = 630, ValidacionRut = 640,
        ConsultaNotificaciones = 650, SolicitudNumeroCae = 660, ConsultaCfeEmitido = 670, AlmacenarArchivoLote = 700,
        EjecutarLote = 710, ObtenerArchivoLote = 720, ReporteEstado = 800, ControlCaja = 820, PagoTarjeta = 900,
        /// <summary>
        /// These three use 1000, 1010 and 1020, above every other code here, so no other name
        /// shares their values.
        /// </summary>
        ObtenerDatosCfe = 1000, SolicitudServicio = 1010, SeguimientoCfe = 1020,
    }
}
