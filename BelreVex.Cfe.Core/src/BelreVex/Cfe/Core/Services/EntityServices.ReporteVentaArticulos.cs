/*
 * Builds a sales-by-article report from a list of emitted CFE rows and writes it as an Excel or
 * PDF file named after the export record's Id. The rows are walked once. Each row's detail lines
 * are taken from the row itself, or fetched through ExportCfeDetails when the row has no detail
 * IdCfe. They are filtered by code and name and folded into shared totals by
 * AccumulateArticleTotals, while progress is saved on the export record every 100 distinct CFEs.
 * The totals are then sorted into one DataTable, and a header block is chosen from which sucursal,
 * caja and document filters were given. ReportGenerator renders the file, and the export record
 * moves to Finalizado and then Generado through dalServices.UpdateExportacionCfe, with a failed
 * update ending the method early.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    using global::BelreVex.Cfe.Common.Entities;

    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// A null or empty list skips the accumulation and progress updates, so Estado is never set
        /// to Finalizado, but an empty report is still generated and marked Generado. A null codigo
        /// or nombre disables that filter, and tipoDocumento only decides whether a DOCUMENTO
        /// header row is added; its value is not otherwise read.
        /// </summary>
        public void GenerarExportacionReporteVentaArticulos(ITransactionDescriptor td, List<CfeEmitido> list, Common.Exportation.ExportacionCfe exportacion, FormatoGeneracionReporte formato, DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, int? idSucursal, int? idCaja, string codigo, string nombre,  int? tipoDocumento = null, string numeroDocumento = null, string nombreCliente = null)
        {
            var sw = new Stopwatch();
            sw.Start();

            Empresa empresa = Empresa.Get(idEmpresa);

            // Accumulator shared with AccumulateArticleTotals, which chooses the key and adds each
            // accepted detail line into the matching entry; its keys later fix the report's row
            // order.
            Dictionary<string, Common.Exportation.LineaVentaPorArticulos> detallesCfe = new Dictionary<string, Common.Exportation.LineaVentaPorArticulos>();

            if (list != null && list.Count > 0)
            {
                // Counts distinct CFEs seen since the last progress checkpoint, not detail lines.
                int countDetallesCfe = 0;
                int cantCfeExportados = 100;
                bool resultadoExportacionCfe = false;
                long idUltimoCfeProcesado = 0;

                CfeEmitido cfeEmitido = null;

                for (int i = 0; i < list.Count; i++)
                {
                    cfeEmitido = list[i];

                    // A CFE is counted only when its Id differs from the previous row's, so rows
                    // of one CFE must be adjacent: Ids 7, 7, 8 add 2, while 7, 8, 7 add 3.
                    if (cfeEmitido.Id != idUltimoCfeProcesado)
                    {
                        countDetallesCfe++;
                    }

                    // Rows without a detail IdCfe get their lines from ExportCfeDetails, possibly
                    // several per row; otherwise the row's own DetalleCfe is the single line used.
                    if (!cfeEmitido.DetalleCfe.IdCfe.HasValue)
                    {
                        var resultado = ExportCfeDetails(td, cfeEmitido);

                        // A null result or an empty list adds nothing for this CFE, though the CFE
                        // is still counted above.
                        List<Common.Exportation.DetalleCfe> detalleCfe = resultado?.Item1;
                        if (detalleCfe != null && detalleCfe.Count > 0)
                        {
                            foreach (Common.Exportation.DetalleCfe dCfe in detalleCfe)
                            {
                                // TipoCfe is stored as the numeric enum value in text form, and
                                // the currency comes from the CFE header, not the line.
                                dCfe.TipoCfe = ((int)cfeEmitido.TipoCfe).ToString();
                                dCfe.Moneda = cfeEmitido.TipoMoneda;

                                bool addDetalleCfe = true;

                                // Codes holding a ';' are reduced to the text after the first ':'
                                // of the first segment, minus its first character; for example "A:
                                // X1;B: Y" gives " X1" and then "X1". Codes without ';' are kept
                                // as they are.
                                if (!string.IsNullOrEmpty(dCfe.Codigo) && dCfe.Codigo.Split(new char[] { ';' }).Length > 1)
                                {
                                    dCfe.Codigo = dCfe.Codigo.Split(new char[] { ';' })[0].Split(new char[] { ':' })[1];
                                    dCfe.Codigo = dCfe.Codigo.Substring(1, dCfe.Codigo.Length - 1);
                                }

                                // Exact, case-sensitive comparison against the normalized code.
                                if (codigo != null && dCfe.Codigo != codigo)
                                    addDetalleCfe = false;
                                // Case-insensitive substring match via ToLower on both sides; when
                                // a name filter is given, a line with a null Nombre is rejected.
                                if (nombre != null && (dCfe.Nombre == null || !dCfe.Nombre.ToLower().Contains(nombre.ToLower())))
                                    addDetalleCfe = false;

                                if (addDetalleCfe)
                                    AccumulateArticleTotals(dCfe, detallesCfe);
                            }
                        }
                    }
                    else
                    {
                        // Same steps as the branch above, but they overwrite TipoCfe, Moneda and
                        // Codigo on the caller's DetalleCfe object in place.
                        cfeEmitido.DetalleCfe.TipoCfe = ((int)cfeEmitido.TipoCfe).ToString();
                        cfeEmitido.DetalleCfe.Moneda = cfeEmitido.TipoMoneda;

                        bool addDetalleCfe = true;

                        if (!string.IsNullOrEmpty(cfeEmitido.DetalleCfe.Codigo) && cfeEmitido.DetalleCfe.Codigo.Split(new char[] { ';' }).Length > 1)
                        {
                            cfeEmitido.DetalleCfe.Codigo = cfeEmitido.DetalleCfe.Codigo.Split(new char[] { ';' })[0].Split(new char[] { ':' })[1];
                            cfeEmitido.DetalleCfe.Codigo = cfeEmitido.DetalleCfe.Codigo.Substring(1, cfeEmitido.DetalleCfe.Codigo.Length - 1);
                        }

                        if (codigo != null && cfeEmitido.DetalleCfe.Codigo != codigo)
                            addDetalleCfe = false;
                        if (nombre != null && (cfeEmitido.DetalleCfe.Nombre == null || !cfeEmitido.DetalleCfe.Nombre.ToLower().Contains(nombre.ToLower())))
                            addDetalleCfe = false;

                        if (addDetalleCfe)
                            AccumulateArticleTotals(cfeEmitido.DetalleCfe, detallesCfe);
                    }

                    // Checkpoint every 100 distinct CFEs: with 250 CFEs, two updates each add 100
                    // and the final update adds the remaining 50.
                    if (countDetallesCfe == cantCfeExportados)
                    {
                        exportacion.CantidadCfeExportados += cantCfeExportados;

                        resultadoExportacionCfe = dalServices.UpdateExportacionCfe(td, exportacion);

                        // A failed progress update ends the method with no report file and no
                        // state change to Finalizado or Generado.
                        if (!resultadoExportacionCfe)
                            return;

                        countDetallesCfe = 0;
                    }

                    idUltimoCfeProcesado = cfeEmitido.Id;
                }

                // Adds the remainder below 100 and persists the Finalizado state in the same
                // update.
                exportacion.CantidadCfeExportados += countDetallesCfe;
                exportacion.Estado = Common.Exportation.EstadoExportacionCfe.Finalizado;
                resultadoExportacionCfe = dalServices.UpdateExportacionCfe(td, exportacion);

                if (!resultadoExportacionCfe)
                    return;
            }

            // Column order must match widthsExcel, headersPdf, columnWidthsPdf and the five-entry
            // int array passed to the PDF generator.
            DataTable dtExcel = new DataTable();
            dtExcel.Columns.Add(new DataColumn("Codigo", Type.GetType("System.String")));
            dtExcel.Columns.Add(new DataColumn("Nombre", Type.GetType("System.String")));
            dtExcel.Columns.Add(new DataColumn("Cantidad", Type.GetType("System.Decimal")));
            dtExcel.Columns.Add(new DataColumn("Moneda", Type.GetType("System.String")));
            dtExcel.Columns.Add(new DataColumn("Monto", Type.GetType("System.Decimal")));

            List<int> widthsExcel = new List<int>(){ 305, 320, 80, 80, 110 };

            // Rows are emitted in ascending key order using the default string comparer, not in
            // the order CFEs were read.
            foreach (var linea in detallesCfe.Keys.OrderBy(key => key))
            {
                Common.Exportation.LineaVentaPorArticulos dCfe = detallesCfe[linea];
                dtExcel.Rows.Add(new object[] { dCfe.Codigo, dCfe.Nombre, dCfe.Cantidad, dCfe.Moneda, dCfe.Monto });
            }

            // The row count is the number of distinct accumulated entries, reported later as the
            // PDF's exported record count.
            int rows = dtExcel.Rows.Count;

            // suc and caja are loaded only when their ids are given. The header branches below
            // read them only in the cases where those ids are non-null.
            Sucursal suc = null;
            if (idSucursal != null) suc = Sucursal.Get((int)idSucursal);

            Caja caja = null;
            if (idCaja != null) caja = Caja.Get((int)idCaja);

            if (formato == FormatoGeneracionReporte.Excel)
            {
                string[,] headerRowsExcel;
                // An idCaja given without idSucursal falls into the last branch, so no terminal
                // row appears in that case.
                if (idSucursal != null && idCaja != null)
                {
                    if (tipoDocumento != null)
                    {
                        // The Excel header starts with an EMPRESA row and a blank row. The PDF
                        // variant instead passes "EMPRESA" to the generator as a separate
                        // argument.
                        headerRowsExcel = new string[7, 2]
                        {
                              {"EMPRESA", ""},
                              {"", ""},
                              {"DESDE", fechaDesde.ToString("dd/MM/yyyy")},
                              {"HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                              { "EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio},
                              {"EXPORTESPRINCIPAL_ENCABEZADO_TERMINAL", caja.CodigoTerminal },
                              {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                        };
                    }
                    else
                    {
                        headerRowsExcel = new string[6, 2]
                        {
                            { "EMPRESA", ""},
                            {"", ""},
                            {"DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                            { "HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                            {"EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio},
                            {"EXPORTESPRINCIPAL_ENCABEZADO_TERMINAL", caja.CodigoTerminal }
                        };
                    }
                }
                else if (idSucursal != null)
                {
                    if (tipoDocumento != null)
                    {
                        headerRowsExcel = new string[6, 2]
                        {
                             {"EMPRESA", ""},
                             {"", ""},
                             {"DESDE", fechaDesde.ToString("dd/MM/yyyy")},
                             {"HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                             {"EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio},
                             {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                        };
                    }
                    else
                    {
                        headerRowsExcel = new string[5, 2]
                        {
                            { "EMPRESA", ""},
                            {"", ""},
                            { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                            { "HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                            {"EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio}
                        };
                    }
                }
                else
                {
                    if (tipoDocumento != null)
                    {
                        headerRowsExcel = new string[5, 2]
                        {
                            { "EMPRESA", ""},
                            {"", ""},
                            { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                            { "HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                            {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                        };
                    }
                    else
                    {
                        headerRowsExcel = new string[4, 2]
                        {
                            {"EMPRESA", ""},
                            {"", ""},
                            {"DESDE", fechaDesde.ToString("dd/MM/yyyy")},
                            { "HASTA",fechaHasta.ToString("dd/MM/yyyy")}
                        };
                    }
                }

                // Both formats write into ExportExcelDirectory, which is created on first use.
                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }

                // The file name is the export Id alone, with no extension, and the same path is
                // used for either format.
                string resultFilePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, exportacion.Id.ToString());

                List<List<DataTable>> exportExcelDataTables = new List<List<DataTable>>()
                {
                    new List<DataTable>(){ dtExcel }
                };
                List<List<int>> exportExcelDataTablesWidths = new List<List<int>>()
                {
                   widthsExcel
                };

                ReportGenerator.GenerarExportacionExcelXL(exportExcelDataTables, resultFilePath, exportExcelDataTablesWidths, null, headerRowsExcel, null, false, false, false, null, true, true, false);
                // The record is updated after the file is written; if that update fails, the file
                // is deleted so no report exists for an unsaved record.
                bool success = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!success)
                {
                    File.Delete(resultFilePath);
                    return;
                }
            }
            else if (formato == FormatoGeneracionReporte.Pdf)
            {
                MemoryStream msPdfResult;
                // msPdfResult is the stream the PDF generator writes into; pdfResult wraps it and
                // is later decompressed to produce the file bytes.
                Common.Exportation.ResultadoExportacion pdfResult = CreatePdfExportResult(out msPdfResult);

                string[] headersPdf = { "Codigo", "Nombre", "Cantidad", "Moneda", "Monto" };
                // PDF column widths differ from the Excel ones but follow the same five-column
                // order.
                float[] columnWidthsPdf = { 130, 230, 80, 80, 80 };

                string[,] headerRowsPdf;
                if (idSucursal != null && idCaja != null)
                {
                    if (tipoDocumento != null)
                    {
                        headerRowsPdf = new string[5, 2]
                        {
                             { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                             { "HASTA",fechaHasta.ToString("dd/MM/yyyy")},
                            { "EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio},
                            {"EXPORTESPRINCIPAL_ENCABEZADO_TERMINAL", caja.CodigoTerminal },
                            {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                        };
                    }
                    else
                    {
                        headerRowsPdf = new string[4, 2]
                        {
                             { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                             { "HASTA",fechaHasta.ToString("dd/MM/yyyy")},
                            { "EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO",suc.CodigoComercio},
                            {"EXPORTESPRINCIPAL_ENCABEZADO_TERMINAL",caja.CodigoTerminal }
                        };
                    }
                }
                else if (idSucursal != null)
                {
                    if (tipoDocumento != null)
                    {
                        headerRowsPdf = new string[4, 2]
                        {
                             { "DESDE", fechaDesde.ToString("dd/MM/yyyy")},
                             { "HASTA",fechaHasta.ToString("dd/MM/yyyy")},
                             {"EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO", suc.CodigoComercio},
                            {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                        };
                    }
                    else
                    {
                        headerRowsPdf = new string[3, 2]
                        {
                             {"DESDE", fechaDesde.ToString("dd/MM/yyyy")},
                             {"HASTA", fechaHasta.ToString("dd/MM/yyyy")},
                             {"EXPORTESPRINCIPAL_ENCABEZADO_COMERCIO", suc.CodigoComercio}
                        };
                    }
                }
                else
                {
                    if (tipoDocumento != null)
                    {
                        headerRowsPdf = new string[3, 2]
                            {
                                 { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                                 { "HASTA",fechaHasta.ToString("dd/MM/yyyy")},
                                 {"DOCUMENTO", numeroDocumento + (!string.IsNullOrEmpty(nombreCliente) ? " (" + nombreCliente : "") }
                            };
                    }
                    else
                    {
                        headerRowsPdf = new string[2, 2]
                        {
                           { "DESDE",fechaDesde.ToString("dd/MM/yyyy")},
                           { "HASTA",fechaHasta.ToString("dd/MM/yyyy")}
                        };
                    }
                }

                List<DataTable> exportPdfDataTables = new List<DataTable>();
                exportPdfDataTables.Add(dtExcel);

                // Each list holds one entry per table, and the int array holds one value per
                // column, in the same order as headersPdf.
                ReportGenerator.GenerarExportacionPdf(exportPdfDataTables, msPdfResult, headerRowsPdf, "EMPRESA", 550, 30, false, new List<string[]>() { headersPdf },
                    new List<float[]>() { columnWidthsPdf }, new List<int[]>() { new int[] { 0, 0, 2, 2, 2 } }, null, null, false, null, null, false
                    );

                (pdfResult as Common.Exportation.ResultadoExportacionComprimidaPdf).PdfFooter = ReportGenerator.CreateFooterBoletaYOtros(msPdfResult,false,false,true,false,false);

                // rows is the count of sorted DataTable rows, not the number of CFEs processed.
                SetExportedRecordCount(pdfResult as Common.Exportation.ResultadoExportacionFinalizada, rows);

                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }

                // Unlike the Excel path, the record is updated before the file is written, so a
                // failed update leaves no file behind.
                bool success = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!success)
                    return;

                string resultFilePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, exportacion.Id.ToString());

                // The bytes written are those returned by Descomprimir on the compressed PDF
                // result.
                File.WriteAllBytes(resultFilePath, ((Common.Exportation.ResultadoExportacionComprimidaPdf)pdfResult).Descomprimir());
            }

            // Reached only without an early return; a formato other than Excel or Pdf also arrives
            // here and is marked Generado without any file.
            exportacion.Estado = Common.Exportation.EstadoExportacionCfe.Generado;
            // The outcome of this final update is stored but not checked, so timing is logged
            // whether or not it succeeded.
            bool result = dalServices.UpdateExportacionCfe(td, exportacion);

            sw.Stop();
            // Elapsed time covers the whole method, including CFE detail retrieval and file
            // generation.
            Logger.Info("Exportacion de reporte ventas x artículos en formato " + (formato == FormatoGeneracionReporte.Excel ? "Excel" : "Pdf") + " ha finalizado en: " + sw.Elapsed.TotalSeconds.ToString() + " segundos.");
        }
    }
}
