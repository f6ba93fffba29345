/*
 * Saves one company record through a stored procedure, then writes the rows that hang off it, all
 * on the caller's connection and transaction. SaveEmpresa chooses the insert or the update
 * procedure and fills its parameters from the entity. Many optional fields are sent only when they
 * hold a value. On insert it reads the generated key back into empresa.Id. It then replaces each
 * notifier parameter list it is given and inserts or updates each validator configuration it is
 * given, stamping every one with the company key. On insert only, a second procedure writes the
 * configuration keys onto the new row, and default payment methods and mail templates are created.
 */
namespace BelreVex.Cfe.Dal.SqlServer
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;

	using BelreVex.Cfe.Common;
	using BelreVex.Cfe.Common.Entities;
	using BelreVex.Cfe.Dal;

	public partial class SqlServerDalServices: IDalServices
	{
		#region INSERT/UPDATE

		/// <summary>
		/// Ejecuta la consulta SQL para insertar o actualizar la Empresa.
		/// </summary>
		/// <param name="transactionDescriptor">Descriptor de la transacción.</param>
		/// <param name="empresa">Objeto que se almacenará.</param>
		/// <param name="isInsert">Indica si se inserta una nueva Empresa o se actualiza una existente.</param>
		private void SaveEmpresa(
			ITransactionDescriptor transactionDescriptor,
			Empresa empresa,
			bool isInsert,
			IEnumerable<ParametroNotificador> parametroNotificadorEmitidoRechazadoDgi,
			IEnumerable<ParametroNotificador> parametroNotificadorEmitidoRechazadoReceptor,
			IEnumerable<ParametroNotificador> parametroNotificadorRecibido,
			IEnumerable<ParametroNotificador> parametroNotificadorRecibidoAnulado,
			ConfiguracionValidadorTotales configuracionValidadorTotales,
			ConfiguracionValidadorImpuestos configuracionValidadorImpuestos,
			ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet,
			ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido,
			ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido,
			ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido,
			bool bloquearPosterior = false,
			bool bloquearAnterior = false,
			bool forzarSinBloqueo = false)
		{
			// The converted descriptor supplies both the connection and the open transaction.
			// Every command built here, and every helper that receives transactionDescriptor, runs
			// inside that one transaction. Committing or rolling back the whole save, including a
			// partial one stopped by an exception, is therefore left to the caller.
			SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(transactionDescriptor);
			// The command is disposed when this block ends, so the generated key must be read from
			// its output parameter inside the block, as happens right after execution.
			using (SqlCommand command = descriptor.SqlConnection.CreateCommand())
			{
				// SqlClient requires a command on a connection with a pending local transaction to
				// carry that transaction. If this assignment were removed, execution would fail
				// instead of running outside the transaction.
				command.Transaction = descriptor.SqlTransaction;
				command.CommandType = CommandType.StoredProcedure;
				// One parameter list serves both procedures. Only the procedure name and the
				// direction of the id parameter differ between an insert and an update.
				command.CommandText = isInsert ? sp_insert_empresaName : sp_update_empresaName;

				// The id parameter has to be the first one added in both branches. After execution
				// the new key is read from Parameters[0], so adding any parameter ahead of it
				// would make the insert read some other value as the company key.
				if (isInsert)
				{
					// For an insert the id is an output parameter that starts at 0. The procedure
					// fills it with the key of the new row.
					SqlParameter idParameter = AddParameterWithDirection(command, idParameterName, DbType.Int32,
						ParameterDirection.Output, 0);
				}
				else
				{
					// For an update the existing key goes in as input and selects the row to
					// change. A company that has never been saved should not reach this branch.
					SqlParameter idParameter = AddParameter(command, idParameterName, DbType.Int32, empresa.Id);
				}

				// Fields added without a guard, like these identity and address fields, are sent
				// on every call, so both procedures always receive an argument for them.
				SqlParameter rutCompaniaParameter = AddParameter(command, rutCompaniaParameterName, DbType.String, empresa.Rut);
				SqlParameter nombreFantasiaParameter = AddParameter(command, nombreFantasiaParameterName, DbType.String, empresa.NombreFantasia);
				SqlParameter razonSocialParameter = AddParameter(command, razonSocialParameterName, DbType.String, empresa.RazonSocial);
				SqlParameter domicilioConstituidoParameter = AddParameter(command, domicilioConstituidoParameterName, DbType.String, empresa.DomicilioConstituido);
				SqlParameter domicilioFiscalParameter = AddParameter(command, domicilioFiscalParameterName, DbType.String, empresa.DomicilioFiscal);
				// From here on, many fields are guarded. When a guard fails, the parameter is not
				// added at all, and the procedure sees the argument as missing rather than set.
				// Guards that test != null still send an empty string, while guards that use
				// string.IsNullOrEmpty also drop it. For example, an empty SmtpHost is left off,
				// but an empty UriCertificado is sent.
				if (empresa.UriCertificado != null)
					AddParameter(command, uriCertificadoParameterName, DbType.String, empresa.UriCertificado);
				if (empresa.ClaveCertificado != null)
				{
					SqlParameter claveCertificadoParameter = AddParameter(command, claveCertificadoParameterName, DbType.String,
						empresa.ClaveCertificado);
				}
				// The disabled flag has no guard and is sent as a Boolean on every save.
				AddParameter(command, deshabilitadaParameterName, DbType.Boolean, empresa.Deshabilitada);
				// The mail sending technology is sent as an Int32 on every save, whatever value
				// the entity holds.
				SqlParameter tecnologiaEnvioCorreoParameter = AddParameter(command, tecnologiaEnvioCorreoParameterName,
					DbType.Int32, empresa.TecnologiaEnvioCorreo);
				if (!string.IsNullOrEmpty(empresa.SmtpHost))
				{
					SqlParameter smtpHostParameter = AddParameter(command, smtpHostParameterName, DbType.String, empresa.SmtpHost);
				}
				// Nullable numbers are unwrapped with .Value only after HasValue has been checked,
				// so .Value cannot throw here. A null port leaves the port argument off the call.
				if (empresa.SmtpPort.HasValue)
				{
					SqlParameter smtpPortParameter = AddParameter(command, smtpPortParameterName, DbType.Int32, empresa.SmtpPort.Value);
				}
				if (empresa.SmtpTimeoutMs.HasValue)
				{
					SqlParameter smtpTimeoutMsParameter = AddParameter(command, smtpTimeoutMsParameterName, DbType.Int32, empresa.SmtpTimeoutMs.Value);
				}
				// The SSL option is sent as an Int32, while SmtpAuthentication and
				// SmtpUseDefaultCredentials just below are sent as Booleans. Keep these types
				// matched to the procedure's declared parameters when changing them.
				if (empresa.SmtpEnableSslNuevo.HasValue)
				{
					SqlParameter smtpEnableSslNuevoParameter = AddParameter(command, smtpEnableSslNuevoParameterName, DbType.Int32,
						empresa.SmtpEnableSslNuevo.Value);
				}
				if (empresa.SmtpAuthentication.HasValue)
					AddParameter(command, smtpAuthenticationParameterName, DbType.Boolean, empresa.SmtpAuthentication.Value);
				if (empresa.SmtpUseDefaultCredentials.HasValue)
				{
					SqlParameter smtpUseDefaultCredentialsParameter = AddParameter(command, smtpUseDefaultCredentialsParameterName,
						DbType.Boolean, empresa.SmtpUseDefaultCredentials.Value);
				}
				if (!string.IsNullOrEmpty(empresa.SmtpUsername))
				{
					SqlParameter smtpUsernameParameter = AddParameter(command, smtpUsernameParameterName, DbType.String, empresa.SmtpUsername);
				}
				// An empty SMTP password is treated the same as a missing one and is not sent.
				if (!string.IsNullOrEmpty(empresa.SmtpPassword))
				{
					SqlParameter smtpPasswordParameter = AddParameter(command, smtpPasswordParameterName, DbType.String, empresa.SmtpPassword);
				}
				// The Gmail and Microsoft refresh tokens are separate optional strings, each sent
				// only when non-empty, so both can be stored side by side.
				if (!string.IsNullOrEmpty(empresa.SmtpRefreshTokenOauthGmail))
				{
					SqlParameter smtpRefreshTokenOauthGmailParameter = AddParameter(command, smtpRefreshTokenOauthGmailParameterName,
						DbType.String, empresa.SmtpRefreshTokenOauthGmail);
				}
				if (!string.IsNullOrEmpty(empresa.SmtpRefreshTokenOauthMicrosoft))
				{
					SqlParameter smtpRefreshTokenOauthMicrosoftParameter = AddParameter(command, smtpRefreshTokenOauthMicrosoftParameterName,
						DbType.String, empresa.SmtpRefreshTokenOauthMicrosoft);
				}
				// The POP3 block follows the same pattern as SMTP: host, credentials and poll
				// interval are each optional, and each is omitted on its own when empty or null.
				if (!string.IsNullOrEmpty(empresa.Pop3Host))
				{
					SqlParameter pop3HostParameter = AddParameter(command, pop3HostParameterName, DbType.String, empresa.Pop3Host);
				}
				if (empresa.Pop3Port.HasValue)
				{
					SqlParameter pop3PortParameter = AddParameter(command, pop3PortParameterName, DbType.Int32, empresa.Pop3Port.Value);
				}
				if (empresa.Pop3EnableSslNuevo.HasValue)
				{
					SqlParameter pop3EnableSslNuevoParameter = AddParameter(command, pop3EnableSslNuevoParameterName, DbType.Int32,
						empresa.Pop3EnableSslNuevo.Value);
				}
				if (!string.IsNullOrEmpty(empresa.Pop3Username))
				{
					SqlParameter pop3UsernameParameter = AddParameter(command, pop3UsernameParameterName, DbType.String, empresa.Pop3Username);
				}
				if (!string.IsNullOrEmpty(empresa.Pop3Password))
				{
					SqlParameter pop3PasswordParameter = AddParameter(command, pop3PasswordParameterName, DbType.String, empresa.Pop3Password);
				}
				if (empresa.Pop3PollInterval.HasValue)
				{
					SqlParameter pop3PollIntervalParameter = AddParameter(command, pop3PollIntervalParameterName, DbType.Int32,
						empresa.Pop3PollInterval.Value);
				}
				// The flag requiring authorization of received CFE is sent on every save, unlike
				// the optional ERP tuple space names that follow.
				SqlParameter cfeRecibidoErpAuthReqParameter = AddParameter(command, cfeRecibidoErpAuthReqParameterName,
					DbType.Boolean, empresa.CfeRecibidoErpAuthReq);
				if (empresa.ErpTupleSpaceName != null)
				{
					SqlParameter erpTupleSpaceNameParameter = AddParameter(command, erpTupleSpaceNameParameterName, DbType.String,
						empresa.ErpTupleSpaceName);
				}
				if (empresa.ErpTupleSpaceContextName != null)
				{
					SqlParameter erpTupleSpaceContextNameParameter = AddParameter(command, erpTupleSpaceContextNameParameterName,
						DbType.String, empresa.ErpTupleSpaceContextName);
				}
				// UriCertificadoWs is always sent, even when null, while its key
				// ClaveCertificadoWs below is sent only when non-null.
				SqlParameter uriCertificadoWsParameter = AddParameter(command, uriCertificadoWsParameterName, DbType.String,
					empresa.UriCertificadoWs);
				if (empresa.ClaveCertificadoWs != null)
				{
					SqlParameter claveCertificadoWsParameter = AddParameter(command, claveCertificadoWsParameterName, DbType.String,
						empresa.ClaveCertificadoWs);
				}
				// The DGI web service wait time is sent as an Int32 on every save, with no range
				// check here.
				SqlParameter dgiWebServicesWaitToutMsParameter = AddParameter(command, dgiWebServicesWaitToutMsParameterName,
					DbType.Int32, empresa.DgiWebServicesWaitToutMs);
				if (!string.IsNullOrEmpty(empresa.MailFrom))
				{
					SqlParameter mailFromParameter = AddParameter(command, mailFromParameterName, DbType.String, empresa.MailFrom);
				}
				SqlParameter codigoCasaDgiPorDefectoParameter = AddParameter(command, codigoCasaDgiPorDefectoParameterName,
					DbType.Int32, empresa.CodigoCasaDgiPorDefecto);
				// The production start date is sent as a DateTime on every save.
				SqlParameter fechaSalidaProduccionParameter = AddParameter(command, fechaSalidaProduccionParameterName, DbType.DateTime,
					empresa.FechaSalidaProduccion);
				AddParameter(command, advCajaSinReporteCantMinutosParameterName, DbType.Int32, empresa.AdvCajaSinReporteCantMinutos);
				// This is the only Decimal parameter. The percentage is passed as the entity holds
				// it, with no scaling or range check in this method.
				SqlParameter porcentajeCaeDisponiblesParameter = AddParameter(command, porcentajeCaeDisponiblesParameterName,
					DbType.Decimal, empresa.PorcentajeCaeDisponibles);
				AddParameter(command, caeDisponiblesVentanaEnDiasParameterName, DbType.Int32, empresa.CaeDisponiblesVentanaEnDias);
				AddParameter(command, vencCertificadoVentanaEnDiasParameterName, DbType.Int32, empresa.VencCertificadoVentanaEnDias);
				SqlParameter cotizacionUiVentanaEnDiasParameter = AddParameter(command, cotizacionUiVentanaEnDiasParameterName,
					DbType.Int32, empresa.CotizacionUiVentanaEnDias);
				if (empresa.DestinatariosCorreoMonitoreo != null)
				{
					SqlParameter destinatariosCorreoMonitoreoParameter = AddParameter(command, destinatariosCorreoMonitoreoParameterName,
						DbType.String, empresa.DestinatariosCorreoMonitoreo);
				}
				if (empresa.DestinatariosCorreoResumen != null)
				{
					SqlParameter destinatariosCorreoResumenParameter = AddParameter(command, destinatariosCorreoResumenParameterName,
						DbType.String, empresa.DestinatariosCorreoResumen);
				}
				SqlParameter antiguedadMaxAceptCfeParameter = AddParameter(command, antiguedadMaxAceptCfeParameterName,
					DbType.Int32, empresa.AntiguedadMaxAceptCfe);
				if (empresa.CfePublicationXsltUri != null)
					AddParameter(command, cfePublicationXsltUriParameterName, DbType.String, empresa.CfePublicationXsltUri);
				// Each numbered RangoCae value is sent as an Int32 on every save. The numbered
				// groups are spread through the list, and more follow further down.
				SqlParameter rangoCae101ParameterName = AddParameter(command, rangoCae101ParameterParameterName, DbType.Int32,
					empresa.RangoCae101);
				AddParameter(command, rangoCae102ParameterParameterName, DbType.Int32, empresa.RangoCae102);
				SqlParameter rangoCae103ParameterName = AddParameter(command, rangoCae103ParameterParameterName, DbType.Int32,
					empresa.RangoCae103);
				SqlParameter rangoCae111ParameterName = AddParameter(command, rangoCae111ParameterParameterName, DbType.Int32,
					empresa.RangoCae111);
				SqlParameter rangoCae112ParameterName = AddParameter(command, rangoCae112ParameterParameterName, DbType.Int32,
					empresa.RangoCae112);
				SqlParameter rangoCae113ParameterName = AddParameter(command, rangoCae113ParameterParameterName, DbType.Int32,
					empresa.RangoCae113);
				SqlParameter rangoCae181ParameterName = AddParameter(command, rangoCae181ParameterParameterName, DbType.Int32,
					empresa.RangoCae181);
				SqlParameter rangoCae182ParameterName = AddParameter(command, rangoCae182ParameterParameterName, DbType.Int32,
					empresa.RangoCae182);
				if (empresa.Pop3AuthenticationMethod != null)
				{
					SqlParameter pop3AuthenticationMethodParameter = AddParameter(command, pop3AuthenticationMethodParameterName,
						DbType.String, empresa.Pop3AuthenticationMethod);
				}
				// The CFE controls and the two postprocessor settings are stored as plain strings.
				// They are sent only when non-null, so an empty string is still written.
				if (empresa.ControlesCfe != null)
				{
					SqlParameter controlesCfeParameter = AddParameter(command, controlesCfeParameterName, DbType.String, empresa.ControlesCfe);
				}
				if (empresa.PostprocesadoresCfe != null)
				{
					SqlParameter postprocesadoresCfeParameter = AddParameter(command, postprocesadoresCfeParameterName, DbType.String,
						empresa.PostprocesadoresCfe);
				}
				if (empresa.PostprocesadoresBatchCfe != null)
				{
					SqlParameter postprocesadoresBatchCfeParameter = AddParameter(command, postprocesadoresBatchCfeParameterName,
						DbType.String, empresa.PostprocesadoresBatchCfe);
				}
				if (empresa.ClaveInboxWs != null)
				{
					SqlParameter claveInboxWsParameter = AddParameter(command, claveInboxWsParameterName, DbType.String, empresa.ClaveInboxWs);
				}
				if (empresa.VectorInicializacionInboxWs != null)
				{
					SqlParameter vectorInicializacionInboxWsParameter = AddParameter(command, vectorInicializacionInboxWsParameterName,
						DbType.String, empresa.VectorInicializacionInboxWs);
				}
				// These configuration keys reflect the entity before the validator configurations
				// below are saved. Keys assigned there reach the database through the second
				// procedure near the end, which runs only on insert.
				if (empresa.IdConfigValidadorTotales.HasValue)
					AddParameter(command, idConfigValidadorTotalesParameterName, DbType.Int32, empresa.IdConfigValidadorTotales.Value);
				if (empresa.IdConfigValidadorImpuestos.HasValue)
					AddParameter(command, idConfigValidadorImpuestosParameterName, DbType.Int32, empresa.IdConfigValidadorImpuestos.Value);
				if (empresa.IdConfigValidadorCabVsDet.HasValue)
					AddParameter(command, idConfigValidadorCabVsDetParameterName, DbType.Int32, empresa.IdConfigValidadorCabVsDet.Value);
				// Each notifier has a name and a description, sent independently of each other
				// when non-null. The notifier's parameter rows are written separately after the
				// main procedure.
				if (empresa.NotificadorCfeEmitidoRechazadoDgi != null)
				{
					SqlParameter notificadorCfeEmitidoRechazadoDgiParameter = AddParameter(command, notificadorCfeEmitidoRechazadoDgiParameterName,
						DbType.String, empresa.NotificadorCfeEmitidoRechazadoDgi);
				}
				if (empresa.NotificadorCfeEmitidoRechazadoReceptor != null)
				{
					SqlParameter notificadorCfeEmitidoRechazadoReceptorParameter = AddParameter(command,
						notificadorCfeEmitidoRechazadoReceptorParameterName,
						DbType.String, empresa.NotificadorCfeEmitidoRechazadoReceptor);
				}
				if (empresa.NotificadorCfeRecibido != null)
				{
					SqlParameter notificadorCfeRecibidoParameter = AddParameter(command, notificadorCfeRecibidoParameterName,
						DbType.String, empresa.NotificadorCfeRecibido);
				}
				if (empresa.NotificadorCfeRecibidoAnulado != null)
				{
					SqlParameter notificadorCfeRecibidoAnuladoParameter = AddParameter(command, notificadorCfeRecibidoAnuladoParameterName,
						DbType.String, empresa.NotificadorCfeRecibidoAnulado);
				}
				if (empresa.DescripcionNotificadorCfeEmitidoRechazadoDgi != null)
				{
					SqlParameter descripcionNotificadorCfeEmitidoRechazadoDgiParameter = AddParameter(command,
						descripcionNotificadorCfeEmitidoRechazadoDgiParameterName, DbType.String,
						empresa.DescripcionNotificadorCfeEmitidoRechazadoDgi);
				}
				if (empresa.DescripcionNotificadorCfeEmitidoRechazadoReceptor != null)
				{
					SqlParameter descripcionNotificadorCfeEmitidoRechazadoReceptorParameter = AddParameter(command,
						descripcionNotificadorCfeEmitidoRechazadoReceptorParameterName, DbType.String,
						empresa.DescripcionNotificadorCfeEmitidoRechazadoReceptor);
				}
				if (empresa.DescripcionNotificadorCfeRecibido != null)
				{
					SqlParameter descripcionNotificadorCfeRecibidoParameter = AddParameter(command,
						descripcionNotificadorCfeRecibidoParameterName, DbType.String,
						empresa.DescripcionNotificadorCfeRecibido);
				}
				if (empresa.DescripcionNotificadorCfeRecibidoAnulado != null)
				{
					SqlParameter descripcionNotificadorCfeRecibidoAnuladoParameter = AddParameter(command,
						descripcionNotificadorCfeRecibidoAnuladoParameterName, DbType.String,
						empresa.DescripcionNotificadorCfeRecibidoAnulado);
				}
				// The mail reading technology is always sent. The IMAP settings after it are each
				// optional.
				SqlParameter tecnologiaLecturaCorreoParameter = AddParameter(command, tecnologiaLecturaCorreoParameterName, DbType.Int32,
					empresa.TecnologiaLecturaCorreo);
				if (empresa.ImapHost != null)
				{
					SqlParameter imapHostParameter = AddParameter(command, imapHostParameterName, DbType.String, empresa.ImapHost);
				}
				// The nullable itself, not .Value, is passed here. The HasValue guard ensures it
				// holds a number when the parameter is added.
				if (empresa.ImapPort.HasValue)
					AddParameter(command, imapPortParameterName, DbType.Int32, empresa.ImapPort);
				if (empresa.ImapEnableSslNuevo.HasValue)
					AddParameter(command, imapEnableSslNuevoParameterName, DbType.Int32, empresa.ImapEnableSslNuevo);
				if (empresa.ImapUsername != null)
				{
					SqlParameter imapUsernameParameter = AddParameter(command, imapUsernameParameterName, DbType.String, empresa.ImapUsername);
				}
				if (empresa.ImapPassword != null)
					AddParameter(command, imapPasswordParameterName, DbType.String, empresa.ImapPassword);
				if (empresa.ImapPollInterval.HasValue)
				{
					SqlParameter imapPollIntervalParameter = AddParameter(command, imapPollIntervalParameterName, DbType.Int32,
						empresa.ImapPollInterval);
				}
				if (empresa.ImapAuthenticationMethod != null)
				{
					SqlParameter imapAuthenticationMethodParameter = AddParameter(command, imapAuthenticationMethodParameterName,
						DbType.String, empresa.ImapAuthenticationMethod);
				}
				// IMAP refresh tokens use string.IsNullOrEmpty, while IMAP host, username and
				// password above use != null. An empty IMAP host is sent, but an empty IMAP token
				// is not.
				if (!string.IsNullOrEmpty(empresa.ImapRefreshTokenOauthGmail))
				{
					SqlParameter imapRefreshTokenOauthGmailParameter = AddParameter(command, imapRefreshTokenOauthGmailParameterName,
						DbType.String, empresa.ImapRefreshTokenOauthGmail);
				}
				if (!string.IsNullOrEmpty(empresa.ImapRefreshTokenOauthMicrosoft))
					AddParameter(command, imapRefreshTokenOauthMicrosoftParameterName,
						DbType.String, empresa.ImapRefreshTokenOauthMicrosoft);
				// The user authentication type and the domain name and path that follow are
				// optional and are sent independently. This method does not check that they are
				// consistent with each other.
				if (empresa.TipoAutenticacionUsuarios.HasValue)
				{
					SqlParameter tipoAutenticacionUsuariosParameter = AddParameter(command, tipoAutenticacionUsuariosParameterName,
						DbType.Int32, empresa.TipoAutenticacionUsuarios);
				}
				if (empresa.NombreDominioAds != null)
				{
					SqlParameter nombreDominioAdsParameter = AddParameter(command, nombreDominioAdsParameterName,
						DbType.String, empresa.NombreDominioAds);
				}
				if (empresa.PathDominioAds != null)
				{
					SqlParameter pathDominioAdsParameter = AddParameter(command, pathDominioAdsParameterName, DbType.String, empresa.PathDominioAds);
				}
				if (empresa.ClaveAccesoPublicacionWebEnLaNube != null)
				{
					SqlParameter claveAccesoPublicacionWebEnLaNubeParameter = AddParameter(command,
						claveAccesoPublicacionWebEnLaNubeParameterName,
						DbType.String, empresa.ClaveAccesoPublicacionWebEnLaNube);
				}
				AddParameter(command, rangoCae121ParameterParameterName, DbType.Int32, empresa.RangoCae121);
				SqlParameter rangoCae122ParameterName = AddParameter(command, rangoCae122ParameterParameterName, DbType.Int32,
					empresa.RangoCae122);
				SqlParameter rangoCae123ParameterName = AddParameter(command, rangoCae123ParameterParameterName, DbType.Int32,
					empresa.RangoCae123);
				AddParameter(command, rangoCae124ParameterParameterName, DbType.Int32, empresa.RangoCae124);
				// The last mail read time is sent only when set. Otherwise the argument is left
				// off the call.
				if (empresa.UltimaLecturaCorreo.HasValue)
					AddParameter(command, ultimaLecturaCorreoParameterName, DbType.DateTime, empresa.UltimaLecturaCorreo);
				SqlParameter rangoCae131ParameterName = AddParameter(command, rangoCae131ParameterParameterName, DbType.Int32,
					empresa.RangoCae131);
				AddParameter(command, rangoCae132ParameterParameterName, DbType.Int32, empresa.RangoCae132);
				SqlParameter rangoCae133ParameterName = AddParameter(command, rangoCae133ParameterParameterName, DbType.Int32,
					empresa.RangoCae133);
				SqlParameter rangoCae141ParameterName = AddParameter(command, rangoCae141ParameterParameterName, DbType.Int32,
					empresa.RangoCae141);
				SqlParameter rangoCae142ParameterName = AddParameter(command, rangoCae142ParameterParameterName, DbType.Int32,
					empresa.RangoCae142);
				AddParameter(command, rangoCae143ParameterParameterName, DbType.Int32, empresa.RangoCae143);
				if (empresa.CuentasTestigoEnvioReceptor != null)
				{
					SqlParameter cuentasTestigoEnvioReceptorParameter = AddParameter(command, cuentasTestigoEnvioReceptorParameterName,
						DbType.String, empresa.CuentasTestigoEnvioReceptor);
				}
				// The user security policy key is sent only when the company has one assigned.
				if (empresa.IdPoliticaSeguridadUsuario.HasValue)
				{
					SqlParameter idPoliticaSeguridadUsuarioParameter = AddParameter(command, idPoliticaSeguridadUsuarioParameterName,
						DbType.Int32, empresa.IdPoliticaSeguridadUsuario.Value);
				}
				// The nullable Boolean is passed directly after its HasValue check, so the
				// parameter always carries true or false.
				if (empresa.CifrarSiempreComplFiscalCtaAj.HasValue)
				{
					SqlParameter cifrarSiempreComplFiscalCtaAjParameter = AddParameter(command, cifrarSiempreComplFiscalCtaAjParameterName,
						DbType.Boolean, empresa.CifrarSiempreComplFiscalCtaAj);
				}
				if (!string.IsNullOrEmpty(empresa.Telefono1))
				{
					SqlParameter telefono1Parameter = AddParameter(command, telefono1ParameterName, DbType.String, empresa.Telefono1);
				}
				if (!string.IsNullOrEmpty(empresa.Telefono2))
				{
					SqlParameter telefono2Parameter = AddParameter(command, telefono2ParameterName, DbType.String, empresa.Telefono2);
				}
				if (!string.IsNullOrEmpty(empresa.Email))
				{
					SqlParameter emailParameter = AddParameter(command, emailParameterName, DbType.String, empresa.Email);
				}
				if (!string.IsNullOrEmpty(empresa.ResolucionDgi))
				{
					SqlParameter resolucionDgiParameter = AddParameter(command, resolucionDgiParameterName, DbType.String, empresa.ResolucionDgi);
				}
				// Each DGI document family pairs an optional date with an optional resolution
				// string. Each is sent independently, so a date without a resolution sends only
				// the date.
				if (empresa.FechaResguardos.HasValue)
				{
					SqlParameter fechaResguardosParameter = AddParameter(command, fechaResguardosParameterName, DbType.DateTime,
						empresa.FechaResguardos);
				}
				if (!string.IsNullOrEmpty(empresa.ResolucionDgiResguardos))
				{
					SqlParameter resolucionDgiResguardosParameter = AddParameter(command, resolucionDgiResguardosParameterName,
						DbType.String, empresa.ResolucionDgiResguardos);
				}
				if (empresa.FechaRemitos.HasValue)
					AddParameter(command, fechaRemitosParameterName, DbType.DateTime, empresa.FechaRemitos);
				if (!string.IsNullOrEmpty(empresa.ResolucionDgiRemitos))
				{
					SqlParameter resolucionDgiRemitosParameter = AddParameter(command, resolucionDgiRemitosParameterName,
						DbType.String, empresa.ResolucionDgiRemitos);
				}
				if (empresa.FechaExportacion.HasValue)
				{
					SqlParameter fechaExportacionParameter = AddParameter(command, fechaExportacionParameterName, DbType.DateTime,
						empresa.FechaExportacion);
				}
				if (!string.IsNullOrEmpty(empresa.ResolucionDgiExportacion))
				{
					SqlParameter resolucionDgiExportacionParameter = AddParameter(command, resolucionDgiExportacionParameterName,
						DbType.String, empresa.ResolucionDgiExportacion);
				}
				if (empresa.FechaCtaAjena.HasValue)
				{
					SqlParameter fechaCtaAjenaParameter = AddParameter(command, fechaCtaAjenaParameterName, DbType.DateTime,
						empresa.FechaCtaAjena);
				}
				if (!string.IsNullOrEmpty(empresa.ResolucionDgiCtaAjena))
				{
					SqlParameter resolucionDgiCtaAjenaParameter = AddParameter(command, resolucionDgiCtaAjenaParameterName, DbType.String,
						empresa.ResolucionDgiCtaAjena);
				}
				if (!string.IsNullOrEmpty(empresa.SitioPublicacion))
				{
					SqlParameter sitioPublicacionParameter = AddParameter(command, sitioPublicacionParameterName, DbType.String, empresa.SitioPublicacion);
				}
				// The flag for sending all CFE to DGI is optional. When null, the argument is left
				// off instead of being sent as false.
				if (empresa.DebeEnviarTodosLosCfeADgi.HasValue)
				{
					SqlParameter debeEnviarTodosLosCfeADgiParameter = AddParameter(command, debeEnviarTodosLosCfeADgiParameterName,
						DbType.Boolean, empresa.DebeEnviarTodosLosCfeADgi.Value);
				}
				if (empresa.FechaDeshabilitacion.HasValue)
				{
					SqlParameter fechaDeshabilitacionParameter = AddParameter(command, fechaDeshabilitacionParameterName, DbType.DateTime, empresa.FechaDeshabilitacion);
				}
				if (empresa.IdListaPrecios.HasValue)
				{
					SqlParameter idListaPreciosParameter = AddParameter(command, idListaPreciosParameterName, DbType.Int32, empresa.IdListaPrecios.Value);
				}
				if (empresa.FormateoDecimales.HasValue)
				{
					SqlParameter formateoDecimalesParameter = AddParameter(command, formateoDecimalesParameterName, DbType.Int32,
						empresa.FormateoDecimales.Value);
				}
				if (empresa.IdPlantillaCorreo.HasValue)
					AddParameter(command, idPlantillaCorreoParameterName, DbType.Int32, empresa.IdPlantillaCorreo.Value);
				// Serialize turns the print options object into a single string value for one
				// column. It is called only when the object exists, so a null object is never
				// serialized.
				if (empresa.OpcionesRepImpresa != null)
					AddParameter(command, opcionesRepImpresaParameterName, DbType.String, empresa.OpcionesRepImpresa.Serialize());
				if (empresa.IdPlantillaCorreoEstadoCuenta.HasValue)
				{
					SqlParameter idPlantillaCorreoEstadoCuentaParameter = AddParameter(command,
						idPlantillaCorreoEstadoCuentaParameterName, DbType.Int32, empresa.IdPlantillaCorreoEstadoCuenta.Value);
				}
				if (empresa.IdDistribuidor.HasValue)
				{
					SqlParameter idDistribuidorParameter = AddParameter(command, idDistribuidorParameterName, DbType.Int32,
						empresa.IdDistribuidor.Value);
				}
				// The payment platform options are serialized into one string the same way, and
				// only when present.
				if (empresa.OpcionesPlataformasPago != null)
				{
					SqlParameter opcionesPlataformasPagoParameter = AddParameter(command, opcionesPlataformasPagoParameterName, DbType.String, empresa.OpcionesPlataformasPago.Serialize());
				}
				// The professional secrecy flag is always sent as a Boolean.
				SqlParameter habilitarSecretoProfesionalParameter = AddParameter(command, habilitarSecretoProfesionalParameterName,
					DbType.Boolean, empresa.HabilitarSecretoProfesional);
				// The received-CFE configuration keys are sent as the entity holds them at this
				// point, with the same timing as the emitted ones above.
				if (empresa.IdConfigValidadorTotalesCfeRecibido.HasValue)
				{
					SqlParameter idConfigValidadorTotalesCfeRecibidoParameter =
						AddParameter(command, idConfigValidadorTotalesCfeRecibidoParameterName, DbType.Int32,
							empresa.IdConfigValidadorTotalesCfeRecibido.Value);
				}
				if (empresa.IdConfigValidadorImpuestosCfeRecibido.HasValue)
				{
					SqlParameter idConfigValidadorImpuestosCfeRecibidoParameter =
						AddParameter(command, idConfigValidadorImpuestosCfeRecibidoParameterName, DbType.Int32,
							empresa.IdConfigValidadorImpuestosCfeRecibido.Value);
				}
				if (empresa.IdConfigValidadorCabVsDetCfeRecibido.HasValue)
				{
					SqlParameter idConfigValidadorCabVsDetCfeRecibidoParameter =
						AddParameter(command, idConfigValidadorCabVsDetCfeRecibidoParameterName, DbType.Int32,
							empresa.IdConfigValidadorCabVsDetCfeRecibido.Value);
				}
				// The date alert flag and the RangoCae 151 to 153 values are sent on every save.
				AddParameter(command, deshabilitarAlertaFechaParameterName, DbType.Boolean, empresa.DeshabilitarAlertaFecha);
				AddParameter(command, rangoCae151ParameterParameterName, DbType.Int32, empresa.RangoCae151);
				AddParameter(command, rangoCae152ParameterParameterName, DbType.Int32, empresa.RangoCae152);
				SqlParameter rangoCae153ParameterName = AddParameter(command, rangoCae153ParameterParameterName, DbType.Int32,
					empresa.RangoCae153);
				// This run of flags, the disabling reason and the registration date are all sent
				// unconditionally, so they are rewritten on every update.
				SqlParameter tieneFuncionesErpParameter = AddParameter(command, tieneFuncionesErpParameterName, DbType.Boolean,
					empresa.TieneFuncionesErp);
				SqlParameter envioPlataformasPagoParameter = AddParameter(command, envioPlataformasPagoParameterName, DbType.Boolean,
					empresa.EnvioPlataformasPago);
				SqlParameter motivoDeshabilitacionParameter = AddParameter(command, motivoDeshabilitacionParameterName,
					DbType.String, empresa.MotivoDeshabilitacion);
				SqlParameter fechaAltaParameter = AddParameter(command, fechaAltaParameterName, DbType.DateTime, empresa.FechaAlta);
				SqlParameter envioReporteDiarioParameter = AddParameter(command, envioReporteDiarioParameterName, DbType.Boolean,
					empresa.EnvioReporteDiario);
				SqlParameter habilitarCuentaTercerosParameter = AddParameter(command, habilitarCuentaTercerosParameterName,
					DbType.Boolean, empresa.HabilitarCuentaTerceros);
				AddParameter(command, habilitarAlertaPrimerEnvioParameterName, DbType.Boolean, empresa.HabilitarAlertaPrimerEnvio);
				AddParameter(command, permitirCodigosRepetidosParameterName, DbType.Boolean, empresa.PermitirCodigosRepetidos);
				SqlParameter esLiteralENuevoParameter = AddParameter(command, esLiteralENuevoParameterName, DbType.Int32,
					empresa.EsLiteralENuevo);
				SqlParameter accesoAppMovilParameter = AddParameter(command, accesoAppMovilParameterName, DbType.Boolean,
					empresa.AccesoAppMovil);
				SqlParameter habilitarPosParameter = AddParameter(command, habilitarPosParameterName, DbType.Boolean,
					empresa.HabilitarPos);
				// The system id and terminal group are optional strings, omitted when empty.
				if (!string.IsNullOrEmpty(empresa.SystemId))
					AddParameter(command, systemIdParameterName, DbType.String, empresa.SystemId);
				// PosPlan is compared with null before the cast to int, so only a present value
				// reaches the cast and the plan is sent as its numeric value.
				if (empresa.PosPlan != null)
				{
					SqlParameter posPlanParameter = AddParameter(command, posPlanParameterName, DbType.Int32, (int)empresa.PosPlan);
				}
				if (!string.IsNullOrEmpty(empresa.TerminalGroup))
				{
					SqlParameter terminalGroupParameter = AddParameter(command, terminalGroupParameterName, DbType.String,
						empresa.TerminalGroup);
				}
				// TaxRefund follows the same guarded cast to its numeric value.
				if (empresa.TaxRefund != null)
					AddParameter(command, taxRefundParameterName, DbType.Int32, (int)empresa.TaxRefund);
				SqlParameter habilitarPosAdminParameter = AddParameter(command, habilitarPosAdminParameterName, DbType.Boolean,
					empresa.HabilitarPosAdmin);
				// The summary mail frequency is sent as its integer value on every save. It also
				// decides whether the alert settings further down are written.
				SqlParameter frecuenciaCorreoResumenParameter = AddParameter(command, frecuenciaCorreoResumenParameterName,
					DbType.Int32, (int)empresa.FrecuenciaCorreoResumen);
				SqlParameter envioNotificacionReporteDiarioParameter = AddParameter(command,
					envioNotificacionReporteDiarioParameterName, DbType.Boolean, empresa.EnvioNotificacionReporteDiario);
				SqlParameter marcadaParaEliminarParameter = AddParameter(command, marcadaParaEliminarParameterName,
					DbType.Boolean, empresa.MarcadaParaEliminar);
				// The mail template options are serialized only when present, like the other
				// option objects.
				if (empresa.OpcionesPlantillaCorreo != null)
				{
					SqlParameter opcionesPlantillaCorreoParameter = AddParameter(command, opcionesPlantillaCorreoParameterName,
						DbType.String, empresa.OpcionesPlantillaCorreo.Serialize());
				}
				SqlParameter receptorObligatorioParameter = AddParameter(command, receptorObligatorioParameterName, DbType.Boolean,
					empresa.ReceptorObligatorio);
				// The POS type is sent as its integer value on every save.
				SqlParameter tipoPosParameter = AddParameter(command, tipoPosParameterName, DbType.Int32, (int)empresa.TipoPos);
				if (empresa.FrecuenciaCorreoResumen == FrecuenciaCorreoResumen.TodosLosDias &&
					empresa.AlertasFrecuenciaEnvioReporteEstado != null)
				{
					SqlParameter alertasFrecuenciaEnvioReporteEstadoParameter = AddParameter(command,
						alertasFrecuenciaEnvioReporteEstadoParameterName, DbType.String,
						empresa.AlertasFrecuenciaEnvioReporteEstado.Serialize());
				}
				SqlParameter integracionConMercadoLibreParameter = AddParameter(command, integracionConMercadoLibreParameterName,
					DbType.Boolean, empresa.IntegracionConMercadoLibre);
				// The marketplace refresh token is sent only when non-empty. The user id below is
				// sent only when set.
				if (!string.IsNullOrEmpty(empresa.RefreshTokenOauthMercadoLibre))
				{
					SqlParameter refreshTokenOauthMercadoLibreParameter = AddParameter(command,
						refreshTokenOauthMercadoLibreParameterName, DbType.String, empresa.RefreshTokenOauthMercadoLibre);
				}
				if (empresa.UserIdMercadoLibre.HasValue)
				{
					// This is the only Int64 parameter. The user id is passed through without
					// narrowing.
					SqlParameter userIdMercadoLibreParameter = AddParameter(command, userIdMercadoLibreParameterName, DbType.Int64,
						empresa.UserIdMercadoLibre.Value);
				}
				SqlParameter actualizacionDeUrlRealizadaParameter = AddParameter(command, actualizacionDeUrlRealizadaParameterName,
					DbType.Boolean, empresa.ActualizacionDeUrlRealizada);
				SqlParameter actualizacionDeContactoTecnicoRealizadaParameter = AddParameter(command,
					actualizacionDeContactoTecnicoRealizadaParameterName, DbType.Boolean,
					empresa.ActualizacionDeContactoTecnicoRealizada);
				// Both dates are sent on every save, whatever value the entity holds.
				AddParameter(command, fechaHabilitacionParameterName, DbType.DateTime, empresa.FechaHabilitacion);
				AddParameter(command, fechaCambioADistribuidorParameterName, DbType.DateTime, empresa.FechaCambioADistribuidor);
				SqlParameter loginConOktaParameter = AddParameter(command, loginConOktaParameterName, DbType.Boolean,
					empresa.LoginConOkta);
				// This runs the insert or update procedure. Every later step depends on
				// empresa.Id, and for an insert that key exists only after this call.
				int affectedRows = ExecuteCommand(command);
				if (isInsert)
					empresa.Id = Convert.ToInt32(command.Parameters[0].Value);
			}
			// A null list leaves the stored parameters of this notifier type untouched, while a
			// non-null list replaces them. On update, the existing rows of the type are deleted
			// first. On insert there are none to delete. An empty list on update removes all
			// parameters of this type and inserts nothing.
			if (parametroNotificadorEmitidoRechazadoDgi != null)
			{
				if (!isInsert)
					DeleteParametroNotificador(transactionDescriptor, empresa.Id, TipoNotificador.CfeEmitidoRechazadoDgi, null);
				foreach (ParametroNotificador pn in parametroNotificadorEmitidoRechazadoDgi)
				{
					// Each item must carry the notifier type of the list it came in. A mismatch
					// throws BugException partway through, after earlier rows of this save have
					// already been written in the same transaction.
					if (pn.TipoNotificador != TipoNotificador.CfeEmitidoRechazadoDgi)
						throw new Trx.Exceptions.BugException();
					// IdEmpresa is overwritten with this company's key, so callers need not set
					// it. For an insert, this is how each item picks up the key just generated.
					pn.IdEmpresa = empresa.Id;
					InsertParametroNotificador(transactionDescriptor, pn);
				}
			}
			// The same replace-by-type steps apply to parameters for CFE rejected by the receptor.
			if (parametroNotificadorEmitidoRechazadoReceptor != null)
			{
				if (!isInsert)
					DeleteParametroNotificador(transactionDescriptor, empresa.Id, TipoNotificador.CfeEmitidoRechazadoReceptor, null);
				foreach (ParametroNotificador pn in parametroNotificadorEmitidoRechazadoReceptor)
				{
					if (pn.TipoNotificador != TipoNotificador.CfeEmitidoRechazadoReceptor)
						throw new Trx.Exceptions.BugException();
					pn.IdEmpresa = empresa.Id;
					InsertParametroNotificador(transactionDescriptor, pn);
				}
			}
			// The same replace-by-type steps apply to parameters for received CFE.
			if (parametroNotificadorRecibido != null)
			{
				if (!isInsert)
					DeleteParametroNotificador(transactionDescriptor, empresa.Id, TipoNotificador.CfeRecibido, null);
				foreach (ParametroNotificador pn in parametroNotificadorRecibido)
				{
					if (pn.TipoNotificador != TipoNotificador.CfeRecibido)
						throw new Trx.Exceptions.BugException();
					pn.IdEmpresa = empresa.Id;
					InsertParametroNotificador(transactionDescriptor, pn);
				}
			}
			// The same replace-by-type steps apply to parameters for cancelled received CFE.
			if (parametroNotificadorRecibidoAnulado != null)
			{
				if (!isInsert)
					DeleteParametroNotificador(transactionDescriptor, empresa.Id, TipoNotificador.CfeRecibidoAnulado, null);
				foreach (ParametroNotificador pn in parametroNotificadorRecibidoAnulado)
				{
					if (pn.TipoNotificador != TipoNotificador.CfeRecibidoAnulado)
						throw new Trx.Exceptions.BugException();
					pn.IdEmpresa = empresa.Id;
					InsertParametroNotificador(transactionDescriptor, pn);
				}
			}
			// The configuration is first stamped with the company key. Insert or update is then
			// chosen by comparing the entity's stored key with the configuration's Id. If the
			// entity key is null and config.Id is 0, the keys differ because a null int? never
			// equals 0, so a new row is inserted. If both are 12, the row is updated in place. If
			// the entity holds 12 and the config holds 0, a new row is inserted and the entity
			// then points to it.
			if (configuracionValidadorTotales != null)
			{
				configuracionValidadorTotales.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorTotales != configuracionValidadorTotales.Id)
				{
					InsertConfiguracionValidadorTotales(transactionDescriptor, configuracionValidadorTotales);
					// The Id read from the configuration after the insert becomes the entity's
					// reference to it. That in-memory value is what the second procedure below
					// writes for a new company.
					empresa.IdConfigValidadorTotales = configuracionValidadorTotales.Id;
				}
				else
				{
					UpdateConfiguracionValidadorTotales(transactionDescriptor, configuracionValidadorTotales);
				}
			}
			// The impuestos configuration follows the same compare-then-insert-or-update rule on
			// its own key.
			if (configuracionValidadorImpuestos != null)
			{
				configuracionValidadorImpuestos.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorImpuestos != configuracionValidadorImpuestos.Id)
				{
					InsertConfiguracionValidadorImpuestos(transactionDescriptor, configuracionValidadorImpuestos);
					empresa.IdConfigValidadorImpuestos = configuracionValidadorImpuestos.Id;
				}
				else
				{
					UpdateConfiguracionValidadorImpuestos(transactionDescriptor, configuracionValidadorImpuestos);
				}
			}
			// The header-versus-detail configuration follows the same rule on its own key.
			if (configuracionValidadorCabVsDet != null)
			{
				configuracionValidadorCabVsDet.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorCabVsDet != configuracionValidadorCabVsDet.Id)
				{
					InsertConfiguracionValidadorCabVsDet(transactionDescriptor, configuracionValidadorCabVsDet);
					empresa.IdConfigValidadorCabVsDet = configuracionValidadorCabVsDet.Id;
				}
				else
				{
					UpdateConfiguracionValidadorCabVsDet(transactionDescriptor, configuracionValidadorCabVsDet);
				}
			}
			// The received-CFE configurations reuse the same insert and update helpers as the
			// emitted ones. They are tracked by separate keys on the entity, so the emitted and
			// received configurations of a kind are referenced independently.
			if (configuracionValidadorTotalesCfeRecibido != null)
			{
				configuracionValidadorTotalesCfeRecibido.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorTotalesCfeRecibido != configuracionValidadorTotalesCfeRecibido.Id)
				{
					InsertConfiguracionValidadorTotales(transactionDescriptor, configuracionValidadorTotalesCfeRecibido);
					empresa.IdConfigValidadorTotalesCfeRecibido = configuracionValidadorTotalesCfeRecibido.Id;
				}
				else
				{
					UpdateConfiguracionValidadorTotales(transactionDescriptor, configuracionValidadorTotalesCfeRecibido);
				}
			}
			if (configuracionValidadorImpuestosCfeRecibido != null)
			{
				configuracionValidadorImpuestosCfeRecibido.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorImpuestosCfeRecibido != configuracionValidadorImpuestosCfeRecibido.Id)
				{
					InsertConfiguracionValidadorImpuestos(transactionDescriptor, configuracionValidadorImpuestosCfeRecibido);
					empresa.IdConfigValidadorImpuestosCfeRecibido = configuracionValidadorImpuestosCfeRecibido.Id;
				}
				else
				{
					UpdateConfiguracionValidadorImpuestos(transactionDescriptor, configuracionValidadorImpuestosCfeRecibido);
				}
			}
			if (configuracionValidadorCabVsDetCfeRecibido != null)
			{
				configuracionValidadorCabVsDetCfeRecibido.IdEmpresa = empresa.Id;
				if (empresa.IdConfigValidadorCabVsDetCfeRecibido != configuracionValidadorCabVsDetCfeRecibido.Id)
				{
					InsertConfiguracionValidadorCabVsDet(transactionDescriptor, configuracionValidadorCabVsDetCfeRecibido);
					empresa.IdConfigValidadorCabVsDetCfeRecibido = configuracionValidadorCabVsDetCfeRecibido.Id;
				}
				else
				{
					UpdateConfiguracionValidadorCabVsDet(transactionDescriptor, configuracionValidadorCabVsDetCfeRecibido);
				}
			}
			// On insert, the first procedure ran before the configuration keys above were
			// assigned. A second procedure writes those keys onto the new row. Updates skip this
			// step.
			if (isInsert)
			{
				using (SqlCommand command = descriptor.SqlConnection.CreateCommand())
				{
					command.Transaction = descriptor.SqlTransaction;
					command.CommandType = CommandType.StoredProcedure;
					// This procedure receives only the company key and the configuration keys, so
					// it touches no other column.
					command.CommandText = sp_update_empresaName_CfeConfigIdsStaticName;
					// The id goes in as input here. It is the key returned by the first procedure.
					AddParameter(command, idParameterName, DbType.Int32, empresa.Id);
					// Keys that are still null are left off, just as in the main call.
					if (empresa.IdConfigValidadorTotales.HasValue)
					{
						SqlParameter idConfigValidadorTotalesParameter = AddParameter(command, idConfigValidadorTotalesParameterName, DbType.Int32, empresa.IdConfigValidadorTotales.Value);
					}
					if (empresa.IdConfigValidadorImpuestos.HasValue)
						AddParameter(command, idConfigValidadorImpuestosParameterName, DbType.Int32, empresa.IdConfigValidadorImpuestos.Value);
					if (empresa.IdConfigValidadorCabVsDet.HasValue)
					{
						SqlParameter idConfigValidadorCabVsDetParameter = AddParameter(command, idConfigValidadorCabVsDetParameterName, DbType.Int32, empresa.IdConfigValidadorCabVsDet.Value);
					}
					if (empresa.IdConfigValidadorTotalesCfeRecibido.HasValue)
					{
						SqlParameter idConfigValidadorTotalesCfeRecibidoParameter =
							AddParameter(command, idConfigValidadorTotalesCfeRecibidoParameterName, DbType.Int32,
								empresa.IdConfigValidadorTotalesCfeRecibido.Value);
					}
					if (empresa.IdConfigValidadorImpuestosCfeRecibido.HasValue)
					{
						SqlParameter idConfigValidadorImpuestosCfeRecibidoParameter =
							AddParameter(command, idConfigValidadorImpuestosCfeRecibidoParameterName, DbType.Int32,
								empresa.IdConfigValidadorImpuestosCfeRecibido.Value);
					}
					if (empresa.IdConfigValidadorCabVsDetCfeRecibido.HasValue)
					{
						SqlParameter idConfigValidadorCabVsDetCfeRecibidoParameter =
							AddParameter(command, idConfigValidadorCabVsDetCfeRecibidoParameterName, DbType.Int32,
								empresa.IdConfigValidadorCabVsDetCfeRecibido.Value);
					}
					// This runs the key update inside the same transaction, before any default
					// rows are created.
					int affectedRows = ExecuteCommand(command);
				}
				// Default payment methods and mail templates are created only for a new company.
				// They run after the key update, and each takes the key or the entity already
				// holding its final ids.
				InsertDefaultMediosPago(transactionDescriptor, empresa.Id);
				InsertDefaultPlantillaCorreo(transactionDescriptor, empresa);
				InsertPlantillaCorreoEstadoCuenta(transactionDescriptor, empresa);
				InsertDefaultPlantillasCorreo(transactionDescriptor, empresa);
			}
		}

		#endregion
	}
}
