namespace BelreVex.Cfe.Common
{

    /// <summary>
    /// States of a received CFNE; only IngresoManual has no response tied to it.
    /// </summary>
    public enum EstadoCfneRecibido
    {
        /// <summary>
        /// CFNE ingresado manualmente en la lista de recepcion, no tiene respuesta asociada
        /// </summary>
        IngresoManual = 0,
        /// <summary>
        /// CFNE debe enviarse la respuesta
        /// </summary>
        DebeEnviarseRespuesta = 1,
        /// <summary>
        /// CFNE Respuesta enviada
        /// </summary>
        RespuestaEnviada = 2,
        /// <summary>
        /// CFNE recepcion interna
        /// </summary>
        RecepcionInterna = 3,
    }
}
