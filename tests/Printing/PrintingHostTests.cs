/*
 * Runs the printing host as a separate process under mono and checks what it produces through its
 * client. PrintingHostFixture copies the shipped templates into a fresh temporary folder and
 * starts the host there. It waits for the host's started line on standard output, and on disposal
 * stops the host with an empty input line. All tests of the class share that one host on a fixed
 * endpoint. They build CFE XML and parameters, call the client, and read the results as PDF
 * content streams or as the bytes the host writes under RawPrinter. Polling loops wait for output
 * the host writes later.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using iTextSharp.text.pdf;
using RenlaNor.Client.Common;
using Xunit;

namespace UcfeSuite.Tests.Printing
{
    /// <summary>
    /// Runs PrintingHost.exe from a terminal (interactive mode) in a scratch folder holding the
    /// shipped RepImpresas, as its user starts it, and talks to it through PrintingServiceClient.
    /// </summary>
    public sealed class PrintingHostFixture : IDisposable
    {
        /// <summary>
        /// The client in PrintingHostTests targets this address.
        /// Start_ThatFails_IsNotReportedAsStarted expects a second RenlaNor host to fail because
        /// this fixture's host already holds it.
        /// </summary>
        public const string EndPoint = "http://localhost:23457/RenlaNor";
        /// <summary>
        /// A GUID in "N" format (32 hex digits) gives each fixture its own folder, which Dispose
        /// deletes.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "printing-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Process _host;
        private readonly StringBuilder _salida = new StringBuilder();

        public PrintingHostFixture()
        {
            // The host runs with this folder as its working directory, so it reads the template
            // copies here. Tests can add templates to the copy without touching the build output.
            Directory.CreateDirectory(Carpeta);
            var bin = Path.GetDirectoryName(HostExe);
            foreach (var archivo in Directory.GetFiles(Path.Combine(bin, "RepImpresas")))
            {
                Directory.CreateDirectory(Path.Combine(Carpeta, "RepImpresas"));
                File.Copy(archivo, Path.Combine(Carpeta, "RepImpresas", Path.GetFileName(archivo)));
            }
            // The host is started before the output handler is attached. No line is lost, because
            // lines are only read once BeginOutputReadLine is called.
            _host = Start("--instanceName=RenlaNor");
            var iniciado = new ManualResetEvent(false);
            _host.OutputDataReceived += (s, e) =>
            {
                // Output arrives on a background thread while Salida may be read from the test
                // thread, hence the lock.
                lock (_salida) _salida.AppendLine(e.Data);
                // Only the host's "Servicio iniciado" line releases the constructor.
                if (e.Data != null && e.Data.Contains("Servicio iniciado")) iniciado.Set();
            };
            _host.BeginOutputReadLine();
            // Waits up to 60 seconds; on failure, the message carries everything the host printed.
            Assert.True(iniciado.WaitOne(60000), "PrintingHost did not start: " + Salida);
        }

        public static string HostExe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintingHost.exe");

        public string Salida
        {
            get { lock (_salida) return _salida.ToString(); }
        }

        public Process Start(string args)
        {
            // The executable path is quoted inside the mono arguments. Standard input is
            // redirected so a newline can be sent, and standard output is redirected so it can be
            // read.
            return Process.Start(new ProcessStartInfo("mono", "\"" + HostExe + "\" " + args)
            {
                WorkingDirectory = Carpeta,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
        }

        public void Dispose()
        {
            // An empty line on standard input asks the interactive host to stop; it is killed if
            // it has not exited after 30 seconds.
            _host.StandardInput.WriteLine();
            if (!_host.WaitForExit(30000)) _host.Kill();
            // Recursive delete, so templates and printer files written by tests go too.
            Directory.Delete(Carpeta, true);
        }
    }

    public class PrintingHostTests : IClassFixture<PrintingHostFixture>
    {
        private readonly PrintingHostFixture _fixture;
        /// <summary>
        /// Each test instance builds its own client on the fixture's endpoint.
        /// </summary>
        private readonly PrintingServiceClient _client = new PrintingServiceClient(new[] { PrintingHostFixture.EndPoint });

        public PrintingHostTests(PrintingHostFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// A signed e-Ticket of one line: 100 plus 22 of VAT.
        /// </summary>
        public static string Cfe(string nombreItem = "Cafe molido")
        {
            // nombreItem is concatenated into the XML as is, so markup or character references in
            // it reach the host unchanged.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<CFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><eTck>" +
                "<TmstFirma>2026-12-01T10:00:00-03:00</TmstFirma><Encabezado>" +
                "<IdDoc><TipoCFE>101</TipoCFE><Serie>A</Serie><Nro>1234</Nro><FchEmis>2026-12-01</FchEmis><FmaPago>1</FmaPago></IdDoc>" +
                "<Emisor><RUCEmisor>210000000017</RUCEmisor><RznSoc>Almacen La Prueba SA</RznSoc><CdgDGISucur>1</CdgDGISucur><DomFiscal>Rambla 1234</DomFiscal><Ciudad>Montevideo</Ciudad><Departamento>Montevideo</Departamento></Emisor>" +
                "<Totales><TpoMoneda>UYU</TpoMoneda><MntNetoIVATasaBasica>100.00</MntNetoIVATasaBasica><IVATasaMin>10</IVATasaMin><IVATasaBasica>22</IVATasaBasica><MntIVATasaBasica>22.00</MntIVATasaBasica><MntTotal>122.00</MntTotal><CantLinDet>1</CantLinDet><MntPagar>122.00</MntPagar></Totales>" +
                "</Encabezado><Detalle><Item><NroLinDet>1</NroLinDet><IndFact>3</IndFact><NomItem>" + nombreItem + "</NomItem><Cantidad>1</Cantidad><UniMed>kg</UniMed><PrecioUnitario>100</PrecioUnitario><MontoItem>100</MontoItem></Item></Detalle>" +
                "<CAEData><CAE_ID>90110000001</CAE_ID><DNro>1</DNro><HNro>10000</HNro><FecVenc>2027-12-31</FecVenc></CAEData></eTck>" +
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo><Reference><DigestValue>q1w2e3r4t5y6u7i8o9p0==</DigestValue></Reference></SignedInfo></Signature></CFE>";
        }

        /// <summary>
        /// The e-Ticket as a USD e-Factura 111 to a company.
        /// </summary>
        private static string Factura()
        {
            // "eTck>" matches both the opening and closing root tags. ">101<" is the TipoCFE
            // value. The Receptor block is inserted before Totales, and the currency becomes USD
            // with exchange rate 40.
            return Cfe("Taladro").Replace("eTck>", "eFact>").Replace(">101<", ">111<").Replace("<Totales><TpoMoneda>UYU</TpoMoneda>",
                "<Receptor><TipoDocRecep>2</TipoDocRecep><CodPaisRecep>UY</CodPaisRecep><DocRecep>211111110018</DocRecep><RznSocRecep>Ferreteria El Cliente SRL</RznSocRecep></Receptor><Totales><TpoMoneda>USD</TpoMoneda><TpoCambio>40</TpoCambio>");
        }

        private static ParametrosBaseGenRepImpresa Parametros(string reporte = null, string codigoSeguridad = "Ab12Cd", string xml = null)
        {
            // With no reporte, Parametros is null and the host picks its default layout. Otherwise
            // the "reporte" entry names the template, such as "Rollo" or "EscPos".
            return new ParametrosBaseGenRepImpresa
            {
                Xml = xml ?? Cfe(),
                CodigoSeguridad = codigoSeguridad,
                FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                ResolucionDgi = "Res. 123/2026",
                SitioPublicacion = "www.laprueba.com.uy",
                UrlPublicacionCfeDgi = "www.efactura.dgi.gub.uy",
                Parametros = reporte == null ? null : new NameValueCollection { { "reporte", reporte } }
            };
        }

        /// <summary>
        /// Reads each page's raw content stream, not extracted text, decoded as Windows-1252.
        /// Asserts therefore match strings only as they are written in those streams. Pages are
        /// numbered from 1.
        /// </summary>
        private static string TextoPdf(byte[] pdf)
        {
            var reader = new PdfReader(pdf);
            var texto = new StringBuilder();
            for (var i = 1; i <= reader.NumberOfPages; i++)
                texto.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(i)));
            return texto.ToString();
        }

        /// <summary>
        /// The host writes what it prints into RawPrinter/&lt;printer&gt;.prn in the fixture
        /// folder.
        /// </summary>
        private string Impreso(string impresora)
        {
            var archivo = Path.Combine(_fixture.Carpeta, "RawPrinter", impresora + ".prn");
            // Polls up to 100 times at 200 ms, about 20 seconds, for the file to appear.
            for (var i = 0; i < 100 && !File.Exists(archivo); i++) Thread.Sleep(200);
            // ISO-8859-1 maps every byte to one char, so control bytes can be matched in the
            // string. An empty string means nothing was printed.
            return File.Exists(archivo) ? Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(archivo)) : "";
        }

        [Fact]
        public void Usage_IsPrinted()
        {
            var p = _fixture.Start("/?");
            // Reads all output before WaitForExit, so a full pipe cannot block the process.
            var salida = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Contains("--instanceName=", salida);
            Assert.Contains("--install=", salida);
        }

        [Fact]
        public void Start_ThatFails_IsNotReportedAsStarted()
        {
            // An instance with no settings, and a second start on the address the fixture's host holds.
            foreach (var instancia in new[] { "SinConfigurar", "RenlaNor" })
            {
                var p = _fixture.Start("--instanceName=" + instancia);
                // The empty line answers the console's wait, so a host that did start would also
                // stop and the read can finish.
                p.StandardInput.WriteLine();
                var salida = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Contains("Error en la consola: ", salida);
                Assert.DoesNotContain("Servicio iniciado", salida);
                // A failed start must end with a non-zero exit code, besides the error text.
                Assert.NotEqual(0, p.ExitCode);
            }
        }

        [Fact]
        public void Generar_RendersHeaderAndTotalsToPdf()
        {
            var texto = TextoPdf(_client.Generar(Parametros()));

            Assert.Contains("Almacen La Prueba SA", texto);
            Assert.Contains("210000000017", texto);
            // The totals of the sample, 100 plus 22 of VAT, show as 122.
            Assert.Contains("MntTotal: 122", texto);
            Assert.Contains("MntPagar: 122", texto);
            // A security code is present, so there is no preliminary mark.
            Assert.DoesNotContain("VISTA PRELIMINAR", texto);
        }

        [Fact]
        public void Generar_CfeNotReadableDirectly_IsReadAfterRepair()
        {
            // "&#x1;" refers to a control character that XML 1.0 does not allow. The host must
            // still render the CFE, reading it after repairing it.
            var texto = TextoPdf(_client.Generar(Parametros(xml: Cfe("Cafe&#x1; molido"))));

            Assert.Contains("Almacen La Prueba SA", texto);
        }

        [Fact]
        public void EFactura_GivesItsA4RollAndTicketLayouts()
        {
            // The default layout of the e-Factura shows the receiver's name and document type.
            var a4 = TextoPdf(_client.Generar(Parametros(xml: Factura())));
            Assert.Contains("RznSocRecep: Ferreteria El Cliente SRL", a4);
            Assert.Contains("TipoDocRecep: RUC", a4);
            Assert.Contains("RUT receptor 211111110018 Ferreteria El Cliente SRL", TextoPdf(_client.Generar(Parametros("Rollo", xml: Factura()))));
            // GenerarRollo returns text, not PDF, so it is searched as returned.
            Assert.Contains("111^e-Factura A 1234", _client.GenerarRollo(Parametros(xml: Factura())));
            Assert.Contains("111^e-Ticket A 1234", _client.GenerarRollo(Parametros()));

            // The same invoice printed through the EscPos template shows the total in its USD
            // currency.
            _client.Imprimir(Parametros("EscPos", xml: Factura()), "Caja3", 1);
            Assert.Contains("TOTAL USD 122,00", Impreso("Caja3"));
        }

        [Fact]
        public void GenerarImagen_GivesOnePngPerPage()
        {
            // A one-page CFE at 96 by 96 dpi gives exactly one image.
            var imagenes = _client.GenerarImagen(Parametros(), "Png", 96, 96);

            Assert.Single(imagenes);
            // The first four bytes are the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, imagenes[0].Take(4).ToArray());
        }

        [Fact]
        public void Generar_WithoutSecurityCode_IsMarkedPreliminary()
        {
            // Without a security code, the host marks the output as preliminary and without value.
            var texto = TextoPdf(_client.Generar(Parametros(codigoSeguridad: null)));

            Assert.Contains("VISTA PRELIMINAR", texto);
            Assert.Contains("SIN VALOR", texto);
        }

        [Fact]
        public void Generar_Rollo_RendersRollTemplateToPdf()
        {
            var texto = TextoPdf(_client.Generar(Parametros("Rollo")));

            Assert.Contains("Almacen La Prueba SA", texto);
            // The roll template writes amounts with a decimal comma.
            Assert.Contains("TOTAL UYU 122,00", texto);
        }

        [Fact]
        public void DailyReports_RenderRangesAndTotals()
        {
            // A daily report of two e-Tickets using series A numbers 1234 to 1235, with an empty
            // amounts array.
            var reporte = new ReporteDefType
            {
                Caratula = new ReporteDefTypeCaratula { RUCEmisor = "210000000017", FechaResumen = new DateTime(2026, 12, 1), SecEnvio = "7", CantComprobantes = "2" },
                Rsmn_Tck = new ReporteDefTypeRsmn_Tck
                {
                    TipoComp = ReporteDefTypeRsmn_TckTipoComp.Item101,
                    RsmnData = new RsmnData { CantDocsEmi = "2", Montos = new Montos_FyTMnts_FyT_Item[0], RngDocsUtil = new[] { new RngDocsUtilRDU_Item { Serie = "A", NroDesde = "1234", NroHasta = "1235" } } }
                }
            };
            var xml = new StringWriter();
            // Serialized with XmlSerializer; the same XML feeds both the ranges and the totals
            // reports.
            new XmlSerializer(typeof(ReporteDefType)).Serialize(xml, reporte);

            var rangos = TextoPdf(_client.GenerarReporteRangos(xml.ToString()));
            var totales = TextoPdf(_client.GenerarReporteTotales(xml.ToString()));

            Assert.Contains("RESUMEN DE RANGOS DE REPORTE DIARIO", rangos);
            Assert.Contains("210000000017", rangos);
            Assert.Contains("E-TICKET UTILIZADOS", rangos);
            Assert.Contains("RESUMEN DE TOTALES DE REPORTE DIARIO", totales);
            Assert.Contains("(E-TICKET)", totales);
        }

        [Fact]
        public void GenerarReporteTotalesCfePorFechaComprobante_RendersTotals()
        {
            var filas = new List<CfeEmitidoTotalesFechaComprobante>
            {
                new CfeEmitidoTotalesFechaComprobante { TipoMoneda = "UYU", Year = 2026, Mes = 12, Dia = 1, TipoCfe = CfeTypes.ETicket, Cantidad = 2, MontoNetoIvaTasaBasica = 200, TotalIvaTasaBasica = 44, MontoTotal = 244, MontoTotalAPagar = 244 }
            };

            // One row of two e-Tickets totalling 244, on a single day of the requested range.
            var texto = TextoPdf(_client.GenerarReporteTotalesCfePorFechaComprobante(filas, true, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31)));

            Assert.Contains("REPORTE DETALLADO DE TOTALES POR FECHA DE COMPROBANTE", texto);
            Assert.Contains("244", texto);
        }

        [Fact]
        public void Generar_RollPdf_OfEscPosFormat_IsRefused()
        {
            // ThrowsAny also accepts FaultException subclasses. The EscPos template has no PDF
            // form, so the host refuses it with a message naming ESC/POS.
            var e = Assert.ThrowsAny<FaultException>(() => _client.Generar(Parametros("EscPos")));
            Assert.Contains("ESC/POS", e.Message);
        }

        [Fact]
        public void Imprimir_EscPos_SendsTicketToPrinter()
        {
            // A 40 by 20 bitmap saved as JPEG serves as the logo for the emitter's RUT.
            var logo = new MemoryStream();
            using (var bmp = new System.Drawing.Bitmap(40, 20))
                bmp.Save(logo, System.Drawing.Imaging.ImageFormat.Jpeg);
            _client.GuardarLogo(Convert.ToBase64String(logo.ToArray()), "210000000017");
            _client.Imprimir(Parametros("EscPos"), "Caja1", 1);
            // The logo is removed right after printing, since the same host serves every test of
            // the class.
            _client.EliminarLogo("210000000017");

            var ticket = Impreso("Caja1");
            // The ticket starts with ESC @, the ESC/POS printer initialisation.
            Assert.StartsWith("\x1B@", ticket);
            Assert.Contains("Almacen La Prueba SA", ticket);
            Assert.Contains("Cafe molido", ticket);
            Assert.Contains("TOTAL", ticket);
            Assert.Contains("122,00", ticket);
            // GS V is the ESC/POS paper cut.
            Assert.Contains("\x1DV\x01", ticket);
            // ESC * is the ESC/POS bit-image command that carries the logo.
            Assert.Contains("\x1B*\x21", ticket);
            Assert.Contains("\xFF\xFF\xFF", ticket);
            Assert.DoesNotContain("|\n", ticket);
        }

        [Fact]
        public void Imprimir_EscPos_PrintsSeparatorLineAndSlicedField()
        {
            // Written into the host's template folder, this three-row template is picked up by the
            // "SepEscPos" name passed below. The middle row, code 9111 with no text, is the
            // separator. The third row slices RUCEmisor.
            File.WriteAllText(Path.Combine(_fixture.Carpeta, "RepImpresas", "ReporteTckSepEscPos.tml"),
                "1111|^<%=RznSoc%>\n9111|^\n1111|^RUT <%=RUCEmisor{\\18-4\\}%>\n");
            _client.Imprimir(Parametros("SepEscPos"), "Caja9", 1);

            var ticket = Impreso("Caja9");
            // The separator becomes 226 copies of one byte, framed by ESC t switches to code table
            // 0 and back to 16.
            Assert.Contains("\x1Bt\x00" + new string('\xCD', 226) + "\x1Bt\x10", ticket);
            // The slice of 210000000017 keeps its last four digits, 0017.
            Assert.Contains("RUT 0017", ticket);
        }

        [Fact]
        public void Imprimir_Pdf_GoesThroughSpoolToPrinter()
        {
            // Two copies of the PDF, which the spool passes on to the printer.
            _client.Imprimir(Parametros(), "Laser", 2);

            var impreso = Impreso("Laser");
            // The file can appear before the second copy lands, so it is re-read for up to 50 more
            // polls. Two copies split on "%PDF-" into three parts, the first of them empty.
            for (var i = 0; i < 50 && impreso.Split(new[] { "%PDF-" }, StringSplitOptions.None).Length < 3; i++)
            {
                Thread.Sleep(200);
                impreso = Impreso("Laser");
            }
            Assert.Equal(3, impreso.Split(new[] { "%PDF-" }, StringSplitOptions.None).Length);
            // The text before the last "%PDF-" is the first copy. Encoding it back with ISO-8859-1
            // restores its exact bytes for the PDF reader.
            Assert.Contains("Almacen La Prueba SA", TextoPdf(Encoding.GetEncoding(28591).GetBytes(impreso.Substring(0, impreso.LastIndexOf("%PDF-")))));
        }

        [Fact]
        public void Spool_PrintJobOfClient_IsPrinted()
        {
            // The client is built on a spool folder path instead of the endpoint, so the job goes
            // through files that the host picks up.
            var spool = Path.Combine(_fixture.Carpeta, "Spool", "RenlaNor");
            new PrintingServiceClient(spool).EnviarAlSpoolDeImpresión(Parametros("EscPos"), "Caja2", 2);

            var ticket = Impreso("Caja2");
            for (var i = 0; i < 50 && ticket.Split(new[] { "TOTAL" }, StringSplitOptions.None).Length < 3; i++)
            {
                Thread.Sleep(200);
                ticket = Impreso("Caja2");
            }
            // Two copies put "TOTAL" twice in the file, which splits it into three parts.
            Assert.Equal(3, ticket.Split(new[] { "TOTAL" }, StringSplitOptions.None).Length);
            // Once the jobs are printed, the spool's Print folder is left empty.
            Assert.Empty(Directory.GetFiles(Path.Combine(spool, "Print")));
        }

        [Fact]
        public void CargarRepresentacionImpresa_ValidatesRdlcAndKeepsIt()
        {
            const string rut = "219999990012";
            // A RUT with no uploads answers "S,S"; after a valid upload, the answer becomes "N,S".
            Assert.Equal("S,S", _client.TieneRepresentacionPersonalizada(rut));

            // A non-null answer is the rejection of an rdlc that is not a valid report, and
            // nothing is kept for the RUT.
            Assert.NotNull(_client.CargarRepresentacionImpresa(rut, Zip("ReporteTck.rdlc", "<Informe/>")));
            Assert.Null(_client.RepresentacionesPersonalizadas(rut));

            var rdlc = File.ReadAllText(Path.Combine(_fixture.Carpeta, "RepImpresas", "ReporteTck.rdlc"));
            // The shipped template is a valid report, so the upload answers null and the file is
            // listed for the RUT.
            Assert.Null(_client.CargarRepresentacionImpresa(rut, Zip("ReporteTck.rdlc", rdlc)));
            Assert.Equal("ReporteTck.rdlc", _client.RepresentacionesPersonalizadas(rut));
            Assert.Equal("N,S", _client.TieneRepresentacionPersonalizada(rut));
        }

        private static byte[] Zip(string nombre, string contenido)
        {
            var ms = new MemoryStream();
            // leaveOpen true keeps the MemoryStream usable after the archive is disposed. The
            // archive finishes writing on disposal, so ToArray runs only after both using blocks
            // end.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var w = new StreamWriter(zip.CreateEntry(nombre).Open()))
                w.Write(contenido);
            return ms.ToArray();
        }
    }
}
