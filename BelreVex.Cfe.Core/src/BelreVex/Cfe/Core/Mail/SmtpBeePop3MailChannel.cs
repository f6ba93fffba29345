/*
 * Takes mail from a POP3 mailbox and passes each message into a Trx communication pipeline.
 * Sending is not supported. On each ReadFromEmailServer call it connects and logs in with the Pop3
 * settings and an authentication method read from a text setting, then downloads all headers. For
 * each message it downloads the full mail, converts it and its attachments into channel types,
 * runs it through Pipeline.Receive and BaseReceive, and deletes it from the server. A failure on
 * one message is logged, and that message stays on the server for the next call. None of the Smtp
 * properties are read in this class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using MailBee.Mime;
using MailBee.Pop3Mail;

using Trx.Communication.Channels.Mail;
using Trx.Coordination.TupleSpace;
using Trx.Security;

namespace BelreVex.Cfe.Core.Mail
{
    public class SmtpBeePop3MailChannel : BaseMailChannel
    {

        #region Constructors

        /// <summary>
        /// Each constructor forwards its arguments unchanged to BaseMailChannel and adds no state
        /// of its own.
        /// </summary>
        public SmtpBeePop3MailChannel(
            Trx.Communication.Channels.Pipeline pipeline)
            : base(pipeline)
        {
            return;
        }

        public SmtpBeePop3MailChannel(
            Trx.Communication.Channels.Pipeline pipeline,
            ITupleSpace<Trx.Communication.Channels.ReceiveDescriptor> tupleSpace)
            : base(pipeline, tupleSpace)
        {
            return;
        }

        public SmtpBeePop3MailChannel(
            Trx.Communication.Channels.Pipeline pipeline,
            ITupleSpace<Trx.Communication.Channels.ReceiveDescriptor> tupleSpace,
            Trx.Communication.Channels.IMessagesIdentifier messagesIdentifier)
            : base(pipeline, tupleSpace, messagesIdentifier)
        {
            return;
        }

        #endregion

        #region Properties

        public string SmtpHost { get; set; }

        public int SmtpPort { get; set; } = 25;

        public int SmtpTimeout { get; set; } = 100000;

        public bool SmtpEnableSsl { get; set; }

        public bool SmtpAuthentication { get; set; }

        public bool SmtpUseDefaultCredentials { get; set; }

        public string SmtpUsername { get; set; }

        public string SmtpPassword { get; set; }

        public ICertificateProvider SmtpCertificateProvider { get; set; } = null;

        public string Pop3Host { get; set; }

        /// <summary>
        /// 110 is the usual plain POP3 port. With Pop3EnableSsl set, the connection is upgraded
        /// through STARTTLS rather than opened as implicit TLS.
        /// </summary>
        public int Pop3Port { get; set; } = 110;

        public bool Pop3EnableSsl { get; set; }

        public string Pop3Username { get; set; }

        public string Pop3Password { get; set; }

        public string AuthenticationMethod { get; set; }

        /// <summary>
        /// Copies each MailBee attachment, in order, into a MailChannelAttachment with its raw
        /// data, content type, name and file name. A null or empty collection yields null rather
        /// than an empty list, so readers of MailChannelMessage.Attachments must handle null.
        /// </summary>
        List<MailChannelAttachment> GetMailChannelAttachments(AttachmentCollection attachmentCollection)
        {
            if (attachmentCollection == null || attachmentCollection.Count == 0)
                return null;

            List<MailChannelAttachment> attachments =
                new List<MailChannelAttachment>(attachmentCollection.Count);

            for (int i = 0; i < attachmentCollection.Count; ++i)
            {
                Attachment attachment = attachmentCollection[i];

                attachments.Add(
                    new MailChannelAttachment() {
                        Content = attachment.GetData(),
                        ContentTypeMediaType = attachment.ContentType,
                        ContentTypeName = attachment.Name,
                        FileName = attachment.Filename
                    });
            }

            return attachments;
        }

        /// <summary>
        /// Maps the free-text AuthenticationMethod setting to a MailBee value. Null or empty gives
        /// Auto. The aliases "any", "login", "cramsha1" and "plain" are matched case-insensitively.
        /// Any other text is parsed as an enum member name or number, and text that cannot be
        /// parsed falls back to Auto. For example, "LOGIN" is lowered to "login" and gives
        /// SaslLogin.
        /// </summary>
        MailBee.AuthenticationMethods GetAuthenticationMethod()
        {
            if (string.IsNullOrEmpty(AuthenticationMethod))
                return MailBee.AuthenticationMethods.Auto;

            string authenticationMethodLower = AuthenticationMethod.ToLower();

            if (authenticationMethodLower == "any")
                return MailBee.AuthenticationMethods.Auto;
            else if (authenticationMethodLower == "login")
                return MailBee.AuthenticationMethods.SaslLogin;
            else if (authenticationMethodLower == "cramsha1")
                return MailBee.AuthenticationMethods.SaslCramMD5;
            else if (authenticationMethodLower == "plain")
                return MailBee.AuthenticationMethods.Regular;
            else if (Enum.TryParse(AuthenticationMethod, out MailBee.AuthenticationMethods result))
                return result;
            else
                return MailBee.AuthenticationMethods.Auto;
        }

        #endregion

        #region Receive

        /// <summary>
        /// Makes one full pass over the mailbox per call and always returns false. The firstTime
        /// flag is passed by ref so this method can clear it for the caller.
        /// </summary>
        protected override bool ReadFromEmailServer(
            ref bool firstTime,
            bool exceptionOnPrevCall)
        {

            // The using block disposes the Pop3 client even when Connect, Login or the header
            // download throws. Those exceptions are not caught here and leave this method.
            using (Pop3 pop3 = new Pop3("Starlight"))
            {

                if (Pop3EnableSsl)
                    pop3.SslMode = MailBee.Security.SslStartupMode.UseStartTls;

                    pop3.Connect(Pop3Host, Pop3Port, true);
                    pop3.Login(Pop3Username, Pop3Password, GetAuthenticationMethod());

                    DateTime start = DateTime.UtcNow;
                    MailMessageCollection serverHeaders = pop3.DownloadMessageHeaders();

                    if (Logger.IsDebugEnabled())
                        Logger.Debug(
                            string.Format(
                                "{0} Downloaded mail headers in {1}ms",
                                GetChannelTitle(),
                                (DateTime.UtcNow - start).TotalMilliseconds.ToString(CultureInfo.InvariantCulture)));

                    // The polling-interval message is logged once, on the first pass that follows
                    // a call without an exception. After a failed call, firstTime stays true, so
                    // the message is logged on a later successful pass.
                    if (firstTime && !exceptionOnPrevCall)
                    {
                        Logger.Info(
                            string.Format(
                                "{0} Start reading at each {1}ms",
                                GetChannelTitle(),
                                MailReadPollInMs));

                        firstTime = false;
                    }

                    // Each message gets its own try block, so an exception while reading,
                    // receiving or deleting one mail is logged and the loop moves on to the next.
                    for (int n = 0; n < serverHeaders.Count; ++n)
                        try
                        {
                            // A message with null headers is skipped before the delete step. It
                            // therefore stays on the server and is warned about again on every
                            // poll.
                            if (serverHeaders[n].Headers == null)
                            {
                                Logger.Warn(
                                    string.Format(
                                        "{0} Server headers[{1}] == null! {2}",
                                        GetChannelTitle(),
                                        n,
                                        serverHeaders[n]));
                                continue;
                            }
                            else
                            {
                            start = DateTime.UtcNow;
                            // The message is fetched by its IndexOnServer value, not by the loop
                            // counter n, which is used only in log text.
                            MailMessage entireMessage =
                                pop3.DownloadEntireMessage(serverHeaders[n].IndexOnServer);

                            if (Logger.IsDebugEnabled())
                                Logger.Debug(
                                    string.Format(
                                        "{0} Downloaded mail in {1}ms",
                                        GetChannelTitle(),
                                        (DateTime.UtcNow - start).TotalMilliseconds.ToString(CultureInfo.InvariantCulture)));

                            if (Logger.IsInfoEnabled())
                            {
                                // Builds the attachment list for the log only. The flag becomes
                                // true after the first name, so a comma goes before every later
                                // name. For example, files a.xml and b.pdf give "a.xml, b.pdf".
                                string fileNames = "None";

                                if (entireMessage.Attachments.Count > 0)
                                {
                                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                                    bool first = false;

                                    foreach (MailBee.Mime.Attachment attachment in entireMessage.Attachments)
                                    {
                                        if (first)
                                        {
                                            stringBuilder.Append(", ");
                                        }
                                        stringBuilder.Append(attachment.Filename);
                                        first = true;
                                    }

                                    fileNames = stringBuilder.ToString();
                                }

                                Logger.Info(
                                    string.Format(
                                        "{0} Reading mail {1}:\nFrom:{2}\nSubject:{3}\nAttachments:{4}",
                                        new object[] {
                                            GetChannelTitle(),
                                            n,
                                            entireMessage.From,
                                            entireMessage.Subject,
                                            fileNames
                                        }));
                            }

                            // The sender can be missing, and in that case From becomes an empty
                            // string instead of null.
                            string from = (entireMessage.From == null) ?
                                string.Empty :
                                entireMessage.From.ToString();

                            MailChannelMessage message =
                                new MailChannelMessage() {
                                    From = from,
                                    To = entireMessage.To.AsString,
                                    Subject = entireMessage.Subject,
                                    Cc = entireMessage.Cc.AsString,
                                    Bcc = entireMessage.Bcc.AsString,
                                    Attachments = GetMailChannelAttachments(entireMessage.Attachments)
                                };

                            // The message is handed over through PipelineContext. BaseReceive
                            // reads ReceivedMessage back after Pipeline.Receive, so it gets
                            // whatever the pipeline left there, which may be a replaced message.
                            PipelineContext.ReceivedMessage = message;

                            bool result = Pipeline.Receive(PipelineContext);
                            BaseReceive(PipelineContext.ReceivedMessage);
                            }

                            // This step is reached only when receiving finished without an
                            // exception, so a failed mail is kept for a retry on the next poll.
                            // Under POP3, a deleted message is removed only when the session ends
                            // with QUIT.
                            bool removed = pop3.DeleteMessage(serverHeaders[n].IndexOnServer);
                            if (Logger.IsInfoEnabled())
                                Logger.Info(
                                    string.Format(
                                        "{0} Delete mail {1}",
                                        GetChannelTitle(),
                                        n));
                        }
                        catch (Exception ex)
                        {
                            // The log uses the header copy of the sender and subject, because the
                            // full message may never have been downloaded.
                            Logger.Error(
                                string.Format(
                                    "Failed to read mail! Index:{0} From:'{1}', Subject:'{2}'",
                                    n,
                                    serverHeaders[n].From,
                                    serverHeaders[n].Subject),
                                ex);
                        }

                    pop3.Disconnect();
            }

            return false;
        }

        #endregion

        #region Send

        /// <summary>
        /// Any attempt to send through this channel throws NotSupportedException.
        /// </summary>
        protected override void SendEmail(
            MailChannelMessage message,
            Trx.Communication.Channels.ChannelRequestCtrl ctrl)
        {

            throw new NotSupportedException();
        }

        #endregion

    }
}
