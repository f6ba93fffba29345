/*
 * Holds connection settings for IMAP, POP3 and SMTP mail access, plus carriers for a message, its
 * attachments and the outcome of a mail call. Each of the four parameter classes round-trips
 * through XML with a static Deserialize and an instance Serialize. Each of these methods builds a
 * fresh XmlSerializer for its own type. The three Bee classes also carry DataContract and
 * DataMember, so the data contract serializer can move them too. UcfeMailMessage groups sender,
 * recipients, body and a list of UcfeMailAttachment. MailerOperationResult has only a success
 * flag, an error text, two transient-error flags and a string, with no logic.
 */
namespace BelreVex.Cfe.Common.Mail
{
    #region BeeImap4MailReaderParameters
    /// <summary>
    /// Field initializers set the defaults, such as port 143 (the standard plain IMAP port), and
    /// XmlSerializer keeps them for any element missing from the XML because it runs the
    /// parameterless constructor first. The data contract serializer skips constructors and
    /// initializers, so on that path absent members come back as null or 0 instead.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class BeeImap4MailReaderParameters
    {
        public BeeImap4MailReaderParameters() { }

        private int _port = 143;
        private string _host = string.Empty;
        private string _username = string.Empty;
        private string _encryptedPassword = string.Empty;
        /// <summary>
        /// Authentication method and SSL protocol both start at the same Literales constant, so an
        /// object that never sets them serializes that value rather than an empty string.
        /// </summary>
        private string _authenticationMethod = Literales.Bien595;
        private string _sslProtocol = Literales.Bien595;
        private string _encryptedGmailRefreshTokenOauth = string.Empty;
        private string _encryptedMicrosoftRefreshTokenOauth = string.Empty;



        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// These auto-properties have no initializer: EnableSsl starts false and SeguridadConexion
        /// starts null, and null stays distinct from every value that can be set.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public bool EnableSsl { get; set; }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public SeguridadCorreo? SeguridadConexion { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string AuthenticationMethod
        {
            get { return _authenticationMethod; }
            set { _authenticationMethod = value; }
        }
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string SslProtocol
        {
            get { return _sslProtocol; }
            set { _sslProtocol = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string EncryptedGmailRefreshTokenOauth
        {
            get { return _encryptedGmailRefreshTokenOauth; }
            set { _encryptedGmailRefreshTokenOauth = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string EncryptedMicrosoftRefreshTokenOauth
        {
            get { return _encryptedMicrosoftRefreshTokenOauth; }
            set { _encryptedMicrosoftRefreshTokenOauth = value; }
        }


        /// <summary>
        /// Nothing is caught here, unlike CredencialesServicioWeb.Deserialize: XmlSerializer throws
        /// InvalidOperationException on malformed XML or a wrong root element, and StringReader
        /// rejects a null string.
        /// </summary>
        public static BeeImap4MailReaderParameters Deserialize(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeeImap4MailReaderParameters));

            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                return (BeeImap4MailReaderParameters)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The text is written through a StringWriter, whose encoding is UTF-16, so the XML
        /// declaration says utf-16. Deserialize reads it back through a StringReader, which ignores
        /// that declaration, so the round trip works; the declaration only matters if the string is
        /// later saved as bytes in another encoding.
        /// </summary>
        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeeImap4MailReaderParameters));

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            using (System.IO.StringWriter writer = new System.IO.StringWriter(sb))
            {
                serializer.Serialize(writer, this);

                return sb.ToString();
            }
        }
    }
    #endregion BeeImap4MailReaderParameters

    #region BeePop3MailReaderParameters
    /// <summary>
    /// POP3 settings use the same serialization pattern as the IMAP class, with default port 110,
    /// the standard plain POP3 port. There are no SslProtocol or OAuth token members, and
    /// XmlSerializer ignores unknown elements by default, so IMAP-style XML read here loses those
    /// values silently.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class BeePop3MailReaderParameters
    {
        public BeePop3MailReaderParameters() { }

        private int _port = 110;
        private string _host = string.Empty;
        private string _username = string.Empty;
        private string _encryptedPassword = string.Empty;
        private string _authenticationMethod = Literales.Bien595;

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]

        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public bool EnableSsl { get; set; }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public SeguridadCorreo? SeguridadConexion { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string AuthenticationMethod
        {
            get { return _authenticationMethod; }
            set { _authenticationMethod = value; }
        }

        /// <summary>
        /// Same contract as the IMAP Deserialize: failures propagate, and elements missing from the
        /// XML keep the constructor defaults.
        /// </summary>
        public static BeePop3MailReaderParameters Deserialize(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeePop3MailReaderParameters));

            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                return (BeePop3MailReaderParameters)serializer.Deserialize(reader);
            }
        }

        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeePop3MailReaderParameters));

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            using (System.IO.StringWriter writer = new System.IO.StringWriter(sb))
            {
                serializer.Serialize(writer, this);

                return sb.ToString();
            }
        }
    }
    #endregion BeePop3MailReaderParameters

    #region BeeSmtpMailerParameters
    /// <summary>
    /// SMTP sender settings default to port 25 and a 100000 ms timeout. Authenticate and EnableSsl
    /// start false, and SeguridadConexion starts null.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class BeeSmtpMailerParameters
    {
        public BeeSmtpMailerParameters() { }

        private int _port = 25;
        /// <summary>
        /// The timeout is held in milliseconds, so 100000 is 100 seconds; a value written as 30
        /// means 30 ms, not 30 seconds.
        /// </summary>
        private int _timeoutMs = 100000;
        private string _host = string.Empty;
        private string _username = string.Empty;
        private string _encryptedPassword = string.Empty;
        private string _encryptedGmailRefreshTokenOauth = string.Empty;
        private string _encryptedMicrosoftRefreshTokenOauth = string.Empty;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int TimeoutMs
        {
            get { return _timeoutMs; }
            set { _timeoutMs = value; }
        }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public bool EnableSsl { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public SeguridadCorreo? SeguridadConexion { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public bool Authenticate { get; set; }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string EncryptedGmailRefreshTokenOauth
        {
            get { return _encryptedGmailRefreshTokenOauth; }
            set { _encryptedGmailRefreshTokenOauth = value; }
        }

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string EncryptedMicrosoftRefreshTokenOauth
        {
            get { return _encryptedMicrosoftRefreshTokenOauth; }
            set { _encryptedMicrosoftRefreshTokenOauth = value; }
        }

        /// <summary>
        /// Same contract as the other Deserialize methods: exceptions reach the caller, and absent
        /// elements keep the defaults set by the field initializers.
        /// </summary>
        public static BeeSmtpMailerParameters Deserialize(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeeSmtpMailerParameters));

            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                return (BeeSmtpMailerParameters)serializer.Deserialize(reader);
            }
        }

        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BeeSmtpMailerParameters));

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            using (System.IO.StringWriter writer = new System.IO.StringWriter(sb))
            {
                serializer.Serialize(writer, this);

                return sb.ToString();
            }
        }
    }
    #endregion 

    #region MailerOperationResult

    /// <summary>
    /// A fresh instance reads as not Ok, with a null error text and both transient flags false,
    /// until whoever produces the result fills it in.
    /// </summary>
    public class MailerOperationResult
    {
        public MailerOperationResult() { }
        public bool Ok { get; set; }
        public string ErrorDescription { get; set; }
        public bool EsErrorTransitorio { get; set; }
        public bool EsErrorTransitorioGmail { get; set; }
        public string CambioRefreshToken { get; set; }
    }
    #endregion MailerOperationResult

    #region UcfeMailAttachment

    /// <summary>
    /// Content is a byte array held by reference, so changing that array after assigning it also
    /// changes the attachment.
    /// </summary>
    [System.Serializable]
    public class UcfeMailAttachment
    {
        public UcfeMailAttachment() { }
        public byte[] Content { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
    }

    #endregion UcfeMailAttachment

    #region UcfeMailMessage

    /// <summary>
    /// The Serializable attribute is for runtime formatter serialization; XmlSerializer cannot
    /// handle this class because it has no parameterless constructor.
    /// </summary>
    [System.Serializable]
    public class UcfeMailMessage
    {
        /// <summary>
        /// Both addresses are required, and an empty string also throws ArgumentNullException
        /// rather than ArgumentException. For example, passing "" as the first argument throws with
        /// parameter name "from".
        /// </summary>
        public UcfeMailMessage(string from, string to)
        {
            if (string.IsNullOrEmpty(from))
                throw new System.ArgumentNullException("from");

            if (string.IsNullOrEmpty(to))
                throw new System.ArgumentNullException("to");

            this.From = from;
            this.To = to;
        }

        /// <summary>
        /// From and To are set only by the constructor, so the non-empty rule holds for every
        /// constructed instance. Formatter deserialization restores fields without running the
        /// constructor, so it does not re-check them.
        /// </summary>
        public string From { get; private set; }

        public string To { get; private set; }

        public string Cc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool BodyIsHtml { get; set; }

        /// <summary>
        /// The list is never initialized here: it stays null unless the caller assigns one, so code
        /// that reads it has to treat null as no attachments.
        /// </summary>
        public System.Collections.Generic.List<UcfeMailAttachment> Attachments { get; set; }

        public override string ToString()
        {
            // A null Subject prints as "?", giving for example "From: a | To: b | Subject: ?". Cc,
            // Body and Attachments are left out of the text.
            return string.Format("From: {0} | To: {1} | Subject: {2}", this.From, this.To, this.Subject ?? "?");
        }
    }

    #endregion UcfeMailMessage

    #region BuiltinSmtpMailerParameters

    /// <summary>
    /// This class is XML-only, with no DataContract attributes. Host, Username and
    /// EncryptedPassword are auto-properties that start null rather than empty as in the Bee
    /// classes. Port 25 and TimeoutMs 100000 are the only non-zero defaults, and all three bools
    /// start false.
    /// </summary>
    public class BuiltinSmtpMailerParameters
    {
        public BuiltinSmtpMailerParameters() { }

        private int _port = 25;
        private int _timeoutMs = 100000;

        [System.Xml.Serialization.XmlElement]
        public string Host { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string Username { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string EncryptedPassword { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        [System.Xml.Serialization.XmlElement]
        public int TimeoutMs
        {
            get { return _timeoutMs; }
            set { _timeoutMs = value; }
        }

        [System.Xml.Serialization.XmlElement]
        public bool EnableSsl { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool Authenticate { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool UseDefaultCredentials { get; set; }

        /// <summary>
        /// Exceptions propagate as in the Bee classes, and elements missing from the XML keep the
        /// defaults from the field initializers.
        /// </summary>
        public static BuiltinSmtpMailerParameters Deserialize(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BuiltinSmtpMailerParameters));

            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                return (BuiltinSmtpMailerParameters)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The root element is named after the class, so the output of one class's Serialize fails
        /// another class's Deserialize with InvalidOperationException instead of being read across.
        /// </summary>
        public string Serialize()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BuiltinSmtpMailerParameters));

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            using (System.IO.StringWriter writer = new System.IO.StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }


    }

    #endregion BuiltinSmtpMailerParameters
}
