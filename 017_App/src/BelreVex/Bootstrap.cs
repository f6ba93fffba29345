using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Trx.Logging;
using Trx.Utilities.Dom2Obj;

namespace BelreVex
{
    /// <summary>
    /// Builds the server from its configuration directory and runs it: every *.xml file there
    /// (in name order) describes one service (Trx.Utilities.Dom2Obj form: the root element names
    /// the class in its type attribute, child elements set its properties), and the services are
    /// started in that order and stopped in the reverse one. With reload on, a change in the
    /// directory restarts the server once the changes have been quiet for the processing time.
    /// </summary>
    public class Bootstrap
    {
        private readonly ILogger logger;
        private readonly string configDirectory;
        private readonly bool reloadOnChanges;
        private readonly int processingInMs;
        private readonly bool logConfiguration;
        private readonly object padlock = new object();
        private readonly List<ITrxService> services = new List<ITrxService>();
        private FileSystemWatcher watcher;
        private Timer reloadTimer;

        public Bootstrap(ILogger logger, string configDirectory, bool reloadOnChanges, bool useSharedBaseDirectory,
            int processingInMs, bool logConfiguration)
            : this(logger, configDirectory, reloadOnChanges, useSharedBaseDirectory, processingInMs, null, logConfiguration)
        {
        }

        public Bootstrap(ILogger logger, string configDirectory, bool reloadOnChanges, bool useSharedBaseDirectory,
            int processingInMs, TextWriter output, bool logConfiguration)
        {
            this.logger = logger;
            // A relative directory is taken from the program's own directory when the base
            // directory is shared, else from the working directory.
            this.configDirectory = Path.GetFullPath(useSharedBaseDirectory
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configDirectory)
                : configDirectory);
            this.reloadOnChanges = reloadOnChanges;
            this.processingInMs = processingInMs;
            this.logConfiguration = logConfiguration;
            ConsoleOutput = output ?? Console.Out;
        }

        /// <summary>
        /// Where the server writes its console output.
        /// </summary>
        public TextWriter ConsoleOutput { get; private set; }

        public IList<ITrxService> Services
        {
            get { return services; }
        }

        public void Start()
        {
            lock (padlock)
            {
                if (!Directory.Exists(configDirectory))
                    throw new DirectoryNotFoundException(string.Format("No existe el directorio de configuraciones {0}", configDirectory));

                foreach (var file in Directory.GetFiles(configDirectory, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    var service = Digester.DigestFile(file) as ITrxService;
                    if (service == null)
                    {
                        logger.Warn(string.Format("El archivo {0} no describe un servicio.", file));
                        continue;
                    }
                    if (logConfiguration)
                        logger.Info(string.Format("Servicio {0} leído de {1}.", service.Name, file));
                    service.Id = services.Count + 1;
                    services.Add(service);
                }

                foreach (var service in services)
                {
                    try
                    {
                        service.Start();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("No se pudo iniciar el servicio {0}.", service.Name), ex);
                    }
                }

                if (reloadOnChanges && watcher == null)
                {
                    watcher = new FileSystemWatcher(configDirectory, "*.xml");
                    watcher.Changed += ConfigurationChanged;
                    watcher.Created += ConfigurationChanged;
                    watcher.Deleted += ConfigurationChanged;
                    watcher.Renamed += ConfigurationChanged;
                    watcher.EnableRaisingEvents = true;
                }
                logger.Info(string.Format("Ucfe server iniciado: {0} servicio(s) en {1}.", services.Count(s => s.State == TrxServiceState.Started), configDirectory));
            }
        }

        public void Shutdown()
        {
            lock (padlock)
            {
                if (watcher != null)
                {
                    watcher.Dispose();
                    watcher = null;
                }
                if (reloadTimer != null)
                {
                    reloadTimer.Dispose();
                    reloadTimer = null;
                }
                StopServices();
                logger.Info("Ucfe server detenido.");
            }
        }

        private void StopServices()
        {
            for (int i = services.Count - 1; i >= 0; i--)
            {
                if (services[i].State != TrxServiceState.Started)
                    continue;
                try
                {
                    services[i].Stop();
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("No se pudo detener el servicio {0}.", services[i].Name), ex);
                }
            }
            services.Clear();
        }

        private void ConfigurationChanged(object sender, FileSystemEventArgs e)
        {
            lock (padlock)
            {
                if (reloadTimer == null)
                    reloadTimer = new Timer(Reload);
                reloadTimer.Change(processingInMs, Timeout.Infinite);
            }
        }

        private void Reload(object state)
        {
            try
            {
                logger.Info("Cambió la configuración: reiniciando el servidor.");
                lock (padlock)
                    StopServices();
                Start();
            }
            catch (Exception ex)
            {
                logger.Error("No se pudo reiniciar el servidor.", ex);
            }
        }
    }
}
