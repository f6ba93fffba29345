using System;

namespace BelreVex.Cfe.Common.Inbox
{
    /// <summary>
    /// Message types of the requests sent to UCFE (RequerimientoParaUcfe.TipoMensaje).
    /// </summary>
    public static class MensajeIda
    {
        /// <summary>Request to sign and emit one CFE (310), as the portal's emissions send it.</summary>
        public const int MsjReqCfe = (int)CfeMessageTypes.SolicitudDeFirmaDeCfeReq;

        /// <summary>
        /// The contingency-emission request: no file gives its message type, so a request of this
        /// kind stops here.
        /// </summary>
        public static int MsjReqCfee
        {
            get { throw new NotSupportedException("El tipo de mensaje de la emisión de contingencia no está en esta instalación."); }
        }
    }

    /// <summary>
    /// Message types of UCFE's replies (RespuestaDeUcfe.TipoMensaje): the request's type plus one.
    /// </summary>
    public static class MensajeVuelta
    {
        public const int MsjRtaReqCfe = (int)CfeMessageTypes.SolicitudDeFirmaDeCfeRsp;

        public static int MsjRtaReqCfee
        {
            get { throw new NotSupportedException("El tipo de mensaje de la emisión de contingencia no está en esta instalación."); }
        }
    }

    /// <summary>
    /// The two reply codes (RespuestaDeUcfe.CodRta) of an accepted emission: the server answers a
    /// signed CFE with "00", and with "99" when its envelope is still queued for DGI (012
    /// PosErpProcessor); the portal's emission takes both as accepted (007 CFEManager).
    /// </summary>
    public static class ResultadoUcfe
    {
        public const string Aprobado10 = "00";
        public const string Aprobado20 = "99";
    }

    /// <summary>The same two accepted reply codes under the names the portal's homologation screen reads (007 HomologacionController).</summary>
    public static class CodRespuestaDeUcfe
    {
        public const string ProcesadoOk = ResultadoUcfe.Aprobado10;
        public const string ProcesadoPeroDocumentoConError = ResultadoUcfe.Aprobado20;
    }
}
