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
    /// (in name order) describes one object (Trx.Utilities.Dom2Obj form: the root element names
    /// the class in its type attribute, child elements set its properties): the kernel (a
    /// BelreVex such as UcfeKernel; a plain one when no file names it) or one of its services,
    /// which the kernel starts in that order and stops in the reverse one. With reload on, a change
    /// in the directory restarts the server once the changes have been quiet for the processing
    /// time. A file that cannot be read is logged and left out.
    /// </summary>
    public class Bootstrap
    {
        private readonly ILogger logger;
        private readonly string configDirectory;
        private readonly bool reloadOnChanges;
        private readonly int processingInMs;
        private readonly bool logConfiguration;
        private readonly object padlock = new object();
        private BelreVex kernel;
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

        /// <summary>
        /// The running kernel; null while the server is stopped.
        /// </summary>
        public BelreVex Kernel
        {
            get { return kernel; }
        }

        public void Start()
        {
            lock (padlock)
            {
                if (!Directory.Exists(configDirectory))
                    throw new DirectoryNotFoundException(string.Format("No existe el directorio de configuraciones {0}", configDirectory));

                var services = new List<ITrxService>();
                foreach (var file in Directory.GetFiles(configDirectory, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    object configured;
                    try
                    {
                        configured = Digester.DigestFile(file);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("No se pudo leer la configuración {0}.", file), ex);
                        continue;
                    }
                    if (configured is BelreVex)
                        kernel = (BelreVex)configured;
                    else if (configured is ITrxService)
                        services.Add((ITrxService)configured);
                    else
                    {
                        logger.Warn(string.Format("El archivo {0} no describe un servicio.", file));
                        continue;
                    }
                    if (logConfiguration)
                        logger.Info(string.Format("Configuración leída de {0}.", file));
                }

                if (kernel == null)
                    kernel = new BelreVex();
                kernel.Logger = logger;
                foreach (var service in services)
                    kernel.Add(service);
                kernel.Start();

                if (reloadOnChanges && watcher == null)
                {
                    watcher = new FileSystemWatcher(configDirectory, "*.xml");
                    watcher.Changed += ConfigurationChanged;
                    watcher.Created += ConfigurationChanged;
                    watcher.Deleted += ConfigurationChanged;
                    watcher.Renamed += ConfigurationChanged;
                    watcher.EnableRaisingEvents = true;
                }
                logger.Info(string.Format("Ucfe server iniciado: {0} servicio(s) en {1}.", kernel.Services.Values.Count(s => s.State == TrxServiceState.Started), configDirectory));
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
            if (kernel != null)
                kernel.Stop();
            kernel = null;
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
