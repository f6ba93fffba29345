/*
 * Composes and queues e-mail notifications for invoicing events: DGI daily reports accepted or
 * rejected, CFEs refused for several reasons, envelopes rejected or failing, status reports,
 * background and padrón updates, payment-platform expiry, homologation stages and recurring
 * billing. Each public method builds a subject, a body and any attachments, and most append the
 * version footer through AgregarInfoUtilIgualMensajeMinuta before creating a NotificacionMail and
 * calling Insert. The two static fields cache the version text and the ParametrosManager instance
 * for that footer across calls. Four CFE rejection methods first call GetLastToSend with their
 * category and key and skip queuing when a matching notification is still pending. Homologation
 * notices choose recipients through TieneDistMail, and some of them queue nothing when no address
 * results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;
namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Builds the e-mail notifications of the invoicing server. Each public method composes a
    /// subject, body, recipients and attachments, then stores a NotificacionMail in state EnCola
    /// with CantidadDeEnvios 0. Categoria tells the kinds apart, and SubCategoria is the key the
    /// repeat checks look up together with Categoria and the company id. Every public method except
    /// EnviarPdfEmailReceptor catches and logs its own exceptions, so a failed notification never
    /// interrupts the caller.
    /// </summary>
    public static class GeneradorNotificacionMail
    {
        #region Constantes y campos

        private const string MINUTA_CATEGORIA_NOTIFICACION_MAIL_ATENCION = "ATENCION";
        private const string MINUTA_CATEGORIA_NOTIFICACION_MAIL_INFORMACION = "INFORMACION";

        /// <summary>
        /// Footer text holding the product version of the file behind the executing assembly. It
        /// stays null until the first call of AgregarInfoUtilIgualMensajeMinuta, which fills it and
        /// reuses it on every later call.
        /// </summary>
        private static string _ucfeVersion;
        /// <summary>
        /// ParametrosManager instance fetched lazily by AgregarInfoUtilIgualMensajeMinuta. It is
        /// read there only to decide whether the footer says Testing or Producción.
        /// </summary>
        private static ParametrosManager _pm;

        #endregion

        #region Metodos privados

        /// <summary>
        /// Appends the shared footer to the given builder: version text, environment and the words
        /// Minuta Automática. The builder is changed in place, so callers finish their own text
        /// first and call ToString only after this returns. With excluirSaltosDeLinea, the
        /// ReporteDeEstado overloads get the pieces on a single line.
        /// </summary>
        private static void AgregarInfoUtilIgualMensajeMinuta(StringBuilder message, bool excluirSaltosDeLinea = false)
        {
            // Computed only on the first call. For example, a ProductVersion of 5.1.0 yields
            // "Sistema UCFE - Versión 5.1.0".
            if (_ucfeVersion == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
                _ucfeVersion = string.Format("Sistema UCFE - Versión {0}", fvi.ProductVersion);
            }

            if (_pm == null)
                _pm = ParametrosManager.GetInstance();

            // Single-line layout: each piece is wrapped in "  |  " separators, so the footer reads
            // "  |  <version> - Producción  |  Minuta Automática  |  ".
            if (excluirSaltosDeLinea)
            {
                message.Append("  |  ");
                message.Append(string.Format("{0} - {1}", _ucfeVersion, _pm.EsInstalacionDeTesting() ? "Testing" : "Producción"));
                message.Append("  |  ");
                message.Append("Minuta Automática");
                message.Append("  |  ");
            }
            else
            {
                // Multi-line layout: two line breaks come before the version line and two more
                // before Minuta Automática. This leaves a blank line between the caller's text and
                // each footer part.
                message.AppendLine();
                message.AppendLine();
                message.Append(string.Format("{0} - {1}", _ucfeVersion, _pm.EsInstalacionDeTesting() ? "Testing" : "Producción"));
                message.AppendLine();
                message.AppendLine();
                message.Append("Minuta Automática");
            }
        }

        /// <summary>
        /// Shared tail of ReporteAceptado and ReporteRechazado. It attaches the current report
        /// version's XML and the DGI response, adds a totals PDF when one can be built, appends the
        /// mapping codes and the footer, then queues the mail to the company's monitoring
        /// recipients. The subCategoria argument becomes the mail subject. The stored SubCategoria
        /// is rebuilt here from the company id, report date and send sequence.
        /// </summary>
        private static void EnviarReporteAceptadoAux(Empresa empresa, Reporte reporte, int categoria, string subCategoria, StringBuilder message)
        {
            // The current version supplies the attached XML, the response XML, the receiver id
            // used in the response file name and the mapping codes.
            var repVersion = reporte.GetCurrentVersion(true);

            // File names zero-pad the year to four digits, the month and day to two and the send
            // sequence to three, so sequence 7 ends in _007. The Aceptado prefix is used even when
            // ReporteRechazado is the caller. A missing IdReceptor becomes 0 in the Respuesta name
            // through GetValueOrDefault.
            var attachList = new List<AdjuntoNotificacionMail>
            {
               new AdjuntoNotificacionMail
               {
                  Name = string.Format(@"Aceptado-{0}-{1:0000}{2:00}{3:00}_{4:000}.xml", empresa.Rut, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio),
                  Content = Encoding.UTF8.GetBytes(repVersion.Xml)
               },
               new AdjuntoNotificacionMail
               {
                  Name = string.Format(@"Respuesta-{0}-{1}-{2:0000}{3:00}{4:00}_{5:000}.xml", repVersion.IdReceptor.GetValueOrDefault(), empresa.Rut, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio),
                  Content = Encoding.UTF8.GetBytes(repVersion.XmlOErrorRespuesta)
               }
            };

            // aux stays null when PDF generation throws, because the empty catch swallows the
            // exception. The notification is then queued with only the two XML attachments.
            byte[] aux = null;
            try
            {
                aux = Reporte.GenerarPDFReporteDiarioTotales(repVersion.Xml);
            }
            catch
            {
            }
            // The PDF attachment is added only when generation returned bytes.
            if (aux != null)
                attachList.Add(new AdjuntoNotificacionMail
                    {
                        Name = string.Format(@"Reporte_{0}-{1:0000}{2:00}{3:00}_{4:000}.pdf", empresa.Rut, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio),
                        Content = aux
                    });

            // Mapping codes go into the body only when present, after two line breaks, so they sit
            // between the report text and the footer.
            if (!string.IsNullOrEmpty(repVersion.MapeosCodigoCasaDgi))
            {
                message.AppendLine();
                message.AppendLine();
                message.Append("Mapeos: " + repVersion.MapeosCodigoCasaDgi);
            }
            // The footer must be the last thing appended, since message.ToString is taken on the
            // next line.
            AgregarInfoUtilIgualMensajeMinuta(message);

            var nonm = new NotificacionMail(subCategoria, message.ToString());
            nonm.IdEmpresa = reporte.IdEmpresa;
            nonm.Tipo = TipoNotificacionMail.Informacion;
            nonm.MailTo = empresa.DestinatariosCorreoMonitoreo;
            nonm.Estado = EstadoNotificacionMail.EnCola;
            nonm.CantidadDeEnvios = 0;
            nonm.Categoria = categoria;
            // Repeat key: company id, report date and zero-padded sequence. For example, company
            // 12 and sequence 7 give "12-<yyyyMMdd>_007", so each send sequence of a day gets its
            // own key.
            nonm.SubCategoria = string.Format("{0}-{1:0000}{2:00}{3:00}_{4:000}", reporte.IdEmpresa, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio);
            nonm.Insert(true, attachList);
        }

        #endregion

        #region Metodos publicos

        /// <summary>
        /// Queues a category-3 notice for a daily report rejected by DGI. The subject is "Sistema
        /// UCFE - &lt;yyyyMMdd&gt;-RECHAZADO". The body starts with the date and padded sequence
        /// and then lists the rejection reasons before EnviarReporteAceptadoAux adds attachments
        /// and the footer.
        /// </summary>
        public static void ReporteRechazado(ILogger logger, Empresa empresa, Reporte reporte)
        {
            try
            {
                string subCategoria = string.Format("{0} - {1:0000}{2:00}{3:00}-RECHAZADO", "Sistema UCFE", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day);
                StringBuilder message = new StringBuilder(string.Format("{0:0000}{1:00}{2:00}_{3:000}", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio));
                // Rejection reasons are loaded onto the version object before MotivosRechazo is
                // read. Without this load the list could still be unfilled.
                var repVersion = reporte.GetCurrentVersion(false);
                repVersion.LoadMotivoRechazo();
                // A null or empty reason list leaves the body as just the date and sequence, with
                // no heading.
                if (repVersion.MotivosRechazo != null && repVersion.MotivosRechazo.Count > 0)
                {
                    message.AppendLine();
                    message.AppendLine();
                    message.Append("Motivos del rechazo DGI:");
                    foreach (var motivo in repVersion.MotivosRechazo)
                    {
                        message.AppendLine();
                        message.Append(string.Format(" - {0}: {1}", motivo.Motivo, motivo.Glosa));
                        // A reason's detail is written only when non-empty. The AppendLine plus
                        // the leading NewLine in the format leave a blank line before each
                        // "Detalle:" line.
                        if (!string.IsNullOrEmpty(motivo.Detalle))
                        {
                            message.AppendLine();
                            message.Append(string.Format("{0}   Detalle: {1}", Environment.NewLine, motivo.Detalle));
                        }
                    }
                }
                // Category 3 marks rejected reports, and ReporteAceptado uses category 4.
                EnviarReporteAceptadoAux(empresa, reporte, 3, subCategoria, message);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-4 notice for a report DGI accepted. The body starts as only the date
        /// and zero-padded send sequence, for example "&lt;yyyyMMdd&gt;_007". The shared helper
        /// adds mappings, attachments and the footer.
        /// </summary>
        public static void ReporteAceptado(ILogger logger, Empresa empresa, Reporte reporte)
        {
            try
            {
                string subCategoria = string.Format("{0} - {1:0000}{2:00}{3:00}-ACEPTADO", "Sistema UCFE", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day);
                StringBuilder message = new StringBuilder(string.Format("{0:0000}{1:00}{2:00}_{3:000}", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, reporte.SecuenciaEnvio));

                EnviarReporteAceptadoAux(empresa, reporte, 4, subCategoria, message);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-5 notice when an incoming CFE repeats one already registered. The
        /// subject and key come from the stored cfeExistente, not from the incoming XML. No repeat
        /// check is done, so every duplicate attempt queues its own mail. The body names the
        /// terminal code of caja.
        /// </summary>
        public static void CfeDuplicado(ILogger logger, Empresa empresa, Caja caja, string xml, CfeEmitido cfeExistente)
        {
            try
            {
                // Subject
                string subjectSerieOUuidYnumero = "{0}-{1}-{2}";
                // The type label is the enum name, plus " (Cobranza)" only when Cobranza is true;
                // null counts as false. Type ETicket, series " A " and number 15 give
                // "ETicket-A-15", or "ETicket (Cobranza)-A-15".
                string seriesUpperTrim = cfeExistente.TipoCfe.ToString() + ((cfeExistente.Cobranza.HasValue && cfeExistente.Cobranza.Value) ? " (Cobranza)" : "");
                subjectSerieOUuidYnumero = string.Format(subjectSerieOUuidYnumero, seriesUpperTrim, cfeExistente.Serie.Trim(), cfeExistente.Numero);
                string subject = string.Format("{0} - CFE rechazado {1}-Duplicado", "Sistema UCFE", subjectSerieOUuidYnumero);
                // The company id prefixes the key, for example "7-ETicket-A-15". Keys of different
                // companies never collide.
                string subCategoria = string.Format("{0}-{1}", empresa.Id, subjectSerieOUuidYnumero);

                // Message
                StringBuilder message = new StringBuilder(string.Format("Se detectó un intento de emisión de un CFE duplicado, es decir, que ya había sido recibido y registrado previamente por el sistema." + Environment.NewLine + "Para este CFE ya se había solicitado su firma digital y publicación en la DGI, por lo tanto este CFE no podrá ser procesado nuevamente." + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}" + Environment.NewLine + Environment.NewLine + "Si esto no fuese correcto deberá cambiar la serie o el número en el CFE enviado a la plataforma y volver a intentarlo.", caja.CodigoTerminal));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The incoming XML is attached as CfeRechazado.xml and the stored CFE's
                        // XML as CfeDuplicado.xml, both as UTF-8 bytes, so the recipient can
                        // compare them.
                        Name                = "CfeRechazado.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    },
                    new AdjuntoNotificacionMail
                    {
                        Name                = "CfeDuplicado.xml",
                        Content             = Encoding.UTF8.GetBytes(cfeExistente.Xml)
                    }
                };
                // The footer goes after the fixed text, which already ends with the instruction to
                // change series or number.
                AgregarInfoUtilIgualMensajeMinuta(message);

                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.Informacion,
                        MailTo = empresa.DestinatariosCorreoMonitoreo,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 5,
                        SubCategoria = subCategoria
                    };
                // A null cfeExistente or a failing Insert throws here, and the catch only logs it.
                // The caller continues and no mail is queued.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-14 alarm when usage records could not be read. It sets no IdEmpresa
        /// and no SubCategoria. The recipients are the fixed semicolon-separated list below, not a
        /// company's configured addresses.
        /// </summary>
        public static void ErrorSumarioDeUso(ILogger logger)
        {
            try
            {
                string subject = string.Format("{0} - Error al obtener registros de uso", "Sistema UCFE");
                StringBuilder message = new StringBuilder("Se verificó un error interno en el sistema al intentar obtener registros de uso.");
                AgregarInfoUtilIgualMensajeMinuta(message);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = "000000000000@UY_USUARIO;usuario@correo.example;soporte@correo.example;tecnologia@correo.example",
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 14
                };
                // No attachments are passed, only subject and body.
                nm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-6 notice when a CFE could not be signed. The body names the terminal
        /// and inserts mensajeAdicional, after two line breaks, between the first paragraph and the
        /// terminal line. addSubCategoria extends the repeat key so distinct failures of the same
        /// CFE are tracked apart. cobranza null counts as false.
        /// </summary>
        public static void CfeConFirmaInvalida(ILogger logger, Empresa empresa, Caja caja, string xml, CfeTypes tipoCfe, string serie, int numero, X509Certificate2 certificate, string mensajeAdicional = null, string addSubCategoria = null, bool? cobranza = null)
        {
            try
            {
                // Subject
                string subjectSerieOUuidYnumero = "{0}-{1}-{2}";
                // Same label rule as CfeDuplicado, but built from the arguments rather than a
                // stored CFE.
                string seriesUpperTrim = tipoCfe.ToString() + ((cobranza.HasValue && cobranza.Value) ? " (Cobranza)" : "");
                subjectSerieOUuidYnumero = string.Format(subjectSerieOUuidYnumero, seriesUpperTrim, serie.Trim(), numero);
                // Repeat key for the check below. Company 7, type EFactura, series "B " and number
                // 100 give "7-EFactura-B-100". With addSubCategoria "X" the key becomes
                // "7-EFactura-B-100-X".
                string subCategoria = string.Format("{0}-{1}", empresa.Id, string.IsNullOrEmpty(addSubCategoria) ? subjectSerieOUuidYnumero : subjectSerieOUuidYnumero + "-" + addSubCategoria);
                // Fetches the latest category-6 notification for this key and company; null when
                // there is none.
                NotificacionMail lastNotificacionMail = NotificacionMail.GetLastToSend(6, subCategoria, empresa.Id);
                // Suppresses a repeat for the same key. No new mail is queued while the last
                // category-6 notification for this SubCategoria is still EnCola (queued or to be
                // retried) with a send attempt less than 24
                // hours ago. A failed mail last tried 23 hours ago blocks a new one; one tried 25
                // hours ago, or one with no FechaUltimoEnvio, lets a new mail through. So does any
                // other state, and so does having no previous notification.
                if (lastNotificacionMail != null && (lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola || lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola)
                    && ((lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola) || (lastNotificacionMail.FechaUltimoEnvio.HasValue && (DateTime.UtcNow - lastNotificacionMail.FechaUltimoEnvio.Value).TotalHours < 24)))
                    return;

                // The subject reuses the same series text as the key, but without addSubCategoria.
                string subject = string.Format("{0} - CFE rechazado {1}-FirmaInválida", "Sistema UCFE", subjectSerieOUuidYnumero);

                // Message
                StringBuilder message = new StringBuilder(string.Format("El certificado utilizado para firmar digitalmente este CFE no se encuentra disponible o no se logró generar una firma con éste CFE." + Environment.NewLine + "Por esta razón el sistema devolvió un error a la aplicación origen indicando que debe volver a intentarlo." + Environment.NewLine + "Si luego de varios intentos sigue obteniendo el mismo error, se adjunta en este correo el XML sin firmar y el certificado utilizado para firmarlo.{1}" + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}", caja.CodigoTerminal, string.IsNullOrEmpty(mensajeAdicional) ? string.Empty : Environment.NewLine + Environment.NewLine + mensajeAdicional));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The certificate is exported as DER, turned into Base64 text and stored
                        // as UTF-8 bytes, so the attachment is a text file of Base64. A null
                        // certificate throws on Export, the catch logs it and nothing is queued.
                        Name                = "CfeSinFirmar.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    },
                    new AdjuntoNotificacionMail
                    {
                        Name                = "CertificadoDigital.certificate",
                        Content             = Encoding.UTF8.GetBytes(Convert.ToBase64String(certificate.Export(X509ContentType.Cert)))
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);

                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 6,
                    SubCategoria = subCategoria
                };
                // Queued with the unsigned XML and the certificate, so the signing failure can be
                // reproduced.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-7 notice for a CFE whose XML does not match the expected structure.
        /// serie and numero arrive as strings and may be null when they could not be read. In that
        /// case the uuid alone identifies the CFE in the subject and key. No Cobranza mark is added
        /// here. errores is copied into the body under a heading.
        /// </summary>
        public static void CfeConEstructuraInvalida(ILogger logger, Empresa empresa, Caja caja, string xml, CfeTypes tipoCfe, string uuid, string serie, string numero, string errores)
        {
            try
            {
                // Subject
                string serieOUuidYnumero = (serie == null || numero == null) ? uuid : string.Format("{0}-{1}-{2}", tipoCfe, serie.Trim(), numero);
                string subCategoria = string.Format("{0}-{1}", empresa.Id, serieOUuidYnumero);
                // The check that follows returns without queuing whenever the notification found
                // is in state EnCola. With any other state, or with none found, a new mail is
                // queued.
                NotificacionMail lastNotificacionMail = NotificacionMail.GetLastToSend(7, subCategoria, empresa.Id);
                if (lastNotificacionMail != null && (lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola || lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola)
                    && ((lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola) || (lastNotificacionMail.FechaUltimoEnvio.HasValue && (DateTime.Now - lastNotificacionMail.FechaUltimoEnvio.Value).TotalHours < 24)))
                    return;

                // The subject has no "CFE rechazado" wording, unlike the other rejection notices.
                string subject = string.Format("{0} - CFE con estructura inválida {1}", "Sistema UCFE", serieOUuidYnumero);

                // Message
                StringBuilder message = new StringBuilder(string.Format("La estructura del CFE no se adecua al formato esperado" + Environment.NewLine + "Por esta razón el sistema devolvió un error a la aplicación origen indicando que el CFE se encuentra mal formado." + Environment.NewLine + "Se adjunta en este correo el CFE en cuestión, y el detalle de validación de la respuesta." + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}" + Environment.NewLine + Environment.NewLine + "Detalle del error detectado:" + Environment.NewLine + " {1}", caja.CodigoTerminal, errores));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // Only the malformed XML is attached, and its name contains an accented
                        // character.
                        Name                = "CfeConEstructuraInválida.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 7,
                    SubCategoria = subCategoria
                };
                // Reached only when the repeat check let the notice through.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-8 notice for a CFE that DGI rejected or observed. It reloads the CFE
        /// by company, type, series and number. A missing CFE throws BugException, which the catch
        /// logs, so nothing is queued. esObservacion chooses OBSERVACIÓN or RECHAZO in the subject,
        /// the body and the reasons heading. The reasons heading uses lowercase "rechazo" when
        /// esObservacion is false.
        /// </summary>
        public static void CfeRechazadoPorDgi(ILogger logger, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool esObservacion)
        {
            try
            {
                CfeEmitido cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serie, numero, false, true, false);
                if (cfeEmitido == null)
                    throw new BugException();
                string subjectSerieOUuidYnumero = "{0}-{1}-{2}";
                string seriesUpperTrim = cfeEmitido.TipoCfe.ToString() + ((cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value) ? " (Cobranza)" : "");
                // Built from the reloaded CFE's fields, not the arguments, so the trimmed stored
                // series appears in the subject and key.
                subjectSerieOUuidYnumero = string.Format(subjectSerieOUuidYnumero, seriesUpperTrim, cfeEmitido.Serie.Trim(), cfeEmitido.Numero);
                string subject = string.Format("{0} - CFE rechazado {1}-{2}", "Sistema UCFE", subjectSerieOUuidYnumero, esObservacion ? "OBSERVACIÓN" : "RECHAZO");

                // Message
                StringBuilder message = new StringBuilder("El CFE no pudo ser registrado en DGI" + Environment.NewLine + string.Format("El sistema devolvió en su momento el mensaje {0} a la aplicación cliente.", esObservacion ? "OBSERVACIÓN" : "RECHAZO"));
                // The terminal line appears only when the CFE was issued through a caja. Caja.Get
                // must return a box for that id, since its CodigoTerminal is read directly.
                if (cfeEmitido.IdCaja.HasValue)
                {
                    Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
                    message.Append(string.Format(Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}", caja.CodigoTerminal));
                }

                bool continuesError = false;
                // Loads the DGI rejection and observation reasons onto the CFE before
                // MotivosRechazo is read.
                cfeEmitido.LoadMotivoRechazoObsCfeEmitido();
                if (cfeEmitido.MotivosRechazo != null && cfeEmitido.MotivosRechazo.Count > 0)
                {
                    message.Append(Environment.NewLine + Environment.NewLine + string.Format("Motivos del {0} DGI:", esObservacion ? "OBSERVACIÓN" : "rechazo"));
                    foreach (var motivo in cfeEmitido.MotivosRechazo)
                    {
                        // Each reason becomes " - Motivo: Glosa" on its own line, with an indented
                        // detail line when Detalle is non-empty.
                        message.Append(string.Format("{0} - {1}: {2}", Environment.NewLine, motivo.Motivo, motivo.Glosa));
                        if (!string.IsNullOrEmpty(motivo.Detalle))
                            message.Append(string.Format("{0}   Detalle: {1}", Environment.NewLine, motivo.Detalle));

                        continuesError = continuesError || motivo.Motivo.ToUpper() == "ERROR INTERNO";
                    }
                }
                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The stored XML of the CFE is the only attachment.
                        Name                = "CfeRechazado.xml",
                        Content             = Encoding.UTF8.GetBytes(cfeEmitido.Xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var emisor = Empresa.Get(cfeEmitido.IdEmpresa);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = cfeEmitido.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = emisor.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 8,
                    SubCategoria = string.Format("{0}-{1}", cfeEmitido.IdEmpresa, subjectSerieOUuidYnumero)
                };
                // There is no repeat check, so each call queues a mail. The key has the form
                // "<IdEmpresa>-<type>-<series>-<number>".
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-9 notice for a CFE that failed the validator controls. If serie or
        /// numero is null, the key and subject use "Uuid del CFE: &lt;uuid&gt;" rather than the
        /// bare uuid used by categories 7 and 10. errores is listed in the body.
        /// </summary>
        public static void CfeQueNoPasaControlesDeValidadores(ILogger logger, Empresa empresa, Caja caja, string xml, CfeTypes tipoCfe, string uuid, string serie, string numero, string errores, bool? cobranza)
        {
            try
            {
                // Subject
                string serieOUuidYnumero = (serie == null || numero == null) ? string.Format("Uuid del CFE: {0}", uuid) : string.Format("{0}-{1}-{2}", cobranza.HasValue && cobranza.Value ? tipoCfe + " (Cobranza)" : tipoCfe.ToString(), serie.Trim(), numero);
                string subject = string.Format("{0} - CFE rechazado {1}-No pasó controles de validadores", "Sistema UCFE", serieOUuidYnumero);
                string subCategoria = string.Format("{0}-{1}", empresa.Id, serieOUuidYnumero);
                // Same state check as category 7: a category-9 notification in state EnCola for
                // this key stops the method here.
                NotificacionMail lastNotificacionMail = NotificacionMail.GetLastToSend(9, subCategoria, empresa.Id);
                if (lastNotificacionMail != null && (lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola || lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola)
                    && ((lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola) || (lastNotificacionMail.FechaUltimoEnvio.HasValue && (DateTime.Now - lastNotificacionMail.FechaUltimoEnvio.Value).TotalHours < 24)))
                    return;

                // Message
                StringBuilder message = new StringBuilder(string.Format("El CFE no pasó con éxito los controles de validadores."+Environment.NewLine+"Por esta razón el sistema devolvió un error a la aplicación origen indicando que el CFE no pasó los controles." + Environment.NewLine + "Se adjunta en este correo el CFE en cuestión, y el detalle de validación de la respuesta." + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}" + Environment.NewLine + Environment.NewLine + "Detalle de validaciones no superadas:" + Environment.NewLine + " {1}", caja.CodigoTerminal, errores));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The refused XML is the only attachment.
                        Name                = "CfeConErroresDeControlesDeValidadores.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);

                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 9,
                    SubCategoria = subCategoria
                };
                // Queued only after the repeat check passed.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-10 notice for a CFE the validators observed under the current
        /// configuration. The key falls back to the bare uuid when serie or numero is null.
        /// mensajes is listed in the body under its own heading.
        /// </summary>
        public static void CfeObservadoPorValidadores(ILogger logger, Empresa empresa, Caja caja, string xml, CfeTypes tipoCfe, string uuid, string serie, string numero, string mensajes, bool? cobranza)
        {
            try
            {
                // Subject
                string serieOUuidYnumero = (serie == null || numero == null) ? uuid : string.Format("{0}-{1}-{2}", cobranza.HasValue && cobranza.Value ? tipoCfe + " (Cobranza)" : tipoCfe.ToString(), serie.Trim(), numero);
                string subject = string.Format("{0} - CFE rechazado {1}-Observado por validadores", "Sistema UCFE", serieOUuidYnumero);
                string subCategoria = string.Format("{0}-{1}", empresa.Id, serieOUuidYnumero);
                // Same state check as categories 7 and 9: a category-10 notification in state
                // EnCola for this key returns early.
                NotificacionMail lastNotificacionMail = NotificacionMail.GetLastToSend(10, subCategoria, empresa.Id);
                if (lastNotificacionMail != null && (lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola || lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola)
                    && ((lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola) || (lastNotificacionMail.FechaUltimoEnvio.HasValue && (DateTime.UtcNow - lastNotificacionMail.FechaUltimoEnvio.Value).TotalHours < 24)))
                    return;
                // Message
                var message = new StringBuilder(string.Format("La configuración actual del sistema no permite la emisión de este CFE." + Environment.NewLine + "Por esta razón el sistema devolvió un error a la aplicación origen indicando que el CFE fue observado por los validadores." + Environment.NewLine + "Se adjunta en este correo el CFE en cuestión, y el detalle de validación de la respuesta." + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}" + Environment.NewLine + Environment.NewLine + "Mensajes retornados por los validadores:" + Environment.NewLine + " {1}", caja.CodigoTerminal, mensajes));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // Only the observed XML is attached.
                        Name                = "CfeNoAceptadoPorValidadores.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 10,
                    SubCategoria = subCategoria
                };
                // Queued only after the repeat check passed.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-11 notice for an envelope DGI rejected. The argument is used only for
        /// its Id: the envelope is reloaded, and a missing one throws BugException, which is
        /// logged. The body lists the reasons and attaches the envelope XML under its send-file
        /// name.
        /// </summary>
        public static void SobreRechazadoPorDgi(ILogger logger, SobreEmitido sobreEmitido)
        {
            try
            {
                sobreEmitido = SobreEmitido.Get(sobreEmitido.Id, true, false);
                if (sobreEmitido == null)
                    throw new BugException();
                string subject = string.Format("{0} - Sobre rechazado {1}", "Sistema UCFE", sobreEmitido.Id);

                // Message
                StringBuilder message = new StringBuilder("El sobre no pudo ser registrado en DGI");

                // Rejection reasons are loaded before MotivosRechazo is read.
                sobreEmitido.LoadMotivoRechazo();
                if (sobreEmitido.MotivosRechazo != null && sobreEmitido.MotivosRechazo.Count > 0)
                {
                    // {0} is used twice, so two line breaks separate the first sentence from the
                    // heading.
                    message.Append(string.Format("{0}{0}Motivos del rechazo DGI:", Environment.NewLine));
                    foreach (var motivo in sobreEmitido.MotivosRechazo)
                    {
                        message.Append(string.Format("{0} - {1}: {2}", Environment.NewLine, motivo.Motivo, motivo.Glosa));
                        if (!string.IsNullOrEmpty(motivo.Detalle))
                            message.Append(string.Format("{0}   Detalle: {1}", Environment.NewLine, motivo.Detalle));
                    }
                }
                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The attachment takes the envelope's own file name, so the recipient gets
                        // the exact file that was sent.
                        Name                = sobreEmitido.NombreArchivoEnvio,
                        Content             = Encoding.UTF8.GetBytes(sobreEmitido.Xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var emisor = Empresa.Get(sobreEmitido.IdEmpresa);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = sobreEmitido.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = emisor.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 11,
                    SubCategoria = string.Format("{0}-{1}", sobreEmitido.IdEmpresa, sobreEmitido.Id)
                };
                // The key "<IdEmpresa>-<envelope id>" is set, but no repeat check is made before
                // queuing.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-12 mail to a CFE receiver, with mailTo, mailFrom and subject from the
        /// caller. It has no try/catch, so parse errors, an uncovered CFE type or failed lookups
        /// reach the caller. The body holds no prose: it is a semicolon-separated parameter string
        /// starting with "CFE:&lt;id&gt;". Insert is called with false and no attachments.
        /// </summary>
        public static void EnviarPdfEmailReceptor(ILogger logger, CfeEmitido cfeEmitido, Empresa empresa, string mailTo, string mailFrom, string subject, string parametros)
        {
            // Holds only the trimmed series, not type or number, despite the name. It is used in
            // the default subject and the key.
            string serieOUuidYnumero = cfeEmitido.Serie.Trim();
            PlantillaCorreo template = null;
            CFE ecfeVersion = null;

            // Only the first item containing PLANTILLACORREO, in any case, is used. The template
            // id is read from 16 characters after the match, skipping the 15-letter word and one
            // separator. "PlantillaCorreo:5" gives 5. Non-numeric text throws FormatException out
            // of the method.
            if (!string.IsNullOrEmpty(parametros))
            {
                string[] paramsSplit = parametros.Split(';');
                foreach (string param in paramsSplit)
                {
                    string paramUpper = param.ToUpper();
                    if (paramUpper.Contains("PLANTILLACORREO"))
                    {
                        template = PlantillaCorreo.Get(int.Parse(paramUpper.Substring(paramUpper.IndexOf("PLANTILLACORREO", StringComparison.Ordinal) + 16)));
                        break;
                    }
                }
            }

            // A requested template that belongs to another company is discarded, and the company's
            // own choice below is used. When template is null the comparison is also true and it
            // stays null.
            if (template?.IdEmpresa != empresa.Id) template = null;

            // Fallback order when no valid template was requested: per-CFE-type templates when the
            // options say so, otherwise PlantillaTodos when set. A company without options uses
            // IdPlantillaCorreo.
            if (template == null)
            {
                int idTemplate;
                if (empresa.OpcionesPlantillaCorreo != null)
                {
                    // Option values hold text such as "plantillaCorreo4". Removing the prefix,
                    // which is case-sensitive, leaves "4" for int.Parse. A null option throws
                    // NullReferenceException and other text throws FormatException.
                    if (empresa.OpcionesPlantillaCorreo.PlantillaPorCfe)
                    {
                        switch (cfeEmitido.TipoCfe)
                        {
                            case CfeTypes.ETicket:
                            case CfeTypes.NotaCreditoETicket:
                            case CfeTypes.NotaDebitoETicket:
                                // Tickets and their notes pick the collection template when
                                // Cobranza is true. Invoices do the same in the next group.
                                if (cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value)
                                    idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaTicketCobranza.Replace("plantillaCorreo", ""));
                                else
                                    idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaTicket.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.EFactura:
                            case CfeTypes.NotaCreditoEFactura:
                            case CfeTypes.NotaDebitoEFactura:
                                if (cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value)
                                    idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaFacturaCobranza.Replace("plantillaCorreo", ""));
                                else
                                    idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaFactura.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.ERemito:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaRemito.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.ERemitoExp:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaRemitoExp.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.EFacturaExp:
                            case CfeTypes.NotaCreditoEFacturaExp:
                            case CfeTypes.NotaDebitoEFacturaExp:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaFacturaExp.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.EResguardo:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaResguardo.Replace("plantillaCorreo", ""));
                                break;

                            // Contingency tickets share the PlantillaTicketCtaAj option;
                            // contingency invoices use PlantillaFacturaCtaAj.
                            case CfeTypes.ETicketContingencia:
                            case CfeTypes.NotaCreditoETicketContingencia:
                            case CfeTypes.NotaDebitoETicketContingencia:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaTicketCtaAj.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.EFacturaContingencia:
                            case CfeTypes.NotaCreditoEFacturaContingencia:
                            case CfeTypes.NotaDebitoEFacturaContingencia:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaFacturaCtaAj.Replace("plantillaCorreo", ""));
                                break;

                            case CfeTypes.EBoletaEntrada:
                            case CfeTypes.EBoletaEntradaContingencia:
                                idTemplate = int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaBoleta.Replace("plantillaCorreo", ""));
                                break;

                            // Any CFE type not listed, with per-CFE templates on, aborts the whole
                            // method. No notification is queued.
                            default:
                                throw new ApplicationException("No es posible notificar al receptor, el parámetro plantilla por CFE es true y el tipo de CFE no se encuentra contemplado");
                        }

                        // Only the per-type branch reaches this with idTemplate assigned. The
                        // compiler allows it because the default case throws.
                        template = PlantillaCorreo.Get(idTemplate);
                    }
                    else
                    {
                        // Without PlantillaTodos the template stays null. The mail then uses the
                        // default subject and a body without a PlantillaCorreo item.
                        if (empresa.OpcionesPlantillaCorreo.PlantillaTodos != null)
                        {
                            template = PlantillaCorreo.Get(int.Parse(empresa.OpcionesPlantillaCorreo.PlantillaTodos.Replace("plantillaCorreo", "")));
                        }
                    }
                }
                else
                {
                    // IdPlantillaCorreo must have a value here. .Value on an empty int? throws
                    // InvalidOperationException, which propagates.
                    int? auxIdPlantilla = empresa.IdPlantillaCorreo;
                    template = PlantillaCorreo.Get(auxIdPlantilla.Value);
                }
            }

            // Subject priority: the caller's subject, then the template's Asunto with tags
            // replaced, then the default "Factura electrónica - <RazonSocial> - <type>
            // <series>-<number>". ecfeVersion starts null and is passed by ref into ReplaceTags.
            if (string.IsNullOrEmpty(subject))
            {
                if (!string.IsNullOrEmpty(template?.Asunto))
                    subject = PlantillaCorreo.ReplaceTags(template.Asunto, cfeEmitido, ref ecfeVersion);
                else
                    subject = string.Format("Factura electrónica - {0} - {1} {2}-{3}", empresa.RazonSocial, cfeEmitido.TipoCfe.ToString() + ((cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value) ? " (Cobranza)" : ""), serieOUuidYnumero, cfeEmitido.Numero);
            }

            // The template's own parameters are added only when the caller gave no item starting
            // with PLANTILLA, ARCHIVOCFE or VERSIONPDF. If any such item exists, the template's
            // parameters are dropped entirely. With empty parametros the result starts with ';',
            // for example ";ArchivoCfe:1".
            string paramsExtendidos = parametros;
            if (!string.IsNullOrEmpty(template?.Parametros))
            {
                if (!string.IsNullOrEmpty(paramsExtendidos))
                {
                    string[] aux = paramsExtendidos.Split(';');
                    if (!aux.Any(p => p.ToUpper().StartsWith("PLANTILLA") ||
                                      p.ToUpper().StartsWith("ARCHIVOCFE") ||
                                      p.ToUpper().StartsWith("VERSIONPDF")))
                        paramsExtendidos += ";" + template.Parametros;
                }
                else
                    paramsExtendidos += ";" + template.Parametros;
            }
            string body;
            // PlantillaCorreo is written only when a template was resolved and the caller's
            // parametros lack the literal "PlantillaCorreo"; this Contains is case-sensitive. CFE
            // 100, template 5 and ";ArchivoCfe:1" give "CFE:100;PlantillaCorreo:5;ArchivoCfe:1".
            if (template != null && (string.IsNullOrEmpty(parametros) || !parametros.Contains("PlantillaCorreo")))
                body = string.Format(@"CFE:{0};PlantillaCorreo:{1}{2}", cfeEmitido.Id, template.Id, paramsExtendidos);
            else
                body = string.Format(@"CFE:{0}{1}", cfeEmitido.Id, paramsExtendidos);
            var nonm = new NotificacionMail(subject, body);
            nonm.IdEmpresa = empresa.Id;
            nonm.Tipo = TipoNotificacionMail.Informacion;
            nonm.MailTo = mailTo;
            nonm.MailFrom = mailFrom;
            nonm.Estado = EstadoNotificacionMail.EnCola;
            nonm.CantidadDeEnvios = 0;
            nonm.Categoria = 12;
            // The key uses the numeric value of the CFE type, for example "7-<type value>-A-15". A
            // resend of the same CFE produces the same key.
            nonm.SubCategoria = string.Format("{0}-{1}-{2}-{3}", empresa.Id, (int)cfeEmitido.TipoCfe, serieOUuidYnumero, cfeEmitido.Numero);
            nonm.Insert(false, null);
        }

        /// <summary>
        /// Queues a category-13 notice when the RUT inside a CFE differs from the company's.
        /// serieOUuid holds the series, or the uuid when numero or it is null; the subject then
        /// reads "Uuid del CFE: &lt;value&gt;". The body shows the company's RUT next to rutEmisor.
        /// </summary>
        public static void CfeConRutEmisorIncorrecto(ILogger logger, Empresa empresa, Caja caja, string xml, CfeTypes tipoCfe, string serieOUuid, string numero, string rutEmisor, bool? cobranza)
        {
            try
            {
                // Subject
                string serieOUuidYnumero = (serieOUuid == null || numero == null) ? string.Format("Uuid del CFE: {0}", serieOUuid) : string.Format("{0}-{1}-{2}", cobranza.HasValue && cobranza.Value ? tipoCfe + " (Cobranza)" : tipoCfe.ToString(), serieOUuid.Trim(), numero);
                string subject = string.Format("{0} - CFE rechazado {1}-Rut emisor incorrecto", "Sistema UCFE", serieOUuidYnumero);
                string subCategoria = string.Format("{0}-{1}", empresa.Id, serieOUuidYnumero);
                // Same state check as categories 7, 9 and 10: an EnCola category-13 notification
                // for this key ends the method here.
                NotificacionMail lastNotificacionMail = NotificacionMail.GetLastToSend(13, subCategoria, empresa.Id);
                if (lastNotificacionMail != null && (lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola || lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola)
                    && ((lastNotificacionMail.Estado == EstadoNotificacionMail.EnCola) || (lastNotificacionMail.FechaUltimoEnvio.HasValue && (DateTime.UtcNow - lastNotificacionMail.FechaUltimoEnvio.Value).TotalHours < 24)))
                    return;

                // Message
                StringBuilder message = new StringBuilder(string.Format("El CFE no pasó con éxito los controles de validadores." + Environment.NewLine + "Por esta razón el sistema devolvió un error a la aplicación origen indicando que el CFE fue observado por los validadores." + Environment.NewLine + "El emisor del CFE fue inscripto con el rut [{1}] pero el rut del emisor del CFE es [{2}]. Se adjunta en este correo el CFE en cuestión." + Environment.NewLine + Environment.NewLine + "CFE rechazado: {0}", caja.CodigoTerminal, empresa.Rut, rutEmisor));

                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The refused XML is attached as CfeRechazado.xml, the same name the
                        // duplicate notice uses for the incoming CFE.
                        Name                = "CfeRechazado.xml",
                        Content             = Encoding.UTF8.GetBytes(xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);

                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 13,
                    SubCategoria = subCategoria
                };
                // Queued only after the repeat check passed.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-14 notice with the caller's subject and the full exception text as
        /// body, which is exception.ToString and so includes any stack trace and inner exceptions.
        /// A null error throws here, is logged, and nothing is queued.
        /// </summary>
        public static void InformarErrorInternoUcfe(ILogger logger, Empresa empresa, string subject, Exception error)
        {
            try
            {
                StringBuilder message = new StringBuilder(error.ToString());
                AgregarInfoUtilIgualMensajeMinuta(message);

                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 14,
                    SubCategoria = Guid.NewGuid().ToString()
                };
                nm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-15 alarm for an envelope that failed because the issuer was registered
        /// with DGI after its CFEs. The notification goes through
        /// dalServices.InsertNotificacionMail with the caller's transaction descriptor, not through
        /// Insert.
        /// </summary>
        public static void NotificarEnsobradoPorAltaDeEmisor(IDalServices dalServices, ITransactionDescriptor td, ILogger logger, Empresa empresa, EmisorReceptor emisorReceptor, SobreEmitido sobreEmitido, List<CfeEmitido> cfeEnsobrados)
        {
            try
            {
                string subject = string.Format("{0} - Envío sobre {1}", "Sistema UCFE", sobreEmitido.Id);

                // Message
                StringBuilder message = new StringBuilder(string.Format("El sobre no pudo ser registrado en DGI." + Environment.NewLine + "El emisor {0}-{1} fue incripto en la base de datos de DGI el {2}/{3}/{4}." + Environment.NewLine + "Los cfes del sobre que causaron el error son:",
                    emisorReceptor.Rut, emisorReceptor.RazonSocial, emisorReceptor.FechaInicioEmisor.Year, emisorReceptor.FechaInicioEmisor.Month, emisorReceptor.FechaInicioEmisor.Day));
                message.AppendLine();
                message.AppendLine();
                // One line per enclosed CFE, with the trimmed series. An empty list leaves only
                // the two blank lines before the footer.
                foreach (var cfe in cfeEnsobrados)
                    message.AppendLine(string.Format("CFE del tipo {0} serie {1} y nro {2}", cfe.TipoCfe, cfe.Serie.Trim(), cfe.Numero));
                AgregarInfoUtilIgualMensajeMinuta(message);

                // NotificationMail
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 15,
                    SubCategoria = Guid.NewGuid().ToString()
                };
                // Uses the caller's td, so the insert runs inside whatever transaction the caller
                // opened.
                dalServices.InsertNotificacionMail(td, nm, true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-16 notice for an envelope the receiver rejected. The envelope is
        /// reloaded by Id, and a missing one throws BugException, which is logged. The receiver is
        /// described by name and RUT when EmisorReceptor.Get finds it, else by RUT alone.
        /// </summary>
        public static void SobreRechazadoPorReceptor(ILogger logger, SobreEmitido sobreEmitido)
        {
            try
            {
                sobreEmitido = SobreEmitido.Get(sobreEmitido.Id, true, false);
                if (sobreEmitido == null)
                    throw new BugException();

                string receptor;
                // NombreFantasia is preferred; ?? falls back to RazonSocial only when it is null,
                // not when it is empty.
                EmisorReceptor eRecep = EmisorReceptor.Get(sobreEmitido.RutReceptor);
                if (eRecep == null)
                    receptor = string.Format("Rut: {0}", sobreEmitido.RutReceptor);
                else
                    receptor = string.Format("{0}-{1}", eRecep.NombreFantasia ?? eRecep.RazonSocial, eRecep.Rut);

                // The subject combines the envelope id and the receiver label, for example "Sobre
                // rechazado 55-Rut: <RUT>".
                string subject = string.Format("{0} - Sobre rechazado {1}-{2}", "Sistema UCFE", sobreEmitido.Id, receptor);

                // Message
                StringBuilder message = new StringBuilder("El sobre no pudo ser registrado en DGI");
                message.Append(receptor);
                message.Append(":");
                // Reasons are loaded and listed exactly as in SobreRechazadoPorDgi, including the
                // "rechazo DGI" heading.
                sobreEmitido.LoadMotivoRechazo();
                if (sobreEmitido.MotivosRechazo != null && sobreEmitido.MotivosRechazo.Count > 0)
                {
                    message.Append(string.Format("{0}{0}Motivos del rechazo DGI:", Environment.NewLine));
                    foreach (var motivo in sobreEmitido.MotivosRechazo)
                    {
                        message.Append(string.Format("{0} - {1}: {2}", Environment.NewLine, motivo.Motivo, motivo.Glosa));
                        if (!string.IsNullOrEmpty(motivo.Detalle))
                            message.Append(string.Format("{0}   Detalle: {1}", Environment.NewLine, motivo.Detalle));
                    }
                }
                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The envelope file is attached under its own send-file name.
                        Name                = sobreEmitido.NombreArchivoEnvio,
                        Content             = Encoding.UTF8.GetBytes(sobreEmitido.Xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var emisor = Empresa.Get(sobreEmitido.IdEmpresa);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = sobreEmitido.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = emisor.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 16,
                    SubCategoria = string.Format("{0}-{1}", sobreEmitido.IdEmpresa, sobreEmitido.Id)
                };
                // The key "<IdEmpresa>-<envelope id>" matches the one SobreRechazadoPorDgi builds
                // for the same envelope. The categories differ: 11 and 16.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-17 notice for a CFE the receiver did not approve. It reloads the CFE,
        /// and a missing one throws BugException, which is logged. It labels the receiver from
        /// sobreEmitido.RutReceptor and lists the receiver-side reasons from
        /// LoadMotivoRechazoObsReceptorCfeEmitido.
        /// </summary>
        public static void CfeRechazadoPorReceptor(ILogger logger, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, SobreEmitido sobreEmitido)
        {
            try
            {
                CfeEmitido cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serie, numero, false, true, false);
                if (cfeEmitido == null)
                    throw new BugException();

                string receptor;
                EmisorReceptor eRecep = EmisorReceptor.Get(sobreEmitido.RutReceptor);
                if (eRecep == null)
                    receptor = string.Format("Rut: {0}", sobreEmitido.RutReceptor);
                else
                    receptor = string.Format("{0}-{1}", eRecep.NombreFantasia ?? eRecep.RazonSocial, eRecep.Rut);
                // Same type, Cobranza and trimmed-series label as CfeRechazadoPorDgi, so the two
                // categories share a key shape.
                string subjectSerieOUuidYnumero = "{0}-{1}-{2}";
                string seriesUpperTrim = cfeEmitido.TipoCfe.ToString() + ((cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value) ? " (Cobranza)" : "");
                subjectSerieOUuidYnumero = string.Format(subjectSerieOUuidYnumero, seriesUpperTrim, cfeEmitido.Serie.Trim(), cfeEmitido.Numero);
                string subject = string.Format("{0} - CFE rechazado {1}-{2}", "Sistema UCFE", subjectSerieOUuidYnumero, receptor);

                // Message
                StringBuilder message = new StringBuilder("El CFE no pudo ser dado por aprobado por el receptor con RUT: ");
                message.Append(receptor);
                message.Append(":");

                bool continuesError = false;
                // Receiver reasons are a separate list, MotivosRechazoReceptor, from the DGI
                // reasons in MotivosRechazo.
                cfeEmitido.LoadMotivoRechazoObsReceptorCfeEmitido();
                if (cfeEmitido.MotivosRechazoReceptor != null && cfeEmitido.MotivosRechazoReceptor.Count > 0)
                {
                    message.Append(string.Format("{0}{0}Motivos del rechazo DGI:", Environment.NewLine));
                    foreach (var motivo in cfeEmitido.MotivosRechazoReceptor)
                    {
                        message.Append(string.Format("{0} - {1}: {2}", Environment.NewLine, motivo.Motivo, motivo.Glosa));
                        if (!string.IsNullOrEmpty(motivo.Detalle))
                            message.Append(string.Format("{0}   Detalle: {1}", Environment.NewLine, motivo.Detalle));

                        continuesError = continuesError || motivo.Motivo.ToUpper() == "ERROR INTERNO";
                    }
                }
                // Attachments
                var attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail
                    {
                        // The stored CFE XML is attached.
                        Name                = "CfeRechazado.xml",
                        Content             = Encoding.UTF8.GetBytes(cfeEmitido.Xml)
                    }
                };
                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var emisor = Empresa.Get(cfeEmitido.IdEmpresa);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = cfeEmitido.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = emisor.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 17,
                    SubCategoria = string.Format("{0}-{1}", cfeEmitido.IdEmpresa, subjectSerieOUuidYnumero)
                };
                // No repeat check, so every call queues a mail.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a company status report with category ReporteDeEstadoDelEmisorCat18 to the
        /// company's summary recipients, using Insert with false. The footer is appended to the
        /// caller's own builder, so body is changed after the call. Unlike the other overloads, it
        /// has no size limit or attachment.
        /// </summary>
        public static void ReporteDeEstado(ILogger logger, Empresa empresa, StringBuilder body)
        {
            try
            {
                AgregarInfoUtilIgualMensajeMinuta(body, true);

                // DateTime.Now is read here and again for the key, so the two timestamps can
                // differ if a second boundary passes between them.
                string subject = string.Format("Sistema UCFE - Reporte de Estado {0:yyyy-MM-dd HH:mm:ss} [{1}]", DateTime.Now, empresa.NombreFantasia);
                var nm = new NotificacionMail(subject, body.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoResumen,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = (int)NotificacionMail.TipoCategoriasMail.ReporteDeEstadoDelEmisorCat18,
                    SubCategoria = string.Format("{0}-{1}", empresa.Id, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                };
                nm.Insert(false, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns the display name part of the configured MailFrom, or null. A value with a
        /// display name before an address in angle brackets yields that name. A bare address, an
        /// empty setting or text MailAddress cannot parse yields null; parse exceptions are
        /// swallowed.
        /// </summary>
        private static string GetDisplayName()
        {
            string defaultMail = ParametrosManager.GetInstance().GetParametros().MailFrom;

            if (!string.IsNullOrEmpty(defaultMail))
            {
                try
                {
                    MailAddress ma = new MailAddress(defaultMail);
                    if (!string.IsNullOrEmpty(ma.DisplayName)) return ma.DisplayName;
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Queues the system-wide status report with category ReporteDeEstadoDelEmisorCat18 and no
        /// IdEmpresa. It goes to the system recipients, and the subject is tagged with the MailFrom
        /// display name or "UCFE".
        /// </summary>
        public static void ReporteDeEstado(ILogger logger, StringBuilder body)
        {
            try
            {
                string subject = string.Format("Sistema UCFE - Reporte de Estado {0} [{1}]", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), GetDisplayName() ?? "UCFE");

                List<AdjuntoNotificacionMail> attachments = null;
                // A body longer than 65535 characters (UInt16.MaxValue) moves into an HTML
                // attachment encoded as code page 1252. body then points to a new empty builder,
                // so the mail text is only the footer and the caller's builder gets no footer.
                // Shorter bodies are sent inline and do get the footer appended.
                if (body.ToString().Length > UInt16.MaxValue)
                {
                    attachments = new List<AdjuntoNotificacionMail>
                    {
                        new AdjuntoNotificacionMail
                        {
							// The file name embeds DateTime.Now in the current culture's default
							// format.
							Name = $"reporte_de_estado_({DateTime.Now}).html",
							Content = Encoding.GetEncoding(1252).GetBytes(body.ToString())
						}
                    };
                    body = new StringBuilder();
                }

                // Single-line footer, as in every ReporteDeEstado overload.
                AgregarInfoUtilIgualMensajeMinuta(body, true);
                var nm = new NotificacionMail(subject, body.ToString())
                {
                    IdEmpresa = null,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = ParametrosManager.GetInstance().GetParametros().DestinatariosCorreoSistema,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = (int)NotificacionMail.TipoCategoriasMail.ReporteDeEstadoDelEmisorCat18,
                    SubCategoria = string.Format("Reporte de estado del sistema del {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
                };
                // Insert with false, matching the other status reports.
                nm.Insert(false, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Same as the system overload, but the caller supplies recipients and the distributor name
        /// for the subject tag. The same 65535-character limit decides between inline text and an
        /// attachment.
        /// </summary>
        public static void ReporteDeEstado(ILogger logger, StringBuilder body, string mailTo, string nombreDistribuidor)
        {
            try
            {
                string subject = string.Format("Sistema UCFE - Reporte de Estado {0} [{1}]", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), nombreDistribuidor);

                List<AdjuntoNotificacionMail> attachments = null;
                // The same size rule as the system overload: oversized text moves to a
                // code-page-1252 attachment and body is replaced by an empty builder.
                if (body.ToString().Length > UInt16.MaxValue)
                {
                    attachments = new List<AdjuntoNotificacionMail>
                    {
                        new AdjuntoNotificacionMail
                        {
                            Name        = string.Format("Reporte_de_estado_({0}).html", DateTime.Now),
                            Content     = Encoding.GetEncoding(1252).GetBytes(body.ToString())
                        }
                    };
                    body = new StringBuilder();
                }

                AgregarInfoUtilIgualMensajeMinuta(body, true);
                var nm = new NotificacionMail(subject, body.ToString())
                {
                    IdEmpresa = null,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = mailTo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = (int)NotificacionMail.TipoCategoriasMail.ReporteDeEstadoDelEmisorCat18,
                    SubCategoria = string.Format("Reporte de estado del sistema del {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
                };
                // IdEmpresa stays null even though the report targets one distributor.
                nm.Insert(false, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-19 notice for an envelope that failed processing. The envelope is
        /// reloaded by Id, and a missing one throws BugException, which is logged. The subject
        /// marks [DGI] or [REGISTRO] from EsEnvioADgi. Attachments are the envelope XML, its
        /// signing certificate when found, and an optional extra XML with its own certificate.
        /// </summary>
        public static void SobreConError(ILogger logger, SobreEmitido sobreEmitido, string error, string xml, string nombreArchivo)
        {
            try
            {
                sobreEmitido = SobreEmitido.Get(sobreEmitido.Id, true, false);
                if (sobreEmitido == null)
                    throw new BugException();

                string subject = string.Format("{0} - Error de proceso de sobre {1}{2}", "Sistema UCFE", sobreEmitido.Id, (sobreEmitido.EsEnvioADgi ? " [DGI]" : " [REGISTRO]"));

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("Ocurrió un error al procesar el sobre \"{0}\".", sobreEmitido.NombreArchivoEnvio));
                // The error text is added after two line breaks only when non-empty.
                if (!string.IsNullOrEmpty(error))
                    message.Append(Environment.NewLine + Environment.NewLine + error);

                List<AdjuntoNotificacionMail> attachments = new List<AdjuntoNotificacionMail>
                {
                    new AdjuntoNotificacionMail()
                    {
                        Name                = sobreEmitido.NombreArchivoEnvio,
                        Content             = Encoding.UTF8.GetBytes(sobreEmitido.Xml)
                    }
                };
                // Certificate extraction is best effort. Any failure to parse the XML or read the
                // signature is swallowed, and the mail goes without that certificate. The
                // certificate is exported as Base64 text like in CfeConFirmaInvalida.
                try
                {
                    XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
                    doc.LoadXml(sobreEmitido.Xml);
                    X509Certificate2 certificateSobre = XmlUtils.GetX509Certificate2FromSignature(doc, "ReferenciaGlobal");
                    attachments.Add(new AdjuntoNotificacionMail()
                        {
                            Name                = "CertificadoDigitalSobre.certificate",
                            Content             = Encoding.UTF8.GetBytes(Convert.ToBase64String(certificateSobre.Export(X509ContentType.Cert)))
                        });
                }
                catch { }
                // The extra XML is attached only when both the content and its file name are
                // non-empty. Its certificate is then looked up with XmlUtils.SignatureNamespace,
                // not "ReferenciaGlobal".
                if (!string.IsNullOrEmpty(xml) && !string.IsNullOrEmpty(nombreArchivo))
                {
                    attachments.Add(new AdjuntoNotificacionMail
                    {
                        Name    = nombreArchivo,
                        Content = Encoding.UTF8.GetBytes(xml)
                    });
                    // Same swallow-on-failure rule as for the envelope certificate.
                    try
                    {
                        XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
                        doc.LoadXml(xml);
                        X509Certificate2 certificateCfe = XmlUtils.GetX509Certificate2FromSignature(doc, XmlUtils.SignatureNamespace);
                        attachments.Add(new AdjuntoNotificacionMail()
                        {
                            Name    = "CertificadoDigitalCFE.certificate",
                            Content = Encoding.UTF8.GetBytes(Convert.ToBase64String(certificateCfe.Export(X509ContentType.Cert)))
                        });
                    }
                    catch { }
                }

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var emisor = Empresa.Get(sobreEmitido.IdEmpresa);
                var nm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = sobreEmitido.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = emisor.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 19,
                    SubCategoria = string.Format("{0}-{1}", sobreEmitido.IdEmpresa, sobreEmitido.Id)
                };
                // The key "<IdEmpresa>-<envelope id>" is shared with the other envelope notices of
                // the same envelope, under this category.
                nm.Insert(true, attachments);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-20 alarm to the system recipients when a background DGI update process
        /// finishes. The key is built from the process name, so every run of the same process
        /// shares it.
        /// </summary>
        public static void NotificarFinProcesoActualizacionSegundoPlano(ILogger logger, ProcesoActualizacionBackground proceso)
        {
            try
            {
                string subject = string.Format("{0} - Fin de proceso de actualización de datos desde DGI", "Sistema UCFE");

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("El proceso {0} finalizó su ejecución", proceso.Nombre));

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var nonm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = null,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = ParametrosManager.GetInstance().GetParametros().DestinatariosCorreoSistema,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 20,
                    SubCategoria = string.Format("Fin del proceso de actualización de datos desde DGI {0}", proceso.Nombre)
                };
                nonm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-21 notice to the system recipients when a background update process
        /// fails to finish. The detail text comes from proceso.Comentarios, and the key reuses the
        /// process name.
        /// </summary>
        public static void NotificarErrorProcesoActualizacionSegundoPlano(ILogger logger, ProcesoActualizacionBackground proceso, Exception error)
        {
            try
            {
                string subject = string.Format("{0} - Error finalización proceso actualización de datos desde DGI", "Sistema UCFE");

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("Ocurrió un error al finalizar el proceso \"{0}\"." + Environment.NewLine + Environment.NewLine + "Detalle de la excepción: {1}", proceso.Nombre, proceso.Comentarios));

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var nonm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = null,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = ParametrosManager.GetInstance().GetParametros().DestinatariosCorreoSistema,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 21,
                    SubCategoria = string.Format("Error al finalizar proceso de actualización {0}", proceso.Nombre)
                };
                nonm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-23 alarm after the automatic issuer padrón update. total -1 marks a
        /// failed run: the subject ends with "con errores" and the body is the report. 0 gives "SIN
        /// ACTUALIZACIONES". Any other value gives a count line, singular for 1, then the report.
        /// </summary>
        public static void NotificarFinActualizacionAutoPadronEmisores(ILogger logger, int total, string informe, DateTime fechaConsulta)
        {
            try
            {
                string subject = string.Format("{0} - Padrón TRXControl actualizado {1}", GetDisplayName() ?? "Sistema UCFE", total == -1 ? "con errores" : string.Empty);

                // Mesaggge
                StringBuilder message = new StringBuilder();
                // Date and time are not zero-padded, so 9 hours 5 minutes 3 seconds prints as
                // "9:5:3".
                message.Append(string.Format("{0}-{1}-{2} {3}:{4}:{5}", fechaConsulta.Year, fechaConsulta.Month, fechaConsulta.Day,
                                             fechaConsulta.Hour, fechaConsulta.Minute, fechaConsulta.Second));
                if (total == 0)
                    message.Append(" SIN ACTUALIZACIONES");
                else if (total == -1)
                {
                    message.Append(informe);
                }
                else
                {
                    message.AppendLine();
                    // A total of 1 prints "ACTUALIZADO 1 EMPRESA" and a total of 3 prints
                    // "ACTUALIZADO 3 EMPRESAS".
                    message.AppendLine(string.Format("ACTUALIZADO{0}", total == 1 ? " 1 EMPRESA" : string.Format(" {0} EMPRESAS", total)));
                    message.AppendLine();
                    message.Append(informe);
                }

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var nonm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = null,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = ParametrosManager.GetInstance().GetParametros().DestinatariosCorreoSistema,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 23,
                    SubCategoria = Guid.NewGuid().ToString()
                };
                nonm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-25 alarm when a CFE expired on a payment platform. The subject is
        /// "&lt;fixed text&gt;: &lt;type&gt;-&lt;series&gt;-&lt;number&gt;; &lt;platform&gt;".
        /// IdEmpresa comes from empresa, while the key takes cfeEmitido.IdEmpresa.
        /// </summary>
        public static void CfeCaducadoPlataformaDePago(ILogger logger, CfeEmitido cfeEmitido, TipoPlataformaPago? tipo, Empresa empresa)
        {
            try
            {
                string seriesUpperTrim = cfeEmitido.TipoCfe.ToString() + ((cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value) ? " (Cobranza)" : "");
                string subSubject1 = string.Format("{0}-{1}-{2}", seriesUpperTrim, cfeEmitido.Serie.Trim(), cfeEmitido.Numero);
                const string subject1 = "Sistema UCFE - CFE caducado en plataforma de pago";
                // A null tipo gives "la plataforma de pago". TipoPlataformaPago.Sistarbanc maps to
                // the first label, and any other value maps to the second.
                string subSubject2 = tipo.HasValue ? (tipo == TipoPlataformaPago.Sistarbanc ? "Prisma Web" : "Paganza") : "la plataforma de pago";

                string subject = string.Format("{0}: {1}; {2}", subject1, subSubject1, subSubject2);

                // Mesaggge
                StringBuilder message = new StringBuilder("La aplicación origen es la responsable de generar XMLCFEFIRMADOSOBRECODIFICADo.");
                AgregarInfoUtilIgualMensajeMinuta(message);
                var nonm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 25,
                    SubCategoria = string.Format("{0}-{1}", cfeEmitido.IdEmpresa, subSubject1)
                };
                // No repeat check; each call queues a mail under the key
                // "<IdEmpresa>-<type>-<series>-<number>".
                nonm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-26 alarm when a CFE is past its time on a payment platform. Subject,
        /// platform label and key follow the same rules as CfeCaducadoPlataformaDePago, and only
        /// the subject text, body and category differ.
        /// </summary>
        public static void CfeVencidoPlataformaDePago(ILogger logger, CfeEmitido cfeEmitido, TipoPlataformaPago? tipo, Empresa empresa)
        {
            try
            {
                string seriesUpperTrim = cfeEmitido.TipoCfe.ToString() + ((cfeEmitido.Cobranza.HasValue && cfeEmitido.Cobranza.Value) ? " (Cobranza)" : "");
                string subSubject1 = string.Format("{0}-{1}-{2}", seriesUpperTrim, cfeEmitido.Serie.Trim(), cfeEmitido.Numero);
                const string subject1 = "Sistema UCFE - CFE Vencido en Plataforma de pago";
                string subSubject2 = tipo.HasValue ? (tipo == TipoPlataformaPago.Sistarbanc ? "Prisma Web" : "Paganza") : "la plataforma de pago";

                string subject = string.Format("{0}: {1}; {2}", subject1, subSubject1, subSubject2);

                // Message
                StringBuilder message = new StringBuilder("El CFE no será publicado en DGI al no coincidir la fecha y hora del UCFECLIENT con la del DGILIVE." + Environment.NewLine + "El retorno devuelto a la caja es el esperado, el código de retorno DgiPublicacion vale 98.");
                AgregarInfoUtilIgualMensajeMinuta(message);
                var nonm = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoMonitoreo,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 26,
                    SubCategoria = string.Format("{0}-{1}", cfeEmitido.IdEmpresa, subSubject1)
                };
                // No repeat check; the key shape matches category 25 for the same CFE.
                nonm.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns the distributor's e-mail when the company has a distributor and that address is
        /// non-empty, otherwise null. Distributor.Get must return a distributor for the id, since
        /// Email is read directly.
        /// </summary>
        private static string TieneDistMail(Empresa e)
        {
            if (e.IdDistribuidor.HasValue)
            {
                Distribuidor distribuidor = Distribuidor.Get(e.IdDistribuidor.Value);
                if (!string.IsNullOrEmpty(distribuidor.Email)) return distribuidor.Email;
            }
            return null;
        }

        /// <summary>
        /// Queues a category-27 alarm to the company's distributor when the homologation
        /// application deadline passes. With no distributor address nothing is queued, though the
        /// footer is still built.
        /// </summary>
        public static void NotificarFinPostulacion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - Fin de postulación a Proceso de Homologación en " + empresa.NombreFantasia;

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("Se ha llegado al fecha límite de postulación a Proceso de Homologación del día {0}", proceso.FechaPostulacion));

                string distMail = TieneDistMail(empresa);

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                if (!string.IsNullOrEmpty(distMail))
                {
                    var nonm = new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 27,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    };
                    nonm.Insert(true, null);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-28 alarm to the distributor when the homologation ends. planificada
        /// chooses both the wording and the date shown: FechaHomologacionPlanificada or
        /// FechaHomologacion. Without a distributor address nothing is queued.
        /// </summary>
        public static void NotificarFinHomologacion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa, bool planificada)
        {
            try
            {
                string subject = "Sistema UCFE - Fin de proceso de homologación en " + empresa.NombreFantasia;

                // Mesaggge
                StringBuilder message = new StringBuilder("El Proceso de Homologación " + (planificada ? "planificado" : "en curso") +
                    Environment.NewLine + Environment.NewLine +
                    string.Format("la fecha límite era el día {0}",
                    planificada ? proceso.FechaHomologacionPlanificada : proceso.FechaHomologacion));

                string distMail = TieneDistMail(empresa);

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                if (!string.IsNullOrEmpty(distMail))
                    new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 28,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-29 alarm when the transition period ends. It goes to the distributor
        /// and the company's summary recipients joined with ';', or to whichever of them exists. If
        /// neither exists nothing is queued.
        /// </summary>
        public static void NotificarFinTransicion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - Fin período de transición del período de homologación en " + empresa.NombreFantasia;

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("Se ha llegado a la fecha límite de finalización del período de transición del proceso de homologación del día {0}", proceso.FechaEmisorElectronico.Value.AddMonths(1)));
                message.AppendLine();
                message.AppendLine("Le recordamos que al finalizar el mismo se realizará un control sobre los e-remitos y/o CFE electrónicos emitidos fuera del período");
                message.AppendLine("Con respecto a la información a generar en la representación visual del e-remito, se cambiará automáticamente el texto “ORIGINAL ELECTRÓNICO SIN LEYENDAS” por “ORIGINAL ELECTRÓNICO SIN VALIDEZ FISCAL”");

                string distMail = TieneDistMail(empresa);

                // The summary recipients are appended after the distributor address only when
                // non-empty, so the list never starts or ends with a bare ';'.
                if (!string.IsNullOrEmpty(empresa.DestinatariosCorreoResumen))
                    distMail = string.IsNullOrEmpty(distMail) ? empresa.DestinatariosCorreoResumen : distMail + ";" + empresa.DestinatariosCorreoResumen;

                AgregarInfoUtilIgualMensajeMinuta(message);
                if (!string.IsNullOrEmpty(distMail))
                    new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 29,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-32 alarm when the declaration of compliance was not received by its
        /// date. Recipients are combined as in NotificarFinTransicion.
        /// FechaDeclaracionDeCumplimiento must have a value, or .Value throws and the error is
        /// logged.
        /// </summary>
        public static void NotificarFaltaResolucion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - Falta de resolución - Proceso de Homologación";

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("Se ha llegado al {0}, y no hemos recibido la Declaración de Cumplimiento de la empresa por el Proceso de Homologación" + Environment.NewLine + Environment.NewLine, proceso.FechaDeclaracionDeCumplimiento.Value));
                message.AppendLine();
                message.AppendLine("Por lo cual se inicia el proceso de suspensión de la empresa como Emisor Electrónico Generalizado.");

                string distMail = TieneDistMail(empresa);

                // Same joining rule as NotificarFinTransicion: distributor first, then the summary
                // recipients.
                if (!string.IsNullOrEmpty(empresa.DestinatariosCorreoResumen))
                    distMail = string.IsNullOrEmpty(distMail) ? empresa.DestinatariosCorreoResumen : distMail + ";" + empresa.DestinatariosCorreoResumen;

                AgregarInfoUtilIgualMensajeMinuta(message);
                if (!string.IsNullOrEmpty(distMail))
                    new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 32,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-30 alarm to the distributor when homologation starts.
        /// FechaHomologacion must have a value. The required vouchers from DescripcionComprobantes
        /// follow the colon directly.
        /// </summary>
        public static void NotificarComienzoHomologacion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                // Subject
                string subject = "Sistema UCFE - inicio de proceso de homologación en " + empresa.NombreFantasia;

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("El Proceso de Homologación está en curso. Este {0}", proceso.FechaHomologacion.Value));

                message.AppendLine();
                message.AppendLine("Durante este período la empresa debe emitir los siguientes comprobantes electrónicos:" + proceso.DescripcionComprobantes() + ".");

                // NotificationMail
                string distMail = TieneDistMail(empresa);
                AgregarInfoUtilIgualMensajeMinuta(message);
                // Without a distributor address nothing is queued.
                if (!string.IsNullOrEmpty(distMail))
                    new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Start of the testing period, category 30, sent to the distributor (or the default
        /// distributor address) and the company's summary recipients.
        /// </summary>
        public static void NotificarComienzoPruebas(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                // Subject
                string subject = "Sistema UCFE - inicio período de Pruebas de certificación de cumplimiento del Proceso de Homologación";

                // Mesaggge
                StringBuilder message = new StringBuilder("El Proceso de Homologación ha terminado y comenzamos el período de pruebas.");
                message.AppendLine();
                message.AppendLine("Durante este período la empresa y el distribuidor realizan las pruebas y ajustes necesarios para declarar el cumplimiento del proceso. Este período no tiene una fecha fija de finalización, variará según el progreso de las pruebas.");

                string distMail = TieneDistMail(empresa);

                // A system parameter supplies the distributor address when the company has none,
                // with a built-in address when the parameter is missing.
                if (string.IsNullOrEmpty(distMail))
                {
                    ParametroNvDeSistema param = ParametroNvDeSistema.Get("MailDistribuidorProcesoHomologacionDefecto");
                    distMail = (param != null ? param.Valor : "distribuidor@correo.example");
                }

                // The summary recipients are appended without checking them. Because distMail is
                // never null here, the notice below is always queued.
                distMail = distMail + ";" + empresa.DestinatariosCorreoResumen;

                AgregarInfoUtilIgualMensajeMinuta(message);
                // Notification
                new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-30 alarm to the distributor when the certification period starts.
        /// Without a distributor address nothing is queued.
        /// </summary>
        public static void NotificarComienzoCertificacion(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - inicio período de Pruebas de certificación de cumplimiento del Proceso de Homologación - " + empresa.NombreFantasia;

                // Mesaggge
                StringBuilder message = new StringBuilder("El Proceso de Homologación ha terminado. Podrá ingresar al Portal de Gestión Documental de DGI para confirmar que ha finalizado su postulación, si esto es correcto Ud. podrá declarar que cumple el proceso.");

                string distMail = TieneDistMail(empresa);
                AgregarInfoUtilIgualMensajeMinuta(message);
                if (!string.IsNullOrEmpty(distMail))
                    new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = distMail,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-30 alarm to the company's summary recipients once the company declares
        /// compliance. It is always queued, even when those recipients are empty.
        /// </summary>
        public static void NotificarDeclaracionCumplimiento(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - Declaración de Cumplimiento del Proceso de Homologación";

                // Mesaggge
                StringBuilder message = new StringBuilder("La empresa ha declarado como que ha cumplido con el Proceso de Homologación - " + empresa.NombreFantasia);
                message.AppendLine();
                message.AppendLine("Se procederá que se actualice el Padrón de Emisores de DGI.");

                AgregarInfoUtilIgualMensajeMinuta(message);
                new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = empresa.DestinatariosCorreoResumen,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-30 alarm to the summary recipients when homologation completes. Unlike
        /// its neighbours it does not append the version footer.
        /// </summary>
        public static void NotificarHomologacionCompletada(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                // Subject
                string subject = "Sistema UCFE - Finalizado proceso de Homologación";

                // Mesaggge
                StringBuilder message = new StringBuilder("La empresa ha sido actualizada en el Padrón de Emisores de DGI como EEG - " + empresa.NombreFantasia);
                message.AppendLine();
                message.AppendLine("El proceso de Homologación ha concluido satisfactoriamente.");

                new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = empresa.DestinatariosCorreoResumen,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Queues a category-30 alarm to the summary recipients when the company starts acting as
        /// an electronic issuer. FechaEmisorElectronico must have a value. Every category-30 notice
        /// shares the key "&lt;IdEmpresa&gt;-&lt;process id&gt;".
        /// </summary>
        public static void NotificarComienzoEmisor(ILogger logger, ProcesoHomologacion proceso, Empresa empresa)
        {
            try
            {
                string subject = "Sistema UCFE - Comienza actuación como Emisor Electrónico Generalizado";

                // Mesaggge
                StringBuilder message = new StringBuilder(string.Format("La empresa {0} comenzó a actuar como Emisor Electrónico Generalizado desde el día {1}", empresa.NombreFantasia, proceso.FechaEmisorElectronico.Value));
                message.AppendLine();
                message.AppendLine("El cumplimiento del Proceso de Homologación fue confirmado");

                AgregarInfoUtilIgualMensajeMinuta(message);
                new NotificacionMail(subject, message.ToString())
                    {
                        IdEmpresa = empresa.Id,
                        Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                        MailTo = empresa.DestinatariosCorreoResumen,
                        Estado = EstadoNotificacionMail.EnCola,
                        CantidadDeEnvios = 0,
                        Categoria = 30,
                        SubCategoria = string.Format("{0}-{1}", proceso.IdEmpresa, proceso.Id)
                    }.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

        }

        /// <summary>
        /// Queues a category-33 alarm to the summary recipients after a recurring-billing run
        /// generates CFEs. The key "&lt;IdEmpresa&gt;-&lt;recurring id&gt;" repeats for every run
        /// of the same plan.
        /// </summary>
        public static void NotificarGeneracionRecurrente(ILogger logger, global::BelreVex.Cfe.Common.FacturacionRecurrente.FacturacionRecurrente recurrente, Empresa empresa, int cantidadCfe, int cantidadErrores)
        {
            try
            {
                string subject = "Sistema UCFE - Nuevo dato generado en Facturación recurrente: " + recurrente.NombrePlanificadaFacturacionRecurrente;

                // Mesaggge
                var message = new StringBuilder("Se ha generado un nuevo dato en la facturación recurrente: " + recurrente.NombrePlanificadaFacturacionRecurrente + ".");
                message.AppendLine();

                string strCantidadErrores;
                // Error wording: 0 gives "con ningún error.", 1 gives "con 1 error." and 3 gives
                // "con 3 errores.".
                if (cantidadErrores == 0)
                {
                    strCantidadErrores = "con ningún error.";
                }
                else
                {
                    strCantidadErrores = cantidadErrores == 1 ? "con 1 error." : string.Format("con {0} errores.", cantidadErrores);
                }
                message.AppendLine(string.Format("El dato descargado generó {0} CFE {1}", cantidadCfe, strCantidadErrores));
                message.AppendLine("Los CFE creados se encuentran en Ver CFEs del UCFE");

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var not = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoResumen,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 33,
                    SubCategoria = string.Format("{0}-{1}", recurrente.IdEmpresa, recurrente.Id)
                };
                not.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }


        /// <summary>
        /// Queues a category-34 alarm to the summary recipients after a recurring-billing run is
        /// sent. The count sentence matches NotificarGeneracionRecurrente, without the line about
        /// where the CFEs can be viewed.
        /// </summary>
        public static void NotificarEnvioRecurrente(ILogger logger, global::BelreVex.Cfe.Common.FacturacionRecurrente.FacturacionRecurrente recurrente, Empresa empresa, int cantidadCfe, int cantidadErrores)
        {
            try
            {
                string subject = "Sistema UCFE - Nuevo dato enviado en Facturación recurrente: " + recurrente.NombrePlanificadaFacturacionRecurrente;

                // Mesaggge
                var message = new StringBuilder("Se ha enviado un nuevo dato en la facturación recurrente: " + recurrente.NombrePlanificadaFacturacionRecurrente + ".");
                message.AppendLine();

                string strCantidadErrores;
                // Same error wording as the generation notice: none, one, or a number followed by
                // "errores".
                if (cantidadErrores == 0)
                {
                    strCantidadErrores = "con ningún error.";
                }
                else
                {
                    strCantidadErrores = cantidadErrores == 1 ? "con 1 error." : string.Format("con {0} errores.", cantidadErrores);
                }
                message.AppendLine(string.Format("El dato descargado generó {0} CFE {1}", cantidadCfe, strCantidadErrores));

                AgregarInfoUtilIgualMensajeMinuta(message);
                // NotificationMail
                var not = new NotificacionMail(subject, message.ToString())
                {
                    IdEmpresa = empresa.Id,
                    Tipo = TipoNotificacionMail.AlarmaMonitoreo,
                    MailTo = empresa.DestinatariosCorreoResumen,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 34,
                    SubCategoria = string.Format("{0}-{1}", recurrente.IdEmpresa, recurrente.Id)
                };
                not.Insert(true, null);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        #endregion
    }
}
