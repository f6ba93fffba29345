/*
 * Runs the printing host as a Windows service and takes the instance name from the process
 * arguments given to the constructor. OnStart passes that name to
 * PrintingServiceHost.StartService, and OnStop calls StopService on the same host.
 */
namespace RenlaNor.Server
{
    using System.ComponentModel;
    using System.ServiceProcess;
    using PrintingHost;

    // ReSharper disable once RedundantOverridenMember
    public class RenlaNor : ServiceBase 
    {
        /// <summary>
        /// Process command-line arguments, not the start parameters that OnStart receives.
        /// </summary>
        private readonly string[] _args;
        private readonly PrintingServiceHost _printingServiceHost = new PrintingServiceHost();

        private IContainer components = null; // Usado no Dispose(bool), gerado automaticamente

        public RenlaNor(string[] args) 
        {
            _args = args;
            InitializeComponent();
        }
        
        protected override void OnStart(string[] args) 
        {
            string instanceName = ""; // no name: the ".<setting>" keys and the spool folder itself
            // Only the first argument is checked, and only when it begins with the prefix, so
            // \instanceName=Main yields Main.
            if (_args.Length > 0 && _args[0].IndexOf("\\instanceName=") == 0) instanceName = _args[0].Substring("\\instanceName=".Length);
            _printingServiceHost.StartService(instanceName);             

            // starts the Consumer
        }

        protected override void OnStop() 
        {
            _printingServiceHost.StopService();
        }

        protected override void Dispose(bool disposing) 
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Componenet Designer generated code

        private void InitializeComponent() 
        {
            // 
            // Braroza
            // 
            this.ServiceName = "C.F.e Representación Impresa";
        }

        #endregion
    }
}
