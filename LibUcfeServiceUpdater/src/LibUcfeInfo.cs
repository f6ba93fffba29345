/*
 * Holds process-wide state for the UCFE client: the install root, the loaded settings object, and
 * the logic that loads, verifies, saves and passes on those settings. LoadSettings reads the
 * settings file and checks it against a companion hash file, which holds an encrypted digest of
 * the file's bytes, and throws if they differ. SaveSettings writes the settings, rebuilds that
 * hash file, then copies printing and log4net values into other configuration files. Both methods
 * choose the digest algorithm through IsXp, so a hash is accepted only on a machine of the same
 * operating-system family that wrote it.
 */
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
{
    public static class LibUcfeInfo
    {
        public static decimal CurrentLibUcfeDbVersion = 20231218.1M;

        public static decimal OldLibUcfeDbVersion = 20130501.1M;

        public const string ProgramName = "LIBUCFE";

        private static string _rootPath;

        public static string RootPath
        {
            get
            {
                // Recomputes whenever the cache is null or empty, so assigning either through the
                // setter makes the next read fall back to the application base directory.
                if (string.IsNullOrEmpty(_rootPath))
                {
                    try
                    {
                        string path = AppDomain.CurrentDomain.BaseDirectory;
                        // Guarantees a trailing separator, so callers can append file names
                        // directly and a base directory lacking one gets it added.
                        if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())) path += Path.DirectorySeparatorChar;
                        _rootPath = path;
                    }
                    catch
                    {
                    }
                }
                // Returns null if reading the base directory threw, since the catch above swallows
                // the exception; every settings path is built from this value.
                return _rootPath;
            }
            set { _rootPath = value; }
        }

        public static LibUcfeSettings Settings { get; set; }

        internal static string GetSettingsPath()
        {
            return Path.Combine(RootPath, "LibUcfeSettings.config");
        }

        private static string GetSettingsHashPath()
        {
            return Path.Combine(RootPath, "LibUcfeSettings.hash");
        }

        /// <summary>
        /// Always throws, so in LoadSettings the code after each call runs only when that check
        /// passed.
        /// </summary>
        private static void InvalidSettingsHash()
        {
            throw new ApplicationException("El archivo de configuración de UCFE cliente ha sido alterado, no es posible ejecutar el programa.\nPor favor contacte al administrador del sistema.");
        }

        private static bool IsXp()
        {
            OperatingSystem osInfo = Environment.OSVersion;

            // Version 5.1 identifies Windows XP; there SHA-1 is used instead of SHA-256 for the
            // settings hash.
            return (osInfo.Version.Major == 5 && osInfo.Version.Minor == 1);
        }

        public static void LoadSettings()
        {
            var settingsPath = GetSettingsPath();
            // Settings are parsed before the existence check, so verification below concerns the
            // same file just loaded; when the file is absent no hash check is done at all.
            Settings = LibUcfeSettings.Load(settingsPath);

            if (File.Exists(settingsPath))
            {
                string hashPath = GetSettingsHashPath();

                if (File.Exists(hashPath))
                {
                    byte[] computedHash;

                    using (var fileStream = File.OpenRead(settingsPath))
                    {
                        // The algorithm must match SaveSettings: SHA-1 yields 20 bytes and SHA-256
                        // yields 32, so a hash written under the other algorithm is rejected by
                        // the length check below.
                        if (IsXp())
                        {
                            var sha1 = new SHA1CryptoServiceProvider();
                            computedHash = sha1.ComputeHash(fileStream);
                        }
                        else
                        {
                            var sha256 = new SHA256CryptoServiceProvider();
                            computedHash = sha256.ComputeHash(fileStream);
                        }
                    }

                    var hashInFile = File.ReadAllText(hashPath);
                    if (string.IsNullOrEmpty(hashInFile)) InvalidSettingsHash();
                    byte[] hashInFileBase64 = null;

                    try
                    {
                        // The hash file holds the digest as produced by EncryptToBase64 in
                        // SaveSettings; any decryption failure is treated as an altered file.
                        hashInFileBase64 = LibUcfeSettings.DecryptToBytes(hashInFile);
                    }
                    catch
                    {
                        InvalidSettingsHash();
                    }

                    if (hashInFileBase64 == null || hashInFileBase64.Length == 0)
                        InvalidSettingsHash();

                    // Checking lengths first lets the loop below index both arrays without going
                    // out of range.
                    if (computedHash.Length != hashInFileBase64.Length)
                        InvalidSettingsHash();

                    // Compares byte by byte; the first differing byte throws.
                    for (var i = 0; i < computedHash.Length; i++)
                        if (hashInFileBase64[i] != computedHash[i])
                            InvalidSettingsHash();
                }
                else
                {
                    // si es la instalación inicial, se permite que falte este archivo porque aún no se ha generado
                    if (string.IsNullOrEmpty(Settings.ConfigFile))
                        throw new ApplicationException("No se encontró la firma del archivo de configuración, no es posible ejecutar el programa.\nPor favor contacte al administrador del sistema.");
                }
            }
        }

        /// <summary>
        /// Saves the settings first and hashes the bytes just written, so the hash file describes
        /// the saved content; printing and log4net files are updated afterwards, so a failure there
        /// leaves the settings and hash already written.
        /// </summary>
        public static void SaveSettings()
        {
            if (Settings != null)
            {
                string settingsPath = GetSettingsPath();
                Settings.Save(settingsPath);

                using (var fileStream = File.OpenRead(settingsPath))
                {
                    byte[] fileHash = null;

                    if (IsXp())
                    {
                        var sha1 = new SHA1CryptoServiceProvider();
                        fileHash = sha1.ComputeHash(fileStream);
                    }
                    else
                    {
                        var sha256 = new SHA256CryptoServiceProvider();
                        fileHash = sha256.ComputeHash(fileStream);
                    }

                    // StreamWriter creates or overwrites the hash file, replacing any previous
                    // signature.
                    using (var sw = new StreamWriter(GetSettingsHashPath()))
                    {
                        sw.Write(LibUcfeSettings.EncryptToBase64(fileHash));
                        sw.Close();
                    }
                }

                // The printing service configuration is touched only when printing is enabled.
                if (Settings.EnablePrinting)
                    SavePrintingSettings(Settings.PrintingServiceDir1, Settings.PrintingServiceDir2);

                SaveLog4NetSettings(Settings.MaxLogs, Settings.SizeLogs);
            }
        }

        private static void SaveLog4NetSettings(int maxLogs, int sizeLogs)
        {
            // The log4net file is expected beside the executable, named after the entry assembly's
            // file plus ".log4net"; a missing file throws after the settings and hash were already
            // saved.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location) + ".log4net");

            if (!File.Exists(path))
                throw new ApplicationException("No se encontró el archivo de configuración log4net.");

            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            XPathNavigator navigator = doc.CreateNavigator();
            // Selects param elements named MaxSizeRollBackups under the appender named
            // RollingFileAppender; every match gets its value attribute set to maxLogs.
            XPathExpression exp = navigator.Compile("log4net/appender[@name='RollingFileAppender']/param[@name='MaxSizeRollBackups']");

            XPathNodeIterator it = navigator.Select(exp);
            while (it.MoveNext())
            {
                // Clones the current node so SetLogAttribute can move its navigator without
                // disturbing the iterator.
                XPathNavigator curr = it.Current.Clone();
                SetLogAttribute(curr, string.Empty, "value", navigator.NamespaceURI, maxLogs.ToString());
            }

            exp = navigator.Compile("log4net/appender[@name='RollingFileAppender']/param[@name='MaximumFileSize']");

            it = navigator.Select(exp);
            while (it.MoveNext())
            {
                XPathNavigator curr = it.Current.Clone();
                // The size is written in kilobytes, e.g. sizeLogs 512 produces "512KB".
                SetLogAttribute(curr, string.Empty, "value", navigator.NamespaceURI, sizeLogs.ToString() + "KB");
            }

            // Edits are made in memory through the editable navigators and reach disk only here.
            doc.Save(path);
        }

        /// <summary>
        /// Sets the attribute on the element the navigator points to, or creates it if absent; a
        /// navigator that cannot edit leaves the document unchanged.
        /// </summary>
        private static void SetLogAttribute(XPathNavigator navigator, string prefix, string localName, string namespaceURI, string value)
        {
            if (navigator.CanEdit)
            {
                if (navigator.MoveToAttribute(localName, namespaceURI))
                {
                    navigator.SetValue(value);
                    // MoveToAttribute moved onto the attribute; this returns the navigator to the
                    // element.
                    navigator.MoveToParent();
                }
                else navigator.CreateAttribute(prefix, localName, namespaceURI, value);
            }
        }

        /// <summary>
        /// Actualiza la configuración del servicio de impresión para apuntar a las direcciones indicadas
        /// </summary>
        private static void SavePrintingSettings(string printingServiceDir1, string printingServiceDir2)
        {
            // The path is built from the process's current directory, not RootPath, so it depends
            // on where the updater was started.
            var configFile = Path.Combine(Environment.CurrentDirectory, "PrintingService", "RenlaNor.exe.config");
            var fileMap = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = configFile };
            // Opens that file as a standalone exe configuration so its appSettings can be edited.
            var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);

            // The two URL keys and the two directory keys are overwritten in place, so they must
            // already exist in the file.
            config.AppSettings.Settings["RenlaNor-1_Url"].Value = printingServiceDir1;
            config.AppSettings.Settings["RenlaNor-2_Url"].Value = printingServiceDir2;
            config.AppSettings.Settings["RepImpresasDirectory"].Value = Path.Combine(Environment.CurrentDirectory, "PrintingService", "CfgRepImpresas");
            config.AppSettings.Settings["SpoolDirectory"].Value = Path.Combine(Environment.CurrentDirectory, "PrintingService", "Spool");
            // The third URL key is removed so only the two given addresses remain configured.
            config.AppSettings.Settings.Remove("RenlaNor-3_Url");

            // Writes the modified appSettings back to the mapped file.
            config.Save();
        }
    }
}
