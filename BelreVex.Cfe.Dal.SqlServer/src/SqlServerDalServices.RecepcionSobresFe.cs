using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
	/// <summary>
	/// Implements the access to the Data Layer (Sql Server version) for the RecepcionSobresFe module.
	/// </summary>
	public partial class SqlServerDalServices : IDalServices
	{
		#region SobreRecibido

		#region Métodos que retornan una lista de tipo SobreRecibido

		/// <summary>
		/// Obtains a list with retrieved CfeRecibido objects, using for this the filter (CfeRecibidoFilterByFechaEnvioErp) specified. 
		/// The search is including/using the fields: IdEmpresa, RucEmisor, FechaEnvioErpFrom, FechaEnvioErpTo, Anulado, IdEtiqueta, Order.
		/// </summary>
		/// <param name="td">Transaction in which execute.</param>
		/// <param name="filter">Filter to applicate in the search.</param>
		/// <param name="pageSize">Number of rows to return in the page.</param>
		/// <param name="totalRows">Number of total found according to the sent filter.</param>
		/// <param name="datosAdicionales">Indicates whether the additional data of each item is loaded.</param>
		/// <param name="loadDetalle">Indicates whether the detail is loaded.</param>
		/// <param name="loadCountDetalle">Indicates whether the detail count is loaded.</param>
		/// <param name="loadMedioPago">Indicates whether the payment methods are loaded.</param>
		/// <param name="loadCountMedioPago">Indicates whether the payment methods count is loaded.</param>
		/// <returns>List with the results obtained. If no rows pass the filter, null is returned.</returns>
		public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpFirst(ITransactionDescriptor td, CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "rp_CfeRecibidoFindWithFilterByFechaEnvioErpFirst";

				totalRows = 0;
				// Keep this parameter first, because the total is later read back by position
				// (Parameters[0]).
				AddParameterWithDirection(cmd, "SOUT_ROWAFFECTED", DbType.Int32, ParameterDirection.Output, 0);
				SqlParameter prmPageSize = AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
				SqlParameter prmIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
				if (!string.IsNullOrEmpty(filter.RutEmisor)) AddParameter(cmd, "RucEmisor", DbType.String, filter.RutEmisor);
				//FechaEnvioErpFrom debe ser 00:00 de Montevideo
				SqlParameter prmFECHAENVIOERPFrom = AddParameter(cmd, "FechaEnvioErpFrom", DbType.DateTime2, new DateTime(filter.FechaEnvioErpFrom.Year, filter.FechaEnvioErpFrom.Month, filter.FechaEnvioErpFrom.Day));
				//FechaEnvioErpTo y se guarda como FechaEnvioErp, debe ser 23:59.999 de Montevideo, por eso se incrementa un día y se envía con las 00:00.
				SqlParameter prmFECHAENVIOERPTo = AddParameter(cmd, "FechaEnvioErpTo", DbType.DateTime2, new DateTime(filter.FechaEnvioErpTo.Year, filter.FechaEnvioErpTo.Month, filter.FechaEnvioErpTo.Day).AddDays(1));
				if (filter.Anulado != null) AddParameter(cmd, "Anulado", DbType.Boolean, filter.Anulado.Value);
				if (filter.IdEtiqueta != null) AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
				if (filter.Order != null) AddParameter(cmd, "Order", DbType.String, GetSqlOrderForCfeRecibido(filter.Order.Value, false, null));
				SqlParameter prmLoadDetail = AddParameter(cmd, "LoadDetail", DbType.Boolean, loadDetalle);
				SqlParameter prmLoadCountDetail = AddParameter(cmd, "LoadCountDetail", DbType.Boolean, loadCountDetalle);
				SqlParameter prmLoadMedioPago = AddParameter(cmd, "LoadMedioPago", DbType.Boolean, loadMedioPago);
				SqlParameter prmLoadCountMedioPago = AddParameter(cmd, "LoadCountMedioPago", DbType.Boolean, loadCountMedioPago);

				// Stays null when no row is read, so callers get null rather than an empty list.
				List<CfeRecibido> list = null;
				bool hasRows = false;

				using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
				{
					while (dr != null && dr.Read())
					{
						if (list == null) list = new List<CfeRecibido>();
						CfeRecibido item = ReadCfeRecibido(dr, dr.GetInt64(0), false, false, true, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago, false);
						list.Add(item);
						hasRows = true;
					}
				}

				// Extended properties are loaded only after the reader is disposed. They run
				// further commands on the same connection, which cannot start while a reader is
				// still open on it unless MARS is enabled.
				if (hasRows)
				{
					// SOUT_ROWAFFECTED is read by index 0, so it must stay the first parameter
					// added. Output parameters are filled only once the reader is closed, so this
					// read must come after the using block. When no rows come back, totalRows
					// stays 0 rather than taking the procedure's count.
					totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
					if (datosAdicionales)
					{
						foreach (CfeRecibido item in list)
						{
							LoadCfeRecibidoExtendedProperties(td, item, filter.CargarEtiquetasCfe);
						}
					}
				}

				return list;
			}
		}

		/// <summary>
		/// Obtains a list with retrieved CfeRecibido objects, using for this the filter (CfeRecibidoFilterByFechaEnvioErp) specified. 
		/// The search is including/using the fields: IdEmpresa, FechaEnvioErpFrom, FechaEnvioErpTo, RucEmisor, Anulado, IdEtiqueta, Order.
		/// </summary>
		/// <param name="td">Transaction in which execute.</param>
		/// <param name="filter">Filter to applicate in the search.</param>
		/// <param name="pageSize">Number of rows to return in the page.</param>
		/// <param name="pageNumber">Page number to return.</param>
		/// <returns>List with the results obtained. If no rows pass the filter, null is returned.</returns>
		public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpPage(ITransactionDescriptor td, CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, int pageNumber)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "rp_CfeRecibidoFindWithFilterByFechaEnvioErpPage";

				AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
				AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);
				SqlParameter prmIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
				//FechaEnvioErpFrom debe ser 00:00 de Montevideo
				SqlParameter prmFECHAENVIOERPFrom = AddParameter(cmd, "FechaEnvioErpFrom", DbType.DateTime2, new DateTime(filter.FechaEnvioErpFrom.Year, filter.FechaEnvioErpFrom.Month, filter.FechaEnvioErpFrom.Day));
				//FechaEnvioErpTo y se guarda como FechaEnvioErp, debe ser 23:59.999 de Montevideo, por eso se incrementa un día y se envía con las 00:00.
				SqlParameter prmFECHAENVIOERPTo = AddParameter(cmd, "FechaEnvioErpTo", DbType.DateTime2, new DateTime(filter.FechaEnvioErpTo.Year, filter.FechaEnvioErpTo.Month, filter.FechaEnvioErpTo.Day).AddDays(1));
				if (!string.IsNullOrEmpty(filter.RutEmisor)) AddParameter(cmd, "RucEmisor", DbType.String, filter.RutEmisor);
				if (filter.Anulado != null) AddParameter(cmd, "Anulado", DbType.Boolean, filter.Anulado.Value);
				if (filter.IdEtiqueta != null) AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
				if (filter.Order != null) AddParameter(cmd, "Order", DbType.String, GetSqlOrderForCfeRecibido(filter.Order.Value, false, null));

				List<CfeRecibido> list = null;
				bool hasRows = false;

				using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
				{
					while (dr != null && dr.Read())
					{
						if (list == null) list = new List<CfeRecibido>();
						// The page variant never loads detail or payment methods, whatever the
						// caller wants.
						CfeRecibido item = ReadCfeRecibido(dr, dr.GetInt64(0), false, false, true, false, false, false, false, false);
						hasRows = true;
						list.Add(item);
					}
				}

				if (hasRows)
				{
					// Unlike the first-page variant, extended properties are always loaded here
					// and there is no total count.
					foreach (CfeRecibido item in list) LoadCfeRecibidoExtendedProperties(td, item, filter.CargarEtiquetasCfe);
				}

				return list;
			}
		}

		public void ExportarCfeRecibidoPorFechaEnvioErp(ITransactionDescriptor td, CfeRecibidoFilterByFechaEnvioErp filter, string columns, char separator, out int totalRows, TextWriter writer)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				// The helper sets up the command and its filter parameters, and WriteExportData
				// writes the rows to writer with the given separator and reports the row count.
				AddFilterByFechaEnvioErpParameters(cmd, filter, columns);
				WriteExportData(cmd, separator, out totalRows, writer);
			}
		}

		public void ExportarCfeRecibidoPorEstado(ITransactionDescriptor td, CfeRecibidoFilterByEstado filter, string columns, char separator, out int totalRows, TextWriter writer)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				AddFilterByEstadoParameters(cmd, filter, columns);
				WriteExportData(cmd, separator, out totalRows, writer);
			}
		}

		public void ExportarCfeRecibidoPorDeuda(ITransactionDescriptor td, CfeRecibidoFilterByDeuda filter, string columns, char separator, out int totalRows, TextWriter writer)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				AddFilterByDeudaParameters(cmd, filter, columns);
				WriteExportData(cmd, separator, out totalRows, writer);
			}
		}

		#endregion Métodos que retornan una lista de tipo SobreRecibido


		#region UpdateSobreRecibido methods

		public void UpdateCfeRecibidoAnulado(ITransactionDescriptor td, CfeRecibido entity)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.Transaction = trxDescriptor.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "rp_CfeRecibidoUpdateAnulado";

				SqlParameter prmId = AddParameter(cmd, "Id", DbType.Int64, entity.Id);
				// Checked before the command runs. An entity without IdReporteCfeAnulado throws
				// BugException and nothing is written.
				if (!entity.IdReporteCfeAnulado.HasValue) throw new BugException();
				AddParameter(cmd, "IdReporteCfeRecibidoAnulado", DbType.Int64, entity.IdReporteCfeAnulado.Value);

				ExecuteCommand(cmd);
			}
		}

		#endregion UpdateSobreRecibido methods


		#region InsertMotAnulacion methods

		private void SpCfeRecibidoInsertMotAnulacionCfeRecibido(SqlTransactionDescriptor trxDescriptor, CfeRecibido entity)
		{
			// Only entities in state Anulado with at least one reason are written. Any other case
			// returns without touching the database.
			if (entity.Estado == EstadoCfeRecibido.Anulado && entity.MotivosAnulacion != null && entity.MotivosAnulacion.Count > 0)
			{
				using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
				{
					cmd.Transaction = trxDescriptor.SqlTransaction;
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.CommandText = "rp_MotivoAnulacionCfeRecibidoInsert";

					SqlParameter prmIdCfeRecibido = AddParameter(cmd, "IdCfeRecibido", DbType.Int64, entity.Id);
					// The parameters are created once with placeholder values and then reused for
					// each reason. Only their values change inside the loop.
					SqlParameter prmOrdinal = AddParameter(cmd, "Ordinal", DbType.Int32, 0);
					SqlParameter prmMotivo = AddParameter(cmd, "Motivo", DbType.String, 0);
					SqlParameter prmGlosa = AddParameter(cmd, "Glosa", DbType.String, 0);

					// Each reason is inserted by its own call, in list order, within the caller's
					// transaction.
					foreach (MotivoAnulacionCfeRecibido entityDet in entity.MotivosAnulacion)
					{
						prmOrdinal.Value = entityDet.Ordinal;
						prmMotivo.Value = entityDet.Motivo;
						prmGlosa.Value = entityDet.Glosa;

						int rowAffected = ExecuteCommand(cmd);
					}
				}
			}
		}

		/// <summary>
		/// Inserts an entity in the manager DataBase.
		/// </summary>
		/// <param name="td">Transaction in which execute.</param>
		/// <param name="entity">Entity to insert.</param>
		public void InsertMotAnulacionCfeRecibido(ITransactionDescriptor td, CfeRecibido entity)
		{
			SpCfeRecibidoInsertMotAnulacionCfeRecibido(ToSqlTransactionDescriptor(td), entity);
		}

		#endregion InsertMotAnulacion methods

		public long ContarCfeRecibidoPorTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, string rutEmisor, CfeTypes tipoCfe, string serie, int numero)
		{
			SqlTransactionDescriptor trxDescriptor = ToSqlTransactionDescriptor(td);
			using (SqlCommand cmd = trxDescriptor.SqlConnection.CreateCommand())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Transaction = trxDescriptor.SqlTransaction;
				cmd.CommandText = "rp_CfeRecibidoCountForExistenteNroInterno";

				SqlParameter prmSqlIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
				AddParameter(cmd, "RucEmisor", DbType.String, rutEmisor);
				// The enum is sent as its underlying integer.
				AddParameter(cmd, "TipoCfe", DbType.Int32, tipoCfe);
				AddParameter(cmd, "Serie", DbType.String, serie);
				SqlParameter prmNumero = AddParameter(cmd, "Numero", DbType.Int32, numero);

				// This is the number of received documents that already share company, issuer,
				// type, series and number. A value above 0 means the combination already exists.
				return Convert.ToInt64(ExecuteScalarWithLogging(cmd));
			}
		}


		#region Fill SobreRecibido objects

		/// <summary>
		/// Reads columns by fixed ordinal (0 to 17), so the result set of every procedure that
		/// feeds this must keep that column order.
		/// </summary>
		private static SobreRecibido FillSobreRecibido(IDataRecord dr, long id, bool loadXml)
		{
			SobreRecibido item = new SobreRecibido(id)
			{
				ModoDeRecepcion = dr.GetString(1),
				IdEmpresa = dr.GetInt32(2),
				RutReceptor = dr.GetString(3),
				RucEmisor = dr.GetString(4),
				IdEmisor = dr.GetInt64(5),
				CantidadComprobantes = dr.GetInt32(6),
				FechaHoraSobre = dr.GetDateTime(7),
				Estado = (EstadoSobreRecibido)dr.GetInt32(8),
				CantidadCfeProcesados = dr.GetInt32(13),
				FileName = dr.GetString(14)
			};
			var tmpFhAlt = dr.GetDateTime(9);
			// The ticks are kept unchanged and only the kind is set to Local. No time zone
			// conversion happens.
			item.FechaHoraAlta = new DateTime(tmpFhAlt.Ticks, DateTimeKind.Local);
			if (!dr.IsDBNull(10))
			{
				// A null buffer makes GetBytes return the field length, which sizes the array
				// before the second call copies the bytes.
				long len = dr.GetBytes(10, 0, null, 0, 0);
				item.Token = new byte[len];
				dr.GetBytes(10, 0, item.Token, 0, (int)len);
			}
			if (!dr.IsDBNull(11)) item.FechaHoraRespuestaSobre = dr.GetDateTime(11);
			if (!dr.IsDBNull(12)) item.FechaHoraRespuestaCons = dr.GetDateTime(12);
			// With loadXml, column 15 must not be NULL, because it is read without a check.
			// Columns 16 and 17 may be NULL.
			if (loadXml) item.Xml = dr.GetString(15);
			if (loadXml && !dr.IsDBNull(16)) item.XmlRespuestaSobre = dr.GetString(16);
			if (loadXml && !dr.IsDBNull(17)) item.XmlSegundaRespuesta = dr.GetString(17);

			return item;
		}

		/// <summary>
		/// Adds a readable state and the issuer name only when addDescriptionForType is set. A null
		/// cachedEmisors means every row looks up its issuer again. Otherwise the dictionary is
		/// filled as a side effect and can be shared across rows.
		/// </summary>
		private SobreRecibido FillSobreRecibido(SqlDataReader dr, bool loadXml, bool addDescriptionForType, Dictionary<string, EmisorReceptor> cachedEmisors)
		{
			SobreRecibido item = FillSobreRecibido(dr, dr.GetInt64(0), loadXml);

			if (addDescriptionForType)
			{
				switch (item.Estado)
				{
					case EstadoSobreRecibido.Recibido:
						item.DescripcionEstado = "Recibido";
						break;
					case EstadoSobreRecibido.EnProceso:
						item.DescripcionEstado = "En Proceso";
						break;
					case EstadoSobreRecibido.Aceptado:
						item.DescripcionEstado = "Aceptado";
						break;
					case EstadoSobreRecibido.Rechazado:
						item.DescripcionEstado = "Rechazado";
						break;
					case EstadoSobreRecibido.Dummy:
						item.DescripcionEstado = "Dummy";
						break;
					// A duplicate envelope is shown to users as still in process.
					case EstadoSobreRecibido.Duplicado:
						item.DescripcionEstado = "En Proceso (duplicado)";
						break;
					case EstadoSobreRecibido.ErrorEnProceso:
						item.DescripcionEstado = "Error al aceptar ID de control";
						break;
					case EstadoSobreRecibido.CFERepetido:
						item.DescripcionEstado = "CFE Repetido";
						break;
					// An unlisted state gets a message naming its value instead of throwing, so
					// new enum members still display.
					default:
						item.DescripcionEstado = $"No está especificada la descripción del Estado '{item.Estado}'";
						break;
				}

				// Agrego el nombre fantasía del emisor para mostrar en la grilla
				if (string.IsNullOrEmpty(item.RucEmisor) == false)
				{
					if (cachedEmisors == null)
					{
						var emisor = EmisorReceptor.Get(item.RucEmisor);
						// RazonSocial is used only when NombreFantasia is null. An empty
						// NombreFantasia is kept as it is.
						if (emisor != null) item.NombreFantasiaRucEmisor = emisor.NombreFantasia ?? emisor.RazonSocial;
					}
					else
					{
						if (cachedEmisors.ContainsKey(item.RucEmisor))
							item.NombreFantasiaRucEmisor = cachedEmisors[item.RucEmisor].NombreFantasia ?? cachedEmisors[item.RucEmisor].RazonSocial;
						else
						{
							// Issuers that are not found are not cached, so each later row with
							// the same RUC looks them up again.
							var emisor = EmisorReceptor.Get(item.RucEmisor);
							if (emisor != null)
							{
								cachedEmisors.Add(item.RucEmisor, emisor); //agrego al cache el emisor obtenido por si vuelve a estar repetido.
								item.NombreFantasiaRucEmisor = emisor.NombreFantasia ?? emisor.RazonSocial;
							}
						}
					}
				}
			}

			return item;
		}

		#endregion Fill SobreRecibido objects
		#endregion SobreRecibido
	}
}
