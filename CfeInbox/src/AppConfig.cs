using System;
using System.IO;
using System.Xml.Serialization;
using Cylarix.LibUcfe;

namespace CfeInbox
{
    /// <summary>
    /// The service's settings: one LibUcfeSettings kept in LibUcfeSettings.config beside the
    /// program (or in the folder UCFE_DATA names).
    /// </summary>
    internal static class AppConfig
    {
        /// <summary>Lowest major version of the client database that this service works with.</summary>
        public const int MminSupported = 2;

        private static LibUcfeSettings settings;

        public static string DataDirectory
        {
            get { return Environment.GetEnvironmentVariable("UCFE_DATA") ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string SettingsPath
        {
            get { return Path.Combine(DataDirectory, "LibUcfeSettings.config"); }
        }

        public static LibUcfeSettings Settings
        {
            get { if (settings == null) Load(); return settings; }
            set { settings = value; }
        }

        public static void Load()
        {
            if (!File.Exists(SettingsPath)) { settings = new LibUcfeSettings(); return; }
            using (var stream = File.OpenRead(SettingsPath))
                settings = (LibUcfeSettings)new XmlSerializer(typeof(LibUcfeSettings)).Deserialize(stream);
        }

        public static void Save()
        {
            using (var stream = File.Create(SettingsPath))
                new XmlSerializer(typeof(LibUcfeSettings)).Serialize(stream, Settings);
        }

        public static void Guardar() { Save(); }
    }
}
