/*
 * Chooses how the program runs from its first argument, compared without regard to case: a
 * database upgrade, the message handler run in the console until Enter, the settings window, or
 * the Windows service. LibUcfeService wraps CfeMessageHandler and builds a new handler on each
 * start and drops it on stop, so console mode and the service host share one start and stop path.
 * Start reads AppConfig.Settings once and launches only the listener, inboxes and jobs those
 * settings enable. Stop clears the isListening flag and wakes the file loop so it can end.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Trx.Logging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common.Inbox;
using Cylarix.LibUcfe;
using Cylarix.Ucfe.Inbox.WebService;

namespace CfeInbox
{
    /// <summary>
    /// Start of LibUcfeService.exe: with no argument it runs as a service (under mono-service here),
    /// `/u` upgrades the database as the updater asks, `/c` runs the service in the console until
    /// Enter, `/s` (or no argument in an interactive session) opens the settings window.
    /// </summary>
    internal static class Bootstrap
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // With no argument the mode is empty and falls to default; lowering the case lets /U,
            // /C and /S match as well.
            string mode = args.Length > 0 ? args[0].ToLowerInvariant() : string.Empty;
            switch (mode)
            {
                case "/u":
                    // Exit code 0 when Upgrade returns true and 1 otherwise, so the calling
                    // process can test the result.
                    return DatabaseHelper.Upgrade(AppConfig.Settings.ConnectionString, Console.Out) ? 0 : 1;
                case "/c":
                    // Runs the same StartHandler and StopHandler that OnStart and OnStop use,
                    // without the service control manager; the thread blocks on ReadLine until
                    // Enter.
                    var service = new LibUcfeService();
                    service.StartHandler();
                    Console.WriteLine("LibUcfeService iniciado; Enter para detener.");
                    Console.ReadLine();
                    service.StopHandler();
                    return 0;
                case "/s":
                    // The settings window, as an interactive session opens the program.
                    Application.EnableVisualStyles();
                    // Exit code 0 only when the window closes with OK; the using block disposes
                    // the form once ShowDialog returns.
                    using (var form = new SettingsForm(new DatabaseHelper()))
                        return form.ShowDialog() == DialogResult.OK ? 0 : 1;
                default:
                    // ServiceBase.Run is reached only in a non-interactive session, such as a
                    // start by the service control manager; interactively the settings window
                    // opens instead.
                    if (Environment.UserInteractive)
                        goto case "/s";
                    // ServiceBase.Run blocks until the service stops.
                    ServiceBase.Run(new LibUcfeService());
                    return 0;
            }
        }
    }

    /// <summary>The Windows service: starts the message handler with its inboxes.</summary>
    internal class LibUcfeService : ServiceBase
    {
        /// <summary>
        /// Null until StartHandler runs and again after StopHandler; each start builds a new
        /// handler.
        /// </summary>
        private CfeMessageHandler handler;

        public LibUcfeService()
        {
            // Uses ServiceInstanceName when it is set, so separate instances can carry separate
            // names; otherwise the name is LibUcfeService.
            ServiceName = string.IsNullOrEmpty(AppConfig.Settings.ServiceInstanceName) ? "LibUcfeService" : AppConfig.Settings.ServiceInstanceName;
        }

        protected override void OnStart(string[] args) { StartHandler(); }

        protected override void OnStop() { StopHandler(); }

        public void StartHandler()
        {
            handler = new CfeMessageHandler(LogManager.GetLogger("LibUcfeService"), Console.Out, null);
            handler.Start();
        }

        public void StopHandler()
        {
            // The null-conditional call makes StopHandler do nothing when no handler was started,
            // and clearing the field makes a second stop do nothing too.
            handler?.Stop();
            handler = null;
        }
    }

    internal partial class CfeMessageHandler
    {
        /// <summary>Starts the TCP listener, the inbox loops, the web-service inbox and the jobs that the settings enable.</summary>
        public void Start()
        {
            var settings = AppConfig.Settings;
            // Set before any loop is queued: the file loop runs only while this flag is true, and
            // it tests the flag on every pass.
            isListening = true;
            // A port of zero or below leaves the TCP listener off.
            if (settings.ListeningPort > 0)
                ThreadPool.QueueUserWorkItem(RunListener);
            if (settings.EnableMySqlInbox)
                ThreadPool.QueueUserWorkItem(RunMySqlInboxLoop);
            if (settings.EnableSqlServerInbox)
                ThreadPool.QueueUserWorkItem(RunSqlInboxLoop);
            if (settings.EnableFileInbox)
                StartFileInbox(settings);
            if (settings.EnableWsInbox)
            {
                // One CfeService instance, tied to this handler, serves every call; the endpoint
                // has an empty relative address, so it listens at WsInboxUrl itself.
                serviceHost = new ServiceHost(new CfeService(this), new Uri(settings.WsInboxUrl));
                serviceHost.AddServiceEndpoint(typeof(Cylarix.LibUcfe.Controllers.ICfeService), new BasicHttpBinding(), string.Empty);
                serviceHost.Open();
            }
            if (settings.EnableDepuration)
            {
                // The settings are converted before they are passed: DepurationXmlDays becomes
                // minutes (2 days gives 2*24*60 = 2880) and DepurationCfeFileWeeks becomes days (3
                // weeks gives 21); DepurationCfeDays passes unchanged.
                depurationJob = new InvoiceExportJob(Logger, settings.DepurationXmlDays * 24 * 60, settings.DepurationCfeFileWeeks * 7, settings.DepurationCfeDays, settings.CarpetaDeTrabajo, settings.ConnectionString);
                depurationJob.Start();
            }
            // The CfeStore job starts on every Start, whatever the settings say.
            updateJob = new CfeStore(Logger);
            updateJob.Start();
        }

        public void Stop()
        {
            isListening = false;
            // Pulsing under the lock wakes a file loop blocked in its one-second Wait, so it
            // rechecks isListening at once instead of after the timeout.
            lock (pendingEvents) System.Threading.Monitor.PulseAll(pendingEvents);
            if (folderWatcher != null) folderWatcher.EnableRaisingEvents = false;
            if (serviceHost != null) serviceHost.Close();
            depurationJob?.Stop();
            updateJob?.Stop();
        }

        private void StartFileInbox(LibUcfeSettings settings)
        {
            // All four folders sit under FileInboxWorkingFolder, and CreateDirectory does nothing
            // for a folder that exists, so a restart needs no cleanup.
            watchFolderPath = Path.Combine(settings.FileInboxWorkingFolder, settings.FileInboxRequestFolderName);
            processedFolderPath = Path.Combine(settings.FileInboxWorkingFolder, settings.FileInboxResponseFolderName);
            archiveDirectory = Path.Combine(settings.FileInboxWorkingFolder, settings.FileInboxTemporaryFolderName);
            backupDirectory = Path.Combine(settings.FileInboxWorkingFolder, settings.FileInboxErrorFolderName);
            foreach (var folder in new[] { watchFolderPath, processedFolderPath, archiveDirectory, backupDirectory })
                Directory.CreateDirectory(folder);

            // Files already waiting are taken first, then the ones that arrive.
            foreach (var file in Directory.GetFiles(watchFolderPath, settings.FileInboxRequestWildcard))
                OnFileCreated(this, new FileSystemEventArgs(WatcherChangeTypes.Created, watchFolderPath, Path.GetFileName(file)));
            // Uses the same wildcard as the startup scan, so the watched files match those taken
            // at start.
            folderWatcher = new FileSystemWatcher(watchFolderPath, settings.FileInboxRequestWildcard);
            folderWatcher.Created += OnFileCreated;
            folderWatcher.EnableRaisingEvents = true;
            // A background thread, so it does not keep the process alive; it ends once Stop clears
            // isListening.
            new Thread(RunFileInboxLoop) { IsBackground = true, Name = "FileInbox" }.Start();
        }

        /// <summary>
        /// Takes the queued request files: each one is a pipe-delimited request whose rest is the
        /// CFE; the answer is written beside its name in the response folder.
        /// </summary>
        private void RunFileInboxLoop()
        {
            logger.Info(LibUcfe.Messages.InboxStart);
            while (isListening)
            {
                FileSystemEventArgs fsChange;
                lock (pendingEvents)
                {
                    // Waits at most 1000 ms for a pulse. The second count check covers a timeout
                    // or a pulse from Stop, and continue sends control back to the isListening
                    // test.
                    if (pendingEvents.Count == 0) System.Threading.Monitor.Wait(pendingEvents, 1000);
                    if (pendingEvents.Count == 0) continue;
                    fsChange = pendingEvents.Dequeue();
                }

                string inProgress = fsChange.FullPath + LibUcfe.Messages.TmpFileExtension;
                try
                {
                    // Renaming to the name plus .tmp (pedido.txt becomes pedido.txt.tmp) claims
                    // the file before it is read; if the move throws, the catch handles the
                    // original file.
                    File.Move(fsChange.FullPath, inProgress);
                    string txt = File.ReadAllText(inProgress);
                    RequerimientoParaUcfe req = ParseRequest(txt);
                    // The whole file text, not only what ParseRequest reads, is set as the CFE.
                    req.CfeXmlOTexto = txt;
                    // Tagged with the "File" channel and the file-inbox options for text format
                    // and passthrough.
                    Iso8583Message response = ProcessMessage(InboxUtils.RequerimientoParaUcfe2Msg(req), AppConfig.Settings.FileInboxUseIncomingCfeInTxtFormat, "File", AppConfig.Settings.FileInboxPassthrough, true);
                    RespuestaDeUcfe rsp = InboxUtils.Msg2RespuestaDeUcfe(response);
                    // The answer is written as JSON under the request's original name in the
                    // response folder, before the .tmp file is archived.
                    File.WriteAllText(Path.Combine(processedFolderPath, fsChange.Name), Newtonsoft.Json.JsonConvert.SerializeObject(rsp));
                    MoveFileToArchive(inProgress);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format(LibUcfe.Messages.NotProcessingFileCannotLockFmt, fsChange.Name), ex);
                    // Backs up the .tmp file if the rename succeeded, otherwise the original file.
                    MoveFileToBackup(File.Exists(inProgress) ? inProgress : fsChange.FullPath);
                }
            }
            logger.Info(LibUcfe.Messages.InboxStop);
        }
    }
}
