using System.Net;
using System.Net.Http;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>The received-CFE, company, homologation and home routes of the portal, served by the running portal.</summary>
    public class EmitidosRutasTests : IClassFixture<PortalFixture>
    {
        readonly PortalFixture _portal;

        public EmitidosRutasTests(PortalFixture portal)
        {
            _portal = portal;
        }

        HttpResponseMessage Get(string path) => _portal.Send(new HttpRequestMessage(HttpMethod.Get, PortalFixture.Url + path));

        [Theory]
        [InlineData("/api/CfeRecibido/GetCfeRecibido?id=1")]
        [InlineData("/api/CfneRecibidos/Test?id=1")]
        [InlineData("/api/Homologacion/GenerarCasoHomologacion?terminal=T1&caso=1.1.1")]
        [InlineData("/api/Empresa/obtenerOpcionCertificado?uri=x")]
        public void RutasApiSinSesionSeNiegan(string ruta)
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Get(ruta).StatusCode);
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
