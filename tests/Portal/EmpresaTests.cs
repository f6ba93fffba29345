using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Controllers;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// The company list, subscription status and tax-benefit declaration of the portal's company
    /// controller, called in process with a session as the login leaves it. No UcfeSrv and no
    /// billing service answer here.
    /// </summary>
    public class EmpresaControladoresTests : IDisposable
    {
        public void Dispose()
        {
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        /// <summary>A session as the login leaves it; the controller is built before it, as its settings are read outside a web host.</summary>
        static HttpSessionState ConSesion(TipoUsuario tipo)
        {
            HttpContext.Current = null;
            Assert.NotNull(Cylarix.GestionUcfe.Logging.Logger.Instance);
            var contexto = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            var valores = new SessionStateItemCollection();
            valores[Constants.SessionUsuario] = new Usuario { Login = "prueba", Tipo = tipo, RutEmpresa = "210000000017" };
            var sesion = new HttpSessionStateContainer("prueba", valores, new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(contexto, sesion);
            HttpContext.Current = contexto;
            return contexto.Session;
        }

        /// <summary>The call's error with the services factory the portal sets at start (WCF to UcfeSrv; none runs here).</summary>
        static Exception ErrorConServiciosDelPortal(Action llamada)
        {
            var anterior = ServicesFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = new WebWcfServicesFactory();
            try { return Record.Exception(llamada); }
            finally { ServicesFactoryProvider.Factory = anterior; }
        }

        [Fact]
        public void ListaDeEmpresasConsultaAlServicio()
        {
            var empresas = new EmpresaController();
            ConSesion(TipoUsuario.AdministradorDelSistema);
            var error = ErrorConServiciosDelPortal(() => empresas.GetEmpresas(10, 1, "", null, null, true, null, null));
            Assert.NotNull(error);
            Assert.Contains("Empresa.GetWithFilterPage", error.StackTrace);
        }

        [Fact]
        public void ValidadorDeTipoDesconocidoSeRechaza()
        {
            var empresas = new EmpresaController();
            ConSesion(TipoUsuario.AdministradorDelSistema);
            var error = Assert.Throws<Exception>(() => empresas.ObtenerInfoValidadores(4, 0, 1, true));
            Assert.Equal("Tipo de objeto incorrecto.", error.Message);
        }

        [Fact]
        public void EstadoDeSuscripcionLimpiaElBloqueoAntesDeConsultarLaFacturacion()
        {
            var empresas = new EmpresaController();
            var sesion = ConSesion(TipoUsuario.AdministradorDeEmpresa);
            sesion["ErrorPlanSuperaLimite"] = true;
            // The billing service is not reachable: its client's error ends the request.
            Assert.Throws<InvalidOperationException>(() => empresas.GetStatusSGS());
            Assert.Equal(false, sesion["ErrorPlanSuperaLimite"]);
        }

        [Fact]
        public void DeclaracionDeBeneficioFiscalLeeLaEmpresaDelServicio()
        {
            var empresas = new EmpresaController();
            var sesion = ConSesion(TipoUsuario.AdministradorDeEmpresa);
            sesion["EmpresaId"] = 7;
            var error = ErrorConServiciosDelPortal(() => empresas.PostDeclaracionDeCumplimientoBeneficioFiscal(new DeclaracionBeneficioFiscal { AdihereBeneficioFiscal = true }));
            Assert.NotNull(error);
            Assert.Contains("Empresa.Get", error.StackTrace);
        }
    }

    /// <summary>The company controller's Web API routes of the list, subscription and declaration pieces, served by the running portal.</summary>
    public class EmpresaRutasTests : IClassFixture<PortalFixture>
    {
        readonly PortalFixture _portal;

        public EmpresaRutasTests(PortalFixture portal)
        {
            _portal = portal;
        }

        [Theory]
        [InlineData("/api/Empresa/GetEmpresas?tam=10&page=1&rut=&razonSocial=&nombreEmpresa=&habilitada=&conHomologacion=&idDistribuidor=", HttpStatusCode.Unauthorized)]
        [InlineData("/api/Empresa/GetEmpresasCajasForDropDownList", HttpStatusCode.Unauthorized)]
        [InlineData("/api/Empresa/ConsultarCodigoDGI?rut=1", HttpStatusCode.Unauthorized)]
        [InlineData("/api/Empresa/GetRepImpresasEmpresa?tipoCfe=101&esRollo=false&idEmpresa=1&esCobranza=false", HttpStatusCode.Unauthorized)]
        [InlineData("/api/Empresa/GetEmpresaYSucursalesDropDownList", HttpStatusCode.Unauthorized)]
        // Without the Json anti-forgery token a route open to all is refused.
        [InlineData("/api/Empresa/GetStatusSGS", HttpStatusCode.ExpectationFailed)]
        [InlineData("/api/Empresa/MarcarEmpresaParaEliminar?idEmpresa=1", HttpStatusCode.ExpectationFailed)]
        public void RutasSinSesionSeNiegan(string ruta, HttpStatusCode esperado)
        {
            Assert.Equal(esperado, _portal.Send(new HttpRequestMessage(HttpMethod.Get, PortalFixture.Url + ruta)).StatusCode);
        }
    }
}
