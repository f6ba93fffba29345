/*
 * Turns a daily-report XML string into a landscape A4 PDF of totals and returns the PDF bytes. The
 * XML is deserialized into a ReporteDefType, GenerateCaratula writes a cover section, and each
 * summary property of the report is then passed in a fixed order to CargarComprobanteReporte,
 * which writes into the same open Document. After the document is closed, the PDF stream goes
 * through Utils.createFooter, and the stream it returns is copied into the result array.
 */
using System.IO;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Xml.Types;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    internal partial class DailyReportGenerator
    {
        public byte[] GenerateTotalsReport(string xmlReport)
        {
            // The serializer is built on each call. Deserialize throws InvalidOperationException
            // when the XML does not match ReporteDefType, so malformed input never reaches the PDF
            // code.
            XmlSerializer ser = new XmlSerializer(typeof(ReporteDefType));
            ReporteDefType report;

            using (TextReader reader = new StringReader(xmlReport))
            {
                report = (ReporteDefType)ser.Deserialize(reader);
            }

            byte[] data = null;

            MemoryStream stream = new MemoryStream();
            Document doc = new Document(PageSize.A4, 25, 25, 25, 25);
            // The page is rotated before Open so that the first page is already landscape: A4 at
            // 595 x 842 points becomes 842 x 595. The 25-point margins are unchanged.
            doc.SetPageSize(PageSize.A4.Rotate());
            PdfWriter w = PdfWriter.GetInstance(doc, stream);
            // Without this, doc.Close() would also close the MemoryStream, and Utils.createFooter
            // could not use it afterwards.
            w.CloseStream = false;
            doc.Open();

            GenerateCaratula(report, doc, "RESUMEN DE TOTALES DE REPORTE DIARIO", 800, 20);

            // The dynamic cast moves overload resolution to run time, so the overload of
            // CargarComprobanteReporte is picked from the actual type of each summary value. The
            // order of these calls is the order of the sections in the PDF.
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Cont_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Cont_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Rem, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Rem_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Resg, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Resg_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Exp_Cont_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Rem_Exp, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Rem_Exp_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_CtaAj_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Nota_Credito_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_CtaAj_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_Nota_Debito_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Fac_CtaAj_Cont_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_CtaAj_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Nota_Credito_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_CtaAj_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_Nota_Debito_CtaAj, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Tck_CtaAj_Cont_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol_Cont, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol_Cont_Nota_Credito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol_Nota_Debito, doc);
            CargarComprobanteReporte((dynamic)report.Rsmn_Bol_Cont_Nota_Debito, doc);

            // Close writes the rest of the PDF into the stream, so it must come before the footer
            // step.
            doc.Close();

            MemoryStream footer = Utils.createFooter(stream, 760);

            // Position is used as the byte count, so this relies on the returned stream sitting at
            // the end of its data. For example, a stream positioned at 5000 yields a 5000-byte
            // array.
            data = new byte[footer.Position];

            // The stream is rewound so that Read copies from the first byte rather than from the
            // end.
            footer.Position = 0L;

            footer.Read(data, 0, data.Length);

            return data;
        }
    }
}
