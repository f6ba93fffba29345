/*
 * Turns a daily report given as XML into a PDF that lists, for each voucher type present, the
 * number ranges marked as used and as annulled. GenerateRangosReport deserializes the XML into a
 * ReporteDefType and opens an A4 document over a memory stream. It writes the cover table through
 * GenerateCaratula, then calls CargarRangoComprobanteReporte twice for every non-null summary
 * section, in a fixed order. Finally it closes the document, passes the stream to
 * Utils.createFooter and returns the resulting bytes. The fonts used in every table are fields
 * shared across the class, and each method appends directly to the same open Document, so calls
 * must happen between doc.Open and doc.Close.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using System;
using System.IO;
using System.Xml.Serialization;

using BelreVex.Cfe.Common.Xml.Types;


namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    partial class DailyReportGenerator
    {
        /// <summary>
        /// Returns the finished PDF as a byte array; xmlReport must deserialize as ReporteDefType,
        /// otherwise XmlSerializer.Deserialize throws and no document is produced.
        /// </summary>
        public byte[] GenerateRangosReport(string xmlReport)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ReporteDefType));
            ReporteDefType reporteObj;

            // The StringReader is disposed as soon as deserialization finishes, since the object
            // graph no longer depends on it.
            using (TextReader reader = new StringReader(xmlReport))
            {
                reporteObj = (ReporteDefType)serializer.Deserialize(reader);
            }

            byte[] bytes = null;

            // creamos un OutputStream al que le pasaremos
            // posteriormente el documento
            MemoryStream msOutput = new MemoryStream();
            // creamos un documento A4, margenes: 25 puntos alrededor
            Document doc = new Document(PageSize.A4, 25, 25, 25, 25);

            // hacemos la asociacion del documento
            // con el OutputStream
            PdfWriter writer = PdfWriter.GetInstance(doc, msOutput);
            // PdfWriter normally closes the target stream when the document closes; keeping
            // msOutput open lets its content still be read after doc.Close below.
            writer.CloseStream = false;

            // abrimos el documento
            doc.Open();

            // añadimos la carátula del reporte
            GenerateCaratula(reporteObj, doc, "RESUMEN DE RANGOS DE REPORTE DIARIO", 535, 30);

            // Se recorre cada tipo de comprobante cargando
            // los rangos utilizados y anulados.
            #region CARGA PDF UTILIZADOS Y ANULADOS

            if (reporteObj.Rsmn_Fac != null)
            {
                // For every section, used ranges are written before annulled ones, and the order
                // of the if blocks fixes the order of the blocks in the PDF; RsmnData is read
                // without a null check, so it must be present whenever its section is.
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            // Sections that are absent from the XML deserialize as null and are skipped entirely,
            // so they produce neither a title nor a table.
            if (reporteObj.Rsmn_Fac_Nota_Credito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Fac_Nota_Debito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck_Nota_Credito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck_Nota_Debito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Rem != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Rem.TipoComp.ToString(), doc, reporteObj.Rsmn_Rem.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Rem.TipoComp.ToString(), doc, reporteObj.Rsmn_Rem.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Resg != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Resg.TipoComp.ToString(), doc, reporteObj.Rsmn_Resg.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Resg.TipoComp.ToString(), doc, reporteObj.Rsmn_Resg.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Fac_Exp != null)
            {
                this.CargarRangoComprobanteReporte(
                   reporteObj.Rsmn_Fac_Exp.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Exp.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Fac_Exp_Nota_Credito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Exp_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Exp_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsAnulados, "ANULADOS");
            }
            if (reporteObj.Rsmn_Fac_Exp_Nota_Debito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Exp_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Exp_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsAnulados, "ANULADOS");
            }
            if (reporteObj.Rsmn_Rem_Exp != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Rem_Exp.TipoComp.ToString(), doc, reporteObj.Rsmn_Rem_Exp.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Rem_Exp.TipoComp.ToString(), doc, reporteObj.Rsmn_Rem_Exp.RsmnData.RngDocsAnulados, "ANULADOS");
            }
            
            // The CtaAj sections follow the same pattern as the ones above; adding a new voucher
            // type means adding another block like these, placed where it should appear in the
            // output.
            if (reporteObj.Rsmn_Fac_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Fac_Nota_Credito_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Fac_Nota_Debito_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck_Nota_Credito_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Tck_Nota_Debito_CtaAj != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp.ToString(), doc, reporteObj.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Bol != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Bol_Nota_Credito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol_Nota_Credito.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsAnulados, "ANULADOS");
            }

            if (reporteObj.Rsmn_Bol_Nota_Debito != null)
            {
                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsUtil, "UTILIZADOS");

                this.CargarRangoComprobanteReporte(
                    reporteObj.Rsmn_Bol_Nota_Debito.TipoComp.ToString(), doc, reporteObj.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsAnulados, "ANULADOS");
            }
            #endregion

            // The PDF is only complete once the document is closed, so this must happen before the
            // stream is handed to Utils.createFooter.
            doc.Close();
            // cerramos el documento
            MemoryStream msFinal = Utils.createFooter(msOutput, 495);

            // The array length is taken from msFinal.Position, so the stream returned by
            // Utils.createFooter is expected to sit at the end of its content; rewinding to 0 then
            // lets a single Read copy the whole PDF.
            bytes = new byte[msFinal.Position];
            msFinal.Position = 0;
            msFinal.Read(bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Writes one block for a voucher type: a one-cell title table, then an 11-column table
        /// that packs up to three ranges per row, each range taking three cells. If rangos is null,
        /// nothing is added at all. An empty collection yields the title and the header row only.
        /// rangos is dynamic, so its items are enumerated and their Serie, NroDesde and NroHasta
        /// members are bound at run time.
        /// </summary>
        private void CargarRangoComprobanteReporte(string tipoComprobante, Document doc, dynamic rangos, string utilOAnu)
        {
            if (rangos != null)
            {
                PdfPTable tabla = new PdfPTable(1);
                tabla.HorizontalAlignment = Element.ALIGN_LEFT;
                tabla.SetWidthPercentage(new float[] { 600f }, PageSize.A4);

                // The title is the formatted voucher type in upper case followed by the utilOAnu
                // word, e.g. the formatted type plus " ANULADOS".
                PdfPCell cell = new PdfPCell(new Phrase(Utils.FormatTipoCFE(tipoComprobante).ToUpper() + " " + utilOAnu, helvetica10bold));
                cell.Border = Rectangle.NO_BORDER;
                cell.FixedHeight = 30;
                tabla.AddCell(cell);

                doc.Add(tabla);

                // Eleven columns means three groups of Serie/#Desde/#Hasta plus two spacer columns
                // between the groups.
                tabla = new PdfPTable(11);
                tabla.HorizontalAlignment = Element.ALIGN_LEFT;
                // Marking the first row as a header makes iTextSharp repeat it at the top of each
                // page when a long table splits.
                tabla.HeaderRows = 1;
                tabla.TotalWidth = 535;
                tabla.LockedWidth = true;
                // The relative widths add up to 9×55 + 2×20 = 535, the same as TotalWidth, so with
                // LockedWidth each data column is 55 points and each spacer is 20.
                tabla.SetWidthPercentage(new float[] { 55, 55, 55, 20, 55, 55, 55, 20, 55, 55, 55 }, PageSize.A4);

                // Builds exactly one header row: three groups of three bordered cells, with a
                // borderless spacer after the first two only, giving 3×3 + 2 = 11 cells.
                for (int i = 1; i <= 3; i++)
                {
                    cell = new PdfPCell(new Phrase("Serie", helvetica10bold));
                    cell.FixedHeight = 20;
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    tabla.AddCell(cell);

                    cell = new PdfPCell(new Phrase("#Desde", helvetica10bold));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    tabla.AddCell(cell);

                    cell = new PdfPCell(new Phrase("#Hasta", helvetica10bold));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    tabla.AddCell(cell);

                    if (i < 3)
                    {
                        cell = new PdfPCell();
                        cell.Border = Rectangle.NO_BORDER;
                        tabla.AddCell(cell);
                    }
                }

                // l is the 1-based count of the range being written, and l % 3 gives its slot in
                // the current row, where 0 means the third slot.
                int l = 1;

                foreach (var rango in rangos)
                {
                        cell = new PdfPCell(new Phrase(rango.Serie, helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        tabla.AddCell(cell);

                        cell = new PdfPCell(new Phrase(rango.NroDesde, helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        tabla.AddCell(cell);

                        cell = new PdfPCell(new Phrase(rango.NroHasta, helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        tabla.AddCell(cell);

                        // A spacer follows only the first and second range of each row. For
                        // example, ranges 1, 2 and 3 add 4 + 4 + 3 = 11 cells, which closes the
                        // row exactly.
                        if (l % 3 != 0)
                        {
                            cell = new PdfPCell();
                            cell.Border = Rectangle.NO_BORDER;
                            tabla.AddCell(cell);
                        }

                        l++;
                }

                // res is the number of ranges in the last, unfinished row. iTextSharp does not
                // render a row until all its cells are added, so the remainder must be padded to
                // 11 cells.
                int res = (l - 1) % 3;

                if (res != 0)
                {
                    int mod = 0;

                    // With one range in the last row, 4 cells are already placed (three data cells
                    // plus a spacer), so 7 more are needed: the second group, a spacer and the
                    // third group.
                    if (res == 1)
                    {
                        mod = 7;
                    }
                    else if (res == 2)
                    {
                        // With two ranges in the last row, 8 cells are already placed, so only the
                        // 3 empty cells of the third group are missing; i never reaches 3 in this
                        // case.
                        mod = 3;
                    }

                    for (int i = 0; i < mod; i++)
                    {
                        // Index 3 occurs only in the 7-cell case, where it falls on the spacer
                        // column between the second and third group, so only that cell is
                        // borderless and the empty data cells keep their grid lines.
                        if (i != 3) cell = new PdfPCell(); else
                        {
                            cell = new PdfPCell();
                            cell.Border = Rectangle.NO_BORDER;
                        }

                        tabla.AddCell(cell);
                    }
                }

                // The gap after the table separates this block from the title of the next one.
                tabla.SpacingAfter = 20;
                doc.Add(tabla);
            }
        }

        /// <summary>
        /// Genera la carátula del reporte PDF
        /// </summary>
        /// <param name="reporte">El reporte diario</param>
        /// <param name="doc">El objeto documento del reporte</param>
        /// <param name="titulo">El título del reporte</param>
        /// <param name="caratulaWidth">El ancho de la carátula</param>
        /// <param name="firstColumnCaratula">El ancho de la primera columna de la carátula</param>
        private void GenerateCaratula(ReporteDefType reporte, Document doc, string titulo, int caratulaWidth, int firstColumnCaratula)
        {
            // The cover is two columns wide. With the call above (535 wide, first column 30), the
            // relative widths are 30 and 70, giving columns of about 160.5 and 374.5 points.
            PdfPTable caratula = new PdfPTable(2);
            caratula.HorizontalAlignment = Element.ALIGN_LEFT;
            caratula.TotalWidth = caratulaWidth;
            caratula.LockedWidth = true;
            caratula.SetWidthPercentage(new float[] { firstColumnCaratula, 100 - firstColumnCaratula }, PageSize.A4);

            // The title row spans both columns on a black background.
            PdfPCell cell = new PdfPCell(new Phrase(titulo, helveticaBlanca));
            cell.FixedHeight = 20;
            cell.Colspan = 2;
            cell.BackgroundColor = BaseColor.Black;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            caratula.AddCell(cell);

            string[] labels = { "RUC Emisor:", "Fecha:", "Secuencia de envío:", "Cantidad de comprobantes:" };
            // The values are matched to labels by index, so both arrays must keep the same length
            // and order. The date is printed as dd/MM/yyyy with a zero-padded day and month, and a
            // null CantComprobantes is shown as "0".
            string[] values =
            {
                reporte.Caratula.RUCEmisor,
                reporte.Caratula.FechaResumen.ToString("dd/MM/yyyy"),
                reporte.Caratula.SecEnvio,
                reporte.Caratula.CantComprobantes ?? "0"
            };

            for (int i = 0; i < labels.Length; i++)
            {
                cell = new PdfPCell(new Phrase(labels[i], helvetica10bold));
                cell.FixedHeight = 20f;
                // Label cells keep only a left border and value cells only a right one, so the
                // rows read as a single framed box. Only the last row adds a bottom border to
                // close the frame.
                cell.Border = (i == labels.Length - 1) ? Rectangle.LEFT_BORDER | Rectangle.BOTTOM_BORDER : Rectangle.LEFT_BORDER;
                caratula.AddCell(cell);

                cell = new PdfPCell(new Phrase(values[i], helvetica10));
                cell.Border = (i == labels.Length - 1) ? Rectangle.RIGHT_BORDER | Rectangle.BOTTOM_BORDER : Rectangle.RIGHT_BORDER;
                caratula.AddCell(cell);
            }

            // The spacing keeps the first range block from touching the cover.
            caratula.SpacingAfter = 10;
            doc.Add(caratula);
        }
    }
}
