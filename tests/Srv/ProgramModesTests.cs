using System;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Net;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BelreVex.Cfe.Common;
using Xunit;

namespace UcfeSuite.Tests.Srv
{
    /// <summary>
    /// UcfeSrv.exe in each of its modes, run with mono as its user runs it, from a scratch folder
    /// holding the program, its shipped Config and its settings (bin/Debug/UCFE.config.xml); the
    /// assemblies come from the test's output folder (MONO_PATH). The window mode runs in this
    /// process, so the test can press its buttons.
    /// </summary>
    public class ProgramModesTests : IDisposable
    {
        /// <summary>The SQL Server stand-in (stubs/DalStandIn), as the README sets it.</summary>
        private const string StandIn = "DalStandIn.BaseDeDatosAlDia, DalStandIn";

        private readonly string carpeta = Path.Combine(Path.GetTempPath(), "ucfesrv-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder salida = new StringBuilder();
        private Process proceso;

        public ProgramModesTests()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(carpeta, "bin", "Debug"));
            Directory.CreateDirectory(Path.Combine(carpeta, "Logs"));
            Directory.CreateDirectory(Path.Combine(carpeta, "Config"));
            File.Copy(Path.Combine(bin, "UcfeSrv.exe"), Path.Combine(carpeta, "UcfeSrv.exe"));
            File.Copy(Path.Combine(bin, "UcfeSrv.exe.config"), Path.Combine(carpeta, "UcfeSrv.exe.config"));
            foreach (var archivo in Directory.GetFiles(Path.Combine(bin, "Config")))
                File.Copy(archivo, Path.Combine(carpeta, "Config", Path.GetFileName(archivo)));
        }

        public void Dispose()
        {
            if (proceso != null && !proceso.HasExited)
                proceso.Kill();
            try { Directory.Delete(carpeta, true); } catch (IOException) { }
        }

        /// <summary>The shipped settings with this connection and data access (empty: SQL Server).</summary>
        private void Settings(string connectionString, string dalFactoryTypeName)
        {
            var settings = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", "Debug", "UCFE.config.xml"));
            settings.Root.Element("ConnectionString").Value = connectionString;
            settings.Root.Element("DalFactoryTypeName").Value = dalFactoryTypeName;
            settings.Save(Path.Combine(carpeta, "bin", "Debug", "UCFE.config.xml"));
        }

        private Process Start(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = carpeta, UseShellExecute = false,
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            // Mono turns Ctrl+C into CancelKeyPress only on a terminal that is not "dumb". Without a
            // display, a start error ends the program instead of waiting in a message box.
            start.EnvironmentVariables["TERM"] = "xterm";
            start.EnvironmentVariables.Remove("DISPLAY");
            var process = proceso = Process.Start(start);
            DataReceivedEventHandler guardar = (s, e) => { lock (salida) salida.AppendLine(e.Data); };
            process.OutputDataReceived += guardar;
            process.ErrorDataReceived += guardar;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private string Salida
        {
            get { lock (salida) return salida.ToString(); }
        }

        private void Esperar(string texto)
        {
            var reloj = Stopwatch.StartNew();
            while (!Salida.Contains(texto) && reloj.Elapsed < TimeSpan.FromMinutes(3))
                Thread.Sleep(200);
            Assert.True(Salida.Contains(texto), "No apareció \"" + texto + "\":\n" + Salida);
        }

        private int Terminar(Process process)
        {
            if (!process.WaitForExit(120000))
                process.Kill();
            process.WaitForExit();
            return process.ExitCode;
        }

        [Fact]
        public void InteractiveHelpPrintsTheInstructions()
        {
            Settings(Ops.MonitorServicesTests.Unreachable, "");
            var process = Start("mono", "UcfeSrv.exe -i -h");
            process.StandardInput.WriteLine();

            Assert.Equal(0, Terminar(process));
            Assert.Contains("Opción --generarservicio o -gs", Salida);
            Assert.Contains("Opción --help o -h", Salida);
        }

        /// <summary>-gs goes to SQL Server for the database version; none answers: logged, -1.</summary>
        [Fact]
        public void GenerarServicioReturnsMinusOneAndLogsWhenNoSqlServerAnswers()
        {
            Settings(Ops.MonitorServicesTests.Unreachable, "");

            Assert.Equal(255, Terminar(Start("mono", "UcfeSrv.exe -gs")));
            Assert.Contains("Finalizando: -1", Salida);
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(carpeta, "Logs")).Single());
            Assert.Contains("Error actualizando la base de datos de Ucfe", log);
            Assert.Contains("SqlServerDalServices.GetDatabaseVersion", log);
        }

        /// <summary>
        /// Started from a terminal (script gives it one) with the shipped configuration, the server
        /// starts its services; Ctrl+C, typed on that terminal, shuts them down and ends it with 0.
        /// </summary>
        [Fact]
        public void InteractiveStartsTheServerAndCtrlCEndsIt()
        {
            Settings("Data Source=127.0.0.1;Initial Catalog=Ucfe", StandIn);
            var process = Start("script", "-qfec \"exec mono UcfeSrv.exe Config -i\" /dev/null");
            Esperar("Pulse RETURN para finalizar...");
            Assert.Contains("Iniciando ucfe server", Salida);
            Assert.Contains("Ucfe server iniciado", Salida);
            // The background tasks of Config/ start beside the other services; the envelope and
            // batch tasks and the ISO 8583 listener stop at the licence check (the stand-in holds
            // no licence), the conciliation at its hidden default folders.
            foreach (var tarea in new[] { "MailSender", "MailReceiver", "ReportGenerator", "Notifier", "Monitor", "PlataformasPago", "IntegracionMercadoLibre", "CfeRecibidoErpSender", "ExportacionXml" })
                Assert.Contains("[" + tarea + "] Servicio iniciado.", Salida);
            foreach (var archivo in new[] { "40-EnsobradoBatch", "41-EjecucionBatch", "51-Conciliacion" })
                Assert.Contains(archivo + ".xml.", Salida);
            Assert.Matches("\\[PosErp\\] Error iniciando el servicio.\\r?\\nSystem.ApplicationException: No fue posible obtener la licencia", Salida);

            process.StandardInput.Write('\u0003');
            process.StandardInput.Flush();

            Assert.Equal(0, Terminar(process));
            Assert.Contains("Ctrl + C detectado", Salida);
            Assert.Contains("Ucfe server detenido.", Salida);
        }

        /// <summary>With -i first, the server starts from the configured directory (Config).</summary>
        [Fact]
        public void InteractiveFirstStartsFromTheConfiguredDirectory()
        {
            Settings("Data Source=127.0.0.1;Initial Catalog=Ucfe", StandIn);
            var process = Start("script", "-qfec \"exec mono UcfeSrv.exe -i\" /dev/null");
            Esperar("Pulse RETURN para finalizar...");
            Assert.Contains("Ucfe server iniciado", Salida);

            process.StandardInput.Write('\u0003');
            process.StandardInput.Flush();
            Assert.Equal(0, Terminar(process));
        }

        /// <summary>
        /// The portal reaches the running server's services at the address its configuration hosts
        /// them: the login page comes from the security service's sign-in settings, and a login is
        /// answered by the security service: the stand-in knows no user, so the portal answers from
        /// its own user-not-found branch.
        /// </summary>
        [Fact]
        public void ThePortalSignsInThroughTheRunningServer()
        {
            ConElServidorYElPortal(client =>
            {
                var login = client.GetAsync(Portal.PortalFixture.Url + "/Usuario/Login").Result;
                var pagina = login.Content.ReadAsStringAsync().Result;
                Assert.Equal(HttpStatusCode.OK, login.StatusCode);
                var usuario = "juan" + Guid.NewGuid().ToString("N").Substring(0, 8);
                var token = Regex.Match(pagina, "name=\"__RequestVerificationToken\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;

                var respuesta = client.PostAsync(Portal.PortalFixture.Url + "/Usuario/Login", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "__RequestVerificationToken", token }, { "username", usuario }, { "password", "clave" }
                })).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("Usuario o contrase&#241;a incorrectos.", respuesta);
                Assert.Contains("El usuario " + usuario + " no existe.", File.ReadAllText(Path.Combine(Path.GetTempPath(), "ucfe-portal-tests", "site", "App_Data", "logs", "GestionCFE.log")));
            });
        }

        /// <summary>The portal under its host, with the server running and a client that keeps cookies and follows no redirect.</summary>
        private void ConElServidorYElPortal(Action<HttpClient> uso)
        {
            Settings("Data Source=127.0.0.1;Initial Catalog=Ucfe", StandIn);
            var process = Start("script", "-qfec \"exec mono UcfeSrv.exe Config -i\" /dev/null");
            Esperar("Ucfe server iniciado");
            using (new Portal.PortalFixture())
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(90) })
                uso(client);
            process.StandardInput.Write('\u0003');
            process.StandardInput.Flush();
            Terminar(process);
        }

        private static HttpResponseMessage Enviar(HttpClient client, HttpMethod metodo, string ruta, string token)
        {
            var pedido = new HttpRequestMessage(metodo, Portal.PortalFixture.Url + ruta);
            if (metodo == HttpMethod.Post) pedido.Content = new StringContent("{}", Encoding.UTF8, "application/json");
            if (token != null) pedido.Headers.Add("__RequestVerificationToken", token);
            return client.SendAsync(pedido).Result;
        }

        /// <summary>
        /// With the login page's anti-forgery token in its header, an AJAX screen of /Pages and a
        /// JSON API action get past the anti-forgery filter (then the missing sign-in sends the
        /// screen to the login, and the API action fails on the missing session user); without it
        /// the filter refuses them.
        /// </summary>
        [Fact]
        public void ThePortalsAntiForgeryHeaderReachesItsFilters()
        {
            ConElServidorYElPortal(client =>
            {
                var pagina = client.GetAsync(Portal.PortalFixture.Url + "/Usuario/Login").Result.Content.ReadAsStringAsync().Result;
                var token = Regex.Match(pagina, "name=\"__RequestVerificationToken\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
                Assert.Equal("/Usuario/Login", Enviar(client, HttpMethod.Get, "/Pages/Sucursales", token).Headers.Location.OriginalString);
                Assert.Equal(HttpStatusCode.InternalServerError, Enviar(client, HttpMethod.Get, "/Pages/Sucursales", null).StatusCode);
                Assert.Equal(HttpStatusCode.BadRequest, Enviar(client, HttpMethod.Post, "/api/Empresa/PostValidador", token).StatusCode);
                Assert.Equal(HttpStatusCode.ExpectationFailed, Enviar(client, HttpMethod.Post, "/api/Empresa/PostValidador", null).StatusCode);
            });
        }

        /// <summary>Each themed CSS/JS action serves its file in the theme's colours (the stand-in holds no theme: the default palette).</summary>
        [Fact]
        public void ThePortalsThemedContentComesInTheThemesColours()
        {
            ConElServidorYElPortal(client =>
            {
                foreach (var accion in new[] { "homePanel.js", "altacfe", "EstilosTemas", "style", "extraJqgridStyle", "jqueryuithememin", "jqueryui192custom", "bootstrapwfontawesome", "notifier", "StyleSheet3", "liteaccordion", "StepsHomolagacion" })
                {
                    var respuesta = client.GetAsync(Portal.PortalFixture.Url + "/Content/" + accion).Result;
                    var texto = respuesta.Content.ReadAsStringAsync().Result;
                    Assert.True(respuesta.StatusCode == HttpStatusCode.OK, accion + ": " + texto);
                    Assert.Contains("#18558c", texto);
                    Assert.DoesNotContain("#F5359A", texto);
                }
            });
        }

        /// <summary>
        /// mono-service (in the foreground) runs the service mode: it finds the settings beside the
        /// program, starts the server, and stops it on SIGTERM.
        /// </summary>
        [Fact]
        public void ServiceModeRunsUnderMonoService()
        {
            Settings("Data Source=127.0.0.1;Initial Catalog=Ucfe", StandIn);
            var process = Start("mono-service", "--debug -l:" + Path.Combine(carpeta, "lock") + " -d:" + carpeta + " UcfeSrv.exe");
            Esperar("Ucfe server iniciado");

            Process.Start("kill", "-TERM " + process.Id).WaitForExit();

            Terminar(process);
            Assert.Contains("Ucfe server detenido.", Salida);
        }

        /// <summary>
        /// The window mode, run in an application domain of its own (as mono-service runs a
        /// program), with the settings of this output folder (no SQL Server answers): the splash
        /// stays up while the database setup form asks for the connection; its Cancel ends the
        /// program with 0.
        /// </summary>
        [Fact]
        public void WindowModeAsksForTheDatabaseAndCancelEndsIt()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var dominio = AppDomain.CreateDomain("UcfeSrv", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = Path.Combine(bin, "UcfeSrv.exe.config") });
            try
            {
                var usuario = (UsuarioDeLaVentana)dominio.CreateInstanceAndUnwrap(typeof(UsuarioDeLaVentana).Assembly.FullName, typeof(UsuarioDeLaVentana).FullName);

                Assert.Equal(0, usuario.Ejecutar(Path.Combine(bin, "UcfeSrv.exe")));
                Assert.Equal("SplashForm DatabaseSetupForm", usuario.Ventanas);
            }
            finally
            {
                AppDomain.Unload(dominio);
            }
        }
    }

    /// <summary>
    /// The user of the window mode, in the program's domain: when the database setup form comes up
    /// it notes the open windows and presses Cancelar; any other window (an error) is noted and
    /// closed.
    /// </summary>
    public class UsuarioDeLaVentana : MarshalByRefObject
    {
        public string Ventanas { get; private set; }

        public int Ejecutar(string programa)
        {
            Application.Idle += (s, e) =>
            {
                var abiertas = Application.OpenForms.Cast<Form>().ToList();
                var setup = abiertas.FirstOrDefault(f => f is IDatabaseSetupForm);
                var error = abiertas.FirstOrDefault(f => f != setup && f.GetType().Name != "SplashForm");
                if (error != null)
                {
                    Ventanas += "error: " + error.Text + " ";
                    error.Close();
                }
                else if (setup != null)
                {
                    Ventanas = string.Join(" ", abiertas.Select(f => f.GetType().Name));
                    Botones(setup).First(b => b.Text == "Cancelar").PerformClick();
                }
            };
            return AppDomain.CurrentDomain.ExecuteAssembly(programa);
        }

        private static IEnumerable<Button> Botones(Control control)
        {
            foreach (Control hijo in control.Controls)
            {
                if (hijo is Button)
                    yield return (Button)hijo;
                foreach (var boton in Botones(hijo))
                    yield return boton;
            }
        }
    }
}
