/*
 * Exports received CFE records as delimited text by running one of three stored procedures, chosen
 * by the kind of filter: fiscal number range, voucher date range, or load date range. Each public
 * method unwraps the transaction descriptor, creates a command on its connection, and has a
 * private Fill method set the procedure name and parameters. It then hands the command to
 * ExecuteTextExport, which writes to the caller's writer with the given separator and sets
 * totalRows. Every Fill method adds the total-rows output parameter and the column list first,
 * then the filter values, and the command is disposed once the export call returns.
 */
using System;
using BelreVex.Cfe.Common;
using System.Data.SqlClient;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
using System.Data;
using System.IO;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {

        /// <summary>
        /// Exports the records whose fiscal numbers fall in the filter's range, inside the caller's
        /// transaction, writing the rows to writer.
        /// </summary>
        public void ExportarCfeRecibidoPorNumero(ITransactionDescriptor td, CfeRecibidoFilterByNumber filter, string columns, char separator, out int totalRows, TextWriter writer)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to run a command on a connection with an open transaction
                // unless that transaction is assigned to the command, so this must happen before
                // ExecuteTextExport runs it.
                cmd.Transaction = sqltd.SqlTransaction;
                FillNumberParameters(cmd, filter, columns);
                ExecuteTextExport(cmd, separator, out totalRows, writer);
            }
        }


        /// <summary>
        /// Fills the by-number procedure call. Company, emisor, CFE type, cobranza, serie and both
        /// number bounds are always sent, whatever their values. Label, amount bounds and ordering
        /// are omitted from the call entirely when the filter leaves them unset.
        /// </summary>
        private void FillNumberParameters(SqlCommand cmd, CfeRecibidoFilterByNumber filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "pd_GetCfeRecibidoExportByNumero";


            // Declared as output so the procedure can report the row count; the 0 is only the
            // value sent in.
            var totalRows = AddParameterWithDirection(cmd, @"@pi_total_rows", DbType.Int32, ParameterDirection.Output, 0);
            // The same column string is sent to the procedure and also passed to
            // BuildOrderStatement below, so the ordering is built against the exported columns.
            var selectStatement = AddParameter(cmd, @"@pi_select_statement", DbType.String, columns);
            var idEmpresa = AddParameter(cmd, @"@pi_id_empresa", DbType.Int32, filter.IdEmpresa);
            var rutEmisor = AddParameter(cmd, @"@pi_rut_emisor", DbType.String, filter.RutEmisor);
            var tipoCfe = AddParameter(cmd, @"@pi_id_tipo_cfe", DbType.Int32, filter.TipoCfe);
            var cobranza = AddParameter(cmd, @"@pi_cobranza", DbType.Boolean, filter.Cobranza);
            var serie = AddParameter(cmd, @"@pi_serie", DbType.String, filter.Serie);
            var numeroDesde = AddParameter(cmd, @"@pi_nro_fis_desde", DbType.Int32, filter.NumeroDesde);
            var numeroHasta = AddParameter(cmd, @"@pi_nro_fis_hasta", DbType.Int32, filter.NumeroHasta);


            if (filter.IdEtiqueta.HasValue)
            {
                var idEtiqueta = AddParameter(cmd, "@pi_id_etiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            }

            // Lower and upper amount bounds are independent: either, both or neither may be sent.
            if (filter.ImporteMayorA.HasValue)
            {
                var importeMayorA = AddParameter(cmd, "@pi_total_mayor_a", DbType.Decimal, filter.ImporteMayorA.Value);
            }


            if (filter.ImporteMenorA.HasValue)
            {
                var importeMenorA = AddParameter(cmd, "@pi_total_menor_a", DbType.Decimal, filter.ImporteMenorA.Value);
            }

            if (filter.Order.HasValue)
            {
                // The order clause is built from the requested order, the flag true and the column
                // list, and it is only sent when an order was requested.
                var order = AddParameter(cmd, "@pi_order", DbType.String, BuildOrderStatement(filter.Order.Value, true, columns));
            }
        }


        /// <summary>
        /// Exports the records whose voucher date falls in the filter's From–To days, inside the
        /// caller's transaction.
        /// </summary>
        public void ExportarCfeRecibidoPorFechaComprobante(ITransactionDescriptor td,
                                                            CfeRecibidoFilterByFechaComprobante filter,
                                                            string columns,
                                                            char separator,
                                                            out int totalRows,
                                                            TextWriter writer)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;
                FillFechaComprobanteParameters(cmd, filter, columns);
                ExecuteTextExport(cmd, separator, out totalRows, writer);
            }
        }


        /// <summary>
        /// Fills the by-voucher-date call. Besides the two date bounds, only the company is always
        /// sent; the emisor and every nullable criterion are added only when set.
        /// </summary>
        private void FillFechaComprobanteParameters(SqlCommand cmd, CfeRecibidoFilterByFechaComprobante filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            // This procedure name is schema-qualified with Dgi, while the other two exports use
            // unqualified names, which SQL Server resolves through the caller's default schema.
            cmd.CommandText = "Dgi.pd_GetCfeRecibidoExportByFechaComprobante";


            var totalRows = AddParameterWithDirection(cmd, @"@pi_total_rows", DbType.Int32, ParameterDirection.Output, 0);
            var selectStatement = AddParameter(cmd, @"@pi_select_statement", DbType.String, columns);

            var idEmpresa = AddParameter(cmd, @"@pi_id_empresa", DbType.Int32, filter.IdEmpresa);
            // A null or empty RutEmisor leaves the parameter off, so no emisor filter is sent.
            if (!string.IsNullOrEmpty(filter.RutEmisor))
            {
                var rutEmisor = AddParameter(cmd, @"@pi_rut_emisor", DbType.String, filter.RutEmisor);
            }
            // Both bounds drop the time of day. To is truncated to midnight and moved forward one
            // day, so the upper bound is the start of the day after To. If From and To fall on the
            // same day at any hours, the range spans exactly 24 hours and covers that whole day.
            var fechaComprobanteDesde = AddParameter(cmd, @"@pi_fecha_emision_desde", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Year, filter.FechaComprobanteFrom.Month, filter.FechaComprobanteFrom.Day));
            var fechaComprobanteHasta = AddParameter(cmd, @"@pi_fecha_emision_hasta", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Year, filter.FechaComprobanteTo.Month, filter.FechaComprobanteTo.Day).AddDays(1));


            if (filter.Anulado.HasValue)
            {
                var anulado = AddParameter(cmd, @"@pi_anulado", DbType.Boolean, filter.Anulado.Value);
            }

            if (filter.TipoCfe.HasValue)
            {
                var tipoCfe = AddParameter(cmd, @"@pi_id_tipo_cfe", DbType.Int32, filter.TipoCfe.Value);
            }

            if (filter.Cobranza.HasValue)
            {
                // The nullable itself is passed here rather than .Value; the HasValue check above
                // means it still carries a bool.
                var cobranza = AddParameter(cmd, @"@pi_cobranza", DbType.Boolean, filter.Cobranza);
            }

            if (filter.Estado.HasValue)
            {
                var estado = AddParameter(cmd, @"@pi_estado", DbType.Int32, filter.Estado);
            }

            if (filter.EstadoAlternativo.HasValue)
            {
                var estadoAlternativo = AddParameter(cmd, @"@pi_estado_alternativo_gdn", DbType.Int32, filter.EstadoAlternativo.Value);
            }


            if (filter.IdEtiqueta.HasValue)
            {
                var idEtiqueta = AddParameter(cmd, "@pi_id_etiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            }

            if (filter.ImporteMayorA.HasValue)
            {
                var importeMayorA = AddParameter(cmd, "@pi_total_mayor_a", DbType.Decimal, filter.ImporteMayorA.Value);
            }


            if (filter.ImporteMenorA.HasValue)
            {
                var importeMenorA = AddParameter(cmd, "@pi_total_menor_a", DbType.Decimal, filter.ImporteMenorA.Value);
            }

            if (filter.Order.HasValue)
            {
                var order = AddParameter(cmd, "@pi_order", DbType.String, BuildOrderStatement(filter.Order.Value, true, columns));
            }

            // PagoTerceros is sent under the obligation-of-payment parameter name.
            if (filter.PagoTerceros.HasValue)
            {
                var tieneObligacionPago = AddParameter(cmd, @"@pi_tiene_obligacion_de_pago", DbType.Boolean, filter.PagoTerceros.Value);
            }
        }


        /// <summary>
        /// Exports the records whose load date falls in the filter's From–To days, inside the
        /// caller's transaction.
        /// </summary>
        public void ExportarCfeRecibidoPorFechaAlta(ITransactionDescriptor td, CfeRecibidoFilterByFechaAlta filter, string columns, char separator, out int totalRows, TextWriter writer)
        {
            var sqltd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;
                FillFechaAltaParameters(cmd, filter, columns);
                ExecuteTextExport(cmd, separator, out totalRows, writer);
            }
        }

        /// <summary>
        /// Mirrors the voucher-date fill, but the date bounds go to the load-date parameters and no
        /// amount bounds are sent, because this filter is not read for them.
        /// </summary>
        private void FillFechaAltaParameters(SqlCommand cmd, CfeRecibidoFilterByFechaAlta filter, string columns)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "pd_GetCfeRecibidoExportByFechaAlta";


            var totalRows = AddParameterWithDirection(cmd, @"@pi_total_rows", DbType.Int32, ParameterDirection.Output, 0);
            var selectStatement = AddParameter(cmd, @"@pi_select_statement", DbType.String, columns);

            var idEmpresa = AddParameter(cmd, @"@pi_id_empresa", DbType.Int32, filter.IdEmpresa);
            if (!string.IsNullOrEmpty(filter.RutEmisor))
            {
                var rutEmisor = AddParameter(cmd, @"@pi_rut_emisor", DbType.String, filter.RutEmisor);
            }
            // Same truncation as the voucher-date bounds: From becomes midnight of its day, and To
            // becomes midnight of the following day.
            var fechaCreacionDesde = AddParameter(cmd, @"@pi_fecha_carga_desde", DbType.DateTime2, new DateTime(filter.FechaAltaFrom.Year, filter.FechaAltaFrom.Month, filter.FechaAltaFrom.Day));
            var fechaCreacionHasta = AddParameter(cmd, @"@pi_fecha_carga_hasta", DbType.DateTime2, new DateTime(filter.FechaAltaTo.Year, filter.FechaAltaTo.Month, filter.FechaAltaTo.Day).AddDays(1));

            if (filter.Anulado.HasValue)
            {
                var anulado = AddParameter(cmd, @"@pi_anulado", DbType.Boolean, filter.Anulado.Value);
            }

            if (filter.TipoCfe.HasValue)
            {
                var tipoCfe = AddParameter(cmd, @"@pi_id_tipo_cfe", DbType.Int32, filter.TipoCfe.Value);
            }

            if (filter.Cobranza.HasValue)
            {
                var cobranza = AddParameter(cmd, @"@pi_cobranza", DbType.Boolean, filter.Cobranza);
            }

            if (filter.Estado.HasValue)
            {
                var estado = AddParameter(cmd, @"@pi_estado", DbType.Int32, filter.Estado);
            }

            if (filter.EstadoAlternativo.HasValue)
            {
                var estadoAlternativo = AddParameter(cmd, @"@pi_estado_alternativo_gdn", DbType.Int32, filter.EstadoAlternativo.Value);
            }

            if (filter.IdEtiqueta.HasValue)
            {
                var idEtiqueta = AddParameter(cmd, "@pi_id_etiqueta", DbType.Int32, filter.IdEtiqueta.Value);
            }

            // Ordering uses the same BuildOrderStatement call as the other two exports, so the
            // clause is built from the exported column list.
            if (filter.Order.HasValue)
            {
                var order = AddParameter(cmd, "@pi_order", DbType.String, BuildOrderStatement(filter.Order.Value, true, columns));
            }
            if (filter.PagoTerceros.HasValue)
            {
                var tieneObligacionPago = AddParameter(cmd, @"@pi_tiene_obligacion_de_pago", DbType.Boolean, filter.PagoTerceros.Value);
            }
        }

      
    }
}
