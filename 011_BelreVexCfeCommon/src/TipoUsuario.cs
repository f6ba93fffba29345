namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Role codes start at 1; Personalizado is a custom role.
    /// </summary>
    public enum TipoUsuario
    {
        SinPermisos = 0,
        AdministradorDelSistema = 1,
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
    }
}
