/*
 * Defines the service configuration as public fields that XmlSerializer maps to XML elements. The
 * constructor fills in defaults, and XmlSerializer runs it before reading, so elements missing
 * from the file keep those defaults. Deserialize returns a fresh default object when the file does
 * not exist and otherwise reads the XML. Serialize writes the current field values to the given
 * path.
 */
using System.IO;
using System.Xml.Serialization;
using System;

namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
    public class ServicioUcfePos2000Settings
    {
        [XmlElement]
        public string ServicioUcfePos2000SettingsVersion;

        [XmlElement]
        public string ConfigDirectory;

        [XmlElement]
        public bool ReloadAppOnChanges;

        [XmlElement]
        public bool UseSharedBaseDirectory;

        [XmlElement]
        public string LoggerFactoryTypeName;

        [XmlElement]
        public string LoggerRendererTypeName;

        [XmlElement]
        public string WorkingFolder;

        [XmlElement]
        public string Domain;
        
        [XmlElement]
        public string LoggerName;

        [XmlElement]
        public int FileSystemChangesProcessingInMs;

        [XmlElement]
        public string ServiceInstanceName;

        public ServicioUcfePos2000Settings()
		{
            
			/* Leer el directorio de configuracion del service */
			string executingLocation= System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			// Falls back to the application base directory when no directory could be taken from
			// the assembly location.
			if (string.IsNullOrEmpty(executingLocation))
			    executingLocation = AppDomain.CurrentDomain.BaseDirectory;

			if (!executingLocation.EndsWith("\\")) executingLocation += "\\";

			// Appending ".." and normalising moves up one level, so C:\Svc\bin\ becomes C:\Svc and
			// the config directory becomes C:\Svc\Config.
			executingLocation = Path.GetFullPath(executingLocation + "..");

			ConfigDirectory = Path.Combine(executingLocation, "Config");

			UseSharedBaseDirectory = true;
			LoggerFactoryTypeName = "Trx.Logging.Log4NetLoggerFactory, Trx";
			LoggerRendererTypeName = "Trx.Logging.Renderer, Trx";
			WorkingFolder = ".";
			Domain = "UCFE Conexión con POS2000";
			FileSystemChangesProcessingInMs = 5000;
			ServicioUcfePos2000SettingsVersion = "1"; 
        }

        public static ServicioUcfePos2000Settings Deserialize(string filePath)
		{
            if (!File.Exists(filePath))
                return new ServicioUcfePos2000Settings();

            XmlSerializer serializer = new XmlSerializer(typeof(ServicioUcfePos2000Settings));
            // Exceptions from unreadable or malformed XML are not caught here and reach the
            // caller.
            StreamReader sr = new StreamReader(filePath);
            ServicioUcfePos2000Settings settings = (ServicioUcfePos2000Settings)serializer.Deserialize(sr);
            sr.Close();
            return settings;
        }

        public void Serialize(string filePath)
		{
            XmlSerializer serializer = new XmlSerializer(typeof(ServicioUcfePos2000Settings));
            // The writer creates the file or truncates an existing one, and the using block
            // disposes it even if serialisation fails.
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                serializer.Serialize(sw, this);
                sw.Close();
            }
        }
    }
}
