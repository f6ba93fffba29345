/*
 * Turns a report XML string into PDF bytes. BuildPdf deserializes the XML into a ReporteDefType
 * and opens an A4 iTextSharp Document over a MemoryStream. It writes a cover section first, then
 * two range tables for each non-null summary section, in a fixed order: used documents and then
 * canceled documents. After the document is closed, AddPageFooters re-reads the finished bytes
 * with PdfReader and stamps a centered footer on every page into a second MemoryStream, whose
 * contents the caller receives as a byte array. The four font fields belong to each instance and
 * share the same base-font arguments, differing only in size, weight and color.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common.Xml.Types;
using System.Xml.Serialization;

namespace Reports
{
    internal partial class CfeReportBuilder
    {
        /// <summary>
        /// Each font builds its own BaseFont from the same two string-table entries, passed as font
        /// name and encoding, with NOT_EMBEDDED so the font program is not written into the PDF.
        /// TitleFont is 12 pt bold in white, so text drawn with it is visible only against a
        /// non-white background.
        /// </summary>
        Font TitleFont = new Font(BaseFont.CreateFont(StringTable.Get(820), StringTable.Get(839), BaseFont.NOT_EMBEDDED), 12, Font.BOLD, BaseColor.White);
        /// <summary>
        /// Label and value text share the 10 pt size and differ only in the bold style.
        /// </summary>
        Font LabelFont = new Font(BaseFont.CreateFont(StringTable.Get(820), StringTable.Get(839), BaseFont.NOT_EMBEDDED), 10, Font.BOLD);
        Font ValueFont = new Font(BaseFont.CreateFont(StringTable.Get(820), StringTable.Get(839), BaseFont.NOT_EMBEDDED), 10);
        /// <summary>
        /// At 9 pt, CellFont is the smallest of the instance fonts and matches the size
        /// AddPageFooters uses for its footer.
        /// </summary>
        Font CellFont = new Font(BaseFont.CreateFont(StringTable.Get(820), StringTable.Get(839), BaseFont.NOT_EMBEDDED), 9);

        /// <summary>
        /// Builds the report in two passes: a content pass into pdfStream, then a footer pass
        /// through AddPageFooters. The footer pass needs the page total, so it can only run once
        /// the document is closed. Any exception from deserialization or layout propagates to the
        /// caller.
        /// </summary>
        public byte[] BuildPdf(string reportXml)
        {
            // XmlSerializer maps the root element onto ReporteDefType; input whose root does not
            // match the type makes Deserialize throw InvalidOperationException rather than return
            // null.
            var serializer = new XmlSerializer(typeof(ReporteDefType));
            ReporteDefType reporteDefType;
            // The StringReader is disposed as soon as deserialization finishes; only the resulting
            // object is used afterwards.
            using (TextReader textReader = new StringReader(reportXml))
            {
                reporteDefType = (ReporteDefType)serializer.Deserialize(textReader);
            }
            // Starts as null and is replaced by an array sized to the final PDF once the footer
            // pass finishes.
            byte[] pdfBytes = null;

            //Primero generamos el PDF en el MemoryStream m original
            var pdfStream = new MemoryStream();
            // A4 page with 25 point margins on the left, right, top and bottom.
            var document = new Document(PageSize.A4, 25, 25, 25, 25);
            var writer = PdfWriter.GetInstance(document, pdfStream);
            // Keeps pdfStream open when document.Close runs, so the stream is still usable when it
            // is handed to AddPageFooters.
            writer.CloseStream = false;

            // Open must come before any content is added; the cover and range sections below all
            // add elements to the open document.
            document.Open();

            // The cover is written first, so it opens the report even when every summary section
            // below is null; 535 and 30 are passed through as given.
            WriteCaratula(reporteDefType, document, StringTable.Get(652), 535, 30);
            // Each summary section is optional, and a null section adds nothing. A present section
            // is expected to carry RsmnData, which is dereferenced without a check. It yields two
            // calls in a fixed order: used ranges under label entry 723, then canceled ranges
            // under label entry 744.
            if (reporteDefType.Rsmn_Fac != null)
            {
                // TipoComp is converted to text with ToString and passed as the section's type;
                // the same value heads both calls of the pair.
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                // Same type and document as the call above, now with the canceled-document ranges.
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            // The blocks run in source order, so Rsmn_Fac tables come before Rsmn_Fac_Nota_Credito
            // tables, and so on down to Rsmn_Bol_Nota_Debito. Moving a block moves its tables
            // within the report.
            if (reporteDefType.Rsmn_Fac_Nota_Credito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Nota_Debito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            // Blocks do not depend on one another, so any subset of sections can be present; with
            // all of them null, the PDF holds only the cover.
            if (reporteDefType.Rsmn_Tck != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Tck_Nota_Credito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Tck_Nota_Debito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Rem != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Rem.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Rem.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Rem.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Rem.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }
            // Rsmn_Resg follows Rsmn_Rem directly, and its two calls still come before any of the
            // _Exp sections.
            if (reporteDefType.Rsmn_Resg != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Resg.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Resg.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Resg.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Resg.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Exp != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Exp_Nota_Credito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Exp_Nota_Debito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Rem_Exp != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Rem_Exp.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Rem_Exp.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Rem_Exp.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Rem_Exp.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            // The _CtaAj sections repeat the same used-then-canceled pair as the sections above.
            if (reporteDefType.Rsmn_Fac_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Nota_Credito_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Fac_Nota_Debito_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }
            if (reporteDefType.Rsmn_Tck_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Tck_Nota_Credito_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Tck_Nota_Debito_CtaAj != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            // The Rsmn_Bol sections are the last three written, so their tables end the report.
            if (reporteDefType.Rsmn_Bol != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Bol_Nota_Credito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol_Nota_Credito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            if (reporteDefType.Rsmn_Bol_Nota_Debito != null)
            {
                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsUtil,
                                              StringTable.Get(723));

                CargarRangoComprobanteReporte(
                                              reporteDefType.Rsmn_Bol_Nota_Debito.TipoComp.ToString(),
                                              document,
                                              reporteDefType.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsAnulados,
                                              StringTable.Get(744));
            }

            // Closing flushes the remaining content into pdfStream and completes the file. The
            // page count is known only after this, which is why footers are stamped afterwards
            // rather than while writing.
            document.Close();


            //Ahora pasamos el PDF del MemoryStream original a un nuevo MemoryStream & agregamos los numeros de pagina en la parte inferior
            var numberedStream = AddPageFooters(pdfStream, 495);

            //settings for Download
            pdfBytes = new byte[numberedStream.Position];

            // After the stamper closes, the footer stream's Position sits at the end of the
            // written data, so the array above was sized to the full PDF length. Rewinding to 0
            // lets Read copy from the first byte.
            numberedStream.Position = 0;

            // A single Read on a MemoryStream copies the requested count when that many bytes
            // remain, so pdfBytes is filled completely.
            numberedStream.Read(pdfBytes, 0, pdfBytes.Length);

            // The returned array is a separate copy; neither numberedStream nor pdfStream is
            // disposed here.
            return pdfBytes;
        }

        /// <summary>
        /// Copies a finished PDF and stamps a footer on each page, returning a new stream
        /// positioned at its end. footerX is the horizontal point the footer text is centered on;
        /// BuildPdf passes 495. The input is read through ToArray, which copies the whole buffer
        /// regardless of Position, so the caller need not rewind it.
        /// </summary>
        public static MemoryStream AddPageFooters(MemoryStream pdfStream, int footerX)
        {
            // The reader works on its own byte copy, so pdfStream itself is never modified.
            var reader = new PdfReader(pdfStream.ToArray());
            var output = new MemoryStream();

            // The stamper reads pages from reader and writes the modified PDF into output.
            var stamper = new PdfStamper(reader, output);
            // Leaves output open when the stamper closes, so it can be returned and read by the
            // caller.
            stamper.Writer.CloseStream = false;
            // The total is read once before the loop and printed on every page.
            int pageCount = reader.NumberOfPages;

            // PDF page numbers start at 1, so the loop runs from 1 through pageCount inclusive; a
            // five-page file gets footers on pages 1 to 5.
            for (int page = 1; page <= pageCount; page++)
            {
                // Under-content is drawn beneath the page's existing content, so any page element
                // overlapping the footer area paints over the footer text.
                PdfContentByte content = stamper.GetUnderContent(page);
                // Center alignment makes footerX the midpoint of the text rather than its left
                // edge, so longer footers spread evenly to both sides.
                int alignment = Element.ALIGN_CENTER;

                // The footer is the current time in the format from entry 761, then entry 800, the
                // page number, entry 817 and the total. For page 2 of 5 that reads as timestamp +
                // entry 800 + "2" + entry 817 + "5". DateTime.Now is taken per page, so pages can
                // carry different times if the clock ticks during the loop. The text sits 15
                // points above the page bottom, unrotated, with a new 9 pt font built for every
                // page.
                ColumnText.ShowTextAligned(content, alignment, new Phrase(DateTime.Now.ToString(StringTable.Get(761)) + StringTable.Get(800) + page + StringTable.Get(817) + pageCount, new Font(BaseFont.CreateFont(StringTable.Get(820), StringTable.Get(839), BaseFont.NOT_EMBEDDED), 9)), footerX, 15, 0);
            }
            // Close writes the stamped PDF into output and comes before reader.Close, since the
            // stamper pulls page data from the reader until it finishes.
            stamper.Close();
            reader.Close();

            // Position is left at the end of the written bytes; BuildPdf relies on that to size
            // its array.
            return output;
        }
    }
}
