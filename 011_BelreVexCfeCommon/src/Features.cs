namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Permission codes with gaps; skipped numbers stay unused and existing values must not be
    /// renumbered.
    /// </summary>
    public enum Features
    {
        CrearUsuarios = 1,
        FEATURE_USUARIO_CLAVE_ADMIN = CrearUsuarios,
        ImportarCae = 3,
        AceptacionComercial = 4,
        ImportarSobre = 6,
        AdministrarReportes = 7,
        AnularCFE = 8,
        AltaEmpresa = 9,
        ABMEmisores = 11,
        AltaCFECFC = 12,
        ListadoCFEEmitidos = 13,
        ListadoSobresEmitidos = 14,
        ListadoCFERecibidos = 15,
        ListadoSobresRecibidos = 16,
        ListadoEmpresas = 17,
        ListadoSucursales = 18,
        ListadoCajas = 19,
        ListadoUsuarios = 20,
        UsuariosGet = ListadoUsuarios,
        ListadoEmisoresReceptores = 21,
        ListadoCAEs = 22,
        ListadoReportes = 23,
        Homologacion = 25,
        EdicionEmpresa = 26,

        ListadoParametros = 27,
        EdicionParametros = 28,

        VisualizacionEmpresa = 30,

        AdministrarEtiquetasCFEEmitidos = 31,
        ListadoEtiquetasCFEEmitidos = 32,
        ReportesCFEEmitidos = 33,

        AdministrarEtiquetasCFERecibidos = 34,
        ListadoEtiquetasCFERecibidos = 35,

        AdministrarAccionesCFEEmitidos = 36,
        AdministrarAccionesCFERecibidos = 37,

        AdministrarSistema = 38,

        AlcanceVisionEtiquetaCfeEmitidos = 39,
        AlcanceVisionEtiquetaCfeRecibidos = 40,

        ExportacionXml = 43,
        ImportacionXml = 44,

        AccionesCfeSobresEmitidos = 45,

        AdministrarExportacionMemory = 46,

        ListadoCfneRecibidos = 47,
        AltaCfneRecibido = 48,

        // Gestion de Deuda

        AdministrarClientes = 50,
        AdministrarProveedores = 51,

        AdicionalAltaCFECFC = 54,


        ListadoDeudores = 56,
        AdministrarDeudores = 57,
        EstadoDeCuenta = 58,
        AdministrarPlantillasCorreo = 59,

        AdministrarNumeracionAnulada = 60,

        ListadoRecibos = 61,
        AdministrarPlataformasPago = 62,

        ConfigurarDatosEmision = 64,

        ListadoIndicadores = 65,

        ListadoPeriodos = 66,

        ListadoClientes = 67,

        AdicionalEstadoDeCuenta = 68,

        FacturacionRecurrente = 69,

        EdicionParametrosSeguridad = 71,

        ListadoProveedores = 72,

        ActivarListaPrecios = 73,
        AdministrarDistribuidores = 74,
        ListadoListaPrecios = 75,

        ListadoLeyendasObligatorias = 77,
        AbmLeyendasObligatorias = 78,

        PlanificarEnvioDeGestionDeDeuda = 79,

        FacturacionMercadoLibre = 80,

        ListadoRecibosProveedores = 81,
        EstadoDeCuentaProveedores = 82,
        ListadoDeudaAProveedores = 83,

        ListadoBitacoraUsuario = 84,
        ListadoBitacoraRecepcion = 85,
        ListadoProductos = 86,
        AbmProductos = 87,

        AlcanceVisionSucursal = 88,

        SumpaysAutogestion = 90,
        SumpaysBeneficioFiscal = 91,
        AbmSucursales = 92,
        AbmCajas = 93,

        NotificacionesEmitidos = 94,
        NotificacionesRecibidos = 95,

        ConciliacionEmitidos = 96,
        ConciliacionRecibidos = 97,

        AbmRecibos = 98,
        AbmRecibosProveedores = 99,
        CfeAplicarFiltroUsuarioEnReportes = 100,
        CONSULTAR_CFE_RUT_PROPIO = 101,
        UsuarioAscendenciaReporte = 102,
        // The link to pay the subscription (portal 007, Utils/SGS.cs).
        NotasPagoPorSGS = 103,
        // Names the portal (007) uses for the features above.
        Comp_Consulta = ListadoCFEEmitidos,
        CFEsRecibidos = ListadoCFERecibidos,
        ConsultarCfeRecibidos = ListadoCFERecibidos,
        ListarCfeRecibidos = ListadoCFERecibidos,
        EtiquetarCfeRecibidos = AdministrarEtiquetasCFERecibidos,
        COM_ACT = AceptacionComercial,
        CFC = AltaCFECFC,
        EXPORTACION = ExportacionXml,
        ExportacionCFE = ExportacionXml,
        FAMILIA_PRODUCTOS = AbmProductos,
        EtiquetasCfesRecibidos = ListadoEtiquetasCFERecibidos,
        // The cashier's date alert toggle (portal 007, PagesController.2.cs); no feature above matches.
        ALERTACAJEROOCULTO = 104,
    }
}
