#region Using Directives
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal.SqlServer;
#endregion

namespace BelreVex.Cfe.Dal.SqlServer
{
	/// <summary>
	/// The data services class for SQL Server.
	/// </summary>
	public partial class SqlServerDalServices:IDalServices
	{
		#region Retrieve
		/// <summary>
		/// Retrieves a entity list that match the filter with Paging.
		/// Executes the procedure              ListaPreciosItem_GetListaPreciosItemWithFilterFirst .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="pageSize">Size of pages.</param>
		/// <param name="totalRows">The total number of entities.</param>
		/// <returns>A <see cref="System.Collections.Generic.List<ListaPreciosItem>"/> instance.</returns>
		public List<ListaPreciosItem> GetListaPreciosItemWithFilterFirst(ITransactionDescriptor td, ListaPreciosItemFilter filter, int pageSize, out int totalRows)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			// Every command runs on the caller's connection and transaction; committing or rolling
			// back is left to the caller.
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "ListaPreciosItem_GetListaPreciosItemWithFilterFirst";
				totalRows = 0;
				// @count is added first on purpose; the code below reads it by position 0, not by
				// name.
				AddParameterWithDirection(sqlCommand, "@count", DbType.Int32, ParameterDirection.Output, 0);
				AddParameter(sqlCommand, "@pageSize", DbType.Int32, pageSize);
				AddParameter(sqlCommand, "@idListaPrecios", DbType.Int32, filter.IdListaPrecios);
				// Optional filters are left out entirely when they have no value, so the procedure
				// applies its own default for them. An empty name or code counts the same as null.
				if ((filter.FamiliaProductos != null))
				{
					AddParameter(sqlCommand, "@familiaProductos", DbType.Int32, filter.FamiliaProductos.Value);
				}
				if ((String.IsNullOrEmpty(filter.NombreProducto) == false))
				{
					AddParameter(sqlCommand, "@nombreProducto", DbType.String, filter.NombreProducto);
				}
				if ((String.IsNullOrEmpty(filter.CodigoProducto) == false))
				{
					AddParameter(sqlCommand, "@codigoProducto", DbType.String, filter.CodigoProducto);
				}
				if ((filter.ConPrecioAsignado != null))
				{
					AddParameter(sqlCommand, "@conPrecioAsignado", DbType.Boolean, filter.ConPrecioAsignado.Value);
				}
				// The company filter is always sent, even when a value such as 0 is given.
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, filter.IdEmpresa);
				// The list stays null when the procedure returns no rows, so callers get null
				// rather than an empty list. The same holds for every list method here.
				List<ListaPreciosItem> list = null;
				bool rowsAffected = false;
				using (SqlDataReader reader = ExecuteReader(sqlCommand))
				{
					while (((reader != null) 
								&& reader.Read()))
					{
						if ((list == null))
						{
							list = new List<ListaPreciosItem>();
						}
						ListaPreciosItem listaPreciosItem = MapListaPreciosItem(reader, reader.GetInt32(0));
						// The default price is taken from the last column of each row, not by
						// name. Adding a trailing column to the procedure's result set would
						// change which value lands here.
						listaPreciosItem.PrecioDefecto = reader.GetDecimalOrDefault(reader.FieldCount - 1);

						list.Add(listaPreciosItem);
						rowsAffected = true;
					}
				}

				if (list != null && list.Count > 0)
				{
					foreach (var item in list)
					{
						// Products are loaded one by one only after the reader is closed, because
						// the connection cannot run a second command while a reader is open on it.
						// Each item costs one extra call, so a page of 50 items makes 50 more
						// round trips.
						item.Producto = GetProducto(td, item.IdProducto, false, false);
					}
				}

				if (rowsAffected)
				{
					// The output @count is only read after at least one row was read and the
					// reader was disposed; SQL Server fills output parameters only once the result
					// set is consumed. With no rows totalRows stays 0. Parameters[0] is @count
					// only because it is added first, so keep it first.
					totalRows = System.Convert.ToInt32(sqlCommand.Parameters[0].Value);
				}
				return list;
			}
		}
		/// <summary>
		/// Retrieves a specified page of entity list that match a filter.
		/// Executes the procedure              ListaPreciosItem_GetListaPreciosItemWithFilterPage .
		/// </summary> 
		/// <remarks> The paging is done on the database server</remarks>
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="pageSize">Size of pages.</param>
		/// <param name="pageNumber">Number of page to retrieve starting from 1</param>
		/// <returns>A <see cref="System.Collections.Generic.List<ListaPreciosItem>"/> instance.</returns>
		public List<ListaPreciosItem> GetListaPreciosItemWithFilterPage(ITransactionDescriptor td, ListaPreciosItemFilter filter, int pageSize, int pageNumber)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "ListaPreciosItem_GetListaPreciosItemWithFilterPage";
				AddParameter(sqlCommand, "@pageSize", DbType.Int32, pageSize);
				AddParameter(sqlCommand, "@pageNumber", DbType.Int32, pageNumber);
				AddParameter(sqlCommand, "@idListaPrecios", DbType.Int32, filter.IdListaPrecios);
				if ((filter.FamiliaProductos != null))
				{
					AddParameter(sqlCommand, "@familiaProductos", DbType.Int32, filter.FamiliaProductos.Value);
				}
				if ((String.IsNullOrEmpty(filter.NombreProducto) == false))
				{
					AddParameter(sqlCommand, "@nombreProducto", DbType.String, filter.NombreProducto);
				}
				if ((String.IsNullOrEmpty(filter.CodigoProducto) == false))
				{
					AddParameter(sqlCommand, "@codigoProducto", DbType.String, filter.CodigoProducto);
				}
				if ((filter.ConPrecioAsignado != null))
				{
					AddParameter(sqlCommand, "@conPrecioAsignado", DbType.Boolean, filter.ConPrecioAsignado.Value);
				}
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, filter.IdEmpresa);
				List<ListaPreciosItem> list = null;
				using (SqlDataReader reader = ExecuteReader(sqlCommand))
				{
					while (((reader != null) 
								&& reader.Read()))
					{
						if ((list == null))
						{
							list = new List<ListaPreciosItem>();
						}
						ListaPreciosItem listaPreciosItem = MapListaPreciosItem(reader, reader.GetInt32(0));
						// Unlike the first-page query, the default price here is the
						// second-to-last column, so this procedure's result set has one more
						// trailing column. Keep the offset in step with the procedure.
						listaPreciosItem.PrecioDefecto = reader.GetDecimalOrDefault(reader.FieldCount - 2);

						list.Add(listaPreciosItem);
					}
				}

				if (list != null && list.Count > 0)
				{
					foreach (var item in list)
					{
						item.Producto = GetProducto(td, item.IdProducto, false, false);
					}
				}

				return list;
			}
		}
		/// <summary>
		/// ExportarListaPreciosItemExcel .
		/// Executes the procedure              ListaPreciosItem_ExportarListaPreciosItemExcel .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="totalRows">totalRows</param>
		/// <returns>A <see cref="System.Data.DataTable"/> instance.</returns>
		public DataTable ExportarListaPreciosItemExcel(ITransactionDescriptor td, ListaPreciosItemFilter filter, out int totalRows)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "ListaPreciosItem_ExportarListaPreciosItemExcel";
				// The export sends no @idEmpresa and no page size, so every matching row is
				// returned at once. ExecuteDatatable fills totalRows.
				AddParameterWithDirection(sqlCommand, "@count", DbType.Int32, ParameterDirection.Output, 0);
				AddParameter(sqlCommand, "@idListaPrecios", DbType.Int32, filter.IdListaPrecios);
				if ((filter.FamiliaProductos != null))
				{
					AddParameter(sqlCommand, "@familiaProductos", DbType.Int32, filter.FamiliaProductos.Value);
				}
				if ((String.IsNullOrEmpty(filter.NombreProducto) == false))
				{
					AddParameter(sqlCommand, "@nombreProducto", DbType.String, filter.NombreProducto);
				}
				if ((String.IsNullOrEmpty(filter.CodigoProducto) == false))
				{
					AddParameter(sqlCommand, "@codigoProducto", DbType.String, filter.CodigoProducto);
				}
				if ((filter.ConPrecioAsignado != null))
				{
					AddParameter(sqlCommand, "@conPrecioAsignado", DbType.Boolean, filter.ConPrecioAsignado.Value);
				} 
				return ExecuteDatatable(sqlCommand, out totalRows, "ListaPreciosItem");
			}
		} 
		private static BelreVex.Cfe.Common.Entities.FamiliaProductos MapFamiliaProductos(IDataRecord record, int id)
		{
			BelreVex.Cfe.Common.Entities.FamiliaProductos entity = new BelreVex.Cfe.Common.Entities.FamiliaProductos();
			entity.Id = id;
			entity.IdEmpresa = record.GetInt32(1);
			if ((record.IsDBNull(2) == false))
			{
				entity.IdFamilia = record.GetInt32(2);
			}
			entity.Nombre = record.GetString(3);
			if ((record.IsDBNull(4) == false))
			{
				entity.Descripcion = record.GetString(4);
			} 
			// The sixth column is optional: some procedures return only five columns, and Hijos
			// stays unset then. Columns 0 to 4 must always come in this order.
			if ((record.FieldCount > 5 && !record.IsDBNull(5)))
			{
				entity.Hijos = record.GetString(5);
			} 
			
			return entity;
		} 
		/// <summary>
		/// Retrieves a entity by its Id.
		/// Executes the procedure              FamiliaProductos_GetFamiliaProductos .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="id">The entity Id.</param>
		/// <returns>A <see cref="BelreVex.Cfe.Common.Entities.FamiliaProductos"/> instance.</returns>
		public BelreVex.Cfe.Common.Entities.FamiliaProductos GetFamiliaProductos(ITransactionDescriptor td, int id)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			BelreVex.Cfe.Common.Entities.FamiliaProductos item = null;
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "FamiliaProductos_GetFamiliaProductos";
				AddParameter(sqlCommand, "@id", DbType.Int32, id);
				// SingleRow only hints at one row; if the procedure returns more, only the first
				// is mapped. When nothing is found, null is returned.
				using (SqlDataReader reader = ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
				{
					if (((reader != null) 
								&& reader.Read()))
					{
						item = MapFamiliaProductos(reader, reader.GetInt32(0));
					}
				}
			}
			return item;
		} 
		/// <summary>
		/// Retrieves a entity list that match the filter with Paging.
		/// Executes the procedure              FamiliaProductos_GetFamiliaProductosWithFilterFirst .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="pageSize">Size of pages.</param>
		/// <param name="totalRows">The total number of entities.</param>
		/// <returns>A <see cref="System.Collections.Generic.List<FamiliaProductos>"/> instance.</returns>
		public List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterFirst(ITransactionDescriptor td, FamiliaProductosFilter filter, int pageSize, out int totalRows)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "FamiliaProductos_GetFamiliaProductosWithFilterFirst";
				totalRows = 0;
				// Same layout as the price-list version: @count must stay at index 0 for the read
				// below.
				AddParameterWithDirection(sqlCommand, "@count", DbType.Int32, ParameterDirection.Output, 0);
				AddParameter(sqlCommand, "@pageSize", DbType.Int32, pageSize);
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, filter.IdEmpresa);
				if ((String.IsNullOrEmpty(filter.Nombre) == false))
				{
					AddParameter(sqlCommand, "@nombre", DbType.String, filter.Nombre);
				}
				List<BelreVex.Cfe.Common.Entities.FamiliaProductos> list = null;
				bool rowsAffected = false;
				using (SqlDataReader reader = ExecuteReader(sqlCommand))
				{
					while (((reader != null) 
								&& reader.Read()))
					{
						if ((list == null))
						{
							list = new List<BelreVex.Cfe.Common.Entities.FamiliaProductos>();
						}
						list.Add(MapFamiliaProductos(reader, reader.GetInt32(0)));
						rowsAffected = true;
					}
				}
				// totalRows is taken from @count only when rows came back, after the reader is
				// disposed; otherwise it stays 0.
				if (rowsAffected)
				{
					totalRows = System.Convert.ToInt32(sqlCommand.Parameters[0].Value);
				}
				return list;
			}
		}
		/// <summary>
		/// Retrieves a specified page of entity list that match a filter.
		/// Executes the procedure              FamiliaProductos_GetFamiliaProductosWithFilterPage .
		/// </summary> 
		/// <remarks> The paging is done on the database server</remarks>
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="pageSize">Size of pages.</param>
		/// <param name="pageNumber">Number of page to retrieve starting from 1</param>
		/// <returns>A <see cref="System.Collections.Generic.List<FamiliaProductos>"/> instance.</returns>
		public List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterPage(ITransactionDescriptor td, FamiliaProductosFilter filter, int pageSize, int pageNumber)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "FamiliaProductos_GetFamiliaProductosWithFilterPage";
				AddParameter(sqlCommand, "@pageSize", DbType.Int32, pageSize);
				AddParameter(sqlCommand, "@pageNumber", DbType.Int32, pageNumber);
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, filter.IdEmpresa);
				if ((String.IsNullOrEmpty(filter.Nombre) == false))
				{
					AddParameter(sqlCommand, "@nombre", DbType.String, filter.Nombre);
				}
				// Here the list is built and returned inside the reader's using block, which still
				// disposes the reader on return.
				using (SqlDataReader reader = ExecuteReader(sqlCommand))
				{
					List<BelreVex.Cfe.Common.Entities.FamiliaProductos> list = null;
					while (((reader != null) 
								&& reader.Read()))
					{
						if ((list == null))
						{
							list = new List<BelreVex.Cfe.Common.Entities.FamiliaProductos>();
						}
						list.Add(MapFamiliaProductos(reader, reader.GetInt32(0)));
					}
					return list;
				}
			}
		}
		/// <summary>
		/// Retrieves a entity list.
		/// Executes the procedure              FamiliaProductos_GetFamiliaProductosPorEmpresa .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="idEmpresa">The idEmpresa value.</param>
		/// <returns>A <see cref="System.Collections.Generic.List<FamiliaProductos>"/> instance.</returns>
		public List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosPorEmpresa(ITransactionDescriptor td, int idEmpresa)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "FamiliaProductos_GetFamiliaProductosPorEmpresa";
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, idEmpresa);
				List<BelreVex.Cfe.Common.Entities.FamiliaProductos> list = null;
				using (SqlDataReader reader = ExecuteReader(sqlCommand))
				{
					while (((reader != null) 
								&& reader.Read()))
					{
						if ((list == null))
						{
							list = new List<BelreVex.Cfe.Common.Entities.FamiliaProductos>();
						}
						list.Add(MapFamiliaProductos(reader, reader.GetInt32(0)));
					}
				}
				return list;
			}
		} 
		/// <summary>
		/// Read all columns of "StockProductoSucursal" table and
		/// transform its data into an instance of the class <cref see="StockProductoSucursal"/>.
		/// </summary> 
		private static BelreVex.Cfe.Common.Entities.StockProductoSucursal MapStockProductoSucursal(IDataRecord record, int id)
		{
			BelreVex.Cfe.Common.Entities.StockProductoSucursal entity = new BelreVex.Cfe.Common.Entities.StockProductoSucursal();
			entity.Id = id;
			// The product id is read as a 64-bit value while the branch id and record id are
			// 32-bit, so the column types in the procedure's result must match these getters.
			entity.IdProducto = record.GetInt64(1);
			entity.IdSucursal = record.GetInt32(2);
			entity.Stock = record.GetDecimal(3); 
			
			return entity;
		} 
		public BelreVex.Cfe.Common.Entities.StockProductoSucursal GetStockProductoSucursal(ITransactionDescriptor td, int id)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			BelreVex.Cfe.Common.Entities.StockProductoSucursal item = null;
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "StockProductoSucursal_GetStockProductoSucursal";
				AddParameter(sqlCommand, "@id", DbType.Int32, id);
				// Returns null when no stock record has this id.
				using (SqlDataReader reader = ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
				{
					if (((reader != null) 
								&& reader.Read()))
					{
						item = MapStockProductoSucursal(reader, reader.GetInt32(0));
					}
				}
			}
			return item;
		} 
		#endregion
		#region Modify
		/// <summary>
		/// Inserts or updates an instance of <c>FamiliaProductos</c> in the database.
		/// Executes the procedure              FamiliaProductos_InsertFamiliaProductos or FamiliaProductos_UpdateFamiliaProductos .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="entity"><c>FamiliaProductos</c> instance to save.</param>
		/// <param name="insert">True to insert, false to update.</param>
		private void SaveFamiliaProductos(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.FamiliaProductos entity, bool insert)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				if (insert)
				{
					sqlCommand.CommandText = "FamiliaProductos_InsertFamiliaProductos";
				}
				else
				{
					sqlCommand.CommandText = "FamiliaProductos_UpdateFamiliaProductos";
				}
				// Insert sends @id as output only and ignores entity.Id; update sends the current
				// entity.Id as input.
				if (insert)
				{
					AddParameterWithDirection(sqlCommand, "@id", DbType.Int32, ParameterDirection.Output, 0);
				}
				else
				{
					AddParameter(sqlCommand, "@id", DbType.Int32, entity.Id);
				}
				AddParameter(sqlCommand, "@idEmpresa", DbType.Int32, entity.IdEmpresa);
				AddParameter(sqlCommand, "@nombre", DbType.String, entity.Nombre);
				// When IdFamilia is null the parameter is left out, so a family is saved with no
				// parent. An empty description is also left out instead of being saved as empty
				// text.
				if ((entity.IdFamilia != null))
				{
					AddParameter(sqlCommand, "@idFamilia", DbType.Int32, entity.IdFamilia.Value);
				}
				if ((String.IsNullOrEmpty(entity.Descripcion) == false))
				{
					AddParameter(sqlCommand, "@descripcion", DbType.String, entity.Descripcion);
				}  
				ExecuteCommand(sqlCommand);
				if (insert)
				{
					// The new id comes from the @id output parameter, which is Parameters[0] only
					// on insert because it is added before any other parameter. It is read after
					// ExecuteCommand has finished.
					entity.Id = System.Convert.ToInt32(sqlCommand.Parameters[0].Value);
				}
			}
		}

		/// <summary>
		/// Save a new instance of <c>FamiliaProductos</c> into database.
		/// Executes the procedure              FamiliaProductos_InsertFamiliaProductos .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="entity"><c>FamiliaProductos</c> instance to save.</param>
		public void InsertFamiliaProductos(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
		{
			SaveFamiliaProductos(td, entity, true);
		}
		/// <summary>
		/// Updates an existing instance of <c>FamiliaProductos</c> in the database.
		/// Executes the procedure              FamiliaProductos_UpdateFamiliaProductos .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="entity"><c>FamiliaProductos</c> instance to save.</param>
		public void UpdateFamiliaProductos(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
		{
			SaveFamiliaProductos(td, entity, false);
		}
		/// <summary>
		/// Deletes a entity.
		/// Executes the procedure              FamiliaProductos_DeleteFamiliaProductos .
		/// </summary> 
		/// <param name="td">The transaction descriptor.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="asignarProductosAlPadre">The asignarProductosAlPadre value.</param>

		public void DeleteFamiliaProductos(ITransactionDescriptor td, BelreVex.Cfe.Common.Entities.FamiliaProductos entity, bool asignarProductosAlPadre)
		{
			SqlTransactionDescriptor sqlTd = (ToSqlTransactionDescriptor(td));
			using (SqlCommand sqlCommand = ((SqlCommand)(sqlTd.SqlConnection.CreateCommand())))
			{
				sqlCommand.Transaction = sqlTd.SqlTransaction;
				sqlCommand.CommandType = CommandType.StoredProcedure;
				sqlCommand.CommandText = "FamiliaProductos_DeleteFamiliaProductos";
				AddParameter(sqlCommand, "@id", DbType.Int32, entity.Id);
				// The flag is passed straight to the procedure, which decides what happens to the
				// family's products. The affected row count is not checked, so deleting an id that
				// does not exist raises no error here.
				AddParameter(sqlCommand, "@asignarProductosAlPadre", DbType.Boolean, asignarProductosAlPadre);
				int rowsAffected = ExecuteCommand(sqlCommand);
			}
		} 
		#endregion
	}
}
