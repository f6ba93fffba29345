/*
 * Reads and updates debt and balance data for suppliers and for debtor clients on SQL Server,
 * inside a transaction the caller already holds. Every method turns the incoming descriptor into a
 * SqlTransactionDescriptor, creates a command on that connection and enlists it in that
 * transaction, takes the command text from StringTable, binds parameters through AddParameter, and
 * then runs it. No method here opens the connection, commits or rolls back, so the caller keeps
 * control of the unit of work. The list readers return null, not an empty list, when no row comes
 * back. The single-row readers return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using Invoicing;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Proveedores

        /// <summary>
        /// Runs a stored procedure that returns nothing, for one company. It has two optional
        /// inputs: the currency and a set of supplier ids. Each optional input is bound only when
        /// it is supplied. When it is not, its parameter is left off the command entirely, so the
        /// procedure sees no value for it.
        /// </summary>
        public void CalcularDeudaProveedor(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda, List<long> coleccionIdProveedor)
        {
            // The descriptor must convert to the SQL Server form, because its connection and
            // transaction are used below. The command belongs to the caller's transaction and does
            // not run on its own.
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                // Setting Transaction is required: SqlClient rejects a command that runs on a
                // connection with a pending local transaction unless it is enlisted in that
                // transaction.
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96401);

                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);
                // A null currency skips this parameter rather than sending DBNull. An empty string
                // is still bound.
                if (moneda != null)
                {
                    SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                }

                // When the list is null or empty, the ids parameter is not added, exactly as with
                // a null currency.
                if (coleccionIdProveedor != null && coleccionIdProveedor.Count > 0)
                {
                    // The ids are joined into one string parameter, with the StringTable separator
                    // placed between them. For ids 5, 12 and 40 the value is "5", separator, "12",
                    // separator, "40", with no separator at either end.
                    StringBuilder sb = new StringBuilder();
                    bool firstTime = false;
                    foreach (long idProveedor in coleccionIdProveedor)
                    {
                        // The flag starts false, so the first id is written bare. Every later id
                        // gets the separator first. Duplicate ids are not removed and pass through
                        // in list order.
                        if (firstTime)
                            sb.Append(StringTable.GetString(27807));
                        else
                            firstTime = true;

                        sb.Append(idProveedor.ToString());
                    }

                    // The joined ids go in as a single DbType.String value. Any splitting of that
                    // value happens inside the procedure.
                    SqlParameter parameterIdProveedores = this.AddParameter(command, StringTable.GetString(96446), DbType.String, sb.ToString());
                }

                // The result of ExecuteCommand is ignored, so no affected-row check is made here.
                this.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Fetches supplier-debt rows through a stored procedure. The filter and company identifier
        /// are bound by FillParametersForProveedorDeudaQuery, with its last flag set to false. Each
        /// row becomes a ProveedorDeuda.
        /// </summary>
        public List<ProveedorDeuda> GetProveedoresARecalcular(ITransactionDescriptor td, ProveedorDeudaFilter filter, string rutEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96489);

                // The shared filler binds the filter fields, so this query and
                // GetProveedorDeudaARecalcularAPartirDe accept the same filter. The two differ
                // only in the procedure they call.
                this.FillParametersForProveedorDeudaQuery(command, filter, rutEmpresa, false);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    // The list is created lazily on the first row. A query that returns nothing
                    // gives the caller null, not an empty list.
                    List<ProveedorDeuda> resultList = null;
                    // A null reader from ExecuteReader is treated the same as an empty result, so
                    // the method returns null instead of throwing.
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<ProveedorDeuda>();

                        // Column 0 must be a non-null bigint, because GetInt64 throws on NULL or
                        // on another type. That id is passed to ReadProveedorDeuda alongside the
                        // reader, which maps the rest of the row. The list readers pass true as
                        // the last argument, and GetDeudaAProveedor passes false.
                        resultList.Add(
                            this.ReadProveedorDeuda(
                                reader,
                                reader.GetInt64(0),
                                true));
                    }

                    // Returning inside the using blocks still disposes the reader and then the
                    // command before the caller gets the list.
                    return resultList;
                }
            }
        }

        /// <summary>
        /// Same shape as GetProveedoresARecalcular: same filter binding, same row mapping and same
        /// null-on-empty result. Only the stored procedure it runs is different.
        /// </summary>
        public List<ProveedorDeuda> GetProveedorDeudaARecalcularAPartirDe(ITransactionDescriptor td, ProveedorDeudaFilter filter, string rutEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96552);

                this.FillParametersForProveedorDeudaQuery(command, filter, rutEmpresa, false);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    List<ProveedorDeuda> resultList = null;
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<ProveedorDeuda>();

                        resultList.Add(
                            this.ReadProveedorDeuda(
                                reader,
                                reader.GetInt64(0),
                                true));
                    }

                    return resultList;
                }
            }
        }

        /// <summary>
        /// Returns one tuple per row for a company and due-date mode. Each tuple holds column 0 as
        /// a long and columns 1 and 2 as strings. It returns null when there are no rows.
        /// </summary>
        public List<Tuple<long, string, string>> GetProveedorDeudaConRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa, bool porVencimiento)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            // The list is declared outside the using blocks, so it is returned after both the
            // reader and the command have been disposed.
            List<Tuple<long, string, string>> resultList = null;
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96633);

                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<Tuple<long, string, string>>();

                        // GetString throws on a NULL value, so columns 1 and 2 must be non-null
                        // strings in every row. Column 0 must be a non-null bigint.
                        resultList.Add(
                            new Tuple<long, string, string>(
                                reader.GetInt64(0),
                                reader.GetString(1),
                                reader.GetString(2)));
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Loads the debt for one supplier, currency and company, reading at most one row. It
        /// returns null when the procedure yields nothing.
        /// </summary>
        public ProveedorDeuda GetDeudaAProveedor(ITransactionDescriptor td, long idProveedor, string moneda, int idEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96718);

                SqlParameter parameterIProveedor = this.AddParameter(command, StringTable.GetString(35782), DbType.Int64, idProveedor);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterIEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    ProveedorDeuda pd = null;
                    // Only the first row is read. Any further rows the procedure returns are left
                    // unread and dropped when the reader is disposed.
                    if (reader != null && reader.Read())
                        pd =
                            this.ReadProveedorDeuda(
                                reader,
                                reader.GetInt64(0),
                                false);

                    return pd;
                }
            }
        }

        /// <summary>
        /// Returns a balance as a decimal for a supplier, currency and day count. This runs command
        /// text, not a stored procedure, and calls ExecuteScalar directly instead of the class's
        /// ExecuteCommand or ExecuteReader helpers.
        /// </summary>
        public decimal GetSaldoProveedorDeuda(ITransactionDescriptor td, long idProveedor, string moneda, int dias)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                // CommandType.Text means the StringTable entry is run as a SQL batch. The
                // parameter names bound below must match the names that batch uses.
                command.CommandType = CommandType.Text;
                command.CommandText =
                    StringTable.GetString(96759);

                SqlParameter parameterIProveedor = this.AddParameter(command, StringTable.GetString(35782), DbType.Int64, idProveedor);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterDias = this.AddParameter(command, StringTable.GetString(96905), DbType.Int32, dias);

                // ExecuteScalar returns the first column of the first row. It returns null when
                // there is no row and DBNull when the value is SQL NULL.
                object saldo = command.ExecuteScalar();
                // A SQL NULL gives zero through the fallback below. When there is no row at all,
                // the null is not DBNull and reaches Convert.ToDecimal, which also returns zero
                // for null.
                if (!DBNull.Value.Equals(saldo))
                    return Convert.ToDecimal(saldo);

                return decimal.Zero;
            }
        }

        /// <summary>
        /// Runs a stored procedure for one client, company, currency and due-date mode. Its row
        /// count is kept in a local variable and never used.
        /// </summary>
        public void InvalidarDeudor(ITransactionDescriptor td, int idEmpresa, long idCliente, string moneda, bool porVencimiento)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96916);

                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);

                int rows = this.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Like InvalidarDeudor, but also binds a date, so the procedure receives the point the
        /// client's figures should be recalculated from. DbType.DateTime keeps the time-of-day part
        /// of fecha.
        /// </summary>
        public void ActualizarRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa, long idCliente, string moneda, bool porVencimiento, DateTime fecha)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(96947);

                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterFecha = this.AddParameter(command, StringTable.GetString(1815), DbType.DateTime, fecha);

                int rows = this.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The supplier counterpart of InvalidarDeudor. It binds the supplier id under the same
        /// parameter name used by the other supplier methods, together with the company, due-date
        /// mode and currency.
        /// </summary>
        public void InvalidarProveedorDeuda(ITransactionDescriptor td, int idEmpresa, long idProveedor, string moneda, bool porVencimiento)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97006);

                SqlParameter parameterIdProveedor = this.AddParameter(command, StringTable.GetString(35782), DbType.Int64, idProveedor);
                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);

                int rows = this.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The supplier counterpart of ActualizarRecalcularAPartirDe. It uses the same date
        /// parameter name, and the full DateTime value is passed through unchanged.
        /// </summary>
        public void ActualizarRecalcularAPartirDeProv(ITransactionDescriptor td, int idEmpresa, long idProveedor, string moneda, bool porVencimiento, DateTime fecha)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97053);

                SqlParameter parameterIdProveedor = this.AddParameter(command, StringTable.GetString(35782), DbType.Int64, idProveedor);
                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterFecha = this.AddParameter(command, StringTable.GetString(1815), DbType.DateTime, fecha);

                int rows = this.ExecuteCommand(command);
            }
        }

        #endregion

        #region Deudores /Clientes
        /// <summary>
        /// Fetches debtor rows through a stored procedure. The filter, a login and the company
        /// identifier are bound by FillParametersForDeudoresQuery with its last flag set to false.
        /// Each row is mapped by ReadDeudor, and the method returns null when nothing matches.
        /// </summary>
        public List<Deudor> GetClientesARecalcular(ITransactionDescriptor td, DeudoresFilter filter, string login,string rutEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97120);

                // Passing the login lets the shared filler add it to the query.
                // GetClientesARecalcularAPartirDe binds its parameters the same way, so both take
                // identical inputs.
                this.FillParametersForDeudoresQuery(command, filter, login, rutEmpresa, false);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    List<Deudor> resultList = null;
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<Deudor>();

                        resultList.Add(
                            this.ReadDeudor(
                                reader,
                                reader.GetInt64(0),
                                true));
                    }

                    return resultList;
                }
            }
        }

        /// <summary>
        /// Mirrors GetClientesARecalcular, with the same parameter binding and the same lazy,
        /// null-on-empty list. Only the procedure it runs is different.
        /// </summary>
        public List<Deudor> GetClientesARecalcularAPartirDe(ITransactionDescriptor td, DeudoresFilter filter, string login, string rutEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97171);

                this.FillParametersForDeudoresQuery(command, filter, login, rutEmpresa, false);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    List<Deudor> resultList = null;
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<Deudor>();

                        resultList.Add(
                            this.ReadDeudor(
                                reader,
                                reader.GetInt64(0),
                                true));
                    }

                    return resultList;
                }
            }
        }

        /// <summary>
        /// Debtor counterpart of GetProveedorDeudaConRecalcularAPartirDe. It uses the same company
        /// and due-date parameters and the same three-column tuple shape. Column 0 must be a
        /// non-null bigint and columns 1 and 2 non-null strings.
        /// </summary>
        public List<Tuple<long, string, string>> GetClientesConRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa, bool porVencimiento)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            List<Tuple<long, string, string>> resultList = null;
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97240);

                SqlParameter parameterIdEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);
                SqlParameter parameterPorVencimiento = this.AddParameter(command, StringTable.GetString(96053), DbType.Boolean, porVencimiento);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (resultList == null)
                            resultList = new List<Tuple<long, string, string>>();

                        resultList.Add(
                            new Tuple<long, string, string>(
                                reader.GetInt64(0),
                                reader.GetString(1),
                                reader.GetString(2)));
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Loads one client's debt for a currency and company, reading only the first row. It
        /// passes false to ReadDeudor, whereas the list readers pass true.
        /// </summary>
        public Deudor GetDeudaCliente(ITransactionDescriptor td, long idCliente, string moneda, int idEmpresa)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97313);

                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterIEmpresa = this.AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(command, CommandBehavior.Default))
                {
                    Deudor d = null;
                    if (reader != null && reader.Read())
                        d =
                            this.ReadDeudor(
                                reader,
                                reader.GetInt64(0),
                                false);

                    return d;
                }
            }
        }

        /// <summary>
        /// Returns a debtor's balance from a text command through ExecuteScalar, the same way
        /// GetSaldoProveedorDeuda does. Both a SQL NULL and an empty result come back as zero.
        /// </summary>
        public decimal GetSaldoDeudor(ITransactionDescriptor td, long idCliente, string moneda, int dias)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.Text;
                command.CommandText =
                    StringTable.GetString(97338);

                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                SqlParameter parameterMoneda = this.AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
                SqlParameter parameterDias = this.AddParameter(command, StringTable.GetString(96905), DbType.Int32, dias);

                // The scalar is converted with Convert.ToDecimal. A non-numeric value would throw
                // here rather than fall back to zero.
                object saldo = command.ExecuteScalar();
                if (!DBNull.Value.Equals(saldo))
                    return Convert.ToDecimal(saldo);

                return decimal.Zero;
            }
        }

        /// <summary>
        /// Records a contact with a client. The contact time is taken from the local clock, not
        /// from a parameter. The next-contact date is optional: when it is absent, that parameter
        /// is not added at all.
        /// </summary>
        public void ContactarDeudor(ITransactionDescriptor td, long idCliente, DateTime? proximoContacto)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97463);

                // DateTime.Now is the server process's local time. Two calls in the same second
                // can therefore send the same value.
                SqlParameter parameterFecha = this.AddParameter(command, StringTable.GetString(1815), DbType.DateTime, DateTime.Now);
                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                if (proximoContacto.HasValue)
                {
                    // Only year, month and day are kept, so the time of day is dropped. For
                    // example, 14:35 on a given day is sent as midnight of that day. The new value
                    // also has an unspecified Kind.
                    SqlParameter parameterProximoContacto = this.AddParameter(command, StringTable.GetString(97494), DbType.DateTime, new DateTime(proximoContacto.Value.Year, proximoContacto.Value.Month, proximoContacto.Value.Day));
                }

                int rows = this.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Stores a client's priority through a stored procedure. The enum value is handed to
        /// AddParameter typed as DbType.Int32.
        /// </summary>
        public void ModificarPrioridadDeudor(ITransactionDescriptor td, long idCliente, PrioridadDeudor prioridad)
        {
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText =
                    StringTable.GetString(97527);

                SqlParameter parameterIdCliente = this.AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
                // Because the parameter is Int32, the value stored is whatever number each
                // PrioridadDeudor member carries, not its name. Renumbering the enum would change
                // what is written.
                SqlParameter parameterPrioridad = this.AddParameter(command, StringTable.GetString(97576), DbType.Int32, prioridad);

                // As in the other update methods, the affected-row count is captured but not
                // checked, so no error is raised when no client row matches.
                int rows = this.ExecuteCommand(command);
            }
        }
        #endregion
    }
}
