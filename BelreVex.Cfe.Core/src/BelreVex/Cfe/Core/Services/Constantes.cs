namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Constants of the services: users, currency, send mode and parameter names.
    /// </summary>
    public static class Constantes
    {
        /// <summary>Login recorded when an action has no session user.</summary>
        public const string UsuarioIndefinido = "Indefinido";
        public const string UsuarioAdministrador = "admin";
        public const string PESO_URUGUAYO = "UYU";
        /// <summary>SobreEmitido.ModoDeEnvio of envelopes sent in production (importation uses "IM").</summary>
        public const string ProduccionIndicator = "PR";
        /// <summary>Company parameter (ParametroNvDeEmpresa) holding the mandatory legends.</summary>
        public const string PARAMETRO_LEYENDAS_OBLIGATORIAS = "LEYENDAS_OBLIGATORIAS";
    }

    /// <summary>
    /// Codes of the DGI data: country of Uruguay and the VAT indicators (IndFact) of the accounting
    /// export.
    /// </summary>
    public static class DataDefs
    {
        public const string CODIGO_URUGUAY = "UY";
        public const int IVA_NO_GRAVADO = 1;
        public const int IVA_MINIMA = 2;
        public const int IVA_BASICA = 3;
        public const int IVA_NO_FACTURABLE = 6;
        public const int IVA_EXPORTACION = 10;
        public const int IVA_PERCIBIDO = 11;
        public const int IVA_SUSPENSO = 12;
    }

    /// <summary>
    /// Document types of a customer or supplier, as the DGI numbers them (TipoDocRecep).
    /// </summary>
    public enum TiposDeDocumentoCliente
    {
        RucNacional = 2,
        CedulaIdentidad = 3
    }

    /// <summary>
    /// Document types of the receiver of a CFE (TipoDocRecep).
    /// </summary>
    public enum TipoDocumentoReceptor
    {
        RUC = 2,
        CI = 3
    }

    /// <summary>
    /// Codes of the CfeMessageException that the services throw.
    /// </summary>
    public static class CfeExceptionCode
    {
        public const string TransactionError = "99";
    }

    /// <summary>
    /// Constants of the DGI answers, exports and scheduled jobs.
    /// </summary>
    public static class Consts
    {
        public const string ExpElimEc = "EC";
        public const string ExpElimEd = "ED";
        public const string ExpElimEe = "EE";
        public const string formatoFehaYMinutosVisualizacionTablas = "dd/MM/yyyy HH:mm";
        public const string formatoTiempoTrabajoPlanif = @"hh\:mm\:ss";

        public static class DGI
        {
            /// <summary>Reasons a user gives to accept the DGI's result for a CFE.</summary>
            public const string MotivoParaAceptarResultadoRechazado = "RECHAZADO";
            public const string MotivoParaAceptarResultadoAnularPorDgi = "ANULADO_POR_DGI";
            public const string MotivoParaAceptarResultadoObservadoPorDgi = "OBSERVADO_POR_DGI";
        }

        public static class UcfeHelper
        {
            /// <summary>Login recorded for actions run from the server console.</summary>
            public const string ConsoleUser = "console";
        }
    }

    /// <summary>
    /// Messages of the errors that accepting a DGI result can raise.
    /// </summary>
    public static class Errores
    {
        public const string ErrorRechazarEstaAceptado = "No se puede rechazar: el comprobante ya está aceptado.";
        public const string ErrorRechazarEstaAceptadoParaAnular = "No se puede anular: el comprobante ya está aceptado.";
        public const string ErrorRechazarEstaAnulado = "No se puede rechazar: el comprobante está anulado.";
        public const string ErrorMotivoNoValido = "El motivo indicado no es válido.";
    }

    /// <summary>
    /// Marks of the VAT inclusion in the item exports.
    /// </summary>
    public static class UcfeConstants
    {
        public const string AFECTO_IVA = "S";
        public const string NO_AFECTO_IVA = "N";
    }

    /// <summary>
    /// Names of the company parameters of the issuing assistant.
    /// </summary>
    public static class CommonConstantes
    {
        public const string ConfiguracionFacturadorParameterName = "CONFIGURACION_FACTURADOR";
        public const string YaGuardoElAsistenteAlEmitir = "YA_GUARDO_ASISTENTE_AL_EMITIR";
    }

    /// <summary>
    /// Messages of the refusals to delete a company.
    /// </summary>
    public static class StringExceptions
    {
        public const string EliminarEmpresaConUsuarioIncorrecto = "El usuario no puede eliminar la empresa.";
        public const string EliminarEmpresaNoDeshabilitadaPorSeisMeses = "La empresa debe estar deshabilitada hace al menos seis meses para eliminarla.";
    }
}
