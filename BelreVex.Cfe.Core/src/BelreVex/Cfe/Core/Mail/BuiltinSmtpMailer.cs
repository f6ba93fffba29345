/*
 * Sends mail through System.Net.Mail.SmtpClient and reports success as a bool. Connect only builds
 * and configures the client; the network exchange happens inside Send. Send converts a
 * UcfeMailMessage into a MailMessage, sends it, disposes the attachment streams and logs the
 * elapsed time. Any failure in either call is logged and closes the client, so Connect must be
 * called again before the next Send.
 */
using System;
using System.Net.Mail;
using System.Globalization;

using Reports;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Mail;
using System.IO;

namespace BelreVex.Cfe.Core.Mail
{
    //*******************************************************************************
    public class BuiltinSmtpMailer : IDisposable
    {
        //*******************************************************************************
        public BuiltinSmtpMailer(ILogger logger, string serviceName)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");

            // An empty service name is rejected just like a null one.
            if (string.IsNullOrEmpty(serviceName))
                throw new ArgumentNullException("serviceName");

            _logger = logger;
            _serviceName = serviceName;
        }

        //*******************************************************************************
        private SmtpClient _smtp;
        private readonly ILogger _logger;
        private readonly string _serviceName;

        //*******************************************************************************
        public void Dispose()
        {
            Close();
        }

        //*******************************************************************************
        public bool Connect(BuiltinSmtpMailerParameters parameters)
        {
            try
            {
                // Any previous client is disposed before a new one replaces it.
                if (_smtp != null)
                {
                    Close();
                }

                _smtp = new SmtpClient(parameters.Host, parameters.Port)
                {
                    EnableSsl = parameters.EnableSsl,
                    Timeout = parameters.TimeoutMs,
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };

                // Without Authenticate, no credentials are set on the client. With it, the client
                // uses either the default credentials or the username with the decrypted password.
                if (parameters.Authenticate)
                {
                    if (parameters.UseDefaultCredentials)
                        _smtp.UseDefaultCredentials = true;
                    else
                    {
                        _smtp.UseDefaultCredentials = false;
                        _smtp.Credentials = new System.Net.NetworkCredential(parameters.Username, CryptoHelper.DecryptToString(parameters.EncryptedPassword));
                    }
                }

                // True means only that the client was configured; reachability of the host and
                // validity of the credentials are first tested by Send.
                return true;
            }
            catch (Exception ex)
            {
                // Errors such as a failed password decryption end here, and Close leaves _smtp
                // null.
                _logger.Error(_serviceName, ex);
                Close();
                return false;
            }
        }

        private MailMessage GenerarMailMessage(UcfeMailMessage mailMessage)
        {
            // Only From, To, Subject, Body and attachments are copied; Cc, BodyIsHtml and each
            // attachment's ContentType are not read.
            var mm = new MailMessage(mailMessage.From, mailMessage.To);

            if (!string.IsNullOrEmpty(mailMessage.Subject))
                mm.Subject = mailMessage.Subject;

            if (!string.IsNullOrEmpty(mailMessage.Body))
                mm.Body = mailMessage.Body;

            if (mailMessage.Attachments != null && mailMessage.Attachments.Count > 0)
            {
                foreach (var att in mailMessage.Attachments)
                {
                    // Each attachment wraps its byte array in a new MemoryStream, which is
                    // disposed after the send.
                    mm.Attachments.Add(new Attachment(new MemoryStream(att.Content), att.FileName));
                }
            }

            return mm;
        }

        //*******************************************************************************
        public bool Send(UcfeMailMessage mailMessage)
        {
            try
            {
                var start = DateTime.UtcNow;
                using (var mm = GenerarMailMessage(mailMessage))
                {
                    _smtp.Send(mm);

                    // These are the streams created in GenerarMailMessage, disposed once the
                    // message has gone out.
                    if (mm.Attachments.Count > 0)
                    {
                        foreach (var attachment in mm.Attachments)
                            attachment.ContentStream.Dispose();
                    }
                }

                // Elapsed milliseconds are formatted with the invariant culture; attachments and
                // Cc are not logged.
                _logger.Info(string.Format("Email sent - {0}, {1:N0} ms, from: {2}, to: {3}, subject: {4}",
                    _serviceName,
                    (DateTime.UtcNow - start).TotalMilliseconds.ToString((IFormatProvider)CultureInfo.InvariantCulture),
                    mailMessage.From,
                    mailMessage.To,
                    mailMessage.Subject));

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether connection or rejection, gives the same false result with
                // no transient flag, and closes the client.
                _logger.Error(_serviceName, ex);
                Close();
                return false;
            }
        }

        /// <summary>
        /// Public, so callers can release the client without disposing the mailer. Dispose errors
        /// are swallowed, and then _smtp keeps its reference.
        /// </summary>
        public void Close()
        {
            if (_smtp != null)
            {
                try
                {
                    _smtp.Dispose();
                    _smtp = null;
                }
                catch
                {
                    // do nothing
                }
            }
        }
    }
}
