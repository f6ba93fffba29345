/*
 * Drives the issued-CFE actions in process with the portal's WCF factory, which reaches no service
 * here. Each test reads from the resulting exception's stack trace which entity lookup the
 * controller picked. Sessions come from ControladoresTests.ConSesion. One test also reads back the
 * filter the action stored in the session before querying.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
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
    /// The issued-CFE listings and detail of the portal (CFEEmitidosController), called in process
    /// with a session as the login leaves it. No UcfeSrv answers here: each lookup ends in the
    /// services' error.
    /// </summary>
    public class EmitidosListadosTests : IDisposable
    {
        public void Dispose()
        {
            // Runs after each test, so no request context is left for the next one.
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        /// <summary>The grid's filter picks the entity lookup of its kind, through the piece that holds it.</summary>
        [Theory]
        [InlineData(1, "CfeEmitido.GetWithFilterByNumberFirst")]
        [InlineData(2, "CfeEmitido.GetWithFilterBySignDateFirst")]
        [InlineData(5, "CfeEmitido.GetWithFilterByTerminalFirst")]
        [InlineData(6, "CfeEmitido.GetWithFilterByFechaComprobanteFirst")]
        [InlineData(9, "CfeEmitido.GetWithFilterByMandanteFirst")]
        [InlineData(10, "CfeEmitido.GetWithFilterByModalidadDeVentaFirst")]
        public void ListadoInicialConsultaSegunElFiltro(int filtro, string consulta)
        {
            ControladoresTests.ConSesion();
            var hoy = DateTime.Today;
            // Only the filter number changes between cases; the other arguments are fixed, with
            // today as both ends of the date ranges.
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => new CFEEmitidosController().GetCfeEmitidosInicial(10, null, null, hoy, hoy, "__:__", "__:__",
                hoy, hoy, null, filtro, 101, "A", 1, 9, 7, null, null, null, null, null, null, null, null, null, null, null));
            Assert.NotNull(error);
            // Each filter number maps to its own lookup, for example 1 to
            // GetWithFilterByNumberFirst and 6 to GetWithFilterByFechaComprobanteFirst.
            Assert.Contains(consulta, error.StackTrace);
        }

        /// <summary>A later page of an external-id search (filter 3) asks the entity lookup for that page.</summary>
        [Fact]
        public void PaginaSiguientePorIdExternoConsultaSuPagina()
        {
            ControladoresTests.ConSesion();
            // Filter 3 with an external id, given by name, asks for a later page, not the first
            // one.
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => new CFEEmitidosController().GetCfeEmitidos(10, null, 10, 2, null, null, null, null, "__:__", "__:__",
                null, null, 3, null, null, null, null, 7, null, null, null, null, null, null, null, null, null, null, null, IdExterno: "A-15"));
            Assert.NotNull(error);
            Assert.Contains("CfeEmitido.GetWithFilterByUuidPage", error.StackTrace);
        }

        [Fact]
        public void ListadoPorNumeroGuardaSuFiltroAntesDeConsultar()
        {
            var sesion = ControladoresTests.ConSesion();
            // 1011: the e-Ticket type with the trailing collection mark.
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => new CFEEmitidosController().GetCfeEmitidosInicialByNumber(10, 1011, "A", 1, 9, 7, null, null, 1000000m, null, null));
            Assert.Contains("CfeEmitido.GetWithFilterByNumberFirst", error.StackTrace);
            // The filter is found in the session even though the lookup failed, so it is stored
            // before the service call.
            var filtro = (CfeEmitidoFilterByNumber)sesion["CfeEmitidoFilter"];
            // The type number 1011 splits into the collection mark, Cobranza true, and the
            // e-Ticket type.
            Assert.True(filtro.Cobranza);
            Assert.Equal(CfeTypes.ETicket, filtro.TipoCfe);
            Assert.Equal(7, filtro.IdEmpresa);
            Assert.Equal(1000000m, filtro.ImporteMenorA);
        }

        [Fact]
        public void EtiquetarCfeDeUnUsuarioDeEmpresaAutorizaLosCfeAntesDeEtiquetar()
        {
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "210000000017");
            // A company administrator tags the CFE ids given in "5|".
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => new CFEEmitidosController().EtiquetarCfe("E3", "5|", true));
            Assert.NotNull(error);
            Assert.DoesNotContain("AsignarEtiquetaACfesEmitidos", error.StackTrace);
            // The failure comes from loading a CFE and not from the tag assignment, so the
            // ownership check runs first.
            Assert.Contains("CfeEmitido.Get", error.StackTrace);
        }

        [Fact]
        public void DetalleSinServidorRespondeNoEncontrado()
        {
            ControladoresTests.ConSesion();
            // The controller gets a bare HttpRequestMessage as its Request.
            var controlador = new CFEEmitidosController { Request = new HttpRequestMessage() };
            var error = ControladoresTests.ErrorConServiciosDelPortal(() => controlador.GetCfeEmitido(5));
            // The service failure surfaces as an HttpResponseException with status 404, not as the
            // raw error.
            Assert.Equal(HttpStatusCode.NotFound, Assert.IsType<HttpResponseException>(error).Response.StatusCode);
        }
    }
}
