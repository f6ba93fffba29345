namespace BelreVex.Cfe.Dal.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;

    /// <summary>
    /// Clase que contiene los servicios de acceso al motor.
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {
        #region Métodos Públicos

        /// <summary>
        /// Metodo para eliminar físicamente un CfeEmitido pendiente de ensobrar.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="idCfeEmitido">Identificador del registro de CfeEmitido a eliminar.</param>
        /// <param name="idEmpresa">Empresa a utilizar en el sp.</param>
        public void DeleteCfeEmitidoPorEnsobrar(ITransactionDescriptor td, long idCfeEmitido, int idEmpresa)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                // Runs inside the caller's transaction, so the delete commits or rolls back with
                // it.
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.DELETE_CFE_EMITIDO_PORENSOBRAR;
                SqlParameter pId = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, idCfeEmitido);
                // The company Id is sent along with the receipt Id, so the procedure can restrict
                // the delete to that company.
                SqlParameter pIdEmpresa = AddParameter(cmd, Constants.Constants.PARAM_IDEMPRESA, DbType.Int32, idEmpresa);
                int recordsAffected = ExecuteCommand(cmd);
            }
        }
        #endregion

        #region Métodos privados

        /// <summary>
        /// Builds a CfeAlmacenado from a row with a fixed column order. Column 0 is the Id, which
        /// the caller passes in; columns 1 to 5 and 8 to 10 are read as non-null, and columns 6, 7,
        /// 11, 12 and 13 may be DBNull. Any change to a procedure's column order must be matched
        /// here.
        /// </summary>
        private static CfeAlmacenado ReadCfeAlmacenado(IDataRecord row, long id, bool obtenerModelo)
        {
            CfeAlmacenado cfeAlmacenado = new CfeAlmacenado(id)
            {
                VersionModelo = row.GetString(1),
                IdEmpresa = row.GetInt32(2),
                Estado = (EstadoCfeAlmacenado)row.GetInt32(3),
                Titulo = row.GetString(4),
                TipoCfe = (CfeTypes)row.GetInt32(5),
                Eliminado = row.GetBoolean(8),
                FechaCreacion = row.GetDateTime(9),
                UsuarioCreacion = row.GetString(10),
            };

            if (!row.IsDBNull(6))
            {
                // Serie is trimmed, so any padding stored in the column is not carried into the
                // entity.
                cfeAlmacenado.Serie = row.GetString(6).Trim();
            }

            if (!row.IsDBNull(7))
            {
                cfeAlmacenado.Numero = row.GetInt32(7);
            }

            if (!row.IsDBNull(11))
            {
                cfeAlmacenado.FechaUltimaActualizacion = row.GetDateTime(11);
            }

            if (!row.IsDBNull(12))
            {
                cfeAlmacenado.UsuarioUltimaActualizacion = row.GetString(12);
            }

            // Column 13 is read only when the model was requested. Callers that pass false get a
            // null Modelo, and the paging methods rely on this so column 13 does not need to be
            // present.
            if (obtenerModelo)
            {
                if (!row.IsDBNull(13))
                {
                    cfeAlmacenado.Modelo = row.GetString(13);
                }
            }

            return cfeAlmacenado;
        }
        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Metodo para obtener los datos de un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="id">Identificador del registro de CfeAlmacenado a buscar.</param>
        /// <param name="obtenerModelo">Indica si se debe cargar el modelo.</param>
        /// <returns>Los datos del CfeAlmacenado.</returns>
        public CfeAlmacenado GetCfeAlmacenado(ITransactionDescriptor td, long id, bool obtenerModelo)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandText = Constants.Constants.SELECT_CFE_ALMACENADO;
                var pId = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, id);
                var pObtenerModelo = AddParameter(cmd, Constants.Constants.PARAM_OBTENERMODELO, DbType.Boolean, obtenerModelo);
                // SingleRow is used because only the first row is read; a missing record returns
                // null.
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    CfeAlmacenado cfe = null;
                    // Returns null rather than throwing when no row matches the Id.
                    if (dr != null && dr.Read())
                    {
                        cfe = ReadCfeAlmacenado(dr, id, obtenerModelo);
                    }

                    return cfe;
                }
            }
        }

        /// <summary>
        /// Metodo auxiliar que realiza las llamadas a los dos procedimientos almacenados de insert y update.
        /// </summary>
        /// <param name="td">Descriptor de la transaccion.</param>
        /// <param name="cfe">Cfe a ser persistido.</param>
        /// <param name="isInsert">Indica si es insert (true) o update.</param>
        private void SaveCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado cfe, bool isInsert)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                // The same parameter set serves both procedures. Only the Id direction differs:
                // output on insert, input on update.
                cmd.CommandText = isInsert ? Constants.Constants.INSERT_CFE_ALMACENADO : Constants.Constants.UPDATE_CFE_ALMACENADO;
                if (isInsert)
                {
                    // Output parameter for the Id generated by the stored procedure. It must stay
                    // the first parameter so it can be read back by index after execution.
                    SqlParameter pId = AddParameterWithDirection(cmd, Constants.Constants.PARAM_ID, DbType.Int64, ParameterDirection.Output, 0);
                }
                else
                {
                    SqlParameter pId = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, cfe.Id);
                }

                SqlParameter pModelo = AddParameter(cmd, Constants.Constants.PARAM_MODELO, DbType.String, cfe.Modelo);
                SqlParameter pVersionModelo = AddParameter(cmd, Constants.Constants.PARAM_VERSION_MODELO, DbType.String, cfe.VersionModelo);
                SqlParameter pIdEmpresa = AddParameter(cmd, Constants.Constants.PARAM_IDEMPRESA, DbType.Int32, cfe.IdEmpresa);
                SqlParameter pEstado = AddParameter(cmd, Constants.Constants.PARAM_ESTADO, DbType.Int32, cfe.Estado);
                SqlParameter pTitulo = AddParameter(cmd, Constants.Constants.PARAM_TITULO, DbType.String, cfe.Titulo);
                SqlParameter pTipoCfe = AddParameter(cmd, Constants.Constants.PARAM_TIPO_DOC, DbType.Int32, cfe.TipoCfe);
                // Serie is sent only when it has text, so a null or empty Serie leaves the
                // parameter out and the procedure's default applies. Numero and the last-update
                // fields below follow the same rule.
                if (!string.IsNullOrEmpty(cfe.Serie))
                {
                    SqlParameter pSerie = AddParameter(cmd, Constants.Constants.PARAM_SERIE, DbType.String, cfe.Serie);
                }

                if (cfe.Numero != null)
                {
                    SqlParameter pNumero = AddParameter(cmd, Constants.Constants.PARAM_NRO_DOC, DbType.Int32, cfe.Numero.Value);
                }

                SqlParameter pEliminado = AddParameter(cmd, Constants.Constants.PARAM_ELIMINADO, DbType.Boolean, cfe.Eliminado);
                SqlParameter pFechaCreacion = AddParameter(cmd, Constants.Constants.PARAM_FEC_CREACION, DbType.DateTime, cfe.FechaCreacion);
                SqlParameter pUsuarioCreacion = AddParameter(cmd, Constants.Constants.PARAM_USU_CREACION, DbType.String, cfe.UsuarioCreacion);
                // The last-update date and user are sent only when present, so a first insert can
                // omit them.
                if (cfe.FechaUltimaActualizacion != null)
                {
                    SqlParameter pFecUltAct = AddParameter(cmd, Constants.Constants.PARAM_FEC_ULT_MODIF, DbType.DateTime, cfe.FechaUltimaActualizacion);
                }

                if (!string.IsNullOrEmpty(cfe.UsuarioUltimaActualizacion))
                {
                    SqlParameter pUsuUltAct = AddParameter(cmd, Constants.Constants.PARAM_USU_ULT_MODIF, DbType.String, cfe.UsuarioUltimaActualizacion);
                }

                int recordsAffected = ExecuteCommand(cmd);
                if (isInsert)
                {
                    // Se obtiene el identificador recuperado
                    cfe.Id = Convert.ToInt64(cmd.Parameters[0].Value);
                }
            }
        }

        /// <summary>
        /// Metodo para realizar una baja lógica de un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="id">Identificador del registro de CfeAlmacenado a eliminar.</param>
        public void BajaLogicaCfeAlmacenado(ITransactionDescriptor td, long id)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.BAJA_LOGICA_CFE_ALMACENADO;
                // Logical delete: only the Id is sent, and the stored procedure marks the record.
                SqlParameter pId = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, id);
                int recordsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Metodo para agregar un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="entity">Entidad a agregar.</param>
        /// <returns>Identificador del registro ingresado.</returns>
        public long InsertCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entity)
        {
            // Insert and update share SaveCfeAlmacenado. Insert fills entity.Id from the output
            // parameter before it is returned.
            this.SaveCfeAlmacenado(td, entity, true);
            return entity.Id;
        }

        /// <summary>
        /// Metodo para actualizar un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="entity">Entidad a actualizar.</param>
        public void UpdateCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entity)
        {
            this.SaveCfeAlmacenado(td, entity, false);
        }

        /// <summary>
        /// Metodo para eliminar un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="entity">Entidad a eliminar.</param>
        public void DeleteCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entity)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.DELETE_CFE_ALMACENADO;
                // Physical delete, keyed only on entity.Id; the other fields of the entity are
                // ignored.
                SqlParameter pId = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, entity.Id);
                int recordsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Método para eliminar las leyendas obligatorias de un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="idCfeAlmacenado">Identificador del CfeAlmacenado.</param>
        public void DeleteLeyendasObligatoriasCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.DELETE_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO;
                // Removes all of the receipt's mandatory legends. Replacing the legends takes this
                // call followed by InsertLeyendasObligatoriasCfeAlmacenado in the same
                // transaction.
                SqlParameter pId = AddParameter(cmd, Constants.Constants.PARAM_ID_CFE_ALMACENADO, DbType.Int64, idCfeAlmacenado);
                int recordsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Método para registrar las leyendas obligatorias de un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="idCfeAlmacenado">Identificador del CfeAlmacenado.</param>
        /// <param name="leyendas">Lista de leyendas asociadas al cfe.</param>
        public void InsertLeyendasObligatoriasCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado, List<int> leyendas)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.INSERT_LEYENDAS_OBLIGATORIAS_CFE_ALMACENADO;
                string valuesSql = string.Empty;
                foreach (var leyenda in leyendas)
                {
                    // Each leyenda becomes one "(leyenda, id)" pair, and the pairs are sent
                    // together as a single string parameter. The stored procedure receives the
                    // whole list in one call rather than one call per leyenda.
                    valuesSql = valuesSql + "(" + leyenda.ToString() + ", " + idCfeAlmacenado.ToString() + "),";
                }

                // Drops the trailing comma and ends the text with a semicolon. For leyendas 3 and
                // 7 with idCfeAlmacenado 42 the value sent is "(3, 42),(7, 42);". With an empty
                // list valuesSql is still empty, so Substring(0, -1) throws
                // ArgumentOutOfRangeException and nothing is inserted.
                valuesSql = valuesSql.Substring(0, valuesSql.Length - 1) + ";";
                SqlParameter pValues = AddParameter(cmd, Constants.Constants.PARAM_ID_VALUES, DbType.String, valuesSql);
                int recordsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Método para obtener la lista de Cfe almacenados del usuario actual.
        /// La primera llamada devuelve el total de filas.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="filter">Filtro a aplicar a las entidades tomadas.</param>
        /// <param name="pageSize">Tamaño de página.</param>
        /// <param name="totalRows">Total de filas de las que consta la búsqueda.</param>
        /// <returns>Lista de Cfe almancenados.</returns>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterFirst(
           ITransactionDescriptor td, CfeAlmacenadoFiltroPorUsuario filter, int pageSize, out int totalRows)
        {
            // First page of the search. Besides the rows, it returns the total row count through
            // an output parameter.
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.SELECT_ALL_CFE_ALMACENADO_BY_USER;
                // Assigned before any database call so the out parameter has a value even if the
                // search returns no rows.
                totalRows = 0;
                // This must stay the first parameter added, because the total is later read back
                // through cmd.Parameters[0].
                SqlParameter pOut = AddParameterWithDirection(cmd, Constants.Constants.PARAM_TOTAL_ROWS, DbType.Int32, ParameterDirection.Output, 0);
                SqlParameter pageSizeParam = AddParameter(cmd, Constants.Constants.PARAM_PAGE_SIZE, DbType.Int32, pageSize);
                SqlParameter pIdEmp = AddParameter(cmd, Constants.Constants.PARAM_IDEMPRESA, DbType.Int32, filter.IdEmpresa);

                // Se verifica si se ingreso Nombre de usuario.
                if (!string.IsNullOrEmpty(filter.UsuarioCreacion))
                {
                    SqlParameter pUsuario = AddParameter(cmd, Constants.Constants.PARAM_USU_CREACION, DbType.String, filter.UsuarioCreacion);
                }

                List<CfeAlmacenado> lista = null;
                bool first = false;
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        // The list is created lazily, so a search with no rows returns null
                        // instead of an empty list. Callers must check for null.
                        if (lista == null)
                        {
                            lista = new List<CfeAlmacenado>();
                        }

                        // Column 0 holds the Id. The model is never loaded when listing pages.
                        CfeAlmacenado cfe = ReadCfeAlmacenado(dr, dr.GetInt64(0), false);
                        lista.Add(cfe);
                        first = true;
                    }
                }

                if (first)
                {
                    // The output parameter is read only after the reader has been disposed,
                    // because SqlClient fills output values once the result set is closed. It is
                    // also read only when at least one row came back, so an empty search leaves
                    // totalRows at 0. Index 0 refers to the total-rows parameter only while it is
                    // the first parameter added.
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                }

                return lista;
            }
        }

        /// <summary>
        /// Método para obtener la lista de Cfe almacenados del usuario actual para una página dada.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="filter">Filtro a aplicar a las entidades tomadas.</param>
        /// <param name="pageSize">Tamaño de página.</param>
        /// <param name="pageNumber">Página actual.</param>
        /// <returns>Lista de Cfe almancenados.</returns>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterPage(
            ITransactionDescriptor td, CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                // Later pages use a separate procedure that takes the page number and does not
                // return a total. The total comes only from GetCfeAlmacenadosWithFilterFirst.
                cmd.CommandText = Constants.Constants.SELECT_ALL_CFE_ALMACENADO_BY_USER_AND_PAGENUMBER;
                SqlParameter pageSizeParam = AddParameter(cmd, Constants.Constants.PARAM_PAGE_SIZE, DbType.Int32, pageSize);
                SqlParameter pageNumberParam = AddParameter(cmd, Constants.Constants.PARAM_PAGE_NUMBER, DbType.Int32, pageNumber);
                SqlParameter pIdEmp = AddParameter(cmd, Constants.Constants.PARAM_IDEMPRESA, DbType.Int32, filter.IdEmpresa);

                // Se verifica si se ingreso Nombre de usuario.
                if (!string.IsNullOrEmpty(filter.UsuarioCreacion))
                {
                    SqlParameter pUsuario = AddParameter(cmd, Constants.Constants.PARAM_USU_CREACION, DbType.String, filter.UsuarioCreacion);
                }

                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // As in the first-page query, no rows yields null, not an empty list.
                    List<CfeAlmacenado> lista = null;
                    while (dr != null && dr.Read())
                    {
                        if (lista == null)
                        {
                            lista = new List<CfeAlmacenado>();
                        }

                        CfeAlmacenado cfe = ReadCfeAlmacenado(dr, dr.GetInt64(0), false);
                        lista.Add(cfe);
                    }

                    return lista;
                }
            }
        }
        #endregion

        #region BitacorasCfeAlmacenado

        /// <summary>
        /// Método auxiliar.
        /// </summary>
        /// <param name="row">Datos del registro.</param>
        /// <param name="id">Identificador del registro.</param>
        /// <returns>Objeto con los datos del registro.</returns>
        private static BitacoraCfeAlmacenado ReadBitacoraCfeAlmacenado(IDataRecord row, long id)
        {
            // Column 0 is the entry Id, passed in by the caller. Columns 1 to 4 are read as
            // non-null, so a DBNull user or comment throws.
            return new BitacoraCfeAlmacenado(id)
            {
                IdCfeAlmacenado = row.GetInt64(1),
                FechaEntrada = row.GetDateTime(2),
                Usuario = row.GetString(3),
                Comentario = row.GetString(4),
            };
        }

        /// <summary>
        /// Método para obtener las bitácoras de un CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="idCfeAlmacenado">Identificador del registro de CfeAlmacenado.</param>
        /// <returns>Lista con las bitácoras encontradas.</returns>
        public List<BitacoraCfeAlmacenado> GetBitacoraParaCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado)
        {
            var std = ToSqlTransactionDescriptor(td);
            // Declared outside the command so it can be returned after the command is disposed. It
            // stays null when no entries exist.
            List<BitacoraCfeAlmacenado> lista = null;
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.SELECT_CFE_ALMACENADO_BITACORA;
                var pIdCfeAlmacenado = AddParameter(cmd, Constants.Constants.PARAM_ID_CFE_ALMACENADO, DbType.Int64, idCfeAlmacenado);
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        // Created on the first row read, so a receipt without entries gives null.
                        if (lista == null)
                        {
                            lista = new List<BitacoraCfeAlmacenado>();
                        }

                        lista.Add(ReadBitacoraCfeAlmacenado(dr, dr.GetInt64(0)));
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Metodo para agregar un registro a la bitacora de CfeAlmacenado.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="entidad">Entidad a agregar.</param>
        /// <returns>Identificador del registro ingresado.</returns>
        public long InsertBitacoraCfeAlmacenado(ITransactionDescriptor td, BitacoraCfeAlmacenado entidad)
        {
            var std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.INSERT_BITACORA_CFE_ALMACENADO;
                // Must stay the first parameter, because the generated Id is read back from
                // cmd.Parameters[0].
                SqlParameter pId = AddParameterWithDirection(cmd, Constants.Constants.PARAM_ID, DbType.Int64, ParameterDirection.Output, 0);
                SqlParameter pIdCfeAlmacenado = AddParameter(cmd, Constants.Constants.PARAM_ID_CFE_ALMACENADO, DbType.Int64, entidad.IdCfeAlmacenado);
                SqlParameter pFechaEntrada = AddParameter(cmd, Constants.Constants.PARAM_FEC_ENTRADA, DbType.DateTime, entidad.FechaEntrada);
                SqlParameter pUsuario = AddParameter(cmd, Constants.Constants.PARAM_USUARIO, DbType.String, entidad.Usuario);
                SqlParameter pComentario = AddParameter(cmd, Constants.Constants.PARAM_COMENTARIO, DbType.String, entidad.Comentario);
                int recordsAffected = ExecuteCommand(cmd);

                // Se obtiene el identificador recuperado
                entidad.Id = Convert.ToInt64(cmd.Parameters[0].Value);
                return entidad.Id;
            }
        }
        #endregion

        #region BitacorasCfeEmitido

        /// <summary>
        /// Método auxiliar para obtener una entidad bitacora cfe emitido desde un registro del reader.
        /// </summary>
        /// <param name="row">Datos del registro.</param>
        /// <param name="id">Id de la bitacora.</param>
        /// <returns>Entidad con los datos tomados.</returns>
        private static BitacoraCfeEmitido ReadBitacoraCfeEmitido(IDataRecord row, long id)
        {
            // Same column layout as the stored-receipt log, with column 1 holding the issued
            // receipt's Id.
            return new BitacoraCfeEmitido(id)
            {
                IdCfeEmitido = row.GetInt64(1),
                FechaEntrada = row.GetDateTime(2),
                Usuario = row.GetString(3),
                Comentario = row.GetString(4),
            };
        }

        /// <summary>
        /// Método para obtener las bitácoras de un CfeEmitido.
        /// </summary>
        /// <param name="td">Descriptor de transacción a ser usado para ejecutar el comando.</param>
        /// <param name="idCfeEmitido">Identificador del registro de CfeEmitido.</param>
        /// <returns>Lista con las bitácoras encontradas.</returns>
        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitido(ITransactionDescriptor td, long idCfeEmitido)
        {
            var std = ToSqlTransactionDescriptor(td);
            // Stays null when the receipt has no log entries.
            List<BitacoraCfeEmitido> lista = null;
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = Constants.Constants.SELECT_CFE_EMITIDO_BITACORA;
                // Unlike the stored-receipt log, this procedure takes the receipt Id under
                // PARAM_ID.
                var pIdCfeEmitido = AddParameter(cmd, Constants.Constants.PARAM_ID, DbType.Int64, idCfeEmitido);
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (lista == null)
                        {
                            lista = new List<BitacoraCfeEmitido>();
                        }

                        lista.Add(ReadBitacoraCfeEmitido(dr, dr.GetInt64(0)));
                    }
                }
            }

            return lista;
        }
        #endregion
    }
}
