/*
 * Builds spreadsheet tables of CFE totals from per-date records, which the loop expects ordered by
 * currency, then date, then CFE type. Each run of one currency gets its own DataTable. Each run of
 * one day/month/year inside it closes with a date total row; in detailed mode that row is followed
 * by per-type rows and, in some cases, per-record rows. Each currency closes with a row summing
 * all its dates. Group changes are found by comparing each record with the previous one, so
 * unsorted input splits one currency or date into several groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using BelreVex.Cfe.Common;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using DataView = System.Data.DataView;
using DataColumn = System.Data.DataColumn;
using BelreVex.Cfe.Common.Entities;
using Reports;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        #region Exportación de Totales

        /// <summary>
        /// Fills one row: a label cell, then each amount rounded to two decimals. An amount is
        /// skipped when its header text, read from StringTable, is in columnasOmitir. Decimal.Round
        /// rounds midpoints to even, so 2.345 becomes 2.34 and 2.355 becomes 2.36.
        /// </summary>
        private static void AddTotalsRow(DataTable dataTable
            , ComprobanteTotalesPorMandante infoMandante, string tipoMoneda, string tipoMonedaDesc, List<string> columnasOmitir)
        {
            DataRow row = dataTable.NewRow();
            // i is the next free column and advances only for kept amounts, so the cells line up
            // with the table only if the table was built skipping the same headers in this same
            // order.
            int i = 0;
            // With a description the label reads, for desc "Pesos", moneda "UYU" and Cantidad 12,
            // "Pesos UYU - 12"; otherwise it reads "Cantidad: 12".
            if (!String.IsNullOrEmpty(tipoMonedaDesc))
                row[i++] = tipoMonedaDesc + $" {tipoMoneda} - " + infoMandante.Cantidad.ToString();
            else
                row[i++] = "Cantidad: " + infoMandante.Cantidad.ToString();
            if (!columnasOmitir.Contains(StringTable.Get(34173)))
                row[i++] = Decimal.Round(infoMandante.MontoNetoIvaTasaMinima, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34449)))
                row[i++] = Decimal.Round(infoMandante.TotalIvaTasaMinima, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34128)))
                row[i++] = Decimal.Round(infoMandante.MontoNetoIvaTasaBasica, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34412)))
                row[i++] = Decimal.Round(infoMandante.TotalIvaTasaBasica, 2);
            if (!columnasOmitir.Contains(StringTable.Get(33950)))
                row[i++] = Decimal.Round(infoMandante.MontoExportacionYAsimilados, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34486)))
                row[i++] = Decimal.Round(infoMandante.TotalMontoRetenido, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34336)))
                row[i++] = Decimal.Round(infoMandante.TotalCreditosFiscales, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34253)))
                row[i++] = Decimal.Round(infoMandante.MontoNoGravado, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34005)))
                row[i++] = Decimal.Round(infoMandante.MontoImpuestoPercibido, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34050)))
                row[i++] = Decimal.Round(infoMandante.MontoIvaEnSuspenso, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34087)))
                row[i++] = Decimal.Round(infoMandante.MontoNetoIvaOtraTasa, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34379)))
                row[i++] = Decimal.Round(infoMandante.TotalIvaOtraTasa, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34282)))
                row[i++] = Decimal.Round(infoMandante.MontoTotal, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34218)))
                row[i++] = Decimal.Round(infoMandante.MontoNoFacturable, 2);
            if (!columnasOmitir.Contains(StringTable.Get(34303)))
                row[i++] = Decimal.Round(infoMandante.MontoTotalAPagar, 2);
            dataTable.Rows.Add(row);
        }

        /// <summary>
        /// Adds toAdd into totales. Cantidad always grows, even for credit notes, while the fifteen
        /// amounts are subtracted for the credit-note types below and added for every other type.
        /// For example, an invoice with MontoTotal 500 and a credit note with 120 leave MontoTotal
        /// 380 and Cantidad 2. EsCfne is overwritten, so the accumulator keeps the flag of the last
        /// record added.
        /// </summary>
        private static void AccumulateTotals(ComprobanteTotalesPorMandante totales
            , ComprobanteTotalesPorMandante toAdd)
        {
            totales.EsCfne = toAdd.EsCfne;
            totales.Cantidad += toAdd.Cantidad;
            switch (toAdd.TipoCfe)
            {
                // These ten credit-note types reduce every amount instead of adding to it.
                case CfeTypes.NotaCreditoETicket:
                case CfeTypes.NotaCreditoEFactura:
                case CfeTypes.NotaCreditoEFacturaExp:
                case CfeTypes.NotaCreditoETicketCtaAjena:
                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                case CfeTypes.NotaCreditoETicketContingencia:
                case CfeTypes.NotaCreditoEFacturaContingencia:
                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                    totales.MontoExportacionYAsimilados -= toAdd.MontoExportacionYAsimilados;
                    totales.MontoImpuestoPercibido -= toAdd.MontoImpuestoPercibido;
                    totales.MontoIvaEnSuspenso -= toAdd.MontoIvaEnSuspenso;
                    totales.MontoNetoIvaOtraTasa -= toAdd.MontoNetoIvaOtraTasa;
                    totales.MontoNetoIvaTasaBasica -= toAdd.MontoNetoIvaTasaBasica;
                    totales.MontoNetoIvaTasaMinima -= toAdd.MontoNetoIvaTasaMinima;
                    totales.MontoNoFacturable -= toAdd.MontoNoFacturable;
                    totales.MontoNoGravado -= toAdd.MontoNoGravado;
                    totales.MontoTotal -= toAdd.MontoTotal;
                    totales.MontoTotalAPagar -= toAdd.MontoTotalAPagar;
                    totales.TotalIvaOtraTasa -= toAdd.TotalIvaOtraTasa;
                    totales.TotalIvaTasaBasica -= toAdd.TotalIvaTasaBasica;
                    totales.TotalIvaTasaMinima -= toAdd.TotalIvaTasaMinima;
                    totales.TotalMontoRetenido -= toAdd.TotalMontoRetenido;
                    totales.TotalCreditosFiscales -= toAdd.TotalCreditosFiscales;
                    break;
                default:
                    totales.MontoExportacionYAsimilados += toAdd.MontoExportacionYAsimilados;
                    totales.MontoImpuestoPercibido += toAdd.MontoImpuestoPercibido;
                    totales.MontoIvaEnSuspenso += toAdd.MontoIvaEnSuspenso;
                    totales.MontoNetoIvaOtraTasa += toAdd.MontoNetoIvaOtraTasa;
                    totales.MontoNetoIvaTasaBasica += toAdd.MontoNetoIvaTasaBasica;
                    totales.MontoNetoIvaTasaMinima += toAdd.MontoNetoIvaTasaMinima;
                    totales.MontoNoFacturable += toAdd.MontoNoFacturable;
                    totales.MontoNoGravado += toAdd.MontoNoGravado;
                    totales.MontoTotal += toAdd.MontoTotal;
                    totales.MontoTotalAPagar += toAdd.MontoTotalAPagar;
                    totales.TotalIvaOtraTasa += toAdd.TotalIvaOtraTasa;
                    totales.TotalIvaTasaBasica += toAdd.TotalIvaTasaBasica;
                    totales.TotalIvaTasaMinima += toAdd.TotalIvaTasaMinima;
                    totales.TotalMontoRetenido += toAdd.TotalMontoRetenido;
                    totales.TotalCreditosFiscales += toAdd.TotalCreditosFiscales;
                    break;
            }
        }

        /// <summary>
        /// Returns null for an empty list, otherwise one DataTable per currency run. Omitted
        /// columns are computed once from the whole list, so every table has the same columns.
        /// filtro.Detallado adds per-type rows; with Emitidos and no IdSucursal it also adds one
        /// row per record keyed by CodigoCasaDgi.
        /// </summary>
        public static List<DataTable> GenerarExportacionTotalesExcel(List<ComprobanteTotalesFechaComprobante> reporteTotalesCfe
            , ComprobanteFiltroTotalesFechaComprobante filtro )
        {
            List<DataTable> lDataTable = null;

            if (reporteTotalesCfe.Count > 0)
            {
                DataTable dataTable;

                // The first record seeds the current currency and date; every later record is
                // compared with these to detect a group boundary.
                string tipoMoneda = reporteTotalesCfe[0].TipoMoneda;
                int dia = reporteTotalesCfe[0].Dia;
                int mes = reporteTotalesCfe[0].Mes;
                int year = reporteTotalesCfe[0].Year;
                // Reset at every date change, so it holds the sums of the current date only.
                ComprobanteTotalesFechaComprobante infoAgrupado = new ComprobanteTotalesFechaComprobante();
                // Reset only when the currency changes, so it sums every date of the current
                // currency.
                ComprobanteTotalesFechaComprobante infoAgrupadoAnio = new ComprobanteTotalesFechaComprobante();
                List<string> columnasOmitir = GetOmittedTotalsFields(reporteTotalesCfe);
                dataTable = CreateTotalsTable(tipoMoneda, columnasOmitir);
                lDataTable = new List<DataTable>() { dataTable };
                // Stays null unless emitted documents are listed without a branch filter, and is
                // passed as null to AppendGroupedTotals in that case.
                List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>> infoAgrupadoCodigoCasa = null;
                // One accumulator per run of equal (TipoCfe, EsCfne); counterTipoCfe indexes its
                // last entry, and tipoCfeActual holds that run's pair.
                List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>> infoAgrupadoTipoCfe = null;
                int counterTipoCfe = 0;
                Tuple<CfeTypes?, Boolean> tipoCfeActual = null;
                if (filtro.Detallado)
                {
                    if (filtro.Emitidos && !filtro.IdSucursal.HasValue)
                        infoAgrupadoCodigoCasa = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                    // Seeded with the first record's pair so the first record matches
                    // tipoCfeActual and lands in index 0 without opening a second entry.
                    infoAgrupadoTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>()
                    { new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>(reporteTotalesCfe[0].TipoCfe, new ComprobanteTotalesFechaComprobante()) };
                    tipoCfeActual = new Tuple<CfeTypes?, bool>(reporteTotalesCfe[0].TipoCfe, reporteTotalesCfe[0].EsCfne);
                }
                foreach (ComprobanteTotalesFechaComprobante infoMandante in reporteTotalesCfe)
                {
                    // Currency change: the date row, then the grouped rows, then the currency row
                    // are written to the old table, in that order, before a new table is started.
                    if (infoMandante.TipoMoneda != tipoMoneda)
                    {
                        AddTotalsRow(dataTable, infoAgrupado, dia, mes, year, null, null, columnasOmitir);
                        if (filtro.Detallado)
                        {
                            AppendGroupedTotals(infoAgrupadoTipoCfe, infoAgrupadoCodigoCasa, dataTable, columnasOmitir);
                            // The type list is restarted and seeded with the current record's
                            // pair, so the accumulation below finds a match at index 0.
                            infoAgrupadoTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                            counterTipoCfe = 0;
                            tipoCfeActual = new Tuple<CfeTypes?, bool>(infoMandante.TipoCfe, infoMandante.EsCfne);
                            infoAgrupadoTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>(infoMandante.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                            if (filtro.Emitidos && !filtro.IdSucursal.HasValue)
                                infoAgrupadoCodigoCasa = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                        }
                        // Written with no date, unlike the date rows, since it covers the whole
                        // currency.
                        AddTotalsRow(dataTable, infoAgrupadoAnio, null, null, null, null, null, columnasOmitir);

                        tipoMoneda = infoMandante.TipoMoneda;
                        dia = infoMandante.Dia;
                        mes = infoMandante.Mes;
                        year = infoMandante.Year;
                        infoAgrupado = new ComprobanteTotalesFechaComprobante();
                        infoAgrupadoAnio = new ComprobanteTotalesFechaComprobante();

                        // Created only after the old table got its closing rows; every later row
                        // goes to this new table.
                        dataTable = CreateTotalsTable(tipoMoneda, columnasOmitir);
                        lDataTable.Add(dataTable);
                    }
                    else if (infoMandante.Dia != dia || infoMandante.Mes != mes || infoMandante.Year != year)
                    {
                        // Same currency, new date: only the date group is closed, and
                        // infoAgrupadoAnio keeps accumulating.
                        AddTotalsRow(dataTable, infoAgrupado, dia, mes, year, null, null, columnasOmitir);
                        if (filtro.Detallado)
                        {
                            AppendGroupedTotals(infoAgrupadoTipoCfe, infoAgrupadoCodigoCasa, dataTable, columnasOmitir);
                            infoAgrupadoTipoCfe = new List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                            counterTipoCfe = 0;
                            tipoCfeActual = new Tuple<CfeTypes?, bool>(infoMandante.TipoCfe, infoMandante.EsCfne);
                            infoAgrupadoTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>(infoMandante.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                            if (filtro.Emitidos && !filtro.IdSucursal.HasValue)
                                infoAgrupadoCodigoCasa = new List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>>();
                        }
                        dia = infoMandante.Dia;
                        mes = infoMandante.Mes;
                        year = infoMandante.Year;
                        infoAgrupado = new ComprobanteTotalesFechaComprobante();
                    }
                    // The record is added after any boundary handling, so it counts toward the
                    // newly opened group, not the one just closed.
                    AccumulateTotals(infoAgrupado, infoMandante);
                    AccumulateTotals(infoAgrupadoAnio, infoMandante);
                    if (filtro.Detallado)
                    {
                        // A new entry starts whenever the pair differs from the previous record's,
                        // so types A, B, A within one date give three entries, not two.
                        if (tipoCfeActual.Item1 != infoMandante.TipoCfe || tipoCfeActual.Item2 != infoMandante.EsCfne)
                        {
                            infoAgrupadoTipoCfe.Add(new Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>(infoMandante.TipoCfe, new ComprobanteTotalesFechaComprobante()));
                            tipoCfeActual = new Tuple<CfeTypes?, bool>(infoMandante.TipoCfe, infoMandante.EsCfne);
                            counterTipoCfe++;
                        }
                        AccumulateTotals(infoAgrupadoTipoCfe[counterTipoCfe].Item2, infoMandante);
                        // Each record gets its own fresh accumulator, so per-record rows carry
                        // single values, with credit-note amounts negated.
                        var infoAgrupadoCodigoCasaCfe = new ComprobanteTotalesFechaComprobante();
                        AccumulateTotals(infoAgrupadoCodigoCasaCfe, infoMandante);
                        if (filtro.Emitidos && !filtro.IdSucursal.HasValue)
                            infoAgrupadoCodigoCasa.Add(new Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>(infoMandante.CodigoCasaDgi, infoMandante.TipoCfe, infoAgrupadoCodigoCasaCfe));
                    }
                }
                // After the loop the last date group and the last currency are closed in the same
                // order as at a currency change.
                AddTotalsRow(dataTable, infoAgrupado, dia, mes, year, null, null, columnasOmitir);
                if (filtro.Detallado)
                {
                    AppendGroupedTotals(infoAgrupadoTipoCfe, infoAgrupadoCodigoCasa, dataTable, columnasOmitir);
                }
                AddTotalsRow(dataTable, infoAgrupadoAnio, null, null, null, null, null, columnasOmitir);
            }

            // Null when reporteTotalesCfe is empty.
            return lDataTable;
        }
        #endregion
    }
}
