/*
 * Reads an IMAP inbox through the MailBee client. Connect opens a session and logs in either with
 * a decrypted password or with an OAuth2 access token obtained from a Gmail or Microsoft refresh
 * token, then selects INBOX. The one Imap client field is the shared state: GetInboxMessageCount,
 * ReadMessage and DeleteMessage all act on it, so Connect must succeed first. ReadMessage
 * downloads one message by index and maps its sender, recipients, subject, plain-text body and
 * attachments into a UcfeMailMessage. Failures are logged under the service name and returned as
 * an error result or null, except in GetInboxMessageCount, which throws; Close and Dispose release
 * the client.
 */
using MailBee;
using MailBee.ImapMail;
using MailBee.Mime;
using MailBee.Security;
using Reports;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Mail;

namespace BelreVex.Cfe.Core.Mail
{
    public class BeeImap4MailReader : IDisposable
    {
        #region Campos

        /// <summary>
        /// Null while not connected. Connect replaces it, and Close disposes it and sets it back to
        /// null, which GetInboxMessageCount checks.
        /// </summary>
        private Imap _imap4 = null;
        private readonly ILogger _logger;
        /// <summary>
        /// Prefix written with every log entry and error this reader logs.
        /// </summary>
        private readonly string _serviceName;

        #endregion

        #region Constructor

        public BeeImap4MailReader(ILogger logger, string serviceName)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");
            if (String.IsNullOrEmpty(serviceName))
                throw new ArgumentNullException("serviceName");

            _logger = logger;
            _serviceName = serviceName;
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region Conversion desde strings a enums de autenticacion

        /// <summary>
        /// Maps a configured name to a MailBee authentication method; the four listed names match
        /// case-insensitively, e.g. "UserCredentials" gives SaslLogin. Other text is tried as an
        /// enum member name with the case-sensitive TryParse overload, and null, empty or unmatched
        /// text falls back to Auto.
        /// </summary>
        AuthenticationMethods ConvertAuthenticacionToEnum(string loginService)
        {
            if (string.IsNullOrEmpty(loginService))
                return AuthenticationMethods.Auto;

            switch (loginService.ToLower())
            {
                case "automatic":
                    return AuthenticationMethods.Auto;

                case "usercredentials":
                    return AuthenticationMethods.SaslLogin;

                case "anonymous":
                    return AuthenticationMethods.SaslNtlm;

                case "utf8":
                    return AuthenticationMethods.Regular;

                default:
                    AuthenticationMethods result;
                    if (Enum.TryParse(loginService, out result))
                        return result;

                    return AuthenticationMethods.Auto;
            }
        }

        #endregion

        #region Conversion desde string a seguridad de conexion de protocolo

        /// <summary>
        /// Maps a configured protocol name case-insensitively, e.g. "TLS11" gives Tls11, and both
        /// "tls" and "tls13" give Tls12. Other text is tried as an enum member name, and null,
        /// empty or unmatched text falls back to Auto.
        /// </summary>
        MailBee.Security.SecurityProtocol ConvertSslProtocolToEnum(string sslProtocol)
        {
            if (string.IsNullOrEmpty(sslProtocol))
                return MailBee.Security.SecurityProtocol.Auto;

            switch (sslProtocol.ToLower())
            {
                case "default":
                    return MailBee.Security.SecurityProtocol.Auto;

                case "ssl3":
                    return MailBee.Security.SecurityProtocol.Ssl3;

                case "tls1":
                    return MailBee.Security.SecurityProtocol.Tls1;

                case "tls11":
                    return MailBee.Security.SecurityProtocol.Tls11;

                // SecurityProtocol has no TLS 1.3 member, so tls13 asks for the highest it has.
                case "tls13":
                    return MailBee.Security.SecurityProtocol.Tls12;

                case "tls":
                    return MailBee.Security.SecurityProtocol.Tls12;

                default:
                    {
                        SecurityProtocol result;
                        if (Enum.TryParse(sslProtocol, out result))
                            return result;

                        return MailBee.Security.SecurityProtocol.Auto;
                    }
            }
        }

        #endregion

        #region Connect

        public MailerOperationResult Connect(BeeImap4MailReaderParameters parameters)
        {
            try
            {
                // A reconnect first releases the previous session, so only one client is held at a
                // time.
                if (_imap4 != null)
                    Close();

                _imap4 = new Imap("MAILBEE_LICENSE_KEY");

                string tokenGenerado = null;

                // Password login is used only when neither encrypted refresh token is set; if both
                // are set, the Gmail branch is taken.
                if ((string.IsNullOrEmpty(parameters.EncryptedGmailRefreshTokenOauth)) && (string.IsNullOrEmpty(parameters.EncryptedMicrosoftRefreshTokenOauth)))
                {
                    if (parameters.EnableSsl)
                    {
                        // With SSL enabled, StartTls upgrades the plain connection, while SslTls
                        // or no value uses TLS from the start; with SSL disabled SslMode keeps the
                        // client's default.
                        if ((parameters.SeguridadConexion.HasValue) && (parameters.SeguridadConexion.Value == SeguridadCorreo.SslTls))
                            _imap4.SslMode = MailBee.Security.SslStartupMode.OnConnect;
                        else if ((parameters.SeguridadConexion.HasValue) && (parameters.SeguridadConexion.Value == SeguridadCorreo.StartTls))
                            _imap4.SslMode = MailBee.Security.SslStartupMode.UseStartTls;
                        else
                            _imap4.SslMode = MailBee.Security.SslStartupMode.OnConnect;
                    }
                    _imap4.SslProtocol = ConvertSslProtocolToEnum(parameters.SslProtocol);

                    _imap4.Connect(parameters.Host, parameters.Port);
                    _imap4.Login(parameters.Username, CryptoHelper.DecryptToString(parameters.EncryptedPassword), ConvertAuthenticacionToEnum(parameters.AuthenticationMethod));
                }
                else if (!string.IsNullOrEmpty(parameters.EncryptedGmailRefreshTokenOauth))
                {
                    var refreshToken = CryptoHelper.DecryptToString(parameters.EncryptedGmailRefreshTokenOauth);
                    // The async refresh runs on a pool thread and Result blocks until it finishes;
                    // a failure arrives here as an AggregateException and is handled by the catch
                    // below.
                    var t = System.Threading.Tasks.Task.Run(() => UtilitariosMail.RefeshTokenAsync(refreshToken));
                    var tr = t.Result;
                    // When the provider issues a different refresh token, it is returned in
                    // CambioRefreshToken so the caller can keep it; otherwise that field stays
                    // null.
                    if (tr.RefreshToken != refreshToken)
                        tokenGenerado = tr.RefreshToken;

                    // The XOAUTH2 key already carries the user name and access token, which is why
                    // Login is given null for the user name.
                    var token4mim4 = MailBee.OAuth2.GetXOAuthKeyStatic(parameters.Username, tr.AccessToken);
                    _imap4.Connect(parameters.Host, parameters.Port);
                    _imap4.Login(null, token4mim4, AuthenticationMethods.SaslOAuth2, AuthenticationOptions.None, null);
                }
                else
                {
                    var refreshToken = CryptoHelper.DecryptToString(parameters.EncryptedMicrosoftRefreshTokenOauth);
                    // Item1 is used as the access token and Item2 as the possibly renewed refresh
                    // token.
                    Tuple<string, string> tr = UtilitariosMail.RefeshTokenMicrosoft(refreshToken);
                    if (tr.Item2 != refreshToken)
                        tokenGenerado = tr.Item2;

                    var token4mim4 = MailBee.OAuth2.GetXOAuthKeyStatic(parameters.Username, tr.Item1);
                    _imap4.Connect(parameters.Host, parameters.Port);
                    _imap4.Login(null, token4mim4, AuthenticationMethods.SaslOAuth2, AuthenticationOptions.None, null);
                }

                // Selecting INBOX makes MessageCount and the indexes used by ReadMessage and
                // DeleteMessage refer to the inbox.
                var ok = _imap4.SelectFolder("INBOX");
                return new MailerOperationResult { Ok = true, CambioRefreshToken = tokenGenerado };
            }
            catch (System.Exception ex)
            {
                _logger.Error(_serviceName, ex);
                // Closing on failure leaves _imap4 null, so no half-open session remains for later
                // calls.
                Close();
                return new MailerOperationResult { ErrorDescription = ex.Message };
            }
        }
        #endregion

        #region GetInboxMessageCount

        /// <summary>
        /// Returns the message count of the folder selected in Connect, which is INBOX.
        /// </summary>
        public int GetInboxMessageCount()
        {
            if (_imap4 == null)
                throw new InvalidOperationException();

            return _imap4.MessageCount;
        }
        #endregion

        #region GetAttachments

        /// <summary>
        /// Returns null, not an empty list, when there are no attachments. With xmlFilesOnly the
        /// list may still end up empty when no name ends in ".xml", compared case-insensitively.
        /// The name is taken from Filename, or from Name when Filename is null.
        /// </summary>
        List<UcfeMailAttachment> GetAtachments(AttachmentCollection mbeeAttachments, bool xmlFilesOnly)
        {
            if (mbeeAttachments == null || mbeeAttachments.Count == 0)
                return null;

            List<UcfeMailAttachment> mailAttachments = new List<UcfeMailAttachment>(mbeeAttachments.Count);

            for (int i = 0; i < mbeeAttachments.Count; i++)
            {
                MailBee.Mime.Attachment mb = mbeeAttachments[i];
                string filename = mb.Filename ?? mb.Name;
                if (xmlFilesOnly && !filename.ToLower().EndsWith(".xml"))
                    continue;

                mailAttachments.Add(new UcfeMailAttachment
                {
                    Content = mb.GetData(),
                    ContentType = mb.ContentType,
                    FileName = mb.Filename ?? mb.Name
                });
            }

            return mailAttachments;
        }

        #endregion

        #region ReadMessage

        /// <summary>
        /// Any exception is logged and turns into a null result, including the one raised when this
        /// is called before Connect while _imap4 is null.
        /// </summary>
        public UcfeMailMessage ReadMessage(int indexOnServer, bool justXmlExt = false)
        {
            try
            {
                var start = DateTime.UtcNow;
                MailMessage mbeeMessage = _imap4.DownloadEntireMessage(indexOnServer, false);
                if (_logger.IsDebugEnabled())
                    _logger.Debug(string.Format("{0} DownloadEntireMessage Elapsed: {1:#,###.00} ms", _serviceName, (DateTime.UtcNow - start).TotalMilliseconds.ToString(CultureInfo.InvariantCulture)));

                // A missing or empty sender becomes a placeholder address, so the UcfeMailMessage
                // constructor always receives a non-empty sender.
                var from = mbeeMessage.From == null ? string.Empty : mbeeMessage.From.AsString;
                if (string.IsNullOrEmpty(from))
                    from = "anonimo@invalid.uy";

                // The recipient falls back from To to Cc to Bcc and finally to the same
                // placeholder; e.g. a message with only a Bcc header gets the Bcc string.
                var to = mbeeMessage.To == null ? string.Empty : mbeeMessage.To.AsString;
                if (string.IsNullOrEmpty(to))
                    to = (mbeeMessage.Cc == null ? string.Empty : mbeeMessage.Cc.AsString);
                if (string.IsNullOrEmpty(to))
                    to = (mbeeMessage.Bcc == null || string.IsNullOrEmpty(mbeeMessage.Bcc.AsString)) ? "anonimo@invalid.uy" : mbeeMessage.Bcc.AsString;

                var subject = mbeeMessage.Subject ?? "(Sin Asunto)";
                // Attachment names are gathered only for the info log, joined by single spaces,
                // e.g. "a.xml b.pdf", or "No" when there are none.
                if (_logger.IsInfoEnabled())
                {
                    var attachments = "No";

                    if (mbeeMessage.Attachments.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        bool first = false;
                        foreach (MailBee.Mime.Attachment at in mbeeMessage.Attachments)
                        {
                            if (first)
                                sb.Append(" ");
                            sb.Append(at.Filename);
                            first = true;
                        }
                        attachments = sb.ToString();
                    }

                    _logger.Info(string.Format("{0} WS Recibiendo: index {1} from {2} to {3} subject {4} attachment {5}",
                                                _serviceName, indexOnServer,
                                                from, to, subject,
                                                attachments));
                }

                // Attachments is null when the message has none; see GetAtachments.
                UcfeMailMessage result = new UcfeMailMessage(from, to)
                {
                    Subject = subject,
                    Body = mbeeMessage.BodyPlainText,
                    Attachments = GetAtachments(mbeeMessage.Attachments, justXmlExt)
                };

                return result;
            }
            catch (System.Exception ex)
            {
                _logger.Error(_serviceName, ex);
                return null;
            }
        }

        #endregion

        #region DeleteMessage

        public MailerOperationResult DeleteMessage(int indexOnServer)
        {
            try
            {
                // The range runs from the index to itself, e.g. 5 becomes "5:5", so exactly one
                // message is deleted. Success is reported unless an exception is thrown.
                var ok = _imap4.DeleteMessages(string.Format("{0}:{0}", indexOnServer), false);
                if (_logger.IsInfoEnabled())
                    _logger.Info(String.Format("{0} WS Deleted Message: {1}", _serviceName, indexOnServer));
                return new MailerOperationResult { Ok = true };
            }
            catch (Exception ex)
            {
                _logger.Error(_serviceName, ex);
                return new MailerOperationResult { ErrorDescription = ex.Message };
            }
        }

        #endregion

        #region Close
        public void Close()
        {
            // When there is no client this does nothing, so calling Close or Dispose repeatedly is
            // harmless.
            if (_imap4 != null)
            {
                try
                {
                    // Exceptions are swallowed, so Close never throws when called from Dispose or
                    // from the Connect error path. The client is released and dropped even when
                    // closing the folder or the session fails.
                    _imap4.Close(true);
                    _imap4.Disconnect();
                }
                catch
                {

                }
                finally
                {
                    _imap4.Dispose();
                    _imap4 = null;
                }
            }
        }

        #endregion        
    }
}
