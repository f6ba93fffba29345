/*
 * Reads emitted CFE records in pages from SQL Server stored procedures, filtered by company, CFE
 * type, series and a number range. There are two pairs of methods: a general filter pair and a
 * ParaCae filter pair. In each pair, the First method returns the first page plus a total row
 * count through an output parameter, and the Page method fetches a chosen page number without a
 * count. Every method runs on the connection and transaction of the given descriptor, maps each
 * row with ReadCfeEmitidoEntireEntity keyed by the 64-bit value in column 0, then passes the
 * entities through CompletarCfeEmitido with one shared license variable. When no rows come back,
 * the result is null, not an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {
        #region GetCfeEmitidoWithFilterByNumber

        /// <summary>
        /// Returns up to pageSize records and sets totalRows from the procedure's output parameter.
        /// totalRows stays 0 when the reader yields no rows, because the output value is only read
        /// after at least one row was loaded.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberFirst(ITransactionDescriptor td, CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            SqlTransactionDescriptor d = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> result = null;

            using (SqlCommand cmd = d.SqlConnection.CreateCommand())
            {

                cmd.Transaction = d.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetCfeEmitidoWithFilterByNumber";
                totalRows = 0;

                // TotalRows must be the first parameter added, because the count is later read
                // back by position as cmd.Parameters[0]. Inserting any parameter ahead of it would
                // make that read return a different value.
                AddParameterWithDirection(cmd, "TotalRows", DbType.Int32, ParameterDirection.Output, 0);

                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                AddParameter(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
                SqlParameter paraCobranza = AddParameter(cmd, "Cobranza", DbType.Boolean, filter.Cobranza);
                AddParameter(cmd, "Serie", DbType.String, filter.Serie);
                AddParameter(cmd, "NumeroDesde", DbType.Int32, filter.NumeroDesde);
                AddParameter(cmd, "NumeroHasta", DbType.Int32, filter.NumeroHasta);

                // Optional filters are left out of the call entirely when the nullable has no
                // value, instead of being sent as a null parameter.
                if (filter.IdEtiqueta.HasValue) AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
                if (filter.ImporteMayorA.HasValue) AddParameter(cmd, "ImporteMayorA", DbType.Decimal, filter.ImporteMayorA.Value);
                if (filter.ImporteMenorA.HasValue) AddParameter(cmd, "ImporteMenorA", DbType.Decimal, filter.ImporteMenorA.Value);
                if (filter.Order.HasValue) AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                // The six detail flags are always sent. With a null array, every flag is false.
                AddDetailParameters(cmd, configuracionDetalle);

                // The login is sent only when it is neither null nor empty.
                if (!string.IsNullOrEmpty(login))
                {
                    SqlParameter paramLogin = AddParameter(cmd, "Login", DbType.String, login);
                }

                bool cargo = false;
                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The null check lets a null reader fall through with result still null, so
                    // callers get null for both "no reader" and "no rows".
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<CfeEmitido>();
                        // The same configuracionDetalle array sent as procedure parameters is also
                        // handed to the row mapper.
                        result.Add(ReadCfeEmitidoEntireEntity(reader, reader.GetInt64(0), false, datosAdicionales, false, configuracionDetalle, false));
                        cargo = true;
                    }
                }
                // This read happens after the reader's using block, because SqlClient fills output
                // parameters only once the reader is closed. If cargo is false the count stays 0,
                // whatever the procedure wrote.
                if (cargo) totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                // The non-short-circuit & evaluates both operands, which is harmless for two
                // bools. Enrichment runs only when rows were read and datosAdicionales is true.
                // licencia starts null and is passed by ref, so a value set while completing one
                // item carries over to the next.
                if ((result != null) & datosAdicionales)
                {
                    LicenciaUcfe licencia = null;
                    foreach (CfeEmitido item in result)
                    {
                        this.CompletarCfeEmitido(item, filter.CargarEtiquetasCfe, td, ref licencia, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps array positions 0, 1, 2, 3 and 5 onto five of the flags. Position 4 is never read,
        /// and VerRecargo is always false. A non-null array therefore needs at least six elements,
        /// or indexing throws IndexOutOfRangeException. For example,
        /// {true,false,true,false,true,true} sends VerMonedaNacional=true, VerMonedaOriginal=false,
        /// VerPrecioUnitario=true, VerDescuento=false, VerRecargo=false and VerImporte=true.
        /// </summary>
        private void AddDetailParameters(SqlCommand cmd, bool[] configuracionDetalle)
        {
            SqlParameter paramVerMonedaNacional = AddParameter(cmd, "ConfiguracionDetalleVerMonedaNacional", DbType.Boolean, configuracionDetalle == null ? false : configuracionDetalle[0]);
            SqlParameter paramVerMonedaOriginal = AddParameter(cmd, "ConfiguracionDetalleVerMonedaOriginal", DbType.Boolean, configuracionDetalle == null ? false : configuracionDetalle[1]);
            SqlParameter paramVerPrecioUnitario = AddParameter(cmd, "ConfiguracionDetalleVerPrecioUnitario", DbType.Boolean, configuracionDetalle == null ? false : configuracionDetalle[2]);
            SqlParameter paramVerDescuento = AddParameter(cmd, "ConfiguracionDetalleVerDescuento", DbType.Boolean, configuracionDetalle == null ? false : configuracionDetalle[3]);
            SqlParameter paramVerRecargo = AddParameter(cmd, "ConfiguracionDetalleVerRecargo", DbType.Boolean, false);
            SqlParameter paramVerImporte = AddParameter(cmd, "ConfiguracionDetalleVerImporte", DbType.Boolean, configuracionDetalle == null ? false : configuracionDetalle[5]);
        }

        /// <summary>
        /// Fetches a specific page from a separate procedure that takes PageNumber. Unlike the
        /// First method, it has no TotalRows output and adds no detail parameters, and it passes
        /// null as the detail configuration to the row mapper.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberPage(ITransactionDescriptor td, CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
        {
            SqlTransactionDescriptor d = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> result = null;

            using (SqlCommand cmd = d.SqlConnection.CreateCommand())
            {

                cmd.Transaction = d.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetCfeEmitidoWithFilterByNumberPage";

                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                AddParameter(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
                SqlParameter paraCobranza = AddParameter(cmd, "Cobranza", DbType.Boolean, filter.Cobranza);
                AddParameter(cmd, "Serie", DbType.String, filter.Serie);
                AddParameter(cmd, "NumeroDesde", DbType.Int32, filter.NumeroDesde);
                AddParameter(cmd, "NumeroHasta", DbType.Int32, filter.NumeroHasta);

                if (filter.IdEtiqueta.HasValue) AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);
                if (filter.ImporteMayorA.HasValue) AddParameter(cmd, "ImporteMayorA", DbType.Decimal, filter.ImporteMayorA.Value);
                if (filter.ImporteMenorA.HasValue) AddParameter(cmd, "ImporteMenorA", DbType.Decimal, filter.ImporteMenorA.Value);
                // Same optional-filter rule as the First method. Order is converted to text by
                // BuildOrderFlagsText before being sent.
                if (filter.Order.HasValue) AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                if (!string.IsNullOrEmpty(login))
                {
                    SqlParameter paramLogin = AddParameter(cmd, "Login", DbType.String, login);
                }

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<CfeEmitido>();
                        // No cargo flag is tracked here because there is no output count to guard.
                        result.Add(ReadCfeEmitidoEntireEntity(reader, reader.GetInt64(0), false, datosAdicionales, false, null, false));
                    }
                }
                // Enrichment again depends on both a non-null result and datosAdicionales. The
                // label-loading choice comes from filter.CargarEtiquetasCfe.
                if ((result != null) & datosAdicionales)
                {
                    LicenciaUcfe licencia = null;
                    foreach (CfeEmitido item in result)
                    {
                        this.CompletarCfeEmitido(item, filter.CargarEtiquetasCfe, td, ref licencia, false);
                    }
                }
            }

            return result;
        }

        #endregion GetCfeemitidoWithFilterByNumber

        #region GetCfeEmitidoWithFilterByNumberParaCae

        /// <summary>
        /// The ParaCae variant of the first-page query. It sends no Cobranza, IdEtiqueta, amount
        /// bounds or Order. Rows are always mapped with additional data requested, and every loaded
        /// row is completed with labels, since true is passed in place of a filter flag.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaeFirst(ITransactionDescriptor td, CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows, string login = null)
        {
            SqlTransactionDescriptor d = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> result = null;
            // cargo is declared outside the command's using block here, but it serves the same
            // purpose: totalRows is only read when at least one row arrived.
            bool cargo = false;

            using (SqlCommand cmd = d.SqlConnection.CreateCommand())
            {

                cmd.Transaction = d.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetCfeEmitidoWithFilterByNumberParaCae";
                totalRows = 0;

                // Kept as the first parameter, because the count is read back as cmd.Parameters[0]
                // after the reader closes.
                AddParameterWithDirection(cmd, "TotalRows", DbType.Int32, ParameterDirection.Output, 0);

                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                AddParameter(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
                AddParameter(cmd, "Serie", DbType.String, filter.Serie);
                AddParameter(cmd, "NumeroDesde", DbType.Int32, filter.NumeroDesde);
                AddParameter(cmd, "NumeroHasta", DbType.Int32, filter.NumeroHasta);

                if (!string.IsNullOrEmpty(login))
                {
                    SqlParameter paramLogin = AddParameter(cmd, "Login", DbType.String, login);
                }

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<CfeEmitido>();
                        result.Add(this.ReadCfeEmitidoEntireEntity(reader, reader.GetInt64(0), false, true, false, null, false));
                        cargo = true;
                    }
                }
                // For example, if the procedure reports 42 matching rows and returns 10 for this
                // page, totalRows becomes 42 and the list holds 10 entries. If it returns none,
                // totalRows stays 0 and null is returned.
                if (cargo) totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                // Enrichment has no datosAdicionales switch in this variant, so any non-null
                // result is completed.
                if (result != null)
                {
                    LicenciaUcfe licencia = null;
                    foreach (CfeEmitido item in result)
                    {
                        CfeEmitido cfem = item;
                        this.CompletarCfeEmitido(cfem, true, td, ref licencia, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches a later page for the ParaCae filter by PageNumber, with no total count.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaePage(ITransactionDescriptor td, CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber, string login = null)
        {
            SqlTransactionDescriptor d = ToSqlTransactionDescriptor(td);
            List<CfeEmitido> result = null;

            using (SqlCommand cmd = d.SqlConnection.CreateCommand())
            {

                cmd.Transaction = d.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "GetCfeEmitidoWithFilterByNumberParaCaePage";

                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "PageNumber", DbType.Int32, pageNumber);
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                AddParameter(cmd, "TipoCfe", DbType.Int32, filter.TipoCfe);
                AddParameter(cmd, "Serie", DbType.String, filter.Serie);
                AddParameter(cmd, "NumeroDesde", DbType.Int32, filter.NumeroDesde);
                AddParameter(cmd, "NumeroHasta", DbType.Int32, filter.NumeroHasta);

                // Unlike the ParaCae First method, this page query accepts an Order, which is sent
                // as text built by BuildOrderFlagsText.
                if (filter.Order.HasValue) AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                if (!string.IsNullOrEmpty(login))
                {
                    SqlParameter paramLogin = AddParameter(cmd, "Login", DbType.String, login);
                }

                using (SqlDataReader reader = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<CfeEmitido>();
                        result.Add(this.ReadCfeEmitidoEntireEntity(reader, reader.GetInt64(0), false, true, false, null, false));
                    }
                }
                // Every returned item is completed with labels loaded, sharing one licencia across
                // the loop as in the other methods.
                if (result != null)
                {
                    LicenciaUcfe licencia = null;
                    foreach (CfeEmitido item in result)
                    {
                        CfeEmitido cfem = item;
                        this.CompletarCfeEmitido(cfem, true, td, ref licencia, false);
                    }
                }
            }

            return result;
        }

        #endregion GetCfeemitidoWithFilterByNumberParaCae
    }
}
