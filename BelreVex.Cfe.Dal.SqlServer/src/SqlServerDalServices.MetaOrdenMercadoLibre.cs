/*
 * Reads and writes Mercado Libre meta-orders, their log entries and reports through SQL Server
 * stored procedures. Each public method turns the ITransactionDescriptor into a
 * SqlTransactionDescriptor, creates a command on its connection enlisted in its transaction, adds
 * parameters, and runs it with ExecuteCommand or ExecuteReader. Rows go through the private Map
 * methods, which read columns by fixed position, so each procedure's column order must match them.
 * The XML payload is stored zlib-compressed: SaveMetaOrdenMercadoLibre compresses it on write, and
 * the mapper decompresses it only when asked. Filtered listing is split into a first call that
 * also returns the total row count and a page call for later pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;


using BelreVex.Cfe.Common.Utils;
using System.Runtime.CompilerServices;
using System.Net.Configuration;

using E = global::BelreVex.Cfe.Common.Entities.MercadoLibre;
// ReSharper disable UnusedVariable InconsistentNaming ArrangeMethodOrOperatorBody

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {
		#region Meta Orden ML

		/// <summary>
		/// Columns are read by position: 0 Id, 1 IdEmpresa, 2 NumeroOrden, 3 TipoCfe, 4 Estado, 5
		/// and 6 the dates, 7 Moneda, 8 Monto, 9 compressed XML, 10 MensajeError, 11 IdCfeEmitido,
		/// 12 IdCaja, 13 Adenda. Nullable columns use IsDBNull or the OrDefault helpers, while Id,
		/// IdEmpresa, Estado, both dates and Moneda use plain getters and so expect non-NULL
		/// values.
		/// </summary>
		private static E.MetaOrdenMercadoLibre MapMetaOrdenMercadoLibre( IDataRecord dataRecord, bool loadXml = false, bool loadCodigos = false )
		{
			E.MetaOrdenMercadoLibre entity = new E.MetaOrdenMercadoLibre
			{
				Id = dataRecord.GetInt32( 0 ),
				IdEmpresa = dataRecord.GetInt32( 1 ),
				TipoCfe = dataRecord.IsDBNull( 3 ) ? null : ( CfeTypes? )dataRecord.GetInt32( 3 ),
				NumeroOrden = dataRecord.GetStringOrDefault( 2 ),
				Estado = ( E.EstadoMetaOrdenMercadoLibre )dataRecord.GetInt32( 4 ),
				FechaComprobante = dataRecord.GetDateTime( 5 ),
                FechaUltimaConsulta = dataRecord.GetDateTime( 6 ),
				Moneda = dataRecord.GetString( 7 ),
				Monto = dataRecord.GetDecimalOrDefault( 8 ),
                MensajeError = dataRecord.GetStringOrDefault( 10 ),
				IdCfeEmitido = dataRecord.GetInt64OrDefault( 11 ),
                IdCaja = dataRecord.GetInt32OrDefault( 12 ),
                Adenda = dataRecord.GetStringOrDefault( 13 ),
            };

			// Column 9 is skipped unless the caller asked for XML, so listing queries that pass
			// loadXml false never pay for decompression.
			if ( loadXml && !dataRecord.IsDBNull( 9 ) )
			{
				// Passing a null buffer makes GetBytes return the field's total length, which
				// sizes the array for the real read below.
				long fSize = dataRecord.GetBytes( 9, 0, null, 0, 0 );
				byte[] dataZipBytes = new byte[fSize];
				// Copies the whole field, from offset 0 to fSize, into the buffer sized by the
				// first call.
				long retval = dataRecord.GetBytes( 9, 0, dataZipBytes, 0, ( int )fSize );
				// Reverses the compression applied in SaveMetaOrdenMercadoLibre, turning the
				// stored bytes back into the XML string.
				entity.Xml = ZlibUtils.ZlibCodecDecompress( dataZipBytes );
			}

			// Positions are counted from the end, so with 16 columns CodTerminal comes from column
			// 14 and CodComercio from column 15. In this file only
			// GetMetaOrdenMercadoLibreValidadaParaEmitir passes true.
			if ( loadCodigos )
			{
				//Cuendo se carga con left join agregado de codigos siempre son los ultimnos dos campos
				entity.CodTerminal = dataRecord.GetStringOrDefault( dataRecord.FieldCount - 2 );
				entity.CodComercio = dataRecord.GetStringOrDefault( dataRecord.FieldCount - 1 );
			}


			return entity;
		}

		/// <summary>
		/// Runs the insert or the update procedure and returns the value of the first parameter.
		/// That is the new id on insert and the passed id on update. Optional values that are null
		/// or empty are not added, so the procedure receives no argument for them.
		/// </summary>
		public int SaveMetaOrdenMercadoLibre( ITransactionDescriptor td, E.MetaOrdenMercadoLibre entity, bool isInsert )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = isInsert ? "sp_MetaOrdenMercadoLibre_Insert" : "sp_MetaOrdenMercadoLibre_Update";

				if ( isInsert )
				{
					// @Id has to be the first parameter in both branches, because the result is
					// read from Parameters[0] after execution.
					SqlParameter pOutID = AddParameterWithDirection( cmd, "@Id", DbType.Int32, ParameterDirection.Output, 0 );
				}
				else
				{
					// The entity's Id is cast to int to match the Int32 parameter of the update
					// procedure.
					SqlParameter pID = AddParameter( cmd, "@Id", DbType.Int32, ( int )entity.Id );
				}

				SqlParameter pIdEmpresa = AddParameter( cmd, "@IdEmpresa", DbType.Int32, entity.IdEmpresa );
				SqlParameter pNumeroOrden = AddParameter( cmd, "@NumeroOrden", DbType.String, entity.NumeroOrden );
				SqlParameter pFechaComprobante = AddParameter( cmd, "@FechaComprobante", DbType.DateTime, entity.FechaComprobante );
				SqlParameter pFechaUltimaConsulta = AddParameter( cmd, "@FechaUltimaConsulta", DbType.DateTime, entity.FechaUltimaConsulta );
				SqlParameter pMoneda = AddParameter( cmd, "@Moneda", DbType.String, entity.Moneda );

				SqlParameter pEstado = AddParameter( cmd, "@Estado", DbType.Int32, entity.Estado );
				if ( entity.TipoCfe != null )
				{
					SqlParameter pTipoCfe = AddParameter( cmd, "@TipoCfe", DbType.Int32, entity.TipoCfe.Value );
				}
				if ( entity.Monto != null )
					AddParameter( cmd, "@Monto", DbType.Decimal, entity.Monto.Value );

				// The XML is sent only when it is non-empty, and it is sent as zlib-compressed
				// bytes, which is the form MapMetaOrdenMercadoLibre expects to read back from
				// column 9.
				if ( !string.IsNullOrEmpty( entity.Xml ) )
				{
					SqlParameter pxml = AddParameter( cmd, "@Xml", DbType.Binary, ZlibUtils.ZlibCodecCompress( entity.Xml ) );
				}

				if ( !string.IsNullOrEmpty( entity.MensajeError ) )
				{
					SqlParameter pMensajeError = AddParameter( cmd, "@MensajeError", DbType.String, entity.MensajeError );
				}

				if ( entity.IdCfeEmitido != null )
				{
					SqlParameter pIdCfeEmitido = AddParameter( cmd, "@IdCfeEmitido", DbType.Int64, entity.IdCfeEmitido.Value );
				}

                if (entity.IdCaja != null)
                {
                    SqlParameter pIdCaja = AddParameter(cmd, "@IdCaja", DbType.Int32, entity.IdCaja.Value);
                }

                ExecuteCommand( cmd );

				// Parameters[0] is @Id, so an insert yields the output value set by the procedure
				// and an update echoes the id that was passed in.
				int res = Convert.ToInt32( cmd.Parameters[0].Value );
				return res;
			}
		}

		/// <summary>
		/// Returns null when no row matches. The same getXml flag goes to the procedure and to the
		/// mapper, so the mapper only reads column 9 when the procedure was asked to fill it.
		/// </summary>
		public E.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreByNumeroOrden( ITransactionDescriptor td, string numeroOrden, bool getXml )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandText = "sp_MetaOrdenMercadoLibre_GetByNumeroOrden";

				SqlParameter pNumeroOrden = AddParameter( cmd, "@NumeroOrden", DbType.String, numeroOrden );
				SqlParameter pgetXml = AddParameter( cmd, "@GetXml", DbType.Boolean, getXml );

				using ( SqlDataReader dataReader = ExecuteReader( cmd, CommandBehavior.SingleRow ) )
				{
					E.MetaOrdenMercadoLibre entity = null;
					if ( dataReader != null && dataReader.Read() )
						entity = MapMetaOrdenMercadoLibre( dataReader, getXml );

					return entity;
				}
			}
		}

		/// <summary>
		/// The state filter is always sent and the id only when given. The first row is mapped with
		/// both XML and codes, so this procedure must return the two code columns last. The method
		/// returns null when no row is found.
		/// </summary>
		public E.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir( ITransactionDescriptor td, E.EstadoMetaOrdenMercadoLibre estado, int? id )
		{
			E.MetaOrdenMercadoLibre entity = null;
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_MetaOrdenMercadoLibre_GetMetaOrdenMercadoLibreValidadaParaEmitir";

				if ( id != null )
					AddParameter( cmd, "@Id", DbType.Int32, id );

				SqlParameter pTipoCfe = AddParameter( cmd, "@Estado", DbType.Int32, estado );

				using ( SqlDataReader dataReader = ExecuteReader( cmd, CommandBehavior.SingleRow ) )
				{
					if ( dataReader != null && dataReader.Read() )
						entity = MapMetaOrdenMercadoLibre( dataReader, true, true );
				}
			}

			return entity;
		}

		/// <summary>
		/// Every returned row is mapped and each one overwrites the last, so the result is the
		/// final row read, or null when there are none.
		/// </summary>
		public E.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreById( ITransactionDescriptor td, int idOrden, bool getXml )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );
			E.MetaOrdenMercadoLibre entity = null;

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandText = "sp_MetaOrdenMercadoLibre_GetById";

				SqlParameter pId = AddParameter( cmd, "@Id", DbType.String, idOrden );
				SqlParameter pgetXml = AddParameter( cmd, "@GetXml", DbType.Boolean, getXml );

				using ( SqlDataReader dataReader = ExecuteReader( cmd ) )
				{
					while ( dataReader != null && dataReader.Read() )
						entity = MapMetaOrdenMercadoLibre( dataReader, getXml );
				}
			}

			return entity;
		}

		/// <summary>
		/// Returns the first page of up to pageSize rows, or null when nothing matches (not an
		/// empty list). It also reports the total match count through totalRows.
		/// </summary>
		public List<E.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterFirst( ITransactionDescriptor td, E.MetaOrdenMercadoLibreFilter filter, int pageSize, out int totalRows )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );
			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_MetaOrdenMercadoLibre_GetWithFilterFirst";

				totalRows = 0;
				// @TotalRows is added first because it is read back afterwards as Parameters[0].
				SqlParameter pOutTotalRows = AddParameterWithDirection( cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0 );
				SqlParameter pfirstPageSize = AddParameter( cmd, "@FirstPageSize", DbType.Int32, pageSize );
				SqlParameter pIdEmpresa = AddParameter( cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa );

				if ( filter.Estado.HasValue )
					AddParameter( cmd, "@Estado", DbType.Int32, filter.Estado );

				// The time part is dropped, so the lower bound starts at midnight of FechaDesde.
				if ( filter.FechaDesde.HasValue )
					AddParameter( cmd, "@FechaDesde", DbType.DateTime, new DateTime( filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day ) );

				// Truncating the date and adding one day makes an upper bound covering the whole
				// day: day D at 15:30 becomes midnight of D+1.
				if ( filter.FechaHasta.HasValue )
					AddParameter( cmd, "@FechaHasta", DbType.DateTime, new DateTime( filter.FechaHasta.Value.Year, filter.FechaHasta.Value.Month, filter.FechaHasta.Value.Day ).AddDays( 1 ) );

				List<E.MetaOrdenMercadoLibre> res = null;
				bool any = false;
				using ( SqlDataReader dataReader = ExecuteReader( cmd ) )
				{
					while ( dataReader != null && dataReader.Read() )
					{
						if ( res == null )
							res = new List<E.MetaOrdenMercadoLibre>();

						res.Add( MapMetaOrdenMercadoLibre( dataReader, false ) );

						any = true;
					}
				}

				// Output parameters are read only after the reader is disposed, since SQL Server
				// sends them after the result rows. When no row came back, totalRows stays 0.
				if ( any )
					totalRows = Convert.ToInt32( cmd.Parameters[0].Value );

				return res;
			}
		}

		/// <summary>
		/// Fetches one page with the same filter rules as the first-page call but no total count,
		/// sending the dates as DateTime2. It returns null when the page is empty.
		/// </summary>
		public List<E.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterPage( ITransactionDescriptor td, E.MetaOrdenMercadoLibreFilter filter, int pageSize, int pageNumber )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );
			List<E.MetaOrdenMercadoLibre> res = null;
			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_MetaOrdenMercadoLibre_GetWithFilterPage";

				SqlParameter pPageSize = AddParameter( cmd, "@PageSize", DbType.Int32, pageSize );
				SqlParameter pPageNumber = AddParameter( cmd, "@PageNumber", DbType.Int32, pageNumber );
				SqlParameter pIdEmpresa = AddParameter( cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa );

				if ( filter.Estado.HasValue )
				{
					SqlParameter pEstado = AddParameter( cmd, "@Estado", DbType.Int32, filter.Estado );
				}

				if ( filter.FechaDesde.HasValue )
					AddParameter( cmd, "@FechaDesde", DbType.DateTime2, new DateTime( filter.FechaDesde.Value.Year, filter.FechaDesde.Value.Month, filter.FechaDesde.Value.Day ) );

				if ( filter.FechaHasta.HasValue )
					AddParameter( cmd, "@FechaHasta", DbType.DateTime2, new DateTime( filter.FechaHasta.Value.Year, filter.FechaHasta.Value.Month, filter.FechaHasta.Value.Day ).AddDays( 1 ) );

				using ( SqlDataReader dataReader = ExecuteReader( cmd ) )
				{
					while ( dataReader != null && dataReader.Read() )
					{
						if ( res == null )
							res = new List<E.MetaOrdenMercadoLibre>();

						res.Add( MapMetaOrdenMercadoLibre( dataReader, false ) );
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Returns the log entries of one meta-order, or null when it has none.
		/// </summary>
		public List<E.BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden( ITransactionDescriptor td, int idMetaOrden )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );
			List<E.BitacoraMetaOrdenMercadoLibre> res = null;
			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				// This command is enlisted in sqlTd's transaction, like the other commands
				// here.
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_BitacoraMetaOrdenMercadoLibre_GetByIdMetaOrden";

				SqlParameter pId = AddParameter( cmd, "@IdMetaOrden", DbType.Int32, idMetaOrden );

				using ( SqlDataReader dataReader = ExecuteReader( cmd ) )
				{
					while ( dataReader != null && dataReader.Read() )
					{
						if ( res == null )
							res = new List<E.BitacoraMetaOrdenMercadoLibre>();

						// The entry id is read from column 0 here and handed to the mapper, which
						// reads the remaining columns itself.
						res.Add( MapBitacoraMetaOrden( dataReader, dataReader.GetInt32( 0 ) ) );
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Expects columns 1 IdMetaOrden, 2 FechaEntrada, 3 Comentario and 4 Usuario. The given id
		/// goes to the constructor and is also assigned to Id.
		/// </summary>
		private static E.BitacoraMetaOrdenMercadoLibre MapBitacoraMetaOrden( IDataRecord dataRecord, int _id )
		{
			return new E.BitacoraMetaOrdenMercadoLibre( _id )
			{
				Id = _id
				,
				IdMetaOrden = dataRecord.GetInt32( 1 )
				,
				FechaEntrada = dataRecord.GetDateTime( 2 )
				,
				Comentario = dataRecord.GetString( 3 )
				,
				Usuario = dataRecord.GetString( 4 )
			};
		}

		public int InsertBitacoraMetaOrden( ITransactionDescriptor td, E.BitacoraMetaOrdenMercadoLibre entidad )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_BitacoraMetaOrdenMercadoLibre_Insert";

				// This output parameter must stay first, because the new id is read from
				// Parameters[0].
				AddParameterWithDirection( cmd, "@Id", DbType.Int32, ParameterDirection.Output, 0 );

				SqlParameter pIdMetaOrden = AddParameter( cmd, "@IdMetaOrden", DbType.Int32, entidad.IdMetaOrden );
				SqlParameter pFechaEntrada = AddParameter( cmd, "@FechaEntrada", DbType.DateTime, entidad.FechaEntrada );
				SqlParameter pUsuario = AddParameter( cmd, "@Usuario", DbType.String, entidad.Usuario );
				SqlParameter pComentario = AddParameter( cmd, "@Comentario", DbType.String, entidad.Comentario );

				ExecuteCommand( cmd );

				entidad.Id = Convert.ToInt32( cmd.Parameters[0].Value );

				return entidad.Id;
			}
		}

        #endregion

		/// <summary>
		/// The id comes from the caller rather than from column 0. Column 7 fills the 8-byte
		/// RowVersion array, and column 8 may be NULL, in which case UltimoIdVersionReporte keeps
		/// its default.
		/// </summary>
		private static Reporte MapReporte( IDataRecord dataRecord, long id )
		{
			Reporte entity = new Reporte( id )
			{
				IdEmpresa = dataRecord.GetInt32( 1 ),
				FechaReporte = dataRecord.GetDateTime( 2 ),
				ModoDeEnvio = dataRecord.GetString( 3 ),
				SecuenciaEnvio = dataRecord.GetInt32( 4 ),
				DebeRegenerarse = dataRecord.GetBoolean( 5 ),
				Estado = ( EstadoReporte )dataRecord.GetInt32( 6 ),
				RowVersion = new byte[8]
			};

			// GetBytes copies at most 8 bytes from column 7 into the preallocated RowVersion
			// buffer.
			long readBytes = dataRecord.GetBytes( 7, 0, entity.RowVersion, 0, 8 );

			if ( !dataRecord.IsDBNull( 8 ) )
				entity.UltimoIdVersionReporte = dataRecord.GetInt64( 8 );

			return entity;
		}

		/// <summary>
		/// Returns null when no row is found. The extended properties are loaded only for a found
		/// report and only when cargarPropiedadesExtendidas is true.
		/// </summary>
		public Reporte GetReporte( ITransactionDescriptor td, long id, bool cargarPropiedadesExtendidas = false )
		{
			SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor( td );

			using ( SqlCommand cmd = sqlTd.SqlConnection.CreateCommand() )
			{
				cmd.Transaction = sqlTd.SqlTransaction;
				cmd.CommandType = CommandType.StoredProcedure;
				// The procedure name is taken from SqlTextCatalog.StringTable by its numeric key,
				// not written as a literal like the other commands.
				cmd.CommandText = SqlTextCatalog.StringTable.Get( 128816 );

				SqlParameter pId = AddParameter( cmd, "@Id", DbType.Int64, id );

				using ( SqlDataReader dataReader = ExecuteReader( cmd, CommandBehavior.SingleRow ) )
				{
					Reporte entity = null;
					if ( dataReader != null && dataReader.Read() )
					{
						entity = MapReporte( dataReader, id );
						if ( cargarPropiedadesExtendidas )
							LoadReportePropiedadesExtendidas( entity );
					}

					return entity;
				}
			}
		}
    }
}
