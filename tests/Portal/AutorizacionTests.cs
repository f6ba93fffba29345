/*
 * Checks, in process, that the portal controllers refuse what lies outside the signed-in user's
 * company. One RealProxy per service contract stands in for the entity and security services. Each
 * proxy records the name of every call and answers only the methods a test registers in
 * Respuestas. The constructor installs a factory that hands out those proxies and opens a session
 * for an administrator of company A. Each test registers the entities it needs, calls one
 * controller action, and checks the outcome and that the guarded write never reached the services.
 * Dispose puts the shared static factory back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Services;
using GestionCFE.Controllers;
using Xunit;

namespace UcfeSuite.Tests.Portal
{
    /// <summary>
    /// What the session's user may reach: entities of another company are refused before any write,
    /// a feature is needed where the screen asks for it, and a user's edit keeps only companies it
    /// has. The user is an administrator of company A; company 8 is B.
    /// </summary>
    public class AutorizacionTests : IDisposable
    {
        /// <summary>
        /// ServicesFactoryProvider.Factory is static and shared by every test class, so the factory
        /// in place before this instance is kept here and put back in Dispose.
        /// </summary>
        readonly IServicesFactory anterior = ServicesFactoryProvider.Factory;
        /// <summary>
        /// Proxies for the entity and security contracts; Fabrica turns them into the services
        /// every controller gets, so their Llamadas lists see all calls made during one test.
        /// </summary>
        readonly Servicios entidades = new Servicios(typeof(IEntityServices));
        readonly Servicios seguridad = new Servicios(typeof(ISecurityServices));

        public AutorizacionTests()
        {
            // Installed before any controller is built, so each service lookup during the test
            // lands on this instance's two proxies.
            ServicesFactoryProvider.Factory = new Fabrica(this);
            // Maps company ids to RUTs for every lookup: id 8 answers "B" and any other id answers
            // "A". So GetEmpresa(7) gives A, the session user's company, and GetEmpresa(8) gives
            // B.
            entidades.Respuestas["GetEmpresa"] = a => new Empresa { Id = (int)a[0], Rut = (int)a[0] == 8 ? "B" : "A" };
            // Leaves HttpContext.Current holding a session whose user is an administrator of
            // company A, as every test here assumes.
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "A");
        }

        public void Dispose()
        {
            // Restoring the previous factory keeps the proxies of this instance from answering
            // calls made by later tests.
            ServicesFactoryProvider.Factory = anterior;
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        [Fact]
        public void TipoDeCambioDeUnCfeDeOtraEmpresaNoSeEscribe()
        {
            // The CFE belongs to company 8, which GetEmpresa maps to B.
            entidades.Respuestas["GetCfeEmitido"] = a => new CfeEmitido { Id = 5, IdEmpresa = 8 };
            // Record.Exception swallows whatever the action throws. The test only requires that
            // the write call never appears, so it passes whether the refusal is an exception or a
            // returned value.
            Record.Exception(() => new CFEEmitidosController().CambiarTipoCambioFiscalCfe(new CFEEmitidosController.WrapperTipoCambioFiscal { idCfe = 5, tipoCambioFiscal = 40 }));
            // Llamadas holds method names only, so any overload of that name would count as the
            // write.
            Assert.DoesNotContain("ActualizarTipoCambioFiscalCfeEmitido", entidades.Llamadas);
        }

        [Fact]
        public void EliminarEstadoCuentaDeClienteDeOtraEmpresaNoSeAutoriza()
        {
            entidades.Respuestas["GetCliente"] = a => new Cliente { Id = 3, IdEmpresa = 8 };
            // The client of company 8 must be refused with UnauthorizedAccessException before the
            // delete reaches the service.
            Assert.Throws<UnauthorizedAccessException>(() => new EstadoCuentaController().EliminarEstadoCuenta(3, "UYU"));
            Assert.DoesNotContain("EliminarEstadoCuentaCliente", entidades.Llamadas);
        }

        [Fact]
        public void OrdenDeMercadoLibreNoSeAsignaACajaDeOtraEmpresa()
        {
            // Stores the same user object under a second session key, "CurrentUsuario", so both
            // keys hold the administrator of A.
            HttpContext.Current.Session["CurrentUsuario"] = HttpContext.Current.Session[Constants.SessionUsuario];
            // The order is of company 7, which maps to A, so the order itself is allowed. Only the
            // cash box is foreign: box 9 is in branch 4, and GetSucursal puts branch 4 in company
            // 8 (B). The refusal must therefore come from checking the box's branch.
            entidades.Respuestas["GetMetaOrdenMercadoLibreById"] = a => new MetaOrdenMercadoLibre { Id = 1, IdEmpresa = 7, Estado = EstadoMetaOrdenMercadoLibre.Bancado };
            entidades.Respuestas["GetCaja"] = a => new Caja { Id = 9, IdSucursal = 4 };
            entidades.Respuestas["GetSucursal"] = a => new Sucursal { Id = 4, IdEmpresa = 8 };
            Assert.Throws<UnauthorizedAccessException>(() => new MercadoLibreApiController().ValidarParaEmitirMetaOrdenMercadoLibre(
                new MercadoLibreApiController.WrapperValidarParEmitir { idMetaOrden = 1, idCaja = 9 }));
            Assert.DoesNotContain("UpdateMetaOrdenMercadoLibre", entidades.Llamadas);
        }

        [Fact]
        public void ConciliacionDeOtraEmpresaNoSeEnviaPorMail()
        {
            // Same user, stored under the "UsuarioLogueado" key.
            HttpContext.Current.Session["UsuarioLogueado"] = HttpContext.Current.Session[Constants.SessionUsuario];
            entidades.Respuestas["GetConciliacionCfe"] = a => new ConciliacionCfe { Id = 2, IdEmpresa = 8 };
            Assert.Throws<UnauthorizedAccessException>(() => new CfeRecibidoController().EnviarMailConciliar(new CfeRecibidoController.WrapperConsolidar { id = 2, email = "a@b.uy" }));
            Assert.DoesNotContain("EnviarConciliacionPorMail", entidades.Llamadas);
        }

        [Fact]
        public void ConciliarEmitidosSinElPermisoLlevaAlLogin()
        {
            // The permission list has ConsultaCfeEmitidos and nothing else, so any feature
            // ConciliarEmitidos needs beyond it is missing.
            HttpContext.Current.Session[Constants.SessionPermisos] = new List<Features> { Features.ConsultaCfeEmitidos };
            var pages = new PagesController();
            var ruta = new RouteData();
            ruta.Values["controller"] = "Pages";
            ruta.Values["action"] = "ConciliarEmitidos";
            // Route values name the controller and action, and ContextoPost makes the request a
            // POST, so filters and action selection see the same request the page would send.
            pages.ControllerContext = new ControllerContext(new ContextoPost(HttpContext.Current), ruta, pages);
            var invocador = new Invocador();
            // InvokeAction returns true when it found the action. Invocador keeps the result
            // instead of executing it, so no response is written.
            Assert.True(invocador.InvokeAction(pages.ControllerContext, "ConciliarEmitidos"));
            // A filter's refusal redirects to the login page, and the action body never calls
            // ConciliarCfe.
            Assert.Equal("~/Usuario/Login", Assert.IsType<RedirectResult>(invocador.Resultado).Url);
            Assert.DoesNotContain("ConciliarCfe", entidades.Llamadas);
        }

        [Fact]
        public void EdicionDeUsuarioConservaSoloLasEmpresasQueYaTiene()
        {
            // Juan, of A, also belongs to B (another installation); the admin sends B and C as companies it cannot see.
            seguridad.Respuestas["GetUsuario"] = a => new Usuario { Login = "juan", Tipo = TipoUsuario.OperadorDeEmpresa, RutEmpresa = "A" };
            // The companies the authenticated administrator may reach: A and B.
            seguridad.Respuestas["EmpresasQuePuedeAccederUsuarioAutenticado"] = a => new List<EmpresaPorInstalacionUcfe>
            {
                new EmpresaPorInstalacionUcfe { RutEmpresa = "A" }, new EmpresaPorInstalacionUcfe { RutEmpresa = "B" },
            };
            List<string> guardadas = null;
            // The fifth argument (index 4) of the update is the company list being saved. It is
            // captured here, and the call answers null.
            seguridad.Respuestas["UpdateUsuarioConAlcanceDeVision"] = a => { guardadas = (List<string>)a[4]; return null; };
            var respuesta = new ApiUsuarioController().PutUsuario(new GestionCFE.Utils.UsuarioVM
            {
                Login = "juan", Tipo = TipoUsuario.OperadorDeEmpresa, Empresas = "[\"A\"]", EmpresasOtrasInstalaciones = "[\"B\",\"C\"]",
                AlcanceEtiquetas = "[]", AlcanceSucursales = "[]",
            });
            Assert.Equal(GestionCFE.Utils.Respuestas.OK, respuesta);
            // The saved list is A then B; C, which is not among the companies returned at 101, is
            // dropped.
            Assert.Equal(new[] { "A", "B" }, guardadas);
        }

        [Fact]
        public void PendientesDeUnClienteDeOtraEmpresaNoSeDevuelven()
        {
            entidades.Respuestas["GetCliente"] = a => new Cliente { Id = 3, IdEmpresa = 8 };
            entidades.Respuestas["GetCfeEmitidosPendientesDePago"] = a => new List<CfeEmitido> { new CfeEmitido() };
            // Even though the service has one pending CFE to give, the action answers null for a
            // client of company 8.
            Assert.Null(new ResguardoController().GetPendientes(3, DateTime.Today, "UYU"));
        }

        [Fact]
        public void ValidadorDeOtraEmpresaNoSeDevuelve()
        {
            entidades.Respuestas["GetConfiguracionValidadorTotales"] = a => new ConfiguracionValidadorTotales { Id = 3, IdEmpresa = 8 };
            // Its constructor reads the settings, which outside a web host happens before a request context.
            HttpContext.Current = null;
            var empresas = new EmpresaController();
            ControladoresTests.ConSesion(TipoUsuario.AdministradorDeEmpresa, "A");
            Assert.Throws<UnauthorizedAccessException>(() => empresas.ObtenerInfoValidadores(1, 3, 7, true));
        }

        [Fact]
        public void EstadoYComprobantesDeUnaFacturacionRecurrenteDeOtraEmpresaNoSeAutorizan()
        {
            entidades.Respuestas["GetFacturacionRecurrente"] = a => new FacturacionRecurrente { Id = 3, IdEmpresa = 8 };
            entidades.Respuestas["GetFacturacionRecurrenteCfeByRecurrente"] = a => new List<FacturacionRecurrenteCfe>();
            // The session's current company id is 7, which maps to A.
            HttpContext.Current.Session[Constants.ViewBagIdEmpresa] = 7;
            var controlador = new FacturacionRecurrenteController();
            // Both actions load the same recurring billing of company 8, and each must be refused
            // on its own.
            Assert.Throws<UnauthorizedAccessException>(() => controlador.CambiarEstado(3, EstadoFacturacionRecurrente.Descartado, null));
            Assert.Throws<UnauthorizedAccessException>(() => controlador.ComprobantesGenerados(3, null));
            Assert.DoesNotContain("UpdateEstadoFacturacionRecurrente", entidades.Llamadas);
        }

        [Fact]
        public void EdicionDeUnUsuarioDeOtraEmpresaNoCambiaSuClave()
        {
            // pedro belongs to company B.
            seguridad.Respuestas["GetUsuario"] = a => new Usuario { Login = "pedro", Tipo = TipoUsuario.OperadorDeEmpresa, RutEmpresa = "B" };
            var respuesta = new ApiUsuarioController().PutUsuario(new GestionCFE.Utils.UsuarioVM
            {
                Login = "pedro", Tipo = TipoUsuario.OperadorDeEmpresa, Empresas = "[\"A\"]", nuevaContra = "otra", AlcanceEtiquetas = "[]", AlcanceSucursales = "[]",
            });
            // The refusal comes back as the returned message naming company B, not as an
            // exception.
            Assert.Equal("No está autorizado a acceder a la empresa B.", respuesta);
            // The new password given in nuevaContra never reaches the security service.
            Assert.DoesNotContain("AdministrativeChangePassword", seguridad.Llamadas);
        }

        /// <summary>Runs the action's filters and keeps the result it would execute.</summary>
        class Invocador : ControllerActionInvoker
        {
            public ActionResult Resultado;

            /// <summary>
            /// When an authentication or authorization filter short-circuits, MVC's invoker passes
            /// its result straight to this method. Overriding it catches the login redirect without
            /// running it.
            /// </summary>
            protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult)
            {
                Resultado = actionResult;
            }

            /// <summary>
            /// The normal path runs the result through result filters here. Overriding it keeps the
            /// result without running filters or writing a response.
            /// </summary>
            protected override ResultExecutedContext InvokeActionResultWithFilters(ControllerContext controllerContext, IList<IResultFilter> filters, ActionResult actionResult)
            {
                Resultado = actionResult;
                // A context that is not cancelled and has no exception lets InvokeAction finish as
                // if the result had run.
                return new ResultExecutedContext(controllerContext, actionResult, false, null);
            }
        }

        /// <summary>The session's request, as a file upload posts it.</summary>
        class ContextoPost : HttpContextWrapper
        {
            readonly HttpRequestBase request;

            public ContextoPost(HttpContext contexto) : base(contexto)
            {
                // Only the HTTP method is replaced; everything else reads through to the real
                // request of the session's context.
                request = new RequestPost(contexto.Request);
            }

            public override HttpRequestBase Request => request;

            class RequestPost : HttpRequestWrapper
            {
                public RequestPost(HttpRequest request) : base(request) { }
                /// <summary>
                /// Action selectors that accept only POST match this request.
                /// </summary>
                public override string HttpMethod => "POST";
            }
        }

        /// <summary>Services that answer the calls named in Respuestas (null for others) and note each call.</summary>
        class Servicios : RealProxy
        {
            /// <summary>
            /// Answers are keyed by method name alone, so overloads share one entry. Each answer
            /// receives the call's arguments.
            /// </summary>
            public readonly Dictionary<string, Func<object[], object>> Respuestas = new Dictionary<string, Func<object[], object>>();
            public readonly List<string> Llamadas = new List<string>();

            public Servicios(Type tipo) : base(tipo) { }

            public override IMessage Invoke(IMessage msg)
            {
                var llamada = (IMethodCallMessage)msg;
                // The call is recorded before it is answered, so calls with no registered answer
                // also appear in Llamadas.
                Llamadas.Add(llamada.MethodName);
                // A method with no registered answer returns null.
                var respuesta = Respuestas.TryGetValue(llamada.MethodName, out var r) ? r(llamada.Args) : null;
                // The call's own arguments go back as its out arguments, with its call context.
                return new ReturnMessage(respuesta, llamada.Args, llamada.ArgCount, llamada.LogicalCallContext, llamada);
            }
        }

        class Fabrica : IServicesFactory
        {
            readonly AutorizacionTests prueba;
            public Fabrica(AutorizacionTests prueba) { this.prueba = prueba; }
            /// <summary>
            /// Every call hands out a transparent proxy over the same RealProxy, so calls from any
            /// controller share one Respuestas and one Llamadas.
            /// </summary>
            public IEntityServices GetEntityServices() => (IEntityServices)prueba.entidades.GetTransparentProxy();
            public ISecurityServices GetSecurityServices() => (ISecurityServices)prueba.seguridad.GetTransparentProxy();
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public IMonitorServices GetMonitorServices() => throw new NotSupportedException();
            public ISystemServices GetSystemServices() => throw new NotSupportedException();
        }
    }
}
