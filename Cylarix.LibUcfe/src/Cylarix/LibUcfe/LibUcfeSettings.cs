/*
 * Holds the service's persisted settings in one object mapped by XmlSerializer: the constructor
 * sets defaults, Load reads them from a file and Save writes them back. Secret strings such as
 * connection strings, terminals and the proxy password are stored as Base64 Rijndael ciphertext in
 * public fields. Plain-text properties decrypt those fields lazily and cache the result, and every
 * one of them shares one static key and IV. A group of CFE service parameters is copied to and
 * from ConfiguracionPosCfe: the constructor seeds them, ObtenerConfiguracionPosCfe exports them
 * and CopyFromPosCfe imports them. FindCustomPosCfe finds a per-terminal override by terminal and
 * password, parses it and lays this object's host and timing values over it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;

using Cylarix.LibUcfe.Entities;
using Trx.Utilities.Dom2Obj;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LibUcfeServiceUpdater")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LibUcfeService")]

namespace Cylarix.LibUcfe
{
    /// <summary>
    /// XmlSerializer writes every public field and property marked XmlElement, and skips the
    /// XmlIgnore ones. Each plain-text secret is XmlIgnore, while its encrypted twin is the one
    /// serialized, using the element name that the plain property would have had.
    /// </summary>
    public class LibUcfeSettings
    {
        /// <summary>
        /// XmlSerializer calls this constructor before it fills fields from the file, so any
        /// element missing from the file keeps the value set here. The call to
        /// CopiarConfiguracionPredeterminada comes last, so it overwrites the initializers on
        /// RequiereClaveCertificado and GuardarCopiaXmlEnFileSystem.
        /// </summary>
        public LibUcfeSettings()
        {
            UcfeSettingsVersion = "2.13.375+UCFE20130620000001";
            QueryTimeout = 300;
            PrintingTimeout = 2000;

            LoggerFactoryTypeName = "Cylarix.LibUcfe.Utils.Logger.LogFactory, UcfeFramework";
            LoggerRendererTypeName = "Cylarix.LibUcfe.Trace.UcfeEx, UcfeFramework";

            WorkingFolder = "c:\\UCFE";
            Domain = "cylarix-ucfe";

            ListeningPort = 0;
            ListeningInterface = string.Empty;

            DefaultQrImageInPixels = 120;

            SqlInboxDatabaseReadPollInMs = 5 * 1000;
            MySqlInboxDatabaseReadPollInMs = 5 * 1000;

            FileInboxWorkingFolder = "c:\\UCFE";
            FileInboxRequestFolderName = "File_Request";
            FileInboxResponseFolderName = "File_Response";
            FileInboxTemporaryFolderName = "File_InProgress";
            FileInboxErrorFolderName = "File_Error";
            FileInboxRequestWildcard = "*.txt";

            WsInboxUrl = "http://localhost/WebServiceCfeServer/CfeServer.asmx";

            MySqlInboxConnectionString = string.Empty;

            Pos2000ListeningPort = 0;
            Pos2000ListeningInterface = string.Empty;

            UseProxy = false;
            QrImageFormat = QrImageFormat.Bmp;

            PrintingServiceDir1 = "c:\\UCFE";
            PrintingServiceDir2 = "h:\\Ucfe";

            DepurationCfeDays = 30;
            DepurationCfeFileWeeks = 52;
            DepurationXmlDays = 7;
            MaxLogs = 10;
            SizeLogs = 10240;

            CopiarConfiguracionPredeterminada();
        }

        [XmlElement]
        public int ListeningPort;
        [XmlElement]
        public string ListeningInterface;

        #region Configuracion Forentes

        /// <summary>
        /// Every encrypt and decrypt call uses this same key, so changing it makes every previously
        /// saved encrypted element undecodable. Its UTF-8 byte count must be a key size that
        /// Rijndael accepts, or CreateEncryptor and CreateDecryptor throw.
        /// </summary>
        private static readonly byte[] cKeyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");
        /// <summary>
        /// The IV has 16 bytes, which matches Rijndael's default 128-bit block. Every value uses
        /// this same IV, so the same text always encrypts to the same Base64 string.
        /// </summary>
        private static readonly byte[] IV = { 104, 221, 19, 60, 81, 241, 32, 163, 164, 232, 243, 58, 218, 49, 54, 52 };

        [XmlIgnore]
        private string _ConnectionString;
        [XmlIgnore]
        public string ConnectionString
        {
            get
            {
                // The getter decrypts only while the cache is null or empty. After Load the cache
                // starts null, so the first read decodes the serialized field. If the stored value
                // decrypts to empty text, decryption runs again on every read.
                if (_ConnectionString == null || (_ConnectionString != null && _ConnectionString.Length == 0))
                    _ConnectionString = DecryptToString(EncryptedConnectionString);
                return _ConnectionString;
            }
            set
            {
                // The value is encrypted before either field is assigned, so a null value throws
                // inside EncryptString and neither field changes. Assign through this property
                // rather than the encrypted field, or the cached plain text goes stale.
                EncryptedConnectionString = EncryptString(value);
                _ConnectionString = value;
            }
        }

        /// <summary>
        /// The constructor's version string stays unless the loaded file contains this element, in
        /// which case the file's value wins.
        /// </summary>
        [XmlElement]
        public string UcfeSettingsVersion;

        /// <summary>
        /// Usually holds Base64 ciphertext. Load also accepts plain text here that contains
        /// "&lt;connections" and encrypts it in memory.
        /// </summary>
        [XmlElement("ConnectionString")]
        public string EncryptedConnectionString;

        [XmlIgnore]
        private string _Terminals;
        [XmlIgnore]
        public string Terminals
        {
            get
            {
                // Uses the same lazy decrypt-and-cache rule as ConnectionString.
                if (_Terminals == null || (_Terminals != null && _Terminals.Length == 0))
                    _Terminals = DecryptToString(EncryptedTerminals);
                return _Terminals;
            }
            set
            {
                EncryptedTerminals = EncryptString(value);
                _Terminals = value;
            }
        }

        /// <summary>
        /// Load does not run the plain-text check on this element, so it must already be Base64
        /// ciphertext; otherwise Convert.FromBase64String throws when Terminals is first read.
        /// </summary>
        [XmlElement("Terminals")]
        public string EncryptedTerminals;

        #endregion Configuracion Forentes

        [XmlElement]
        public string LoggerFactoryTypeName;
        [XmlElement]
        public string LoggerRendererTypeName;
        [XmlElement]
        public int QueryTimeout;
        [XmlElement]
        public string ConfigFile;
        [XmlElement]
        public string WorkingFolder;
        [XmlElement]
        public string Domain;
        [XmlElement]
        public string LoggerName;
        [XmlElement]
        public string ServiceInstanceName;
        [XmlElement]
        public bool EnableSqlServerInbox;
        [XmlElement]
        public bool EnableMySqlInbox;
        [XmlElement]
        public int DefaultQrImageInPixels;

        [XmlIgnore]
        private string _SqlInboxConnectionString;
        [XmlIgnore]
        public string SqlInboxConnectionString
        {
            get
            {
                // Uses the same lazy decrypt-and-cache rule as ConnectionString, reading from
                // SqlInboxEncryptedConnectionString.
                if (_SqlInboxConnectionString == null || (_SqlInboxConnectionString != null && _SqlInboxConnectionString.Length == 0))
                    _SqlInboxConnectionString = DecryptToString(SqlInboxEncryptedConnectionString);
                return _SqlInboxConnectionString;
            }
            set
            {
                SqlInboxEncryptedConnectionString = EncryptString(value);
                _SqlInboxConnectionString = value;
            }
        }

        [XmlIgnore]
        private string _MySqlInboxConnectionString;
        [XmlIgnore]
        public string MySqlInboxConnectionString
        {
            get
            {
                // Uses the same cache rule. The constructor sets this property to an empty string,
                // which runs EncryptString(""), so even the default leaves a non-empty Base64
                // value in MySqlInboxEncryptedConnectionString.
                if (_MySqlInboxConnectionString == null || (_MySqlInboxConnectionString != null && _MySqlInboxConnectionString.Length == 0))
                    _MySqlInboxConnectionString = DecryptToString(MySqlInboxEncryptedConnectionString);
                return _MySqlInboxConnectionString;
            }
            set
            {
                MySqlInboxEncryptedConnectionString = EncryptString(value);
                _MySqlInboxConnectionString = value;
            }
        }

        [XmlElement]
        public int PrintingTimeout;
        [XmlElement]
        public int DepurationXmlDays;
        [XmlElement]
        public int DepurationCfeDays;
        [XmlElement]
        public int DepurationCfeFileWeeks;
        [XmlElement]
        public bool EnableDepuration;

        /// <summary>
        /// Load also accepts plain text here that contains "&lt;connections", the same as the main
        /// ConnectionString element.
        /// </summary>
        [XmlElement("SqlInboxConnectionString")]
        public string SqlInboxEncryptedConnectionString;

        /// <summary>
        /// Load does not re-encrypt this element, so a hand-edited plain value here reaches
        /// Convert.FromBase64String and throws when MySqlInboxConnectionString is read.
        /// </summary>
        [XmlElement("MySqlInboxConnectionString")]
        public string MySqlInboxEncryptedConnectionString;

        [XmlElement]
        public int SqlInboxDatabaseReadPollInMs;
        [XmlElement]
        public bool SqlInboxUseIncomingCfeInTxtFormat;
        [XmlElement]
        public bool SqlInboxPassthrough;

        [XmlElement]
        public int MySqlInboxDatabaseReadPollInMs;
        [XmlElement]
        public bool MySqlInboxUseIncomingCfeInTxtFormat;
        [XmlElement]
        public bool MySqlInboxPassthrough;

        [XmlElement]
        public bool EnableFileInbox;
        [XmlElement]
        public bool FileInboxUseIncomingCfeInTxtFormat;
        [XmlElement]
        public bool FileInboxPassthrough;
        [XmlElement]
        public string FileInboxWorkingFolder;
        [XmlElement]
        public string FileInboxTemporaryFolderName;
        [XmlElement]
        public string FileInboxResponseFolderName;
        [XmlElement]
        public string FileInboxErrorFolderName;
        [XmlElement]
        public string FileInboxRequestFolderName;
        [XmlElement]
        public string FileInboxRequestWildcard;

        [XmlElement]
        public bool EnableWsInbox;

        [XmlElement]
        public bool WsInboxUseIncomingCfeInTxtFormat;
        [XmlElement]
        public bool WsInboxPassthrough;
        [XmlElement]
        public bool WsInboxCompatibilityLtGt;
        [XmlElement]
        public string WsInboxUrl;

        [XmlElement]
        public bool EnablePrinting;

        [XmlElement]
        public string PrintingServiceDir1;
        [XmlElement]
        public string PrintingServiceDir2;

        [XmlElement]
        public int Pos2000ListeningPort;
        [XmlElement]
        public string Pos2000ListeningInterface;

        [XmlIgnore]
        private string _ProxyPassword;
        [XmlIgnore]
        public string ProxyGlobalPassword
        {
            get
            {
                // Uses the same lazy decrypt-and-cache rule, backed by
                // ProxyGlobalPasswordEncrypted.
                if (_ProxyPassword == null || (_ProxyPassword != null && _ProxyPassword.Length == 0))
                    _ProxyPassword = DecryptToString(ProxyGlobalPasswordEncrypted);
                return _ProxyPassword;
            }
            set
            {
                ProxyGlobalPasswordEncrypted = EncryptString(value);
                _ProxyPassword = value;
            }
        }

        [XmlElement]
        public bool UseProxy;
        [XmlElement]
        public AuthenticationSchemes? ProxyAuthenticationSchemes;
        [XmlElement]
        public bool ProxyBypassLocalAddress;
        [XmlElement]
        public bool ProxyUseGlobalSettings;
        [XmlElement]
        public string ProxyGlobalUri;
        [XmlElement]
        public string ProxyGlobalUser;
        [XmlElement]
        public int MaxLogs;
        [XmlElement]
        public int SizeLogs;
        /// <summary>
        /// The proxy password is serialized only in encrypted form, under the element name
        /// ProxyGlobalPassword.
        /// </summary>
        [XmlElement("ProxyGlobalPassword")]
        public string ProxyGlobalPasswordEncrypted;

        [XmlElement]
        public string ProxyCustomUri;
        [XmlElement]
        public QrImageFormat QrImageFormat;

        /// <summary>
        /// Returns null for null or empty input, and also when decryption produces zero bytes. That
        /// happens for an encrypted empty string, whose ciphertext is a single 16-byte padding
        /// block. Text that is not Base64 makes FromBase64String throw, and a wrong key or
        /// corrupted data makes the CryptoStream read throw; both exceptions reach the caller.
        /// </summary>
        internal static byte[] DecryptToBytes(string strEnd1)
        {
            if (string.IsNullOrEmpty(strEnd1))
                return null;

            // declare the array to hold the ciphertext
            byte[] array = System.Convert.FromBase64String(strEnd1);
            // Plaintext is never longer than its ciphertext, so a buffer of the ciphertext's
            // length is large enough; the count that Read returns gives the real length.
            byte[] resultArray = new byte[array.Length];

            // RijndaelManaged defaults to CBC mode with PKCS7 padding, which must match what
            // EncryptToBase64 used.
            RijndaelManaged rijAlg = new RijndaelManaged();

            // Create a memory stream and decrypt the data with the specified key and IV.
            MemoryStream msDecrypt = new MemoryStream(array);
            CryptoStream csDecryptStream = new CryptoStream(msDecrypt, rijAlg.CreateDecryptor(cKeyArray, IV), CryptoStreamMode.Read);

            // the returned value REALLY is going to be the number of bytes read.
            try
            {
                // For "pw" the ciphertext is 16 bytes, so the buffer has 16 bytes; Read strips the
                // padding and returns 2.
                int count = csDecryptStream.Read(resultArray, 0, resultArray.Length);
                if (count == 0)
                    return null;
                // This copies only the count bytes actually decrypted, so the trailing zeros of
                // the oversized buffer are not returned.
                MemoryStream msArray = new MemoryStream(resultArray, 0, count);
                return msArray.ToArray();
            }
            finally
            {
                // The finally block closes both streams whether Read succeeds or throws.
                msDecrypt.Close();
                csDecryptStream.Close();
            }
        }

        /// <summary>
        /// HostUcfe through TimeOutEnvioCfeCola form the service-level group. The constructor seeds
        /// it from ConfiguracionPosCfe defaults, CopyFromPosCfe skips it when pSoloParametrosCfe is
        /// true, and FindCustomPosCfe forces it onto every per-terminal configuration.
        /// </summary>
        [XmlElement]
        public string HostUcfe
        {
            get;
            set;
        }

        [XmlElement]
        public bool HostUcfeEsBandejaWebService
        {
            get;
            set;
        }

        [XmlElement]
        public int? PuertoUcfe
        {
            get;
            set;
        }

        [XmlElement]
        public string CarpetaDeTrabajo
        {
            get;
            set;
        }

        [XmlElement]
        public string UrlPublicacionDgi
        {
            get;
            set;
        }

        [XmlElement]
        public int IntervaloReporteEstado
        {
            get;
            set;
        }

        [XmlElement]
        public int IntervaloProcesamientoCfePendientes
        {
            get;
            set;
        }

        [XmlElement]
        public int RangosCaeIntervaloChequeo
        {
            get;
            set;
        }

        [XmlElement]
        public int TimeOutEnvioCfeUsuario
        {
            get;
            set;
        }

        [XmlElement]
        public int TimeOutEnvioCfeCola
        {
            get;
            set;
        }

        /// <summary>
        /// Of the RangoReservaMinima values, the constructor sets only 101, 102, 111 and 112 (to
        /// 1000, 200, 200 and 50); the rest start at 0 unless the file or CopyFromPosCfe supplies
        /// them.
        /// </summary>
        [XmlElement]
        public int RangoReservaMinima101
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima102
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima103
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima111
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima112
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima113
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima181
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima182
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima121
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima122
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima123
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima124
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima131
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima132
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima133
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima141
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima142
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima143
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima151
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima152
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinima153
        {
            get;
            set;
        }

        /// <summary>
        /// Controls whether ObtenerConfiguracionPosCfe exports RangoReservaMinimaUnico.
        /// CopyFromPosCfe sets it to true only when the imported value is greater than zero.
        /// </summary>
        [XmlElement]
        public bool RangoReservaMinimaUnicoAsignado
        {
            get;
            set;
        }

        [XmlElement]
        public int RangoReservaMinimaUnico
        {
            get;
            set;
        }

        [XmlElement]
        public string UriCertificado
        {
            get;
            set;
        }

        /// <summary>
        /// This initializer runs first, but the constructor then replaces it with
        /// ConfiguracionPosCfe's value. The true value remains only as the default seen during
        /// construction.
        /// </summary>
        [XmlElement]
        public bool RequiereClaveCertificado
        {
            get;
            set;
        } = true;

        [XmlElement]
        public string UriCertificadoAlternativo
        {
            get;
            set;
        }

        [XmlElement]
        public string FechaCertificadoAlternativo
        {
            get;
            set;
        }

        /// <summary>
        /// Like RequiereClaveCertificado, this true default is overwritten by
        /// CopiarConfiguracionPredeterminada.
        /// </summary>
        [XmlElement]
        public bool GuardarCopiaXmlEnFileSystem
        {
            get;
            set;
        } = true;

        [XmlElement]
        public string UpdateTimeFrom { get; set; }
        [XmlElement]
        public string UpdateTimeTo { get; set; }

        [XmlElement]
        public bool? EliminarUcfeCliente { get; set; }

        /// <summary>
        /// Converts the result of DecryptToBytes to text, and returns an empty string rather than
        /// null for null, empty or zero-length results. The getters then cache that empty string
        /// and decrypt again on the next read.
        /// </summary>
        internal static string DecryptToString(string strEnd1)
        {
            if (string.IsNullOrEmpty(strEnd1))
                return string.Empty;

            // Get decrypted array of clearBytes
            // null return corrupts the settings
            byte[] bytes = DecryptToBytes(strEnd1);
            if (bytes == null)
                return string.Empty;

            // The bytes are decoded as UTF-8. Text is cut at the first zero byte, so anything after an
            // embedded zero is dropped.
            // stop at the first nul
            int length = Array.IndexOf(bytes, (byte)0);
            if (length < 0)
                length = bytes.Length;
            // Decrypted bytes 'a','b',0,'c' give index 2, so the method returns "ab".
            return Encoding.UTF8.GetString(bytes, 0, length);
        }

        /// <summary>
        /// Encrypts the bytes with the shared key and IV and Base64-encodes the result. PKCS7
        /// padding rounds the output up to the next 16-byte multiple, so 20 input bytes become 32
        /// ciphertext bytes and 44 Base64 characters, and 0 bytes become one 16-byte block.
        /// </summary>
        internal static string EncryptToBase64(byte[] clearBytes)
        {
            byte[] encrypted;

        // Create a memory stream
            MemoryStream msEncrypt = new MemoryStream();

            // Create an RijndaelManaged object
            // with the specified key and IV.
            RijndaelManaged rijAlg = new RijndaelManaged { Key = cKeyArray, IV = IV };

            // Create a CryptoStream using the memory stream
            CryptoStream csEncryptStream = new CryptoStream(msEncrypt, rijAlg.CreateEncryptor(cKeyArray, IV), CryptoStreamMode.Write);

            // write the encrypted data to the stream.
        try
        {
            csEncryptStream.Write(clearBytes, 0, clearBytes.Length);
            // FlushFinalBlock writes the padded last block into msEncrypt. Calling ToArray before
            // it would leave the final block out, and decryption would then fail.
            csEncryptStream.FlushFinalBlock();
            encrypted = msEncrypt.ToArray();
        }
        finally
        {
            // close the streams
            msEncrypt.Close();
            csEncryptStream.Close();
        }

        return System.Convert.ToBase64String(encrypted);       
        }

        /// <summary>
        /// Encodes the text as UTF-8 before encrypting, which matches the UTF-8 decoding in
        /// DecryptToString. A null argument throws at ToCharArray.
        /// </summary>
        internal static string EncryptString(string pstrString) => EncryptToBase64(System.Text.Encoding.UTF8.GetBytes(pstrString.ToCharArray()));

        /// <summary>
        /// A missing file yields a new default instance and nothing is written to disk. An
        /// unreadable file or invalid XML makes the StreamReader or Deserialize throw, and the
        /// exception goes to the caller.
        /// </summary>
        internal static LibUcfeSettings Load(string pstrFile)
        {
            if (!File.Exists(pstrFile))
                return new LibUcfeSettings();

            // deserialize configuration
            XmlSerializer ser = new XmlSerializer(typeof(LibUcfeSettings));
            StreamReader reader = new StreamReader(pstrFile);
            LibUcfeSettings lus = (LibUcfeSettings)ser.Deserialize(reader);
            reader.Close();

            // connection strings stored in plain text get encrypted
            if (!string.IsNullOrEmpty(lus.EncryptedConnectionString) && lus.EncryptedConnectionString.ToLower().IndexOf("<connections", StringComparison.Ordinal) >= 0)
                lus.EncryptedConnectionString = EncryptString(lus.EncryptedConnectionString);

            // The check searches a lowercased copy, so "<Connections" in any letter case counts as
            // plain text. The encrypted replacement exists only in memory until Save writes it,
            // and Terminals and the MySql string are not checked this way.
            if (!string.IsNullOrEmpty(lus.SqlInboxEncryptedConnectionString) && lus.SqlInboxEncryptedConnectionString.ToLower().IndexOf("<connections", StringComparison.Ordinal) >= 0)
                lus.SqlInboxEncryptedConnectionString = EncryptString(lus.SqlInboxEncryptedConnectionString);

            return lus;
        }

        /// <summary>
        /// The StreamWriter creates or overwrites the file, and the using block closes it even if
        /// Serialize throws. Only encrypted forms of the secrets are written, plus whatever Load
        /// re-encrypted.
        /// </summary>
        internal void Save(string pstrFile)
        {
            // serialize new configuration
            XmlSerializer ser = new XmlSerializer(typeof(LibUcfeSettings));
            StreamWriter w = new StreamWriter(pstrFile);
            using (w)
                ser.Serialize(w, this);
        }

        /// <summary>
        /// Per-terminal overrides, each pairing a key built by BuildTerminalKey with a
        /// configuration string that FindCustomPosCfe parses. A null or empty array means no
        /// overrides.
        /// </summary>
        [XmlElement]
        public ConfiguracionPosCfePersonalizada[] ConfiguracionesPosCfePersonalizadas;
        /// <summary>
        /// This field and the two below it are XmlIgnore, so Save never writes them and every Load
        /// leaves them at their default values.
        /// </summary>
        [XmlIgnore]
        public bool SeHaImportadoUnaPlantilla;
        [XmlIgnore]
        public bool SeModificoCadenaConexion;
        [XmlIgnore]
        public string VersionActualizar;

        #region Configuracion del Servicio

        /// <summary>
        /// Builds a fresh ConfiguracionPosCfe only to read its defaults. The reserve minima use
        /// fixed numbers instead, so they do not follow that class's defaults.
        /// </summary>
        private void CopiarConfiguracionPredeterminada()
        {
            ConfiguracionPosCfe config = new ConfiguracionPosCfe();

            HostUcfe = config.HostUcfe;
            HostUcfeEsBandejaWebService = config.HostUcfeEsBandejaWebService;
            PuertoUcfe = config.PuertoUcfe;
            CarpetaDeTrabajo = config.CarpetaDeTrabajo;
            UrlPublicacionDgi = config.UrlPublicacionDgi;

            IntervaloReporteEstado = config.IntervaloReporteEstado;
            IntervaloProcesamientoCfePendientes = config.IntervaloProcesamientoCfePendientes;
            RangosCaeIntervaloChequeo = config.RangosCaeIntervaloChequeo;
            TimeOutEnvioCfeUsuario = config.TimeOutEnvioCfeUsuario;
            TimeOutEnvioCfeCola = config.TimeOutEnvioCfeCola;

            RangoReservaMinima101 = 1000;
            RangoReservaMinima102 = 200;
            RangoReservaMinima111 = 200;
            RangoReservaMinima112 = 50;

            UriCertificado = config.UriCertificado;
            RequiereClaveCertificado = config.RequiereClaveCertificado;
            UriCertificadoAlternativo = config.UriCertificadoAlternativo;
            FechaCertificadoAlternativo = config.FechaCertificadoAlternativo;
            GuardarCopiaXmlEnFileSystem = config.GuardarCopiaXmlEnFileSystem;
        }

        /// <summary>
        /// Returns a new object each call, so changes to the result do not reach these settings
        /// unless passed back through CopyFromPosCfe.
        /// </summary>
        public ConfiguracionPosCfe ObtenerConfiguracionPosCfe()
        {
            ConfiguracionPosCfe configuracion = new ConfiguracionPosCfe
            {
                HostUcfe = HostUcfe,
                HostUcfeEsBandejaWebService = HostUcfeEsBandejaWebService,
                PuertoUcfe = PuertoUcfe,
                CarpetaDeTrabajo = CarpetaDeTrabajo,
                UrlPublicacionDgi = UrlPublicacionDgi,

                IntervaloReporteEstado = IntervaloReporteEstado,
                IntervaloProcesamientoCfePendientes = IntervaloProcesamientoCfePendientes,
                RangosCaeIntervaloChequeo = RangosCaeIntervaloChequeo,
                TimeOutEnvioCfeUsuario = TimeOutEnvioCfeUsuario,
                TimeOutEnvioCfeCola = TimeOutEnvioCfeCola,

                RangoReservaMinima101 = RangoReservaMinima101,
                RangoReservaMinima102 = RangoReservaMinima102,
                RangoReservaMinima103 = RangoReservaMinima103,

                RangoReservaMinima111 = RangoReservaMinima111,
                RangoReservaMinima112 = RangoReservaMinima112,
                RangoReservaMinima113 = RangoReservaMinima113,

                RangoReservaMinima181 = RangoReservaMinima181,
                RangoReservaMinima182 = RangoReservaMinima182,

                RangoReservaMinima121 = RangoReservaMinima121,
                RangoReservaMinima122 = RangoReservaMinima122,
                RangoReservaMinima123 = RangoReservaMinima123,
                RangoReservaMinima124 = RangoReservaMinima124,

                RangoReservaMinima131 = RangoReservaMinima131,
                RangoReservaMinima132 = RangoReservaMinima132,
                RangoReservaMinima133 = RangoReservaMinima133,

                RangoReservaMinima141 = RangoReservaMinima141,
                RangoReservaMinima142 = RangoReservaMinima142,
                RangoReservaMinima143 = RangoReservaMinima143,

                RangoReservaMinima151 = RangoReservaMinima151,
                RangoReservaMinima152 = RangoReservaMinima152,
                RangoReservaMinima153 = RangoReservaMinima153,

                UriCertificado = UriCertificado,
                RequiereClaveCertificado = RequiereClaveCertificado,
                UriCertificadoAlternativo = UriCertificadoAlternativo,
                FechaCertificadoAlternativo = FechaCertificadoAlternativo,
                GuardarCopiaXmlEnFileSystem = GuardarCopiaXmlEnFileSystem
            };

            // When the flag is false, the new object keeps whatever RangoReservaMinimaUnico its
            // own construction gave it. For example, after CopyFromPosCfe imports 500 the flag is
            // true and 500 is exported; after it imports 0 the flag is false and nothing is
            // copied.
            if (RangoReservaMinimaUnicoAsignado)
                configuracion.RangoReservaMinimaUnico = RangoReservaMinimaUnico;

            return configuracion;
        }

        /// <summary>
        /// With pSoloParametrosCfe true, only the reserve minima and certificate fields are
        /// imported, and the host, folder, URL, interval and timeout values stay as they were.
        /// </summary>
        internal void CopyFromPosCfe(ConfiguracionPosCfe pConfiguracion, bool pSoloParametrosCfe)
        {
            if (!pSoloParametrosCfe)
            {
                HostUcfe = pConfiguracion.HostUcfe;
                HostUcfeEsBandejaWebService = pConfiguracion.HostUcfeEsBandejaWebService;
                PuertoUcfe = pConfiguracion.PuertoUcfe;
                CarpetaDeTrabajo = pConfiguracion.CarpetaDeTrabajo;
                UrlPublicacionDgi = pConfiguracion.UrlPublicacionDgi;

                IntervaloReporteEstado = pConfiguracion.IntervaloReporteEstado;
                IntervaloProcesamientoCfePendientes = pConfiguracion.IntervaloProcesamientoCfePendientes;
                RangosCaeIntervaloChequeo = pConfiguracion.RangosCaeIntervaloChequeo;
                TimeOutEnvioCfeUsuario = pConfiguracion.TimeOutEnvioCfeUsuario;
                TimeOutEnvioCfeCola = pConfiguracion.TimeOutEnvioCfeCola;
            }

            RangoReservaMinima101 = pConfiguracion.RangoReservaMinima101;
            RangoReservaMinima102 = pConfiguracion.RangoReservaMinima102;
            RangoReservaMinima103 = pConfiguracion.RangoReservaMinima103;

            RangoReservaMinima111 = pConfiguracion.RangoReservaMinima111;
            RangoReservaMinima112 = pConfiguracion.RangoReservaMinima112;
            RangoReservaMinima113 = pConfiguracion.RangoReservaMinima113;

            RangoReservaMinima181 = pConfiguracion.RangoReservaMinima181;
            RangoReservaMinima182 = pConfiguracion.RangoReservaMinima182;

            RangoReservaMinima121 = pConfiguracion.RangoReservaMinima121;
            RangoReservaMinima122 = pConfiguracion.RangoReservaMinima122;
            RangoReservaMinima123 = pConfiguracion.RangoReservaMinima123;
            RangoReservaMinima124 = pConfiguracion.RangoReservaMinima124;

            RangoReservaMinima131 = pConfiguracion.RangoReservaMinima131;
            RangoReservaMinima132 = pConfiguracion.RangoReservaMinima132;
            RangoReservaMinima133 = pConfiguracion.RangoReservaMinima133;

            RangoReservaMinima141 = pConfiguracion.RangoReservaMinima141;
            RangoReservaMinima142 = pConfiguracion.RangoReservaMinima142;
            RangoReservaMinima143 = pConfiguracion.RangoReservaMinima143;

            RangoReservaMinima151 = pConfiguracion.RangoReservaMinima151;
            RangoReservaMinima152 = pConfiguracion.RangoReservaMinima152;
            RangoReservaMinima153 = pConfiguracion.RangoReservaMinima153;

            RangoReservaMinimaUnico = pConfiguracion.RangoReservaMinimaUnico;
            // The flag is derived from the imported value, so 0 or a negative number counts as
            // unassigned even though the value itself is still stored.
            RangoReservaMinimaUnicoAsignado = pConfiguracion.RangoReservaMinimaUnico > 0;

            UriCertificado = pConfiguracion.UriCertificado;
            RequiereClaveCertificado = pConfiguracion.RequiereClaveCertificado;
            UriCertificadoAlternativo = pConfiguracion.UriCertificadoAlternativo;
            FechaCertificadoAlternativo = pConfiguracion.FechaCertificadoAlternativo;
            GuardarCopiaXmlEnFileSystem = pConfiguracion.GuardarCopiaXmlEnFileSystem;
        }

        #endregion Configuracion del Servicio 

        /// <summary>
        /// Key format is terminal, then "$$$", then password. For example, "T1" and "pw" give
        /// "T1$$$pw". It must match the Terminal values stored in
        /// ConfiguracionesPosCfePersonalizadas exactly.
        /// </summary>
        /// <summary>A helper known only by its hashed name (hidden): it decodes nothing and stops here.</summary>
        internal static string c38c1100bb5bda63b6f490d24e8cb87e5(string value) => throw new NotSupportedException("Hidden helper: not available.");

        /// <summary>
        /// Plain concatenation with no escaping. For example, terminal "CAJA2" with an empty
        /// password gives "CAJA2$$$", so a stored Terminal for that case must end with the
        /// separator.
        /// </summary>
        internal static string BuildTerminalKey(string pstrTerminal, string pstrContrasenia) => $"{pstrTerminal}$$${pstrContrasenia}";

        /// <summary>
        /// Scans the overrides in array order and acts on the first entry whose key matches and
        /// whose configuration parses without throwing. Returns null when the array is null or
        /// empty, when no entry matches, or when the parsed object is not a ConfiguracionPosCfe.
        /// </summary>
        internal ConfiguracionPosCfe FindCustomPosCfe(string pstrTerminalConOrganizacionDefaultConDoc, string pstrContrasenia)
        {
            string posCfeKey;
            if (ConfiguracionesPosCfePersonalizadas == null || ConfiguracionesPosCfePersonalizadas.Length == 0)
                return null;

            posCfeKey = BuildTerminalKey(pstrTerminalConOrganizacionDefaultConDoc, pstrContrasenia);
            foreach (ConfiguracionPosCfePersonalizada configuracionPosCfePersonalizada in ConfiguracionesPosCfePersonalizadas)
            {
                // Plain string comparison, so the match is ordinal and case-sensitive; "t1$$$pw"
                // does not match "T1$$$pw".
                if (configuracionPosCfePersonalizada.Terminal != posCfeKey)
                    continue;

                try
                {
                    // The as cast turns any object that is not a ConfiguracionPosCfe into null
                    // instead of throwing.
                    ConfiguracionPosCfe configuracion = Digester.DigestString(configuracionPosCfePersonalizada.Configuracion) as ConfiguracionPosCfe;
                    if (configuracion != null)
                    {
                        // These service-level values always come from these settings, so an
                        // override can only change the reserve minima, certificate and other
                        // CFE-specific fields.
                        configuracion.HostUcfe = HostUcfe;
                        configuracion.HostUcfeEsBandejaWebService = HostUcfeEsBandejaWebService;
                        configuracion.PuertoUcfe = PuertoUcfe;
                        configuracion.CarpetaDeTrabajo = CarpetaDeTrabajo;
                        configuracion.UrlPublicacionDgi = UrlPublicacionDgi;

                        configuracion.IntervaloReporteEstado = IntervaloReporteEstado;
                        configuracion.IntervaloProcesamientoCfePendientes = IntervaloProcesamientoCfePendientes;
                        configuracion.RangosCaeIntervaloChequeo = RangosCaeIntervaloChequeo;
                        configuracion.TimeOutEnvioCfeUsuario = TimeOutEnvioCfeUsuario;
                        configuracion.TimeOutEnvioCfeCola = TimeOutEnvioCfeCola;
                    }
                    // This return also runs when the cast gave null, so the scan stops at that
                    // entry. Only an exception from DigestString, caught below, lets a later entry
                    // with the same key be tried.
                    return configuracion;
                }
                catch
                {
                    // ignored
                }
            }

            // Reached when no entry matches or when every matching entry threw while being parsed.
            return null;
        }
    }
}
