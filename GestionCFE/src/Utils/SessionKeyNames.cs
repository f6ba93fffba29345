/*
 * Gives each controller its own holder of session keys, texts and codes. A write under one holder
 * and a read under another meet on one entry whenever both constants point to
 * Constants.SessionUsuario or Constants.ViewBagIdEmpresa. Every value is a compile-time constant,
 * so it is copied into each assembly that uses it, and changing one here needs those callers
 * rebuilt. Beside session keys, the holders carry view names, log formats, file names, currency
 * codes, DGI document codes and the enums that forms post as numbers.
 */
using BelreVex.Cfe.Common;

namespace GestionCFE
{
    // The portal's controllers name the same session keys under many holders. Every name of the
    // signed-in user holds Constants.SessionUsuario, every name of the chosen company's id holds
    // Constants.ViewBagIdEmpresa (the keys the login writes); the other keys are each its own.

    public static class SessionData
    {
        /// <summary>
        /// Session[SessionData.USER] and Session[Constants.SessionUsuario] reach one entry, which
        /// Autorizador casts to Usuario with as. An object stored there that is not a Usuario makes
        /// those checks see no user, so they deny access or throw UnauthorizedAccessException.
        /// </summary>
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
        /// <summary>
        /// Etiqueta is a key of its own, apart from the login's. Reading it before anything has
        /// been stored under it gives null from the session.
        /// </summary>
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
        /// <summary>
        /// Each LISTADO_PRUEBAS key names a separate session entry, one per kind of test list
        /// (items, identity cards, foreign receivers, retentions, RUTs). If two kinds shared a key,
        /// storing one list would replace the other.
        /// </summary>
        public const string LISTADO_PRUEBAS_ARTICULO = "ListadoPruebasArticulo";
        public const string LISTADO_PRUEBAS_CI = "ListadoPruebasCi";
        public const string LISTADO_PRUEBAS_RECEPTOR_EXT = "ListadoPruebasReceptorExt";
        public const string LISTADO_PRUEBAS_RETENCION = "ListadoPruebasRetencion";
        public const string LISTADO_PRUEBAS_RUT = "ListadoPruebasRut";
    }

    /// <summary>
    /// Members take the codes 0 to 6 in the order written: USUARIO is 0, EMPRESA 1 and so on, up to
    /// MOSTRARULTIMOREPORTE at 6. Inserting or reordering members shifts every later code, so a
    /// code stored or posted earlier would then name another member.
    /// </summary>
    public enum SessionVarsEnum
    {
        /// <summary>
        /// USUARIO here is a plain enum member with code 0, and it shares no value with the string
        /// session keys of the classes around it.
        /// </summary>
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
        /// <summary>
        /// Login holds the user key, not a login name. Session[ValoresSesion.Login] gives the whole
        /// object the login stored as the user, which Autorizador reads as a Usuario.
        /// </summary>
        public const string Login = Constants.SessionUsuario;
        public const string Empresa = Constants.ViewBagIdEmpresa;
    }

    /// <summary>Session keys of the XML export screen (ExportarCFEController), the mark that stands for a stored password there, and its error answer.</summary>
    public static class Constante
    {
        public const string SesionUsuario = Constants.SessionUsuario;
        public const string SesionIdEmpresa = Constants.ViewBagIdEmpresa;
        /// <summary>
        /// A form shows this mark and the browser sends it back, and it only works if the text
        /// shown and the text it is compared with on post stay exactly the same.
        /// </summary>
        public const string PasswordReplacement = "********";
        /// <summary>
        /// Same text as Constants.ERROR_VALUE, so comparing an answer with either constant gives
        /// the same result.
        /// </summary>
        public const string Error = Constants.ERROR_VALUE;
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
        /// <summary>
        /// GestionCFE.SessionKey is a different class from Common.SesionKey, which is spelled with
        /// one s less and lives in another namespace; each use resolves by its exact spelling and
        /// namespace.
        /// </summary>
        public const string User = Constants.SessionUsuario;
    }

    public static class SessionVariables
    {
        public const string USUARIO = Constants.SessionUsuario;
        /// <summary>
        /// IsSuperUsuario and IsTrxUser are flags under their own keys. A missing entry reads as
        /// null, and unboxing null straight to bool throws NullReferenceException, so a reader must
        /// allow for the flag not being set yet.
        /// </summary>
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
        /// <summary>
        /// ES_ADMINISTRADOR, IS_TIMBRADO_TEST and SOLO_USUARIO_COMUN live under their own keys.
        /// Autorizador's role and company checks read Usuario.Tipo from the user entry and not
        /// these flags.
        /// </summary>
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
        /// <summary>
        /// Nested class, reached as WebConstants.SessionNames.Usuario and
        /// WebConstants.SessionNames.IdEmpresa.
        /// </summary>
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
        /// <summary>
        /// Day first, then month, then year, with a 24-hour clock and seconds. In .NET custom
        /// formats '/' stands for the culture's date separator, so the printed text depends on the
        /// current culture unless an invariant culture is passed.
        /// </summary>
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
        /// <summary>
        /// Holds the text "Error", the same as ViewStrings.ErrorAcceso, Vocabulario.MENSAJE_ERROR
        /// and ErrorHelper.GetDefaultError, so a view lookup by any of them resolves to the same
        /// name.
        /// </summary>
        public const string ERROR_PAGE_PATH = "Error";
    }

    /// <summary>Document types of a receipt's customer, by their DGI codes.</summary>
    public enum TiposDocumentoCliente
    {
        /// <summary>
        /// Members carry the DGI codes themselves: (int)RUCEM is 2 and (int)IDEN is 3, the codes
        /// that Constantes writes as the strings "2" and "3" for RUT and identity card. Casting a
        /// code with no member, such as 7, gives an enum value whose ToString is "7".
        /// </summary>
        RUCEM = 2,
        IDEN = 3,
        OTROS = 4,
        PASPT = 5,
        RUCBP = 6,
    }

    /// <summary>Texts of the company's validator rules as the company screen lists them.</summary>
    public static class Strings
    {
        /// <summary>
        /// Labels end with a space and suffixes start with one, so plain concatenation needs no
        /// extra spacing: "Desviación máxima: " + "5" + " %" gives "Desviación máxima: 5 %".
        /// </summary>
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
        /// <summary>
        /// Separator has a space on each side, so "A" + Separator + "B" gives "A - B"; SimboloPesos
        /// leads with a space, as Strings.AbsolutoConSigno does.
        /// </summary>
        public const string Separator = " - ";
        /// <summary>Session keys of the home page: the login's user and company id (portal).</summary>
        public const string Session_User = Constants.SessionUsuario;
        public const string Session_EmpresaCodigo = Constants.ViewBagIdEmpresa;
        public const string MensajeErrorGeneral = "Ocurrió un error inesperado.";
    }

    /// <summary>What a screen shows, and the browser sends back, in place of a stored secret (the mark SucursalController gives its passwords).</summary>
    public static class CodMasked
    {
        /// <summary>
        /// The mark is matched as exact text, so the value put in a secret's field and the value a
        /// post is compared with must both be this same constant.
        /// </summary>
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
        /// <summary>
        /// MVC finds a view by this exact name, so each view-name constant must match its view
        /// file's name; renaming one without the other makes the lookup fail.
        /// </summary>
        public const string ASSOCIATED_TREE = "FamiliaProductosArbol";
        public const string FAMILIA_PRODUCTOS_EDIT_ADD = "FamiliaProductosEditAdd";
        public const string RESULTADO = "Resultado";
        public const string RESULTADO_ELIMINAR = "ResultadoEliminar";
        public const string ERROR = "Error";
        /// <summary>
        /// The answer when a second root family is asked for: the family tree has at most one root.
        /// </summary>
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
        /// <summary>
        /// Codes are fixed by their explicit values, so a posted 2 means FilterByRutReceptor.
        /// Reordering the members changes nothing, but changing a number changes what a posted code
        /// means.
        /// </summary>
        FilterByFecha = 0,
        FilterByEstado = 1,
        FilterByRutReceptor = 2,
        FilterByEncolado = 3,
    }

    /// <summary>Texts of the portal's log lines.</summary>
    public static class Resources
    {
        /// <summary>Spreadsheet downloads of ExportCSVController: session keys, log lines, column settings (by report type) and file names.</summary>
        public const string SessionKeyForUsuario = Constants.SessionUsuario;
        /// <summary>
        /// Holds the company-id key Constants.ViewBagIdEmpresa, so it reads the entry the login
        /// writes for the chosen company.
        /// </summary>
        public const string SessionRoundingValue = Constants.ViewBagIdEmpresa;
        /// <summary>
        /// Year, month and day joined by '-', which .NET custom formats print literally, so the
        /// result does not depend on the culture's date separator.
        /// </summary>
        public const string FormatDateyMDash = "yyyy-MM-dd";
        /// <summary>
        /// Matches one character that is neither a word character (a letter of any alphabet, a
        /// digit or an underscore in .NET), a hyphen nor a space. Replacing each match with an
        /// empty string turns "Caja &amp; Cía./2" into "Caja  Cía2", keeping both spaces and the
        /// accented letter. RegularExpressionsUtil.NoAlphanumericNoGuion removes those too.
        /// </summary>
        public const string RegExpNombreArchivo = @"[^\w\- ]";
        /// <summary>
        /// Formats for string.Format. In the Excel lines {0} is the user; in the two
        /// account-statement lines {0} is the client or supplier, {1} the text after "en" and {2}
        /// the user. Passing fewer arguments than the highest index throws FormatException.
        /// </summary>
        public const string MensajeUsuarioExportaExcelCfeRecibidos = "Exportar a Excel CFE recibidos. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelSobreEmitidos = "Exportar a Excel sobres emitidos. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelSobreRecibidos = "Exportar a Excel sobres recibidos. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelEmisorReceptor = "Exportar a Excel emisores/receptores. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelCae = "Exportar a Excel CAE. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelRangoCae = "Exportar a Excel rangos de CAE. Usuario: {0}.";
        public const string MensajeUsuarioExportaExcelReporteDiario = "Exportar a Excel reportes diarios. Usuario: {0}.";
        public const string MensajeUsuarioExportaEstadoCuenta = "Exportar estado de cuenta del cliente {0} en {1}. Usuario: {2}.";
        public const string MensajeUsuarioExportaExcelEstadoCuenta = "Exportar estado de cuenta del proveedor {0} en {1}. Usuario: {2}.";
        /// <summary>
        /// Each CnfExportExcelColumnas constant names the setting that lists the columns of one
        /// report type, so each download keeps its own column set.
        /// </summary>
        public const string CnfExportExcelColumnasSobreEmitidos = "SobresEmitidosColumnasReporte";
        public const string CnfExportExcelColumnasSobreRecibidos = "SobresRecibidosColumnasReporte";
        public const string CnfExportExcelColumnasEmisorReceptor = "EmisorReceptorColumnasReporte";
        public const string CnfExportExcelColumnasCae = "CaeColumnasReporte";
        public const string CnfExportExcelColumnasRangoCae = "RangoCaeColumnasReporte";
        public const string CnfExportExcelColumnasReporteDiario = "ReporteDiarioColumnasReporte";
        public const string NombreArchivoExportacionCfeProcesados = "CfeRecibidos";
        public const string NombreArchivoExportacionSobresEmitidos = "SobresEmitidos";
        public const string NombreArchivoExportacionSobresRecibidos = "SobresRecibidos";
        public const string NombreArchivoExportacionEmisorReceptor = "EmisoresReceptores";
        public const string NombreArchivoExportacionCae = "CAE";
        public const string NombreArchivoExportacionRangoCae = "RangosCAE";
        public const string NombreArchivoExportacionReporteDiario = "ReportesDiarios";
        /// <summary>
        /// The account-statement bases end with an underscore so a name can follow, and
        /// NombreArchivoExportacionEstadoCuentaDespuesRazonSocial then adds two more parts. For
        /// example, "EstadoCuenta_" + "Caja" + string.Format("_{0}_{1}", "X", "Y") gives
        /// "EstadoCuenta_Caja_X_Y".
        /// </summary>
        public const string NombreArchivoExportacionEstadoCuenta = "EstadoCuenta_";
        public const string NombreArchivoExportacionCtaCteProveedor = "CuentaCorrienteProveedor_";
        public const string NombreArchivoExportacionEstadoCuentaDespuesRazonSocial = "_{0}_{1}";

        /// <summary>The currencies the portal offers, by their ISO 4217 codes.</summary>
        public static class Generales
        {
            /// <summary>
            /// Each constant's value is its own name, so Generales.USD is "USD". The list also
            /// holds codes that are not spendable money, such as the gold unit XAU and the testing
            /// code XTS.
            /// </summary>
            public const string AED = "AED";
            public const string AFN = "AFN";
            public const string ALL = "ALL";
            public const string AMD = "AMD";
            public const string ANG = "ANG";
            public const string AOA = "AOA";
            public const string ARS = "ARS";
            public const string AUD = "AUD";
            public const string AZN = "AZN";
            public const string BAM = "BAM";
            public const string BBD = "BBD";
            public const string BDT = "BDT";
            public const string BGN = "BGN";
            public const string BHD = "BHD";
            public const string BIF = "BIF";
            public const string BMD = "BMD";
            public const string BND = "BND";
            public const string BOB = "BOB";
            public const string BRL = "BRL";
            public const string BSD = "BSD";
            public const string BTN = "BTN";
            public const string BWP = "BWP";
            public const string BYN = "BYN";
            public const string BZD = "BZD";
            public const string CAD = "CAD";
            public const string CDF = "CDF";
            public const string CHF = "CHF";
            public const string CLF = "CLF";
            public const string CLP = "CLP";
            public const string CNY = "CNY";
            public const string COP = "COP";
            public const string CRC = "CRC";
            public const string CUC = "CUC";
            public const string CUP = "CUP";
            public const string CVE = "CVE";
            public const string CZK = "CZK";
            public const string DJF = "DJF";
            public const string DKK = "DKK";
            public const string DOP = "DOP";
            public const string DZD = "DZD";
            public const string EGP = "EGP";
            public const string ERN = "ERN";
            public const string ETB = "ETB";
            public const string EUR = "EUR";
            public const string FJD = "FJD";
            public const string FKP = "FKP";
            public const string GBP = "GBP";
            public const string GEL = "GEL";
            public const string GHS = "GHS";
            public const string GIP = "GIP";
            public const string GMD = "GMD";
            public const string GNF = "GNF";
            public const string GTQ = "GTQ";
            public const string GYD = "GYD";
            public const string HKD = "HKD";
            public const string HNL = "HNL";
            public const string HTG = "HTG";
            public const string HUF = "HUF";
            public const string IDR = "IDR";
            public const string ILS = "ILS";
            public const string INR = "INR";
            public const string IQD = "IQD";
            public const string IRR = "IRR";
            public const string ISK = "ISK";
            public const string JMD = "JMD";
            public const string JOD = "JOD";
            public const string JPY = "JPY";
            public const string KES = "KES";
            public const string KGS = "KGS";
            public const string KHR = "KHR";
            public const string KMF = "KMF";
            public const string KPW = "KPW";
            public const string KRW = "KRW";
            public const string KWD = "KWD";
            public const string KYD = "KYD";
            public const string KZT = "KZT";
            public const string LAK = "LAK";
            public const string LBP = "LBP";
            public const string LKR = "LKR";
            public const string LRD = "LRD";
            public const string LSL = "LSL";
            public const string LYD = "LYD";
            public const string MAD = "MAD";
            public const string MDL = "MDL";
            public const string MGA = "MGA";
            public const string MKD = "MKD";
            public const string MMK = "MMK";
            public const string MNT = "MNT";
            public const string MOP = "MOP";
            public const string MRU = "MRU";
            public const string MUR = "MUR";
            public const string MVR = "MVR";
            public const string MWK = "MWK";
            public const string MXN = "MXN";
            public const string MYR = "MYR";
            public const string MZN = "MZN";
            public const string NAD = "NAD";
            public const string NGN = "NGN";
            public const string NIO = "NIO";
            public const string NOK = "NOK";
            public const string NPR = "NPR";
            public const string NZD = "NZD";
            public const string OMR = "OMR";
            public const string PAB = "PAB";
            public const string PEN = "PEN";
            public const string PGK = "PGK";
            public const string PHP = "PHP";
            public const string PKR = "PKR";
            public const string PLN = "PLN";
            public const string PYG = "PYG";
            public const string QAR = "QAR";
            public const string RON = "RON";
            public const string RSD = "RSD";
            public const string RUB = "RUB";
            public const string RWF = "RWF";
            public const string SAR = "SAR";
            public const string SBD = "SBD";
            public const string SCR = "SCR";
            public const string SDG = "SDG";
            public const string SEK = "SEK";
            public const string SGD = "SGD";
            public const string SHP = "SHP";
            public const string SLL = "SLL";
            public const string SOS = "SOS";
            public const string SRD = "SRD";
            public const string SSP = "SSP";
            public const string STN = "STN";
            public const string SVC = "SVC";
            public const string SYP = "SYP";
            public const string SZL = "SZL";
            public const string THB = "THB";
            public const string TJS = "TJS";
            public const string TMT = "TMT";
            public const string TND = "TND";
            public const string TOP = "TOP";
            public const string TRY = "TRY";
            public const string TTD = "TTD";
            public const string TWD = "TWD";
            public const string TZS = "TZS";
            public const string UAH = "UAH";
            public const string UGX = "UGX";
            public const string USD = "USD";
            public const string USN = "USN";
            public const string UYI = "UYI";
            /// <summary>
            /// Same text as Constantes.MONEDA_DEFECTO, the currency a document is in when it names
            /// none.
            /// </summary>
            public const string UYU = "UYU";
            public const string UYW = "UYW";
            public const string UZS = "UZS";
            public const string VES = "VES";
            public const string VND = "VND";
            public const string VUV = "VUV";
            public const string WST = "WST";
            public const string XAF = "XAF";
            public const string XAG = "XAG";
            public const string XAU = "XAU";
            public const string XBA = "XBA";
            public const string XBB = "XBB";
            public const string XBC = "XBC";
            public const string XBD = "XBD";
            public const string XCD = "XCD";
            public const string XCG = "XCG";
            public const string XDR = "XDR";
            public const string XOF = "XOF";
            public const string XPD = "XPD";
            public const string XPF = "XPF";
            public const string XPT = "XPT";
            public const string XTS = "XTS";
            public const string XXX = "XXX";
            public const string YER = "YER";
            public const string ZAR = "ZAR";
            public const string ZMW = "ZMW";
            public const string ZWL = "ZWL";
        }

        public static class LogControllerEventos
        {
            public const string LogEventoFeedErrorAlListarEventos = "LogEventoFeedErrorAlListarEventos";
            /// <summary>
            /// LogEventoFeedErrorAlListarEventos takes no argument, while LogListadoMonedas needs
            /// one, for {0}.
            /// </summary>
            public const string LogListadoMonedas = "LogListadoMonedas {0}";
        }

        public static class Resource
        {
            /// <summary>What a log line shows where there is no value.</summary>
            public const string sinDatos = "(sin datos)";
        }

        public static class Messages
        {
            public const string Log_GestionCFE_ListaPreciosItemController_getListaPreciosItem = "ListaPreciosItemController.getListaPreciosItem lista {0} ({1}) usuario {2}";
            public const string Log_GestionCFE_ListaPreciosItemController_updateListaPreciosItem = "ListaPreciosItemController.updateListaPreciosItem item {0} usuario {1}";
            public const string Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProducto = "ListaPreciosItemController.getHistorialPrecioProducto producto {0} lista {1} usuario {2}";
            /// <summary>
            /// Each log format names the controller action it logs, then its arguments in order.
            /// Here {0} is the product, {1} the list, {2} the user and {3} the page, so four
            /// arguments are needed.
            /// </summary>
            public const string Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProductoPage = "ListaPreciosItemController.getHistorialPrecioProductoPage producto {0} lista {1} usuario {2} página {3}";
            public const string Log_GestionCFE_ListaPreciosItemController_getFamiliasProductos = "ListaPreciosItemController.getFamiliasProductos empresa {0} usuario {1}";
        }
        /// <summary>The report downloads of PDFController (portal): the not-allowed answer and its file name, report titles (a format taking the two dates) and the date format.</summary>
        public const string NoAutorizado1 = "No está autorizado a descargar reportes.";
        /// <summary>
        /// The file name under which the not-allowed answer is downloaded in place of a report.
        /// </summary>
        public const string TXT_UTF8 = "NoAutorizado.txt";
        public const string Reporte_de_Totales_por_fecha_de_emisión = "Reporte de totales por fecha de emisión";
        public const string Reporte_Resumen_de_Totales_por_fecha_de_emisión = "Reporte resumen de totales por fecha de emisión";
        public const string Reporte_de_Totales_por_Fecha_del_comprobante = "Reporte de totales por fecha del comprobante";
        public const string Reporte_Resumen_de_Totales_por_Fecha_del_comprobante = "Reporte resumen de totales por fecha del comprobante";
        public const string Reporte_de_Totales_de_comprobantes_recibidos_por_Mandante = "Reporte de totales de comprobantes recibidos por mandante";
        /// <summary>
        /// The currency suffixes begin with a space, so a base title + Moneda_Pesos +
        /// string.Format(de_entre_las_fechas, a, b) reads "Reporte de totales por fecha de emisión
        /// en pesos entre el a y el b".
        /// </summary>
        public const string Moneda_Pesos = " en pesos";
        public const string Moneda_Dolar = " en dólares";
        public const string Moneda_TipoCambioFiscal = " en pesos al tipo de cambio fiscal";
        public const string de_entre_las_fechas = " entre el {0} y el {1}";
        /// <summary>
        /// Day/month/year for the dates in those titles; as in any .NET custom format, '/' becomes
        /// the current culture's date separator.
        /// </summary>
        public const string formato_fecha_corta = "dd/MM/yyyy";
        /// <summary>
        /// These two titles already hold both date placeholders, so they are formatted directly
        /// with the two dates and take no de_entre_las_fechas suffix.
        /// </summary>
        public const string ReporteResguardosTituloDescargarReporteResguardos = "Reporte de resguardos entre el {0} y el {1}";
        public const string ReporteMisanexTituloDescargarReporteResguardos = "Reporte de servicios Misanex entre el {0} y el {1}";
    }

    public static class ApplicationConstants
    {
        public const string User = Constants.SessionUsuario;
    }

    public static class CfeConstants
    {
        /// <summary>The answer when a product family was moved under another.</summary>
        public const string MENSAJE_CONFIRMA_MOVER_NODO = "La familia de productos se movió correctamente.";
    }

    /// <summary>Texts and views of the issued-CFE screen (PagesController).</summary>
    public static class Vocabulario
    {
        /// <summary>
        /// {0} is the tag searched and {1} the user, so two arguments are needed.
        /// </summary>
        public const string BUSQUEDA_CFES_X_ID_ETIQUETA = "Búsqueda de CFE por etiqueta {0}, usuario {1}";
        /// <summary>The columns the issued-CFE grid shows when the system sets none.</summary>
        public const string CONFIGURACION_CFE_EMITIDOS_DEFECTO = "";
        public const string MENSAJE_ERROR = "Error";
    }

    /// <summary>Names of user and system parameters the screens read.</summary>
    public static class ConstantesParametrosNvDeUsuario
    {
        public const string CONSULTAS_CFE = "CONSULTAS_CFE";
        /// <summary>
        /// Each parameter name equals its constant's name, so a user's stored value is found by
        /// this exact text.
        /// </summary>
        public const string CANTIDAD_ELEMENTOS_MOSTRAR_PANTALLA_COMPROBANTES = "CANTIDAD_ELEMENTOS_MOSTRAR_PANTALLA_COMPROBANTES";
    }

    public static class ConstantesParametrosNvDeSistema
    {
        /// <summary>
        /// A system-wide parameter, looked up apart from the per-user ones;
        /// Vocabulario.CONFIGURACION_CFE_EMITIDOS_DEFECTO gives the grid's columns when the system
        /// sets none.
        /// </summary>
        public const string CONFIGURACION_CFE_EMITIDOS = "CONFIGURACION_CFE_EMITIDOS";
    }

    public static class HayFirma
    {
        /// <summary>Session flag: the company signs its CFE XML.</summary>
        public const string ID_SESION = "HayFirma";
    }
}
