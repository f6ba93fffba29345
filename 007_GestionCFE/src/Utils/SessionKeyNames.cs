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

    /// <summary>What a screen shows, and the browser sends back, in place of a stored secret (as EmpresaController and SucursalController mark their passwords).</summary>
    public static class CodMasked
    {
        public const string Cod = "0c8e4b0ef74f592017ee9a36637436c3";
    }

    /// <summary>Names of company parameters (ParametroNvDeEmpresa) the screens read.</summary>
    public static class ParametroNv
    {
        /// <summary>The company's mandatory legends (the server's PARAMETRO_LEYENDAS_OBLIGATORIAS).</summary>
        public const string LEYENDAS_REQUERIDAS = "LEYENDAS_OBLIGATORIAS";
    }

    /// <summary>Session keys, view names and messages of the product families and mandatory legends screens.</summary>
    public static class Const
    {
        public const string usuario = Constants.SessionUsuario;
        public const string empresaAbonadaseleccionada = Constants.ViewBagIdEmpresa;
        public const string SIN_AUTORIZACION = "No está autorizado a realizar esta operación.";
        public const string ASSOCIATED_TREE = "FamiliaProductosArbol";
        public const string FAMILIA_PRODUCTOS_EDIT_ADD = "FamiliaProductosEditAdd";
        public const string RESULTADO = "Resultado";
        public const string RESULTADO_ELIMINAR = "ResultadoEliminar";
        public const string ERROR = "Error";
        public const string MENSAJE_NODO_RAIZ_EXISTENTE = "Ya existe una familia de productos raíz.";
    }

    public static class Parameters
    {
        public const string SessionUsuario = Constants.SessionUsuario;
    }

    public static class AppResources
    {
        /// <summary>The answer of an API request that succeeded.</summary>
        public const string RequestSuccess = "OK";
    }

    /// <summary>The envelope list's search kinds, as the screen posts them.</summary>
    public enum FilterType
    {
        FilterByFecha = 0,
        FilterByEstado = 1,
        FilterByRutReceptor = 2,
        FilterByEncolado = 3,
    }

    /// <summary>Texts of the portal's log lines.</summary>
    public static class Resources
    {
        public static class Messages
        {
            public const string Log_GestionCFE_ListaPreciosItemController_getListaPreciosItem = "ListaPreciosItemController.getListaPreciosItem lista {0} ({1}) usuario {2}";
            public const string Log_GestionCFE_ListaPreciosItemController_updateListaPreciosItem = "ListaPreciosItemController.updateListaPreciosItem item {0} usuario {1}";
            public const string Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProducto = "ListaPreciosItemController.getHistorialPrecioProducto producto {0} lista {1} usuario {2}";
            public const string Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProductoPage = "ListaPreciosItemController.getHistorialPrecioProductoPage producto {0} lista {1} usuario {2} página {3}";
            public const string Log_GestionCFE_ListaPreciosItemController_getFamiliasProductos = "ListaPreciosItemController.getFamiliasProductos empresa {0} usuario {1}";
        }
    }

    public static class ApplicationConstants
    {
        public const string User = Constants.SessionUsuario;
    }
}
