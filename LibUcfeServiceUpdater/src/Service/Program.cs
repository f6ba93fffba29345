/*
 * Command-line entry point of the updater: it checks that the settings file exists, parses an
 * optional deploy or get argument into a target version, loads and verifies the settings, and
 * reads the installed service's file version. Then it either downloads the update and deploys it
 * or only deploys. Each failure is logged through Updater.Log and ends the run, and exceptions,
 * including a rejected settings hash, are caught at the end and logged.
 */
using System;
using Cylarix.LibUcfe;
using System.IO;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Reflection;

namespace Cylarix.LibUcfe.Service
{
    class Program
    {
        static void Usage()
        {
            Console.WriteLine("Modo de uso: LibUcfeServiceUpdater [deploy|get[=version_number]]");
            Console.WriteLine(string.Empty);
            Console.WriteLine("deploy: asume que la actualización ya ha sido descargada e intenta desplegarla");
            Console.WriteLine("   get: descarga y despliega la actualización de UCFE cliente. El parámetro version_number debe");
            Console.WriteLine("        especificarse en el formato major.minor (ejemplo 2.2), de omitirse se consulta por la");
            Console.WriteLine("        última revisión de UCFE cliente actualmente instalada");
        }

        static void Main(string[] args)
        {
            try
            {
                Version softwareVersion = typeof(Program).Assembly.GetName().Version;

                string settingsPath = LibUcfeInfo.GetSettingsPath();
                // Checked before argument parsing, so nothing else runs without a settings file.
                if (!File.Exists(settingsPath))
                {
                    Updater.Log(string.Format("ERROR: no se ha encontrado el archivo {0}", settingsPath), true);
                    return;
                }

                bool deployOnly = false;    // asume que el despliegue ya se ha descargado y realiza un intento de despliegue
                bool getUpdate = false;     // solicita actualización mediante el Web Service
                // Defaults to this updater's own version, which is reduced to major.minor before
                // use.
                Version getUpdateVersion = softwareVersion;

                if (args.Length == 0 || args[0].ToLower() == "get")
                {
                    // utilizar la versión reducida (sólo major.minor) para no comprometer la seguridad de las descargas de la
                    // actualización entre Web Service y UCFE cliente
                    getUpdateVersion = new Version(softwareVersion.Major, softwareVersion.Minor);
                    getUpdate = true;
                }
                else
                {
                    string param = args[0].ToLower();
                    // Six is the length of "deploy", the shortest valid argument, and the
                    // short-circuit keeps Substring(0, 4) in range; "get=2" has length 5 and is
                    // rejected.
                    if (param.Length < 6 || (param != "deploy" && param.Substring(0, 4) != "get="))
                    {
                        Usage();
                        return;
                    }

                    if (param == "deploy") deployOnly = true;
                    else
                    {
                        // The version text after "get=" comes from the original argument, so
                        // "get=2.3" parses as 2.3, while "get=10" passes the length check but
                        // fails TryParse, which needs at least major.minor.
                        if (!Version.TryParse(args[0].Substring(4), out getUpdateVersion))
                        {
                            Usage();
                            return;
                        }
                        getUpdate = true;
                    }

                    // utilizar la versión reducida (sólo major.minor) para no comprometer la seguridad de las descargas de la
                    // actualización entre Web Service y UCFE cliente
                    getUpdateVersion = new Version(getUpdateVersion.Major, getUpdateVersion.Minor);
                }

                // Deploy-only runs skip the start banner.
                if (!deployOnly)
                    Updater.Log("********************************************* INICIO DE ACTUALIZACIÓN *********************************************", true);

                string settings = args.Length == 0 ? "sin parámetros" : ("parámetros: " + args[0]);

                Updater.Log(string.Format("Actualizador UCFE cliente versión {0} ({1})", softwareVersion, settings), true);

                // Throws when the settings hash does not match; the outer catch logs it and the
                // run stops.
                LibUcfeInfo.LoadSettings();

                string ucfeServicePath = Path.Combine(LibUcfeInfo.RootPath, "LibUcfeService.exe");
                if (!File.Exists(ucfeServicePath))
                {
                    Updater.Log(string.Format("No se encontró el archivo del servicio: {0}, imposible actualizar", ucfeServicePath), true);
                    return;
                }

                // Reads the version from the service executable's file version resource; a missing
                // or unparseable value throws and is caught below.
                Version currentUcfeVersion = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(ucfeServicePath).FileVersion);
                Updater updater = new Updater();

                if (!deployOnly)
                {
                    Console.WriteLine(string.Format("Versión objetivo para actualizar: {0}, ", getUpdateVersion) +
                        string.Format("versión actual de UCFE cliente: {0}", currentUcfeVersion));

                    // A false result ends the run without deploying.
                    if (!updater.JustDownloadAndSave(getUpdateVersion, currentUcfeVersion, false))
                    {
                        return;
                    }
                }

                // Reached after a successful download and also in deploy-only mode, which assumes
                // the update is already on disk.
                updater.DeployUpdate(currentUcfeVersion);
            }
            catch (Exception ex)
            {
                Updater.Log(Updater.CreateExceptionMsg(string.Format("ERROR: se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);
            }
        }
    }
}
