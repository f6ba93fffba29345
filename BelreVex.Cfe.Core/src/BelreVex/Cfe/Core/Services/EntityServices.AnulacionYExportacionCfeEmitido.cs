/*
 * Voids one CFE number by storing an annulled emitted CFE and advancing the CAE range that covers
 * it, and exports emitted CFEs as flat text, Excel or PDF results. AnularCfeEmitido opens a
 * ReadCommitted transaction, runs AnularCfeEmitidoInTransaction and commits only if it returns
 * normally. The Create*ExportResult helpers build result objects whose volatile file structures
 * are prepared before the caller writes to the returned writer or stream. ExportarCfeEmitidoExcel
 * builds a workbook in a temporary file and returns it compressed.
 * ExportarCfeEmitidoExcelConDetalle loads the matching records, stores an ExportacionCfe row and
 * hands the export to a background thread.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Data;
using System.Threading;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Common.Utils;
using RenlaNor.Client.Common;
using File = System.IO.File;

#endregion

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Only the number right after the last one used or delivered can be annulled. The range is
        /// taken from an existing RangoCae, or else a one-number range is carved from the CAE.
        /// Returns the id given by InsertCfeEmitidoIfNotExists.
        /// </summary>
        internal long AnularCfeEmitidoInTransaction(ITransactionDescriptor trxDescriptor,
            CfeEmitidoAnuladoResumido cfeAnuladoResumido, bool agruparRespuestaPosErp)
        {
            CfeEmitido cfeEmi = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(
                trxDescriptor,
                cfeAnuladoResumido.IdEmpresa,
                cfeAnuladoResumido.TipoCfe,
                cfeAnuladoResumido.Serie,
                cfeAnuladoResumido.Numero, false, false);
            // A CFE that already exists with the same company, type, series and number stops the
            // call before any CAE or range data is changed.
            if (cfeEmi != null)
            {
                throw new ApplicationException("El número ya existe");
            }

            RangoCae rangoCaeAnulado = dalServices.ObtenerYBloquearRangoCaeParaNumeroYSerie(trxDescriptor,
                cfeAnuladoResumido.TipoCfe, cfeAnuladoResumido.IdEmpresa, cfeAnuladoResumido.Serie,
                cfeAnuladoResumido.Numero);

            // No range covers the number, so the CAE itself is checked and a range is created for
            // just this number.
            if (rangoCaeAnulado == null)
            {
                Cae cae = dalServices.GetCaeParaTipoSerieNumeroWithUpdLock(trxDescriptor,
                    cfeAnuladoResumido.IdEmpresa, cfeAnuladoResumido.TipoCfe, cfeAnuladoResumido.Serie,
                    cfeAnuladoResumido.Numero, false);
                if (cae == null)
                    throw new ApplicationException("Los datos de CAE para el comprobante no son válidos");
                if (cae.TotalmenteUtilizado)
                    throw new ApplicationException(
                        "El CAE ya fue entregado totalmente. Anular el comprobante directamente en DGI");

                // With NumeroDesde 1001 and no EntregadoHasta, siguiente is 1001. With
                // EntregadoHasta 1050 it is 1051, and any other number is rejected below.
                var siguiente = !cae.EntregadoHasta.HasValue ? cae.NumeroDesde : cae.EntregadoHasta.Value + 1;

                if (siguiente != cfeAnuladoResumido.Numero)
                    throw new ApplicationException(
                        "El número a anular no coincide con el siguiente número disponible en la caja");

                // The number is marked as delivered on the CAE before the range is built, so the
                // CAE and the new range agree on it.
                cae.EntregadoHasta = siguiente;
                if (!dalServices.UpdateCae(trxDescriptor, cae, true))
                {
                    throw new ApplicationException("No se pudo actualizar CAE");
                }

                // NumeroDesde and NumeroHasta are both the annulled number, and
                // EsParaEmisionBelreVex is true. The block below therefore sets UsadoHasta to that
                // number and marks the range totally used.
                rangoCaeAnulado = new RangoCae
                {
                    IdCae = cae.Id,
                    IdEmpresa = cae.IdEmpresa,
                    IdSucursal = cfeAnuladoResumido.IdSucursal,
                    IdCaja = cfeAnuladoResumido.IdCaja,
                    TipoCfe = cfeAnuladoResumido.TipoCfe,
                    Serie = cfeAnuladoResumido.Serie,
                    NumeroDesde = cfeAnuladoResumido.Numero,
                    NumeroHasta = cfeAnuladoResumido.Numero,
                    Anulado = false,
                    FechaSolicitud = DateTime.Now,
                    Comentarios = "RangoCae creado a partir de CfeAnuladoResumido",
                    EsParaEmisionBelreVex = true,
                    TotalmenteUtilizado = false,
                };

                dalServices.InsertRangoCae(trxDescriptor, rangoCaeAnulado);
                // Re-reads the inserted range by the Id that InsertRangoCae left on the object, so
                // later code works with the stored row.
                rangoCaeAnulado = dalServices.GetRangoCaeById(trxDescriptor, rangoCaeAnulado.Id);
            }

            if (rangoCaeAnulado.EsParaEmisionBelreVex)
            {
                // Example: NumeroDesde 1 and UsadoHasta 9 give siguiente 10. Annulling 10 sets
                // UsadoHasta to 10, and if NumeroHasta is 10 the range becomes totally used.
                var siguiente = !rangoCaeAnulado.UsadoHasta.HasValue
                    ? rangoCaeAnulado.NumeroDesde
                    : rangoCaeAnulado.UsadoHasta.Value + 1;

                if (siguiente == cfeAnuladoResumido.Numero)
                {
                    rangoCaeAnulado.UsadoHasta = cfeAnuladoResumido.Numero;
                    if (rangoCaeAnulado.UsadoHasta == rangoCaeAnulado.NumeroHasta)
                        rangoCaeAnulado.TotalmenteUtilizado = true;
                }
                else if (!agruparRespuestaPosErp)
                {
                    throw new ApplicationException(
                        "El número a anular no coincide con el siguiente número disponible en la caja");
                }
            }

            // Only header data and the two VAT rates from the summary are stored, with Anulado set
            // to true.
            cfeEmi = new CfeEmitido
            {
                IdEmpresa = cfeAnuladoResumido.IdEmpresa,
                IdCaja = cfeAnuladoResumido.IdCaja,
                FechaComprobante = cfeAnuladoResumido.FechaComprobante,
                FechaAlta = DateTime.Now,
                TipoCfe = cfeAnuladoResumido.TipoCfe,
                Serie = cfeAnuladoResumido.Serie,
                Numero = cfeAnuladoResumido.Numero,
                Anulado = true,
                FechaFirma = cfeAnuladoResumido.FechaFirma,
                CodigoCasaDgi = cfeAnuladoResumido.CodigoCasaDgi,

                IvaTasaMinima = cfeAnuladoResumido.IvaTasaMinima,
                IvaTasaBasica = cfeAnuladoResumido.IvaTasaBasica
            };

            // A result of -1 skips the range update and the log entry below, but it is still
            // returned to the caller.
            var cfeEmiId = dalServices.InsertCfeEmitidoIfNotExists(trxDescriptor, cfeEmi, true, false);

            // The range is saved and the log written only when the insert did not return -1 and
            // ConsumeCaeRangeNumber returns false.
            if (cfeEmiId != -1 && !PosErpProcessor.ConsumeCaeRangeNumber(dalServices, trxDescriptor, cfeEmi,
                    rangoCaeAnulado))
            {
                if (!dalServices.UpdateRangoCae(trxDescriptor, rangoCaeAnulado))
                {
                    throw new ApplicationException("No se pudo actualizar el rango");
                }

                Usuario usr = GetSessionUser();
                // Without a session user, the log entry is recorded under the fixed login
                // "CAEAnulado".
                var usrLogin = usr != null ? usr.Login : "CAEAnulado";
                dalServices.InsertBitacoraCfeEmitido(trxDescriptor, new BitacoraCfeEmitido
                {
                    IdCfeEmitido = cfeEmiId,
                    FechaEntrada = DateTime.Now,
                    Usuario = usrLogin,
                    Comentario = "CFE anulado mediante el servicio anularCfe"
                });
            }

            return cfeEmiId;
        }

        /// <summary>
        /// Defaults are filled before the transaction opens. An exception skips the commit, and the
        /// finally block disposes the descriptor in every case, including when
        /// GetTransactionDescriptor itself failed and it is still null.
        /// </summary>
        public long AnularCfeEmitido(CfeEmitidoAnuladoResumido cfeAnuladoResumido)
        {
            FillDefaults(cfeAnuladoResumido);
            ITransactionDescriptor trxDescriptor = null;
            try
            {
                trxDescriptor = dalServices.GetTransactionDescriptor(IsolationLevel.ReadCommitted);

                var result = AnularCfeEmitidoInTransaction(trxDescriptor, cfeAnuladoResumido, false);
                trxDescriptor.Transaction.Commit();
                return result;
            }
            finally
            {
                trxDescriptor?.Dispose();
            }
        }
       
        /// <summary>
        /// Picks a compressed or a flat result from ComprimirResultado. It hands back the result's
        /// writer for the caller to append rows, writing the header line first when
        /// PrimeraLineaConEncabezado is set, using SeparadorCampos.
        /// </summary>
        private static ResultadoExportacion CreateFlatExportResult(
            ParametrosExportacion parametrosExportacion,
            ColumnasReporteBase columnasReporte,
            out TextWriter writer)
        {
            // Declared with the finished type so that both concrete results share
            // PrepararEstructurasDeArchivoVolatil and Writer.
            ResultadoExportacionFinalizada result;
            if (parametrosExportacion.ComprimirResultado)
                result = new ResultadoExportacionComprimida();
            else
                result = new ResultadoExportacionFlat();

            result.PrepararEstructurasDeArchivoVolatil();

            writer = result.Writer;
            if (parametrosExportacion.PrimeraLineaConEncabezado)
                result.Writer.WriteLine(columnasReporte.ObtenerCabezal(parametrosExportacion.SeparadorCampos));

            return result;
        }
        
        /// <summary>
        /// The caller writes the Excel bytes into the returned stream, which belongs to the result
        /// object.
        /// </summary>
        private static ResultadoExportacion CreateExcelExportResult(out MemoryStream stream)
        {
            var resultadoExportacion = new ResultadoExportacionComprimidaExcel();
            resultadoExportacion.PrepararEstructurasDeArchivoVolatil();

            stream = resultadoExportacion.StreamDatos;
            return resultadoExportacion;
        }

        /// <summary>
        /// Same pattern as the Excel helper, but it exposes StreamDatosPdf as the stream to fill.
        /// </summary>
        private static ResultadoExportacion CreatePdfExportResult(out MemoryStream stream)
        {
            var resultadoExportacion = new ResultadoExportacionComprimidaPdf();
            resultadoExportacion.PrepararEstructurasDeArchivoVolatil();
            stream = resultadoExportacion.StreamDatosPdf;
            return resultadoExportacion;
        }

        /// <summary>
        /// The count is set before FinalizarEscrituraDeArchivoVolatil is called.
        /// </summary>
        private static void SetExportedRecordCount(ResultadoExportacionFinalizada resultado, int cantidadRegistros)
        {
            resultado.CntRegistrosExportados = cantidadRegistros;
            resultado.FinalizarEscrituraDeArchivoVolatil();
        }

        /// <summary>
        /// Runs the whole Excel export synchronously inside one transaction. It produces a "CFE"
        /// sheet and, when Referencias is requested, a second "Referencias" sheet.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoExcel(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter)
        {
            string login = null;
            Usuario remoteUsuario = GetSessionUser();
            if (remoteUsuario != null)
                login = remoteUsuario.Login;
            using (var trxDescriptor = dalServices.GetTransactionDescriptor(false))
            {
                // The export directory is created on demand, so the first export on a host does
                // not fail for a missing folder.
                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }

                // A GUID name keeps concurrent exports from writing to the same temporary file.
                // The file is deleted after its bytes are read.
                var fileToRead = UcfeInfo.Settings.ExportExcelDirectory + "/" + Guid.NewGuid();
                var cnt = 0;
                // Fixed leading columns. The requested columns, joined by commas, are appended to
                // this prefix, so Id is always the first column of dt.
                const string query =
                    "select cfeEmitido.Id, cfeEmitido.Terminal, Caja.Nombre as NombreCaja, TipoCfe.Nombre as NombreTipoCfe, TipoCfeDescuentoRecargoGlobal.Nombre as NombreTipoDescuentoRecargoGlobal, MediosPago.Nombre as NombreMedioPago, ";
                var dt = dalServices.ExportarCfeEmitidoExcel(trxDescriptor, filter,
                    query + columnas.ObtenerCabezal(','), out cnt, login);

                // The three lists run in parallel: index i of the tables, the widths and the sheet
                // names all describe sheet i.
                var lstLstDt = new List<List<DataTable>> { new List<DataTable> { dt } };

                var lstLstWidth = new List<List<int>> { columnas.ObtenerAnchosColumnas() };

                var lstSheetName = new List<string> { "CFE" };

                if (columnas.Referencias.HasValue && columnas.Referencias.Value)
                {
                    var cfeEmitidoIds = "";
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow rowCfe in dt.Rows)
                        {
                            // Builds a comma list of ids, for example rows 5 and 7 give "5,7",
                            // which then becomes "5,7) as StrCfeEmitidoIds". With no rows the
                            // fragment is "null) as StrCfeEmitidoIds", so the DAL always receives
                            // a closed expression.
                            cfeEmitidoIds = cfeEmitidoIds + (cfeEmitidoIds == "" ? "" : ",") + rowCfe["Id"] + "";
                        }

                        cfeEmitidoIds += ") as StrCfeEmitidoIds";
                    }
                    else
                    {
                        cfeEmitidoIds += "null) as StrCfeEmitidoIds";
                    }

                    var dtReferencias = dalServices.ExportarReferenciasFromCfeEmitidoIds(trxDescriptor, cfeEmitidoIds);
                    lstLstDt.Add(new List<DataTable> { dtReferencias });
                    lstLstWidth.Add(GetCfeColumnWidths(true));
                    lstSheetName.Add("Referencias");
                }

                // The Id column is removed only after the reference ids were collected from it, so
                // it does not appear in the CFE sheet.
                dt.Columns.RemoveAt(0);
                ReportGenerator.GenerarExportacionExcelXL(lstLstDt, fileToRead, lstLstWidth, lstSheetName, null, null,
                    false, false, false, null, false, true, false);
                // The file bytes are Base64-encoded and then zlib-compressed. The count comes from
                // the DAL query, not from the table.
                var resultadoExportacion =
                    new ResultadoExportacionComprimidaExcel
                    {
                        Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(fileToRead))),
                        CntRegistrosExportados = cnt,
                        ExportacionExitosa = true
                    };
                File.Delete(fileToRead);
                return resultadoExportacion;
            }
        }

        /// <summary>
        /// Returns as soon as the export row is stored and the worker thread has started. The
        /// export itself runs on that thread, fed through the EmitidoExcelExport object.
        /// </summary>
        public ExportacionCfe ExportarCfeEmitidoExcelConDetalle(CfeEmitidosColumnasReporte columnas,
            CfeEmitidoFilter filter, int maxRegExport)

        {
            var export = new EmitidoExcelExport();
            export.Owner = this;
            export.Filter = filter;
            export.Columnas = columnas;
            export.Option = maxRegExport;
            export.Destino = null;
            Usuario remoteUsuario = GetSessionUser();
            if (remoteUsuario != null)
                export.Destino = remoteUsuario.Login;

            // Only positions 1, 3 and 5 carry column options: detail, payment methods, and any of
            // the three auxiliary fields. The other positions are always false.
            var exportarDatosAuxiliar = new[]
                {
                    false,
                    export.Columnas.DetalleCfe ?? false,
                    false,
                    export.Columnas.MedioPagoCfe ?? false,
                    false,
                    export.Columnas.DatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor ||
                    export.Columnas.DatosAuxiliarExportacionCfeEmitido_InfoAdicionalCFE ||
                    export.Columnas.DatosAuxiliarExportacionCfeEmitido_FechaValor
                };

            // The descriptor is stored on the export object instead of a using block, so it is not
            // disposed when this method returns.
            export.Transaction = dalServices.GetTransactionDescriptor(false);
            export.Emitidos = null;
            int ctt = 0;
            // Dispatches on the filter's string form compared with full type names; with the
            // default ToString that is the runtime type name. An unmatched filter leaves Emitidos
            // null and ctt at 0.
            switch (Convert.ToString(export.Filter))
            {
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate":
                    // int.MaxValue serves as the maximum row count, so every matching CFE is
                    // loaded. ctt receives the count reported by the query.
                    export.Emitidos = GetCfeEmitidoWithFilterBySignDateFirst((CfeEmitidoFilterBySignDate)export.Filter
                        , int.MaxValue
                        , out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;

                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber":
                    export.Emitidos = GetCfeEmitidoWithFilterByNumberFirst((CfeEmitidoFilterByNumber)export.Filter, int.MaxValue,
                        out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;

                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid":
                    export.Emitidos = GetCfeEmitidoWithFilterByUuidFirst((CfeEmitidoFilterByUuid)export.Filter, int.MaxValue,
                        out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;

                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByReceptor":
                    export.Emitidos = GetCfeEmitidoWithFilterByReceptorFirst((CfeEmitidoFilterByReceptor)export.Filter,
                        int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterPendientes":
                    export.Emitidos = GetCfeEmitidosPendientesWithFilterFirst((CfeEmitidoFilterPendientes)export.Filter,
                        int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByFechaComprobante":
                    export.Emitidos = GetCfeEmitidoWithFilterByFechaComprobanteFirst((CfeEmitidoFilterByFechaComprobante)export.Filter,
                        int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByTerminal":
                    export.Emitidos = GetCfeEmitidoWithFilterByTerminalFirst((CfeEmitidoFilterByTerminal)export.Filter, int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByMandante":
                    export.Emitidos = GetCfeEmitidoWithFilterByMandanteFirst((CfeEmitidoFilterByMandante)export.Filter, int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
                case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByModalidadDeVenta":
                    export.Emitidos = GetCfeEmitidoWithFilterByModalidadDeVentaFirst((CfeEmitidoFilterByModalidadDeVenta)export.Filter, int.MaxValue, out ctt
                        , false
                        , exportarDatosAuxiliar);
                    break;
            }

            // The stored export record carries the count from the chosen query and the session
            // login, which is null when there is no session user.
            export.Exportacion = new ExportacionCfe(ctt, remoteUsuario?.Login, TipoExportacionXml.ExportCfeToGenericForm);

            // The export row is inserted through the same transaction that was stored on the
            // export object.
            var id = dalServices.InsertExportacionCfe(export.Transaction, export.Exportacion);
            // The id is set before the thread starts, so the caller's object and the worker share
            // the same Exportacion with its Id.
            export.Exportacion.Id = id; //para devolver el id generado.
            // The thread is started here, after the export row exists, and it is not joined.
            var th = new Thread(export.RunEmitidoExcelExport);
            th.Start();
       
            return export.Exportacion;
        }
    }
}
