/*
 * Builds stock-report exports and DataTable rows for CFE detail lines. ExportarReporteStock
 * inserts an export record, then passes its open transaction descriptor to a background thread
 * running GenerarExportacionReporteStock. That method computes each product's stock at one branch,
 * posts progress counts to the record, and writes an Excel or PDF file named by the record's id
 * into the configured export directory. Callers read the record with ConsultarExportacionCfe,
 * fetch the file with ObtenerArchivoExportacionCfe (which deletes the record after reading), or
 * drop record and file with CancelarExportacionCfe. CreateCfeDataRow fills one row from a detail
 * line in one of two column layouts.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Core.Services.Wcf;
using Trx.Logging;
using System.Threading;
using System.Linq;
using System.IO;
using System.Data;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices :
        BaseServices,
        IEntityServices
    {
        #region Metodos Internos

        /// <summary>
        /// Writes positional columns, so the table must already have enough columns for the chosen
        /// layout. With includeMonedaColumn true the row ends at index j+11, where j is 3 or 4.
        /// With it false, j stays 2 and the row ends at index 15 after IdCfe, raw
        /// ImpuestosIncluidos and CodigosAdicionales.
        /// </summary>
        private DataRow CreateCfeDataRow(DataTable dt, DetalleCfe dc, CfeTypes type, bool includeMonedaColumn = true, bool includeRucEmisorColumn = true)
        {
            // Sign multiplier applied to the amounts that the branches below flip.
            int nc = -1;
            DataRow r = dt.NewRow();
            r[0] = dc.TipoCfe;
            r[1] = dc.Serie;
            if (dc.Numero.HasValue)
                r[2] = dc.Numero;
            else
                r[2] = DBNull.Value;
            // j tracks the last filled index, so every later column is placed relative to the
            // optional RucEmisor and Moneda columns.
            int j = 2;
            if (includeMonedaColumn)
            {
                // RucEmisor is written only when includeRucEmisorColumn is false, and only in the
                // Moneda layout. True gives Moneda at 3 and j=3; false gives RucEmisor at 3,
                // Moneda at 4 and j=4.
                if (!includeRucEmisorColumn)
                {
                    r[j + 1] = dc.RucEmisor;
                    j++;
                }
                r[j + 1] = dc.Moneda;
                j++;
            }
            if (includeMonedaColumn)
            {
                // In the Moneda layout the additional codes are appended to the main code in one
                // cell. The other layout keeps them in their own column at j+13.
                r[j + 1] = dc.Codigo + dc.CodigosAdicionales;
            }
            else
            {
                r[j + 1] = dc.Codigo;
            }
            r[j + 2] = dc.Nombre;
            r[j + 3] = dc.Descripcion;
            r[j + 4] = dc.UnidadMedida;
            if (dc.Cantidad == null)
                r[j + 5] = DBNull.Value;
            else
                r[j + 5] = dc.Cantidad;
            if (dc.Precio == null)
                r[j + 6] = DBNull.Value;
            else
            {
                // In the Moneda layout, price, surcharge and item amount are negated for credit
                // notes. A price of 100 becomes -100.
                if (type.EsNotaCredito() && includeMonedaColumn)
                    r[j + 6] = dc.Precio * nc;
                else
                    r[j + 6] = dc.Precio;
            }
            if (dc.DescuentoMonto == null)
                r[j + 7] = DBNull.Value;
            else
            {
                // Unlike the neighbouring amounts, the discount is negated when the document is
                // not a credit note.
                if (includeMonedaColumn && !type.EsNotaCredito())
                    r[j + 7] = dc.DescuentoMonto * nc;
                else
                    r[j + 7] = dc.DescuentoMonto;
            }
            if (dc.RecargoMonto == null)
                r[j + 8] = DBNull.Value;
            else
            {
                if (type.EsNotaCredito() && includeMonedaColumn)
                    r[j + 8] = dc.RecargoMonto * nc;
                else
                    r[j + 8] = dc.RecargoMonto;
            }
            // The Moneda layout stores the indicator as text mapped by XmlUtils. The other layout
            // stores the raw number.
            if (includeMonedaColumn)
            {
                if (dc.IndicadorFacturacion == null)
                    r[j + 9] = DBNull.Value;
                else
                    r[j + 9] = XmlUtils.ObtenerIndicadorFacturacion((int)dc.IndicadorFacturacion);
            }
            else
            {
                if (dc.IndicadorFacturacion == null)
                    r[j + 9] = DBNull.Value;
                else
                    r[j + 9] = dc.IndicadorFacturacion;
            }
            if (dc.MontoItem == null)
                r[j + 10] = DBNull.Value;
            else
            {
                if (type.EsNotaCredito() && includeMonedaColumn)
                    r[j + 10] = dc.MontoItem * nc;
                else
                    r[j + 10] = dc.MontoItem;
            }
            // The Moneda layout turns the tax flag into the AFECTO_IVA or NO_AFECTO_IVA constant.
            // The other layout keeps the boolean and adds IdCfe and the additional codes as
            // separate columns.
            if (includeMonedaColumn)
            {
                if (dc.ImpuestosIncluidos == null)
                    r[j + 11] = DBNull.Value;
                else
                    r[j + 11] = dc.ImpuestosIncluidos == true ? UcfeConstants.AFECTO_IVA : UcfeConstants.NO_AFECTO_IVA;
            }
            else
            {
                if (dc.IdCfe == null)
                    r[j + 11] = DBNull.Value;
                else
                    r[j + 11] = dc.IdCfe;
                if (dc.ImpuestosIncluidos == null)
                    r[j + 12] = DBNull.Value;
                else
                    r[j + 12] = dc.ImpuestosIncluidos;
                if (dc.CodigosAdicionales == null)
                    r[j + 13] = DBNull.Value;
                else
                    r[j + 13] = dc.CodigosAdicionales;
            }
            return r;
        }

        #endregion

		#region Metodos Publicos

        public ExportacionCfe ConsultarExportacionCfe(int idExportacion)
        {
            // The descriptor is disposed when the read returns.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetExportacionCfe(td, idExportacion);
            }
        }

        public byte[] ObtenerArchivoExportacionCfe(int idExportacion)
        {
            try
            {
                // The file has no extension and is named only by the export id, the same path the
                // generator writes.
                string filePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, idExportacion.ToString());

                // File bytes are Base64-encoded and the resulting text is zlib-compressed before
                // being returned.
                byte[] b = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(filePath)));

                // The record is deleted only after the file was read. The file itself stays on
                // disk.
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                {
                    dalServices.DeleteExportacionCfe(td, idExportacion);
                }

                return b;
            }
            catch (FileNotFoundException)
            {
                // A file that does not exist yet gives null and leaves the record in place. Other
                // I/O errors propagate.
                return null;
            }
        }

        public void CancelarExportacionCfe(int idExportacion)
        {
            string filePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, idExportacion.ToString());

            // The record is removed before the file. File.Delete does not fail when the file is
            // not there, so cancelling before generation finishes still succeeds.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                dalServices.DeleteExportacionCfe(td, idExportacion);
            }
            File.Delete(filePath);
        }

        public ExportacionCfe ExportarReporteStock(DateTime fecha, int idSucursal, FormatoGeneracionReporte formato)
        {
            // Not wrapped in using: ownership passes to the worker thread, which disposes it in
            // its finally block.
            ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false);
            List<Producto> products = null;
            int totalCount = 0;

            Sucursal sucursal = dalServices.GetSucursal(td, idSucursal);
            // Loads every product of the branch's company in one page, using int.MaxValue as the
            // page size. The total becomes the export's expected count.
            products = dalServices.GetProductosWithFilterFirst(td, new ProductosFilter() { IdEmpresa = sucursal.IdEmpresa }, int.MaxValue, out totalCount);

            Usuario user = GetSessionUser();
            ExportacionCfe exportacion = new ExportacionCfe(totalCount, user == null ? null : user.Login, TipoExportacionXml.ReporteStock);
            int exportacionId = dalServices.InsertExportacionCfe(td, exportacion);
            exportacion.Id = exportacionId;

            // Runs generation off the calling thread. Failures are logged with the export id and
            // never reach the caller.
            Thread oThread = new Thread(delegate()
            {
                try
                {
                    GenerarExportacionReporteStock(td, products, exportacion, formato, fecha, sucursal);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exportar reporte stock " + exportacion.Id.ToString(), ex);
                }
                finally
                {
                    td.Dispose();
                }
            });
            oThread.Start();

            // Returns right after the thread starts, with Id set, so the caller can poll the
            // record for progress.
            return exportacion;
        }

        /// <summary>
        /// Runs on the worker thread with the caller's descriptor. It returns early, without
        /// setting Descargado, whenever a progress or state update reports false.
        /// </summary>
        public void GenerarExportacionReporteStock(ITransactionDescriptor td, List<Producto> list, ExportacionCfe exportacion, FormatoGeneracionReporte formato, DateTime fecha, Sucursal suc)
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            bool actualizada;
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CódigoS", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Nombre", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Stock", System.Type.GetType("System.String")));
            // An empty or null list skips progress updates and the Completado state, but an empty
            // file is still written.
            if (list != null && list.Count > 0)
            {
                int ctr = 0;
                int total = 100;
                Producto producto = null;
                for (int i = 0; i < list.Count; i++)
                {
                    producto = list[i];
                    ctr++;
                    if (producto != null && producto.ControlarStock == true)
                    {
                        int tcount;
                        DateTime? latestDate;
                        // Stock starts from the last stored balance up to fecha. With no balance
                        // it starts at 0 from a fixed fallback date.
                        var ultimoBalance = dalServices.GetUltimoBalanceStock(td, producto.Id, suc.Id, fecha, out latestDate);
                        if (ultimoBalance == null)
                            latestDate = new DateTime(2017, 1, 31);
                        producto.StockEnSucursal = ultimoBalance ?? 0;
                        // Last day of the month before fecha. For a fecha of 15 June this is 31
                        // May.
                        DateTime dtTo = new DateTime(fecha.Year, fecha.Month, 1).AddDays(-1);
                        DateTime dtFrom;
                        // Walks month ends from the month after latestDate's month up to dtTo.
                        // With latestDate in March and fecha in June it visits end of April, then
                        // end of May, and exits holding end of June.
                        for (dtFrom = new DateTime(latestDate.Value.Year, latestDate.Value.Month, 1).AddMonths(2).AddDays(-1); dtFrom <= dtTo; dtFrom = new DateTime(dtFrom.Year, dtFrom.Month, 1).AddMonths(2).AddDays(-1))
                        {
                            var li = dalServices.GetBitacoraStockWithFilterFirst(td,
                                new BitacoraStockFilterByFechaValoracion() { FechaValoracionDesde = new DateTime(dtFrom.Year, dtFrom.Month, 1), FechaValoracionHasta = dtFrom, IdProducto = producto.Id, IdSucursal = suc.Id },
                                int.MaxValue, out tcount);
                            var sumLi = li == null ? (decimal?)null : li.Sum(t => t.StockIngresado);
                            decimal montoSum = sumLi ?? 0;
                            producto.StockEnSucursal = (producto.StockEnSucursal ?? 0) + montoSum;
                            // Each completed month's running total is saved as a balance, so later
                            // runs start from the newest month end instead of replaying history.
                            dalServices.InsertarBalanceStock(td, producto.Id, suc.Id, dtFrom, producto.StockEnSucursal.Value);
                        }
                        // After the loop, dtFrom is the first month end past dtTo. This query adds
                        // movements from that month's first day up to fecha, and the partial total
                        // is not saved.
                        var li2 = dalServices.GetBitacoraStockWithFilterFirst(td,
                                new BitacoraStockFilterByFechaValoracion() { FechaValoracionDesde = new DateTime(dtFrom.Year, dtFrom.Month, 1), FechaValoracionHasta = fecha, IdProducto = producto.Id, IdSucursal = suc.Id },
                                int.MaxValue, out tcount);
						var sumLi2 = li2 == null ? (decimal?)null : li2.Sum(t => t.StockIngresado);
                        decimal montoSum2 = sumLi2 ?? 0;
                        producto.StockEnSucursal = (producto.StockEnSucursal ?? 0) + montoSum2;
                    }
                    // Every product gets a row. Products without stock control show N/A.
                    dt.Rows.Add(new object[] { producto.Codigo1, producto.Nombre, producto.ControlarStock == true ? producto.StockEnSucursal.ToString() : "N/A" });
                    // Progress is posted every 100 products, counting non-controlled ones too. For
                    // 250 products it posts 100, 200, then the remaining 50 after the loop.
                    if (ctr == total)
                    {
                        exportacion.CantidadCfeExportados += total;
                        actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
                        if (!actualizada)
                            return;
                        ctr = 0;
                    }
                }
                exportacion.CantidadCfeExportados += ctr;
                exportacion.Estado = EstadoExportacionCfe.Completado;
                actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!actualizada)
                    return;
            }

            List<int> anchosColumnas = new List<int>() { 305, 320, 110 };
            int cantidadFilas = dt.Rows.Count;

            if (formato == FormatoGeneracionReporte.Excel)
            {
                // Four header rows: title, a blank row, branch name, and the date as dd/MM/yyyy.
                string[,] cabecera = new string[4, 2];
                cabecera[0, 0] = "2.3 - Existencias con movimiento";
                cabecera[0, 1] = "";
                cabecera[1, 0] = "";
                cabecera[1, 1] = "";
                cabecera[2, 0] = "Sucursal:";
                cabecera[2, 1] = suc.Name;
                cabecera[3, 0] = "Fecha:";
                cabecera[3, 1] = fecha.ToString("dd/MM/yyyy");

                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }
                var filePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, exportacion.Id.ToString());
                List<List<DataTable>> tablas = new List<List<DataTable>>() { new List<DataTable>() { dt } };
                List<List<int>> anchosPorTabla = new List<List<int>>() { anchosColumnas };
                ReportGenerator.GenerarExportacionExcelXL(tablas,
                filePath, anchosPorTabla, null, cabecera, null, false, false, false, null, false, true, false);

                // If the record can no longer be updated, the written file is deleted so no orphan
                // remains.
                actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!actualizada)
                {
                    File.Delete(filePath);
                    return;
                }
            }
            else if (formato == FormatoGeneracionReporte.Pdf)
            {
                MemoryStream memStream;
                ResultadoExportacion res = CreatePdfExportResult(out memStream);

                string[] headers = new string[] { "CódigoS", "Nombre", "Stock" };
                float[] widths = { 180, 280, 140 };

                string[,] cabecera = new string[2, 2];
                cabecera[0, 0] = "Sucursal:";
                cabecera[0, 1] = suc.Name;
                cabecera[1, 0] = "Fecha:";
                cabecera[1, 1] = fecha.ToString("dd/MM/yyyy");

                List<DataTable> listTables = new List<DataTable>();
                listTables.Add(dt);
                List<string[]> listHeaders = new List<string[]>();
                listHeaders.Add(headers);
                List<float[]> listWidths = new List<float[]>();
                listWidths.Add(widths);
                List<int[]> listAligns = new List<int[]>();
                listAligns.Add(new int[] { 0, 0, 2 });
                ReportGenerator.GenerarExportacionPdf(listTables, memStream, cabecera, "2.3 - Existencias con movimiento", 550, 30, false, listHeaders, listWidths, listAligns, null, null, false, null, null, false);

                (res as ResultadoExportacionComprimidaPdf).PdfFooter = ReportGenerator.CreateFooterBoletaYOtros(memStream, false, false, false, true, false);

                SetExportedRecordCount((res as ResultadoExportacionFinalizada), cantidadFilas);

                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }
                // The update is checked before writing, so a false result leaves no file behind.
                actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!actualizada)
                    return;
                var filePath = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, exportacion.Id.ToString());

                // The PDF result holds compressed content, which is expanded before being stored
                // as the export file.
                File.WriteAllBytes(filePath, (res as ResultadoExportacionComprimidaPdf).Descomprimir());
            }

            // Set once the file is in place. Any other formato value writes no file but still
            // reaches this state. The result of this last update is not checked.
            exportacion.Estado = EstadoExportacionCfe.Descargado;
            dalServices.UpdateExportacionCfe(td, exportacion);

            stopwatch.Stop();
				Logger.Info("Exportar " + (formato == FormatoGeneracionReporte.Excel ? "EXCEL" : "PDF") + "; " + @" tiempo = " + stopwatch.Elapsed.TotalSeconds.ToString() + " [seg]");
		}

		#endregion
    }
}
