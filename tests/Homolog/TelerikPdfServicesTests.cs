/*
 * Checks PDF generation for a CFE against a temporary printing folder. The template is picked from
 * the folder by file name and the CFE's data is bound into the PDF, and the tests also cover a
 * missing template and a timeout. Each test gets a fresh folder holding a Colores subfolder: it is
 * made in the constructor and removed in Dispose. A test writes its template files into the folder
 * and calls GenerateReport with fixed parameters and a CFE deserialized from shared XML. It then
 * searches the PDF's raw page content for the expected strings.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.GeneracionRepresentacionImpresa;
using iTextSharp.text.pdf;
using Trx.Logging;
using UcfeSuite.Tests.Printing;
using Xunit;

namespace UcfeSuite.Tests.Homolog
{
    /// <summary>
    /// TelerikPdfServices: the CFE's template is found in the printing folder, the issuer's
    /// header colours are applied and the CFE's data is bound into the PDF.
    /// </summary>
    public class TelerikPdfServicesTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix gives each test its own folder, because xUnit builds a new instance of
        /// the class for every test, so templates written by one test are never seen by another.
        /// </summary>
        private readonly string _carpeta = Path.Combine(Path.GetTempPath(), "telerik-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A minimal report definition: a table-header style rule, a text box whose value
        /// "Comprobante" is the string the tests look for, and an empty table named tablaDetalles;
        /// tests replace that text box value to tell two templates apart.
        /// </summary>
        private const string Plantilla =
            "<Report Name=\"eTicket\" xmlns=\"http://schemas.telerik.com/reporting/2012/3.1\">" +
            "<StyleSheet><StyleRule><Style /><Selectors><StyleSelector Type=\"Table\" StyleName=\"Default.TableHeader\" /></Selectors></StyleRule></StyleSheet>" +
            "<Items><DetailSection Name=\"detalle\"><Items><TextBox Name=\"titulo\" Value=\"Comprobante\" /><Table Name=\"tablaDetalles\" /></Items></DetailSection></Items>" +
            "</Report>";

        public TelerikPdfServicesTests()
        {
            // Colores must exist before a test runs, since tests write the issuer's header colour
            // file into it by name.
            Directory.CreateDirectory(Path.Combine(_carpeta, "Colores"));
        }

        public void Dispose()
        {
            // The recursive delete also removes every template and subfolder a test wrote.
            Directory.Delete(_carpeta, true);
        }

        private static CFE Cfe()
        {
            // The XML comes from PrintingHostTests.Cfe with the item name passed in, and the
            // XmlSerializer turns it into the CFE object that GenerateReport binds.
            using (var reader = new StringReader(PrintingHostTests.Cfe("Yerba suave")))
                return (CFE)new XmlSerializer(typeof(CFE)).Deserialize(reader);
        }

        private ParametrosBaseGenRepImpresa Parametros()
        {
            // RepImpresasDirectory makes template lookup happen in this test's folder;
            // ResolucionDgi is what later appears as the "ResNro:" text, and the empty Parametros
            // collection asks for no template variant.
            return new ParametrosBaseGenRepImpresa
            {
                RepImpresasDirectory = _carpeta,
                ResolucionDgi = "Res. 123/2026",
                SitioPublicacion = "www.laprueba.com.uy",
                Parametros = new System.Collections.Specialized.NameValueCollection()
            };
        }

        private static string TextoPdf(byte[] pdf)
        {
            // The text is not extracted by layout; the raw content stream of each page is decoded
            // as Windows-1252, so assertions only find strings written as literal runs in the page
            // content.
            var reader = new PdfReader(pdf);
            var texto = new StringBuilder();
            // iTextSharp numbers pages from 1, hence the inclusive upper bound.
            for (var i = 1; i <= reader.NumberOfPages; i++)
                texto.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(i)));
            return texto.ToString();
        }

        [Fact]
        public void GeneraElPdfDelCfeConLaPlantillaDeSuTipo()
        {
            // A template whose file name contains the CFE's type 101, so it matches the
            // deserialized CFE.
            File.WriteAllText(Path.Combine(_carpeta, "101-131.trdx"), Plantilla);
            // The colour file is named by the issuer's RUC and holds the header colour to apply.
            File.WriteAllText(Path.Combine(_carpeta, "Colores", "210000000017"), "#003366");

            // GenerateReport returns the PDF as bytes, which TextoPdf reads back.
            var pdf = new TelerikPdfServices(new Log4NetLoggerFactory().GetLogger("homolog")).GenerateReport(Parametros(), new TimeoutRepresentacionImpresa(), Cfe());

            var texto = TextoPdf(pdf);
            Assert.Contains("Comprobante", texto);
            // Each bound value shows as "field: value", so these checks prove issuer, total,
            // resolution and item data reached the PDF.
            Assert.Contains("RznSoc: Almacen La Prueba SA", texto);
            Assert.Contains("MntPagar: 122", texto);
            Assert.Contains("ResNro: Res. 123/2026", texto);
            Assert.Contains("NomItem: Yerba suave", texto);
        }

        [Fact]
        public void SinVarianteUsaLaPlantillaComunAunqueModificadasSoloTengaUnaVariante()
        {
            File.WriteAllText(Path.Combine(_carpeta, "101-131.trdx"), Plantilla);
            Directory.CreateDirectory(Path.Combine(_carpeta, "Modificadas"));
            // The only template under Modificadas is an _A4 variant with a different title; with
            // no variant asked for, the common template must still be chosen.
            File.WriteAllText(Path.Combine(_carpeta, "Modificadas", "101-131_A4.trdx"), Plantilla.Replace("Value=\"Comprobante\"", "Value=\"Variante A4\""));

            var texto = TextoPdf(new TelerikPdfServices(new Log4NetLoggerFactory().GetLogger("homolog")).GenerateReport(Parametros(), new TimeoutRepresentacionImpresa(), Cfe()));

            Assert.Contains("Comprobante", texto);
            Assert.DoesNotContain("Variante A4", texto);
        }

        [Fact]
        public void SinPlantillaDelTipoFallaNombrandoTipoYRuc()
        {
            // Only a template for other types exists, so lookup for type 101 finds nothing.
            File.WriteAllText(Path.Combine(_carpeta, "111-112.trdx"), Plantilla);

            // Assert.Throws matches the exact type, so the failure must be a plain Exception,
            // whose message names both type and RUC.
            var ex = Assert.Throws<Exception>(() => new TelerikPdfServices(new Log4NetLoggerFactory().GetLogger("homolog")).GenerateReport(Parametros(), new TimeoutRepresentacionImpresa(), Cfe()));

            Assert.Contains("tipo de CFE 101 del RUC 210000000017", ex.Message);
        }

        [Fact]
        public void ConTimeoutDevuelveNull()
        {
            // Here the template name is just the type, and with Timeout set GenerateReport returns
            // null instead of a PDF.
            File.WriteAllText(Path.Combine(_carpeta, "101.trdx"), Plantilla);

            Assert.Null(new TelerikPdfServices(new Log4NetLoggerFactory().GetLogger("homolog")).GenerateReport(Parametros(), new TimeoutRepresentacionImpresa { Timeout = true }, Cfe()));
        }
    }
}
