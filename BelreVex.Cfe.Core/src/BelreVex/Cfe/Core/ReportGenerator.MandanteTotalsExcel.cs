/*
 * Builds the currency-section header of the CFE totals PDF and turns per-client totals into
 * DataTables for spreadsheet export. BuildHeaderTable writes a currency caption straight into the
 * document and returns a second table holding only the column-title row, which the caller fills
 * and adds. That title row, GenerarAnchosColumnasExportacionTotales and CreateTotalesDataTable
 * walk the same fifteen Constants keys in the same order, so titles, widths and columns line up
 * when they get the same omitted list. GenerarExportacionTotalesPorMandanteExcel scans the rows
 * once, keeping running subtotals per client and per currency and writing them through
 * AddTotalsRow at each change and at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Data;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// Genera un header de tabla para totales cfe
        /// </summary>
        private static PdfPTable BuildHeaderTable(string tipoMoneda, Document document, List<string> camposQueNoSeUsaran)
        {

            // Both fonts are Times Roman in CP1252 and not embedded: 10-point bold for the
            // currency caption and 9-point regular for the column titles.
            Font headerTableTextFont = new Font(BaseFont.CreateFont(BaseFont.TIMES_ROMAN, BaseFont.CP1252, false), 10f, Font.BOLD);
            Font cellTextFont = new Font(BaseFont.CreateFont(BaseFont.TIMES_ROMAN, BaseFont.CP1252, false), 9f);

            //header
            PdfPTable tableHeader = new PdfPTable(1);
            tableHeader.HorizontalAlignment = Element.ALIGN_LEFT;
            tableHeader.SpacingBefore = 20.0f;
            // The caption table is one left-aligned column sized from 400 points against the A4
            // page, with 20 points of space before it.
            tableHeader.SetWidthPercentage(new float[] { 400.0f }, PageSize.A4);

            // tipoMoneda is upper-cased for the caption, so a null currency throws here. The cell
            // has no border and a fixed height of 20.
            PdfPCell headerCell1 = new PdfPCell(new Phrase("MONEDA " + tipoMoneda.ToUpper(), headerTableTextFont));
            headerCell1.Border = 0;
            headerCell1.FixedHeight = 20f;
            tableHeader.AddCell(headerCell1);

            // The caption is added to the document at once, while the column table is only
            // returned. The caller must add that table afterwards to keep it below the caption.
            document.Add(tableHeader);

            //list
            int numColumnas = 16 - camposQueNoSeUsaran.Count;
            // Sixteen is the label column plus fifteen possible data columns, so
            // camposQueNoSeUsaran must hold only keys from those fifteen, without duplicates,
            // because its Count sets the column count. The first column gets 60 and the rest split
            // 540 evenly. With 3 keys omitted, numColumnas is 13 and each of 12 data columns is 45
            // wide; with none omitted, each of 15 is 36.
            float anchoColumnas = 540f / (numColumnas - 1);

            PdfPTable t = new PdfPTable(numColumnas);
            t.HorizontalAlignment = Element.ALIGN_LEFT;
            // HeaderRows = 1 makes the title row built below repeat at the top of every page the
            // table spans.
            t.HeaderRows = 1;

            float[] anchosColumnas = new float[numColumnas];
            anchosColumnas[0] = 60f; // mes
            for (int i = 1; i < numColumnas; i++)
                anchosColumnas[i] = anchoColumnas;

            t.SetWidthPercentage(anchosColumnas, PageSize.A4);


            var headerColor = new GrayColor(200);


            PdfPCell headerCell;

            // The blank title over the label column is the only title cell given a fixed height,
            // 30.
            headerCell = new PdfPCell(new Phrase("", cellTextFont));
            headerCell.BackgroundColor = headerColor;
            headerCell.FixedHeight = 30f;
            headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
            t.AddCell(headerCell);

            // Each block adds the title for one key unless that key is listed. The order of these
            // fifteen blocks fixes the column order and matches
            // GenerarAnchosColumnasExportacionTotales and CreateTotalesDataTable.
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_EMITIDOS))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANTIDAD_EMITIDOS, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_ID_TIPO_CFE))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_TIPO, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_SERIE))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_SERIE, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_NRO_SERIE))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_NSERIE, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_FIRMADO))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_FIRMADOS, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_ANULADOS))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_ANULADOS, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_CORREO))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_CORREO, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_CORREO_ENTREGADO))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_CORREO_ENTREGADO, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_GENERADO))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_PDF_GENERADO, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_RESPUESTAS_DGI))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_RESP_DGI, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_RESPONDIDOS_CORRECTOS))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_RESP_DGI_OK, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_DESDE_MOVIL))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_CANT_DESDE_MOVIL, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_ORIGINAL))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_IMPORTE_ORIGINAL, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_IMPORTE_RESP_DGI, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI_OK))
            {
                headerCell = new PdfPCell(new Phrase(Constants.COLUMN_CFE_IMPORTE_RESP_DGI_OK, cellTextFont));
                headerCell.BackgroundColor = headerColor;
                headerCell.HorizontalAlignment = Element.ALIGN_CENTER;
                t.AddCell(headerCell);
            }


            // The returned table holds only the title row. Data rows appended by the caller start
            // at the second row, below the repeating header.
            return t;

        }

        /// <summary>
        /// Genera los anchos de columnas para la exportación de totales
        /// </summary>
        public static List<int> GenerarAnchosColumnasExportacionTotales(List<ComprobanteTotalesFechaComprobante> reporteTotalesCfe)
        {
            // The omitted keys come from GetOmittedTotalsFields over the date-based totals rows,
            // not from the per-client list used by the methods below.
            List<string> camposQueNoSeUsaran = GetOmittedTotalsFields(reporteTotalesCfe);

            List<int> anchos = new List<int>();
            anchos.Add(290); //periodo

            // Widths follow the key order of BuildHeaderTable's titles. They use the same numbers
            // as the per-client widths: 290 for the label column plus fifteen values summing to
            // 2350 when nothing is omitted.
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_EMITIDOS))
                anchos.Add(160);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_ID_TIPO_CFE))
                anchos.Add(110);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_SERIE))
                anchos.Add(175);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_NRO_SERIE))
                anchos.Add(110);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_FIRMADO)) //Cantidad documentos firmados
                anchos.Add(160);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_ANULADOS)) //Cantidad Anulados
                anchos.Add(120);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_CORREO))
                anchos.Add(220);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_CORREO_ENTREGADO))
                anchos.Add(110);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_GENERADO))
                anchos.Add(205);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_RESPUESTAS_DGI))
                anchos.Add(260);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_RESPONDIDOS_CORRECTOS))
                anchos.Add(230);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_DESDE_MOVIL))
                anchos.Add(160);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_ORIGINAL))
                anchos.Add(110);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI))
                anchos.Add(110);

            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI_OK))
                anchos.Add(110);
            // The list has one entry more than the number of kept keys.
            return anchos;
        }

        /// <summary>
        /// Splits the per-client rows into DataTables, one per run of the same currency. Rows are
        /// read in list order and only a change from the previous row is noticed, so the input must
        /// already be grouped by currency and, within that, by client; a currency that reappears
        /// later opens another table. For example, rows UYU/A, UYU/A, UYU/B, USD/C give a UYU table
        /// with subtotals for A and B and a currency total, then a USD table with a subtotal for C
        /// and a currency total. An empty list returns null.
        /// </summary>
        public static List<DataTable> GenerarExportacionTotalesPorMandanteExcel(List<ComprobanteTotalesPorMandante> reporteTotalesCfe, ComprobanteFiltroTotalesPorMandante filtro)
        {
            List<DataTable> tablesExcel = null;
            if (reporteTotalesCfe.Count > 0)
            {
                DataTable dt;
                // The first row seeds the current currency and client, so the loop treats that row
                // as a continuation rather than a change.
                string tipomoneda = reporteTotalesCfe[0].TipoMoneda;
                int? doctipo = reporteTotalesCfe[0].TipoDocMandante;
                string doc = reporteTotalesCfe[0].DocMandante;
                string razonSocial = reporteTotalesCfe[0].RazonSocial;

                // There are two running accumulators: one reset for each client and one reset for
                // each currency.
                ComprobanteTotalesPorMandante subtotalMandante = new ComprobanteTotalesPorMandante();
                ComprobanteTotalesPorMandante subtotalTipoMoneda = new ComprobanteTotalesPorMandante();
                // The omitted keys are computed once over all rows, so every currency table gets
                // the same columns, even where a kept field is zero for all rows of that currency.
                List<string> camposQueNoSeUsaran = GetMandanteOmittedFields(reporteTotalesCfe);
                dt = CreateTotalesDataTable(tipomoneda, camposQueNoSeUsaran);
                tablesExcel = new List<DataTable>() { dt };
                foreach (ComprobanteTotalesPorMandante r in reporteTotalesCfe)
                {
                    // A currency change also closes the current client. Both the client subtotal
                    // and the currency total are written to the old dt before dt is replaced.
                    if (r.TipoMoneda != tipomoneda)
                    {
                        AddTotalsRow(dt, subtotalMandante, razonSocial, doc, camposQueNoSeUsaran);
                        // A null name and document are passed for the currency total row.
                        AddTotalsRow(dt, subtotalTipoMoneda, null, null, camposQueNoSeUsaran);

                        tipomoneda = r.TipoMoneda;
                        doctipo = r.TipoDocMandante;
                        doc = r.DocMandante;
                        razonSocial = r.RazonSocial;
                        subtotalMandante = new ComprobanteTotalesPorMandante();
                        subtotalTipoMoneda = new ComprobanteTotalesPorMandante();

                        // The new table carries the new currency in its first column's name.
                        // Appending it keeps the tables in the input's currency order.
                        dt = CreateTotalesDataTable(tipomoneda, camposQueNoSeUsaran);
                        tablesExcel.Add(dt);

                    }
                    else
                    {
                        // Within one currency, a client change is detected by document type or
                        // document number only. A different RazonSocial alone does not start a new
                        // subtotal.
                        if (r.TipoDocMandante != doctipo || r.DocMandante != doc)
                        {
                            //principio de un mandante nuevo
                            AddTotalsRow(dt, subtotalMandante, razonSocial, doc, camposQueNoSeUsaran);
                            doctipo = r.TipoDocMandante;
                            doc = r.DocMandante;
                            razonSocial = r.RazonSocial;

                            subtotalMandante = new ComprobanteTotalesPorMandante();
                        }
                    }
                    // Accumulation runs after any flush and reset, so the current row counts
                    // toward the group it opens, not the one just closed.
                    AccumulateTotals(subtotalMandante, r);
                    AccumulateTotals(subtotalTipoMoneda, r);
                }

                // The loop ends with the last client and currency groups still open, so they are
                // written here, client first and then currency.
                AddTotalsRow(dt, subtotalMandante, razonSocial, doc, camposQueNoSeUsaran);
                AddTotalsRow(dt, subtotalTipoMoneda, null, null, camposQueNoSeUsaran);
            }
            return tablesExcel;
        }

        /// <summary>
        /// Builds an empty table whose columns mirror BuildHeaderTable's titles. The first column
        /// is named "MONEDA " plus tipoMoneda as given, not upper-cased, and is followed by one
        /// column per kept key in the same order. Column types come from Type.GetType on
        /// Constants.STRING_TYPE for the label column and Constants.INT64_TYPE for every data
        /// column.
        /// </summary>
        private static DataTable CreateTotalesDataTable(string tipoMoneda, List<string> camposQueNoSeUsaran)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("MONEDA " + tipoMoneda, System.Type.GetType(Constants.STRING_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_EMITIDOS)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANTIDAD_EMITIDOS, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_ID_TIPO_CFE)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_TIPO, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_SERIE)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_SERIE, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_NRO_SERIE)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_NSERIE, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_FIRMADO)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_FIRMADOS, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_ANULADOS)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_ANULADOS, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_CORREO)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_CORREO, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_CORREO_ENTREGADO)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_CORREO_ENTREGADO, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_PDF_GENERADO)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_PDF_GENERADO, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANTIDAD_RESPUESTAS_DGI)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_RESP_DGI, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_RESPONDIDOS_CORRECTOS)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_RESP_DGI_OK, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_CANT_DESDE_MOVIL)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_CANT_DESDE_MOVIL, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_ORIGINAL)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_IMPORTE_ORIGINAL, System.Type.GetType(Constants.INT64_TYPE)));
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_IMPORTE_RESP_DGI, System.Type.GetType(Constants.INT64_TYPE)));
            // The title constants must differ from each other and from the first column's name,
            // because DataTable rejects duplicate column names.
            if (!camposQueNoSeUsaran.Contains(Constants.CFE_IMPORTE_RESPONDIDO_DGI_OK)) dt.Columns.Add(new DataColumn(Constants.COLUMN_CFE_IMPORTE_RESP_DGI_OK, System.Type.GetType(Constants.INT64_TYPE)));
            return dt;
        }
    }
}
