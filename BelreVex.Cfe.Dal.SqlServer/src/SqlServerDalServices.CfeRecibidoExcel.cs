/*
 * Exports received CFE records for a spreadsheet by running a stored procedure inside the caller's
 * SQL transaction. ExportarCfeRecibidoExcel blanks two columns in the caller's column list and
 * binds a command to the transaction. It then picks a parameter filler from the filter's string
 * form. Each filler shown here sets the procedure name and binds @TotalRows, @Columns, @IdEmpresa,
 * the filter's required values and any optional values that are present. The prepared command then
 * goes to LoadDataTable, which yields the table and totalRows.
 */
namespace BelreVex.Cfe.Dal.SqlServer {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Trx;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;

    public partial class SqlServerDalServices : IDalServices {
        public DataTable ExportarCfeRecibidoExcel(ITransactionDescriptor td, CfeRecibidoFilter filter, string columns, out int totalRows) {
            // Each exact occurrence of these two column references becomes the SQL literal '', so
            // the export keeps the column position but the value comes out blank.
            columns = columns.Replace("c.TokenAccesoNotificacionFeApps", "''");
            columns = columns.Replace("c.ClaveTestENotix", "''");
            SqlTransactionDescriptor std = this.ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand()) {
                // SqlClient refuses to execute a command on a connection with a pending local
                // transaction unless the command is enlisted in it, so Transaction must be set
                // before execution.
                cmd.Transaction = std.SqlTransaction;
                // Dispatch depends on the text Convert.ToString yields for the filter, not on its
                // runtime type; each case then casts to the matching filter class, so that text
                // and the class must agree.
                switch (Convert.ToString(filter)) {
                    case "CfeRecibidoFilterByEstado":
                        this.AddFilterByEstadoParameters(cmd, (CfeRecibidoFilterByEstado)filter, columns);
                        break;
                    case "CfeRecibidoFilterByFechaAlta":
                        this.FillFechaAltaParameters(cmd, (CfeRecibidoFilterByFechaAlta)filter, columns);
                        break;
                    case "CfeRecibidoFilterByFechaComprobante":
                        this.FillFechaComprobanteParameters(cmd, (CfeRecibidoFilterByFechaComprobante)filter, columns);
                        break;
                    case "CfeRecibidoFilterByFechaEnvioErp":
                        this.AddFilterByFechaEnvioErpParameters(cmd, (CfeRecibidoFilterByFechaEnvioErp)filter, columns);
                        break;
                    case "CfeRecibidoFilterByNumber":
                        this.FillNumberParameters(cmd, (CfeRecibidoFilterByNumber)filter, columns);
                        break;
                    case "CfeRecibidoFilterByDeuda":
                        this.AddFilterByDeudaParameters(cmd, (CfeRecibidoFilterByDeuda)filter, columns);
                        break;
                }
                return this.LoadDataTable(cmd, out totalRows, "CfeRecibido");
            }
        }

        #region Filtro

        /// <summary>
        /// Estado and IdEmpresa are always sent. Each optional value is omitted entirely when null
        /// or empty rather than sent as DBNull, so the procedure's own default for it applies.
        /// </summary>
        private void AddFilterByEstadoParameters(SqlCommand cmd, CfeRecibidoFilterByEstado filter, string columns) {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "ExportarCfeRecibidoExcelByEstado";
            // @TotalRows starts at 0 and is declared as output so the procedure can report the
            // full row count.
            this.AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter pColumns = this.AddParameter(cmd, "@Columns", DbType.String, columns);
            this.AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
            this.AddParameter(cmd, "@Estado", DbType.Int32, filter.Estado);
            if (filter.EstadoAlternativo.HasValue)
                this.AddParameter(cmd, "@EstadoAlternativo", DbType.Int32, filter.EstadoAlternativo);
            // An empty string counts as absent here, as it does for Serie.
            if (!string.IsNullOrEmpty(filter.RutEmisor))
                this.AddParameter(cmd, "@RutEmisor", DbType.String, filter.RutEmisor);
            if (!string.IsNullOrEmpty(filter.Serie))
                this.AddParameter(cmd, "@Serie", DbType.String, filter.Serie);
            if (filter.NumeroDesde.HasValue)
                this.AddParameter(cmd, "@NumeroDesde", DbType.Int32, filter.NumeroDesde);
            if (filter.NumeroHasta.HasValue)
                this.AddParameter(cmd, "@NumeroHasta", DbType.Int32, filter.NumeroHasta);
            if (filter.TipoCfe.HasValue)
                this.AddParameter(cmd, "@TipoCfe", DbType.Int32, filter.TipoCfe);
            if (filter.Cobranza.HasValue)
                this.AddParameter(cmd, "@Cobranza", DbType.Boolean, filter.Cobranza);
            if (filter.FormaPago.HasValue)
                this.AddParameter(cmd, "@FormaPago", DbType.Byte, filter.FormaPago.Value);
            if (filter.IdEtiqueta.HasValue)
                this.AddParameter(cmd, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            // The order clause is built from the chosen order, true and the column list; the Deuda
            // filler passes false and no columns instead.
            if (filter.Order.HasValue)
                this.AddParameter(cmd, "@Order", DbType.String, this.FormatCfeRecibidoExcelOrderByClause(filter.Order.Value, true, columns));
        }

        private void AddFilterByDeudaParameters(SqlCommand cmd, CfeRecibidoFilterByDeuda filter, string columns) {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "ExportarCfeRecibidoExcelByDeuda";
            SqlParameter pTotalRows = this.AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter pColumns = this.AddParameter(cmd, "@Columns", DbType.String, columns);
            this.AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
            // The start date is cut to midnight and the end date to midnight of the following day,
            // giving an exclusive upper bound that covers the whole last day. For example, an end
            // of day D at 17:30 becomes D+1 at 00:00, and any time on the start date is dropped.
            this.AddParameter(cmd, "@FechaComprobanteDesde", DbType.DateTime2, new DateTime(filter.FechaComprobanteDesde.Year, filter.FechaComprobanteDesde.Month, filter.FechaComprobanteDesde.Day));
            this.AddParameter(cmd, "@FechaComprobanteHasta", DbType.DateTime2, new DateTime(filter.FechaComprobanteHasta.Year, filter.FechaComprobanteHasta.Month, filter.FechaComprobanteHasta.Day).AddDays(1));
            // Only null skips Moneda, so an empty string is still sent, unlike RutEmisor or Serie
            // elsewhere.
            if (filter.Moneda != null)
                this.AddParameter(cmd, "@Moneda", DbType.String, filter.Moneda);
            if (filter.TipoCfe.HasValue)
                this.AddParameter(cmd, "@TipoCfe", DbType.Int32, filter.TipoCfe.Value);
            if (filter.ReciboEmitido.HasValue)
                this.AddParameter(cmd, "@ReciboEmitido", DbType.Boolean, filter.ReciboEmitido.Value);
            if (filter.PendienteDePago.HasValue)
                this.AddParameter(cmd, "@PendienteDePago", DbType.Boolean, filter.PendienteDePago.Value);
            if (filter.Vencidos.HasValue)
                this.AddParameter(cmd, "@Vencidos", DbType.Boolean, filter.Vencidos.Value);
            if (filter.IdProveedor.HasValue)
                this.AddParameter(cmd, "@IdProveedor", DbType.Int64, filter.IdProveedor.Value);
            if (filter.IdEtiqueta.HasValue)
                this.AddParameter(cmd, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            if (filter.Order.HasValue)
                this.AddParameter(cmd, "@Order", DbType.String, this.FormatCfeRecibidoExcelOrderByClause(filter.Order.Value, false, null));
        }

        /// <summary>
        /// Same parameter pattern as the Estado filler, but the required values are a day-based
        /// window on the ERP send date.
        /// </summary>
        private void AddFilterByFechaEnvioErpParameters(SqlCommand cmd, CfeRecibidoFilterByFechaEnvioErp filter, string columns) {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "ExportarCfeRecibidoExcelByFechaEnvioErp";
            SqlParameter pTotalRows = this.AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
            SqlParameter pColumns = this.AddParameter(cmd, "@Columns", DbType.String, columns);
            this.AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
            if (!string.IsNullOrEmpty(filter.RutEmisor))
                this.AddParameter(cmd, "@RutEmisor", DbType.String, filter.RutEmisor);
            // Same day-boundary handling as the Deuda filler: the start is truncated, and the end
            // is truncated and then advanced one day.
            this.AddParameter(cmd, "@FechaEnvioErpFrom", DbType.DateTime2, new DateTime(filter.FechaEnvioErpFrom.Year, filter.FechaEnvioErpFrom.Month, filter.FechaEnvioErpFrom.Day));
            this.AddParameter(cmd, "@FechaEnvioErpTo", DbType.DateTime2, new DateTime(filter.FechaEnvioErpTo.Year, filter.FechaEnvioErpTo.Month, filter.FechaEnvioErpTo.Day).AddDays(1));
            if (filter.Anulado.HasValue)
                this.AddParameter(cmd, "@Anulado", DbType.Boolean, filter.Anulado.Value);
            if (filter.IdEtiqueta.HasValue)
                this.AddParameter(cmd, "@IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            if (filter.Order.HasValue)
                this.AddParameter(cmd, "@Order", DbType.String, this.FormatCfeRecibidoExcelOrderByClause(filter.Order.Value, true, columns));
        }
        
        #endregion
    }
}
