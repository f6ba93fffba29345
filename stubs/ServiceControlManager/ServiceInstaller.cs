// Stand-in for System.ServiceProcess.ServiceInstaller and System.Configuration.Install.InstallContext
// (Mono implements neither Uninstall nor a null command line). Uninstalling a service of the
// stand-in service control manager (see ServiceController.cs) removes its record and lock file.
using System;
using System.Collections;
using System.IO;

namespace ServiceControlManager
{
    public class InstallContext
    {
        private readonly string _logFilePath;

        public InstallContext(string logFilePath, string[] commandLine)
        {
            _logFilePath = logFilePath;
        }

        public void LogMessage(string message)
        {
            Console.WriteLine(message);
            if (!string.IsNullOrEmpty(_logFilePath))
                File.AppendAllText(_logFilePath, message + Environment.NewLine);
        }
    }

    public class ServiceInstaller
    {
        public InstallContext Context { get; set; }

        public string ServiceName { get; set; }

        public void Uninstall(IDictionary savedState)
        {
            string lockFile = ServiceController.GetLockFile(ServiceName);
            string record = ServiceController.GetRecordFile(ServiceName);
            if (string.IsNullOrEmpty(ServiceName) || !File.Exists(lockFile) && !File.Exists(record))
                throw new InvalidOperationException($"The specified service {ServiceName} does not exist as an installed service.");
            Context.LogMessage($"Service {ServiceName} is being removed from the system...");
            File.Delete(lockFile);
            File.Delete(record);
            Context.LogMessage($"Service {ServiceName} was successfully removed from the system.");
        }
    }
}
