/*
 * Runs the per-company batch load: it reads each company's input files from its Entrada folder,
 * cuts each file into request lines with a regular expression, and turns every line into a
 * RequerimientoParaUcfe. Each request is sent through a processor pool of the UcfeKernel, and the
 * formatted replies are written as a _RESULTADO.TXT file in EntradaBackup before the source file
 * moves to TEMP, or to Error when it fails. Work chooses the companies: inside the HourFrom–HourTo
 * window it takes Empresa.GetAll, and outside it only those queued by EjecutarBatch. The queue and
 * the lazy kernel lookup are shared under _lock. TrxService must be assigned before EjecutarBatch
 * or Work runs, since both log through it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Trx.Exceptions;
using Trx.Logging;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex;
using Trx.Utilities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;

namespace BelreVex.Cfe.Core
{
    public class EjecucionBatchTask : ITask
    {
        #region Variables

        /// <summary>
        /// Key under which the constructor registers this instance in ObjectRegistrar, so other
        /// code can find the running task by this name.
        /// </summary>
        public const string RegistrarName = "EjecucionBatchTask";

        private readonly ParametrosManager _parametrosManager = ParametrosManager.GetInstance();

        /// <summary>
        /// Companies asked for through EjecutarBatch and still waiting for the next Work run; it is
        /// only read or changed while holding _lock.
        /// </summary>
        private readonly List<Empresa> _queueEmpresas = new List<Empresa>();

        /// <summary>
        /// Guards _queueEmpresas and the one-time lookup of _ucfeKernel, since EjecutarBatch can be
        /// called from other threads while Work runs.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Volatile so that the double-checked lookup in Task sees a reference assigned by another
        /// thread without taking the lock every time.
        /// </summary>
        private volatile UcfeKernel _ucfeKernel;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the defaults, initializes DAL and BRL, demands that parameters exist, and registers
        /// the instance last, so a failed check leaves nothing registered.
        /// </summary>
        public EjecucionBatchTask()
        {
            // Default values 
            HourFrom = 500;
            // HourFrom and HourTo are HHMM integers, so 500 and 700 mean 05:00 to 07:00.
            HourTo = 700;
            PoolNameTxt = "IUConsole";
            PoolNameXml = "IUConsole";
            // With Threads = 1 the lines of a file are processed one after another, and with
            // Retries = 2 Task runs at most twice per company.
            Threads = 1;
            Retries = 2;

            // Ensure DAL and BRL are initialized correctly
            InitializationUtils.InitializeDalAndBrl();

            var param = _parametrosManager.GetParametros();
            // Without parameters the task cannot run, so construction fails here before
            // registration.
            if (param == null) throw new BugException();

            // Register TrxService
            ObjectRegistrar.GetInstance()[RegistrarName] = this;
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Start of the daily window as HHMM; Work compares hour*100+minute against it inclusively,
        /// so 05:30 becomes 530 and falls inside 500..700.
        /// </summary>
        public int HourFrom { get; set; }

        public int HourTo { get; set; }

        /// <summary>
        /// Total number of Task attempts per company, counting the first; zero or less means Task
        /// is never called, yet the company still counts as processed.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// When set, this pool is used for every file and overrides the XML/text choice; an unknown
        /// name throws inside the per-file handler, so that file moves to Error.
        /// </summary>
        public string PoolName { get; set; }

        /// <summary>
        /// Pool used when the first character of a file's second line is '{'.
        /// </summary>
        public string PoolNameXml { get; set; }

        /// <summary>
        /// Pool used for every other file when PoolName is empty.
        /// </summary>
        public string PoolNameTxt { get; set; }


        /// <summary>
        /// Maximum number of worker threads running at once for the lines of one file; only values
        /// above 1 turn threading on.
        /// </summary>
        public int Threads { get; set; }

        /// <summary>
        /// Supplies the Logger, Name and State that the methods use; State equal to Stopping makes
        /// the loops exit early.
        /// </summary>
        public ITrxService TrxService { get; set; }

        //Lock para lectura escritura de archivos por los threads.
        public static readonly object _lockReadFile = new object();

        #endregion //Propiedades

        #region Methods

        /// <summary>
        /// Ejecuta un batch de forma asincrónica
        /// </summary>
        /// <param name="empresa">La empresa.</param>
        public void EjecutarBatch(Empresa empresa)
        {
            // Deduplicates by Id, so repeated calls for the same company have no effect until Work
            // empties the queue.
            lock (_lock)
            {
                //Si ya está encolado o en cola el batch no se encola
                if (_queueEmpresas.Any(e => e.Id == empresa.Id)) return;

                _queueEmpresas.Add(empresa);
                // The log falls back to RazonSocial when NombreFantasia is null.
                TrxService.Logger.Info(string.Format("[{0}] Encolada la ejecución del Batch de {1}", TrxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial));
            }
        }

        /// <summary>
        /// Walks every subfolder of BatchDirectory and deletes any .txt file last accessed more
        /// than one month ago; any IO exception here is not caught and ends Work.
        /// </summary>
        private void CleanLogsFolder()
        {
            // Loop through each file   
            var files = Directory.EnumerateFiles(UcfeInfo.Settings.BatchDirectory, "*.txt", SearchOption.AllDirectories);

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                if (fileInfo.LastAccessTime < DateTime.Now.AddMonths(-1))
                {
                    // Delete text files that were not accessed in the last month.
                    fileInfo.Delete();
                }
            }
        }

        /// <summary>
        /// One batch run. It cleans old logs, picks the companies, runs Task with retries for each
        /// eligible one, and logs the total time and the slowest company.
        /// </summary>
        public void Work()
        {
            var inicioBatch = DateTime.Now;

            // Cantidad de empresas procesadas
            var empresasProcesadas = 0;

            // Datos de la empresa mas demorada
            var empresaMaxTime = -1;
            var empresaMaxTimeNombre = string.Empty;
            var maxTime = new TimeSpan(0);

            Stopwatch stopWatch = new Stopwatch();

            TrxService.Logger.Info($"[{TrxService.Name}] Window Period of Execution = {HourFrom} - {HourTo}");
            TrxService.Logger.Info($"[{TrxService.Name}] Cleaning log folder...");
            CleanLogsFolder();

            var now = DateTime.Now;
            // Turns the current time into HHMM, so 06:45 becomes 645; with the defaults 700
            // (07:00) is still inside the window and 701 is not.
            var timespanNow = now.Hour * 100 + now.Minute;
            List<Empresa> empresas;
            if (timespanNow >= HourFrom && timespanNow <= HourTo)
            {
                // Inside the window the run takes the full list and clears the queue, so pending
                // requests are dropped instead of being run again after this pass.
                lock (_lock)
                {
                    empresas = Empresa.GetAll();
                    _queueEmpresas.Clear();
                    TrxService.Logger.Info(string.Format("[{0}] Queue de Empresas Cerrada", TrxService.Name));
                }
            }
            else
            {
                lock (_lock)
                {
                    // The queue is copied and cleared under the lock, so requests that arrive
                    // during processing wait for the next Work call.
                    empresas = new List<Empresa>(_queueEmpresas);
                    _queueEmpresas.Clear();
                }
            }

            // Covers both a null result from Empresa.GetAll and an empty queue.
            if (empresas == null || empresas.Count == 0)
            {
                TrxService.Logger.Info("Empresas Activas no Habilitadas para Facturar - Ninguna Empresa a Procesar.");
                return;
            }

            //Leer carpetas temporales
            foreach (var empresa in empresas)
            {
                // The stop request is checked between companies; companies not yet reached are
                // simply not processed in this run.
                if (Equals(TrxService.State, TrxServiceState.Stopping))
                {
                    break;
                }

                // A company is skipped when Deshabilitada is true or its FechaSalidaProduccion is
                // later than the time taken at the start of the run; a null Deshabilitada counts
                // as enabled.
                if ((!empresa.Deshabilitada.HasValue || !empresa.Deshabilitada.Value) && (now >= empresa.FechaSalidaProduccion))
                {
                    TrxService.Logger.Info($"[{TrxService.Name}] Procesando Batch de {empresa.NombreFantasia ?? empresa.RazonSocial}");
                    empresasProcesadas++;
                    stopWatch.Restart();

                    var retriesCount = 0;
                    // Task returns false only on an exception outside the per-file handler, such
                    // as a missing kernel or a folder error; with Retries = 2 that means one
                    // attempt, a retry log line, a second attempt, and then the final log line.
                    while (retriesCount < Retries)
                    {
                        if (Task(empresa, TrxService.Logger))
                        {
                            break;
                        }
                        retriesCount++;

                        // Don't log waiting if it's the last try
                        if (retriesCount < Retries)
                            TrxService.Logger.Info($"[{TrxService.Name}] Reintentando... Reenviando el archivo del cliente {empresa.Rut} - {empresa.NombreFantasia}");
                        else
                            TrxService.Logger.Info($"[{TrxService.Name}] Fin de los intentos para el archivo del cliente {empresa.Rut} - {empresa.NombreFantasia}, posible intentos superados: {retriesCount}");

                        //Exit early if service is stopping
                        if (Equals(TrxService.State, TrxServiceState.Stopping))
                        {
                            break;
                        }
                    }

                    // The elapsed time includes every retry, and the strict greater-than keeps the
                    // first company on a tie; if none was processed the log shows Id -1 and an
                    // empty name.
                    stopWatch.Stop();
                    var tempMaxTime = stopWatch.Elapsed;
                    if (TimeSpan.Compare(tempMaxTime, maxTime) > 0)
                    {
                        maxTime = tempMaxTime;
                        empresaMaxTime = empresa.Id;
                        empresaMaxTimeNombre = empresa.RazonSocial;
                    }
                }
            }

            // Format time string for more readable
            string maxTimeString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", maxTime.Hours, maxTime.Minutes, maxTime.Seconds, maxTime.Milliseconds / 10);
            // Both durations are printed from their Hours, Minutes and Seconds parts, plus
            // Milliseconds/10 as hundredths, so 1234 ms prints 00:00:01.23 and any whole days are
            // not shown.
            var horaFin = DateTime.Now;
            var interval = horaFin.Subtract(inicioBatch);
            // hh:mm:ss.mmm
            string intervalString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", interval.Hours, interval.Minutes, interval.Seconds, interval.Milliseconds / 10);

            TrxService.Logger.Info(
                $"[{TrxService.Name}] Fin del Batch." +
                " Hora inicio: " + inicioBatch.ToString("HH:mm:ss.fff") +
                "  Hora fin: " + horaFin.ToString("HH:mm:ss.fff") +
                " Duracion total del batch: " + intervalString +
                string.Format(" - Cantidad de Clientes Procesados: {0}", empresasProcesadas) +
                string.Format(" - Cliente mas Demorado: {0} ({1}) - Duracion (hh:mm:ss.mmm): {2}", empresaMaxTimeNombre, empresaMaxTime, maxTimeString));
        }

        /// <summary>
        /// Processes every file in the company's Entrada folder. A file that fails is logged and
        /// moved to Error, but the method still returns true; it returns false only when an
        /// exception escapes the per-file handler, and it returns true at once when Entrada does
        /// not exist.
        /// </summary>
        private bool Task(Empresa empresa, ILogger logger)
        {
            try
            {
                // Double-checked lookup: the kernel is read from ObjectRegistrar once, and the
                // second null test under _lock keeps two threads from racing on it.
                if (_ucfeKernel == null)
                {
                    lock (_lock)
                    {
                        if (_ucfeKernel == null)
                        {
                            _ucfeKernel = ObjectRegistrar.GetInstance()[UcfeKernel.ObjectRegistrarKernelName] as UcfeKernel;
                        }
                    }
                }

                if (_ucfeKernel == null) throw new ConfigurationException("UcfeKernel not found.");

                // Every company has its own folder tree, named by Rut under BatchDirectory, joined
                // with backslash separators.
                var carpetaCliente = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + @"\Entrada");
                var carpetaClienteBackup = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + @"\EntradaBackup");
                var carpetaClienteError = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + @"\Error");
                var carpetaClienteTemporal = Path.Combine(UcfeInfo.Settings.BatchDirectory, empresa.Rut + @"\TEMP");

                if (Directory.Exists(carpetaCliente))
                {
                    //Si no existe un backup lo crea
                    if (!Directory.Exists(carpetaClienteBackup)) Directory.CreateDirectory(carpetaClienteBackup);
                    if (!Directory.Exists(carpetaClienteError)) Directory.CreateDirectory(carpetaClienteError);
                    if (!Directory.Exists(carpetaClienteTemporal)) Directory.CreateDirectory(carpetaClienteTemporal);

                    //Recorre los archivos de la carpeta
                    foreach (var ficheroCliente in Directory.EnumerateFiles(carpetaCliente))
                    {
                        try
                        {
                            // Stopping leaves this file and the ones after it in Entrada for a
                            // later run.
                            if (Equals(TrxService.State, TrxServiceState.Stopping))
                            {
                                break;
                            }

                            var sbTaskLoads = new StringBuilder();

                            //Se lee el archivo.
                            string ficheroClienteString = "";
                            // The static lock makes reads wait for one another across all
                            // instances of this class.
                            lock (_lockReadFile)
                            {
                                ficheroClienteString = File.ReadAllText(ficheroCliente);
                            }

                            // Appends a last line "310|", which the first alternative of the regex
                            // below matches, so it is sent on as a record too. The regex, in
                            // multiline mode, takes whole lines that start with "310|", lines that
                            // are exactly 310, 340, 350 or 360, and three-digit lines whose second
                            // field, or any field after the third pipe, is a code from 101–109,
                            // 111–117, 121–124 or 131–133; all other lines are ignored.
                            ficheroClienteString += Environment.NewLine + "310" + "|";

                            //Se crea una expresión regular con todos los posibles tipo de mensaje de ingreso de comprobante por txt.
                            var regexObj = new Regex(@"^310\|.*$|^310$|^340$|^350$|^360$|^\d{3}\|.*\|.*\|(10[1-9]|11[1-7]|12[1-4]|13[123])\|.*$|^\d{3}\|(10[1-9]|11[1-7]|12[1-4]|13[123])\|.*$", RegexOptions.Multiline);

                            //Se busca el pool de procesamiento de los mensajes.
                            PosErpProcessorPool ucfeProcessorPool = null;
                            // An explicit PoolName wins; otherwise the pool is chosen from the
                            // file content below.
                            if (!string.IsNullOrEmpty(PoolName))
                            {
                                if (!_ucfeKernel.ProcessorPoolList.ContainsKey(PoolName))
                                    throw new ConfigurationException(string.Format("PoolName {0} not found.", PoolName));
                                ucfeProcessorPool = _ucfeKernel.ProcessorPoolList[PoolName];
                            }

                            if (ucfeProcessorPool == null)
                            {
                                // Looks at the character two places after the first NewLine, which
                                // is the first character of the second line. The appended sentinel
                                // ensures a NewLine exists, so a one-line file checks the '3' of
                                // "310" and uses the text pool.
                                if (ficheroClienteString.Substring(ficheroClienteString.IndexOf(Environment.NewLine) + 2, 1) == "{")
                                {
                                    if (!_ucfeKernel.ProcessorPoolList.ContainsKey(PoolNameXml))
                                        throw new ConfigurationException(string.Format("PoolName {0} not found.", PoolNameXml));
                                    ucfeProcessorPool = _ucfeKernel.ProcessorPoolList[PoolNameXml];
                                }
                                else
                                {
                                    if (!_ucfeKernel.ProcessorPoolList.ContainsKey(PoolNameTxt))
                                        throw new ConfigurationException(string.Format("PoolName {0} not found.", PoolNameTxt));
                                    ucfeProcessorPool = _ucfeKernel.ProcessorPoolList[PoolNameTxt];
                                }
                            }

                            //Start do the load

                            // Use a counter that represents running tasks
                            // if any task had an exception, throw the last one recorded
                            int threadCount = 0;
                            // threadCount, loadException and sbTaskLoads are shared with the
                            // workers and changed only under lockObj; loadException keeps the last
                            // failure seen, and it fails the whole file after all workers end.
                            Exception loadException = null;
                            object lockObj = new object();

                            // Signalled by each finishing worker so the main loop can wake when a
                            // slot frees up or the last worker ends.
                            var taskLoadWaiter = new ManualResetEvent(false);

                            foreach (Match match in regexObj.Matches(ficheroClienteString))
                            {

                                // Each matched line gets its own new Thread, with at most Threads
                                // running at once.
                                if (Threads > 1)
                                {

                                    //Si ya alcanzó la cantidad maxima de threads en ejecución se espera que termine alguno
                                    if (threadCount >= Threads)
                                    {
                                        // The reset happens under lockObj while the count is still
                                        // at the limit, and workers decrement and Set under the
                                        // same lock, so a Set can't slip in between and be lost.
                                        // With Threads = 2, the third line waits here until one of
                                        // the first two finishes.
                                        lock (lockObj) { if (threadCount >= Threads) taskLoadWaiter.Reset(); }
                                        taskLoadWaiter.WaitOne();
                                    }

                                    // The count is raised before the thread starts, so the next
                                    // loop pass already counts this worker toward the limit.
                                    lock (lockObj) { threadCount++; }
                                    // Create an anonymous thread and do the load in background
                                    new Thread(() =>
                                    {
                                        string requerimientoResult = "";
                                        try
                                        {
                                            //Se crea el requerimiento con el string leido
                                            var requerimiento = CrearRequerimiento(match.Value, logger);

                                            //Se procesa el requerimiento por la logica de UCFE
                                            var resultMessage = ucfeProcessorPool.Process(3000, InboxUtils.RequerimientoParaUcfe2Msg(requerimiento), null);

                                            requerimientoResult = GetResultado(resultMessage);
                                        }
                                        catch (Exception ex)
                                        {
                                            lock (lockObj)
                                            {
                                                loadException = ex;
                                            }
                                        }
                                        finally
                                        {
                                            // Release our waiter and count down our thread counter so that main thread can keep going
                                            lock (lockObj)
                                            {
                                                // An empty string is appended when the line failed,
                                                // and in threaded mode results appear in completion
                                                // order, not in file order.
                                                sbTaskLoads.AppendLine(requerimientoResult);
                                                threadCount--;
                                                // Set runs under lockObj, together with the
                                                // counter change; the main thread resets before waiting.
                                                taskLoadWaiter.Set();  // make sure to do this AFTER count down counter so main thread sees correct count
                                            }
                                        }

                                    }).Start();
                                }
                                else
                                {
                                    //Se crea el requerimiento con el string leido
                                    var requerimiento = CrearRequerimiento(match.Value, logger);

                                    //Se procesa el requerimiento por la logica de UCFE
                                    var resultMessage = ucfeProcessorPool.Process(3000, InboxUtils.RequerimientoParaUcfe2Msg(requerimiento), null);

                                    // In sequential mode an exception stops the remaining lines at
                                    // once and sends the file to the Error folder.
                                    sbTaskLoads.AppendLine(GetResultado(resultMessage));
                                }
                            }

                            // Waits until every worker has ended, with the same reset-under-lock
                            // pattern. Any recorded exception is then rethrown, so a file with a
                            // failed line goes to Error and no result file is written for it.
                            if (Threads > 1)
                                // Wait until our running thread counter is 0
                                while (threadCount > 0)
                                {
                                    lock (lockObj) { if (threadCount > 0) taskLoadWaiter.Reset(); }
                                    bool result = taskLoadWaiter.WaitOne();
                                }

                            // was there an exception?
                            if (loadException != null)
                                throw loadException;

                            //end the load

                            //Se escribe en la carpeta de backup el resultado de la carga del archivo.
                            File.WriteAllText(Path.Combine(carpetaClienteBackup, Path.GetFileNameWithoutExtension(ficheroCliente) + @"_RESULTADO.TXT"), sbTaskLoads.ToString().TrimEnd('\r', '\n'));
                            //Se mueve el archivo a la carpeta de temporal
                            MoveToBackup(ficheroCliente, Path.Combine(carpetaClienteTemporal, Path.GetFileNameWithoutExtension(ficheroCliente)));

                        }
                        catch (Exception ex)
                        {
                            //Se manda el error al log
                            logger.Error(string.Format("[{0} del cliente: {1} - {2}] Error procesando el archivo:", Path.GetFileNameWithoutExtension(ficheroCliente), empresa.Id, empresa.NombreFantasia), ex);
                            //Se mueve el archivo a la carpeta de error
                            MoveToBackup(ficheroCliente, Path.Combine(carpetaClienteError, Path.GetFileNameWithoutExtension(ficheroCliente)));
                        }
                    }
                }
                // Reached even when individual files went to Error, so the caller's retry loop
                // does not repeat the company for them.
                return true;
            }
            catch (Exception ex)
            {
                // Only failures outside the per-file handler land here, and they make the caller
                // retry the whole company.
                logger.Error(string.Format("[{0}] Error procesando Batch de: {1}", empresa.Id, empresa.NombreFantasia), ex);
                return false;
            }
        }

        /// <summary>
        /// Replaces any file already at the destination. Callers pass names without extension, so
        /// ventas.txt becomes TEMP\ventas, and two inputs that differ only by extension overwrite
        /// each other.
        /// </summary>
        private void MoveToBackup(string oldFileName, string newFileName)
        {
            if (File.Exists(newFileName))
            {
                File.Delete(newFileName);
            }
            File.Move(oldFileName, newFileName);
        }

        /// <summary>
        /// Splits the first line of the match on '|' and maps fields 0–9 by position. Field 19
        /// (printer) and field 21 (PDF email) are read only when that many fields exist, and an
        /// empty value becomes null. A parse error is logged with the whole line and rethrown, so
        /// the caller's handler decides the file's fate.
        /// </summary>
        private RequerimientoParaUcfe CrearRequerimiento(string line, ILogger logger)
        {
            try
            {
                var firstLine = line.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0].Split('|');

                string impresora = null;

                if (firstLine.Length >= 20)
                    impresora = string.IsNullOrEmpty(firstLine[19]) ? null : firstLine[19];

                string emailEnvioPdfReceptor = null;

                if (firstLine.Length >= 22)
                    emailEnvioPdfReceptor = string.IsNullOrEmpty(firstLine[21]) ? null : firstLine[21];

                // The CFE body is taken after the first NewLine, with the +2 assuming a
                // two-character newline, and trailing CR/LF are trimmed.
                var cfeXml = line.Substring(line.IndexOf(Environment.NewLine) + 2).TrimEnd('\r', '\n');

                // Hex tokens are replaced first, using the terminal and merchant codes from fields
                // 8 and 9, before the adenda is taken out.
                cfeXml = CrearRegExpSustituyeHexadecimales(cfeXml, firstLine[8], firstLine[9], logger);

                // Removes the adenda from cfeXml through ref and keeps its text for the Adenda
                // property.
                var adenda = CrearAdenda(ref cfeXml);

                var requerimiento = new RequerimientoParaUcfe()
                {
                    TipoMensaje = int.Parse(firstLine[0]),
                    Uuid = firstLine[1],
                    TipoCfe = firstLine[2],
                    Serie = firstLine[3],
                    NumeroCfe = firstLine[4],
                    IdReq = firstLine[5],
                    HoraReq = firstLine[6],
                    FechaReq = firstLine[7],
                    CodTerminal = firstLine[8],
                    CodComercio = firstLine[9],
                    CfeXmlOTexto = cfeXml,
                    Impresora = impresora,
                    EmailEnvioPdfReceptor = emailEnvioPdfReceptor,
                    Adenda = adenda
                };

                return requerimiento;
            }
            catch (Exception ex)
            {
                logger.Error(String.Format("Error parsing line: {0} to a Requirement.", line), ex);
                throw;
            }
        }

        /// <summary>
        /// Finds the first &lt;Adenda&gt;…&lt;/Adenda&gt; on a single line, ignoring case, and
        /// removes every copy of that exact text from the XML. It returns the case-sensitive
        /// &lt;Texto&gt; content, an empty string when there is no Texto, or null when there is no
        /// adenda.
        /// </summary>
        private string CrearAdenda(ref string ufecXml)
        {
            var regAdenda = new Regex(@"<Adenda>.*?</Adenda>", RegexOptions.IgnoreCase);
            var mAdenda = regAdenda.Match(ufecXml);
            if (mAdenda.Success)
            {
                var strAdenda = mAdenda.Groups[0].Value;
                ufecXml = ufecXml.Replace(strAdenda, "");
                var regex = Regex.Match(strAdenda, @"(?<=<Texto>).*?(?=</Texto>)");
                return regex.Groups[0].Value;
            }
            else
                return null;
        }

        /// <summary>
        /// Procesa una cadena utilizando una expresion regular. Se sustituyen las secuencias en HEX por el resultado de su transaccion.
        /// </summary>
        /// <param name="line">Linea a procesar.</param>
        /// <param name="codTerminal">Codigo de terminal.</param>
        /// <param name="codComercio">Codigo comercio.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>Cadena resultante del cambio de valores HEXA.</returns>
        private string CrearRegExpSustituyeHexadecimales(string line, string codTerminal, string codComercio, ILogger logger)
        {
            //Se crea una expresión regular que encuentra todos los valores hexadecimales.
            var regexObj = new Regex(@"\[0x(.{2}),0x(.{2})\,(.*?),(0xFF|0xFE|0xF1|0xF2|0xF3|0xF4|0xF5|0xF6|0xF7|0xF8|0xF9),0x(.{2}),0x(.{2})\]", RegexOptions.Multiline);

            // In each match of the form [0xAB,0xCD,rest,0xFn,0x..,0x..], group 1 is the InboxUtils
            // field name, group 2 is sent as uuid and group 3 as tipoCfe; the last three parts are
            // ignored. Replace changes every identical copy at once, so a repeated token is
            // resolved by its first match.
            foreach (Match match in regexObj.Matches(line))
            {
                var sc = CrearTransaccionAndReverso(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value, codTerminal, codComercio, logger);

                //Se reemplaza la cadena hexadecimal por su representacion en texto.
                line = line.Replace(match.Value, sc);
            }
            return line;
        }

        /// <summary>
        /// Crears the transaccion and reverso.
        /// </summary>
        /// <param name="fieldName">Nombre del campo de InboxUtils con el numero de campo del resultado.</param>
        /// <param name="uuid">Uuid value.</param>
        /// <param name="tipoCfe">Tipo CFE value.</param>
        /// <param name="codTerminal">Codigo terminal value.</param>
        /// <param name="codComercio">Codigo comercio value.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>String resultado del mensaje de ingreso mas su confirmación.</returns>
        private string CrearTransaccionAndReverso(string fieldName, string uuid, string tipoCfe, string codTerminal, string codComercio, ILogger logger)
        {
            try
            {
                //Set do default Pool
                var ucfeProcessorPool = _ucfeKernel.DefaultSystemProcessorPool;

                // Builds a type-360 request that carries only uuid, tipoCfe, terminal and
                // merchant; it is processed by the kernel's default system pool, not by the file's
                // pool.
                var requerimiento = new RequerimientoParaUcfe()
                {
                    TipoMensaje = 360,
                    Uuid = uuid,
                    TipoCfe = tipoCfe,
                    CodTerminal = codTerminal,
                    CodComercio = codComercio,
                };

                var resultMessage = ucfeProcessorPool.Process(3000, InboxUtils.RequerimientoParaUcfe2Msg(requerimiento), null);

                // Uses reflection to turn the field name from the token into a reply field number:
                // it looks for a public field of InboxUtils with exactly that name and reads its
                // value as an int.
                var type = typeof(InboxUtils);
                var campos = type.GetFields();

                var idf = campos.Where(field => field.Name == fieldName).First().GetValue(null);

                // A reply without that field counts as a failure and goes to the catch below.
                if (!resultMessage.Fields.Contains((int)idf)) throw new Exception("Procesar Transaccion No Cumple Estándar");

                return resultMessage.Fields[(int)idf].ToString();
            }
            catch (Exception ex)
            {
                // Any failure, including First finding no matching field, yields an empty string,
                // so the token is removed and the line goes on being processed.
                logger.Error(String.Format("Error al crear Transaccion and Reverso para el Uuid: {0}. ", uuid), ex);
                return "";
            }
        }

        /// <summary>
        /// Gets the resultado a partir del Resultado del procesamietno del mensaje.
        /// </summary>
        /// <param name="result">Resultado del procesamiento del mensaje.</param>
        /// <returns>String resultado formateado.</returns>
        private string GetResultado(Iso8583Message result)
        {
            // Builds one result line: the message type, then fields
            // 2,3,4,5,11,12,13,41,42,43,44,45,46,39,61,63,47,48 with no separator, then '|', field
            // 52, '|', field 53. An absent field adds nothing, so the later columns shift left.
            // Padding widens values but never cuts them, so field 3 "5" becomes "005".
            var sb = new StringBuilder();
            // ORIGINAL FIELD===============================================================
            sb.Append(string.Format("{0}", result.MessageTypeIdentifier));
            sb.Append(string.Format("{0}", result.Fields.Contains(2) ? result.Fields[2].ToString().PadRight(36, ' ') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(3) ? result.Fields[3].ToString().PadLeft(3, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(4) ? result.Fields[4].ToString().PadRight(2, ' ') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(5) ? result.Fields[5].ToString().PadLeft(7, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(11) ? result.Fields[11].ToString().PadLeft(10, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(12) ? result.Fields[12].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(13) ? result.Fields[13].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(41) ? result.Fields[41].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(42) ? result.Fields[42].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(43) ? result.Fields[43].ToString().PadLeft(11, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(44) ? result.Fields[44].ToString().PadLeft(7, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(45) ? result.Fields[45].ToString().PadLeft(7, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(46) ? result.Fields[46].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(39) ? result.Fields[39].ToString() : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(61) ? result.Fields[61].ToString() : string.Empty));
            // Tabs and carriage returns are removed from field 63, while line feeds stay in.
            sb.Append(string.Format("{0}", result.Fields.Contains(63) ? result.Fields[63].ToString().Replace("\t", string.Empty).Replace("\r", string.Empty) : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(47) ? result.Fields[47].ToString().PadLeft(7, '0') : string.Empty));
            sb.Append(string.Format("{0}", result.Fields.Contains(48) ? result.Fields[48].ToString().PadLeft(7, '0') : string.Empty));
            // Both pipes are always written, even when fields 52 and 53 are absent.
            sb.Append("|");
            sb.Append(string.Format("{0}", result.Fields.Contains(52) ? result.Fields[52].ToString().PadRight(6, ' ') : string.Empty));
            sb.Append("|");
            sb.Append(string.Format("{0}", result.Fields.Contains(53) ? result.Fields[53].ToString() : string.Empty));
            return sb.ToString();
        }

        #endregion // Methods
    }
}
