// Stand-in for the Windows service control manager behind System.ServiceProcess.ServiceController,
// which Mono does not implement. A service here is a program run by mono-service with the lock
// file <temp folder>/<service name>.lock (mono-service -l:), which holds its process id; a
// service without that file does not exist. Stop sends it SIGTERM, as mono-service expects.
using System;
using System.Diagnostics;
using System.IO;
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

        private Process GetProcess()
        {
            string lockFile = GetLockFile(_serviceName);
            if (string.IsNullOrEmpty(_serviceName) || !File.Exists(lockFile))
                throw new InvalidOperationException($"Service {_serviceName} was not found on computer '.'.");
            int pid;
            if (!int.TryParse(File.ReadAllText(lockFile).Trim(), out pid))
                return null;
            try
            {
                Process process = Process.GetProcessById(pid);
                return process.HasExited ? null : process;
            }
            catch (ArgumentException)
            {
                return null;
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
            if (GetProcess() == null)
                throw new InvalidOperationException($"Cannot start service {_serviceName} on computer '.': start it with mono-service.");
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
