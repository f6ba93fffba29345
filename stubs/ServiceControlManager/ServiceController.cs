// Stand-in for the Windows service control manager behind System.ServiceProcess.ServiceController,
// which Mono does not implement. A service here is a program run by mono-service with the lock
// file <temp folder>/<service name>.lock (mono-service -l:), which holds its process id while it
// runs; mono-service deletes it when the service stops. The first time the lock is found, the
// service is recorded as installed in <temp folder>/<service name>.service (its working folder and
// command line), and it stays installed, Stopped while no lock names a live process, until it is
// uninstalled (ServiceInstaller.cs). Stop sends it SIGTERM, as mono-service expects; Start runs the
// recorded command line again.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace ServiceControlManager
{
    public class ServiceController
    {
        private readonly string _serviceName;

        public ServiceController(string name)
        {
            _serviceName = name;
        }

        internal static string GetLockFile(string serviceName)
        {
            return Path.Combine(Path.GetTempPath(), serviceName + ".lock");
        }

        internal static string GetRecordFile(string serviceName)
        {
            return Path.Combine(Path.GetTempPath(), serviceName + ".service");
        }

        private Process GetProcess()
        {
            string record = GetRecordFile(_serviceName);
            int pid;
            try
            {
                if (string.IsNullOrEmpty(_serviceName) || !int.TryParse(File.ReadAllText(GetLockFile(_serviceName)).Trim(), out pid))
                    pid = 0;
            }
            catch (IOException)
            {
                // No lock file (or deleted while read): the service is not running.
                pid = 0;
            }
            Process process = null;
            try
            {
                process = pid == 0 ? null : Process.GetProcessById(pid);
                if (process != null && process.HasExited)
                    process = null;
            }
            catch (ArgumentException)
            {
            }
            if (process != null && !File.Exists(record))
                File.WriteAllLines(record, new[] { Run("readlink", $"/proc/{pid}/cwd") }
                    .Concat(File.ReadAllText($"/proc/{pid}/cmdline").TrimEnd('\0').Split('\0')));
            if (process == null && (string.IsNullOrEmpty(_serviceName) || !File.Exists(record)))
                throw new InvalidOperationException($"Service {_serviceName} was not found on computer '.'.");
            return process;
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The service's name; reading it looks the service up, as Windows does.</summary>
        public string DisplayName
        {
            get { GetProcess(); return _serviceName; }
        }

        public ServiceControllerStatus Status
        {
            get { return GetProcess() != null ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
        }

        public bool CanStop
        {
            get { return Status == ServiceControllerStatus.Running; }
        }

        public void Stop()
        {
            Process process = GetProcess();
            if (process == null)
                throw new InvalidOperationException($"Cannot stop {_serviceName} service on computer '.'.");
            using (Process kill = Process.Start("kill", process.Id.ToString()))
                kill.WaitForExit();
        }

        public void Start()
        {
            if (GetProcess() != null)
                throw new InvalidOperationException($"An instance of the service {_serviceName} is already running.");
            // In the background with no console, as the mono-service script starts it.
            string[] record = File.ReadAllLines(GetRecordFile(_serviceName));
            var start = new ProcessStartInfo("/bin/sh", "-c 'exec \"$@\" </dev/null >/dev/null 2>&1 &' sh " +
                string.Join(" ", record.Skip(1).Select(a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                WorkingDirectory = record[0], UseShellExecute = false
            };
            using (Process shell = Process.Start(start))
                shell.WaitForExit();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime limit = DateTime.Now + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.Now > limit)
                    throw new System.ServiceProcess.TimeoutException($"Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }
    }
}
