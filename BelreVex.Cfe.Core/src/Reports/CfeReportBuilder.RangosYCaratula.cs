/*
 * Draws two parts of a CFE summary report with iTextSharp: a boxed cover of ReporteDefType's
 * Caratula (issuer RUT, send date, send sequence, voucher count) and, for one voucher type, a
 * table of number ranges laid out three to a row. Both methods add their tables straight to the
 * open Document, so they appear in the order the caller invokes them.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using BelreVex.Cfe.Common.Xml.Types;
using Rectangle = iTextSharp.text.Rectangle;

namespace Reports
{
    internal partial class CfeReportBuilder
    {
        /// <summary>
        /// Nothing is printed when rangos is null. utilOAnu is appended to the title as given.
        /// </summary>
        private void CargarRangoComprobanteReporte(string tipoComprobante, iTextSharp.text.Document doc, dynamic rangos, string utilOAnu)
        {
            if (rangos != null)
            {
                iTextSharp.text.pdf.PdfPTable table = new iTextSharp.text.pdf.PdfPTable(1);
                table.HorizontalAlignment = 0;
                table.SetWidthPercentage(new float[] { 600f }, PageSize.A4);
                iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new Phrase(FormatTipoCFE(tipoComprobante).ToUpper() + " ELECTRÓNICO" + utilOAnu, LabelFont));
                cell.Border = 0;
                cell.FixedHeight = 30f;
                table.AddCell(cell);
                doc.Add(table);
                // The 11 columns are three groups of number/from/to with a spacer column between
                // groups. The relative widths 9×55 + 2×20 add up to 535, which matches TotalWidth,
                // so each range column is 55 points and each spacer 20.
                table = new iTextSharp.text.pdf.PdfPTable(11);
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                // The header row is repeated on each page the table spans.
                table.HeaderRows = 1;
                table.TotalWidth = 535;
                table.LockedWidth = true;
                table.SetWidthPercentage(new float[] { 55, 55, 55, 20, 55, 55, 55, 20, 55, 55, 55 }, PageSize.A4);
                // Three groups of three headers plus two spacers make 11 cells, exactly one full
                // row.
                for (int g = 1; g <= 3; g++)
                {
                    cell = new PdfPCell(new Phrase("Nro. Rango", LabelFont));
                    cell.FixedHeight = 20f;
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("Desde", LabelFont));
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("Hasta", LabelFont));
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    if (g < 3)
                    {
                        PdfPCell vacio = new PdfPCell();
                        vacio.Border = Rectangle.NO_BORDER;
                        cell = vacio;
                        table.AddCell(cell);
                    }
                }
                // i is the 1-based position of the current range.
                var i = 1;
                foreach (var item in rangos)
                {
                    //Nro. de rango
                    cell = new PdfPCell(new Phrase(item.CodRango, CellFont));
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    //Desde
                    cell = new PdfPCell(new Phrase(item.NroInicio, CellFont));
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    //Hasta
                    cell = new PdfPCell(new Phrase(item.NroFinal, CellFont));
                    cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    table.AddCell(cell);
                    // A borderless spacer follows the first and second range of a row. The third
                    // range ends the row at 11 cells, so it gets none.
                    if (i % 3 != 0)
                    {
                        PdfPCell vacio = new PdfPCell();
                        vacio.Border = Rectangle.NO_BORDER;
                        cell = vacio;
                        table.AddCell(cell);
                    }
                    i++;
                }
                // With 4 ranges the remainder is 1, and the last row holds 4 cells (a range plus a
                // spacer), so 7 more are needed. With 5 ranges the remainder is 2, the row holds 8
                // cells, and 3 more are needed. iText would not print a row left short of 11
                // cells.
                var restaTablaRangos = (i - 1) % 3;
                if (restaTablaRangos != 0)//Comprueba si necesita se corta una fila carga la cantidad necesaria celdas vacias
                {
                    var celdasVaciasNecesarias = 0;
                    switch (restaTablaRangos)
                    {
                        case 1: celdasVaciasNecesarias = 7; break;
                        case 2: celdasVaciasNecesarias = 3; break;
                        default: break;
                    }
                    // Padding cells keep their default border and print as empty boxes.
                    for (int g = 0; g < celdasVaciasNecesarias; g++)
                    {
                        PdfPCell vacio = new PdfPCell();
                        // The fourth padding cell (g == 3) sits in the spacer column between the
                        // second and third groups, so it is made borderless. Only the 7-cell case
                        // reaches it.
                        if (g == 3)
                        {
                            vacio = new PdfPCell();
                            vacio.Border = Rectangle.NO_BORDER;
                        }
                        cell = vacio;
                        table.AddCell(cell);
                    }
                }
                table.SpacingAfter = 20f;
                doc.Add(table);
            }
        }

        /// <summary>
        /// The table has two columns and a locked width of totalWidth. wColCab sets the label
        /// share, so 30 gives a 30:70 split.
        /// </summary>
        private void WriteCaratula(ReporteDefType ced, iTextSharp.text.Document doc, string text, int totalWidth, int wColCab)
        {
            iTextSharp.text.pdf.PdfPTable caratula = new iTextSharp.text.pdf.PdfPTable(2);
            caratula.HorizontalAlignment = iTextSharp.text.pdf.PdfPCell.ALIGN_LEFT;
            caratula.TotalWidth = totalWidth;
            caratula.LockedWidth = true;
            caratula.SetWidthPercentage(new float[] { wColCab, 100 - wColCab }, PageSize.A4);
            // The title spans both columns on a black background.
            iTextSharp.text.pdf.PdfPCell ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase(text, TitleFont));
            ecaratula.FixedHeight = 20f;
            ecaratula.Colspan = 2;
            ecaratula.HorizontalAlignment = iTextSharp.text.pdf.PdfPCell.ALIGN_CENTER;
            ecaratula.BackgroundColor = iTextSharp.text.BaseColor.Black;
            caratula.AddCell(ecaratula);
            // Labels draw only a left border and values only a right one, and the last row also
            // draws a bottom border. Under the header they form an open-topped box. Each label's
            // 20-point height sets its row's height.
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase("RUT".ToString(), LabelFont))
            {
                FixedHeight = 20f,
                Border = Rectangle.LEFT_BORDER
            };
            caratula.AddCell(ecaratula);
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase(ced.Caratula.RUCEmisor, ValueFont))
            {
                Border = Rectangle.RIGHT_BORDER
            };
            caratula.AddCell(ecaratula);
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase("Fecha envio".ToString(), LabelFont))
            {
                FixedHeight = 20f,
                Border = Rectangle.LEFT_BORDER
            };
            caratula.AddCell(ecaratula);
            // The date prints as day/month/four-digit year.
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase(ced.Caratula.FechaResumen.ToString("dd/MM/yyyy"), ValueFont))
            {
                Border = Rectangle.RIGHT_BORDER
            };
            caratula.AddCell(ecaratula);
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase("Sec. envio", LabelFont))
            {
                FixedHeight = 20f,
                Border = Rectangle.LEFT_BORDER
            };
            caratula.AddCell(ecaratula);
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase(ced.Caratula.SecEnvio, ValueFont))
            {
                Border = Rectangle.RIGHT_BORDER
            };
            caratula.AddCell(ecaratula);
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase("Cant. Comp.", LabelFont))
            {
                FixedHeight = 20f,
                Border = Rectangle.LEFT_BORDER | Rectangle.BOTTOM_BORDER
            };
            caratula.AddCell(ecaratula);
            // A missing voucher count prints as "0".
            ecaratula = new iTextSharp.text.pdf.PdfPCell(new Phrase(ced.Caratula.CantComprobantes ?? "0", ValueFont))
            {
                Border = Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER
            };
            caratula.AddCell(ecaratula);
            caratula.SpacingAfter = 10f;
            doc.Add(caratula);
        }
    }
}
