/*
 * Builds stored-procedure commands for listing issued CFEs. One method fetches a given page for a
 * terminal filter, and two helpers prepare a filter by issue date. The page method has the same
 * shape as the first-page query, but it sends a page number, has no Total output and ignores
 * HoraFrom and HoraTo. ResolveFilterIds rewrites the filter's ids in place from terminal code,
 * commerce code and RUT lookups. AddFilterParameters turns that filter into parameters on a
 * command the caller supplies, so ids set by ResolveFilterIds reach the command only if it runs
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Recupera los comprobantes emitidos por terminal de una página del total que cumplen las condiciones especificadas
        /// </summary>
        /// <param name="td">Transaction Descriptor</param>
        /// <param name="filter">Filtro</param>
        /// <param name="pageSize">Tamaño de la página de resultados</param>
        /// <param name="pageNumber">Número de página pedida</param>
        /// <param name="datosAdicionales">Si lo especifico en true se recupera informacion asociada al cfe como ser los items
        ///                                y las etiquetas</param>
        /// <returns>Lista de comprobantes dentro de la página de resultados</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalPage(
            ITransactionDescriptor td, CfeEmitidoFilterByTerminal filter, int pageSize, int pageNumber, bool datosAdicionales = true,
            string login = null)
        {
            var tds = ToSqlTransactionDescriptor(td);

            List<CfeEmitido> resultado = null;

            using (SqlCommand cmd = tds.SqlConnection.CreateCommand())
            {
                cmd.Transaction = tds.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "CFE_GET_CFEEMITIDO_WITH_FILTER_BY_TERMINAL_PAGE";

                // Only page size and page number are sent; unlike the first-page query there is no
                // Total output parameter, so this method gives no row count.
                AddParameter(cmd, "PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "PageNum", DbType.Int32, pageNumber);

                //CfeEmitidoFilter
                AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
                if (filter.FechaComprobanteFrom.HasValue)
                    AddParameter(cmd, "FechaComprobanteFrom", DbType.DateTime2, new DateTime(filter.FechaComprobanteFrom.Value.Year, filter.FechaComprobanteFrom.Value.Month, filter.FechaComprobanteFrom.Value.Day));

                if (filter.FechaComprobanteTo.HasValue)
                    AddParameter(cmd, "FechaComprobanteTo", DbType.DateTime2, new DateTime(filter.FechaComprobanteTo.Value.Year, filter.FechaComprobanteTo.Value.Month, filter.FechaComprobanteTo.Value.Day).AddDays(1));

                // Firm-date bounds here are whole days only: the lower bound is midnight of the
                // From day and the upper bound is the midnight after the To day.
                if (filter.FechaFirmaFrom.HasValue)
                    AddParameter(cmd, "FechaFirmaFrom", DbType.DateTime2, new DateTime(filter.FechaFirmaFrom.Value.Year, filter.FechaFirmaFrom.Value.Month, filter.FechaFirmaFrom.Value.Day));

                if (filter.FechaFirmaTo.HasValue)
                    AddParameter(cmd, "FechaFirmaTo", DbType.DateTime2, new DateTime(filter.FechaFirmaTo.Value.Year, filter.FechaFirmaTo.Value.Month, filter.FechaFirmaTo.Value.Day).AddDays(1));

                if (filter.IdCaja.HasValue)
                    AddParameter(cmd, "IdCaja", DbType.Int32, filter.IdCaja.Value);

                if (filter.IdSucursal.HasValue)
                    AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal.Value);

                if (filter.IdEtiqueta.HasValue)
                    AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);

                if (filter.Order.HasValue)
                    AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, false));

                if (!string.IsNullOrEmpty(login))
                    AddParameter(cmd, "Login", DbType.String, login);

                // A null reader or an empty result leaves resultado null, and null is then
                // returned.
                using (SqlDataReader dr = ExecuteReader(cmd))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultado == null)
                            resultado = new List<CfeEmitido>();

                        // No detail configuration is passed, so CreateCfeEmitido receives null
                        // where the first-page query passes configuracionDetalle.
                        resultado.Add(CreateCfeEmitido(dr, dr.GetInt64(0), false, datosAdicionales, false, null, isStorageEnabled: false));
                    }
                }

                if ((resultado != null) && datosAdicionales)
                {
                    // Informacion Adicional
                    LicenciaUcfe licencia = null;
                    // The shared licencia reference lets a value found for one item be reused for
                    // the rest.
                    foreach (var o in resultado)
                        AgregarDatosAdicionalesCfeEmitido(o, filter.CargarEtiquetasCfe, td, ref licencia, setXmlEmpresaExtra: false);
                }
            }

            return resultado;
        }

        /// <summary>
        /// Mutates the filter in place, and each lookup can overwrite fields set by the step before
        /// it; a lookup that returns null leaves the fields unchanged.
        /// </summary>
        private void ResolveFilterIds(CfeEmitidoFilterByFechaComprobante filter, ITransactionDescriptor td)
        {
            // si viene por terminal, tengo que ajustar la sucursal
            if (!string.IsNullOrEmpty(filter.CodigoTerminal))
            {
                // A terminal code sets both the box id and the branch id from the matching caja.
                var caja = GetCaja(td, codigoTerminal: filter.CodigoTerminal);
                if (caja != null)
                {
                    filter.IdCaja = caja.Id;
                    filter.IdSucursal = caja.IdSucursal;
                }
            }

            // si viene con codigo de comercio, ajusto
            if (!string.IsNullOrEmpty(filter.CodigoComercio))
            {
                // This step runs after the terminal step, so a commerce code overrides the
                // terminal's branch. If the terminal gives branch 3 and the commerce code gives
                // branch 5, IdSucursal ends as 5 while IdCaja keeps the terminal's box. This step
                // also replaces IdEmpresa.
                var sucursal = GetSucursalByCodigoComercio(td, filter.CodigoComercio);
                if (sucursal != null)
                {
                    filter.IdSucursal = sucursal.Id;
                    filter.IdEmpresa = sucursal.IdEmpresa;
                }
            }

            // si viene con rut de empresa, ajusto
            if ((filter.IdEmpresa == 0) && !string.IsNullOrEmpty(filter.RutEmpresa))
            {
                // The RUT is looked up only when no empresa id is known yet, whether it was
                // missing from the caller or not set by the commerce-code step.
                var empresa = GetEmpresaByRut(td, filter.RutEmpresa);
                if (empresa != null)
                    filter.IdEmpresa = empresa.Id;
            }
        }

        /// <summary>
        /// Sets the command's type and text itself, so the caller supplies only the command, the
        /// filter and the order string. The order string must not be null, because Contains is
        /// called on it below.
        /// </summary>
        private void AddFilterParameters(SqlCommand cmd, CfeEmitidoFilterByFechaComprobante filter, 
            string order, string login = null)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = SP_CFE_GET_CFEEMITIDO_WITH_FILTER_BY_FECHACOMPROBANTE;

            // Added before any other parameter, so it is at index 0 when the command arrives with
            // no parameters.
            AddParameterWithDirection(cmd, "Total", DbType.Int32, ParameterDirection.Output, 0);

            // The order string goes under PARAM_order; filter.Order, when set, is sent separately
            // under Order further down.
            AddParameter(cmd, PARAM_order, DbType.String, order);

            //CfeEmitidoFilter
            AddParameter(cmd, "IdEmpresa", DbType.Int32, filter.IdEmpresa);
            // These dates are non-nullable and always sent, typed DateTime rather than DateTime2;
            // the upper bound is the midnight after the To day, so a To of day D includes all of
            // D.
            AddParameter(cmd, "FechaComprobanteFrom", DbType.DateTime, new DateTime(filter.FechaComprobanteFrom.Year, filter.FechaComprobanteFrom.Month, filter.FechaComprobanteFrom.Day));
            AddParameter(cmd, "FechaComprobanteTo", DbType.DateTime, new DateTime(filter.FechaComprobanteTo.Year, filter.FechaComprobanteTo.Month, filter.FechaComprobanteTo.Day).AddDays(1));

            if (filter.TipoCfe.HasValue)
                AddParameter(cmd, PARAM_tipoCfe, DbType.Int32, filter.TipoCfe.Value);

            if (filter.Cobranza.HasValue)
                AddParameter(cmd, PARAM_cobranza, DbType.Boolean, filter.Cobranza.Value);

            if (filter.Anulado.HasValue)
                AddParameter(cmd, PARAM_anulado, DbType.Boolean, filter.Anulado.Value);

            if (filter.RechazadoPorDgi.HasValue)
                AddParameter(cmd, PARAM_rechazadoPorDgi, DbType.Boolean, filter.RechazadoPorDgi.Value);

            if (filter.ObservadoPorDgi.HasValue)
                AddParameter(cmd, PARAM_observadoPorDgi, DbType.Boolean, filter.ObservadoPorDgi.Value);

            if (filter.RechazadoPorReceptor.HasValue)
                AddParameter(cmd, PARAM_rechazadoPorReceptor, DbType.Boolean, filter.RechazadoPorReceptor.Value);

            if (filter.IdCaja.HasValue)
                AddParameter(cmd, "IdCaja", DbType.Int32, filter.IdCaja.Value);

            if (filter.IdSucursal.HasValue)
                AddParameter(cmd, "IdSucursal", DbType.Int32, filter.IdSucursal.Value);

            if (filter.IdEtiqueta.HasValue)
                AddParameter(cmd, "IdEtiqueta", DbType.Int32, filter.IdEtiqueta.Value);

            if (filter.ImporteMayorA.HasValue)
                AddParameter(cmd, PARAM_importeMayorA, DbType.Decimal, filter.ImporteMayorA.Value);

            if (filter.ImporteMenorA.HasValue)
                AddParameter(cmd, PARAM_importeMenorA, DbType.Decimal, filter.ImporteMenorA.Value);

            // Passes true here, where both terminal queries pass false to BuildOrderFlagsText.
            if (filter.Order.HasValue)
                AddParameter(cmd, "Order", DbType.String, BuildOrderFlagsText(filter.Order.Value, true));

            if (filter.PagoTerceros.HasValue)
                AddParameter(cmd, PARAM_pagoTerceros, DbType.Boolean, filter.PagoTerceros.Value);

            if (!string.IsNullOrEmpty(filter.Usuario))
                AddParameter(cmd, PARAM_usuario, DbType.String, filter.Usuario);

            if (!string.IsNullOrEmpty(login))
                AddParameter(cmd, "Login", DbType.String, login);

            // si aplica a Etiquetas_CFE
            if (order.Contains("Etiqueta"))
            {
                // When the order text contains Etiqueta, an extra flag parameter is sent as true;
                // otherwise it is left out.
                AddParameter(cmd, PARAM_applyToEtiquetasCfe, DbType.Boolean, true);
            }
        }
    }
}
