/*
 * Holds process-wide UCFE state (root directory, settings and license) in static members and
 * builds file paths from it. LoadSettings reads the settings XML from RootPath and then rewrites
 * every %NAME% placeholder in its string properties with a value looked up through
 * ParametroNvDeSistema. Missing names become the literal DEBUGZ. GetSchemaFullPath loads the
 * settings on first use and resolves the schema-name constants below against
 * Settings.SchemasDirectory. Every member reads or writes the same static fields, and none of them
 * takes a lock.
 */
namespace BelreVex.Cfe.Common
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Trx.Exceptions;
    using Entities;

    public static class UcfeInfo
    {
        public const string ProgramName = "UCFE";
        public const int CurrentUcfeVersion = 1;
        /// <summary>
        /// These are relative paths using a literal backslash, meant to be passed to
        /// GetSchemaFullPath. They are returned unchanged when no schemas directory is configured.
        /// </summary>
        public const string NoSignedCfeXmlSchemaSet = @"Validacion sin firma\CFEDGI.xsd";
        public const string SignatureXmlSchemaSet = @"Validacion con firma\xmldsig-core-schema.xsd";
        public const string XmlEncryptionSchemaSet = @"Validacion con firma\xenc-schema.xsd";
        public const string SignedCfeXmlSchemaSet = @"Validacion con firma\CFEDGI.xsd";
        public const string SobreEmpresasXmlSchemaSet = @"Validacion con firma\EnvioCFE_entreEmpresas.xsd";
        public const string AckSobreDgiXmlSchemaSet = @"Validacion con firma\ACKSobre.xsd";
        public const string AckCfeDgiXmlSchemaSet = @"Validacion con firma\ACKCFE_DGI.xsd";
        public const string AckReporteXmlSchemaSet = @"Validacion con firma\ACKRepDiario.xsd";
        public const string AckCfePartesXmlSchemaSet = @"Validacion con firma\ACKCFE_Partes.xsd";
        public const string AnulRechDgiXmlSchemaSet = @"Validacion con firma\CFEs_Anulados_x_RechazoDGI.xsd";
        /// <summary>
        /// These three fields are shared by every caller in the process. Assigning Settings or
        /// License replaces them for all users at once.
        /// </summary>
        private static string rootPath;
        private static UcfeSettings settings;
        private static LicenciaUcfe license;
        public const decimal CurrentUcfeDbVersion = 20251120.6M;
        public static readonly DateTime FechaPadronEmisoresElectronicos = new DateTime(2017, 12, 6);
        public const decimal OldUcfeDbVersion = 20120817.2M;

        public static string RootPath
        {
            get
            {
                // The base directory is recomputed on every read while the cached path is null or
                // empty. If it throws, the exception is swallowed, rootPath stays null and null is
                // returned.
                if (string.IsNullOrEmpty(rootPath))
                {
                    try
                    {
                        var path = AppDomain.CurrentDomain.BaseDirectory;
                        // Forces the path to end in bin\Debug\ (bin/Debug/ on Mono), so a base
                        // directory such as C:\app\ (or C:\app, as mono-service gives it) becomes C:\app\bin\Debug\.
                        var binDebug = System.IO.Path.Combine("bin", "Debug") + System.IO.Path.DirectorySeparatorChar;
                        // A base directory that already ends in bin\Debug\ is kept as is, so the
                        // suffix is never appended twice.
                        if (!path.EndsWith(binDebug))
                            path = System.IO.Path.Combine(path, binDebug);
                        rootPath = path;
                    }
                    catch
                    {
                    }
                }
                return rootPath;
            }
            set => rootPath = value;
        }

        public static UcfeSettings Settings
        {
            get => settings;
            set => settings = value;
        }

        public static LicenciaUcfe License
        {
            get => license;
            set => license = value;
        }

        /// <summary>
        /// Plain concatenation, so RootPath must end in a separator. For example, C:\app\bin\Debug\
        /// gives C:\app\bin\Debug\UCFE.config.xml.
        /// </summary>
        public static string GetSettingsPath() => $@"{RootPath}{"UCFE"}.config.xml";

        public static void LoadSettings()
        {
            // Settings is assigned before the placeholder pass, so if the database pass fails the
            // deserialized values are still in place.
            Settings = UcfeSettings.Deserialize(GetSettingsPath());
            LoadUcfeSettingsFromDataBase(Settings);
        }

        public static void LoadUcfeSettingsFromDataBase(UcfeSettings settings)
        {
            try
            {
                var properties = settings.GetType().GetProperties();

                // Only string properties and arrays of ContenedorCylarix are scanned; each array
                // element has its own string properties filled one level deep.
                foreach (var propertyInfo in properties
                    .Where(t => t.CanRead && (t.PropertyType == typeof(string) || t.PropertyType == typeof(ContenedorCylarix[]))))
                {
                    var value = propertyInfo;
                    if (value.PropertyType == typeof(ContenedorCylarix[]))
                    {
                        var ucfeSubsettingProps = (ContenedorCylarix[])value.GetValue(settings, null);
                        // A null or empty array is skipped. Elements are treated only one level
                        // deep, so arrays nested inside an element are not scanned.
                        if (ucfeSubsettingProps != null && ucfeSubsettingProps.Count() > 0)
                            foreach (var ucfeSubsettingProp in ucfeSubsettingProps)
                            {
                                var subProps = ucfeSubsettingProp.GetType().GetProperties();
                                foreach (var propInfo in subProps.Where(t => t.CanRead && (t.PropertyType == typeof(string))))
                                {
                                    SetSettingValue(ucfeSubsettingProp, propInfo);
                                }
                            }
                    }
                    else
                    {
                        SetSettingValue(settings, value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void SetSettingValue(object settings, PropertyInfo propertyInfo)
        {
            // Lazy match: in "%A%x%B%" "A" and "B" are looked up separately, and each %...%
            // span is swapped for its own value.
            string patron = @"%(.*?)%";
            var regex = new Regex(patron);
            // A null property is treated as empty text, so it cannot match and is left null.
            var value = (string)propertyInfo.GetValue(settings, null) ?? "";
            Match match = regex.Match(value, 0);

            if (value != null && match.Success)
            {
                // Every match is replaced in one pass. For example, "%SMTP%:25" becomes
                // "mail.x:25" when the parameter's Valor is "mail.x", or "DEBUGZ:25" when Get
                // returns null.
                propertyInfo.SetValue(settings, regex.Replace(value, m =>
                {
                    var param = ParametroNvDeSistema.Get(m.Groups[1].Value);
                    return param != null ? param.Valor : "DEBUGZ";
                }));
            }
        }

        public static void SaveSettings()
        {
            // This does nothing while Settings is null. Otherwise it writes to the same path
            // LoadSettings reads from, including any placeholder values already substituted.
            if (Settings != null)
                Settings.Serialize(GetSettingsPath());
        }

        public static string GetSchemaFullPath(string schemaName)
        {
            // Lazy load: the first call reads the file and runs the database pass. Later calls
            // reuse the cached Settings.
            if (Settings == null)
                LoadSettings();

            // LoadSettings can leave Settings null, and this check turns that case into a
            // BugException instead of a NullReferenceException on the next line.
            if (Settings == null)
                throw new BugException();

            if (string.IsNullOrEmpty(Settings.SchemasDirectory))
                return schemaName;

            // For example, with SchemasDirectory D:\xsd and NoSignedCfeXmlSchemaSet, the result is
            // D:\xsd\Validacion sin firma\CFEDGI.xsd.
            return Path.Combine(Settings.SchemasDirectory, schemaName);
        }
    }
}
