/*
 * Two enums name the steps and sub-steps of exporting and deleting a company's data. Only the
 * first member of each has an explicit value (0), and every later member takes the next integer in
 * declaration order. As a result, adding, removing or reordering a member changes the number of
 * every member after it wherever these values are kept as integers. Both enums live in
 * BelreVex.Cfe.Entities, not BelreVex.Cfe.Common.Entities, so callers need that namespace.
 */
namespace BelreVex.Cfe.Entities
{
    /// <summary>
    /// Step of the export-and-delete process of a company that left the service; the process
    /// starts at GenerarExportacionEliminacion.
    /// </summary>
    public enum EtapaExportacionEmpresa
    {
        /// <summary>
        /// Being 0, this is also what default(EtapaExportacionEmpresa) and an unset field of this
        /// type read as.
        /// </summary>
        GenerarExportacionEliminacion = 0,
        EliminacionConfigExportacionContableAgendamiento,
        EliminacionConfigParametricaBitacoraUsuario,
        EliminacionConfigParametricaSE,
        EliminacionCuentasUsuario,
        EliminacionDatosCFEManager,
        EliminacionDatosCfeEmisionCatalogo,
        EliminacionDatosCfeEmisionRCTrabajo,
        EliminacionDatosCfeRecepcionWorkflow,
        EliminacionDatosCuentaParametrica,
        EliminacionDatosLocalSecundario,
        EliminacionDifenciaMoneda,
        EliminacionDocumentosCDN,
        EliminacionDocumentosCylarix,
        EliminacionEmpresasFinalizadas,
        EliminacionPreciosCotizacion,
        EliminacionReferencias,
        EliminacionRegistrosCFELocal,
        EliminacionSobreEmitidoReferencia,
        EliminacionSoporteDocumental,
        EliminacionTablasMultiBD,
        /// <summary>
        /// Counting from 0 at the first member, this is 21, ExportacionXmlTerminar is 22 and
        /// ExportacionXmlTerminarConError is 23.
        /// </summary>
        ExportacionXmlIniciar,
        ExportacionXmlTerminar,
        ExportacionXmlTerminarConError
    }

    /// <summary>
    /// Sub-step of the deletion of a company's data.
    /// </summary>
    public enum EtapaExportacionEmpresaSecundaria
    {
        /// <summary>
        /// Also 0, so an unset sub-step reads as this member, and it shares its name with the main
        /// enum's first step.
        /// </summary>
        GenerarExportacionEliminacion = 0,
        EliminacionComprobanteProv,
        EliminacionComprobanteXDGIProv,
        EliminacionDetalleComprobanteProv,
        EliminacionDetalleComprobanteReferenciado,
        EliminacionDetalleComprobanteXDgi,
        /// <summary>
        /// This and the next member differ only in letter case, and C# treats them as two members.
        /// This one is 6 and the next is 7, counting from GenerarExportacionEliminacion = 0.
        /// </summary>
        EliminacionDetalleDGICabezales,
        EliminacionDetalleDgiCabezales,
        EliminacionDocumentoParser,
        EliminacionEmiAjustesPorRedondeo,
        EliminacionEmiDetalleComprobantesReferenciados,
        EliminacionEmiRechazosInternos,
        EliminacionEmiRechazosInternosProv,
        EliminacionEmiRechazosInternosRespuesta,
        EliminacionEmiRechazosInternosRespuestaProv,
        EliminacionEmiRespuestaDGI,
        EliminacionEmiSalidaArchivo,
        EliminacionEmiSalidaPDF,
        EliminacionEmiSalidaSafe,
        EliminacionEmiSalidaXML,
        EliminacionEmiSenales,
        EliminacionEmiSobresEmitidos,
        EliminacionEmiSobresEmitidosReferenciaCruzada,
        EliminacionEmiSolicitudesRespaldo,
        EliminacionEmisionProv,
        EliminacionEnvioCorreoDGI,
        EliminacionEnvioCorreoDGIProv,
        EliminacionEnvioCorreoDestinatario,
        EliminacionEnvioCorreoDestinatarioProv,
        EliminacionIdDocXDGIProv,
        EliminacionParserProv,
        EliminacionPrecioDTFE,
        EliminacionReferenciaComprobante,
        EliminacionReferenciaComprobanteProv,
        EliminacionReferenciaComprobanteReferenciadoProv,
        EliminacionReferenciasDeComprobantes,
        EliminacionReferenciasDeComprobantesReferenciados,
        EliminacionRespuestaDGIProv,
        EliminacionSobreEmitidos,
        EliminacionTotalDGI,
        EliminacionUsuarios,
        EliminacionValidacionCamposRCXDGIProv,
        EliminacionValidacionClienteIDDocXDGI,
        EliminacionValidacionClienteXDGI,
        EliminacionValidacionClienteXDGIProv,
        EliminacionValidacionEmailXDGIProv,
        EliminacionValidacionWorkflowXDGI,
        EliminacionValidacionWorkflowXDGIProv
    }
}
