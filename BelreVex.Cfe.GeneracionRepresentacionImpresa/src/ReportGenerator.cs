using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Reporting.WinForms;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// A4 representation of a CFE: fills the Info data set from the CFE and renders it with the
    /// RDLC layout of its type, one report per page of detail lines, and joins the pages into one
    /// PDF (PdfFinal) or a list of images. Layouts are looked up like the roll templates: the
    /// issuer's folder, then its Modificadas folder, then the common folder.
    /// </summary>
    public class ReportGenerator
    {
        public static string _carpetaModificadas = "Modificadas";

        private readonly ILogger _logger;
        private readonly List<MemoryStream> _paginas = new List<MemoryStream>();
        private ParametrosBaseGenRepImpresa _pms;
        private Info _info;
        private ConfigurationReport _configurationReport;
        private string _carpetaReportes;
        private string _reporte;
        private string _tipoCfe;
        private bool _cobranza;

        public bool _usePDFPrinting;

        public ReportGenerator(ILogger logger)
        {
            _logger = logger;
        }

        public MemoryStream PdfFinal { get; set; }

        public List<byte[]> Images { get; private set; }

        public void PrepareReport(ParametrosBaseGenRepImpresa pms, TimeoutRepresentacionImpresa timeout)
        {
            _pms = pms;
            _info = new Info();
            var serializer = new XmlSerializer(typeof(Common.Xml.Types.CFE));
            Common.Xml.Types.CFE cfe;
            try
            {
                cfe = (Common.Xml.Types.CFE)serializer.Deserialize(new StringReader(pms.Xml));
            }
            catch (InvalidOperationException)
            {
                var xmlDocument = new XmlDocument { PreserveWhitespace = true };
                xmlDocument.LoadXml(pms.Xml);
                XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe(xmlDocument.DocumentElement);
                cfe = (Common.Xml.Types.CFE)serializer.Deserialize(new XmlNodeReader(xmlDocument.DocumentElement));
            }
            Utils.LoadReportTables(cfe, _info);
            _tipoCfe = _info.IdDoc[0].TipoCFE;
            Utils.LoadComplementoFiscal(_info, cfe, _tipoCfe);
            _cobranza = !_info.IdDoc[0].IsIndCobPropiaNull() && _info.IdDoc[0].IndCobPropia == 1;
            var rut = _info.Emisor[0].RUCEmisor;
            if (_logger != null) _logger.Info(string.Format("Preparando reporte. Empresa: {0}-{1}, TipoCfe: {2}, Número: {3}{4}", rut, _info.Emisor[0].RznSoc, _tipoCfe, _info.IdDoc[0].Serie, _info.IdDoc[0].Nro));

            _carpetaReportes = pms.RepImpresasDirectory;
            foreach (var carpeta in new[] { Path.Combine(pms.RepImpresasDirectory, rut), Path.Combine(pms.RepImpresasDirectory, rut, _carpetaModificadas) })
            {
                _carpetaReportes = carpeta;
                if (File.Exists(ObtenerNombreReporte(1, 1, pms.Parametros, _cobranza, false)))
                    break;
                _carpetaReportes = pms.RepImpresasDirectory;
            }
            // The layout is chosen now: parameters added later only ask for another generator.
            _reporte = ObtenerNombreReporte(1, 1, pms.Parametros, _cobranza, true);
            _configurationReport = Utils.LoadPropertiesFile(pms.Parametros, _carpetaReportes, _tipoCfe, _cobranza);
            _configurationReport.RutEmisor = rut;
            _usePDFPrinting = _configurationReport.UsePDFPrinting;
            Utils.LoadExtraInformation(_info, pms, pms.UrlPublicacionCfeDgi, _tipoCfe, _configurationReport);
            if (_info.Totales.Count > 0 && _info.Totales[0]["TpoMoneda"] != DBNull.Value && _configurationReport.TipoMonedaEstandar)
                _info.Totales[0]["TpoMoneda"] = Utils.ReformatTipoMoneda((string)_info.Totales[0]["TpoMoneda"]);
        }

        /// <summary>
        /// Path of the RDLC layout for the CFE type: Reporte + type code + the "reporte" parameter
        /// (commas removed) + "Nota" when asked and such a layout exists. Every page (pagina of
        /// paginas) uses the same layout, the one chosen by PrepareReport.
        /// </summary>
        public string ObtenerNombreReporte(int pagina, int paginas, NameValueCollection parametros, bool cobranza, bool nota)
        {
            string tipo;
            if (_tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena")) tipo = "TckCA";
            else if (_tipoCfe.Contains("e-Factura Venta por Cuenta Ajena")) tipo = "FactCA";
            else if (_tipoCfe.Contains("e-Ticket")) tipo = cobranza ? "TCob" : "Tck";
            else if (_tipoCfe.Contains("e-Factura Exportación")) tipo = "FExp";
            else if (_tipoCfe.Contains("e-Factura")) tipo = cobranza ? "FCob" : "Fact";
            else if (_tipoCfe.Contains("e-Remito de Exportación")) tipo = "RExp";
            else if (_tipoCfe.Contains("e-Remito")) tipo = "Rem";
            else if (_tipoCfe.Contains("e-Resguardo")) tipo = "Resg";
            else if (_tipoCfe.Contains("e-Boleta")) tipo = "Boleta";
            else throw new Exception("tipo de comprobante desconocido");

            var reporte = Path.Combine(_carpetaReportes, "Reporte" + tipo);
            if (parametros != null && parametros["reporte"] != null)
                reporte += parametros["reporte"].Replace(",", "");
            if (nota && _tipoCfe.Contains("Nota") && File.Exists(reporte + "Nota.rdlc"))
                reporte += "Nota";
            return reporte + ".rdlc";
        }

        /// <summary>
        /// Renders one report per page of detail lines (cantItemsPerPage lines each, all lines on
        /// one page when it is not set), in the given format.
        /// </summary>
        private List<byte[]> Renderizar(string formato, TimeoutRepresentacionImpresa timeout)
        {
            var resultado = new List<byte[]>();
            var detalle = _info.Detalle;
            var porPagina = _configurationReport.cantItemsPerPage > 0 ? _configurationReport.cantItemsPerPage : Math.Max(1, detalle.Count);
            var paginas = Math.Max(1, (detalle.Count + porPagina - 1) / porPagina);
            for (var pagina = 1; pagina <= paginas; pagina++)
            {
                if (timeout != null && timeout.Timeout)
                    return resultado;
                var lineas = detalle.Clone();
                for (var i = (pagina - 1) * porPagina; i < Math.Min(detalle.Count, pagina * porPagina); i++)
                    lineas.ImportRow(detalle.Rows[i]);
                using (var report = new LocalReport())
                {
                    report.ReportPath = _reporte;
                    report.EnableExternalImages = true;
                    foreach (DataTable table in _info.Tables)
                        report.DataSources.Add(new ReportDataSource(table.TableName, table.TableName == "Detalle" ? lineas : table));
                    resultado.Add(report.Render(formato));
                }
            }
            return resultado;
        }

        public void GenerateInMemoryPDF(TimeoutRepresentacionImpresa timeout)
        {
            foreach (var pagina in Renderizar("PDF", timeout))
                _paginas.Add(new MemoryStream(pagina));
        }

        public void GenerateInMemoryPrintableReport()
        {
            GenerateInMemoryPDF(null);
        }

        /// <summary>
        /// Renders the pages as images in the given format (a System.Drawing.Imaging.ImageFormat
        /// name such as "Png" or "Jpeg") at dpiX by dpiY.
        /// </summary>
        public void GenerateInMemoryImage(string formato, int dpiX, int dpiY, TimeoutRepresentacionImpresa timeout)
        {
            var imageFormat = (ImageFormat)typeof(ImageFormat).GetProperty(formato, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase).GetValue(null, null);
            Images = new List<byte[]>();
            foreach (var pagina in Renderizar("IMAGE", timeout))
            {
                using (var bitmap = new Bitmap(new MemoryStream(pagina)))
                using (var ms = new MemoryStream())
                {
                    bitmap.SetResolution(dpiX, dpiY);
                    bitmap.Save(ms, imageFormat);
                    Images.Add(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Joins the rendered pages into PdfFinal.
        /// </summary>
        public void CombineInMemoryPDF()
        {
            PdfFinal = Combinar(_paginas);
        }

        /// <summary>
        /// PdfFinal becomes the pages of primero followed by those of segundo.
        /// </summary>
        public void CombineInMemoryMultipleCopies(MemoryStream primero, MemoryStream segundo)
        {
            PdfFinal = Combinar(new List<MemoryStream> { primero, segundo });
        }

        private static MemoryStream Combinar(List<MemoryStream> pdfs)
        {
            var salida = new MemoryStream();
            var document = new Document();
            var copy = new PdfCopy(document, salida);
            copy.CloseStream = false;
            document.Open();
            foreach (var pdf in pdfs)
            {
                var reader = new PdfReader(pdf.ToArray());
                for (var i = 1; i <= reader.NumberOfPages; i++)
                    copy.AddPage(copy.GetImportedPage(reader, i));
                reader.Close();
            }
            document.Close();
            salida.Position = 0;
            return salida;
        }

        /// <summary>
        /// Prints by leaving the PDF in the spool folder (parameter DirectorioSpool) for the
        /// printing host.
        /// </summary>
        public void PrintInMemoryReport(string impresora, int copias)
        {
            if (PdfFinal == null)
                CombineInMemoryPDF();
            Utils.PrintAsyncPdf(impresora, PdfFinal.ToArray(), _pms, copias);
        }

        public void FinishInMemoryPrint()
        {
            foreach (var pagina in _paginas)
                pagina.Dispose();
            _paginas.Clear();
        }
    }
}
