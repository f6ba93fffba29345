using System.Configuration.Install;
using System.ServiceProcess;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Installs (or removes) the server as a Windows service that runs this executable
    /// ("assemblypath" in the context) under the local system account, started automatically.
    /// </summary>
    internal class UcfeServiceInstaller : Installer
    {
        public const string DefaultServiceName = "UCFESRV";

        private readonly ServiceInstaller serviceInstaller;

        public UcfeServiceInstaller()
            : this(DefaultServiceName)
        {
        }

        protected UcfeServiceInstaller(string serviceName)
        {
            serviceInstaller = new ServiceInstaller { ServiceName = serviceName, DisplayName = serviceName, StartType = ServiceStartMode.Automatic };
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(serviceInstaller);
        }

        public string ServiceName
        {
            get { return serviceInstaller.ServiceName; }
            set { serviceInstaller.ServiceName = value; }
        }

        public string DisplayName
        {
            get { return serviceInstaller.DisplayName; }
            set { serviceInstaller.DisplayName = value; }
        }
    }

    /// <summary>
    /// Installs (or removes) one printing-service process beside the server.
    /// </summary>
    internal class PrintingServiceInstaller : UcfeServiceInstaller
    {
        public PrintingServiceInstaller(string serviceName)
            : base(serviceName)
        {
        }
    }
}
