/*
 * Exports a list of DataTables to PDF and provides two lookup helpers. GenerarExportacionPdf opens
 * an A4 document on the caller's stream and adds the optional cover via GenerateCaratulaPdf. For
 * each table it then adds optional break and table titles through AddTitleTable, a header from
 * CreateHeaderTable and the rows from FillDataCells, reading every per-table list at the same
 * index as tables. ResolveCodeLabel maps a code to a label string by group membership, and
 * AppendColumnLetters produces spreadsheet-style column letters.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        private static readonly int[] PrimaryLabelCodes =
        {
            30985, 31014, 31037, 31070, 31131, 31180, 31239, 31298, 31357, 31412,
            31443, 31474, 31505, 6307, 31548, 31591, 31632, 31671, 31694, 31735,
            31774, 31813, 31872, 31897, 31916, 31935, 31954, 31993, 32010, 32053,
            32074, 6470, 32113, 6522, 32142, 6557, 32169, 32196, 32233, 32254,
            32295, 32334, 32383, 6398, 32430, 32457, 6656, 32474, 32501, 32510,
            32521, 32552, 32599, 32646, 32695, 32744, 32785, 32796, 32823, 32836,
            32867, 32886, 32901
        };

        private static readonly int[] SecondaryLabelCodes = { 32912, 32941 };

        private static readonly int[] TertiaryLabelCodes =
        {
            32984, 33013, 33040, 33077, 33118, 6698, 33155, 33184, 33227, 33264,
            33299, 33354, 33415
        };

        /// <summary>
        /// Compares code with strings fetched by id from StringLookup.StringTable. The primary
        /// group is tried first, so a code that matches several groups gets the primary label.
        /// Without an exact match, a substring test on two entries decides, otherwise the result is
        /// null. code must not be null, since Contains is called on it.
        /// </summary>
        private static string ResolveCodeLabel(string code)
        {
            foreach (var id in PrimaryLabelCodes)
                if (code == StringLookup.StringTable.GetString(id))
                    return StringLookup.StringTable.GetString(33446);

            foreach (var id in SecondaryLabelCodes)
                if (code == StringLookup.StringTable.GetString(id))
                    return StringLookup.StringTable.GetString(33465);

            foreach (var id in TertiaryLabelCodes)
                if (code == StringLookup.StringTable.GetString(id))
                    return StringLookup.StringTable.GetString(761);

            if (code.Contains(StringLookup.StringTable.GetString(6698)) ||
                code.Contains(StringLookup.StringTable.GetString(33488)))
                return StringLookup.StringTable.GetString(4679);

            return null;
        }

        /// <summary>
        /// Appends a 1-based column number to letters in bijective base 26, most significant letter
        /// first because the append follows the recursion; 0 appends nothing. Example: 28 gives
        /// remainder 2 and quotient 1, the recursion on 1 appends "A", then "B" follows, giving
        /// "AB".
        /// </summary>
        private static void AppendColumnLetters(int columnNumber, ref string letters)
        {
            if (columnNumber == 0)
                return;

            var remainder = columnNumber % 26;
            columnNumber /= 26;

            // A zero remainder counts as the highest digit: one is borrowed from the quotient
            // before recursing, and the table string 33531 is appended instead of a computed
            // letter.
            if (remainder == 0)
                AppendColumnLetters(columnNumber - 1, ref letters);
            else
                AppendColumnLetters(columnNumber, ref letters);

            if (remainder == 0)
            {
                letters = letters + StringLookup.StringTable.GetString(33531);
                return;
            }

            // Remainders 1 to 25 map to 'A' through 'Y' by adding 64.
            letters = letters + char.ConvertFromUtf32(remainder + 64);
        }

        /// <summary>
        /// Writes into pdfWriter and leaves it open so the caller can read or post-process it.
        /// tables, titulosTablas, titulosCorteControl, columnas, columnasWidth, aligns and
        /// negritaUltimaLinea are indexed together, so each non-null list needs at least as many
        /// entries as tables. columnasWidth cannot be omitted.
        /// </summary>
        public static void GenerarExportacionPdf(List<DataTable> tables, MemoryStream pdfWriter, string[,] cabezal,
            string tituloCabezal, int cabezalWidth, int firstColumnCabezalWidth, bool esHorizontal,
            List<string[]> columnas, List<float[]> columnasWidth, List<int[]> aligns,
            string[] rightInfo = null, List<bool> negritaUltimaLinea = null, bool pieGrande = false,
            List<string> titulosTablas = null, List<string> titulosCorteControl = null, bool ventaArticulos = false)
        {
            var pageSize = PageSize.A4;
            var marginLeft = 25f;
            var marginRight = 25f;
            var marginTop = 25f;
            // pieGrande reserves 40 points at the bottom instead of 25.
            var marginBottom = pieGrande ? 40 : 25;

            var document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);

            document.SetPageSize(esHorizontal ? PageSize.A4.Rotate() : PageSize.A4);

            var writer = PdfWriter.GetInstance(document, pdfWriter);
            writer.CloseStream = false;

            document.Open();

            if (cabezal != null || !string.IsNullOrEmpty(tituloCabezal))
                GenerateCaratulaPdf(document, tituloCabezal, cabezalWidth, firstColumnCabezalWidth, cabezal, rightInfo);

            if (tables != null)
            {
                // i advances even for null tables, so the parallel lists stay aligned with tables.
                var i = 0;
                foreach (var dataTable in tables)
                {
                    if (titulosCorteControl != null && titulosCorteControl[i] != null)
                    {
                        AddTitleTable(titulosCorteControl[i], document, cabezalWidth, true);
                    }

                    if (titulosTablas != null)
                        AddTitleTable(titulosTablas[i], document, cabezalWidth);

                    if (dataTable != null)
                    {
                        string[] columns = null;

                        // Falls back to the DataTable's own column names when there is no header
                        // list, or no entry at this index.
                        if (columnas?[i] == null)
                        {
                            columns = new string[dataTable.Columns.Count];
                            for (int j = 0; j < dataTable.Columns.Count; j++)
                            {
                                columns[j] = dataTable.Columns[j].ColumnName;
                            }
                        }

                        var table = CreateHeaderTable(columnas?[i] ?? columns, columnasWidth[i]);
                        // For a zero-column DataTable the header table is null, but FillDataCells
                        // then adds no cells, and the null check below skips the table.
                        FillDataCells(table, dataTable, aligns?[i], negritaUltimaLinea?[i] ?? false);
                        if (table != null)
                        {
                            document.Add(table);
                        }
                    }

                    i++;
                }
            }

            // Finishes the PDF; until this call the stream holds an incomplete file.
            document.Close();
        }

        /// <summary>
        /// Adds a one-cell, borderless, fixed-width title row 20 points below the previous content;
        /// null text adds nothing. The font is loaded, not embedded, from the relative path
        /// fonts/calibri.TTF, so that file must be reachable from the working directory.
        /// printedFirstTime selects 12-point text instead of 10-point.
        /// </summary>
        private static void AddTitleTable(string text, Document doc, float pdfWidth, bool printedFirstTime = false)
        {
            if (text != null)
            {
                var regularFont = new Font(BaseFont.CreateFont("fonts/calibri.TTF", 
       BaseFont.IDENTITY_H, 
       BaseFont.NOT_EMBEDDED), 10f, Font.BOLD);
                var bigFont = new Font(BaseFont.CreateFont("fonts/calibri.TTF", 
    BaseFont.IDENTITY_H, 
    BaseFont.NOT_EMBEDDED), 12f, Font.BOLD);

                var table = new PdfPTable(1)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = pdfWidth,
                    LockedWidth = true,
                    SpacingBefore = 20f
                };

                PdfPCell c;
                if (printedFirstTime)
                {
                    c = new PdfPCell(new Phrase(text, bigFont))
                    {
                        FixedHeight = 20f,
                        Border = PdfPCell.NO_BORDER
                    };
                }
                else
                {
                    c = new PdfPCell(new Phrase(text, regularFont))
                    {
                        FixedHeight = 20f,
                        Border = PdfPCell.NO_BORDER
                    };
                }

                table.AddCell(c);

                doc.Add(table);
            }
        }
    }
}
