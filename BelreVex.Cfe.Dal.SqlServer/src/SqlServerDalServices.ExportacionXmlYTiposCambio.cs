/*
 * Provides SQL Server data access for XML export records, exchange rates, retention/perception
 * codes and per-company memory export account settings. Every public method converts the
 * transaction descriptor with ToSqlTransactionDescriptor, creates a command on its connection,
 * enlists it in the descriptor's transaction and runs a stored procedure. Export listings are
 * paged in two steps: a first call returns one page plus the total row count, and later calls
 * fetch further pages with the same filter. Methods that return lists give null, not an empty
 * list, when the procedure yields no rows. The private static readers map result columns by
 * position, so they depend on each procedure's column order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using BelreVex.Cfe.Common.Entities;
using System.Transactions;
using BelreVex.Cfe.Common;
using Trx;
using System.Windows.Forms;


namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Records a new state for an export, stamped with the application's local clock
        /// (DateTime.Now) rather than the database's. The three optional text fields are sent only
        /// when non-empty, so a null and an empty string behave the same: the parameter is left off
        /// and the procedure's own default applies. A field therefore cannot be cleared by setting
        /// it to an empty string.
        /// </summary>
        public void SetEstadoExportacionXml(ITransactionDescriptor td, ExportacionXml exportacion, EstadoExportacionXml estado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.Cfe.spSetEstadoExportacion";

                AddParameter(cmd, "@IdExportacion", DbType.Int32, exportacion.Id);
                AddParameter(cmd, "@Estado", DbType.Int32, estado);
                AddParameter(cmd, "@FechaEstado", DbType.DateTime, DateTime.Now);

                if (!string.IsNullOrEmpty (exportacion.Informacion))
                    AddParameter(cmd, "@Informacion", DbType.String, exportacion.Informacion);

                if (!string.IsNullOrEmpty(exportacion.LinkDescarga))
                    AddParameter(cmd, "@LinkDescarga", DbType.String, exportacion.LinkDescarga);

                if (!string.IsNullOrEmpty(exportacion.NombreArchivo))
                    AddParameter(cmd, "@NombreArchivo", DbType.String, exportacion.NombreArchivo);

                int filas = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Runs the first-page query and reports the total matching row count through totalRows.
        /// totalRows is set to 0 before the command runs and stays 0 when no rows come back.
        /// </summary>
        public List<ExportacionXml> GetExportacionesXmlWithFilterFirst(ITransactionDescriptor td, ExportacionXmlFilter filtro, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.CommandText = "BelreVex.Cfe.spGetExportacionesWithFilterFirst";

                totalRows = 0;

                // The output parameter must be added first because the count is read back later as
                // cmd.Parameters[0]. Inserting any parameter ahead of it would make that read
                // return a different parameter's value.
                SqlParameter totalRowsParam = AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, filtro.IdEmpresa);

                // Only the date part of the From bound is sent, so any time of day on the filter
                // is dropped.
                if (filtro.FechaExportacionFrom.HasValue == true)
                    AddParameter(cmd, "@FechaExportacionFrom", DbType.DateTime, new DateTime(filtro.FechaExportacionFrom.Value.Year, filtro.FechaExportacionFrom.Value.Month, filtro.FechaExportacionFrom.Value.Day));

                // The To bound is cut to midnight and moved forward one day, so the whole last day
                // is included. For example, a To of day D at 14:30 is sent as midnight at the
                // start of day D+1.
                if (filtro.FechaExportacionTo.HasValue == true)
                    AddParameter(cmd, "@FechaExportacionTo", DbType.DateTime, new DateTime(filtro.FechaExportacionTo.Value.Year, filtro.FechaExportacionTo.Value.Month, filtro.FechaExportacionTo.Value.Day).AddDays(1));

                if (filtro.Estado.HasValue == true)
                    AddParameter(cmd, "@Estado", DbType.Int32, filtro.Estado.Value);

                // The export type is sent as a string token, not as the enum's number. An enum
                // value with no case here leaves t as an empty string, and that empty string is
                // still sent as @Tipo.
                if (filtro.Tipo.HasValue == true)
                {
                    string t = "";
                    switch(filtro.Tipo.Value)
                    {
                        case TipoExportacionXml.Compras: t = "@TipoCompras"; break;
                        case TipoExportacionXml.Gastos:  t = "@TipoGastos"; break;
                        case TipoExportacionXml.Proveedores:t = "@TipoProveedores"; break;
                        case TipoExportacionXml.Aliado: t = "@TipoAliado"; break;
                        case TipoExportacionXml.Familia: t = "@TipoFamilia"; break;
                        case TipoExportacionXml.Producto: t = "@TipoProducto"; break;
                        case TipoExportacionXml.Stock: t = "@TipoStock"; break;
                    }

                    SqlParameter tipo = AddParameter(cmd, "@Tipo", DbType.String, t);
                }

                // lst is created only when the first row arrives, so an empty result returns null.
                List<ExportacionXml> lst = null;
                bool exec = false;
                using (SqlDataReader reader = ExecuteReader (cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lst == null)
                            lst = new List<ExportacionXml>();

                        // The id from column 0 is passed to ReadExportacionXml separately from the
                        // reader itself.
                        lst.Add(ReadExportacionXml(reader, reader.GetInt32(0)));
                        exec = true;
                    }
                }

                // ADO.NET fills output parameters only after the data reader is closed, which is
                // why the count is read after the reader's using block ends. The count is read
                // only if at least one row was returned; otherwise totalRows keeps its initial 0.
                if (exec == true)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                return lst;
            }


        }

        /// <summary>
        /// Fetches one page of exports without a total count. It builds the same filter parameters
        /// as the first-page method, so both should be given the same filter for the pages to line
        /// up. pageNumber is passed through unchanged, and its base and meaning are decided by the
        /// procedure.
        /// </summary>
        public List<ExportacionXml> GetExportacionesXmlWithFilterPage(ITransactionDescriptor td, ExportacionXmlFilter filtro, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.CommandText = "BelreVex.Cfe.spGetExportacionesWithFilterPage";

                AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "@PageNumber", DbType.Int32, pageNumber);
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, filtro.IdEmpresa);

                // Same date handling as in the first-page query: From is cut to its day, and To
                // becomes midnight of the following day.
                if(filtro.FechaExportacionFrom.HasValue == true)
                    AddParameter(cmd, "@FechaExportacionFrom", DbType.DateTime, new DateTime (filtro.FechaExportacionFrom.Value.Year, filtro.FechaExportacionFrom.Value.Month, filtro.FechaExportacionFrom.Value.Day));

                if (filtro.FechaExportacionTo.HasValue == true)
                    AddParameter(cmd, "@FechaExportacionTo", DbType.DateTime, new DateTime (filtro.FechaExportacionTo.Value.Year, filtro.FechaExportacionTo.Value.Month, filtro.FechaExportacionTo.Value.Day).AddDays (1));

                if (filtro.Estado.HasValue)
                    AddParameter(cmd, "@Estado", DbType.Int32, filtro.Estado.Value);

                if (filtro.Tipo.HasValue == true)
                {
                    string t = "";
                    switch (filtro.Tipo.Value)
                    {
                        case TipoExportacionXml.Compras: t = "@TipoCompras"; break;
                        case TipoExportacionXml.Gastos: t = "@TipoGastos"; break;
                        case TipoExportacionXml.Proveedores: t = "@TipoProveedores"; break;
                        case TipoExportacionXml.Aliado: t = "@TipoAliado"; break;
                        case TipoExportacionXml.Familia: t = "@TipoFamilia"; break;
                        case TipoExportacionXml.Producto: t = "@TipoProducto"; break;
                        case TipoExportacionXml.Stock: t = "@TipoStock"; break;
                    }

                    AddParameter(cmd, "@Tipo", DbType.String, t);
                }


                // The list is returned from inside the using blocks, so the reader and the command
                // are disposed as the method returns. If there are no rows, the result is null.
                using (SqlDataReader reader = ExecuteReader (cmd, CommandBehavior.Default))
                {
                    List<ExportacionXml> lst = null;

                    while (reader != null && reader.Read())
                    {
                        if (lst == null)
                            lst = new List<ExportacionXml>();

                        lst.Add(ReadExportacionXml(reader, reader.GetInt32(0)));
                    }

                    return lst;
                }
            }
        }

        #region TiposCambios

        /// <summary>
        /// Maps a row by position: IdEmpresa, TipoMoneda, Fecha, Valor in columns 0 to 3. None of
        /// these columns is checked for DB null, so the query must return values in all four.
        /// </summary>
        private static TipoCambio ReadTipoCambio(IDataRecord dataReader)
        {
            TipoCambio p = new TipoCambio()
                                {
                                    IdEmpresa = dataReader.GetInt32(0),
                                    TipoMoneda = dataReader.GetString(1),
                                    Fecha = dataReader.GetDateTime(2),
                                    Valor = dataReader.GetDecimal(3),
                                };

            return p;
        }

        /// <summary>
        /// Reads at most one rate for the company, currency and date; CommandBehavior.SingleRow
        /// limits the reader to the first row. Returns null when the procedure returns no row.
        /// Fecha is sent exactly as given, including any time of day.
        /// </summary>
        public TipoCambio GetTipoCambio(ITransactionDescriptor td, int IdEmpresa, String TipoMoneda, DateTime Fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.Cfe.spGetTipoCambio";

                // StringFixedLength sends the currency code as a fixed-length string parameter.
                AddParameter(cmd, "@TipoMoneda", DbType.StringFixedLength, TipoMoneda);
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, IdEmpresa);
                AddParameter(cmd, "@Fecha", DbType.DateTime, Fecha);

                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    TipoCambio p = null;
                    if (reader != null && reader.Read())
                    {
                        p = ReadTipoCambio(reader);
                    }

                    return p;
                }
            }
        }


        /// <summary>
        /// Saves a rate keyed by currency, company and date. There is no branching here between
        /// insert and update; the same procedure call is made in both cases. Fecha is passed
        /// unmodified, unlike the export filters, which cut dates to whole days.
        /// </summary>
        public void InsertUpdateTipoCambio(ITransactionDescriptor td, TipoCambio entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.Cfe.spSaveTipoCambio";

                AddParameter(cmd, "@TipoMoneda", DbType.StringFixedLength, entity.TipoMoneda);
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, entity.IdEmpresa);
                AddParameter(cmd, "@Fecha", DbType.DateTime, entity.Fecha);
                SqlParameter Valor = AddParameter(cmd, "@Valor", DbType.Decimal, entity.Valor);

                int filas = ExecuteCommand(cmd);
            }

        }
        #endregion

        #region Retenciones y Percepciones desde bd local
        /// <summary>
        /// Searches retention/perception codes with the given pattern, which is passed to the
        /// procedure unchanged. Returns null rather than an empty list when nothing matches.
        /// </summary>
        public List<RetencionPercepcion> BuscarRetencionesPercepciones(ITransactionDescriptor td, string pattern)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                // As in the other methods, the command runs inside the descriptor's transaction.
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.CommandText = "BelreVex.Cfe.spRZGetRetencionesPercepcionesPorPatron";

                SqlParameter Patron = AddParameter(cmd, "@Patron", DbType.String, pattern);

                List<RetencionPercepcion> lret = null;
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lret == null)
                            lret = new List<RetencionPercepcion>();
                        lret.Add(ReadRetencionPercepcion(reader));
                    }
                }
                return lret;
            }
        }

        /// <summary>
        /// Code (column 0) and description (column 1) are required. Tasa is set only when column 2
        /// is not null, so otherwise it keeps the entity's default value.
        /// </summary>
        private RetencionPercepcion ReadRetencionPercepcion(SqlDataReader dataReader)
        {
            RetencionPercepcion ret = new RetencionPercepcion()
                {
                    Codigo = dataReader.GetInt32(0),
                    Descripcion = dataReader.GetString(1),
                   
                };
            if (!dataReader.IsDBNull(2))
                ret.Tasa = dataReader.GetDecimal(2);

            return ret;
        }
        #endregion

        #region Multi Empresa

        /// <summary>
        /// IdEmpresa is read from column 2, after the two rubro columns. Each rubro stays unset
        /// when its column is null.
        /// </summary>
        private static ExportacionMemoryHaberRetencionCompras ReadExportacionMemoryHaberRetencionCompras(IDataRecord dataReader)
        {
            ExportacionMemoryHaberRetencionCompras c = new ExportacionMemoryHaberRetencionCompras()
            {
                IdEmpresa = dataReader.GetInt32(2),
            };

            if (!dataReader.IsDBNull(0))
                c.RubroRetencion = dataReader.GetString(0);
            if (!dataReader.IsDBNull(1))
                c.RubroCreditosFiscales = dataReader.GetString(1);
            return c;
        }


        /// <summary>
        /// All three columns are read without null checks: code in 0, rubro in 1, company in 2.
        /// </summary>
        private static ExportacionMemoryDebeRetencionCompras ReadExportacionMemoryDebeRetencionCompras(IDataRecord dataReader)
        {
            ExportacionMemoryDebeRetencionCompras c = new ExportacionMemoryDebeRetencionCompras()
            {
                IdEmpresa = dataReader.GetInt32(2),
                Codigo = dataReader.GetInt32(0),
                Rubro = dataReader.GetString(1),
            };

            return c;
        
        }

        /// <summary>
        /// IdEmpresa is read from column 2, which sits between optional columns 1 and 3. Each of
        /// the three text fields is set only when its column is non-null.
        /// </summary>
        private static ExportacionMemoryHaberCompras ReadExportacionMemoryHaberCompras(IDataRecord dataReader)
        {
            ExportacionMemoryHaberCompras c = new ExportacionMemoryHaberCompras()
            {
                IdEmpresa = dataReader.GetInt32(2),
            };

            if (!dataReader.IsDBNull(0))
                c.Acreedores = dataReader.GetString(0);
            if (!dataReader.IsDBNull(1))
                c.Caja = dataReader.GetString(1);
            if(!dataReader.IsDBNull(3))
                c.RubroDeProveedorPorDefecto = dataReader.GetString(3);

            return c;
        }

        /// <summary>
        /// IndFact (column 3) and IdEmpresa (column 4) are required integers. The three rubro
        /// columns 0 to 2 are optional and are left unset when null.
        /// </summary>
        private static ExportacionMemoryDebeCompras ReadExportacionMemoryDebeCompras(IDataRecord dataReader)
        {

            ExportacionMemoryDebeCompras c = new ExportacionMemoryDebeCompras()
            {
                IndFact = dataReader.GetInt32(3),
                IdEmpresa = dataReader.GetInt32(4),
            };
            
            if (!dataReader.IsDBNull(0))
                c.RubroVenta = dataReader.GetString(0);
            if (!dataReader.IsDBNull(1))
                c.RubroIva = dataReader.GetString(1);
            if (!dataReader.IsDBNull(2))
                c.RubroDeGastoPorDefecto = dataReader.GetString(2);

            
            return c;
        }

        #endregion
    }
}
