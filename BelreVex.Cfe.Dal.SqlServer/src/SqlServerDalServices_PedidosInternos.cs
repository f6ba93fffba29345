/*
 * Reads and writes per-branch product stock, units of measure and debtor comments in SQL Server,
 * and seeds a new company's default payment methods and email templates. Each data method converts
 * the transaction descriptor, builds a stored-procedure command on that transaction's connection,
 * adds parameters, and runs it through ExecuteCommand or ExecuteReader. Inserts return the
 * generated key through an output parameter added first, so it can be read back as Parameters[0].
 * List queries return null rather than an empty list when no rows come back. The seed methods
 * build entities and pass them to InsertMedioPago and InsertPlantillaCorreo, writing some returned
 * ids back onto the Empresa.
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
      
        #region StockProductoSucursal

        /// <summary>
        /// Shared by InsertStockProductoSucursal and UpdateStockProductoSucursal: isNew picks the
        /// procedure and decides whether the id parameter is an output to fill in or an input that
        /// names the row to change.
        /// </summary>
        private void SaveStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity, bool isNew)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = isNew ? "StockProductoSucursal_Insert" : "StockProductoSucursal_Update";

                if (isNew)
                {
                    // Added before any other parameter so it sits at index 0, where the read after
                    // execution expects it; the initial value 0 is only a placeholder for the
                    // output.
                    AddParameterWithDirection(cmd, "@id_stock_producto_sucursal", DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    // On update the row is identified solely by entity.Id, so the entity must
                    // already carry the key from an earlier insert or query.
                    AddParameter(cmd, "@id_stock_producto_sucursal", DbType.Int32, entity.Id);
                }

                AddParameter(cmd, "@id_producto", DbType.Int64, entity.IdProducto);
                AddParameter(cmd, "@id_sucursal", DbType.Int32, entity.IdSucursal);
                AddParameter(cmd, "@stock", DbType.Decimal, entity.Stock);

                // Runs inside the caller's transaction; committing or rolling back is left to
                // whoever owns td.
                int rowsAffected = ExecuteCommand(cmd);

                // Copies the key generated by the procedure back onto the caller's entity.
                // Convert.ToInt32 throws if the output comes back as DBNull, so the insert
                // procedure must always set it.
                if (isNew) entity.Id = Convert.ToInt32(cmd.Parameters[0].Value);
            }

        }

        public void InsertStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity)
        {
            SaveStockProductoSucursal(td, entity, true);
        }

        public void UpdateStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity)
        {
            SaveStockProductoSucursal(td, entity, false);
        }

        /// <summary>
        /// Only entity.Id is sent; the other fields of the entity play no part in the delete.
        /// </summary>
        public void DeleteStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "StockProductoSucursal_Delete";

                AddParameter(cmd, "@id_stock_producto_sucursal", DbType.Int32, entity.Id);

                int rowsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Returns the first page of matches and reports the total match count through totalRows,
        /// which the caller can use to work out how many pages exist.
        /// </summary>
        public List<StockProductoSucursal> GetStockProductoSucursalWithFilterFirst(ITransactionDescriptor td, StockProductoSucursalFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "StockProductoSucursal_WithFilter_First";

                // An out parameter must be assigned on every path, and 0 is what the caller sees
                // when no rows match.
                totalRows = 0;

                // Output parameter placed at index 0 so the count can be read as Parameters[0]
                // after the reader closes.
                AddParameterWithDirection(cmd, "@id_total_rows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, "@page_size", DbType.Int32, pageSize);
                // Each filter is sent only when set; an unset filter adds no parameter, leaving
                // that criterion to whatever the procedure does for an absent argument.
                if (filter.IdProducto.HasValue) AddParameter(cmd, "@id_producto", DbType.Int64, filter.IdProducto);
                if (filter.IdSucursal.HasValue) AddParameter(cmd, "@id_sucursal", DbType.Int32, filter.IdSucursal);
                if (filter.StockMin.HasValue) AddParameter(cmd, "@stock_min", DbType.Decimal, filter.StockMin);
                if (filter.StockMax.HasValue) AddParameter(cmd, "@stock_max", DbType.Decimal, filter.StockMax);

                // Stays null when no row is read, so callers must test for null rather than for an
                // empty list.
                List<StockProductoSucursal> retVal = null;
                bool hasResults = false;
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retVal == null) retVal = new List<StockProductoSucursal>();

                        retVal.Add(MapStockProductoSucursal(reader, reader.GetInt32(0)));
                        hasResults = true;
                    }
                }
                // SqlClient fills output parameters only once the reader is closed, which is why
                // the count is read after the using block. With pageSize 20 and 45 matches
                // reported by the procedure, the list holds 20 items and totalRows becomes 45;
                // with no rows, totalRows stays 0.
                if (hasResults)
                {
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Fetches a later page with the same filters as the first-page call; the total count is
        /// not requested here, so callers keep the value from
        /// GetStockProductoSucursalWithFilterFirst.
        /// </summary>
        public List<StockProductoSucursal> GetStockProductoSucursalWithFilterPage(ITransactionDescriptor td, StockProductoSucursalFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "StockProductoSucursal_WithFilter_Page";

                AddParameter(cmd, "@page_size", DbType.Int32, pageSize);
                AddParameter(cmd, "@page_number", DbType.Int32, pageNumber);

                // Filter parameters must match those sent for the first page, or page contents and
                // the earlier total will not agree.
                if (filter.IdProducto.HasValue) AddParameter(cmd, "@id_producto", DbType.Int64, filter.IdProducto);
                if (filter.IdSucursal.HasValue) AddParameter(cmd, "@id_sucursal", DbType.Int32, filter.IdSucursal);
                if (filter.StockMin.HasValue) AddParameter(cmd, "@stock_min", DbType.Decimal, filter.StockMin);
                if (filter.StockMax.HasValue) AddParameter(cmd, "@stock_max", DbType.Decimal, filter.StockMax);

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<StockProductoSucursal> retVal = null;
                    while (reader != null && reader.Read())
                    {
                        if (retVal == null) retVal = new List<StockProductoSucursal>();

                        retVal.Add(MapStockProductoSucursal(reader, reader.GetInt32(0)));
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Unpaged variant: returns every matching row in a single result, null when none match.
        /// </summary>
        public List<StockProductoSucursal> GetStockProductoSucursalWithFilter(ITransactionDescriptor td, StockProductoSucursalFilter filter)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "StockProductoSucursal_WithFilter";

                if (filter.IdProducto.HasValue) AddParameter(cmd, "@id_producto", DbType.Int64, filter.IdProducto);
                if (filter.IdSucursal.HasValue) AddParameter(cmd, "@id_sucursal", DbType.Int32, filter.IdSucursal);
                if (filter.StockMin.HasValue) AddParameter(cmd, "@stock_min", DbType.Decimal, filter.StockMin);
                if (filter.StockMax.HasValue) AddParameter(cmd, "@stock_max", DbType.Decimal, filter.StockMax);

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<StockProductoSucursal> retVal = null;
                    while (reader != null && reader.Read())
                    {
                        if (retVal == null) retVal = new List<StockProductoSucursal>();

                        // Column 0 is read as the row id and handed to the mapper separately from
                        // the reader.
                        retVal.Add(MapStockProductoSucursal(reader, reader.GetInt32(0)));
                    }
                    return retVal;
                }
            }
        }

        #endregion StockProductoSucursal






        #region UnidadMedida

        /// <summary>
        /// col_num carries the id already read from column 0; column 1 is the nullable company id
        /// and column 2 the name.
        /// </summary>
        private static UnidadMedida MapUnidadMedida(IDataRecord reader, int col_num)
        {
            UnidadMedida retVal = new UnidadMedida { Id = col_num, Nombre = reader.GetString(2) };

            // A NULL company id leaves IdEmpresa unset on the entity instead of failing in
            // GetInt32.
            if (!reader.IsDBNull(1)) retVal.IdEmpresa = reader.GetInt32(1);

            return retVal;
        }

        /// <summary>
        /// Returns null when no row has the given id.
        /// </summary>
        public UnidadMedida GetUnidadMedida(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            UnidadMedida retVal;

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "UnidadMedida_Select";

                AddParameter(cmd, "@id_unidad_medida", DbType.Int32, id);

                // SingleRow lets the provider stop after the first row, since only one record is
                // read.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    retVal = null;
                    if (reader != null && reader.Read()) retVal = MapUnidadMedida(reader, reader.GetInt32(0));
                }
            }
            return retVal;
        }

        private void SaveUnidadMedida(ITransactionDescriptor td, UnidadMedida entity, bool isNew)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = isNew ? "UnidadMedida_Insert" : "UnidadMedida_Update";

                if (isNew)
                {
                    AddParameterWithDirection(cmd, "@id_unidad_medida", DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                { 
                    AddParameter(cmd, "@id_unidad_medida", DbType.Int32, entity.Id);
                }
                // When IdEmpresa is null no parameter is added at all, so the procedure's handling
                // of a missing argument decides the stored value.
                if (entity.IdEmpresa != null) AddParameter(cmd, "@id_empresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(cmd, "@nombre", DbType.String, entity.Nombre);
                
                ExecuteCommand(cmd);
                
                if (isNew) entity.Id = Convert.ToInt32(cmd.Parameters[0].Value);
            }
         
        }

        public void InsertUnidadMedida(ITransactionDescriptor td, UnidadMedida entity)
        {
            SaveUnidadMedida(td, entity, true);
        }

        public void UpdateUnidadMedida(ITransactionDescriptor td, UnidadMedida entity)
        {
            SaveUnidadMedida(td, entity, false);
        }

        public void DeleteUnidadMedida(ITransactionDescriptor td, UnidadMedida entity)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "UnidadMedida_Delete";

                AddParameter(cmd, "@id_unidad_medida", DbType.Int32, entity.Id);

                ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// With idEmpresa null the parameter is still sent, explicitly as DBNull, unlike
        /// SaveUnidadMedida which omits it; the procedure decides what a NULL company selects.
        /// </summary>
        public List<UnidadMedida> GetUnidadMedidaPorEmpresa(ITransactionDescriptor td, int? idEmpresa = null)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "UnidadMedida_PorEmpresa";

                if (idEmpresa != null)
                    AddParameter(cmd, "@id_empresa", DbType.Int32, idEmpresa.Value);
                else
                    AddParameter(cmd, "@id_empresa", DbType.Int32, DBNull.Value);

                // Each row is mapped through MapUnidadMedida with its column 0 id, and the result
                // is null when nothing comes back.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<UnidadMedida> retVal = null;
                    while (reader != null && reader.Read())
                    {
                        if (retVal == null) retVal = new List<UnidadMedida>();

                        retVal.Add(MapUnidadMedida(reader, reader.GetInt32(0)));
                    }
                    return retVal;
                }
            }
        }

        #endregion UnidadMedida






        #region Seeds Empresa

        /// <summary>
        /// Creates three payment methods for the company, with names taken from the CfeMensajes
        /// resources, each saved through InsertMedioPago in the caller's transaction.
        /// </summary>
        private void InsertDefaultMediosPago(ITransactionDescriptor td, int idEmpresa)
        {
            //-----  Efectivo ------
            MedioPagoRecibo mpr = new MedioPagoRecibo();
            mpr.Nombre = CfeMensajes.MedioPagoEfectivo;
            mpr.IdEmpresa = idEmpresa;
            InsertMedioPago(td, mpr);

            //-----  Cheque ------
            mpr = new MedioPagoRecibo();
            mpr.Nombre = CfeMensajes.MedioPagoCheque;
            mpr.IdEmpresa = idEmpresa;
            InsertMedioPago(td, mpr);

            //-----  Transferencia ------
            mpr = new MedioPagoRecibo();
            mpr.Nombre = CfeMensajes.MedioPagoTransferencia;
            mpr.IdEmpresa = idEmpresa;
            InsertMedioPago(td, mpr);
        }

        /// <summary>
        /// entity.Id must already hold the company key, since it becomes the template's IdEmpresa;
        /// the returned template id is written to entity.IdPlantillaCorreo.
        /// </summary>
        private void InsertDefaultPlantillaCorreo(ITransactionDescriptor td, Empresa entity)
        {
            //-----  Enviar CFE ------
            PlantillaCorreo pc = new PlantillaCorreo();
            pc.IdEmpresa = entity.Id;
            pc.AdjuntarPdf = true;
            pc.AdjuntarXml = false;
            pc.Asunto = "Comprobante electrónico";
            // Braced tokens such as {serie}, {numero} and {link_reporte} are stored literally as
            // part of the body text.
            pc.Cuerpo = "Estimado cliente le informamos que se ha emitido el siguiente Comprobante electrónico.\r\n\r\nDATOS DEL COMPROBANTE\r\n\tRazón Social: {razon_social}\r\n\tNro Documento: {doc_receptor}\r\n\tFecha: {fecha}\r\n\tNro. Comprobante: {serie} {numero}\r\n\tImporte: ${importe_total}\r\n\r\n{link_ws}\r\n\r\n*Si es de su interés, puede descargar el detalle del Comprobante desde el siguiente enlace. Podrá visualizar un listado de detalle de productos y el PDF del comprobante {link_reporte}.\r\n\r\nSaludos,\r\n{empresa_nombre}";
            pc.Nombre = "Enviar CFE";
            pc.Tipo = TipoPlantillaCorreo.Comprobante;
            entity.IdPlantillaCorreo = InsertPlantillaCorreo(td, pc);
        }

        /// <summary>
        /// Adds the remito and internal-order templates; unlike the other seed methods, neither
        /// returned id is stored on the Empresa.
        /// </summary>
        private void InsertDefaultPlantillasCorreo(ITransactionDescriptor td, Empresa entity)
        {
            //-----  Enviar Remito ------
            PlantillaCorreo pc = new PlantillaCorreo();
            pc.IdEmpresa = entity.Id;
            pc.AdjuntarPdf = true;
            pc.AdjuntarXml = false;
            pc.Asunto = "Comprobante electrónico de remito";
            pc.Cuerpo = "Estimado cliente le informamos que se ha emitido el siguiente Comprobante electrónico de remito.\r\n\r\nDATOS DEL COMPROBANTE\r\n\tRazón Social: {razon_social}\r\n\tNro Documento: {doc_receptor}\r\n\tFecha: {fecha}\r\n\tNro. Comprobante: {serie} {numero}\r\n\tImporte: ${importe_total}\r\n\r\n{link_ws}\r\n\r\n*Si es de su interés, puede descargar el detalle del comprobante desde el siguiente enlace. Podrá visualizar un listado de detalle de productos y el PDF del comprobante {link_reporte}.\r\n\r\nSaludos,\r\n{empresa_nombre}";
            pc.Nombre = "Enviar Remito";
            pc.Tipo = TipoPlantillaCorreo.Comprobante;
            InsertPlantillaCorreo(td, pc);

            //-----  Enviar Pedido Interno ------
            pc = new PlantillaCorreo();
            pc.IdEmpresa = entity.Id;
            pc.AdjuntarPdf = true;
            pc.AdjuntarXml = false;
            pc.Asunto = "Pedido";
            pc.Cuerpo = CfeMensajes.PlantillaCorreo_cuerpo_Mensaje_pedido;
            pc.Nombre = "Enviar PEDIDO";
            pc.Tipo = TipoPlantillaCorreo.Comprobante;
            int res = InsertPlantillaCorreo(td, pc);
        }

        private void InsertPlantillaCorreoEstadoCuenta(ITransactionDescriptor td, Empresa entity)
        {
            PlantillaCorreo pc = new PlantillaCorreo();
            pc.IdEmpresa = entity.Id;
            pc.AdjuntarPdf = true;
            pc.AdjuntarXml = false;
            // The subject is built from the company's RazonSocial at seed time, so a later change
            // of name does not update this stored subject.
            pc.Asunto = entity.RazonSocial + " - Estado de cuenta";
            pc.Cuerpo = CfeMensajes.PlantillaCorreo_cuerpo_estado_cuenta;
            pc.Nombre = "Enviar estado de cuenta";
            pc.Tipo = TipoPlantillaCorreo.EstadoDeCuenta;
            // Links the new template to the company through IdPlantillaCorreoEstadoCuenta, set on
            // the in-memory entity.
            entity.IdPlantillaCorreoEstadoCuenta = InsertPlantillaCorreo(td, pc);
        }

        #endregion Seeds Empresa





        #region ComentarioDeudor

        /// <summary>
        /// col_num is the comment id from column 0; columns 1 to 4 hold client id, entry date, user
        /// and comment text, and GetString on a NULL in columns 3 or 4 throws.
        /// </summary>
        private static ComentarioDeudor MapComentarioDeudor(IDataRecord reader, long col_num)
        {
            return new ComentarioDeudor(col_num)
            {
                IdCliente = reader.GetInt64(1),
                FechaEntrada = reader.GetDateTime(2), 
                Usuario = reader.GetString(3), 
                Comentario = reader.GetString(4)
            };
        }

        /// <summary>
        /// Returns every comment for the client, or null when there are none.
        /// </summary>
        public List<ComentarioDeudor> GetComentariosDeudor(ITransactionDescriptor td, long idCliente)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            List<ComentarioDeudor> retVal = null;

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "ComentarioDeudor_GetComentariosDeudor";

                AddParameter(cmd, "@id_cliente", DbType.Int64, idCliente);

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retVal == null) retVal = new List<ComentarioDeudor>();

                        // The id is read from column 0 as Int32 and widened to long for the
                        // mapper's parameter.
                        retVal.Add(MapComentarioDeudor(reader, reader.GetInt32(0)));
                    }
                }
            }
            return retVal;
        }

        #endregion ComentarioDeudor
      
    }
}
