/*
 * Builds an Excel export of issued CFEs and moves its stored ExportacionCfe record through a
 * series of states. GenerarExportacionExcelCfeEmitido first checks the CFE count, and the running
 * totals of detail and payment rows, against one limit. It then has FillExportTables load the
 * selected details into two shared DataTables, reads the header rows, optionally reads references
 * by the header IDs, and hands parallel lists of sheets, column widths and tab names to
 * ReportGenerator. Each state change is written through dalServices.UpdateExportacionCfe, and a
 * failed write stops the export at that point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region ExportacionReportes
        /// <summary>
        /// Runs the whole export for one request: limit checks, progress counting, table filling,
        /// file generation and state changes. A null list passes the first check, because null &gt;
        /// maxRegExport is false, and skips the counting loop. It then goes straight on to filling
        /// the tables and generating the file.
        /// </summary>
        public void GenerarExportacionExcelCfeEmitido(ITransactionDescriptor td, List<CfeEmitido> list, ExportacionCfe exportacion, CfeEmitidoFilter filter, CfeEmitidosColumnasReporte columnas, int maxRegExport, string login)
        {
            // Cuenta la cantidad de registros total a exportar para verificar que no supere el limite.
            if (list?.Count > maxRegExport)
            {
                // Going over the limit is recorded as a state on the export record instead of
                // being thrown; the update result is not checked before returning.
                exportacion.Estado = EstadoExportacionCfe.ComprobantesEMasRegistrosQueElTopeMaximo;
                bool res = dalServices.UpdateExportacionCfe(td, exportacion);
                return;
            }

            // Each flag selects an extra sheet: Referencias adds the references sheet, DetalleCfe
            // the item sheet and MedioPagoCfe the payment sheet. A null flag counts as not
            // selected.
            bool selDet = columnas.Referencias.HasValue && columnas.Referencias.Value;
            bool selCfePri = columnas.DetalleCfe.GetValueOrDefault();
            bool selCfePrMt = columnas.MedioPagoCfe.GetValueOrDefault();

            Stopwatch totalEjecucion = new Stopwatch();
            totalEjecucion.Start();

            // Both tables are created here and filled later by FillExportTables; each becomes a
            // sheet only if its flag is set.
            DataTable dtCfePr = new DataTable();
            AddDetailColumns(dtCfePr, true, true);

            DataTable dtCfePrMeP = new DataTable();
            AddSummaryColumns(dtCfePrMeP, true, true);


            if (list != null && list.Count > 0)
            {
                // Progress is written in batches of 100 CFEs instead of after each one.
                var regAExportarMax = 100;
                bool res;
                int regAExportarActual = 0;
                CfeEmitido ce = null;
                int cantRegDetPro = 0;
                int cantRegMedPag = 0;
                for (int a = 0; a < list.Count; a++)
                {
                    ce = list[a];
                    regAExportarActual++;
                    // Stored counts are used only when all three are present and positive.
                    // Otherwise the details are loaded through ExportCfeDetails and counted, so a
                    // CFE with any stored zero is counted from its loaded lists.
                    if (ce.CountDetalleCfeEnBase == null || ce.CountDetalleCfeEnBase == 0 || ce.CountMedioPagoCfeEnBase == null || ce.CountMedioPagoCfeEnBase == 0 || ce.CountDatosAuxiliarCfeEnBase == null || ce.CountDatosAuxiliarCfeEnBase == 0)// si detalle cfe o medio pago cfe o datos auxiliar es null o cero
                    {
                        Tuple<List<DetalleCfe>, List<MedioPagoCfe>> detMedPagList = ExportCfeDetails(td, ce);

                        // A null tuple or a null list adds 0.
                        cantRegDetPro += detMedPagList?.Item1?.Count() ?? 0;
                        cantRegMedPag += detMedPagList?.Item2?.Count() ?? 0;
                    }
                    else
                    {
                        cantRegDetPro += ce.CountDetalleCfeEnBase ?? 0;
                        cantRegMedPag += ce.CountMedioPagoCfeEnBase ?? 0;
                    }

                    // The running totals over all CFEs read so far are compared with the same
                    // maxRegExport used for the CFE count. Detail overflow is checked first and
                    // reports the same state as too many CFEs, while payment overflow has its own
                    // state. Because of the else-if chain, a batch boundary reached on an
                    // overflowing CFE is not written.
                    if (cantRegDetPro > maxRegExport)
                    {
                        exportacion.Estado = EstadoExportacionCfe.ComprobantesEMasRegistrosQueElTopeMaximo;
                        dalServices.UpdateExportacionCfe(td, exportacion);
                        return;
                    }
                    else if (cantRegMedPag > maxRegExport)
                    {
                        exportacion.Estado = EstadoExportacionCfe.DetalleMedioPagoDeComprobantesSuperiorAlTopeMaximo;
                        res = dalServices.UpdateExportacionCfe(td, exportacion);
                        return;
                    }
                    else if (regAExportarActual == regAExportarMax)
                    {
                        // Example: with 250 CFEs the count rises by 100 at the 100th and at the
                        // 200th, and the remaining 50 are added after the loop, giving 250. A
                        // failed update abandons the export.
                        exportacion.CantidadCfeExportados += regAExportarMax;
                        res = dalServices.UpdateExportacionCfe(td, exportacion);
                        if (!res) return;
                        regAExportarActual = 0;
                    }
                }

                // Adds the last partial batch, which is 0 when the count is an exact multiple of
                // 100.
                exportacion.CantidadCfeExportados += regAExportarActual;
                exportacion.Estado = EstadoExportacionCfe.ExportadoPendienteDeCompletar;
                res = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!res) return;
            }

            // With both selected, the tables are filled in two passes, each querying with only one
            // detail kind requested. Otherwise one pass uses the flags as given; with both false
            // it still queries but adds no rows.
            if (selCfePri && selCfePrMt)
            {
                FillExportTables(filter, true, false, dtCfePr, dtCfePrMeP, td, exportacion, login);
                FillExportTables(filter, false, true, dtCfePr, dtCfePrMeP, td, exportacion, login);
            }
            else
            {
                FillExportTables(filter, selCfePri, selCfePrMt, dtCfePr, dtCfePrMeP, td, exportacion, login);
            }

            // This state is set before the file exists, so a failure here ends the export without
            // generating it.
            exportacion.Estado = EstadoExportacionCfe.ExportadoPendienteDeEnviarCorreo;
            var actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
            if (!actualizada) return;


            // The directory setting is joined to the file name without a separator, so it needs a
            // trailing one for the file to land inside it.
            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory)) Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
            var baseFileName = UcfeInfo.Settings.ExportExcelDirectory + "TRXCONSULTAS" + exportacion.Id;
            var CantDecimales = 0;

            // Reads the header rows by putting SELECT in front of the chosen header columns joined
            // by commas.
            DataTable dtCabezalCfeEmitidos = dalServices.ExportarCfeEmitidoExcel(td, filter, "SELECT " + columnas.ObtenerCabezal(','), out CantDecimales, login);

            // The three lists run in parallel: index i of each holds the tables, column widths and
            // tab name of sheet i, so each sheet below is added to all three together.
            List<List<DataTable>> HojasConDatos = new List<List<DataTable>>() { new List<DataTable>() { dtCabezalCfeEmitidos } };
            List<List<int>> tamañoColumnaExcel = new List<List<int>>() { columnas.ObtenerAnchosColumnas() };
            List<string> nombreTab = new List<string>() { "CfesEmitidos" };

            if (selCfePri)
            {
                HojasConDatos.Add(new List<DataTable>() { dtCfePr });
                tamañoColumnaExcel.Add(GetDetalleColumnWidths());
                nombreTab.Add("CfesEmitidosDetalleItems");
            }

            if (selCfePrMt)
            {
                HojasConDatos.Add(new List<DataTable>() { dtCfePrMeP });
                tamañoColumnaExcel.Add(GetMedioPagoColumnWidths());
                nombreTab.Add("CfesEmitidosMedioDePago");
            }

            if (selDet)
            {
                // Example: header rows with IDCFE 5, 8 and 13 give "5,8,13)". No opening
                // parenthesis is added here, and an empty header result gives "NULL)".
                string Ids = "";
                if (dtCabezalCfeEmitidos.Rows.Count > 0)
                {
                    foreach (DataRow row in dtCabezalCfeEmitidos.Rows)
                    {
                        Ids += (Ids == "" ? "" : ",") + row["IDCFE"].ToString();
                    }
                    Ids += ')';
                }
                else
                {
                    Ids += "NULL)";
                }

                DataTable dtdet = dalServices.ExportarReferenciasFromCfeEmitidoIds(td, Ids);
                HojasConDatos.Add(new List<DataTable>() { dtdet });
                tamañoColumnaExcel.Add(GetCfeColumnWidths());
                nombreTab.Add("Referencias");
            }

            // le quita la columna ID al DataSet antes de generar el excel.
            dtCabezalCfeEmitidos.Columns.RemoveAt(0);
            // Runs after the IDCFE values were read for the references query, since the first
            // header column was dropped just before this call.
            ReportGenerator.GenerarExportacionExcelXL(HojasConDatos, baseFileName, tamañoColumnaExcel, nombreTab, null, null, false, false, false, null, false, true, false);
            // Writes the record again; if that fails, the file at baseFileName is deleted and the
            // state never reaches ExportadoYEnviado.
            actualizada = dalServices.UpdateExportacionCfe(td, exportacion);
            if (!actualizada)
            {
                File.Delete(baseFileName);
                return;
            }

            // The result of this last update is not checked, and the elapsed time is logged either
            // way.
            exportacion.Estado = EstadoExportacionCfe.ExportadoYEnviado;
            dalServices.UpdateExportacionCfe(td, exportacion);
            totalEjecucion.Stop();
            Logger.Info("La exportación de comprobantes emitidos duro " + totalEjecucion.Elapsed.TotalSeconds.ToString() + "seg");
        }

        /// <summary>
        /// Queries the CFEs that match the filter, with the chosen detail kinds, and appends their
        /// detail and payment rows to the shared tables. The filter's string form must equal the
        /// simple name of one of the listed filter classes. Any other value, including null, which
        /// Convert.ToString turns into an empty string, leaves list null and adds nothing.
        /// </summary>
        private void FillExportTables(CfeEmitidoFilter filter, bool selDet, bool selMp, DataTable dtCfePr, DataTable dtCfePrMeP, ITransactionDescriptor td, ExportacionCfe exportacion, string login)
        {
            // Only positions 0 and 2 carry selections, for details and payments; the other four
            // are always false.
            bool[] detsSeleccionados = { selDet, false, selMp, false, false, false };
            List<CfeEmitido> list = null;
            int cantTotRegBD = 0;
            switch (Convert.ToString(filter))
            {
                case nameof(CfeEmitidoFilterBySignDate):
                    // Each query passes int.MaxValue as its row limit, so no limit is applied
                    // here; the total count output is not used.
                    list = dalServices.GetCfeEmitidoWithFilterBySignDateFirst(td, (CfeEmitidoFilterBySignDate)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByNumber):
                    list = dalServices.GetCfeEmitidoWithFilterByNumberFirst(td, (CfeEmitidoFilterByNumber)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByUuid):
                    list = dalServices.GetCfeEmitidoWithFilterByUuidFirst(td, (CfeEmitidoFilterByUuid)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByReceptor):
                    list = dalServices.GetCfeEmitidoWithFilterByReceptorFirst(td, (CfeEmitidoFilterByReceptor)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterPendientes):
                    list = dalServices.GetCfeEmitidosPendientesWithFilterFirst(td, (CfeEmitidoFilterPendientes)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByFechaComprobante):
                    list = dalServices.GetCfeEmitidoWithFilterByFechaComprobanteFirst(td, (CfeEmitidoFilterByFechaComprobante)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByTerminal):
                    list = dalServices.GetCfeEmitidoWithFilterByTerminalFirst(td, (CfeEmitidoFilterByTerminal)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByMandante):
                    list = dalServices.GetCfeEmitidoWithFilterByMandanteFirst(td, (CfeEmitidoFilterByMandante)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
                case nameof(CfeEmitidoFilterByModalidadDeVenta):
                    list = dalServices.GetCfeEmitidoWithFilterByModalidadDeVentaFirst(td, (CfeEmitidoFilterByModalidadDeVenta)filter, int.MaxValue, out cantTotRegBD, false, detsSeleccionados, login);
                    break;
            }

            if (list != null && list.Count > 0)
            {
                bool res;
                long lastCeId = 0;
                CfeEmitido ce = null;

                for (int a = 0; a < list.Count; a++)
                {
                    ce = list[a];
                    #region Pisa DetalleCFe y/o MedioPagoCfe con su informacion segun el flag en Base
                    // A new CFE Id starts a new group. If the table already has rows and this CFE
                    // has a detail, a blank row built from an empty DetalleCfe separates it from
                    // the previous group. Example: CFE 7 with two items, then CFE 9 with one,
                    // gives 7, 7, blank, 9.
                    if (ce.Id != lastCeId)
                    {
                        // ce.DetalleCfe must be non-null whenever selDet is true, because IdCfe is
                        // read from it; the same holds for MedioPagoCfe and selMp.
                        if (dtCfePr.Rows.Count != 0 & selDet && ce.DetalleCfe.IdCfe != null)
                            dtCfePr.Rows.Add(CreateCfeDataRow(dtCfePr, new DetalleCfe(), ce.TipoCfe, true, true));
                        if (dtCfePrMeP.Rows.Count != 0 & selMp && ce.MedioPagoCfe.IdCfe != null)
                            dtCfePrMeP.Rows.Add(BuildPaymentRow(dtCfePrMeP, new MedioPagoCfe(), true, true));
                    }
                    // Si dt DetalleCFe m DetalleItem está null ese CFE no tiene detalle item asociado, por lo que no se agrega fila en el datatable.
                    if (selDet && ce.DetalleCfe.IdCfe != null)
                    {
                        // Copies header values into the detail before building the row, so the
                        // entities in list are changed. The type code is replaced by its
                        // description text.
                        ce.DetalleCfe.TipoCfe = XmlUtils.DescripcionTipoCfe(ce.TipoCfe, true, ce.Cobranza);
                        ce.DetalleCfe.Serie = ce.Serie;
                        ce.DetalleCfe.Numero = ce.Numero;
                        ce.DetalleCfe.Moneda = ce.TipoMoneda;
                        dtCfePr.Rows.Add(CreateCfeDataRow(dtCfePr, ce.DetalleCfe, ce.TipoCfe, true, true));
                    }

                    // Si dt MedioPagoCFe o dt MedioPago está null ese CFE no tiene medio de pago asociado, por lo que no se agrega fila en el datatable.
                    if (selMp && ce.MedioPagoCfe.IdCfe != null)
                    {
                        // Same as for details, except that no currency is copied.
                        ce.MedioPagoCfe.TipoCfe = XmlUtils.DescripcionTipoCfe(ce.TipoCfe, true, ce.Cobranza);
                        ce.MedioPagoCfe.Serie = ce.Serie;
                        ce.MedioPagoCfe.Numero = ce.Numero;
                        dtCfePrMeP.Rows.Add(BuildPaymentRow(dtCfePrMeP, ce.MedioPagoCfe, true, true));
                    }
                    #endregion
                    lastCeId = ce.Id;
                }

                // Writes the export record once per pass, whenever at least one CFE was read.
                res = dalServices.UpdateExportacionCfe(td, exportacion);
                if (!res) return;
            }
        }

        /// <summary>
        /// Widths for the references sheet. The caller uses the default, with seven entries, while
        /// false inserts 105 at the fourth position.
        /// </summary>
        private List<int> GetCfeColumnWidths(bool selDet = true)
        {
            if (selDet) return new List<int>() { 200, 70, 90, 220, 180, 200, 150 };
            else return new List<int>() { 200, 70, 90, 105, 220, 180, 200, 150 };
        }

        /// <summary>
        /// Payment sheet widths: six entries by default, or seven with 105 inserted fourth when
        /// false.
        /// </summary>
        private List<int> GetMedioPagoColumnWidths(bool selMedPa = true)
        {
            if (selMedPa) return new List<int>() { 200, 70, 90, 145, 273, 110 };
            else return new List<int>() { 200, 70, 90, 105, 145, 273, 110 };
        }

        /// <summary>
        /// Item sheet widths: fifteen entries by default, or sixteen with 105 inserted fourth when
        /// false.
        /// </summary>
        private List<int> GetDetalleColumnWidths(bool selCfePri = true)
        {
            if (selCfePri) return new List<int>() { 235, 70, 90, 100, 145, 273, 273, 145, 80, 110, 95, 95, 275, 110, 160 };
            else return new List<int>() { 235, 70, 90, 105, 100, 145, 273, 273, 145, 80, 110, 95, 95, 275, 110, 160 };
        }
        /// <summary>
        /// Adds four typed reference columns; the DateTime column accepts only date values or
        /// DBNull.
        /// </summary>
        private void AddDetalleColumns(DataTable td)
        {
            td.Columns.Add(new DataColumn("ReferenciaId", typeof(int)));
            td.Columns.Add(new DataColumn("IndicadorReferenciaGlobal", typeof(string)));
            td.Columns.Add(new DataColumn("Razon", typeof(string)));
            td.Columns.Add(new DataColumn("FechaCFEReferenciado", typeof(DateTime)));
        }

        /// <summary>
        /// Adds four typed payment columns in a fixed order, with Vencimiento typed as DateTime.
        /// </summary>
        private void AddMedioPagoColumns(DataTable td)
        {
            td.Columns.Add(new DataColumn("MedioPago", typeof(string)));
            td.Columns.Add(new DataColumn("Glosa", typeof(string)));
            td.Columns.Add(new DataColumn("Vencimiento", typeof(DateTime)));
            td.Columns.Add(new DataColumn("Numero", typeof(string)));
        }

        #endregion
    }
}
