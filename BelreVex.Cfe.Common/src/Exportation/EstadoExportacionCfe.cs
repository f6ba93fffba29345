/*
 * Export states of CFE jobs, covering progress steps, error causes and completion or delivery
 * outcomes, stored as explicit numbers 1 to 15.
 */
namespace BelreVex.Cfe.Common.Exportation
{
    /// <summary>
    /// Enumeración de estados de exportación de CFEs.
    /// </summary>
    public enum EstadoExportacionCfe
    {
        ExportandoDatos = 1,
        GenerandoArchivo = 2,
        /// <summary>
        /// Declared out of numeric order, but because the values are explicit its placement changes
        /// nothing and 7 is its stored number.
        /// </summary>
        GenerandoTabla = 7,
        Completado = 3,
        ErrorMaxLineasDetalle = 4,
        ErrorGenerico = 5,
        ErrorMaxMedioPago = 6,
        Descargado = 8,
        Finalizado = 9,
        Generado = 10,
        ExportadoPendienteDeCompletar = 11,
        ExportadoPendienteDeEnviarCorreo = 12,
        ExportadoYEnviado = 13,
        ComprobantesEMasRegistrosQueElTopeMaximo = 14,
        DetalleMedioPagoDeComprobantesSuperiorAlTopeMaximo = 15,
    }
}
