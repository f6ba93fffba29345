namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Formats and file names shared by the entities.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// ISO 8601 date and time, used to carry dates as text in JSON.
        /// </summary>
        public const string ISODateFormatFromDateTimeToString = "yyyy-MM-ddTHH:mm:ss";

        public const string ExtensionsXml = ".xml";

        /// <summary>Session key holding the signed-in portal user.</summary>
        public const string SessionUser = "Usuario";

        /// <summary>
        /// Names of the files attached to an asynchronous-issue notification: the request that
        /// timed out, or the one that failed.
        /// </summary>
        public const string FileNameTimeOut = "TimeOut";

        public const string FileNameError = "Error";

        /// <summary>
        /// Tokens of the accounting-export account rules (beside "&lt;CAJAOCTA&gt;"): replaced by
        /// the currency's account code and by the partner's (customer's) code.
        /// </summary>
        public const string TokenReglaMoneda = "<MONEDA>";

        public const string ReglaSocio = "<SOCIO>";

        /// <summary>
        /// ISO 3166 code of Uruguay, as DGI documents carry the receiver's country.
        /// </summary>
        public const string CodigoUruguay = "UY";

        /// <summary>
        /// Portal (007) session keys and login messages: the logged user, its permissions, the
        /// chosen installation and company, and what the login page offers to choose from.
        /// </summary>
        public const string SessionUsuario = "Usuario";
        public const string SessionPermisos = "Permisos";
        public const string InstalacionSesion = "InstalacionUcfe";
        public const string EmpresaSesion = "EmpresaSeleccionada";
        public const string ViewBagInstalacionesQuePuedeAcceder = "InstalacionesQuePuedeAcceder";
        public const string ViewBagEmpresasQuePuedeAcceder = "EmpresasQuePuedeAcceder";
        public const string ViewBagIdEmpresa = "IdEmpresa";
        public const string LoginExecutionTime = "LoginExecutionTime";
        public const string ErrorAlValidarCaptcha = "Error al validar el código de verificación.";
        public const string FaultCommunicationException = "No se pudo comunicar con el servidor UCFE.";

        /// <summary>Answers of the portal's API actions that report success or failure as text, and the session key of the chosen company's id under another name.</summary>
        public const string OK_VALUE = "OK";
        public const string ERROR_VALUE = "ERROR";
        public const string SessionCompany = ViewBagIdEmpresa;

        /// <summary>The indicators screen (007 IndicadoresController): the signed-in user, the indicator in session and its cache entries, and its answers.</summary>
        public const string GCFE_USUARIO = SessionUsuario;
        public const string GCFE_ID_INDICADOR = "IdIndicador";
        public const string GCFE_INDICADOR = "Indicador";
        public const string GCFE_INDICADORES = "Indicadores";
        public const string RESULT_OK = OK_VALUE;
        public const string RESULT_ERRO = ERROR_VALUE;
        public const string KEY_USUARIO = SessionUsuario;
        public const string USUARIO_LOGUEADO_SESSION = SessionUsuario;
        public const string usuario = SessionUsuario;
        public const string idEmpresa = ViewBagIdEmpresa;
        public const string SESSION_USER = SessionUsuario;
        public const string SESSION_ID_EMPRESA = ViewBagIdEmpresa;
        public const string SesionUsuario = SessionUsuario;
        public const string SesionIdEmpresa = ViewBagIdEmpresa;
        /// <summary>Session keys of the company editing screen and of the users screen (007 PagesController): each its own.</summary>
        public const string SESSION_MODO_CONF_MANUAL = "ModoConfManual";
        public const string SESSION_MODO_CONF_MANUAL_DISABLED = "ModoConfManualDisabled";
        public const string SESSION_NOMBRE_EMPRESA = "NombreEmpresa";
        public const string SESSION_NOMBRE_FANTASIA_EMPRESA = "NombreFantasiaEmpresa";
        public const string SESSION_DIRECCION_EMPRESA = "DireccionEmpresa";
        public const string SESSION_CIUDAD_EMPRESA = "CiudadEmpresa";
        public const string SESSION_DEPARTAMENTO_EMPRESA = "DepartamentoEmpresa";
        public const string SESSION_TELEFONO_EMPRESA = "TelefonoEmpresa";
        /// <summary>Session keys of the report downloads (007 ExportCSVController): the signed-in user, the chosen company's id, and the company name whose first four letters prefix each file name.</summary>
        public const string SessionVar_UserInfo = SessionUsuario;
        public const string SessionVar_Empresa = ViewBagIdEmpresa;
        public const string SessionVar_SucDsa = "RazonSocial";
        public const string SesionSoporte = "Soporte";
        public const string SesionSoporteCylarix = "SoporteCylarix";
        public const string SesionSoporteUwRestringido = "SoporteUwRestringido";
        public const string SesionMail = "Mail";
        public const string SesionSitioComision = "SitioComision";
        public const string SesionNetPrueba = "NetPrueba";
        public const string SesionRutCI = "RutCI";
        public const string SesionUnidadNegocio = "UnidadNegocio";
        /// <summary>Views the portal returns: the company editing partial, and the error page.</summary>
        public const string VIEW_EDICION_EMPRESA = "EdicionEmpresa";
        public const string PageError = "Error";
        public const string sesionUsuario = SessionUsuario;
        /// <summary>The issued-CFE screens (007 CFEEmitidosController): the signed-in user and the chosen company's id under other names.</summary>
        public const string USUARIO = SessionUsuario;
        public const string ID_EMPRESA = ViewBagIdEmpresa;
        /// <summary>
        /// Marks in the names of a company's custom printed layouts (the printing service's
        /// RepresentacionesPersonalizadas list; 007 CFEEmitidosController): the CFE family, and
        /// the paper size as the printing service names its layouts (A4 .rdlc, roll .tml, letter).
        /// </summary>
        public const string REP_ETICKET = "Tck";
        public const string REP_ETICKET_CARTA = "TckCarta";
        public const string REP_ETICKET_COBRANZA = "TckCobranza";
        public const string REP_ETICKET_VENTA_CUENTA_AJENA = "TckCtaAjena";
        public const string REP_ETICKET_VENTA_CUENTA_AJENA_CARTA = "TckCtaAjenaCarta";
        public const string REP_EFACTURA = "Fact";
        public const string REP_EFACTURA_CARTA = "FactCarta";
        public const string REP_EFACTURA_COBRANZA = "FactCobranza";
        public const string REP_EFACTURA_VENTA_CUENTA_AJENA = "FactCtaAjena";
        public const string REP_EFACTURA_VENTA_CUENTA_AJENA_CARTA = "FactCtaAjenaCarta";
        public const string REP_EFACTURA_EXPORTACION = "FactExp";
        public const string REP_EFACTURA_EXPORTACION_CARTA = "FactExpCarta";
        public const string REP_EREMITO = "Rem";
        public const string REP_EREMITO_CARTA = "RemCarta";
        public const string REP_EREMITO_EXPORTACION = "RemExp";
        public const string REP_EREMITO_EXPORTACION_CARTA = "RemExpCarta";
        public const string REP_ERESGUARDO = "Resg";
        public const string REP_ERESGUARDO_CARTA = "ResgCarta";
        public const string REP_EBOLETA = "Bol";
        public const string REP_EBOLETA_CARTA = "BolCarta";
        public const string REP_COBRANZA_CARTA = "CobranzaCarta";
        public const string TAMANIO_A4 = ".rdlc";
        public const string TAMANIO_ROLLO = ".tml";
        public const string TAMANIO_CARTA = "Carta";
        /// <summary>Session flags of the envelopes screen (007 PagesController).</summary>
        public const string claveSesionEsGalrator = "EsGalrator";
        public const string claveSesionHoraReseteoConAuditoriaRFCE = "HoraReseteoConAuditoriaRFCE";
        public const string claveSesionMaxEmailLength = "MaxEmailLength";
        public const string claveSesionHoraBatchRecurrenciaCFE = "HoraBatchRecurrenciaCFE";
        /// <summary>Date without time, as the reports print it.</summary>
        public const string DateFormatTypeNoTime = "dd/MM/yyyy";

        /// <summary>Type names of the report table columns (Type.GetType).</summary>
        public const string INT64_TYPE = "System.Int64";
        public const string STRING_TYPE = "System.String";

        /// <summary>
        /// Fields of the issued-CFE summary report (012 ReportGenerator): the keys a caller lists to
        /// leave a column out, and the column headings.
        /// </summary>
        public const string CFE_ID_TIPO_CFE = "TipoCfe";
        public const string CFE_SERIE = "Serie";
        public const string CFE_NRO_SERIE = "NumeroSerie";
        public const string CFE_CANTIDAD_EMITIDOS = "CantidadEmitidos";
        public const string CFE_CANTIDAD_ANULADOS = "CantidadAnulados";
        public const string CFE_CANTIDAD_CORREO = "CantidadCorreo";
        public const string CFE_CANT_CORREO_ENTREGADO = "CantidadCorreoEntregado";
        public const string CFE_CANT_DESDE_MOVIL = "CantidadDesdeMovil";
        public const string CFE_CANT_PDF_FIRMADO = "CantidadPdfFirmado";
        public const string CFE_CANT_PDF_GENERADO = "CantidadPdfGenerado";
        public const string CFE_CANTIDAD_RESPUESTAS_DGI = "CantidadRespuestasDgi";
        public const string CFE_CANT_RESPONDIDOS_CORRECTOS = "CantidadRespondidosCorrectos";
        public const string CFE_IMPORTE_ORIGINAL = "ImporteOriginal";
        public const string CFE_IMPORTE_RESPONDIDO_DGI = "ImporteRespondidoDgi";
        public const string CFE_IMPORTE_RESPONDIDO_DGI_OK = "ImporteRespondidoDgiOk";
        public const string COLUMN_CFE_TIPO = "Tipo de CFE";
        public const string COLUMN_CFE_SERIE = "Serie";
        public const string COLUMN_CFE_NSERIE = "Número";
        public const string COLUMN_CFE_CANTIDAD_EMITIDOS = "Emitidos";
        public const string COLUMN_CFE_CANT_ANULADOS = "Anulados";
        public const string COLUMN_CFE_CANT_CORREO = "Correos";
        public const string COLUMN_CFE_CANT_CORREO_ENTREGADO = "Correos entregados";
        public const string COLUMN_CFE_CANT_DESDE_MOVIL = "Desde móvil";
        public const string COLUMN_CFE_CANT_FIRMADOS = "PDF firmados";
        public const string COLUMN_CFE_CANT_PDF_GENERADO = "PDF generados";
        public const string COLUMN_CFE_CANT_RESP_DGI = "Respuestas DGI";
        public const string COLUMN_CFE_CANT_RESP_DGI_OK = "Respuestas DGI correctas";
        public const string COLUMN_CFE_IMPORTE_ORIGINAL = "Importe original";
        public const string COLUMN_CFE_IMPORTE_RESP_DGI = "Importe respondido DGI";
        public const string COLUMN_CFE_IMPORTE_RESP_DGI_OK = "Importe respondido DGI correcto";
        /// <summary>User written in the audit logs for what the server does by itself.</summary>
        public const string UsuarioSistema = "Sistema";

        public const string espacio = " ";

        /// <summary>The DGI CFE namespace declaration, taken out of an answer before it is deserialized.</summary>
        public const string TextNS = " xmlns=\"http://cfe.dgi.gub.uy\"";
        /// <summary>System parameters with the addresses of the payment platforms' services.</summary>
        public const string EndPointConsultaPfe = "ENDPOINT_CONSULTA_PFE";
        public const string EndPointSistarbanc = "ENDPOINT_SISTARBANC";
        /// <summary>
        /// DGI's rejection reason for an envelope signed with a certificate it does not register as
        /// a DGI signing certificate; no file holds DGI's code, so this value stands for it.
        /// </summary>
        public const string ERR_CON_EIDOCS_SIN_CERT_FIRMA_DGI = "S03";

        /// <summary>
        /// Portal (007) user administration (ApiUsuarioController): the session key of the company
        /// whose users an installation user manages, and the companies the user may access (the
        /// login's list, under the name the user edit reads).
        /// </summary>
        public const string IDEmpresaGestionada = "IDEmpresaGestionada";
        public const string SessionUserUcfes = ViewBagEmpresasQuePuedeAcceder;

        /// <summary>Portal (007) product catalogue (ProductController): the signed-in user, the active branch, the user's automatic stock dispatch setting and its messages.</summary>
        public const string USUARIO_LOGIN = SessionUsuario;
        public const string SUC_ACTIVA = "SucursalActiva";
        public const string CONFIG_DESPACHO_AUTO_STOCK = "DespachoAutomaticoStock";
        public const string NO_SE_PUEDE_BORRAR_DOCUMENTO = "No se puede borrar el producto: hay documentos que lo usan.";
        public const string ERROR_DELETE_PRODUCTO = "Error al borrar el producto.";
        public const string ERROR_TRANSFERIR_STOCK = "Error al transferir el stock.";
        public const string ERROR_GET_STOCK_PRODUCTO = "Error al obtener el stock del producto {0} en la sucursal {1}.";

        /// <summary>Session key of the chosen company under the name the portal's CFE drafts read (007 CFEManager).</summary>
        public static class ComptadorValues
        {
            public const string EmpresaId = ViewBagIdEmpresa;
        }
    }
}
