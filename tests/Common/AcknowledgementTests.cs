/*
 * Feeds signed acknowledgement XML to private static methods of the core's acknowledgement
 * processor through reflection, then checks what they did to the envelope object before they
 * failed at the database. Leer signs the XML, writes permissive schemas, trusts the signing
 * certificate for the current user, and swaps in settings, parameters and accepted CAs before the
 * call. Its finally block puts each of these back. Because it changes process-wide state, the
 * class runs in the "Ops global settings" collection. Each test expects either a SqlException from
 * the unreachable SQL Server or a NotSupportedException whose message names a DAL call that was
 * not given an answer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;
using Trx.Logging;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    /// <summary>
    /// DGI's answers to envelope 57, written by hand in the shape of DGI's answer XSDs and signed
    /// with a test certificate standing for DGI's, read by AcknowledgementProcessor up to the
    /// database, a SQL Server that cannot be reached. What the database would give (the accepted
    /// CAs, DGI's RUT list) goes in through the code's own setters, the certificate is trusted for
    /// the run only, and the schema folder holds permissive schemas: DGI's XSDs are not in these
    /// sources.
    /// </summary>
    [Collection("Ops global settings")]
    public class AcknowledgementTests
    {
        /// <summary>
        /// Computed once, with its zone offset, so every timestamp in the test XML (FecHRecibido,
        /// Tmst, Fechahora) has the same value.
        /// </summary>
        private static readonly string Ahora = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");

        /// <summary>
        /// The shared cover block: envelope id 57 and both RUTs match what Sobre() builds, so the
        /// answer belongs to that envelope.
        /// </summary>
        private static readonly string Caratula = "<RUCReceptor>219999830019</RUCReceptor><RUCEmisor>210000000017</RUCEmisor>" +
            "<IDRespuesta>1</IDRespuesta><NomArch>Sob_210000000017_57.xml</NomArch><FecHRecibido>" + Ahora + "</FecHRecibido>" +
            "<IDEmisor>57</IDEmisor><IDReceptor>9001</IDReceptor>";

        /// <summary>
        /// A new object on each call keeps one test's changes to the envelope away from the others.
        /// It starts out waiting for an answer.
        /// </summary>
        private static SobreEmitido Sobre() => new SobreEmitido
        {
            Id = 57, EsEnvioADgi = true, RucEmisor = "210000000017", RutReceptor = "219999830019",
            CantidadComprobantes = 1, Estado = EstadoSobreEmitido.EsperandoRespuesta
        };

        /// <summary>
        /// metodo names a private static method of the processor, and argumentos builds that
        /// method's argument list, in its own order, from the signed XML and a DAL. The exception
        /// the method ended with is returned.
        /// </summary>
        private static Exception Leer(string metodo, string respuesta, Func<string, IDalServices, object[]> argumentos, string firmante = "CN=DGI de prueba, OU=DGI-PRUEBA")
        {
            var certificado = CfeSignatureTests.CertificadoDePrueba(firmante);
            // PreserveWhitespace keeps the text exactly as it will be signed, so the signature
            // still matches when OuterXml is handed on.
            var documento = new XmlDocument { PreserveWhitespace = true };
            documento.LoadXml(respuesta);
            XmlUtils.SignXml(documento, certificado, true, new LogUnit("ack"));

            string esquemas = Path.Combine(Path.GetTempPath(), "ucfe-ack-esquemas");
            Directory.CreateDirectory(esquemas);
            // This content model accepts any children and attributes without checking them, so
            // ACKSobre and ACKCFE pass validation whatever they hold.
            const string abierto = "<xs:complexType><xs:sequence><xs:any processContents=\"skip\" maxOccurs=\"unbounded\"/></xs:sequence><xs:anyAttribute processContents=\"skip\"/></xs:complexType>";
            // The same open schema is written under each of these file names, and the two xmldsig
            // files declare an empty schema in the signature namespace.
            foreach (var nombre in new[] { "Ucfe_1.0.xsd", "Ucfe_3.4.xsd", "Cylarix_1.0.xsd", "Cylarix_3.4.xsd", "Soboge_1.6.xsd", "EnvioCFE_entreEmpresas.xsd", "Res_AceptacionEnt.xsd", "EnvioCFE.xsd" })
                File.WriteAllText(Path.Combine(esquemas, nombre), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"http://cfe.dgi.gub.uy\">" +
                    "<xs:element name=\"ACKSobre\">" + abierto + "</xs:element><xs:element name=\"ACKCFE\">" + abierto + "</xs:element></xs:schema>");
            foreach (var nombre in new[] { "xmldsig-core-schema.xsd", "xmldsig.xsd" })
                File.WriteAllText(Path.Combine(esquemas, nombre), "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"http://www.w3.org/2000/09/xmldsig#\"/>");

            // The processor and certificate manager are looked up by name in the core assembly;
            // GetType with true throws at once if either is missing.
            var core = typeof(ParametrosManager).Assembly;
            var certificados = core.GetType("Reports.CertificateManager", true);
            object gestor = certificados.GetMethod("GetInstance").Invoke(null, null);
            var settings = UcfeInfo.Settings;
            // The test certificate goes into the current user's Root store so that its chain can
            // be built. It is removed again in finally.
            var raices = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            raices.Open(OpenFlags.ReadWrite);
            raices.Add(certificado);
            // The previous settings are saved first. With an unreachable connection string, the
            // first real database write fails with SqlException after the XML has been read.
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = UcfeSuite.Tests.Ops.MonitorServicesTests.Unreachable, SchemasDirectory = esquemas, MaxThreadsXmlSchemaSet = 1 };
            // "DGI-PRUEBA" matches the OU of the default signer, so the signature passes the RUT
            // check.
            ParametrosManager.GetInstance().SetParametros(new Parametros { ListaRucValidosDgi = "DGI-PRUEBA" });
            // The certificate's issuer becomes the only accepted CA. Null is set back in finally.
            certificados.GetMethod("SetCaValidas").Invoke(gestor, new object[] { new List<CaValida> { new CaValida { Subject = certificado.Issuer } } });
            try
            {
                var procesador = core.GetType("Reports.AcknowledgementProcessor", true).GetMethod(metodo, BindingFlags.Static | BindingFlags.NonPublic);
                // Reflection wraps whatever the method throws in TargetInvocationException;
                // Assert.Throws also fails the test if the method returns normally.
                var ex = Assert.Throws<TargetInvocationException>(() => procesador.Invoke(null, argumentos(documento.OuterXml, new SqlServerDalFactory().GetDalServices())));
                return ex.InnerException;
            }
            finally
            {
                certificados.GetMethod("SetCaValidas").Invoke(gestor, new object[] { null });
                ParametrosManager.GetInstance().SetParametros(null);
                UcfeInfo.Settings = settings;
                raices.Remove(certificado);
                raices.Close();
            }
        }

        [Fact]
        public void AnEnvelopeRejectedByDgiWithS02IsReadWithItsReasonUpToTheDatabase()
        {
            var sobre = Sobre();
            var ex = Leer("ProcessSobreFirstResponse",
                "<ACKSobre version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula>" + Caratula + "<CantidadCFE>1</CantidadCFE><Tmst>" + Ahora + "</Tmst></Caratula>" +
                "<Detalle><Estado>BS</Estado><MotivosRechazo><Motivo>S02</Motivo><Glosa>No coincide RUC de Sobre, Certificado, envío o CFE</Glosa>" +
                "<Detalle>RUC del certificado</Detalle></MotivosRechazo></Detalle></ACKSobre>",
                (xml, dal) => new object[] { LogManager.GetLogger("Core"), sobre, null, new StringReader(xml), xml, dal, false, true });

            // The rejection reason has already been stored on the envelope before the database
            // write fails.
            Assert.IsType<SqlException>(ex);
            var motivo = Assert.Single(sobre.MotivosRechazo);
            Assert.Equal("S02", motivo.Motivo);
            Assert.Equal("No coincide RUC de Sobre, Certificado, envío o CFE", motivo.Glosa);
        }

        [Fact]
        public void AnEnvelopeAcceptedByDgiIsReadAsAcceptedWithItsTokenUpToTheDatabase()
        {
            var sobre = Sobre();
            var ex = Leer("ProcessSobreFirstResponse",
                "<ACKSobre version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula>" + Caratula + "<CantidadCFE>1</CantidadCFE><Tmst>" + Ahora + "</Tmst></Caratula>" +
                "<Detalle><Estado>AS</Estado><ParamConsulta><Token>dG9rZW4=</Token><Fechahora>" + Ahora + "</Fechahora></ParamConsulta></Detalle></ACKSobre>",
                (xml, dal) => new object[] { LogManager.GetLogger("Core"), sobre, null, new StringReader(xml), xml, dal, false, true });

            Assert.IsType<SqlException>(ex);
            // The Token element is stored as the bytes decoded from its base64 text, which are
            // read back here as ASCII.
            Assert.Equal("token", System.Text.Encoding.ASCII.GetString(sobre.Token));
        }

        /// <summary>
        /// rechazados sets the counts: 0 gives one observed CFC, as in the first row with status
        /// CE, and 1 gives one rejected CFE, as in the second row with status BE.
        /// </summary>
        [Theory]
        [InlineData("201", "CE", 0, "<ObsCFC><Motivo>C02</Motivo><Glosa>Tipo y Nº de CFC ya existe en los registros</Glosa></ObsCFC>")]
        [InlineData("101", "BE", 1, "<MotivosRechazoCF><Motivo>E05</Motivo><Glosa>No cumple validaciones de Formato comprobantes</Glosa></MotivosRechazoCF>")]
        public void ACfeAnswerWithAnObservedOrRejectedReceiptIsReadUpToTheDatabase(string tipo, string estado, int rechazados, string motivo)
        {
            var sobre = Sobre();
            var ex = Leer("ProcessCfeAcknowledgement",
                "<ACKCFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula>" + Caratula + "<CantenSobre>1</CantenSobre><CantResponden>1</CantResponden>" +
                "<CantCFEAceptados>0</CantCFEAceptados><CantCFERechazados>" + rechazados + "</CantCFERechazados><CantCFCAceptados>0</CantCFCAceptados>" +
                "<CantCFCObservados>" + (1 - rechazados) + "</CantCFCObservados><CantOtrosRechazados>0</CantOtrosRechazados><Tmst>" + Ahora + "</Tmst></Caratula>" +
                "<ACKCFE_Det><Nro_ordinal>1</Nro_ordinal><TipoCFE>" + tipo + "</TipoCFE><Serie>A</Serie><NroCFE>15</NroCFE><FechaCFE>2026-12-01</FechaCFE>" +
                "<Estado>" + estado + "</Estado>" + motivo + "</ACKCFE_Det></ACKCFE>",
                (xml, dal) => new object[] { LogManager.GetLogger("Core"), sobre, new StringReader(xml), xml, dal });

            Assert.IsType<SqlException>(ex);
            // Reading a CFE answer does not move the envelope out of its waiting state before the
            // database call.
            Assert.Equal(EstadoSobreEmitido.EsperandoRespuesta, sobre.Estado);
        }

        [Fact]
        public void AnEnvelopeRejectedByDgiWithAReasonWithoutDetailIsStored()
        {
            var sobre = Sobre();
            // This DAL answers only GetTransactionDescriptor, so the first other call it gets ends
            // the run with that call's name.
            var ex = Leer("ProcessSobreFirstResponse",
                "<ACKSobre version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula>" + Caratula + "<CantidadCFE>1</CantidadCFE><Tmst>" + Ahora + "</Tmst></Caratula>" +
                "<Detalle><Estado>BS</Estado><MotivosRechazo><Motivo>S02</Motivo><Glosa>No coincide RUC de Sobre, Certificado, envío o CFE</Glosa>" +
                "</MotivosRechazo></Detalle></ACKSobre>",
                (xml, dal) => new object[] { LogManager.GetLogger("Core"), sobre, null, new StringReader(xml), xml, new UcfeSuite.Tests.Ops.SecurityServicesInProcTests.Dal(new Dictionary<string, object> { { "GetTransactionDescriptor", null } }).GetDalServices(), false, true });

            // The rejection gets as far as its write, which this DAL does not answer.
            Assert.Equal("UpdateSobreEmitidoPrimeraRespuesta", Assert.IsType<NotSupportedException>(ex).Message);
        }

        [Fact]
        public void AnInvoiceTheReceiverAcceptsRunsTheActionsForAcceptedByTheReceiver()
        {
            var sobre = Sobre();
            // With EsEnvioADgi off, the envelope is one sent to a receiver rather than to the tax
            // authority.
            sobre.EsEnvioADgi = false;
            var corridas = new List<string>();
            var core = typeof(ParametrosManager).Assembly;
            var dalAnterior = DalFactoryProvider.Factory;
            // A factory is set only when none is already set, and only while the registry instance
            // is fetched; the previous value is then put back.
            DalFactoryProvider.Factory = dalAnterior ?? new DalStandIn.BaseDeDatosAlDia();
            object registro = core.GetType("Reports.ActionRegistry", true).GetMethod("GetInstance").Invoke(null, null);
            DalFactoryProvider.Factory = dalAnterior;
            // The registry's private per-company table is reached by reflection. Key 5701 matches
            // IdEmpresa of the CFE that the DAL returns below, and finally removes it.
            var empresas = (System.Collections.IDictionary)registro.GetType().GetField("_accionesEmpresa", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(registro);
            object acciones = Activator.CreateInstance(core.GetType("Reports.CompanyActions", true));
            // All three triggers get an Anotador, so the list shows exactly which of them ran.
            foreach (var disparador in new[] { "CfeEmitidoRechazadoDgi", "CfeEmitidoAceptadoReceptor", "CfeEmitidoRechazadoReceptor" })
                acciones.GetType().GetProperty(disparador).SetValue(acciones, new Accion { Nombre = disparador, Habilitada = true, AccionImpl = new Anotador(corridas) });
            empresas[5701] = acciones;
            try
            {
                // The signer's OU carries the receiver's RUT, as an answer signed by the receiver
                // would. The DAL answers the listed calls in turn.
                var ex = Leer("ProcessSobreSecondResponse",
                    "<ACKCFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><Caratula>" + Caratula + "<CantenSobre>1</CantenSobre><CantResponden>1</CantResponden>" +
                    "<CantCFEAceptados>1</CantCFEAceptados><CantCFERechazados>0</CantCFERechazados><CantCFCAceptados>0</CantCFCAceptados>" +
                    "<CantCFCObservados>0</CantCFCObservados><CantOtrosRechazados>0</CantOtrosRechazados><Tmst>" + Ahora + "</Tmst></Caratula>" +
                    "<ACKCFE_Det><Nro_ordinal>1</Nro_ordinal><TipoCFE>111</TipoCFE><Serie>A</Serie><NroCFE>15</NroCFE><FechaCFE>2026-12-01</FechaCFE>" +
                    "<Estado>AE</Estado></ACKCFE_Det></ACKCFE>",
                    (xml, dal) => new object[] { sobre, new StringReader(xml), xml, new UcfeSuite.Tests.Ops.SecurityServicesInProcTests.Dal(new Dictionary<string, object>
                    {
                        { "GetTransactionDescriptor", null }, { "SelectCfeEmitidoIdAndOrdinalSobre", new CfeEmitidoIdAndOrdinalSobre { IdCfeEmitido = 15, Ordinal = 1 } },
                        { "GetCfeEmitido", new CfeEmitido { Id = 15, IdEmpresa = 5701, TipoCfe = CfeTypes.EFactura, Serie = "A", Numero = 15 } },
                        { "UpdateEstadoCfeEmitido", null }, { "InsertBitacoraCfeEmitido", 0L }
                    }).GetDalServices(), LogManager.GetLogger("Core") },
                    "CN=Receptor de prueba, OU=UY.219999830019");

                // The run gets past the state update and log entry and stops at the first call the
                // DAL does not answer. By then only the accepted-by-receiver action has run.
                Assert.Equal("CalcularCuantosCfeAnuladosOConRespuestaEnSobre", Assert.IsType<NotSupportedException>(ex).Message);
                Assert.Equal(new[] { "CfeEmitidoAceptadoReceptor" }, corridas);
            }
            finally
            {
                // The company entry is taken back out so that other tests do not see these
                // actions.
                empresas.Remove(5701);
            }
        }

        /// <summary>An action that notes the name it is registered under when it runs.</summary>
        private class Anotador : BelreVex.Cfe.Common.Acciones.IAccionImpl
        {
            private readonly List<string> corridas;

            public Anotador(List<string> corridas) => this.corridas = corridas;

            public bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeEmitido cfe)
            {
                corridas.Add(accion.Nombre);
                return true;
            }

            /// <summary>
            /// Only emitted CFEs are expected here, so the overload for received CFEs throws.
            /// </summary>
            public bool Ejecutar(ITransactionDescriptor td, Accion accion, CfeRecibido cfe) => throw new NotSupportedException();
        }
    }
}
