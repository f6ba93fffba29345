/*
 * Schema-upgrade steps and Empresa reads for the SQL Server data layer, kept in the partial
 * SqlServerDalServices class. Each step method receives an open connection, its transaction and a
 * log writer, wraps the first two in a SqlTransactionDescriptor and hands that same descriptor to
 * every DAL call, so all reads and writes of one step run inside the caller's transaction. The
 * steps move email-sending actions onto stored email templates, set every company's RUC flag when
 * the license is homologation or test or the DGI web-service URL matches configured fragments,
 * create three default received-CFE validator configurations per company, and insert a named
 * system parameter if it is missing. ReadEmpresa maps one result row to an Empresa by column
 * ordinal, and GetAllEmpresa20161102_6 applies it to each row of a stored-procedure result.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Implementación de IDalServices para el RDBM Sql Server.
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {


/// <summary>
/// For each email-sending action, deserializes its EnviarCorreoElectronico payload, inserts a
/// PlantillaCorreo built from that payload, writes the new template id back into the payload,
/// reserializes it and updates the action. The insert must come before the reserialization, because
/// the id that InsertPlantillaCorreo returns is what links the action to its template. A null list
/// from ObtenerAccionesEnvioCorreo makes the step do nothing beyond the log entry.
/// </summary>
private void ConvertEmailActionsToTemplates(global::System.Data.SqlClient.SqlConnection connection, global::System.Data.SqlClient.SqlTransaction transaction, global::System.IO.StreamWriter log)
{

LogUtils.Write2LogEntry(Invoicing.StringTable.Get(171336), log);
                
                SqlTransactionDescriptor td
                    = new SqlTransactionDescriptor(connection, transaction);
                
                // The second argument is passed as null; the result is null-checked before the
                // loop, so a null return skips the conversion entirely.
                List<Accion> acciones = ObtenerAccionesEnvioCorreo(td, null);
                
                if (acciones != null)
                {
                    foreach(Accion accion in acciones)
                    {
                        EnviarCorreoElectronico eCorreo =
                            EnviarCorreoElectronico.Deserialize(accion.AccionSerializada);
                        
                        // The template is of the generic type and takes IdEmpresa and Nombre from
                        // the action. Every "@" and "#" in subject and body gets a prefix appended
                        // after it, e.g. the subject "Factura @Numero" becomes "Factura
                        // @_plantilla_correo_Numero". A null subject or body stays null because of
                        // the ?. operator, and an empty string stays empty.
                        var plantillaCorreo = new PlantillaCorreo
                            {
                                AdjuntarPdf = eCorreo.AdjuntarRepresentacionImpresa,
                                AdjuntarXml = eCorreo.AdjuntarXml,
                                Asunto = eCorreo.Asunto
                                    ?.Replace("@", "@_plantilla_correo_")
                                    .Replace("#",
                                        "#_plantilla_correo_"),
                                Cuerpo = eCorreo.CuerpoCorreo
                                    ?.Replace("@", "@_plantilla_correo_")
                                    .Replace("#",
                                        "#_plantilla_correo_"),
                                IdEmpresa = accion.IdEmpresa,
                                Nombre = accion.Nombre,
                                Parametros = eCorreo.ParametrosRepresentacionImpresa,
                                Tipo = TipoPlantillaCorreo.Generica
                            };
                        
                        // The returned id is the new template's key and is needed before the
                        // payload is serialized again below.
                        int id = InsertPlantillaCorreo(
                            td, plantillaCorreo);
                        
                        eCorreo.PlantillaCorreo = id;
                        
                        // Serializing after PlantillaCorreo is set makes the stored text carry the
                        // template id; UpdateAccion then writes it back in the same transaction.
                        // Each action gets its own template, so two actions with identical text
                        // still produce two separate templates.
                        accion.AccionSerializada = eCorreo.Serialize();

                        UpdateAccion(td, accion);
                    }
                }
            
}

/// <summary>
/// Values are read by position, not by column name, so the result set's column order must match
/// this layout exactly; inserting or reordering a column shifts every later property. Column 0 is
/// the id, read by the caller and passed in. Columns read without an IsDBNull check must never be
/// NULL, because the typed getters throw on DBNull. Nullable columns are guarded further down and
/// leave the property at its default when NULL. Ordinals 112 and 113 are not read.
/// </summary>
private static global::BelreVex.Cfe.Common.Entities.Empresa ReadEmpresa(global::System.Data.IDataRecord dr, int id)
{
            Empresa newEmpresa = new Empresa(id);

            newEmpresa.Rut = dr.GetString(1);
            newEmpresa.NombreFantasia = dr.GetString(2);
            newEmpresa.RazonSocial = dr.GetString(3);
            newEmpresa.DomicilioConstituido = dr.GetString(4);
            newEmpresa.DomicilioFiscal = dr.GetString(5);

            newEmpresa.SmtpHost = dr.GetString(12);
            newEmpresa.SmtpPort = dr.GetInt32(13);
            newEmpresa.SmtpTimeoutMs = dr.GetInt32(14);
            // The SSL column is a bit: true maps to SeguridadCorreo.SslTls and false to
            // SeguridadCorreo.Ninguna, so no other SeguridadCorreo value can come from it. POP3
            // and IMAP below use the same mapping.
            newEmpresa.SmtpEnableSslNuevo =
                dr.GetBoolean(15) ? SeguridadCorreo.SslTls : SeguridadCorreo.Ninguna;
            newEmpresa.SmtpAuthentication = dr.GetBoolean(16);
            newEmpresa.SmtpUseDefaultCredentials = dr.GetBoolean(17);
            newEmpresa.SmtpUsername = dr.GetString(18);
            newEmpresa.SmtpPassword = dr.GetString(19);

            newEmpresa.Pop3Host = dr.GetString(20);
            newEmpresa.Pop3Port = dr.GetInt32(21);
            newEmpresa.Pop3EnableSslNuevo =
                (dr.GetBoolean(22) ? SeguridadCorreo.SslTls : SeguridadCorreo.Ninguna);
            newEmpresa.Pop3Username = dr.GetString(23);
            newEmpresa.Pop3Password = dr.GetString(24);
            newEmpresa.Pop3PollInterval = dr.GetInt32(25);

            newEmpresa.CfeRecibidoErpAuthReq = dr.GetBoolean(26);

            newEmpresa.UriCertificadoWs = dr.GetString(29);

            newEmpresa.DgiWebServicesWaitToutMs = dr.GetInt32(34);
            newEmpresa.MailFrom = dr.GetString(35);
            newEmpresa.CodigoCasaDgiPorDefecto = dr.GetInt32(36);

            newEmpresa.FechaSalidaProduccion = dr.GetDateTime(37);
            newEmpresa.RangoCae101 = dr.GetInt32(38);
            newEmpresa.AdvCajaSinReporteCantMinutos = dr.GetInt32(39);
            newEmpresa.PorcentajeCaeDisponibles = dr.GetDecimal(40);
            newEmpresa.CaeDisponiblesVentanaEnDias = dr.GetInt32(41);

            newEmpresa.VencCertificadoVentanaEnDias = dr.GetInt32(42);
            newEmpresa.CotizacionUiVentanaEnDias = dr.GetInt32(43);
            newEmpresa.AntiguedadMaxAceptCfe = dr.GetInt32(46);
            newEmpresa.RangoCae102 = dr.GetInt32(48);
            newEmpresa.RangoCae103 = dr.GetInt32(49);
            newEmpresa.RangoCae111 = dr.GetInt32(50);
            newEmpresa.RangoCae112 = dr.GetInt32(51);

            newEmpresa.RangoCae113 = dr.GetInt32(52);
            newEmpresa.RangoCae181 = dr.GetInt32(53);
            newEmpresa.RangoCae182 = dr.GetInt32(54);
            // The RangoCae ordinals are not contiguous. RangoCae121 to RangoCae124 read 84 to 87,
            // ordinal 88 holds UltimaLecturaCorreo, and RangoCae131 to RangoCae143 read 89 to 94.
            newEmpresa.RangoCae121 = dr.GetInt32(84);
            newEmpresa.RangoCae122 = dr.GetInt32(85);

            newEmpresa.RangoCae123 = dr.GetInt32(86);
            newEmpresa.RangoCae124 = dr.GetInt32(87);
            newEmpresa.RangoCae131 = dr.GetInt32(89);
            newEmpresa.RangoCae132 = dr.GetInt32(90);
            newEmpresa.RangoCae133 = dr.GetInt32(91);

            newEmpresa.RangoCae141 = dr.GetInt32(92);
            newEmpresa.RangoCae142 = dr.GetInt32(93);
            newEmpresa.RangoCae143 = dr.GetInt32(94);

            // From here on every column is guarded, so a NULL leaves whatever value the Empresa
            // constructor set.
            if (!dr.IsDBNull(6))
                newEmpresa.UriCertificado = dr.GetString(6);
            if (!dr.IsDBNull(7))
                newEmpresa.ClaveCertificado = dr.GetString(7);

            if (!dr.IsDBNull(8))
                newEmpresa.UriCertificadoAlternativo = dr.GetString(8);
            if (!dr.IsDBNull(9))
                newEmpresa.ClaveCertificadoAlternativo = dr.GetString(9);

            if (!dr.IsDBNull(10))
                newEmpresa.FechaCertificadoAlternativo = dr.GetDateTime(10);

            if (!dr.IsDBNull(11))
                newEmpresa.Deshabilitada = dr.GetBoolean(11);

            if (!dr.IsDBNull(27))
                newEmpresa.ErpTupleSpaceName = dr.GetString(27);
            if (!dr.IsDBNull(28))
                newEmpresa.ErpTupleSpaceContextName = dr.GetString(28);

            if (!dr.IsDBNull(30))
                newEmpresa.ClaveCertificadoWs = dr.GetString(30);
            if (!dr.IsDBNull(31))
                newEmpresa.UriCertificadoAlternativoWs = dr.GetString(31);
            if (!dr.IsDBNull(32))
                newEmpresa.ClaveCertificadoAlternativoWs = dr.GetString(32);
            if (!dr.IsDBNull(33))
                newEmpresa.FechaCertificadoAlternativoWs = dr.GetDateTime(33);

            if (!dr.IsDBNull(44))
                newEmpresa.DestinatariosCorreoMonitoreo = dr.GetString(44);
            if (!dr.IsDBNull(45))
                newEmpresa.DestinatariosCorreoResumen = dr.GetString(45);
            if (!dr.IsDBNull(47))
                newEmpresa.CfePublicationXsltUri = dr.GetString(47);

            if (!dr.IsDBNull(55))
                newEmpresa.Pop3AuthenticationMethod = dr.GetString(55);
            if (!dr.IsDBNull(56))
                newEmpresa.ControlesCfe = dr.GetString(56);
            if (!dr.IsDBNull(57))
                newEmpresa.PostprocesadoresCfe = dr.GetString(57);
            if (!dr.IsDBNull(58))
                newEmpresa.PostprocesadoresBatchCfe = dr.GetString(58);

            if (!dr.IsDBNull(59))
                newEmpresa.ClaveInboxWs = dr.GetString(59);
            if (!dr.IsDBNull(60))
                newEmpresa.VectorInicializacionInboxWs = dr.GetString(60);

            if (!dr.IsDBNull(61))
                newEmpresa.IdConfigValidadorTotales = dr.GetInt32(61);
            if (!dr.IsDBNull(62))
                newEmpresa.IdConfigValidadorImpuestos = dr.GetInt32(62);
            if (!dr.IsDBNull(63))
                newEmpresa.IdConfigValidadorCabVsDet = dr.GetInt32(63);

            if (!dr.IsDBNull(64))
                newEmpresa.NotificadorCfeEmitidoRechazadoDgi = dr.GetString(64);
            if (!dr.IsDBNull(65))
                newEmpresa.NotificadorCfeEmitidoRechazadoReceptor = dr.GetString(65);
            if (!dr.IsDBNull(66))
                newEmpresa.NotificadorCfeRecibido = dr.GetString(66);
            if (!dr.IsDBNull(67))
                newEmpresa.NotificadorCfeRecibidoAnulado = dr.GetString(67);

            if (!dr.IsDBNull(68))
                newEmpresa.DescripcionNotificadorCfeEmitidoRechazadoDgi = dr.GetString(68);
            if (!dr.IsDBNull(69))
                newEmpresa.DescripcionNotificadorCfeEmitidoRechazadoReceptor = dr.GetString(69);
            if (!dr.IsDBNull(70))
                newEmpresa.DescripcionNotificadorCfeRecibido = dr.GetString(70);
            if (!dr.IsDBNull(71))
                newEmpresa.DescripcionNotificadorCfeRecibidoAnulado = dr.GetString(71);

            // The integer is cast to the enum without a range check, so a number with no named
            // member still yields an enum value carrying that number.
            if (!dr.IsDBNull(72))
                newEmpresa.TecnologiaLecturaCorreo = (TecnologiaLecturaCorreo)dr.GetInt32(72);
            if (!dr.IsDBNull(73))
                newEmpresa.ImapHost = dr.GetString(73);
            if (!dr.IsDBNull(74))
                newEmpresa.ImapPort = dr.GetInt32(74);
            if (!dr.IsDBNull(75))
                newEmpresa.ImapEnableSslNuevo =
                    dr.GetBoolean(75) ? SeguridadCorreo.SslTls : SeguridadCorreo.Ninguna;
            if (!dr.IsDBNull(76))
                newEmpresa.ImapUsername = dr.GetString(76);
            if (!dr.IsDBNull(77))
                newEmpresa.ImapPassword = dr.GetString(77);
            if (!dr.IsDBNull(78))
                newEmpresa.ImapPollInterval = dr.GetInt32(78);
            if (!dr.IsDBNull(79))
                newEmpresa.ImapAuthenticationMethod = dr.GetString(79);

            if (!dr.IsDBNull(80))
                newEmpresa.TipoAutenticacionUsuarios =
                    (TipoAutenticacionUsuarios)dr.GetInt32(80);
            if (!dr.IsDBNull(81))
                newEmpresa.NombreDominioAds = dr.GetString(81);
            if (!dr.IsDBNull(82))
                newEmpresa.PathDominioAds = dr.GetString(82);
            if (!dr.IsDBNull(83))
                newEmpresa.ClaveAccesoPublicacionWebEnLaNube = dr.GetString(83);

            if (!dr.IsDBNull(88))
                newEmpresa.UltimaLecturaCorreo = dr.GetDateTime(88);

            if (!dr.IsDBNull(95))
                newEmpresa.CuentasTestigoEnvioReceptor = dr.GetString(95);

            if (!dr.IsDBNull(96))
                newEmpresa.IdPoliticaSeguridadUsuario = dr.GetInt32(96);

            if (!dr.IsDBNull(97))
                newEmpresa.CifrarSiempreComplFiscalCtaAj = dr.GetBoolean(97);

            if (!dr.IsDBNull(98))
                newEmpresa.Telefono1 = dr.GetString(98);
            if (!dr.IsDBNull(99))
                newEmpresa.Telefono2 = dr.GetString(99);
            if (!dr.IsDBNull(100))
                newEmpresa.Email = dr.GetString(100);

            if (!dr.IsDBNull(101))
                newEmpresa.ResolucionDgi = dr.GetString(101);
            if (!dr.IsDBNull(102))
                newEmpresa.FechaResguardos = dr.GetDateTime(102);
            if (!dr.IsDBNull(103))
                newEmpresa.ResolucionDgiResguardos = dr.GetString(103);
            if (!dr.IsDBNull(104))
                newEmpresa.FechaRemitos = dr.GetDateTime(104);
            if (!dr.IsDBNull(105))
                newEmpresa.ResolucionDgiRemitos = dr.GetString(105);
            if (!dr.IsDBNull(106))
                newEmpresa.FechaExportacion = dr.GetDateTime(106);
            if (!dr.IsDBNull(107))
                newEmpresa.ResolucionDgiExportacion = dr.GetString(107);
            if (!dr.IsDBNull(108))
                newEmpresa.FechaCtaAjena = dr.GetDateTime(108);
            if (!dr.IsDBNull(109))
                newEmpresa.ResolucionDgiCtaAjena = dr.GetString(109);

            if (!dr.IsDBNull(110))
                newEmpresa.SitioPublicacion = dr.GetString(110);

            if (!dr.IsDBNull(111))
                newEmpresa.DebeEnviarTodosLosCfeADgi = dr.GetBoolean(111);

            if (!dr.IsDBNull(114))
                newEmpresa.FechaDeshabilitacion = dr.GetDateTime(114);

            return newEmpresa;
}

/// <summary>
/// Runs the stored procedure whose name comes from string-table entry 50104, inside the
/// descriptor's transaction, and maps each row through ReadEmpresa. When there are no rows it
/// returns null, not an empty list, so callers must null-check.
/// </summary>
public System.Collections.Generic.List<global::BelreVex.Cfe.Common.Entities.Empresa> GetAllEmpresa20161102_6(global::BelreVex.Cfe.Common.ITransactionDescriptor td)
{
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Invoicing.StringTable.Get(50104);

                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<Empresa> lista = null;
                    // Checking dr for null in the loop condition means a null reader ends the loop
                    // with a null result instead of throwing.
                    while (null != dr && dr.Read())
                    {
                        if (null == lista)
                            lista = new List<Empresa>();

                        // Column 0 is read here as the id; ReadEmpresa reads the remaining fields
                        // starting at ordinal 1.
                        lista.Add(ReadEmpresa(dr, dr.GetInt32(0)));
                    }

                    return lista;
                }
            }
        
}

/// <summary>
/// Loads Parametros with id 1 and the license derived from it. The condition below decides whether
/// every company is passed to UpdateEmpresaRuc. If it is false, nothing is logged or written.
/// </summary>
private void UpdateEmpresasHomologation(global::System.Data.SqlClient.SqlConnection connection, global::System.Data.SqlClient.SqlTransaction transaction, global::System.IO.StreamWriter log)
{
SqlTransactionDescriptor td
                    = new SqlTransactionDescriptor(connection, transaction);

                // Parametros with id 1 is required; if it is missing, the step throws
                // ApplicationException to the caller before anything is written.
                Parametros param = GetParametros(td, 1);

                if (param == null)
                    throw new ApplicationException(Invoicing.StringTable.Get(165935));


                LicenciaUcfe licenciaUcfe =
                    GetLicenciaUcfe(td, param);
                

                // Lowercased so that the Contains checks below compare against a lowercase string;
                // Contains itself is ordinal and case-sensitive.
                string urlEmpresa = param.UrlWebServiceDgi.ToLower();
                
                // The block runs if the license is homologation or test, or if the URL contains
                // fragment 162198 together with either 162207 or 162220. Example: with both
                // license flags false, a URL containing 162198 but neither of the other two skips
                // the update.
                if(licenciaUcfe.EsHomologacion ||
                   licenciaUcfe.EsTest||
                    (urlEmpresa.Contains(Invoicing.StringTable.Get(162198)) &&
                                        (urlEmpresa.Contains(Invoicing.StringTable.Get(162207)) ||
                                         urlEmpresa.Contains(Invoicing.StringTable.Get(162220)))))
                {
                    LogUtils.Write2LogEntry(Invoicing.StringTable.Get(171506), log);
                    
                    // A null result returns early; an empty list simply runs the loop zero times.
                    List<Empresa> empresas = GetAllEmpresa(td);
                    
                    if (empresas == null)
                        return;

                    foreach (var empresa in empresas)
                    {
                        // The value passed is EsHomologacion itself. When the block is entered
                        // only through EsTest or the URL match, every company is updated with
                        // false.
                        UpdateEmpresaRuc(td, empresa.Id, licenciaUcfe.EsHomologacion);
                    }                    
                }
}

/// <summary>
/// For each company, inserts three received-CFE validator configurations (totals, taxes and
/// CabVsDet), all enabled, set to reject, with MaximaDesviacion 1 and MaximaDesviacionEsImporte
/// false. It stores the three returned ids on the company and saves it. Nothing checks for existing
/// configurations, so running the step again inserts three more per company and points the company
/// at the newest ones.
/// </summary>
private void AddDefaultValidatorConfigs(global::System.Data.SqlClient.SqlConnection connection, global::System.Data.SqlClient.SqlTransaction transaction, global::System.IO.StreamWriter log)
{
LogUtils.Write2LogEntry(Invoicing.StringTable.Get(171631), log);
                SqlTransactionDescriptor td
                        = new SqlTransactionDescriptor(connection, transaction);
                    
                List<Empresa> empresas = GetAllEmpresa(td);
                    
                foreach (Empresa empresaAux in empresas)
                {
                    // Inserto config por defecto de validador de Totales del CFE de Recibido
                    ConfiguracionValidadorTotales confTotalesCfeRecibido =
                        new ConfiguracionValidadorTotales();
                    confTotalesCfeRecibido.IdEmpresa = empresaAux.Id;
                    confTotalesCfeRecibido.Habilitado = true;
                    confTotalesCfeRecibido.Nombre = Invoicing.StringTable.Get(171783);
                    confTotalesCfeRecibido.Rechazar = true;
                    confTotalesCfeRecibido.MaximaDesviacion = 1;
                    confTotalesCfeRecibido.MaximaDesviacionEsImporte = false;
                    // The returned id is kept only on the in-memory Empresa; it reaches the
                    // database through UpdateEmpresa at the end of the loop body.
                    empresaAux.IdConfigValidadorTotalesCfeRecibido =
                        InsertConfiguracionValidadorTotales(td, confTotalesCfeRecibido);

                    // Inserto config por defecto de validador de Impuestos del CFE de Recibido
                    ConfiguracionValidadorImpuestos confImpuestosCfeRecibido =
                        new ConfiguracionValidadorImpuestos();
                    confImpuestosCfeRecibido.IdEmpresa = empresaAux.Id;
                    confImpuestosCfeRecibido.Habilitado = true;
                    confImpuestosCfeRecibido.Nombre = Invoicing.StringTable.Get(171880);
                    confImpuestosCfeRecibido.Rechazar = true;
                    confImpuestosCfeRecibido.MaximaDesviacion = 1;
                    confImpuestosCfeRecibido.MaximaDesviacionEsImporte = false;
                    empresaAux.IdConfigValidadorImpuestosCfeRecibido =
                        InsertConfiguracionValidadorImpuestos(td, confImpuestosCfeRecibido);

                    // Inserto config por defecto de validador de CabVsDet del CFE de Recibido
                    ConfiguracionValidadorCabVsDet confCabVsDetCfeRecibido =
                        new ConfiguracionValidadorCabVsDet();
                    confCabVsDetCfeRecibido.IdEmpresa = empresaAux.Id;
                    confCabVsDetCfeRecibido.Habilitado = true;
                    confCabVsDetCfeRecibido.Nombre = Invoicing.StringTable.Get(171981);
                    confCabVsDetCfeRecibido.Rechazar = true;
                    confCabVsDetCfeRecibido.MaximaDesviacion = 1;
                    confCabVsDetCfeRecibido.MaximaDesviacionEsImporte = false;
                    empresaAux.IdConfigValidadorCabVsDetCfeRecibido =
                        InsertConfiguracionValidadorCabVsDet(td, confCabVsDetCfeRecibido);

                    // Runs after all three inserts so the company row is written once with all
                    // three new ids set.
                    UpdateEmpresa(td, empresaAux);
                }
            
}

/// <summary>
/// Looks up the system parameter named by string-table entry 172219 and inserts it with the value
/// from entry 172252 only when the lookup finds nothing. Rerunning the step therefore leaves an
/// existing parameter and its value untouched.
/// </summary>
private void EnsureParametroNvDeSistema(global::System.Data.SqlClient.SqlConnection connection, global::System.Data.SqlClient.SqlTransaction transaction, global::System.IO.StreamWriter log)
{

LogUtils.Write2LogEntry(Invoicing.StringTable.Get(172100), log);
                
                SqlTransactionDescriptor td
                    = new SqlTransactionDescriptor(connection, transaction);
                
                ParametroNvDeSistema p =
                    GetParametroNvDeSistema(td, Invoicing.StringTable.Get(172219));
                
                // A null lookup result is the only case that writes anything.
                if (p == null)
                {
                    p = new ParametroNvDeSistema();
                    p.Nombre = Invoicing.StringTable.Get(172219);
                    p.Valor = Invoicing.StringTable.Get(172252);
                    
                    InsertParametroNvDeSistema(
                        td, p);
                }
            
}
    }
}
