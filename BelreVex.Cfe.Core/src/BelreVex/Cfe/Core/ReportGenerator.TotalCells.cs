using System.Collections.Generic;
using System.Data;
using System.Globalization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// The PDF form of AddTotalsRow: one row of cells (the label, then the amounts not listed
        /// in listaColumnasOmitidas) with the same label and the same columns, in the same order,
        /// as the spreadsheet row; amounts in the es-UY "0,0.00" form, right aligned.
        /// </summary>
        internal static void AddInvoiceTotalCells(PdfPTable table, ComprobanteTotalesFechaComprobante grupo, int? dia, int? mes, int? anio, CfeTypes? cfe, int? cantidad, List<string> listaColumnasOmitidas)
        {
            DataTable dt = CreateTotalsTable(string.Empty, listaColumnasOmitidas);
            AddTotalsRow(dt, grupo, dia, mes, anio, cfe, cantidad, listaColumnasOmitidas);
            Font font = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED), 9);
            CultureInfo uy = CultureInfo.GetCultureInfo("es-UY");
            DataRow row = dt.Rows[0];
            table.AddCell(new PdfPCell(new Phrase(row[0].ToString(), font)));
            for (int i = 1; i < dt.Columns.Count; i++)
                table.AddCell(new PdfPCell(new Phrase(((decimal)row[i]).ToString("0,0.00", uy), font)) { HorizontalAlignment = Element.ALIGN_RIGHT });
        }
    }
}
