/*
 * Reads issued invoice documents through stored procedures and maps each result row to a
 * CfeEmitido with LeerCfeEmitido. Every method turns the caller's transaction descriptor into a
 * SQL connection and transaction, builds a stored-procedure command whose procedure and parameter
 * names come from StringTable, runs it, and reads rows. The two filtered listing methods can then
 * load extra data per item, and two reference lookups load XML for selected items. Most list
 * methods return null rather than an empty list when no row is read, so callers must check for
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Invoicing;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
	public partial class SqlServerDalServices : IDalServices
	{
		/// <summary>
		/// Returns the first page of pending documents and, through the output parameter, the total
		/// number of matching rows for paging. configuracionDetalle is passed both to the command
		/// and to LeerCfeEmitido so the columns requested and the columns read agree.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(ITransactionDescriptor td, CfeEmitidoFilterPendientes filtro, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> cfesEmitidos = null;
			// totalRows stays 0 whenever the procedure returns no rows, because the output value
			// is only read when at least one row was seen.
			totalRows = 0;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27251);

				// The output parameter is added first so it sits at index 0 of command.Parameters,
				// where the total count is read back below.
				AddParameterWithDirection(command, StringTable.GetString(1643), DbType.Int32, ParameterDirection.Output, 0);
				AddParameter(command, StringTable.GetString(1664), DbType.Int32, pageSize);
				AddParameter(command, StringTable.GetString(762), DbType.Int32, ((CfeEmitidoFilter)filtro).IdEmpresa);
				// The lower bound keeps only the date part of FechaComprobanteDesde, so any time
				// of day on the start day becomes midnight of that day.
				AddParameter(command, StringTable.GetString(16954), DbType.DateTime2, new DateTime(filtro.FechaComprobanteDesde.Year, filtro.FechaComprobanteDesde.Month, filtro.FechaComprobanteDesde.Day));
				// The upper bound is midnight of the day after FechaComprobanteHasta, so a Hasta
				// value at any time on day D becomes midnight of D+1 and the whole of day D is
				// covered.
				AddParameter(command, StringTable.GetString(16977), DbType.DateTime2, new DateTime(filtro.FechaComprobanteHasta.Year, filtro.FechaComprobanteHasta.Month, filtro.FechaComprobanteHasta.Day).AddDays(1));

				// Each optional filter is added only when it has a value; a null filter leaves
				// that parameter off the command entirely.
				if (filtro.Moneda != null)
					AddParameter(command, StringTable.GetString(17000), DbType.String, filtro.Moneda);
				if (filtro.TipoCfe != null)
					AddParameter(command, StringTable.GetString(822), DbType.Int32, filtro.TipoCfe.Value);
				if (filtro.IdEtiqueta != null)
					AddParameter(command, StringTable.GetString(10940), DbType.Int32, filtro.IdEtiqueta.Value);
				if (filtro.ReciboEmitido != null)
					AddParameter(command, StringTable.GetString(17015), DbType.Boolean, filtro.ReciboEmitido.Value);
				if (filtro.EstadoPlataformaPago != null)
					AddParameter(command, StringTable.GetString(17044), DbType.Int32, filtro.EstadoPlataformaPago.Value);
				// IdEmpresa and Order are read through the CfeEmitidoFilter cast, and Order is
				// sent as text built by BuildOrderFlagsText.
				if (((CfeEmitidoFilter)filtro).Order != null)
					AddParameter(command, StringTable.GetString(11021), DbType.String, BuildOrderFlagsText(((CfeEmitidoFilter)filtro).Order.Value, false));
				if (filtro.PendienteDeCobro != null)
					AddParameter(command, StringTable.GetString(17087), DbType.Boolean, filtro.PendienteDeCobro.Value);
				if (filtro.Vencidos != null)
					AddParameter(command, StringTable.GetString(17122), DbType.Boolean, filtro.Vencidos.Value);
				if (filtro.IdCliente != null)
					AddParameter(command, StringTable.GetString(17141), DbType.Int64, filtro.IdCliente.Value);

				// Must match the configuracionDetalle later passed to LeerCfeEmitido for each row.
				AddDetailParameters(command, configuracionDetalle);

				if (login != null)
					AddParameter(command, StringTable.GetString(11034), DbType.String, login);

				// Ejecutar comando

				bool resultado = false;
				// ExecuteReader may return null, which the loop condition guards; in that case the
				// method returns null.
				using (SqlDataReader reader = ExecuteReader(command))
				{
					while (reader != null && reader.Read())
					{
						if (cfesEmitidos == null)
							cfesEmitidos = new List<CfeEmitido>();

						// Column 0 is read as Int64 and passed as the second argument of
						// LeerCfeEmitido.
						cfesEmitidos.Add(LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: datosAdicionales, detallePago: false, configuracionDetalle: configuracionDetalle));
						resultado = true;
					}
				}

				// The output parameter is read only after the reader's using block has closed it,
				// since ADO.NET fills output parameters only once the reader is closed.
				if (resultado)
					totalRows = Convert.ToInt32(command.Parameters[0].Value);

				// Extra data is loaded in a second pass, after the reader is closed, because
				// CargarDatosAdicionales issues its own commands on the same transaction.
				if (cfesEmitidos != null && datosAdicionales)
				{
					// Licencia Ucfe
					LicenciaUcfe licenciaUcfe = null;

					// licenciaUcfe starts null and is passed by ref, so a value set by one call is
					// seen by the following calls in this loop.
					foreach (CfeEmitido cfe in cfesEmitidos)
					{
						CargarDatosAdicionales(cfe, filtro.CargarEtiquetasCfe, td, ref licenciaUcfe);
					}
				}
			}

			return cfesEmitidos;
		}

		/// <summary>
		/// Same filtered query as the first-page method but for an explicit pageNumber, with no
		/// total-count output and no detail configuration. Optional filters follow the same
		/// null-means-omitted rule.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(ITransactionDescriptor td, CfeEmitidoFilterPendientes filtro, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> cfesEmitidos = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27336);

				// Page number and page size are both sent to the procedure, which does the paging;
				// this method reads back only the rows of that page.
				AddParameter(command, StringTable.GetString(1749), DbType.Int32, pageNumber);
				AddParameter(command, StringTable.GetString(1664), DbType.Int32, pageSize);
				AddParameter(command, StringTable.GetString(762), DbType.Int32, ((CfeEmitidoFilter)filtro).IdEmpresa);
				AddParameter(command, StringTable.GetString(16954), DbType.DateTime2, new DateTime(filtro.FechaComprobanteDesde.Year, filtro.FechaComprobanteDesde.Month, filtro.FechaComprobanteDesde.Day));
				AddParameter(command, StringTable.GetString(16977), DbType.DateTime2, new DateTime(filtro.FechaComprobanteHasta.Year, filtro.FechaComprobanteHasta.Month, filtro.FechaComprobanteHasta.Day).AddDays(1));

				if (filtro.Moneda != null)
					AddParameter(command, StringTable.GetString(17000), DbType.String, filtro.Moneda);
				if (filtro.TipoCfe != null)
					AddParameter(command, StringTable.GetString(822), DbType.Int32, filtro.TipoCfe.Value);
				if (filtro.IdEtiqueta != null)
					AddParameter(command, StringTable.GetString(10940), DbType.Int32, filtro.IdEtiqueta.Value);
				if (((CfeEmitidoFilter)filtro).Order != null)
					AddParameter(command, StringTable.GetString(11021), DbType.String, BuildOrderFlagsText(((CfeEmitidoFilter)filtro).Order.Value, false));
				if (filtro.ReciboEmitido != null)
					AddParameter(command, StringTable.GetString(17015), DbType.Boolean, filtro.ReciboEmitido.Value);
				if (filtro.EstadoPlataformaPago != null)
					AddParameter(command, StringTable.GetString(17044), DbType.Int32, filtro.EstadoPlataformaPago.Value);
				if (filtro.PendienteDeCobro != null)
					AddParameter(command, StringTable.GetString(17087), DbType.Boolean, filtro.PendienteDeCobro.Value);
				if (filtro.Vencidos != null)
					AddParameter(command, StringTable.GetString(17122), DbType.Boolean, filtro.Vencidos.Value);
				if (filtro.IdCliente != null)
					AddParameter(command, StringTable.GetString(17141), DbType.Int64, filtro.IdCliente.Value);
				if (login != null)
					AddParameter(command, StringTable.GetString(11034), DbType.String, login);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command))
				{
					while (reader != null && reader.Read())
					{
						if (cfesEmitidos == null)
							cfesEmitidos = new List<CfeEmitido>();

						// Unlike the first-page method, no configuracionDetalle is passed, so
						// LeerCfeEmitido uses its default for that argument.
						cfesEmitidos.Add(LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: datosAdicionales, detallePago: false));
					}
				}

				// Same second pass as in the first-page method, sharing one licenciaUcfe across
				// all items.
				if (cfesEmitidos != null && datosAdicionales)
				{
					// Licencia Ucfe
					LicenciaUcfe licenciaUcfe = null;

					foreach (CfeEmitido cfe in cfesEmitidos)
					{
						CargarDatosAdicionales(cfe, filtro.CargarEtiquetasCfe, td, ref licenciaUcfe);
					}
				}
			}

			return cfesEmitidos;
		}

		/// <summary>
		/// Lists the documents of one client account in a currency and date range. Rows are mapped
		/// only when esCfe is true; with esCfe false the list is still created on the first row but
		/// left empty, so the result is an empty list rather than null whenever rows exist.
		/// </summary>
		public List<CfeBase> GetComprobantesCuentaCliente(ITransactionDescriptor td, long idCliente, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool esCfe, bool? cargarReferencias = default)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeBase> cfe = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27419);

				AddParameter(command, StringTable.GetString(17141), DbType.Int64, idCliente);
				AddParameter(command, StringTable.GetString(17000), DbType.String, moneda);
				// Same date-only lower bound and next-midnight upper bound as the filtered
				// listings.
				AddParameter(command, StringTable.GetString(16954), DbType.DateTime2, new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day));
				AddParameter(command, StringTable.GetString(16977), DbType.DateTime2, new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day).AddDays(1));

				// The references flag is sent only when the caller gave a value; null leaves it
				// off the command.
				if (cargarReferencias != null)
					AddParameter(command, StringTable.GetString(27480), DbType.Boolean, cargarReferencias);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command))
				{
					while (reader != null && reader.Read())
					{
						if (cfe == null)
							cfe = new List<CfeBase>();

						if (esCfe)
						{
							CfeEmitido cfeEmitido = LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false);

							if (cargarReferencias != null && cargarReferencias.Value)
							{
								// The four reference values are read by position from the end of
								// the row, so they must stay the last four columns of the result,
								// in this order.
								cfeEmitido.SeriePrimeraRef = reader.GetStringOrDefault(reader.FieldCount - 4);
								cfeEmitido.NumeroPrimeraRef = reader.GetInt32OrDefault(reader.FieldCount - 3);
								cfeEmitido.TipoCfePrimeraRef = (CfeTypes?)reader.GetInt32OrDefault(reader.FieldCount - 2);
								cfeEmitido.CountRef = reader.GetInt32OrDefault(reader.FieldCount - 1);
							}

							cfe.Add(cfeEmitido);
						}
					}
				}

				// XML is loaded after the reader is closed, only for items whose ToString matches
				// the StringTable entry, using CargarXmlCfeEmitido on the same transaction.
				if (cfe != null)
				{
					foreach (CfeBase comprobante in cfe)
					{
						if (comprobante.ToString() == StringTable.GetString(8172))
							CargarXmlCfeEmitido(td, comprobante as CfeEmitido);
					}
				}
			}

			return cfe;
		}

		/// <summary>
		/// Returns the documents linked to idComprobante for the given reference type, loading XML
		/// afterwards for items that match by ToString.
		/// </summary>
		public List<CfeBase> GetNotasCreditoRelacionadas(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeBase> comprobantesNeg = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27517);

				AddParameter(command, StringTable.GetString(27598), DbType.Int64, idComprobante);
				// The enum is passed as the value of an Int32 parameter.
				AddParameter(command, StringTable.GetString(27627), DbType.Int32, tipoReferenciado);

				// Ejecutar comando
				using (SqlDataReader reader = ExecuteReader(command))
				{
					while (reader != null && reader.Read())
					{
						if (comprobantesNeg == null)
							comprobantesNeg = new List<CfeBase>();
						// Rows are mapped only for the CfeEmitido and Factura reference types; any
						// other type yields an empty list once a row is read, or null when none
						// is.
						if ((tipoReferenciado == TipoReferencia.CfeEmitido || tipoReferenciado == TipoReferencia.Factura))
							comprobantesNeg.Add(LeerCfeEmitido(reader, idEmpresa: reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false));
					}
				}

				if (comprobantesNeg != null)
				{
					foreach (CfeBase comprobante in comprobantesNeg)
					{
						// Same ToString match and XML load as in GetComprobantesCuentaCliente.
						if (comprobante.ToString() == StringTable.GetString(8172))
							CargarXmlCfeEmitido(td, comprobante as CfeEmitido);
					}
				}
			}

			return comprobantesNeg;
		}

		/// <summary>
		/// Returns the documents referenced by idReferencia for the given reference type; no XML is
		/// loaded here.
		/// </summary>
		public List<CfeBase> GetComprobantesRelacionadosNotaCredito(ITransactionDescriptor td, TipoReferencia tipoReferencia, long idReferencia)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeBase> comprobantesRef = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27662);

				AddParameter(command, StringTable.GetString(27749), DbType.Int64, idReferencia);
				AddParameter(command, StringTable.GetString(27776), DbType.Int32, tipoReferencia);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command))
				{
					while (reader != null && reader.Read())
					{
						if (comprobantesRef == null)
							comprobantesRef = new List<CfeBase>();
						// Only the CfeEmitido reference type maps rows; other types give an empty
						// list when rows exist.
						if (tipoReferencia == TipoReferencia.CfeEmitido)
							comprobantesRef.Add(LeerCfeEmitido(reader, idEmpresa: reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false));
					}
				}
			}

			return comprobantesRef;
		}

		/// <summary>
		/// Fetches documents by id through a single string parameter holding all ids. A null or
		/// empty list returns null without touching the database, and duplicate ids are sent as
		/// given.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosById(ITransactionDescriptor td, List<long> comprobantes)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> cfesEmitidos = null;
			// The id text starts with a StringTable prefix, then the ids joined by a StringTable
			// separator.
			string idCfes = StringTable.GetString(1674);

			if ((comprobantes != null) && (comprobantes.Count > 0))
			{
				idCfes += comprobantes[0].ToString();
				for (int i = 1; i < comprobantes.Count; i++)
				{
					// For ids 5, 8 and 13 the text becomes prefix, then "5", separator, "8",
					// separator, "13"; the separator goes only between ids, never before the
					// first.
					idCfes += StringTable.GetString(27807) + comprobantes[i].ToString();
				}

				// The command is created only when there is at least one id to send.
				using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
				{
					command.Transaction = tdSql.SqlTransaction;
					command.CommandType = System.Data.CommandType.StoredProcedure;
					command.CommandText = StringTable.GetString(27810);

					AddParameter(command, StringTable.GetString(27853), DbType.String, idCfes);

					// Ejecutar comando

					using (SqlDataReader reader = ExecuteReader(command))
					{
						while (reader != null && reader.Read())
						{
							if (cfesEmitidos == null)
								cfesEmitidos = new List<CfeEmitido>();

							cfesEmitidos.Add(LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false));
						}
					}
				}
			}
			return cfesEmitidos;
		}

		/// <summary>
		/// Returns one document for the company, or null when the procedure returns no row.
		/// CommandBehavior.SingleRow limits reading to the first row.
		/// </summary>
		public CfeEmitido GetUltimoComprobanteEmitido(ITransactionDescriptor td, int idEmpresa)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			CfeEmitido cfeEmitido = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27884);

				AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
				{
					if (reader != null && reader.Read())
					{
						cfeEmitido = LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false);
					}
				}
			}

			return cfeEmitido;
		}

		/// <summary>
		/// Same single-row pattern as GetUltimoComprobanteEmitido but with a different procedure
		/// from StringTable; null when no row is returned.
		/// </summary>
		public CfeEmitido GetUltimoComprobanteFirmado(ITransactionDescriptor td, int idEmpresa)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			CfeEmitido cfeEmitido = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(27945);

				AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
				{
					if (reader != null && reader.Read())
					{
						cfeEmitido = LeerCfeEmitido(reader, reader.GetInt64(0), description: false, datosAdicionales: false, detallePago: false);
					}
				}
			}

			return cfeEmitido;
		}

		/// <summary>
		/// Same single-row pattern with another procedure; null when no row is returned.
		/// </summary>
		public CfeEmitido GetUltimoResguardoEmitido(ITransactionDescriptor td, int idEmpresa)
		{
			SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);
			CfeEmitido cfeEmitido = null;

			using (SqlCommand command = tdSql.SqlConnection.CreateCommand())
			{
				command.Transaction = tdSql.SqlTransaction;
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = StringTable.GetString(28006);

				AddParameter(command, StringTable.GetString(762), DbType.Int32, idEmpresa);

				// Ejecutar comando

				using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
				{
					if (reader != null && reader.Read())
					{
						// Here the caller's idEmpresa is passed to LeerCfeEmitido instead of
						// column 0 of the row, unlike the two methods above.
						cfeEmitido = LeerCfeEmitido(reader, idEmpresa, description: false, datosAdicionales: false, detallePago: false);
					}
				}
			}

			return cfeEmitido;
		}
	}
}
