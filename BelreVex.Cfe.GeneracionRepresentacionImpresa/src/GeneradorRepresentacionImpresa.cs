/*
 * Produces printed forms of a comprobante: PDF bytes, page images, roll text or printer output. It
 * drives ReportGenerator or RollReportGenerator through prepare, generate, combine and finish
 * steps in that order. PDFs are then stamped with translucent red text chosen by the parameters: a
 * missing security code, a test print, a report name containing noelectronico, or the
 * RechazadoPorDgi flag. Generar and GenerarImagen share one timeout flag per instance, which they
 * clear, hand to the generator and check at the end, returning null if Timeout() set it. Imprimir
 * switches the reporte parameter to Copia for a while and restores it in finally.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public class GeneradorRepresentacionImpresa : IGeneradorRepresentacionImpresa
    {
        /// <summary>
        /// Stays null with the parameterless constructor, and is passed as it is to every generator
        /// created here.
        /// </summary>
        private ILogger _logger;

        /// <summary>
        /// One flag per instance, reused by Generar and GenerarImagen; Imprimir creates its own, so
        /// Timeout() does not reach it.
        /// </summary>
        private readonly TimeoutRepresentacionImpresa _timeout = new TimeoutRepresentacionImpresa();

        public GeneradorRepresentacionImpresa() { }

        /// <summary>
        /// Configures the static LogManager for the whole process, not just this instance. It sets
        /// the domain, a log4net factory reading configFile, the LogName global property used in
        /// log output and the renderer, then takes the root logger.
        /// </summary>
        public GeneradorRepresentacionImpresa(string instanceName, string configFile)
        {
            LogManager.Domain = "RenlaNor";
            LogManager.LoggerFactory = new Log4NetLoggerFactory
            {
                ConfigFile = configFile
            };

            // Datos a imprimirse en log4net (sale en los logs)
            log4net.GlobalContext.Properties["LogName"] = instanceName;
            LogManager.Renderer = new Renderer();

            _logger = LogManager.GetLogger("root");
        }

        /// <summary>
        /// Only sets the flag. A running Generar or GenerarImagen sees it through the shared object
        /// and returns null once its steps end, and the next call clears it again.
        /// </summary>
        public void Timeout()
        {
            _timeout.Timeout = true;
        }

        public GeneradorRepresentacionImpresa(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Delegates to a new DailyReportGenerator; no watermark or timeout applies here or in
        /// GenerarRangosReporte.
        /// </summary>
        public byte[] GenerarDetalleTotalesReporte(string reporte)
        {
            var dailyReportGenerator = new DailyReportGenerator();
            return dailyReportGenerator.GenerateTotalsReport(reporte);
        }
        public byte[] GenerarRangosReporte(string reporte)
        {
            var dailyReportGenerator = new DailyReportGenerator();
            return dailyReportGenerator.GenerateRangosReport(reporte);
        }

        public byte[] Generar(ParametrosBaseGenRepImpresa parametrosGeneracion, bool esImpresionDeTest = false)
        {
            // Cleared at the start so that a timeout left over from an earlier call does not
            // cancel this one.
            _timeout.Timeout = false;

            var reportGenerator = new ReportGenerator(_logger);
            reportGenerator.PrepareReport(parametrosGeneracion, _timeout);
            reportGenerator.GenerateInMemoryPDF(_timeout);
            reportGenerator.CombineInMemoryPDF();
            reportGenerator.FinishInMemoryPrint();

            // A timeout signalled during the steps discards the output, even though every step
            // ran.
            if (_timeout.Timeout)
                return null;

            var pdfBytes = reportGenerator.PdfFinal.ToArray();

            // The checks return at the first match, so a missing security code wins over the test
            // and rejection marks. Each stamp is centered at (x, y) in points, rotated 45 degrees.
            if (string.IsNullOrEmpty(parametrosGeneracion.CodigoSeguridad))
            {
                var watermarkedPdf = AddPreliminarWatermark(pdfBytes, "VISTA PRELIMINAR", 300, 400, 45, 48);
                return AddPreliminarWatermark(watermarkedPdf, "SIN VALOR ", 330, 360, 45, 48);
            }

            // Impresión de Comprobantes no electrónicos marcados como recibidos electrónicamente
            if (parametrosGeneracion.Parametros != null && parametrosGeneracion.Parametros["reporte"] != null && parametrosGeneracion.Parametros["reporte"].Contains("noelectronico"))
            {
                // For a report name containing noelectronico, a test print first gets an extra
                // mark, then the received and SIN VALOR marks follow; the rejection mark is not
                // applied in this branch.
                byte[] watermarkedPdf = null;
                if (esImpresionDeTest)
                    watermarkedPdf = AddPreliminarWatermark(pdfBytes, "REPRESENTACIÓN IMPRESA DE PRUEBA ", 275, 425, 45, 24);
                watermarkedPdf = AddPreliminarWatermark(watermarkedPdf == null ? pdfBytes : watermarkedPdf, "COMPROBANTE NO ELECTRÓNICO RECIBIDO", 300, 400, 45, 24);
                return AddPreliminarWatermark(watermarkedPdf, "SIN VALOR ", 335, 380, 45, 24);
            }

            if (esImpresionDeTest)
            {
                var watermarkedPdf = AddPreliminarWatermark(pdfBytes, "REPRESENTACIÓN IMPRESA DE PRUEBA ", 300, 400, 45, 24);
                // The rejection note is added to the SIN VALOR line here instead of being stamped
                // separately.
                return AddPreliminarWatermark(watermarkedPdf, "SIN VALOR " + (parametrosGeneracion.RechazadoPorDgi ? ", RECHAZADO POR DGI" : ""), 330, 380, 45, 24);
            }

            if (parametrosGeneracion.RechazadoPorDgi)
                return AddPreliminarWatermark(pdfBytes, "RECHAZADO POR DGI", 300, 400, 45, 24);

            return pdfBytes;
        }

        /// <summary>
        /// Runs the same preparation but renders images in the given format and resolution; images
        /// get no watermarks, and the result is null on timeout.
        /// </summary>
        public List<byte[]> GenerarImagen(ParametrosBaseGenRepImpresa parametrosGeneracion, string formato, int dpiX, int dpiY, bool impresionDeTest = false)
        {
            _timeout.Timeout = false;

            var reportGenerator = new ReportGenerator(_logger);
            reportGenerator.PrepareReport(parametrosGeneracion, _timeout);
            reportGenerator.GenerateInMemoryImage(formato, dpiX, dpiY, _timeout);
            reportGenerator.FinishInMemoryPrint();

            if (_timeout.Timeout)
                return null;

            return reportGenerator.Images;
        }

        /// <summary>
        /// Roll reports whose name contains EscPos are refused with ApplicationException. The marks
        /// use roll-sized positions at 70 degrees and return at the first match, as in Generar.
        /// </summary>
        public byte[] GenerarPdfRollo(ParametrosBaseGenRepImpresa parametrosGeneracion, bool esImpresionDeTest = false)
        {
            if (parametrosGeneracion.Parametros != null && parametrosGeneracion.Parametros["reporte"] != null && parametrosGeneracion.Parametros["reporte"].Contains("EscPos"))
                throw new ApplicationException("No se puede generar un pdf de un formato ESC/POS");
            var rollReportGenerator = new RollReportGenerator(_logger);

            var roll = rollReportGenerator.GenerateRoll(parametrosGeneracion);

            var pdfBytes = rollReportGenerator.ConvertRollToPdf(roll);

            if (string.IsNullOrEmpty(parametrosGeneracion.CodigoSeguridad))
            {
                var watermarkedPdf = AddPreliminarWatermark(pdfBytes, "VISTA PRELIMINAR", 110, 460, 70, 36);
                return AddPreliminarWatermark(watermarkedPdf, "SIN VALOR", 140, 440, 70, 36);
            }

            if (esImpresionDeTest)
            {
                var watermarkedPdf = AddPreliminarWatermark(pdfBytes, "REPRESENTACIÓN IMPRESA DE PRUEBA", 110, 460, 70, 24);
                return AddPreliminarWatermark(watermarkedPdf, "SIN VALOR", 140, 440, 70, 24);
            }

            if (parametrosGeneracion.RechazadoPorDgi)
            {
                return AddPreliminarWatermark(pdfBytes, "RECHAZADO POR DGI", 110, 350, 70, 24);
            }

            return pdfBytes;
        }

        /// <summary>
        /// Unlike GenerarPdfRollo, the checks here do not return, so marks stack. A test print
        /// without a security code gets the preliminary, test and SIN VALOR marks, plus the
        /// rejection mark when flagged. Zero copies returns before anything is generated.
        /// </summary>
        public void ImprimirPdfRollo(ParametrosBaseGenRepImpresa parametrosGeneracion, string impresora, int copias, bool esImpresionDeTest = false)
        {
            if (parametrosGeneracion.Parametros != null && parametrosGeneracion.Parametros["reporte"] != null && parametrosGeneracion.Parametros["reporte"].Contains("EscPos"))
                throw new ApplicationException("No se puede imprimir un pdf de un formato ESC/POS");
            if (copias == 0)
                return;

            var rollReportGenerator = new RollReportGenerator(_logger);

            var roll = rollReportGenerator.GenerateRoll(parametrosGeneracion);

            var pdfBytes = rollReportGenerator.ConvertRollToPdf(roll);

            if (string.IsNullOrEmpty(parametrosGeneracion.CodigoSeguridad))
            {
                var watermarkedPdf = AddPreliminarWatermark(pdfBytes, "VISTA PRELIMINAR", 110, 460, 70, 36);
                pdfBytes = AddPreliminarWatermark(watermarkedPdf, "SIN VALOR", 140, 440, 70, 36);
            }

            if (esImpresionDeTest)
            {
                var watermarkedPdf = pdfBytes = AddPreliminarWatermark(pdfBytes, "REPRESENTACIÓN IMPRESA DE PRUEBA", 110, 460, 70, 24);
                pdfBytes = AddPreliminarWatermark(watermarkedPdf, "SIN VALOR", 140, 440, 70, 24);
            }

            if (parametrosGeneracion.RechazadoPorDgi)
                pdfBytes = AddPreliminarWatermark(pdfBytes, "RECHAZADO POR DGI", 110, 350, 70, 24);

            Utils.PrintAsyncPdf(impresora, pdfBytes, parametrosGeneracion, copias);
        }

        public string GenerateRollOutConfiguration(ParametrosBaseGenRepImpresa parametrosGeneracion, out ConfigurationReport configurationReport)
        {
            var rollReportGenerator = new RollReportGenerator(_logger);

            return rollReportGenerator.GenerateRollOutConfiguration(parametrosGeneracion, out configurationReport);
        }

        public string GenerarRollo(ParametrosBaseGenRepImpresa parametrosGeneracion)
        {
            var rollReportGenerator = new RollReportGenerator(_logger);

            return rollReportGenerator.GenerateRoll(parametrosGeneracion);
        }


        /// <summary>
        /// Prints copias copies. When a Copia report file exists and more than one copy is wanted,
        /// the first copy comes from the original parameters and the rest from a second generator
        /// prepared with the Copia report. Otherwise one generator prints every copy. Test marks
        /// are stamped only on the PDF printing path.
        /// </summary>
        public void Imprimir(ParametrosBaseGenRepImpresa parametrosGeneracion, string impresora, int copias, bool esImpresionDeTest = false)
        {
            if (copias == 0)
                return;

            var timeout = new TimeoutRepresentacionImpresa();
            var reportGenerator = new ReportGenerator(_logger);
            // The original collection and value are kept so that finally can put them back.
            // NameValueCollection.Add appends to an existing key instead of replacing it, so
            // without the reset the caller's reporte would keep the added Copia value.
            var parametrosOriginales = parametrosGeneracion.Parametros;
            var reporteOriginal = parametrosOriginales != null ? parametrosOriginales["reporte"] : null;

            try
            {
                // This first preparation happens before reporte is changed, so it uses the
                // caller's parameters.
                reportGenerator.PrepareReport(parametrosGeneracion, timeout);
                if (parametrosGeneracion.Parametros == null)
                    parametrosGeneracion.Parametros = new NameValueCollection();
                parametrosGeneracion.Parametros.Add("reporte", "Copia");
                if (File.Exists(reportGenerator.ObtenerNombreReporte(1, 1, parametrosGeneracion.Parametros, false, false)) && copias > 1)
                {
                    reportGenerator.GenerateInMemoryPrintableReport();
                    if (reportGenerator._usePDFPrinting)
                        reportGenerator.CombineInMemoryPDF();
                    else
                        reportGenerator.PrintInMemoryReport(impresora, 1);

                    // The first pass's PDF is copied out because FinishInMemoryPrint is called on
                    // that generator next, and a new generator takes its place.
                    var firstPage = new MemoryStream();
                    reportGenerator.PdfFinal.CopyTo(firstPage);
                    firstPage.Position = 0;

                    reportGenerator.FinishInMemoryPrint();
                    reportGenerator = new ReportGenerator(_logger);
                    // Prepared after the change, so this generator sees reporte with Copia added.
                    reportGenerator.PrepareReport(parametrosGeneracion, timeout);

                    reportGenerator.GenerateInMemoryPrintableReport();

                    if (reportGenerator._usePDFPrinting)
                    {
                        reportGenerator.CombineInMemoryPDF();
                        var multipleCopies = new MemoryStream();
                        reportGenerator.PdfFinal.CopyTo(multipleCopies);
                        multipleCopies.Position = 0;
                        reportGenerator.PdfFinal.Position = 0;

                        // One rendered copy is already in PdfFinal, so the loop adds copias − 2
                        // more from the saved multipleCopies stream, rewinding it each time. For
                        // example, copias = 4 runs the loop twice, and adding firstPage afterwards
                        // brings the combined inputs to four.
                        for (var i = 0; i < (copias - 2); i++)
                        {
                            var copy = new MemoryStream();
                            multipleCopies.CopyTo(copy);
                            copy.Position = 0;
                            multipleCopies.Position = 0;
                            reportGenerator.CombineInMemoryMultipleCopies(copy, reportGenerator.PdfFinal);
                        }


                        multipleCopies.Close();
                        multipleCopies.Dispose();

                        reportGenerator.CombineInMemoryMultipleCopies(firstPage, reportGenerator.PdfFinal);
                        if (esImpresionDeTest)
                        {
                            reportGenerator.PdfFinal.Close();
                            reportGenerator.PdfFinal.Dispose();

                            // Closing PdfFinal first does not lose its bytes, since
                            // MemoryStream.ToArray still works on a closed stream.
                            reportGenerator.PdfFinal = new MemoryStream(AddPreliminarWatermark(reportGenerator.PdfFinal.ToArray(), "REPRESENTACIÓN IMPRESA DE PRUEBA", 300, 400, 45, 24));
                            reportGenerator.PdfFinal = new MemoryStream(AddPreliminarWatermark(reportGenerator.PdfFinal.ToArray(), "SIN VALOR ", 330, 380, 45, 24));
                        }
                        reportGenerator.PrintInMemoryReport(impresora, 1);
                    }
                    else
                    {
                        // Without PDF printing, the Copia report is printed copias − 1 times,
                        // after the first copy was printed earlier with a count of 1.
                        reportGenerator.PrintInMemoryReport(impresora, copias - 1);
                    }
                }
                else
                {
                    // Single-generator path, taken when there is no Copia report file or only one
                    // copy is wanted.
                    reportGenerator.GenerateInMemoryPrintableReport();
                    if (reportGenerator._usePDFPrinting)
                    {
                        reportGenerator.CombineInMemoryPDF();
                        if (esImpresionDeTest)
                        {
                            reportGenerator.PdfFinal.Close();
                            reportGenerator.PdfFinal.Dispose();

                            reportGenerator.PdfFinal = new MemoryStream(AddPreliminarWatermark(reportGenerator.PdfFinal.ToArray(), "REPRESENTACIÓN IMPRESA DE PRUEBA", 300, 400, 45, 24));
                            reportGenerator.PdfFinal = new MemoryStream(AddPreliminarWatermark(reportGenerator.PdfFinal.ToArray(), "SIN VALOR ", 330, 380, 45, 24));
                        }
                    }
                    reportGenerator.PrintInMemoryReport(impresora, copias);
                }
            }
            finally
            {
                // Puts back the caller's reporte value, or removes the key if it was absent. A
                // collection created above for a null Parametros is dropped by resetting
                // Parametros to null.
                if (parametrosOriginales != null)
                {
                    if (reporteOriginal == null)
                        parametrosOriginales.Remove("reporte");
                    else
                        parametrosOriginales.Set("reporte", reporteOriginal);
                }
                parametrosGeneracion.Parametros = parametrosOriginales;

                // Runs for the generator in use at the end, which in the copy path is the second
                // one.
                reportGenerator.FinishInMemoryPrint();
            }
        }

        // Agrega una marca de agua de texto a cada página del PDF y lo retorna como un arreglo de bytes.
        //<param name="buf">El PDF original</param>
        //<param name="x">La ubicación del eje X para la marca de agua en puntos (1/72 de pulgada), origen en inferior izquierda.</param>
        //<param name="y">La ubicación del eje Y para la marca de agua en puntos (1/72 de pulgada), origen en inferior izquierda.</param>
        //<param name="rotation">La rotación de la marca de agua expresada en grados.</param>
        //<param name="size">Tamaño de la fuente</param>
        //<returns>Un arreglo de bytes que contiene el PDF con la marca de agua.</returns>
        private static byte[] AddPreliminarWatermark(byte[] buf, string text, int x, int y, int rotation, int size)
        {
            // Crear buffer para salida
            var reader = new PdfReader(buf);
            // Output goes to its own stream, and the input buffer is only read.
            var outMemory = new MemoryStream();
            var stamper = new PdfStamper(reader, outMemory);

            // Keeps outMemory open when the stamper closes, so its bytes can still be read below.
            stamper.Writer.CloseStream = false;

            var pageCount = reader.NumberOfPages;
            // iTextSharp numbers pages from 1, hence the inclusive loop up to pageCount.
            for (var x1 = 1; x1 <= pageCount; x1++)
            {
                // Crear transformación
                var gstate = new PdfGState
                {
                    FillOpacity = 0.3f,
                    StrokeOpacity = 0.3f
                };

                // Parámetros de marca de agua
                var cb = stamper.GetOverContent(x1);
                // A new graphics state on each page sets fill and stroke opacity to 0.3, so the
                // page content shows through the text.
                cb.SetGState(gstate);
                // Centers the bold red Helvetica text on (x, y) and rotates it about that point by
                // the given number of degrees.
                ColumnText.ShowTextAligned(cb, Element.ALIGN_CENTER,
                    new Phrase(text,
                    new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), size, Font.BOLD, BaseColor.Red)),
                    x, y, rotation);
            }

            // Escribir buffer resultante
            stamper.Close();
            reader.Close();

            // After Close the position sits at the end of the written PDF, so it gives the output
            // length.
            buf = new byte[outMemory.Position];
            outMemory.Position = 0;
            outMemory.Read(buf, 0, buf.Length);
            outMemory.Close();
            outMemory.Dispose();
            return buf;
        }
        /// <summary>
        /// Delegates to a new CfeReportGenerator; no watermark or timeout applies.
        /// </summary>
        public byte[] GenerarReporteTotalesCfePorFechaComprobante(List<CfeEmitidoTotalesFechaComprobante> reporteTotalesCfe, bool detallado, DateTime fechaFrom, DateTime fechaTo)
        {
            var cfeReportGenerator = new CfeReportGenerator();
            return cfeReportGenerator.GenerarReporteTotalesCfePorFechaComprobante(reporteTotalesCfe, detallado, fechaFrom, fechaTo);
        }
    }
}
