/*
 * Builds the totals DataTable for a report. CreateTotalsTable defines a text label column followed
 * by up to fifteen numeric columns, leaving out any column whose key is in the omitted list.
 * AccumulateTotals folds one comprobante's amounts into a running group, subtracting credit notes
 * and adding everything else. AddTotalsRow turns one group into a row, and AppendGroupedTotals
 * writes each per-type group followed by its matching summary rows. Rows are filled by position,
 * so the row writer and the table builder must be given the same omitted list and must test the
 * same keys in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core {
    public static partial class ReportGenerator {
        /// <summary>
        /// The first column's name is ColumnCabezaVacia joined to the grouping header, so any code
        /// that reads it by name must build the name the same way. Column types come from
        /// Type.GetType applied to the string and numeric type-name constants.
        /// </summary>
        private static DataTable CreateTotalsTable(string columnaAgrupacionCabeza, List<string> listaColumnasOmitidas) {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn(ConstantsReports.ColumnCabezaVacia + columnaAgrupacionCabeza, Type.GetType(ConstantsReports.StringCSharpType)));
            // Each numeric column is added only when its key is absent from listaColumnasOmitidas.
            // With an empty list all fifteen are added, giving sixteen columns in total.
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaTasaMinima)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoNetoIvaTasaMinima, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaTasaMinima)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoIvaTasaMinima, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaTasaBasica)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoNetoIvaTasaBasica, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaTasaBasica)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoIvaTasaBasica, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoTotalInternoArp)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoTotalInternoArp, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoImpuestoOpciveYIvaArp)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoImpuestoOpciveYIvaArp, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaInternacionalArpYOtrosImpuestos)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoIvaInternacionalArpYOtrosImpuestos, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaOtraTasa)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoNetoIvaOtraTasa, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaOtraTasa)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoIvaOtraTasa, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoExportacionYAsimilados)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoExportacionYAsimilados, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoRetencionPercepcion)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoRetencionPercepcion, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoValorVentaNeto)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoValorVentaNeto, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColTotalRetencionPercepcion)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderTotalRetencionPercepcion, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColTotalCreditosFiscales)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderTotalCreditosFiscales, Type.GetType(ConstantsReports.NumericCSharpType)));
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNoGravado)) dt.Columns.Add(new DataColumn(ConstantsReports.HeaderMontoNoGravado, Type.GetType(ConstantsReports.NumericCSharpType)));
            return dt;
        }

        /// <summary>
        /// The label in column 0 is chosen by precedence. A date is used only when day, month and
        /// year are all present. Otherwise the CFE type is used, then the summary count, and
        /// finally the plain total label. The index i always points at the next column to fill.
        /// </summary>
        private static void AddTotalsRow(DataTable dt, ComprobanteTotalesFechaComprobante grupo, int? dia, int? mes, int? anio, CfeTypes? cfe, int? cantidad, List<string> listaColumnasOmitidas) {
            DataRow dr = dt.NewRow();
            int i = 0;
            // new DateTime throws ArgumentOutOfRangeException for an impossible day and month
            // combination. The label is the formatted date, then the count text, then
            // grupo.Cantidad.
            if (dia.HasValue && mes.HasValue && anio.HasValue) dr[i++] = new DateTime(anio.Value, mes.Value, dia.Value).ToString(Constants.DateFormatTypeNoTime) + ConstantsReports.RowCantidadString + grupo.Cantidad;
            else if (cfe.HasValue) {
                // CFNE groups get a fixed label for three specific types and a generic label for
                // any other type. Non-CFNE groups get the type label followed by the enum's
                // numeric value.
                if (grupo.EsCfne) {
                    switch (cfe) {
                        case CfeTypes.NotaCreditoETicket: dr[i] = ConstantsReports.SinTipoTicket; break;
                        case CfeTypes.NotaDebitoETicket: dr[i] = ConstantsReports.SinTipoFactura; break;
                        case CfeTypes.EResguardo: dr[i] = ConstantsReports.SinTipoRemito; break;
                        default: dr[i] = ConstantsReports.SinTipoGenerico; break;
                    }
                } else dr[i] = ConstantsReports.RowTipoCfeString + (int)cfe.Value;
                // The left index is evaluated before i++ runs on the right. The right side
                // therefore reads column 0, appends the count text, and writes the result back
                // into column 0, leaving i at 1.
                dr[i] = dr[i++]?.ToString() + ConstantsReports.RowCantidadString + grupo.Cantidad;
            } else if (cantidad.HasValue) dr[i++] = ConstantsReports.RowResumenString + cantidad.ToString() + ConstantsReports.RowCantidadString + grupo.Cantidad; else dr[i++] = ConstantsReports.RowTotalString + grupo.Cantidad;

            // Every numeric cell is written at the next position only when its key is not omitted.
            // decimal.Round(x, 2) uses banker's rounding by default, so 2.345 becomes 2.34 and
            // 2.355 becomes 2.36.
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaTasaMinima)) dr[i++] = decimal.Round(grupo.MontoNetoIvaTasaMinima, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaTasaMinima)) dr[i++] = decimal.Round(grupo.TotalIvaTasaMinima, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaTasaBasica)) dr[i++] = decimal.Round(grupo.MontoNetoIvaTasaBasica, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaTasaBasica)) dr[i++] = decimal.Round(grupo.TotalIvaTasaBasica, 2);
            // Amounts are paired with headers only by the order of these checks. Reordering the
            // checks here or in CreateTotalsTable moves the amounts under different headers.
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoTotalInternoArp)) dr[i++] = decimal.Round(grupo.MontoExportacionYAsimilados, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoImpuestoOpciveYIvaArp)) dr[i++] = decimal.Round(grupo.TotalMontoRetenido, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaInternacionalArpYOtrosImpuestos)) dr[i++] = decimal.Round(grupo.TotalCreditosFiscales, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNetoIvaOtraTasa)) dr[i++] = decimal.Round(grupo.MontoNoGravado, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoIvaOtraTasa)) dr[i++] = decimal.Round(grupo.MontoImpuestoPercibido, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoExportacionYAsimilados)) dr[i++] = decimal.Round(grupo.MontoIvaEnSuspenso, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoRetencionPercepcion)) dr[i++] = decimal.Round(grupo.MontoNetoIvaOtraTasa, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoValorVentaNeto)) dr[i++] = decimal.Round(grupo.TotalIvaOtraTasa, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColTotalRetencionPercepcion)) dr[i++] = decimal.Round(grupo.MontoTotal, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColTotalCreditosFiscales)) dr[i++] = decimal.Round(grupo.MontoNoFacturable, 2);
            if (!listaColumnasOmitidas.Contains(ConstantsReports.ColMontoNoGravado)) dr[i++] = decimal.Round(grupo.MontoTotalAPagar, 2);
            // The row goes at the end of the table, so rows appear in the order of the calls.
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// Each entry in grupo becomes a type row, and any summary rows that belong to it follow
        /// directly below. Passing null for resumen writes only the type rows.
        /// </summary>
        private static void AppendGroupedTotals(List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>> grupo, List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>> resumen, DataTable dt, List<string> listaColumnasOmitidas) {
            // A single cursor runs over resumen for all groups. This assumes resumen lists its
            // entries in the same type and CFNE order as grupo.
            int ii = 0;
            foreach (var g in grupo) {
                AddTotalsRow(dt, g.Item2, null, null, null, g.Item1, null, listaColumnasOmitidas);
                if (resumen != null) {
                    // A summary entry is consumed while it has the same CFE type (a null type
                    // matches null) and the same EsCfne flag as the current group. The first
                    // mismatch hands the cursor to the next group. If the type entries are A and B
                    // and resumen is A, A, B, the rows come out as A, A, A, B, B. An entry that
                    // matches no group is never written and also blocks every entry after it.
                    while ((resumen.Count > ii) && (resumen[ii].Item2 == g.Item1) && (resumen[ii].Item3.EsCfne == g.Item2.EsCfne)) { AddTotalsRow(dt, resumen[ii].Item3, null, null, null, null, resumen[ii].Item1, listaColumnasOmitidas); ii++; }
                }
            }
        }

        /// <summary>
        /// Mutates grupo in place. Cantidad is always added, while the signed amounts depend on
        /// whether datos is a credit note.
        /// </summary>
        private static void AccumulateTotals(ComprobanteTotalesFechaComprobante grupo, ComprobanteTotalesFechaComprobante datos) {
            // The flag is overwritten rather than combined, so grupo keeps the EsCfne value of the
            // most recently accumulated datos.
            grupo.EsCfne = datos.EsCfne;
            grupo.Cantidad += datos.Cantidad;
            // The ten credit-note types, both regular and contingency, reduce the group's amounts.
            switch (datos.TipoCfe) {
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
                    // If the group has MontoTotal 100 and a credit note with MontoTotal 30 is
                    // accumulated, the group's MontoTotal becomes 70. The same subtraction is
                    // applied to all fifteen amounts.
                    grupo.MontoExportacionYAsimilados -= datos.MontoExportacionYAsimilados;
                    grupo.MontoImpuestoPercibido -= datos.MontoImpuestoPercibido;
                    grupo.MontoIvaEnSuspenso -= datos.MontoIvaEnSuspenso;
                    grupo.MontoNetoIvaOtraTasa -= datos.MontoNetoIvaOtraTasa;
                    grupo.MontoNetoIvaTasaBasica -= datos.MontoNetoIvaTasaBasica;
                    grupo.MontoNetoIvaTasaMinima -= datos.MontoNetoIvaTasaMinima;
                    grupo.MontoNoFacturable -= datos.MontoNoFacturable;
                    grupo.MontoNoGravado -= datos.MontoNoGravado;
                    grupo.MontoTotal -= datos.MontoTotal;
                    grupo.MontoTotalAPagar -= datos.MontoTotalAPagar;
                    grupo.TotalIvaOtraTasa -= datos.TotalIvaOtraTasa;
                    grupo.TotalIvaTasaBasica -= datos.TotalIvaTasaBasica;
                    grupo.TotalIvaTasaMinima -= datos.TotalIvaTasaMinima;
                    grupo.TotalMontoRetenido -= datos.TotalMontoRetenido;
                    grupo.TotalCreditosFiscales -= datos.TotalCreditosFiscales;
                    break;
                // Every other type, debit notes included, adds its amounts. A credit note of 30
                // followed by an invoice of 50 therefore nets to 20.
                default:
                    grupo.MontoExportacionYAsimilados += datos.MontoExportacionYAsimilados;
                    grupo.MontoImpuestoPercibido += datos.MontoImpuestoPercibido;
                    grupo.MontoIvaEnSuspenso += datos.MontoIvaEnSuspenso;
                    grupo.MontoNetoIvaOtraTasa += datos.MontoNetoIvaOtraTasa;
                    grupo.MontoNetoIvaTasaBasica += datos.MontoNetoIvaTasaBasica;
                    grupo.MontoNetoIvaTasaMinima += datos.MontoNetoIvaTasaMinima;
                    grupo.MontoNoFacturable += datos.MontoNoFacturable;
                    grupo.MontoNoGravado += datos.MontoNoGravado;
                    grupo.MontoTotal += datos.MontoTotal;
                    grupo.MontoTotalAPagar += datos.MontoTotalAPagar;
                    grupo.TotalIvaOtraTasa += datos.TotalIvaOtraTasa;
                    grupo.TotalIvaTasaBasica += datos.TotalIvaTasaBasica;
                    grupo.TotalIvaTasaMinima += datos.TotalIvaTasaMinima;
                    grupo.TotalMontoRetenido += datos.TotalMontoRetenido;
                    grupo.TotalCreditosFiscales += datos.TotalCreditosFiscales;
                    break;
            }
        }
    }
}
