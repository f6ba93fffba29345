namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Actividades registradas en bitacora de usuario
    /// </summary>
    public enum BitacoraUsuarioTiposEntrada
    {
        /// <summary>
        /// Codes start at 1.
        /// </summary>
        NoEspecificado = 1,
        Seguridad = 2,
        Contabilidad = 3,
        Administracion = 4,
        Homologacion = 5,
        CreacionReciboCobranza = 6,
        Modificacion = 7,
        AdministracionSistema = 8,
        CFE = 9,
        ModificadoEmpresa = 10,
        EliminacionEntidad = 11,
        Informacion = 12,
        Accion = 13,
        GralCancelacion = 14,
        DeleteEntityTxt = 15,
        Comercial = 16,
        ModificaProcesoHomologacion = 17,
        ModificaCobrador = 18,
        BorrarFacturacionRecurrentePlantilla = 19,
        AsistenteAlEmitir = 20,
        Administrar = 21,
        PasajeProcesoEstado = 22,
        // Log entries the portal (007) writes: removing a company's printed-representation template (EmpresaController), and generating a printed representation (PDFController).
        EliminarRepresentacionImpreso = 23,
        RepresentacionImpresa = 24,
        // The portal (007 EmpresaController) logs a signed tax-benefit declaration.
        MovimientoDeclaracionCumplimientoBeneficioFiscal = 25,
    }
}
