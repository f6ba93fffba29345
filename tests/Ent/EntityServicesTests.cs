/*
 * Runs the entity services in process over the SQL Server DAL factory, with a connection string
 * whose server refuses connections. Calls that reach the database fail with SqlException, while
 * input rejected before that point comes back as a result with a message. ConServidorSinSqlServer
 * installs the settings and both factories for one call, then restores all three. Sobre wraps a
 * signed e-Ticket from the printing tests in an inter-company envelope. Other tests cover
 * mail-template tags, the tax-form text export, an empty withholding report, and how archive
 * periods parse and rebuild connection strings with awkward passwords.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Xunit;

namespace UcfeSuite.Tests.Ent
{
    /// <summary>
    /// EntityServices through the in-process factory the server sets, over the SQL Server DAL
    /// factory with a server that does not answer. Sets global settings, so it runs with the
    /// other tests that do.
    /// </summary>
    [Collection("Ops global settings")]
    public class EntityServicesTests
    {
        private static T ConServidorSinSqlServer<T>(System.Func<IEntityServices, T> llamada)
        {
            // All three globals are captured before any of them changes, so the finally block puts
            // back exactly what was there, even when the call throws.
            var settings = UcfeInfo.Settings;
            var dal = DalFactoryProvider.Factory;
            var servicios = ServicesFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = UcfeSuite.Tests.Ops.MonitorServicesTests.Unreachable };
            DalFactoryProvider.Factory = new SqlServerDalFactory();
            ServicesFactoryProvider.Factory = new InProcServicesFactory();
            try
            {
                // GetInstance reads the factory just installed, so the services it returns use the
                // SQL Server DAL and the refused connection string.
                return llamada(ServicesFactoryProvider.GetInstance().GetEntityServices());
            }
            finally
            {
                UcfeInfo.Settings = settings;
                DalFactoryProvider.Factory = dal;
                ServicesFactoryProvider.Factory = servicios;
            }
        }

        [Fact]
        public void ACallThatNeedsTheDatabaseFailsWithTheFaultTheServiceMapsItTo()
        {
            // The SqlException leaves the in-process service unchanged; the fault provider is then
            // asked how it would map it, and it gives an ApplicationFault with the same message.
            var ex = Assert.Throws<SqlException>(() => ConServidorSinSqlServer(s => s.GetSucursal(1, false)));
            var fault = Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
            Assert.Equal(ex.Message, fault.Message);
        }

        [Fact]
        public void AnEnvelopeWhoseFileNameIsNotValidIsRejectedBeforeItIsRead()
        {
            // The name "sobre.xml" fails the file-name check, so the call returns before it reads
            // the body or touches the database, and the message is compared word for word.
            var resultado = ConServidorSinSqlServer(s => s.ProcesarSobreRecibido(new Empresa(), "sobre.xml", "<EnvioCFE/>"));
            Assert.False(resultado.ProcesamientoExitoso);
            Assert.Equal("El nombre del archivo no es válido.", resultado.Mensaje);
        }

        /// <summary>
        /// An envelope between companies (EnvioCFE_entreEmpresas) from 210000000017, envelope id
        /// 7, for 219999830019, holding the printing tests' signed e-Ticket.
        /// </summary>
        private static string Sobre(string rutReceptor = "219999830019", string cfe = null)
        {
            // Cutting by the declaration's exact length assumes the e-Ticket text starts with
            // exactly that declaration; what remains is embedded as a bare CFE element.
            cfe = cfe ?? UcfeSuite.Tests.Printing.PrintingHostTests.Cfe().Substring("<?xml version=\"1.0\" encoding=\"utf-8\"?>".Length);
            return "<EnvioCFE_entreEmpresas version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula version=\"1.0\"><RutReceptor>" + rutReceptor +
                "</RutReceptor><RUCEmisor>210000000017</RUCEmisor><Idemisor>7</Idemisor><CantCFE>1</CantCFE><Fecha>2026-12-01T10:05:00-03:00</Fecha></Caratula>" +
                "<CFE_Adenda>" + cfe + "<Adenda>Orden 55</Adenda></CFE_Adenda></EnvioCFE_entreEmpresas>";
        }

        [Fact]
        public void AReceivedEnvelopeIsReadUpToTheDatabaseWhoseFailureReachesTheCallerAsTheMappedFault()
        {
            // The company RUT matches RutReceptor, so the envelope passes its checks and the
            // failure comes from the database.
            var ex = Assert.Throws<SqlException>(() => ConServidorSinSqlServer(s => s.ProcesarSobreRecibidoWs(new Empresa { Rut = "219999830019" }, Sobre())));
            Assert.IsType<ApplicationFault>(new CfeServiceFaultProvider().ConvertExceptionToFaultDetail(ex));
        }

        [Fact]
        public void AReceivedEnvelopeIsRejectedWithoutTheDatabaseWhenItsHeaderOrItsCfesDoNotFit()
        {
            // A company RUT that differs from RutReceptor is reported through EmpresaDistinta
            // without any database call.
            var otraEmpresa = ConServidorSinSqlServer(s => s.ProcesarSobreRecibidoWs(new Empresa { Rut = "211111110010" }, Sobre()));
            Assert.False(otraEmpresa.ProcesamientoExitoso);
            Assert.True(otraEmpresa.EmpresaDistinta);

            // The file name carries 8 where the envelope's Idemisor is 7, and the mismatch is
            // reported against the header.
            var otroEnvio = ConServidorSinSqlServer(s => s.ProcesarSobreRecibido(new Empresa { Rut = "219999830019" }, "CFE_210000000017_20261201_8.zip", Sobre()));
            Assert.False(otroEnvio.ProcesamientoExitoso);
            Assert.Contains("no corresponde con la carátula", otroEnvio.Mensaje);

            // An empty eTck element cannot be read as a CFE; it is rejected as a content error and
            // is not flagged as an internal exception.
            var cfeDesconocido = ConServidorSinSqlServer(s => s.ProcesarSobreRecibidoWs(new Empresa { Rut = "219999830019" }, Sobre(cfe: "<CFE version=\"1.0\"><eTck/></CFE>")));
            Assert.False(cfeDesconocido.ProcesamientoExitoso);
            Assert.False(cfeDesconocido.ExcepcionInterna);
            Assert.StartsWith("Los CFE del sobre", cfeDesconocido.Mensaje);
        }

        [Fact]
        public void TheTagsOfAnIssuedDocumentsMailTemplateAreFilledIn()
        {
            // Only the issuer RUT is filled in, which is enough for {rutempresa}; the series and
            // number come from the CfeEmitido, so "A" and 12 give "A-12".
            var cfe = new CFE { Item = new CFEDefTypeEFact { Encabezado = new CFEDefTypeEFactEncabezado { Emisor = new Emisor { RUCEmisor = "210000000017" } } } };
            var texto = PlantillaCorreo.ReplaceTags("Factura {SerieCfe}-{NroCfe} de {rutempresa}", new CfeEmitido { Serie = "A", Numero = 12 }, ref cfe);
            Assert.Equal("Factura A-12 de 210000000017", texto);
        }

        [Fact]
        public void TheTaxForm2181FileWritesEachAmountAsOnePlainNumber()
        {
            var writer = new StringWriter();
            var impuestos = new List<ComprobanteImpuestosFechaComprobante> { new ComprobanteImpuestosFechaComprobante { Documento = "219999830019", TotalIvaTasaBasicaEmitido = 1234.5m } };
            // One row whose only amount is a basic-rate VAT of 1234.5 gives one line: issuer RUT,
            // REC, the period, the counterpart document, the period again, 2148, and the amount
            // with two decimals, closed by the separator and a newline.
            ComprobanteImpuestosFechaComprobante.GenerarExportacionTxt(writer, ';', impuestos, "210000000017", "202611");
            Assert.Equal("210000000017;REC;202611;219999830019;202611;2148;1234.50;" + Environment.NewLine, writer.ToString());
        }

        [Fact]
        public void AWithholdingReportOfAPeriodWithNoReceiptsHasNoTables()
        {
            List<string> codigos;
            // An empty input list gives no tables, and the out parameter gives no codes.
            Assert.Empty(RetencionResguardo.ObtenerDataTable(new List<RetencionResguardo>(), out codigos, false));
            Assert.Empty(codigos);
        }

        [Fact]
        public void AnArchivePeriodKeepsAPasswordThatHoldsAnEqualsSign()
        {
            // The password ends in two equals signs, which parsing must keep as part of the value
            // rather than read as separators.
            var periodo = new PeriodoHistorificacion { ConnectionString = "Data Source=srv;Initial Catalog=hist;User Id=ucfe;Password=cl4v3==" };
            periodo.CargarPropiedades();
            periodo.CargarConnectionString();
            Assert.Equal("cl4v3==", periodo.Password);
            // The rebuilt text writes User ID and puts the password in quotes, so the equals signs
            // stay inside the value.
            Assert.Equal("Data Source=srv;Initial Catalog=hist;User ID=ucfe;Password=\"cl4v3==\"", periodo.ConnectionString);
        }

        [Fact]
        public void AnArchivePeriodPasswordWithASemicolonStaysOnePassword()
        {
            // Unquoted, a semicolon would end the value, so the round trip from properties to
            // string and back checks that it stays inside the password.
            var periodo = new PeriodoHistorificacion { Server = "srv", BaseDeDatos = "hist", Usuario = "ucfe", Password = "cl4v3;2026" };
            periodo.CargarConnectionString();
            var leido = new PeriodoHistorificacion { ConnectionString = periodo.ConnectionString };
            leido.CargarPropiedades();

            Assert.Equal("cl4v3;2026", new SqlConnectionStringBuilder(periodo.ConnectionString).Password);
            Assert.Equal("cl4v3;2026", leido.Password);
        }
    }
}
