/*
 * Service operations for two areas: product stock history with running balances, and debtor
 * balances. The stock methods extend stored month-end balances forward, one month at a time, up to
 * the month before the requested start. They then add the movements in the partial month before
 * the start to get the opening stock, and the movements inside the range to get the closing stock.
 * The debtor methods refresh the debt dates, then query the data layer restricted by the session
 * user's login and company tax id. GetDeudoresWs merges two debtor queries, one by due date and
 * one by issue date, into one record per document and currency.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DevExpress.Spreadsheet;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using Ionic.Zip;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {

        /// <summary>
        /// Returns at most pageSize movements in the filter range, plus opening and closing stock.
        /// Example: the last balance closes month 3 and the range starts mid month 6. The loop
        /// stores balances for the ends of months 4 and 5 and stops at month 6, whose end falls
        /// after the end of month 5. Movements from day 1 of month 6 to the day before the start
        /// then give stockInicial. stockFinal adds the movements in the range on top of that.
        /// </summary>
        public List<BitacoraStock> GetBitacoraStockWithFilterFirst(BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows,out decimal stockInicial,out decimal stockFinal)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {

                DateTime? fechaUltimoBalance;
                // Looks up the latest stored balance before the range start; fechaUltimoBalance
                // receives that balance's date.
                var balanceInicial = dalServices.GetUltimoBalanceStock(td, filter.IdProducto, filter.IdSucursal, filter.FechaValoracionDesde, out fechaUltimoBalance);
              
                // With no stored balance, accumulation starts from zero after a fixed fallback
                // month end.
                if (!balanceInicial.HasValue)
                {
                    fechaUltimoBalance = new DateTime(2017, 1, 31);
                }

                    stockFinal = balanceInicial.GetValueOrDefault();




                // Last day of the month before the range start; this is the final month end that
                // gets a balance row.
                DateTime fechaDesdeCalculo = new DateTime(filter.FechaValoracionDesde.Year, filter.FechaValoracionDesde.Month, 1).AddDays(-1);
                // Last day of the month after the last balance's month, which is the first month
                // not yet stored.
                DateTime fechaHastaCalculo = (new DateTime(fechaUltimoBalance.Value.Year, fechaUltimoBalance.Value.Month, 1)).AddMonths(2).AddDays(-1);



                // Runs zero times when the start falls in the month after the last balance or
                // earlier.
                while (fechaHastaCalculo <=fechaDesdeCalculo)
                {

                    
                    // Uses int.MaxValue as page size so the whole month is summed, not just one
                    // page.
                    var stocks = dalServices.GetBitacoraStockWithFilterFirst(td,new BitacoraStockFilterByFechaValoracion()
                    {
                        FechaValoracionDesde = new DateTime(fechaHastaCalculo.Year,fechaHastaCalculo.Month,1),
                        FechaValoracionHasta = fechaHastaCalculo,
                        IdProducto = filter.IdProducto,
                        IdSucursal = filter.IdSucursal

                    },int.MaxValue,out totalRows);
                    var cantMesActual = stocks?.Sum(x => x.StockIngresado);
                    stockFinal += cantMesActual.GetValueOrDefault() ;

                    // Stores each month-end running total so later calls can start from it instead
                    // of summing again from the fallback month.
                    dalServices.InsertarBalanceStock(td,filter.IdProducto,filter.IdSucursal,fechaHastaCalculo, stockFinal);

                    // Moves to the next month end: first of the current month, plus two months,
                    // minus one day. From the end of month 4 this gives the end of month 5.
                    fechaHastaCalculo = new DateTime(fechaHastaCalculo.Year, fechaHastaCalculo.Month, 1).AddMonths(2).AddDays(-1);

                }

                // Covers the partial month between the last computed month end and the day before
                // the range start. If the start is day 1, Hasta lies before Desde.
                var stocksHastaUltimoBalance = dalServices.GetBitacoraStockWithFilterFirst(td, new BitacoraStockFilterByFechaValoracion() {FechaValoracionDesde = new DateTime(fechaHastaCalculo.Year, fechaHastaCalculo.Month, 1), FechaValoracionHasta = filter.FechaValoracionDesde.AddDays(-1), IdProducto = filter.IdProducto, IdSucursal = filter.IdSucursal }, int.MaxValue, out totalRows);
                var cantMesActualHastaUltimoBalance = stocksHastaUltimoBalance?.Sum(x => x.StockIngresado);
                stockFinal += cantMesActualHastaUltimoBalance.GetValueOrDefault();
                    // Opening stock is the balance just before the range; the range's own
                    // movements are added after it.
                    stockInicial = stockFinal;

                // totalRows ends with this query's full count, while the returned list is cut to
                // pageSize.
                var stocksFechaFinal = dalServices.GetBitacoraStockWithFilterFirst(td, filter, int.MaxValue, out totalRows);
                stockFinal += stocksFechaFinal?.Sum(x => x.StockIngresado) ?? decimal.Zero;

                // Commit keeps the balance rows inserted by the loop.
                td.Transaction.Commit();

                // Returns null if the data layer returned null for the range.
                return stocksFechaFinal?.Take(pageSize).ToList();
              
            }
        }

        /// <summary>
        /// Fetches a later page of the same filter with no balance calculation; it opens no
        /// transaction.
        /// </summary>
        public List<BitacoraStock> GetBitacoraStockWithFilterPage(BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber)
        {
            using (var td = dalServices.GetTransactionDescriptor(createTransaction: false))
            {
                return dalServices.GetBitacoraStockWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Builds a compressed Excel stock history for one product and branch. It includes the same
        /// opening and closing stock as GetBitacoraStockWithFilterFirst.
        /// </summary>
        public ResultadoExportacion ExportarHistorialStock(long idProducto, int idSucursal, DateTime fechaDesde, DateTime fechaHasta)
        {
            // Unlike GetBitacoraStockWithFilterFirst, the descriptor here is opened without a
            // transaction and no commit follows the balance inserts.
            using (var td = dalServices.GetTransactionDescriptor(createTransaction: false))
            {
                var filter = new BitacoraStockFilterByFechaValoracion() { FechaValoracionDesde = fechaDesde, FechaValoracionHasta = fechaHasta, IdProducto = idProducto, IdSucursal = idSucursal };

                decimal stockInicial = 0;
                decimal stockFinal = 0;
                int totalRows = 0;

                DateTime? fechaUltimoBalance;
                // The lines from here through the stockFinal total repeat the month-by-month
                // balance walk of GetBitacoraStockWithFilterFirst step for step.
                var balanceInicial = dalServices.GetUltimoBalanceStock(td, filter.IdProducto, filter.IdSucursal, filter.FechaValoracionDesde, out fechaUltimoBalance);
              
                if (!balanceInicial.HasValue)
                {
                    fechaUltimoBalance = new DateTime(2017, 1, 31);
                }

                stockFinal = balanceInicial.GetValueOrDefault();


                DateTime fechaDesdeCalculo = new DateTime(filter.FechaValoracionDesde.Year, filter.FechaValoracionDesde.Month, 1).AddDays(-1);
                DateTime fechaHastaCalculo = (new DateTime(fechaUltimoBalance.Value.Year, fechaUltimoBalance.Value.Month, 1)).AddMonths(2).AddDays(-1);



                while (fechaHastaCalculo <= fechaDesdeCalculo)
                {


                    var stocks = dalServices.GetBitacoraStockWithFilterFirst(td, new BitacoraStockFilterByFechaValoracion()
                    {
                        FechaValoracionDesde =
                            new DateTime(fechaHastaCalculo.Year, fechaHastaCalculo.Month, 1),
                        FechaValoracionHasta = fechaHastaCalculo,
                        IdProducto = filter.IdProducto,
                        IdSucursal = filter.IdSucursal

                    }, int.MaxValue, out totalRows);
                    var cantMesActual = stocks?.Sum(x => x.StockIngresado);
                    stockFinal += cantMesActual.GetValueOrDefault();

                    dalServices.InsertarBalanceStock(td, filter.IdProducto, filter.IdSucursal, fechaHastaCalculo, stockFinal);

                    fechaHastaCalculo = new DateTime(fechaHastaCalculo.Year, fechaHastaCalculo.Month, 1).AddMonths(2).AddDays(-1);

                }

                var stocksHastaUltimoBalance = dalServices.GetBitacoraStockWithFilterFirst(td, new BitacoraStockFilterByFechaValoracion() { FechaValoracionDesde = new DateTime(fechaHastaCalculo.Year, fechaHastaCalculo.Month, 1), FechaValoracionHasta = filter.FechaValoracionDesde.AddDays(-1), IdProducto = filter.IdProducto, IdSucursal = filter.IdSucursal }, int.MaxValue, out totalRows);
                var cantMesActualHastaUltimoBalance = stocksHastaUltimoBalance?.Sum(x => x.StockIngresado);
                stockFinal += cantMesActualHastaUltimoBalance.GetValueOrDefault();


                stockInicial = stockFinal;

                var stocksFechaFinal = dalServices.GetBitacoraStockWithFilterFirst(td, filter, int.MaxValue, out totalRows);
                stockFinal += stocksFechaFinal != null ? stocksFechaFinal.Sum(x => x.StockIngresado) : decimal.Zero;


                // The default column set supplies both the comma-joined header passed to the
                // export query and the column widths used below.
                BitacoraStockColumnasReporte bsReporte = new BitacoraStockColumnasReporte();
                bsReporte.AsignarCamposPorDefecto();

                var reporteXlsx = dalServices.ExportarBitacoraStockExcel(td, filter, bsReporte.ObtenerCabezal(','), out totalRows);
                #region Export as File

                // The outer list holds one group with one table, paired by position with the
                // single width list in anchosColumnas.
                List<List<DataTable>> reportes = new List<List<DataTable>>
                {
                    new List<DataTable>
                    {
                        reporteXlsx
                    }
                };

                List<List<int>> anchosColumnas = new List<List<int>>
                {
                    bsReporte.ObtenerAnchosColumnas()
                };


                Producto producto = Producto.Get(idProducto);


                Sucursal sucursal = Sucursal.Get(idSucursal);

                // Eight label/value rows are written above the data. The company name value and
                // the whole second row are left empty.
                string[,] cabezal = new string[8, 2];
                cabezal[0, 0] = "Nombre de la Empresa";
                cabezal[0, 1] = "";
                cabezal[1, 0] = "";
                cabezal[1, 1] = "";
                cabezal[2, 0] = "Nombre del Item";
                cabezal[2, 1] = producto.Nombre;
                cabezal[3, 0] = "Sucursal";
                cabezal[3, 1] = sucursal.Name;
                cabezal[4, 0] = "Fecha Desde";
                // Dates use the fixed yyyy-MM-dd format; stock values use the current culture's
                // default ToString.
                cabezal[4, 1] = fechaDesde.ToString("yyyy-MM-dd");
                cabezal[5, 0] = "Fecha Hasta";
                cabezal[5, 1] = fechaHasta.ToString("yyyy-MM-dd");
                cabezal[6, 0] = "Stock Inicial";
                cabezal[6, 1] = stockInicial.ToString();
                cabezal[7, 0] = "Stock Final";
                cabezal[7, 1] = stockFinal.ToString();


                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                {
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
                }
                // The directory setting is joined to the name with no separator added, so it must
                // end with one. The GUID keeps concurrent exports from sharing a file.
                string nombreArc = UcfeInfo.Settings.ExportExcelDirectory + "Stock" + Guid.NewGuid();

                ReportGenerator.GenerarExportacionExcelXL(reportes, nombreArc, anchosColumnas, null,
                    cabezal, null, false, false, false, null, false, true);


                ResultadoExportacionComprimidaExcel resultado = new ResultadoExportacionComprimidaExcel();

                // The file bytes are turned into Base64 text and then Zlib-compressed, so the
                // caller must decompress and then Base64-decode.
                resultado.Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(nombreArc)));
                resultado.ExportacionExitosa = true;
                // The temporary file is removed only after its bytes are read into the result.
                File.Delete(nombreArc);

    #endregion
                return resultado;
            }
        
             }

        /// <summary>
        /// Refreshes debt dates for one company and mode (due date or issue date) before debtors
        /// are queried.
        /// </summary>
        private void RecalculateDeudaDates(int empresaId, bool porVencimiento, DeudoresFilter filter)
        {

            // When TablaDeudoresVacia returns true, the initial debt calculation runs first. The
            // same flag then goes to the list lookup.
            var hayDeudores = TablaDeudoresVacia(empresaId, porVencimiento);

            if (hayDeudores)
            {
                CalculoInicialDeuda(empresaId, porVencimiento);
            }

            // Each tuple gives an id (Item1) and a string list (Item3) for GenerarFechaRecalculo;
            // Item2 is not used here.
            List<Tuple<long, string, List<string>>> listaFacturasRecalcular = ObtenerListaDeudoresRecalcularFecha(
                filter, hayDeudores);

            if (listaFacturasRecalcular != null && listaFacturasRecalcular.Count > 0)
            {
                for (int i = 0; i < listaFacturasRecalcular.Count; i++)
                {
                    var fecharec = listaFacturasRecalcular[i];

                    // The final argument is true only for the last entry in the list.
                    GenerarFechaRecalculo(empresaId, fecharec.Item1, fecharec.Item3, porVencimiento, true,
                        i == (listaFacturasRecalcular.Count - 1));

                }


            }


        }



        /// <summary>
        /// Returns debtors of type T1 for the company with the given tax id. The key joins document
        /// type, number and currency with no separator. Due-date balances fill the *Vencimiento
        /// fields, and issue-date balances fill the plain Saldo fields.
        /// </summary>
        public Dictionary<string,DeudaWs> GetDeudoresWs(string rucEmpresa)
        {
            Empresa empresaSeleccionada = GetEmpresaByRut(rucEmpresa, false);

            var filterArticulo = new DeudoresFilter()
            {
                Tipo = TipoCliente.T1,
                Order = DeudoresOrder.Codigo,
                PorVencimiento = true,
                IdEmpresa = empresaSeleccionada.Id,
            };

            // Both modes are recalculated because both are queried below.
            RecalculateDeudaDates(empresaSeleccionada.Id, true, filterArticulo);
            RecalculateDeudaDates(empresaSeleccionada.Id, false, filterArticulo);

            // A page size of int.MaxValue minus one with page 1 fetches every matching debtor in a
            // single page.
            List<Deudor> deudores = GetDeudoresWithFilterPage(filterArticulo, 2147483646, 1);

            Dictionary<string,DeudaWs> deudoresWs = new Dictionary<string, DeudaWs>();
            if (deudores != null)
            {
                foreach (Deudor deudor in deudores)
                {
                    string codigo = deudor.TipoDocumento +deudor.NroDocumento + deudor.Moneda;
                    // This builds the same string as codigo, because concatenating TipoDocumento
                    // already calls its ToString.
                    if (deudoresWs.ContainsKey(deudor.TipoDocumento.ToString() + deudor.NroDocumento + deudor.Moneda))
                    {
                        // On a repeated key, later rows overwrite the four due-date balances;
                        // other fields keep the first row's values.
                        deudoresWs[codigo].SaldoActualVencimiento = deudor.SaldoActual;
                        deudoresWs[codigo].Saldo30Vencimiento = deudor.Saldo30;
                        deudoresWs[codigo].Saldo60Vencimiento = deudor.Saldo60;
                        deudoresWs[codigo].Saldo90Vencimiento = deudor.Saldo90;
                    }
                    else
                    {
                        deudoresWs.Add(codigo, new DeudaWs()
                        {
                            SaldoActualVencimiento = deudor.SaldoActual, Saldo30Vencimiento = deudor.Saldo30, Saldo60Vencimiento = deudor.Saldo60,
                            Saldo90Vencimiento = deudor.Saldo90, Moneda = deudor.Moneda, RazonSocial = deudor.RazonSocial,
                            TipoDocumento = deudor.TipoDocumento, NroDocumento = deudor.NroDocumento,
                            SaldoAFavor = deudor.SaldoAFavor
                        });
                    }
                    
                }
            }
            // Reuses the same filter object, now switched to the issue-date view; the earlier
            // due-date query has already run.
            filterArticulo.PorVencimiento = false;
            List<Deudor> deudoresPorEmision = GetDeudoresWithFilterPage(filterArticulo, 2147483646, 1);
            if (deudoresPorEmision != null)
            {
                foreach (Deudor deudor in deudoresPorEmision)
                {
                    string codigo = deudor.TipoDocumento + deudor.NroDocumento + deudor.Moneda;
                    if (deudoresWs.ContainsKey(deudor.TipoDocumento.ToString() + deudor.NroDocumento + deudor.Moneda))
                    {
                        // Entries found here gain issue-date balances next to their due-date ones.
                        // SaldoAFavor and RazonSocial keep the values set in the first pass.
                        deudoresWs[codigo].SaldoActual = deudor.SaldoActual;
                        deudoresWs[codigo].Saldo30 = deudor.Saldo30;
                        deudoresWs[codigo].Saldo60 = deudor.Saldo60;
                        deudoresWs[codigo].Saldo90 = deudor.Saldo90;
                    }
                    else
                    {
                        // A debtor seen only in the issue-date view gets an entry with no due-date
                        // balances set.
                        deudoresWs.Add(codigo, new DeudaWs()
                        {
                            SaldoActual = deudor.SaldoActual,
                            Saldo30 = deudor.Saldo30, Saldo60 = deudor.Saldo60,
                            Saldo90 = deudor.Saldo90, Moneda = deudor.Moneda, RazonSocial = deudor.RazonSocial,
                            TipoDocumento = deudor.TipoDocumento, NroDocumento = deudor.NroDocumento,
                            SaldoAFavor = deudor.SaldoAFavor
                        });
                    }

                }
            }

            return deudoresWs;
        }


        /// <summary>
        /// Returns the first page of debtors with the total row count. The timer covers the scope
        /// lookup and client recalculation as well as the query itself.
        /// </summary>
        public List<Deudor> GetDeudoresWithFilterFirst(DeudoresFilter filter, int pageSize, out int totalRows)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            Usuario usuLogeado = GetSessionUser();

            Dictionary<string, List<string>> alcance = null;

            Empresa empresa = null;
            // Without a session user, no company is loaded and both login and rut are passed as
            // null, so the query is not narrowed by user scope.
            if (usuLogeado != null)
            {
                empresa = Empresa.Get(filter.IdEmpresa);

                // Gets the user's viewing scope over debtors for this company. The scope itself is
                // only checked for null.
                alcance = ServicesFactoryProvider.GetInstance().GetSecurityServices()
                    .ObtenerAlcanceVisionDeudores(empresa.Rut, usuLogeado.Login);
            }

            using (var td = dalServices.GetTransactionDescriptor(createTransaction: false))
            {
                // The login is passed only when a scope was returned; rut is passed whenever the
                // company was loaded.
                var login = alcance == null ? null : usuLogeado.Login;
                var rut = empresa == null ? null : empresa.Rut;
                recalcularClientes(td, filter, login, rut);

                var _deudores = dalServices.GetDeudoresWithFilterFirst(td, filter, pageSize, login, rut,
                    out totalRows);

                stopwatch.Stop();
                TimeSpan ts = stopwatch.Elapsed;
                // A warning is logged when the total time exceeds SlowCalculationSeconds; the
                // result is returned either way.
                if (ts.TotalSeconds > SlowCalculationSeconds)
                {
                    Logger.Warn(
                        $"Tiempo total solucitud filtro superior {SlowCalculationSeconds} segundos, réplica, tiempo:{ts.TotalSeconds}" +
                        $",empresaId:{empresa?.Id},rut:{empresa?.Rut}, razonSocial:{empresa?.RazonSocial}");
                }

                return _deudores;
            }
        }

        /// <summary>
        /// Same flow as GetDeudoresWithFilterFirst, but returns one numbered page and no total
        /// count.
        /// </summary>
        public List<Deudor> GetDeudoresWithFilterPage(DeudoresFilter filter, int pageSize, int pageNumber)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            Usuario usuLogeado = GetSessionUser();

            Dictionary<string, List<string>> alcance = null;

            Empresa empresa = null;
            if (usuLogeado != null)
            {
                 empresa = Empresa.Get(filter.IdEmpresa);
               

                alcance = ServicesFactoryProvider.GetInstance().GetSecurityServices()
                    .ObtenerAlcanceVisionDeudores(empresa.Rut, usuLogeado.Login);
            }

            using (var td = dalServices.GetTransactionDescriptor(createTransaction: false))
            {
                var login = alcance == null ? null : usuLogeado.Login;
                var rut = empresa == null ? null : empresa.Rut;
                // Clients are recalculated under the same login and rut before every page, not
                // only the first.
                recalcularClientes(td, filter, login, rut);

                var deudores = dalServices.GetDeudoresWithFilterPage(td, filter, pageSize, pageNumber, login,
                        rut);


                stopwatch.Stop();
                TimeSpan ts = stopwatch.Elapsed;
                // This warning text differs from the first-page variant only by leaving out the
                // word "réplica".
                if (ts.TotalSeconds > SlowCalculationSeconds)
                {
                    Logger.Warn(
                        $"Tiempo total solucitud filtro superior {SlowCalculationSeconds} segundos, tiempo:{ts.TotalSeconds}" +
                        $",empresaId:{empresa?.Id},rut:{empresa?.Rut}, razonSocial:{empresa?.RazonSocial}");

                }


                return deudores;

            }
        }
    }
}
