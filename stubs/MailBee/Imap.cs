// Stand-in for MailBee.NET's IMAP client (MailBee.ImapMail): only the members the suite calls.
// The mailbox is read by MailKit's ImapClient; message indexes start at 1, as in MailBee.
using System;
using System.Text;
using MailBee.Mime;
using MailBee.Security;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.Security
{
    public enum SecurityProtocol
    {
        Auto,
        Ssl2,
        Ssl3,
        Tls1,
        Tls11,
        Tls12
    }
}

namespace MailBee.ImapMail
{
    public enum AuthenticationOptions
    {
        None
    }

    public class Imap : IDisposable
    {
        private readonly ImapClient _client = new ImapClient();
        private IMailFolder _folder;

        public Imap(string licenseKey)
        {
        }

        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;

        /// <summary>TLS version to use; Auto lets the system choose.</summary>
        public SecurityProtocol SslProtocol { get; set; }

        public bool Connect(string serverName, int port)
        {
            try
            {
                // Auto, Ssl2 and Ssl3 leave MailKit's default protocol set untouched, so unlike
                // MailBee, choosing Ssl2 or Ssl3 does not limit the handshake to that protocol.
                if (SslProtocol == SecurityProtocol.Tls12)
                    _client.SslProtocols = System.Security.Authentication.SslProtocols.Tls12;
                else if (SslProtocol == SecurityProtocol.Tls11)
                    _client.SslProtocols = System.Security.Authentication.SslProtocols.Tls11;
                else if (SslProtocol == SecurityProtocol.Tls1)
                    _client.SslProtocols = System.Security.Authentication.SslProtocols.Tls;
                var options = SslMode == SslStartupMode.OnConnect ? SecureSocketOptions.SslOnConnect
                    : SslMode == SslStartupMode.UseStartTls ? SecureSocketOptions.StartTls
                    : SecureSocketOptions.None;
                _client.Connect(serverName, port, options);
                return true;
            }
            catch (Exception ex) when (ex is System.Net.Sockets.SocketException || ex is System.IO.IOException || ex is ImapProtocolException)
            {
                throw new MailBeeConnectionException(ex.Message, ex);
            }
        }

        public bool Login(string accountName, string password, AuthenticationMethods authMethods)
        {
            return Login(accountName, password, authMethods, AuthenticationOptions.None, null);
        }

        /// <summary>
        /// With SaslOAuth2 the password is the XOAUTH2 key (OAuth2.GetXOAuthKeyStatic), which
        /// carries the user and the access token.
        /// </summary>
        public bool Login(string accountName, string password, AuthenticationMethods authMethods, AuthenticationOptions options, object saslMethod)
        {
            try
            {
                if (authMethods == AuthenticationMethods.SaslOAuth2)
                {
                    string[] parts = Encoding.ASCII.GetString(Convert.FromBase64String(password)).Split('\u0001');
                    string user = parts[0].Substring("user=".Length);
                    string token = parts[1].Substring("auth=Bearer ".Length);
                    _client.Authenticate(new SaslMechanismOAuth2(user, token));
                    return true;
                }
                if (authMethods == AuthenticationMethods.Regular)
                    _client.AuthenticationMechanisms.Clear();
                _client.Authenticate(accountName, password ?? string.Empty);
                return true;
            }
            catch (Exception ex) when (ex is AuthenticationException || ex is ImapCommandException)
            {
                throw new MailBeeException(ex.Message, ex);
            }
        }

        public bool SelectFolder(string folderName)
        {
            _folder = _client.GetFolder(folderName);
            _folder.Open(FolderAccess.ReadWrite);
            return true;
        }

        public int MessageCount
        {
            get { return _folder.Count; }
        }

        public MailMessage DownloadEntireMessage(int index, bool indexIsUid)
        {
            if (indexIsUid)
                return MailMessage.FromMimeMessage(_folder.GetMessage(new UniqueId((uint)index)));
            return MailMessage.FromMimeMessage(_folder.GetMessage(index - 1));
        }

        /// <summary>Marks the messages of the set ("n" or "n:m", indexes from 1) as deleted.</summary>
        public bool DeleteMessages(string messageIndexSet, bool indexIsUid)
        {
            // Only a single index or one "n:m" range is read. A set such as "1,3" or "2:*", which
            // MailBee takes as an IMAP sequence set, makes int.Parse throw FormatException here.
            string[] range = messageIndexSet.Split(':');
            int first = int.Parse(range[0]);
            int last = range.Length > 1 ? int.Parse(range[1]) : first;
            for (int index = first; index <= last; index++)
            {
                if (indexIsUid)
                    _folder.AddFlags(new UniqueId((uint)index), MessageFlags.Deleted, true);
                else
                    _folder.AddFlags(index - 1, MessageFlags.Deleted, true);
            }
            return true;
        }

        /// <summary>Closes the selected folder, expunging the deleted messages when asked.</summary>
        public bool Close(bool expunge)
        {
            if (_folder != null && _folder.IsOpen)
                _folder.Close(expunge);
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
