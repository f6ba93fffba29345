/*
 * Builds the heading block of the totals report and adds the totals rows to a PDF table.
 * TituloReporteTotalesExcel returns a label/value grid: a title row, a blank row, the date range,
 * and optional rows for the filter. GetOmittedTotalsFields scans the summary rows for amounts that
 * are zero on every row. AddTotalsRows takes two lists that are already sorted and merges them.
 * Each summary row is followed by the calculated liquidation rows that belong to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text.pdf;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// Returns an N×2 grid in which column 0 is the label and column 1 is the value. The first
        /// matching branch wins, so a branch filter on issued CFEs takes precedence over a document
        /// filter. The title ends in "$" for Pesos and "U$S" for Dolares; any other currency gets
        /// an empty suffix.
        /// </summary>
        public static string[,] TituloReporteTotalesExcel(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte, string nombreClienteProv)
        {
            string[,] tit = null;

            if (filtro.Emitidos && filtro.IdSucursal != null)
            {
                tit = new string[6, 2];

                tit[0, 0] = $"Resumen {(filtro.Detallado ? "detallado" : "de Emitidos")} {(tipoMonedaReporte == TipoMonedaReporte.Pesos ? "$" : (tipoMonedaReporte == TipoMonedaReporte.Dolares ? "U$S" : ""))}";

                tit[0, 1] = "";
                tit[1, 0] = "";
                tit[1, 1] = "";

                tit[2, 0] = "Fecha desde";
                tit[2, 1] = filtro.FechaComprobanteDesde.ToString("dd/MM/yy");

                tit[3, 0] = "Fecha hasta";
                tit[3, 1] = filtro.FechaComprobanteHasta.ToString("dd/MM/yy");

                tit[4, 0] = "Sucursal";
                // If the branch is not found, the null-conditional leaves this cell null rather
                // than empty.
                tit[4, 1] = Sucursal.Get((int)filtro.IdSucursal)?.Name;

                tit[5, 0] = "Punto de venta";
                // An unset terminal id gives an empty string; an unknown id gives null.
                tit[5, 1] = filtro.IdCaja != null ? Caja.Get((int)filtro.IdCaja)?.CodigoTerminal : "";
            }
            else if (!string.IsNullOrEmpty(filtro.Doc))
            {
                tit = new string[5, 2];

                tit[0, 0] = $"Resumen {(filtro.Detallado ? "detallado" : "de Emitidos")} {(tipoMonedaReporte == TipoMonedaReporte.Pesos ? "$" : (tipoMonedaReporte == TipoMonedaReporte.Dolares ? "U$S" : ""))}";

                tit[0, 1] = "";
                tit[1, 0] = "";
                tit[1, 1] = "";

                tit[2, 0] = "Fecha desde";
                tit[2, 1] = filtro.FechaComprobanteDesde.ToString("dd/MM/yy");

                tit[3, 0] = "Fecha hasta";
                tit[3, 1] = filtro.FechaComprobanteHasta.ToString("dd/MM/yy");

                // With Doc "21234" and nombreClienteProv "Cliente", the next line gives "21234 -
                // Cliente". With no name, the value is just "21234".
                tit[4, 0] = filtro.Emitidos ? "Receptor" : "Emisor";
                tit[4, 1] = filtro.Doc + (!string.IsNullOrEmpty(nombreClienteProv) ? " - " + nombreClienteProv : "");
            }
            else
            {
                tit = new string[4, 2];

                tit[0, 0] = $"Resumen {(filtro.Detallado ? "detallado" : "de Emitidos")} {(tipoMonedaReporte == TipoMonedaReporte.Pesos ? "$" : (tipoMonedaReporte == TipoMonedaReporte.Dolares ? "U$S" : ""))}";

                tit[0, 1] = "";
                tit[1, 0] = "";
                tit[1, 1] = "";

                tit[2, 0] = "Fecha desde";
                tit[2, 1] = filtro.FechaComprobanteDesde.ToString("dd/MM/yy");

                tit[3, 0] = "Fecha hasta";
                tit[3, 1] = filtro.FechaComprobanteHasta.ToString("dd/MM/yy");
            }

            return tit;
        }

        private static List<string> GetOmittedTotalsFields(List<ComprobanteTotalesFechaComprobante> resumen)
        {
            var ret = new List<string>();
            if (resumen.Where(r => r.MontoExportacionYAsimilados == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoImpuestoPercibido == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoIvaEnSuspenso == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoNetoIvaOtraTasa == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoNetoIvaTasaBasica == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoNetoIvaTasaMinima == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoNoFacturable == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoNoGravado == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoTotal == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.MontoTotalAPagar == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.TotalCreditosFiscales == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.TotalIvaOtraTasa == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.TotalIvaTasaBasica == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.TotalIvaTasaMinima == 0).ToList().Count == resumen.Count) ret.Add("Todos");
            if (resumen.Where(r => r.TotalMontoRetenido == 0).ToList().Count == resumen.Count) ret.Add("Todos");

            return ret;
        }

        /// <summary>
        /// Both lists must come in the same order. The index i only moves forward, and a
        /// liquidation is taken only while its CFE type and EsCfne equal those of the current
        /// summary row. Example: summaries (A, B) and liquidations (1:A, 2:A, 3:B) give the rows A,
        /// 1, 2, B, 3. A liquidation that matches no later summary stops the loop, and it is never
        /// printed, nor is anything after it.
        /// </summary>
        private static void AddTotalsRows(List<Tuple<CfeTypes?, ComprobanteTotalesFechaComprobante>> resumenCfes,
            List<Tuple<int?, CfeTypes?, ComprobanteTotalesFechaComprobante>> tiposLiquidacionesCalculadas, PdfPTable tblHead, List<string> refenDocsListita)
        {
            var i = 0;
            foreach (var linea in resumenCfes)
            {
                ReportGenerator.AddInvoiceTotalCells(tblHead, linea.Item2, null, null, null, linea.Item1, null, refenDocsListita);

                if (tiposLiquidacionesCalculadas != null)
                {
                    while (tiposLiquidacionesCalculadas.Count > i && tiposLiquidacionesCalculadas[i].Item2 == linea.Item1 && tiposLiquidacionesCalculadas[i].Item3.EsCfne == linea.Item2.EsCfne)
                    {
                        // Liquidation rows pass their int id in place of the CFE type that summary
                        // rows pass.
                        ReportGenerator.AddInvoiceTotalCells(tblHead, tiposLiquidacionesCalculadas[i].Item3, null, null, null, null, tiposLiquidacionesCalculadas[i].Item1, refenDocsListita);
                        i++;
                    }
                }
            }
        }
    }
}
