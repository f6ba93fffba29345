/*
 * Chooses what to do from the command-line arguments: print usage, install a named service
 * instance, run the host in the console until ENTER, or run as a Windows service. Each option
 * except the service run expects its flag as the only or first argument.
 */
using System;
using System.Configuration.Install;
using System.IO;
using System.Collections;
using System.ServiceProcess;
using RenlaNor.Server;

namespace PrintingHost
{
    static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "/?")
            {
                Console.WriteLine("Uso:");
                Console.WriteLine("BrarozaRepresentacionImpresa --instanceName=[instanciaDestino]");
                Console.WriteLine("BrarozaRepresentacionImpresa --install=[instanciaDestino]");
            }
            else if (args.Length == 1 && args[0].IndexOf("--install=") == 0)
            {
                // "--install=A" gives the instance "A". An empty name after the equals sign
                // installs nothing.
                string instanceName = args[0].Substring("--install=".Length);
                if (!string.IsNullOrEmpty(instanceName))
                {
                    var ti = new ProjectInstaller(instanceName);
                    ti.Context = new InstallContext();
                    // The executable is expected in the current directory under this fixed file
                    // name.
                    ti.Context.Parameters.Add("AssemblyPath", Path.Combine(Environment.CurrentDirectory, "BrarozaRepresentacionImpresa.exe"));
                    ti.ServiceName = instanceName;
                    Hashtable savedState = new Hashtable();
                    ti.Install(savedState);
                }
            }
            else if (Environment.UserInteractive || (args.Length > 0 && args[0].IndexOf("--instanceName=") == 0)) // Mono reports UserInteractive false
            {
                string instanceName = null;
                // Without the argument instanceName stays null, and StartService builds its config
                // keys from the null name.
                if (args.Length > 0 && args[0].IndexOf("--instanceName=") == 0) instanceName = args[0].Substring("--instanceName=".Length);

                // Is in User Interactive mode
                PrintingServiceHost host = new PrintingServiceHost();
                host.StartService(instanceName);
                Console.WriteLine("Servicio iniciado, presione ENTER para cerrar.");
                // Blocks until ENTER is pressed or input ends; then the host is stopped.
                string comando = Console.ReadLine(); // espera por un enter en la consola
                host.StopService();
            }
            else // Run the service 
            {
                ServiceBase[] ServicesToRun;

                ServicesToRun = new ServiceBase[] 
                { 
                    new RenlaNor.Server.RenlaNor(args)
                };
                // Blocks until the service control manager stops the service; args go to the
                // service constructor.
                ServiceBase.Run(ServicesToRun);
            }
        }
    }

}
