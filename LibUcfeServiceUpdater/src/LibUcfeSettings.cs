using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using Cylarix.LibUcfe.Service;

namespace Cylarix.LibUcfe
    /// <summary>
    /// Configuración para el funcionamiento de la librería UCFE
    /// </summary>
    public class LibUcfeSettings
    {
        [System.Xml.Serialization.XmlElement]
        public bool RequiereClaveCertificado { get; set; } = true;

        [System.Xml.Serialization.XmlElement]
        public bool GuardarCopiaXmlEnFileSystem { get; set; } = true;

        public LibUcfeSettings()
        {
            UcfeSettingsVersion = "1";
            
            QueryTimeout = 300;
            PrintingTimeout = 2000;
            LoggerFactoryTypeName = "Trx.Logging.Log4NetLoggerFactory, Trx";
            LoggerRendererTypeName = "Trx.Logging.Renderer, Trx";
            WorkingFolder = ".";
            Domain = "LibUcfe";
            ListeningPort = 0;
            ListeningInterface = "127.0.0.1";
            DefaultQrImageInPixels = 120;
            SqlInboxDatabaseReadPollInMs = 5000;
            MySqlInboxDatabaseReadPollInMs = 5000;
            FileInboxWorkingFolder = @".\BandejaArchivos";
            FileInboxRequestFolderName = "Entrada";
            FileInboxResponseFolderName = "Salida";
            FileInboxTemporaryFolderName = "Temporal";
            FileInboxErrorFolderName = "Error";
            FileInboxRequestWildcard = "*.*";
            WsInboxUrl = "http://localhost/UcfeWs";
            MySqlInboxConnectionString = "Server=localhost;Port=3306;Database=canalucfedb;Uid=<user>;Pwd=<password>;";
            Pos2000ListeningPort = 0;
            Pos2000ListeningInterface = "0.0.0.0";
            UseProxy = false;
            QrImageFormat = QrImageFormat.Bmp;
            PrintingServiceDir1 = "http://localhost:23457/RenlaNor";
            PrintingServiceDir2 = "http://localhost:23458/RenlaNor";
            DepurationCfeDays = 30;
            DepurationCfeFileWeeks = 52;
            DepurationXmlDays = 7;
            MaxLogs = 10;
            SizeLogs = 10240;
        }

        #region Private effective fields used for internal purposes only
        [System.Xml.Serialization.XmlIgnore] private string _connectionString;

        [System.Xml.Serialization.XmlIgnore] private string _terminals;
        #endregion

        [System.Xml.Serialization.XmlIgnore]
        public string ConnectionString
        {
            get
            {
                if (_connectionString == null || (_connectionString != null && _connectionString.Length == 0))
                    _connectionString = DecryptString(EncryptedConnectionString);
                return _connectionString;
            }
            set
            {
                EncryptedConnectionString = EncryptString(value);
                _connectionString = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Terminals
        {
            get
            {
                if (_terminals == null || (_terminals != null && _terminals.Length == 0))
                    _terminals = DecryptString(EncryptedTerminals);
                return _terminals;
            }
            set
            {
                EncryptedTerminals = EncryptString(value);
                _terminals = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore] private string _sqlInboxConnectionString;
        [System.Xml.Serialization.XmlIgnore] private string _mySqlInboxConnectionString;

        [System.Xml.Serialization.XmlIgnore]
        public string SqlInboxConnectionString
        {
            get
            {
                if (_sqlInboxConnectionString == null || (_sqlInboxConnectionString != null && _sqlInboxConnectionString.Length == 0))
                _sqlInboxConnectionString = DecryptString(SqlInboxEncryptedConnectionString);
                return _sqlInboxConnectionString;
            }
            set
            {
                SqlInboxEncryptedConnectionString = EncryptString(value);
                _sqlInboxConnectionString = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string MySqlInboxConnectionString
        {
            get
            {
                if (_mySqlInboxConnectionString == null || (_mySqlInboxConnectionString != null && _mySqlInboxConnectionString.Length == 0) ||
                    _mySqlInboxConnectionString == "Server=localhost;Port=3306;Database=canalucfedb;Uid=<user>;Pwd=<password>;")
                _mySqlInboxConnectionString = DecryptString(MySqlInboxEncryptedConnectionString);
                return _mySqlInboxConnectionString;
            }
            set
            {
                MySqlInboxEncryptedConnectionString = EncryptString(value);
                _mySqlInboxConnectionString = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore] private string _proxyGlobalPassword;
        
        [System.Xml.Serialization.XmlIgnore]
        public string ProxyGlobalPassword
        {
            get
            {
                if (_proxyGlobalPassword == null || (_proxyGlobalPassword != null && _proxyGlobalPassword.Length == 0))
                    _proxyGlobalPassword = DecryptString(ProxyGlobalPasswordEncrypted);
                return _proxyGlobalPassword;
            }
            set
            {
                ProxyGlobalPasswordEncrypted = EncryptString(value);
                _proxyGlobalPassword = value;
            }
        }

        private static readonly byte[] Ivb = new byte[16];
        private static readonly byte[] Keyb = new byte[32];

        #region Serialization and Deserialization
        internal static byte[] DecryptBytes(string dataString)
        {
            if (string.IsNullOrEmpty(dataString)) return null;

            var dataBytes = Convert.FromBase64String(dataString);

            var decryptedBytes = new byte[dataBytes.Length];
            var rm = new RijndaelManaged();

            var msDecrypt = new MemoryStream(dataBytes);
            var csDecrypt = new CryptoStream(msDecrypt, rm.CreateDecryptor(Keyb, Ivb), CryptoStreamMode.Read);

            try
            {
                int bytesRead = csDecrypt.Read(decryptedBytes, 0, decryptedBytes.Length);
                if (bytesRead == 0) return null;

                var msDecryptdata = new MemoryStream(decryptedBytes, 0, bytesRead);

                return msDecryptdata.ToArray();
            }
            finally
            {
                msDecrypt.Close();
                csDecrypt.Close();
            }
        }

        [System.Xml.Serialization.XmlElement]
        public string HostUcfe { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool HostUcfeEsBandejaWebService { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int? PuertoUcfe { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string CarpetaDeTrabajo { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string UrlPublicacionDgi { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int IntervaloReporteEstado { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int IntervaloProcesamientoCfePendientes { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangosCaeIntervaloChequeo { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int TimeOutEnvioCfeUsuario { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int TimeOutEnvioCfeCola { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima101 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima102 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima103 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima111 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima112 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima113 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima181 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima182 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima121 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima122 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima123 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima124 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima131 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima132 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima133 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima141 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima142 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima143 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima151 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima152 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinima153 { get; set; }
        [System.Xml.Serialization.XmlElement]
        public bool RangoReservaMinimaUnicoAsignado { get; set; }
        [System.Xml.Serialization.XmlElement]
        public int RangoReservaMinimaUnico { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string UriCertificado { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string UriCertificadoAlternativo { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string FechaCertificadoAlternativo { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string UpdateTimeFrom { get; set; }
        [System.Xml.Serialization.XmlElement]
        public string UpdateTimeTo { get; set; }
        [System.Xml.Serialization.XmlElement]
        public bool? EliminarUcfeCliente { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int ListeningPort;
        [System.Xml.Serialization.XmlElement]
        public string ListeningInterface;
        [System.Xml.Serialization.XmlElement]
        public string UcfeSettingsVersion;
        [System.Xml.Serialization.XmlElement(ElementName = "ConnectionString")]
        public string EncryptedConnectionString;
        [System.Xml.Serialization.XmlElement(ElementName = "Terminals")]
        public string EncryptedTerminals;
        [System.Xml.Serialization.XmlElement]
        public string LoggerFactoryTypeName;
        [System.Xml.Serialization.XmlElement]
        public string LoggerRendererTypeName;
        [System.Xml.Serialization.XmlElement]
        public int QueryTimeout;
        [System.Xml.Serialization.XmlElement]
        public string ConfigFile;
        [System.Xml.Serialization.XmlElement]
        public string WorkingFolder;

        [System.Xml.Serialization.XmlElement]
        public string Domain;
        [System.Xml.Serialization.XmlElement]
        public string LoggerName;
        [System.Xml.Serialization.XmlElement]
        public string ServiceInstanceName;
        [System.Xml.Serialization.XmlElement]
        public bool EnableSqlServerInbox;
        [System.Xml.Serialization.XmlElement]
        public bool EnableMySqlInbox;
        [System.Xml.Serialization.XmlElement]
        public int DefaultQrImageInPixels;
        [System.Xml.Serialization.XmlElement]
        public int PrintingTimeout;

        /// <summary>
        /// Cantidad de días a mantener en la base de datos los XML históricos
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int DepurationXmlDays;

        /// <summary>
        /// Cantidad de días a mantener en la base de datos los estados finales de CFE históricos
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int DepurationCfeDays;

        /// <summary>
        /// Cantidad de semanas a mantener en la base de datos los estados finales de Archivos CFE históricos
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int DepurationCfeFileWeeks;

        /// <summary>
        /// Habilita el proceso de depuración de CFE y Xml de la base de datos.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public bool EnableDepuration;

        [System.Xml.Serialization.XmlElement(ElementName = "SqlInboxConnectionString")]
        public string SqlInboxEncryptedConnectionString;
        [System.Xml.Serialization.XmlElement(ElementName = "MySqlInboxConnectionString")]
        public string MySqlInboxEncryptedConnectionString;
        [System.Xml.Serialization.XmlElement]
        public int SqlInboxDatabaseReadPollInMs;
        [System.Xml.Serialization.XmlElement]
        public bool SqlInboxUseIncomingCfeInTxtFormat;
        [System.Xml.Serialization.XmlElement]
        public bool SqlInboxPassthrough;
        [System.Xml.Serialization.XmlElement]
        public int MySqlInboxDatabaseReadPollInMs;
        [System.Xml.Serialization.XmlElement]
        public bool MySqlInboxUseIncomingCfeInTxtFormat;
        [System.Xml.Serialization.XmlElement]
        public bool MySqlInboxPassthrough;
        [System.Xml.Serialization.XmlElement]
        public bool EnableFileInbox;
        [System.Xml.Serialization.XmlElement]
        public bool FileInboxUseIncomingCfeInTxtFormat;
        [System.Xml.Serialization.XmlElement]
        public bool FileInboxPassthrough;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxWorkingFolder;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxTemporaryFolderName;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxResponseFolderName;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxErrorFolderName;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxRequestFolderName;
        [System.Xml.Serialization.XmlElement]
        public string FileInboxRequestWildcard;
        [System.Xml.Serialization.XmlElement]
        public bool EnableWsInbox;
        [System.Xml.Serialization.XmlElement]
        public bool WsInboxUseIncomingCfeInTxtFormat;
        [System.Xml.Serialization.XmlElement]
        public bool WsInboxPassthrough;
        [System.Xml.Serialization.XmlElement]
        public bool WsInboxCompatibilityLtGt;
        [System.Xml.Serialization.XmlElement]
        public string WsInboxUrl;
        [System.Xml.Serialization.XmlElement]
        public bool EnablePrinting;
        [System.Xml.Serialization.XmlElement]
        public string PrintingServiceDir1;
        [System.Xml.Serialization.XmlElement]
        public string PrintingServiceDir2;
        [System.Xml.Serialization.XmlElement]
        public int Pos2000ListeningPort;
        [System.Xml.Serialization.XmlElement]
        public string Pos2000ListeningInterface;
        [System.Xml.Serialization.XmlElement]
        public bool UseProxy;
        [System.Xml.Serialization.XmlElement]
        public System.Net.AuthenticationSchemes? ProxyAuthenticationSchemes;
        [System.Xml.Serialization.XmlElement]
        public bool ProxyBypassLocalAddress;
        [System.Xml.Serialization.XmlElement]
        public bool ProxyUseGlobalSettings;
        [System.Xml.Serialization.XmlElement]
        public string ProxyGlobalUri;
        [System.Xml.Serialization.XmlElement]
        public string ProxyGlobalUser;
        [System.Xml.Serialization.XmlElement]
        public int MaxLogs;
        [System.Xml.Serialization.XmlElement]
        public int SizeLogs;
        [System.Xml.Serialization.XmlElement(ElementName = "ProxyGlobalPassword")]
        public string ProxyGlobalPasswordEncrypted;
        [System.Xml.Serialization.XmlElement]
        public string ProxyCustomUri;
        [System.Xml.Serialization.XmlElement]
        public QrImageFormat QrImageFormat;

        [System.Xml.Serialization.XmlElement]
        public ConfiguracionPosCfePersonalizada[] ConfiguracionesPosCfePersonalizadas;

        /// <summary>
        /// Indica si se ha importado los datos de una plantilla GenericFifoTemplate.zip (true) o si se cargó este archivo desde
        /// disco (false)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool SeHaImportadoUnaPlantilla;

        /// <summary>
        /// Indica si se ha modificado el perfil activo de Ucfe>BD. Si esto ha ocurrido se indicará la necesidad de que el usuario
        /// salga del diálogo de configuración con "Aceptar"
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool SeModificoCadenaConexion;

        /// <summary>
        /// Indica la última versión de UCFE cliente generada
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string VersionActualizar;

        internal static LibUcfeSettings Deserialize(string filePath)
        {
            if (!File.Exists(filePath)) return new LibUcfeSettings();

            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(LibUcfeSettings));
            var reader = new StreamReader(filePath);
            var settings = (LibUcfeSettings)serializer.Deserialize(reader);
            reader.Close();

            if (!string.IsNullOrEmpty(settings.EncryptedConnectionString) &&
                settings.EncryptedConnectionString.ToLower().IndexOf("server", StringComparison.Ordinal) >= 0)
                settings.EncryptedConnectionString = EncryptString(settings.EncryptedConnectionString);

            if (!string.IsNullOrEmpty(settings.SqlInboxEncryptedConnectionString) &&
                settings.SqlInboxEncryptedConnectionString.ToLower().IndexOf("server", StringComparison.Ordinal) >= 0)
                settings.SqlInboxEncryptedConnectionString = EncryptString(settings.SqlInboxEncryptedConnectionString);

            return settings;
        }

        internal static string EncryptBytes(byte[] dataBytes)
        {
            byte[] encrypted;
            var msEncrypt = new MemoryStream();
            RijndaelManaged rm = new RijndaelManaged();
            var csEncrypt = new CryptoStream(msEncrypt, rm.CreateEncryptor(Keyb, Ivb), CryptoStreamMode.Write);

            try
            {
                csEncrypt.Write(dataBytes, 0, dataBytes.Length);
                csEncrypt.FlushFinalBlock();
                encrypted = msEncrypt.ToArray();
            }
            finally
            {
                msEncrypt.Close();
                csEncrypt.Close();
            }

            return Convert.ToBase64String(encrypted);
        }

        internal static string EncryptString(string dataString)
        {
            return EncryptBytes(Encoding.UTF8.GetBytes(dataString.ToCharArray()));
        }

        internal static string DecryptString(string dataString)
        {
            if (string.IsNullOrEmpty(dataString)) return string.Empty;

            var decryptedBytes = DecryptBytes(dataString);
            if (decryptedBytes == null) return string.Empty;

            var uft8Bytes = new List<byte>();

            foreach (var b in decryptedBytes)
            {
                if (b == 0)
                    break;
                uft8Bytes.Add(b);
            }

            return Encoding.UTF8.GetString(uft8Bytes.ToArray());
        }

        internal void Serialize(string filePath)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(LibUcfeSettings));
            using (var textWriter = new StreamWriter(filePath))
            {
                serializer.Serialize(textWriter, this);
                textWriter.Close();
            }
        }
        #endregion
    }
}
