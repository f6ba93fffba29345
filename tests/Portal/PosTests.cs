/*
 * Runs the portal's POS, collector and user-administration code in two ways. PosControladoresTests
 * calls controllers directly in this process with a company administrator's session and restores
 * the application configuration after each test. PosRutasTests sends HTTP requests to a portal
 * started once for the class and shared through PortalFixture. It checks that requests without a
 * session are refused with 401 and that logout and the Microsoft callback redirect.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Controllers;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// The POS and user administration jobs of the portal, called in process
    /// with a session as the login leaves it. No POS and no UcfeSrv answer here.
    /// </summary>
    public class PosControladoresTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test in
        /// this class ends with the configuration put back.
        /// </summary>
        public void Dispose()
        {
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        /// <summary>
        /// The same user object is also stored under the UsuarioIniciado key, so the session holds
        /// the administrator under both keys.
        /// </summary>
        static HttpSessionState ConSesion()
        {
            var sesion = ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa);
            sesion["UsuarioIniciado"] = sesion[Constants.SessionUsuario];
            return sesion;
        }

        [Fact]
        public void CancelarCompraSegunElPosDeLaEmpresa()
        {
            var sesion = ConSesion();
            // Port 9 refuses: the proxy reaches no POS.
            sesion["POSHost"] = "https://127.0.0.1:9/POSInterfaceService";
            sesion["POSHostLannora"] = "https://127.0.0.1:9/POSInterfaceService";
            sesion["TipoPOS"] = TipoPOS.Lannora;
            // With Lannora, the call tries the unreachable host and returns this error text
            // instead of throwing.
            Assert.Equal("Error al contactar el servicio", new PosController().CancelFinancialPurchase("1", "S", "B", "C", "5", "5", "20260101120000000"));
            // The Lannora path leaves the static PosController.clientLannora set, and it stays set
            // for later controller instances.
            Assert.NotNull(PosController.clientLannora);
            sesion["TipoPOS"] = TipoPOS.Pos2000;
            // The same arguments with Pos2000 also reach no service and return the same message.
            Assert.Equal("Error al contactar el servicio", new PosController().CancelFinancialPurchase("1", "S", "B", "C", "5", "5", "20260101120000000"));
            // A company without a POS cancels nothing.
            sesion["TipoPOS"] = TipoPOS.Deshabilitado;
            // Deshabilitado gives null, not an error text, so callers can tell "no POS" apart from
            // "POS unreachable".
            Assert.Null(new PosController().CancelFinancialPurchase("1", "S", "B", "C", "5", "5", "20260101120000000"));
        }

        [Fact]
        public void CobradoresDeUnaEmpresaSeAutorizanAntesDeLeerse()
        {
            // Only the session this call sets up is needed; the returned object is discarded.
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "210000000017");
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => new ReciboController().GetCobradores(7, null));
            Assert.NotNull(error);
            // The stack trace shows the failure came from Autorizador.autorizarEmpresa, so the
            // company authorization ran before any collectors of company 7 were read.
            Assert.Contains("Autorizador.autorizarEmpresa", error.StackTrace);
        }

        [Fact]
        public void ElLoginReservadoNoEstaDisponible()
        {
            ConSesion();
            // The one-character login and, below, the empty login both report as not available.
            Assert.False(new ApiUsuarioController().TestUsuarioDisponible("\u2311"));
            Assert.False(new ApiUsuarioController().TestUsuarioDisponible(""));
        }
    }

    /// <summary>
    /// Mono's System.Web, once a request is built, turns ConfigurationManager over to the web
    /// configuration, which outside a web host fails every later read of a section (NRE in
    /// WebConfigurationHost): an in-process controller test puts back the application's own.
    /// </summary>
    internal static class ConfiguracionDeLaAplicacion
    {
        public static void Restaurar()
        {
            // Drops the request context that earlier controller code built, before the
            // configuration system is swapped.
            HttpContext.Current = null;
            var tipos = typeof(System.Configuration.ConfigurationManager);
            // ClientConfigurationSystem and ChangeConfigurationSystem are not public, so both are
            // reached by reflection; the true argument lets CreateInstance use a non-public
            // constructor.
            var propia = tipos.Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            tipos.GetMethod("ChangeConfigurationSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new[] { System.Activator.CreateInstance(propia, true) });
        }
    }

    /// <summary>The portal's POS, product, receipt, client and user Web API routes, served by the running portal.</summary>
    public class PosRutasTests : IClassFixture<PortalFixture>
    {
        /// <summary>
        /// One portal is shared by every test in the class, through IClassFixture.
        /// </summary>
        readonly PortalFixture _portal;

        public PosRutasTests(PortalFixture portal)
        {
            _portal = portal;
        }

        /// <summary>
        /// Every request goes through the fixture's Send, with an absolute URL built from
        /// PortalFixture.Url.
        /// </summary>
        HttpResponseMessage Get(string path) => _portal.Send(new HttpRequestMessage(HttpMethod.Get, PortalFixture.Url + path));

        [Theory]
        [InlineData("/api/Pos/ProcessFinancialPurchaseQuery?posId=1&systemId=s&branch=b&clientAppId=c&transactionId=1&sTransactionId=1&transactionDateTime=1&idCfeEmitido=1")]
        [InlineData("/api/Product/GetProductosInicial?tam=10&codigo=a&nombre=b&sucursal=&familia=")]
        [InlineData("/api/Recibo/GetRecibo?idRecibo=1")]
        [InlineData("/api/ReciboProveedor/GetRecibo?idRecibo=1")]
        [InlineData("/api/Client/SelectDireccionesAdicionales?idCliente=1")]
        [InlineData("/api/EstadoCuenta/GetMovimientoDummy")]
        [InlineData("/api/EstadoCuentaProveedor/GetMovimiento?id=1")]
        [InlineData("/api/ApiUsuario/TestUsuarioDisponible?login=x")]
        [InlineData("/api/MercadoLibreApi/GetBitacoraMetaOrdenMercadoLibre?idMetaOrden=1")]
        [InlineData("/api/PeriodoContador/GetPeriodoContadorInicial?tam=10&fecha=")]
        public void RutasApiSinSesionSeNiegan(string ruta)
        {
            // No session cookie is sent, so each route must answer 401 rather than redirect to the
            // login.
            Assert.Equal(HttpStatusCode.Unauthorized, Get(ruta).StatusCode);
        }

        [Fact]
        public void CerrarSesionVuelveAlLogin()
        {
            var respuesta = Get("/Usuario/Logout");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            // Logout sends the browser back to the root path.
            Assert.Equal("/", respuesta.Headers.Location.OriginalString);
            // The root page is fetched separately, and its body must carry a "Connection refused"
            // message.
            Assert.Contains("Connection refused", Get("/").Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void PantallaDeAutorizacionDeMicrosoftSinUsuarioVaAlLogin()
        {
            var respuesta = Get("/Microsoft/Autorizar?code=a&state=b");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            // Contains rather than Equal, so the location may carry more than the login path.
            Assert.Contains("/Usuario/Login", respuesta.Headers.Location.OriginalString);
        }
    }
}
