/*
 * Wraps a MailBee POP3 client to log into a mailbox, count its inbox, download messages with their
 * attachments into UcfeMailMessage objects, and delete messages by index. Connect must run first.
 * It builds the client, picks the SSL mode, logs in with a decrypted password and keeps the
 * parameters, which ReadMessage reuses to reconnect after a failed download. Close disconnects and
 * disposes the client, and Dispose, Connect and Connect's error paths all go through it. Failures
 * come back as a MailerOperationResult or a null message and are logged under the service name;
 * only the inbox count throws, and only when there is no client.
 */
using MailBee;
using MailBee.Mime;
using MailBee.Pop3Mail;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Reports;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Mail;

namespace BelreVex.Cfe.Core.Mail
{
    public class BeePop3MailReader : IDisposable
    {
        /// <summary>
        /// Live POP3 client. It is null before Connect and after Close, and every Connect replaces
        /// it.
        /// </summary>
        private Pop3 _reader;
        /// <summary>
        /// Parameters of the last login that succeeded, kept so ReadMessage can reconnect with
        /// them.
        /// </summary>
        private BeePop3MailReaderParameters _settings;

        private readonly ILogger _logger;
        private readonly string _serviceName;

        /// <summary>
        /// Both arguments are required, and an empty service name is rejected just like null; the
        /// name prefixes the log entries written by every method.
        /// </summary>
        public BeePop3MailReader(ILogger logger, string serviceName)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (string.IsNullOrEmpty(serviceName)) throw new ArgumentNullException(nameof(serviceName));
            _logger = logger;
            _serviceName = serviceName;
        }

        /// <summary>
        /// Dispose only closes the connection, so a later Connect can build a new client on the
        /// same instance.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Maps a configured name to an authentication method; the four aliases are matched
        /// case-insensitively. For example "CRAMM5" gives SaslCramMD5 and "plain" gives Regular,
        /// while null or empty gives Auto.
        /// </summary>
        private AuthenticationMethods GetAuthMethodFromString(string method)
        {
            if (string.IsNullOrEmpty(method)) return AuthenticationMethods.Auto;
            var methodLower = method.ToLower();
            if ("auto" == methodLower) return AuthenticationMethods.Auto;
            if ("apop" == methodLower) return AuthenticationMethods.Apop;
            if ("cramm5" == methodLower) return AuthenticationMethods.SaslCramMD5;
            if ("plain" == methodLower) return AuthenticationMethods.Regular;
            AuthenticationMethods retval;

            // Other text is parsed as an enum member name using the original spelling and this
            // case-sensitive overload; anything still unrecognised falls back to Auto.
            if (Enum.TryParse(method, out retval))
            {
                return retval;
            }

            return AuthenticationMethods.Auto;
        }

        /// <summary>
        /// Conecta el lector a un servidor POP3.
        /// </summary>
        /// <param name="parameters">Parámetros necesarios para conectar al servidor POP3.</param>
        /// <returns>Valor que indica si la operación fue exitosa.</returns>
        public MailerOperationResult Connect(BeePop3MailReaderParameters parameters)
        {
            try
            {
                // A client left from an earlier session is closed first, so a reconnect does not
                // leave the old session open.
                if (_reader != null)
                {
                    Close();
                }
                _reader = new Pop3("MAILBEE-LICENSE-KEY-PLACEHOLDER");
                // With SSL on, SslTls encrypts from the moment of connecting, and any other value,
                // including none, upgrades the session with STARTTLS. With SSL off, the client's
                // default mode is kept.
                if (parameters.EnableSsl)
                {
                    if (parameters.SeguridadConexion.HasValue && parameters.SeguridadConexion.Value ==SeguridadCorreo.StartTls)
                        _reader.SslMode = MailBee.Security.SslStartupMode.UseStartTls;
                    else if (parameters.SeguridadConexion.HasValue &&
                             parameters.SeguridadConexion.Value == SeguridadCorreo.SslTls)
                        _reader.SslMode = MailBee.Security.SslStartupMode.OnConnect;
                        else _reader.SslMode = MailBee.Security.SslStartupMode.UseStartTls;
                }
                _reader.Connect(parameters.Host, parameters.Port, true);
                // The stored password is encrypted and is decrypted only for this login call.
                _reader.Login(parameters.Username, CryptoHelper.DecryptToString(parameters.EncryptedPassword),
                    GetAuthMethodFromString(parameters.AuthenticationMethod));

                // Settings are saved only after login succeeds, so a failed attempt does not
                // replace the parameters ReadMessage uses to reconnect.
                _settings = parameters;
                return new MailerOperationResult {Ok = true};
            }
            catch (MailBeeConnectionException cEx)
            {
                // Connection failures are logged at Info and flagged EsErrorTransitorio so callers
                // can retry them. Other failures are logged as errors and get no flag. Every path
                // closes the client so no half-open session remains.
                _logger.Info(_serviceName, cEx);
                Close();
                return new MailerOperationResult { ErrorDescription = cEx.Message,EsErrorTransitorio = true};

            }
            catch (MailBeeException ex)
            {
                _logger.Error(_serviceName, ex);
                Close();
                return new MailerOperationResult {ErrorDescription = ex.Message};
            }
            catch (Exception ex)
            {
                _logger.Error(_serviceName, ex);
                Close();
                return new MailerOperationResult {ErrorDescription = ex.Message};
            }
        }

        /// <summary>
        /// Reads the count from the connected client and throws InvalidOperationException before
        /// Connect or after Close.
        /// </summary>
        public int GetInboxMessageCount()
        {
            if (_reader == null) throw new InvalidOperationException();
            return _reader.InboxMessageCount;
        }

        /// <summary>
        /// Copies attachments into UcfeMailAttachment objects, naming each by Filename or, when
        /// that is null, by Name. Returns null, not an empty list, when the message has no
        /// attachments. With justXmlExt only names ending in .xml, in any letter case, are kept, so
        /// the result can be an empty list.
        /// </summary>
        private List<UcfeMailAttachment> GetAttachments(AttachmentCollection attachments, bool justXmlExt)
        {
            if (attachments == null || attachments.Count == 0) return null;
            var retval = new List<UcfeMailAttachment>(attachments.Count);
            for (var i = 0; i < attachments.Count; i++)
            {
                var attOrig = attachments[i];

                var attFn = attOrig.Filename ?? attOrig.Name;
                if (justXmlExt)
                {
                    if (!attFn.ToLower().EndsWith(".xml"))
                    {
                        continue;
                    }
                }
                
                retval.Add(new UcfeMailAttachment
                {
                    Content = attOrig.GetData(),
                    ContentType = attOrig.ContentType,
                    FileName = attOrig.Filename ?? attOrig.Name
                });
            }
            return retval;
        }

        /// <summary>
        /// Downloads the entire message at the server index and fills gaps with fixed text: the
        /// sender defaults to Desconocido and the subject to Sin Asunto. The recipient comes from
        /// To, then Cc, then Bcc, then Desconocido; for example, an empty To with one Cc address
        /// reports that address. Any failure returns null instead of throwing.
        /// </summary>
        public UcfeMailMessage ReadMessage(int indexOnServer, bool justXmlExt = false)
        {
            try
            {
                // Download time is measured only to feed the debug log entry below.
                var start = DateTime.UtcNow;
                var mes = _reader.DownloadEntireMessage(indexOnServer);
                if (_logger.IsDebugEnabled())
                {
                    _logger.Debug(
                        string.Format("{0}-Tiempo de descarga del mensaje: {1}",_serviceName,
                            (DateTime.UtcNow - start).TotalMilliseconds.ToString(
                                System.Globalization.CultureInfo.InvariantCulture)));
                }
                var from = mes.From == null ? string.Empty : mes.From.AsString;
                if (string.IsNullOrEmpty(from)) from = "Desconocido";

                var to = mes.To == null ? string.Empty : mes.To.AsString;
                if (string.IsNullOrEmpty(to)) to = mes.Cc == null ? string.Empty : mes.Cc.AsString;
                if (string.IsNullOrEmpty(to))
                    to = mes.Bcc != null && !string.IsNullOrEmpty(mes.Bcc.AsString)
                        ? mes.Bcc.AsString
                        : "Desconocido";

                var subject = mes.Subject ?? "Sin Asunto";

                // The attachment summary is built only when Info logging is enabled, and it lists
                // every attachment whatever justXmlExt says.
                if (_logger.IsInfoEnabled())
                {
                    var strAttachments = "Sin adjuntos";
                    if (mes.Attachments.Count > 0)
                    {
                        var sb = new StringBuilder();
                        var first = false;
                        foreach (
                            var attachment in
                                mes.Attachments.Cast<Attachment>())
                        {
                            // The flag is false only for the first name, so the separator goes
                            // between names: a.xml and b.pdf give a.xml||b.pdf.
                            if (first)
                            {
                                sb.Append("||");
                            }
                            sb.Append(attachment.Filename);
                            first = true;
                        }
                        strAttachments = sb.ToString();
                    }
                    _logger.Info(string.Format(
                        "{0}-Entrada:[Indice {1}], De:[{2}], Para:[{3}], Subject: [{4}], Adjuntos:[{5}]",
                        _serviceName,
                        indexOnServer, from, to, subject, strAttachments));
                }

                var retval = new UcfeMailMessage(from, to)
                {
                    Subject = subject,
                    Body = mes.BodyPlainText,
                    Attachments = GetAttachments(mes.Attachments, justXmlExt)
                };
                return retval;
            }catch(Exception ex)
            {
                // On failure the reader reconnects with the saved settings and downloads only the
                // header, so the error entry can include the failing message's subject. If the
                // reconnect or the header download fails, only the original exception is logged.
                try
                {
                    var result = Connect(_settings);
                    if (result != null && result.Ok == true)
                    {
                        MailMessage header = _reader.DownloadMessageHeader(indexOnServer);
                        if (header != null)
                            _logger.Error($"{_serviceName}-Mensaje con error, [Indice {indexOnServer}], Subject: [{header.Subject}]",
                        ex);
                        else
                            _logger.Error(_serviceName, ex);
                    }
                    else
                        _logger.Error(_serviceName, ex);

                }
                catch
                {
                    _logger.Error(_serviceName, ex);
                }
                // Callers get null for every kind of failure, so they must check the result before
                // using it.
                return null;
            }
        }

        /// <summary>
        /// Elimina un mensaje del servidor.
        /// </summary>
        /// <param name="indexOnServer">Índice del mensaje a eliminar</param>
        public MailerOperationResult DeleteMessage(int indexOnServer)
        {
            try
            {
                // In POP3 a deleted message is only marked; the server removes it when the session
                // ends normally. Success here means only that no exception was raised.
                var result = _reader.DeleteMessage(indexOnServer);
                if (_logger.IsInfoEnabled())
                {
                    _logger.Info(string.Format("{0}-Eliminado mensaje [Indice {1}]",_serviceName,indexOnServer));
                }

                return new MailerOperationResult {Ok = true};
            }
            catch (Exception ex)
            {
                _logger.Error(_serviceName, ex);
                return new MailerOperationResult {ErrorDescription = ex.Message};
            }
        }

        public void Close()
        {
            // Does nothing when there is no client, so Close can be called more than once.
            if (_reader != null)
            {
                // Errors while disconnecting are swallowed so Close can run from the catch blocks
                // and from Dispose. The client is released and dropped either way.
                try
                {
                    _reader.Disconnect();
                }
                catch
                {
                }
                finally
                {
                    _reader.Dispose();
                    _reader = null;
                }
            }
        }
    }
}
