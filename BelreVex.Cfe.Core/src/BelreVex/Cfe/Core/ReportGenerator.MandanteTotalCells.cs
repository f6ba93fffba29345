/*
 * Renders the per-client totals rows of the PDF report and supplies matching column widths for the
 * export. AddTotalesPorMandanteCells appends a label cell, then one right-aligned amount cell for
 * each of fifteen keys that the omitted list does not contain.
 * GenerarAnchosColumnasExportacionTotalesPorMandante builds its own omitted list with
 * GetMandanteOmittedFields and walks the same fifteen keys in the same order. A table sized from
 * those widths and filled using the same omitted list therefore gets one width per cell. Client
 * rows carry the business name and are shaded differently from the grand-total row labelled
 * TOTALES.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// Appends one row's worth of cells: a label cell, then one amount cell for each key in the
        /// fixed list of fifteen that camposANoMostrar does not contain. Keys are matched with
        /// List.Contains, which is exact and case-sensitive. The table needs one column more than
        /// the number of kept keys; otherwise PdfPTable carries the surplus cells into the next
        /// row. razonSocialContraparte decides whether this is a client row or the grand-total row.
        /// </summary>
        private static void AddTotalesPorMandanteCells(iTextSharp.text.pdf.PdfPTable table,
            ComprobanteTotalesPorMandante comprobanteTotalesPorMandante,
            string RUTMandanteContraparte,
            string razonSocialContraparte,
            List<string> camposANoMostrar)
        {
            // Both fonts are 9-point Helvetica in CP1252 and not embedded, and they are created
            // anew on every call. The bold one is used only for the TOTALES label.
            iTextSharp.text.Font fontBold = new iTextSharp.text.Font(iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA, iTextSharp.text.pdf.BaseFont.CP1252, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED), 9, iTextSharp.text.Font.BOLD);
            iTextSharp.text.Font fontRegular = new iTextSharp.text.Font(iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA, iTextSharp.text.pdf.BaseFont.CP1252, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED), 9);

            iTextSharp.text.pdf.PdfPCell celda;

            iTextSharp.text.BaseColor colorFondo = iTextSharp.text.BaseColor.White;
            // A non-empty business name marks a client row. A null or empty name marks the
            // grand-total row, which ignores RUTMandanteContraparte.
            if (!string.IsNullOrEmpty(razonSocialContraparte))
            {
                // Client rows use gray level 230 and the total row uses 200. Every amount cell
                // below copies colorFondo, so the whole row shares one shade.
                colorFondo = new iTextSharp.text.pdf.GrayColor(230);
                // RUTMandanteContraparte must be non-null here because its Length is read. A value
                // longer than 12 characters keeps its first 12 and gains "...", so a 15-character
                // value becomes 12 characters plus three dots. A value of 12 characters or fewer
                // passes unchanged.
                if (RUTMandanteContraparte.Length > 12)
                    RUTMandanteContraparte = RUTMandanteContraparte.Substring(0, 12) + "...";
                // The label joins name, RUT and the row's Cantidad, for example "Name -
                // 123456789012... - Cantidad: 7". FixedHeight pins the cell at 34 whatever the
                // text length.
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(razonSocialContraparte + " - " + RUTMandanteContraparte + " - Cantidad: " + comprobanteTotalesPorMandante.Cantidad, fontRegular))
                {
                    FixedHeight = 34
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            else
            {
                // The grand-total row is bold, uses gray 200 and a fixed height of 25, and shows
                // only Cantidad from comprobanteTotalesPorMandante.
                colorFondo = new iTextSharp.text.pdf.GrayColor(200);
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("TOTALES - Cantidad: " + comprobanteTotalesPorMandante.Cantidad, fontBold))
                {
                    FixedHeight = 25
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }

            // Every block below follows one pattern: skip the key if it is listed, otherwise read
            // the matching decimal property and add a formatted cell in the row's color. The block
            // order sets the column order and must stay in step with
            // GenerarAnchosColumnasExportacionTotalesPorMandante and with the table's header
            // cells.
            if (!camposANoMostrar.Contains("montoNetoIvaTasaMinima"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoNetoIvaTasaMinima;
                // The custom format "0,0.00" groups thousands and always shows two decimals. Its
                // separator symbols come from the es-UY culture rather than the machine's culture,
                // and a new CultureInfo is built for each cell.
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    // The value 2 is iTextSharp's right alignment. With the fixed two decimals, it
                    // lines the amounts up digit by digit down each column.
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("totalIvaTasaMinima"))
            {
                decimal valor = comprobanteTotalesPorMandante.TotalIvaTasaMinima;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoNetoIvaTasaBasica"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoNetoIvaTasaBasica;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("totalIvaTasaBasica"))
            {
                decimal valor = comprobanteTotalesPorMandante.TotalIvaTasaBasica;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoExportacionYAsimilados"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoExportacionYAsimilados;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("totalMontoRetenido"))
            {
                decimal valor = comprobanteTotalesPorMandante.TotalMontoRetenido;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("totalCreditosFiscales"))
            {
                decimal valor = comprobanteTotalesPorMandante.TotalCreditosFiscales;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoNoGravado"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoNoGravado;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoImpuestoPercibido"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoImpuestoPercibido;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoIvaEnSuspenso"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoIvaEnSuspenso;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoNetoIvaOtraTasa"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoNetoIvaOtraTasa;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("totalIvaOtraTasa"))
            {
                decimal valor = comprobanteTotalesPorMandante.TotalIvaOtraTasa;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoTotal"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoTotal;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            if (!camposANoMostrar.Contains("montoNoFacturable"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoNoFacturable;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
            // This is the last amount column. Any column appended after it also needs a width at
            // the same position in GenerarAnchosColumnasExportacionTotalesPorMandante.
            if (!camposANoMostrar.Contains("montoTotalAPagar"))
            {
                decimal valor = comprobanteTotalesPorMandante.MontoTotalAPagar;
                celda = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(valor.ToString("0,0.00", new System.Globalization.CultureInfo("es-UY")), fontRegular))
                {
                    HorizontalAlignment = 2
                };
                celda.BackgroundColor = colorFondo;
                table.AddCell(celda);
            }
        }

        /// <summary>
        /// Returns column widths for the per-client totals export: 290 for the label column, then
        /// one fixed width per kept key, in the same order as the cells of
        /// AddTotalesPorMandanteCells. With nothing omitted there are 16 entries summing to 2640.
        /// Each omitted key removes only its own width; dropping totalIvaTasaMinima, for example,
        /// removes one 110 and leaves 15 entries summing to 2530.
        /// </summary>
        public static List<int> GenerarAnchosColumnasExportacionTotalesPorMandante(List<ComprobanteTotalesPorMandante> reporteTotalesCfe)
        {
            // A key is dropped only when GetMandanteOmittedFields added an entry equal to it. A
            // null rows list throws inside that method.
            List<string> camposANoMostrar = GetMandanteOmittedFields(reporteTotalesCfe);
            List<int> anchosColumnas = new List<int>();
            // The label column is always present and always first, so the result never has fewer
            // than one entry.
            anchosColumnas.Add(290);
            if (!camposANoMostrar.Contains("montoNetoIvaTasaMinima")) anchosColumnas.Add(160);
            if (!camposANoMostrar.Contains("totalIvaTasaMinima")) anchosColumnas.Add(110);
            if (!camposANoMostrar.Contains("montoNetoIvaTasaBasica")) anchosColumnas.Add(175);
            if (!camposANoMostrar.Contains("totalIvaTasaBasica")) anchosColumnas.Add(110);
            if (!camposANoMostrar.Contains("montoExportacionYAsimilados")) anchosColumnas.Add(160);
            if (!camposANoMostrar.Contains("totalMontoRetenido")) anchosColumnas.Add(120);
            if (!camposANoMostrar.Contains("totalCreditosFiscales")) anchosColumnas.Add(220);
            if (!camposANoMostrar.Contains("montoNoGravado")) anchosColumnas.Add(110);
            if (!camposANoMostrar.Contains("montoImpuestoPercibido")) anchosColumnas.Add(205);
            if (!camposANoMostrar.Contains("montoIvaEnSuspenso")) anchosColumnas.Add(260);
            if (!camposANoMostrar.Contains("montoNetoIvaOtraTasa")) anchosColumnas.Add(230);
            if (!camposANoMostrar.Contains("totalIvaOtraTasa")) anchosColumnas.Add(160);
            if (!camposANoMostrar.Contains("montoTotal")) anchosColumnas.Add(110);
            if (!camposANoMostrar.Contains("montoNoFacturable")) anchosColumnas.Add(110);
            if (!camposANoMostrar.Contains("montoTotalAPagar")) anchosColumnas.Add(110);

            // The count is one plus the number of kept keys, which matches the cells added per row
            // when the same omitted list is used.
            return anchosColumnas;
        }
    }
}
