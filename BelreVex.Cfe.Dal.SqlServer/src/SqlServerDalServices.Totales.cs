/*
 * Produces per-day fiscal totals for one company between two dates by calling a SQL Server stored
 * procedure and reshaping its rows into ComprobanteTotalesFechaComprobante objects. GetTotales
 * passes a delegate to RunExclusive keyed by idEmpresa, and that delegate runs the procedure on
 * the session it is given. It reads the first result set by column position and maps each row to
 * one totals object. It then merges rows that share currency, year, month, day and CFE type by
 * summing every amount and count. The merged list is what the caller receives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Gets the totales.
        /// </summary>
        /// <param name="fechaDesde">Fecha desde.</param>
        /// <param name="fechaHasta">Fecha hasta.</param>
        /// <param name="idEmpresa">The id empresa.</param>
        public List<ComprobanteTotalesFechaComprobante> GetTotales(DateTime fechaDesde,
            DateTime fechaHasta, int idEmpresa)
        {
            // The list built inside the delegate is what RunExclusive hands back here. idEmpresa
            // serves both as RunExclusive's key and as the procedure's third argument.
            var result = RunExclusive(idEmpresa, session =>
                {
                    // The three OperandValue arguments are passed by position, so their order
                    // (start date, end date, company id) must match the procedure's parameter
                    // order.
                    var gpResult = session.ExecuteSproc("TRXCFE_ComprobanteTotales_SP",
                        new OperandValue(fechaDesde),
                        new OperandValue(fechaHasta),
                        new OperandValue(idEmpresa));

                    var totales = new List<ComprobanteTotalesFechaComprobante>();
                    // Only the first result set is read, and a set with no rows yields an empty
                    // list. Each cell is read by index from 0 to 20. If the procedure's select
                    // list changes order, values land silently in the wrong properties unless the
                    // indices here are changed to match.
                    foreach (var row in gpResult.ResultSet[0].Rows)
                    {
                        // Columns 1 to 3 hold year, month and day as separate integers. They are
                        // kept apart rather than combined into a DateTime, so grouping later works
                        // on the three parts.
                        string tipoMoneda = Convert.ToString(row.Values[0]);
                        int anio = Convert.ToInt32(row.Values[1]);
                        int mes = Convert.ToInt32(row.Values[2]);
                        int dia = Convert.ToInt32(row.Values[3]);
                        // The integer is cast straight to CfeTypes, so it keeps whatever numeric
                        // value the procedure returns.
                        var tipoCfe = (CfeTypes)Convert.ToInt32(row.Values[4]);
                        int cantidad = Convert.ToInt32(row.Values[5]);
                        decimal montoNoGravado = Convert.ToDecimal(row.Values[6]);
                        decimal montoExportacionYAsimilados = Convert.ToDecimal(row.Values[7]);
                        decimal montoImpuestoPercibido = Convert.ToDecimal(row.Values[8]);
                        decimal montoIvaEnSuspenso = Convert.ToDecimal(row.Values[9]);
                        decimal montoNetoIvaTasaMinima = Convert.ToDecimal(row.Values[10]);
                        decimal montoNetoIvaTasaBasica = Convert.ToDecimal(row.Values[11]);
                        decimal montoNetoIvaOtraTasa = Convert.ToDecimal(row.Values[12]);
                        decimal totalIvaTasaMinima = Convert.ToDecimal(row.Values[13]);
                        decimal totalIvaTasaBasica = Convert.ToDecimal(row.Values[14]);
                        decimal totalIvaOtraTasa = Convert.ToDecimal(row.Values[15]);
                        decimal montoTotal = Convert.ToDecimal(row.Values[16]);
                        decimal totalMontoRetenido = Convert.ToDecimal(row.Values[17]);
                        decimal montoNoFacturable = Convert.ToDecimal(row.Values[18]);
                        decimal montoTotalAPagar = Convert.ToDecimal(row.Values[19]);
                        decimal totalCreditosFiscales = Convert.ToDecimal(row.Values[20]);

                        // CodigoCasaDgi is set to the constant 1 on every row rather than read
                        // from the result set.
                        totales.Add(new ComprobanteTotalesFechaComprobante
                            {
                                TipoMoneda = tipoMoneda,
                                Year = anio,
                                Mes = mes,
                                Dia = dia,
                                TipoCfe = tipoCfe,
                                Cantidad = cantidad,
                                CodigoCasaDgi = 1,
                                MontoNoGravado = montoNoGravado,
                                MontoExportacionYAsimilados = montoExportacionYAsimilados,
                                MontoImpuestoPercibido = montoImpuestoPercibido,
                                MontoIvaEnSuspenso = montoIvaEnSuspenso,
                                MontoNetoIvaTasaMinima = montoNetoIvaTasaMinima,
                                MontoNetoIvaTasaBasica = montoNetoIvaTasaBasica,
                                MontoNetoIvaOtraTasa = montoNetoIvaOtraTasa,
                                TotalIvaTasaMinima = totalIvaTasaMinima,
                                TotalIvaTasaBasica = totalIvaTasaBasica,
                                TotalIvaOtraTasa = totalIvaOtraTasa,
                                MontoTotal = montoTotal,
                                TotalMontoRetenido = totalMontoRetenido,
                                MontoNoFacturable = montoNoFacturable,
                                MontoTotalAPagar = montoTotalAPagar,
                                TotalCreditosFiscales = totalCreditosFiscales
                            });
                    }

                    // Rows whose currency, date parts and CFE type all match are merged into one
                    // row, and every numeric field is summed. For example, two rows for the same
                    // key with Cantidad 3 and 2 and MontoTotal 100 and 50 become one row with
                    // Cantidad 5 and MontoTotal 150. Groups come out in the order their key first
                    // appears in the procedure's output.
                    totales = totales
                        .GroupBy(c => new
                            {
                                c.TipoMoneda,
                                c.Year,
                                c.Mes,
                                c.Dia,
                                c.TipoCfe,
                            })
                        .Select(grp => new ComprobanteTotalesFechaComprobante
                            {
                                TipoMoneda = grp.Key.TipoMoneda,
                                Year = grp.Key.Year,
                                Mes = grp.Key.Mes,
                                Dia = grp.Key.Dia,
                                TipoCfe = grp.Key.TipoCfe,
                                Cantidad = grp.Sum(c => c.Cantidad),
                                CodigoCasaDgi = 1,
                                MontoNoGravado = grp.Sum(c => c.MontoNoGravado),
                                MontoExportacionYAsimilados = grp.Sum(c => c.MontoExportacionYAsimilados),
                                MontoImpuestoPercibido = grp.Sum(c => c.MontoImpuestoPercibido),
                                MontoIvaEnSuspenso = grp.Sum(c => c.MontoIvaEnSuspenso),
                                MontoNetoIvaTasaMinima = grp.Sum(c => c.MontoNetoIvaTasaMinima),
                                MontoNetoIvaTasaBasica = grp.Sum(c => c.MontoNetoIvaTasaBasica),
                                MontoNetoIvaOtraTasa = grp.Sum(c => c.MontoNetoIvaOtraTasa),
                                TotalIvaTasaMinima = grp.Sum(c => c.TotalIvaTasaMinima),
                                TotalIvaTasaBasica = grp.Sum(c => c.TotalIvaTasaBasica),
                                TotalIvaOtraTasa = grp.Sum(c => c.TotalIvaOtraTasa),
                                MontoTotal = grp.Sum(c => c.MontoTotal),
                                TotalMontoRetenido = grp.Sum(c => c.TotalMontoRetenido),
                                MontoNoFacturable = grp.Sum(c => c.MontoNoFacturable),
                                MontoTotalAPagar = grp.Sum(c => c.MontoTotalAPagar),
                                TotalCreditosFiscales = grp.Sum(c => c.TotalCreditosFiscales),
                            })
                        .ToList();

                    // This is the grouped list, not the raw rows, so callers never see duplicate
                    // keys.
                    return totales;
                });

            // The result is returned exactly as RunExclusive yields it, with no further processing
            // here.
            return result;
        }
    }
}
