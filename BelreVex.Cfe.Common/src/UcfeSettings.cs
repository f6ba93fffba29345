/*
 * Holds the application's settings and reads them from or writes them to an XML file with
 * XmlSerializer. The constructor fills in defaults, mostly directories under a base folder, and
 * values found in the file then replace them. Four secrets (the main connection string, the
 * security connection string, the proxy password and ClaveRedis) are stored as Base64 Rijndael
 * ciphertext. XML-ignored wrapper properties decrypt them on first read and encrypt them on write,
 * using one shared key and IV. Deserialize also encrypts, in memory, connection strings that were
 * written to the file in plain text.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;

#endregion

namespace BelreVex.Cfe.Common
{
    public class UcfeSettings
    {
        /// <summary>
        /// The XML element named ConnectionString holds the encrypted Base64 text; the plain value
        /// is read and written through the ConnectionString property.
        /// </summary>
        [XmlElement(ElementName = "ConnectionString")]
        public string EncryptedConnectionString { get; set; }
        [XmlElement]
        public int QueryTimeout { get; set; }
        [XmlElement]
        public string ConfigDirectory { get; set; }
        [XmlElement]
        public bool ReloadAppOnChanges { get; set; }
        [XmlElement]
        public bool UseSharedBaseDirectory { get; set; }
        [XmlElement]
        public string LoggerFactoryTypeName { get; set; }
        [XmlElement]
        public string LoggerRendererTypeName { get; set; }
        [XmlElement]
        public string WorkingFolder { get; set; }
        [XmlElement]
        public string SobresDgiSaveDirectory { get; set; }
        [XmlElement]
        public string SobresReceptoresSaveDirectory { get; set; }
        [XmlElement]
        public string Domain { get; set; }
        /// <summary>
        /// Name and namespace of the SOAP header that carries the session key (as the WCF clients
        /// write it: WcfAddSessionKeyMessageInspector).
        /// </summary>
        [XmlElement]
        public string HeaderKeySecurity { get; set; } = "SessionKey";
        [XmlElement]
        public string HeaderKeyValue { get; set; } = "tns";
        [XmlElement]
        public string LoggerName { get; set; }
        [XmlElement]
        public int FileSystemChangesProcessingInMs { get; set; }
        [XmlElement]
        public string ServicesFactoryTypeName { get; set; }
        [XmlElement]
        public string DalFactoryTypeName { get; set; }
        [XmlElement]
        public string ServiceInstanceName { get; set; }
        [XmlElement]
        public string SchemasDirectory { get; set; }
        /// <summary>
        /// Public field, not a property; XmlSerializer still writes it as an element.
        /// </summary>
        [XmlElement]
        public string UcfeSettingsVersion;

        [XmlElement]
        public bool UseProxy { get; set; }
        [XmlElement]
        public AuthenticationSchemes? ProxyAuthenticationSchemes { get; set; }
        [XmlElement]
        public bool ProxyBypassLocalAddress { get; set; }
        [XmlElement]
        public bool ProxyUseGlobalSettings { get; set; }
        [XmlElement]
        public string ProxyGlobalUri { get; set; }
        [XmlElement]
        public string ProxyGlobalUser { get; set; }
        /// <summary>
        /// Ciphertext only; use ProxyGlobalPassword for the plain value.
        /// </summary>
        [XmlElement(ElementName = "ProxyGlobalPassword")]
        public string ProxyGlobalPasswordEncrypted { get; set; }
        [XmlElement]
        public string ProxyCustomUri { get; set; }

        [XmlElement]
        public string RepImpresasDirectory { get; set; }
        [XmlElement]
        public string BatchDirectory { get; set; }
        [XmlElement]
        public string CertificadosDirectory { get; set; }
        [XmlElement]
        public string ExportXmlDirectory { get; set; }
        [XmlElement]
        public string ExportExcelDirectory { get; set; }

        /// <summary>
        /// Because XmlElement is on an array, each item becomes its own ContenedoresCylarix
        /// element, with no wrapping element.
        /// </summary>
        [XmlElement]
        public ContenedorCylarix[] ContenedoresCylarix { get; set; }
        [XmlElement]
        public string IdentificadorInstalacion { get; set; }

        [XmlElement]
        public bool HabilitarIntegracionRedis { get; set; }
        [XmlElement]
        public string CadenaConexionRedis { get; set; }

        /// <summary>
        /// Ciphertext only; ClaveRedis gives the plain value.
        /// </summary>
        [XmlElement(ElementName = "ClaveRedis")]
        public string ClaveEncriptadaRedis { get; set; }

        [XmlElement]
        public bool SeguridadDelegada { get; set; }

        /// <summary>
        /// Ciphertext only; SecurityConnectionString decrypts it.
        /// </summary>
        [XmlElement(ElementName = "SecurityConnectionString")]
        public string EncryptedSecurityConnectionString { get; set; }

        [XmlElement] 
        public int MinThreadsDgiSender { get; set; }

        [XmlElement] 
        public int MaxThreadsDgiSender { get; set; }

        [XmlElement]
        public int MinThreadsXmlSchemaSet { get; set; }

        [XmlElement]
        public int MaxThreadsXmlSchemaSet { get; set; }

        // Media type and charset of the messages to a receiving company's web service
        // (012 EmisorReceptorWebServices' WsseStrippingBindingElement).
        [XmlElement]
        public string DteReceptNamespace { get; set; }

        [XmlElement]
        public WcfBindingInfo EmisorRecpWsWcfBindingInfo { get; set; }

        /// <summary>
        /// XmlSerializer calls this constructor before it applies the file's elements, so any
        /// element missing from the file keeps the default set here.
        /// </summary>
        public UcfeSettings()
        {
            string baseDirectory;
            // In a web request the app domain's base directory is used as it is; otherwise the
            // folder one level above the executing assembly is used.
            if (HttpContext.Current != null)
                baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            else
            {
                // Location can be empty for an assembly with no file path; GetDirectoryName then
                // gives an empty or null result and the app domain folder is used instead.
                baseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (string.IsNullOrEmpty(baseDirectory))
                    baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

                // A trailing backslash is needed so that the appended "..\" is a step up from this
                // folder and does not join onto its last name.
                if (!baseDirectory.EndsWith("\\"))
                    baseDirectory += "\\";

                // Example: assembly in C:\App\bin gives "C:\App\bin\..\", which GetFullPath
                // resolves to C:\App\, so ConfigDirectory becomes C:\App\Config\.
                baseDirectory = Path.GetFullPath(baseDirectory + @"..\");
            }

            ConfigDirectory = Path.Combine(baseDirectory, @"Config\");
            UseSharedBaseDirectory = true;

            LoggerFactoryTypeName = "BelreVex.Cfe.Common.Log4NetLogger.LoggerFactory";

            LoggerRendererTypeName = "BelreVex.Cfe.Common.Log4NetLogger.LoggerFactory";

            // A fixed path, not built from baseDirectory.
            WorkingFolder = @"C:\temp";
            SobresDgiSaveDirectory = Path.Combine(baseDirectory, @"Sobres\Dgi\");
            SobresReceptoresSaveDirectory = Path.Combine(baseDirectory, @"Sobres\Receptores\");
            Domain = "Dgi.ServNegocios";

            FileSystemChangesProcessingInMs = 5000;

            ServicesFactoryTypeName = "BelreVex.Cfe.Server.ServicesFactory";

            DalFactoryTypeName = "BelreVex.Cfe.Server.DalFactory";

            SchemasDirectory = Path.Combine(baseDirectory, @"Config\XmlSchemas");
            UcfeSettingsVersion = "3";
            QueryTimeout = 300;

            UseProxy = false;

            RepImpresasDirectory = Path.Combine(baseDirectory, @"Config\RepImpresas");
            BatchDirectory = Path.Combine(baseDirectory, @"Sobres\Batch");
            CertificadosDirectory = Path.Combine(baseDirectory, @"Config\Certificados");
            // A new value is made on every construction, so an installation keeps one identifier
            // only if the file stores it.
            IdentificadorInstalacion = System.Guid.NewGuid().ToString();
            ExportXmlDirectory = Path.Combine(baseDirectory, @"Sobres\Exports\ToXml");
            ExportExcelDirectory = Path.Combine(baseDirectory, @"Sobres\Exports\ToExcel");

            // The DgiSender and XmlSchemaSet thread settings each default to a range starting at
            // 1.
            MinThreadsDgiSender = 1;
            MaxThreadsDgiSender = 24;

            MinThreadsXmlSchemaSet = 1;
            MaxThreadsXmlSchemaSet = 16;

            DteReceptNamespace = "text/xml";
            EmisorRecpWsWcfBindingInfo = new WcfBindingInfo { ContentType = "utf-8" };
        }

        #region ConnectionString

        /// <summary>
        /// 16 bytes, the IV for Rijndael's default 128-bit block; it is used with Guid for every
        /// encrypted value in this class.
        /// </summary>
        static readonly byte[] Vee =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// 32 bytes, so CreateEncryptor and CreateDecryptor use a 256-bit key.
        /// </summary>
        static readonly byte[] Guid =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Reading decrypts EncryptedConnectionString once and caches the result. Writing encrypts
        /// the value and caches it. After a non-empty value is cached, changes made only to
        /// EncryptedConnectionString are not seen. An empty cached value is decrypted again on
        /// every read.
        /// </summary>
        [XmlIgnore]
        public string ConnectionString
        {
            get
            {
                if (_mConnectionString == null || (_mConnectionString != null && _mConnectionString.Length == 0))
                    _mConnectionString = DecryptStringFromBase64(EncryptedConnectionString);
                return _mConnectionString;
            }
            set
            {
                // EncryptStringToBase64 calls ToCharArray on the value, so assigning null throws
                // NullReferenceException.
                EncryptedConnectionString = EncryptStringToBase64(value);
                _mConnectionString = value;
            }
        }

        /// <summary>
        /// Holds the plain text for ConnectionString; XmlIgnore keeps it out of the file.
        /// </summary>
        [NonSerialized] [XmlIgnore] private string _mConnectionString;

        /// <summary>
        /// Returns null for null or empty input. Bad Base64 throws FormatException, and a wrong key
        /// or damaged data usually fails the padding check with CryptographicException. The output
        /// buffer has the length of the ciphertext, which is always longer than the padded plain
        /// text, so its unused tail stays zero. Example: 20 plain bytes are stored as 32, so the
        /// last 12 bytes of the buffer are zero.
        /// </summary>
        private static IEnumerable<byte> DecodeBase64String(string strEntrada)
        {
            if (string.IsNullOrEmpty(strEntrada)) return null;
            var lArray = Convert.FromBase64String(strEntrada);
            var lSalida = new byte[lArray.Length];
            var lDes = new RijndaelManaged();
            var lMemStream = new MemoryStream(lArray);
            var lCstream = new CryptoStream(lMemStream, lDes.CreateDecryptor(Guid, Vee), CryptoStreamMode.Read);

            try
            {
                // A CryptoStream may hand back fewer bytes than asked for: read until it ends.
                int leidos, total = 0;
                // Read returns 0 at the end of the decrypted data, which ends the loop.
                while ((leidos = lCstream.Read(lSalida, total, lSalida.Length - total)) > 0)
                    total += leidos;
            }
            finally
            {
                lMemStream.Close();
                lCstream.Close();
            }
            return lSalida;
        }
            
        /// <summary>
        /// Gives string.Empty, not null, when there is nothing to decrypt. The plain text is cut at
        /// the first zero byte, which drops the zero tail left by DecodeBase64String; a secret that
        /// contains a NUL character comes back cut short.
        /// </summary>
        private static string DecryptStringFromBase64(string strEntrada)
        {
            if (string.IsNullOrEmpty(strEntrada)) return string.Empty;
            var lson = DecodeBase64String(strEntrada);
            if (lson == null) return string.Empty;

            var lStrP = new List<byte>();

            foreach (var b in lson)
            {
                if (b == 0x00) break;
                lStrP.Add(b);
            }

            return Encoding.UTF8.GetString(lStrP.ToArray());
        }

        /// <summary>
        /// Despite its name, this encrypts raw bytes and returns the ciphertext as Base64.
        /// </summary>
        private static string EncryptBase64ToString(byte[] scriptBytes)
        {
            byte[] lSalida;
            var lMemStream = new MemoryStream();
            var lDes = new RijndaelManaged();
            var lCstream = new CryptoStream(lMemStream,
                lDes.CreateEncryptor(Guid, Vee),
                CryptoStreamMode.Write);

            try
            {
                lCstream.Write(scriptBytes, 0, scriptBytes.Length);
                // FlushFinalBlock pads and writes the last block; without it ToArray would lack
                // that block. Example: 20 bytes become 32 bytes of ciphertext, which is 44 Base64
                // characters.
                lCstream.FlushFinalBlock();
                lSalida = lMemStream.ToArray();
            }
            finally
            {
                lMemStream.Close();
                lCstream.Close();
            }

            return Convert.ToBase64String(lSalida);
        }

        /// <summary>
        /// Turns the text into UTF-8 bytes, which DecryptStringFromBase64 decodes back the same
        /// way.
        /// </summary>
        private static string EncryptStringToBase64(string strEntrada)
        {
            return EncryptBase64ToString(Encoding.UTF8.GetBytes(strEntrada.ToCharArray()));
        }

        #endregion

        /// <summary>
        /// With no file, the defaults are returned and nothing is written to disk.
        /// </summary>
        public static UcfeSettings Deserialize(string filePath)
        {
            if (!File.Exists(filePath)) return new UcfeSettings();

            var sr = new XmlSerializer(typeof (UcfeSettings));
            var fs = new StreamReader(filePath);
            var retVal = (UcfeSettings) sr.Deserialize(fs);
            fs.Close();

            // A stored value that contains "data source" or "server", in any case, is taken as a
            // plain connection string and encrypted in memory. The file is rewritten only if
            // Serialize is called afterwards. The proxy password and ClaveRedis get no such
            // conversion.
            if (!string.IsNullOrEmpty(retVal.EncryptedConnectionString) && (retVal.EncryptedConnectionString.ToLower().IndexOf("data source", StringComparison.Ordinal) >= 0 ||
                retVal.EncryptedConnectionString.ToLower().IndexOf("server", StringComparison.Ordinal) >= 0))
                retVal.EncryptedConnectionString = EncryptStringToBase64(retVal.EncryptedConnectionString);

            if (!string.IsNullOrEmpty(retVal.EncryptedSecurityConnectionString) && (retVal.EncryptedSecurityConnectionString.ToLower().IndexOf("data source", StringComparison.Ordinal) >= 0 ||
                retVal.EncryptedSecurityConnectionString.ToLower().IndexOf("server", StringComparison.Ordinal) >= 0))
                retVal.EncryptedSecurityConnectionString = EncryptStringToBase64(retVal.EncryptedSecurityConnectionString);

            return retVal;
        }

        #region ProxyGlobalPassword

        /// <summary>
        /// Holds the plain text for ProxyGlobalPassword; it is cached and refreshed the same way as
        /// _mConnectionString.
        /// </summary>
        [NonSerialized] [XmlIgnore] private string _mProxyGlobalPassword;

        [XmlIgnore]
        public string ProxyGlobalPassword
        {
            get
            {
                if (_mProxyGlobalPassword == null || (_mProxyGlobalPassword != null && _mProxyGlobalPassword.Length == 0))
                    _mProxyGlobalPassword = DecryptStringFromBase64(ProxyGlobalPasswordEncrypted);

                return _mProxyGlobalPassword;
            }
            set
            {
                ProxyGlobalPasswordEncrypted = EncryptStringToBase64(value);
                _mProxyGlobalPassword = value;
            }
        }

        #endregion

        /// <summary>
        /// Only the encrypted forms reach the file, because the plain-text properties are
        /// XmlIgnore; StreamWriter replaces any file already at filePath.
        /// </summary>
        public void Serialize(string filePath)
        {
            var sw = new XmlSerializer(typeof (UcfeSettings));
            using (var fs = new StreamWriter(filePath))
            {
                sw.Serialize(fs, this);
                fs.Close();
            }
        }

        #region Redis

        /// <summary>
        /// Holds the plain text for ClaveRedis.
        /// </summary>
        [NonSerialized] [XmlIgnore] private string _mPasswordRedis;

        /// <summary>
        /// Same lazy decrypt and encrypt-on-set pattern as ConnectionString, backed by
        /// ClaveEncriptadaRedis; assigning null throws.
        /// </summary>
        [XmlIgnore]
        public string ClaveRedis
        {
            get
            {
                if (_mPasswordRedis == null || (_mPasswordRedis != null && _mPasswordRedis.Length == 0))
                    _mPasswordRedis = DecryptStringFromBase64(ClaveEncriptadaRedis);
                return _mPasswordRedis;
            }
            set
            {
                ClaveEncriptadaRedis = EncryptStringToBase64(value);
                _mPasswordRedis = value;
            }
        }

        #endregion

        #region Security

        /// <summary>
        /// Holds the plain text for SecurityConnectionString.
        /// </summary>
        [NonSerialized] [XmlIgnore] private string _mConexionSeguridad;

        /// <summary>
        /// Decrypts EncryptedSecurityConnectionString on first read and encrypts on write, like
        /// ConnectionString; assigning null throws.
        /// </summary>
        [XmlIgnore]
        public string SecurityConnectionString
        {
            get
            {
                if (_mConexionSeguridad == null || (_mConexionSeguridad != null && _mConexionSeguridad.Length == 0))
                    _mConexionSeguridad = DecryptStringFromBase64(EncryptedSecurityConnectionString);

                return _mConexionSeguridad;
            }
            set
            {
                EncryptedSecurityConnectionString = EncryptStringToBase64(value);
                _mConexionSeguridad = value;
            }
        }

        #endregion
    }
}
