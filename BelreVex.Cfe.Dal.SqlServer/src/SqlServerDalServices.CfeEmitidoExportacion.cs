/*
 * Builds and runs SQL Server stored-procedure calls for issued CFE records: it exports filtered
 * lists to a text writer, checks whether any exist in a month, updates a fiscal exchange rate, and
 * loads compressed XML payloads. Each public method converts the transaction descriptor, creates a
 * command on its connection, enlists it in the transaction, adds parameters and executes through
 * the class's shared helpers. The three private parameter builders follow one pattern. They always
 * send an output execution id, the column list and the company id, and add every other filter only
 * when it has a value. ReadCfeEmitidoXmlComprimido is shared by both XML getters and expects the
 * id in column 0 and the blob in column 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {

        /* Sets up a SqlCommand for exporting Cfe's to file.
         */
        private void AddCfeEmitidoByTerminalParameters(SqlCommand sqlCommand, CfeEmitidoFilterByTerminal filter, string columns, string login = null)
        {
            // Targets the terminal export procedure. Only ExecutionId, Columns and IdEmpresa are
            // always sent; any other filter left unset is omitted from the call entirely rather
            // than sent as NULL.
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.CommandText = StoreName.FuncionalidadCfeListForExport;

            // ExecutionId is an output parameter seeded with 0. Its value exists only after the
            // command executes, and the returned reference is not read in this method.
            SqlParameter executionId = AddParameterWithDirection(sqlCommand, ParameterName.ExecutionId, DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter columnsParam = AddParameter(sqlCommand, ParameterName.Columns, DbType.String, columns);
            AddParameter(sqlCommand, ParameterName.IdEmpresa, DbType.Int32, filter.IdEmpresa);

            // The From date is truncated to midnight of its day, so a value of day 10 at 15:30 is
            // sent as day 10 at 00:00.
            if (filter.FechaComprobanteFrom != null)
            {
                SqlParameter fecha_comprobante_desde = AddParameter(sqlCommand, ParameterName.FechaComprobanteFrom,
                    DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));
            }
            // The To date is truncated and then moved forward one day, giving a next-midnight
            // bound. For example, day 10 at 15:30 becomes day 11 at 00:00, so every time on day 10
            // falls before it.
            if (filter.FechaComprobanteTo != null)
                AddParameter(sqlCommand, ParameterName.FechaComprobanteTo, DbType.DateTime2,
                    new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

            // Signature dates use the same scheme: From is truncated to midnight, and To is
            // advanced to the following midnight.
            if (filter.FechaFirmaFrom != null)
                AddParameter(sqlCommand, ParameterName.FechaFirmaFrom, DbType.DateTime2, 
                    new DateTime(filter.FechaFirmaFrom.Value.Year, filter.FechaFirmaFrom.Value.Month, filter.FechaFirmaFrom.Value.Day));
            if (filter.FechaFirmaTo != null)
                AddParameter(sqlCommand, ParameterName.FechaFirmaTo, DbType.DateTime2, 
                    new DateTime(filter.FechaFirmaTo.Value.Year, filter.FechaFirmaTo.Value.Month, filter.FechaFirmaTo.Value.Day).AddDays(1));

            // Cash register and branch filters exist only in this terminal variant; the mandante
            // and modalidad builders have no equivalent.
            if (filter.IdCaja != null)
                AddParameter(sqlCommand, ParameterName.IdCaja, DbType.Int32, filter.IdCaja.Value);

            if (filter.IdSucursal != null)
                AddParameter(sqlCommand, ParameterName.IdSucursal, DbType.Int32, filter.IdSucursal.Value);

            if (filter.IdEtiqueta != null)
                AddParameter(sqlCommand, ParameterName.IdEtiqueta, DbType.Int32, filter.IdEtiqueta.Value);

            // Passes true to BuildOrderFlagsText, while the mandante and modalidad builders pass
            // false for the same step.
            if (filter.Order != null)
            {
                SqlParameter order_column =
                    AddParameter(sqlCommand, ParameterName.OrderColumn, DbType.String,
                        BuildOrderFlagsText(filter.Order.Value, true));
            }
            // Null and empty logins are both skipped, so the Login parameter appears only for a
            // non-empty value.
            if (!string.IsNullOrEmpty(login))
            {
                SqlParameter parameterLogin = AddParameter(sqlCommand, ParameterName.Login, DbType.String, login);
            }

            // This is a substring test on the raw column list: if the list contains the
            // IncludeRecepcionAmbiente marker anywhere, IncludeContingencia is sent as true.
            // columns must not be null, since Contains is called on it.
            if (columns.Contains(CfeEmitidoFilter.IncludeRecepcionAmbiente))
            {
                SqlParameter includeContingencia = AddParameter(sqlCommand, ParameterName.IncludeContingencia, DbType.Boolean, true);
            }
        }

        private void AddCfeEmitidoByMandanteParameters(SqlCommand sqlCommand, CfeEmitidoFilterByMandante filter, string columns, string login = null)
        {
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // Targets the per-mandante procedure. It shares the voucher-date handling with the
            // terminal builder but has no signature-date, cash register or branch filters; instead
            // it filters by document type, document number and name.
            sqlCommand.CommandText = StoreName.FuncionalidadCfeListForExportPorMandante;

            SqlParameter executionId = AddParameterWithDirection(sqlCommand, ParameterName.ExecutionId, DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter columnsParam = AddParameter(sqlCommand, ParameterName.Columns, DbType.String, columns);
            AddParameter(sqlCommand, ParameterName.IdEmpresa, DbType.Int32, filter.IdEmpresa);
            

            if (filter.FechaComprobanteFrom != null)
            {
                SqlParameter fecha_comprobante_desde = AddParameter(sqlCommand, ParameterName.FechaComprobanteFrom,
                    DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));
            }
            if (filter.FechaComprobanteTo != null)
                AddParameter(sqlCommand, ParameterName.FechaComprobanteTo, DbType.DateTime2,
                    new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

            if (filter.TipoDoc != null)
                AddParameter(sqlCommand, ParameterName.TipoDoc, DbType.Int32, filter.TipoDoc);

            // Empty strings are skipped as well as null; IsNullOrEmpty already covers the null
            // case on its own.
            if (filter.NumeroDoc != null && !string.IsNullOrEmpty(filter.NumeroDoc))
                AddParameter(sqlCommand, ParameterName.NumeroDoc, DbType.String, filter.NumeroDoc);

            if (filter.Nombre != null && !string.IsNullOrEmpty(filter.Nombre))
                AddParameter(sqlCommand, ParameterName.Nombre, DbType.String, filter.Nombre);

            if (filter.IdEtiqueta != null)
                AddParameter(sqlCommand, ParameterName.IdEtiqueta, DbType.Int32, filter.IdEtiqueta.Value);


            if (filter.Order != null)
            {
                SqlParameter order_column =
                    AddParameter(sqlCommand, ParameterName.OrderColumn, DbType.String,
                        BuildOrderFlagsText(filter.Order.Value, false));
            }
            if (!string.IsNullOrEmpty(login))
            {
                SqlParameter parameterLogin = AddParameter(sqlCommand, ParameterName.Login, DbType.String, login);
            }

            // The same marker test as the terminal builder decides whether IncludeContingencia is
            // added.
            if (columns.Contains(CfeEmitidoFilter.IncludeRecepcionAmbiente))
            {
                SqlParameter includeContingencia = AddParameter(sqlCommand, ParameterName.IncludeContingencia, DbType.Boolean, true);
            }
        }

        private void AddCfeEmitidoByModalidadDeVentaParameters(SqlCommand sqlCommand, CfeEmitidoFilterByModalidadDeVenta filter, string columns, string login = null)
        {
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // Targets the per-sales-mode procedure; its own filters are ModalidadDeVenta and
            // TipoCfe, alongside the shared voucher-date and tag filters.
            sqlCommand.CommandText = StoreName.FuncionalidadCfeListForExportPorModalidadDeVenta;

            SqlParameter executionId = AddParameterWithDirection(sqlCommand, ParameterName.ExecutionId, DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter columnsParam = AddParameter(sqlCommand, ParameterName.Columns, DbType.String, columns);
            AddParameter(sqlCommand, ParameterName.IdEmpresa, DbType.Int32, filter.IdEmpresa);
            
            if (filter.FechaComprobanteFrom != null)
            {
                SqlParameter fecha_comprobante_desde = AddParameter(sqlCommand, ParameterName.FechaComprobanteFrom,
                    DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));
            }
            if (filter.FechaComprobanteTo != null)
                AddParameter(sqlCommand, ParameterName.FechaComprobanteTo, DbType.DateTime2,
                    new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

            // The nullable values are passed without .Value, so the boxed int is what reaches
            // AddParameter.
            if (filter.ModalidadDeVenta != null)
                AddParameter(sqlCommand, ParameterName.ModalidadDeVenta, DbType.Int32, filter.ModalidadDeVenta);

            if (filter.TipoCfe != null)
                AddParameter(sqlCommand, ParameterName.TipoCfe, DbType.Int32, filter.TipoCfe);

            if (filter.IdEtiqueta != null)
                AddParameter(sqlCommand, ParameterName.IdEtiqueta, DbType.Int32, filter.IdEtiqueta.Value);

            if (filter.Order != null)
            {
                SqlParameter order_column =
                    AddParameter(sqlCommand, ParameterName.OrderColumn, DbType.String,
                        BuildOrderFlagsText(filter.Order.Value, false));
            }
            if (!string.IsNullOrEmpty(login))
            {
                SqlParameter parameterLogin = AddParameter(sqlCommand, ParameterName.Login, DbType.String, login);
            }

            if (columns.Contains(CfeEmitidoFilter.IncludeRecepcionAmbiente))
            {
                SqlParameter includeContingencia = AddParameter(sqlCommand, ParameterName.IncludeContingencia, DbType.Boolean, true);
            }

        }

        /* Exports requested CFE's to file.
         */
        public void ExportarCfeEmitidoPorFechaComprobante(ITransactionDescriptor td, CfeEmitidoFilterByFechaComprobante filter,
            string columns, char separator, out int totalRows, TextWriter writer, string login = null)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            // Only the command is disposed here; the connection and transaction belong to the
            // descriptor and remain usable afterwards.
            using (SqlCommand sqlCommand = transactionDescriptor.SqlConnection.CreateCommand())
            {
                // In ADO.NET, a command on a connection with a pending local transaction must have
                // Transaction set, or execution throws InvalidOperationException. That is why
                // every method here sets it before running.
                sqlCommand.Transaction = transactionDescriptor.SqlTransaction;
                AddFilterParameters(sqlCommand, filter, columns, login);
                // Parameters must already be on the command when WriteReaderRows runs it with the
                // given separator and writer; that call is also what assigns the out totalRows.
                WriteReaderRows(sqlCommand, separator, out totalRows, writer);
            }
        }

        public bool ExisteComprobanteEmitidoEnElMes(ITransactionDescriptor td, int idEmpresa, int mes, int year, bool esResguardo)
        {
            // Stays false unless the procedure returns at least one row; the row's contents are
            // never read.
            bool retorno = false;
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand sqlCommand = transactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = transactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = StoreName.GetHayCFEEmitidosEnRangoDeFechas;
                // The range runs from the first day to the last day of the month, both at 00:00.
                // For example, mes 2 in a leap year gives day 29. A month outside 1–12 makes the
                // DateTime constructor throw ArgumentOutOfRangeException.
                DateTime fechaIni = new DateTime(year, mes, 1, 0, 0, 0);
                DateTime fechaFin = new DateTime(year, mes, DateTime.DaysInMonth(year, mes));
                AddParameter(sqlCommand, ParameterName.IdEmpresa, DbType.Int32, idEmpresa);
                // Uses DbType.DateTime here, whereas the export builders send DbType.DateTime2.
                // Unlike those builders, the end date is not advanced by a day.
                AddParameter(sqlCommand, ParameterName.FechaInicio, DbType.DateTime, fechaIni);
                SqlParameter sqlParameter_fechaFin = AddParameter(sqlCommand, ParameterName.FechaFin, DbType.DateTime, fechaFin);
                AddParameter(sqlCommand, ParameterName.EsResguardo, DbType.Boolean, esResguardo);
                using (SqlDataReader rdr = (SqlDataReader)ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    // The null check covers ExecuteReader returning no reader. SingleRow limits
                    // the read to one row, which is all this existence check needs.
                    if (rdr != null && rdr.Read())
                    {
                        retorno = true;
                    }
                }
            }

            return retorno;
        }


        public void ActualizarTipoCambioFiscalCfeEmitido(ITransactionDescriptor td, long id, decimal? tipoCambio)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand sqlCommand = transactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = transactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = StoreName.ActualizarTipoCambioEmitido;
                SqlParameter sqlParameter_id = AddParameter(sqlCommand, ParameterName.Id, DbType.Int64, id);
                // TipoCambio is always sent: a null argument becomes an explicit DBNull.Value
                // rather than an omitted parameter.
                if (tipoCambio != null)
                    AddParameter(sqlCommand, ParameterName.TipoCambio, DbType.Decimal, tipoCambio);
                else
                {
                    SqlParameter tipoCambio2 = AddParameter(sqlCommand, ParameterName.TipoCambio, DbType.Decimal, DBNull.Value);
                }
                ExecuteCommand(sqlCommand);
            }
        }

        /// <summary>
        /// includeEmpresa makes it read the company id from the last column. Neither getter in this
        /// class passes true.
        /// </summary>
        private static CfeEmitidoXmlComprimido ReadCfeEmitidoXmlComprimido(IDataRecord dr, long id, bool includeEmpresa = false)
        {
            var ret = new CfeEmitidoXmlComprimido() { Id = id };
            
            // Reads the blob in two passes. A GetBytes call with a null buffer returns the total
            // length; the exact-size array is then filled by a second call. For example, a
            // 1500-byte blob yields 1500, then a 1500-byte array. The int cast limits the size to
            // int.MaxValue bytes.
            long dataLength = dr.GetBytes(1, 0, null, 0, 0);
            ret.XmlComprimido = new byte[dataLength];
            dr.GetBytes(1, 0, ret.XmlComprimido, 0, (int) dataLength);
            if (includeEmpresa)
            {
                ret.IdEmpresa = dr.GetInt32(dr.FieldCount - 1);
            }
            return ret;
        }

        public CfeEmitidoXmlComprimido GetCfeEmitidoXmlComprimido(ITransactionDescriptor td, long id)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand sqlCommand = transactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = transactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = StoreName.FuncionalidadCfeEmitidoXmlComprimidoGet;
                SqlParameter sqlParameter_id = AddParameter(sqlCommand, ParameterName.Id, DbType.Int64, id);
                using (SqlDataReader rdr = (SqlDataReader) ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    // Returns null when the procedure yields no row. Otherwise the id is taken
                    // from column 0 of the result rather than from the argument.
                    CfeEmitidoXmlComprimido ret = null;
                    if (rdr != null && rdr.Read())
                    {
                        ret = ReadCfeEmitidoXmlComprimido(rdr, rdr.GetInt64(0));
                    }
                    return ret;
                }
            }
        }

        public CfeEmitidoXmlComprimido GetCfeEmitidoVersionadoXmlComprimido(ITransactionDescriptor td, long id)
        {
            var transactionDescriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand sqlCommand = transactionDescriptor.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = transactionDescriptor.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = StoreName.FuncionalidadCfeEmitidoVersionadoXmlComprimidoGet;
                // The id is bound to IdVersionado, not Id, so it selects a versioned record. Row
                // handling is identical to GetCfeEmitidoXmlComprimido, including a null result
                // when nothing matches.
                SqlParameter sqlParameter_id =
                    AddParameter(sqlCommand, ParameterName.IdVersionado, DbType.Int64, id);
                using (SqlDataReader rdr = (SqlDataReader)ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    CfeEmitidoXmlComprimido ret = null;
                    if (rdr != null && rdr.Read()) ret = ReadCfeEmitidoXmlComprimido(rdr, rdr.GetInt64(0));
                    return ret;
                }
            }
        }
    }
}
