/*
 * Reads debtor balance rows and triggers debt recalculation through stored procedures. Each method
 * opens its own command on the connection and transaction carried by the caller's transaction
 * descriptor. Paging is split into two calls: the First call returns the first page together with
 * the total row count, and the Page call fetches a later page by number using the same filter
 * parameters. Both map each row with ReadDeudor, taking the client id from column 0 and the
 * remaining fields from fixed ordinals 1 to 16. The recalculation methods only execute procedures
 * and return nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {        
        /// <summary>
        /// Maps a reader row by fixed ordinal, so the procedures' column order must match exactly.
        /// Column 0 holds the client id, which the caller reads and passes in as idCliente. The
        /// four aged balances turn a NULL into 0, while the contact dates, priority and SaldoAFavor
        /// keep NULL as null. Columns 15 and 16 are read only when withTodoVencimiento is true,
        /// which both callers in this file pass.
        /// </summary>
        private Deudor ReadDeudor(IDataRecord record, long idCliente, bool withTodoVencimiento = false)
        {
            Deudor e = new Deudor();
            e.IdCliente = idCliente;
            e.TipoDocumento = record.GetInt32(1);
            e.NroDocumento = record.GetString(2);
            e.RazonSocial = record.GetString(3);
            e.AsignadoA = record.GetStringOrDefault(4);
            e.UltimoComentario = record.GetStringOrDefault(5);
            e.UltimoContacto = record.GetDateTimeOrDefault(6);
            e.SaldoActual = record.GetDecimalOrDefault(7).GetValueOrDefault();
            e.Saldo30 = record.GetDecimalOrDefault(8).GetValueOrDefault();
            e.Saldo60 = record.GetDecimalOrDefault(9).GetValueOrDefault();
            e.Saldo90 = record.GetDecimalOrDefault(10).GetValueOrDefault();
            e.Moneda = record.GetString(11);
            e.ProximoContacto = record.GetDateTimeOrDefault(12);
            // A NULL priority stays null; any other integer is cast to PrioridadDeudor as it is,
            // so a stored 2 becomes (PrioridadDeudor)2.
            Nullable<int> pr = record.GetInt32OrDefault(13);
            e.Prioridad = 
                pr != null ? (PrioridadDeudor)pr.GetValueOrDefault() : (Nullable<PrioridadDeudor>)null;
            e.SaldoAFavor = record.GetDecimalOrDefault(14);
            if (withTodoVencimiento)
            {
                e.SeDebeRecalcular = record.GetBoolean(15);
                e.RecalcularAPartirDe = record.GetDateTimeOrDefault(16);
            }
            return e;
        }

        /// <summary>
        /// Returns the first page of up to pageSize debtors and reports the total number of
        /// matching rows through totalRows. The result is null rather than an empty list when no
        /// row is read or the reader is null, and totalRows then stays 0.
        /// </summary>
        public List<Deudor> GetDeudoresWithFilterFirst(
        ITransactionDescriptor td,
            DeudoresFilter filter, int pageSize, string login, string rutEmpresa, out int totalRows)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetDeudoresFirstWithFilter";

                totalRows = 0;
                // Added before any other parameter so it can be read back below by position as
                // Parameters[0]; adding another parameter ahead of it would make that read pick up
                // the wrong value.
                SqlParameter totalRowsParameter =
                    AddParameterWithDirection(myCmd, "_totalRows", DbType.Int32, ParameterDirection.Output, 0);

                SqlParameter pageSizeParameter =
                    AddParameter(myCmd, "_pageSize", DbType.Int32, pageSize);

                // Adds the filter, login and company parameters; the Page call passes the same
                // arguments, so both procedures receive identical filter parameters.
                buildDeudoresFilterCommand(myCmd, filter, login, rutEmpresa, false);

                List<Deudor> retval = null;
                bool wasConverted = false;
                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.Default))
                {
                    while (rdr != null && rdr.Read())
                    {
                        if (retval == null)
                            retval = new List<Deudor>();

                        retval.Add(
                            ReadDeudor(rdr, rdr.GetInt64(0), true));
                        wasConverted = true;
                    }
                }
                // SqlCommand fills output parameters only after the reader is closed, so the count
                // is read once the using block has disposed it. It is skipped when no row was
                // read.
                if (wasConverted)
                    totalRows = Convert.ToInt32(myCmd.Parameters[0].Value);

                return retval;
            }
        }

        /// <summary>
        /// Fetches one page by pageNumber using the same filter arguments as the First call, but
        /// without a total count. Returns null when the page has no rows or the reader is null.
        /// </summary>
        public List<Deudor> GetDeudoresWithFilterPage(
             ITransactionDescriptor td,
             DeudoresFilter filter, int pageSize, int pageNumber, string login, string rutEmpresa)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetDeudoresPageWithFilter";

                SqlParameter pageSizeParameter = AddParameter(myCmd, "_pageSize", DbType.Int32, pageSize);
                SqlParameter pageNumberParameter = AddParameter(myCmd, "_pageNumber", DbType.Int32, pageNumber);

                buildDeudoresFilterCommand(myCmd, filter, login, rutEmpresa, false);
         
                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.Default))
                {
                    List<Deudor> retval = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (retval == null)
                            retval = new List<Deudor>();

                        retval.Add(
                            ReadDeudor(rdr, rdr.GetInt64(0), true));
                    }

                    return retval;
                }
            }
        }

        /// <summary>
        /// Runs the debt calculation for a company. moneda and the client list are sent only when
        /// given, so a null moneda, or a null or empty list, leaves those procedure parameters out.
        /// </summary>
        public void CalcularDeudaCliente(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda, List<long> coleccionIdCliente)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "CalcularDeudaCliente";

                AddParameter(myCmd, "_idEmpresa", DbType.Int32, idEmpresa);
                AddParameter(myCmd, "_porVencimiento", DbType.Boolean, porVencimiento);

                if (moneda != null)
                    AddParameter(myCmd, "_moneda", DbType.String, moneda);

                if (coleccionIdCliente != null && coleccionIdCliente.Count > 0)
                {
                    StringBuilder strBuilderClientes = new StringBuilder();
                    // first turns true once the first id has been written, so commas go only
                    // between ids: [5, 12, 40] produces "5,12,40".
                    bool first = false;
                    foreach (long l in coleccionIdCliente)
                    {
                        if (first)
                            strBuilderClientes.Append(",");
                        else
                            first = true;

                        strBuilderClientes.Append(l.ToString());
                    }
                    AddParameter(myCmd, "_listIdCliente", DbType.String, strBuilderClientes.ToString());
                }

                this.ExecuteCommand(myCmd);
            }
        }

        /// <summary>
        /// Marks one client's debt for recalculation. Unlike CalcularDeudaCliente, this adds the
        /// moneda parameter in every case.
        /// </summary>
        public void InsertUpdateFechaRecalcularDeuda(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda, long idCliente)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "InsertUpdateFechaRecalcularDeudaCliente";

                AddParameter(myCmd, "_idEmpresa", DbType.Int32, idEmpresa);
                AddParameter(myCmd, "_porVencimiento", DbType.Boolean, porVencimiento);
                AddParameter(myCmd, "_moneda", DbType.String, moneda);
                AddParameter(myCmd, "_idCliente", DbType.Int64, idCliente);

                this.ExecuteCommand(myCmd);
            }
        }

        /// <summary>
        /// Same call shape as InsertUpdateFechaRecalcularDeuda, but against the supplier procedure
        /// and keyed by _idProveedor instead of _idCliente.
        /// </summary>
        public void InsertUpdateFechaRecalcularDeudaProv(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda, long idProveedor)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "InsertUpdateFechaRecalcularDeudaProv";

                AddParameter(myCmd, "_idEmpresa", DbType.Int32, idEmpresa);
                AddParameter(myCmd, "_porVencimiento", DbType.Boolean, porVencimiento);
                AddParameter(myCmd, "_moneda", DbType.String, moneda);
                AddParameter(myCmd, "_idProveedor", DbType.Int64, idProveedor);

                this.ExecuteCommand(myCmd);
            }
        }
    }
}
