/*
 * Starts a server process in one of several modes chosen from the command-line switches and the
 * session type. The -gs/--generarservicio switch only upgrades the database and exits.
 * -i/--interactive runs the server in a console until Ctrl+C. A non-interactive session runs it as
 * a Windows service. Otherwise a graphical setup checks the database, certificates and license,
 * then runs the server on a background thread beside a console form. The service, interactive and
 * graphical modes build their server through SetupServer. The interactive and graphical modes
 * coordinate through the shared locker object and the KeepRunning flag: waiting threads sleep in
 * Monitor.Wait and are woken by Monitor.Pulse once the flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex;
using System.ServiceProcess;
using System.Configuration;
using System.Net;
using System.Windows.Forms;
using BelreVex.Cfe.Dal;
using System.Runtime.InteropServices;
using System.Threading;
using BelreVex.Cfe.Common;
using System.Text;
using System.Globalization;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Common.Entities;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Everything here is static, so the splash, the lock and the run flag are shared across the
    /// whole process and a single host runs per process.
    /// </summary>
    class ServerHost
    {
        /// <summary>
        /// Created only by RunWindowsSetup; SetSplashStatus, and therefore EnsureDatabaseReady,
        /// need it to exist before they are called.
        /// </summary>
        private static SplashForm wndSplash;

        /// <summary>
        /// Passing -1 to AttachConsole attaches to the console of the parent process, such as the
        /// shell that launched the program.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// Native console calls are made only through Kernel32, so a runtime without kernel32
        /// yields false instead of an exception.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern Boolean AllocConsole();
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern Boolean FreeConsole();
        [DllImport("kernel32.dll")]
        static extern Boolean AttachConsole(int dwProcessId);

        /// <summary>
        /// Guards KeepRunning and serves as the monitor for every Monitor.Wait and Monitor.Pulse in
        /// this class.
        /// </summary>
        private static readonly Object locker = new Object();
        /// <summary>
        /// Cleared by the Ctrl+C handler, by RunWindowsSetup after the main form closes, and by
        /// Server_Runner on failure; each wait loop exits once it reads false.
        /// </summary>
        public static bool KeepRunning = true;

        /// <summary>
        /// Single-threaded apartment is needed for the WinForms dialogs, MessageBox and SendKeys
        /// used on the main thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            return Run(args);
        }

        // Mono has no kernel32 console calls (the terminal it runs in is already the console) and
        // reports every session as not interactive: only mono-service runs the service mode.
        private static bool Kernel32(Func<bool> call)
        {
            // Only a missing library or entry point is turned into false; any other exception from
            // the native call still propagates to the caller.
            try { return call(); }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return false; }
        }

        private static bool UserInteractive
        {
            // On Windows, Environment.UserInteractive is false for a service. Under Mono, a launch
            // whose first command-line argument ends in mono-service.exe yields false and is sent
            // to RunService; any other Mono launch counts as interactive.
            get { return Environment.UserInteractive || (Type.GetType("Mono.Runtime") != null && !Environment.GetCommandLineArgs()[0].EndsWith("mono-service.exe")); }
        }

        /// <summary>
        /// Dispatches on the arguments and session type; the returned value becomes the process
        /// exit code through Main.
        /// </summary>
        private static int Run(string[] args)
        {
            try
            {
                // The upgrade switch is checked first and anywhere in the argument list, so it
                // wins over -i or -h given alongside it.
                if (IsGenerarServicioCommand(args))
                {
                    var ok = false;
                    try
                    {
                        // ok records whether attaching succeeded, so the ENTER keystroke in the
                        // finally block is sent only when output actually went to a parent
                        // console.
                        ok = Kernel32(() => AttachConsole(ATTACH_PARENT_PROCESS));
                        Console.WriteLine("Servicio generado!");
                        UcfeInfo.LoadSettings();
                        // The upgrade result, 0 or -1, is printed and returned as the exit code.
                        var ret_value = ActualizarBaseDeDatos();
                        Console.WriteLine("Finalizando: " + ret_value.ToString());
                        return ret_value;
                    }
                    finally
                    {
                        //Envía un ENTER simulando terminar la ejecución de la aplicación dejando el prompt al usuario.
                        if (ok) SendKeys.SendWait("{ENTER}");
                    }
                }
                else
                {
                    // Settings are loaded before the mode is chosen because every branch below
                    // reads UcfeInfo.Settings.
                    UcfeInfo.LoadSettings();
                    if (UserInteractive)
                    {
                        if (IsRunInteractiveCommand(args))
                        {
                            try
                            {
                                // AllocConsole gives the process a console of its own for the
                                // server output; the Ctrl+C handler is registered before
                                // RunInteractive starts the server, so the first Ctrl+C already
                                // reaches it.
                                var ok = Kernel32(AllocConsole);
                                Console.CancelKeyPress += new ConsoleCancelEventHandler(Console_CancelKeyPress);
                                return RunInteractive(args);
                            }
                            finally
                            {
                                // Runs even if RunInteractive throws, so the console is released
                                // before the outer catch shows its message box.
                                var ok = Kernel32(FreeConsole);
                            }
                        }
                        else
                            RunWindowsSetup(args);
                    }
                    else return RunService(args);
                }
            }
            catch (Exception ex)
            {
                // A message box is shown only when a user session exists; a service just logs and
                // exits with -1.
                LogUtils.Write2LogEventError(LogUtils.CreateExceptionMsg("Error iniciando ucfe server.", ex), false);
                if (UserInteractive)
                    MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace, "Error iniciando ucfe server.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }
            // Reached by the graphical path, which returns nothing of its own, and so ends with
            // exit code 0.
            return 0;
        }

        /// <summary>
        /// Chooses the data-access factory in the same way as RunWindowsSetup, reads the schema
        /// version and upgrades only when it is below the expected version. Any exception is logged
        /// and turned into -1.
        /// </summary>
        private static int ActualizarBaseDeDatos()
        {
            try
            {
                var dalType = UcfeInfo.Settings.DalFactoryTypeName;
                IDalServices dalServices;
                if (string.IsNullOrEmpty(dalType))
                    DalFactoryProvider.Factory = new BelreVex.Cfe.Dal.SqlServer.SqlServerDalFactory();
                else
                {
                    // Type.GetType returns null for a name it cannot resolve. A type that does not
                    // implement IDalFactory becomes null through the as cast and is caught by the
                    // check below.
                    var type = Type.GetType(dalType);
                    if (type == null)
                        throw new ConfigurationErrorsException("No se pudo cargar el tipo");
                    DalFactoryProvider.Factory = Activator.CreateInstance(type) as IDalFactory;
                }

                if (DalFactoryProvider.Factory == null)
                    throw new ApplicationException("Dal error: No se pudo inicializar la fábrica");

                dalServices = DalFactoryProvider.Factory.GetDalServices();

                var version = dalServices.GetDatabaseVersion(UcfeInfo.Settings.ConnectionString);
                // Example: a database below the expected version is upgraded starting from its
                // current version, while one at or above it is left unchanged and the method still
                // returns 0.
                if (version < 20251120.6m)
                {
                    var db = new UcfeDatabase(UcfeInfo.Settings.ConnectionString, dalServices.GetDatabaseName(UcfeInfo.Settings.ConnectionString));
                    var installed = dalServices.UpgradeDatabase(db, version);
                }

                return 0;
            }
            catch (Exception ex)
            {
                LogUtils.Write2LogEventError("Error actualizando la base de datos de Ucfe. " + ex.Message + Environment.NewLine + ex.StackTrace, true);
                return -1;
            }
        }

        /// <summary>
        /// Refuses to start without a connection string; otherwise builds the server and hands it
        /// to the service control manager.
        /// </summary>
        private static int RunService(string[] args)
        {
            if (string.IsNullOrEmpty(UcfeInfo.Settings.ConnectionString))
            {
                LogUtils.Write2LogEventError("No se tiene actualizado el connection string.", true);
                return -1;
            }

            // No output writer and forInteractive false, so version problems are logged rather
            // than shown in dialogs.
            Bootstrap server = SetupServer(args, null, false);
            if (server == null)
                return -1;

            // Blocks until the service is stopped; starting and stopping the server happen inside
            // ServerService.
            ServiceBase.Run(new ServiceBase[] { new ServerService(server) });
            return 0;
        }

        private static bool IsGenerarServicioCommand(IEnumerable<string> args)
        {
            if (args == null) return false;

            // Matching is case-insensitive through ToLower, so "-GS" and "--GenerarServicio" are
            // also recognised at any position.
            return args.Any(a => (a.ToLower() == "-gs") || (a.ToLower() == "--generarservicio"));
        }

        private static bool IsRunInteractiveCommand(IEnumerable<string> args)
        {
            return args.Any(a => (a.ToLower() == "-i") || (a.ToLower() == "--interactive"));
        }

        private static bool IsHelp(IEnumerable<string> args)
        {
            return args.Any(a => (a.ToLower() == "-h") || (a.ToLower() == "--help"));
        }

        /// <summary>
        /// Order matters here. The working folder is set before relative paths are used, logging is
        /// configured before the first log line, and the data layer is initialised before
        /// GetDalServices. The schema version is checked before settings are loaded from the
        /// database. Returns null only when the version check fails, and throws when no
        /// configuration directory is known.
        /// </summary>
        private static Bootstrap SetupServer(string[] args, TextWriter output, bool forInteractive)
        {
            var wd = UcfeInfo.Settings.WorkingFolder;
            if (!string.IsNullOrEmpty(wd))
            {
                // A working folder of "." means the folder that holds the entry executable.
                if (wd == ".")
                    wd = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                if (wd != null)
                    Directory.SetCurrentDirectory(wd);
            }

            LogManager.Domain = UcfeInfo.Settings.Domain;
            // Used as the default log domain when the settings give none.
            if (string.IsNullOrEmpty(LogManager.Domain))
                LogManager.Domain = "uCFE Server - Help";

            var factoryType = UcfeInfo.Settings.LoggerFactoryTypeName;
            // An empty or unresolvable type name leaves LogManager's current logger factory in
            // place; the renderer below is handled the same way.
            Type type = string.IsNullOrEmpty(factoryType) ? null : Type.GetType(factoryType);
            if (type != null)
                LogManager.LoggerFactory = Activator.CreateInstance(type) as LoggerFactory;

            var rendererType = UcfeInfo.Settings.LoggerRendererTypeName;
            type = string.IsNullOrEmpty(rendererType) ? null : Type.GetType(rendererType);
            if (type != null)
                LogManager.Renderer = Activator.CreateInstance(type) as IRenderer;

            var loggerName = UcfeInfo.Settings.LoggerName;
            ILogger logger = (string.IsNullOrEmpty(loggerName)) ? LogManager.GetLogger() : LogManager.GetLogger(loggerName);
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            logger.Info(string.Format("Iniciando ucfe server. Versión: {0}", version)); 

            InitializationUtils.InitializeDalAndBrl();

            IDalServices dalServices = DalFactoryProvider.Factory.GetDalServices();
            // The connection string is logged with its password removed.
            logger.Info(string.Format("Usando la cadena de conexión: {0}", dalServices.GetConnectionStringWithoutPassword(UcfeInfo.Settings.ConnectionString)));

            // forInteractive decides whether version problems open dialogs, including the upgrade
            // form, or are only logged.
            if (!CheckDatabaseVersion(dalServices, forInteractive))
                return null;

            // Database-stored settings are loaded only after the version check has passed.
            UcfeInfo.LoadUcfeSettingsFromDataBase(UcfeInfo.Settings);

            var configDir = UcfeInfo.Settings.ConfigDirectory;
            // A first argument that does not start with '/' overrides the configured directory;
            // switches starting with '-', such as -i or --help, do not.
            if (args != null && args.Length > 0 && (args[0].Length > 0 && args[0][0] != '/' && args[0][0] != '-'))
                configDir = args[0];

            // Example: a first argument of D:\conf replaces the configured directory, while "-i",
            // "/x" or an empty string keep it. If the result is still empty, the exception goes up
            // to the caller's error handling.
            if (string.IsNullOrEmpty(configDir))
            {
                logger.Error("No se ha especificado el directorio de configuraciones");
                throw new ApplicationException("No se ha especificado el directorio de configuraciones");
            }

            // The OR adds TLS 1.1 and 1.2 without removing protocols already enabled on
            // ServicePointManager.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // The graphical mode passes its form writer, so the overload that takes an output
            // TextWriter is used; the other modes pass null.
            if (output != null)
                return new Bootstrap(logger, configDir, UcfeInfo.Settings.ReloadAppOnChanges,
                                             UcfeInfo.Settings.UseSharedBaseDirectory,
                                             UcfeInfo.Settings.FileSystemChangesProcessingInMs, output, false);
            else
                return new Bootstrap(logger, configDir, UcfeInfo.Settings.ReloadAppOnChanges,
                                             UcfeInfo.Settings.UseSharedBaseDirectory,
                                             UcfeInfo.Settings.FileSystemChangesProcessingInMs, false);
        }

        /// <summary>
        /// AppendLine returns the same builder, so every line accumulates in sb and the
        /// instructions variables all refer to it.
        /// </summary>
        private static string GetInstructions()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder instructions = sb.AppendLine("***ATENCIÓN: Para acceder al servicio, diríjase a la ruta donde se encuentra el archivo del ejecutable y abra la Línea de Comandos y ejecute el comando " +
                                                                                                                    "\"UcfeSrv.exe --generarservicio\", ESTE COMANDO GENERARÁ UN SERVICIO. ***");
            StringBuilder instructions_2 = sb.AppendLine("***Estas son las opciones que tiene el servicio: ***");
            StringBuilder instructions_3 = sb.AppendLine("Opción --generarservicio o -gs: genera un servicio a partir del archivo UcfeSrv.exe e instala en el equipo un servicio llamado \"UCFESRV\" que gestiona el proceso del \"BelreVex\". Además, inicia el proceso.");
            StringBuilder instructions_4 = sb.AppendLine("Opción --help o -h: genera un servicio basado en los parámetros que tiene esta opción.");
            return sb.ToString();
        }

        /// <summary>
        /// Prints help or a missing connection-string notice and waits for a line before returning
        /// 0. Otherwise it starts the server and parks the main thread until the Ctrl+C handler
        /// clears KeepRunning, then flushes logs and shuts the server down.
        /// </summary>
        private static int RunInteractive(string[] args)
        {
            if (IsHelp(args))
            {
                Console.WriteLine(GetInstructions());
                //Leer comando que se ejecutó para no dejar lo incluido en el buffer y sacarlo de la memoria.
                string comando = Console.ReadLine();
                return 0;
            }

            if (string.IsNullOrEmpty(UcfeInfo.Settings.ConnectionString))
            {
                Console.WriteLine("No se tiene actualizado el connection string, presione la tecla enter para salir de la aplicación...");
                //Leer comando que se ejecutó para no dejar lo incluido en el buffer y sacarlo de la memoria.
                string comando = Console.ReadLine();
                return 0;
            }

            // forInteractive is false here as well, so a version mismatch is logged and ends the
            // run with -1 instead of opening the upgrade dialog.
            Bootstrap server = SetupServer(args, null, false);
            if (server == null)
                return -1;

            server.Start();
            var st = "Pulse RETURN para finalizar...";
            if (LogManager.Renderer != null)
                st = LogManager.Renderer.Render(DateTime.Now, LogLevel.Info, st);
            Console.WriteLine(st);
            lock (locker)
            {
                while (ServerHost.KeepRunning)
                {
                    try
                    {
                        // Wait releases locker so the Ctrl+C handler can take it. The loop
                        // re-checks the flag because an interrupt or a spurious wake must not end
                        // the run.
                        Monitor.Wait(locker);
                    }
                    catch (ThreadInterruptedException)
                    {
                        // ignore
                    }
                }
            }

            // Pending log output is flushed before the server is shut down.
            LogManager2.Flush();
            server.Shutdown();
            return 0;
        }

        /// <summary>
        /// Runs on a thread other than the one waiting in RunInteractive. It clears the flag and
        /// pulses under the lock so the waiter wakes and sees the new value.
        /// </summary>
        private static void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            LogManager.GetLogger().Info("Ctrl + C detectado. Terminando la aplicación...");
            lock (locker)
            {
                ServerHost.KeepRunning = false;
                Monitor.Pulse(locker);
            }
            // Cancelling the default termination keeps the process alive, so RunInteractive can
            // flush the logs and call Shutdown itself.
            e.Cancel = true;
        }

        /// <summary>
        /// Metodo que permite refrescar los mensajes de un splash form en la carga inicial de la aplicacion
        /// </summary>
        /// <param name="msg"></param>
        public static void SetSplashStatus(String msg)
        {
            // Refresh repaints at once because the calling thread is busy with setup work and no
            // message loop is running yet.
            wndSplash.Caption = msg;
            wndSplash.Refresh();
        }

        /// <summary>
        /// Background thread body for the graphical mode. It redirects the console to the server's
        /// own output and pulses the starting thread, then starts the server, waits until
        /// KeepRunning is cleared and shuts the server down.
        /// </summary>
        private static void Server_Runner(object oserver)
        {
            try
            {
                var server = oserver as Bootstrap;
                if (server == null) return;

                lock (locker)
                {
                    // TextWriter.Synchronized makes the writer usable from the several threads
                    // that write to Console.
                    var output = TextWriter.Synchronized(server.ConsoleOutput);
                    Console.SetOut(output);
                    Console.SetError(output);
                    // RunWindowsSetup holds locker until it enters Monitor.Wait, so this pulse
                    // cannot arrive before that wait has begun.
                    Monitor.Pulse(locker);
                }

                server.Start();

                lock (locker)
                {
                    while (ServerHost.KeepRunning)
                    {
                        try
                        {
                            Monitor.Wait(locker);
                        }
                        catch (ThreadInterruptedException)
                        {
                            // ignore
                        }
                    }
                }

                server.Shutdown();
            }
            catch (Exception e)
            {
                LogUtils.Write2LogEventError(LogUtils.CreateExceptionMsg("Ucfe:Run_Win_Server", e), false);
                var ret = MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace, "Ucfe:Run_Win_Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Clearing the flag and pulsing wakes RunWindowsSetup if it is still waiting for
                // startup, so it skips showing the main form.
                ServerHost.KeepRunning = false;
                lock (locker)
                {
                    Monitor.Pulse(locker);
                }
            }
        }

        private static bool IsSetupCommand(IEnumerable<string> args)
        {
            // The argument is lowered before comparison, while the two StringTable entries are
            // compared exactly as returned.
            return args.Any(a => (a.ToLower() == StringTable.GetString(611)) || (a.ToLower() == StringTable.GetString(23552)));
        }

        /// <summary>
        /// Graphical startup: shows help or a splash, picks the data-access factory, makes sure the
        /// database is usable and saves the settings. In setup mode it stops there. Otherwise it
        /// builds the server with output going to the console form, runs the server thread and the
        /// form's message loop, and then waits for the server to stop.
        /// </summary>
        private static void RunWindowsSetup(string[] args)
        {
            // Inicializar el framework gráfico
            Application.EnableVisualStyles();
            // Both calls must precede the creation of any window, which is why they come before
            // the help box and the splash.
            Application.SetCompatibleTextRenderingDefault(false);

            // Verificar parámetro de ayuda
            if (IsHelp(args))
            {
                MessageBox.Show(GetInstructions(), "uCFE Server - Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            wndSplash = new SplashForm();
            wndSplash.Show();
            wndSplash.Refresh();
            // The short pause lets the splash paint before the blocking database work begins.
            Thread.Sleep(200);

            ServerHost.SetSplashStatus("Iniciando interfaz gráfica de Ucfe");

            var dalType = UcfeInfo.Settings.DalFactoryTypeName;
            // An empty factory type name selects the SQL Server data layer; a named type is loaded
            // by reflection and rejected below if it is not an IDalFactory.
            if (string.IsNullOrEmpty(dalType))
                DalFactoryProvider.Factory = new BelreVex.Cfe.Dal.SqlServer.SqlServerDalFactory();
            else
            {
                var type = Type.GetType(dalType);
                if (type == null)
                    throw new ConfigurationErrorsException("No se pudo cargar el tipo");
                DalFactoryProvider.Factory = Activator.CreateInstance(type) as IDalFactory;
            }
            
            if (DalFactoryProvider.Factory == null)
                throw new ApplicationException("Dal error: No se pudo inicializar la fábrica");

            IDalServices dalServices = DalFactoryProvider.Factory.GetDalServices();

            ConsoleForm mainform;
            Bootstrap server;
            try
            {
                var useSetupMode = IsSetupCommand(args);
                // A false result means the user cancelled a dialog or the certificate install
                // failed; Run then returns 0 without starting anything.
                if (!EnsureDatabaseReady(useSetupMode, dalServices))
                    return;

                //Si se establecieron correctamente los datos iniciales en la BD se vuelven a guardar los settings. Ej: connection string, querytimeout.
                UcfeInfo.SaveSettings();

                // Setup mode ends after the settings are saved and never starts the server.
                if (useSetupMode)
                    return;

                mainform = new ConsoleForm(dalServices);
                // Console output goes to the form's text box through a synchronized writer until
                // Server_Runner redirects it.
                var output = TextWriter.Synchronized(mainform.OutputAreaTexbox);
                Console.SetOut(output);
                Console.SetError(output);

                server = SetupServer(args, output, true);
                // A null server means the version check inside SetupServer failed; it is raised as
                // an exception and handled by Run's catch.
                if (server == null)
                    throw new BugException();

                Thread.Sleep(200);
            }
            finally
            {
                // Cerramos el splash después de la creación de la instancia del formulario principal.
                wndSplash.Close();
            }

            // Reached only when the try block completed, so mainform and server are always
            // assigned here.
            mainform.EnableUigButton();

            Thread serverThread;

            lock (locker)
            {
                serverThread = new Thread(Server_Runner);
                serverThread.Start(server);
                // Wait releases locker so the new thread can enter its first lock block, and
                // returns once that thread pulses after redirecting output or after failing.
                Monitor.Wait(locker);
            }

            // KeepRunning is already false when Server_Runner failed, and in that case the form is
            // never shown.
            if (KeepRunning)
                Application.Run(mainform);

            // After the form closes, clearing the flag and pulsing releases Server_Runner's wait
            // so it can shut the server down.
            lock (locker)
            {
                KeepRunning = false;
                Monitor.Pulse(locker);
            }

            // Esperamos a que el thread del server termine.
            // Si pasado 1 minutos no ha terminado lo matamos.
            if (!serverThread.Join(60000))
                serverThread.Abort();
            // Console writers are pointed back at the standard streams so later writes no longer
            // go to the closed form.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
            
        }

        /// <summary>
        /// Verifica que los datos iniciales se carguen correctamente. Se ingresan la cadena de conexión a la BD, se crea la BD, 
        /// se establece el QueryTimeout de la conexión a la BD y se carga la licencia de Ucfe.
        /// </summary>
        /// <param name="needSetup"></param>
        /// <param name="dalServices"></param>
        /// <returns></returns>
        public static bool EnsureDatabaseReady(bool needSetup, IDalServices dalServices)
        {
            // Loops until the license record can be read. Each pass shows the setup dialog when
            // setup is needed or the connection fails, checks the version unless the database was
            // just created, and makes sure the root certificates are installed. Any dialog cancel
            // or failed install returns false. A missing or expired license only produces a
            // warning. The settings form is shown at the end whenever setup happened.
            bool databaseCreated = false;
            ITransactionDescriptor transactionDescriptor;

            while (true)
            {
                // Example: on a first run with an unreachable connection string, CanConnect fails
                // and the setup form opens. After OK, needSetup stays true and the settings form
                // is shown at the end.
                if (needSetup || !dalServices.CanConnect(UcfeInfo.Settings.ConnectionString))
                {
                    Form setupForm = dalServices.GetDatabaseSetupForm(new TestDataProvider());
                    if (setupForm.ShowDialog() == DialogResult.Cancel)
                        return false;
                    // Set here so the final settings form appears even when only an unreachable
                    // connection triggered the setup.
                    needSetup = true;

                    IDatabaseSetupForm databaseSetupForm = setupForm as IDatabaseSetupForm;
                    if (databaseSetupForm != null)
                        databaseCreated = databaseSetupForm.DatabaseWasCreated;

                    // The connection string and timeout are copied from UcfeInfo.Settings into
                    // dalServices, so the rest of this pass uses them.
                    dalServices.ConnectionString = UcfeInfo.Settings.ConnectionString;
                    dalServices.QueryTimeout = UcfeInfo.Settings.QueryTimeout;
                }

                // A freshly created database skips the version check.
                if (!databaseCreated)
                {
                    SetSplashStatus("Verificando la versión de la base de datos");
                    if (!CheckDatabaseVersion(dalServices, true))
                    {
                        needSetup = true;
                        // continue restarts the loop with needSetup true, so the setup dialog
                        // opens again.
                        continue;
                    }
                }

                SetSplashStatus("Verificando que estén instalados los certificados raíz del correo para firma y autenticación dual");
                // Installing is attempted only when the root certificates are missing, and a
                // failed install aborts the whole check.
                if (!CertUtils.RootCaInstaladas())
                    if (!CertUtils.InstallCorreoCerts())
                        return false;

                SetSplashStatus("Cargando la licencia desde la base de datos");

                transactionDescriptor = dalServices.GetTransactionDescriptor(false);

                Parametros parametros = dalServices.GetParametros(transactionDescriptor, 1);
                if (parametros != null)
                {
                    UcfeInfo.License = LicenciaUcfe.Deserialize(parametros.Licencia);
                    // This break is the only way out of the loop other than the return statements.
                    break;
                }

                // After this warning needSetup is true, so the next pass opens the setup dialog to
                // enter a new license.
                DialogResult result = MessageBox.Show("Se produjo un error al leer la licencia Ucfe, pulse OK para ingresar una nueva licencia.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                needSetup = true;
            }

            //Verificación de vencimiento de la licencia.
            bool hasLicense = UcfeInfo.License != null && !UcfeInfo.License.EsDemo;
            // MaxValue is only a placeholder; without a non-demo license the !hasLicense test
            // already decides the warning below.
            DateTime dtInstall = DateTime.MaxValue;
            if (hasLicense)
                dtInstall = UcfeInfo.License.GetProductExpiration(dalServices.GetDatabaseCreationDate(UcfeInfo.Settings.ConnectionString));
            // Example: a demo license makes hasLicense false, so a warning appears, yet the method
            // goes on and can still return true.
            if (!hasLicense || dtInstall < DateTime.Now)
            {
                InitializationUtils.InitializeDalAndBrl();
                List<Empresa> empresas = Empresa.GetAll();
                // The message depends on whether any companies exist: with companies the license
                // is reported as expired, without any it is reported as not valid.
                if ((empresas != null) && (empresas.Count > 0))
                    MessageBox.Show("La licencia ingresada expiró.", "Vigencia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show("No hay una licencia válida ingresada.", "Vigencia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            SetSplashStatus("Cargando la configuración inicial");
            // The settings form appears only when setup was requested or triggered during this
            // call; cancelling it returns false.
            if (needSetup)
                if (new UcfeSettingsForm(dalServices).ShowDialog() == DialogResult.Cancel)
                    return false;
            return true;
        }

        /// <summary>
        /// Compares the stored schema version with the expected one. A higher version is refused. A
        /// lower one opens the upgrade form in interactive use and is logged as an error otherwise.
        /// Only an exact match, or an upgrade the user confirms, returns true. Read failures return
        /// false and are reported by a dialog in interactive use, or logged.
        /// </summary>
        private static bool CheckDatabaseVersion(IDalServices dalServices, bool interactive)
        {
            decimal version;
            try
            {
                version = dalServices.GetDatabaseVersion(UcfeInfo.Settings.ConnectionString);
            }
            catch (SqlPermissionDeniedException)
            {
                if (interactive)
                    MessageBox.Show("No tiene los permisos suficientes para realizar la operación.", "Error al actualizar la base de datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    LogUtils.Write2LogEventError("No tiene los permisos suficientes para realizar la operación.", false);
                return false;
            }
            catch (Exception ex)
            {
                LogUtils.Write2LogEventError(LogUtils.CreateExceptionMsg("", ex), false);
                if (interactive)
                    MessageBox.Show("Error al consultar la versión de la base de datos", "No tiene los permisos suficientes para realizar la operación.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string msg;
            if (version > 20251120.6m)
            {
                msg = "La versión de la base de datos de Ucfe es {0}, la versión esperada es {1}. Se esperaba una base de datos nueva y se encontró otra idéntica, pero de versión superior. " +
                    "Probablemente se encuentre utilizando una versión anterior del aplicativo. " +
                    "No coloque una base de datos Ucfe de mayor versión a una respectiva aplicación de Ucfe de menor versión.";

                // Both versions are printed with the invariant culture, so the message shows a "."
                // separator whatever the machine locale is.
                msg = string.Format(msg,
                                    version.ToString(CultureInfo.InvariantCulture).Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, "."),
                                    (20251120.6m).ToString(CultureInfo.InvariantCulture).Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, "."));

                if (interactive)
                    MessageBox.Show(msg, "Instance fail!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    LogUtils.Write2LogEventError(msg, false);
                return false;
            }
            if (version < 20251120.6m)
            {
                if (interactive)
                {
                    DatabaseUpgradeForm form = new DatabaseUpgradeForm(dalServices, version);
                    // Only a DialogResult.Yes from the upgrade form counts as success; any other
                    // result returns false.
                    return form.ShowDialog() == DialogResult.Yes;
                }
                else
                {
                    msg = "La versión de la base de datos de Ucfe es {0}, se esperaba otra equivalente a {1}, por favor, actualice la base de datos.";
                    LogUtils.Write2LogEventError(string.Format(msg,
                                                version.ToString(CultureInfo.InvariantCulture).Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, "."),
                                                (20251120.6m).ToString(CultureInfo.InvariantCulture).Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, ".")), false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passed to the database setup form; GetTestData shows a dialog and returns null on
        /// cancel, otherwise the data entered in that form.
        /// </summary>
        private class TestDataProvider : ITestDataProvider
        {
            #region ITestDataProvider Members

            public TestData GetTestData()
            {
                Ucfe.TestDataCollectionForm form = new Ucfe.TestDataCollectionForm();
                if (form.ShowDialog() == DialogResult.Cancel)
                    return null;
                return form.TestData;
            }
            #endregion
        }
    }
}
