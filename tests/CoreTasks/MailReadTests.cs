using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Core.Mail;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// Received mail (CFEs sent by other issuers) is read through BeePop3MailReader (MailBee
    /// stand-in, MailKit) from a local POP3 receiver.
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class MailReadTests
    {
        /// <summary>
        /// The message has a text body and two attachment parts, xml and pdf. Its Length is what
        /// LIST and STAT report, and with ASCII-only content it equals the byte count sent by RETR.
        /// </summary>
        private const string Mensaje =
            "From: emisor@example.com\r\nTo: recepcion@example.com\r\nSubject: CFE 111-A-7\r\nMIME-Version: 1.0\r\n" +
            "Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nAdjunto CFE\r\n" +
            "--b\r\nContent-Type: text/xml; name=\"cfe.xml\"\r\nContent-Disposition: attachment; filename=\"cfe.xml\"\r\n\r\n<CFE/>\r\n" +
            "--b\r\nContent-Type: application/pdf; name=\"cfe.pdf\"\r\nContent-Disposition: attachment; filename=\"cfe.pdf\"\r\n\r\n%PDF\r\n--b--\r\n";

        /// <summary>One POP3 session with one message, on a thread of its own.</summary>
        private static void Answer(TcpListener listener)
        {
            // Serves exactly one connection and then returns. The listener stays open until the
            // test stops it.
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // AutoFlush sends each reply at once, so the client is not left waiting on
                // buffered output. NewLine is CRLF, as POP3 lines require.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("+OK ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched on their first word. PASS succeeds only for the plain
                    // password, so a successful sign-in shows the reader decrypted
                    // EncryptedPassword. Anything not listed, such as USER, just gets +OK.
                    var command = line.Split(' ')[0].ToUpperInvariant();
                    // CAPA advertises USER, so the client signs in with USER and PASS. UIDL and
                    // LIST answer one line when given a message number and a dot-ended list
                    // otherwise, always for the single message m1.
                    if (command == "CAPA")
                        writer.Write("+OK\r\nUSER\r\n.\r\n");
                    else if (command == "PASS")
                        writer.WriteLine(line == "PASS secreto" ? "+OK" : "-ERR bad password");
                    else if (command == "UIDL")
                        writer.Write(line.Contains(" ") ? "+OK 1 m1\r\n" : "+OK\r\n1 m1\r\n.\r\n");
                    else if (command == "LIST")
                        writer.Write(line.Contains(" ") ? "+OK 1 " + Mensaje.Length + "\r\n" : "+OK\r\n1 " + Mensaje.Length + "\r\n.\r\n");
                    else if (command == "STAT")
                        writer.WriteLine("+OK 1 " + Mensaje.Length);
                    else if (command == "RETR")
                        writer.Write("+OK\r\n" + Mensaje + ".\r\n");
                    else if (command == "QUIT")
                    {
                        // QUIT ends the loop, and disposing the client closes the connection.
                        writer.WriteLine("+OK bye");
                        break;
                    }
                    else
                        writer.WriteLine("+OK");
                }
            }
        }

        /// <summary>A secret as the security service stores it (CryptoHelper's encryption).</summary>
        private static string Secreto(string clave)
        {
            var factory = DalFactoryProvider.Factory;
            DalFactoryProvider.Factory = new DalStandIn.BaseDeDatosAlDia();
            try
            {
                var secreto = new SecurityServices().EncryptPasswordPublicacionWeb(clave);
                // Makes sure the value is really encrypted and not just Base64 of the UTF-8 text,
                // so signing in depends on decryption.
                Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes(clave)), secreto);
                return secreto;
            }
            finally
            {
                DalFactoryProvider.Factory = factory;
            }
        }

        [Fact]
        public void XmlAttachmentOfAReceivedMailIsRead()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // A background thread cannot keep the test process alive if it is still blocked in
                // AcceptTcpClient.
                new System.Threading.Thread(() => Answer(listener)) { IsBackground = true }.Start();
                using (var lector = new BeePop3MailReader(global::Trx.Logging.LogManager.GetLogger("core2"), "MailReceiver"))
                {
                    var conexion = lector.Connect(new BeePop3MailReaderParameters
                    {
                        Host = "127.0.0.1",
                        Port = ((IPEndPoint)listener.LocalEndpoint).Port,
                        Username = "recepcion",
                        // Stored as the server encrypts it; the reader decrypts it to sign in.
                        EncryptedPassword = Secreto("secreto")
                    });
                    // ErrorDescription is shown as the failure message when the connection fails.
                    Assert.True(conexion.Ok, conexion.ErrorDescription);
                    Assert.Equal(1, lector.GetInboxMessageCount());

                    var mail = lector.ReadMessage(1, true);

                    Assert.Equal("CFE 111-A-7", mail.Subject);
                    // The PDF part of Mensaje is not expected among the attachments, only the XML
                    // one.
                    Assert.Single(mail.Attachments);
                    Assert.Equal("cfe.xml", mail.Attachments[0].FileName);
                    // Content holds the part's bytes, the <CFE/> text without the CRLF that
                    // precedes the next boundary.
                    Assert.Equal("<CFE/>", Encoding.UTF8.GetString(mail.Attachments[0].Content));
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// The IMAP server hangs up when the folder is closed: the reader lets the broken session
        /// go, so it counts no messages until it connects again.
        /// </summary>
        [Fact]
        public void AnImapSessionThatFailsToCloseIsDropped()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The first word of each IMAP command is its tag, echoed in the final OK. SELECT
                // reports one message through * 1 EXISTS, which is the count the reader must
                // return.
                new System.Threading.Thread(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                        var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("* OK [CAPABILITY IMAP4rev1] ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var partes = line.Split(' ');
                            var command = partes[1].ToUpperInvariant();
                            // On CLOSE the server hangs up without replying, so the reader's close
                            // of the folder fails.
                            if (command == "CLOSE")
                                break;
                            if (command == "CAPABILITY")
                                writer.WriteLine("* CAPABILITY IMAP4rev1");
                            else if (command == "LIST")
                                writer.WriteLine("* LIST () \"/\" INBOX");
                            else if (command == "SELECT")
                                writer.WriteLine("* 1 EXISTS");
                            // Every other command gets a tagged OK. SELECT's OK carries
                            // [READ-WRITE], as a server's answer to SELECT does.
                            writer.WriteLine(partes[0] + (command == "SELECT" ? " OK [READ-WRITE] done" : " OK done"));
                        }
                    }
                }) { IsBackground = true }.Start();
                using (var lector = new BeeImap4MailReader(global::Trx.Logging.LogManager.GetLogger("core2"), "MailReceiver"))
                {
                    var conexion = lector.Connect(new BeeImap4MailReaderParameters
                    {
                        Host = "127.0.0.1",
                        Port = ((IPEndPoint)listener.LocalEndpoint).Port,
                        Username = "recepcion",
                        EncryptedPassword = Secreto("secreto")
                    });
                    Assert.True(conexion.Ok, conexion.ErrorDescription);
                    Assert.Equal(1, lector.GetInboxMessageCount());

                    // Close meets the hang-up without throwing: the reader lets the broken session
                    // go.
                    lector.Close();

                    // With the session dropped, counting needs a new Connect, so it throws
                    // InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(() => lector.GetInboxMessageCount());
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// The TLS version of the configured SSL protocol name is the one the IMAP reader offers:
        /// the version field of its ClientHello (3.1 is TLS 1.0, 3.3 is TLS 1.2).
        /// </summary>
        [Theory]
        [InlineData("tls1", 0x0301)]
        [InlineData("tls11", 0x0302)]
        [InlineData("tls13", 0x0303)]
        public void TheImapReaderOffersTheConfiguredTlsVersion(string sslProtocol, int version)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int ofrecida = 0;
                var servidor = new System.Threading.Thread(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        // The first 11 bytes of a TLS ClientHello are a 5-byte record header, a
                        // 4-byte handshake header and the 2-byte client version, at bytes 9 and
                        // 10.
                        var hola = new byte[11];
                        // Read may return fewer bytes than asked, so it loops until all 11 arrive.
                        // It stops early if the client closes.
                        for (int leidos = 0, n; leidos < hola.Length && (n = client.GetStream().Read(hola, leidos, hola.Length - leidos)) > 0; leidos += n) { }
                        // The version is read big-endian; for example, bytes 3 and 3 give 0x0303.
                        // tls13 also expects 0x0303, because a TLS 1.3 ClientHello keeps 3.3 in
                        // this field and names 1.3 in an extension.
                        ofrecida = hola[9] << 8 | hola[10];
                    }
                }) { IsBackground = true };
                servidor.Start();
                using (var lector = new BeeImap4MailReader(global::Trx.Logging.LogManager.GetLogger("core2"), "MailReceiver"))
                {
                    // The server never answers, so the handshake cannot finish. The connection
                    // result is not used; only the offered version is checked.
                    lector.Connect(new BeeImap4MailReaderParameters
                    {
                        Host = "127.0.0.1",
                        Port = ((IPEndPoint)listener.LocalEndpoint).Port,
                        Username = "recepcion",
                        EnableSsl = true,
                        SeguridadConexion = BelreVex.Cfe.Common.SeguridadCorreo.SslTls,
                        SslProtocol = sslProtocol
                    });
                }
                // Waits up to ten seconds for the server thread, so ofrecida is set before it is
                // read.
                Assert.True(servidor.Join(10000));
                Assert.Equal(version, ofrecida);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
