// Stand-in for Telerik Reporting's ReportProcessor (report renderer, not served): it lays out
// nothing; it writes the report's text boxes, logo and the rows of its bound data sources, one
// "Property: value" line per filled property, to a PDF (iTextSharp). Data source failures are
// returned as errors of the result, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        public bool HasErrors => Errors.Length > 0;
        public Exception[] Errors { get; internal set; }
        public byte[] DocumentBytes { get; internal set; }
    }

    public class ReportProcessor
    {
        /// <summary>
        /// Only "PDF" is accepted here and deviceInfo is ignored in this stub, unlike Telerik's
        /// ReportProcessor, which also renders formats such as XLSX and DOCX and reads rendering
        /// settings from deviceInfo.
        /// </summary>
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            if (format != "PDF") throw new NotSupportedException(format);
            var report = ((InstanceReportSource)reportSource).ReportDocument;
            var errors = new List<Exception>();
            using (var ms = new MemoryStream())
            {
                var doc = new Document(PageSize.A4, 36, 36, 36, 36);
                PdfWriter.GetInstance(doc, ms);
                doc.Open();
                var font = new iTextSharp.text.Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 9);
                doc.Add(new Paragraph(report.Name ?? " ", font));
                WriteRows(doc, font, report.DataSource, errors);
                // The report's StyleSheet is never read while rendering in this stub, unlike
                // Telerik's engine, which applies the matching style rules to the items it draws.
                WriteItems(doc, font, report.Items, errors);
                doc.Close();
                return new RenderingResult { Errors = errors.ToArray(), DocumentBytes = errors.Count > 0 ? null : ms.ToArray() };
            }
        }

        private static void WriteItems(Document doc, iTextSharp.text.Font font, ItemCollection items, List<Exception> errors)
        {
            foreach (var item in items)
            {
                if (item is TextItemBase text && !string.IsNullOrEmpty(text.Value))
                    doc.Add(new Paragraph(text.Value, font));
                if (item is PictureBox picture && picture.Value is System.Drawing.Image image)
                {
                    using (var png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        doc.Add(iTextSharp.text.Image.GetInstance(png.ToArray()));
                    }
                }
                if (item is Table table && table.DataSource != null)
                {
                    doc.Add(new Paragraph(table.Name, font));
                    WriteRows(doc, font, table.DataSource, errors);
                }
                WriteItems(doc, font, item.Items, errors);
            }
        }

        private static void WriteRows(Document doc, iTextSharp.text.Font font, object dataSource, List<Exception> errors)
        {
            if (!(dataSource is ObjectDataSource source)) return;
            try
            {
                foreach (var row in source.GetRows())
                {
                    if (row == null) continue;
                    foreach (var property in row.GetType().GetProperties())
                    {
                        var value = property.GetValue(row, null);
                        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                        if (!string.IsNullOrEmpty(text))
                            doc.Add(new Paragraph(string.Format("  {0}: {1}", property.Name, text), font));
                    }
                    doc.Add(new Paragraph(" ", font));
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex.InnerException ?? ex);
            }
        }
    }
}
