/*
 * Renders one report section into an iTextSharp PDF document from a dynamic report object. It
 * writes a bold title from TipoComp, then a table of document counts, then a 13-column amounts
 * table with one row per entry in RsmnData.Montos. The three tables are added to doc in that
 * order, so they stack in the page flow. Every member is read through dynamic binding and resolved
 * at run time. The counts block falls back to a simpler table on failure and each amount falls
 * back to an empty cell, while failures elsewhere propagate.
 */
using System;
using System.Globalization;
using BelreVex.Cfe.Common.Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    internal partial class DailyReportGenerator
    {
       
        /// <summary>
        /// A null dynamicReporte writes nothing at all. Otherwise RsmnData must bind and Montos
        /// must be enumerable. An empty Montos yields an amounts table with only its header. A null
        /// Montos throws out of the method after the title and counts tables have already been
        /// added to doc.
        /// </summary>
        public void CargarComprobanteReporte(dynamic dynamicReporte, iTextSharp.text.Document doc)
        {
            if (dynamicReporte != null)
            {
                // A single-column table holding only the title; the 20 points of SpacingBefore
                // separate it from whatever precedes it on the page.
                PdfPTable table = new PdfPTable(1);
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                table.SpacingBefore = 20f;
                // SetWidthPercentage turns absolute widths into a share of the A4 page width of
                // 595 points: 400 / 595 gives roughly 67 percent.
                table.SetWidthPercentage(new float[] { 400f }, PageSize.A4);

                // TipoComp is converted with ToString before FormatTipoCFE is called, and that
                // call's result is uppercased and set in bold.
                PdfPCell cell = new PdfPCell(new Phrase(Utils.FormatTipoCFE(dynamicReporte.TipoComp.ToString()).ToUpper(), helvetica10bold));
                cell.Border = PdfPCell.NO_BORDER;
                cell.FixedHeight = 20f;
                table.AddCell(cell);
                doc.Add(table);

                // If anything in this block throws, such as a count member that the dynamic object
                // cannot bind, the six-column table built so far is abandoned and the two-column
                // layout in the catch replaces it.
                try
                {
                    table = new PdfPTable(6);
                    table.HorizontalAlignment = Element.ALIGN_LEFT;
                    // Three label and value pairs: 510 of 595 points is about 86 percent of the
                    // page width.
                    table.SetWidthPercentage(new float[] { 120f, 50f, 120f, 50f, 120f, 50f }, PageSize.A4);

                    cell = new PdfPCell(new Phrase("Cantidad de documentos emitidos:", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    // A null count prints as 0 rather than as an empty cell; a non-null value is
                    // passed to Phrase unchanged.
                    cell = new PdfPCell(new Phrase(dynamicReporte.RsmnData.CantDocsEmi ?? "0", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("Cantidad de documentos utilizados:", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(dynamicReporte.RsmnData.CantDocsUtil ?? "0", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("Cantidad de documentos anulados:", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(dynamicReporte.RsmnData.CantDocsAnulados ?? "0", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    // Both branches set the same 10-point gap, so the amounts table starts at the
                    // same distance below either layout.
                    table.SpacingAfter = 10f;
                }
                catch (Exception ex)
                {
                    // The fallback shows only CantCFCEmi, in columns totalling 160 points, about
                    // 27 percent of A4. A failure here is not caught and leaves the method with
                    // only the title written.
                    table = new PdfPTable(2);
                    table.HorizontalAlignment = Element.ALIGN_LEFT;
                    table.SetWidthPercentage(new float[] { 110f, 50f }, PageSize.A4);

                    cell = new PdfPCell(new Phrase("Cantidad de documentos emitidos:", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(dynamicReporte.RsmnData.CantCFCEmi ?? "0", helvetica9));
                    cell.Border = PdfPCell.NO_BORDER;
                    table.AddCell(cell);
                    table.SpacingAfter = 10f;
                }

                // Whichever table the try or the catch left in the variable is the one that gets
                // added.
                doc.Add(table);

                table = new PdfPTable(13);
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                // KeepTogether asks iTextSharp to move the table to a new page rather than split
                // it when it does not fit. HeaderRows = 1 repeats the first row at the top of each
                // page if the table still breaks across pages.
                table.KeepTogether = true;
                table.HeaderRows = 1;
                // There is one width per column, in the same order as the header labels and the
                // cells added for each row.
                table.SetWidthPercentage(new float[] { 70f, 40f, 45f, 40f, 60f, 45f, 40f, 40f, 45f, 40f, 50f, 45f, 40f }, PageSize.A4);
                //Utilizo casi todo el ancho de la pagina para que entren todas las columnas
                cell = new PdfPCell(new Phrase("", helvetica9));
                // The header row begins with a blank cell above the branch and date column; that
                // cell has a fixed height of 30 points.
                cell.FixedHeight = 30f;
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("IVA mínima:", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. grv. IVA min.", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("IVA bas.", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. grv. IVA bas.", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("IVA otra tasa", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. grv IVA otra tasa", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Exp. y asim.", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. retenido", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. no grv.", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Imp. percibido", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Tot. grv. IVA suspenso", helvetica9));
                table.AddCell(cell);

                cell = new PdfPCell(new Phrase("Total", helvetica9));
                table.AddCell(cell);

                // Each Montos entry becomes one row: a label cell followed by twelve amount cells
                // in the same order as the header labels, which completes all 13 columns.
                foreach (var montos in dynamicReporte.RsmnData.Montos)
                {
                    // The label joins CodSuc and the date. For example, CodSuc 2 on the 5th of
                    // March prints as "Suc. 2 - 05/03/" followed by the four-digit year. No
                    // culture is passed, so the slashes follow the current culture's date
                    // separator.
                    cell = new PdfPCell(new Phrase("Suc. " + montos.CodSuc + " - " + montos.Fecha.ToString("dd/MM/yyyy"), helvetica9));
                    cell.FixedHeight = 15f;
                    table.AddCell(cell);

                    // Each amount uses the N format in the es-UY culture, which groups thousands
                    // with a dot and uses a comma for decimals: 1234.5 becomes 1.234,50. A missing
                    // member, a null value or a value without this ToString overload makes the
                    // catch build an empty cell with default left alignment.
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.MntIVATasaMin).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    // AddCell sits after the try/catch, so a failed value still fills its column.
                    // That keeps every later amount under its own header.
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntIVATasaMin).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.MntIVATasaBas).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntIVATasaBas).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.MntIVAOtra).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntIVAOtra).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntExpyAsim).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntRetenido).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntNoGrv).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        cell = new PdfPCell(new Phrase((montos.TotMntImpPerc).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        // The value of TotMntIVAenSusp goes under the column headed "Tot. grv. IVA
                        // suspenso".
                        cell = new PdfPCell(new Phrase((montos.TotMntIVAenSusp).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                    try
                    {
                        // The last column prints TotMntTotal exactly as supplied; no sum of the
                        // other columns is computed here.
                        cell = new PdfPCell(new Phrase((montos.TotMntTotal).ToString("N", new CultureInfo("es-UY")), helvetica9));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    catch (Exception ex)
                    {
                        cell = new PdfPCell(new Phrase("", helvetica9));
                    }
                    table.AddCell(cell);
                }
                // The amounts table is added only after all rows are built. An exception that
                // escapes the loop, for example from an unbindable CodSuc or Fecha, therefore
                // leaves this table out while the title and counts tables remain in the document.
                doc.Add(table);
            }
        }
    }
}
