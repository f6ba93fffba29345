/*
 * Starts the portal through its shell scripts on its own port, once for the test class. It checks
 * that received and issued CFE, company, emission and homologation API routes refuse a caller with
 * no session. It also checks that a PDF download without the antiforgery token fails without
 * sending a PDF, and that the home panel redirects to the login. The fixture's constructor and
 * Dispose run the start and stop scripts; tests reach the portal only through its Get.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// The portal started as its user does (scripts/web/start-portal.sh) on ports of its own, so that
    /// starting and stopping it never meets the other portal test classes' instance.
    /// </summary>
    public sealed class EmitidosPortalFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:8093";

        public EmitidosPortalFixture()
        {
            // A failing start fails every test of the class and shows the script's output.
            var salida = Script("start-portal.sh");
            Assert.True(salida.Item1 == 0, "start-portal.sh failed: " + salida.Item2);
        }

        static Tuple<int, string> Script(string nombre)
        {
            var raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "UcfeSuite.sln"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            var psi = new ProcessStartInfo("bash", Path.Combine(raiz, "scripts", "web", nombre)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["PORTAL_PORT"] = "8093";
            psi.EnvironmentVariables["PORTAL_FCGI_PORT"] = "9093";
            // The port, FastCGI port and run folder differ from the other fixture's 8091, 9091 and
            // folder, so both portals can run at once.
            psi.EnvironmentVariables["PORTAL_RUN"] = Path.Combine(Path.GetTempPath(), "ucfe-portal-emitidos-tests");
            using (var p = Process.Start(psi))
            {
                var texto = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                // Gives the script up to 120 seconds after its output closes, then kills it.
                if (!p.WaitForExit(120000)) p.Kill();
                return Tuple.Create(p.ExitCode, texto);
            }
        }

        public HttpResponseMessage Get(string path)
        {
            // Redirects are not followed, so a 302 and its Location reach the test as sent; a new
            // client is made per request.
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(90) })
                return client.GetAsync(Url + path).Result;
        }

        public void Dispose()
        {
            // The stop script's exit code and output are ignored.
            Script("stop-portal.sh");
        }
    }

    /// <summary>The received- and issued-CFE, company, emission, homologation, PDF and home routes of the portal, served by the running portal.</summary>
    public class EmitidosRutasTests : IClassFixture<EmitidosPortalFixture>
    {
        readonly EmitidosPortalFixture _portal;

        public EmitidosRutasTests(EmitidosPortalFixture portal)
        {
            _portal = portal;
        }

        HttpResponseMessage Get(string path) => _portal.Get(path);

        [Theory]
        [InlineData("/api/CfeRecibido/GetCfeRecibido?id=1")]
        [InlineData("/api/CfneRecibidos/Test?id=1")]
        [InlineData("/api/Homologacion/GenerarCasoHomologacion?terminal=T1&caso=1.1.1")]
        [InlineData("/api/Empresa/obtenerOpcionCertificado?uri=x")]
        [InlineData("/api/CFC/GetDatosParaEmision?esCfne=false")]
        [InlineData("/api/CFEEmitidos/GetCfeEmitido?id=1")]
        public void RutasApiSinSesionSeNiegan(string ruta)
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Get(ruta).StatusCode);
        }

        [Fact]
        public void DescargaDePdfSinTokenAntiforgerySeRechaza()
        {
            var respuesta = Get("/PDF/GetPdfTotalesReporte?id=1");
            Assert.Equal(HttpStatusCode.InternalServerError, respuesta.StatusCode);
            // The body must not contain the %PDF marker that opens a PDF file.
            Assert.DoesNotContain("%PDF", respuesta.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void PanelDeInicioSinSesionVaAlLogin()
        {
            var respuesta = Get("/Home/IndexSecond");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.Contains("/Usuario/Login", respuesta.Headers.Location.OriginalString);
        }
    }
}
