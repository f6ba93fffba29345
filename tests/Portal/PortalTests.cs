/*
 * Starts the portal through scripts/web/start-portal.sh on its own ports, once for the test class,
 * and drives it over HTTP with no security service behind it. The tests check what a caller with
 * no session meets: redirects to the login, 401 from API routes, antiforgery refusals and error
 * pages from calls to the absent service. They also cover the password recovery, reset, email
 * verification and Okta callback pages with their errors. Redirects are never followed by the
 * client, so each test sees the first response and follows a Location itself where it needs to.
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
    /// Starts the portal as its user does, with scripts/web/start-portal.sh (fastcgi-mono-server4
    /// behind nginx), on its own ports, and stops it afterwards. No UcfeSrv runs here.
    /// </summary>
    public sealed class PortalFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:8091";
        /// <summary>
        /// Run folder in the temp directory passed to the scripts; it is separate from the
        /// issued-CFE fixture's, as are the ports.
        /// </summary>
        static readonly string Run = Path.Combine(Path.GetTempPath(), "ucfe-portal-tests");

        public PortalFixture()
        {
            var salida = Script("start-portal.sh");
            // A failed start fails every test of the class, with the script's output in the
            // message.
            Assert.True(salida.Item1 == 0, "start-portal.sh failed: " + salida.Item2);
        }

        static Tuple<int, string> Script(string nombre)
        {
            var raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "UcfeSuite.sln"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            var psi = new ProcessStartInfo("bash", Path.Combine(raiz, "scripts", "web", nombre))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["PORTAL_PORT"] = "8091";
            psi.EnvironmentVariables["PORTAL_FCGI_PORT"] = "9091";
            psi.EnvironmentVariables["PORTAL_RUN"] = Run;
            using (var p = Process.Start(psi))
            {
                var texto = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                // Output is read to its end first; the wait then allows 120 seconds more before
                // killing the script.
                if (!p.WaitForExit(120000)) p.Kill();
                return Tuple.Create(p.ExitCode, texto);
            }
        }

        public HttpResponseMessage Send(HttpRequestMessage request)
        {
            // A new client per request, not following redirects, so a 302 reaches the test with
            // its Location.
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(90) })
                return client.SendAsync(request).Result;
        }

        public void Dispose()
        {
            // The stop script's result is not checked.
            Script("stop-portal.sh");
        }
    }

    /// <summary>
    /// One portal, started by the fixture, serves every test of this class.
    /// </summary>
    public class PortalTests : IClassFixture<PortalFixture>
    {
        readonly PortalFixture _portal;

        public PortalTests(PortalFixture portal)
        {
            _portal = portal;
        }

        HttpResponseMessage Get(string path) => _portal.Send(new HttpRequestMessage(HttpMethod.Get, PortalFixture.Url + path));

        [Fact]
        public void PaginaProtegidaSinSesionVaAlLogin()
        {
            var respuesta = Get("/Home/Index");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            // The Location is a relative path starting with the login route.
            Assert.StartsWith("/Usuario/Login", respuesta.Headers.Location.OriginalString);
        }

        [Fact]
        public void LoginConsultaAlServicioDeSeguridadYMuestraSuError()
        {
            // The login page asks UcfeSrv's security service for the Okta settings; none runs here.
            var respuesta = Get("/Usuario/Login");
            var pagina = respuesta.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.InternalServerError, respuesta.StatusCode);
            // The error page names the cache method that made the call and the refused connection.
            Assert.Contains("CacheOkta.GetParametrosOkta", pagina);
            Assert.Contains("Connection refused", pagina);
        }

        [Fact]
        public void LoginPostSinTokenAntiforgerySeRechaza()
        {
            var post = new HttpRequestMessage(HttpMethod.Post, PortalFixture.Url + "/Usuario/Login")
            {
                Content = new StringContent("username=&password=", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            var pagina = _portal.Send(post).Content.ReadAsStringAsync().Result;
            // Empty credentials without the antiforgery token: the answer names the missing
            // __RequestVerificationToken field.
            Assert.Contains("__RequestVerificationToken", pagina);
        }

        [Fact]
        public void RutaApiLlegaAlControladorConSesion()
        {
            var respuesta = Get("/api/Usuario/ReenviarMailActivacion?mailuser=x");
            Assert.Equal(HttpStatusCode.NoContent, respuesta.StatusCode);
            // No content but a new session cookie: the route reached its controller and a session
            // was opened.
            Assert.Contains(respuesta.Headers.GetValues("Set-Cookie"), c => c.StartsWith("ASP.NET_SessionId="));
        }

        [Fact]
        public void VerificarCorreoConClaveInvalidaMuestraElError()
        {
            var respuesta = Get("/Usuario/VerificarCorreo?key=x");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            // An unusable key still answers 200, with the failure message in the page.
            Assert.Contains("No fue posible verificar la cuenta de correo.", respuesta.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void RutaApiDeDeudaAProveedoresSinUsuarioSeNiega()
        {
            // With no user in session this API route answers 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Get("/api/ProveedorDeuda/GetSaldos").StatusCode);
        }

        [Fact]
        public void PantallasDePagesSinSesion()
        {
            // A screen loaded by AJAX without the antiforgery header: the filter throws.
            Assert.Equal(HttpStatusCode.InternalServerError, Get("/Pages/Sucursales").StatusCode);
            // A screen behind a feature: no user in session, back to the login.
            var respuesta = Get("/Pages/HtmlEditorPart");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.Contains("/Usuario/Login", respuesta.Headers.Location.OriginalString);
            // A screen that reads the session user itself: it fails and answers its Error partial.
            var error = Get("/Pages/FacturacionRecurrente");
            Assert.Equal(HttpStatusCode.OK, error.StatusCode);
            Assert.Contains("No fue posible mostrar la pantalla", error.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void RecuperarContrasenaMuestraSuPaginaYRechazaUnUsuarioVacio()
        {
            var pagina = Get("/Usuario/RecuperarContrasena").Content.ReadAsStringAsync().Result;
            Assert.Contains("action=\"/Usuario/RecuperarContrasena\"", pagina);
            var post = new HttpRequestMessage(HttpMethod.Post, PortalFixture.Url + "/Usuario/RecuperarContrasena")
            {
                Content = new StringContent("username=&Rut=211111110019", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            var respuesta = _portal.Send(post);
            var texto = respuesta.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            // An empty user name with a RUT answers 200 with the step marker Recuperar: 1 and the
            // RUT kept in the form.
            Assert.Contains("Recuperar: 1", texto);
            Assert.Contains("value=\"211111110019\"", texto);
        }

        [Fact]
        public void RecuperarContrasenaSinRutPideUnRutValido()
        {
            var respuesta = Post("/Usuario/RecuperarContrasena", "username=juan");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            // A user name with no RUT answers with the step marker Recuperar: 3.
            Assert.Contains("Recuperar: 3", respuesta.Content.ReadAsStringAsync().Result);
        }

        HttpResponseMessage Post(string path, string formulario) => _portal.Send(new HttpRequestMessage(HttpMethod.Post, PortalFixture.Url + path)
        {
            Content = new StringContent(formulario, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
        });

        [Fact]
        public void RecuperarContrasenaConElCaptchaCorrectoLlegaAlServidor()
        {
            var pagina = Get("/Usuario/RecuperarContrasena").Content.ReadAsStringAsync().Result;
            // The captcha's hidden key is sent back as the page gave it.
            var clave = System.Text.RegularExpressions.Regex.Match(pagina, "name=\"CaptchaDeText\" value=\"([^\"]*)\"").Groups[1].Value;
            var suma = System.Text.RegularExpressions.Regex.Match(pagina, "(\\d) \\+ (\\d) =");
            // The question is a sum of two single digits, such as 3 + 4 = giving 7.
            var respuesta = int.Parse(suma.Groups[1].Value) + int.Parse(suma.Groups[2].Value);
            // A valid RUT and the right answer: the security service is asked (none answers here) and the next step is shown.
            var texto = Post("/Usuario/RecuperarContrasena", $"username=juan&Rut=211234568001&CaptchaDeText={clave}&CaptchaInputText={respuesta}").Content.ReadAsStringAsync().Result;
            Assert.Contains("action=\"/Usuario/NuevaContrasenaCodigo\"", texto);
            // The code is refused, as the server sent none for this user, and asked for again.
            var codigo = Post("/Usuario/NuevaContrasenaCodigo", "username=juan&Rut=211234568001&codigo=123456").Content.ReadAsStringAsync().Result;
            Assert.Contains("Cambio de contrase", codigo);
            Assert.Contains("action=\"/Usuario/NuevaContrasenaCodigo\"", codigo);
        }

        [Fact]
        public void EnlaceDeRestablecimientoMuestraSuFormularioYSusErrores()
        {
            var pagina = Get("/Usuario/RestablecerContrasena?key=x").Content.ReadAsStringAsync().Result;
            Assert.Contains("action=\"/Usuario/RestablecerContrasena\"", pagina);
            Assert.Contains("name=\"CaptchaInputText\"", pagina);
            // Password a and confirmation b differ, so the form comes back flagging the re-entry
            // field.
            var distintas = Post("/Usuario/RestablecerContrasena", "username=juan&Rut=211234568001&codigo=1&password=a&validacionPassword=b");
            Assert.Contains("reingreseNuevaContrasena", distintas.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void OktaSinUsuarioTerminaEnLaPaginaDeUsuarioDesconocido()
        {
            var respuesta = Get("/Usuario/HandleOktaCallback?code=a&state=b");
            // Any code and state with no matching user send the caller to the unknown-user page.
            Assert.Equal("/Usuario/UsuarioDesconocido", respuesta.Headers.Location.OriginalString);
            // Follows the redirect by hand, since the client does not.
            var pagina = Get(respuesta.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.OK, pagina.StatusCode);
            Assert.Contains("Usuario desconocido", pagina.Content.ReadAsStringAsync().Result);
        }

        // The first row is an MVC action marked [AuthorizeApi]: refused as its Web API siblings are.
        [Theory]
        [InlineData("/ExportCSV/ExportarExcelListaItem?id=1")]
        [InlineData("/api/Caja/GetCaja?id=1")]
        [InlineData("/api/Empresa/GetEmpresasInstalacion")]
        [InlineData("/api/Reporte/GetReporte?id=1")]
        [InlineData("/api/Sucursal/GetSucursal?id=1")]
        [InlineData("/api/ExportarCFE/GetExportacionesPlanificadas")]
        public void RutasApiDeLasPantallasSinSesionSeNiegan(string ruta)
        {
            // Each of these routes answers 401 when no session exists.
            Assert.Equal(HttpStatusCode.Unauthorized, Get(ruta).StatusCode);
        }
    }
}
