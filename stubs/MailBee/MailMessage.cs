// Stand-in for MailBee.NET's MIME message (MailBee.Mime): only the members the suite calls.
// It is turned into a MimeKit message to be sent.
using System;
using System.Collections.Generic;
using MimeKit;

namespace MailBee.Mime
{
    public class EmailAddress
    {
        public string AsString { get; set; }

        public override string ToString()
        {
            return AsString;
        }
    }

    public class EmailAddressCollection : List<string>
    {
        /// <summary>Adds the addresses of a comma- or semicolon-separated list.</summary>
        public void AddFromString(string addresses)
        {
            if (string.IsNullOrEmpty(addresses))
                return;
            foreach (var address in addresses.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (address.Trim().Length > 0)
                    Add(address.Trim());
        }

        public string AsString
        {
            get { return string.Join(", ", this); }
        }
    }

    public class Attachment
    {
        public byte[] Content { get; set; }
        public string Filename { get; set; }
        public string Name { get; set; }
        public string ContentType { get; set; }

        public byte[] GetData()
        {
            return Content;
        }
    }

    public class AttachmentCollection : List<Attachment>
    {
        public bool Add(byte[] data, string targetFilename, string contentID, string contentType)
        {
            // The content ID is dropped, so the attachment gets no Content-ID and cannot be
            // referenced from the HTML body, as MailBee's inline attachments can.
            Add(new Attachment { Content = data, Filename = targetFilename, ContentType = contentType });
            return true;
        }
    }

    public class MailMessageCollection : List<MailMessage>
    {
    }

    public class MailMessage : IDisposable
    {
        /// <summary>1-based index of the message in the POP3 mailbox it was read from.</summary>
        public int IndexOnServer { get; set; }

        /// <summary>The header fields by name; null until the headers are downloaded.</summary>
        public System.Collections.Specialized.NameValueCollection Headers { get; set; }

        public EmailAddress From { get; } = new EmailAddress();
        public EmailAddressCollection To { get; } = new EmailAddressCollection();
        public EmailAddressCollection Cc { get; } = new EmailAddressCollection();
        public EmailAddressCollection Bcc { get; } = new EmailAddressCollection();
        public string Subject { get; set; }
        public string BodyHtmlText { get; set; }
        public string BodyPlainText { get; set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        internal static MailMessage FromMimeMessage(MimeMessage message)
        {
            var mail = new MailMessage { Subject = message.Subject, BodyPlainText = message.TextBody, BodyHtmlText = message.HtmlBody };
            mail.From.AsString = message.From.ToString();
            mail.To.AddFromString(string.Join(",", message.To.Mailboxes));
            mail.Cc.AddFromString(string.Join(",", message.Cc.Mailboxes));
            mail.Bcc.AddFromString(string.Join(",", message.Bcc.Mailboxes));
            foreach (var part in message.Attachments)
            {
                var mimePart = part as MimePart;
                if (mimePart == null)
                    continue;
                using (var content = new System.IO.MemoryStream())
                {
                    mimePart.Content.DecodeTo(content);
                    mail.Attachments.Add(new Attachment { Content = content.ToArray(), Filename = mimePart.FileName, Name = mimePart.ContentType.Name, ContentType = mimePart.ContentType.MimeType });
                }
            }
            return mail;
        }

        internal MimeMessage ToMimeMessage()
        {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(From.AsString));
            foreach (var to in To)
                message.To.Add(MailboxAddress.Parse(to));
            // Bcc is not copied into the MimeKit message, so Smtp.Send delivers nothing to those
            // addresses, while MailBee sends to Bcc recipients as well.
            foreach (var cc in Cc)
                message.Cc.Add(MailboxAddress.Parse(cc));
            message.Subject = Subject ?? string.Empty;
            var body = new BodyBuilder { HtmlBody = BodyHtmlText, TextBody = BodyPlainText };
            foreach (var attachment in Attachments)
            {
                if (string.IsNullOrEmpty(attachment.ContentType))
                    body.Attachments.Add(attachment.Filename, attachment.Content);
                else
                    body.Attachments.Add(attachment.Filename, attachment.Content, ContentType.Parse(attachment.ContentType));
            }
            message.Body = body.ToMessageBody();
            return message;
        }

        public void Dispose()
        {
        }
    }
}
