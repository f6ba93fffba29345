/*
 * Reads and writes voucher-to-voucher movement links and supplier balance records through SQL
 * Server stored procedures. There are two link families: the supplier variants, which carry extra
 * insert-only fields and a date, and the plain variants. Every method turns the caller's
 * transaction descriptor into its SQL form and creates a command on that connection, enlisted in
 * that transaction. It then sets a stored procedure name, adds parameters, and either maps reader
 * rows or runs a non-query. Insert and Update pairs delegate to one private save routine that
 * chooses the procedure by a flag. Methods that return lists return null rather than an empty list
 * when no row comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
// ReSharper disable InconsistentNaming

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Returns the supplier link rows that produced a credit balance for one supplier, company
        /// and currency. Each row is built by the shared supplier mapper and then gets its date
        /// from the last column of the result set.
        /// </summary>
        public List<MovimientoPorComprobanteProv> ObtenerMovimientosQueGeneraronSaldoAFavorProv(
            ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda)
        {
            // The command must use the caller's connection and transaction so the read sees
            // uncommitted work done earlier in the same unit of work.
            var std = ToSqlTransactionDescriptor(td);
            List<MovimientoPorComprobanteProv> coll = null;
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerMovimientosQueGeneraronSaldoAFavorProv";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                using (var sqlReader = ExecuteReader(command, CommandBehavior.Default))
                {
                    // The null check on the reader means that a null reader and an empty result
                    // set both leave the list null.
                    while (sqlReader != null && sqlReader.Read())
                    {
                        // The list is created lazily, so a query with zero rows returns null.
                        // Callers must test for null before they iterate.
                        if (coll == null) { coll = new List<MovimientoPorComprobanteProv>(); }
                        
                        var entity = MapMovimientoPorComprobanteProv(sqlReader);
                        // The date is taken by position from the final column, not by name. For
                        // example, if the procedure returns 8 columns, the date is read from index
                        // 7. Adding a column after the date would shift this read onto the wrong
                        // field.
                        entity.Fecha = sqlReader.GetDateTime(sqlReader.FieldCount - 1);
                        coll.Add(entity);
                        
                    }
                }
            }
            return coll;
        }

        /// <summary>
        /// Lists supplier link rows for one voucher id and reference type. The optional flag
        /// narrows the query when it is given.
        /// </summary>
        public List<MovimientoPorComprobanteProv> GetMovimientosPorComprobanteProv(
            ITransactionDescriptor td, long id, int tipo, bool? referenciado = null)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<MovimientoPorComprobanteProv> coll = null;
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosPorComprobanteProv";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@Tipo", DbType.Int32, tipo);
                // When the flag is null the parameter is not sent at all, so the stored
                // procedure's own default for that parameter, if it has one, decides the filter.
                if (referenciado.HasValue)
                    AddParameter(command, "@Referenciado", DbType.Boolean, referenciado);
                using (var sqlReader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (sqlReader != null && sqlReader.Read())
                    {
                        if (coll == null) { coll = new List<MovimientoPorComprobanteProv>(); }
                        
                        // Rows are mapped with no extra columns read, unlike the credit-balance
                        // query, which also reads the trailing date.
                        coll.Add(MapMovimientoPorComprobanteProv(sqlReader));
                    }
                }
            }
            return coll;
        }

        public void InsertMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity)
        {
            SaveMovimientoPorComprobanteProv(td, entity, true);
        }

        public void UpdateMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity)
        {
            SaveMovimientoPorComprobanteProv(td, entity, false);
        }

        /// <summary>
        /// Shared body of Insert and Update for supplier links. Both paths send the same six core
        /// parameters, and only the insert path adds the optional voucher types and the
        /// credit-usage flag.
        /// </summary>
        private void SaveMovimientoPorComprobanteProv(
            ITransactionDescriptor td, MovimientoPorComprobanteProv entity, bool isNew)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                // isNew true selects the add procedure and false selects the update procedure.
                // Both share the parameter names set below.
                command.CommandText = isNew ? "AddMovimientoPorComprobanteProv" : "UpdateMovimientoPorComprobanteProv";
                AddParameter(command, "@IdReferencia", DbType.Int32, entity.IdReferencia);
                AddParameter(command, "@IdComprobante", DbType.Int32, entity.IdComprobante);
                AddParameter(command, "@TipoReferencia", DbType.Int32, entity.TipoReferencia);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, entity.TipoReferenciado);
                AddParameter(command, "@Monto", DbType.Decimal, entity.Monto);
                AddParameter(command, "@MontoSaldoAFavor", DbType.Decimal, entity.MontoSaldoAFavor);
                // An update therefore sends only the six core parameters. The procedure must
                // accept that reduced set.
                if (isNew)
                {
                    // Each nullable voucher type is sent only when it has a value. When it is null
                    // the parameter is omitted, not sent as DBNull.
                    if (entity.TipoCfeReferencia.HasValue)
                        AddParameter(command, "@TipoComprobanteReferencia", DbType.Int32, entity.TipoCfeReferencia);

                    if (entity.TipoCfeReferenciado.HasValue)
                        AddParameter(command, "@TipoComprobanteReferenciado", DbType.Int32, entity.TipoCfeReferenciado);

                    AddParameter(command, "@CreadoAlUtilizarSaldoAFavor", DbType.Boolean, entity.CreadoAlUtilizarSaldoAFavor);
                }
                var rowCount = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Deletes one supplier link identified by the four key fields: referencing id, referenced
        /// voucher id, and the two reference types. Monto and the other fields of the entity are
        /// ignored.
        /// </summary>
        public void DeleteMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMovimientoPorComprobanteProv";
                AddParameter(command, "@IdReferencia", DbType.Int32, entity.IdReferencia);
                AddParameter(command, "@IdComprobante", DbType.Int32, entity.IdComprobante);
                AddParameter(command, "@TipoReferencia", DbType.Int32, entity.TipoReferencia);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, entity.TipoReferenciado);
                var rowCount = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Fetches a single supplier link by the same four key fields used for deletion. It returns
        /// null when no row matches.
        /// </summary>
        public MovimientoPorComprobanteProv GetMovimientoPorComprobanteProv(ITransactionDescriptor td,
            long idRef, long idReferenciado, TipoReferencia tipoRef,
            TipoReferencia tipoReferenciado)
        {
            MovimientoPorComprobanteProv entity = null;

            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientoPorComprobanteProv";
                AddParameter(command, "@IdReferencia", DbType.Int32, idRef);
                AddParameter(command, "@IdComprobante", DbType.Int32, idReferenciado);
                AddParameter(command, "@TipoReferencia", DbType.Int32, tipoRef);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, tipoReferenciado);
                // SingleRow tells the provider only one row is wanted, and at most one row is
                // read. Any extra matching rows are not mapped.
                using (var sqlReader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (sqlReader != null && sqlReader.Read())
                    {
                        entity = MapMovimientoPorComprobanteProv(sqlReader);
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// Maps a plain link row using fixed column ordinals 0 to 5. These are both ids, the two
        /// type codes, the amount, and the credit amount. The procedures must return the columns in
        /// this order. The integer type codes are cast to TipoReferencia without a range check, so
        /// a code with no matching enum member still becomes an enum value.
        /// </summary>
        private static MovimientoPorComprobante MapMovimientoPorComprobante(IDataRecord record)
        {
            var entity = new MovimientoPorComprobante
            {
                IdReferencia = record.GetInt64(0),
                IdComprobante = record.GetInt64(1),
                TipoReferencia = (TipoReferencia)record.GetInt32(2),
                TipoReferenciado = (TipoReferencia)record.GetInt32(3),
                Monto = record.GetDecimal(4),
                MontoSaldoAFavor = record.GetDecimalOrDefault(5)
            };
            return entity;
        }

        /// <summary>
        /// Plain-link counterpart of the supplier list query. It has the same optional filter
        /// behaviour and the same null-when-empty result.
        /// </summary>
        public List<MovimientoPorComprobante> GetMovimientosPorComprobante(
            ITransactionDescriptor td, long id, int tipo, bool? referenciado = null)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<MovimientoPorComprobante> coll = null;

            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosPorComprobante";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@Tipo", DbType.Int32, tipo);
                // As in the supplier variant, a null flag omits the parameter so the procedure's
                // default applies.
                if (referenciado.HasValue)
                    AddParameter(command, "@Referenciado", DbType.Boolean, referenciado);
                using (var sqlReader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (sqlReader != null && sqlReader.Read())
                    {
                        if (coll == null) { coll = new List<MovimientoPorComprobante>(); }
                        
                        coll.Add(MapMovimientoPorComprobante(sqlReader));
                    }
                }
            }
            return coll;
        }

        public void InsertMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity)
        {
            SaveMovimientoPorComprobante(td, entity, true);
        }

        public void UpdateMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity)
        {
            SaveMovimientoPorComprobante(td, entity, false);
        }

        /// <summary>
        /// Shared insert and update body for plain links. Unlike the supplier version, it sends the
        /// same six parameters on both paths, with no insert-only fields.
        /// </summary>
        private void SaveMovimientoPorComprobante(
            ITransactionDescriptor td, MovimientoPorComprobante entity, bool isNew)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                // The flag alone chooses between the add and update procedures. The parameter list
                // does not change.
                command.CommandText = isNew ? "AddMovimientoPorComprobante" : "UpdateMovimientoPorComprobante";
                AddParameter(command, "@IdReferencia", DbType.Int32, entity.IdReferencia);
                AddParameter(command, "@IdComprobante", DbType.Int32, entity.IdComprobante);
                AddParameter(command, "@TipoReferencia", DbType.Int32, entity.TipoReferencia);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, entity.TipoReferenciado);
                AddParameter(command, "@Monto", DbType.Decimal, entity.Monto);
                AddParameter(command, "@MontoSaldoAFavor", DbType.Decimal, entity.MontoSaldoAFavor);
                var rowCount = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Removes a plain link by its four-field key. The amounts on the entity play no part.
        /// </summary>
        public void DeleteMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMovimientoPorComprobante";
                AddParameter(command, "@IdReferencia", DbType.Int32, entity.IdReferencia);
                AddParameter(command, "@IdComprobante", DbType.Int32, entity.IdComprobante);
                AddParameter(command, "@TipoReferencia", DbType.Int32, entity.TipoReferencia);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, entity.TipoReferenciado);
                var rowCount = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Single-row lookup for a plain link by the four-field key. It returns null when the
        /// procedure yields no row.
        /// </summary>
        public MovimientoPorComprobante GetMovimientoPorComprobante(ITransactionDescriptor td,
            long idRef, long idReferenciado, TipoReferencia tipoRef,
            TipoReferencia tipoReferenciado)
        {
            MovimientoPorComprobante entity = null;

            var std = ToSqlTransactionDescriptor(td);
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientoPorComprobante";
                AddParameter(command, "@IdReferencia", DbType.Int32, idRef);
                AddParameter(command, "@IdComprobante", DbType.Int32, idReferenciado);
                AddParameter(command, "@TipoReferencia", DbType.Int32, tipoRef);
                AddParameter(command, "@TipoReferenciado", DbType.Int32, tipoReferenciado);
                // Only the first row is read, so a key that matched several rows would still
                // return one entity.
                using (var sqlReader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (sqlReader != null && sqlReader.Read())
                    {
                        entity = MapMovimientoPorComprobante(sqlReader);
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// Returns a balance record for one voucher and reference type as a pair: a nullable
        /// fully-paid flag and an amount. It returns null when no row exists, which lets callers
        /// tell a missing record apart from one whose flag is unset.
        /// </summary>
        public Tuple<bool?, decimal?> GetSaldoProv(ITransactionDescriptor td, long id, TipoReferencia tipo)
        {
            var std = ToSqlTransactionDescriptor(td);
            Tuple<bool?, decimal?> tup = null;
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSaldoProv";
                AddParameter(command, "@IdReferencia", DbType.Int64, id);
                AddParameter(command, "@TipoReferencia", DbType.Int32, tipo);
                using (var sqlReader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (sqlReader != null && sqlReader.Read())
                    {
                        bool? pagadoTotal = null;
                        // Column 0 may be NULL. In that case the flag stays null instead of
                        // throwing, so a row holding NULL yields Item1 null, and a row holding 1
                        // yields true.
                        if (!sqlReader.IsDBNull(0))
                            pagadoTotal = sqlReader.GetBoolean(0);
                        // The amount comes from column 1 through GetDecimalOrDefault, which is the
                        // same helper the link mappers use for the credit amount.
                        tup = new Tuple<bool?, decimal?>(pagadoTotal, sqlReader.GetDecimalOrDefault(1));
                    }
                }
            }
            return tup;
        }

        /// <summary>
        /// Lists every balance record as (voucher id, nullable fully-paid flag, amount). When tipo
        /// is given the list is limited to that reference type.
        /// </summary>
        public List<Tuple<long, bool?, decimal?>> GetAllSaldoProv(ITransactionDescriptor td, TipoReferencia? tipo)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<Tuple<long, bool?, decimal?>> coll = null;
            using (var command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllSaldoProv";
                // A null tipo sends no parameter, so the procedure's default decides whether all
                // reference types are returned.
                if (tipo.HasValue)
                    AddParameter(command, "@TipoReferencia", DbType.Int32, tipo);
                using (var sqlReader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (sqlReader != null && sqlReader.Read())
                    {
                        // As with the other list queries, no rows means a null return, not an
                        // empty list.
                        if (coll == null) { coll = new List<Tuple<long, bool?, decimal?>>(); }

                        bool? pagadoTotal = null;
                        // Here the fully-paid flag sits in column 1, after the id in column 0, so
                        // the ordinals differ from the single-record query. A NULL flag becomes
                        // null in Item2.
                        if (!sqlReader.IsDBNull(1))
                            pagadoTotal = sqlReader.GetBoolean(1);
                        // Column 0 is read with GetInt64 and no null check, so the procedure must
                        // never return NULL there.
                        coll.Add(new Tuple<long, bool?, decimal?>(
                            sqlReader.GetInt64(0), pagadoTotal, 
                            sqlReader.GetDecimalOrDefault(2)));
                    }
                }
            }
            return coll;
        }

        /// <summary>
        /// Inserts a balance record by passing true as the insert flag to the shared saldo routine.
        /// </summary>
        public void InsertSaldoProv(ITransactionDescriptor td,
            long idComprobante, bool totalmenteSaldado, decimal montoSaldado, TipoReferencia tipo)
        {
            ExecuteSaldoCommand(td, idComprobante, totalmenteSaldado, montoSaldado, true, tipo);
        }

        /// <summary>
        /// Updates a balance record with the same arguments as the insert, passing false as the
        /// insert flag. The two methods differ only in that flag.
        /// </summary>
        public void UpdateSaldoProv(ITransactionDescriptor td,
            long idComprobante, bool totalmenteSaldado, decimal montoSaldado, TipoReferencia tipo)
        {
            ExecuteSaldoCommand(td, idComprobante, totalmenteSaldado, montoSaldado, false, tipo);
        }
    }
}
