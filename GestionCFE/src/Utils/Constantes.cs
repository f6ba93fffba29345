namespace GestionCFE.Utils
{
    /// <summary>
    /// Session keys the login keeps across a repeated login (Usuario/Login).
    /// </summary>
    public static class Constantes
    {
        public const string ID_USUARIO = "IdUsuario";
        public const string NOMBRE = "Nombre";
        public const string DATOS_USUARIO = "DatosUsuario";
        public const string DATOS_PERSONA = "DatosPersona";
        public const string USUARIOAD = "UsuarioAD";
        public const string RUT_ASOCIADO = "RutAsociado";
        public const string NOMBRE_ASOCIADO = "NombreAsociado";
        public const string CLAVES_PS_SIN_ACTIVAR = "ClavesPsSinActivar";
        public const string NOTIFICACION_MENSAJE = "NotificacionMensaje";
        public const string NOTIFICACION_MENSAJE_RECHAZADOS = "NotificacionMensajeRechazados";

        /// <summary>The currency a document is in unless it says otherwise (Uruguayan pesos).</summary>
        public const string MONEDA_DEFECTO = "UYU";

        /// <summary>The signed-in user's session key under the name the import screens use.</summary>
        public const string Clave_Usuario_Session = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SCUSUARIO = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_USUARIO_LOGEADO = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_IDEMPRESA_SELECCIONADA = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;

        /// <summary>DGI codes of a receiver's document type (import files): RUT, identity card, and a foreigner's id (NIE).</summary>
        public const string tipoDocRUCcodigo = "2";
        public const string tipoDocCIcodigo = "3";
        public const string tipoDocNIEcodigo = "7";

        /// <summary>Answers of the recurring-billing actions: empty when there was no error, else the message.</summary>
        public const string No_hay_error = "";
        public const string Hubo_un_error = "Hubo un error";

        /// <summary>Session keys under the names the received-CFE, home and company screens read: the login's user and company keys (portal).</summary>
        public const string SESSION_USUARIO = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SesUsuario = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string Session_Usuario = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_KEY_LOGGED_USER = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_EMPRESA = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;
        public const string SesIdEmpresa = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;
        public const string SESSION_KEY_EMPRESA_ACCEDIDA_ID = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;
        public const string SesEmpresaSeleccionada = BelreVex.Cfe.Common.Constants.EmpresaSesion;
        public const string SesInstalacion = BelreVex.Cfe.Common.Constants.InstalacionSesion;
        public const string SesEmpresasInstalacionesUcfe = BelreVex.Cfe.Common.Constants.ViewBagEmpresasQuePuedeAcceder;
        /// <summary>The mail account's OAuth refresh token the company screen saves (its own key).</summary>
        public const string Session_OauthRefreshToken = "OauthRefreshToken";
        /// <summary>Cache key of the news feed the home page shows.</summary>
        public const string NoticiasDesdePublicidadFeedUrl = "NoticiasDesdePublicidadFeedUrl";
        /// <summary>Company parameters (ParametroNvDeEmpresa) of the welcome guide: whether it shows, and the step it is at.</summary>
        public const string ParamBienvenidaMostrarID = "BienvenidaMostrar";
        public const string ParamBienvenidaPasoSeccion = "BienvenidaPasoSeccion";
        /// <summary>Content types of the PDF and text downloads.</summary>
        public const string EXTENSION_ARCHIVO_PDF = "application/pdf";
        public const string EXTENSION_ARCHIVO_TXT = "text/plain";
        /// <summary>Keys and message of the receipt screens (pos: ReciboController, ReciboProveedorController): the login's user and company, the print format and request of the receipt just issued, and the general error text.</summary>
        public const string sesion_Usuario = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string idEmpresa = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;
        public const string sesion_TipoCfeImprimirEmpresa = "TipoCfeImprimirEmpresa";
        public const string SESSION_REQUERIMIENTO_PARA_UCFE = "RequerimientoParaUcfe";
        public const string MensajeBase = "Ocurrió un error inesperado. Intente nuevamente.";
        /// <summary>The CFE preview (PDFController): the DGI element names it edits and the values it writes into the XML before printing.</summary>
        public const string NAMESPACE_URI = "http://cfe.dgi.gub.uy";
        public const string TAG_ETCK = "eTck";
        public const string TAG_EFACT = "eFact";
        public const string TAG_EREMITO = "eRem";
        public const string TAG_ERESGUARDO = "eResg";
        public const string TAG_EFACT_EXP = "eFact_Exp";
        public const string TAG_EREMITO_EXP = "eRem_Exp";
        public const string TAG_EBOLETA = "eBoleta";
        public const string TAG_FORMAFIRMADOFECHA = "TmstFirma";
        public const string FORMATO_FECHAHORA_FIRMA_XML = "yyyy-MM-ddTHH:mm:sszzz";
        public const string TAGCFE = "CAEData";
        public const string TAG_DCAE_NOMBREAUTENTICACION = "TipoCAE";
        public const string TAG_DCAE_FCHVENCCAE = "FecVenc";
        public const string TEXTO_TIPO_CFE_CONTINGENCIA = "CAE de contingencia";
        public const string FECHA_VENC_CAE_CONTINGENCIA = "";
        public const string TAG_ADENDA = "Adenda";
        public const string TAG_ADENDA_DOCUMENTO = "Documento";
        public const string TAG_ADENDA_CUENTA_INICIO = "<Cuenta>";
        public const string TAG_ADENDA_CUENTA_FIN = "</Cuenta>";
        /// <summary>What the issued-CFE grid (CFEEmitidosController) shows for a CFE issued to a final consumer.</summary>
        public const string NAC = "NAC";
        public const string CONSUMIDOR_FINAL = "Consumidor final";
        public const string NoCorrepsonde = "No corresponde";
    }
}
