/*
 * Entry points for the received-CFE grid: an initial call returns the first page with its total,
 * and a paged call returns later pages. Both route on the Filtro code to one query per kind of
 * search. A separate lookup returns the supplier account movements linked to one document. Both
 * listing actions normalize their input the same way before routing: they check the requested
 * company, fold the export marker out of TipoCfe and clamp the amounts, so the first page and
 * later pages are built from matching filters. SessionExpireFilter and ExceptionHandling sit on a
 * partial declaration, so they apply to the actions in every part of CfeRecibidoController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using BelreVex.Cfe.Common.Entities;
using System.Web;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using MovimientoCuentaProveedor = BelreVex.Cfe.Common.Entities.MovimientoCuentaProveedor;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class CfeRecibidoController: ApiController
    {

        [Authorize]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public List<MovimientoCuentaProveedor> GetMovimientosPorComprobante(long id, TipoReferencia tipo)
        {
            try
            {
                Usuario usuario = (Usuario) HttpContext.Current.Session[WebConstants.SessionNames.Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("CfeRecibidoController.GetMovimientosPorComprobante: id {0} por usuario {1}", id, usuario.Login));

                List<MovimientoCuentaProveedor> list = new List<MovimientoCuentaProveedor>();

                // This starting instance is replaced on every pass and is never added. With no
                // related groups the result is an empty list.
                MovimientoCuentaProveedor movimientoMostrar = new MovimientoCuentaProveedor();
                // Each group pairs a movement to show (Item1) with its related movements (Item2).
                // The shown movement takes MontoDebe from the related entry that points back to
                // this id and type; if several match, the last one wins, and if none matches it
                // keeps its own value.
                foreach (var movimientosRelacionados in MovimientoCuentaProveedor.GetMovimientosRelacionados(tipo, id))
                {
                    movimientoMostrar = movimientosRelacionados.Item1;

                    foreach (var movimientoRelacionado in movimientosRelacionados.Item2)
                    {
                        if (movimientoRelacionado.IdComprobante == id &&
                            movimientoRelacionado.TipoReferenciado == tipo)
                        {
                            movimientoMostrar.MontoDebe = movimientoRelacionado.Monto;
                        }
                    }
                    list.Add(movimientoMostrar);
                }
                return list;
            }
            catch (Exception e)
            {
                const string msg = "CfeRecibidoController.GetMovimientosPorComprobante: ";
                Logger.Instance.Log(LogType.Error, msg, e);
                // Any failure is logged and null is returned, so callers must handle null as well
                // as an empty list.
                return null;
            }
        }

        [AuthorizeApi(feature = Features.ConsultarCfeRecibidos)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidoInicial(int tam, int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta,
            DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros,
            string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos)
        {
            // Diezamenos3 is 10^15. A bound at or above it is clamped to 999999999999999.99, so
            // 2000000000000000 becomes that value. A null bound compares false and is left null.
            const long Diezamenos3 = 1000000000000000;
            // A company id of 0 skips the check. Any other id must pass Autorizador before the
            // rest runs.
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);
            // A tag filter replaces the posted IdEmpresa with the session company. This happens
            // after the check, so the check applied to the posted value.
            if (Etiqueta != null)
            {
                IdEmpresa = (int)HttpContext.Current.Session[WebConstants.SessionNames.IdEmpresa];
            }

            bool? EsExportacion = null;

            // Codes above 1000 carry an export marker. 1011 becomes type 101 with EsExportacion
            // true, and 111 stays 111 with false. A null code, or exactly 1000, leaves TipoCfe
            // unchanged and EsExportacion null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe /= 10;
                EsExportacion = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
            {
                EsExportacion = false;
            }

            if (ImporteDesde >= Diezamenos3)
            {
                ImporteDesde = 999999999999999.99m;
            }

            if (ImporteHasta >= Diezamenos3)
            {
                ImporteHasta = 999999999999999.99m;
            }

            // Filtro picks the query: 1 searches by number range, 2 by document date, 5 by
            // registration date, 6 by document date with default bounds, and 7 lists pending
            // payments. Any other code goes to ConsultarPageFechaEnvioERPFirst. Cases 1 to 7
            // return the first page with its total.
            switch (Filtro)
            {
                case 1:
                    return GetByNumbersFirst(tam,TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Rut, Etiqueta, ImporteDesde, ImporteHasta, Orden, EsExportacion);

                case 2:
                    // EsExportacion fills the pagoCobranza parameter and CuentaTerceros fills
                    // pagoTerceros, so the export flag ends up in the filter's Cobranza field.
                    return ListarFiltradoFecha(tam, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, Rut, Estado, Etiqueta, TipoCfe, ImporteDesde, ImporteHasta, Orden, EsExportacion, CuentaTerceros);

                case 5:
                    return ListarFiltradoAlta(tam, IdEmpresa, FechaAltaHasta, FechaAltaDesde, Rut, Estado, Etiqueta, TipoCfe, Orden, EsExportacion, CuentaTerceros);

                case 6:
                    // Missing bounds are filled in: the end defaults to two months from now and
                    // the start to a fixed early date. Type, amounts and flags are dropped.
                    return ListarFiltradoFecha(tam, IdEmpresa, (FechaComprobanteHasta ?? DateTime.Now.AddMonths(2)),
                        (FechaComprobanteDesde ?? new DateTime(2012, 01, 01)), Rut, Estado, Etiqueta, null, null, null, Orden, null, null);

                case 7:
                    // Both dates are read with .Value, so a pending-payment search without either
                    // date throws InvalidOperationException.
                    return ListarFiltradoPagosPend(tam, IdEmpresa, FechaComprobanteHasta.Value, FechaComprobanteDesde.Value, TipoCfe, moneda, pendienteDePago, proveedorDeuda, tieneRecibo, vencidos, Etiqueta, Orden);

                default:
                    return ConsultarPageFechaEnvioERPFirst(tam, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, 
                        Rut, Anulado, Etiqueta, Orden);
            }
        }

        /// <summary>
        /// Returns later pages for the same searches. It repeats the normalization of
        /// GetCfeRecibidoInicial and sends each Filtro code to a paged counterpart, which has to
        /// build the same filter as the first-page method or the pages will not match the reported
        /// total.
        /// </summary>
        [AuthorizeApi(feature = Features.ConsultarCfeRecibidos)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidos(int rows, string sidx, int tam, int page, int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde
            , DateTime? FechaAltaHasta, DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta
            , int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos)
        {
            const long Diezamenos3 = 1000000000000000;
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);

            bool? EsExportacion = null;

            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe /= 10;
                EsExportacion = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
            {
                EsExportacion = false;
            }

            if (Etiqueta != null)
            {
                IdEmpresa = (int)HttpContext.Current.Session[WebConstants.SessionNames.IdEmpresa];
            }

            if (ImporteDesde >= Diezamenos3)
            {
                ImporteDesde = 999999999999999.99m;
            }

            if (ImporteHasta >= Diezamenos3)
            {
                ImporteHasta = 999999999999999.99m;
            }

            // Codes 2 and 6 go to ConsultarPage, 5 to ConsultarPageFechaAlta, 7 to
            // ListarFiltradoPagosPag, 1 to GetByNumbers and all others to
            // ConsultarPageFechaEnvioERP.
            switch (Filtro)
            {
                case 1:
                    return GetByNumbers(tam, page, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Rut, Etiqueta, ImporteDesde, ImporteHasta, Orden, EsExportacion);

                case 2:
                    return ConsultarPage(tam, page, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, Rut, Estado, Etiqueta, TipoCfe, ImporteDesde, ImporteHasta, Orden, EsExportacion, CuentaTerceros);

                case 5:
                    return ConsultarPageFechaAlta(tam, page, IdEmpresa, FechaAltaHasta, FechaAltaDesde, Rut, Estado, Etiqueta, TipoCfe, Orden, EsExportacion, CuentaTerceros);

                case 6:
                    // Case 6 fills missing bounds with the same defaults as the initial call,
                    // recomputing "now" on each request.
                    return ConsultarPage(tam, page, IdEmpresa, (FechaComprobanteHasta ?? DateTime.Now.AddMonths(2)),
                        (FechaComprobanteDesde ?? new DateTime(2012, 01, 01)), Rut, Estado, Etiqueta, null, null, null, Orden, null, null);

                case 7:
                    return ListarFiltradoPagosPag(tam, page, IdEmpresa, FechaComprobanteHasta.Value, FechaComprobanteDesde.Value, TipoCfe, moneda, pendienteDePago, proveedorDeuda, tieneRecibo, vencidos, Etiqueta, Orden);

                default:
                    return ConsultarPageFechaEnvioERP(tam, page, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde,
                        Rut, Anulado, Etiqueta, Orden);

            }
        }



        /// <summary>
        /// First page of the number-range search, with its total. Type, number bounds and amounts
        /// are set only when given. Serie, RutEmisor and the tag id are copied as they come, nulls
        /// included.
        /// </summary>
        private ListaVM<CfeRecibidoVM> GetByNumbersFirst(int tam, int? tipoCfe, string serie, int? numeroDesde, int?numeroHasta, int idempresa, string rutemisor, int?
            etiqueta, decimal? ImporteDesde, decimal? ImporteHasta,  int? orden, bool? esexportacion)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[WebConstants.SessionNames.Usuario];
            Logger.Instance.Log(LogType.Info, string.Format("CfeRecibidoController.GetByNumbersFirst: tipoCfe: {0}, serie: {1}, numeroDesde: {2}, numeroHasta: {3}, idempresa: {4}, rutemisor: {5}, etiqueta: {6}, usuario: {7}", 
                tipoCfe, serie, numeroDesde, numeroHasta, idempresa, rutemisor, etiqueta, usuario.Login));
            var filtro = new CfeRecibidoFilterByNumber();
            if (tipoCfe != null) filtro.TipoCfe = (CfeTypes)tipoCfe.Value;
            filtro.Serie = serie;
            if (numeroDesde != null) filtro.NumeroDesde = numeroDesde.Value;
            if (numeroHasta != null) filtro.NumeroHasta = numeroHasta.Value;

            filtro.IdEmpresa = idempresa;
            filtro.RutEmisor = rutemisor;
            filtro.IdEtiqueta = etiqueta;
            filtro.CargarEtiquetasCfe = true;
            if (ImporteDesde != null)
                filtro.ImporteMayorA = ImporteDesde;
            if (ImporteHasta != null)
                filtro.ImporteMenorA = ImporteHasta;
            filtro.Order = (CfeRecibidoOrder?)orden;
            // EsExportacion is stored in Cobranza. Null leaves Cobranza at the filter's default.
            if (esexportacion != null)
                filtro.Cobranza = esexportacion.Value;
            int cant;
            var list = CfeRecibido.GetWithFilterByNumberFirst(filtro, tam, out cant);
            ListaVM<CfeRecibidoVM> listavm = new ListaVM<CfeRecibidoVM>();
            listavm.rows = new List<CfeRecibidoVM>();
            if (list != null)
            {
                // The company's tags are read once and shared by all rows. ToArray runs inside the
                // lambda, so each row gets its own array.
                List<EtiquetaCfeRecibido> etiquetasEmpresa = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.GetParaEmpresa(idempresa);
                
                list.ForEach(cfe => listavm.rows.Add(new CfeRecibidoVM(cfe, false, false, false, etiquetasEmpresa.ToArray())));
            }
            listavm.total = cant;
            return listavm;
        }

        /// <summary>
        /// Paged twin of GetByNumbersFirst, and its filter steps must stay identical. The page
        /// query returns no count, so total is left at its default.
        /// </summary>
        private ListaVM<CfeRecibidoVM> GetByNumbers(int tam, int page, int? tipoCfe, string serie, int? numeroDesde, int? numeroHasta, int idempresa, string rutemisor, int?
            etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? orden, bool? esexportacion)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[WebConstants.SessionNames.Usuario];
            Logger.Instance.Log(LogType.Info, string.Format("CfeRecibidoController.GetByNumbers: tipoCfe: {0}, serie: {1}, numeroDesde: {2}, numeroHasta: {3}, idempresa: {4}, rutemisor: {5}, etiqueta: {6}, page: {7}, usuario: {8}",
                tipoCfe, serie, numeroDesde, numeroHasta, idempresa, rutemisor, etiqueta, page, usuario.Login));
            var filtro = new CfeRecibidoFilterByNumber();
            if (tipoCfe != null) filtro.TipoCfe = (CfeTypes)tipoCfe.Value;
            filtro.Serie = serie;
            if (numeroDesde != null) filtro.NumeroDesde = numeroDesde.Value;
            if (numeroHasta != null) filtro.NumeroHasta = numeroHasta.Value;

            filtro.IdEmpresa = idempresa;
            filtro.RutEmisor = rutemisor;
            filtro.IdEtiqueta = etiqueta;
            filtro.CargarEtiquetasCfe = true;
            if (ImporteDesde != null)
                filtro.ImporteMayorA = ImporteDesde;
            if (ImporteHasta != null)
                filtro.ImporteMenorA = ImporteHasta;
            filtro.Order = (CfeRecibidoOrder?)orden;
            if (esexportacion != null)
                filtro.Cobranza = esexportacion.Value;
            var list = CfeRecibido.GetWithFilterByNumberPage(filtro, tam, page);
            ListaVM<CfeRecibidoVM> listavm = new ListaVM<CfeRecibidoVM>();
            listavm.rows = new List<CfeRecibidoVM>();
            if (list != null)
            {
                List<EtiquetaCfeRecibido> etiquetasEmpresa = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.GetParaEmpresa(idempresa);

                list.ForEach(cfe => listavm.rows.Add(new CfeRecibidoVM(cfe, false, false, false, etiquetasEmpresa.ToArray())));
            }
            return listavm;
        }
    }
}
