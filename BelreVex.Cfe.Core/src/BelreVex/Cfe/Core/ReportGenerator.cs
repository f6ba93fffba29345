/*
 * Builds an Xlsx workbook with the DevExpress streaming exporter and writes it to a file,
 * producing one worksheet per entry in tabNames. Each sheet is filled top to bottom in a fixed
 * order: column widths, an optional boxed key/value block, then for each DataTable its title rows,
 * header row(s) and striped data rows, and finally footer lines chosen by the boolean flags plus
 * an optional generation date. Rows and cells appear in the sheet in the order they are created,
 * so reordering the blocks moves content in the output. GetColumnFormatting supplies a fixed
 * number format for a few named tax columns, and ResolveCodeLabel is used as a fallback
 * number-format source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.Export;
using DevExpress.Export.Xl;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// The lists tables, anchosColumnas and tabNames are read by sheet position, so tables and
        /// anchosColumnas need an entry (which may be null) for every tab name. Per-table lists are
        /// also read by position: titulosTablas[k] belongs to the k-th table of a sheet, and
        /// cabezales, when given, replaces the header of every table on every sheet. Note that
        /// anchosColumnas is written to when the first width is raised.
        /// </summary>
        public static void GenerarExportacionExcelXL(List<List<DataTable>> tables, string fileName,
            List<List<int>> anchosColumnas,
            List<string> tabNames = null,
             string[,] informacionAdicional = null,
             List<DataTable> cabezales = null, bool reporteTotales = false, bool emitidos = false, bool f2181 = false, List<DataTable> titulosTablas = null, bool ventaArticulos = false,
             bool fechaDeGeneracion = true, bool retenciones = false)
        {
            // The exporter writes the document sequentially into the stream, which is why every
            // block below creates its columns, rows and cells strictly in display order.
            IXlExporter exporter = XlExport.CreateExporter(XlDocumentFormat.Xlsx);
            // FileMode.Create truncates an existing file with the same name. The stream is
            // disposed at the end, after the document's using block has finished writing into it.
            var fs = new FileStream(fileName, FileMode.Create);
            using (IXlDocument doc = exporter.CreateDocument(fs))
            {
                // Without names a single sheet is produced, so only tables[0] and
                // anchosColumnas[0] are used.
                if (tabNames == null)
                {
                    tabNames = new List<string> { "Tabla" };
                }
                // Create a worksheet and specify its name.
                for (int indiceHoja = 0; indiceHoja < tabNames.Count; indiceHoja++)
                {
                    // Each sheet is disposed before the next is created, which completes its
                    // content in the stream.
                    using (IXlSheet sheet = doc.CreateSheet())
                    {
                        sheet.Name = tabNames[indiceHoja];

                        // This list is the caller's own object, so the minimum-width adjustment
                        // below changes it in place.
                        List<int> anchos = anchosColumnas[indiceHoja];

                        #region Ancho de columnas

                        // At least two columns are always defined. A longer width list raises the
                        // count, and columns without a width default to 100 pixels. Example: null
                        // widths give two columns of 100 px; widths [80, 200, 150] give three
                        // columns of 135, 200 and 150 px.
                        int count = 2;
                        if (anchos != null)
                        {
                            if (anchos.Count > count) count = anchos.Count;
                        }
                        for (int j = 0; j < count; j++)
                        {
                            using (IXlColumn column = sheet.CreateColumn())
                            {

                                // The first column is forced to at least 135 pixels, presumably so
                                // that the labels of the additional-information block and the
                                // footer text, which all sit in column A, have room.
                                if (j == 0 && anchos != null && anchos.Count() > 0)
                                {
                                    if (anchos[j] < 135)
                                        anchos[j] = 135;
                                }
                                // Setting the column width
                                column.WidthInPixels = anchos != null && anchos.Count - 1 >= j ? anchos[j] : 100;
                            }
                        }

                        #endregion

                        #region Informacion adicional al reporte

                        // Se le agrega informacion adicional al reporte si es que existe
                        if (informacionAdicional != null)
                        {
                            // Regular 12-point Arial is used for the value column of the
                            // information block. SchemeStyle None stops the theme font from
                            // overriding the explicit name.
                            XlCellFormatting textoSimpleRepAdi = new XlCellFormatting();
                            textoSimpleRepAdi.Font = new XlFont();
                            textoSimpleRepAdi.Font.Name = "Arial";
                            textoSimpleRepAdi.Font.Size = 12;
                            textoSimpleRepAdi.Font.SchemeStyle = XlFontSchemeStyles.None;

                            // The bold variant is cloned from the regular one, so both share the
                            // same font name and size and differ only in weight.
                            XlCellFormatting textoNegritaRepAdi = new XlCellFormatting();
                            textoNegritaRepAdi.CopyFrom(textoSimpleRepAdi);
                            textoNegritaRepAdi.Font.Bold = true;


                            // An empty row is written before the information block as a spacer. A
                            // second one follows the block.
                            using (IXlRow row = sheet.CreateRow()) { }

                            // Each row of the two-dimensional array becomes one sheet row: column
                            // 0 becomes a bold label in column A, and column 1, if the array has
                            // it, becomes a value in column B. Columns beyond the second are
                            // ignored.
                            for (int i = 0; i < informacionAdicional.GetLength(0); i++)
                            {
                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = informacionAdicional[i, 0];
                                        cell.ApplyFormatting(textoNegritaRepAdi);


                                        // The borders of all rows together draw one box around the
                                        // block. Every label cell gets a left edge, the first row
                                        // adds the top edge and the last row adds the bottom edge.
                                        // With a single row, both top and bottom are set on the
                                        // same cell.
                                        XlBorder borderlineLeft = new XlBorder();
                                        if (i == 0)
                                        {
                                            borderlineLeft.TopColor = XlColor.FromArgb(0, 0, 0);
                                            borderlineLeft.TopLineStyle = XlBorderLineStyle.Thin;
                                        }
                                        borderlineLeft.LeftColor = XlColor.FromArgb(0, 0, 0);
                                        borderlineLeft.LeftLineStyle = XlBorderLineStyle.Thin;

                                        if (i == informacionAdicional.GetLength(0) - 1)
                                        {
                                            borderlineLeft.BottomColor = XlColor.FromArgb(0, 0, 0);
                                            borderlineLeft.BottomLineStyle = XlBorderLineStyle.Thin;
                                        }

                                        cell.ApplyFormatting(borderlineLeft);
                                    }
                                    // With a one-column array no value cell is created. The right
                                    // edge of the box is then never drawn.
                                    if (informacionAdicional.GetLength(1) > 1)
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = informacionAdicional[i, 1];
                                            cell.ApplyFormatting(textoSimpleRepAdi);


                                            XlBorder borderlineRight = new XlBorder();
                                            if (i == 0)
                                            {
                                                borderlineRight.TopColor = XlColor.FromArgb(0, 0, 0);
                                                borderlineRight.TopLineStyle = XlBorderLineStyle.Thin;
                                            }
                                            borderlineRight.RightColor = XlColor.FromArgb(0, 0, 0);
                                            borderlineRight.RightLineStyle = XlBorderLineStyle.Thin;

                                            if (i == informacionAdicional.GetLength(0) - 1)
                                            {
                                                borderlineRight.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                borderlineRight.BottomLineStyle = XlBorderLineStyle.Thin;
                                            }

                                            cell.ApplyFormatting(borderlineRight);
                                        }
                                    }
                                }
                            }

                            // This spacer row separates the information block from the first table
                            // title or header.
                            using (IXlRow row = sheet.CreateRow()) { }
                        }

                        #endregion

                        #region Carga de datos en las filas y celdas del archivo


                        // iTab advances once per table, including null or column-less tables, so
                        // it always equals i. Title k therefore lines up with table k on the
                        // sheet.
                        int iTab = 0;
                        // A null table list leaves the sheet with only widths and the information
                        // block. No footer lines and no date are written for it either, because
                        // those blocks are inside this check.
                        var tableList = tables[indiceHoja];
                        DataTable t = null;
                        if (tableList != null)
                        {
                            for (int i = 0; i < tableList.Count; i++)
                            {
                                t = tableList[i];

                                #region Agregado de títulos de las tablas

                                // The null-conditional only covers a missing title list. When the
                                // list exists, it still needs an element at this index, and a null
                                // element simply skips the titles.
                                if (titulosTablas?[iTab] != null)
                                {

                                    XlCellFormatting tituloReporte = new XlCellFormatting();
                                    tituloReporte.Font = new XlFont();
                                    tituloReporte.Font.Size = 13;
                                    tituloReporte.Font.SchemeStyle = XlFontSchemeStyles.None;
                                    tituloReporte.Font.Bold = true;


                                    XlCellFormatting textoNegrita = new XlCellFormatting();
                                    textoNegrita.Font = new XlFont();
                                    textoNegrita.Font.SchemeStyle = XlFontSchemeStyles.None;
                                    textoNegrita.Font.Bold = true;

                                    // Each title row writes only its first column's value, into
                                    // column A.
                                    for (int j = 0; j < titulosTablas[iTab].Rows.Count; j++)
                                    {
                                        using (IXlRow row = sheet.CreateRow())
                                        {
                                            using (IXlCell cell = row.CreateCell())
                                            {
                                                cell.Value = titulosTablas[iTab].Rows[j][0].ToString();
                                                // The larger 13-point bold style is used only for
                                                // the first line, and only when there are three or
                                                // more title lines. With one or two lines every line
                                                // is plain bold. Example: three lines give a
                                                // 13-point first line and two bold lines.
                                                if (titulosTablas[iTab].Rows.Count > 2 && j == 0)
                                                {
                                                    cell.ApplyFormatting(tituloReporte);
                                                }
                                                else
                                                {
                                                    cell.ApplyFormatting(textoNegrita);
                                                }
                                            }
                                        }
                                    }
                                }

                                #endregion

                                // Null tables and tables with no columns get no header or data
                                // rows, and no spacer rows below.
                                if (t != null && t.Columns.Count != 0)
                                {
                                    #region Titulo de columnas

                                    XlCellFormatting textoTituloColumna = new XlCellFormatting();
                                    textoTituloColumna.Font = new XlFont();
                                    textoTituloColumna.Font.Name = "Arial";
                                    textoTituloColumna.Font.Size = 13;
                                    textoTituloColumna.Font.SchemeStyle = XlFontSchemeStyles.None;
                                    textoTituloColumna.Font.Bold = true;
                                    textoTituloColumna.Fill = XlFill.SolidFill(XlColor.FromArgb(185, 205, 229));
                                    textoTituloColumna.Alignment = new XlCellAlignment();
                                    textoTituloColumna.Alignment.HorizontalAlignment = XlHorizontalAlignment.Center;
                                    textoTituloColumna.Alignment.VerticalAlignment = XlVerticalAlignment.Center;
                                    textoTituloColumna.Border = XlBorder.OutlineBorders(XlColor.FromArgb(0, 0, 0), XlBorderLineStyle.Thin);

                                    // When cabezales is supplied, its rows are written as the
                                    // header instead of the column names. Every table in cabezales
                                    // is emitted, and this happens again before each data table on
                                    // every sheet.
                                    if (cabezales != null)
                                    {
                                        for (int k = 0; k < cabezales.Count; k++)
                                        {
                                            for (int j = 0; j < cabezales[k].Rows.Count; j++)
                                            {
                                                using (IXlRow row = sheet.CreateRow())
                                                {
                                                    // One cell is created per item in the header row,
                                                    // using the header style plus a thin border on all
                                                    // four sides.
                                                    for (int h = 0; h < cabezales[k].Rows[j].ItemArray.Length; h++)
                                                    {
                                                        using (IXlCell cell = row.CreateCell())
                                                        {
                                                            cell.Value = cabezales[k].Rows[j][h].ToString();
                                                            cell.ApplyFormatting(textoTituloColumna);

                                                            XlBorder borderline = new XlBorder();
                                                            borderline.TopColor = XlColor.FromArgb(0, 0, 0);
                                                            borderline.TopLineStyle = XlBorderLineStyle.Thin;
                                                            borderline.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                            borderline.BottomLineStyle = XlBorderLineStyle.Thin;
                                                            borderline.LeftColor = XlColor.FromArgb(0, 0, 0);
                                                            borderline.LeftLineStyle = XlBorderLineStyle.Thin;
                                                            borderline.RightColor = XlColor.FromArgb(0, 0, 0);
                                                            borderline.RightLineStyle = XlBorderLineStyle.Thin;
                                                            cell.ApplyFormatting((XlCellFormatting)borderline);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Without cabezales, a single header row is built from the
                                        // DataTable column names.
                                        using (IXlRow row = sheet.CreateRow())
                                        {
                                            for (int j = 0; j < t.Columns.Count; j++)
                                            {
                                                using (IXlCell cell = row.CreateCell())
                                                {
                                                    cell.Value = t.Columns[j].ColumnName;
                                                    // Each header cell gets its own copy of the header
                                                    // style with the same fill set again. The visible
                                                    // result matches textoTituloColumna.
                                                    XlCellFormatting f = new XlCellFormatting();
                                                    f.CopyFrom(textoTituloColumna);
                                                    f.Fill = XlFill.SolidFill(XlColor.FromArgb(185, 205, 229));
                                                    cell.ApplyFormatting(f);
                                                }
                                            }
                                        }
                                    }

                                    // Data cells share left and right borders only. The bottom
                                    // border is added just on the table's last row, so the data
                                    // area forms a closed box under the header.
                                    XlBorder borderlineL = new XlBorder();
                                    borderlineL.LeftColor = XlColor.FromArgb(0, 0, 0);
                                    borderlineL.LeftLineStyle = XlBorderLineStyle.Thin;
                                    borderlineL.RightColor = XlColor.FromArgb(0, 0, 0);
                                    borderlineL.RightLineStyle = XlBorderLineStyle.Thin;

                                    // The white and grey formats are templates. Every cell copies
                                    // one of them before adjusting the bottom border and number
                                    // format, so the templates themselves stay unchanged from cell
                                    // to cell.
                                    XlCellFormatting colorBlanco = new XlCellFormatting();
                                    colorBlanco.Fill = XlFill.SolidFill(XlColor.FromArgb(255, 255, 255));
                                    colorBlanco.Border = borderlineL;

                                    // color de las celdas
                                    XlCellFormatting colorGris = new XlCellFormatting();
                                    colorGris.Fill = XlFill.SolidFill(XlColor.FromArgb(192, 192, 192));
                                    colorGris.Border = borderlineL;


                                    #endregion

                                    #region Ingreso de los datos en las celdas

                                    // Each DataRow becomes one sheet row, with one cell per item,
                                    // in column order.
                                    for (int j = 0; j < t.Rows.Count; j++)
                                    {
                                        using (IXlRow row = sheet.CreateRow())
                                        {
                                            for (int h = 0; h < t.Rows[j].ItemArray.Length; h++)
                                            {
                                                using (IXlCell cell = row.CreateCell())
                                                {
                                                    Type c;
                                                    // The striping rule depends on the sheet. On the
                                                    // first sheet, rows alternate by index: even rows
                                                    // are white and odd rows are grey. On other sheets,
                                                    // a row is grey when its first column is an empty
                                                    // string (or DBNull, whose ToString is empty) and
                                                    // white otherwise. Example: on sheet 2, a row whose
                                                    // first value is blank is shaded grey.
                                                    if (indiceHoja == 0)
                                                    {
                                                        if (j % 2 == 0)
                                                        {
                                                            XlCellFormatting colorBlanco2 = new XlCellFormatting();
                                                            colorBlanco2.CopyFrom(colorBlanco);
                                                            // The last data row gets a bottom edge, closing the
                                                            // border box of the table.
                                                            if (j == t.Rows.Count - 1)
                                                            {
                                                                colorBlanco2.Border.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                                colorBlanco2.Border.BottomLineStyle = XlBorderLineStyle.Thin;
                                                            }

                                                            // Number-format choice: a fixed format from
                                                            // GetColumnFormatting takes precedence and is
                                                            // assigned directly to the cell. Only when that
                                                            // returns null is the string from ResolveCodeLabel
                                                            // used, and only if it is non-empty. The stripe fill
                                                            // and borders are then applied on top in both cases.
                                                            string nbrFrmt = ResolveCodeLabel(t.Columns[h].ColumnName);
                                                            XlCellFormatting cmmFrmt = GetColumnFormatting(t.Columns[h].ColumnName);
                                                            if (cmmFrmt != null)
                                                            {
                                                                cell.Formatting = cmmFrmt;
                                                            }
                                                            else if (!string.IsNullOrEmpty(nbrFrmt))
                                                            {
                                                                colorBlanco2.NumberFormat = (XlNumberFormat)nbrFrmt;
                                                            }
                                                            cell.ApplyFormatting(colorBlanco2);
                                                        }
                                                        else
                                                        {
                                                            XlCellFormatting colorGris2 = new XlCellFormatting();
                                                            colorGris2.CopyFrom(colorGris);
                                                            if (j == t.Rows.Count - 1)
                                                            {
                                                                colorGris2.Border.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                                colorGris2.Border.BottomLineStyle = XlBorderLineStyle.Thin;
                                                            }
                                                            string nbrFrmt = ResolveCodeLabel(t.Columns[h].ColumnName);
                                                            XlCellFormatting cmmFrmt = GetColumnFormatting(t.Columns[h].ColumnName);
                                                            if (cmmFrmt != null)
                                                            {
                                                                cell.Formatting = cmmFrmt;
                                                            }
                                                            else if (!string.IsNullOrEmpty(nbrFrmt))
                                                            {
                                                                colorGris2.NumberFormat = (XlNumberFormat)nbrFrmt;
                                                            }
                                                            cell.ApplyFormatting(colorGris2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Empty first-column rows on later sheets are drawn
                                                        // grey. The formatting steps that follow are the
                                                        // same as in the first-sheet branches.
                                                        if (t.Rows[j][0].ToString() == "")
                                                        {
                                                            XlCellFormatting colorGris2 = new XlCellFormatting();
                                                            colorGris2.CopyFrom(colorGris);
                                                            if (j == t.Rows.Count - 1)
                                                            {
                                                                colorGris2.Border.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                                colorGris2.Border.BottomLineStyle = XlBorderLineStyle.Thin;
                                                            }
                                                            string nbrFrmt = ResolveCodeLabel(t.Columns[h].ColumnName);
                                                            XlCellFormatting cmmFrmt = GetColumnFormatting(t.Columns[h].ColumnName);
                                                            if (cmmFrmt != null)
                                                            {
                                                                cell.Formatting = cmmFrmt;
                                                            }
                                                            else if (!string.IsNullOrEmpty(nbrFrmt))
                                                            {
                                                                colorGris2.NumberFormat = (XlNumberFormat)nbrFrmt;
                                                            }
                                                            cell.ApplyFormatting(colorGris2);
                                                        }
                                                        else
                                                        {
                                                            XlCellFormatting colorBlanco2 = new XlCellFormatting();
                                                            colorBlanco2.CopyFrom(colorBlanco);
                                                            if (j == t.Rows.Count - 1)
                                                            {
                                                                colorBlanco2.Border.BottomColor = XlColor.FromArgb(0, 0, 0);
                                                                colorBlanco2.Border.BottomLineStyle = XlBorderLineStyle.Thin;
                                                            }
                                                            string nbrFrmt = ResolveCodeLabel(t.Columns[h].ColumnName);
                                                            XlCellFormatting cmmFrmt = GetColumnFormatting(t.Columns[h].ColumnName);
                                                            if (cmmFrmt != null)
                                                            {
                                                                cell.Formatting = cmmFrmt;
                                                            }
                                                            else if (!string.IsNullOrEmpty(nbrFrmt))
                                                            {
                                                                colorBlanco2.NumberFormat = (XlNumberFormat)nbrFrmt;
                                                            }
                                                            cell.ApplyFormatting(colorBlanco2);
                                                        }
                                                    }

                                                    // The value is written according to the column's
                                                    // declared type. Decimal is stored as double, Int32
                                                    // as int, DateTime as a date value, and anything
                                                    // else as text. For the three typed cases, an empty
                                                    // string form (including DBNull) leaves the cell
                                                    // value null, so the cell keeps its formatting but
                                                    // shows nothing.
                                                    c = t.Columns[h].DataType;
                                                    if (c == System.Type.GetType("System.Decimal"))
                                                    {
                                                        if (t.Rows[j][h].ToString() == "") cell.Value = (string)null;
                                                        else cell.Value = Convert.ToDouble(t.Rows[j][h]);
                                                    }
                                                    else if (c == System.Type.GetType("System.Int32"))
                                                    {
                                                        if (t.Rows[j][h].ToString() == "") cell.Value = (string)null;
                                                        else cell.Value = (int)t.Rows[j][h];
                                                    }
                                                    else if (c == System.Type.GetType("System.DateTime"))
                                                    {
                                                        if (t.Rows[j][h].ToString() == "") cell.Value = (string)null;
                                                        else cell.Value = (DateTime)t.Rows[j][h];
                                                    }
                                                    else cell.Value = t.Rows[j][h].ToString();

                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                }

                                // This advances even for skipped tables, keeping title lookup
                                // aligned with the table index.
                                iTab++;


                                // After each table that was drawn, one blank row follows. A second
                                // blank row is added unless this is the last table in the list, so
                                // tables are separated by two empty rows and the footer starts
                                // after one.
                                if (t != null && t.Columns.Count > 0)
                                {
                                    #region Filas de salto

                                    using (IXlRow row = sheet.CreateRow()) { }
                                    if (i != tableList.Count - 1)
                                    {
                                        using (IXlRow row = sheet.CreateRow()) { }
                                    }

                                    #endregion
                                }
                            }

                            // The footer line for this report is chosen by an exact,
                            // case-sensitive match on the sheet name.
                            if (tabNames[indiceHoja] == "Reporte efacs")
                            {
                                #region Pie de registro

                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = "Informes registrados ante la DNPI - Software Ejemplo";
                                    }
                                }

                                #endregion
                            }
                            // Footer lines are chosen in priority order: reporteTotales or f2181
                            // selects among three variants (f2181 first, then emitidos, then the
                            // default pair), and otherwise ventaArticulos, then retenciones. At
                            // most one of these groups is written. emitidos has no effect unless
                            // reporteTotales or f2181 is set.
                            if (reporteTotales || f2181)
                            {

                                // f2181 takes precedence over emitidos when both are set.
                                if (f2181)
                                {
                                    #region Información al pie solo si es EFAC-A, NC-A o ND-A reporte DGI

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Planilla SI";
                                        }
                                    }

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Ventas de exportación";
                                        }
                                    }
                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Importe total según factura de exportación";
                                        }
                                    }
                                    #endregion
                                }
                                else if (emitidos)
                                {
                                    #region Información al pie de totales solo emitidos sin filtros

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Planilla No 311-B";
                                        }
                                    }

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Operaciones exentas";
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Información al pie solo si es e-Ticket, NC-e o ND-e DGI

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value =   "Planilla No. 277.1";
                                        }
                                    }

                                    using (IXlRow row = sheet.CreateRow())
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Ventas exentas";
                                        }
                                    }


                                    #endregion
                                }
                            }
                            else if (ventaArticulos)
                            {
                                #region Información al pie (Venta artículos)

                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = "Planilla No. 311";
                                    }
                                }

                                #endregion
                            }
                            else if (retenciones)
                            {
                                #region Información al pie (Retenciones)

                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = "Planilla No. 302";
                                    }
                                }

                                #endregion
                            }
                            #region Generación de fecha al pie de página

                            // Two blank rows separate the date lines from the content above. The
                            // label and the date then each take their own row in column A.
                            if (fechaDeGeneracion)
                            {
                                using (IXlRow row = sheet.CreateRow()) { }
                                using (IXlRow row = sheet.CreateRow()) { }
                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = "Reporte generado el día";
                                    }
                                }
                                using (IXlRow row = sheet.CreateRow())
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        // The date is the local machine time, written as
                                        // dd/MM/yyyy text rather than a date value.
                                        cell.Value = DateTime.Now.ToString("dd/MM/yyyy");
                                    }
                                }
                            }

                            #endregion
                        }
                        #endregion
                    }
                }
            }

            // The stream is closed only after the document's using block has flushed the workbook
            // into it.
            fs.Dispose();
        }

        /// <summary>
        /// Maps a few exact column-header spellings to built-in number formats, returning null for
        /// every other name so the caller falls back to ResolveCodeLabel. The XlNumberFormat values
        /// are returned as XlCellFormatting through the library's implicit conversion. Matching is
        /// exact and case-sensitive, which is why several spellings of the same header are listed.
        /// </summary>
        static XlCellFormatting GetColumnFormatting(string colName)
        {
            switch (colName)
            {
                case "Importe Iva tasa básica":
                case "Iva tasa básica":
                case "Iva IVA tasa básica":
                case "IVA Tasa básica":
                    // The basic-rate columns use the Number format and the minimum-rate columns
                    // use Number2. Any header not listed here gets no fixed format.
                    return XlNumberFormat.Number;
                case "Importe Iva tasa mínima":
                case "Iva tasa mínima":
                case "IVA Tasa mínima":
                    return XlNumberFormat.Number2;
                default:
                    return null;
            }
        }
    }
}
