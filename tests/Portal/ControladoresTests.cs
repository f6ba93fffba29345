/*
 * Calls portal controllers and helpers in process and checks what they compute on their own.
 * ConSesion builds an HttpContext whose session holds a user, the way the login leaves it. Other
 * test classes of the portal also use it, together with ErrorConServiciosDelPortal. Some tests
 * install the portal's WCF factory, which finds no service here, and read which lookup failed from
 * the exception's stack trace. Others install Servicios, a RealProxy factory that records every
 * call message and answers from a test-given callback or with type defaults. Every factory swap is
 * undone in a finally block, and Dispose calls ConfiguracionDeLaAplicacion.Restaurar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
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
    /// Portal jobs that the controllers compute on their own, called in process with a session
    /// holding the signed-in user (as the login leaves it).
    /// </summary>
    public class ControladoresTests : IDisposable
    {
        /// <summary>No request context outlives its test: later tests read their settings outside a web host.</summary>
        public void Dispose()
        {
            // Runs after every test of this class, including tests that never opened a session.
            ConfiguracionDeLaAplicacion.Restaurar();
        }

        /// <summary>A session as the login leaves it, for in-process controller calls.</summary>
        internal static HttpSessionState ConSesion(TipoUsuario tipo = TipoUsuario.AdministradorDelSistema, string rutEmpresa = null)
        {
            // The portal's logger reads its settings once; outside a web host that must happen
            // before a request context is in place.
            HttpContext.Current = null;
            // Touching Logger.Instance while HttpContext.Current is null makes its one-time
            // settings read happen now, before a request context exists.
            Assert.NotNull(Cylarix.GestionUcfe.Logging.Logger.Instance);
            // A request to the loopback address with an empty query; the response writes into a
            // throwaway StringWriter.
            var contexto = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            var valores = new SessionStateItemCollection();
            // The user goes under Constants.SessionUsuario. By default it is a system
            // administrator with a null RutEmpresa; callers pass a type and company to act as a
            // company user.
            valores[Constants.SessionUsuario] = new Usuario { Login = "prueba", Tipo = tipo, RutEmpresa = rutEmpresa };
            // Session id "prueba", a 20 minute timeout, marked new, cookie mode, in-process, and
            // not read-only, so controllers can store values in it.
            var sesion = new HttpSessionStateContainer("prueba", valores, new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            // The session is attached before the context becomes current, so anything reading
            // HttpContext.Current.Session finds it at once.
            SessionStateUtility.AddHttpSessionStateToContext(contexto, sesion);
            HttpContext.Current = contexto;
            // Returned so a test can read what a controller stored in the session, as
            // EmitidosListadosTests does with its filter.
            return contexto.Session;
        }

        /// <summary>Runs a call with the services factory the portal sets at start (WCF to UcfeSrv on this machine; none runs here).</summary>
        static T ConServiciosDelPortal<T>(Func<T> llamada)
        {
            var anterior = ServicesFactoryProvider.Factory;
            // Puts in the same WCF factory the portal uses. With no endpoint settings in process,
            // any service call it makes throws.
            ServicesFactoryProvider.Factory = new WebWcfServicesFactory();
            // The finally block puts the previous factory back even when the call throws.
            try { return llamada(); }
            finally { ServicesFactoryProvider.Factory = anterior; }
        }

        /// <summary>The call's error with the services factory the portal sets at start.</summary>
        internal static Exception ErrorConServiciosDelPortal(Action llamada)
        {
            // The exception is captured inside the swap, while the portal factory is still in
            // place. The result is null when the call does not throw.
            return ConServiciosDelPortal(() => Record.Exception(llamada));
        }

        [Fact]
        public void PendientesDeCfeRecibidosConsultanAlServicio()
        {
            ConSesion(TipoUsuario.AdministradorDeEmpresa);
            // The session's current company id is 7.
            HttpContext.Current.Session[Constants.ViewBagIdEmpresa] = 7;
            // Filtro 0, the pending list: it asks the entity service for its first page.
            var error = ConServiciosDelPortal(() => Record.Exception(() =>
                new CfeRecibidoController().GetCfeRecibidoPendientesInicial(10, 0, null, null, null, null, null, null, null, null, null)));
            // With no service reachable, the listing must fail instead of returning an empty page.
            Assert.NotNull(error);
            // In process the WCF client finds no endpoint settings; on the portal it gets UcfeSrv's connection error.
            Assert.Contains("CfeRecibido.GetWithFilterByEstadoFirst", error.StackTrace);
        }

        [Fact]
        public void InicioSinServidorMuestraLaPaginaDeError()
        {
            ConSesion(TipoUsuario.AdministradorDeEmpresa);
            var home = new HomeController();
            // The context wraps the session's HttpContext with empty route data, which is enough
            // for the action to build a view.
            home.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), home);
            // The action must catch the service failure and return the error view instead of
            // throwing.
            var vista = (ViewResult)ConServiciosDelPortal(() => home.IndexSecond());
            Assert.Equal("~/Views/Error/ErrorGenerico.cshtml", vista.ViewName);
            // Substring(2) strips the leading "~/", so "~/Views/Error/ErrorGenerico.cshtml"
            // becomes "Views/Error/ErrorGenerico.cshtml", which is looked up under the GestionCFE
            // folder at the solution root.
            Assert.True(File.Exists(Path.Combine(Raiz(), "GestionCFE", vista.ViewName.Substring(2))));
        }

        [Fact]
        public void CasoDeHomologacionDevuelveElErrorDelServicio()
        {
            ConSesion(TipoUsuario.AdministradorDeEmpresa);
            var resultado = ConServiciosDelPortal(() => new HomologacionController().GenerarCasoHomologacion("T1", "1.1.1"));
            // Key false marks the failure, and Value carries a non-empty message taken from the
            // service error.
            Assert.False(resultado.Key);
            Assert.False(string.IsNullOrEmpty(resultado.Value));
        }

        static string Raiz()
        {
            // Starts at the test binaries' folder and climbs one folder at a time until it finds
            // the folder holding UcfeSuite.sln.
            var raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "UcfeSuite.sln"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            return raiz;
        }

        [Fact]
        public void TiposDeCfeDelSupervisorAgrupanCadaDocumentoConSusNotas()
        {
            ConSesion(TipoUsuario.SupervisorDeEmpresa);
            // The two false flags are passed as they stand; a supervisor's session is all the test
            // sets up.
            var tipos = new CFCController().GetTiposCFE(false, false);
            var eCuenta = tipos.First(t => t.Value == 111);
            // The entry with value 111 must hold 111, 112 and 113 as children, in that order.
            Assert.Equal(new[] { 111, 112, 113 }, eCuenta.ChildItems.Select(h => h.Value));
        }

        [Fact]
        public void ExportacionArmaCodigoTxtEnElOrdenDeLosArchivos()
        {
            ConSesion(TipoUsuario.OperadorDeEmpresa);
            // Each entry is a file name and a marker. "otro.txt" has no marker, and the two dbf
            // entries are listed in reverse of the order expected in the output.
            var archivos = new List<string> { "b.dbf NOMBRE_ARCHIVO_DBF_BENEFICIARIO", "otro.txt", "a.dbf NOMBRE_ARCHIVO_DBF_ARRENDATARIO" };
            var archivo = new ExportCSVController().getContenidoTXT(archivos);
            Assert.Equal("Codigo.txt", archivo.FileDownloadName);
            var texto = new StreamReader(archivo.FileStream).ReadToEnd();
            // The ARRENDATARIO file comes first although it is listed last, each line is followed
            // by an empty line, otro.txt is left out, and the text ends with two more empty lines.
            Assert.Equal("a.dbf NOMBRE_ARCHIVO_DBF_ARRENDATARIO\r\n\r\nb.dbf NOMBRE_ARCHIVO_DBF_BENEFICIARIO\r\n\r\n\r\n\r\n", texto);
        }

        [Fact]
        public void ExportacionConAnulacionesPrimeroEscribeCadaArchivoDelCompradorUnaVez()
        {
            ConSesion(TipoUsuario.OperadorDeEmpresa);
            // The same buyer marker appears twice, once plain and once for annulments; the
            // annulment file is listed first.
            var archivos = new List<string> { "an.dbf NOMBRE_ARCHIVO_DBF_COMPRADOR TICKET_CONADI_ANULACIONES", "t.dbf NOMBRE_ARCHIVO_DBF_COMPRADOR TICKET_CONADI" };
            var texto = new StreamReader(new ExportCSVController().getContenidoTXT(archivos).FileStream).ReadToEnd();
            // Each buyer file is written once: the plain one first, then the annulment one, each
            // followed by an empty line.
            Assert.Equal("t.dbf NOMBRE_ARCHIVO_DBF_COMPRADOR TICKET_CONADI\r\n\r\nan.dbf NOMBRE_ARCHIVO_DBF_COMPRADOR TICKET_CONADI_ANULACIONES\r\n\r\n", texto);
        }

        [Fact]
        public void ExportacionSemanalMuestraElProximoDomingo()
        {
            var hoy = DateTime.Now.Date;
            // 7 minus DayOfWeek (Sunday is 0) gives the days to the next Sunday. On a Wednesday
            // (3) that is 4 days later, and on a Sunday it is 7, so today itself never counts.
            var domingo = hoy.AddDays(7 - (int)hoy.DayOfWeek);
            var vm = new ExportacionCFEPlanificadaVm(new ExportacionXmlPlanificada { Tipo = TipoExportacionXml.cfe, Periodicidad = PeriodicidadExportacionXml.Semanal, Habilitada = true });
            // The spaces around the day number and " de " keep it from matching inside another
            // number of the formatted date.
            Assert.Contains(" " + domingo.Day + " de ", vm.FechaProximaEjecucion);
        }

        [Fact]
        public void AltaDeUsuarioSinEmpresasNoSeDaPorHecha()
        {
            ConSesion();
            var respuesta = ConServiciosDelPortal(() => new ApiUsuarioController().PostUsuario(new GestionCFE.Utils.UsuarioVM { Login = "nuevo", Tipo = TipoUsuario.OperadorDeEmpresa, Empresas = "[]" }));
            // An empty company list is refused with this message instead of being reported as
            // done.
            Assert.Equal("El usuario no tiene RutEmpresa", respuesta);
        }

        [Fact]
        public void RutDeMasDe12CifrasNoEsValido()
        {
            // Thirteen digits, one more than the RUT length in the other tests, so the check fails
            // on length whatever the digits are.
            Assert.False(GestionCFE.Utils.VerificacionDocumentos.validarRUT("2112345680018"));
        }

        /// <summary>The indicators' dashboard, asked for before any indicator is chosen, loads an empty layout.</summary>
        [Fact]
        public void TableroSinIndicadorElegidoCargaUnoVacio()
        {
            ConSesion();
            // DashboardConfigurator.Default is process-wide, so its storage is swapped for an
            // in-memory one and put back in the finally block.
            var anterior = DevExpress.DashboardWeb.DashboardConfigurator.Default.DashboardStorage;
            DevExpress.DashboardWeb.DashboardConfigurator.Default.SetDashboardStorage(new MyDashboardInMemoryStorage());
            try { Assert.Equal("{\"id\":\"Mockup\",\"dashboard\":\"\\u003cDashboard /\\u003e\"}", new IndicadoresController().GetDashboard("Mockup").Content); }
            finally { DevExpress.DashboardWeb.DashboardConfigurator.Default.SetDashboardStorage(anterior); }
        }

        /// <summary>An event registered for a stored CFE is saved in its log.</summary>
        [Fact]
        public void EventoDeCfeAlmacenadoSeGuardaEnSuBitacora()
        {
            var anterior = ServicesFactoryProvider.Factory;
            // Servicios answers every entity call with defaults, so the log write runs without a
            // service.
            var servicios = new Servicios();
            ServicesFactoryProvider.Factory = servicios;
            try { Cylarix.GestionLib.Business.BitacoraCFE.RegistroBitacora(15, "Reenviado", "prueba"); }
            finally { ServicesFactoryProvider.Factory = anterior; }
            // Exactly one InsertBitacoraCfeAlmacenado call is allowed. Its first argument is the
            // entry that was written.
            var entrada = (BitacoraCfeAlmacenado)Assert.Single(servicios.Llamadas, l => l.MethodName == "InsertBitacoraCfeAlmacenado").Args[0];
            Assert.Equal(15, entrada.IdCfeAlmacenado);
            Assert.Equal("Reenviado", entrada.Comentario);
        }

        /// <summary>Entity services that note each call and answer what the test gives for its method, else its type's default (the system services answer defaults).</summary>
        class Servicios : RealProxy, IServicesFactory
        {
            /// <summary>
            /// The whole call messages are kept, not just names, so tests can read the arguments
            /// passed.
            /// </summary>
            public readonly List<IMethodCallMessage> Llamadas = new List<IMethodCallMessage>();
            readonly Func<string, object> _respuestas;
            /// <summary>
            /// With no contract given, the proxy implements IEntityServices; GetSystemServices
            /// passes ISystemServices instead.
            /// </summary>
            public Servicios(Func<string, object> respuestas = null, Type contrato = null) : base(contrato ?? typeof(IEntityServices)) { _respuestas = respuestas; }

            public override IMessage Invoke(IMessage msg)
            {
                var llamada = (IMethodCallMessage)msg;
                Llamadas.Add(llamada);
                var tipo = ((MethodInfo)llamada.MethodBase).ReturnType;
                // The callback's answer wins. When it is null or there is no callback, value-type
                // results get their default (int gives 0, bool gives false), and void or reference
                // results get null. A callback answering null for a value-type method therefore
                // still yields that default.
                var respuesta = _respuestas?.Invoke(llamada.MethodName) ?? (tipo.IsValueType && tipo != typeof(void) ? Activator.CreateInstance(tipo) : null);
                // No out arguments are returned, only the result.
                return new ReturnMessage(respuesta, null, 0, llamada.LogicalCallContext, llamada);
            }

            /// <summary>
            /// The entity service is this same proxy, so its calls land in this Llamadas.
            /// </summary>
            public IEntityServices GetEntityServices() => (IEntityServices)GetTransparentProxy();
            public ISecurityServices GetSecurityServices() => throw new NotSupportedException();
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public IMonitorServices GetMonitorServices() => throw new NotSupportedException();
            /// <summary>
            /// Each call builds a new callback-free proxy for the system contract. Its calls are
            /// answered with defaults and are not recorded in this instance's Llamadas.
            /// </summary>
            public ISystemServices GetSystemServices() => (ISystemServices)new Servicios(null, typeof(ISystemServices)).GetTransparentProxy();
        }

        /// <summary>Runs a call with the given stand-in as the services factory.</summary>
        static T ConServicios<T>(Servicios servicios, Func<T> llamada)
        {
            var anterior = ServicesFactoryProvider.Factory;
            ServicesFactoryProvider.Factory = servicios;
            try { return llamada(); }
            finally { ServicesFactoryProvider.Factory = anterior; }
        }

        /// <summary>A client made from an issued CFE's receiver gets the receiver's street address, not its city.</summary>
        [Fact]
        public void ClienteDelReceptorDeUnCfeTomaSuDireccion()
        {
            ConSesion();
            // Only GetCfeEmitido is answered with data: a CFE of company 7 whose receiver has
            // separate street and city fields. Every other method gets a default.
            var servicios = new Servicios(metodo => metodo == "GetCfeEmitido" ? new CfeEmitido { IdEmpresa = 7, Receptor = new CfeEmitidoReceptor
                { TipoDocRecep = 2, DocRecep = "210000000017", RznSocRecep = "Cliente", DirRecep = "Rincón 477", CiudadRecep = "Montevideo" } } : null);
            ConServicios(servicios, () => new ClientController().CrearClientePorReceptorCfe(5, TipoReferencia.CFE));
            // The controller must insert exactly one client, built from the receiver.
            var cliente = (Cliente)Assert.Single(servicios.Llamadas, l => l.MethodName == "InsertCliente").Args[0];
            // The street field goes to Direccion and the city goes to Ciudad, not mixed.
            Assert.Equal("Rincón 477", cliente.Direccion);
            Assert.Equal("Montevideo", cliente.Ciudad);
        }

        /// <summary>A product with no stock movements in the range gets an empty history, with no made-up entry.</summary>
        [Fact]
        public void HistorialDeStockSinMovimientosQuedaVacio()
        {
            ConSesion();
            // The product belongs to company 7; every other lookup answers with a default.
            var servicios = new Servicios(metodo => metodo == "GetProducto" ? new Producto { Id = 4, IdEmpresa = 7 } : null);
            var historial = ConServicios(servicios, () => new ProductController().GetHistorialStock(10, 4, 1, "2026-01-01", "2026-01-31"));
            // The stock log is queried exactly once for the range.
            Assert.Single(servicios.Llamadas, l => l.MethodName == "GetBitacoraStockWithFilterFirst");
            // With that query giving no movements, no row is added.
            Assert.Empty(historial.rows);
        }

        /// <summary>A receipt whose new payment method cannot be stored is not saved with it.</summary>
        [Fact]
        public void ReciboConMedioDePagoQueNoSeGuardaNoSeGuarda()
        {
            ConSesion();
            // Storing the payment method throws, as it would with no database behind it.
            var servicios = new Servicios(metodo => metodo == "InsertMedioPago" ? throw new InvalidOperationException("sin base") : null);
            // The receipt carries one payment method with Id -1, the one the service will fail to
            // insert.
            var recibo = new Recibo { IdEmpresa = 7, Fecha = new DateTime(2026, 1, 15), Numero = 3,
                MediosPago = new List<MedioPagoRecibo> { new MedioPagoRecibo { Id = -1, IdEmpresa = 7, Nombre = "Vale" } } };
            var respuesta = ConServicios(servicios, () => new ReciboController().PostRecibo(new GestionCFE.Controllers.ReciboVM { recibo = recibo }));
            Assert.Equal("Se produjo un error al guardar el registro.", respuesta);
            // The receipt itself is never inserted once its payment method fails.
            Assert.DoesNotContain(servicios.Llamadas, l => l.MethodName == "InsertRecibo");
        }

        /// <summary>The PDF of a received CFNE is sent to the printing service (a listener here that notes the request) with no test legend.</summary>
        [Fact]
        public void PdfDeCfneRecibidoNoLlevaLeyendaDePrueba()
        {
            ConSesion();
            // Binding to port 0 lets the system pick a free port. The listener is stopped right
            // away so HttpListener can take that port.
            var libre = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            libre.Start();
            var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)libre.LocalEndpoint).Port + "/RenlaNor/";
            libre.Stop();
            // The nested conditional is typed object by the cast on the last branch, so each
            // branch can return a different entity. GetParametroNvDeEmpresa answers the listener's
            // URL as the printing service address.
            var servicios = new Servicios(metodo =>
                metodo == "GetCfneRecibido" ? new CfneRecibido { Id = 3, IdEmpresa = 6464, Xml = "<CFE><eTck><Encabezado /></eTck></CFE>" } :
                metodo == "GetParametros" ? new Parametros() :
                metodo == "GetParametroNvDeEmpresa" ? (object)new ParametroNvDeEmpresa { Valor = url } : null);
            using (var impresion = new System.Net.HttpListener())
            {
                impresion.Prefixes.Add(url);
                impresion.Start();
                // Accepts exactly one request and keeps its body. It answers 500 so the
                // controller's call ends once the body is captured.
                var pedido = System.Threading.Tasks.Task.Run(() =>
                {
                    var contexto = impresion.GetContext();
                    var cuerpo = new StreamReader(contexto.Request.InputStream).ReadToEnd();
                    contexto.Response.StatusCode = 500;
                    contexto.Response.Close();
                    return cuerpo;
                });
                var pdfs = new PDFController();
                pdfs.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), pdfs);
                // The action's own result is not checked; only the request it sent matters.
                ConServicios(servicios, () => pdfs.GetPdfCFNERecibido(3, "", null));
                // Waits up to 30 seconds for the request to arrive.
                Assert.True(pedido.Wait(TimeSpan.FromSeconds(30)));
                // The request body is XML. The first element named "xml" carries the CFE document
                // as text, which is parsed again on the next line.
                var xml = System.Xml.Linq.XDocument.Parse(pedido.Result).Descendants().First(e => e.Name.LocalName == "xml").Value;
                // Exactly one LeyendaQrCode element must exist, and it must be empty.
                Assert.Equal("", System.Xml.Linq.XDocument.Parse(xml).Descendants("LeyendaQrCode").Single().Value);
            }
        }
    }
}
