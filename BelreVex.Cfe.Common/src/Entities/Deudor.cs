/*
 * Deudor is a per-client balance record exchanged through data contract serialization. Its static
 * methods hand listing, paging, recalculation, contact, assignment, balance and export requests
 * straight to EntityBase.EntityServices and return whatever the service returns. The two DataTable
 * builders shape report data as one row per client, identity columns first and then one column per
 * currency. ObtenerDataTable fills net amounts and appends a Total row, while
 * ObtenerDataTableNoInicializados only marks currencies with a text label.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only members marked [DataMember] take part in data contract serialization, so the two
    /// recalculation properties below are left out of it.
    /// </summary>
    [DataContract]
    public class Deudor : EntityBase
    {
        #region Properties

        [DataMember]
        public Int64 IdCliente { get; set; }
        [DataMember]
        public Int32 TipoDocumento { get; set; }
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
        public string UltimoComentario { get; set; }
        [DataMember]
        public string AsignadoA { get; set; }
        [DataMember]
        public DateTime? UltimoContacto { get; set; }
        [DataMember]
        public string Moneda { get; set; }
        [DataMember]
        public DateTime? ProximoContacto { get; set; }
        [DataMember]
        public PrioridadDeudor? Prioridad { get; set; }
        [DataMember]
        public decimal? SaldoAFavor { get; set; }
        #endregion
        /// <summary>
        /// Because this and RecalcularAPartirDe lack [DataMember], they are not carried across
        /// serialization and arrive as false and null on the receiving side.
        /// </summary>
        public bool SeDebeRecalcular { get; set; }
        public DateTime? RecalcularAPartirDe { get; set; }
        public static Dictionary<string, DeudaWs> GetDeudoresWs(string rucEmpresa)
        {
            return EntityBase.EntityServices.GetDeudoresWs(rucEmpresa);
        }

        /// <summary>
        /// Unlike GetDeudoresWithFilterPage, this takes no page number and also reports totalRows
        /// through the out parameter, so a caller can size its paging before asking for further
        /// pages with the same filter and page size.
        /// </summary>
        public static List<Deudor> GetDeudoresWithFilterFirst(DeudoresFilter filter, int pageSize, out int totalRows)
        {
            return EntityBase.EntityServices.GetDeudoresWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<Deudor> GetDeudoresWithFilterPage(DeudoresFilter filter, int pageSize, int pageNumber)
        {
            return EntityBase.EntityServices.GetDeudoresWithFilterPage(filter, pageSize, pageNumber);
        }

        public static void CalculoInicialDeuda(int idEmpresa, bool porVencimiento)
        {
            EntityBase.EntityServices.CalculoInicialDeuda(idEmpresa, porVencimiento);
        }

        public static bool TablaDeudoresVacia(int idEmpresa, bool porVencimiento)
        {
            return EntityBase.EntityServices.TablaDeudoresVacia(idEmpresa, porVencimiento);
        }

        /// <summary>
        /// tablaVacia is passed through unchanged, for example a value obtained from
        /// TablaDeudoresVacia with the same company and porVencimiento.
        /// </summary>
        public static List<Tuple<long, string, List<string>>> ObtenerListaDeudoresRecalcularFecha(DeudoresFilter filter, bool tablaVacia)
        {
            return EntityBase.EntityServices.ObtenerListaDeudoresRecalcularFecha(filter, tablaVacia);
        }

        public static void GenerarFechaRecalculo(int idEmpresa, long idCliente, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo)
        {
            // This wrapper always passes null as the last argument of the service call.
            EntityBase.EntityServices.GenerarFechaRecalculo(idEmpresa, idCliente, monedas, porVencimiento, seDebeRecalcular, esElUltimo, null);
        }

        public static Deudor GetDeudaCliente(long idCliente, String moneda, int idEmpresa)
        {
            return EntityBase.EntityServices.GetDeudaCliente(idCliente, moneda, idEmpresa);
        }

        public static void Contactar(long idCliente, string login, string comentario, DateTime? proximoContacto)
        {
            EntityBase.EntityServices.ContactarDeudor(idCliente, login, comentario, proximoContacto);
        }

        public static void ModificarPrioridad(long idCliente, PrioridadDeudor prioridad)
        {
            EntityBase.EntityServices.ModificarPrioridadDeudor(idCliente, prioridad);
        }

        public static void Asignar(long idCliente, string login, PrioridadDeudor? prioridad)
        {
            EntityBase.EntityServices.AsignarDeudor(idCliente, login, prioridad);
        }

        public static void Desasignar(long idCliente)
        {
            EntityBase.EntityServices.DesasignarDeudor(idCliente);
        }

        public static ResultadoExportacion ExportarExcel(DeudoresFilter filter)
        {
            return EntityBase.EntityServices.ExportarDeudoresExcel(filter);
        }

        public static ResultadoExportacion ExportarBalances(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes)
        {
            return EntityBase.EntityServices.ExportarBalances(idEmpresa, formato, mes);
        }

        public static List<Tuple<long, string>> ObtenerConBalanceDesactualizado(int idEmpresa, DateTime? fecha)
        {
            return EntityBase.EntityServices.ObtenerDeudoresConBalanceDesactualizado(idEmpresa, fecha);
        }

        public static void ActualizarBalance(long idCliente, DateTime? fecha)
        {
            EntityBase.EntityServices.ActualizarBalanceDeudor(idCliente, fecha);
        }

        public static ResultadoExportacion ExportarNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
        {
            return EntityBase.EntityServices.ExportarDeudoresNoInicializados(idEmpresa, formato);
        }

        public static DataTable ObtenerDataTable(List<BalanceCuentaCliente> balances, FormatoGeneracionReporte formato)
        {
            // Null or empty input yields null rather than an empty table, so callers must check
            // the result before using it.
            if (balances == null || !(balances.Count > 0))
                return null;

            DataTable dt = new DataTable();
            // Type.GetType("System.String") resolves to the same type as typeof(string).
            dt.Columns.Add(new DataColumn("Cliente étnico", Type.GetType("System.String")));
            if (formato == FormatoGeneracionReporte.Excel)
            {
                dt.Columns.Add(new DataColumn("Código documento", Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("Documento", Type.GetType("System.String")));
            }

            // GroupBy keeps the order in which each currency first appears, so the currency
            // columns and monedas[i] share one order, which the Total row depends on.
            var monedas = balances.GroupBy(c => c.Moneda).ToArray();
            DataRow row;
            long lastId = 0;
            bool nuevo = false;
            foreach (var mon in monedas) 
            {
                dt.Columns.Add(new DataColumn(mon.Key, Type.GetType("System.Decimal")));
            }

            // Sorting by name, then by id, puts all entries of a client next to each other, which
            // is what lets the loop open a new row only when IdCliente changes.
            balances = balances.OrderBy(c => c.RazonSocial).ThenBy(c => c.IdCliente).ToList();

            row = null;
            for (int i = 0; i < balances.Count; i++)
            {
                var bal = balances[i];

                if (bal.IdCliente != lastId)
                {
                    row = dt.NewRow();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Zero-filling makes currencies the client has no entry for show 0 instead
                        // of an empty cell; string columns briefly hold "0" until they are
                        // overwritten below.
                        row[j] = 0; //inicializa los valores de las monedas en cero 
                    }
                    lastId = bal.IdCliente;
                    nuevo = true;
                }

                // Identity cells are rewritten on every entry of the same client, each time with
                // that entry's values.
                if(formato == FormatoGeneracionReporte.Excel)
                {
                    row[0] = bal.RazonSocial;
                    row[1] = Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento);
                    row[2] = bal.Documento;
                }
                else
                {
                    // For example, code "CI", document "1234" and name "Name" give "CI: 1234 |
                    // Name"; a blank code gives "1234 | Name".
                    row[0] = "";
                    if (!string.IsNullOrWhiteSpace(Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento)))
                    {
                        row[0] = Cliente.ObtenerCodigoTipoDocumento(bal.TipoDocumento) + ": ";
                    }
                    row[0] += bal.Documento + " | " + bal.RazonSocial;
                }

                int posicion = dt.Columns.IndexOf(bal.Moneda);
                // Net amount is MontoDebe minus MontoHaber, for example 100 - 30 = 70. A later
                // entry for the same client and currency replaces the earlier value in this cell.
                row[posicion] = bal.MontoDebe - bal.MontoHaber;

                // The row is added once, on the client's first entry. Later entries still update
                // it because they write to the same DataRow object.
                if (nuevo)
                {
                    dt.Rows.Add(row);
                    nuevo = false;
                }
            }

            // Only the first cell and the currency cells are set here, so the Excel identity
            // columns stay DBNull in this row.
            row = dt.NewRow();
            row[0] = "Total";

            for (int i = 0; i < monedas.Count(); i++)
            {
                // Currency columns follow the fixed columns. With Excel and currencies UYU and
                // USD, the columns run 0 to 2 fixed, UYU at 3 and USD at 4, and i = 1 gives 1 + 2
                // + 1 = 4.
                int sumarCol = 1;
                if (formato == FormatoGeneracionReporte.Excel)
                {
                    sumarCol += 2; //en el excel se agregan columnas
                }
                // Sums every entry of the currency across all clients, independent of the per-cell
                // values written above.
                row[i + sumarCol] = monedas[i].Sum(c => c.MontoDebe - c.MontoHaber);
            }

            dt.Rows.Add(row);

            return dt;
        }

        /// <summary>
        /// The list is not sorted here, so entries for one client share a row only when they are
        /// adjacent. A repeated id further down the list opens another row.
        /// </summary>
        public static DataTable ObtenerDataTableNoInicializados(List<Tuple<long, string, string, int, string>> noInicializados, FormatoGeneracionReporte formato)
        { 
            if (noInicializados == null || !(noInicializados.Count > 0))
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("Cliente étnico", Type.GetType("System.String")));
            var monedas = noInicializados.GroupBy(c => c.Item3).ToArray();
            if (formato == FormatoGeneracionReporte.Excel)
            {
                dt.Columns.Add(new DataColumn("Código documento", Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("Documento", Type.GetType("System.String")));
            }

            DataRow row;
            long lastId = 0;
            bool nuevo = false;
            foreach (var mon in monedas)
            {
                // Currency columns are strings here so they can hold the text marker instead of
                // amounts.
                dt.Columns.Add(new DataColumn(mon.Key, Type.GetType("System.String")));
            }
            row = null;
            foreach (var ca in noInicializados)
            {
                if (ca.Item1 != lastId)
                {
                    // Cells are not pre-filled, so a currency the client has no entry for stays
                    // DBNull.
                    row = dt.NewRow();
                    lastId = ca.Item1;
                    nuevo = true;
                }

                if(formato== FormatoGeneracionReporte.Excel)
                {
                    row[0] = ca.Item2;
                    row[1] = Cliente.ObtenerCodigoTipoDocumento(ca.Item4);
                    row[2] = ca.Item5;
                }
                else
                {
                    row[0] = "";
                    if (!string.IsNullOrWhiteSpace(Cliente.ObtenerCodigoTipoDocumento(ca.Item4)))
                    {
                        row[0] = Cliente.ObtenerCodigoTipoDocumento(ca.Item4) + ": ";
                    }
                    row[0] += ca.Item5 + " | " + ca.Item2;
                }

                int posicion = dt.Columns.IndexOf(ca.Item3);
                row[posicion] = "Sin recalcular";
                if (nuevo)
                {
                    dt.Rows.Add(row);
                    nuevo = false;
                }
            }
            // Unlike ObtenerDataTable, no Total row is appended.
            return dt;
        }
    }
}
