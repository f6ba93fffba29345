/*
 * Builds PDF reports of voucher totals per mandante, plus table helpers shared with other exports.
 * GenerarExportacionTotalesPdfPorMandante opens a landscape A4 document and draws a cover box
 * through GenerateCaratulaPdf, using rows from TituloReporteTotalesPdfPorMandante. It then walks
 * the records in list order, writing one table per currency, with a subtotal row whenever the
 * mandante changes and a currency total whenever the currency changes. The finished PDF goes
 * through Exportacion.CreateFooterPdf and is returned as a byte array, or as null on any
 * exception. TituloReporteTotalesPorMandanteExcel yields the same header data, with title and
 * blank rows, for a spreadsheet layout.
 */
using System;
using System.Collections.Generic;

namespace BelreVex.Cfe.Core
{
    using global::BelreVex.Cfe.Common.Entities;
    using global::BelreVex.Cfe.Common.Exportation;
    using System.IO;
    using iTextSharp.text;
    using iTextSharp.text.pdf;

    public static partial class ReportGenerator  {

        /// <summary>
        /// Writes every value of tableData into tableLayout in row-major order, so tableLayout must
        /// have exactly tableData.Columns.Count columns or values shift into the wrong columns.
        /// When fila is true, only the last row is set in bold.
        /// </summary>
        static void FillDataCells(PdfPTable tableLayout, System.Data.DataTable tableData, int[] columnAlignments, bool fila = false) {
            var bF = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 9);
            var bFBold = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 9, Font.BOLD);
            var colorFilaPar = new BaseColor(240, 240, 240);
            for (int j = 0; j < tableData.Rows.Count; j++) {
                // The seed colour is gray, so row 0 flips to white, row 1 to gray, row 2 to white,
                // and so on.
                colorFilaPar = colorFilaPar.B == 240 ? BaseColor.White : new BaseColor(240, 240, 240);
                for (int k = 0; k < tableData.Columns.Count; k++) {
                    var cellText="";
                    // Dispatches on the runtime type of the cell value; DBNull and every other
                    // type fall to ToString, and DBNull renders as an empty string.
                    switch (tableData.Rows[j][k].GetType().FullName) {
                        case "System.DateTime":
                            var fechacell = (DateTime)tableData.Rows[j][k];
                            cellText = fechacell.ToString("yyyy-MM-dd");
                            break;
                        case "System.Decimal":
                            var cell = (decimal)tableData.Rows[j][k];
                            // Decimals always get two decimals with Spanish grouping whatever the
                            // server culture, e.g. 12345.5 becomes "12.345,50".
                            cellText = cell.ToString("N2",System.Globalization.CultureInfo.GetCultureInfo("es-ES"));
                            break;
                        default:
                            cellText = tableData.Rows[j][k].ToString();
                            break;
                    }
                    PdfPCell pdfCell = new PdfPCell(new Phrase(cellText, tableData.Rows.Count == (j + 1) && fila ? bFBold : bF)) {
                        MinimumHeight = 15f,
                        BackgroundColor = colorFilaPar,
                        HorizontalAlignment = columnAlignments != null ? columnAlignments[k] : Element.ALIGN_CENTER
                    };
                    tableLayout.AddCell(pdfCell);
                }
            }
        }

        /// <summary>
        /// Builds a table whose single header row repeats on every page it spans. Returns null when
        /// columns is empty, so callers must check the result before adding it to a document.
        /// </summary>
        static PdfPTable CreateHeaderTable(string[] columns, float[] headerwidths) {
            var headerFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 12, Font.BOLD);
            PdfPTable table = null;
            if (columns.Length > 0) {
                table = new PdfPTable(columns.Length) {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    HeaderRows = 1,
                    SpacingBefore = 10f,
                    SpacingAfter = 10f
                };
                // SetWidthPercentage needs exactly one width per column; the widths are taken as
                // points, and the table percentage is derived from their sum against the A4
                // portrait width.
                table.SetWidthPercentage(headerwidths, PageSize.A4);
                var currentcolor = BaseColor.LightGray;
                foreach (string column in columns) {
                    PdfPCell cell = new PdfPCell(new Phrase(column, headerFont)) {
                        BackgroundColor = currentcolor,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        FixedHeight = 20f
                    };
                    table.AddCell(cell);
                }
            }
            return table;
        }

        /// <summary>
        /// Adds the cover block: an optional right-aligned, borderless list of rightInfo lines,
        /// then a two-column box cabezalWidth points wide, with a black title bar and one
        /// label/value row per first index of cabezal.
        /// </summary>
        public static void GenerateCaratulaPdf(Document doc, string titulo, int cabezalWidth, int firstColumnCabezalWidth, string[,] cabezal, string [] rightInfo=null) {
            var headerFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 12, Font.BOLD, BaseColor.White);
            var tableitemFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 10, Font.BOLD);
            var bFBold = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 10);
            PdfPTable tableLayout;
            PdfPCell cell;
            if (rightInfo != null) {
                tableLayout = new PdfPTable(1) {
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    TotalWidth = cabezalWidth,
                    SpacingAfter = 10f
                };
                foreach (string rowi in rightInfo) {
                    cell = new PdfPCell(new Phrase($@"{rowi}", tableitemFont)) {
                        Border = Rectangle.NO_BORDER,
                        HorizontalAlignment = Element.ALIGN_RIGHT
                    };
                    tableLayout.AddCell(cell);
                }
                doc.Add(tableLayout);
            }
            // LockedWidth makes TotalWidth govern, so the widths below only set proportions; with
            // 800 and 18, the label column gets 144 points and the value column 656.
            tableLayout= new PdfPTable(2) {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = cabezalWidth,
                LockedWidth = true,
            };
            tableLayout.SetWidthPercentage(new float[] { firstColumnCabezalWidth, 100 - firstColumnCabezalWidth }, PageSize.A4);
            cell = new PdfPCell(new Phrase($@"{titulo}", headerFont)) {
                BackgroundColor = BaseColor.Black,
                FixedHeight = 20f,
                Colspan = 2,
                HorizontalAlignment = Element.ALIGN_CENTER
            };
            tableLayout.AddCell(cell);
            tableLayout.SpacingAfter = 10f;
            // Label cells carry only a left border and value cells only a right one, so together
            // the rows form the sides of a box.
            if (cabezal != null) {
                for (var i = 0; i < cabezal.GetLength(0); i++) {
                    cell = new PdfPCell(new Phrase(cabezal[i, 0], tableitemFont)) {
                        Border = Rectangle.LEFT_BORDER,
                        FixedHeight = 20f
                    };
                    tableLayout.AddCell(cell);
                    cell = new PdfPCell(new Phrase(cabezal[i, 1], bFBold)) {
                        Border = Rectangle.RIGHT_BORDER
                    };
                    tableLayout.AddCell(cell);
                }
                // An empty full-width cell closes the box with its bottom edge.
                cell = new PdfPCell() {
                    Colspan = 2,
                    Border = Rectangle.BOTTOM_BORDER + Rectangle.LEFT_BORDER + Rectangle.RIGHT_BORDER
                };
                tableLayout.AddCell(cell);
            }
            doc.Add(tableLayout);
        }

        /// <summary>
        /// Records must arrive grouped, with each currency contiguous and each mandante contiguous
        /// within it. Groups break whenever consecutive values differ, so an unsorted list yields
        /// repeated subtotal rows and tables.
        /// </summary>
        public static byte[] GenerarExportacionTotalesPdfPorMandante(List<ComprobanteTotalesPorMandante> reporteTotalesCfe, ComprobanteFiltroTotalesPorMandante filtro, bool pesos) {
            try {
                var stream = new MemoryStream();
                Document documento = new Document(PageSize.A4, 25, 25, 25, 25);
                documento.SetPageSize(PageSize.A4.Rotate());
                PdfWriter writer = PdfWriter.GetInstance(documento, stream);
                // Keeps stream open after documento.Close() so its bytes can still be handed to
                // CreateFooterPdf.
                writer.CloseStream = false;
                documento.Open();

                // For example, pesos true with DocMandante "X" gives "Reporte de Totales en $ de
                // X".
                string titulo=$"Reporte de Totales{(pesos?" en $":"")}{(!string.IsNullOrEmpty(filtro.DocMandante)?" de "+filtro.DocMandante:"")}";

                // The company name is looked up only when the filter names a mandante, and is
                // taken from the first record.
                var empresa = !string.IsNullOrEmpty(filtro.DocMandante) && reporteTotalesCfe.Count > 0 ? reporteTotalesCfe[0].RazonSocial : "";

                var datosreporte = TituloReporteTotalesPdfPorMandante(filtro, empresa);
                GenerateCaratulaPdf(documento, titulo, 800, 18, datosreporte);
                var camposOmitidos = GetMandanteOmittedFields(reporteTotalesCfe);
                if (reporteTotalesCfe.Count > 0) {
                    // The group keys start from the first record, so the first iteration never
                    // flushes an empty group.
                    var mandanteActualMoneda = reporteTotalesCfe[0].TipoMoneda;
                    var actualTipoDocMandante = reporteTotalesCfe[0].TipoDocMandante;
                    var actualDocMandante = reporteTotalesCfe[0].DocMandante;
                    var actualnombreMandante= reporteTotalesCfe[0].RazonSocial;
                    var totales = new ComprobanteTotalesPorMandante();
                    var totalesPorMoneda = new ComprobanteTotalesPorMandante();
                    var tableLayout = BuildHeaderTable(mandanteActualMoneda, documento, camposOmitidos);
                    foreach (ComprobanteTotalesPorMandante totalCfeEnAlta in reporteTotalesCfe) {
                        var cfe = totalCfeEnAlta;
                        // A currency change flushes both the open mandante subtotal and the
                        // currency total, adds the finished table, and starts a fresh table for
                        // the new currency.
                        if (cfe.TipoMoneda != mandanteActualMoneda) {
                            AddTotalesPorMandanteCells(tableLayout, totales,actualnombreMandante ,actualDocMandante, camposOmitidos);
                            AddTotalesPorMandanteCells(tableLayout, totalesPorMoneda, null, null, camposOmitidos);
                            documento.Add(tableLayout);
                            mandanteActualMoneda = cfe.TipoMoneda;
                            actualTipoDocMandante = cfe.TipoDocMandante;
                            actualDocMandante = cfe.DocMandante;
                            actualnombreMandante = cfe.RazonSocial;
                            totales = new ComprobanteTotalesPorMandante();
                            totalesPorMoneda = new ComprobanteTotalesPorMandante();
                            tableLayout = BuildHeaderTable(mandanteActualMoneda, documento, camposOmitidos);
                        } else if (cfe.TipoDocMandante != actualTipoDocMandante || cfe.DocMandante != actualDocMandante) {
                            AddTotalesPorMandanteCells(tableLayout, totales,actualnombreMandante, actualDocMandante,camposOmitidos);
                            actualTipoDocMandante = cfe.TipoDocMandante;
                            actualDocMandante = cfe.DocMandante;
                            actualnombreMandante = cfe.RazonSocial;
                            totales = new ComprobanteTotalesPorMandante();
                        }
                        // Accumulation runs after any reset, so the record that triggered a break
                        // becomes the first member of the new group.
                        AccumulateTotals(totales, cfe);
                        AccumulateTotals(totalesPorMoneda, cfe);
                    }
                    // Flushes the last mandante and currency groups, which the loop itself never
                    // closes.
                    AddTotalesPorMandanteCells(tableLayout, totales,actualnombreMandante, actualDocMandante, camposOmitidos);
                    AddTotalesPorMandanteCells(tableLayout, totalesPorMoneda, null,null,camposOmitidos);

                    documento.Add(tableLayout);

                }
                // Closing completes the PDF in stream, which is why CreateFooterPdf is called only
                // after this.
                documento.Close();

                MemoryStream outputStream = Exportacion.CreateFooterPdf(stream);
                // The copy length comes from outputStream.Position, so the footer stream must be
                // left positioned at the end of its content.
                var encryptedFile = new byte[outputStream.Position];
                outputStream.Position = 0;
                outputStream.Read(encryptedFile, 0, encryptedFile.Length);

                stream.Close();
                stream.Dispose();
                outputStream.Close();
                outputStream.Dispose();
                return encryptedFile;
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Returns three label/value rows when the filter has a mandante document, otherwise only
        /// the two date rows. The name is appended after " - " only when it is non-empty.
        /// </summary>
        public static string[,] TituloReporteTotalesPdfPorMandante(ComprobanteFiltroTotalesPorMandante filtro, string nombreMandante) {
            string[,] datosreporte = null;
            if (!string.IsNullOrEmpty(filtro.DocMandante)) {
                datosreporte = new string[,]{
                    { "Fecha Desde", filtro.FechaComprobanteDesde.ToString("yyyy-MM-dd") },
                    { "Fecha Hasta", filtro.FechaComprobanteHasta.ToString("yyyy-MM-dd") },
                    { "Documento mandante", filtro.DocMandante+(!string.IsNullOrEmpty(nombreMandante)?" - "+nombreMandante:"") }
                };
            } else {
                datosreporte = new string[,]{
                    { "Fecha Desde", filtro.FechaComprobanteDesde.ToString("yyyy-MM-dd") },
                    { "Fecha Hasta", filtro.FechaComprobanteHasta.ToString("yyyy-MM-dd") },
                };
            }
            return datosreporte;
        }
        /// <summary>
        /// Same rows as TituloReporteTotalesPdfPorMandante, but preceded by a title row and a blank
        /// row, giving five or four rows; the second cell is empty wherever no value applies.
        /// </summary>
        public static string[,] TituloReporteTotalesPorMandanteExcel(ComprobanteFiltroTotalesPorMandante filtro, bool pesos, string nombreMandante) {
            string[,] datosreporte = null;
            if (!string.IsNullOrEmpty(filtro.DocMandante)) {
                datosreporte = new string[,]{
                    { $"Reporte de Totales{(pesos?" en $":"")}", "" },
                    { "", "" },
                    { "Fecha Desde", filtro.FechaComprobanteDesde.ToString("yyyy-MM-dd") },
                    { "Fecha Hasta", filtro.FechaComprobanteHasta.ToString("yyyy-MM-dd") },
                    { "Documento mandante", filtro.DocMandante+(!string.IsNullOrEmpty(nombreMandante)?" - "+nombreMandante:"") }
                };
            } else {
                datosreporte = new string[,]{
                    { $"Reporte de Totales{(pesos?" en $":"")}", "" },
                    { "", "" },
                    { "Fecha Desde", filtro.FechaComprobanteDesde.ToString("yyyy-MM-dd") },
                    { "Fecha Hasta", filtro.FechaComprobanteHasta.ToString("yyyy-MM-dd") },
                };
            }
            return datosreporte;
        }
    }
}
