/*
 * Reads supplier receipts from SQL Server through stored procedures, each run on the connection
 * and transaction taken from the caller's descriptor. The three single-receipt lookups (by id, by
 * number within a company, and by collection CFE id) map one row with MapReciboProveedor. Only
 * when a row is found do they attach payment means and call LoadReferencias, which folds all
 * credit-note references into one summary entry at the head of the list. Paged listings come in
 * pairs: a "First" call that also returns the total row count through an output parameter, and a
 * "Page" call for a given page number. Every list method returns null rather than an empty list
 * when nothing matches.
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
        #region ReciboProveedor

        /// <summary>
        /// Builds a receipt from a row in a fixed ordinal layout, columns 1 to 18, so every stored
        /// procedure feeding it must return its columns in this same order. Column 0 is not read
        /// here: callers pass it in as index and it becomes Id. Nullable columns go through the
        /// OrDefault helpers. SerieCob is trimmed so that surrounding whitespace in the stored
        /// series does not reach the entity.
        /// </summary>
        private static ReciboProveedor MapReciboProveedor(IDataRecord dr, int index)
        {
            var item = new ReciboProveedor
            {
                Id = index,
                IdEmpresa = dr.GetInt32(1),
                IdProveedor = dr.GetInt64(2),
                Descripcion = dr.GetStringOrDefault(3),
                Moneda = dr.GetString(4),
                Monto = dr.GetDecimal(5),
                Fecha = dr.GetDateTime(6),
                Numero = dr.GetInt64(7),
                Anulado = dr.GetBooleanDefault(8),
                DocumentoProveedor = dr.GetString(9),
                TipoDocumentoProveedor = dr.GetInt32(10),
                RazonSocialProveedor = dr.GetString(11),
                FechaAlta = dr.GetDateTime(12),
                FechaAnulacion = dr.GetDateTimeOrDefault(13),
                IdCfeCobranza = dr.GetInt64OrDefault(14),
                SerieCob = dr.GetStringOrDefault(15)?.Trim(),
                NumeroCob = dr.GetInt32OrDefault(16),
                IdCorreccion = dr.GetInt32OrDefault(17),
                IdCorregido = dr.GetInt32OrDefault(18),
            };
            return item;
        }

        /// <summary>
        /// Obtiene la información completa de un Recibo de Proveedor
        /// </summary>
        /// <param name="td">Descriptor de transacción</param>
        /// <param name="id">Id del Recibo del Proveedor</param>
        /// <returns>ReciboProveedor completo</returns>
        public ReciboProveedor GetReciboProveedor(ITransactionDescriptor td, int id)
        {
            // The generic descriptor is converted so the command can use the underlying
            // SqlConnection and SqlTransaction of the caller's unit of work.
            var std = ToSqlTransactionDescriptor(td);
            ReciboProveedor reciboProveedor = null;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to run a command on a connection with an open local
                // transaction unless the command is enlisted in it, so this assignment is required
                // and is repeated in every method below.
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_P_ReciboProveedor_GetById";
                AddParameter(cmd, "@IdReciboProveedor", DbType.Int32, id);
                // SingleRow reads at most one receipt. The null check treats a null reader the
                // same as "not found", and the method then returns null.
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (dr != null && dr.Read())
                        reciboProveedor = MapReciboProveedor(dr, dr.GetInt32(0));
                }
            }
            // Payment means and references are loaded only for a found receipt, each with its own
            // query on the same transaction, after the first reader has been disposed.
            if (reciboProveedor != null)
            {
                reciboProveedor.MediosPago = GetMediosPagoPorReciboProveedor(td, (int)id);
                // Must run after the header is mapped, because it overwrites Referencias on the
                // receipt just built.
                LoadReferencias(td, id, reciboProveedor);
            }
            return reciboProveedor;
        }

        /// <summary>
        /// Loads the PagoContado references of the receipt, then merges every NotaCredito entry
        /// into one. Example: [NC 100 with saldo 5, invoice 300, NC 50 with saldo 20] becomes [NC
        /// summary 150 with saldo 20, invoice 300]. A null receipt or a null reference list leaves
        /// the receipt untouched.
        /// </summary>
        private void LoadReferencias(ITransactionDescriptor td, long id, ReciboProveedor reciboProveedor)
        {
            if (reciboProveedor != null)
            {
                var montoReferencias = default(Decimal);
                reciboProveedor.Referencias = GetMovimientosPorComprobanteProv(td, id, (int)TipoReferencia.PagoContado, null);

                #region Unir las Referencias de Tipo NC

                if (reciboProveedor.Referencias != null)
                {
                    var referenciasNC = new List<MovimientoPorComprobanteProv>();
                    decimal? montoSaldoFavor = null;
                    for (var i = 0; i < reciboProveedor.Referencias.Count; i++)
                    {
                        if (reciboProveedor.Referencias[i].TipoReferenciado == TipoReferencia.NotaCredito)
                        {
                            // Sums the amounts of all credit-note references. The non-NC
                            // references keep their original order.
                            montoReferencias += reciboProveedor.Referencias[i].Monto; //Monto total de las Referencias NC
                            referenciasNC.Add(reciboProveedor.Referencias[i]);
                            // The saldo is overwritten on each match, so the summary carries the
                            // saldo of the last credit note in list order, not a total.
                            montoSaldoFavor = reciboProveedor.Referencias[i].MontoSaldoAFavor;
                        }
                    }
                    // Removes every collected credit-note entry in one pass, after the loop, so
                    // the indexed loop above is not disturbed by removal.
                    reciboProveedor.Referencias.RemoveAll(r => referenciasNC.Contains(r));
                    //Si existe monto de Referencias NC
                    if (montoReferencias != decimal.Zero)
                    {
                        // The summary is not tied to any single credit note: its IdReferencia is
                        // the receipt's own Id.
                        var referenciaNC = new MovimientoPorComprobanteProv
                        {
                            Monto = montoReferencias,
                            TipoReferencia = TipoReferencia.PagoContado,
                            TipoReferenciado = TipoReferencia.NotaCredito,
                            IdReferencia = reciboProveedor.Id,
                            MontoSaldoAFavor = montoSaldoFavor
                        };
                        // Inserting at index 0 keeps the credit-note total first, ahead of the
                        // remaining references.
                        reciboProveedor.Referencias.Insert(0, referenciaNC); // Adiciona el Monto total de las Referencias NC en el primer objeto
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Obtiene la información completa de un Recibo de Proveedor por su Número
        /// </summary>
        /// <param name="td">Descriptor de transacción</param>
        /// <param name="numero">Número correspondiente a la identificación del Recibo del Proveedor</param>
        /// <param name="idEmpresa">Número correspondiente a la identificación de la empresa</param>
        /// <returns>ReciboProveedor completo</returns>
        public ReciboProveedor GetReciboProveedorByNumero(ITransactionDescriptor td, long numero, int idEmpresa)
        {
            var std = ToSqlTransactionDescriptor(td);
            ReciboProveedor reciboProveedor = null;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                // Looks the receipt up by its number together with the company id, since the
                // number alone is passed with the company as a second key.
                cmd.CommandText = "CFE_P_ReciboProveedor_GetByNumero";
                AddParameter(cmd, "@Numero", DbType.Int64, numero);
                AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (dr != null && dr.Read())
                        reciboProveedor = MapReciboProveedor(dr, dr.GetInt32(0));
                }
            }
            if (reciboProveedor != null)
            {
                // The caller supplied no id here, so the follow-up loads use the Id read from
                // column 0 of the found row.
                reciboProveedor.MediosPago = GetMediosPagoPorReciboProveedor(td, (int)reciboProveedor.Id);
                LoadReferencias(td, reciboProveedor.Id, reciboProveedor);
            }

            return reciboProveedor;
        }

        /// <summary>
        /// Obtiene la información completa de un Recibo de Proveedor por su Id de Cfe Cobranza
        /// </summary>
        /// <param name="td">Descriptor de transacción</param>
        /// <param name="idCfeCobranza">Id de Cfe Cobranza</param>
        /// <returns>ReciboProveedor completo</returns>
        public ReciboProveedor GetReciboProveedorByIdCfeCobranza(ITransactionDescriptor td, long idCfeCobranza)
        {
            var std = ToSqlTransactionDescriptor(td);
            ReciboProveedor reciboProveedor = null;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                // Same flow as the id lookup, keyed by the collection CFE id instead.
                cmd.CommandText = "CFE_P_ReciboProveedor_GetByIdCfeCobranza";
                AddParameter(cmd, "@IdCfeCobranza", DbType.Int64, idCfeCobranza);
                using (var dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (dr != null && dr.Read())
                        reciboProveedor = MapReciboProveedor(dr, dr.GetInt32(0));
                }
            }
            if (reciboProveedor != null)
            {
                reciboProveedor.MediosPago = GetMediosPagoPorReciboProveedor(td, (int)reciboProveedor.Id);
                LoadReferencias(td, reciboProveedor.Id, reciboProveedor);
            }

            return reciboProveedor;
        }

        /// <summary>
        /// Returns the first page of receipts filtered by date and, through totalRows, the total
        /// number of matching rows so the caller can size the paging.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaFirst(ITransactionDescriptor td, ReciboProveedorFilterByFecha filter, int pageSize, out int totalRows)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<ReciboProveedor> res = null;
            // Stays 0 when no rows come back.
            totalRows = 0;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_P_ReciboProveedor_GetFirstPageByFecha";
                // The output parameter is added first on purpose. The count is later read as
                // Parameters[0], so adding any parameter before it would read the wrong value.
                var pTotalRows = AddParameterWithDirection(cmd, "@TotalRowCount", DbType.Int32, ParameterDirection.Output, 0);
                var pPageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                var pIdEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                // Both bounds are cut to midnight, and FechaHasta is moved to the next midnight so
                // that any time on the last day falls before it. For example, FechaHasta on the
                // 10th at 15:30 becomes the 11th at 00:00.
                var pFechaDesde = AddParameter(cmd, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Year, filter.FechaDesde.Month, filter.FechaDesde.Day));
                var pFechaHasta = AddParameter(cmd, "@FechaHasta", DbType.DateTime, new DateTime(filter.FechaHasta.Year, filter.FechaHasta.Month, filter.FechaHasta.Day).AddDays(1));
                // Optional filters are sent only when set; an omitted one is not passed to the
                // procedure at all.
                if (filter.IdProveedor.HasValue)
                    AddParameter(cmd, "@IdProveedor", DbType.Int64, filter.IdProveedor.Value);
                if (!string.IsNullOrEmpty(filter.Moneda))
                    AddParameter(cmd, "@Moneda", DbType.String, filter.Moneda);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, "@Anulado", DbType.Boolean, filter.Anulado);
                // The order value is converted by Get into the string the procedure receives.
                if (filter.Order.HasValue)
                    AddParameter(cmd, "@Order", DbType.String, Get(filter.Order.Value));
                // Records whether at least one row was read, so the count is taken only for
                // non-empty results.
                var records = false;
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The list is created on the first row, which is why an empty result returns
                    // null.
                    while (dr != null && dr.Read())
                    {
                        if (res == null)
                            res = new List<ReciboProveedor>();
                        res.Add(MapReciboProveedor(dr, dr.GetInt32(0)));
                        records = true;
                    }
                }
                // SqlClient fills output parameters only after the reader is closed, so the count
                // is read here, after the using block has disposed the reader.
                if (records)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                return res;
            }
        }

        /// <summary>
        /// Fetches one page of the same date-filtered query without the total count. It applies the
        /// same day-bound handling and the same optional filters as the first-page call.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaPage(ITransactionDescriptor td, ReciboProveedorFilterByFecha filter, int pageSize, int pageNumber)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<ReciboProveedor> res = null;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_P_ReciboProveedor_GetPageByFecha";
                var pPageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                var pPageNumber = AddParameter(cmd, "@PageNumber", DbType.Int32, pageNumber);
                var pIdEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                var pFechaDesde = AddParameter(cmd, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Year, filter.FechaDesde.Month, filter.FechaDesde.Day));
                var pFechaHasta = AddParameter(cmd, "@FechaHasta", DbType.DateTime, new DateTime(filter.FechaHasta.Year, filter.FechaHasta.Month, filter.FechaHasta.Day).AddDays(1));
                if (filter.IdProveedor.HasValue)
                    AddParameter(cmd, "@IdProveedor", DbType.Int64, filter.IdProveedor.Value);
                if (!string.IsNullOrEmpty(filter.Moneda))
                    AddParameter(cmd, "@Moneda", DbType.String, filter.Moneda);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, "@Anulado", DbType.Boolean, filter.Anulado);
                if (filter.Order.HasValue)
                    AddParameter(cmd, "@Order", DbType.String, Get(filter.Order.Value));
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (res == null)
                            res = new List<ReciboProveedor>();
                        res.Add(MapReciboProveedor(dr, dr.GetInt32(0)));
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// First page of receipts filtered by a number range, with totalRows as in the date
        /// variant. Serie is an extra optional filter here.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberFirst(ITransactionDescriptor td, ReciboProveedorFilterByNumero filter, int pageSize, out int totalRows)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<ReciboProveedor> res = null;
            totalRows = 0;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_P_ReciboProveedor_GetFirstPageByNumero";
                // The same rule as in the date variant applies: this output parameter must stay at
                // index 0 for the read after the reader closes.
                var pTotalRows = AddParameterWithDirection(cmd, "@TotalRowCount", DbType.Int32, ParameterDirection.Output, 0);
                var pPageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                var pIdEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                // Unlike the dates, the number bounds are passed exactly as given.
                var pNumeroDesde = AddParameter(cmd, "@NumeroDesde", DbType.Int64, filter.NumeroDesde);
                var pNumeroHasta = AddParameter(cmd, "@NumeroHasta", DbType.Int64, filter.NumeroHasta);
                if (filter.IdProveedor.HasValue)
                    AddParameter(cmd, "@IdProveedor", DbType.Int64, filter.IdProveedor.Value);
                if (!string.IsNullOrEmpty(filter.Moneda))
                    AddParameter(cmd, "@Moneda", DbType.String, filter.Moneda);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, "@Anulado", DbType.Boolean, filter.Anulado);
                if (filter.Order.HasValue)
                    AddParameter(cmd, "@Order", DbType.String, Get(filter.Order.Value));
                if (!string.IsNullOrEmpty(filter.Serie))
                    AddParameter(cmd, "@Serie", DbType.String, filter.Serie);
                var records = false;
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (res == null)
                            res = new List<ReciboProveedor>();
                        res.Add(MapReciboProveedor(dr, dr.GetInt32(0)));
                        records = true;
                    }
                }
                if (records)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                return res;
            }
        }

        /// <summary>
        /// Page fetch for the number-range filter. Its parameters are declared in a different order
        /// than in the first-page call, which is harmless because stored-procedure parameters bind
        /// by name and none is read back by index.
        /// </summary>
        public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberPage(ITransactionDescriptor td, ReciboProveedorFilterByNumero filter, int pageSize, int pageNumber)
        {
            var std = ToSqlTransactionDescriptor(td);
            List<ReciboProveedor> res = null;
            using (var cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_P_ReciboProveedor_GetPageByNumero";
                var pIdEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
                var pPageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                var pPageNumber = AddParameter(cmd, "@PageNumber", DbType.Int32, pageNumber);
                var pNumeroDesde = AddParameter(cmd, "@NumeroDesde", DbType.Int64, filter.NumeroDesde);
                var pNumeroHasta = AddParameter(cmd, "@NumeroHasta", DbType.Int64, filter.NumeroHasta);
                if (filter.IdProveedor.HasValue)
                    AddParameter(cmd, "@IdProveedor", DbType.Int64, filter.IdProveedor.Value);
                if (!string.IsNullOrEmpty(filter.Moneda))
                    AddParameter(cmd, "@Moneda", DbType.String, filter.Moneda);
                if (filter.Anulado.HasValue)
                    AddParameter(cmd, "@Anulado", DbType.Boolean, filter.Anulado);
                if (filter.Order.HasValue)
                    AddParameter(cmd, "@Order", DbType.String, Get(filter.Order.Value));
                if (!string.IsNullOrEmpty(filter.Serie))
                    AddParameter(cmd, "@Serie", DbType.String, filter.Serie);
                using (var dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // As in the other lists, the result stays null unless at least one row is
                    // read.
                    while (dr != null && dr.Read())
                    {
                        if (res == null)
                            res = new List<ReciboProveedor>();
                        res.Add(MapReciboProveedor(dr, dr.GetInt32(0)));
                    }
                }
                return res;
            }
        }
        #endregion
    }
}
