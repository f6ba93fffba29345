/*
 * Supplier debt entity with balance fields SaldoActual, Saldo30, Saldo60 and Saldo90, an optional
 * SaldoAFavor, and the supplier's document and currency. Its static methods hand filtered paging,
 * initial calculation, recalculation dates, balance updates and exports straight to
 * EntityServices. The two DataTable builders turn balance lists or supplier/currency tuples into
 * report tables. Those tables have one row per supplier and one column per currency, and Excel
 * output gets separate document type and number columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ProveedorDeuda : EntityBase
    {
        public ProveedorDeuda()
        {
        }

        [DataMember]
        public long IdProveedor { get; set; }

        [DataMember]
        public int TipoDocumento { get; set; }

        [DataMember]
        public string NroDocumento { get; set; }

        [DataMember]
        public string RazonSocial { get; set; }

        [DataMember]
        public string Telefono1 { get; set; }

        [DataMember]
        public decimal SaldoActual { get; set; }

        [DataMember]
        public decimal Saldo30 { get; set; }

        [DataMember]
        public decimal Saldo60 { get; set; }

        [DataMember]
        public decimal Saldo90 { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public decimal? SaldoAFavor { get; set; }

        /// <summary>
        /// This flag and RecalcularAPartirDe lack DataMember, so the data contract leaves them out
        /// when the entity is serialized.
        /// </summary>
        public bool SeDebeRecalcular { get; set; }

        public System.DateTime? RecalcularAPartirDe { get; set; }

        /// <summary>
        /// Both paging methods pass the same filter to EntityServices; only this one also returns a
        /// row total through totalRows.
        /// </summary>
        public static List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(ProveedorDeudaFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetProveedorDeudaWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(ProveedorDeudaFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetProveedorDeudaWithFilterPage(filter, pageSize, pageNumber);
        }

        public static void CalculoInicialDeuda(int idEmpresa, bool porVencimiento)
        {
            EntityServices.CalculoInicialDeudaProveedor(idEmpresa, porVencimiento);
        }

        public static bool TablaProveedorDeudaVacia(int idEmpresa, bool porVencimiento)
        {
            return EntityServices.TablaProveedorDeudaVacia(idEmpresa, porVencimiento);
        }

        public static List<Tuple<long, string, List<string>>> ObtenerListaProveedorDeudaRecalcularFecha(ProveedorDeudaFilter filter, bool tablaVacia)
        {
            return EntityServices.ObtenerListaProveedorDeudaRecalcularFecha(filter, tablaVacia);
        }

        /// <summary>
        /// Forwards every argument and adds null as the final EntityServices argument, which this
        /// wrapper gives no way to set.
        /// </summary>
        public static void GenerarFechaRecalculo(int idEmpresa, long idProveedor, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo)
        {
            EntityServices.GenerarFechaRecalculoProveedor(idEmpresa, idProveedor, monedas, porVencimiento, seDebeRecalcular, esElUltimo, null);
        }

        public static ProveedorDeuda GetDeudaAProveedor(long idProveedor, string moneda, int idEmpresa)
        {
            return EntityServices.GetDeudaAProveedor(idProveedor, moneda, idEmpresa);
        }

        public static ResultadoExportacion ExportarExcel(ProveedorDeudaFilter filter)
        {
            return EntityServices.ExportarProveedorDeudaExcel(filter);
        }

        public static ResultadoExportacion ExportarBalances(int idEmpresa, FormatoGeneracionReporte formato, System.DateTime mes)
        {
            return EntityServices.ExportarBalancesProveedor(idEmpresa, formato, mes);
        }

        public static List<Tuple<long, string>> ObtenerConBalanceDesactualizado(int idEmpresa, System.DateTime? fecha)
        {
            return EntityServices.ObtenerProveedorDeudaConBalanceDesactualizado(idEmpresa, fecha);
        }

        public static void ActualizarBalance(long idProveedor, System.DateTime? fecha)
        {
            EntityServices.ActualizarBalanceProveedorDeuda(idProveedor, fecha);
        }

        public static ResultadoExportacion ExportarNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
        {
            return EntityServices.ExportarProveedorDeudaNoInicializados(idEmpresa, formato);
        }

        /// <summary>
        /// Returns null for a null or empty list. Column 0 names the supplier, and Excel adds
        /// document type and number columns after it. Then comes one decimal column per distinct
        /// Moneda, holding MontoHaber minus MontoDebe for each supplier. A final TOTALES row sums
        /// each currency.
        /// </summary>
        public static DataTable ObtenerDataTable(List<BalanceCuentaProveedor> balances, FormatoGeneracionReporte formato)
        {
            if (balances == null || balances.Count <= 0) return null;
            
            var dtConsolidadoResumen = new DataTable();
            dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.Proveedor, System.Type.GetType("System.String")));
            if (formato == FormatoGeneracionReporte.Excel) {
                dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.TipoDocumento, System.Type.GetType("System.String")));
                dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.NroDocumento, System.Type.GetType("System.String")));
            }
            // GroupBy keeps the order in which each currency first appears. The totals loop below
            // depends on that order matching the columns added here.
            var columnasMonedas = balances.GroupBy(r => r.Moneda).ToArray();
            foreach (var moneda in columnasMonedas) {
                dtConsolidadoResumen.Columns.Add(new DataColumn(moneda.Key, System.Type.GetType("System.Decimal")));
            }

            // Sorting by RazonSocial then IdProveedor keeps each supplier's balances adjacent, so
            // a change of IdProveedor marks a new row. Two suppliers with the same name still get
            // separate rows.
            balances = balances.OrderBy(x => x.RazonSocial).ThenBy(x => x.IdProveedor).ToList();
            DataRow rowS = null;
            long idProveedorActualS = 0;
            bool insertarS = false;
            for (int i = 0; i < balances.Count; i++) {
                var bal = balances[i];

                if (bal.IdProveedor != idProveedorActualS) {
                    rowS = dtConsolidadoResumen.NewRow();
                    // Every cell starts at zero, so a currency the supplier has no balance in
                    // shows 0; the text cells are overwritten just below.
                    for (int j = 0; j < dtConsolidadoResumen.Columns.Count; j++) {
                        rowS[j] = 0m;
                    }

                    idProveedorActualS = bal.IdProveedor;
                    insertarS = true;
                }
                if (formato == FormatoGeneracionReporte.Excel) {
                    rowS[0] = bal.RazonSocial;
                    rowS[1] = Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento);
                    rowS[2] = bal.Documento;
                } else {
                    // Outside Excel, the type code (when not blank), the document and the name are
                    // packed into column 0. For example, code X, document 123 and name ABC give
                    // "X: 123 ABC"; a blank code gives "123 ABC".
                    rowS[0] = "";
                    if (!string.IsNullOrWhiteSpace(Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento))) {
                        rowS[0] = Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento) + ": ";
                    }
                    rowS[0] = rowS[0]?.ToString() + bal.Documento + " " + bal.RazonSocial;
                }

                // The column is found by currency name, so a later balance for the same supplier
                // and currency replaces the earlier value instead of adding to it. MontoHaber 150
                // and MontoDebe 100 store 50.
                int colIndex = dtConsolidadoResumen.Columns.IndexOf(bal.Moneda);
                rowS[colIndex] = bal.MontoHaber - bal.MontoDebe;

                // The row is added on the supplier's first balance. Because the table holds the
                // same DataRow object, values set afterwards for that supplier's other currencies
                // still appear in it.
                if (insertarS) {
                    dtConsolidadoResumen.Rows.Add(rowS);
                    insertarS = false;
                }
            }
            rowS = dtConsolidadoResumen.NewRow();
            rowS[0] = "TOTALES";
            // Currency columns start after the text columns: index 1 normally, 3 for Excel. With
            // two currencies in Excel, the totals go to columns 3 and 4, and this row's document
            // cells stay empty.
            for (int i = 0; i < columnasMonedas.Count(); i++) {
                int desde = 1;
                if (formato == FormatoGeneracionReporte.Excel) {
                    desde += 2;
                }
                
                // Sums every balance of that currency across suppliers; balances of 50 and -20
                // give 30.
                rowS[i + desde] = columnasMonedas[i].Sum(x => x.MontoHaber - x.MontoDebe);
            }
            dtConsolidadoResumen.Rows.Add(rowS);

            return dtConsolidadoResumen;
        }

        /// <summary>
        /// Returns null for a null or empty list. As used below, the tuple holds supplier id, name,
        /// currency, document type and document number in that order. Currency columns are text and
        /// receive "*" for each listed supplier/currency pair. Unlisted cells stay empty, and no
        /// totals row is added.
        /// </summary>
        public static DataTable ObtenerDataTableNoInicializados(List<Tuple<long, string, string, int, string>> noInicializados, FormatoGeneracionReporte formato)
        {
            if (noInicializados == null || noInicializados.Count <= 0) return null;

            var dtConsolidadoResumen = new DataTable();
            dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.Proveedor, System.Type.GetType("System.String")));
            var columnasMonedas = noInicializados.GroupBy(r => r.Item3).ToArray();
            if (formato == FormatoGeneracionReporte.Excel) {
                dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.TipoDocumento, System.Type.GetType("System.String")));
                dtConsolidadoResumen.Columns.Add(new DataColumn(TextoFijos.NroDocumento, System.Type.GetType("System.String")));
            }
            foreach (var moneda in columnasMonedas) {
                dtConsolidadoResumen.Columns.Add(new DataColumn(moneda.Key, System.Type.GetType("System.String")));
            }

            DataRow rowS = null;
            long idProveedorActualS = 0;
            bool insertarS = false;
            // The input is not sorted here, so a supplier's entries share a row only when they are
            // adjacent; a supplier reappearing later starts a new row.
            foreach (var s in noInicializados) {
                if (s.Item1 != idProveedorActualS) {
                    rowS = dtConsolidadoResumen.NewRow();

                    idProveedorActualS = s.Item1;
                    insertarS = true;
                }
                if (formato == FormatoGeneracionReporte.Excel) {
                    rowS[0] = s.Item2;
                    rowS[1] = Cliente.ObtenerCodigoTipoDocumento(s.Item4);
                    rowS[2] = s.Item5;
                } else {
                    rowS[0] = "";
                    if (!string.IsNullOrWhiteSpace(Cliente.ObtenerCodigoTipoDocumento(s.Item4))) {
                        rowS[0] = Cliente.ObtenerCodigoTipoDocumento(s.Item4) + ": ";
                    }
                    rowS[0] = rowS[0]?.ToString() + s.Item5 + " " + s.Item2;
                }
                int colIndex = dtConsolidadoResumen.Columns.IndexOf(s.Item3);
                rowS[colIndex] = "*";

                if (insertarS) {
                    dtConsolidadoResumen.Rows.Add(rowS);
                    insertarS = false;
                }
            }
            return dtConsolidadoResumen;
        }
    }
}
