/*
 * Hosts the printing service on an HTTP endpoint named in config, copies settings into
 * PrintingService's static fields, and may start a spool consumer on its own thread. A 10-second
 * timer then calls PrintingService.CheckMemoryAndInactivity under a lock. StartService must run
 * first, because it configures the static Logger that StopService also uses. StopService undoes
 * the start in order: it closes the host with a 15-second limit, stops the consumer and waits up
 * to 30 seconds for its thread, then shuts down the thread pool.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using RenlaNor.Server;
using RenlaNor.Client.Common;
using System.IO;
using System.Reflection;
using Trx.Logging;
using Log = Trx.Logging;

namespace PrintingHost
{
    sealed class PrintingServiceHost
    {
        private ServiceHost _serviceHost;
        private string _instanceName;
        private System.Timers.Timer _ventanaInactividad;
        private SpoolConsumerService _spoolConsumerService;
        private string _spoolDirectory;
        private string _pdfDirectory;
        /// <summary>
        /// Stays null until ConfigureLogging runs at the start of StartService.
        /// </summary>
        public static ILogger Logger;
        private Thread _consumerThread;

        private System.Timers.Timer Timer5_Milisegundos;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so this lock keeps a slow
        /// check from overlapping the next tick.
        /// </summary>
        private readonly object _syncRoot = new object();
    

        public PrintingServiceHost()
        {

        }

        public void StartService(string nombreDeInstancia)
        {
            try
            {
                _instanceName = nombreDeInstancia;
                // Runs first because Logger is used from the next lines on, and after
                // _instanceName is set so the log4net instanceName property gets the value.
                ConfigureLogging();
                var reader = new AppSettingsReader();
                // The key is the instance name plus ".EndpointName": instance "A" reads
                // "A.EndpointName", and a null instance name reads ".EndpointName". GetValue
                // throws if the key is missing.
                string endpointName = (string)reader.GetValue(_instanceName + ".EndpointName", typeof(string));

                Logger.Info($"BrarozaRepImpresaService - Iniciando {endpointName}");

                _serviceHost = new ServiceHost(typeof(PrintingService));

                BasicHttpBinding tcpBinding = new BasicHttpBinding();

                // Every message and reader limit is raised to its maximum so large documents and
                // byte arrays are not rejected.
                tcpBinding.MaxBufferPoolSize = Int64.MaxValue;
                tcpBinding.MaxBufferSize = Int32.MaxValue;
                tcpBinding.MaxReceivedMessageSize = Int64.MaxValue;
                tcpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                tcpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                tcpBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                tcpBinding.ReaderQuotas.MaxDepth = Int32.MaxValue;
                tcpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;


                // The ServiceHost has no base addresses, so endpointName must be an absolute URI.
                var endpoint = _serviceHost.AddServiceEndpoint(typeof(IPrintingService), tcpBinding, endpointName);
                
                _serviceHost.Open();


                int minutes = Convert.ToInt32(reader.GetValue(".MaxUsosGeneradorRepImpresa", typeof(string)));
                
                PrintingService._maxUsosGeneradorRepImpresa = minutes;
                PrintingService._instanceName = nombreDeInstancia;
                // If the key is missing the value defaults to 20; a value that is present but not
                // numeric makes int.Parse throw and StartService fail.
                PrintingService.WarnSeconds =  ConfigurationManager.AppSettings["WarnSeconds"] == null ? 20 : int.Parse(ConfigurationManager.AppSettings["WarnSeconds"]);
                PrintingService.WarnSecondsMultipleGenerations = ConfigurationManager.AppSettings["WarnSecondsMultipleGenerations"] == null ? 5 : int.Parse(ConfigurationManager.AppSettings["WarnSecondsMultipleGenerations"]);
                

                PrintingService._repImpresasDirectory = (string)reader.GetValue(".RepImpresasDirectory", typeof(string));

                PrintingService.CustomThreadPool = new BelreVex.Cfe.Common.CustomThreadPool.CustomThreadPool(null, null);
                // If absent, the defaults are 1 minimum thread, 8 maximum threads and a timeout of
                // 60000.
                PrintingService.CustomThreadPool.MinThreads = ConfigurationManager.AppSettings["CustomThreadPool.MinThreads"] != null ? Convert.ToInt32(reader.GetValue("CustomThreadPool.MinThreads", typeof(string))) : 1;
                PrintingService.CustomThreadPool.MaxThreads = ConfigurationManager.AppSettings["CustomThreadPool.MaxThreads"] != null ? Convert.ToInt32(reader.GetValue("CustomThreadPool.MaxThreads", typeof(string))) : 8;
                PrintingService._timeout = ConfigurationManager.AppSettings["Timeout"] != null ? Convert.ToInt32(reader.GetValue("Timeout", typeof(string))) : 60000;

                // The flag is true only while Dummy runs on a throwaway instance. The spool branch
                // below sets it to true again.
                PrintingService._tieneImpresion = true;
                PrintingService _printingService = new PrintingService();
                _printingService.Dummy();
                PrintingService._tieneImpresion = false;

                string queueMode = ConfigurationManager.AppSettings["QueueMode"];
                // A missing QueueMode, or "MYSQL" in any letter case, enables the spool. Any other
                // value skips the directories and the consumer thread.
                if ((queueMode == null) || (queueMode.ToUpper() == "MYSQL"))
                {
                    // This is the directory where the service check for files to be printed
                    _spoolDirectory = (string) reader.GetValue(".SpoolRepImpresaDirectory", typeof(string));
                    // For example, root "C:\spool" and instance "A" give "C:\spool\A", with PDFs
                    // in "C:\spool\A\Pdfs".
                    _spoolDirectory = Path.Combine(_spoolDirectory, _instanceName);

                    // This is the folder where the report pdf is stored after print
                    _pdfDirectory = Path.Combine(_spoolDirectory, "Pdfs");

                    if (!Directory.Exists(_spoolDirectory))
                    {
                        DirectoryInfo directories = Directory.CreateDirectory(_spoolDirectory);
                    }

                    if (!Directory.Exists(_pdfDirectory))
                    {
                        DirectoryInfo directories = Directory.CreateDirectory(_pdfDirectory);
                    }

                    PrintingService.DirectorioSpool = _spoolDirectory;
                    // The error folder is the same Pdfs folder as _pdfDirectory.
                    PrintingService.DirectorioSpoolError = Path.Combine(_spoolDirectory, "Pdfs");
                    
                    PrintingService._tieneImpresion = true;
                    // A new Thread is a foreground thread by default, so it keeps the process
                    // alive until the consumer stops.
                    _consumerThread = new Thread(RunSpoolConsumer);
                    _consumerThread.Start();

                }

                Console.WriteLine($"Servicio {endpointName} Instancia de generador de representacion impresa {PrintingService._maxUsosGeneradorRepImpresa}");


                // Configurando el Timer que controla el periodo de inactividad del servicio

                Logger.Info($"Configurando el Timer que controla el periodo de inactividad del servicio");

                // Interval is in milliseconds, so the check runs every 10 seconds. Setting Enabled
                // and calling Start both start the timer.
                Timer5_Milisegundos = new System.Timers.Timer();

                // Quiero que se chequee la variable de memoria en vivo y otras variables.
                Timer5_Milisegundos.Interval = 10000;
                Timer5_Milisegundos.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
                Timer5_Milisegundos.Enabled = true;
                Timer5_Milisegundos.Start();
            }
            catch (Exception error)
            {
                // Rethrown after printing, so the caller in Program or the service sees the
                // failure.
                Console.WriteLine("Error en la consola: " + error.Message);
                throw;
            }
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_syncRoot)
            {
                PrintingService.CheckMemoryAndInactivity();
            }
        }

        private void RunSpoolConsumer()
        {
            // This object is created on the consumer thread itself, so _spoolConsumerService stays
            // null until that thread runs. StopService only stops and joins when it is set.
            _spoolConsumerService = new SpoolConsumerService(_spoolDirectory, _pdfDirectory, Logger);
            _spoolConsumerService.Run();
        }

        private void ExitOnDeadline()
        {
            Logger.Info($"Hora límite para el proceso");
            Environment.Exit(1);
        }

        public void StopService()
        {


            // Close down the service gracefully
            if (this._serviceHost != null)
            {
                // A faulted host is skipped, because Close on a faulted communication object
                // throws.
                if (this._serviceHost.State != CommunicationState.Faulted)
                {
                    try
                    {
                        // If Close fails or exceeds 15 seconds, the catch aborts the host.
                        this._serviceHost.Close(TimeSpan.FromSeconds(15)); // wait 15 seconds
                    }
                    catch (Exception exc)
                    {
                        Logger.Warn($"OnStop - Stop ServiceHost", exc);
                        this._serviceHost.Abort();
                    }
                }
            }


            // aborta los servicios
            string queueMode = ConfigurationManager.AppSettings["QueueMode"];
            // This is the same QueueMode test as in StartService, so only what was started gets
            // stopped.
            if ((queueMode == null) || (queueMode.ToUpper() == "MYSQL"))
            {

                if (_spoolConsumerService != null)
                {
                    _spoolConsumerService.Stop();

                    // Join returns false if the thread is still running after 30 seconds; only
                    // then is it aborted.
                    if (!_consumerThread.Join(30000)) // wait 30 seconds
                    {
                        Logger.Warn($"OnStop - consumerThread");
                        _consumerThread.Abort();
                    }
                }
            }

            // Limpia el CustomTheadPool
            if (PrintingService.CustomThreadPool != null) PrintingService.CustomThreadPool.Shutdown();

            Logger.Info($"Servicio detenido.");

        }

        private void ConfigureLogging()
        {
            LogManager.Domain = "braroza.printingservice";
            // The log configuration is read from the application's own config file: "Host.exe"
            // gives "Host.exe.config" in the same folder.
            var nf = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), Path.GetFileName(Assembly.GetEntryAssembly().Location) + ".config");
            LogManager.LoggerFactory = new Log4NetLoggerFactory {ConfigFile = nf};
            log4net.GlobalContext.Properties["instanceName"] = _instanceName;
            LogManager.Renderer = new Renderer();
            Logger = Log.LogManager.GetLogger("PrintingService.cs");
        }
    }
}
