/*
 * Stops and uninstalls a service deployment described by LibUcfeInfo.Settings. DeployDelete loads
 * the settings, then StopServices asks a ServiceController to stop the configured instance. It
 * falls back to killing processes by image name when the service is missing, cannot stop or times
 * out. When printing is enabled, the same happens for two numbered printing services. The
 * configured instance and both printing services are then uninstalled through ServiceInstaller,
 * with failures logged and skipped. Every step reports through Log, which writes to the console
 * and appends to a file in the folder GetDefaultLogDirectoryName picks.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using InstallContext = ServiceControlManager.InstallContext;
using ServiceController = ServiceControlManager.ServiceController;
using ServiceInstaller = ServiceControlManager.ServiceInstaller;

namespace Cylarix.LibUcfe.Service
{
    /// <summary>
    /// Keeps no state of its own; everything it acts on comes from LibUcfeInfo.Settings and the
    /// constants below.
    /// </summary>
    class Eliminator
    {
        /// <summary>
        /// The uninstall loop near the end builds its names from a literal of the same text, not
        /// from this constant.
        /// </summary>
        public const string PrintingServiceName = "RenlaNor";
        /// <summary>
        /// Image name without extension, matched by KillProcess when the main service cannot be
        /// stopped through its controller.
        /// </summary>
        public const string LibUcfeServiceImageName = "LibUcfeService";
        /// <summary>
        /// Used both as the file Log appends to and as the log passed to each InstallContext during
        /// uninstall.
        /// </summary>
        public const string LogFileName = "LibUcfeServiceEliminator.log";

        /// <summary>
        /// Settings must load before StopServices reads them. Any exception from either step is
        /// logged here and not rethrown, so Main still prints its completion message.
        /// </summary>
        public void DeployDelete()
        {
            Log("Comenzando la eliminación.", true);

            try
            {
                LibUcfeInfo.LoadSettings();

                // Returning on false only ends the method early, since nothing follows the call
                // anyway.
                if (!StopServices())
                    return;
            }
            catch (Exception ex)
            {
                Log(CreateExceptionMsg(string.Format("ERROR: se ha capturado una excepción general de ejecución de tipo {0}", ex.GetType()), ex), true);
            }
        }

        /// <summary>
        /// Returns false only when listing or killing throws; finding no match still counts as
        /// success. If one Kill throws, the loop ends and later matches keep running.
        /// </summary>
        private bool KillProcess(string processName)
        {
            Log(string.Format("Forzando la detención del proceso {0}", processName), true);

            try
            {
                // Matches by image name without extension; every matching instance is killed, not
                // only the service's own. Under Mono the image is an argument of the mono process.
                var processes = Process.GetProcesses().Where(p => RunsImage(p, processName)).ToArray();

                if (processes.Length == 0)
                    Log($"No se encontraron instancias en ejecución", true);
                else
                    foreach (var p in processes)
                        p.Kill();
            }
            catch (Exception ex)
            {
                Log(CreateExceptionMsg(string.Format("ERROR: se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries the process name first, then any NUL-separated argument in
        /// /proc/&lt;pid&gt;/cmdline whose file name equals the image plus .exe. For
        /// LibUcfeService, that means an argument ending in LibUcfeService.exe, in any letter case.
        /// </summary>
        private static bool RunsImage(Process process, string imageName)
        {
            try
            {
                return string.Equals(process.ProcessName, imageName, StringComparison.OrdinalIgnoreCase) ||
                    File.ReadAllText($"/proc/{process.Id}/cmdline").Split('\0').Any(a => string.Equals(Path.GetFileName(a), imageName + ".exe", StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                // Gone meanwhile, or no /proc (Windows, where the process name is the image's).
                return false;
            }
        }

        /// <summary>
        /// Returns false only when an unexpected exception occurs while stopping or a kill fails,
        /// and either case skips all uninstalls. Uninstall errors are logged, and it still returns
        /// true.
        /// </summary>
        private bool StopServices()
        {
            bool doKill = false;

            // With no instance name there is no service to query, so it goes straight to killing
            // by image name.
            if (string.IsNullOrEmpty(LibUcfeInfo.Settings.ServiceInstanceName))
                doKill = true;
            else
                try
                {
                    // Stopping existing services
                    Log("Deteniendo los servicios de Ucfe Cliente", true);

                    // A service that does not exist shows up as the InvalidOperationException
                    // handled below.
                    var ctrl = new ServiceController(LibUcfeInfo.Settings.ServiceInstanceName);

                    // A service reporting it cannot be stopped is handled by killing its process
                    // instead.
                    if (ctrl.CanStop)
                    {
                        ctrl.Stop();
                        // Waits up to 60 seconds; a timeout leads to the kill path rather than to
                        // failure.
                        ctrl.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
                    }
                    else
                        doKill = true;
                }
                catch (InvalidOperationException)
                {
                    Log(string.Format("El servicio {0} no se ha encontrado", LibUcfeInfo.Settings.ServiceInstanceName), true);

                    doKill = true;
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    doKill = true;
                }
                catch (Exception ex)
                {
                    Log(CreateExceptionMsg(string.Format("ERROR: se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);

                    // Returning here skips the printing services and every uninstall step.
                    return false;
                }

            if (doKill)
            {
                if (!KillProcess(LibUcfeServiceImageName))
                    return false;
            }
            else
                Log("Los servicios de Ucfe Cliente se han detenido", true);

            // Printing services are only stopped when enabled, but the uninstall loop below
            // removes them either way.
            if (LibUcfeInfo.Settings.EnablePrinting)
            {
                // Reset so only the printing services decide the next kill. Either one of the two
                // needing it triggers a single kill by the base name.
                doKill = false;

                // Stopping existing services
                Log("Deteniendo los servicios de impresión", true);

                // Printing services are named with suffixes "-1" and "-2", e.g.
                // RenlaNor-1.
                for (int i = 1; i <= 2; i++)
                {
                    try
                    {
                        var ctrl = new ServiceController(PrintingServiceName + $"-{i}");

                        if (ctrl.CanStop)
                        {
                            ctrl.Stop();
                            ctrl.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
                        }
                        else
                            doKill = true;
                    }
                    catch (InvalidOperationException)
                    {
                        Log(string.Format("El servicio {0}-{1} no se ha encontrado", PrintingServiceName, i), true);

                        doKill = true;
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                        doKill = true;
                    }
                    catch (Exception ex)
                    {
                        Log(CreateExceptionMsg(string.Format("ERROR: se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);

                        // Ends the loop, so after a failure on -1 the -2 service is not tried and
                        // nothing is uninstalled.
                        return false;
                    }
                }

                if (doKill)
                {
                    // Kills by the base name only, so it matches a process image named
                    // RenlaNor, not the suffixed service names.
                    if (!KillProcess(PrintingServiceName))
                        return false;
                }
                else
                    Log("Los servicios de impresión se han detenido", true);
            }

            try
            {
                // A fresh installer and context per service name, all logging to the same file
                // name.
                ServiceInstaller serviceInstaller = new ServiceInstaller();
                InstallContext context = new InstallContext(LogFileName, null);

                serviceInstaller.Context = context;
                serviceInstaller.ServiceName = LibUcfeInfo.Settings.ServiceInstanceName;
                // Runs even when the name is empty; an exception here is logged and the printing
                // services that follow are still uninstalled.
                serviceInstaller.Uninstall(null);
            }
            catch (Exception ex)
            {
                Log(CreateExceptionMsg(string.Format("ERROR: Al dar de baja los servicios, se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);
            }

            try
            {
                ServiceInstaller serviceInstaller;
                InstallContext context;

                // The try wraps the whole loop, so an exception while uninstalling -1 leaves -2
                // installed.
                for (int i = 1; i <= 2; i++)
                {
                    serviceInstaller = new ServiceInstaller();
                    context = new InstallContext(LogFileName, null);

                    serviceInstaller.Context = context;
                    serviceInstaller.ServiceName = $"RenlaNor-{i}";
                    serviceInstaller.Uninstall(null);
                }
            }
            catch (Exception ex)
            {
                Log(CreateExceptionMsg(string.Format("ERROR: Al dar de baja los servicios, se ha capturado una excepción de ejecución de tipo {0}", ex.GetType()), ex), true);
            }

            return true;
        }

        /// <summary>
        /// With a timestamp, the line reads yyyy/MM/dd HH:mm:ss.fff followed by the message and a
        /// newline. Without one, the message is appended as is, with no line ending. A failing file
        /// write throws to the caller, including from inside the catch blocks above.
        /// </summary>
        public static void Log(string message, bool includeDateTime = true)
        {
            // Write to console
            Console.WriteLine(message);

            string fileName = Path.Combine(GetDefaultLogDirectoryName(), LogFileName);

            if (includeDateTime)
            {
                // Local time, with each part zero-padded and milliseconds given three digits.
                var dt = DateTime.Now;

                // Write to file
                File.AppendAllText(fileName, string.Format("{0:0000}/{1:00}/{2:00} ", dt.Year, dt.Month, dt.Day) +
                                        string.Format("{0:00}:{1:00}:{2:00}.{3:000} {4}{5}",
                                            dt.Hour, dt.Minute, dt.Second, dt.Millisecond, message, Environment.NewLine));
            }
            else
                // Write to file
                File.AppendAllText(fileName, string.Format("{0}", message));
        }

        /// <summary>
        /// Puts the header, the message and the stack trace on separate lines, plus one level of
        /// inner exception; deeper inner exceptions are not included.
        /// </summary>
        public static string CreateExceptionMsg(string message, Exception ex)
        {
            StringBuilder str = new StringBuilder();

            str = str.AppendLine(message);
            str = str.AppendLine(ex.Message);
            str = str.AppendLine(ex.StackTrace);

            if (ex.InnerException != null)
            {
                str = str.AppendLine(ex.InnerException.Message);
                str = str.AppendLine(ex.InnerException.StackTrace);
            }

            return str.ToString();
        }

        /// <summary>
        /// For an entry assembly in &lt;dir&gt;, it tries &lt;dir&gt;/Logs, then
        /// &lt;dir&gt;/../Logs, else ".". It never creates a folder, so writing logs into Logs
        /// requires that folder to exist beforehand.
        /// </summary>
        private static string GetDefaultLogDirectoryName()
        {
            var str = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // When the assembly folder is null, the current directory is used as is, without a
            // Logs subfolder; it exists, so it is returned.
            str = (str == null) ? Directory.GetCurrentDirectory() : Path.Combine(str, "Logs");

            if (!Directory.Exists(str))
            {
                str = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                str = (str == null) ? Directory.GetCurrentDirectory() : Path.Combine(str, "..", "Logs");

                if (!Directory.Exists(str))
                    return ".";
            }

            return str;
        }
    }
}
