/*
 * Registers, through RunInstaller, an installer that sets up LibUcfeService as an automatically
 * started Windows service with a fixed description, whose name callers can change through
 * ServiceName.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace CfeInbox
{
    [RunInstaller(true)]
    internal class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;
        private IContainer components = null;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        public string ServiceName
        {
            get
            {
                return serviceInstaller.ServiceName;
            }
            set
            {
                // Null or empty names are ignored, so the names set in InitializeComponent stay.
                if (string.IsNullOrEmpty(value))
                    return;
                serviceInstaller.ServiceName = value;
                // The display name follows the service name, so both always match after a rename.
                serviceInstaller.DisplayName = value;
            }
        }

        /// <summary>The name the service is installed under unless the user picks another.</summary>
        public string DefaultInstanceName
        {
            // This equals the name InitializeComponent assigns, so ServiceName returns it until it
            // is reassigned.
            get { return "LibUcfeService"; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();
            serviceProcessInstaller.Password = null;
            serviceProcessInstaller.Username = null;
            serviceInstaller.Description = "Servicio de comprobantes fiscales electrónicos";
            serviceInstaller.DisplayName = "LibUcfeService";
            serviceInstaller.ServiceName = "LibUcfeService";
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { serviceInstaller, serviceProcessInstaller });
        }
    }
}
