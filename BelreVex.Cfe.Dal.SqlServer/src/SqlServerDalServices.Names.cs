// Names of the stored procedures and their parameters that the SQL Server DAL uses, and the column
// orders of the readers that read by position.
namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {
        /// <summary>
        /// Each constant in this run holds a parameter name exactly as it is sent, leading @
        /// included. A stored procedure's arguments are matched to its declared parameters by this
        /// text, so any change here has to match the procedure's declaration letter for letter. The
        /// constant's own name is only the C# handle.
        /// </summary>
        private const string C_CIUDAD = "@Ciudad";
        private const string C_CODIGO_CONTABLE = "@CodigoContable";
        private const string C_CODIGO_GASTO = "@CodigoGasto";
        private const string C_CODIGO_PAIS = "@CodigoPais";
        private const string C_CODIGO_PROVEEDOR = "@CodigoProveedor";
        private const string C_CODIGP_POSTAL = "@CodigpPostal";
        private const string C_CONDICION_DE_VENTA = "@CondicionDeVenta";
        private const string C_DEP_PROV_ESTADO = "@DepProvEstado";
        private const string C_DIRECCION = "@Direccion";
        private const string C_EMAIL_ENVIO_REP_IMPRESA = "@EmailEnvioRepImpresa";
        private const string C_ENVIAR_PFE = "@EnviarPfe";
        private const string C_ENVIAR_SISTARBANC = "@EnviarSistarbanc";
        private const string C_FORMATO_REP_IMPRESA = "@FormatoRepImpresa";
        private const string C_ID = "@Id";
        /// <summary>
        /// AddEntityParameters names each parameter "@" plus the property name, so an entity with a
        /// property IdCliente yields this same text. A name built by hand from this constant and
        /// one derived from an entity can therefore meet on one command.
        /// </summary>
        private const string C_ID_CLIENTE = "@IdCliente";
        private const string C_ID_EMPRESA = "@IdEmpresa";
        private const string C_ID_LISTA_PRECIOS = "@IdListaPrecios";
        private const string C_ID_PLANTILLA_CORREO = "@IdPlantillaCorreo";
        private const string C_INDICADOR_FACTURACION_HABITUAL = "@IndicadorFacturacionHabitual";
        private const string C_INFO_ADICIONAL = "@InfoAdicional";
        private const string C_LLEVA_CUENTA_CORRIENTE = "@LlevaCuentaCorriente";
        private const string C_LLEVA_CUENTA_CORRIENTE_PROVEEDOR = "@LlevaCuentaCorrienteProveedor";
        private const string C_LUGAR_DESTINO_ENTREGA = "@LugarDestinoEntrega";
        private const string C_NOMBRE = "@Nombre";
        private const string C_NOMBRE_COMERCIAL = "@NombreComercial";
        private const string C_NOMBRE_PAIS = "@NombrePais";
        private const string C_NO_IMPRIMIR_REP_IMPRESA = "@NoImprimirRepImpresa";
        private const string C_NRODOCUMENTO = "@Nrodocumento";
        private const string C_PERSONA_CONTACTO = "@PersonaContacto";
        private const string C_PORCENTAJE_AJUSTE_PRECIOS = "@PorcentajeAjustePrecios";
        private const string C_RAZON_SOCIAL = "@RazonSocial";
        private const string C_TELEFONO1 = "@Telefono1";
        private const string C_TELEFONO2 = "@Telefono2";
        private const string C_TIPO_CLIENTE = "@TipoCliente";
        private const string C_TIPO_DOCUMENTO = "@TipoDocumento";
        private const string C_TIPO_MONEDA_HABITUAL = "@TipoMonedaHabitual";
        /// <summary>
        /// Unlike the parameter names around them, these values carry no @. They name stored
        /// procedures, not parameters.
        /// </summary>
        private const string DeletePermisosPorUsuarioSpName = "DeletePermisosPorUsuario";
        private const string DeleteUsuarioSpName = "DeleteUsuario";
        private const string GetUsuariosWithFilterFirstSpName = "GetUsuariosWithFilterFirst";
        private const string PARAM_anulado = "@anulado";
        private const string PARAM_applyToEtiquetasCfe = "@applyToEtiquetasCfe";
        private const string PARAM_cobranza = "@cobranza";
        private const string PARAM_importeMayorA = "@importeMayorA";
        private const string PARAM_importeMenorA = "@importeMenorA";
        private const string PARAM_observadoPorDgi = "@observadoPorDgi";
        private const string PARAM_order = "@order";
        private const string PARAM_pagoTerceros = "@pagoTerceros";
        private const string PARAM_rechazadoPorDgi = "@rechazadoPorDgi";
        private const string PARAM_rechazadoPorReceptor = "@rechazadoPorReceptor";
        private const string PARAM_tipoCfe = "@tipoCfe";
        private const string PARAM_usuario = "@usuario";
        /// <summary>
        /// Procedure names again, without @. Here each constant's name matches its value.
        /// </summary>
        private const string SP_CFE_GET_CFEEMITIDO_WITH_FILTER_BY_FECHACOMPROBANTE = "SP_CFE_GET_CFEEMITIDO_WITH_FILTER_BY_FECHACOMPROBANTE";
        private const string STP_SQL_ACTUALIZAR_CLIENTE = "STP_SQL_ACTUALIZAR_CLIENTE";
        private const string STP_SQL_DELETE_LEYENDA_OBLIGATORIA_CLIENTE = "STP_SQL_DELETE_LEYENDA_OBLIGATORIA_CLIENTE";
        private const string STP_SQL_ELIMINAR_DIRECCION_ADICIONAL_CLIENTE = "STP_SQL_ELIMINAR_DIRECCION_ADICIONAL_CLIENTE";
        private const string STP_SQL_INSERTAR_ACTUALIZAR_DIRECION_ADICIONAL_CLIENTE = "STP_SQL_INSERTAR_ACTUALIZAR_DIRECION_ADICIONAL_CLIENTE";
        private const string STP_SQL_INSERTAR_CLIENTE = "STP_SQL_INSERTAR_CLIENTE";
        private const string STP_SQL_INSERT_LEYENDAS_OBLIGATORIAClIENTE = "STP_SQL_INSERT_LEYENDAS_OBLIGATORIAClIENTE";
        private const string UpdateUsuarioPasswordHashSpName = "UpdateUsuarioPasswordHash";
        private const string UpdateUsuarioPorVerificacionDatosSpName = "UpdateUsuarioPorVerificacionDatos";
        private const string UpdateUsuarioSpName = "UpdateUsuario";
        /// <summary>
        /// These two hold procedure names although they lack the SpName suffix of the neighbouring
        /// names. Only the value reaches the server.
        /// </summary>
        private const string UpdateUsuariosDesabilitarAutenticacionDobleFactor = "UpdateUsuariosDesabilitarAutenticacionDobleFactor";
        private const string UpdateUsuariosHabilitarAutenticacionDobleFactor = "UpdateUsuariosHabilitarAutenticacionDobleFactor";
        private const string accesoAppMovilParameterName = "@accesoAppMovil";
        private const string actualizacionDeContactoTecnicoRealizadaParameterName = "@actualizacionDeContactoTecnicoRealizada";
        private const string actualizacionDeUrlRealizadaParameterName = "@actualizacionDeUrlRealizada";
        private const string advCajaSinReporteCantMinutosParameterName = "@advCajaSinReporteCantMinutos";
        private const string alertasFrecuenciaEnvioReporteEstadoParameterName = "@alertasFrecuenciaEnvioReporteEstado";
        private const string antiguedadMaxAceptCfeParameterName = "@antiguedadMaxAceptCfe";
        private const string caeDisponiblesVentanaEnDiasParameterName = "@caeDisponiblesVentanaEnDias";
        private const string cfePublicationXsltUriParameterName = "@cfePublicationXsltUri";
        private const string cfeRecibidoErpAuthReqParameterName = "@cfeRecibidoErpAuthReq";
        private const string cifrarSiempreComplFiscalCtaAjParameterName = "@cifrarSiempreComplFiscalCtaAj";
        private const string claveAccesoPublicacionWebEnLaNubeParameterName = "@claveAccesoPublicacionWebEnLaNube";
        private const string claveCertificadoParameterName = "@claveCertificado";
        private const string claveCertificadoWsParameterName = "@claveCertificadoWs";
        private const string claveInboxWsParameterName = "@claveInboxWs";
        private const string codigoCasaDgiPorDefectoParameterName = "@codigoCasaDgiPorDefecto";
        private const string controlesCfeParameterName = "@controlesCfe";
        private const string cotizacionUiVentanaEnDiasParameterName = "@cotizacionUiVentanaEnDias";
        private const string cuentasTestigoEnvioReceptorParameterName = "@cuentasTestigoEnvioReceptor";
        private const string debeEnviarTodosLosCfeADgiParameterName = "@debeEnviarTodosLosCfeADgi";
        private const string descripcionNotificadorCfeEmitidoRechazadoDgiParameterName = "@descripcionNotificadorCfeEmitidoRechazadoDgi";
        private const string descripcionNotificadorCfeEmitidoRechazadoReceptorParameterName = "@descripcionNotificadorCfeEmitidoRechazadoReceptor";
        private const string descripcionNotificadorCfeRecibidoAnuladoParameterName = "@descripcionNotificadorCfeRecibidoAnulado";
        private const string descripcionNotificadorCfeRecibidoParameterName = "@descripcionNotificadorCfeRecibido";
        private const string deshabilitadaParameterName = "@deshabilitada";
        private const string deshabilitarAlertaFechaParameterName = "@deshabilitarAlertaFecha";
        private const string destinatariosCorreoMonitoreoParameterName = "@destinatariosCorreoMonitoreo";
        private const string destinatariosCorreoResumenParameterName = "@destinatariosCorreoResumen";
        private const string dgiWebServicesWaitToutMsParameterName = "@dgiWebServicesWaitToutMs";
        private const string domicilioConstituidoParameterName = "@domicilioConstituido";
        private const string domicilioFiscalParameterName = "@domicilioFiscal";
        private const string emailParameterName = "@email";
        private const string envioNotificacionReporteDiarioParameterName = "@envioNotificacionReporteDiario";
        private const string envioPlataformasPagoParameterName = "@envioPlataformasPago";
        private const string envioReporteDiarioParameterName = "@envioReporteDiario";
        private const string erpTupleSpaceContextNameParameterName = "@erpTupleSpaceContextName";
        private const string erpTupleSpaceNameParameterName = "@erpTupleSpaceName";
        private const string esLiteralENuevoParameterName = "@esLiteralENuevo";
        private const string fechaAltaParameterName = "@fechaAlta";
        private const string fechaCambioADistribuidorParameterName = "@fechaCambioADistribuidor";
        private const string fechaCtaAjenaParameterName = "@fechaCtaAjena";
        private const string fechaDeshabilitacionParameterName = "@fechaDeshabilitacion";
        private const string fechaExportacionParameterName = "@fechaExportacion";
        private const string fechaHabilitacionParameterName = "@fechaHabilitacion";
        private const string fechaRemitosParameterName = "@fechaRemitos";
        private const string fechaResguardosParameterName = "@fechaResguardos";
        private const string fechaSalidaProduccionParameterName = "@fechaSalidaProduccion";
        private const string formateoDecimalesParameterName = "@formateoDecimales";
        private const string frecuenciaCorreoResumenParameterName = "@frecuenciaCorreoResumen";
        private const string habilitarAlertaPrimerEnvioParameterName = "@habilitarAlertaPrimerEnvio";
        private const string habilitarCuentaTercerosParameterName = "@habilitarCuentaTerceros";
        private const string habilitarPosAdminParameterName = "@habilitarPosAdmin";
        private const string habilitarPosParameterName = "@habilitarPos";
        private const string habilitarSecretoProfesionalParameterName = "@habilitarSecretoProfesional";
        private const string idConfigValidadorCabVsDetCfeRecibidoParameterName = "@idConfigValidadorCabVsDetCfeRecibido";
        private const string idConfigValidadorCabVsDetParameterName = "@idConfigValidadorCabVsDet";
        private const string idConfigValidadorImpuestosCfeRecibidoParameterName = "@idConfigValidadorImpuestosCfeRecibido";
        private const string idConfigValidadorImpuestosParameterName = "@idConfigValidadorImpuestos";
        private const string idConfigValidadorTotalesCfeRecibidoParameterName = "@idConfigValidadorTotalesCfeRecibido";
        private const string idConfigValidadorTotalesParameterName = "@idConfigValidadorTotales";
        private const string idDistribuidorParameterName = "@idDistribuidor";
        private const string idListaPreciosParameterName = "@idListaPrecios";
        private const string idParameterName = "@id";
        private const string idPlantillaCorreoEstadoCuentaParameterName = "@idPlantillaCorreoEstadoCuenta";
        private const string idPlantillaCorreoParameterName = "@idPlantillaCorreo";
        private const string idPoliticaSeguridadUsuarioParameterName = "@idPoliticaSeguridadUsuario";
        private const string imapAuthenticationMethodParameterName = "@imapAuthenticationMethod";
        private const string imapEnableSslNuevoParameterName = "@imapEnableSslNuevo";
        private const string imapHostParameterName = "@imapHost";
        private const string imapPasswordParameterName = "@imapPassword";
        private const string imapPollIntervalParameterName = "@imapPollInterval";
        private const string imapPortParameterName = "@imapPort";
        private const string imapRefreshTokenOauthGmailParameterName = "@imapRefreshTokenOauthGmail";
        private const string imapRefreshTokenOauthMicrosoftParameterName = "@imapRefreshTokenOauthMicrosoft";
        private const string imapUsernameParameterName = "@imapUsername";
        private const string integracionConMercadoLibreParameterName = "@integracionConMercadoLibre";
        private const string loginConOktaParameterName = "@loginConOkta";
        private const string mailFromParameterName = "@mailFrom";
        private const string marcadaParaEliminarParameterName = "@marcadaParaEliminar";
        private const string motivoDeshabilitacionParameterName = "@motivoDeshabilitacion";
        private const string nombreDominioAdsParameterName = "@nombreDominioAds";
        private const string nombreFantasiaParameterName = "@nombreFantasia";
        private const string notificadorCfeEmitidoRechazadoDgiParameterName = "@notificadorCfeEmitidoRechazadoDgi";
        private const string notificadorCfeEmitidoRechazadoReceptorParameterName = "@notificadorCfeEmitidoRechazadoReceptor";
        private const string notificadorCfeRecibidoAnuladoParameterName = "@notificadorCfeRecibidoAnulado";
        private const string notificadorCfeRecibidoParameterName = "@notificadorCfeRecibido";
        private const string opcionesPlantillaCorreoParameterName = "@opcionesPlantillaCorreo";
        private const string opcionesPlataformasPagoParameterName = "@opcionesPlataformasPago";
        private const string opcionesRepImpresaParameterName = "@opcionesRepImpresa";
        private const string pathDominioAdsParameterName = "@pathDominioAds";
        private const string permitirCodigosRepetidosParameterName = "@permitirCodigosRepetidos";
        private const string pop3AuthenticationMethodParameterName = "@pop3AuthenticationMethod";
        private const string pop3EnableSslNuevoParameterName = "@pop3EnableSslNuevo";
        private const string pop3HostParameterName = "@pop3Host";
        private const string pop3PasswordParameterName = "@pop3Password";
        private const string pop3PollIntervalParameterName = "@pop3PollInterval";
        private const string pop3PortParameterName = "@pop3Port";
        private const string pop3UsernameParameterName = "@pop3Username";
        private const string porcentajeCaeDisponiblesParameterName = "@porcentajeCaeDisponibles";
        private const string posPlanParameterName = "@posPlan";
        private const string postprocesadoresBatchCfeParameterName = "@postprocesadoresBatchCfe";
        private const string postprocesadoresCfeParameterName = "@postprocesadoresCfe";
        /// <summary>
        /// There is one name per number (101–103, 111–113, 121–124, 131–133, 141–143, 151–153,
        /// 181–182), which makes 21 constants. The numbers are part of fixed texts and are not
        /// computed, so supporting another number means adding its own constant.
        /// </summary>
        private const string rangoCae101ParameterParameterName = "@rangoCae101Parameter";
        private const string rangoCae102ParameterParameterName = "@rangoCae102Parameter";
        private const string rangoCae103ParameterParameterName = "@rangoCae103Parameter";
        private const string rangoCae111ParameterParameterName = "@rangoCae111Parameter";
        private const string rangoCae112ParameterParameterName = "@rangoCae112Parameter";
        private const string rangoCae113ParameterParameterName = "@rangoCae113Parameter";
        private const string rangoCae121ParameterParameterName = "@rangoCae121Parameter";
        private const string rangoCae122ParameterParameterName = "@rangoCae122Parameter";
        private const string rangoCae123ParameterParameterName = "@rangoCae123Parameter";
        private const string rangoCae124ParameterParameterName = "@rangoCae124Parameter";
        private const string rangoCae131ParameterParameterName = "@rangoCae131Parameter";
        private const string rangoCae132ParameterParameterName = "@rangoCae132Parameter";
        private const string rangoCae133ParameterParameterName = "@rangoCae133Parameter";
        private const string rangoCae141ParameterParameterName = "@rangoCae141Parameter";
        private const string rangoCae142ParameterParameterName = "@rangoCae142Parameter";
        private const string rangoCae143ParameterParameterName = "@rangoCae143Parameter";
        private const string rangoCae151ParameterParameterName = "@rangoCae151Parameter";
        private const string rangoCae152ParameterParameterName = "@rangoCae152Parameter";
        private const string rangoCae153ParameterParameterName = "@rangoCae153Parameter";
        private const string rangoCae181ParameterParameterName = "@rangoCae181Parameter";
        private const string rangoCae182ParameterParameterName = "@rangoCae182Parameter";
        private const string razonSocialParameterName = "@razonSocial";
        private const string receptorObligatorioParameterName = "@receptorObligatorio";
        private const string refreshTokenOauthMercadoLibreParameterName = "@refreshTokenOauthMercadoLibre";
        private const string resolucionDgiCtaAjenaParameterName = "@resolucionDgiCtaAjena";
        private const string resolucionDgiExportacionParameterName = "@resolucionDgiExportacion";
        private const string resolucionDgiParameterName = "@resolucionDgi";
        private const string resolucionDgiRemitosParameterName = "@resolucionDgiRemitos";
        private const string resolucionDgiResguardosParameterName = "@resolucionDgiResguardos";
        private const string rutCompaniaParameterName = "@rutCompania";
        private const string sitioPublicacionParameterName = "@sitioPublicacion";
        private const string smtpAuthenticationParameterName = "@smtpAuthentication";
        private const string smtpEnableSslNuevoParameterName = "@smtpEnableSslNuevo";
        private const string smtpHostParameterName = "@smtpHost";
        private const string smtpPasswordParameterName = "@smtpPassword";
        private const string smtpPortParameterName = "@smtpPort";
        private const string smtpRefreshTokenOauthGmailParameterName = "@smtpRefreshTokenOauthGmail";
        private const string smtpRefreshTokenOauthMicrosoftParameterName = "@smtpRefreshTokenOauthMicrosoft";
        private const string smtpTimeoutMsParameterName = "@smtpTimeoutMs";
        private const string smtpUseDefaultCredentialsParameterName = "@smtpUseDefaultCredentials";
        private const string smtpUsernameParameterName = "@smtpUsername";
        /// <summary>
        /// Procedure names placed among the parameter names. They carry no @ and end in Name rather
        /// than ParameterName.
        /// </summary>
        private const string sp_insert_empresaName = "sp_insert_empresa";
        private const string sp_update_empresaName = "sp_update_empresa";
        private const string sp_update_empresaName_CfeConfigIdsStaticName = "sp_update_empresaName_CfeConfigIdsStatic";
        private const string systemIdParameterName = "@systemId";
        private const string taxRefundParameterName = "@taxRefund";
        private const string tecnologiaEnvioCorreoParameterName = "@tecnologiaEnvioCorreo";
        private const string tecnologiaLecturaCorreoParameterName = "@tecnologiaLecturaCorreo";
        private const string telefono1ParameterName = "@telefono1";
        private const string telefono2ParameterName = "@telefono2";
        private const string terminalGroupParameterName = "@terminalGroup";
        private const string tieneFuncionesErpParameterName = "@tieneFuncionesErp";
        private const string tipoAutenticacionUsuariosParameterName = "@tipoAutenticacionUsuarios";
        private const string tipoPosParameterName = "@tipoPos";
        private const string ultimaLecturaCorreoParameterName = "@ultimaLecturaCorreo";
        private const string uriCertificadoParameterName = "@uriCertificado";
        private const string uriCertificadoWsParameterName = "@uriCertificadoWs";
        private const string userIdMercadoLibreParameterName = "@userIdMercadoLibre";
        private const string vectorInicializacionInboxWsParameterName = "@vectorInicializacionInboxWs";
        private const string vencCertificadoVentanaEnDiasParameterName = "@vencCertificadoVentanaEnDias";

        /// <summary>
        /// Despite the class name, every value starts with @, the form of a command parameter.
        /// FillFromRecord matches reader columns against bare property names, so none of these
        /// texts as written would match a column there.
        /// </summary>
        private static class DbColumns
        {
            public const string IdAdquirente = "@IdAdquirente";
            public const string CodigoEmisor = "@CodigoEmisor";
            public const string Id = "@Id";
            public const string FechaHoraCierreLote = "@FechaHoraCierreLote";
            public const string IdCaja = "@IdCaja";
            public const string IdTransaccion = "@IdTransaccion";
            public const string IdEmpresa = "@IdEmpresa";
            public const string Fecha = "@Fecha";
            public const string NumeroTerminal = "@NumeroTerminal";
            public const string CodigoComercio = "@CodigoComercio";
            public const string Ticket = "@Ticket";
        }

        private static class FieldNames
        {
            public const string Login = "@Login";
            public const string Nombres = "@Nombres";
            public const string Apellidos = "@Apellidos";
            public const string Email = "@Email";
            public const string Tipo = "@Tipo";
            public const string Bloqueado = "@Bloqueado";
            public const string FechaUltimoIngreso = "@FechaUltimoIngreso";
            public const string RequiereCambioClave = "@RequiereCambioClave";
            public const string RutEmpresa = "@RutEmpresa";
            public const string RecibirBoletines = "@RecibirBoletines";
            public const string PuedeLoguearseConMail = "@PuedeLoguearseConMail";
            public const string CuentaValidada = "@CuentaValidada";
            public const string AccesoAppMovil = "@AccesoAppMovil";
            public const string CreaAdminSistema = "@CreaAdminSistema";
            public const string FechaGeneracionClave = "@FechaGeneracionClave";
            public const string FechaVerificacionDatos = "@FechaVerificacionDatos";
            public const string FechaUltimoDesbloqueo = "@FechaUltimoDesbloqueo";
            public const string CambioCasilla = "@CambioCasilla";
            public const string PasswordHash = "@PasswordHash";
            public const string FechaUltimoCambioClave = "@FechaUltimoCambioClave";
            public const string Secreto = "@Secreto";
            public const string InstalacionesUcfe = "@InstalacionesUcfe";
            public const string EmpresasUcfe = "@EmpresasUcfe";
            public const string TipoUsuarioLogueado = "@TipoUsuarioLogueado";
        }

        /// <summary>
        /// An enum member's value is its position from 0, so IDComprobante is 0. Inserting a member
        /// above it shifts every value after it.
        /// </summary>
        private enum Odbc_cfe_emitidos
        {
            IDComprobante
        }

        /// <summary>
        /// Members count from 0 in declaration order: IdComprobante 0, TipoCfe 1, Serie 2, Número
        /// 3, Fecha 4, Cobranza 5. Reordering or inserting members changes these numbers, and so
        /// changes which position each name stands for.
        /// </summary>
        private enum Odbc_cfe_referencias
        {
            IdComprobante,
            TipoCfe,
            Serie,
            /// <summary>
            /// The accented identifier is valid C#. Its value is 3.
            /// </summary>
            Número,
            Fecha,
            Cobranza
        }

        /// <summary>
        /// Each of these nested classes keeps a procedure name (NAME) together with the parameter
        /// names that procedure takes (PAR_ fields), so a call can be built from one class alone.
        /// </summary>
        private static class PaBitacoraCfeRecibidoInsert
        {
            public const string NAME = "PaBitacoraCfeRecibidoInsert";
            public const string PAR_id = "@ParId";
            public const string PAR_id_cfe_recibido = "@ParIdCfeRecibido";
            public const string PAR_fecha_entrada = "@ParFechaEntrada";
            public const string PAR_usuario = "@ParUsuario";
            public const string PAR_comentario = "@ParComentario";
        }

        /// <summary>
        /// A select taking only the parent record's key. If its rows are read with ReadList, a
        /// record with no entries gives null rather than an empty list.
        /// </summary>
        private static class PaBitacoraCfeRecibidoParaCfeRecibidoSelect
        {
            public const string NAME = "PaBitacoraCfeRecibidoParaCfeRecibidoSelect";
            public const string PAR_id_cfe_recibido = "@ParIdCfeRecibido";
        }

        /// <summary>
        /// Same layout as PaBitacoraCfeRecibidoInsert, with PAR_id_sobre_recibido in place of
        /// PAR_id_cfe_recibido. The other four parameter texts are identical.
        /// </summary>
        private static class PaBitacoraSobreRecibidoInsert
        {
            public const string NAME = "PaBitacoraSobreRecibidoInsert";
            public const string PAR_id = "@ParId";
            public const string PAR_id_sobre_recibido = "@ParIdSobreRecibido";
            public const string PAR_fecha_entrada = "@ParFechaEntrada";
            public const string PAR_usuario = "@ParUsuario";
            public const string PAR_comentario = "@ParComentario";
        }

        private static class PaBitacoraSobreRecibidoParaSobreRecibidoSelect
        {
            public const string NAME = "PaBitacoraSobreRecibidoParaSobreRecibidoSelect";
            public const string PAR_id_sobre_recibido = "@ParIdSobreRecibido";
        }

        private static class PaCfeRecibidoAnuladoDelete
        {
            public const string NAME = "PaCfeRecibidoAnuladoDelete";
            public const string PAR_id = "@ParId";
        }

        /// <summary>
        /// Five of these parameters (ruc_emisor, tipo_cfe, serie, numero, fecha_comprobante) have
        /// the same texts as the parameters of PaCfeRecibidoAnuladoSelectByNumero. A row written
        /// here can be looked up there with the same values.
        /// </summary>
        private static class PaCfeRecibidoAnuladoInsert
        {
            public const string NAME = "PaCfeRecibidoAnuladoInsert";
            public const string PAR_id = "@ParId";
            public const string PAR_ruc_emisor = "@ParRucEmisor";
            public const string PAR_tipo_cfe = "@ParTipoCfe";
            public const string PAR_serie = "@ParSerie";
            public const string PAR_numero = "@ParNumero";
            public const string PAR_fecha_comprobante = "@ParFechaComprobante";
            public const string PAR_id_reporte_cfe_anulado = "@ParIdReporteCfeAnulado";
        }

        private static class PaCfeRecibidoAnuladoSelect
        {
            public const string NAME = "PaCfeRecibidoAnuladoSelect";
            public const string PAR_id = "@ParId";
        }

        /// <summary>
        /// Looks a row up by the same five values the insert takes, without the key. If the mapped
        /// entity's properties carry these names without the Par prefix, AddEntityParameters cannot
        /// produce these parameter names from it.
        /// </summary>
        private static class PaCfeRecibidoAnuladoSelectByNumero
        {
            public const string NAME = "PaCfeRecibidoAnuladoSelectByNumero";
            public const string PAR_ruc_emisor = "@ParRucEmisor";
            public const string PAR_tipo_cfe = "@ParTipoCfe";
            public const string PAR_serie = "@ParSerie";
            public const string PAR_numero = "@ParNumero";
            public const string PAR_fecha_comprobante = "@ParFechaComprobante";
        }

        private static class PaReporteCfeAnuladoInsert
        {
            public const string NAME = "PaReporteCfeAnuladoInsert";
            public const string PAR_id = "@ParId";
            public const string PAR_modo_de_recepcion = "@ParModoDeRecepcion";
            public const string PAR_id_empresa = "@ParIdEmpresa";
            public const string PAR_rut_receptor = "@ParRutReceptor";
            public const string PAR_ruc_emisor = "@ParRucEmisor";
            public const string PAR_id_comunicacion = "@ParIdComunicacion";
            public const string PAR_cantidad_comprobantes = "@ParCantidadComprobantes";
            public const string PAR_fecha_hora_alta = "@ParFechaHoraAlta";
            public const string PAR_xml = "@ParXml";
            public const string PAR_tmst = "@ParTmst";
        }

        /// <summary>
        /// A select by key with one extra parameter. PAR_get_xml is passed along with the key on
        /// the same command.
        /// </summary>
        private static class PaReporteCfeAnuladoSelect
        {
            public const string NAME = "PaReporteCfeAnuladoSelect";
            public const string PAR_id = "@ParId";
            public const string PAR_get_xml = "@ParGetXml";
        }

        /// <summary>
        /// ExecuteTextExport reads the row count from command.Parameters[0]. Where this procedure's
        /// rows go through it, the total-rows output has to be added before the other parameters,
        /// or the count is taken from the wrong one.
        /// </summary>
        private static class PaSobreRecibidoPorRutEmisor
        {
            public const string NAME = "PaSobreRecibidoPorRutEmisor";
            public const string PAR_total_rows_output = "@ParTotalRowsOutput";
            /// <summary>
            /// ExecuteTextExport writes every column the reader returns, in reader order, joined by
            /// the separator. The text it writes therefore follows whatever column set the
            /// procedure returns.
            /// </summary>
            public const string PAR_columns = "@ParColumns";
            public const string PAR_idEmpresa = "@ParIdempresa";
            public const string PAR_rut_emisor = "@ParRutEmisor";
            public const string PAR_fecha_sobre_from = "@ParFechaSobreFrom";
            public const string PAR_fecha_sobre_to = "@ParFechaSobreTo";
        }

        private static class ParameterName
        {
            public const string ExecutionId = "@ExecutionId";
            public const string Columns = "@Columns";
            public const string IdEmpresa = "@IdEmpresa";
            public const string FechaComprobanteFrom = "@FechaComprobanteFrom";
            public const string FechaComprobanteTo = "@FechaComprobanteTo";
            public const string FechaFirmaFrom = "@FechaFirmaFrom";
            public const string FechaFirmaTo = "@FechaFirmaTo";
            public const string IdCaja = "@IdCaja";
            public const string IdSucursal = "@IdSucursal";
            public const string IdEtiqueta = "@IdEtiqueta";
            public const string OrderColumn = "@OrderColumn";
            public const string Login = "@Login";
            public const string IncludeContingencia = "@IncludeContingencia";
            public const string TipoDoc = "@TipoDoc";
            public const string NumeroDoc = "@NumeroDoc";
            public const string Nombre = "@Nombre";
            public const string ModalidadDeVenta = "@ModalidadDeVenta";
            public const string TipoCfe = "@TipoCfe";
            public const string FechaInicio = "@FechaInicio";
            public const string FechaFin = "@FechaFin";
            public const string EsResguardo = "@EsResguardo";
            public const string Id = "@Id";
            public const string TipoCambio = "@TipoCambio";
            public const string IdVersionado = "@IdVersionado";
        }

        /// <summary>
        /// Procedure names and parameter names kept side by side. The _FIRST and _PAGE procedure
        /// names come in pairs for the same search, and PAGENUMBER is listed only after a _PAGE
        /// name.
        /// </summary>
        private static class PersistenceHelper
        {
            public const string SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_FIRST = "SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_FIRST";
            public const string TOTALROWS = "@Totalrows";
            public const string PAGESIZE = "@Pagesize";
            public const string ID_EMPRESA = "@IdEmpresa";
            public const string FECHAFIRMADESDE = "@Fechafirmadesde";
            public const string FECHAFIRMAHASTA = "@Fechafirmahasta";
            public const string TIPOCFE = "@Tipocfe";
            public const string COBRANZA = "@Cobranza";
            public const string ANULADO = "@Anulado";
            public const string RECHAZADO_POR_DGI = "@RechazadoPorDgi";
            public const string OBSERVADOPORDGI = "@Observadopordgi";
            public const string RECHAZADOPORRECEPTOR = "@Rechazadoporreceptor";
            public const string ID_CAJA = "@IdCaja";
            public const string ID_SUCURSAL = "@IdSucursal";
            public const string IDETIQUETA = "@Idetiqueta";
            public const string IMPORTEMAYORA = "@Importemayora";
            public const string IMPORTEMENORA = "@Importemenora";
            public const string USUARIOFILTER = "@Usuariofilter";
            public const string ORDER = "@Order";
            public const string PAGOTERCEROS = "@Pagoterceros";
            public const string LOGIN = "@Login";
            /// <summary>
            /// Listed right after the _FIRST group's filters, with PAGENUMBER as the name that
            /// follows it.
            /// </summary>
            public const string SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_PAGE = "SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_PAGE";
            public const string PAGENUMBER = "@Pagenumber";
            public const string SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_FIRST = "SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_FIRST";
            public const string ID_SOBREEMITIDO = "@IdSobreemitido";
            public const string SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_PAGE = "SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_PAGE";
            public const string SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYUUID_FIRST = "SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYUUID_FIRST";
            public const string BUSQUEDA = "@Busqueda";
        }

        /// <summary>
        /// Single-member classes. Their texts equal SqlListaPrecios.PageSize/TotalRows,
        /// pp.PageSize/TotalRows and Constants.PARAM_PAGE_SIZE/PARAM_TOTAL_ROWS.
        /// </summary>
        private static class SpInputParameter
        {
            public const string PageSize = "@PageSize";
        }

        private static class SpOutputParameter
        {
            /// <summary>
            /// When an output total comes back as DBNull and is read through ConvertValue, a
            /// non-nullable target becomes its default. ConvertValue(DBNull.Value, typeof(int))
            /// gives 0 by Activator.CreateInstance, while int? gives null.
            /// </summary>
            public const string TotalRows = "@TotalRows";
        }

        private static class SpResources
        {
            public const string InsertCfeRecibido = "InsertCfeRecibido";
            public const string idParameter = "@id";
            public const string idSobreRecibidoParameter = "@idSobreRecibido";
            public const string fechaComprobanteParameter = "@fechaComprobante";
            public const string tipoCfeParameter = "@tipoCfe";
            public const string serieParameter = "@serie";
            public const string numeroParameter = "@numero";
            public const string estadoParameter = "@estado";
            public const string fechaEnvioErpParameter = "@fechaEnvioErp";
            public const string idReporteCfeAnuladoParameter = "@idReporteCfeAnulado";
            public const string fechaEnvioAnulacionErpParameter = "@fechaEnvioAnulacionErp";
            public const string adendaParameter = "@adenda";
            public const string mensajeEstadoParameter = "@mensajeEstado";
            /// <summary>
            /// If the value comes from a Guid property, ToDbType sends it as DbType.Guid. When read
            /// back, ConvertValue turns a non-Guid column value into a Guid through new
            /// Guid(value.ToString()).
            /// </summary>
            public const string uuidParameter = "@uuid";
            public const string fechaPrimerEnvioErpParameter = "@fechaPrimerEnvioErp";
            public const string cantidadDeEnviosErpParameter = "@cantidadDeEnviosErp";
            public const string fechaPrimerEnvioAnulacionErpParameter = "@fechaPrimerEnvioAnulacionErp";
            public const string cantidadEnviosAnulacionErpParameter = "@cantidadEnviosAnulacionErp";
            public const string fechaReintentoEnvioErpParameter = "@fechaReintentoEnvioErp";
            public const string fechaReintentoEnvioAnulErpParameter = "@fechaReintentoEnvioAnulErp";
            public const string ordinalParameter = "@ordinal";
            public const string fechaFirmaParameter = "@fechaFirma";
            public const string idEmpresaParameter = "@idEmpresa";
            public const string rucEmisorParameter = "@rucEmisor";
            public const string tipoMonedaParameter = "@tipoMoneda";
            public const string tipoCambioParameter = "@tipoCambio";
            public const string montoNoGravadoParameter = "@montoNoGravado";
            public const string montoExportacionYAsimiladosParameter = "@montoExportacionYAsimilados";
            public const string montoImpuestoPercibidoParameter = "@montoImpuestoPercibido";
            public const string montoIvaEnSuspensoParameter = "@montoIvaEnSuspenso";
            public const string montoNetoIvaTasaMinimaParameter = "@montoNetoIvaTasaMinima";
            public const string montoNetoIvaTasaBasicaParameter = "@montoNetoIvaTasaBasica";
            public const string montoNetoIvaOtraTasaParameter = "@montoNetoIvaOtraTasa";
            public const string ivaTasaMinimaParameter = "@ivaTasaMinima";
            public const string ivaTasaBasicaParameter = "@ivaTasaBasica";
            public const string totalIvaTasaMinimaParameter = "@totalIvaTasaMinima";
            public const string totalIvaTasaBasicaParameter = "@totalIvaTasaBasica";
            public const string totalIvaOtraTasaParameter = "@totalIvaOtraTasa";
            public const string montoTotalParameter = "@montoTotal";
            public const string totalMontoRetenidoParameter = "@totalMontoRetenido";
            public const string montoNoFacturableParameter = "@montoNoFacturable";
            public const string montoTotalAPagarParameter = "@montoTotalAPagar";
            public const string formaPagoParameter = "@formaPago";
            public const string identificacionCompraParameter = "@identificacionCompra";
            public const string estadoEnDgiParameter = "@estadoEnDgi";
            public const string consultaQrDgiOkParameter = "@consultaQrDgiOk";
            public const string mensajeConsutaQrDgiParameter = "@mensajeConsutaQrDgi";
            public const string totalCreditosFiscalesParameter = "@totalCreditosFiscales";
            public const string cobranzaParameter = "@cobranza";
            public const string pagoTercerosParameter = "@pagoTerceros";
            public const string secretoProfesionalValidado = "@secretoProfesionalValidado";
            public const string fechaVencimientoParameter = "@fechaVencimiento";
            public const string domicilioReceptorParameter = "@domicilioReceptor";
            public const string ciudadReceptorParameter = "@ciudadReceptor";
        }

        private static class SqlListaPrecios
        {
            /// <summary>
            /// SqlListaPreciosItem.InsertSp, UpdateSp and DeleteSp hold these same texts. A command
            /// built from either class calls the procedure of that name.
            /// </summary>
            public const string InsertSp = "InsertSp";
            public const string UpdateSp = "UpdateSp";
            public const string Id = "@Id";
            public const string IdEmpresa = "@IdEmpresa";
            public const string Nombre = "@Nombre";
            public const string Descripcion = "@Descripcion";
            public const string BasadaEn = "@BasadaEn";
            public const string Tipo = "@Tipo";
            public const string DeleteSp = "DeleteSp";
            public const string GetWithFilterFirstSp = "GetWithFilterFirstSp";
            /// <summary>
            /// The paging names: TotalRows, PageSize and, for the next-page procedure listed after
            /// it, PageNumber. Their texts match SpOutputParameter.TotalRows and
            /// SpInputParameter.PageSize.
            /// </summary>
            public const string TotalRows = "@TotalRows";
            public const string PageSize = "@PageSize";
            public const string GetWithFilterNextSp = "GetWithFilterNextSp";
            public const string PageNumber = "@PageNumber";
        }

        /// <summary>
        /// A class holding just one procedure name, with no parameter constants of its own.
        /// </summary>
        private static class SqlListaPreciosCliente
        {
            public const string GetClientesDeLaListaDePreciosFirstSp = "GetClientesDeLaListaDePreciosFirstSp";
        }

        /// <summary>
        /// Besides plain get, insert, update and delete names, it has two lookups
        /// (GetByListaPreciosAndProductoSp and GetByProductoSp) listed near the IdListaPrecios and
        /// IdProducto parameter names.
        /// </summary>
        private static class SqlListaPreciosItem
        {
            public const string GetSp = "GetSp";
            public const string Id = "@Id";
            public const string GetByListaPreciosAndProductoSp = "GetByListaPreciosAndProductoSp";
            public const string IdListaPrecios = "@IdListaPrecios";
            public const string IdProducto = "@IdProducto";
            public const string InsertSp = "InsertSp";
            public const string UpdateSp = "UpdateSp";
            public const string Precio = "@Precio";
            public const string TipoMoneda = "@TipoMoneda";
            public const string PrecioModificablePorUsuario = "@PrecioModificablePorUsuario";
            public const string DeleteSp = "DeleteSp";
            public const string GetByProductoSp = "GetByProductoSp";
        }

        /// <summary>
        /// A class with a single procedure name, laid out like SqlListaPreciosCliente.
        /// </summary>
        private static class SqlListaPreciosSucursal
        {
            public const string GetSucursalesDeLaListaDePreciosFirstSp = "GetSucursalesDeLaListaDePreciosFirstSp";
        }

        /// <summary>
        /// Procedure names only, with no @ and no parameter constants. The parameters for these
        /// calls come from other groups such as ParameterName.
        /// </summary>
        private static class StoreName
        {
            /// <summary>
            /// Three distinct procedures share this stem. The constant picked decides which one
            /// runs.
            /// </summary>
            public const string FuncionalidadCfeListForExport = "FuncionalidadCfeListForExport";
            public const string FuncionalidadCfeListForExportPorMandante = "FuncionalidadCfeListForExportPorMandante";
            public const string FuncionalidadCfeListForExportPorModalidadDeVenta = "FuncionalidadCfeListForExportPorModalidadDeVenta";
            public const string GetHayCFEEmitidosEnRangoDeFechas = "GetHayCFEEmitidosEnRangoDeFechas";
            public const string ActualizarTipoCambioEmitido = "ActualizarTipoCambioEmitido";
            public const string FuncionalidadCfeEmitidoXmlComprimidoGet = "FuncionalidadCfeEmitidoXmlComprimidoGet";
            public const string FuncionalidadCfeEmitidoVersionadoXmlComprimidoGet = "FuncionalidadCfeEmitidoVersionadoXmlComprimidoGet";
        }

        /// <summary>
        /// Values run from 0 (CaratulaQrRecibida) to 12 (RangoNumeracionConfirmado).
        /// AddEntityParameters and ToXmlRows send an enum as Convert.ToInt32 of it, and
        /// ConvertValue reads a number back with Enum.ToObject and a string with Enum.Parse by
        /// name. Reordering members changes what stored numbers mean, and renaming them breaks
        /// stored names.
        /// </summary>
        private enum TipoEvento
        {
            CaratulaQrRecibida,
            CfeEmitido,
            CfeRecibido,
            CfeSobreEmitido,
            SobreRecibido,
            SolicitudCae,
            SolicitudCaeAnulacion,
            SolicitudSobre,
            AvisoVencimientoCAE,
            AvisoVencimientoCert,
            LlegoUltimoCAE,
            CAENoDisponible,
            RangoNumeracionConfirmado
        }

        /// <summary>
        /// Procedure names only, with no @. This nested class's name is not part of any procedure
        /// name it holds.
        /// </summary>
        private static class dbo
        {
            public const string SpiCfeRecibidoWithFilterByPage = "SpiCfeRecibidoWithFilterByPage";
            public const string SpiCfeRecibidoWithFilterByPendientesPage = "SpiCfeRecibidoWithFilterByPendientesPage";
            public const string SpiCfeRecibidoReferenciaWithFilter = "SpiCfeRecibidoReferenciaWithFilter";
            public const string SpDEmisorReceptorById = "SpDEmisorReceptorById";
            public const string SpSEmisorReceptorByRuts = "SpSEmisorReceptorByRuts";
        }

        /// <summary>
        /// Parameter names in Pascal case with a leading @. The TotalRows, PageSize and PageNumber
        /// entries carry the same texts as those in SqlListaPrecios.
        /// </summary>
        private static class pp
        {
            public const string TotalRows = "@TotalRows";
            public const string PageSize = "@PageSize";
            public const string Empresa = "@Empresa";
            public const string FechaDesde = "@FechaDesde";
            public const string FechaHasta = "@FechaHasta";
            public const string Moneda = "@Moneda";
            public const string TipoCfe = "@TipoCfe";
            public const string ReciboEmitido = "@ReciboEmitido";
            public const string PendienteDePago = "@PendienteDePago";
            public const string Vencidos = "@Vencidos";
            public const string Proveedor = "@Proveedor";
            public const string Etiqueta = "@Etiqueta";
            public const string Order = "@Order";
            /// <summary>
            /// Four separate parameter names, sent independently of one another.
            /// </summary>
            public const string LoadDetalle = "@LoadDetalle";
            public const string LoadCountDetalle = "@LoadCountDetalle";
            public const string LoadMedioPago = "@LoadMedioPago";
            public const string LoadCountMedioPago = "@LoadCountMedioPago";
            public const string PageNumber = "@PageNumber";
            public const string Serie = "@Serie";
            public const string Numero = "@Numero";
            public const string IdEmisorReceptor = "@IdEmisorReceptor";
            public const string Rut = "@Rut";
            public const string Ruts = "@Ruts";
        }
    }
}

namespace BelreVex.Cfe.Dal.SqlServer.Constants
{
    /// <summary>
    /// Stored procedures of the stored (draft) CFEs and their parameters.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// This class shares its name with its namespace. Inside BelreVex.Cfe.Dal.SqlServer the
        /// bare word Constants resolves to the namespace, so members are reached as
        /// Constants.Constants.NAME or after a using directive.
        /// </summary>
        public const string DELETE_CFE_EMITIDO_PORENSOBRAR = "DELETE_CFE_EMITIDO_PORENSOBRAR";
        public const string PARAM_ID = "@Id";
        public const string PARAM_IDEMPRESA = "@Idempresa";
        public const string SELECT_CFE_ALMACENADO = "SELECT_CFE_ALMACENADO";
        /// <summary>
        /// A select parameter listed right after SELECT_CFE_ALMACENADO, passed with the key on that
        /// call.
        /// </summary>
        public const string PARAM_OBTENERMODELO = "@Obtenermodelo";
        /// <summary>
        /// The insert and update procedure names are followed by one shared list of parameter names
        /// (PARAM_MODELO through PARAM_USU_ULT_MODIF).
        /// </summary>
        public const string INSERT_CFE_ALMACENADO = "INSERT_CFE_ALMACENADO";
        public const string UPDATE_CFE_ALMACENADO = "UPDATE_CFE_ALMACENADO";
        public const string PARAM_MODELO = "@Modelo";
        public const string PARAM_VERSION_MODELO = "@VersionModelo";
        public const string PARAM_ESTADO = "@Estado";
        public const string PARAM_TITULO = "@Titulo";
        public const string PARAM_TIPO_DOC = "@TipoDoc";
        public const string PARAM_SERIE = "@Serie";
        public const string PARAM_NRO_DOC = "@NroDoc";
        public const string PARAM_ELIMINADO = "@Eliminado";
        public const string PARAM_FEC_CREACION = "@FecCreacion";
        public const string PARAM_USU_CREACION = "@UsuCreacion";
        public const string PARAM_FEC_ULT_MODIF = "@FecUltModif";
        public const string PARAM_USU_ULT_MODIF = "@UsuUltModif";
        /// <summary>
        /// A procedure separate from DELETE_CFE_ALMACENADO. Which of the two runs is decided only
        /// by which constant a call uses.
        /// </summary>
        public const string BAJA_LOGICA_CFE_ALMACENADO = "BAJA_LOGICA_CFE_ALMACENADO";
        public const string DELETE_CFE_ALMACENADO = "DELETE_CFE_ALMACENADO";
        public const string DELETE_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO = "DELETE_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO";
        public const string PARAM_ID_CFE_ALMACENADO = "@IdCfeAlmacenado";
        public const string INSERT_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO = "INSERT_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO";
        public const string PARAM_ID_VALUES = "@IdValues";
        public const string SELECT_ALL_CFE_ALMACENADO_BY_USER = "SELECT_ALL_CFE_ALMACENADO_BY_USER";
        /// <summary>
        /// Paging pair: the first call takes PARAM_PAGE_SIZE and returns PARAM_TOTAL_ROWS, and the
        /// _AND_PAGENUMBER call adds PARAM_PAGE_NUMBER. The texts match SpInputParameter and
        /// SpOutputParameter.
        /// </summary>
        public const string PARAM_TOTAL_ROWS = "@TotalRows";
        public const string PARAM_PAGE_SIZE = "@PageSize";
        public const string SELECT_ALL_CFE_ALMACENADO_BY_USER_AND_PAGENUMBER = "SELECT_ALL_CFE_ALMACENADO_BY_USER_AND_PAGENUMBER";
        public const string PARAM_PAGE_NUMBER = "@PageNumber";
        public const string SELECT_CFE_ALMACENADO_BITACORA = "SELECT_CFE_ALMACENADO_BITACORA";
        public const string INSERT_BITACORA_CFE_ALMACENADO = "INSERT_BITACORA_CFE_ALMACENADO";
        public const string PARAM_FEC_ENTRADA = "@FecEntrada";
        public const string PARAM_USUARIO = "@Usuario";
        public const string PARAM_COMENTARIO = "@Comentario";
        /// <summary>
        /// A procedure name with no parameter constants listed after it here.
        /// </summary>
        public const string SELECT_CFE_EMITIDO_BITACORA = "SELECT_CFE_EMITIDO_BITACORA";
    }
}
