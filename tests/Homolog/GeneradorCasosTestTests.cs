/*
 * Parses the test-data text from the portal's homologation page into articles and ID numbers, then
 * generates a homologation e-Ticket from them. The constructor installs a services factory whose
 * entity services are a RealProxy, and Dispose puts the previous factory back. Servidor answers
 * four method names and throws NotSupportedException naming any other. SistemaProxy hands
 * system-service calls to the same Servidor, so both interfaces share one switch and one Testing
 * flag.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Services;
using Xunit;

namespace UcfeSuite.Tests.Homolog
{
    /// <summary>
    /// The portal's homologation page: test data (articles, ID numbers) parsed from its text and an
    /// e-Ticket case generated from it. The server's answers (installation kind, UI value) come
    /// from a local stand-in of the services.
    /// </summary>
    [Collection("Servicios WCF locales")]
    public class GeneradorCasosTestTests : IDisposable
    {
        /// <summary>
        /// AR lines are articles with tab-separated fields, the CI line gives the ID number
        /// 12345678, and the XX line carries a tag the parser does not use.
        /// </summary>
        private const string DatosPruebas =
            "ARYerba suave\tkg\t150.50\t22\n" +
            "ARAzucar\tkg\t45\t22\n" +
            "CI12345678\n" +
            "XXlinea ignorada\n";

        /// <summary>
        /// The previous factory is kept so Dispose can restore it; the shared test collection keeps
        /// other tests that swap the same global from running at the same time.
        /// </summary>
        private readonly IServicesFactory _anterior = ServicesFactoryProvider.Factory;
        private readonly Servidor _servidor = new Servidor();

        public GeneradorCasosTestTests()
        {
            ServicesFactoryProvider.Factory = new Fabrica(_servidor);
        }

        public void Dispose()
        {
            ServicesFactoryProvider.Factory = _anterior;
        }

        private static Empresa Empresa() => new Empresa { Id = 7, Rut = "210000000017", RazonSocial = "Almacen La Prueba SA" };

        private static Sucursal Sucursal() => new Sucursal { CodigoCasaDgi = 1, Direccion = "Rambla 1234", Ciudad = "Montevideo", Departamento = "Montevideo" };

        [Fact]
        public void GeneraUnETicketDeHomologacionDesdeLosDatosDePrueba()
        {
            var listas = GeneradorCasosTest.ParsearDatosPruebas(DatosPruebas);

            var cfe = GeneradorCasosTest.GenerarETicket(Empresa(), Sucursal(), listas.Cedulas, listas.Articulos);

            // Writing it as XML (cfe.ToXml()) stops at a hidden string: 020's DocTypeToString.
            var ticket = cfe.ETck;
            Assert.Equal(Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n101, ticket.Encabezado.IdDoc.TipoCFE);
            Assert.Equal("210000000017", ticket.Encabezado.Emisor.RUCEmisor);
            // The number from the CI line becomes the receiver's document.
            Assert.Equal("12345678", ticket.Encabezado.Receptor.Receptor_Tck_Choice.DocRecep);
            var items = ticket.Detalle.Item.Cast<Cylarix.LibUcfe.Xml.Item_Det_Fact>().ToList();
            Assert.All(items, i => Assert.Contains(i.NomItem, new[] { "Yerba suave", "Azucar" }));
            var totales = ticket.Encabezado.Totales;
            // MntTotal is the plain sum of the line amounts.
            Assert.Equal(items.Sum(i => i.MontoItem), totales.MntTotal);
            // Lines are added until the total reaches 15000 UI (UI value 5 here).
            Assert.True(totales.MntTotal >= 75000m);
            Assert.Equal(items.Count, totales.CantLinDet.IntValue);
            // No exempt or minimum-rate amount is set, so the whole total splits into basic-rate
            // net plus VAT.
            Assert.False(totales.IsValidMntNoGrv);
            Assert.False(totales.IsValidMntNetoIvaTasaMin);
            Assert.Equal(totales.MntTotal, totales.MntNetoIVATasaBasica + totales.MntIVATasaBasica);
            // The VAT is taken out of the line amounts, so the lines are stated as gross.
            Assert.Equal(Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n1, ticket.Encabezado.IdDoc.MntBruto);
        }

        [Fact]
        public void FueraDeUnaInstalacionDeTestingUHomologacionNoGenera()
        {
            // With Testing false and EsInstalacionDeHomologacion always false, generation refuses
            // with an ApplicationException.
            _servidor.Testing = false;
            var listas = GeneradorCasosTest.ParsearDatosPruebas(DatosPruebas);

            var ex = Assert.Throws<ApplicationException>(() => GeneradorCasosTest.GenerarETicket(Empresa(), Sucursal(), listas.Cedulas, listas.Articulos));

            Assert.Contains("testing u homologación", ex.Message);
        }

        private class Servidor : RealProxy
        {
            /// <summary>
            /// Read on every EsInstalacionDeTesting call, so a test can flip it before it
            /// generates.
            /// </summary>
            public bool Testing = true;

            public Servidor() : base(typeof(IEntityServices))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object resultado;
                switch (call.MethodName)
                {
                    case "EsInstalacionDeTesting": resultado = Testing; break;
                    case "EsInstalacionDeHomologacion": resultado = false; break;
                    case "GetParametros": resultado = new Parametros(); break;
                    // Fecha echoes the date argument, and a UI value of 5 turns the 15000 UI
                    // threshold into 75000.
                    case "GetValorUi": resultado = new ValorUi { Fecha = (int)call.Args[0], Valor = 5m }; break;
                    default: throw new NotSupportedException(call.MethodName);
                }
                // ReturnMessage carries the result back through the transparent proxy, passing the
                // call's arguments back as they were given.
                return new ReturnMessage(resultado, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        private class Fabrica : IServicesFactory
        {
            private readonly Servidor _servidor;

            public Fabrica(Servidor servidor)
            {
                _servidor = servidor;
            }

            public IEntityServices GetEntityServices() => (IEntityServices)_servidor.GetTransparentProxy();
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public ISecurityServices GetSecurityServices() => throw new NotSupportedException();
            public IMonitorServices GetMonitorServices() => throw new NotSupportedException();
            /// <summary>
            /// Each call builds a new SistemaProxy, and all of them route to the same Servidor.
            /// </summary>
            public ISystemServices GetSystemServices() => (ISystemServices)new SistemaProxy(_servidor).GetTransparentProxy();
        }

        private class SistemaProxy : RealProxy
        {
            private readonly Servidor _servidor;

            public SistemaProxy(Servidor servidor) : base(typeof(ISystemServices))
            {
                _servidor = servidor;
            }

            /// <summary>
            /// Messages are handed on unchanged, so Servidor's switch also answers system-service
            /// method names such as GetValorUi.
            /// </summary>
            public override IMessage Invoke(IMessage msg) => _servidor.Invoke(msg);
        }
    }
}
