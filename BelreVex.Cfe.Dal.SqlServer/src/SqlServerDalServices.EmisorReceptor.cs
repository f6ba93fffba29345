/*
 * Reads received CFE documents and emitter/receiver records through stored procedures, on the
 * connection and transaction carried by the caller's transaction descriptor. Each method converts
 * the descriptor, creates a command bound to that transaction, adds parameters, then reads rows
 * and maps them with ReadCfeRecibido or MapEmisorReceptor. The list-returning methods return null
 * rather than an empty list when no row is read. The two paged CFE methods load extended
 * properties for each row in a second pass, which runs only after the reader has been disposed, so
 * the connection holds no open reader when those further calls use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Returns one page of received CFEs matching the filter and reports the total match count
        /// through totalRows. totalRows is 0 whenever no row comes back, and in that case the
        /// method returns null. The optional flags are passed both to the stored procedure and to
        /// the row mapper. datosAdicionales controls the per-row extended property load.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByPendientesFirst(ITransactionDescriptor td, CfeRecibidoFilterByDeuda filter, int pageSize, out int totalRows, bool datosAdicionales=true
            , bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                // Binding the command to the descriptor's transaction lets it run on a connection
                // that already has an open transaction, and it sees that transaction's uncommitted
                // work.
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpiCfeRecibidoWithFilterByPage;
                totalRows = 0;
                
                // This output parameter must stay the first one added, because the total is read
                // back later as cmd.Parameters[0].
                var pxTotalRows = AddParameterWithDirection(cmd, pp.TotalRows, DbType.Int32, ParameterDirection.Output, 0);
                var pxPageSize = AddParameter(cmd, pp.PageSize, DbType.Int32, pageSize);
                var pxEmpresa = AddParameter(cmd, pp.Empresa, DbType.Int32, filter.IdEmpresa);
                // The time of day is dropped, so the lower bound starts at midnight of the Desde
                // day.
                var pxFechaDesde = AddParameter(cmd, pp.FechaDesde, DbType.DateTime2, new DateTime(filter.FechaComprobanteDesde.Year, filter.FechaComprobanteDesde.Month, filter.FechaComprobanteDesde.Day));
                // The Hasta date is truncated to midnight and moved one day forward. For example,
                // a Hasta value of some day at 15:30 becomes 00:00 of the following day, so every
                // time on the Hasta day falls before the bound that is sent.
                var pxFechaHasta = AddParameter(cmd, pp.FechaHasta, DbType.DateTime2, new DateTime(filter.FechaComprobanteHasta.Year, filter.FechaComprobanteHasta.Month, filter.FechaComprobanteHasta.Day).AddDays(1));

                // Each optional filter is added only when it has a value. A null filter therefore
                // leaves the parameter out entirely instead of sending it as NULL.
                if (filter.Moneda!=null)
                    AddParameter(cmd, pp.Moneda, DbType.String, filter.Moneda);

                if (filter.TipoCfe!=null)
                    AddParameter(cmd, pp.TipoCfe, DbType.Int32, filter.TipoCfe.Value);
 
                if (filter.ReciboEmitido != null)
                    AddParameter(cmd, pp.ReciboEmitido, DbType.Boolean, filter.ReciboEmitido.Value);

                if (filter.PendienteDePago != null)
                    AddParameter(cmd, pp.PendienteDePago, DbType.Boolean, filter.PendienteDePago.Value);

                if (filter.Vencidos != null)
                    AddParameter(cmd, pp.Vencidos, DbType.Boolean, filter.Vencidos.Value);

                if (filter.IdProveedor != null)
                    AddParameter(cmd, pp.Proveedor, DbType.Int64, filter.IdProveedor.Value);

                if (filter.IdEtiqueta != null)
                    AddParameter(cmd, pp.Etiqueta, DbType.Int32, filter.IdEtiqueta.Value);

                // The order enum is turned into an ORDER BY expression string by
                // ToSqlOrderByExpression before it is sent as a plain string parameter.
                if (filter.Order != null)
                    AddParameter(cmd, pp.Order, DbType.String, ToSqlOrderByExpression(filter.Order.Value, false, null));
                
                // These four flags are also passed, in the same order, to ReadCfeRecibido below.
                // This keeps the procedure's options and the row mapping in step.
                var pxLoadDetalle = AddParameter(cmd, pp.LoadDetalle, DbType.Boolean, loadDetalle);
                var pxLoadCountDetalle = AddParameter(cmd, pp.LoadCountDetalle, DbType.Boolean, loadCountDetalle);
                var pxLoadMedioPago = AddParameter(cmd, pp.LoadMedioPago, DbType.Boolean, loadMedioPago);
                var pxLoadCountMedioPago = AddParameter(cmd, pp.LoadCountMedioPago, DbType.Boolean, loadCountMedioPago);

                List<CfeRecibido> cfesRecibidos = null;
                bool hasData = false;
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        // The list is created lazily on the first row, which is why the method
                        // yields null rather than an empty list for no matches.
                        if (cfesRecibidos == null)
                            cfesRecibidos = new List<CfeRecibido>();

                        // Column 0 holds the Int64 id of the received CFE. The three literal
                        // booleans before the load flags and the trailing false are fixed for this
                        // query.
                        var cfeRecibido = ReadCfeRecibido(dr, dr.GetInt64(0),false,false,true, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago, false);
                        cfesRecibidos.Add(cfeRecibido);
                        hasData = true;
                    }
                }
                // The total is read only after the reader's using block ends, because SqlClient
                // fills output parameters only once the reader is closed.
                if (hasData)
                { 
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                    
                    if (datosAdicionales)
                    {
                        foreach (var item in cfesRecibidos)
                        {
                            // This runs one extra load per item, so the cost grows with the page
                            // size. CargarEtiquetasCfe is forwarded from the filter.
                            LoadCfeRecibidoExtendedProperties(td, item, filter.CargarEtiquetasCfe);
                        }
                    }
                }   
                return cfesRecibidos;
            }
        }

        /// <summary>
        /// Page-number variant of the query above, using a different procedure. It has no
        /// total-count output and no load flags, and it always loads extended properties for each
        /// returned row. It returns null when the page is empty.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoWithFilterByPendientesPage(ITransactionDescriptor td, CfeRecibidoFilterByDeuda filter, int pageSize, int pageNumber)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpiCfeRecibidoWithFilterByPendientesPage;

                var pxPageSize = AddParameter(cmd, pp.PageSize, DbType.Int32, pageSize);
                // pageNumber is passed through unchanged, so its base and range are whatever the
                // procedure expects.
                var pxPageNumber = AddParameter(cmd, pp.PageNumber, DbType.Int32, pageNumber);
                var pxEmpresa = AddParameter(cmd, pp.Empresa, DbType.Int32, filter.IdEmpresa);
                var pxFechaDesde = AddParameter(cmd, pp.FechaDesde, DbType.DateTime2, new DateTime(filter.FechaComprobanteDesde.Year, filter.FechaComprobanteDesde.Month, filter.FechaComprobanteDesde.Day));
                // Same midnight truncation and one-day extension of the upper bound as in the
                // first-page query.
                var pxFechaHasta = AddParameter(cmd, pp.FechaHasta, DbType.DateTime2, new DateTime(filter.FechaComprobanteHasta.Year, filter.FechaComprobanteHasta.Month, filter.FechaComprobanteHasta.Day).AddDays(1));

                if (filter.Moneda != null)
                    AddParameter(cmd, pp.Moneda, DbType.String, filter.Moneda);

                if (filter.TipoCfe != null)
                    AddParameter(cmd, pp.TipoCfe, DbType.Int32, filter.TipoCfe.Value);

                if (filter.ReciboEmitido != null)
                    AddParameter(cmd, pp.ReciboEmitido, DbType.Boolean, filter.ReciboEmitido.Value);

                if (filter.PendienteDePago != null)
                    AddParameter(cmd, pp.PendienteDePago, DbType.Boolean, filter.PendienteDePago.Value);

                if (filter.Vencidos != null)
                    AddParameter(cmd, pp.Vencidos, DbType.Boolean, filter.Vencidos.Value);

                if (filter.IdProveedor != null)
                    AddParameter(cmd, pp.Proveedor, DbType.Int64, filter.IdProveedor.Value);

                if (filter.IdEtiqueta != null)
                    AddParameter(cmd, pp.Etiqueta, DbType.Int32, filter.IdEtiqueta.Value);

                if (filter.Order != null)
                    AddParameter(cmd, pp.Order, DbType.String, ToSqlOrderByExpression(filter.Order.Value, false, null));

                List<CfeRecibido> cfesRecibidos = null;
                bool hasData = false;
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (cfesRecibidos == null)
                            cfesRecibidos = new List<CfeRecibido>();
                        
                        // Every row is mapped with all detail and payment-method loading switched
                        // off.
                        var cfeRecibido = ReadCfeRecibido(dr, dr.GetInt64(0), false, false, true, false, false, false, false, false);
                        cfesRecibidos.Add(cfeRecibido);
                        hasData = true;
                    }
                }
                if (hasData)
                {
                    // Extended properties are loaded after the reader is disposed, one call per
                    // item, with no flag to skip them.
                    foreach (var item in cfesRecibidos)
                    {
                        LoadCfeRecibidoExtendedProperties(td, item, filter.CargarEtiquetasCfe);
                    }
                }
                return cfesRecibidos;
            }
        }
                
        /// <summary>
        /// Finds received CFEs by CFE type, series and number. It returns null when nothing matches
        /// and does not load extended properties.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidoReferenciaByTipoSerieNumero(ITransactionDescriptor td, CfeTypes tipoCfe, string serie, int numero)
        {
            var sqltd = ToSqlTransactionDescriptor(td);
            List<CfeRecibido> cfesRecibidos = null;

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpiCfeRecibidoReferenciaWithFilter;

                // The CfeTypes enum value is sent as an Int32 parameter.
                var pxTipoCfe = AddParameter(cmd, pp.TipoCfe, DbType.Int32, tipoCfe);
                var pxSerie = AddParameter(cmd, pp.Serie, DbType.String, serie);
                var pxNro = AddParameter(cmd, pp.Numero, DbType.Int32, numero);
                
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (cfesRecibidos == null)
                            cfesRecibidos = new List<CfeRecibido>();

                        // All options are false here, so only the base columns are mapped.
                        var cfeRecibido = ReadCfeRecibido(dr, dr.GetInt64(0), false, false, false, false, false, false, false, false);
                        cfesRecibidos.Add(cfeRecibido);
                    }
                }
            }
            return cfesRecibidos;
        }

        /// <summary>
        /// Builds an EmisorReceptor from fixed column positions. Column 0 is not read here, so the
        /// caller supplies the id. Columns 1, 3, 5 and 11 are read without a null check, and a NULL
        /// in any of them makes the Get call throw. Every other column is assigned only when not
        /// NULL, so those properties keep their defaults otherwise.
        /// </summary>
        private static EmisorReceptor MapEmisorReceptor(IDataRecord dr, int emisorReceptorId)
        {
            EmisorReceptor r = new EmisorReceptor(emisorReceptorId)
            {
                Rut = dr.GetString(1),
                RazonSocial = dr.GetString(3),
                DomicilioFiscal = dr.GetString(5),
                FechaInicioEmisor = dr.GetDateTime(11),
            };

           if (!dr.IsDBNull(2))
               r.NombreFantasia = dr.GetString(2);

            if (!dr.IsDBNull(4))
                r.DomicilioConstituido = dr.GetString(4);

            if (!dr.IsDBNull(6))
                r.Telefono1 = dr.GetString(6);

            if (!dr.IsDBNull(7))
                r.Telefono2 = dr.GetString(7);
            
            if (!dr.IsDBNull(8))
                r.Email = dr.GetString(8);               

            // The stored integer is cast straight to ModoEnvioEmailEmisor, so a value with no
            // matching enum member is kept as is.
            if (!dr.IsDBNull(9))
                r.ModoEnvioEmail = (ModoEnvioEmailEmisor) dr.GetInt32(9);
            
            if (!dr.IsDBNull(10))
                r.MaxEnvCfeEmitidoViaEmail = dr.GetInt32(10);
            
            if (!dr.IsDBNull(12))
                r.ResolucionDgi = dr.GetString(12);

            if (!dr.IsDBNull(13))
                r.SitioPublicacion = dr.GetString(13);

            if (!dr.IsDBNull(14))
                r.FechaRemitos = dr.GetDateTime(14);

            if (!dr.IsDBNull(15))
                r.FechaResguardos = dr.GetDateTime(15);

            if (!dr.IsDBNull(16))
                r.EsNovedadXmlDgi = dr.GetBoolean(16);

            if (!dr.IsDBNull(17))
                r.ResolucionDgiResguardos = dr.GetString(17);
            if (!dr.IsDBNull(18))
                r.ResolucionDgiRemitos = dr.GetString(18);
            if (!dr.IsDBNull(19))
                r.FechaExportacion = dr.GetDateTime(19);
            if (!dr.IsDBNull(20))
                r.ResolucionDgiExportacion = dr.GetString(20);
            if (!dr.IsDBNull(21))
                r.FechaCtaAjena = dr.GetDateTime(21);
            if (!dr.IsDBNull(22))
                r.ResolucionDgiCtaAjena = dr.GetString(22);
            if (!dr.IsDBNull(23))
                r.FechaBaja = dr.GetDateTime(23);
            if (!dr.IsDBNull(24))
                r.UrlWebService = dr.GetString(24);
            if (!dr.IsDBNull(25))
                r.MailContactoTecnico = dr.GetString(25);
            return r;
        }

        /// <summary>
        /// Loads one emitter/receiver by id and returns null when no row is found. The id argument,
        /// not column 0, becomes the entity's id.
        /// </summary>
        public EmisorReceptor GetEmisorReceptor(ITransactionDescriptor td, int id)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpDEmisorReceptorById;
                AddParameter(cmd, pp.IdEmisorReceptor, DbType.Int32, id);

                // SingleRow lets the provider stop after one row, and only the first row is
                // mapped.
                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    EmisorReceptor er = null;
                    if (dr != null && dr.Read())
                    {
                        er = MapEmisorReceptor(dr, id);
                    }
                    return er;
                }
            }
        }

        /// <summary>
        /// Loads one emitter/receiver by a single RUT, using the same procedure as the multi-RUT
        /// lookup. Only the first row is mapped, and its id is taken from column 0.
        /// </summary>
        public EmisorReceptor GetEmisorReceptorByRut(ITransactionDescriptor td, string rut)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpSEmisorReceptorByRuts;
                var pxRut = AddParameter(cmd, pp.Ruts, DbType.String, rut);

                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    EmisorReceptor er = null;
                    if (dr != null && dr.Read())
                        er = MapEmisorReceptor(dr, dr.GetInt32(0));
                    return er;
                }
            }
        }

        /// <summary>
        /// Loads every emitter/receiver the procedure returns for the given ruts string. The string
        /// is passed as-is, so its format is whatever the procedure parses. The method returns null
        /// when no row comes back.
        /// </summary>
        public List<EmisorReceptor> GetEmisorReceptorByRuts(ITransactionDescriptor td, string ruts)
        {
            var sqltd = ToSqlTransactionDescriptor(td);

            using (var cmd = sqltd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqltd.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbo.SpSEmisorReceptorByRuts;
                var pxRuts = AddParameter(cmd, pp.Ruts, DbType.String, ruts);

                using (SqlDataReader dr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<EmisorReceptor> er = null;
                    while (dr != null && dr.Read())
                    {
                        // The list is created on the first row only, so an empty result stays
                        // null.
                        if (er == null)
                        {
                            er = new List<EmisorReceptor>();
                        }
                        er.Add(MapEmisorReceptor(dr, dr.GetInt32(0)));
                    }
                    return er;
                }
            }
        }
    }
}
