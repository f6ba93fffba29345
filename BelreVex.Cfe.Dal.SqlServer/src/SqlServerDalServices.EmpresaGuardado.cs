/*
 * Inserts or updates one Empresa row through a stored procedure that runs inside the caller's SQL
 * transaction. SaveEmpresa picks the insert or update procedure from esInsert and binds @Id either
 * as an output or as the existing key. It then adds one named parameter per Empresa field, but
 * most of them only when the field holds a value, so unset fields are left out of the call.
 * ExecuteCommand runs the procedure, and on insert the generated key is read back from the first
 * parameter into empresa.Id. The command shares the connection and transaction carried by the
 * transaction descriptor, so the write belongs to the caller's unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Trx.Messaging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        # region InsertarActualizar

        /// <summary>
        /// Builds and runs a single stored-procedure call for the given company; esInsert decides
        /// between creating a new row and overwriting the row whose key is empresa.Id. On insert,
        /// the only change made to empresa is the new Id written back after execution. The
        /// notifier, validator and certificate-store arguments are part of the signature, and the
        /// two trailing flags default to false.
        /// </summary>
        private void SaveEmpresa(ITransactionDescriptor transaction, Empresa empresa, bool esInsert, IEnumerable<ParametroNotificador> notificadorCfeEmitidoRechazadoDgi, IEnumerable<ParametroNotificador> notificadorCfeEmitidoRechazadoReceptor, IEnumerable<ParametroNotificador> notificadorCfeRecibido, IEnumerable<ParametroNotificador> notificadorCfeRecibidoAnulado, ConfiguracionValidadorTotales validadorTotales, ConfiguracionValidadorImpuestos validadorImpuestos, ConfiguracionValidadorCabVsDet validadorCabeceraDetalle, ConfiguracionValidadorTotales validadorTotales2, ConfiguracionValidadorImpuestos validadorImpuestos2, ConfiguracionValidadorCabVsDet validadorCabeceraDetalle2, bool readWriteCertificadosAlmacenesSeguros = false, bool lectibilidadCertificadosAlmacenesSeguros = false)
        {
            // Converts the abstract descriptor into the SQL Server one, which supplies both the
            // open connection and its active SqlTransaction; the command needs both to join the
            // caller's work.
            var td = ToSqlTransactionDescriptor(transaction);
            // The using block disposes only the command. The connection and transaction come from
            // the descriptor and are not closed here, so the caller can still commit or roll back
            // afterwards.
            using (SqlCommand cmd = td.SqlConnection.CreateCommand())
            {
                // ADO.NET rejects running a command on a connection with a pending local
                // transaction unless Transaction is set to that transaction, so this assignment
                // must happen before execution.
                cmd.Transaction = td.SqlTransaction;
                // With StoredProcedure, CommandText is taken as a procedure name, and SQL Server
                // matches each added parameter by its name rather than by position.
                cmd.CommandType = CommandType.StoredProcedure;
                // Both procedure names come from the shared StoredProceduresDictionary instance,
                // so the actual procedures can be remapped there without touching this method.
                if (esInsert)
                {
                    cmd.CommandText = StoredProceduresDictionary.Instance.InsertarEmpresa;
                }
                else
                {
                    cmd.CommandText = StoredProceduresDictionary.Instance.ActualizarEmpresa;
                }                
                // @Id has to be the first parameter added, because the insert path reads the
                // generated key back through Parameters[0] after execution; moving this block
                // would make that read return a different parameter.
                if (esInsert)
                {
                    // On insert @Id is an output parameter with a starting value of 0, which the
                    // insert procedure is expected to replace with the new key.
                    AddParameterWithDirection(cmd, "@Id", DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    // On update @Id is an input and identifies the row to overwrite, so empresa.Id
                    // must already hold the stored key.
                    AddParameter(cmd, "@Id", DbType.Int32, empresa.Id);
                }                
                // Rut, names and addresses are always sent, even when null, so both procedures
                // always receive these five parameters.
                AddParameter(cmd, "@Rut", DbType.String, empresa.Rut);
                AddParameter(cmd, "@NombreFantasia", DbType.String, empresa.NombreFantasia);
                AddParameter(cmd, "@RazonSocial", DbType.String, empresa.RazonSocial);
                AddParameter(cmd, "@DomicilioConstituido", DbType.String, empresa.DomicilioConstituido);
                AddParameter(cmd, "@DomicilioFiscal", DbType.String, empresa.DomicilioFiscal);
                // From here, most reference fields are added only when non-null. An omitted
                // parameter does not reach the procedure at all, so SQL Server uses the
                // procedure's declared default for it, or fails the call if the procedure declares
                // none.
                if (empresa.UriCertificado != null)
                {
                    AddParameter(cmd, "@UriCertificado", DbType.String, empresa.UriCertificado);
                }
                if (empresa.ClaveCertificado != null)
                {
                    AddParameter(cmd, "@ClaveCertificado", DbType.String, empresa.ClaveCertificado);
                }
                if (empresa.UriCertificadoAlternativo != null)
                {
                    AddParameter(cmd, "@UriCertificadoAlternativo", DbType.String, empresa.UriCertificadoAlternativo);
                }
                if (empresa.ClaveCertificadoAlternativo != null)
                {
                    AddParameter(cmd, "@ClaveCertificadoAlternativo", DbType.String, empresa.ClaveCertificadoAlternativo);
                }
                // Nullable fields are tested with HasValue. Here the nullable itself is passed as
                // the value, but it only gets this far when it holds a date.
                if (empresa.FechaCertificadoAlternativo.HasValue)
                {
                    AddParameter(cmd, "@FechaCertificadoAlternativo", DbType.DateTime, empresa.FechaCertificadoAlternativo);
                }
                // Deshabilitada is non-conditional and is always written, so disabling or
                // re-enabling a company takes effect on every save.
                AddParameter(cmd, "@Deshabilitada", DbType.Boolean, empresa.Deshabilitada);
                if (empresa.SmtpHost != null)
                {
                    AddParameter(cmd, "@SmtpHost", DbType.String, empresa.SmtpHost);
                }
                // Nullable numeric and boolean SMTP settings are unwrapped with .Value. That is
                // only valid because HasValue was checked first; an unset port simply leaves
                // @SmtpPort out of the call.
                if (empresa.SmtpPort.HasValue)
                {
                    AddParameter(cmd, "@SmtpPort", DbType.Int32, empresa.SmtpPort.Value);
                }
                if (empresa.SmtpTimeoutMs.HasValue)
                {
                    AddParameter(cmd, "@SmtpTimeoutMs", DbType.Int32, empresa.SmtpTimeoutMs.Value);
                }
                if (empresa.SmtpEnableSslNuevo.HasValue)
                {
                    AddParameter(cmd, "@SmtpEnableSslNuevo", DbType.Boolean, empresa.SmtpEnableSslNuevo.Value);
                }
                if (empresa.SmtpAuthentication.HasValue)
                {
                    AddParameter(cmd, "@SmtpAuthentication", DbType.Boolean, empresa.SmtpAuthentication.Value);
                }
                if (empresa.SmtpUseDefaultCredentials.HasValue)
                {
                    AddParameter(cmd, "@SmtpUseDefaultCredentials", DbType.Boolean, empresa.SmtpUseDefaultCredentials.Value);
                }
                if (empresa.SmtpUsername != null)
                {
                    AddParameter(cmd, "@SmtpUsername", DbType.String, empresa.SmtpUsername);
                }
                if (empresa.SmtpPassword != null)
                {
                    AddParameter(cmd, "@SmtpPassword", DbType.String, empresa.SmtpPassword);
                }
                // The POP3 block follows the same rule: each setting travels only when set, so a
                // company configured for IMAP can leave all POP3 fields unset.
                if (empresa.Pop3Host != null)
                {
                    AddParameter(cmd, "@Pop3Host", DbType.String, empresa.Pop3Host);
                }
                if (empresa.Pop3Port.HasValue)
                {
                    AddParameter(cmd, "@Pop3Port", DbType.Int32, empresa.Pop3Port.Value);
                }
                if (empresa.Pop3EnableSslNuevo.HasValue)
                {
                    AddParameter(cmd, "@Pop3EnableSslNuevo", DbType.Boolean, empresa.Pop3EnableSslNuevo.Value);
                }
                if (empresa.Pop3Username != null)
                {
                    AddParameter(cmd, "@Pop3Username", DbType.String, empresa.Pop3Username);
                }
                if (empresa.Pop3Password != null)
                {
                    AddParameter(cmd, "@Pop3Password", DbType.String, empresa.Pop3Password);
                }
                if (empresa.Pop3PollInterval.HasValue)
                {
                    AddParameter(cmd, "@Pop3PollInterval", DbType.Int32, empresa.Pop3PollInterval.Value);
                }
                // CfeRecibidoErpAuthReq is always sent, unlike the surrounding optional connection
                // settings.
                AddParameter(cmd, "@CfeRecibidoErpAuthReq", DbType.Boolean, empresa.CfeRecibidoErpAuthReq);
                if (empresa.ErpTupleSpaceName != null)
                {
                    AddParameter(cmd, "@ErpTupleSpaceName", DbType.String, empresa.ErpTupleSpaceName);
                }
                if (empresa.ErpTupleSpaceContextName != null)
                {
                    AddParameter(cmd, "@ErpTupleSpaceContextName", DbType.String, empresa.ErpTupleSpaceContextName);
                }
                // UriCertificadoWs is added without a null check, unlike the other certificate
                // URIs, so this parameter is always present in the call even when the field is
                // null.
                AddParameter(cmd, "@UriCertificadoWs", DbType.String, empresa.UriCertificadoWs);
                if (empresa.ClaveCertificadoWs != null)
                {
                    AddParameter(cmd, "@ClaveCertificadoWs", DbType.String, empresa.ClaveCertificadoWs);
                }
                if (empresa.UriCertificadoAlternativoWs != null)
                {
                    AddParameter(cmd, "@UriCertificadoAlternativoWs", DbType.String, empresa.UriCertificadoAlternativoWs);
                }
                if (empresa.ClaveCertificadoAlternativoWs != null)
                {
                    AddParameter(cmd, "@ClaveCertificadoAlternativoWs", DbType.String, empresa.ClaveCertificadoAlternativoWs);
                }
                if (empresa.FechaCertificadoAlternativoWs.HasValue)
                {
                    AddParameter(cmd, "@FechaCertificadoAlternativoWs", DbType.DateTime, empresa.FechaCertificadoAlternativoWs);
                }
                // The DGI web service wait time is passed as a plain Int32 on every save.
                AddParameter(cmd, "@DgiWebServicesWaitToutMs", DbType.Int32, empresa.DgiWebServicesWaitToutMs);
                // string.IsNullOrEmpty treats an empty string the same as null. For example,
                // MailFrom = "" produces no @MailFrom parameter at all, not an empty value.
                if (!string.IsNullOrEmpty(empresa.MailFrom))
                {
                    AddParameter(cmd, "@MailFrom", DbType.String, empresa.MailFrom);
                }
                // The default DGI house code, production start date, cash-register alert minutes,
                // available-CAE percentage and the day windows below are sent unconditionally. The
                // percentage is bound as Decimal.
                AddParameter(cmd, "@CodigoCasaDgiPorDefecto", DbType.Int32, empresa.CodigoCasaDgiPorDefecto);
                AddParameter(cmd, "@FechaSalidaProduccion", DbType.DateTime, empresa.FechaSalidaProduccion);
                AddParameter(cmd, "@AdvCajaSinReporteCantMinutos", DbType.Int32, empresa.AdvCajaSinReporteCantMinutos);
                AddParameter(cmd, "@PorcentajeCaeDisponibles", DbType.Decimal, empresa.PorcentajeCaeDisponibles);
                AddParameter(cmd, "@CaeDisponiblesVentanaEnDias", DbType.Int32, empresa.CaeDisponiblesVentanaEnDias);
                AddParameter(cmd, "@VencCertificadoVentanaEnDias", DbType.Int32, empresa.VencCertificadoVentanaEnDias);
                AddParameter(cmd, "@CotizacionUiVentanaEnDias", DbType.Int32, empresa.CotizacionUiVentanaEnDias);
                // The monitoring and summary recipient lists are sent as single strings when
                // present, in whatever format the Empresa holds them.
                if (empresa.DestinatariosCorreoMonitoreo != null)
                {
                    AddParameter(cmd, "@DestinatariosCorreoMonitoreo", DbType.String, empresa.DestinatariosCorreoMonitoreo);
                }
                if (empresa.DestinatariosCorreoResumen != null)
                {
                    AddParameter(cmd, "@DestinatariosCorreoResumen", DbType.String, empresa.DestinatariosCorreoResumen);
                }
                AddParameter(cmd, "@AntiguedadMaxAceptCfe", DbType.Int32, empresa.AntiguedadMaxAceptCfe);
                if (empresa.CfePublicationXsltUri != null)
                {
                    AddParameter(cmd, "@CfePublicationXsltUri", DbType.String, empresa.CfePublicationXsltUri);
                }
                // One RangoCae parameter is sent per numbered code, always, even when zero. This
                // group and the later 121-124, 131-133 and 141-143 groups must each match a
                // procedure parameter of the same name.
                AddParameter(cmd, "@RangoCae101", DbType.Int32, empresa.RangoCae101);
                AddParameter(cmd, "@RangoCae102", DbType.Int32, empresa.RangoCae102);
                AddParameter(cmd, "@RangoCae103", DbType.Int32, empresa.RangoCae103);
                AddParameter(cmd, "@RangoCae111", DbType.Int32, empresa.RangoCae111);
                AddParameter(cmd, "@RangoCae112", DbType.Int32, empresa.RangoCae112);
                AddParameter(cmd, "@RangoCae113", DbType.Int32, empresa.RangoCae113);
                AddParameter(cmd, "@RangoCae181", DbType.Int32, empresa.RangoCae181);
                AddParameter(cmd, "@RangoCae182", DbType.Int32, empresa.RangoCae182);
                // The POP3 authentication method and the CFE controls and postprocessor settings
                // are plain strings, passed through only when non-null.
                if (empresa.Pop3AuthenticationMethod != null)
                {
                    AddParameter(cmd, "@Pop3AuthenticationMethod", DbType.String, empresa.Pop3AuthenticationMethod);
                }
                if (empresa.ControlesCfe != null)
                {
                    AddParameter(cmd, "@ControlesCfe", DbType.String, empresa.ControlesCfe);
                }
                if (empresa.PostprocesadoresCfe != null)
                {
                    AddParameter(cmd, "@PostprocesadoresCfe", DbType.String, empresa.PostprocesadoresCfe);
                }
                if (empresa.PostprocesadoresBatchCfe != null)
                {
                    AddParameter(cmd, "@PostprocesadoresBatchCfe", DbType.String, empresa.PostprocesadoresBatchCfe);
                }
                // The inbox WS key and initialization vector are each sent only when non-null and
                // are checked independently, so one can be sent without the other.
                if (empresa.ClaveInboxWs != null)
                {
                    AddParameter(cmd, "@ClaveInboxWs", DbType.String, empresa.ClaveInboxWs);
                }
                if (empresa.VectorInicializacionInboxWs != null)
                {
                    AddParameter(cmd, "@VectorInicializacionInboxWs", DbType.String, empresa.VectorInicializacionInboxWs);
                }
                // The three validator configuration ids are optional foreign keys; each is sent
                // only when set.
                if (empresa.IdConfigValidadorTotales.HasValue)
                {
                    AddParameter(cmd, "@IdConfigValidadorTotales", DbType.Int32, empresa.IdConfigValidadorTotales);
                }
                if (empresa.IdConfigValidadorImpuestos.HasValue)
                {
                    AddParameter(cmd, "@IdConfigValidadorImpuestos", DbType.Int32, empresa.IdConfigValidadorImpuestos);
                }
                if (empresa.IdConfigValidadorCabVsDet.HasValue)
                {
                    AddParameter(cmd, "@IdConfigValidadorCabVsDet", DbType.Int32, empresa.IdConfigValidadorCabVsDet);
                }                

                //Notificador CFE emitido rechazado DGI
                if (empresa.NotificadorCfeEmitidoRechazadoDgi != null)
                {
                    AddParameter(cmd, "@NotificadorCfeEmitidoRechazadoDgi", DbType.String, empresa.NotificadorCfeEmitidoRechazadoDgi);
                }
                //Notificador CFE emitido rechazado receptor
                if (empresa.NotificadorCfeEmitidoRechazadoReceptor != null)
                {
                    AddParameter(cmd, "@NotificadorCfeEmitidoRechazadoReceptor", DbType.String, empresa.NotificadorCfeEmitidoRechazadoReceptor);
                }
                //Notificador CFE recibido
                if (empresa.NotificadorCfeRecibido != null)
                {
                    AddParameter(cmd, "@NotificadorCfeRecibido", DbType.String, empresa.NotificadorCfeRecibido);
                }
                //Notificador CFE recibido anulado
                if (empresa.NotificadorCfeRecibidoAnulado != null)
                {
                    AddParameter(cmd, "@NotificadorCfeRecibidoAnulado", DbType.String, empresa.NotificadorCfeRecibidoAnulado);
                }
                //Descripcion notificador CFE emitido rechazado DGI
                if (empresa.DescripcionNotificadorCfeEmitidoRechazadoDgi != null)
                {
                    AddParameter(cmd, "@DescripcionNotificadorCfeEmitidoRechazadoDgi", DbType.String, empresa.DescripcionNotificadorCfeEmitidoRechazadoDgi);
                }
                //Descripcion notificador CFE emitido rechazado receptor
                if (empresa.DescripcionNotificadorCfeEmitidoRechazadoReceptor != null)
                {
                    AddParameter(cmd, "@DescripcionNotificadorCfeEmitidoRechazadoReceptor", DbType.String, empresa.DescripcionNotificadorCfeEmitidoRechazadoReceptor);
                }
                //Descripcion notificador CFE recibido
                if (empresa.DescripcionNotificadorCfeRecibido != null)
                {
                    AddParameter(cmd, "@DescripcionNotificadorCfeRecibido", DbType.String, empresa.DescripcionNotificadorCfeRecibido);
                }
                //Descripcion notificador CFE recibido anulado
                if (empresa.DescripcionNotificadorCfeRecibidoAnulado != null)
                {
                    AddParameter(cmd, "@DescripcionNotificadorCfeRecibidoAnulado", DbType.String, empresa.DescripcionNotificadorCfeRecibidoAnulado);
                }
                
                // The mail reading technology selector is always sent as an Int32, while the IMAP
                // connection details that follow are optional.
                AddParameter(cmd, "@TecnologiaLecturaCorreo", DbType.Int32, empresa.TecnologiaLecturaCorreo);
                if (empresa.ImapHost != null)
                {
                    AddParameter(cmd, "@ImapHost", DbType.String, empresa.ImapHost);
                }
                // For a nullable value type, comparing with null is the same test as HasValue. The
                // nullable is passed through unchanged once it is known to hold a value.
                if (empresa.ImapPort != null)
                {
                    AddParameter(cmd, "@ImapPort", DbType.Int32, empresa.ImapPort);
                }
                if (empresa.ImapEnableSslNuevo != null)
                {
                    AddParameter(cmd, "@ImapEnableSslNuevo", DbType.Boolean, empresa.ImapEnableSslNuevo);
                }
                if (empresa.ImapUsername != null)
                {
                    AddParameter(cmd, "@ImapUsername", DbType.String, empresa.ImapUsername);
                }
                if (empresa.ImapPassword != null)
                {
                    AddParameter(cmd, "@ImapPassword", DbType.String, empresa.ImapPassword);
                }
                if (empresa.ImapPollInterval != null)
                {
                    AddParameter(cmd, "@ImapPollInterval", DbType.Int32, empresa.ImapPollInterval);
                }
                if (empresa.ImapAuthenticationMethod != null)
                {
                    AddParameter(cmd, "@ImapAuthenticationMethod", DbType.String, empresa.ImapAuthenticationMethod);
                }                
                // User authentication type and the ADS domain name and path are each optional and
                // added independently of one another.
                if (empresa.TipoAutenticacionUsuarios.HasValue)
                {
                    AddParameter(cmd, "@TipoAutenticacionUsuarios", DbType.Int32, empresa.TipoAutenticacionUsuarios);
                }
                if (empresa.NombreDominioAds != null)
                {
                    AddParameter(cmd, "@NombreDominioAds", DbType.String, empresa.NombreDominioAds);
                }
                if (empresa.PathDominioAds != null)
                {
                    AddParameter(cmd, "@PathDominioAds", DbType.String, empresa.PathDominioAds);
                }
                // The cloud web publication access key is passed through only when non-null.
                if (empresa.ClaveAccesoPublicacionWebEnLaNube != null)
                {
                    AddParameter(cmd, "@ClaveAccesoPublicacionWebEnLaNube", DbType.String, empresa.ClaveAccesoPublicacionWebEnLaNube);
                }
                AddParameter(cmd, "@RangoCae121", DbType.Int32, empresa.RangoCae121);
                AddParameter(cmd, "@RangoCae122", DbType.Int32, empresa.RangoCae122);
                AddParameter(cmd, "@RangoCae123", DbType.Int32, empresa.RangoCae123);
                AddParameter(cmd, "@RangoCae124", DbType.Int32, empresa.RangoCae124);
                // UltimaLecturaCorreo is only written when it has a value, so a save with it unset
                // adds no @UltimaLecturaCorreo parameter.
                if (empresa.UltimaLecturaCorreo.HasValue)
                {
                    AddParameter(cmd, "@UltimaLecturaCorreo", DbType.DateTime, empresa.UltimaLecturaCorreo);
                }
                AddParameter(cmd, "@RangoCae131", DbType.Int32, empresa.RangoCae131);
                AddParameter(cmd, "@RangoCae132", DbType.Int32, empresa.RangoCae132);
                AddParameter(cmd, "@RangoCae133", DbType.Int32, empresa.RangoCae133);
                AddParameter(cmd, "@RangoCae141", DbType.Int32, empresa.RangoCae141);
                AddParameter(cmd, "@RangoCae142", DbType.Int32, empresa.RangoCae142);
                AddParameter(cmd, "@RangoCae143", DbType.Int32, empresa.RangoCae143);
                // The receptor witness accounts string is optional, like the security policy id
                // and the encryption flag below.
                if (empresa.CuentasTestigoEnvioReceptor != null)
                {
                    AddParameter(cmd, "@CuentasTestigoEnvioReceptor", DbType.String, empresa.CuentasTestigoEnvioReceptor);
                }
                if (empresa.IdPoliticaSeguridadUsuario.HasValue)
                {
                    AddParameter(cmd, "@IdPoliticaSeguridadUsuario", DbType.Int32, empresa.IdPoliticaSeguridadUsuario);
                }
                if (empresa.CifrarSiempreComplFiscalCtaAj.HasValue)
                {
                    AddParameter(cmd, "@CifrarSiempreComplFiscalCtaAj", DbType.Boolean, empresa.CifrarSiempreComplFiscalCtaAj);
                }                
                // The contact fields and DGI resolution strings from here on use IsNullOrEmpty, so
                // blank strings are omitted just like nulls.
                if (!string.IsNullOrEmpty(empresa.Telefono1))
                {
                    AddParameter(cmd, "@Telefono1", DbType.String, empresa.Telefono1);
                }
                if (!string.IsNullOrEmpty(empresa.Telefono2))
                {
                    AddParameter(cmd, "@Telefono2", DbType.String, empresa.Telefono2);
                }
                if (!string.IsNullOrEmpty(empresa.Email))
                {
                    AddParameter(cmd, "@Email", DbType.String, empresa.Email);
                }
                if (!string.IsNullOrEmpty(empresa.ResolucionDgi))
                {
                    AddParameter(cmd, "@ResolucionDgi", DbType.String, empresa.ResolucionDgi);
                }

                // Each document kind has a date and a resolution string that are checked
                // independently. For example, FechaResguardos set with ResolucionDgiResguardos =
                // "" sends only @FechaResguardos.
                if (empresa.FechaResguardos.HasValue)
                {
                    AddParameter(cmd, "@FechaResguardos", DbType.DateTime, empresa.FechaResguardos);
                }

                if (!string.IsNullOrEmpty(empresa.ResolucionDgiResguardos))
                {
                    AddParameter(cmd, "@ResolucionDgiResguardos", DbType.String, empresa.ResolucionDgiResguardos);
                }

                if (empresa.FechaRemitos.HasValue)
                {
                    AddParameter(cmd, "@FechaRemitos", DbType.DateTime, empresa.FechaRemitos);
                }
                if (!string.IsNullOrEmpty(empresa.ResolucionDgiRemitos))
                {
                    AddParameter(cmd, "@ResolucionDgiRemitos", DbType.String, empresa.ResolucionDgiRemitos);
                }

                if (empresa.FechaExportacion.HasValue)
                {
                    AddParameter(cmd, "@FechaExportacion", DbType.DateTime, empresa.FechaExportacion);
                }
                if (!string.IsNullOrEmpty(empresa.ResolucionDgiExportacion))
                {
                    AddParameter(cmd, "@ResolucionDgiExportacion", DbType.String, empresa.ResolucionDgiExportacion);
                }

                if (empresa.FechaCtaAjena.HasValue)
                {
                    AddParameter(cmd, "@FechaCtaAjena", DbType.DateTime, empresa.FechaCtaAjena);
                }
                if (!string.IsNullOrEmpty(empresa.ResolucionDgiCtaAjena))
                {
                    AddParameter(cmd, "@ResolucionDgiCtaAjena", DbType.String, empresa.ResolucionDgiCtaAjena);
                }

                // SitioPublicacion follows the same blank-means-omit rule as the resolution
                // strings.
                if (!string.IsNullOrEmpty(empresa.SitioPublicacion))
                {
                    AddParameter(cmd, "@SitioPublicacion", DbType.String, empresa.SitioPublicacion);
                }

                // DebeEnviarTodosLosCfeADgi is unwrapped with .Value only after HasValue has
                // confirmed it is set.
                if (empresa.DebeEnviarTodosLosCfeADgi.HasValue)
                {
                    AddParameter(cmd, "@DebeEnviarTodosLosCfeADgi", DbType.Boolean, empresa.DebeEnviarTodosLosCfeADgi.Value);
                }

                // These two optional values are guarded by single-statement ifs without braces;
                // any extra statement added under them would run regardless of the check.
                if (empresa.FechaDeshabilitacion.HasValue)
                    AddParameter(cmd, "@FechaDeshabilitacion", DbType.DateTime, empresa.FechaDeshabilitacion);

                if (empresa.IdListaPrecios.HasValue)
                    AddParameter(cmd, "@IdListaPrecios", DbType.Int32, empresa.IdListaPrecios.Value);
                
                // Runs the chosen procedure on the caller's connection and transaction. The effect
                // belongs to that transaction, so it stays uncommitted until the caller commits.
                Int32 rowsAffected = ExecuteCommand(cmd);
                // Only the insert path writes back, because on update empresa.Id was already the
                // key that was passed in.
                if (esInsert)
                {
                    // Parameters[0] is the @Id output added first. Convert.ToInt32 turns its
                    // object Value into the new key, so after the call the same Empresa instance
                    // can be used for later updates.
                    empresa.Id = Convert.ToInt32(cmd.Parameters[0].Value);
                }
            }
        }
        #endregion
    }
}
