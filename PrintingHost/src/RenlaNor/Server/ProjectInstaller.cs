/*
 * Installs the service executable as a Windows service whose command line carries an instance
 * name. The constructor keeps that name, then builds a process installer and a service installer
 * with fixed names, which run together through Installers. Install rewrites the AssemblyPath
 * parameter before the base install, so the registered command ends with the argument that
 * RenlaNor reads back at start.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace RenlaNor.Server
{
    // ReSharper disable once UnusedMember.Global

    [RunInstaller(true)] 
    public class ProjectInstaller : Installer 
    {
        /// <summary>
        /// Instance name added to the command line by Install; it does not change the registered
        /// service name.
        /// </summary>
        private string _serviceName;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;
        private IContainer components = null; // Usado no Dispose(bool), gerado automaticamente

        public ProjectInstaller(string serviceName) 
        {
            _serviceName = serviceName;
            InitializeComponent();
        }

        public string ServiceName
        {
            get { return serviceInstaller.ServiceName; }
            set 
            {
                // Null or empty values are ignored, keeping the names set in InitializeComponent.
                if (!string.IsNullOrEmpty(value))
                {
                    serviceInstaller.ServiceName = value;
                    serviceInstaller.DisplayName = value;
                }
            }
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // For instance name Main and AssemblyPath app.exe, the path becomes "app.exe"
            // \instanceName=Main, quoted so that spaces in the path survive.
            string param = "\\instanceName=" + _serviceName;
            string path = Context.Parameters["AssemblyPath"];
            path = string.Format("\"{0}\" {1}", path, param);
            Context.Parameters["AssemblyPath"] = path;
            
            // Runs after the rewrite so the base installers register the extended path.
            base.Install(stateSaver);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);
        }


        // ReSharper disable once RedundantOverridenMember
        protected override void Dispose(bool disposing) 
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Designer de Componente

        /// <summary>
        /// Método necessário para suporte do Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent() 
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();

            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;

            this.serviceInstaller.Description = "Servicio del Repositorio de Representaciones Impresas de la BRAROZA";
            this.serviceInstaller.DisplayName = "C.F.e Representación Impresa Service";
            this.serviceInstaller.ServiceName = "C.F.e Representación Impresa";

            // Adicionando as instâncias aos serviços do instalador.
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller,
            this.serviceInstaller});
        }
        #endregion
    }
}
