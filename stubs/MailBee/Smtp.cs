// Stand-in for MailBee.NET's SMTP client (MailBee.SmtpMail): only the members the suite calls.
// The message is sent by MailKit's SmtpClient.
using System;
using System.Collections.Generic;
using MailBee.Mime;
using MailBee.Security;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace MailBee
{
    public enum AuthenticationMethods
    {
        Auto,
        Regular,
        Apop,
        SaslCramMD5,
        SaslLogin,
        SaslNtlm,
        SaslOAuth2
    }

    public class MailBeeException : Exception
    {
        public MailBeeException(string message, Exception inner) : base(message, inner) { }
    }

    public class MailBeeConnectionException : MailBeeException
    {
        public MailBeeConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    public class MailBeeSmtpNegativeResponseException : MailBeeException
    {
        public MailBeeSmtpNegativeResponseException(string message, Exception inner, bool isTransientError) : base(message, inner)
        {
            IsTransientError = isTransientError;
        }

        /// <summary>True for a 4xx reply of the server.</summary>
        public bool IsTransientError { get; private set; }
    }

    public static class OAuth2
    {
        /// <summary>The SASL XOAUTH2 initial response for the user and access token.</summary>
        public static string GetXOAuthKeyStatic(string userName, string accessToken)
        {
            return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("user=" + userName + "\u0001auth=Bearer " + accessToken + "\u0001\u0001"));
        }
    }
}

namespace MailBee.Security
{
    public enum SslStartupMode
    {
        Manual,
        OnConnect,
        UseStartTls
    }
}

namespace MailBee.SmtpMail
{
    public class SmtpServer
    {
        public string Name { get; set; }
        public string AccountName { get; set; }
        public string Password { get; set; }
        public AuthenticationMethods AuthMethods { get; set; }
        public int Port { get; set; } = 25;
        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;
        public string HelloDomain { get; set; }
        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 100000;
    }

    public class SmtpServerCollection : List<SmtpServer>
    {
        public SmtpServer Add(string name)
        {
            return Add(name, null, null, AuthenticationMethods.Auto);
        }

        public SmtpServer Add(string name, string accountName, string password)
        {
            return Add(name, accountName, password, AuthenticationMethods.Auto);
        }

        public SmtpServer Add(string name, string accountName, string password, AuthenticationMethods authMethods)
        {
            var server = new SmtpServer { Name = name, AccountName = accountName, Password = password, AuthMethods = authMethods };
            Add(server);
            return server;
        }
    }

    /// <summary>Sends <see cref="Message"/> through the first server of <see cref="SmtpServers"/>.</summary>
    public class Smtp : IDisposable
    {
        private SmtpClient _client;

        public Smtp(string licenseKey)
        {
        }

        public SmtpServerCollection SmtpServers { get; } = new SmtpServerCollection();

        public MailMessage Message { get; set; }

        public bool IsConnected
        {
            get { return _client != null && _client.IsConnected; }
        }

        public bool Send()
        {
            try
            {
                // The connection made here stays open after sending and is closed only by Dispose.
                // MailBee closes a connection that Send opened itself once the message is sent.
                if (!IsConnected)
                    Connect();
                _client.Send(Message.ToMimeMessage());
                return true;
            }
            catch (SmtpCommandException ex)
            {
                throw new MailBeeSmtpNegativeResponseException(ex.Message, ex, (int)ex.StatusCode >= 400 && (int)ex.StatusCode < 500);
            }
            catch (AuthenticationException ex)
            {
                throw new MailBeeSmtpNegativeResponseException(ex.Message, ex, false);
            }
            catch (Exception ex) when (ex is System.Net.Sockets.SocketException || ex is System.IO.IOException || ex is SmtpProtocolException || ex is TimeoutException)
            {
                throw new MailBeeConnectionException(ex.Message, ex);
            }
        }

        private void Connect()
        {
            var server = SmtpServers[0];
            _client = new SmtpClient { Timeout = server.Timeout };
            if (!string.IsNullOrEmpty(server.HelloDomain))
                _client.LocalDomain = server.HelloDomain;
            var options = server.SslMode == SslStartupMode.OnConnect ? SecureSocketOptions.SslOnConnect
                : server.SslMode == SslStartupMode.UseStartTls ? SecureSocketOptions.StartTls
                : SecureSocketOptions.None;
            _client.Connect(server.Name, server.Port, options);
            if (server.AuthMethods == AuthenticationMethods.SaslOAuth2)
                _client.Authenticate(new SaslMechanismOAuth2Key(server.Password));
            else if (!string.IsNullOrEmpty(server.AccountName))
                _client.Authenticate(server.AccountName, server.Password ?? string.Empty);
        }

        public void Dispose()
        {
            if (_client != null)
            {
                if (_client.IsConnected)
                    _client.Disconnect(true);
                _client.Dispose();
                _client = null;
            }
        }

        /// <summary>XOAUTH2 with the initial response already built by OAuth2.GetXOAuthKeyStatic.</summary>
        private class SaslMechanismOAuth2Key : SaslMechanism
        {
            private readonly string _key;

            public SaslMechanismOAuth2Key(string key) : base(new System.Net.NetworkCredential())
            {
                _key = key;
            }

            public override string MechanismName
            {
                get { return "XOAUTH2"; }
            }

            public override bool SupportsInitialResponse
            {
                get { return true; }
            }

            protected override byte[] Challenge(byte[] token, int startIndex, int length, System.Threading.CancellationToken cancellationToken)
            {
                if (IsAuthenticated)
                    return new byte[0];
                IsAuthenticated = true;
                return Convert.FromBase64String(_key);
            }
        }
    }
}
