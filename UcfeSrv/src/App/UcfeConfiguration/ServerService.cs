using System.ServiceProcess;
using BelreVex;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// The service mode: starts the server when the service starts and shuts it down when it
    /// stops.
    /// </summary>
    internal class ServerService : ServiceBase
    {
        private readonly Bootstrap server;

        public ServerService(Bootstrap server)
        {
            this.server = server;
            ServiceName = UcfeServiceInstaller.DefaultServiceName;
        }

        protected override void OnStart(string[] args)
        {
            server.Start();
        }

        protected override void OnStop()
        {
            LogManager2.Flush();
            server.Shutdown();
        }
    }
}
