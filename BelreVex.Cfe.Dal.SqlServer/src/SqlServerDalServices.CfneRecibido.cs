/*
 * Reads received CFNE records and Caja rows from SQL Server through stored procedures, and exports
 * received CFNE records as a table. Every method takes its connection and transaction from the
 * ITransactionDescriptor and builds one command. Optional filter values are added as parameters
 * only when present. Rows are then mapped by GetCfneRecibidoFromReader or ReadCaja. The export
 * picks one of two procedures from the filter it is given, and ReadCaja depends on a fixed column
 * order in the result of the Caja procedure.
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
        #region CfneRecibido

        /// <summary>
        /// Returns one page of received CFNE records matching a number-range filter. When the
        /// reader yields no rows, or ExecuteReader returns null, the result is an empty list, never
        /// null.
        /// </summary>
        public List<CfneRecibido> GetCfneRecibidoWithFilterByNumberPage(ITransactionDescriptor td, CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "_int_GetCfneRecibidoWithFilterByNumberPage";

                // Page size and page number are passed to the procedure unchanged; this method
                // does no paging arithmetic of its own.
                SqlParameter pPageSize = AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                SqlParameter pageNumberPrm = AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);

                SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, filtro.IdEmpresa);

                // NumeroDesde and NumeroHasta are always added as parameters, whatever their
                // values, so the range bounds always reach the procedure.
                AddParameter(cmd, "NumeroDesde", DbType.String, filtro.NumeroDesde);
                SqlParameter pNumeroHasta = AddParameter(cmd, "NumeroHasta", DbType.String, filtro.NumeroHasta);
                // Serie is omitted from the call when it is null or an empty string, so both cases
                // look the same to the procedure.
                if (!string.IsNullOrEmpty(filtro.Serie))
                    AddParameter(cmd, "Serie", DbType.String, filtro.Serie);
                // TipoCfe and RutEmisor go through AddParameterIfNotEmpty, so whether they are
                // sent depends on that helper's test rather than on the IsNullOrEmpty check used
                // for Serie.
                AddParameterIfNotEmpty(cmd, "TipoCfe", DbType.Int32, filtro.TipoCfe);
                AddParameterIfNotEmpty(cmd, "RutEmisor", DbType.String, filtro.RutEmisor);

                List<CfneRecibido> retValue = new List<CfneRecibido>();

                using (SqlDataReader reader = ExecuteReader(cmd))
                {
                    // The null check lets a null reader from ExecuteReader end the loop at once,
                    // giving an empty list instead of an exception.
                    while (reader != null && reader.Read())
                    {
                        CfneRecibido cfneRecibido = GetCfneRecibidoFromReader(reader, false);
                        retValue.Add(cfneRecibido);
                    }
                }

                return retValue;
            }
        }


        /// <summary>
        /// Builds a DataTable for export from the chosen filter, passing the columns string to the
        /// procedure as-is; totalRows is filled by GetDataTable.
        /// </summary>
        public DataTable ExportarCfneRecibidoExcel(ITransactionDescriptor td, CfneRecibidoFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                // The branch is chosen by comparing the filter's string form with two literal
                // names. Each branch sets CommandType, CommandText and every parameter, so the
                // chosen helper alone decides which procedure runs.
                switch (Convert.ToString(filter))
                {
                    case "CfneRecibidoFilterByNumber":
                        AddNumberFilterParameters(cmd, (CfneRecibidoFilterByNumber)filter, columns);
                        break;
                    case "CfneRecibidoFilterByFechaComprobante":
                        AddFechaComprobanteFilterParameters(cmd, (CfneRecibidoFilterByFechaComprobante)filter, columns);
                        break;
                }

                // Like the other commands in this file, this one is given the transaction from the
                // descriptor.
                return GetDataTable(cmd, out totalRows, Invoicing.StringTable.GetString(46930));
            }
        }

        /// <summary>
        /// Sends the same filter parameters as the paged number query, without the paging values,
        /// plus Columns and an Int32 output parameter RC seeded with 0. If the number filter gains
        /// a field, both methods need the change.
        /// </summary>
        private void AddNumberFilterParameters(SqlCommand cmd, CfneRecibidoFilterByNumber filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "_int_ExportarCfneRecibidoByNumero";
            AddParameterWithDirection(cmd, "RC", DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter pColumns = AddParameter(cmd, "Columns", DbType.String, columns);
            SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
            AddParameter(cmd, "NumeroDesde", DbType.String, filter.NumeroDesde);
            SqlParameter pNumeroHasta = AddParameter(cmd, "NumeroHasta", DbType.String, filter.NumeroHasta);
            if (!string.IsNullOrEmpty(filter.Serie))
                AddParameter(cmd, "Serie", DbType.String, filter.Serie);
            AddParameterIfNotEmpty(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
            AddParameterIfNotEmpty(cmd, "RutEmisor", DbType.String, filter.RutEmisor);
        }

        /// <summary>
        /// Date-range counterpart of AddNumberFilterParameters; it has no Serie or number bounds,
        /// and it sends the dates as a half-open range.
        /// </summary>
        private void AddFechaComprobanteFilterParameters(SqlCommand cmd, CfneRecibidoFilterByFechaComprobante filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "_int_ExportarCfneRecibidoPorFechaComprobante";
            AddParameterWithDirection(cmd, "RC", DbType.Int32, ParameterDirection.Output, 0);
            AddParameter(cmd, "Columns", DbType.String, columns);
            AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
            // The time of day is dropped, so a FechaComprobanteDesde of the 10th at 15:30 is sent
            // as the 10th at 00:00, including the whole first day.
            SqlParameter pFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, new DateTime(filter.FechaComprobanteDesde.Year, filter.FechaComprobanteDesde.Month, filter.FechaComprobanteDesde.Day));
            // The end date is truncated and then moved one day forward, so a FechaComprobanteHasta
            // of the 10th at 15:30 is sent as the 11th at 00:00. This covers every time on the
            // 10th as an exclusive upper bound.
            SqlParameter pFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, new DateTime(filter.FechaComprobanteHasta.Year, filter.FechaComprobanteHasta.Month, filter.FechaComprobanteHasta.Day).AddDays(1));
            AddParameterIfNotEmpty(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
            AddParameterIfNotEmpty(cmd, "RutEmisor", DbType.String, filter.RutEmisor);
        }

        /// <summary>
        /// Returns the sum of column 0 over every returned row, reading NULL as 0. For example,
        /// rows 3, NULL and 2 give 5, and no rows at all give 0.
        /// </summary>
        public int ObtenerEmitioCfeOCfne(ITransactionDescriptor td, long idProveedor, string tipoMoneda, int idEmpresa, DateTime fechaDesde)
        {
            int total = 0;
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "_emp_GetObtenerEmitioCfeOCfne";
                AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
                SqlParameter pIdProveedor = AddParameter(cmd, "IdProveedor", DbType.Int64, idProveedor);
                SqlParameter pTipoMoneda = AddParameter(cmd, "TipoMoneda", DbType.String, tipoMoneda);
                AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                using (SqlDataReader reader = ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        // GetInt32OrDefault yields a nullable value for the column, and
                        // GetValueOrDefault turns a missing value into 0 before it is added.
                        total += reader.GetInt32OrDefault(0).GetValueOrDefault();
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when no rows come back, so callers must check for null.
        /// When idProveedor is null the caller must pass idEmpresa.
        /// </summary>
        public List<CfneRecibido> GetCfneRecibidosPendientesDePago(ITransactionDescriptor td, long? idProveedor, DateTime fecha, string moneda, int? idEmpresa = null)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            List<CfneRecibido> retValue = null;
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "_emp_GetCfneRecibidoPendienteDePago";
                // Only one of the two keys is ever sent, and IdProveedor wins when present. If
                // both are null, idEmpresa.Value throws InvalidOperationException before the
                // command runs.
                if (idProveedor.HasValue)
                    AddParameter(cmd, "IdProveedor", DbType.Int64, idProveedor.Value);
                else
                    AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa.Value);
                // The date is truncated to midnight and sent as DateTime2, so a value of the 10th
                // at 15:30 reaches the procedure as the 10th at 00:00.
                SqlParameter pDesde = AddParameter(cmd, "Fecha", DbType.DateTime2, new DateTime(fecha.Year, fecha.Month, fecha.Day));
                // CodigoMoneda is sent only when moneda has text; null and empty both leave it out
                // of the call.
                if (!string.IsNullOrEmpty(moneda))
                {
                    SqlParameter pCodigoMoneda = AddParameter(cmd, "CodigoMoneda", DbType.String, moneda);
                }
                using (SqlDataReader reader = ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        // The list is created on the first row only, which is why an empty result
                        // stays null.
                        if (retValue == null)
                            retValue = new List<CfneRecibido>();
                        retValue.Add(GetCfneRecibidoFromReader(reader, true));
                    }
                }
            }

            return retValue;
        }

        #endregion CfneRecibido

        #region Caja

        /// <summary>
        /// Maps one Caja row by column position; id is column 0, which the caller reads and passes
        /// in. Columns 1, 2, 4 and 17 to 22 are read without a NULL check, so a NULL in any of them
        /// makes the typed getter throw.
        /// </summary>
        private static Caja ReadCaja(System.Data.IDataRecord reader, int id)
        {
            // The commented-out names in the initializer keep the column order visible. Those
            // properties are filled below by guarded reads at the matching positions.
            Caja caja = new Caja(id)
            {
                IdSucursal = reader.GetInt32(1),
                CodigoTerminal = reader.GetString(2),
                //UltimoInformeEstado
                MonitoreoDeshabilitado = reader.GetBoolean(4),
                //MonitorearAPartirDe
                //RazonMonitoreoDeshabilitado
                //UltimaConexion
                //UrlUltimaConexion
                //UriCertificado
                //ClaveCertificado
                //UriCertificadoAlternativo
                //ClaveCertificadoAlternativo
                //FechaCertificadoAlternativo
                //Deshabilitada
                //FechaEncoladoMasAntiguo
                //UltimoInformeEstadoFechaCaja
                PuedeSolicitarCertificado = reader.GetBoolean(17),
                PuedeSolicitarClaveCert = reader.GetBoolean(18),
                PuedeSolicitarRango = reader.GetBoolean(19),
                PuedeEnviarCfeFirmado = reader.GetBoolean(20),
                PuedeSolicitarFirmaCfe = reader.GetBoolean(21),
                PuedeAnularCfe = reader.GetBoolean(22),
                //RangoCae101
                //RangoCae102
                //RangoCae103
                //RangoCae111
                //RangoCae112
                //RangoCae113
                //RangoCae181
                //RangoCae182
                //ControlesCfe        
                //PostprocesadoresCfe 
                //PostprocesadoresBatchCfe 
                //ClaveInboxWs
                //VectorInicializacionInboxWs
                //RangoCae121
                //RangoCae122
                //RangoCae123
                //RangoCae124
                //RangoCae131
                //RangoCae132
                //RangoCae133
                //RangoCae141
                //RangoCae142
                //RangoCae143
                //CodigoTerminalPos2000
                //RangoCae151
                //RangoCae152
                //RangoCae153
            };

            // Each nullable column is tested with IsDBNull first; when the value is NULL the
            // property keeps the value set by the Caja constructor.
            if (!reader.IsDBNull(3))
                caja.UltimoInformeEstado = reader.GetDateTime(3);
            if (!reader.IsDBNull(5))
                caja.MonitorearAPartirDe = reader.GetDateTime(5);
            if (!reader.IsDBNull(6))
                caja.RazonMonitoreoDeshabilitado = reader.GetString(6);
            if (!reader.IsDBNull(7))
                caja.UltimaConexion = reader.GetDateTime(7);
            if (!reader.IsDBNull(8))
                caja.UrlUltimaConexion = reader.GetString(8);
            if (!reader.IsDBNull(9))
                caja.UriCertificado = reader.GetString(9);
            if (!reader.IsDBNull(10))
                caja.ClaveCertificado = reader.GetString(10);
            if (!reader.IsDBNull(11))
                caja.UriCertificadoAlternativo = reader.GetString(11);
            if (!reader.IsDBNull(12))
                caja.ClaveCertificadoAlternativo = reader.GetString(12);
            if (!reader.IsDBNull(13))
                caja.FechaCertificadoAlternativo = reader.GetDateTime(13);
            if (!reader.IsDBNull(14))
                caja.Deshabilitada = reader.GetBoolean(14);
            if (!reader.IsDBNull(15))
                caja.FechaEncoladoMasAntiguo = reader.GetDateTime(15);
            if (!reader.IsDBNull(16))
                caja.UltimoInformeEstadoFechaCaja = reader.GetDateTime(16);
            if (!reader.IsDBNull(23))
                caja.RangoCae101 = reader.GetInt32(23);
            if (!reader.IsDBNull(24))
                caja.RangoCae102 = reader.GetInt32(24);
            if (!reader.IsDBNull(25))
                caja.RangoCae103 = reader.GetInt32(25);
            if (!reader.IsDBNull(26))
                caja.RangoCae111 = reader.GetInt32(26);
            if (!reader.IsDBNull(27))
                caja.RangoCae112 = reader.GetInt32(27);
            if (!reader.IsDBNull(28))
                caja.RangoCae113 = reader.GetInt32(28);
            if (!reader.IsDBNull(29))
                caja.RangoCae181 = reader.GetInt32(29);
            if (!reader.IsDBNull(30))
                caja.RangoCae182 = reader.GetInt32(30);
            if (!reader.IsDBNull(31))
                caja.ControlesCfe = reader.GetString(31);
            if (!reader.IsDBNull(32))
                caja.PostprocesadoresCfe = reader.GetString(32);
            if (!reader.IsDBNull(33))
                caja.PostprocesadoresBatchCfe = reader.GetString(33);
            if (!reader.IsDBNull(34))
                caja.ClaveInboxWs = reader.GetString(34);
            if (!reader.IsDBNull(35))
                caja.VectorInicializacionInboxWs = reader.GetString(35);
            if (!reader.IsDBNull(36))
                caja.RangoCae121 = reader.GetInt32(36);
            if (!reader.IsDBNull(37))
                caja.RangoCae122 = reader.GetInt32(37);
            if (!reader.IsDBNull(38))
                caja.RangoCae123 = reader.GetInt32(38);
            if (!reader.IsDBNull(39))
                caja.RangoCae124 = reader.GetInt32(39);
            if (!reader.IsDBNull(40))
                caja.RangoCae131 = reader.GetInt32(40);
            if (!reader.IsDBNull(41))
                caja.RangoCae132 = reader.GetInt32(41);
            if (!reader.IsDBNull(42))
                caja.RangoCae133 = reader.GetInt32(42);
            if (!reader.IsDBNull(43))
                caja.RangoCae141 = reader.GetInt32(43);
            if (!reader.IsDBNull(44))
                caja.RangoCae142 = reader.GetInt32(44);
            if (!reader.IsDBNull(45))
                caja.RangoCae143 = reader.GetInt32(45);
            if (!reader.IsDBNull(46))
                caja.CodigoTerminalPos2000 = reader.GetString(46);
            if (!reader.IsDBNull(47))
                caja.RangoCae151 = reader.GetInt32(47);
            if (!reader.IsDBNull(48))
                caja.RangoCae152 = reader.GetInt32(48);
            if (!reader.IsDBNull(49))
                caja.RangoCae153 = reader.GetInt32(49);
            // Position 50 is skipped because GetCaja reads DatosUltimaConexion from it. Column 51
            // is read as a byte and cast straight to the enum, so any byte value is carried
            // through with no range check.
            if (!reader.IsDBNull(51))
                caja.TipoActualizacionUcfeCliente = (BelreVex.Cfe.Common.TipoActualizacionUcfeCliente)reader.GetByte(51);
            if (!reader.IsDBNull(52))
                caja.ActualizacionHabilitada = reader.GetBoolean(52);
            if (!reader.IsDBNull(53))
                caja.EliminarUcfeCliente = reader.GetBoolean(53);

            //Caja.DatosUltimaConexion
            return caja;
        }

        /// <summary>
        /// Looks up one Caja by id, by terminal code, by both or by neither. Each argument becomes
        /// a parameter only when supplied. Returns null when the procedure yields no row.
        /// </summary>
        public Caja GetCaja(ITransactionDescriptor td, int? id, string codigoTerminal)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandText = "_cfe_Caja_get";
                if (id.HasValue)
                    AddParameter(cmd, "Id", DbType.Int32, id.Value);
                if (codigoTerminal != null)
                    AddParameter(cmd, "CodigoTerminal", DbType.String, codigoTerminal);
                // SingleRow makes only the first row available, so if several rows match, the
                // first one returned is used.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    Caja caja = null;
                    if (reader != null && reader.Read())
                    {
                        // Column 0 supplies the id passed to ReadCaja, which reads the other
                        // columns from the same row.
                        caja = ReadCaja(reader, reader.GetInt32(0));
                        if (caja != null)
                            caja.DatosUltimaConexion = (reader.IsDBNull(50) ? null : DatosConexionLibUcfe.Deserialize(reader.GetString(50)));
                    }

                    return caja;
                }

            }
        }

        #endregion Caja
    }
}
