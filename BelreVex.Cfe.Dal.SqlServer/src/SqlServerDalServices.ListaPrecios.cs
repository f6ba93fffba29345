/*
 * Reads and writes price lists and their items through stored procedures. Every command runs on
 * the connection and transaction carried by the descriptor passed in. Insert and update for each
 * entity share one save routine that picks the procedure and the direction of the Id parameter,
 * then copies the generated Id back onto the entity after an insert. The filtered list readers map
 * one page of rows, then run further queries per row to build comma-joined branch and client names
 * and the default-list flag. The list readers return null rather than an empty list when no rows
 * come back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer 
{
    public partial class SqlServerDalServices 
    {
        void SaveListaPrecios(ITransactionDescriptor td, ListaPrecios entity, bool insert)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {

                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = insert ? SqlListaPrecios.InsertSp : SqlListaPrecios.UpdateSp;

                if (insert)
                {
                    // The starting value of 0 is only a placeholder. The procedure's assigned
                    // value is read through Parameters[0] once ExecuteCommand returns.
                    AddParameterWithDirection(command, SqlListaPrecios.Id, DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    AddParameter(command, SqlListaPrecios.Id, DbType.Int32, entity.Id);
                }

                AddParameter(command, SqlListaPrecios.IdEmpresa, DbType.Int32, entity.IdEmpresa);

                AddParameter(command, SqlListaPrecios.Nombre, DbType.String, entity.Nombre);

                // An empty Descripcion is treated the same as null, so the parameter is omitted.
                if (!string.IsNullOrEmpty(entity.Descripcion))
                {
                    AddParameter(command, SqlListaPrecios.Descripcion, DbType.String, entity.Descripcion);
                }

                // BasadaEn and Tipo are added only when set. BasadaEn is passed as the nullable
                // itself, while Tipo passes its unwrapped Value.
                if (entity.BasadaEn != null) AddParameter(command, SqlListaPrecios.BasadaEn, DbType.Int32, entity.BasadaEn);

                if (entity.Tipo != null) AddParameter(command, SqlListaPrecios.Tipo, DbType.Int32, entity.Tipo.Value);

                int result = ExecuteCommand(command);

                // Writing the new key back lets later calls in the same transaction refer to this
                // list by its Id.
                if (insert) entity.Id = Convert.ToInt32(command.Parameters[0].Value);

            }

        }

        public void InsertListaPrecios(ITransactionDescriptor td, ListaPrecios entity)
        {
            SaveListaPrecios(td, entity, true);
        }

        public void UpdateListaPrecios(ITransactionDescriptor td, ListaPrecios entity)
        {
            SaveListaPrecios(td, entity, false);
        }

        /// <summary>
        /// Deletion keys only on entity.Id. The try/finally with an explicit Dispose gives the same
        /// cleanup as the using blocks in the other methods.
        /// </summary>
        public void DeleteListaPrecios(ITransactionDescriptor td, ListaPrecios entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            SqlCommand command = std.SqlConnection.CreateCommand();

            try
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = SqlListaPrecios.DeleteSp;

                AddParameter(command, SqlListaPrecios.Id, DbType.Int32, entity.Id);

                int result = ExecuteCommand(command);

            }
            finally
            {
                if (command != null) command.Dispose();
            }
        }

        /// <summary>
        /// Returns the first page of at most pageSize rows and reports the full match count through
        /// totalRows, which comes from the output parameter at index 0. When no rows are read,
        /// totalRows stays 0 and the method returns null.
        /// </summary>
        public List<ListaPrecios> GetListaPreciosWithFilterFirst(ITransactionDescriptor td, ListaPreciosFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = SqlListaPrecios.GetWithFilterFirstSp;

                // An out parameter must be assigned before the method returns normally. Setting it
                // up front gives 0 on the path where no rows are read.
                totalRows = 0;

                AddParameterWithDirection(command, SqlListaPrecios.TotalRows, DbType.Int32, ParameterDirection.Output, 0);

                AddParameter(command, SqlListaPrecios.PageSize, DbType.Int32, pageSize);

                AddParameter(command, SqlListaPrecios.IdEmpresa, DbType.Int32, filter.IdEmpresa);
                if (!string.IsNullOrEmpty(filter.Nombre)) AddParameter(command, SqlListaPrecios.Nombre, DbType.String, filter.Nombre);


                // This stays null unless at least one row is read, so callers get null instead of
                // an empty list.
                List<ListaPrecios> dataList = null;
                bool hasTotalRows = false;

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (dataList == null) dataList = new List<ListaPrecios>();

                        // Column 0 is read as an Int32 and passed to FillListaPrecios along with
                        // the reader.
                        dataList.Add(FillListaPrecios(reader, reader.GetInt32(0)));
                        hasTotalRows = true;
                    }
                }

                // Details are loaded only after the reader is disposed. LoadListaPreciosDetails
                // runs its own commands on the same connection, and a SqlConnection without
                // multiple active result sets cannot do that while a reader is still open.
                if (dataList != null)
                {
                    foreach (ListaPrecios item in dataList)
                    {
                        LoadListaPreciosDetails(item, filter.IdEmpresa, td);
                    }
                }

                // SqlCommand output parameters are filled only after the reader is closed. That is
                // why the total is read here, after the using block, and not inside the loop.
                if (hasTotalRows) totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return dataList;
            }
        }

        /// <summary>
        /// Fetches a later page by passing pageNumber to a separate procedure; no total count is
        /// returned. The procedure decides how pageNumber is numbered. Row mapping and detail
        /// loading match the first-page method, and the result is also null when no rows come back.
        /// </summary>
        public List<ListaPrecios> GetListaPreciosWithFilterPage(ITransactionDescriptor td, ListaPreciosFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = SqlListaPrecios.GetWithFilterNextSp;

                AddParameter(command, SqlListaPrecios.PageSize, DbType.Int32, pageSize);

                AddParameter(command, SqlListaPrecios.PageNumber, DbType.Int32, pageNumber);

                AddParameter(command, SqlListaPrecios.IdEmpresa, DbType.Int32, filter.IdEmpresa);
                if (!string.IsNullOrEmpty(filter.Nombre)) AddParameter(command, SqlListaPrecios.Nombre, DbType.String, filter.Nombre);


                List<ListaPrecios> dataList = null;

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (dataList == null) dataList = new List<ListaPrecios>();

                        dataList.Add(FillListaPrecios(reader, reader.GetInt32(0)));
                    }
                }

                if (dataList != null)
                {
                    foreach (ListaPrecios item in dataList)
                    {
                        LoadListaPreciosDetails(item, filter.IdEmpresa, td);
                    }
                }


                return dataList;
            }
        }

        /// <summary>
        /// Issues two more queries per list plus one GetEmpresa call, all under the same
        /// transaction, so loading a page of N lists costs about 3N extra round trips. Sucursales
        /// and Clientes are appended to, not reset, so calling this twice on the same object
        /// repeats the names.
        /// </summary>
        private void LoadListaPreciosDetails(ListaPrecios listaPrecios, int idEmpresa, ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                // The procedure is named from SqlListaPreciosSucursal, but its key parameter name
                // comes from SqlListaPrecios.Id.
                command.CommandText = SqlListaPreciosSucursal.GetSucursalesDeLaListaDePreciosFirstSp;

                AddParameter(command, SqlListaPrecios.Id, DbType.Int32, listaPrecios.Id);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        // Column 2 holds the branch name. Appending to a null string in C# treats
                        // the null as empty, so the first name needs no special case.
                        listaPrecios.Sucursales += reader.GetString(2) + ", ";
                    }

                    // Removes the trailing ", " left by the loop. For example, branches Centro and
                    // Norte build "Centro, Norte, ", which becomes "Centro, Norte". When no rows
                    // were read, the string is left as it was.
                    if (!string.IsNullOrEmpty(listaPrecios.Sucursales)) listaPrecios.Sucursales = listaPrecios.Sucursales.Substring(0, listaPrecios.Sucursales.Length - 2);
                }
            }

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlListaPreciosCliente.GetClientesDeLaListaDePreciosFirstSp;

                AddParameter(command, SqlListaPrecios.Id, DbType.Int32, listaPrecios.Id);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        // Column 6 holds the client name and is joined the same way as the
                        // branches.
                        listaPrecios.Clientes += reader.GetString(6) + ", ";
                    }

                    if (!string.IsNullOrEmpty(listaPrecios.Clientes)) listaPrecios.Clientes = listaPrecios.Clientes.Substring(0, listaPrecios.Clientes.Length - 2);
                }
            }

            Empresa emp = this.GetEmpresa(td, idEmpresa);

            // ListaPorDefecto is assigned only when the company exists and has a default list.
            // Otherwise it keeps whatever value it already had.
            if (emp != null &&  emp.IdListaPrecios != null) listaPrecios.ListaPorDefecto = listaPrecios.Id == emp.IdListaPrecios.Value;
        }

        #region ListaPreciosItem


        /// <summary>
        /// The item's Id comes from numRow, which every caller here passes as column 0. Columns 1,
        /// 2 and 5 are read unconditionally, while Precio (column 3) and TipoMoneda (column 4) keep
        /// their defaults when the column is DBNull.
        /// </summary>
        private ListaPreciosItem MapListaPreciosItem(IDataRecord rdr, int numRow)
        {
            ListaPreciosItem item = new ListaPreciosItem
            {
                Id = numRow,
                IdListaPrecios = rdr.GetInt32(1),
                IdProducto = rdr.GetInt64(2),
                PrecioModificablePorUsuario = rdr.GetBoolean(5)
            };
            
            if (!rdr.IsDBNull(3))item.Precio = rdr.GetDecimal(3);

            if (!rdr.IsDBNull(4))item.TipoMoneda = rdr.GetString(4);

            return item;
        }
        
        /// <summary>
        /// Looks up a single item by its Id using CommandBehavior.SingleRow. It returns null when
        /// no row matches. When an item is found, its Producto is always loaded.
        /// </summary>
        public ListaPreciosItem GetListaPreciosItem(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            ListaPreciosItem dataObject = null;

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlListaPreciosItem.GetSp;

                AddParameter(command, SqlListaPreciosItem.Id, DbType.Int32, id);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read()) dataObject = MapListaPreciosItem(reader, reader.GetInt32(0));
                }
                // The product is fetched only after the reader is disposed, so GetProducto can run
                // its own command on the same connection.
                if (dataObject != null) dataObject.Producto = GetProducto(td, dataObject.IdProducto, false, false);
            }

            return dataObject;
        }

        /// <summary>
        /// Finds the item for a list and product pair. The related Producto is loaded only when
        /// cargarProducto is true, which avoids an extra query by default.
        /// </summary>
        public ListaPreciosItem GetListaPreciosItem(ITransactionDescriptor td, int idListaPrecios, long idProducto, bool cargarProducto=false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            ListaPreciosItem dataObject = null;

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlListaPreciosItem.GetByListaPreciosAndProductoSp;

                AddParameter(command, SqlListaPreciosItem.IdListaPrecios, DbType.Int32, idListaPrecios);
                AddParameter(command, SqlListaPreciosItem.IdProducto, DbType.Int64, idProducto);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read()) dataObject = MapListaPreciosItem(reader, reader.GetInt32(0));
                }
                if (dataObject != null && cargarProducto) dataObject.Producto = GetProducto(td, dataObject.IdProducto, false, false);
            }

            return dataObject;
        }

        /// <summary>
        /// Follows the same pattern as SaveListaPrecios. Id is added first so the insert path can
        /// read the generated key from Parameters[0]. A null Precio and an empty TipoMoneda are
        /// left off the command, while PrecioModificablePorUsuario is always sent.
        /// </summary>
        void SaveListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity, bool insert)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = insert ? SqlListaPreciosItem.InsertSp : SqlListaPreciosItem.UpdateSp;

                if (insert)
                {
                    AddParameterWithDirection(command, SqlListaPreciosItem.Id, DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    AddParameter(command, SqlListaPreciosItem.Id, DbType.Int32, entity.Id);
                }

                AddParameter(command, SqlListaPreciosItem.IdListaPrecios, DbType.Int32, entity.IdListaPrecios);

                AddParameter(command, SqlListaPreciosItem.IdProducto, DbType.Int32, entity.IdProducto);

                if (entity.Precio != null) AddParameter(command, SqlListaPreciosItem.Precio, DbType.Decimal, entity.Precio);
 
                if (!string.IsNullOrEmpty(entity.TipoMoneda)) AddParameter(command, SqlListaPreciosItem.TipoMoneda, DbType.String, entity.TipoMoneda);

                AddParameter(command, SqlListaPreciosItem.PrecioModificablePorUsuario, DbType.Boolean, entity.PrecioModificablePorUsuario);


                int result = ExecuteCommand(command);

                // Copies the key assigned by the insert procedure back onto the entity.
                if (insert) entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        public void InsertListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity)
        {
            SaveListaPreciosItem(td, entity, true);
        }

        public void UpdateListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity)
        {
            SaveListaPreciosItem(td, entity, false);
        }

        /// <summary>
        /// Deletion uses only the item's Id.
        /// </summary>
        public void DeleteListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;

                command.CommandText = SqlListaPreciosItem.DeleteSp;

                AddParameter(command, SqlListaPreciosItem.Id, DbType.Int32, entity.Id);

                int result = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The product id is bound as Int64 under the SqlListaPreciosItem.Id parameter name. The
        /// method returns null when no items match, and it does not load Producto for the items it
        /// returns.
        /// </summary>
        public List<ListaPreciosItem> GetListaPreciosItemByIdProducto(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;

                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlListaPreciosItem.GetByProductoSp;

                AddParameter(command, SqlListaPreciosItem.Id, DbType.Int64, id);

                List<ListaPreciosItem> dataList = null;

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (dataList == null) dataList = new List<ListaPreciosItem>();
                        dataList.Add(MapListaPreciosItem(reader, reader.GetInt32(0)));
                    }
                }

                return dataList;
            }
        }

        #endregion
    }
}
