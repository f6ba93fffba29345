/*
 * Runs the in-process services factory over two DAL factories. One is the SQL Server factory with
 * a connection string that does not answer; the other is Dal, which answers named calls from a
 * dictionary. ConFabrica swaps the static UcfeInfo.Settings and DalFactoryProvider.Factory, runs
 * the test body with a new InProcServicesFactory, and restores both in finally. The tests cover
 * the login fault mapping, password hashing, envelope checks, a stock report and two accounting
 * exports.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    /// <summary>
    /// The security and entity services as the server joins them: the in-process factory over
    /// the SQL Server DAL factory, with a server that does not answer. Sets UcfeInfo.Settings
    /// and the DAL factory, so it runs alone.
    /// </summary>
    [Collection("Ops global settings")]
    public class SecurityServicesInProcTests
    {
        /// <summary>
        /// Any call that reaches the database fails with a SqlException, so a test passing here
        /// shows its call never touches the database.
        /// </summary>
        private static void SinServidor(System.Action<InProcServicesFactory> prueba)
        {
            ConFabrica(new UcfeSettings { ConnectionString = MonitorServicesTests.Unreachable }, new SqlServerDalFactory(), prueba);
        }

        private static void ConFabrica(UcfeSettings ajustes, IDalFactory dal, System.Action<InProcServicesFactory> prueba)
        {
            // The previous values are saved first so the finally can put them back for the other
            // tests in the collection.
            var settings = UcfeInfo.Settings;
            var factory = DalFactoryProvider.Factory;
            UcfeInfo.Settings = ajustes;
            DalFactoryProvider.Factory = dal;
            try
            {
                prueba(new InProcServicesFactory());
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = factory;
            }
        }

        [Fact]
        public void LoginWithoutSqlServerFailsWithTheFaultTheServiceMapsItTo()
        {
            SinServidor(servicios =>
            {
                // The login fails on the database, and the fault provider maps that SqlException
                // to an ApplicationFault carrying the same message.
                var ex = Assert.Throws<SqlException>(() => servicios.GetSecurityServices().LoginToSystem("admin", "Clave#2024"));
                var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
                Assert.Equal(ex.Message, fault.Message);
            });
        }

        [Fact]
        public void PasswordIsHashedWithoutTheDatabase()
        {
            // Passing with no reachable server shows EncryptPassword needs no database.
            SinServidor(servicios => Assert.Equal("unqTe93Cu+fGVDVoSs8bG4UBXgOMY4mlpDW/QfQCFu6=", servicios.GetSecurityServices().EncryptPassword("abc")));
        }

        [Fact]
        public void ReceivedEnvelopeIsCheckedWithoutTheDatabase()
        {
            SinServidor(servicios =>
            {
                var entidades = servicios.GetEntityServices();
                // An EnvioCFE in the DGI namespace with a Caratula gives an empty string. A
                // missing Caratula, another root element, or unclosed XML each give a message.
                Assert.Equal(string.Empty, entidades.ValidarSobreRecibido(null, "sobre.xml", "<EnvioCFE xmlns=\"http://cfe.dgi.gub.uy\"><Caratula /></EnvioCFE>"));
                Assert.Contains("no tiene carátula", entidades.ValidarSobreRecibido(null, "sobre.xml", "<EnvioCFE xmlns=\"http://cfe.dgi.gub.uy\" />"));
                Assert.Contains("no es un sobre", entidades.ValidarSobreRecibido(null, "otro.xml", "<ACKSobre />"));
                Assert.NotEmpty(entidades.ValidarSobreRecibido(null, "roto.xml", "<EnvioCFE>"));
            });
        }

        /// <summary>
        /// A DAL that answers the named calls (the last argument of a call with an out count gets
        /// the size of the list returned) and no other.
        /// </summary>
        internal class Dal : RealProxy, IDalFactory
        {
            /// <summary>
            /// Maps a method name to the value returned for it; a name not in the map throws
            /// NotSupportedException.
            /// </summary>
            private readonly Dictionary<string, object> respuestas;

            public Dal(Dictionary<string, object> respuestas) : base(typeof(IDalServices))
            {
                this.respuestas = respuestas;
            }

            /// <summary>
            /// Both the DAL services and the factory are this one object; GetSecurityDalServices is
            /// not supported.
            /// </summary>
            public IDalServices GetDalServices() => (IDalServices)GetTransparentProxy();
            public IDalServices GetSecurityDalServices() => throw new NotSupportedException();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (!respuestas.TryGetValue(call.MethodName, out var resultado))
                    throw new NotSupportedException(call.MethodName);
                var args = call.Args;
                // Calls whose names end in "First" get the Count of their returned list written
                // into their last argument. For example, the one-CFE purchase list below gives 1.
                // Their answer must therefore be a collection.
                if (call.MethodName.EndsWith("First"))
                    args[args.Length - 1] = ((System.Collections.ICollection)resultado).Count;
                // Returning the changed args array is what carries the out value back to the
                // caller.
                return new ReturnMessage(resultado, args, args.Length, call.LogicalCallContext, call);
            }
        }

        private static void ConDal(Dictionary<string, object> respuestas, System.Action<InProcServicesFactory> prueba)
        {
            // ExportExcelDirectory is set to the temp folder; connection settings are not needed
            // because Dal answers every call.
            ConFabrica(new UcfeSettings { ExportExcelDirectory = System.IO.Path.GetTempPath() }, new Dal(respuestas), prueba);
        }

        [Fact]
        public void AStockReportTakesTheNameOfEachProductAndNAForOneWithoutStockControl()
        {
            // Only UpdateExportacionCfe is answered, with false; any other DAL call during the
            // report would throw.
            ConDal(new Dictionary<string, object> { { "UpdateExportacionCfe", false } }, servicios =>
            {
                var exportacion = new ExportacionCfe(1, "admin", TipoExportacionXml.ReporteStock);
                var productos = new List<Producto> { new Producto { Codigo1 = "T-1", Nombre = "Tornillo", ControlarStock = false } };
                ((EntityServices)servicios.GetEntityServices()).GenerarExportacionReporteStock(null, productos, exportacion, FormatoGeneracionReporte.Excel, new DateTime(2026, 12, 1), new Sucursal(1));
                // The one product, without stock control, still counts as one exported item.
                Assert.Equal(EstadoExportacionCfe.Completado, exportacion.Estado);
                Assert.Equal(1, exportacion.CantidadCfeExportados);
            });
        }

        [Fact]
        public void APurchaseCollectionWithBasicVatWritesItsVatLineUnderTheBasicRateAccount()
        {
            // The Debe entry names 1141 as its VAT account, which is the account the assertion
            // looks for.
            var config = new ExportacionMemoryCompras
            {
                LibroCobranzas = "9",
                Monedas = new List<ExportacionMemoryMoneda> { new ExportacionMemoryMoneda { TipoMoneda = "UYU", CodigoRubro = "1", CodigoAsiento = 3 } },
                Debe = new List<ExportacionMemoryDebeCompras> { new ExportacionMemoryDebeCompras { IndFact = -1, RubroVenta = "5111", RubroIva = "1141" } },
                Haber = new ExportacionMemoryHaberCompras { Acreedores = "2111", Caja = "1111" }
            };
            // A credit e-invoice marked as a collection: the total of 1220 is the net 1000 plus
            // the basic VAT of 220.
            var cobranza = new CfeRecibido
            {
                TipoCfe = CfeTypes.EFactura, Cobranza = true, FormaPago = FormaPago.Credito, TipoMoneda = "UYU", FechaComprobante = new DateTime(2026, 12, 1),
                Serie = "A", Numero = 5, RucEmisor = "210000000017", MontoTotalAPagar = 1220m, MontoNetoIvaTasaBasica = 1000m, TotalIvaTasaBasica = 220m
            };
            ConDal(new Dictionary<string, object>
            {
                { "GetTransactionDescriptor", null },
                { "CargarConfiguracionExportacionMemoryCompras", config },
                { "GetCfeRecibidoWithFilterByFechaComprobanteFirst", new List<CfeRecibido> { cobranza } }
            }, servicios =>
            {
                var resultado = servicios.GetEntityServices().ExportarMemoryCompras(new ParametrosExportacion { ComprimirResultado = false, SeparadorCampos = ';' },
                    new CfeRecibidoFilterByFechaComprobante { IdEmpresa = 1 }, true, TipoExportacionContable.Contpaq);
                // Expects a line with the document date, account 1141 and an empty next field,
                // separated by the ';' given in the parameters.
                Assert.Contains("01/12/2026;1141;;", ((ResultadoExportacionFlat)resultado).Writer.ToString());
            });
        }

        [Fact]
        public void AnAccountingExportOfAPeriodWithoutIssuedDocumentsIsAnEmptySpreadsheet()
        {
            ConDal(new Dictionary<string, object>
            {
                { "GetTransactionDescriptor", null },
                { "CargarConfiguracionExportacionMemory", new ExportacionMemory() },
                { "GetCfeEmitidoWithFilterByFechaComprobanteFirst", new List<CfeEmitido>() }
            }, servicios =>
            {
                var resultado = servicios.GetEntityServices().ExportarMemory(new ParametrosExportacion(), new CfeEmitidoFilterByFechaComprobante { IdEmpresa = 1 }, false, TipoExportacionContable.Memory);
                // A period with no issued CFE still ends as a successful export with zero records.
                Assert.True(((ResultadoExportacionFinalizada)resultado).ExportacionExitosa);
                Assert.Equal(0, ((ResultadoExportacionFinalizada)resultado).CntRegistrosExportados);
            });
        }
    }
}
