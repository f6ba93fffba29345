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
        // Names 007's received-CFE screens (CfeRecibidoVM) use: received and not yet accepted, accepted, rejected (by the ERP or automatically), voided.
        Recibida = DebeSerEnviadoAlErp,
        Aceptada = Aceptado,
        RechazadaPorErp = Rechazado,
        RechazadaAutomaticamente = Rechazado,
        Anulada = Anulado,
        // The received-CFE export filters (007 ExportacionExcelController): still open (not yet sent to the ERP), or wholly returned.
        ABIERTO = DebeSerEnviadoAlErp,
        DEVOLUCIONTOTAL = 7,
    }
}
