namespace BelreVex.Cfe.Common.Cache
{
    /// <summary>
    /// Componentes del cache estado situacion empresa
    /// </summary>
    public enum ComponenteEstadoSituacionEmpresa
    {
        Todo = 0,

        ValorUi = 1,

        DisponibilidadFolios = 2,

        VencimientoCertificado = 3,

        UltimaLecturaCorreoIntercambio = 4,

        ReporteDelDiaAnterior = 5,

        SobresEncoladosDgi = 6,

        SobresEncoladosEmisores = 7,

        CfePendientesAprobacionComercial = 8,

        UltimaCargaPadronEmisores = 9,

        Notificaciones = 10,

        EstadoReportes = 11,

        PuntosDeEmisionConProblemas = 12,

        /// <summary>
        /// validadores de cfes habilitados
        /// </summary>
        ValidadoresHabilitados = 13,
        ErroresBitacoraDeRecepcionDiaAnterior = 14,

        /// <summary>
        /// empresa marcada en periodo de transicion y con algun validador anulado
        /// </summary>
        PeriodoTransicion = 15,
  
        PendienteCorreoIntercambio = 16,

        NoSePudoEnviarCorreoIntercambio = 17,
    }
}
