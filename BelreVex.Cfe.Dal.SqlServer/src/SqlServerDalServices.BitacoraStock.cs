/*
 * Reads and writes SQL Server data for the price-list log, the stock log, stock balances, a
 * stock-log Excel export and email templates. Each public method turns the transaction descriptor
 * into a connection and transaction, builds a stored-procedure command enlisted in that
 * transaction, adds parameters through the AddParameter helpers, and runs it through
 * ExecuteReader, ExecuteCommand or a DataTable fill helper. Rows are turned into entities by the
 * private Map methods, which read columns by position, so they depend on the column order each
 * procedure returns. The inserts and the first-page query register their output parameter before
 * any other, so it sits at index 0 of cmd.Parameters. Nothing here commits or rolls back; the
 * caller owns the transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Returns one page of price-list log entries for a list and date range, or null rather
        /// than an empty list when the page has no rows.
        /// </summary>
        public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterPage(ITransactionDescriptor td, BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            List<BitacoraListaPrecios> lst = null;

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetBitacoraListaPreciosFiltroFechaPage";

                var auxParam_IdListaPrecios = AddParameter(cmd, "IdListaPrecios", DbType.Int32, filter.IdListaPrecios);
                // Both bounds are cut to whole days: the start drops its time of day, and the end
                // becomes the following midnight. An end of day 5 at 15:30 is sent as day 6 at
                // 00:00, so every entry of day 5 falls inside the range.
                var auxParam_FechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Year, filter.FechaDesde.Month, filter.FechaDesde.Day));
                var auxParam_FechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, new DateTime(filter.FechaHasta.Year, filter.FechaHasta.Month, filter.FechaHasta.Day).AddDays(1));

                var auxParam_PageNumber = AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);
                var auxParam_PageSize = AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                // With no item id, the parameter is left off the command entirely rather than sent
                // as DBNull.
                if (filter.IdListaPreciosItem != null)
                    AddParameter(cmd, "IdListaPreciosItem", DbType.Int32, filter.IdListaPreciosItem.Value);


                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // A null reader is tolerated and simply yields no rows, leaving lst null.
                    while (reader != null && reader.Read())
                    {
                        // The list is created only on the first row, which is why an empty result
                        // comes back as null; callers must check for null.
                        if (lst == null)
                            lst = new List<BitacoraListaPrecios>();

                        lst.Add(MapBitacoraListaPrecios(reader));
                    }
                }

            }

            return lst;
        }

        /// <summary>
        /// Inserts a price-list log entry, writes the identity produced by the procedure back into
        /// entidad.Id and returns it.
        /// </summary>
        public long InsertBitacoraListaPrecios(ITransactionDescriptor td, Common.Entities.BitacoraListaPrecios entidad)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "InsertBitacoraListaPrecios";

                // Registered first so it is cmd.Parameters[0], the index read after execution.
                var pIdOutput = AddParameterWithDirection(cmd, "pOutput", DbType.Int64, ParameterDirection.Output, 0);
                var auxParam_IdListaPrecios = AddParameter(cmd, "IdListaPrecios", DbType.Int64, entidad.IdListaPrecios);
                // The item id is sent only when the entry refers to a single item.
                if (entidad.IdListaPreciosItem != null)
                {
                    AddParameter(cmd, "IdListaPreciosItem", DbType.Int64, entidad.IdListaPreciosItem);
                }
                var auxParam_FechaEntrada = AddParameter(cmd, "FechaEntrada", DbType.DateTime, entidad.FechaEntrada);
                var auxParam_Usuario = AddParameter(cmd, "Usuario", DbType.String, entidad.Usuario);
                var auxParam_Comentario = AddParameter(cmd, "Comentario", DbType.String, entidad.Comentario);

                int c = ExecuteCommand(cmd);
                // Convert.ToInt64 throws InvalidCastException if the output parameter comes back
                // as DBNull.
                entidad.Id = Convert.ToInt64(cmd.Parameters[0].Value);

                return entidad.Id;
            }
        }

        /// <summary>
        /// Stores a stock balance for a product, branch and date; it returns nothing and the
        /// affected-row count is not checked.
        /// </summary>
        public void InsertarBalanceStock(ITransactionDescriptor td, long idProducto, int idSucursal, DateTime fecha, decimal stock)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "InsertarBalanceStock";

                var auxParam_IdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, idProducto);
                var auxParam_IdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, idSucursal);
                var auxParam_Fecha = AddParameter(cmd, "Fecha", DbType.DateTime, fecha);
                var auxParam_Stock = AddParameter(cmd, "Stock", DbType.Decimal, stock);

                int c = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Inserts a stock log entry and returns its new id, which is also stored in entidad.Id,
        /// read from the output parameter at index 0 as in the price-list insert.
        /// </summary>
        public long InsertBitacoraStock(ITransactionDescriptor td, Common.Entities.BitacoraStock entidad)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "InsertBitacoraStock";

                var pIdOutput = AddParameterWithDirection(cmd, "pOutput", DbType.Int64, ParameterDirection.Output, 0);
                var auxParam_IdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, entidad.IdProducto);
                var auxParam_IdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, entidad.IdSucursal);
                var auxParam_StockIngresado = AddParameter(cmd, "StockIngresado", DbType.Decimal, entidad.StockIngresado);
                var auxParam_Usuario = AddParameter(cmd, "Usuario", DbType.String, entidad.Usuario);
                var auxParam_FechaEntrada = AddParameter(cmd, "FechaEntrada", DbType.DateTime, entidad.FechaEntrada);
                var auxParam_FechaValoracion = AddParameter(cmd, "FechaValoracion", DbType.DateTime, entidad.FechaEntrada);
                // Supplier and unit cost are optional: each parameter is added only when the
                // nullable property has a value.
                if (entidad.IdProveedor != null)
                {
                    var auxParam_IdProveedor = AddParameter(cmd, "IdProveedor", DbType.Int64, entidad.IdProveedor.Value);
                }
                if (entidad.CostoUnitario != null)
                {
                    var auxParam_CostoUnitario = AddParameter(cmd, "CostoUnitario", DbType.Decimal, entidad.CostoUnitario.Value);
                }
                var auxParam_Comentario = AddParameter(cmd, "Comentario", DbType.String, entidad.Comentario);


                int c = ExecuteCommand(cmd);
                entidad.Id = Convert.ToInt64(cmd.Parameters[0].Value);

                return entidad.Id;
            }
        }

        /// <summary>
        /// Builds a stock log entry from the current reader row by ordinal. Columns 0 to 7 are read
        /// with the plain typed getters, so a NULL in any of them throws; columns 8 to 10 go
        /// through the OrDefault helpers.
        /// </summary>
        private BitacoraStock MapBitacoraStock(SqlDataReader row)
        {
            BitacoraStock c = new BitacoraStock
            {
                Id = row.GetInt64(0),
                IdProducto = row.GetInt64(1),
                IdSucursal = row.GetInt32(2),
                FechaEntrada = row.GetDateTime(3),
                FechaValoracion = row.GetDateTime(4),
                Comentario = row.GetString(5),
                Usuario = row.GetString(6),
                StockIngresado = row.GetDecimal(7),
                IdProveedor = row.GetInt32OrDefault(8),
                CostoUnitario = row.GetDecimalOrDefault(9),
                NombreProveedor = row.GetStringOrDefault(10),
            };
            return c;
        }

        /// <summary>
        /// Returns the first page of stock log entries for a product, branch and valuation-date
        /// range, and reports the total number of matching rows through totalRows.
        /// </summary>
        public List<BitacoraStock> GetBitacoraStockWithFilterFirst(ITransactionDescriptor td, BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            List<BitacoraStock> lst = null;

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetBitacoraStockWithFilterFirst";

                // Int32 output parameter at index 0 that carries the total row count back from the
                // procedure.
                var pIdOutput = AddParameterWithDirection(cmd, "pOutput", DbType.Int32, ParameterDirection.Output, 0);
                var auxParam_PageSize = AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                var auxParam_IdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, filter.IdProducto);
                var auxParam_IdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal);
                // Same whole-day range as the price-list query: the start drops its time of day
                // and the end moves to the next midnight, so the whole last day is included.
                var auxParam_FechaValoracionDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, new DateTime(filter.FechaValoracionDesde.Year, filter.FechaValoracionDesde.Month, filter.FechaValoracionDesde.Day));
                var auxParam_FechaValoracionHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, new DateTime(filter.FechaValoracionHasta.Year, filter.FechaValoracionHasta.Month, filter.FechaValoracionHasta.Day).AddDays(1));

                // Records whether any row was read; it decides below whether the count output is
                // read at all.
                bool tr = false;
                totalRows = 0;

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lst == null)
                            lst = new List<BitacoraStock>();

                        lst.Add(MapBitacoraStock(reader));
                        tr = true;
                    }
                }

                // SqlClient fills output parameters only after the reader is closed, so the count
                // is read here, outside the reader's using block. With no rows it is never read
                // and totalRows stays 0.
                if (tr)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
            }



            return lst;
        }

        /// <summary>
        /// Returns a later page of the same query without recounting, so callers keep the total
        /// from GetBitacoraStockWithFilterFirst. Returns null when the page is empty.
        /// </summary>
        public List<BitacoraStock> GetBitacoraStockWithFilterPage(ITransactionDescriptor td, BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber)
        {
            var transaction = ToSqlTransactionDescriptor(td);
            List<BitacoraStock> lst = null;

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetBitacoraStockWithFilterPage";

                var auxParam_PageSize = AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                var auxParam_PageNumber = AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);
                var auxParam_IdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, filter.IdProducto);
                var auxParam_IdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal);
                // Same day-range rule as the first-page query: start truncated to midnight, end
                // moved to the next midnight and exclusive.
                var auxParam_FechaValoracionDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, new DateTime(filter.FechaValoracionDesde.Year, filter.FechaValoracionDesde.Month, filter.FechaValoracionDesde.Day));
                var auxParam_FechaValoracionHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, new DateTime(filter.FechaValoracionHasta.Year, filter.FechaValoracionHasta.Month, filter.FechaValoracionHasta.Day).AddDays(1));

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lst == null)
                            lst = new List<BitacoraStock>();

                        lst.Add(MapBitacoraStock(reader));
                    }
                }
            }
            return lst;
        }

        #region Balance Stock

        /// <summary>
        /// Looks up the latest stock balance for a product and branch relative to fecha. It returns
        /// the stock and sets the balance's date through the out parameter, or returns null with a
        /// null date when no balance row exists.
        /// </summary>
        public decimal? GetUltimoBalanceStock(ITransactionDescriptor td, long idProducto, int idSucursal, DateTime fecha, out DateTime? fechaUltimoBalanceStock)
        {
            var transaction = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetUltimoBalanceStock";

                var auxParam_Fecha = AddParameter(cmd, "Fecha", DbType.DateTime, fecha);
                var auxParam_IdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, idProducto);
                var auxParam_IdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, idSucursal);

                // SingleRow: only the first row the procedure returns is used.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                    {
                        // Column 1 holds the balance date and column 0 the stock amount; the out
                        // value is set before returning on both paths.
                        fechaUltimoBalanceStock = reader.GetDateTime(1);
                        return reader.GetDecimal(0);
                    }

                    fechaUltimoBalanceStock = null;
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the export command and fills a DataTable from it; the helper also yields
        /// totalRows.
        /// </summary>
        public DataTable ExportarBitacoraStockExcel(ITransactionDescriptor td, BitacoraStockFilterByFechaValoracion filter, string columns, out int totalRows)
        {
            var transaction = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                // Sets the procedure name, command type and all parameters; the same name is
                // passed to the fill helper as well.
                AddBitacoraStockFilterParameters(cmd, filter, columns);
                return FillDataTableWithPagingWithCount(cmd, out totalRows, "ExportarBitacoraStockExcel");
            }
        }

        /// <summary>
        /// Adds the export parameters. Unlike the list queries, the dates are sent unchanged, so
        /// any time of day in the filter reaches the procedure as it is.
        /// </summary>
        private void AddBitacoraStockFilterParameters(SqlCommand cmd, BitacoraStockFilterByFechaValoracion filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "ExportarBitacoraStockExcel";

            // Registered first, matching the index-0 output layout used by the other
            // count-returning queries.
            var pOutput = AddParameterWithDirection(cmd, "pOutput", DbType.Int32, ParameterDirection.Output, 0);
            var pIdProducto = AddParameter(cmd, "IdProducto", DbType.Int64, filter.IdProducto);
            var pIdSucursal = AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal);
            var pFechaValoracionDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, filter.FechaValoracionDesde);
            var pFechaValoracionHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, filter.FechaValoracionHasta);
            // The columns string is passed through as given.
            var pColumns = AddParameter(cmd, "Columns", DbType.String, columns);
        }

        /// <summary>
        /// Reads one email template by id and returns null when no row matches.
        /// </summary>
        public PlantillaCorreo GetPlantillaCorreo(ITransactionDescriptor td, int id)
        {
            var transaction = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = transaction.SqlConnection.CreateCommand())
            {
                cmd.Transaction = transaction.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetPlantillaCorreo";

                // The id travels as an input value in a parameter named pOutput.
                var pParam = AddParameter(cmd, "pOutput", DbType.Int32, id);

                // SingleRow: at most one template is read, even if the procedure returns more.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    PlantillaCorreo p = null;
                    if (reader != null && reader.Read())
                        p = MapPlantillaCorreo(reader);

                    return p;
                }
            }
        }

        /// <summary>
        /// Builds an email template from the current row by ordinal. Columns 0 to 3 and 8 use plain
        /// getters, so NULLs there throw. The enum cast on column 8 does not validate, so an
        /// undefined number passes through as an unnamed TipoPlantillaCorreo value.
        /// </summary>
        private PlantillaCorreo MapPlantillaCorreo(SqlDataReader row)
        {
            var p = new PlantillaCorreo
            {
                Id = row.GetInt32(0),
                IdEmpresa = row.GetInt32(1),
                Nombre = row.GetString(2),
                Asunto = row.GetString(3),
                AdjuntarXml = row.GetBooleanDefault(4),
                AdjuntarPdf = row.GetBooleanDefault(5),
                Parametros = row.GetStringOrDefault(6),
                Cuerpo = row.GetStringOrDefault(7),
                Tipo = (TipoPlantillaCorreo)row.GetInt32(8),
                AdjuntarExcel = row.GetBooleanDefault(9),
            };

            return p;
        }
    }
}
