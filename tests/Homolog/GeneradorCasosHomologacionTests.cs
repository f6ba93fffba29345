using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Services;
using Cylarix.LibUcfe.Xml;
using Xunit;

namespace UcfeSuite.Tests.Homolog
{
    /// <summary>
    /// The server's homologation run (GeneradorCasosHomologacion.Generar): each case's CFE built by
    /// LlenarCasoPrueba, its emission and the annulment of a summarized CFE. The server's entity
    /// services are a local stand-in.
    /// </summary>
    [Collection("Servicios WCF locales")]
    public class GeneradorCasosHomologacionTests : IDisposable
    {
        private readonly IServicesFactory _anterior = ServicesFactoryProvider.Factory;
        private readonly Servidor _servidor = new Servidor();

        public GeneradorCasosHomologacionTests()
        {
            ServicesFactoryProvider.Factory = new Fabrica(_servidor);
        }

        public void Dispose()
        {
            ServicesFactoryProvider.Factory = _anterior;
        }

        private static Empresa Empresa() => new Empresa { Id = 7, Rut = "210000000017", RazonSocial = "Almacen La Prueba SA", CodigoCasaDgiPorDefecto = 1, DomicilioFiscal = "Rambla 1234" };

        private static CFE LlenarCasoPrueba(string caso)
        {
            var metodo = typeof(GeneradorCasosHomologacion).GetMethod("LlenarCasoPrueba", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                return (CFE)metodo.Invoke(null, new object[] { Empresa(), caso, false });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// One case of each e-Ticket set the pieces build: its document type, as many detail lines
        /// as the totals count, and line amounts stated as VAT-inclusive.
        /// </summary>
        [Theory]
        [InlineData("1.2.1", "n102")] // e-Ticket credit note (.2)
        [InlineData("1.4", "n201")]   // contingency e-Ticket (.2)
        [InlineData("8.1.1", "n131")] // e-Ticket por cuenta ajena (.8)
        public void GeneraElCfeDeCadaFamilia(string caso, string tipo)
        {
            var cfe = LlenarCasoPrueba(caso);

            var ticket = cfe.ETck;
            Assert.Equal(tipo, ticket.Encabezado.IdDoc.TipoCFE.ToString());
            Assert.Equal("210000000017", ticket.Encabezado.Emisor.RUCEmisor);
            Assert.NotEmpty(ticket.Detalle.Item);
            Assert.Equal(ticket.Detalle.Item.Count, ticket.Encabezado.Totales.CantLinDet.IntValue);
            // Each family's totals take the VAT out of the line amounts, so the lines are gross.
            Assert.Equal("n1", ticket.Encabezado.IdDoc.MntBruto.ToString());
        }

        [Fact]
        public void LasNotasReferencianSuDocumentoYLaCuentaAjenaLlevaSuMandatario()
        {
            var nota = LlenarCasoPrueba("1.2.1").ETck;
            var ticketCuentaAjena = LlenarCasoPrueba("8.1.1").ETck;

            Assert.NotEmpty(nota.Referencia.ReferenciaA);
            Assert.Equal("210000000017", ticketCuentaAjena.Compl_Fiscal.Compl_Fiscal_Data.RUCEmisor);
        }

        /// <summary>
        /// Where the cases stop: no piece holds the e-Factura cases' data; 020's model reads a hidden
        /// string when it builds an e-Remito (and e-Factura, export, e-Resguardo) header; the
        /// e-Boleta fills' unit "unidad" breaks the model's four-character UniMed.
        /// </summary>
        [Theory]
        [InlineData("2.1.1", "CrearCfeEFactura")]
        [InlineData("3.1.1", "Hidden string")]
        [InlineData("11.1.1", "UniMed")]
        public void LosCasosSinDatosSeDetienen(string caso, string mensaje)
        {
            var ex = Assert.ThrowsAny<Exception>(() => LlenarCasoPrueba(caso));

            Assert.Contains(mensaje, ex.Message);
        }

        [Theory]
        [InlineData(31L, true)]
        [InlineData(-1L, false)]
        public void AnulaElCfeResumidoDelCaso(long idAnulacion, bool exito)
        {
            _servidor.IdAnulacion = idAnulacion;

            var resultado = GeneradorCasosHomologacion.Generar("T1", GeneradorCasosHomologacion.CasoNcETicket3, false, false);

            Assert.Equal(exito, resultado.ProcesamientoExitoso);
            Assert.Equal(CfeTypes.NotaCreditoETicket, _servidor.Anulado.TipoCfe);
            Assert.Equal(7, _servidor.Anulado.IdEmpresa);
            Assert.Equal(3, _servidor.Anulado.Numero);
            Assert.Contains("Caso 1.2.3", resultado.Mensaje);
            Assert.Equal(!exito, resultado.Mensaje.Contains("Fallo Anulación"));
        }

        [Fact]
        public void LaEmisionDeUnCasoSeDetieneAlEscribirElXml()
        {
            // cfe.ToXml() writes 020's enumeration texts (DocType, TasaIVA...), which are hidden.
            var ex = Assert.ThrowsAny<Exception>(() => GeneradorCasosHomologacion.Generar("T1", GeneradorCasosHomologacion.CasoNcETicket1, false, false));

            Assert.Contains("Hidden string", ex.GetBaseException().Message);
            Assert.Null(_servidor.Anulado);
        }

        private class Servidor : RealProxy
        {
            public long IdAnulacion;
            public CfeEmitidoAnuladoResumido Anulado;

            public Servidor() : base(typeof(IEntityServices))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object resultado;
                switch (call.MethodName)
                {
                    case "GetCaja": resultado = new Caja { IdSucursal = 3 }; break;
                    case "GetSucursal": resultado = new Sucursal { Id = 3, IdEmpresa = 7, CodigoComercio = "C1" }; break;
                    case "GetEmpresa": resultado = Empresa(); break;
                    case "AnularCfeEmitido": Anulado = (CfeEmitidoAnuladoResumido)call.Args[0]; resultado = IdAnulacion; break;
                    default: throw new NotSupportedException(call.MethodName);
                }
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
            public ISystemServices GetSystemServices() => throw new NotSupportedException();
        }
    }
}
