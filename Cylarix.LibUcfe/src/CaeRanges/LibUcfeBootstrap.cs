/*
 * Loads, verifies and saves the library's settings file, kept in a base directory alongside a
 * companion hash file. LoadSettings first reads the settings into the shared static Settings. If
 * both files exist, it then compares a digest of the settings file with the decrypted contents of
 * the hash file, and throws on any difference. It may also import a configuration template and
 * clear ConfigFile afterwards. SaveSettings writes the settings and a fresh encrypted digest, then
 * pushes printing paths and log rotation limits into two other applications' config files.
 */
using System;
using System.IO;
using Cylarix.LibUcfe;

namespace CaeRanges
{
    internal static class LibUcfeBootstrap
    {
        public const string LibraryName = "LIBUCFE";

        static string _BaseDirectory = null;
        public static string BaseDirectory
        {
            get
            {
                // An empty string counts as unset too, so a value of "" set through the setter is
                // recomputed on the next read. If reading the AppDomain base directory throws, the
                // error is swallowed and null is returned.
                if (string.IsNullOrEmpty(LibUcfeBootstrap._BaseDirectory))
                {
                    try
                    {
                        string sCarpeta = AppDomain.CurrentDomain.BaseDirectory;
                        // The file names are built by plain concatenation with no separator, so
                        // the trailing backslash added here is what places them inside the folder.
                        if (!sCarpeta.EndsWith("\\"))
                            sCarpeta = sCarpeta + "\\";
                        LibUcfeBootstrap._BaseDirectory = sCarpeta;
                    }
                    catch
                    {
                    }
                }

                return LibUcfeBootstrap._BaseDirectory;
            }

            set
            {
                LibUcfeBootstrap._BaseDirectory = value;
            }
        }

        public static decimal ReleaseVersion = 20231218.2m;

        public static decimal LegacyReleaseVersion = 20130501.1m;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        static LibUcfeSettings _Settings = null;
        /// <summary>
        /// Shared by all callers and null until LoadSettings or the setter assigns it; SaveSettings
        /// does nothing while it is null.
        /// </summary>
        public static Cylarix.LibUcfe.LibUcfeSettings Settings
        {
            get { return LibUcfeBootstrap._Settings; }
            set { LibUcfeBootstrap._Settings = value; }
        }

        /// <summary>
        /// Returns BaseDirectory followed by "LIBUCFE"; GetLibUcfeSettingsHashFileName does the
        /// same with "HASH", so both files share one folder.
        /// </summary>
        internal static string GetSettingsFilePath()
        {
            return string.Format("{0}LIBUCFE", LibUcfeBootstrap.BaseDirectory);
        }

        private static string GetLibUcfeSettingsHashFileName()
        {
            return string.Format("{0}HASH", LibUcfeBootstrap.BaseDirectory);
        }

        /// <summary>
        /// Always throws, so each call site ends the load at that point; the mismatch loop below
        /// stops at the first differing byte.
        /// </summary>
        private static void NoCargarSettingsNoCoincidenHash()
        {
            throw new ApplicationException(
                "El archivo de LibUcfeSettings tiene errores y puede haber sido alterado");
        }

        /// <summary>
        /// True only when the OS version is exactly 5.1; this choice selects SHA-1 instead of
        /// SHA-256 both here and in SaveSettings, so a hash written on one kind of machine has a
        /// different length on the other.
        /// </summary>
        private static bool EsWindowsXPWinServer2003()
        {
            return ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor == 1));
        }

        public static void LoadSettings()
        {
            string sFileText = GetSettingsFilePath();

            // Settings is assigned before any hash check, so when verification throws, the
            // unverified settings are still held in the static property.
            LibUcfeBootstrap.Settings = LibUcfeSettings.Load(sFileText);

            if (File.Exists(sFileText))
            {
                string sHashFileText = GetLibUcfeSettingsHashFileName();
                if (File.Exists(sHashFileText))
                {
                    byte[] hashLibUcfeSettingsFile;
                    using (FileStream inFs = File.OpenRead(sFileText))
                    {
                        // The digest is taken over the raw file bytes, as SaveSettings does, so
                        // the two stay comparable only when both pick the same algorithm.
                        if (EsWindowsXPWinServer2003())
                        {
                            System.Security.Cryptography.SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                            hashLibUcfeSettingsFile = sHA1CryptoServiceProvider.ComputeHash(inFs);
                        }
                        else
                        {
                            System.Security.Cryptography.SHA256CryptoServiceProvider sha256CryptoServiceProvider = new System.Security.Cryptography.SHA256CryptoServiceProvider();
                            hashLibUcfeSettingsFile = sha256CryptoServiceProvider.ComputeHash(inFs);
                        }
                    }

                    string sText = File.ReadAllText(sHashFileText);
                    if (string.IsNullOrEmpty(sText))
                        NoCargarSettingsNoCoincidenHash();

                    byte[] hashLibUcfeSettingsHashFile = null;
                    try
                    {
                        // A decryption failure is turned into the same tamper exception instead of
                        // letting the original error escape.
                        hashLibUcfeSettingsHashFile = LibUcfeSettings.DecryptToBytes(sText);
                    }
                    catch
                    {
                        NoCargarSettingsNoCoincidenHash();
                    }

                    if ((hashLibUcfeSettingsHashFile == null) || (hashLibUcfeSettingsHashFile.Length == 0))
                        NoCargarSettingsNoCoincidenHash();
                    else
                    {
                        // A length difference, such as a 20-byte SHA-1 value against a 32-byte
                        // SHA-256 digest, is rejected before the bytes are compared.
                        if (hashLibUcfeSettingsFile.Length != hashLibUcfeSettingsHashFile.Length)
                            NoCargarSettingsNoCoincidenHash();
                        else
                        {
                            for (int i = 0; i < hashLibUcfeSettingsFile.Length; i++)
                                if (hashLibUcfeSettingsHashFile[i] != hashLibUcfeSettingsFile[i])
                                    NoCargarSettingsNoCoincidenHash();
                        }
                    }
                }
                else
                {
                    // A settings file with no hash file is accepted only when a ConfigFile is
                    // named; the import below then repopulates the settings.
                    if (string.IsNullOrEmpty(LibUcfeBootstrap.Settings.ConfigFile))
                        throw new ApplicationException(string.Format(
                            "Se debe indicar un archivo de configuración para crear settings - falta parámetro ConfigFile"));
                }
            }

            // This step is also reached when the settings file does not exist, so a template named
            // in the loaded settings is imported in that case as well.
            if (!string.IsNullOrEmpty(LibUcfeBootstrap.Settings.ConfigFile))
            {
                try
                {
                    Cylarix.LibUcfe.Entities.ConfiguracionPosCfe aConfig =
                        Trx.Utilities.Dom2Obj.Digester.DigestFile(LibUcfeBootstrap.Settings.ConfigFile) as
                        Cylarix.LibUcfe.Entities.ConfiguracionPosCfe;
                    if (aConfig == null)
                        throw new Trx.Exceptions.ConfigurationException(string.Format(
                            "fichero de configuración no válido"));

                    // After a successful import, ConfigFile is cleared and the imported flag is
                    // set, so a later load with the saved settings does not import again.
                    LibUcfeBootstrap.Settings.CopyFromPosCfe(aConfig, false);
                    LibUcfeBootstrap.Settings.ConfigFile = null;
                    LibUcfeBootstrap.Settings.SeHaImportadoUnaPlantilla = true;
                }
                catch (Exception e)
                {
                    // This wraps every failure in the block, including the invalid-file exception
                    // thrown just above, with the file name and the inner message.
                    throw new Trx.Exceptions.ConfigurationException(string.Format(
                        "Imposible leer fichero de configuración {0}:{1}", LibUcfeBootstrap.Settings.ConfigFile,
                        e.Message), e);
                }
            }
        }

        public static void SaveSettings()
        {
            if (LibUcfeBootstrap.Settings != null)
            {
                string sLibUcfeSettingsFileText = GetSettingsFilePath();
                // The file is reopened after Save so the hash covers exactly the bytes that were
                // written.
                LibUcfeBootstrap.Settings.Save(sLibUcfeSettingsFileText);

                using (FileStream outFs = System.IO.File.OpenRead(sLibUcfeSettingsFileText))
                {
                    byte[] hashLibUcfeSettingsFile = null;

                    if (EsWindowsXPWinServer2003())
                    {
                        System.Security.Cryptography.SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                        hashLibUcfeSettingsFile = sHA1CryptoServiceProvider.ComputeHash(outFs);
                    }
                    else
                    {
                        System.Security.Cryptography.SHA256CryptoServiceProvider sha256CryptoServiceProvider = new System.Security.Cryptography.SHA256CryptoServiceProvider();
                        hashLibUcfeSettingsFile = sha256CryptoServiceProvider.ComputeHash(outFs);
                    }

                    // The hash file is overwritten with the encrypted Base64 digest, which
                    // LoadSettings later decrypts and compares.
                    using (StreamWriter sw = new StreamWriter(GetLibUcfeSettingsHashFileName()))
                    {
                        sw.Write(LibUcfeSettings.EncryptToBase64(hashLibUcfeSettingsFile));
                        sw.Close();
                    }
                }

                // The printing tool's config is updated only when printing is enabled; the log
                // limits are written on every save.
                if (LibUcfeBootstrap.Settings.EnablePrinting)
                    SetPrintingProccessArguments(
                        LibUcfeBootstrap.Settings.PrintingServiceDir1,
                        LibUcfeBootstrap.Settings.PrintingServiceDir2);

                SetMaxLogsSizeLogs(LibUcfeBootstrap.Settings.MaxLogs, LibUcfeBootstrap.Settings.SizeLogs);
            }
        }

        static void SetMaxLogsSizeLogs(int maxLogs, int sizeLogs)
        {
            // Targets the entry assembly's own "<exe name>.config" in the AppDomain base directory
            // and throws if that file is absent.
            string configFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location) + ".config");

            if (!File.Exists(configFileName))
                throw new ApplicationException("No se encontró el archivo de configuración de la aplicación .config");

            System.Xml.XmlDocument aDoc = new System.Xml.XmlDocument();
            // With a null resolver, no external resources are resolved while the document loads.
            aDoc.XmlResolver = null;
            aDoc.Load(configFileName);
            System.Xml.XPath.XPathNavigator aNav = aDoc.CreateNavigator();
            System.Xml.XPath.XPathExpression aExpr;
            System.Xml.XPath.XPathNodeIterator aIterator;

            // Every matching param of the LogUcfe appender is updated, so duplicate entries all
            // receive the value. For example, maxLogs 10 and sizeLogs 5 produce "10" and "5mb".
            aExpr = aNav.Compile("//log4net/appender[@name='LogUcfe']/param[@name='MaxSizeRollBackups']");
            aIterator = aNav.Select(aExpr);
            while (aIterator.MoveNext())
            {
                // The node is cloned so that moving onto its attribute in PutValue does not move
                // the iterator's current position.
                System.Xml.XPath.XPathNavigator aNavEach = aIterator.Current.Clone();
                PutValue(aNavEach, string.Empty, "value", aNav.NamespaceURI, maxLogs.ToString());
            }

            aExpr = aNav.Compile("//log4net/appender[@name='LogUcfe']/param[@name='MaxFileSize']");
            aIterator = aNav.Select(aExpr);
            while (aIterator.MoveNext())
            {
                System.Xml.XPath.XPathNavigator aNavEach = aIterator.Current.Clone();
                PutValue(aNavEach, string.Empty, "value", aNav.NamespaceURI, sizeLogs + "mb");
            }

            // The whole document is written back to the same path; nodes that PutValue could not
            // edit are left as they were.
            aDoc.Save(configFileName);
        }

        static void PutValue(System.Xml.XPath.XPathNavigator currentNode, string prefix, string name, string nameSpace,
            string value)
        {
            // A node that cannot be edited is skipped silently. Otherwise an existing attribute is
            // overwritten, or a missing one is created on the current node.
            if (currentNode.CanEdit)
            {
                if (!currentNode.MoveToAttribute(name, nameSpace))
                    currentNode.CreateAttribute(prefix, name, nameSpace, value);
                else
                {
                    currentNode.SetValue(value);
                    // After SetValue, the navigator moves back from the attribute to its element,
                    // so it is positioned on the element in both branches.
                    currentNode.MoveToParent();
                }
            }
        }

        static void SetPrintingProccessArguments(string serviceDir1, string serviceDir2)
        {
            // The other tool's config file is resolved from the current working directory; the
            // settings and hash paths written into it use BaseDirectory, as LoadSettings does.
            string aConfigurationFile =
                System.IO.Path.Combine(Environment.CurrentDirectory, "UcfeConfigurationManager.exe.config");
            System.Configuration.ExeConfigurationFileMap aFileMap =
                new System.Configuration.ExeConfigurationFileMap() {ExeConfigFilename = aConfigurationFile};
            System.Configuration.Configuration aConfiguration =
                System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(aFileMap,
                    System.Configuration.ConfigurationUserLevel.None);

            // The indexer is used directly, so each of these keys must already exist in the other
            // tool's appSettings.
            aConfiguration.AppSettings.Settings["ServiceDir1"].Value = serviceDir1;
            aConfiguration.AppSettings.Settings["ServiceDir2"].Value = serviceDir2;

            aConfiguration.AppSettings.Settings["LibUcfeSettingsFileName"].Value =
                GetSettingsFilePath();
            aConfiguration.AppSettings.Settings["HashFileName"].Value =
                GetLibUcfeSettingsHashFileName();

            // Language is removed rather than set, so after saving it is absent from that file.
            aConfiguration.AppSettings.Settings.Remove("Language");
            aConfiguration.Save();
        }
    }
}
