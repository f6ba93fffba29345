// Stand-in for Microsoft ReportViewer's LocalReport (RDLC engine, not served): the members the
// suite calls. It is no report renderer: it checks that the report definition exists and writes
// the rows of each data source, one "Column: value" line per filled column, as a PDF (through
// iTextSharp) or as a PNG image.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Microsoft.Reporting.WinForms
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class Warning
    {
        public string Message { get; set; }
    }

    public class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message) : base(message)
        {
        }
    }

    public class LocalReport : IDisposable
    {
        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportPath { get; set; }

        public bool EnableExternalImages { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        /// <summary>
        /// "PDF" gives a PDF document, "IMAGE" a PNG image.
        /// </summary>
        public byte[] Render(string format)
        {
            if (string.IsNullOrEmpty(ReportPath) || !File.Exists(ReportPath))
                throw new LocalProcessingException(string.Format("No se encontró la definición del reporte '{0}'", ReportPath));
            var lines = Lines();
            if (string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                return RenderPdf(lines);
            if (string.Equals(format, "IMAGE", StringComparison.OrdinalIgnoreCase))
                return RenderImage(lines);
            // Excel and Word, which ReportViewer renders, throw NotSupportedException here.
            throw new NotSupportedException(format);
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            var pdf = string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase);
            // deviceInfo is ignored: IMAGE always gives PNG, whereas ReportViewer's image output
            // defaults to TIFF and follows the OutputFormat named in deviceInfo.
            mimeType = pdf ? "application/pdf" : "image/png";
            encoding = null;
            fileNameExtension = pdf ? "pdf" : "png";
            streams = new string[0];
            // Warnings and streams are always empty here.
            warnings = new Warning[0];
            return Render(format);
        }

        private List<string> Lines()
        {
            var lines = new List<string>();
            foreach (var source in DataSources)
            {
                // Only DataTable values are read. Any other value, such as a list of objects that
                // ReportViewer would accept, is skipped without error.
                var table = source.Value as DataTable;
                if (table == null || table.Rows.Count == 0) continue;
                lines.Add(source.Name);
                foreach (DataRow row in table.Rows)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        if (row.IsNull(column)) continue;
                        var value = row[column];
                        var text = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                        if (text != "") lines.Add(string.Format("  {0}: {1}", column.ColumnName, text));
                    }
                }
            }
            return lines;
        }

        private static byte[] RenderPdf(List<string> lines)
        {
            using (var ms = new MemoryStream())
            {
                var doc = new Document(PageSize.A4, 36, 36, 36, 36);
                PdfWriter.GetInstance(doc, ms);
                doc.Open();
                var font = new iTextSharp.text.Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 9);
                foreach (var line in lines)
                    doc.Add(new Paragraph(line, font));
                if (lines.Count == 0)
                    doc.Add(new Paragraph(" ", font));
                doc.Close();
                return ms.ToArray();
            }
        }

        private static byte[] RenderImage(List<string> lines)
        {
            const int lineHeight = 14;
            using (var bitmap = new Bitmap(827, Math.Max(1, lines.Count) * lineHeight + 20))
            {
                using (var g = Graphics.FromImage(bitmap))
                using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9))
                {
                    g.Clear(System.Drawing.Color.White);
                    for (var i = 0; i < lines.Count; i++)
                        g.DrawString(lines[i], font, Brushes.Black, 10, 10 + i * lineHeight);
                }
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// The engine's sandbox AppDomain does not exist here: nothing to release.
        /// </summary>
        public void ReleaseSandboxAppDomain()
        {
        }

        public void Dispose()
        {
        }
    }
}
