/*
 * Implements the remaining operations of the entity service, grouped in regions: report exports,
 * state changes and reply processing for issued envelopes, received CFE, the notifications panel,
 * security policy lookup, requests to the UCFE kernel, stored CFE, CAE ranges, daily reports,
 * payment platforms, accounting periods, issuing data, conciliation, companies, CAE, products and
 * the reception log. Read-only methods ask the DAL for a descriptor with false and never commit
 * it. Writing methods ask with true and commit once after all their writes, so nothing is
 * committed when a step throws first. Exports funnel their tables through a few static helpers
 * that choose between a PDF and a zlib-compressed spreadsheet. The few methods that receive the
 * caller's descriptor leave the commit to the caller unless they opened the descriptor themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Dal;
using Trx.Exceptions;
using Trx.Utilities;
using BelreVex.Cfe.Common.Services;
using Reports;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// The contract operations of IEntityServices that no other piece holds, written like their
    /// siblings: each opens its transaction descriptor from the DAL services, commits what it
    /// changes, and lets the service behavior map what it throws to the contract's fault.
    /// </summary>
    public partial class EntityServices
    {
        /// <summary>
        /// Name of the user's non-volatile parameter that holds the personal configuration of the
        /// notification panel.
        /// </summary>
        internal const string NotificacionMailConfiguracionPersonalInicioParametro = "NotificacionMailConfiguracionPersonalInicio";

        #region Ayudantes de exportacion

        /// <summary>
        /// Writes the tables to a spreadsheet in the export directory and returns it compressed, as
        /// the sibling Excel exports do; the temporary file is deleted once read.
        /// </summary>
        private static ResultadoExportacion ExportarTablasExcel(List<DataTable> tablas, List<int> anchos, int cantidad, string[,] informacionAdicional = null)
        {
            // A fresh GUID as file name keeps simultaneous exports from writing to the same file
            // in the shared export directory.
            var path = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, Guid.NewGuid().ToString());
            // EscribirTablasExcel creates the directory when it is missing, so the path is valid
            // by the time the generator writes to it.
            EscribirTablasExcel(tablas, anchos, path, informacionAdicional);
            // The file bytes are Base64-encoded and the resulting string is zlib-compressed, so a
            // reader must decompress first and then decode from Base64 to get the workbook back.
            var resultado = new ResultadoExportacionComprimidaExcel
            {
                Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(path))),
                CntRegistrosExportados = cantidad,
                ExportacionExitosa = true
            };
            // The temporary file is removed once its content is held in the result object.
            File.Delete(path);
            return resultado;
        }

        /// <summary>
        /// Writes the tables as one workbook. The generator takes a list of table groups and a list
        /// of width lists, so the single group is wrapped, and a null width list becomes an empty
        /// one.
        /// </summary>
        private static void EscribirTablasExcel(List<DataTable> tablas, List<int> anchos, string path, string[,] informacionAdicional)
        {
            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
            ReportGenerator.GenerarExportacionExcelXL(new List<List<DataTable>> { tablas }, path,
                new List<List<int>> { anchos ?? new List<int>() }, null, informacionAdicional);
        }

        /// <summary>
        /// The same tables as a PDF with the given header block.
        /// </summary>
        private static ResultadoExportacion ExportarTablasPdf(List<DataTable> tablas, string titulo, string[,] cabezal, int cantidad)
        {
            // The result is created first and supplies the stream that the PDF generator fills;
            // the literal layout arguments go to the generator unchanged.
            MemoryStream msPdf;
            var resultado = CreatePdfExportResult(out msPdf);
            ReportGenerator.GenerarExportacionPdf(tablas, msPdf, cabezal, titulo, 550, 15, false, null, null, null);
            // The as-cast yields null when the result is not a ResultadoExportacionFinalizada, and
            // that null is what SetExportedRecordCount then receives.
            SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, cantidad);
            return resultado;
        }

        /// <summary>
        /// Any format other than Pdf produces the spreadsheet. In that case the header block
        /// travels as the workbook's additional information, the title is dropped and no column
        /// widths are given.
        /// </summary>
        private static ResultadoExportacion ExportarTablas(FormatoGeneracionReporte formato, List<DataTable> tablas, string titulo, string[,] cabezal, int cantidad)
        {
            if (formato == FormatoGeneracionReporte.Pdf)
                return ExportarTablasPdf(tablas, titulo, cabezal, cantidad);
            return ExportarTablasExcel(tablas, null, cantidad, cabezal);
        }

        /// <summary>
        /// Two label and value rows holding the period dates as yyyy-MM-dd, without a time part.
        /// </summary>
        private static string[,] CabezalPeriodo(DateTime desde, DateTime hasta)
        {
            return new[,] { { "Desde:", desde.ToString("yyyy-MM-dd") }, { "Hasta:", hasta.ToString("yyyy-MM-dd") } };
        }

        #endregion

        #region Exportaciones

        /// <summary>
        /// Read-only, like every export here: the descriptor is requested with false and is never
        /// committed.
        /// </summary>
        public ResultadoExportacion ExportarReporteRetencionResguardo(int idEmpresa, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato, bool sinAgrupar)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var retenciones = dalServices.GetRetencionResguardos(td, idEmpresa, fechaDesde, fechaHasta);
                List<string> codigos;
                // ObtenerDataTable can return several tables, and all of them are exported
                // together. The record count is the number of retentions, not the number of rows
                // in the tables.
                var tablas = RetencionResguardo.ObtenerDataTable(retenciones, out codigos, sinAgrupar);
                return ExportarTablas(formato, tablas, "Retenciones de resguardos", CabezalPeriodo(fechaDesde, fechaHasta), retenciones.Count);
            }
        }

        /// <summary>
        /// The purchases side of ExportarMemory: the received CFE that the filter selects, written
        /// as accounting entries (Contpaq) or as the compressed spreadsheet.
        /// </summary>
        public ResultadoExportacion ExportarMemoryCompras(ParametrosExportacion parametros, CfeRecibidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                // The company's purchases export configuration is required; without it the method
                // throws before any CFE is read.
                ExportacionMemoryCompras config = dalServices.CargarConfiguracionExportacionMemoryCompras(td, filter.IdEmpresa);

                if (config == null)
                    throw new ApplicationException("La configuración de exportación memory de compras no ha sido indicada");

                int totalRows = 0;
                List<CfeRecibido> cfes = null;
                // The concrete filter type selects the DAL query. Each query is asked for its
                // first page with int.MaxValue as page size, so every match arrives in one page,
                // and totalRows reports the full count.
                if (filter is CfeRecibidoFilterByFechaComprobante)
                    cfes = dalServices.GetCfeRecibidoWithFilterByFechaComprobanteFirst(td, (CfeRecibidoFilterByFechaComprobante)filter, int.MaxValue, out totalRows);
                else if (filter is CfeRecibidoFilterByFechaAlta)
                    cfes = dalServices.GetCfeRecibidoWithFilterByFechaAltaFirst(td, (CfeRecibidoFilterByFechaAlta)filter, int.MaxValue, out totalRows);
                else if (filter is CfeRecibidoFilterByNumber)
                    cfes = dalServices.GetCfeRecibidoWithFilterByNumberFirst(td, (CfeRecibidoFilterByNumber)filter, int.MaxValue, out totalRows);
                else if (filter is CfeRecibidoFilterByEstado)
                    cfes = dalServices.GetCfeRecibidoWithFilterByEstadoFirst(td, (CfeRecibidoFilterByEstado)filter, int.MaxValue, out totalRows);
                else if (filter is CfeRecibidoFilterByFechaEnvioErp)
                    cfes = dalServices.GetCfeRecibidoWithFilterByFechaEnvioErpFirst(td, (CfeRecibidoFilterByFechaEnvioErp)filter, int.MaxValue, out totalRows);
                // A filter of any other type matches none of the branches and leaves cfes null. It
                // becomes an empty list, so both writers produce an export with no rows and
                // totalRows stays 0.
                cfes = cfes ?? new List<CfeRecibido>();

                // This branch writes a flat text export through the result's TextWriter. Every
                // other type builds a single accounting table and returns it as a compressed
                // spreadsheet.
                if (tipo == TipoExportacionContable.Contpaq)
                {
                    TextWriter tw;
                    // No column set is passed here. WritePurchasesExport fills the writer that
                    // comes back, using the caller's field separator.
                    var result = CreateFlatExportResult(parametros, null, out tw);
                    WritePurchasesExport(cfes, config, tw, parametros.SeparadorCampos, exportarCobranzas);
                    SetExportedRecordCount(result as ResultadoExportacionFinalizada, totalRows);
                    return result;
                }
                // The spreadsheet path builds one table from the same CFE, configuration and
                // collections flag as the text path, and its count is also totalRows.
                var tabla = BuildAccountingTable(cfes, config, exportarCobranzas);
                return ExportarTablasExcel(new List<DataTable> { tabla }, null, totalRows);
            }
        }

        /// <summary>
        /// Headers and widths both come from the same column selection, so they stay aligned in the
        /// workbook.
        /// </summary>
        public ResultadoExportacion ExportarRangosCaeExcel(RangoCaeColumnasReporte columnas, RangosCaeFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // The header is requested comma-separated; cnt is the number of rows the DAL put
                // in the table.
                var dt = dalServices.ExportarRangosCaesExcel(td, filter, columnas.ObtenerCabezal(','), out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        /// <summary>
        /// The received CFE of the filter with their references, written as the spreadsheet of an
        /// export record (file named after its id in the export directory, which
        /// ObtenerArchivoExportacionCfe hands out); beyond maxRegExport CFE nothing is written and
        /// the record says so.
        /// </summary>
        public ExportacionCfe ExportarCfeRecibidoExcelConDetalle(CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter, int maxRegExport)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                // cnt is the number of matching CFE reported by the DAL. It decides the cap below
                // and is stored on the record.
                var dt = dalServices.ExportarCfeRecibidoExcel(td, filter, columnas.ObtenerCabezal(','), out cnt);
                // The record is inserted before the cap check, so a refused export still leaves a
                // record with an id and a state. The login is null when there is no session user.
                var exportacion = new ExportacionCfe(cnt, GetSessionUser()?.Login, TipoExportacionXml.CfeRecibidos);
                exportacion.Id = dalServices.InsertExportacionCfe(td, exportacion);
                // Only a count strictly above the cap is refused. With maxRegExport 500, 500 CFE
                // are written and 501 are refused. A refusal stores its state and returns without
                // producing a file.
                if (cnt > maxRegExport)
                {
                    exportacion.Estado = EstadoExportacionCfe.ComprobantesEMasRegistrosQueElTopeMaximo;
                    dalServices.UpdateExportacionCfe(td, exportacion);
                    return exportacion;
                }
                exportacion.Estado = EstadoExportacionCfe.GenerandoArchivo;
                dalServices.UpdateExportacionCfe(td, exportacion);

                // The first column of each exported row is taken as the CFE id, and the ids are
                // joined with commas for the references query; rows with ids 7 and 9 give "7,9".
                var ids = string.Join(",", dt.AsEnumerable().Select(r => Convert.ToString(r[0])));
                var referencias = dalServices.ExportarReferenciasFromCfeRecibidoIds(td, ids);
                // The CFE rows come first and their references second in a single workbook, whose
                // file name is the record id with no extension.
                EscribirTablasExcel(new List<DataTable> { dt, referencias }, columnas.ObtenerAnchosColumnas(),
                    Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, exportacion.Id.ToString()), null);

                // The record is completed only after the file is written, so the Completado state
                // follows a successful write.
                exportacion.CantidadCfeExportados = cnt;
                exportacion.Estado = EstadoExportacionCfe.Completado;
                dalServices.UpdateExportacionCfe(td, exportacion);
                return exportacion;
            }
        }

        /// <summary>
        /// Account statement for a customer in one currency and period, as a PDF or a compressed
        /// spreadsheet.
        /// </summary>
        public ResultadoExportacion ExportarEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var movimientos = dalServices.GetMovimientosCliente(td, idCliente, moneda, fechaDesde, fechaHasta);
                decimal saldo;
                // ObtenerDataTable builds the rows and computes the balance up to fechaHasta,
                // which is returned through the out parameter.
                var dt = MovimientoCuentaCliente.ObtenerDataTable(movimientos, fechaHasta, out saldo);
                // The balance is printed with the N2 format of the current culture, that is two
                // decimals with group separators.
                var cabezal = new[,] { { "Moneda:", moneda }, { "Desde:", fechaDesde.ToString("yyyy-MM-dd") }, { "Hasta:", fechaHasta.ToString("yyyy-MM-dd") }, { "Saldo:", saldo.ToString("N2") } };
                return ExportarTablas(formato, new List<DataTable> { dt }, "Estado de cuenta", cabezal, movimientos.Count);
            }
        }

        /// <summary>
        /// The parameter named idCliente carries the supplier id here, and the amount owed is
        /// printed in the same Saldo header row.
        /// </summary>
        public ResultadoExportacion ExportarEstadoCuentaProveedor(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var movimientos = dalServices.GetMovimientosProveedor(td, idCliente, moneda, fechaDesde, fechaHasta);
                decimal deuda;
                // The supplier table yields the amount owed in the same way the customer table
                // yields its balance.
                var dt = MovimientoCuentaProveedor.ObtenerDataTable(movimientos, fechaHasta, out deuda);
                var cabezal = new[,] { { "Moneda:", moneda }, { "Desde:", fechaDesde.ToString("yyyy-MM-dd") }, { "Hasta:", fechaHasta.ToString("yyyy-MM-dd") }, { "Saldo:", deuda.ToString("N2") } };
                return ExportarTablas(formato, new List<DataTable> { dt }, "Estado de cuenta", cabezal, movimientos.Count);
            }
        }

        /// <summary>
        /// Queues the account statement as a PDF attachment of a mail to the given address.
        /// </summary>
        public void EnvioCorreoEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, string mailTo)
        {
            // The PDF is produced first through ExportarEstadoCuenta, in that method's own read
            // descriptor. The direct cast throws InvalidCastException if the Pdf format ever
            // returns another result type.
            var pdf = (ResultadoExportacionComprimidaPdf)ExportarEstadoCuenta(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, FormatoGeneracionReporte.Pdf);
            // Only the queueing is transactional: the notification and its attachment are inserted
            // together and committed, and the mail is left in the EnCola state.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var empresa = dalServices.GetEmpresa(td, idEmpresa);
                var notificacion = new NotificacionMail("Estado de cuenta " + fechaDesde.ToString("yyyy-MM-dd") + " - " + fechaHasta.ToString("yyyy-MM-dd"), string.Empty)
                {
                    IdEmpresa = idEmpresa,
                    Tipo = TipoNotificacionMail.EstadoDeCuenta,
                    Estado = EstadoNotificacionMail.EnCola,
                    MailFrom = empresa.MailFrom,
                    MailTo = mailTo
                };
                // The attachment stores the decompressed PDF content, not the compressed form that
                // the export returns.
                var adjunto = new AdjuntoNotificacionMail { Name = "EstadoDeCuenta.pdf", Content = pdf.Descomprimir() };
                dalServices.InsertNotificacionMail(td, notificacion, false, new List<AdjuntoNotificacionMail> { adjunto });
                td.Transaction.Commit();
            }
        }

        public ResultadoExportacion ExportarRecibosProveedorExcel(ReciboProveedorFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                var dt = dalServices.ExportarRecibosProveedorExcel(td, filter, out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, null, cnt);
            }
        }

        public ResultadoExportacion ExportarRecibosExcel(ReciboFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                var dt = dalServices.ExportarRecibosExcel(td, filter, out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, null, cnt);
            }
        }

        /// <summary>
        /// Without a company the table is built in the form for all companies, since the third
        /// argument is true exactly when idEmpresa has no value.
        /// </summary>
        public ResultadoExportacion ExportarCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var cantidades = dalServices.ObtenerCantidadCfePorEmpresa(td, idEmpresa, mesesHaciaAtras);
                var dt = CfeCantidadFecha.ObtenerDataTable(cantidades, mesesHaciaAtras, !idEmpresa.HasValue);
                return ExportarTablasExcel(new List<DataTable> { dt }, null, cantidades.Count);
            }
        }

        /// <summary>
        /// Unlike the spreadsheet exports, the DAL streams the rows straight into the result's
        /// TextWriter. The header line is built with the same separator as the fields, and the
        /// record count comes back from the DAL.
        /// </summary>
        public ResultadoExportacion ExportarProductos(ParametrosExportacion parametros, ProductosFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var columnas = new ProductoColumnasReporte();
                int totalRegistros;
                TextWriter textWriter;
                var resultado = CreateFlatExportResult(parametros, columnas, out textWriter);
                // The DAL writes the header and every row, then returns the total through the out
                // parameter.
                dalServices.ExportarProductos(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out totalRegistros, textWriter);
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, totalRegistros);
                return resultado;
            }
        }

        public ResultadoExportacion ExportarListaPreciosItemExcel(ListaPreciosItemFilter filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                int cnt;
                var dt = dalServices.ExportarListaPreciosItemExcel(td, filter, out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, null, cnt);
            }
        }

        public List<ComprobanteImpuestosFechaComprobante> GenerarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ReporteDeImpuestosPorFechaComprobante(td, filtro);
            }
        }

        /// <summary>
        /// Reuses GenerarReporte2181, so the read happens in that method's own descriptor, which is
        /// already disposed when the export is built. No header block is passed.
        /// </summary>
        public ResultadoExportacion ExportarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro, FormatoGeneracionReporte formato)
        {
            var impuestos = GenerarReporte2181(filtro);
            var dt = ComprobanteImpuestosFechaComprobante.ObtenerDataTable(impuestos);
            return ExportarTablas(formato, new List<DataTable> { dt }, "Formulario 2/181", null, impuestos.Count);
        }

        public ResultadoExportacion ExportarServiciosMisanex(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, FormatoGeneracionReporte formato)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var dt = dalServices.ExportarServiciosMisanex(td, idEmpresa, fechaFrom, fechaTo);
                // The DAL returns only a table here, so the record count is its row count.
                return ExportarTablas(formato, new List<DataTable> { dt }, "Servicios", CabezalPeriodo(fechaFrom, fechaTo), dt.Rows.Count);
            }
        }

        /// <summary>
        /// The accounting period is loaded by id and passed whole, and the DAL selects the issued
        /// CFE that belong to it.
        /// </summary>
        public ResultadoExportacion ExportarDeltaCfeEmitidosPeriodoContable(int id, CfeEmitidosColumnasReporte columnas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var periodo = dalServices.GetPeriodo(td, id);
                int cnt;
                var dt = dalServices.ExportarDeltaCfeEmitidosPeriodoContableExcel(td, periodo, columnas.ObtenerCabezal(','), out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, columnas.ObtenerAnchosColumnas(), cnt);
            }
        }

        public ResultadoExportacion ExportarDeltaRecibosPeriodoContable(int id, bool anulados)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var periodo = dalServices.GetPeriodo(td, id);
                int cnt;
                var dt = dalServices.ExportarDeltaRecibosPeriodoContableExcel(td, periodo, anulados, out cnt);
                return ExportarTablasExcel(new List<DataTable> { dt }, null, cnt);
            }
        }

        /// <summary>
        /// Supplier balances for one month, with a second table for suppliers never initialized.
        /// </summary>
        public ResultadoExportacion ExportarBalancesProveedor(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var balances = dalServices.GetBalancesProveedorExport(td, idEmpresa, mes);
                var tablas = new List<DataTable> { ProveedorDeuda.ObtenerDataTable(balances, formato) };
                var noInicializados = dalServices.GetProveedorDeudaNoInicializados(td, idEmpresa);
                // The table of suppliers without an initial balance is appended only when there is
                // at least one; the record count covers only the balances.
                if (noInicializados != null && noInicializados.Count != 0)
                    tablas.Add(ProveedorDeuda.ObtenerDataTableNoInicializados(noInicializados, formato));
                // The month header is formatted as yyyy-MM.
                return ExportarTablas(formato, tablas, "Generado por SimpleCFE", new[,] { { "Mes:", mes.ToString("yyyy-MM") } }, balances.Count);
            }
        }

        public ResultadoExportacion ExportarDeudoresNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var noInicializados = dalServices.GetDeudoresNoInicializados(td, idEmpresa);
                var dt = Deudor.ObtenerDataTableNoInicializados(noInicializados, formato);
                return ExportarTablas(formato, new List<DataTable> { dt }, "Generado por SimpleCFE", null, noInicializados.Count);
            }
        }

        public ResultadoExportacion ExportarProveedorDeudaNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var noInicializados = dalServices.GetProveedorDeudaNoInicializados(td, idEmpresa);
                var dt = ProveedorDeuda.ObtenerDataTableNoInicializados(noInicializados, formato);
                return ExportarTablas(formato, new List<DataTable> { dt }, "Generado por SimpleCFE", null, noInicializados.Count);
            }
        }

        public LinkedList<SubRangoCae> ObtenerRangosCaeNoInformados(int idCae)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var cae = dalServices.GetCae(td, idCae, false);
                var subRangos = new LinkedList<SubRangoCae>();
                int desde = cae.NumeroDesde;
                // The ranges handed out walk the CAE in order; each gap between them, and the part
                // after the last one up to where the CAE is delivered, is a range no report has
                // covered.
                foreach (var rango in dalServices.GetUltimosRangosCaeEntregados(td, idCae, cae.NumeroDesde).OrderBy(r => r.NumeroDesde))
                {
                    if (rango.NumeroDesde > desde)
                        subRangos.AddLast(new SubRangoCae { Desde = desde, Hasta = rango.NumeroDesde - 1, TipoCfe = cae.TipoCfe, Serie = cae.Serie, Estado = EstadoSubRangoCae.NoInformado });
                    // desde only moves forward, so overlapping or nested ranges never reopen a
                    // gap. Example: a CAE of 1 to 100 with ranges 1-20 and 31-50, delivered up to
                    // 60. The first range raises desde to 21, the second yields the gap 21-30 and
                    // raises desde to 51, and the tail 51-60 is added after the loop.
                    desde = Math.Max(desde, rango.NumeroHasta + 1);
                }
                // Without EntregadoHasta the tail runs up to the CAE's last number. When the
                // handed-out ranges reach the delivered limit, desde is past hasta and no tail is
                // added.
                int hasta = cae.EntregadoHasta ?? cae.NumeroHasta;
                if (desde <= hasta)
                    subRangos.AddLast(new SubRangoCae { Desde = desde, Hasta = hasta, TipoCfe = cae.TipoCfe, Serie = cae.Serie, Estado = EstadoSubRangoCae.NoInformado });
                return subRangos;
            }
        }

        /// <summary>
        /// Each uncovered sub-range is one row, and the record count is the number of sub-ranges,
        /// not of numbers inside them.
        /// </summary>
        public ResultadoExportacion ExportarRangosCaeNoInformadosExcel(int idCae)
        {
            var subRangos = ObtenerRangosCaeNoInformados(idCae);
            return ExportarTablasExcel(new List<DataTable> { SubRangoCae.ObtenerDataTable(subRangos) }, SubRangoCae.ObtenerAnchosColumnas(), subRangos.Count);
        }

        public ResultadoExportacion ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte formato, ReporteCierreDeOperacionesFiltro filtro)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Six result sets in a fixed order, each converted by reflection into its own
                // table.
                var tablas = new List<DataTable>
                {
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesNumeracion(td, filtro)),
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesPrimerEmitido(td, filtro)),
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesUltimoEmitido(td, filtro)),
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesUltimoEmitidoAnterior(td, filtro)),
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesCantidadComprobantes(td, filtro)),
                    ToDataTable(dalServices.ReporteDeCierreDeOperacionesTotales(td, filtro))
                };
                // The record count sums the rows of all six tables.
                return ExportarTablas(formato, tablas, "Cierre de operaciones", null, tablas.Sum(t => t.Rows.Count));
            }
        }

        /// <summary>
        /// One column per public property of T, one row per item.
        /// </summary>
        private static DataTable ToDataTable<T>(IEnumerable<T> items)
        {
            // The table is named after the type. Nullable properties become columns of their
            // underlying type, because DataTable columns cannot be Nullable<T>.
            var dt = new DataTable(typeof(T).Name);
            var propiedades = typeof(T).GetProperties();
            foreach (var p in propiedades)
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            if (items != null)
                foreach (var item in items)
                    dt.Rows.Add(propiedades.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
            return dt;
        }

        #endregion

        #region Sobres

        /// <summary>
        /// Changes the envelope's state when it is in one of the given states (and, with a company,
        /// belongs to it); answers whether it changed.
        /// </summary>
        private bool CambiarEstadoSobreEmitido(ITransactionDescriptor td, long id, int? idEmpresa, Func<SobreEmitido, bool> admite, EstadoSobreEmitido nuevoEstado)
        {
            // A missing envelope, one of another company when a company is given, or a state that
            // the predicate rejects all give false without writing. Otherwise only the state is
            // written, through UpdateSobreEmitidoEstado.
            var sobre = dalServices.GetSobreEmitido(td, id, false);
            if (sobre == null || (idEmpresa.HasValue && sobre.IdEmpresa != idEmpresa.Value) || !admite(sobre))
                return false;
            sobre.Estado = nuevoEstado;
            dalServices.UpdateSobreEmitidoEstado(td, sobre);
            return true;
        }

        /// <summary>
        /// States from which an envelope can be queued again in bulk: error, rejection, retry
        /// limits exceeded for the envelope or for its second reply, and could not be sent.
        /// </summary>
        private static bool EsReenviable(SobreEmitido sobre)
        {
            return sobre.Estado == EstadoSobreEmitido.Error || sobre.Estado == EstadoSobreEmitido.Rechazado
                || sobre.Estado == EstadoSobreEmitido.IntentoDeEnvioSobreExcedidos || sobre.Estado == EstadoSobreEmitido.IntentoDeEnvioSdaRtaExcedidos
                || sobre.Estado == EstadoSobreEmitido.NoSePudoEnviar;
        }

        /// <summary>
        /// Only envelopes to receivers can be discarded, and then only when they are not accepted
        /// with a second reply, not already discarded and not confirmed by hand.
        /// </summary>
        private static bool EsDescartableReceptor(SobreEmitido sobre)
        {
            return !sobre.EsEnvioADgi && sobre.Estado != EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida
                && sobre.Estado != EstadoSobreEmitido.Descartado && sobre.Estado != EstadoSobreEmitido.ConfirmadoManualmente;
        }

        public bool PasarEstadoErrorAEnEsperaDeEnvio(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Only an envelope in Error moves to EnEsperaDeEnvio. The commit runs whether or
                // not the state changed.
                bool cambio = CambiarEstadoSobreEmitido(td, id, null, s => s.Estado == EstadoSobreEmitido.Error, EstadoSobreEmitido.EnEsperaDeEnvio);
                td.Transaction.Commit();
                return cambio;
            }
        }

        public bool VolverAEnviarSobreRechazadoDgi(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Restricted to envelopes sent to DGI that are in Rechazado.
                bool cambio = CambiarEstadoSobreEmitido(td, id, null, s => s.EsEnvioADgi && s.Estado == EstadoSobreEmitido.Rechazado, EstadoSobreEmitido.EnEsperaDeEnvio);
                td.Transaction.Commit();
                return cambio;
            }
        }

        /// <summary>
        /// Ids that fail the checks are skipped without notice; the others change in one
        /// transaction, committed once after the loop.
        /// </summary>
        public void VolverAEnviarMultiplesSobres(List<int> idSobres, int? idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Each id goes through the same company check and the EsReenviable predicate.
                foreach (var id in idSobres)
                    CambiarEstadoSobreEmitido(td, id, idEmpresa, EsReenviable, EstadoSobreEmitido.EnEsperaDeEnvio);
                td.Transaction.Commit();
            }
        }

        public bool DescartarSobreReceptor(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                bool cambio = CambiarEstadoSobreEmitido(td, id, null, EsDescartableReceptor, EstadoSobreEmitido.Descartado);
                td.Transaction.Commit();
                return cambio;
            }
        }

        /// <summary>
        /// The bulk discard follows the same skip-and-commit pattern as the bulk resend.
        /// </summary>
        public void DescartarMultiplesSobresReceptor(List<int> idSobres, int? idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var id in idSobres)
                    CambiarEstadoSobreEmitido(td, id, idEmpresa, EsDescartableReceptor, EstadoSobreEmitido.Descartado);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Any envelope sent to DGI can be confirmed by hand unless it is already accepted with its
        /// second reply or already confirmed manually.
        /// </summary>
        public bool ConfirmarManualmenteSobreDgi(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                bool cambio = CambiarEstadoSobreEmitido(td, id, null,
                    s => s.EsEnvioADgi && s.Estado != EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida && s.Estado != EstadoSobreEmitido.ConfirmadoManualmente,
                    EstadoSobreEmitido.ConfirmadoManualmente);
                td.Transaction.Commit();
                return cambio;
            }
        }

        public int GetCfeEmitidosPorSerEnviadosADgi(int idSucursal, DateTime fechaComprobante)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPorSucursalPorSerEnviadosADgi(td, idSucursal, fechaComprobante);
            }
        }

        /// <summary>
        /// The web-service text goes through the same reply processing as a received file. The file
        /// name and signature are null, the service name is "WS" and the current ticks fill the
        /// time argument.
        /// </summary>
        public ResultadoProcesamientoRtaSobre ProcesarRtaSobreWs(Empresa empresa, string archivo)
        {
            using (var reader = new StringReader(archivo))
                return InsertarRespuestaDeSobreRecibido(reader, null, null, DateTime.Now.Ticks, "WS", Logger, empresa);
        }

        public ResultadoProcesamientoSdaRtaSobre ProcesarSdaRtaSobreWs(Empresa empresa, string archivo)
        {
            using (var reader = new StringReader(archivo))
                return RecibirSdaRtaSobre(reader, null, null, DateTime.Now.Ticks, "WS", Logger, empresa);
        }

        /// <summary>
        /// Checks that the received file is a well-formed CFE envelope; the answer is empty when
        /// it is, and otherwise says why not.
        /// </summary>
        public string ValidarSobreRecibido(int? idEmpresa, string nombreArchivo, string archivo)
        {
            // An XML syntax error is logged as a warning and its parser message is returned; other
            // exception types are not caught here.
            var documento = new System.Xml.XmlDocument();
            try
            {
                documento.LoadXml(archivo);
            }
            catch (System.Xml.XmlException ex)
            {
                Logger.Warn("El sobre " + nombreArchivo + " no es un XML válido: " + ex.Message);
                return ex.Message;
            }
            var raiz = documento.DocumentElement;
            // The root's local name is compared ordinally, so case matters, and any name that
            // begins with EnvioCFE passes.
            if (raiz == null || !raiz.LocalName.StartsWith("EnvioCFE", StringComparison.Ordinal))
                return "El archivo " + nombreArchivo + " no es un sobre de CFE";
            // Caratula is searched anywhere below the root in the root's own namespace, so an
            // element in another namespace is not found.
            if (raiz.GetElementsByTagName("Caratula", raiz.NamespaceURI).Count == 0)
                return "El sobre " + nombreArchivo + " no tiene carátula";
            return string.Empty;
        }

        /// <summary>
        /// The envelope that a reply answers: the reply's IDEmisor is the id this server gave the
        /// envelope when it sent it.
        /// </summary>
        private SobreEmitido ObtenerSobreRespondido(string xml)
        {
            // Malformed XML makes LoadXml throw; both callers catch that and turn it into a failed
            // result.
            var documento = new System.Xml.XmlDocument();
            documento.LoadXml(xml);
            // The first IDEmisor found in the document element's namespace is used. A missing or
            // non-numeric value returns null before the database is touched.
            var idEmisor = documento.GetElementsByTagName("IDEmisor", documento.DocumentElement.NamespaceURI);
            long id;
            if (idEmisor.Count == 0 || !long.TryParse(idEmisor[0].InnerText, out id))
                return null;
            // The lookup opens its own read descriptor, separate from any descriptor the caller
            // may hold.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetSobreEmitido(td, id, false);
        }

        /// <summary>
        /// Processes the first reply (the acknowledgement of the envelope) that arrived by mail
        /// or through the web service.
        /// </summary>
        internal ResultadoProcesamientoRtaSobre InsertarRespuestaDeSobreRecibido(TextReader textReader, string fileName, string pkcs7, long fechaHoraLong, string nombreServicio, ILogger logger, Empresa empresa)
        {
            // The reader is consumed in full first. The processor then gets the text again both as
            // a new StringReader and as a plain string.
            string xml = textReader.ReadToEnd();
            SobreEmitido sobre = null;
            try
            {
                // sobre is assigned before the checks, so the catch block can report the envelope
                // even when processing fails after the lookup.
                sobre = ObtenerSobreRespondido(xml);
                if (sobre == null)
                    return new ResultadoProcesamientoRtaSobre(false, "La respuesta " + fileName + " no corresponde a ningún sobre emitido");
                // With a company given, a reply to another company's envelope is refused before
                // processing. Without a company no ownership check is made.
                if (empresa != null && sobre.IdEmpresa != empresa.Id)
                    return new ResultadoProcesamientoRtaSobre(false, "La respuesta " + fileName + " corresponde a un sobre de otra empresa", sobre);
                // The two false flags are passed to the first-response processor, which handles
                // the rest of the reply.
                AcknowledgementProcessor.ProcessSobreFirstResponse(logger, sobre, null, new StringReader(xml), xml, dalServices, false, false);
                return new ResultadoProcesamientoRtaSobre(true, null, sobre);
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a failed result rather than propagated.
                // sobre is still null when the failure happened before or during the lookup.
                logger.Error(ex);
                return new ResultadoProcesamientoRtaSobre(false, AcknowledgementProcessor.BuildErrorMessage(ex, xml), sobre);
            }
        }

        /// <summary>
        /// Processes the second reply (the receiver's answer per CFE) of an envelope.
        /// </summary>
        internal ResultadoProcesamientoSdaRtaSobre RecibirSdaRtaSobre(TextReader textReader, string fileName, string pkcs7, long fechaHoraLong, string nombreServicio, ILogger logger, Empresa empresa)
        {
            string xml = textReader.ReadToEnd();
            SobreEmitido sobre = null;
            try
            {
                sobre = ObtenerSobreRespondido(xml);
                if (sobre == null)
                    return new ResultadoProcesamientoSdaRtaSobre(false, "La respuesta " + fileName + " no corresponde a ningún sobre emitido");
                if (empresa != null && sobre.IdEmpresa != empresa.Id)
                    return new ResultadoProcesamientoSdaRtaSobre(false, "La respuesta " + fileName + " corresponde a un sobre de otra empresa", sobre);
                // The checks are the same as on the first-reply path; only the processor call
                // differs.
                AcknowledgementProcessor.ProcessSobreSecondResponse(sobre, new StringReader(xml), xml, dalServices, logger);
                return new ResultadoProcesamientoSdaRtaSobre(true, null, sobre);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return new ResultadoProcesamientoSdaRtaSobre(false, AcknowledgementProcessor.BuildErrorMessage(ex, xml), sobre);
            }
        }

        #endregion

        #region Cfe recibidos

        /// <summary>
        /// Every listed CFE is set to Aceptado and logged, and all the changes commit together
        /// after the loop.
        /// </summary>
        public void AceptarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorAceptar)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Each summary only provides the id. The full CFE is loaded, its state is changed
                // and the log entry uses the session login, or "sys" when there is no session.
                foreach (var resumido in cfeRecibidosPorAceptar)
                {
                    var cfe = dalServices.GetCfeRecibido(td, resumido.Id, false, false, false);
                    cfe.Estado = EstadoCfeRecibido.Aceptado;
                    dalServices.UpdateCfeRecibidoEstado(td, cfe);
                    dalServices.InsertBitacoraCfeRecibido(td, new BitacoraCfeRecibido { IdCfeRecibido = cfe.Id, FechaEntrada = DateTime.Now, Usuario = GetSessionUser()?.Login ?? "sys", Comentario = "Aceptado comercialmente" });
                }
                td.Transaction.Commit();
            }
        }

        public void RechazarComercialmenteCfesRecibidos(List<CfeRecibidoResumido> cfeRecibidosPorRechazar, List<MotivoGlosa> motivosRechazo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var resumido in cfeRecibidosPorRechazar)
                {
                    var cfe = dalServices.GetCfeRecibido(td, resumido.Id, false, false, false);
                    cfe.Estado = EstadoCfeRecibido.Rechazado;
                    // The ordinal restarts at 1 for each CFE and increases inside the Select, so
                    // three reasons are numbered 1, 2 and 3. ToList runs the projection at once,
                    // in list order.
                    int ordinal = 1;
                    cfe.MotivosRechazo = motivosRechazo.Select(m => new MotivoRechazoCfeRecibido(cfe.Id, ordinal++) { Motivo = m.Motivo, Glosa = m.Glosa, Detalle = m.Detalle }).ToList();
                    // The state is updated first, and then the reasons in cfe.MotivosRechazo are
                    // inserted.
                    dalServices.UpdateCfeRecibidoEstado(td, cfe);
                    dalServices.InsertMotRechazoCfeRecibido(td, cfe);
                    dalServices.InsertBitacoraCfeRecibido(td, new BitacoraCfeRecibido { IdCfeRecibido = cfe.Id, FechaEntrada = DateTime.Now, Usuario = GetSessionUser()?.Login ?? "sys", Comentario = "Rechazado comercialmente" });
                }
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Asks the DGI consult service for the received CFE, with the company's certificate, and
        /// answers the state it reports (null when it knows none).
        /// </summary>
        private string ConsultarEstadoEnDgi(Empresa empresa, string rucEmisor, CfeTypes tipoCfe, string serie, int numero, DateTime fecha)
        {
            // The certificate holder taken from the manager is released in finally, even when the
            // query throws.
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = null;
            try
            {
                holder = certificateManager.GetCertificateHolder(empresa.UriCertificado, empresa.ClaveCertificado, empresa.Rut, true, false);
                // The query window is the CFE's calendar day, from its date at midnight to the
                // next midnight. Only the first result's state is used.
                var datos = LazyServiceContext.CreateGateway(holder).QueryCfes(Logger, holder, rucEmisor, (short)tipoCfe, serie, numero, fecha.Date, fecha.Date.AddDays(1));
                return datos == null || datos.Length == 0 ? null : datos[0].Estado;
            }
            finally
            {
                // A holder that was never obtained is not released.
                if (holder != null)
                    certificateManager.ReleaseCertificateHolder(holder);
            }
        }

        /// <summary>
        /// Changes only the entity in memory; persisting the new state is left to the caller.
        /// </summary>
        public void ActualizarEstadoEnDgiCfeRecibido(CfeRecibido cfeRecibido, Empresa empresa, out bool actualizar)
        {
            string estado = ConsultarEstadoEnDgi(empresa, cfeRecibido.RucEmisor, cfeRecibido.TipoCfe, cfeRecibido.Serie, cfeRecibido.Numero, cfeRecibido.FechaComprobante);
            // actualizar is true only when DGI reports a state and that state differs from the
            // stored one.
            actualizar = estado != null && estado != cfeRecibido.EstadoEnDgi;
            if (actualizar)
                cfeRecibido.EstadoEnDgi = estado;
        }

        /// <summary>
        /// Looks up the received CFE by issuer, type, series and number, refreshes its state from
        /// DGI and stores it when it changed.
        /// </summary>
        public string ActualizarEstadoEnDgiCfeRecibidoPorTipoSerieNumero(Empresa empresa, string rucEmisor, CfeTypes tipoCfe, string serie, int numero)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // A CFE that is not found throws, and nothing is written.
                var cfe = dalServices.GetCfeRecibidoByTipoSerieNumero(td, empresa.Id, rucEmisor, tipoCfe, serie, numero, false, false, false);
                if (cfe == null)
                    throw new ApplicationException("No existe el CFE recibido " + tipoCfe + " " + serie + numero + " del emisor " + rucEmisor);
                bool actualizar;
                ActualizarEstadoEnDgiCfeRecibido(cfe, empresa, out actualizar);
                // The update is written only when the state changed. The answer is the stored
                // state when DGI reports nothing new.
                if (actualizar)
                    dalServices.UpdateCfeRecibidoEstadoEnDgi(td, cfe);
                td.Transaction.Commit();
                return cfe.EstadoEnDgi;
            }
        }

        public string ObtenerEstadoEnDgiCfeRecibido(CfeRecibido cfeRecibido)
        {
            // Read-only: the company is loaded for its certificate, and the state is returned
            // without touching the CFE.
            var empresa = GetEmpresa(cfeRecibido.IdEmpresa, false);
            return ConsultarEstadoEnDgi(empresa, cfeRecibido.RucEmisor, cfeRecibido.TipoCfe, cfeRecibido.Serie, cfeRecibido.Numero, cfeRecibido.FechaComprobante);
        }

        public void AnularCfneRecibido(long id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.AnularCfneRecibido(td, id);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Supplier side of AnularCfeEstadoCuenta: undoes a voided received document's effect on
        /// the supplier account inside the caller's transaction (its own, committed, in testing).
        /// A collection document voids its receipt; a credit note gives back to each document it
        /// had settled what it took from it, and returns what was left on account; the document's
        /// own movements and balance go. Without ERP functions, without an opening balance for
        /// the supplier, or for a document already rejected, nothing changes and 0 is returned.
        /// </summary>
        public decimal AnularCfeEstadoCuentaProveedor(ITransactionDescriptor td, CfeBase comprobante, TipoReferencia tipo, bool testing = false, bool porNotaDebito = false, decimal? montoAnularPorDebito = null, bool porRechazoComercial = false, EstadoCfeRecibido? estadoAnterior = null)
        {
            // In testing mode the caller's descriptor is replaced by a new transactional one,
            // which is committed and disposed here. Otherwise commit and disposal stay with the
            // caller.
            if (testing)
                td = dalServices.GetTransactionDescriptor(true);
            try
            {
                decimal montoACuenta = 0;
                if (!ServiciosUcfe.TieneFuncionesErp() || estadoAnterior == EstadoCfeRecibido.Rechazado)
                    return montoACuenta;

                var proveedor = dalServices.GetClienteFromCfeRecibido(td, comprobante, tipo);
                // A supplier that is not found, a document without a currency, or no opening
                // balance date in that currency returns 0 without changes.
                if (proveedor == null || comprobante.TipoMoneda == null || !dalServices.GetFechaBalanceInicialProveedor(td, proveedor.Id, comprobante.TipoMoneda).HasValue)
                    return montoACuenta;

                // Cobranza is compared with true, so both null and false take the other branch.
                if (comprobante.Cobranza == true)
                {
                    var recibo = dalServices.GetReciboProveedorByIdCfeCobranza(td, comprobante.Id);
                    if (recibo != null)
                        AnularReciboProveedor(recibo, td);
                }
                else
                {
                    // The document's own movements: IdReferencia is the document, IdComprobante the
                    // one it settled (as UpdateCuentaProveedor and EntityServices.InicializacionCuentaProveedor.cs record them).
                    var movimientos = dalServices.GetMovimientosPorComprobanteProv(td, comprobante.Id, (int)tipo, false) ?? new List<MovimientoPorComprobanteProv>();
                    if (XmlUtils.EsNotaCredito(comprobante.TipoCfe))
                    {
                        // The amount starts from the debit-note amount, else the total to pay,
                        // else 0, and each settlement is subtracted. A note of 100 that settled 30
                        // and 50 leaves 20 on account. When the settlements exceed the start, the
                        // result is clamped to 0.
                        montoACuenta = montoAnularPorDebito ?? comprobante.MontoTotalAPagar ?? 0;
                        foreach (var movimiento in movimientos)
                        {
                            // The settled document owes again what the credit note paid of it.
                            var saldo = dalServices.GetSaldoProv(td, movimiento.IdComprobante, movimiento.TipoReferenciado);
                            // A settled document with no balance, or a balance with a null Item2,
                            // is skipped, but its amount is still subtracted below.
                            if (saldo != null && saldo.Item2 != null)
                                dalServices.UpdateSaldoProv(td, movimiento.IdComprobante, false, Math.Max(0, saldo.Item2.Value - movimiento.Monto), movimiento.TipoReferenciado);
                            montoACuenta -= movimiento.Monto;
                        }
                        montoACuenta = Math.Max(0, montoACuenta);
                    }
                    // The allocation rows are deleted only after the loop that read them, for
                    // credit notes and other documents alike.
                    foreach (var movimiento in movimientos)
                        dalServices.DeleteMovimientoPorComprobanteProv(td, movimiento);
                    // When voiding because of a debit note, the document's own balance is left as
                    // it is; otherwise it is set to 0 with the true flag.
                    if (!porNotaDebito)
                        dalServices.UpdateSaldoProv(td, comprobante.Id, true, 0, tipo);
                }
                // The rejection flag is set after either branch, so collection documents get it
                // too.
                if (porRechazoComercial)
                    dalServices.UpdateCfeRecibidoRechazoEstadoCuenta(td, comprobante.Id, true);
                if (testing)
                    td.Transaction.Commit();
                return montoACuenta;
            }
            finally
            {
                // Only a descriptor opened here is disposed; the caller's descriptor is never
                // disposed.
                if (testing)
                    td.Dispose();
            }
        }

        public List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReferenciasComoMovimientosRelacionados(td, idEmpresa, idComprobante, tipoReferencia);
            }
        }

        public List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetReferenciasComoMovimientosRelacionadosProv(td, idEmpresa, idComprobante, tipoReferencia);
            }
        }

        public List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(string rutEmpresa, int? tipoDocumentoCliente, string documentoCliente, DateTime fecha, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidosPendientesDePagoByDocumento(td, rutEmpresa, tipoDocumentoCliente, documentoCliente, fecha, moneda);
            }
        }

        public void PagarComprobanteConSaldoACuentaCliente(long idComprobante, TipoReferencia tipo, decimal montoSaldar, string comentario, ITransactionDescriptor td = null)
        {
            // Without a caller descriptor the method opens, commits and disposes its own. With
            // one, it only writes and leaves the commit to the caller.
            bool propia = td == null;
            var trx = td ?? dalServices.GetTransactionDescriptor(true);
            try
            {
                var saldo = dalServices.GetSaldo(trx, idComprobante, tipo);
                // A missing pending amount counts as 0, and any payment then fails the check
                // below.
                decimal pendiente = saldo.Item2 ?? 0;
                // With 100 pending, a payment of 40 leaves 60 open and a payment of 100 leaves 0.
                // Payments of 0, of a negative amount or of 120 throw before anything is written.
                if (montoSaldar <= 0 || montoSaldar > pendiente)
                    throw new ApplicationException("El monto a saldar debe ser positivo y no mayor al saldo pendiente (" + pendiente + ")");
                decimal resto = pendiente - montoSaldar;
                // The settled flag is true exactly when the rest is 0, and the rest is written as
                // the new pending balance.
                dalServices.UpdateSaldo(trx, idComprobante, resto == 0, resto, tipo);
                if (propia)
                    trx.Transaction.Commit();
            }
            finally
            {
                if (propia)
                    trx.Dispose();
            }
        }

        #endregion

        #region Notificaciones

        private NotificacionMailConfiguracionPersonalInicio LeerConfiguracionPersonalInicio(ITransactionDescriptor td, string login)
        {
            // A missing or empty parameter yields a default configuration, so callers never
            // receive null.
            var parametro = dalServices.GetParametroNvDeUsuario(td, login, NotificacionMailConfiguracionPersonalInicioParametro);
            return parametro == null || string.IsNullOrEmpty(parametro.Valor)
                ? new NotificacionMailConfiguracionPersonalInicio()
                : NotificacionMailConfiguracionPersonalInicio.Deserialize(parametro.Valor);
        }

        private int LeerVistoHasta(ITransactionDescriptor td, string login)
        {
            // -1 means that no id is stored. int.TryParse sets the value to 0 when parsing fails,
            // so an unreadable value reads as 0, not -1.
            int vistoHasta = -1;
            var parametro = dalServices.GetParametroNvDeUsuario(td, login, NotificacionMail.NotificacionMailIdVistoHasta);
            if (parametro != null)
                int.TryParse(parametro.Valor, out vistoHasta);
            return vistoHasta;
        }

        /// <summary>
        /// Saves by login and name: inserts on the first save and updates the value afterwards.
        /// </summary>
        private void GuardarParametroNvDeUsuario(ITransactionDescriptor td, string login, string nombre, string valor)
        {
            var parametro = dalServices.GetParametroNvDeUsuario(td, login, nombre);
            if (parametro == null)
                dalServices.InsertParametroNvDeUsuario(td, new ParametroNvDeUsuario { Login = login, Nombre = nombre, Valor = valor });
            else
            {
                parametro.Valor = valor;
                dalServices.UpdateParametroNvDeUsuario(td, parametro);
            }
        }

        /// <summary>
        /// The categories that the user's panel shows, as the DAL filters them: null shows them
        /// all, else the titles of the events that the user's configuration leaves enabled.
        /// </summary>
        private string ListaCategorias(ITransactionDescriptor td, string login)
        {
            // The configuration is read again in the caller's descriptor on every call, so a saved
            // change affects the next panel query.
            var configuracion = LeerConfiguracionPersonalInicio(td, login);
            return configuracion.TieneTodasLasCategoriasHabilitadas() ? null : configuracion.EventosHabilitadosAsString();
        }

        public int CantidadDeNotificacionesMailPendientesParaUsuario(int idEmpresa, string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Counts, pages and marking all pass the same category list built from the user's
                // configuration, so they work over the same set of notifications.
                return dalServices.CantidadDeNotificacionesMailPendientesParaUsuario(td, idEmpresa, login, ListaCategorias(td, login));
            }
        }

        public int CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(td, login, ListaCategorias(td, login));
            }
        }

        public void MarcarTodasNotificacionesMailComoVistasHasta(int idNotificacion, NotificacionMailFilterPanelNotificaciones filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The category list passed here is built the same way as the one the panel
                // listings use.
                dalServices.MarcarNotificacionesMailComoVistas(td, filter, idNotificacion, ListaCategorias(td, filter.Login));
                td.Transaction.Commit();
            }
        }

        public void MarcarTodasNotificacionesMailComoVistasHastaAdmin(int idNotificacion, NotificacionMailFilterPanelNotificacionesAdmin filter)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.MarcarNotificacionesMailComoVistasAdmin(td, filter, idNotificacion, ListaCategorias(td, filter.Login));
                td.Transaction.Commit();
            }
        }

        public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesFirst(NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByPanelNotificacionesFirst(td, filter, pageSize, out totalRows, ListaCategorias(td, filter.Login));
            }
        }

        public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesPage(NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByPanelNotificacionesPage(td, filter, pageSize, pageNumber, ListaCategorias(td, filter.Login));
            }
        }

        public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(td, filter, pageSize, out totalRows, ListaCategorias(td, filter.Login));
            }
        }

        public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(td, filter, pageSize, pageNumber, ListaCategorias(td, filter.Login));
            }
        }

        public void ActualizarPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login, NotificacionMailConfiguracionPersonalInicio configuracion)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The configuration is stored serialized in the user's parameter and read back
                // through Deserialize in LeerConfiguracionPersonalInicio.
                GuardarParametroNvDeUsuario(td, login, NotificacionMailConfiguracionPersonalInicioParametro, configuracion.Serialize());
                td.Transaction.Commit();
            }
        }

        public NotificacionMailConfiguracionPersonalInicio ObtenerPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return LeerConfiguracionPersonalInicio(td, login);
            }
        }

        public void EnviarPdfEmailReceptor(long id, string mailFrom, string mailTo, string subject, string parametros)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var cfe = dalServices.GetCfeEmitido(td, id, false, false);
                // The mail carries the CFE id and the caller's parameters; the mail task renders
                // the PDF when it sends it.
                var notificacion = new NotificacionMail(subject, parametros)
                {
                    IdEmpresa = cfe.IdEmpresa,
                    Tipo = TipoNotificacionMail.PdfAReceptor,
                    Estado = EstadoNotificacionMail.EnCola,
                    SubCategoria = id.ToString(),
                    MailFrom = mailFrom,
                    MailTo = mailTo
                };
                // No attachments are stored for this mail, only the CFE id in SubCategoria and the
                // caller's parameters.
                dalServices.InsertNotificacionMail(td, notificacion, false, null);
                td.Transaction.Commit();
            }
        }

        public void ReenviarNotificacion(int id)
        {
            // A single resend goes through the list version, so it gets the same check and its own
            // committed transaction.
            ReenviarNotificaciones(new List<int> { id });
        }

        public void ReenviarNotificaciones(List<int> ids)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var id in ids)
                {
                    var notificacion = dalServices.GetNotificacion(td, id);
                    // An unknown id throws inside the loop, before the commit, so no commit
                    // happens for any id in the list.
                    if (notificacion == null)
                        throw new ApplicationException("No existe la notificación " + id);
                    notificacion.Estado = EstadoNotificacion.EnCola;
                    // The attempt counter goes back to 0 together with the return to the queue.
                    notificacion.CantidadIntentos = 0;
                    dalServices.UpdateNotificacion(td, notificacion);
                }
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Seguridad

        public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioEfectiva(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Delegates to the static overload so the same lookup can run inside other
                // services' descriptors.
                return ObtenerPoliticaSeguridadUsuarioEfectiva(td, dalServices, login);
            }
        }

        /// <summary>
        /// The policy that applies to the user: the user's own, else the one of the user's
        /// company, else the system's; null when none is set. Security services share it.
        /// </summary>
        internal static PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioEfectiva(ITransactionDescriptor td, IDalServices dal, string login)
        {
            // An unknown login leaves usuario null and goes straight to the system parameter.
            var usuario = dal.GetUsuario(td, login)?.Usuario;
            int? id = null;
            var origen = OrigenPoliticaSeguridadUsuario.Sistema;
            if (usuario != null && usuario.IdPoliticaSeguridadUsuario.HasValue)
            {
                id = usuario.IdPoliticaSeguridadUsuario;
                origen = OrigenPoliticaSeguridadUsuario.Usuario;
            }
            else if (usuario != null && !string.IsNullOrEmpty(usuario.RutEmpresa))
            {
                // The company is found by the user's RUT, and its policy is used only when one is
                // set.
                var empresa = dal.GetEmpresaByRut(td, usuario.RutEmpresa);
                if (empresa != null && empresa.IdPoliticaSeguridadUsuario.HasValue)
                {
                    id = empresa.IdPoliticaSeguridadUsuario;
                    origen = OrigenPoliticaSeguridadUsuario.Empresa;
                }
            }
            // The last fallback is the system parameter; the origin then stays Sistema.
            if (!id.HasValue)
                id = ParametrosManager.GetInstance().GetParametros().IdPoliticaSeguridadUsuario;
            if (!id.HasValue)
                return null;
            var politica = dal.GetPoliticaSeguridadUsuario(td, id.Value);
            // The origin is set on the loaded policy. A policy id that loads nothing returns null.
            if (politica != null)
                politica.OrigenPoliticaSeguridadUsuario = origen;
            return politica;
        }

        public void CompararContraPoliticaSeguridadSistema(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var idSistema = ParametrosManager.GetInstance().GetParametros().IdPoliticaSeguridadUsuario;
            // Without a system policy there is nothing to compare against, and the method returns
            // without reading anything.
            if (!idSistema.HasValue)
                return;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                ReglasSeguridad.ValidarContraPoliticaSistema(dalServices.GetPoliticaSeguridadUsuario(td, idSistema.Value), politicaSeguridadUsuario);
            }
        }

        #endregion

        #region Requerimientos a UCFE

        private UcfeKernel GetKernel()
        {
            // The kernel is looked up in the object registrar on first use and cached in the
            // field. A missing registration throws on every call until the kernel is registered.
            if (ucfeKernel == null)
                ucfeKernel = ObjectRegistrar.GetInstance()[UcfeKernel.ObjectRegistrarKernelName] as UcfeKernel;
            // The as-cast makes an object of another type count as unregistered.
            if (ucfeKernel == null)
                throw new ConfigurationException("El núcleo de UCFE no está registrado");
            return ucfeKernel;
        }

        /// <summary>
        /// Runs the request through a processor pool of the kernel, as the batch task does, and
        /// answers the processor's reply.
        /// </summary>
        private RespuestaDeUcfe Someter(int timeout, Trx.Messaging.Iso8583.Iso8583Message mensaje, string poolName)
        {
            var kernel = GetKernel();
            PosErpProcessorPool pool;
            // A null or empty pool name uses the kernel's default system pool. An unknown name
            // throws instead of falling back to the default.
            if (string.IsNullOrEmpty(poolName))
                pool = kernel.DefaultSystemProcessorPool;
            else if (!kernel.ProcessorPoolList.TryGetValue(poolName, out pool))
                throw new ApplicationException("No existe el pool de procesadores " + poolName);
            // The request travels as an ISO 8583 message, and the processor's reply message is
            // converted back into a RespuestaDeUcfe.
            return InboxUtils.Msg2RespuestaDeUcfe(pool.Process(timeout, mensaje, null));
        }

        public RespuestaDeUcfe SometerRequerimientoUcfe(int timeout, RequerimientoParaUcfe req)
        {
            return Someter(timeout, InboxUtils.RequerimientoParaUcfe2Msg(req), null);
        }

        public RespuestaDeUcfe SometerRequerimientoUcfePool(int timeout, RequerimientoParaUcfe req, string poolName)
        {
            return Someter(timeout, InboxUtils.RequerimientoParaUcfe2Msg(req), poolName);
        }

        public RespuestaDeUcfe SometerRequerimientoUcfeGestion(int timeout, RequerimientoParaUcfe req, string login)
        {
            // The management variants differ only in passing the login into the message
            // conversion.
            return Someter(timeout, InboxUtils.RequerimientoParaUcfe2Msg(req, login), null);
        }

        public RespuestaDeUcfe SometerRequerimientoUcfePoolGestion(int timeout, RequerimientoParaUcfe req, string poolName, string login)
        {
            return Someter(timeout, InboxUtils.RequerimientoParaUcfe2Msg(req, login), poolName);
        }

        #endregion

        #region Cfe almacenados

        private void GuardarLeyendasCfeAlmacenado(ITransactionDescriptor td, long id, List<int> leyendas)
        {
            // Legends are replaced, not merged: all are deleted first, so a null or empty list
            // leaves the stored CFE with none.
            dalServices.DeleteLeyendasObligatoriasCfeAlmacenado(td, id);
            if (leyendas != null && leyendas.Count > 0)
                dalServices.InsertLeyendasObligatoriasCfeAlmacenado(td, id, leyendas);
        }

        private void RegistrarBitacoraCfeAlmacenado(ITransactionDescriptor td, long id, string usuario, string comentario)
        {
            dalServices.InsertBitacoraCfeAlmacenado(td, new BitacoraCfeAlmacenado { IdCfeAlmacenado = id, FechaEntrada = DateTime.Now, Usuario = usuario, Comentario = comentario });
        }

        public long InsertCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, List<int> leyendas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                long id = dalServices.InsertCfeAlmacenado(td, entidad);
                // With a terminal and branch the store gives the stored CFE the series and number
                // it will be issued with.
                if (!string.IsNullOrEmpty(codigoTerminal) && !string.IsNullOrEmpty(codigoSucursal))
                    dalServices.AsignarNumeracionCfeAlmacenado(td, id, codigoTerminal, codigoSucursal);
                GuardarLeyendasCfeAlmacenado(td, id, leyendas);
                // The creation log entry records the entity's creating user.
                RegistrarBitacoraCfeAlmacenado(td, id, entidad.UsuarioCreacion, "Creado");
                td.Transaction.Commit();
                return id;
            }
        }

        public void UpdateCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, string comentario, List<int> leyendas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateCfeAlmacenado(td, entidad);
                // The numbering is assigned again on update only when both codes are given.
                if (!string.IsNullOrEmpty(codigoTerminal) && !string.IsNullOrEmpty(codigoSucursal))
                    dalServices.AsignarNumeracionCfeAlmacenado(td, entidad.Id, codigoTerminal, codigoSucursal);
                GuardarLeyendasCfeAlmacenado(td, entidad.Id, leyendas);
                RegistrarBitacoraCfeAlmacenado(td, entidad.Id, entidad.UsuarioUltimaActualizacion, comentario);
                td.Transaction.Commit();
            }
        }

        public CfeAlmacenado CopiarCfeAlmacenado(CfeAlmacenado entidad, string usuarioCreacion, string codigoTerminal, string codigoSucursal)
        {
            // Only the model, version, company, state, title and type are copied. Numbering comes
            // from the given codes, and with null legends the copy starts with none.
            var copia = new CfeAlmacenado
            {
                Modelo = entidad.Modelo,
                VersionModelo = entidad.VersionModelo,
                IdEmpresa = entidad.IdEmpresa,
                Estado = entidad.Estado,
                Titulo = entidad.Titulo,
                TipoCfe = entidad.TipoCfe,
                FechaCreacion = DateTime.Now,
                UsuarioCreacion = usuarioCreacion
            };
            // The copy is inserted and committed through InsertCfeAlmacenado and then reloaded in
            // a separate read descriptor.
            long id = InsertCfeAlmacenado(copia, codigoTerminal, codigoSucursal, null);
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeAlmacenado(td, id, true);
            }
        }

        public void EliminarCfeAlmacenado(long id, string usuario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var entidad = dalServices.GetCfeAlmacenado(td, id, false);
                if (entidad == null)
                    throw new ApplicationException("No existe el CFE almacenado " + id);
                // Soft delete: the row stays, flagged Eliminado, with the user and time of the
                // change and a log entry.
                entidad.Eliminado = true;
                entidad.FechaUltimaActualizacion = DateTime.Now;
                entidad.UsuarioUltimaActualizacion = usuario;
                dalServices.UpdateCfeAlmacenado(td, entidad);
                RegistrarBitacoraCfeAlmacenado(td, id, usuario, "Eliminado");
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Rangos

        public bool ModificarTipoEmisionRangoCae(int id, bool esParaEmisionBelreVex, string comentarios)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var rango = dalServices.GetRangoCaeById(td, id);
                // Voided or fully used ranges cannot change their issuing type; false is returned
                // without writing.
                if (rango == null || rango.Anulado || rango.TotalmenteUtilizado)
                    return false;
                rango.EsParaEmisionBelreVex = esParaEmisionBelreVex;
                rango.Comentarios = comentarios;
                // The answer is the DAL's update result, and the commit runs either way.
                bool ok = dalServices.UpdateRangoCae(td, rango);
                td.Transaction.Commit();
                return ok;
            }
        }

        public void AnularRangoCfePendienteAnulacion(List<int> ids)
        {
            // The session login is read before the transaction; with no session each range keeps
            // its own user.
            string usuario = GetSessionUser()?.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // A pending range becomes a voided range, reported to DGI with the next daily
                // report.
                foreach (var id in ids)
                {
                    // Each pending row is copied into a voided row with the current time as
                    // FechaAlta.
                    var pendiente = dalServices.GetRangoCfePendienteAnulacion(td, id);
                    dalServices.InsertRangoCfeAnulado(td, new RangoCfeAnulado
                    {
                        IdEmpresa = pendiente.IdEmpresa,
                        TipoCfe = pendiente.TipoCfe,
                        Serie = pendiente.Serie,
                        NumeroDesde = pendiente.NumeroDesde,
                        NumeroHasta = pendiente.NumeroHasta,
                        FechaAlta = DateTime.Now,
                        Comentarios = pendiente.Comentarios,
                        IdCae = pendiente.IdCae,
                        NumeroAutorizacionCae = pendiente.NumeroAutorizacionCae,
                        Usuario = usuario ?? pendiente.Usuario
                    });
                    // Deleting the pending row in the same transaction leaves the range, once
                    // committed, either pending or voided, never both.
                    dalServices.DeleteRangoCfePendienteAnulacion(td, pendiente);
                }
                td.Transaction.Commit();
            }
        }

        public void DesaprobarRangoCfeAnulado(int id, string comentarios)
        {
            string usuario = GetSessionUser()?.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var anulado = dalServices.GetRangoCfeAnulado(td, id);
                // A range already included in a report cannot go back to pending; the message
                // carries the report date.
                if (anulado.FechaReporteIncluido.HasValue)
                    throw new ApplicationException("El rango ya fue informado a DGI en el reporte del " + anulado.FechaReporteIncluido.Value.ToString("yyyy-MM-dd"));
                // Back to pending: the range waits for approval again.
                dalServices.InsertRangoCfePendienteAnulacion(td, new RangoCfePendienteAnulacion
                {
                    IdEmpresa = anulado.IdEmpresa,
                    TipoCfe = anulado.TipoCfe,
                    Serie = anulado.Serie,
                    NumeroDesde = anulado.NumeroDesde,
                    NumeroHasta = anulado.NumeroHasta,
                    FechaAlta = DateTime.Now,
                    Comentarios = comentarios,
                    IdCae = anulado.IdCae,
                    NumeroAutorizacionCae = anulado.NumeroAutorizacionCae,
                    Usuario = usuario ?? anulado.Usuario
                });
                // The voided row is deleted only after its pending copy has been inserted.
                dalServices.DeleteRangoCfeAnulado(td, anulado);
                td.Transaction.Commit();
            }
        }

        public RangoCae AssignRangoCae(Empresa empresa, Sucursal sucursal, Caja caja, CfeTypes tipoCfe, DateTime fechaSolicitud, int? idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex, bool agregarABitacora = true)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var rango = AssignRangoCaeWithTd(td, empresa, sucursal, caja, tipoCfe, fechaSolicitud, idRequerimiento, cantidadAReservar, esParaEmisionBelreVex);
                // The till log entry is written only when a range came back and a till was given;
                // it records the series and the number interval.
                if (agregarABitacora && rango != null && caja != null)
                    dalServices.InsertBitacoraCaja(td, new BitacoraCaja { IdCaja = caja.Id, FechaEntrada = DateTime.Now, Comentario = "Rango " + rango.Serie + " " + rango.NumeroDesde + "-" + rango.NumeroHasta + " asignado" });
                td.Transaction.Commit();
                return rango;
            }
        }

        /// <summary>
        /// Hands out the next cantidadAReservar numbers of an assignable CAE of the company for
        /// the till, inside the caller's transaction; null when no CAE has numbers left.
        /// </summary>
        public RangoCae AssignRangoCaeWithTd(ITransactionDescriptor td, Empresa empresa, Sucursal sucursal, Caja caja, CfeTypes tipoCfe, DateTime fechaSolicitud, int? idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex)
        {
            if (caja != null && idRequerimiento.HasValue)
            {
                // The same request asked again gets the same range.
                var previo = dalServices.GetRangoCaeByIdRequerimiento(td, fechaSolicitud, caja.Id, idRequerimiento.Value);
                if (previo != null)
                    return previo;
            }
            var cae = dalServices.GetAssignableCae(td, empresa, caja, tipoCfe);
            if (cae == null)
                return null;
            // The next free number is one after EntregadoHasta, or NumeroDesde when nothing has
            // been delivered yet.
            int desde = (cae.EntregadoHasta ?? cae.NumeroDesde - 1) + 1;
            // A CAE of 1 to 100 delivered up to 60 with 50 requested gives 61 to 100, capped at
            // the CAE's end.
            int hasta = Math.Min(cae.NumeroHasta, desde + cantidadAReservar - 1);
            // A request of 0 or less gives hasta below desde, and so does a CAE with nothing left;
            // both return null without writing.
            if (desde > hasta)
                return null;
            var rango = new RangoCae
            {
                IdCae = cae.Id,
                IdEmpresa = empresa.Id,
                IdSucursal = sucursal?.Id,
                IdCaja = caja?.Id,
                TipoCfe = tipoCfe,
                Serie = cae.Serie,
                NumeroDesde = desde,
                NumeroHasta = hasta,
                FechaSolicitud = fechaSolicitud,
                EsParaEmisionBelreVex = esParaEmisionBelreVex
            };
            cae.EntregadoHasta = hasta;
            // The CAE is marked fully used when the range reaches its last number.
            cae.TotalmenteUtilizado = hasta == cae.NumeroHasta;
            // A false answer from UpdateCae is treated as a concurrent change, and the throw comes
            // before the range is inserted.
            if (!dalServices.UpdateCae(td, cae))
                throw new ApplicationException("El CAE " + cae.Id + " fue modificado por otra operación; reintente");
            // The range row is inserted only after the CAE has recorded the new delivered limit.
            dalServices.InsertRangoCae(td, rango);
            return rango;
        }

        #endregion

        #region Reportes diarios

        public string GenerarReporte(int idEmpresa, DateTime fechaReporteDesde, DateTime fechaReporteHasta, string modoEnvio, bool homologacionSimplificada)
        {
            // Each day of the period gets its report set up (once); the report task builds and
            // sends them. The answer says how many days were queued.
            int dias = 0;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Dates are truncated to whole days and both ends are included, so equal dates
                // give one day and an end before the start gives none.
                for (var fecha = fechaReporteDesde.Date; fecha <= fechaReporteHasta.Date; fecha = fecha.AddDays(1))
                {
                    dalServices.SetupReporteIfNotExists(td, idEmpresa, fecha, modoEnvio);
                    // With simplified homologation, each day is also marked for regeneration,
                    // including days whose report already existed.
                    if (homologacionSimplificada)
                        dalServices.MarcarReporteParaRegeneracion(td, idEmpresa, fecha);
                    dias++;
                }
                td.Transaction.Commit();
            }
            // The message formats the caller's original dates as yyyy-MM-dd.
            return string.Format("Se encolaron {0} reportes diarios entre {1:yyyy-MM-dd} y {2:yyyy-MM-dd}", dias, fechaReporteDesde, fechaReporteHasta);
        }

        public Reporte RegenerarReporte(long idReporte)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var reporte = dalServices.GetReporte(td, idReporte);
                if (reporte == null)
                    throw new ApplicationException("No existe el reporte " + idReporte);
                dalServices.MarcarReporteParaRegeneracion(td, reporte.IdEmpresa, reporte.FechaReporte);
                td.Transaction.Commit();
                // The flag is set on the returned object after the commit so that it matches the
                // stored mark; the rest of the report is returned as loaded.
                reporte.DebeRegenerarse = true;
                return reporte;
            }
        }

        public long InsertReporteImportacion(Reporte reporte, VersionReporte version, CertificadoFirma certificado)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The certificate is stored first when it is not there yet.
                if (certificado != null)
                    dalServices.InsertCertificadoFirmaIfNotExists(td, certificado);
                dalServices.SaveReporte(td, reporte, true);
                if (version != null)
                {
                    // The version takes the id that SaveReporte left on the report, so SaveReporte
                    // must run before the version is inserted.
                    version.IdReporte = reporte.Id;
                    dalServices.InsertVersionReporte(td, version);
                }
                td.Transaction.Commit();
                return reporte.Id;
            }
        }

        public byte[] GenerarPDFReporteDiarioTotales(string reporte)
        {
            return new global::BelreVex.Cfe.GeneracionRepresentacionImpresa.GeneradorRepresentacionImpresa(Logger).GenerarDetalleTotalesReporte(reporte);
        }

        public byte[] GenerarPDFReporteDiarioRangos(string reporte)
        {
            return new global::BelreVex.Cfe.GeneracionRepresentacionImpresa.GeneradorRepresentacionImpresa(Logger).GenerarRangosReporte(reporte);
        }

        public List<EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetEmpresasConProblemasEnReporte(td);
            }
        }

        #endregion

        #region Plataformas de pago

        public void EnviarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago? tipo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Pending for the platform (both without one): the payment-platforms task sends it.
                var plataforma = dalServices.GetDatosPlataformaPagoByIdCfe(id, td) ?? new PlataformaPago { IdCfeEmitido = id };
                // A null type resets both platforms; each platform that is reset also has its
                // retry date cleared.
                if (tipo == null || tipo == TipoPlataformaPago.Pfe)
                {
                    plataforma.EstadoPfe = EstadoPlataformaPago.Pendiente;
                    // The state goes back to Pendiente even when it was already set, so the CFE
                    // can be sent again.
                    plataforma.FechaReintentoPfe = null;
                }
                if (tipo == null || tipo == TipoPlataformaPago.Sistarbanc)
                {
                    plataforma.EstadoSistarbanc = EstadoPlataformaPago.Pendiente;
                    plataforma.FechaReintentoSistarbanc = null;
                }
                dalServices.ActualizarPlataformaPagoCfeEmitido(td, plataforma);
                td.Transaction.Commit();
            }
        }

        public EstadoPlataformaPago ConsultarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var plataforma = dalServices.GetDatosPlataformaPagoByIdCfe(id, td);
                // A missing row and a state not set for the requested platform both throw.
                var estado = plataforma == null ? null : tipo == TipoPlataformaPago.Pfe ? plataforma.EstadoPfe : plataforma.EstadoSistarbanc;
                if (estado == null)
                    throw new ApplicationException("El CFE " + id + " no fue enviado a " + tipo);
                return estado.Value;
            }
        }

        public void CancelarEnvioCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The state is read through the public query, which opens its own read descriptor.
                // CFE in either paid state cannot be cancelled.
                var estado = ConsultarCfeEmitidoAPlataformaDePago(id, tipo);
                if (estado == EstadoPlataformaPago.Pagado || estado == EstadoPlataformaPago.PagadoExternamente)
                    throw new ApplicationException("El CFE " + id + " ya fue pagado");
                // The argument position separates the two platforms: the cancelled state and the
                // current time go in the first or the second slot of each pair.
                if (tipo == TipoPlataformaPago.Pfe)
                    dalServices.ActualizarEstadoPlataformaPagoCfeEmitido(td, id, EstadoPlataformaPago.Cancelado, null, DateTime.Now, null, null, null);
                else
                    dalServices.ActualizarEstadoPlataformaPagoCfeEmitido(td, id, null, EstadoPlataformaPago.Cancelado, null, DateTime.Now, null, null);
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Periodos contables

        /// <summary>
        /// Marks the exported accounting period of the company that holds the date as invalid, so
        /// it is exported again; a date with no exported period changes nothing.
        /// </summary>
        public void InvalidarPeriodoContable(ITransactionDescriptor td, DateTime fecha, int idEmpresa, InvalidacionPeriodoContable invalidadoPor, string mensaje)
        {
            var periodo = dalServices.GetPeriodoContable(td, idEmpresa, fecha);
            // Only exported periods are invalidated; a period that was never exported is left as
            // it is.
            if (periodo == null || !periodo.FechaExportacion.HasValue)
                return;
            periodo.Invalidado = true;
            // Reasons accumulate as bits: a period invalidated for one reason and now for another
            // keeps both, while the message is replaced by the latest one.
            periodo.InvalidadoPor = periodo.InvalidadoPor.HasValue ? periodo.InvalidadoPor.Value | invalidadoPor : invalidadoPor;
            periodo.MensajeInvalidacion = mensaje;
            dalServices.UpdatePeriodo(td, periodo);
        }

        #endregion

        #region Emision

        public DatosParaEmision GetDatosParaEmision(int idEmpresa, bool tieneListaPrecios, bool esCfne, string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The UI value is keyed by today's date as the integer yyyyMMdd, and a missing
                // value becomes 0.
                var valorUi = dalServices.GetValorUi(td, int.Parse(DateTime.Today.ToString("yyyyMMdd")));
                var datos = new DatosParaEmision
                {
                    Empresa = dalServices.GetEmpresa(td, idEmpresa),
                    ValorUi = valorUi?.Valor ?? 0,
                    Leyendas = dalServices.GetAllAdendaPredefinida(td, idEmpresa),
                    Sucursales = dalServices.GetSucursalesByEmpresa(td, idEmpresa, login),
                    UltimoCfeEmitido = esCfne ? null : dalServices.GetUltimoComprobanteFirmado(td, idEmpresa)
                };
                // Price lists are loaded only for companies that use them, all on one page of
                // int.MaxValue.
                if (tieneListaPrecios)
                {
                    int total;
                    datos.ListasPrecios = dalServices.GetListaPreciosWithFilterFirst(td, new ListaPreciosFilter { IdEmpresa = idEmpresa }, int.MaxValue, out total);
                }
                return datos;
            }
        }

        public Producto GetProductoForMobileInvoice(long id, int idEmpresa, long? idCliente, string codigoComercio, string moneda)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var producto = dalServices.GetProducto(td, id, true, true);
                // A product of another company returns null, exactly as if it did not exist.
                if (producto == null || producto.IdEmpresa != idEmpresa)
                    return null;
                // The price shown is the one of the requested currency, when the product has one.
                if (!string.IsNullOrEmpty(moneda) && producto.Precios != null)
                {
                    // The first price in the requested currency replaces the unit price and
                    // currency; with no such price the product keeps its own.
                    var precio = producto.Precios.FirstOrDefault(p => p.TipoMoneda == moneda);
                    if (precio != null)
                    {
                        producto.PrecioUnitario = precio.Precio;
                        producto.TipoMoneda = moneda;
                    }
                }
                return producto;
            }
        }

        /// <summary>
        /// A system parameter: "true" keeps the sender's delivery notes when the CFE is issued.
        /// </summary>
        public bool MantenerGuiasRemitenteAlEmitirCfe()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var parametro = dalServices.GetParametroNvDeSistema(td, "MantenerGuiasRemitenteAlEmitirCfe");
                bool mantener;
                // Only a stored value that bool.TryParse reads as true gives true. A missing or
                // unreadable parameter gives false.
                return parametro != null && bool.TryParse(parametro.Valor, out mantener) && mantener;
            }
        }

        public ListaConsejos GetListaConsejos(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                // Tips are sorted by descending weight. The user's ERP flag selects which tips
                // apply, and it is false when the user is unknown.
                var consejos = dalServices.GetConsejos(td, usuario != null && usuario.ActivaFuncionesErp).OrderByDescending(c => c.Peso).ToList();
                var vistos = dalServices.GetParametroNvDeUsuario(td, login, "ConsejosVistosHasta");
                DateTime vistosHasta = DateTime.MinValue;
                // The seen-until date is parsed with the invariant culture; when it is missing or
                // unreadable, every tip counts as new.
                bool hayVistos = vistos != null && DateTime.TryParse(vistos.Valor, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out vistosHasta);
                var noMostrar = dalServices.GetParametroNvDeUsuario(td, login, "NoMostrarConsejos");
                DateTime noMostrarDesde;
                // The heaviest tip is shown, and the rest travel as comma-joined ids.
                // NoMostrarConsejos is the parsed date, or null when the parameter is missing or
                // unreadable.
                return new ListaConsejos
                {
                    PrimerConsejo = consejos.FirstOrDefault(),
                    HayConsejosNuevos = consejos.Any(c => !hayVistos || c.FechaCreacion > vistosHasta),
                    LosOtrosConsejos = string.Join(",", consejos.Skip(1).Select(c => c.Id)),
                    NoMostrarConsejos = noMostrar != null && DateTime.TryParse(noMostrar.Valor, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out noMostrarDesde) ? noMostrarDesde : (DateTime?)null
                };
            }
        }

        #endregion

        #region Conciliacion

        public int ConciliarCfe(CfeEmitidoFilter filter, string archivo, string nombreArchivo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var empresa = dalServices.GetEmpresa(td, filter.IdEmpresa);
                // The request stores the serialized filter and starts as Pendiente; the returned
                // id is what the result queries take.
                var conciliacion = new ConciliacionCfe
                {
                    IdEmpresa = filter.IdEmpresa,
                    RutEmpresa = empresa.Rut,
                    Filtro = filter.Serialize(),
                    NombreArchivo = nombreArchivo,
                    Email = GetSessionUser()?.Email,
                    Estado = EstadoConciliacionCfe.Pendiente
                };
                dalServices.InsertConciliacionCfe(td, conciliacion);
                // The file is saved after the insert because it needs the new conciliation id.
                dalServices.GuardarArchivoConciliacionCfe(td, conciliacion.Id, archivo);
                td.Transaction.Commit();
                return conciliacion.Id;
            }
        }

        public int ConciliarCfeRecibidos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var empresa = dalServices.GetEmpresa(td, idEmpresa);
                // The received-CFE request carries its period in the filter, after the marker the
                // conciliation task looks for.
                var conciliacion = new ConciliacionCfe
                {
                    IdEmpresa = idEmpresa,
                    RutEmpresa = empresa.Rut,
                    Filtro = StringTable.Get(17318) + "|" + fechaDesde.ToString("yyyyMMdd") + "|" + fechaHasta.ToString("yyyyMMdd"),
                    NombreArchivo = empresa.Rut + "_" + fechaDesde.ToString("yyyyMMdd") + "_" + fechaHasta.ToString("yyyyMMdd") + ".xml",
                    Email = GetSessionUser()?.Email,
                    Estado = EstadoConciliacionCfe.Pendiente
                };
                dalServices.InsertConciliacionCfe(td, conciliacion);
                td.Transaction.Commit();
                return conciliacion.Id;
            }
        }

        public string ConsultarResultadoConciliacion(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var conciliacion = dalServices.GetConciliacionCfe(td, id);
                if (conciliacion == null)
                    throw new ApplicationException("No existe la conciliación " + id);
                // Answers the state's enum name as text.
                return conciliacion.Estado.ToString();
            }
        }

        public string ConsultarResultadoConciliacionDescarga(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // No existence check here; the answer is whatever the DAL stored for the id.
                return dalServices.GetResultadoConciliacionCfe(td, id);
            }
        }

        public void EnviarConciliacionPorMail(int id, string mail)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var conciliacion = dalServices.GetConciliacionCfe(td, id);
                if (conciliacion == null)
                    throw new ApplicationException("No existe la conciliación " + id);
                // The address is also saved on the conciliation before the mail is queued.
                conciliacion.Email = mail;
                dalServices.UpdateConciliacionCfe(td, conciliacion);
                var resultado = dalServices.GetResultadoConciliacionCfe(td, id);
                // The body is the stored result, or the state name when there is none yet.
                var notificacion = new NotificacionMail("Resultado de conciliación " + conciliacion.NombreArchivo, resultado ?? conciliacion.Estado.ToString())
                {
                    IdEmpresa = conciliacion.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    Estado = EstadoNotificacionMail.EnCola,
                    MailTo = mail
                };
                dalServices.InsertNotificacionMail(td, notificacion, false, null);
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Empresas

        public List<PlanificacionRecurrenteVariable> ObtenerVariablesFacturacionRecurrente(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerVariablesFacturacionRecurrente(td, idEmpresa);
            }
        }

        public List<EmisorReceptor> ObtenerDeltaEmisoresReceptores(string rut, DateTime fecha)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerDeltaEmisoresReceptores(td, rut, fecha);
            }
        }

        public void ProcesarArchivoEmisoresDgi(byte[] xmlComprimido)
        {
            // The payload is decompressed before the transaction opens, so a bad payload fails
            // without opening one.
            string xml = xmlComprimido.ZlibCodecDecompress();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                int altas, modificaciones;
                var traza = new System.Text.StringBuilder();
                // Testing installations are flagged to the DAL, and a trace builder is passed to
                // it.
                dalServices.ProcesarArchivoEmisoresDgi(td, xml, ParametrosManager.GetInstance().EsInstalacionDeTesting(), out altas, out modificaciones, (UcfeDatabase)null, traza);
                td.Transaction.Commit();
                // The counts come back through the out parameters and are logged only after the
                // commit.
                Logger.Info(string.Format("Padrón de emisores DGI procesado: {0} altas, {1} modificaciones", altas, modificaciones));
            }
        }

        /// <summary>
        /// The checks of the company's state that the monitor reports: certificate about to
        /// expire, CAE about to run out or expire, envelopes waiting in the queues.
        /// </summary>
        public List<EntradaDeMonitoreo> MonitoreoEmpresa(Empresa empresa)
        {
            var entradas = new List<EntradaDeMonitoreo>();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var hoy = DateTime.Today;
                // Only CAE that are neither voided nor fully used are checked.
                foreach (var cae in dalServices.GetCaesDeEmpresa(td, empresa.Id).Where(c => !c.Anulado && !c.TotalmenteUtilizado))
                {
                    // An expired CAE is a grave event. Otherwise a warning is raised when the
                    // expiry falls inside the company's window of days; a window of 0 or less
                    // turns this check off.
                    if (cae.FechaVencimiento < hoy)
                        entradas.Add(new EntradaDeMonitoreo(TipoEntradaDeMonitoreo.EventoGrave, string.Format("El CAE {0} ({1} {2}) venció el {3:yyyy-MM-dd}", cae.NumeroAutorizacion, cae.TipoCfe, cae.Serie, cae.FechaVencimiento)));
                    else if (empresa.CaeDisponiblesVentanaEnDias > 0 && cae.FechaVencimiento < hoy.AddDays(empresa.CaeDisponiblesVentanaEnDias))
                        entradas.Add(new EntradaDeMonitoreo(TipoEntradaDeMonitoreo.Advertencia, string.Format("El CAE {0} ({1} {2}) vence el {3:yyyy-MM-dd}", cae.NumeroAutorizacion, cae.TipoCfe, cae.Serie, cae.FechaVencimiento)));
                    int total = cae.NumeroHasta - cae.NumeroDesde + 1;
                    // A CAE of 1 to 100 delivered up to 90 has 100 numbers and 10 left, that is
                    // 10%. With PorcentajeCaeDisponibles 15 that raises a warning; with nothing
                    // delivered, all 100 are left.
                    int disponibles = cae.NumeroHasta - (cae.EntregadoHasta ?? cae.NumeroDesde - 1);
                    // 100m makes the ratio a decimal, so the percentage keeps its fraction instead
                    // of being truncated by integer division.
                    if (total > 0 && disponibles * 100m / total < empresa.PorcentajeCaeDisponibles)
                        entradas.Add(new EntradaDeMonitoreo(TipoEntradaDeMonitoreo.Advertencia, string.Format("Al CAE {0} ({1} {2}) le quedan {3} de {4} números", cae.NumeroAutorizacion, cae.TipoCfe, cae.Serie, disponibles, total)));
                }
                // Queued envelopes are counted separately for DGI (true) and for receivers
                // (false); a count of zero adds no entry.
                long aDgi = dalServices.GetCantidadSobresEmitidosEncolados(td, empresa.Id, true);
                if (aDgi > 0)
                    entradas.Add(new EntradaDeMonitoreo(TipoEntradaDeMonitoreo.Informativo, aDgi + " sobres encolados para DGI"));
                long aReceptores = dalServices.GetCantidadSobresEmitidosEncolados(td, empresa.Id, false);
                if (aReceptores > 0)
                    entradas.Add(new EntradaDeMonitoreo(TipoEntradaDeMonitoreo.Informativo, aReceptores + " sobres encolados para receptores"));
            }
            return entradas;
        }

        public int InsertEmpresa(Empresa entity, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, List<ParametroNotificador> parametrosNotificadorCfeRecibido, List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, ConfiguracionValidadorTotales configuracionValidadorTotales, ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, string idInstalacionUcfe, Usuario usuario = null, string password = null)
        {
            // The installation flags are read from the parameters manager and passed with every
            // notifier and validator setting to one committed DAL insert.
            var parametrosManager = ParametrosManager.GetInstance();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.InsertEmpresa(td, entity, parametrosNotificadorCfeEmitidoRechazadoDgi, parametrosNotificadorCfeEmitidoRechazadoReceptor,
                    parametrosNotificadorCfeRecibido, parametrosNotificadorCfeRecibidoAnulado, configuracionValidadorTotales, configuracionValidadorImpuestos,
                    configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido,
                    configuracionValidadorCabVsDetCfeRecibido, parametrosManager.EsInstalacionDeTesting(), parametrosManager.EsInstalacionDeHomologacion(), parametrosManager.EsInstanciaDeCylarix());
                td.Transaction.Commit();
            }

            // The company is known to the security database of its installation, and its first
            // user, when given, is created there.
            var seguridad = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            // These security calls run after the commit, outside its transaction.
            if (!string.IsNullOrEmpty(idInstalacionUcfe))
                seguridad.InsertEmpresaPorInstalacionUcfe(entity.Rut, idInstalacionUcfe, entity.NombreFantasia);
            if (usuario != null)
                seguridad.InsertUsuario(password, usuario);
            // entity.Id is read after the DAL insert has filled it.
            return entity.Id;
        }

        public void UpdateEmpresaTieneListaPrecios(Empresa entity, bool tieneListaPrecios, int? idListaPreciosMantener)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateEmpresaTieneListaPrecios(td, entity.Id, tieneListaPrecios);
                // Leaving price lists keeps the one asked for as the company's only list.
                if (!tieneListaPrecios && idListaPreciosMantener.HasValue)
                {
                    int total;
                    foreach (var lista in dalServices.GetListaPreciosWithFilterFirst(td, new ListaPreciosFilter { IdEmpresa = entity.Id }, int.MaxValue, out total))
                        if (lista.Id != idListaPreciosMantener.Value)
                            dalServices.DeleteListaPrecios(td, lista);
                }
                td.Transaction.Commit();
                // The entity is updated in memory after the commit, so the caller sees the new
                // flag.
                entity.TieneListaPrecios = tieneListaPrecios;
            }
        }

        public List<Empresa> GetEmpresasWithFilterFirst(EmpresasFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var empresas = dalServices.GetEmpresasWithFilterFirst(td, filter, pageSize, out totalRows);
                // With additional data, every company on the page is reloaded one by one by id in
                // the same descriptor.
                return cargarDatosAdicionales ? empresas.Select(e => dalServices.GetEmpresa(td, e.Id)).ToList() : empresas;
            }
        }

        public List<Empresa> GetEmpresasWithFilterPage(EmpresasFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var empresas = dalServices.GetEmpresasWithFilterPage(td, filter, pageSize, pageNumber);
                return cargarDatosAdicionales ? empresas.Select(e => dalServices.GetEmpresa(td, e.Id)).ToList() : empresas;
            }
        }

        public string ConsultaRutDgi(string uri, string password, string rut, string rutAConsultar, bool devolverErrores = false)
        {
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = null;
            try
            {
                // Checks a RUT against DGI with the given certificate; the holder is released in
                // finally either way.
                holder = certificateManager.GetCertificateHolder(uri, password, rut, true, false);
                return LazyServiceContext.CreateGateway(holder).ValidarReceptor(Logger, holder, rutAConsultar, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Errors are logged first. devolverErrores turns them into the returned text;
                // otherwise throw rethrows them with their original stack.
                if (devolverErrores)
                    return ex.Message;
                throw;
            }
            finally
            {
                if (holder != null)
                    certificateManager.ReleaseCertificateHolder(holder);
            }
        }

        #endregion

        #region Cae

        public int InsertCae(Cae entity, bool desdeIntegracion = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Duplicates are checked by company, type, emission date and authorization number
                // before any write.
                if (dalServices.GetCaeBySecondaryKey(td, entity.IdEmpresa, entity.TipoCfe, entity.FechaEmision, entity.NumeroAutorizacion, false) != null)
                    throw new ApplicationException("El CAE " + entity.NumeroAutorizacion + " ya fue ingresado");
                // A CAE with equal first and last numbers passes; only an inverted range is
                // refused.
                if (entity.NumeroHasta < entity.NumeroDesde)
                    throw new ApplicationException("El número final del CAE es menor que el inicial");
                // The import time is the server's current time.
                entity.FechaDeImportacion = DateTime.Now;
                dalServices.InsertCae(td, entity);
                td.Transaction.Commit();
                // The log line is written after the commit, and not for inserts from integration.
                if (!desdeIntegracion)
                    Logger.Info("CAE " + entity.NumeroAutorizacion + " ingresado para la empresa " + entity.IdEmpresa);
                return entity.Id;
            }
        }

        public void AnularCae(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var cae = dalServices.GetCae(td, id, false);
                if (cae == null)
                    throw new ApplicationException("No existe el CAE " + id);
                // A false answer from UpdateCae is read as a concurrent change, the same as in
                // range assignment.
                cae.Anulado = true;
                if (!dalServices.UpdateCae(td, cae))
                    throw new ApplicationException("El CAE " + id + " fue modificado por otra operación; reintente");
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Productos y listas de precios

        public void DeleteAdendaPredefinida(AdendaPredefinida entity, int? idPlantilla = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The addenda is deleted first; a given template is then reloaded and saved again
                // in the same transaction.
                dalServices.DeleteAdendaPredefinida(td, entity);
                // A template that used the addenda keeps working without it.
                if (idPlantilla.HasValue)
                {
                    var plantilla = dalServices.GetPlantillaCorreo(td, idPlantilla.Value);
                    if (plantilla != null)
                        dalServices.UpdatePlantillaCorreo(td, plantilla);
                }
                td.Transaction.Commit();
            }
        }

        public ResultadoImportacion ImportProducto(Producto entity, bool permitirCodigosRepetidos, int? idListaPrecios)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // With repeated codes allowed, every product is inserted as new. Otherwise a match
                // on company and first code updates that product under its id.
                var existente = permitirCodigosRepetidos ? null : dalServices.BuscarProductoPorCodigoNombre(td, entity.IdEmpresa, entity.Codigo1, null, null, false);
                ResultadoImportacion resultado;
                if (existente == null)
                {
                    dalServices.InsertProducto(td, entity);
                    resultado = ResultadoImportacion.Insertado;
                }
                else
                {
                    entity.Id = existente.Id;
                    dalServices.UpdateProducto(td, entity);
                    resultado = ResultadoImportacion.Actualizado;
                }
                // The price list item is written only when both a list and a unit price are given.
                if (idListaPrecios.HasValue && entity.PrecioUnitario.HasValue)
                {
                    var item = dalServices.GetListaPreciosItem(td, idListaPrecios.Value, entity.Id);
                    if (item == null)
                        dalServices.InsertListaPreciosItem(td, new ListaPreciosItem { IdListaPrecios = idListaPrecios.Value, IdProducto = entity.Id, Precio = entity.PrecioUnitario, TipoMoneda = entity.TipoMoneda });
                    else
                    {
                        // An existing item changes only its price; the currency set when it was
                        // created is kept.
                        item.Precio = entity.PrecioUnitario;
                        dalServices.UpdateListaPreciosItem(td, item);
                    }
                }
                td.Transaction.Commit();
                return resultado;
            }
        }

        public void ReasignarOrdenesAcciones(int idEmpresa, GrupoDesencadenadorAccion grupo, TipoDesencadenadorAccion tipoDesencadenador, List<int> ordenAcciones)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The actions run in the order of the list: the first gets order 1.
                int orden = 1;
                foreach (var idAccion in ordenAcciones)
                {
                    var accion = dalServices.GetAccion(td, idAccion);
                    // An action of another company or of another trigger type throws before the
                    // commit, so no order changes.
                    if (accion == null || accion.IdEmpresa != idEmpresa || accion.TipoDesencadenador != tipoDesencadenador)
                        throw new ApplicationException("La acción " + idAccion + " no es de la empresa y desencadenador indicados");
                    // Orders follow the list position: the third id gets 3.
                    accion.Orden = orden++;
                    dalServices.UpdateAccion(td, accion);
                }
                td.Transaction.Commit();
            }
        }

        public void ActualizarPrecioListaPrecios(int id, decimal porcentaje, string tipoMoneda, int? basadaEn)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The price update runs entirely in the DAL, with the given percentage, currency
                // and base list.
                dalServices.ActualizarPrecioListaPrecios(td, id, porcentaje, tipoMoneda, basadaEn);
                td.Transaction.Commit();
            }
        }

        public int InsertListaPrecios(ListaPrecios entity, string tipoMoneda, decimal porcentaje)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.InsertListaPrecios(td, entity);
                // The new list starts from the products' own prices in the currency, moved by the
                // percentage.
                dalServices.ActualizarPrecioListaPrecios(td, entity.Id, porcentaje, tipoMoneda, null);
                td.Transaction.Commit();
                return entity.Id;
            }
        }

        public void TransferirStockEntreSucursales(long idProducto, int idSucursalOrigen, int idSucursalDestino, decimal cantidad)
        {
            // Both checks run before any transaction opens or the session is read.
            if (cantidad <= 0)
                throw new ApplicationException("La cantidad a transferir debe ser positiva");
            if (idSucursalOrigen == idSucursalDestino)
                throw new ApplicationException("Las sucursales de origen y destino son la misma");
            string usuario = GetSessionUser()?.Login;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // A transfer is two stock log entries, negative at the origin and positive at the
                // destination, committed together; 5 units write -5 and +5.
                dalServices.InsertBitacoraStock(td, new BitacoraStock { IdProducto = idProducto, IdSucursal = idSucursalOrigen, StockIngresado = -cantidad, Usuario = usuario, Comentario = "Transferencia a la sucursal " + idSucursalDestino });
                dalServices.InsertBitacoraStock(td, new BitacoraStock { IdProducto = idProducto, IdSucursal = idSucursalDestino, StockIngresado = cantidad, Usuario = usuario, Comentario = "Transferencia desde la sucursal " + idSucursalOrigen });
                td.Transaction.Commit();
            }
        }

        #endregion

        #region Bitacora de recepcion

        public ResultadoReprocesamientoBitacora ReprocesarBitacoraConError(long id)
        {
            BitacoraDeRecepcion bitacora;
            // The entry is loaded in a short read descriptor, closed before reprocessing, because
            // the reply processing opens descriptors of its own.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                bitacora = dalServices.GetBitacoraDeRecepcion(td, id, true, true);
            }
            if (bitacora == null)
                return new ResultadoReprocesamientoBitacora { ProcesamientoExitoso = false, Mensaje = "No existe la entrada de bitácora " + id };
            // Only entries processed with an error are reprocessed; a missing entry and an entry
            // without error both return a failed result.
            if (!bitacora.ProcesadoConError)
                return new ResultadoReprocesamientoBitacora { ProcesamientoExitoso = false, Mensaje = "La entrada no tiene error" };

            // The received file goes through the same reception as a file sent to the web
            // service: first the envelope answers, then the envelope itself.
            var empresa = bitacora.IdEmpresa.HasValue ? GetEmpresa(bitacora.IdEmpresa.Value, false) : null;
            var rta = ProcesarRtaSobreWs(empresa, bitacora.ArchivoRecibido);
            // A successful first-reply pass ends the reprocessing; otherwise the same file is
            // tried as a second reply.
            if (rta.ProcesamientoExitoso)
                return new ResultadoReprocesamientoBitacora { ProcesamientoExitoso = true, Mensaje = rta.Mensaje };
            // The second attempt's result is returned, and the first attempt's message is
            // discarded.
            var sdaRta = ProcesarSdaRtaSobreWs(empresa, bitacora.ArchivoRecibido);
            return new ResultadoReprocesamientoBitacora { ProcesamientoExitoso = sdaRta.ProcesamientoExitoso, Mensaje = sdaRta.Mensaje };
        }

        #endregion
    }
}
