/*
 * Starts the service executable under mono in console mode with a scratch settings folder, waits
 * for its start line on standard output, and lets the tests drive its TCP, file, web service and
 * MySQL inboxes before stopping it through standard input. xUnit builds one fixture for the test
 * class, so those tests share its process, folder and ports. The mono-service test instead starts
 * a separate copy with its own folder and port. On TCP, a request goes as a seven-digit ASCII byte
 * count followed by UTF-8 bytes, and the answer comes back framed the same way.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Cylarix.LibUcfe;
using MySqlConnector;
using Xunit;

namespace UcfeSuite.Tests.Cfeinbox
{
    /// <summary>
    /// Runs LibUcfeService.exe in the console (`/c`) as its user starts it, with its settings file in
    /// a scratch folder (UCFE_DATA), the TCP inbox on a free local port, the file inbox enabled and
    /// the MySQL inbox on the ucfe_test database of scripts/services/mariadb.sh.
    /// </summary>
    public sealed class LibUcfeServiceFixture : IDisposable
    {
        /// <summary>
        /// A new GUID in the name keeps each run's settings and inbox files apart; Dispose deletes
        /// the folder with everything in it.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-tests-" + Guid.NewGuid().ToString("N"));
        public readonly int Puerto = PuertoLibre();
        /// <summary>
        /// PuertoLibre is called a second time here, so the web service port is picked separately
        /// from the TCP one.
        /// </summary>
        public readonly string UrlWs = "http://127.0.0.1:" + PuertoLibre() + "/CfeService";
        private readonly Process _servicio;
        private readonly StringBuilder _salida = new StringBuilder();

        public LibUcfeServiceFixture()
        {
            // The settings must be on disk before the process starts, because the service finds
            // them through UCFE_DATA.
            EscribirSettings(Carpeta, Puerto, UrlWs, MySql);
            // The quotes keep a base directory with spaces as one argument. Standard input is
            // redirected so that Dispose can write to it, and standard output so that the start
            // line can be watched.
            var inicio = new ProcessStartInfo("mono", "\"" + Exe + "\" /c")
            {
                WorkingDirectory = Carpeta,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            inicio.EnvironmentVariables["UCFE_DATA"] = Carpeta;
            _servicio = Process.Start(inicio);
            var iniciado = new ManualResetEvent(false);
            // The handler runs off the test thread, so each append is locked, as Salida's read is.
            // At end of stream Data is null, which AppendLine writes as an empty line.
            _servicio.OutputDataReceived += (s, e) =>
            {
                lock (_salida) _salida.AppendLine(e.Data);
                if (e.Data != null && e.Data.Contains("LibUcfeService iniciado")) iniciado.Set();
            };
            _servicio.BeginOutputReadLine();
            // Waits up to 60 s for the start line. On a timeout, the failure message carries
            // everything the service printed.
            Assert.True(iniciado.WaitOne(60000), "LibUcfeService did not start: " + Salida);
        }

        /// <summary>
        /// The same ucfe_test connection string feeds the service's MySQL inbox and the MySQL
        /// test's own connection.
        /// </summary>
        public const string MySql = "Server=127.0.0.1;Database=ucfe_test;User ID=ucfe;Password=ucfe";

        public static string Exe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LibUcfeService.exe");

        /// <summary>Runs the service as mono-service does, its settings in the folder (UCFE_DATA) and its lock file given.</summary>
        public static void IniciarConMonoService(string carpeta, string bloqueo)
        {
            // -l gives the lock file and -d the working directory. The 30 s wait only bounds how
            // long this call blocks; the caller then polls the port until the service answers.
            var inicio = new ProcessStartInfo("mono-service", "-l:\"" + bloqueo + "\" -d:\"" + carpeta + "\" \"" + Exe + "\"") { UseShellExecute = false };
            inicio.EnvironmentVariables["UCFE_DATA"] = carpeta;
            Process.Start(inicio).WaitForExit(30000);
        }

        /// <summary>Settings of the service: TCP inbox on the port, terminal S1:T1, file inbox and working folder in the folder.</summary>
        public static void EscribirSettings(string carpeta, int puerto, string urlWs = null, string mySql = null)
        {
            // CreateDirectory does nothing when the folder already exists, so the fixture's folder
            // can be passed too.
            Directory.CreateDirectory(carpeta);
            var settings = new LibUcfeSettings
            {
                ListeningPort = puerto,
                ListeningInterface = "127.0.0.1",
                Terminals = "S1:T1",
                ConnectionString = "Server=127.0.0.1",
                FileInboxWorkingFolder = carpeta,
                CarpetaDeTrabajo = carpeta,
            };
            settings.EnableFileInbox = true;
            // The web service and MySQL inboxes are on only when a URL or a connection string is
            // given, so a call with just folder and port leaves them off.
            settings.EnableWsInbox = urlWs != null;
            if (urlWs != null) settings.WsInboxUrl = urlWs;
            settings.EnableMySqlInbox = mySql != null;
            if (mySql != null) settings.MySqlInboxConnectionString = mySql;
            // A 200 ms poll lets a request row be picked up well within the MySQL test's 30 s
            // wait.
            settings.MySqlInboxDatabaseReadPollInMs = 200;
            // File.Create truncates any settings file already there.
            using (var stream = File.Create(Path.Combine(carpeta, "LibUcfeSettings.config")))
                new XmlSerializer(typeof(LibUcfeSettings)).Serialize(stream, settings);
        }

        public string Salida
        {
            get { lock (_salida) return _salida.ToString(); }
        }

        public static int PuertoLibre()
        {
            // Port 0 lets the operating system choose a free loopback port. The listener is
            // stopped at once so that the service can bind the port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return puerto;
        }

        /// <summary>Sends one request framed with its 7-digit length and reads the framed answer.</summary>
        public string Enviar(string xml) => Enviar(Puerto, xml);

        /// <summary>
        /// The header counts UTF-8 bytes, not characters: a 120-byte body is sent as "0000120", and
        /// each non-ASCII letter such as "á" counts as two bytes.
        /// </summary>
        public static string Enviar(int puerto, string xml)
        {
            using (var cliente = new TcpClient())
            {
                cliente.Connect(IPAddress.Loopback, puerto);
                var stream = cliente.GetStream();
                // With a read timeout, a service that never answers makes the read throw instead
                // of hanging the test.
                stream.ReadTimeout = 30000;
                byte[] cuerpo = Encoding.UTF8.GetBytes(xml);
                byte[] cabecera = Encoding.ASCII.GetBytes(cuerpo.Length.ToString("0000000"));
                stream.Write(cabecera, 0, cabecera.Length);
                stream.Write(cuerpo, 0, cuerpo.Length);
                // The answer's header is parsed as a decimal number; anything other than digits
                // throws FormatException.
                int largo = int.Parse(Encoding.ASCII.GetString(Leer(stream, 7)));
                return Encoding.UTF8.GetString(Leer(stream, largo));
            }
        }

        /// <summary>
        /// Read may return fewer bytes than asked, so this loops until the full count arrives. A
        /// read of 0 means the peer closed early and becomes EndOfStreamException.
        /// </summary>
        private static byte[] Leer(Stream stream, int largo)
        {
            var datos = new byte[largo];
            for (int leidos = 0; leidos < largo;)
            {
                int n = stream.Read(datos, leidos, largo - leidos);
                if (n == 0) throw new EndOfStreamException();
                leidos += n;
            }
            return datos;
        }

        public void Dispose()
        {
            // The empty line asks the console service to stop. After 30 s it is killed, and only
            // then is the folder deleted, so the process no longer uses its files.
            _servicio.StandardInput.WriteLine();
            if (!_servicio.WaitForExit(30000)) _servicio.Kill();
            Directory.Delete(Carpeta, true);
        }
    }

    /// <summary>
    /// Classes in the "ucfe_test" collection do not run in parallel with each other, which keeps
    /// the shared test database to one user at a time.
    /// </summary>
    [Collection("ucfe_test")]
    public class LibUcfeServiceTests : IClassFixture<LibUcfeServiceFixture>
    {
        private readonly LibUcfeServiceFixture _fixture;

        public LibUcfeServiceTests(LibUcfeServiceFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void TcpInboxAnswersARequestOfAConfiguredTerminal()
        {
            // S1:T1 is the one terminal in the settings, so the request passes validation and the
            // answer reports the parameters being applied.
            string respuesta = _fixture.Enviar("<Ucfe.Inbox.EnvioCfeTxt><sucursal>S1</sucursal><cajero>T1</cajero></Ucfe.Inbox.EnvioCfeTxt>");

            Assert.Contains("<mensajeRespuesta>", respuesta);
            Assert.Contains("aplicando=\"aplicando-parametros\"", respuesta);
        }

        [Fact]
        public void TcpInboxRefusesATerminalThatIsNotConfigured()
        {
            // Branch S9 is not in Terminals, so the answer is a validation error instead of a
            // normal reply.
            string respuesta = _fixture.Enviar("<Ucfe.Inbox.EnvioCfeTxt><sucursal>S9</sucursal><cajero>T1</cajero></Ucfe.Inbox.EnvioCfeTxt>");

            Assert.Contains("La sucursal es inválida", respuesta);
            Assert.Contains("en-validacion-previa", respuesta);
        }

        [Fact]
        public void FileInboxTakesADroppedRequestAndAnswersIt()
        {
            // WriteAllText needs File_Request to exist already, so the test depends on the file
            // inbox having created it under the working folder by startup.
            string pedido = Path.Combine(_fixture.Carpeta, "File_Request", "pedido.txt");
            File.WriteAllText(pedido, "310|guid-1|101|A|1|1|120000|20260101|T1|S1");

            string respuesta = Path.Combine(_fixture.Carpeta, "File_Response", "pedido.txt");
            // Polls every 500 ms, 60 times, for up to 30 s in all, stopping as soon as the answer
            // file appears.
            for (int i = 0; i < 60 && !File.Exists(respuesta); i++) Thread.Sleep(500);

            // The inbox takes the request file out of File_Request once it has read it.
            Assert.False(File.Exists(pedido), "the request is still in the inbox: " + _fixture.Salida);
            Assert.True(File.Exists(respuesta), "no answer: " + _fixture.Salida);
        }
    
        [Fact]
        public void TheQrImageIsWrittenInTheWorkingFolderAndNotAtAPathOutsideIt()
        {
            string otraCarpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-qr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(otraCarpeta);
            try
            {
                // {0} receives the image path: a bare file name first, then an absolute path in
                // another folder.
                string pedido = "<Ucfe.Inbox.RespuestaSobreRestXml><sucursal>S1</sucursal><cajero>T1</cajero><TICKeT>A-1</TICKeT><SupuestoX>120</SupuestoX><QrImageFileNamePath>{0}</QrImageFileNamePath></Ucfe.Inbox.RespuestaSobreRestXml>";
                _fixture.Enviar(string.Format(pedido, "qr.png"));
                _fixture.Enviar(string.Format(pedido, Path.Combine(otraCarpeta, "qr.png")));

                // The bare name must resolve inside the working folder, and the absolute path must
                // not produce a file outside it.
                Assert.True(File.Exists(Path.Combine(_fixture.Carpeta, "qr.png")), "no image in the working folder: " + _fixture.Salida);
                Assert.False(File.Exists(Path.Combine(otraCarpeta, "qr.png")));
            }
            finally
            {
                Directory.Delete(otraCarpeta, true);
            }
        }

        [Fact]
        public void WebServiceInboxRefusesARequestWithoutTimeout()
        {
            using (var cliente = new WebClient())
            {
                cliente.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // WebClient throws WebException on an HTTP error status, so the check below is
                // reached only when the fault comes back in a success response.
                cliente.Headers["SOAPAction"] = "\"http://www.vendor.example/ucfe/inbox/webservice/ICfeService/Invoke\"";
                string respuesta = cliente.UploadString(_fixture.UrlWs, "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><Invoke xmlns=\"http://www.vendor.example/ucfe/inbox/webservice\"><req/></Invoke></s:Body></s:Envelope>");

                Assert.Contains("ErrorCode>500<", respuesta);
            }
        }

        [Fact]
        public void MySqlInboxAnswersARequestRowWithItsUuidAndIdReq()
        {
            // Outside any ambient transaction that an earlier test may leave on this thread (as the 010 test).
            using (var conexion = new MySqlConnection(LibUcfeServiceFixture.MySql + ";AutoEnlist=false"))
            {
                conexion.Open();
                // Emptying TrxChannelResponse first means the poll below can only find the reply
                // to this row. Both statements run as one batch.
                var insercion = new MySqlCommand("DELETE FROM TrxChannelResponse; INSERT INTO TrxChannelRequest (pCfeType, pPan, pProcessingCode, pStan, pTime, pDate, pTerminalId, pMerchantId, pCurrency, pPos) " +
                    "VALUES (310, @uuid, '101', @idReq, '120000', '20261213', 'T9', 'S9', @correo, '<CFE/>')", conexion);
                insercion.Parameters.AddWithValue("@uuid", "6f1d2c3b-0000-4000-8000-000000000001");
                insercion.Parameters.AddWithValue("@idReq", "4711");
                insercion.Parameters.AddWithValue("@correo", "receptor.facturas@empresa.com.uy");
                insercion.ExecuteNonQuery();
                object[] respuesta = null;
                // Polls up to 60 times, 500 ms apart, and keeps the first reply row's four
                // columns.
                for (int i = 0; i < 60 && respuesta == null; i++)
                    using (var lector = new MySqlCommand("SELECT pCfeType, pPan, pStan, pResponseCode FROM TrxChannelResponse", conexion).ExecuteReader())
                        if (lector.Read()) { respuesta = new object[4]; lector.GetValues(respuesta); }
                        else Thread.Sleep(500);

                Assert.True(respuesta != null, "no reply row: " + _fixture.Salida);
                // The reply echoes the request's pPan and pStan values unchanged, and turns type
                // 310 into 311.
                Assert.Equal(new object[] { 311, "6f1d2c3b-0000-4000-8000-000000000001", "4711", "CERR" }, respuesta);
            }
        }

        [Fact]
        public void ServiceModeUnderMonoServiceAnswersTheTcpInbox()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-service-" + Guid.NewGuid().ToString("N"));
            int puerto = LibUcfeServiceFixture.PuertoLibre();
            // No URL or connection string is passed, so this copy runs only its TCP and file
            // inboxes and does not touch the shared database.
            LibUcfeServiceFixture.EscribirSettings(carpeta, puerto);
            string bloqueo = Path.Combine(carpeta, "service.lock");
            LibUcfeServiceFixture.IniciarConMonoService(carpeta, bloqueo);
            try
            {
                string respuesta = null;
                for (int i = 0; i < 60 && respuesta == null; i++)
                {
                    // A SocketException means nothing listens on the port yet, so the loop
                    // retries. If no answer ever comes, respuesta stays null and the assertion
                    // fails.
                    try { respuesta = LibUcfeServiceFixture.Enviar(puerto, "<Ucfe.Inbox.EnvioCfeTxt><sucursal>S1</sucursal><cajero>T1</cajero></Ucfe.Inbox.EnvioCfeTxt>"); }
                    catch (SocketException) { Thread.Sleep(500); }
                }
                Assert.Contains("aplicando-parametros", respuesta);
            }
            finally
            {
                // The lock file holds the service's process id, which is the only handle the test
                // has on it.
                if (File.Exists(bloqueo)) Process.GetProcessById(int.Parse(File.ReadAllText(bloqueo).Trim())).Kill();
                // A short pause lets the killed process let go of the folder before it is deleted.
                Thread.Sleep(500);
                Directory.Delete(carpeta, true);
            }
        }
    }
}
