namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Role codes start at 1; Personalizado is a custom role.
    /// </summary>
    public enum TipoUsuario
    {
        SinPermisos = 0,
        AdministradorDelSistema = 1,
        UsuarioAdministrador = AdministradorDelSistema,
        Administrador = AdministradorDelSistema,
        AdministradorDeEmpresa = 2,
        OperadorDeEmpresa = 3,
        MonitoreoDeEmpresa = 4,
        SupervisorDeEmpresa = 5,
        AceptacionComercial = 6,
        IngresoDeComprobantes = 7,
        Contador = 8,
        Cobranza = 9,
        AdministradorDeBanco = 10,
        Seguridad = 11,
        Personalizado = 12,
        Agesic = 13,
        DgiSentinel = 14,
        Consulta = 15,
        // Types the portal (007) names: a user of a UCFE installation, and the roles of its user list filter.
        Ucfe = 16,
        Cylarix = 17,
        Estandar = 18,
        AdminEmision = 19,
        ConsultaEmision = 20,
        ServicioEmision = 21,
        EmisionEws = 22,
        ConsultaEws = 23,
        ConsultaProveedor = 24,
        AdminRepresentante = 25,
        ConsRepresentante = 26,
        AdminEmisorReceptor = 27,
        // More names the portal (007) uses: the system administrator, a company administrator, a supervisor.
        SuperAdministrador = AdministradorDelSistema,
        SUPER_ADMINISTRADOR = AdministradorDelSistema,
        ADMINISTRADOR_TRX = AdministradorDelSistema,
        TipoAdministrador = AdministradorDelSistema,
        TrxAdministracion = AdministradorDelSistema,
        Master = AdministradorDelSistema,
        SysParam = AdministradorDelSistema,
        Admin = AdministradorDelSistema,
        ADMINISTRADOR_EMPRESA = AdministradorDeEmpresa,
        UsuarioClienteAdministracion = AdministradorDeEmpresa,
        USUARIO_ADM = AdministradorDeEmpresa,
        Supervisor = SupervisorDeEmpresa,
        // The server's own internal user, as the user log shows it (007 BitacoraController).
        SISTEMA_INTERNO = 28,
        // A support technician (007 PagesController).
        Tecnico = 29,
        // The user list filter's roles (007 UsuarioController), and the user with a chosen set of permissions (007 ApiUsuarioController).
        PorEmpresa = 30,
        ConsultorTrx = 31,
        AdministradorEmpresaPAE = 32,
        AdministradorEmpresaPAESub = 33,
        ConsultorEmpresasPAE = 34,
        ConsultaPrevio = 35,
        AdministradorSucursalPAE = 36,
        Desarrollador = 37,
        ConsultaVision = 38,
        ConsultorAsistidoPae = 39,
        ConsultorLimiteCredito = 40,
        USUARIO_EXTERNO = Personalizado,
        // An electronic issuer's own user (with and without a signature device), a dashboard-only user and the lead company of a group (007 HomeController, CFEEmitidosController).
        EmisorElectronico = 41,
        EmisorElectronicoSD = 42,
        UsuarioKPI = 43,
        EmpresaConductora = 44,
    }
}
