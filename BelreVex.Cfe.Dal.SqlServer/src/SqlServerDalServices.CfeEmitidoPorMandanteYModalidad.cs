/*
 * Reads emitted CFE records from SQL Server through four stored procedures: two filter by document
 * type, document number, name and label, and two filter by CFE type, sale mode and label. Each
 * "First" method also returns the total row count from an output parameter and forwards a detail
 * configuration, while each "Page" method takes a page number instead. All four run on the
 * caller's connection and transaction, add optional parameters only when the matching filter value
 * is present, and map rows with GetCfeEmitido. When datosAdicionales is set, they then enrich
 * every record with CargarDatosAdicionales, and they return null rather than an empty list when no
 * row is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {
        /// <summary>
        /// Fetches the first page for the document-type, number and name filter. It binds the
        /// command to the SqlTransaction behind td, so the read sees that transaction's uncommitted
        /// work, and it reports the overall match count through totalRows.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandanteFirst(ITransactionDescriptor td, CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> lista = null;

            using (var command = tds.SqlConnection.CreateCommand())
            {
                command.Transaction = tds.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "cfe_emitidos_with_filter_by_mandante_first";
                // The out parameter is set at once, so callers get 0 whenever no row is read,
                // since the output value is copied only after at least one row.
                totalRows = 0;

                // Added before any other parameter so it sits at index 0, which is where totalRows
                // is read from later; adding a parameter ahead of it would make that read pick up
                // the wrong value.
                var totalRowsParam = AddParameterWithDirection(command, "p_TotalRows", DbType.Int32, ParameterDirection.Output, 0);

                var pageSizeParam = AddParameter(command, "p_PageSize", DbType.Int32, pageSize);

                // IdEmpresa is always sent, unlike the optional filters below, so every query is
                // scoped to one company.
                AddParameter(command, "p_IdEmpresa", DbType.Int32, filter.IdEmpresa);

                if (filter.FechaComprobanteFrom != null)
                {
                    // Only the date part is kept: a From value carrying any time of day becomes
                    // midnight of that same day.
                    var fechaFromParam = AddParameter(command, "p_FechaFrom", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));
                }

                if (filter.FechaComprobanteTo != null)
                    AddParameter(command, "p_FechaTo", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

                if (filter.TipoDoc != null)
                {
                    var tipoDocParam = AddParameter(command, "p_TipoDoc", DbType.Int32, filter.TipoDoc);
                }

                // Null and empty strings are both treated as "no filter", so an empty NumeroDoc or
                // Nombre never reaches the procedure.
                if (!string.IsNullOrEmpty(filter.NumeroDoc))
                {
                    var numeroDocParam = AddParameter(command, "p_NumeroDoc", DbType.String, filter.NumeroDoc);
                }

                if (!string.IsNullOrEmpty(filter.Nombre))
                {
                    var nombreParam = AddParameter(command, "p_Nombre", DbType.String, filter.Nombre);
                }

                if (filter.IdEtiqueta != null)
                {
                    var idEtiquetaParam = AddParameter(command, "p_IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
                }

                if (filter.Order != null)
                {
                    var orderParam = AddParameter(command, "p_Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                }

                // Detail flags are passed through as given, and the same array goes to
                // GetCfeEmitido below, so the columns the procedure returns and the mapping stay
                // in step.
                AddDetailParameters(command, configuracionDetalle);

                // Empty logins are skipped the same way as empty text filters.
                if (!string.IsNullOrEmpty(login))
                {
                    var loginParam = AddParameter(command, "p_Login", DbType.String, login);
                }

                // Records whether any row was read; the total is copied from the output parameter
                // only in that case.
                bool any = false;

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    // A null reader skips the loop, leaving lista null.
                    while (reader != null && reader.Read())
                    {
                        // The list is created lazily on the first row, which is why a query with
                        // no matches returns null, not an empty list.
                        if (lista == null)
                            lista = new List<CfeEmitido>();

                        // Column 0 must hold an Int64 key; it is passed alongside the reader, and
                        // messages are never loaded here.
                        lista.Add(GetCfeEmitido(reader, reader.GetInt64(0), includeMensajes: false, datosAdicionales: datosAdicionales, configuracionDetalle: configuracionDetalle));
                        any = true;
                    }
                }

                // Read after the reader's using block ends, because with SqlClient output
                // parameter values are filled in only once the reader is closed.
                if (any)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                // Enrichment runs as a second pass after the reader is disposed, so any commands
                // it issues on the same connection do not meet an open reader.
                if (lista != null && datosAdicionales)
                {
                    // Passed by ref through the loop, so a value stored while handling one record
                    // is reused for the following ones within this call.
                    LicenciaUcfe licenciaUcfeCached = null;
                    foreach (var cfeEmitido in lista)
                        CargarDatosAdicionales(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUcfeCached);
                }

            }
            return lista;
        }

        /// <summary>
        /// Fetches a later page for the same filter as the "First" variant. It returns no total and
        /// takes no detail configuration, so GetCfeEmitido maps rows with its default detail
        /// setting.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandantePage(ITransactionDescriptor td, CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> lista = null;

            using (var command = tds.SqlConnection.CreateCommand())
            {
                command.Transaction = tds.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "cfe_emitidos_with_filter_by_mandante_page";

                var pageSizeParam = AddParameter(command, "p_PageSize", DbType.Int32, pageSize);

                // The page number goes to the procedure unchecked; any range rules are left to the
                // procedure.
                var pageNumberParam = AddParameter(command, "p_PageNumber", DbType.Int32, pageNumber);

                var idEmpresaParam = AddParameter(command, "p_IdEmpresa", DbType.Int32, filter.IdEmpresa);

                if (filter.FechaComprobanteFrom != null)
                {
                    AddParameter(command, "p_FechaFrom", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));
                }

                // Same upper-bound rule as the first-page query: truncated to the day, then moved
                // to the next midnight.
                if (filter.FechaComprobanteTo != null)
                {
                    var toParam = AddParameter(command, "p_FechaTo", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));
                }

                if (filter.TipoDoc != null)
                {
                    var tipoDocParam = AddParameter(command, "p_TipoDoc", DbType.Int32, filter.TipoDoc);
                }

                if (!string.IsNullOrEmpty(filter.NumeroDoc))
                {
                    var numeroDocParam = AddParameter(command, "p_NumeroDoc", DbType.String, filter.NumeroDoc);
                }

                if (!string.IsNullOrEmpty(filter.Nombre))
                {
                    var nombreParam = AddParameter(command, "p_Nombre", DbType.String, filter.Nombre);
                }

                if (filter.IdEtiqueta != null)
                {
                    var idEtiquetaParam = AddParameter(command, "p_IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
                }

                // The order text is built exactly as in the first-page query, so later pages can
                // keep the ordering used by the first one.
                if (filter.Order != null)
                    AddParameter(command, "p_Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
                if (!string.IsNullOrEmpty(login))
                    AddParameter(command, "p_Login", DbType.String, login);

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lista == null)
                            lista = new List<CfeEmitido>();

                        // Unlike the "First" variant, no configuracionDetalle is passed here.
                        lista.Add(GetCfeEmitido(reader, reader.GetInt64(0), includeMensajes: false, datosAdicionales: datosAdicionales));
                    }
                }

                // A null list or datosAdicionales set to false skips enrichment entirely.
                if (lista != null && datosAdicionales)
                {
                    // A fresh cache per call; it is not shared between page requests.
                    LicenciaUcfe licenciaUcfeCached = null;
                    foreach (var cfeEmitido in lista)
                        CargarDatosAdicionales(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUcfeCached);
                }

            }
            return lista;
        }
        /// <summary>
        /// First page for the CFE-type and sale-mode filter. It follows the same flow as the
        /// mandante variant: an output total at index 0, optional parameters, lazy list, total
        /// copied only when a row was read, then enrichment.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaFirst(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> lista = null;

            using (var command = tds.SqlConnection.CreateCommand())
            {
                command.Transaction = tds.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "cfe_emitidos_with_filter_by_modalidad_de_venta_first";
                totalRows = 0;

                // Must stay the first parameter added, since the count is read back from
                // Parameters[0].
                var totalRowsParam = AddParameterWithDirection(command, "p_TotalRows", DbType.Int32, ParameterDirection.Output, 0);

                var pageSizeParam = AddParameter(command, "p_PageSize", DbType.Int32, pageSize);

                var idEmpresaParam = AddParameter(command, "p_IdEmpresa", DbType.Int32, filter.IdEmpresa);

                // Lower bound truncated to midnight of the From day.
                if (filter.FechaComprobanteFrom != null)
                    AddParameter(command, "p_FechaFrom", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));

                // Upper bound sent as the midnight after the To day.
                if (filter.FechaComprobanteTo != null)
                    AddParameter(command, "p_FechaTo", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

                // TipoCfe and ModalidadDeVenta replace the document and name filters of the
                // mandante variant; each is sent only when it has a value.
                if (filter.TipoCfe != null)
                    AddParameter(command, "p_TipoCfe", DbType.Int32, filter.TipoCfe.Value);

                if (filter.ModalidadDeVenta != null)
                    AddParameter(command, "p_ModalidadDeVenta", DbType.Int32, filter.ModalidadDeVenta.Value);

                if (filter.IdEtiqueta != null)
                    AddParameter(command, "p_IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);


                if (filter.Order != null)
                {
                    var orderParam = AddParameter(command, "p_Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                }
                // Detail flags are sent after the order and before the login, matching the
                // mandante variant's order.
                AddDetailParameters(command, configuracionDetalle);

                if (!string.IsNullOrEmpty(login))
                {
                    var loginParam = AddParameter(command, "p_Login", DbType.String, login);
                }

                // Stays false on an empty result, leaving totalRows at 0.
                bool any = false;

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lista == null)
                            lista = new List<CfeEmitido>();

                        // The same detail array is forwarded so the mapping matches what the
                        // procedure was asked for.
                        lista.Add(GetCfeEmitido(reader, reader.GetInt64(0), includeMensajes: false, datosAdicionales: datosAdicionales, configuracionDetalle: configuracionDetalle));
                        any = true;
                    }
                }

                // Valid only after the reader is disposed, which is why this follows the using
                // block.
                if (any)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);

                // Enrichment waits until all rows are read and the reader is closed.
                if (lista != null && datosAdicionales)
                {
                    LicenciaUcfe licenciaUcfeCached = null;
                    foreach (var cfeEmitido in lista)
                        CargarDatosAdicionales(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUcfeCached);
                }
            }
            return lista;
        }

        /// <summary>
        /// Later page for the CFE-type and sale-mode filter; there is no total count and no detail
        /// configuration.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaPage(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> lista = null;

            using (var command = tds.SqlConnection.CreateCommand())
            {
                command.Transaction = tds.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "cfe_emitidos_with_filter_by_modalidad_de_venta_page";

                var pageSizeParam = AddParameter(command, "p_PageSize", DbType.Int32, pageSize);

                // The page number is forwarded as given, with no bounds check here.
                AddParameter(command, "p_PageNumber", DbType.Int32, pageNumber);

                var idEmpresaParam = AddParameter(command, "p_IdEmpresa", DbType.Int32, filter.IdEmpresa);

                if (filter.FechaComprobanteFrom != null)
                    AddParameter(command, "p_FechaFrom", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));

                // Next-midnight upper bound, as in the other three queries.
                if (filter.FechaComprobanteTo != null)
                    AddParameter(command, "p_FechaTo", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

                if (filter.TipoCfe != null)
                    AddParameter(command, "p_TipoCfe", DbType.Int32, filter.TipoCfe.Value);

                if (filter.ModalidadDeVenta != null)
                    AddParameter(command, "p_ModalidadDeVenta", DbType.Int32, filter.ModalidadDeVenta.Value);

                if (filter.IdEtiqueta != null)
                    AddParameter(command, "p_IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);

                // The ordering flag is the same as the first-page call, so pages can line up.
                if (filter.Order != null)
                    AddParameter(command, "p_Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
                if (!string.IsNullOrEmpty(login))
                    AddParameter(command, "p_Login", DbType.String, login);

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lista == null)
                            lista = new List<CfeEmitido>();

                        // Rows are mapped without detail configuration or messages.
                        lista.Add(GetCfeEmitido(reader, reader.GetInt64(0), includeMensajes: false, datosAdicionales: datosAdicionales));
                    }
                }

                if (lista != null && datosAdicionales)
                {

                    // The cache is shared only across this page's records.
                    LicenciaUcfe licenciaUcfeCached = null;
                    foreach (var cfeEmitido in lista)
                        CargarDatosAdicionales(cfeEmitido, filter.CargarEtiquetasCfe, td, ref licenciaUcfeCached);
                }

            }
            // Null when the procedure returned no rows, otherwise the mapped and optionally
            // enriched records in reader order.
            return lista;
        }
    }
}
