/*
 * Reads supplier debt balances page by page through stored procedures, following the same pattern
 * as the debtor paging. The First call returns the first page plus the total match count, and the
 * Page call fetches a numbered page with the same filter. Each row is mapped by
 * ReadProveedorDeuda, with the supplier id taken from column 0 by the caller and the other fields
 * from ordinals 1 to 11.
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
        /// Ordinals differ from ReadDeudor because this row has no assignment, contact or priority
        /// columns. Aged balances map NULL to 0 while SaldoAFavor stays nullable. Columns 10 and 11
        /// are read only when withTodoVencimiento is true, which both callers pass.
        /// </summary>
        private ProveedorDeuda ReadProveedorDeuda(
            IDataRecord record, long idProveedor, bool withTodoVencimiento = false)
        {
            ProveedorDeuda e = new ProveedorDeuda();
            e.IdProveedor = idProveedor;
            e.TipoDocumento = record.GetInt32(1);
            e.NroDocumento = record.GetString(2);
            e.RazonSocial = record.GetString(3);
            e.SaldoActual = record.GetDecimalOrDefault(4).GetValueOrDefault();
            e.Saldo30 = record.GetDecimalOrDefault(5).GetValueOrDefault();
            e.Saldo60 = record.GetDecimalOrDefault(6).GetValueOrDefault();
            e.Saldo90 = record.GetDecimalOrDefault(7).GetValueOrDefault();
            e.Moneda = record.GetString(8);       
            e.SaldoAFavor = record.GetDecimalOrDefault(9);
            if (withTodoVencimiento)
            {
                e.SeDebeRecalcular = record.GetBoolean(10);
                e.RecalcularAPartirDe = record.GetDateTimeOrDefault(11);
            }
            return e;
        }

        /// <summary>
        /// Unlike the debtor version, this takes no login, only the company identifier. The result
        /// is null when no row comes back, and totalRows then stays 0.
        /// </summary>
        public List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(
      ITransactionDescriptor td,
          ProveedorDeudaFilter filter, int pageSize, string rutEmpresa, out int totalRows)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetProveedorDeudaFirstWithFilter";

                totalRows = 0;
                // Must remain the first parameter added, since the count is read back by position
                // as Parameters[0].
                SqlParameter totalRowsParameter =
                    AddParameterWithDirection(myCmd, "_totalRows", DbType.Int32, ParameterDirection.Output, 0);

                SqlParameter pageSizeParameter =
                    AddParameter(myCmd, "_pageSize", DbType.Int32, pageSize);

                buildProveedorDeudaFilterCommand(myCmd, filter, rutEmpresa, false);

                List<ProveedorDeuda> retval = null;
                bool wasConverted = false;
                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.Default))
                {
                    while (rdr != null && rdr.Read())
                    {
                        if (retval == null)
                            retval = new List<ProveedorDeuda>();

                        retval.Add(
                            ReadProveedorDeuda(rdr, rdr.GetInt64(0), true));
                        wasConverted = true;
                    }
                }
                // Read after the reader is disposed because SqlCommand fills output parameters
                // only once the reader is closed.
                if (wasConverted)
                    totalRows = Convert.ToInt32(myCmd.Parameters[0].Value);

                return retval;
            }
        }

        /// <summary>
        /// Passes the same filter arguments as the First call plus pageNumber. Returns null rather
        /// than an empty list when the page is empty.
        /// </summary>
        public List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(
             ITransactionDescriptor td,
             ProveedorDeudaFilter filter, int pageSize, int pageNumber, string rutEmpresa)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetProveedorDeudaPageWithFilter";

                SqlParameter pageSizeParameter = AddParameter(myCmd, "_pageSize", DbType.Int32, pageSize);
                SqlParameter pageNumberParameter = AddParameter(myCmd, "_pageNumber", DbType.Int32, pageNumber);

                buildProveedorDeudaFilterCommand(myCmd, filter, rutEmpresa, false);

                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.Default))
                {
                    List<ProveedorDeuda> retval = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (retval == null)
                            retval = new List<ProveedorDeuda>();

                        retval.Add(
                            ReadProveedorDeuda(rdr, rdr.GetInt64(0), true));
                    }

                    return retval;
                }
            }
        }
    }
}
