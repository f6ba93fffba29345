/*
 * Runs paged and filtered queries for issued receipts through stored procedures, using the
 * command's transaction from the caller's descriptor, and builds a CfeEmitido for each row.
 * Optional filters become parameters only when they have a value, so the procedure's own defaults
 * apply otherwise. The list is created on the first row, so a query with no rows returns null
 * rather than an empty list. Where a procedure reports a total through the first, output
 * parameter, it is read after the reader is disposed and only if a row came back. A helper also
 * streams query rows to a text writer as delimited lines.
 */
#region

using System;
using System.Data;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal.SqlServer;
using BelreVex.Cfe.Dal;

#endregion

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary> SQL Server implementation of the data abstraction layer. </summary>
	public partial class SqlServerDalServices : IDalServices
    {

		#region 2019
		public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidPage(ITransactionDescriptor td, CfeEmitidoFilterByUuid filter, int pageSize, int pageUuid, bool datosAdicionales = true, string login = null)
		{
			var trx = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> listRet = null;
			using (SqlCommand sqlQuery = trx.SqlConnection.CreateCommand())
			{
				sqlQuery.Transaction = trx.SqlTransaction;
				sqlQuery.CommandType = CommandType.StoredProcedure;
				sqlQuery.CommandText = "dbo.CfeEmitidoSelectPageByUuid";
				SqlParameter pageSizeParameter = AddParameter(sqlQuery, "@PageSize", DbType.Int32, pageSize);
				SqlParameter pageNumberParameter = AddParameter(sqlQuery, "@PageUuid", DbType.Int32, pageUuid);
				SqlParameter idEmpresaParameter = AddParameter(sqlQuery, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
				SqlParameter uuidFilterParameter = AddParameter(sqlQuery, "@UuidFilter", DbType.String, filter.Uuid);
				if (filter.IdEtiqueta.HasValue)
				{
					SqlParameter idEtiquetaParameter = AddParameter(sqlQuery, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
				}
				if (filter.Order.HasValue)
				{
					// The sort flags go to the procedure as text from BuildOrderFlagsText; with no
					// Order the parameter is left out and the procedure chooses the order.
					SqlParameter orderParameter = AddParameter(sqlQuery, "@Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
				}
				if (!String.IsNullOrEmpty(login))
				{
					SqlParameter loginParameter = AddParameter(sqlQuery, "@Login", DbType.String, login);
				}
				using (SqlDataReader sqlDR = ExecuteReader(sqlQuery))
				{
					// ExecuteReader may give back null, so the null check lets the loop end
					// without rows and the method returns null.
					while (sqlDR != null && sqlDR.Read())
					{
						if (listRet == null)
							listRet = new List<CfeEmitido>();
						listRet.Add(CreateCfeEmitidoFromDataReader(sqlDR, (Int64)sqlDR.GetInt64(0),
							false, datosAdicionales, false, null, false));
					}
				}
				// Extra data is loaded only after the reader is closed, because LoadCfeEmitido
				// uses the same transaction. licenciaUCFE is passed by ref so a value it sets
				// while loading one receipt is reused for the rest of the page.
				if (listRet != null && datosAdicionales)
				{
					LicenciaUcfe licenciaUCFE = null;
					foreach (CfeEmitido cfeEmitido in listRet)
						this.LoadCfeEmitido(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUCFE, false);
				}
			}
			return listRet;
		}
		/// <summary>
		/// First-page query by receiver document that also reports the total matching rows, for
		/// later calls to GetCfeEmitidoWithFilterByReceptorPage.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorFirst(ITransactionDescriptor td, CfeEmitidoFilterByReceptor filter,
		  int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
		{
			var trx = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> listRet = null;
			using (SqlCommand sqlQuery = trx.SqlConnection.CreateCommand())
			{
				sqlQuery.Transaction = trx.SqlTransaction;
				sqlQuery.CommandType = CommandType.StoredProcedure;
				sqlQuery.CommandText = "dbo.CfeEmitidoSelectFirstPageByReceptor";
				totalRows = 0;
				// @TotalRows must stay the first parameter added, because the total is later read
				// back through Parameters[0].
				SqlParameter totalRowsParameter = AddParameterWithDirection(sqlQuery, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
				SqlParameter pageSizeParameter = AddParameter(sqlQuery, "@PageSize", DbType.Int32, pageSize);
				SqlParameter idEmpresaParameter = AddParameter(sqlQuery, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
				SqlParameter tipoDocRecepParameter = AddParameter(sqlQuery, "@TipoDocRecepFilter", DbType.Int32, filter.TipoDocRecep);
				SqlParameter docRecepParameter = AddParameter(sqlQuery, "@DocRecepFilter", DbType.String, filter.DocRecep);
				if (filter.FechaFirmaFrom.HasValue)
				{
					// Only the calendar day of FechaFirmaFrom is kept; HoraFrom, if given, is
					// added as time of day, so a day at 09:30 with a HoraFrom of 08:00 becomes
					// that day at 08:00.
					var fechaFirmaFrom = new DateTime(filter.FechaFirmaFrom.Value.Year, filter.FechaFirmaFrom.Value.Month, filter.FechaFirmaFrom.Value.Day);
					if (filter.HoraFrom.HasValue)
						fechaFirmaFrom = fechaFirmaFrom.Add(filter.HoraFrom.Value);
					SqlParameter fechaFirmaFromParameter = AddParameter(sqlQuery, "@FechaFirmaFrom", DbType.DateTime2, fechaFirmaFrom);
				}
				if (filter.FechaFirmaTo.HasValue)
				{
					var fechaFirmaTo = new DateTime(filter.FechaFirmaTo.Value.Year, filter.FechaFirmaTo.Value.Month, filter.FechaFirmaTo.Value.Day);
					// Without HoraTo the bound moves to midnight of the next day, so a To day
					// covers its whole day; with HoraTo of 18:00 it ends at 18:00 on that day.
					fechaFirmaTo = filter.HoraTo.HasValue
									   ? fechaFirmaTo.Add(filter.HoraTo.Value)
									   : fechaFirmaTo.AddDays(1);
					SqlParameter fechaFirmaToParameter = AddParameter(sqlQuery, "@FechaFirmaTo", DbType.DateTime2, fechaFirmaTo);
				}
				if (filter.IdEtiqueta.HasValue)
				{
					SqlParameter idEtiquetaParameter = AddParameter(sqlQuery, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
				}
				if (filter.Order.HasValue)
				{
					SqlParameter orderParameter = AddParameter(sqlQuery, "@Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
				}
				// The same detail flags are passed to CreateCfeEmitidoFromDataReader below, so the
				// parameters sent and the columns read come from one array.
				AddDetailParameters(sqlQuery, configuracionDetalle);
				if (!String.IsNullOrEmpty(login))
				{
					SqlParameter loginParameter = AddParameter(sqlQuery, "@Login", DbType.String, login);
				}
				bool filas_regsitros = false;
				using (SqlDataReader sqlDR = ExecuteReader(sqlQuery))
				{
					while (sqlDR != null && sqlDR.Read())
					{
						if (listRet == null)
							listRet = new List<CfeEmitido>();
						listRet.Add(CreateCfeEmitidoFromDataReader(sqlDR, (Int64)sqlDR.GetInt64(0),
							false, datosAdicionales, false, configuracionDetalle, false));
						filas_regsitros = true;
					}
				}
				// An output parameter is only filled once the reader is closed, so it is read
				// here, outside the using block. With no rows totalRows stays 0.
				if (filas_regsitros)
					totalRows = Convert.ToInt32(sqlQuery.Parameters[0].Value);
				if (listRet != null && datosAdicionales)
				{
					LicenciaUcfe licenciaUCFE = null;
					foreach (CfeEmitido cfeEmitido in listRet)
						this.LoadCfeEmitido(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUCFE, false);
				}
			}
			return listRet;
		}
		/// <summary>
		/// Later pages by receiver document use the same filters as the first-page query but take a
		/// page number and return no total; no detail flags are sent or read here.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorPage(ITransactionDescriptor td, CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
		{
			var trx = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> listRet = null;
			using (SqlCommand sqlQuery = trx.SqlConnection.CreateCommand())
			{
				sqlQuery.Transaction = trx.SqlTransaction;
				sqlQuery.CommandType = CommandType.StoredProcedure;
				sqlQuery.CommandText = "dbo.CfeEmitidoSelectPageByReceptor";
				SqlParameter pageSizeParameter = AddParameter(sqlQuery, "@PageSize", DbType.Int32, pageSize);
				SqlParameter pageNumberParameter = AddParameter(sqlQuery, "@PageNumber", DbType.Int32, pageNumber);
				SqlParameter idEmpresaParameter = AddParameter(sqlQuery, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
				SqlParameter tipoDocRecepParameter = AddParameter(sqlQuery, "@TipoDocRecepFilter", DbType.Int32, filter.TipoDocRecep);
				SqlParameter docRecepParameter = AddParameter(sqlQuery, "@DocRecepFilter", DbType.String, filter.DocRecep);
				if (filter.FechaFirmaFrom.HasValue)
				{
					var fechaFirmaFrom = new DateTime(filter.FechaFirmaFrom.Value.Year, filter.FechaFirmaFrom.Value.Month, filter.FechaFirmaFrom.Value.Day);
					if (filter.HoraFrom.HasValue)
						fechaFirmaFrom = fechaFirmaFrom.Add(filter.HoraFrom.Value);
					SqlParameter fechaFirmaFromParameter = AddParameter(sqlQuery, "@FechaFirmaFrom", DbType.DateTime2, fechaFirmaFrom);
				}
				if (filter.FechaFirmaTo.HasValue)
				{
					var fechaFirmaTo = new DateTime(filter.FechaFirmaTo.Value.Year, filter.FechaFirmaTo.Value.Month, filter.FechaFirmaTo.Value.Day);
					fechaFirmaTo = filter.HoraTo.HasValue
									   ? fechaFirmaTo.Add(filter.HoraTo.Value)
									   : fechaFirmaTo.AddDays(1);
					SqlParameter fechaFirmaToParameter = AddParameter(sqlQuery, "@FechaFirmaTo", DbType.DateTime2, fechaFirmaTo);
				}
				if (filter.IdEtiqueta.HasValue)
					AddParameter(sqlQuery, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
				if (filter.Order.HasValue)
				{
					SqlParameter orderParameter = AddParameter(sqlQuery, "@Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
				}
				if (!String.IsNullOrEmpty(login))
				{
					SqlParameter loginParameter = AddParameter(sqlQuery, "@Login", DbType.String, login);
				}
				using (SqlDataReader sqlDR = ExecuteReader(sqlQuery))
				{
					while (sqlDR != null && sqlDR.Read())
					{
						if (listRet == null)
							listRet = new List<CfeEmitido>();
						listRet.Add(CreateCfeEmitidoFromDataReader(sqlDR, (Int64)sqlDR.GetInt64(0),
							false, datosAdicionales, false, null, false));
					}
				}
				if (listRet != null && datosAdicionales)
				{
					LicenciaUcfe licenciaUCFE = null;
					foreach (CfeEmitido cfeEmitido in listRet)
						this.LoadCfeEmitido(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUCFE, false);
				}
			}
			return listRet;
		}
		/// <summary>
		/// Pages receipts of the given types signed in about the last year for a company,
		/// optionally narrowed by document type and number. Only the row data is read;
		/// LoadCfeEmitido is never called here.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidoWithFilterByUltimaActividad(ITransactionDescriptor td, int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento, string documento, int pageSize, int pageNumber, bool datosAdicionales = true)
		{
			// No receipt types means no receipt can match, so there is nothing to read (null, as
			// for no rows).
			if (tiposComprobante.Count == 0)
				return null;

			//Creando string para los datos de tipos comprobantes
			var tiposCfe= "(";
            // The types are sent as one text list. For two types with values 101 and 111 the loop
            // yields "(101, 111, ", the Remove drops the trailing comma and space, and the closing
            // bracket gives "(101, 111)".
            foreach (var tc in tiposComprobante)
                tiposCfe = tiposCfe + $"{(int)tc}, ";

			// With an empty list the text would be just "(" and this Remove would get a negative
			// index, which the early return above avoids.
			tiposCfe = tiposCfe.Remove(tiposCfe.Length - 2);
			tiposCfe = tiposCfe + ")";

			var trx = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> listRet = null;
			using (SqlCommand sqlQuery = trx.SqlConnection.CreateCommand())
			{
				sqlQuery.Transaction = trx.SqlTransaction;
				sqlQuery.CommandType = CommandType.StoredProcedure;
				sqlQuery.CommandText = "dbo.CfeConsultaSelectPageUltimaActividad";
				SqlParameter pageSizeParameter = AddParameter(sqlQuery, "@PageSize", DbType.Int32, pageSize);
				SqlParameter pageNumberParameter = AddParameter(sqlQuery, "@PageNumber", DbType.Int32, pageNumber);
				SqlParameter idEmpresaParameter = AddParameter(sqlQuery, "@IdEmpresa", DbType.Int32, idEmpresa);
				SqlParameter tiposCFEParameter = AddParameter(sqlQuery, "@TiposCfe", DbType.String, tiposCfe);
				// The lower bound is local time one year back, cut to midnight; with no matching
				// upper bound parameter, the procedure's default applies.
				DateTime haceUnAnio = DateTime.Now.AddYears(-1);
				SqlParameter fechaFirmaFromParameter = AddParameter(sqlQuery, "@FechaFirmaFrom", DbType.DateTime2, new DateTime(haceUnAnio.Year, haceUnAnio.Month, haceUnAnio.Day));
				if (tipoDocumento.HasValue)
				{
					SqlParameter tipoDocumentoParameter = AddParameter(sqlQuery, "@TipoDocumento", DbType.Int32, tipoDocumento);
				}
				// An empty string still counts as a value here and is sent, unlike login in the
				// other methods, which is skipped when null or empty.
				if (documento != null)
				{
					SqlParameter documentoParameter = AddParameter(sqlQuery, "@Documento", DbType.String, documento);
				}

				using (SqlDataReader sqlDR = ExecuteReader(sqlQuery))
				{
					while (sqlDR != null && sqlDR.Read())
					{
						if (listRet == null)
							listRet = new List<CfeEmitido>();
						listRet.Add(CreateCfeEmitidoFromDataReader(sqlDR, (Int64)sqlDR.GetInt64(0), 
							false, datosAdicionales, false, null, false));
					}
				}
			}
			return listRet;
		}

		/// <summary>
		/// Reads receipts for the item sales report between two days, both inclusive, with an
		/// optional branch, cash register and document filter, plus the total row count.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidoForReporteVentaArticulos(ITransactionDescriptor td, DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, int? idSucursal, int? idCaja, int? tipoDocumento, string numeroDocumento, out int totalRows)
		{
			var trx = ToSqlTransactionDescriptor(td);
			List<CfeEmitido> listRet = null;
			using (SqlCommand sqlQuery = trx.SqlConnection.CreateCommand())
			{
				sqlQuery.Transaction = trx.SqlTransaction;
				sqlQuery.CommandType = CommandType.StoredProcedure;
				sqlQuery.CommandText = "dbo.CfeEmitidoSelectReporteVentaArticulos";
				totalRows = 0;
				SqlParameter totalRowsParameter = AddParameterWithDirection(sqlQuery, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
				SqlParameter idEmpresaParameter = AddParameter(sqlQuery, "@IdEmpresa", DbType.Int32, idEmpresa);
				SqlParameter fechaFirmaFromParameter = AddParameter(sqlQuery, "@FechaDesde", DbType.DateTime2, new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day));
				// fechaHasta is cut to midnight and moved one day ahead so that receipts from the
				// whole last day are included.
				SqlParameter fechaFirmaToParameter = AddParameter(sqlQuery, "@FechaHasta", DbType.DateTime2, new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day).AddDays(1));
				if (idSucursal.HasValue)
				{
					SqlParameter idSucursalParameter = AddParameter(sqlQuery, "@IdSucursal", DbType.Int32, idSucursal);
				}
				if (idCaja.HasValue)
				{
					SqlParameter idCajaParameter = AddParameter(sqlQuery, "@IdCaja", DbType.Int32, idCaja);
				}
				if (tipoDocumento.HasValue)
				{
					SqlParameter tpyeDocumentoParameter = AddParameter(sqlQuery, "@TipoDocumento", DbType.Int32, tipoDocumento);
				}
				// The document number is sent under @DocRecepFilter, the same name the receiver
				// filters use.
				if(numeroDocumento!=null)
					AddParameter(sqlQuery, "@DocRecepFilter", DbType.String, numeroDocumento);

				bool filas_regsitros = false;
				using (SqlDataReader sqlDR = ExecuteReader(sqlQuery))
				{
					while (sqlDR != null && sqlDR.Read())
					{
						if (listRet == null)
							listRet = new List<CfeEmitido>();
						// Extra data is never loaded here; the six-flag array turns on only its
						// first detail flag for the rows being read.
						listRet.Add(CreateCfeEmitidoFromDataReader(sqlDR, (Int64)sqlDR.GetInt64(0),
							false, false, false, new bool[] { true, false, false, false, false, false }, false));
						filas_regsitros = true;
					}
				}
				if (filas_regsitros)
					totalRows = Convert.ToInt32(sqlQuery.Parameters[0].Value);
			}
			return listRet;
		}
		/// <summary>
		/// Writes every row of the command's result as one line of values joined by separator, with
		/// a line break only between rows, then returns the total from the command's first
		/// parameter, which the caller must add as an output parameter.
		/// </summary>
		private void WriteReaderRows(
			SqlCommand com, char separator, out int totalRows, TextWriter sw)
		{
			bool salto = false;
			// These caches live for one call only, so a company or cash register is fetched at
			// most once per export when found; ids with no match are not cached and are looked up
			// again on each row.
			Dictionary<int, Caja> cachedCajas = new Dictionary<int, Caja>();
			Dictionary<int, Empresa> cachedEmpresas = new Dictionary<int, Empresa>();
			using (SqlDataReader reader = this.ExecuteReader(com))
			{
				while (reader != null && reader.Read())
				{
					if (salto)
						sw.WriteLine();

					int rows = reader.FieldCount;
					// primero becomes true once a column has been written, so no separator comes
					// before the first written value.
					bool primero = false;
					for (int r = 0; r < rows; r++)
					{
						string name = reader.GetName(r).ToLower();
						// This check runs before the skip below, so an idnumerador column that
						// follows a written column still writes a separator and shows as an empty
						// field, while totalrows never writes one.
						if (primero && name != "totalrows")
							sw.Write(separator);

						// Columns named totalrows or idnumerador are not written as values, and a
						// skipped column does not set primero.
						if (r == 0 && name == "totalrows"
							|| name == "totalrows"
							|| name == "idnumerador")
						{
							continue;
						}

						switch (name)
						{
							case "idempresa":
								int idEmpresa = reader.GetInt32(r);
								Empresa empresa;
								if (cachedEmpresas.ContainsKey(idEmpresa))
								{
									empresa = cachedEmpresas[idEmpresa];
								}
								else
								{
									empresa = Empresa.Get(idEmpresa);
									if (empresa != null)
										cachedEmpresas.Add(idEmpresa, empresa);
								}
								// The company is written by its Rut; if no company is found the
								// numeric id is written in invariant culture instead.
								sw.Write(empresa == null ? idEmpresa.ToString(CultureInfo.InvariantCulture) : empresa.Rut);
								break;
							case "idcaja":
								// A null register id is written through FormatColumnValue like any
								// other column, before GetInt32 could be called on it.
								if (reader.IsDBNull(r))
								{
									sw.Write(FormatColumnValue(reader, r));
									break;
								}
								int idCaja = reader.GetInt32(r);
								Caja caja;
								if (cachedCajas.ContainsKey(idCaja))
								{
									caja = cachedCajas[idCaja];
								}
								else
								{
									caja = Caja.Get(idCaja);
									if (caja != null)
										cachedCajas.Add(idCaja, caja);
								}
								// A cached or fetched register whose Id differs from the row's id
								// is fetched again before its terminal code is written.
								if (caja == null || caja.Id != idCaja)
									caja = Caja.Get(idCaja);

								// Without a register the numeric id is written instead of
								// CodigoTerminal.
								sw.Write(caja == null ? idCaja.ToString(CultureInfo.InvariantCulture) : caja.CodigoTerminal);
								break;
							default:
								sw.Write(FormatColumnValue(reader, r));
								break;
						}

						primero = true;

					}

					salto = true;
				}
			}

			totalRows = 0;
			// The output total is taken only when at least one row was written; otherwise
			// totalRows is 0.
			if (salto)
				totalRows = Convert.ToInt32(com.Parameters[0].Value);
		}
        #endregion
    }
}
