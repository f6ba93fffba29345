namespace BelreVex.Cfe.Common
{

    /// <summary>
    /// Typical flow: sent to the ERP, awaiting its reply, then accepted or rejected; Anulado comes
    /// from the issuer.
    /// </summary>
    public enum EstadoCfeRecibido
    {
        /// <summary>
        /// Pendiente de enviar al ERP
        /// </summary>
        DebeSerEnviadoAlErp = 0,
        /// <summary>
        /// Enviado al erp, se espera la recepcion de la respuesta
        /// </summary>
        EnviadoAlErpSeEsperaRespuesta = 1,
        /// <summary>
        /// CFE aceptado
        /// </summary>
        Aceptado = 2,
        /// <summary>
        /// CFE rechazado
        /// </summary>
        Rechazado = 3,
        /// <summary>
        /// CFE anulado por el emisor
        /// </summary>
        Anulado = 4,
        AnuladoXReporte = 5,
        ANUNCIADO_ANULACION_RECIBIDA = 6,
        // Wholly returned: the received-CFE export filters (007 ExportacionExcelController).
        DEVOLUCIONTOTAL = 7,
        // States of a received CFE in the receiver-side DGI check that 012's POS/ERP processor (PosErpProcessor) sets and reads.
        PdteCbi = 8,
        PorConsultar = 9,
        Validado = 10,
        Cumplido = 11,
        Rechazo = 12,
    }
}
