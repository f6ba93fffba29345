/*
 * Reads and writes notification records through stored procedures, and every command is enlisted
 * in the transaction carried by the caller's descriptor. Inserts and updates share one save
 * routine, which reads the generated id back on insert. The pull-to-send lookups work as a cursor:
 * a caller takes the first pending notification, then passes the last id it got to fetch the next
 * one, optionally narrowed by notification type. The date-filtered listing is split in two: a
 * first call returns the first page plus the total row count, and a page call fetches any later
 * page with the same filter. Both fill in the CFE type, series and number of each listed
 * notification from its emitted or received CFE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
	public partial class SqlServerDalServices : IDalServices
	{
		/// <summary>
		/// Shared by InsertNotificacion and UpdateNotificacion. The id parameter is always added
		/// first, so it sits at Parameters[0]; on insert it is an output parameter that is copied
		/// back into entity.Id after execution.
		/// </summary>
		private void SaveNotificacion(ITransactionDescriptor td, Notificacion entity, bool isInsert)
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
			using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
			{
				command.Transaction = sqlTd.SqlTransaction;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = isInsert ? "SP_INSERT_NOTIFICACION" : "SP_UPDATE_NOTIFICACION";
                // The output parameter starts at 0, and the procedure is expected to overwrite it
                // with the new id.
                if (isInsert == true) { SqlParameter _Id = AddParameterWithDirection(command, "id", DbType.Int32, ParameterDirection.Output, (object)0); }
				else { SqlParameter _Id = AddParameter(command, "id", DbType.Int32, entity.Id); }
				SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, entity.IdEmpresa);
				SqlParameter _Estado = AddParameter(command, "estado", DbType.Int32, entity.Estado);
				// The two optional dates, empty Comentarios and a null IdAccion are left off the
				// command entirely rather than sent as DBNull. Because of this, a null or empty
				// value never reaches the procedure as an explicit value.
				if(entity.FechaUltimoEnvio != null){ SqlParameter _FechaUltimoEnvio = AddParameter(command, "fecha_ultimo_envio", DbType.DateTime, entity.FechaUltimoEnvio); }
				if(entity.FechaSiguienteEnvio != null){ SqlParameter _FechaSiguienteEnvio = AddParameter(command, "fecha_siguiente_envio", DbType.DateTime, entity.FechaSiguienteEnvio); }

				SqlParameter _CantidadIntentos = AddParameter(command, "cantidad_intentos", DbType.Int32, entity.CantidadIntentos);
				SqlParameter _TipoNotificacion = AddParameter(command, "tipo_notificacion", DbType.Int32, entity.TipoNotificacion);
				SqlParameter _FechaAlta = AddParameter(command, "fecha_alta", DbType.DateTime, entity.FechaAlta);
				// An empty string is treated the same as null here, so an update cannot set
				// comments to an empty string through this parameter.
				if(!string.IsNullOrEmpty(entity.Comentarios)){ SqlParameter _Comentarios = AddParameter(command, "comentarios", DbType.String, entity.Comentarios); }
				SqlParameter _IdRegistro = AddParameter(command, "id_registro", DbType.Int64, entity.IdRegistro);
                if (entity.IdAccion != null) { SqlParameter _IdAccion = AddParameter(command, "id_accion", DbType.Int32, entity.IdAccion.Value); }

                ExecuteCommand(command);
				// This relies on id being the first parameter added. Reordering the AddParameter
				// calls would make this read the wrong value.
				if (isInsert)
					entity.Id = Convert.ToInt32(command.Parameters[0].Value);				
			}
		}

		public void InsertNotificacion(ITransactionDescriptor td, Notificacion entity)
		{
			SaveNotificacion(td, entity, true);
		}

		public void UpdateNotificacion(ITransactionDescriptor td, Notificacion entity)
		{
			SaveNotificacion(td, entity, false);
		}

		/// <summary>
		/// Returns counts grouped by notification type and state. It returns null, not an empty
		/// list, when the procedure yields no rows.
		/// </summary>
		public List<BelreVex.Cfe.Common.Entities.NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(ITransactionDescriptor td, int idEmpresa, DateTime fechaAlta)
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
			using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
			{
				// This command is enlisted in the caller's transaction.
				command.Transaction = sqlTd.SqlTransaction;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "SP_OBTENER_CANTIDAD_NOTIFICACIONES_X_ESTADO_PARA_FECHA_ALTA";
				SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
				SqlParameter _FechaAlta = AddParameter(command, "fecha_alta", DbType.DateTime, fechaAlta);
				// The window covers the 24 hours from fechaAlta, with the end one day later. The
				// time part is not truncated, so a fechaAlta at 10:00 covers from 10:00 to 10:00
				// on the next day; callers wanting a calendar day should pass midnight.
				SqlParameter _FechaAlta2 = AddParameter(command, "fecha_alta_fin", DbType.DateTime, fechaAlta.AddDays(1));
				List<BelreVex.Cfe.Common.Entities.NotificacionResumido> list = null;
				using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
				{
					while (reader != null && reader.Read())
					{
						if (list == null)
							list = new List<NotificacionResumido>();
						// Columns are read by position: 0 is the count, 1 is the type and 2 is the
						// state. The procedure's column order must match.
						NotificacionResumido listElement = new NotificacionResumido()
						{
							Cantidad = reader.GetInt32(0),
							TipoNotificacion = (TipoNotificacion)reader.GetInt32(1),
							Estado = (EstadoNotificacion)reader.GetInt32(2)
						};
						list.Add(listElement);
					}
				}
				return list;
			}
		}

        /// <summary>
        /// This is the start of the pull-to-send cursor; SelectNextNotificacionPullToSend continues
        /// it. It returns null when nothing is pending for the company.
        /// </summary>
        public Notificacion SelectFirstNotificacionPullToSend(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_FIRST_NOTIFICACION_PULL_TO_SEND";
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }
        /// <summary>
        /// The id is the last notification the caller received, and the procedure picks the one
        /// after it. A null result means the cursor is exhausted.
        /// </summary>
        public Notificacion SelectNextNotificacionPullToSend(ITransactionDescriptor td, int idEmpresa, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NEXT_NOTIFICACION_PULL_TO_SEND";
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
                SqlParameter _Id = AddParameter(command, "id", DbType.Int32, id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }

        /// <summary>
        /// This is the same first/next cursor as above, restricted to one notification type. It
        /// pairs with SelectNextNotificacionPorTipoPullToSend.
        /// </summary>
        public Notificacion SelectFirstNotificacionPorTipoPullToSend(ITransactionDescriptor td, int idEmpresa, TipoNotificacion tipoNotificacion)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_FIRST_NOTIFICACION_POR_TIPO_PULL_TO_SEND";
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
                SqlParameter _TipoNotificacion = AddParameter(command, "tipo_notificacion", DbType.Int32, tipoNotificacion);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }

        /// <summary>
        /// Pass the same tipoNotificacion used for the first call, together with the id last
        /// returned.
        /// </summary>
        public Notificacion SelectNextNotificacionPorTipoPullToSend(ITransactionDescriptor td, int idEmpresa, TipoNotificacion tipoNotificacion, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NEXT_NOTIFICACION_POR_TIPO_PULL_TO_SEND";
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
                SqlParameter _TipoNotificacion = AddParameter(command, "tipo_notificacion", DbType.Int32, tipoNotificacion);
                SqlParameter _Id = AddParameter(command, "id", DbType.Int32, id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }

        /// <summary>
        /// Looks up a single notification by id, scoped to the company. It returns null when the
        /// procedure finds no row.
        /// </summary>
        public Notificacion SelectNotificacionByIdEnCola(ITransactionDescriptor td, int idEmpresa, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NOTIFICACION_BY_ID_EN_COLA";
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, idEmpresa);
                SqlParameter _Id = AddParameter(command, "id", DbType.Int32, id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }

        /// <summary>
        /// Copies the CFE type, series and number onto the notification, using IdRegistro as the
        /// CFE key. Only GrupoNotificacion.CfeEmitido reads an emitted CFE; every other group value
        /// is read as a received CFE.
        /// </summary>
        private void FillCfeData(Notificacion notificacion, GrupoNotificacion grupoNotificacion)
        {
            if (grupoNotificacion == GrupoNotificacion.CfeEmitido)
            {
                CfeEmitido cfeEmitido = CfeEmitido.Get(notificacion.IdRegistro, false, false, false, false);
                notificacion.TipoCfe = cfeEmitido.TipoCfe;
                notificacion.SerieCfe = cfeEmitido.Serie;
                notificacion.NumeroCfe = cfeEmitido.Numero;
            }
            else
            {
                CfeRecibido cfeRecibido = CfeRecibido.Get(notificacion.IdRegistro, false, false, false);
                notificacion.TipoCfe = cfeRecibido.TipoCfe;
                notificacion.SerieCfe = cfeRecibido.Serie;
                notificacion.NumeroCfe = cfeRecibido.Numero;
            }
        }

        /// <summary>
        /// Returns the first page and sets totalRows for the whole filter. A null list means no
        /// matches, and in that case totalRows stays 0.
        /// </summary>
        public List<Notificacion> GetNotificacionesWithFilterByDateFirst(ITransactionDescriptor td, NotificacionFilterByDate filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                // This command is enlisted in the caller's transaction, like
                // GetNotificacionesWithFilterByDatePage.
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NOTIFICACIONES_BY_FILTER_BY_DATE_FIRST";
                totalRows = 0;
                // row_count is added first so it can be read as Parameters[0] after execution.
                SqlParameter _RowCount = AddParameterWithDirection(command, "row_count", DbType.Int32, ParameterDirection.Output, (object)0);
                SqlParameter _PageSize = AddParameter(command, "page_size", DbType.Int32, pageSize);
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, filter.IdEmpresa);
                SqlParameter _Grupo = AddParameter(command, "grupo_notificacion", DbType.Int32, filter.Grupo);
                // Both bounds are cut down to midnight, and the end is moved to the start of the
                // following day, so the whole FechaTo day is included. For example, a FechaTo at
                // 15:30 becomes the midnight that begins the next day.
                SqlParameter _FechaFrom = AddParameter(command, "fecha_from", DbType.DateTime, new DateTime(filter.FechaFrom.Year, filter.FechaFrom.Month, filter.FechaFrom.Day));
                SqlParameter _FechaTo = AddParameter(command, "fecha_to", DbType.DateTime, new DateTime(filter.FechaTo.Year, filter.FechaTo.Month, filter.FechaTo.Day).AddDays(1));
                // Tipo and Estado are optional filters and are sent only when they have a value.
                if (filter.Tipo != null)
				{
					SqlParameter _Tipo = AddParameter(command, "tipo", DbType.Int32, filter.Tipo.Value);
				}
				if (filter.Estado != null)
                {
                    SqlParameter _Estado = AddParameter(command, "estado", DbType.Int32, filter.Estado.Value);
                }
                List<Notificacion> list = null;
                bool paginated = false;
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (list == null)
                            list = new List<Notificacion>();
                        Notificacion listElement = ReadNotificacion(reader);
                        list.Add(listElement);
                        paginated = true;
                    }
                }
                // The output value is read only after the reader has been disposed, because
                // SqlCommand fills output parameters once the reader is closed. It is also read
                // only when rows came back, so an empty result leaves totalRows at 0.
                if (paginated)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                // FillCfeData issues one CFE lookup per row, so its cost grows with the page size.
                if (list != null)
                {
                    foreach (Notificacion notificacion in list)
                    {
                        FillCfeData(notificacion, filter.Grupo);
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Fetches any page after the first with the same filter as
        /// GetNotificacionesWithFilterByDateFirst. The total count comes only from that first call.
        /// An empty page returns null.
        /// </summary>
        public List<Notificacion> GetNotificacionesWithFilterByDatePage(ITransactionDescriptor td, NotificacionFilterByDate filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NOTIFICACIONES_BY_FILTER_BY_DATE_PAGE";
                SqlParameter _PageSize = AddParameter(command, "page_size", DbType.Int32, pageSize);
                SqlParameter _PageNumber = AddParameter(command, "page_number", DbType.Int32, pageNumber);
                SqlParameter _IdEmpresa = AddParameter(command, "id_empresa", DbType.Int32, filter.IdEmpresa);
                SqlParameter _Grupo = AddParameter(command, "grupo_notificacion", DbType.Int32, filter.Grupo);
                // This uses the same whole-day bounds as the first-page query, so the two calls
                // select from the same row set.
                SqlParameter _FechaFrom = AddParameter(command, "fecha_from", DbType.DateTime, new DateTime(filter.FechaFrom.Year, filter.FechaFrom.Month, filter.FechaFrom.Day));
                SqlParameter _FechaTo = AddParameter(command, "fecha_to", DbType.DateTime, new DateTime(filter.FechaTo.Year, filter.FechaTo.Month, filter.FechaTo.Day).AddDays(1));
                if (filter.Tipo != null)
                {
                    SqlParameter _Tipo = AddParameter(command, "tipo", DbType.Int32, filter.Tipo.Value);
                }
                if (filter.Estado != null)
                {
                    SqlParameter _Estado = AddParameter(command, "estado", DbType.Int32, filter.Estado.Value);
                }
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    List<Notificacion> list = null;
                    while (reader != null && reader.Read())
                    {
                        if (list == null)
                            list = new List<Notificacion>();
                        Notificacion listElement = ReadNotificacion(reader);
                        list.Add(listElement);
                    }
                    if (list != null)
                    {
                        foreach (Notificacion notificacion in list)
                        {
                            FillCfeData(notificacion, filter.Grupo);
                        }
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Looks up a notification by id alone, with no company scoping, unlike
        /// SelectNotificacionByIdEnCola.
        /// </summary>
        public Notificacion SelectNotificacionById(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SP_SELECT_NOTIFICACION_BY_ID";
                SqlParameter _Id = AddParameter(command, "id", DbType.Int32, id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    return (reader != null && reader.Read()) ? ReadNotificacion(reader) : null;
                }
            }
        }
    }
}
