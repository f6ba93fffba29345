/*
 * XML export states. Inicialización and Finalizado_Ok alias Pendiente and Completada, sharing
 * values 0 and 1, so a stored value cannot tell them apart.
 */
namespace BelreVex.Cfe.Common
{
    public enum EstadoExportacionXml
    {
        Pendiente = 0,
        Completada = 1,
        Error = 2,
        Reemplazada = 3,
        TransferenciaPendiente = 4,
        TransferenciaPendiente2 = 5,
        TransferenciaPendiente3 = 6
        ,
        // Stages of an export as the portal (007 ExportacionCFERecienteVm) shows them.
        Inicialización = Pendiente,
        /// <summary>
        /// The added stages take 7-10, after the transfer states.
        /// </summary>
        Exportación_Datos = 7,
        Generando_XML = 8,
        Generando_Lote = 9,
        Finalizado_Ok = Completada,
        Finalizado_Con_Advertencia_Y_Link_Descarga = 10
    }
}
