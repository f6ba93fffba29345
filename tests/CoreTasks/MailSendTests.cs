/*
 * Runs the mailer against a minimal SMTP responder on a loopback port chosen by the OS. Each test
 * starts a listener, hands it to ReceiveOneMail before sending, then calls
 * UtilitariosMail.EnviarMail with a company whose SMTP host and port point at that listener. The
 * responder records every line the client sends. It answers 250 to every command except DATA, QUIT
 * and a RCPT naming a refused@ address, which gets a permanent 550. The tests then assert on the
 * send result and, for delivered mail, on the recorded transcript; stopping the listener in
 * finally frees the port whether or not the send worked.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Core.Mail;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The company's mail goes out through BeeSmtpMailer (MailBee stand-in, MailKit) to a local
    /// SMTP receiver.
    /// </summary>
    public class MailSendTests
    {
        /// <summary>
        /// Answers one SMTP session on 127.0.0.1, on a thread of its own (the thread pool may be
        /// busy with other tests), and returns what the client sent.
        /// </summary>
        private static Task<string> ReceiveOneMail(TcpListener listener)
        {
            // The completion source turns the dedicated thread into a Task, so a test can wait on
            // it with a timeout and read its transcript or exception through Result.
            var session = new TaskCompletionSource<string>();
            // IsBackground lets the test process exit even if no client ever connects and
            // AcceptTcpClient stays blocked.
            new System.Threading.Thread(() =>
            {
                // An exception inside Answer is stored in the task, so it surfaces when the test
                // reads received.Result instead of being lost on this thread.
                try { session.SetResult(Answer(listener)); }
                catch (Exception ex) { session.SetException(ex); }
            }) { IsBackground = true }.Start();
            return session.Task;
        }

        private static string Answer(TcpListener listener)
        {
            // Only one connection is accepted; a second client connecting to the same listener
            // would get no answer.
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP lines end in CRLF, and AutoFlush sends each reply at once so the client is
                // not left waiting on a buffered response.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var session = new StringBuilder();
                // The greeting goes out before anything is read, since the client waits for a 220
                // before sending EHLO.
                writer.WriteLine("220 localhost ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    session.AppendLine(line);
                    // Commands are matched on their first four characters in upper case, so MAIL
                    // FROM and RCPT TO reduce to MAIL and RCPT; lines shorter than four characters
                    // are compared whole and fall through to 250.
                    var command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        // Body lines are recorded up to the lone dot that ends the message, which
                        // is how the Subject header and the attachment's file name reach the
                        // transcript.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            session.AppendLine(line);
                        writer.WriteLine("250 queued");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else if (command == "RCPT" && line.Contains("refused@"))
                        writer.WriteLine("550 mailbox unavailable");
                    else
                        writer.WriteLine("250 ok");
                }
                // The transcript holds only what the client sent, not the server's replies.
                return session.ToString();
            }
        }

        private static Empresa EmpresaConSmtp(int port)
        {
            // No authentication and a long timeout, so the only thing that varies between tests is
            // the listener's port.
            return new Empresa { Rut = "211234560018", SmtpHost = "127.0.0.1", SmtpPort = port, SmtpTimeoutMs = 60000, SmtpAuthentication = false };
        }

        [Fact]
        public void CompanyMailReachesTheSmtpServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The responder is running before EnviarMail is called, so a thread is reading the
                // connection while the client talks to it.
                var received = ReceiveOneMail(listener);
                var mensaje = new UcfeMailMessage("ventas@example.com", "cliente@example.com")
                {
                    Subject = "Comprobante 101-A-15",
                    Body = "Adjunto el comprobante.",
                    Attachments = new System.Collections.Generic.List<UcfeMailAttachment>
                    {
                        new UcfeMailAttachment { Content = Encoding.UTF8.GetBytes("<CFE/>"), FileName = "cfe.xml" }
                    }
                };

                var result = new UtilitariosMail().EnviarMail(EmpresaConSmtp(((IPEndPoint)listener.LocalEndpoint).Port), mensaje, global::Trx.Logging.LogManager.GetLogger("core2"), "MailSender");

                // ErrorDescription is the assertion message, so a failed send shows why it failed.
                Assert.True(result.Ok, result.ErrorDescription);
                // Waits up to a minute for the responder to finish, which happens after QUIT or
                // when the client closes the connection.
                Assert.True(received.Wait(60000));
                Assert.Contains("RCPT TO:<cliente@example.com>", received.Result);
                Assert.Contains("Subject: Comprobante 101-A-15", received.Result);
                Assert.Contains("cfe.xml", received.Result);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void RefusedRecipientIsReportedAsNotTransient()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var received = ReceiveOneMail(listener);
                var mensaje = new UcfeMailMessage("ventas@example.com", "refused@example.com") { Subject = "x", Body = "y" };

                var result = new UtilitariosMail().EnviarMail(EmpresaConSmtp(((IPEndPoint)listener.LocalEndpoint).Port), mensaje, global::Trx.Logging.LogManager.GetLogger("core2"), "MailSender");

                Assert.False(result.Ok);
                // A 550 on RCPT is a permanent SMTP reply, so the result must not be flagged as
                // transient; the error text explains any mismatch.
                Assert.False(result.EsErrorTransitorio, result.ErrorDescription);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
