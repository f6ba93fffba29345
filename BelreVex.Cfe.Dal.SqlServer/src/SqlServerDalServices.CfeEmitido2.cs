/*
 * Reads issued CFE records (CfeEmitido) in pages through stored procedures. There are First and
 * Page queries for a signing-date filter and for a sobre id, plus a First query by UUID. Every
 * method turns the transaction descriptor into its SQL form and builds a stored-procedure command
 * in that transaction. It sends only the filter fields that are set and maps each row with
 * CreateCfeEmitidoFromReaderWithFilterBySignDate, keyed by the row's first column. After the
 * reader closes, it may load labels per record through GetEtiquetasForCfe. First methods also
 * return a total row count through an output parameter, and every method returns null rather than
 * an empty list when no row comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Returns the first page, at most pageSize rows by the procedure's paging, of records
        /// matching the signing-date filter, and reports the total match count in totalRows. The
        /// configuracionDetalle array goes both to the command parameters and to the row mapper, so
        /// both see the same detail choices.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDateFirst(ITransactionDescriptor td, CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            // The converted descriptor supplies both the connection and the transaction used
            // below.
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> retValue = null;

            // As in the page and batch queries, this command runs within std.SqlTransaction.
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PersistenceHelper.SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_FIRST;

                // The out parameter must be assigned on every path; it stays 0 when the query
                // returns no rows.
                totalRows = 0;

                // This parameter must be added first, because the count is read back later by
                // position as cmd.Parameters[0].
                SqlParameter pOut = AddParameterWithDirection(cmd, PersistenceHelper.TOTALROWS, DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, PersistenceHelper.PAGESIZE, DbType.Int32, pageSize);
                AddParameter(cmd, PersistenceHelper.ID_EMPRESA, DbType.Int32, filter.IdEmpresa);
                // Only the calendar date of FechaFirmaFrom is kept and its time of day is dropped.
                // HoraFrom, when given, is added back, so a From of day D at 09:15 with HoraFrom
                // 08:00 becomes day D at 08:00.
                DateTime fechaDesde = new DateTime(filter.FechaFirmaFrom.Year, filter.FechaFirmaFrom.Month, filter.FechaFirmaFrom.Day);
                if (filter.HoraFrom != null)
                    fechaDesde = fechaDesde.Add(filter.HoraFrom.Value);
                AddParameter(cmd, PersistenceHelper.FECHAFIRMADESDE, DbType.DateTime2, fechaDesde);

                DateTime fechaHasta = new DateTime(filter.FechaFirmaTo.Year, filter.FechaFirmaTo.Month, filter.FechaFirmaTo.Day);
                // Without HoraTo the upper bound moves to midnight at the start of the next day,
                // covering all of day D. With HoraTo 18:00 it becomes day D at 18:00, whatever
                // time FechaFirmaTo itself carried.
                fechaHasta = filter.HoraTo != null ? fechaHasta.Add(filter.HoraTo.Value) : fechaHasta.AddDays(1);
                AddParameter(cmd, PersistenceHelper.FECHAFIRMAHASTA, DbType.DateTime2, fechaHasta);
                // Filter fields left null are not sent at all, so the procedure receives no
                // parameter for them rather than a DBNull value.
                if (filter.TipoCfe != null)
                    AddParameter(cmd, PersistenceHelper.TIPOCFE, DbType.Int32, filter.TipoCfe.Value);
                if (filter.Cobranza.HasValue)
                    AddParameter(cmd, PersistenceHelper.COBRANZA, DbType.Boolean, filter.Cobranza.Value);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, PersistenceHelper.ANULADO, DbType.Boolean, filter.Anulado.Value);
                if (filter.RechazadoPorDgi.HasValue)
                    AddParameter(cmd, PersistenceHelper.RECHAZADO_POR_DGI, DbType.Boolean, filter.RechazadoPorDgi.Value);
                if (filter.ObservadoPorDgi.HasValue)
                    AddParameter(cmd, PersistenceHelper.OBSERVADOPORDGI, DbType.Boolean, filter.ObservadoPorDgi.Value);
                if (filter.RechazadoPorReceptor.HasValue)
                    AddParameter(cmd, PersistenceHelper.RECHAZADOPORRECEPTOR, DbType.Boolean, filter.RechazadoPorReceptor.Value);
                if (filter.IdCaja != null)
                    AddParameter(cmd, PersistenceHelper.ID_CAJA, DbType.Int32, filter.IdCaja.Value);

                if (filter.IdSucursal.HasValue)
                    AddParameter(cmd, PersistenceHelper.ID_SUCURSAL, DbType.Int32, filter.IdSucursal.Value);
                if (filter.IdEtiqueta != null)
                    AddParameter(cmd, PersistenceHelper.IDETIQUETA, DbType.Int32, filter.IdEtiqueta.Value);
                if (filter.ImporteMayorA != null)
                    AddParameter(cmd, PersistenceHelper.IMPORTEMAYORA, DbType.Decimal, filter.ImporteMayorA.Value);
                if (filter.ImporteMenorA != null)
                    AddParameter(cmd, PersistenceHelper.IMPORTEMENORA, DbType.Decimal, filter.ImporteMenorA.Value);
                // An empty user string is treated like null and not sent.
                if (!String.IsNullOrEmpty(filter.Usuario))
                    AddParameter(cmd, PersistenceHelper.USUARIOFILTER, DbType.String, filter.Usuario);

                // The order enum is sent as text built by BuildOrderFlagsText, with false as its
                // second argument.
                if (filter.Order != null)
                    AddParameter(cmd, PersistenceHelper.ORDER, DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
                if (filter.PagoTerceros.HasValue)
                    AddParameter(cmd, PersistenceHelper.PAGOTERCEROS, DbType.Boolean, filter.PagoTerceros.Value);

                // Called even when configuracionDetalle is null; what it adds in that case is
                // decided inside AddDetailParameters.
                AddDetailParameters(cmd, configuracionDetalle);
                // The login is sent only when it is non-empty.
                if (!string.IsNullOrEmpty(login))
                    AddParameter(cmd, PersistenceHelper.LOGIN, DbType.String, login);

                // Tracks whether any row was read, which decides whether the output count is
                // trusted.
                bool haveResult = false;
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The null check guards against ExecuteReader returning no reader, in which
                    // case the method falls through and returns null.
                    while (reader != null && reader.Read())
                    {
                        if (retValue == null)
                            retValue = new List<CfeEmitido>();

                        // The first column is read as a 64-bit integer, so the procedure's first
                        // result column must be a bigint or GetInt64 throws an
                        // InvalidCastException.
                        retValue.Add(this.CreateCfeEmitidoFromReaderWithFilterBySignDate(reader, reader.GetInt64(0), false, datosAdicionales, false, configuracionDetalle, false));
                        haveResult = true;
                    }
                }

                // SqlClient fills output parameters only after the reader is closed, which is why
                // this read sits after the using block. If no row was read, totalRows stays 0.
                if (haveResult)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                // Labels are loaded only when datosAdicionales is set, and
                // filter.CargarEtiquetasCfe is passed through as the first flag.
                if (retValue != null && datosAdicionales)
                {
                    // fullLicencia is declared once outside the loop and passed by ref, so a value
                    // assigned by one GetEtiquetasForCfe call is seen by the later calls for the
                    // same batch.
                    LicenciaUcfe fullLicencia = null;
                    foreach (CfeEmitido sobre in retValue)
                        this.GetEtiquetasForCfe(sobre, filter.CargarEtiquetasCfe, td, ref fullLicencia, false);
                }
            }

            // Null here means no row matched; callers must check for null, not for an empty list.
            return retValue;
        }

        /// <summary>
        /// Returns one later page of the same signing-date query. It has no output count and takes
        /// no configuracionDetalle, so the mapper gets null for it and no detail parameters are
        /// added.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDatePage(ITransactionDescriptor td, CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> retValue = null;

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PersistenceHelper.SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYSIGNDATE_PAGE;
            
                // pageNumber is passed as given; whether pages count from 0 or 1 is up to the
                // procedure.
                AddParameter(cmd, PersistenceHelper.PAGESIZE, DbType.Int32, pageSize);
                AddParameter(cmd, PersistenceHelper.PAGENUMBER, DbType.Int32, pageNumber);
                AddParameter(cmd, PersistenceHelper.ID_EMPRESA, DbType.Int32, filter.IdEmpresa);
                // The date bounds are built exactly as in the First method. Keep the two in step,
                // or page results will not line up with the first page and its total.
                DateTime fechaDesde = new DateTime(filter.FechaFirmaFrom.Year, filter.FechaFirmaFrom.Month, filter.FechaFirmaFrom.Day);
                if (filter.HoraFrom != null)
                    fechaDesde = fechaDesde.Add(filter.HoraFrom.Value);
                AddParameter(cmd, PersistenceHelper.FECHAFIRMADESDE, DbType.DateTime2, fechaDesde);

                DateTime fechaHasta = new DateTime(filter.FechaFirmaTo.Year, filter.FechaFirmaTo.Month, filter.FechaFirmaTo.Day);
                fechaHasta = filter.HoraTo != null ? fechaHasta.Add(filter.HoraTo.Value) : fechaHasta.AddDays(1);
                AddParameter(cmd, PersistenceHelper.FECHAFIRMAHASTA, DbType.DateTime2, fechaHasta);

                if (filter.TipoCfe != null)
                    AddParameter(cmd, PersistenceHelper.TIPOCFE, DbType.Int32, filter.TipoCfe.Value);
                if (filter.Cobranza.HasValue)
                    AddParameter(cmd, PersistenceHelper.COBRANZA, DbType.Boolean, filter.Cobranza.Value);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, PersistenceHelper.ANULADO, DbType.Boolean, filter.Anulado.Value);
                if (filter.RechazadoPorDgi.HasValue)
                    AddParameter(cmd, PersistenceHelper.RECHAZADO_POR_DGI, DbType.Boolean, filter.RechazadoPorDgi.Value);
                if (filter.ObservadoPorDgi.HasValue)
                    AddParameter(cmd, PersistenceHelper.OBSERVADOPORDGI, DbType.Boolean, filter.ObservadoPorDgi.Value);
                if (filter.RechazadoPorReceptor.HasValue)
                    AddParameter(cmd, PersistenceHelper.RECHAZADOPORRECEPTOR, DbType.Boolean, filter.RechazadoPorReceptor.Value);
                if (filter.IdCaja != null)
                    AddParameter(cmd, PersistenceHelper.ID_CAJA, DbType.Int32, filter.IdCaja.Value);

                if (filter.IdSucursal.HasValue)
                    AddParameter(cmd, PersistenceHelper.ID_SUCURSAL, DbType.Int32, filter.IdSucursal.Value);
                if (filter.IdEtiqueta != null)
                    AddParameter(cmd, PersistenceHelper.IDETIQUETA, DbType.Int32, filter.IdEtiqueta.Value);
                if (filter.ImporteMayorA != null)
                    AddParameter(cmd, PersistenceHelper.IMPORTEMAYORA, DbType.Decimal, filter.ImporteMayorA.Value);
                if (filter.ImporteMenorA != null)
                    AddParameter(cmd, PersistenceHelper.IMPORTEMENORA, DbType.Decimal, filter.ImporteMenorA.Value);
                if (filter.Order != null)
                    AddParameter(cmd, PersistenceHelper.ORDER, DbType.String, BuildOrderFlagsText(filter.Order.Value, false));
                if (filter.PagoTerceros.HasValue)
                    AddParameter(cmd, PersistenceHelper.PAGOTERCEROS, DbType.Boolean, filter.PagoTerceros.Value);
                // The optional parameters are the same as in the First method, added in a
                // different order. They are bound by name, so the order does not matter.
                if (!String.IsNullOrEmpty(filter.Usuario))
                    AddParameter(cmd, PersistenceHelper.USUARIOFILTER, DbType.String, filter.Usuario);
                if (!string.IsNullOrEmpty(login))
                    AddParameter(cmd, PersistenceHelper.LOGIN, DbType.String, login);
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retValue == null)
                            retValue = new List<CfeEmitido>();

                        // Passes null in place of configuracionDetalle, so rows are mapped without
                        // a detail configuration.
                        retValue.Add(this.CreateCfeEmitidoFromReaderWithFilterBySignDate(reader, reader.GetInt64(0), false, datosAdicionales, false, null, false));
                    }
                }

                // Labels load under the same datosAdicionales condition and with the same shared
                // fullLicencia as in the First method.
                if (retValue != null && datosAdicionales)
                {
                    LicenciaUcfe fullLicencia = null;
                    foreach (CfeEmitido sobre in retValue)
                        this.GetEtiquetasForCfe(sobre, filter.CargarEtiquetasCfe, td, ref fullLicencia, false);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns the first page of records belonging to one sobre, with the total count in
        /// totalRows. It has no datosAdicionales switch, so additional data and labels are always
        /// loaded.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoFirst(ITransactionDescriptor td, long idSobreEmitido, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> retValue = null;

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandText = PersistenceHelper.SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_FIRST;

                // The out parameter is set up front and stays 0 unless rows are read.
                totalRows = 0;

                // Added first so that cmd.Parameters[0] refers to it when the count is read back.
                AddParameterWithDirection(cmd, PersistenceHelper.TOTALROWS, DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, PersistenceHelper.PAGESIZE, DbType.Int32, pageSize);
                AddParameter(cmd, PersistenceHelper.ID_SOBREEMITIDO, DbType.Int32, idSobreEmitido);

                bool haveResult = false;
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retValue == null)
                            retValue = new List<CfeEmitido>();

                        // datosAdicionales is fixed to true here, unlike the filter methods.
                        retValue.Add(this.CreateCfeEmitidoFromReaderWithFilterBySignDate(reader, reader.GetInt64(0), false, true, false, null, false));
                        haveResult = true;
                    }
                }

                // The count is read only after the reader's using block has closed it, when
                // SqlClient has filled the output value.
                if (haveResult)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                // Labels are always requested here, with true in place of a filter's
                // CargarEtiquetasCfe flag.
                if (retValue != null)
                {
                    LicenciaUcfe fullLicencia = null;
                    foreach (CfeEmitido sobre in retValue)
                        this.GetEtiquetasForCfe(sobre, true, td, ref fullLicencia, false);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns a later page of the sobre query without a total count. Mapping and label loading
        /// match the First variant.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoPage(ITransactionDescriptor td, long idSobreEmitido, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> retValue = null;

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PersistenceHelper.SP_CFE_EMITIDO_GETCFEEMITIDOBYIDSOBREEMITIDO_PAGE;

                AddParameter(cmd, PersistenceHelper.PAGESIZE, DbType.Int32, pageSize);
                AddParameter(cmd, PersistenceHelper.PAGENUMBER, DbType.Int32, pageNumber);
                AddParameter(cmd, PersistenceHelper.ID_SOBREEMITIDO, DbType.Int32, idSobreEmitido);

                // The reader loop matches the First variant but does not track haveResult, because
                // there is no output count to read.
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retValue == null)
                            retValue = new List<CfeEmitido>();

                        retValue.Add(this.CreateCfeEmitidoFromReaderWithFilterBySignDate(reader, reader.GetInt64(0), false, true, false, null, false));
                    }
                }

                // A null list means the page was empty, so the label loop is skipped.
                if (retValue != null)
                {
                    LicenciaUcfe fullLicencia = null;
                    foreach (CfeEmitido sobre in retValue)
                        this.GetEtiquetasForCfe(sobre, true, td, ref fullLicencia, false);
                }
            }

            return retValue;
        }
        /// <summary>
        /// Returns the first page of records whose UUID matches the filter, with the total count in
        /// totalRows. No date, status or amount filters are sent, only company, label and order.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidFirst(ITransactionDescriptor td, CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> retValue = null;
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = PersistenceHelper.SP_CFE_EMITIDO_GETCFEEMITIDOWITHFILTERBYUUID_FIRST;

                // Set before the command runs so the out parameter is assigned even when no row
                // comes back.
                totalRows = 0;

                // Must stay first in the parameter list because the count is read back as
                // cmd.Parameters[0].
                SqlParameter pOut = AddParameterWithDirection(cmd, PersistenceHelper.TOTALROWS, DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, PersistenceHelper.PAGESIZE, DbType.Int32, pageSize);
                AddParameter(cmd, PersistenceHelper.ID_EMPRESA, DbType.Int32, filter.IdEmpresa);
                // The UUID text goes in the BUSQUEDA parameter and is sent even when empty or
                // null.
                AddParameter(cmd, PersistenceHelper.BUSQUEDA, DbType.String, filter.Uuid);

                if (filter.IdEtiqueta != null)
                    AddParameter(cmd, PersistenceHelper.IDETIQUETA, DbType.Int32, filter.IdEtiqueta.Value);

                if (filter.Order != null)
                    AddParameter(cmd, PersistenceHelper.ORDER, DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                // The same configuracionDetalle array is later handed to the row mapper, as in the
                // signing-date First method.
                AddDetailParameters(cmd, configuracionDetalle);

                if (!string.IsNullOrEmpty(login))
                    AddParameter(cmd, PersistenceHelper.LOGIN, DbType.String, login);

                bool haveResult = false;
                using (SqlDataReader reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retValue == null)
                            retValue = new List<CfeEmitido>();

                        // Rows are mapped with the same routine as the signing-date queries, keyed
                        // by the first column read as a 64-bit integer.
                        retValue.Add(this.CreateCfeEmitidoFromReaderWithFilterBySignDate(reader, reader.GetInt64(0), false, datosAdicionales, false, configuracionDetalle, false));
                        haveResult = true;
                    }
                }

                // The count is taken only when at least one row was read, after the reader has
                // been closed.
                if (haveResult)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                // Labels load only when datosAdicionales is set, following
                // filter.CargarEtiquetasCfe, with one fullLicencia shared across the batch.
                if (retValue != null && datosAdicionales)
                {
                    LicenciaUcfe fullLicencia = null;
                    foreach (CfeEmitido sobre in retValue)
                        this.GetEtiquetasForCfe(sobre, filter.CargarEtiquetasCfe, td, ref fullLicencia, false);
                }
            }
            // Null when the UUID matched nothing.
            return retValue;
        }
    }
}
