/*
 * Events that can trigger actions, with fixed codes. Code 4 is skipped, so the codes run 0-3 and
 * then 5-18, and casting 4 gives a value no member names.
 */
namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Tipos de desencadenadores de acciones
    /// </summary>
    public enum TipoDesencadenadorAccion
    {
        CfeEmitidoRechazadoDgi = 0,
        CfeEmitidoRechazadoReceptor = 1,
        CfeRecibido = 2,
        AnulacionCfeRecibido = 3,
        AceptacionComercialCfeRecibido = 5,
        AceptacionComercialGestionCfeRecibido = 6,
        /// <summary>
        /// CfeEmitido is 7, apart from the issued-CFE rejection codes 0 and 1.
        /// </summary>
        CfeEmitido = 7,
        CfeEmitidoGestion = 8,
        RechazoComercialCfeRecibido = 9,
        RechazoComercialCfeRecibidoGestion = 10,
        CfeEmitidoAceptadoDgi = 11,
        CfeEmitidoAceptadoReceptor = 12,
        CfeEmitidoEtiquetaAsignada = 13,
        CfeEmitidoEtiquetaRemovida = 14,
        CfeRecibidoEtiquetaAsignada = 15,
        CfeRecibidoEtiquetaRemovida = 16,
        Firmar = 17,
        RECIBIR_AVISO_ANULACION_RECHAZO_COMPROBANTE = 18,
    }
}
