using System.Configuration.Install;
using System.ServiceProcess;

namespace CfeInbox
{
    /// <summary>
    /// Installs or removes one instance of the printing service under the given account; the
    /// program it runs comes from the "assemblypath" parameter of its Context.
    /// </summary>
    internal class ServiceInstaller2 : Installer
    {
        private readonly ServiceInstaller serviceInstaller = new ServiceInstaller();

        public ServiceInstaller2(string serviceName, string userName, string password)
        {
            var processInstaller = new ServiceProcessInstaller();
            // Without an account the service runs as LocalSystem.
            if (string.IsNullOrEmpty(userName))
                processInstaller.Account = ServiceAccount.LocalSystem;
            else
            {
                processInstaller.Account = ServiceAccount.User;
                processInstaller.Username = userName;
                processInstaller.Password = password;
            }
            ServiceName = serviceName;
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { serviceInstaller, processInstaller });
        }

        public string ServiceName
        {
            get { return serviceInstaller.ServiceName; }
            set
            {
                serviceInstaller.ServiceName = value;
                serviceInstaller.DisplayName = value;
            }
        }
    }
}
