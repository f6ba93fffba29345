// Stand-in for MailBee.NET's POP3 client (MailBee.Pop3Mail): only the members the suite calls.
// The mailbox is read by MailKit's Pop3Client; message indexes start at 1, as in MailBee.
using System;
using MailBee.Mime;
using MailBee.Security;
using MailKit.Net.Pop3;
using MailKit.Security;

namespace MailBee.Pop3Mail
{
    public class Pop3 : IDisposable
    {
        private Pop3Client _client = new Pop3Client();

        public Pop3(string licenseKey)
        {
        }

        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;

        public bool Connect(string serverName, int port, bool autoDetectSettings)
        {
            try
            {
                var options = SslMode == SslStartupMode.OnConnect ? SecureSocketOptions.SslOnConnect
                    : SslMode == SslStartupMode.UseStartTls ? SecureSocketOptions.StartTls
                    : SecureSocketOptions.None;
                _client.Connect(serverName, port, options);
                return true;
            }
            catch (Exception ex) when (ex is System.Net.Sockets.SocketException || ex is System.IO.IOException || ex is Pop3ProtocolException)
            {
                throw new MailBeeConnectionException(ex.Message, ex);
            }
        }

        public bool Login(string accountName, string password, AuthenticationMethods authMethods)
        {
            try
            {
                // Only Regular changes the login here. Apop and the SASL values let MailKit pick
                // any mechanism the server offers, whereas MailBee uses the method asked for.
                if (authMethods == AuthenticationMethods.Regular)
                    _client.AuthenticationMechanisms.Clear();
                _client.Authenticate(accountName, password ?? string.Empty);
                return true;
            }
            catch (Exception ex) when (ex is AuthenticationException || ex is Pop3CommandException)
            {
                throw new MailBeeException(ex.Message, ex);
            }
        }

        public int InboxMessageCount
        {
            get { return _client.Count; }
        }

        public MailMessage DownloadEntireMessage(int index)
        {
            return MailMessage.FromMimeMessage(_client.GetMessage(index - 1));
        }

        public MailMessageCollection DownloadMessageHeaders()
        {
            var headers = new MailMessageCollection();
            for (var index = 1; index <= _client.Count; index++)
            {
                var header = DownloadMessageHeader(index);
                header.IndexOnServer = index;
                headers.Add(header);
            }
            return headers;
        }

        public MailMessage DownloadMessageHeader(int index)
        {
            var headers = _client.GetMessageHeaders(index - 1);
            // Only Subject and From are taken from the header. To and Cc stay empty, unlike
            // MailBee, which fills them from the same header.
            var header = new MailMessage { Subject = headers[MimeKit.HeaderId.Subject], Headers = new System.Collections.Specialized.NameValueCollection() };
            header.From.AsString = headers[MimeKit.HeaderId.From];
            foreach (var field in headers)
                header.Headers.Add(field.Field, field.Value);
            return header;
        }

        public bool DeleteMessage(int index)
        {
            _client.DeleteMessage(index - 1);
            return true;
        }

        public void Disconnect()
        {
            if (_client.IsConnected)
                _client.Disconnect(true);
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
