using BelreVex.Cfe.Common;

namespace GestionCFE
{
    // The portal's controllers name the same session keys under many holders. Every name of the
    // signed-in user holds Constants.SessionUsuario, every name of the chosen company's id holds
    // Constants.ViewBagIdEmpresa (the keys the login writes); the other keys are each its own.

    public static class SessionData
    {
        public const string USER = Constants.SessionUsuario;
    }

    public static class SessionVar
    {
        public const string Usuario = Constants.SessionUsuario;
        public const string IdEmpresa = Constants.ViewBagIdEmpresa;
    }

    public static class SessionVariable
    {
        public const string USUARIO = Constants.SessionUsuario;
    }

    public static class SessionHelper
    {
        public const string Usuario = Constants.SessionUsuario;
        public const string Etiqueta = "Etiqueta";
    }

    public static class SessionStateKeys
    {
        public const string Usuario = Constants.SessionUsuario;
    }

    public static class SESSION_KEYS
    {
        public const string USUARIO = Constants.SessionUsuario;
        public const string ID_EMPRESA = Constants.ViewBagIdEmpresa;
        public const string LISTADO_PRUEBAS_ARTICULO = "ListadoPruebasArticulo";
        public const string LISTADO_PRUEBAS_CI = "ListadoPruebasCi";
        public const string LISTADO_PRUEBAS_RECEPTOR_EXT = "ListadoPruebasReceptorExt";
        public const string LISTADO_PRUEBAS_RETENCION = "ListadoPruebasRetencion";
        public const string LISTADO_PRUEBAS_RUT = "ListadoPruebasRut";
    }

    public enum SessionVarsEnum
    {
        USUARIO,
        EMPRESA,
        DIASVENCERCERTIFICADO,
        FECHACERTIFICADOVENCER,
        ENVIOREPORTEDIARIOMASDEUNCERTIFICADO,
        MOSTRARAVISODIARIO,
        MOSTRARULTIMOREPORTE,
    }

    public static class ValoresSesion
    {
        public const string Login = Constants.SessionUsuario;
        public const string Empresa = Constants.ViewBagIdEmpresa;
    }

    public static class SessionConstant
    {
        public const string USUARIO = Constants.SessionUsuario;
        public const string EMPRESA_ID = Constants.ViewBagIdEmpresa;
    }

    public static class SesionBase
    {
        public const string SesionUsuario = Constants.SessionUsuario;
        public const string SesionIdEmpresa = Constants.ViewBagIdEmpresa;
        public const string RazonSocial = "RazonSocial";
    }

    public static class GlobalSession
    {
        public const string USUARIO = Constants.SessionUsuario;
        public const string EMPRESA_ID = Constants.ViewBagIdEmpresa;
        public const string RESPUESTA_CFE_EMITIDO = "RespuestaCfeEmitido";
    }

    public static class SessionKey
    {
        public const string User = Constants.SessionUsuario;
    }

    public static class SessionVariables
    {
        public const string USUARIO = Constants.SessionUsuario;
        public const string ISSUPERUSUARIO = "IsSuperUsuario";
        public const string ISTRXUSER = "IsTrxUser";
    }

    public static class SessionKeys
    {
        public const string Usuario = Constants.SessionUsuario;
        public const string RutUsuario = "RutUsuario";
    }

    public static class ConstantesSession
    {
        public const string USUARIO_UCFE = Constants.SessionUsuario;
        public const string EMPRESA_ACTIVA = Constants.ViewBagIdEmpresa;
        public const string ES_ADMINISTRADOR = "EsAdministrador";
        public const string IS_TIMBRADO_TEST = "IsTimbradoTest";
        public const string SOLO_USUARIO_COMUN = "SoloUsuarioComun";
    }

    public static class SessionVginLabels
    {
        public const string Usuario = Constants.SessionUsuario;
        public const string IdEmpresa = Constants.ViewBagIdEmpresa;
        public const string IniciosYRS = "IniciosYRS";
        public const string Exportar = "Exportar";
    }

    public static class WebConstants
    {
        public static class SessionNames
        {
            public const string Usuario = Constants.SessionUsuario;
            public const string IdEmpresa = Constants.ViewBagIdEmpresa;
        }
    }

    public static class Defines
    {
        public const string USER = Constants.SessionUsuario;
        /// <summary>The answer of an API action that succeeded.</summary>
        public const string OK = "OK";
    }

    public static class ConstantesGestion
    {
        public const string SessionUsuario = Constants.SessionUsuario;
        public const string IdEmpresa = Constants.ViewBagIdEmpresa;
        /// <summary>System parameter: when the mail inbox was last read.</summary>
        public const string TiempoLimiteLecturaDeCorreos = "TiempoLimiteLecturaDeCorreos";
        public const string FormatoFechaConHoraYSegundos = "dd/MM/yyyy HH:mm:ss";
    }

    /// <summary>Views the screens return when they fail.</summary>
    public static class ViewStrings
    {
        /// <summary>The partial shown when the user may not open the screen.</summary>
        public const string ErrorAcceso = "Error";
    }

    public static class GestionControllersConst
    {
        public const string ERROR_PAGE_PATH = "Error";
    }

    /// <summary>Document types of a receipt's customer, by their DGI codes.</summary>
    public enum TiposDocumentoCliente
    {
        RUCEM = 2,
        IDEN = 3,
        OTROS = 4,
        PASPT = 5,
        RUCBP = 6,
    }

    /// <summary>Texts of the company's validator rules as the company screen lists them.</summary>
    public static class Strings
    {
        public const string RuleDesviacion = "Desviación máxima: ";
        public const string RuleAceptacion = "Aceptación: ";
        public const string AbsolutoConSigno = " $";
        public const string PorcentajeConSigno = " %";
        public const string Rechazar = "Rechazar";
        public const string Advertir = "Advertir";
        public const string DeshabilitadaConParent = " (deshabilitada)";
    }

    public static class Consts
    {
        public const string SimboloPesos = " $";
        public const string Separator = " - ";
    }
}
