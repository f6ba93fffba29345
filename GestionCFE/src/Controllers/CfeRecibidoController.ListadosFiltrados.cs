/*
 * Builds lists of received CFE records for the controller from four filter shapes: a
 * FechaComprobante range, a FechaAlta range, and a debt filter that is fetched either as a first
 * page with a total count or as a numbered page. Each method logs the request with the session
 * user's login and copies its parameters into a filter object. It then asks CfeRecibido for the
 * records and converts each one into a CfeRecibidoVM, using the company's labels loaded once per
 * call. The session must hold a Usuario under "Usuario" before any of these methods run.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Trx = BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using GestionCFE.Models;

namespace GestionCFE.Controllers
{
    public partial class CfeRecibidoController : ApiController
    {
        /// <summary>
        /// Returns the first page of at most Registros records whose FechaComprobante falls in the
        /// given range, together with the full match count. Both dates are required, even though
        /// the parameters are nullable.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ListarFiltradoFecha(int Registros, int empSel, DateTime? FechaComprobanteTo, DateTime? FechaComprobanteFrom, string rutEmisor,
             int? Estado, int? Etiqueta, int? TipoComprobante, decimal? ImporteMayorA, decimal? ImporteMenorA, int? Order, bool? pagoCobranza, bool? pagoTerceros)
        {
            // If the session has no "Usuario" entry, usuario is null and reading usuario.Login
            // below throws.
            var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Pagina Cfe Recibidos tabFiltradoFecha. FechaComprobanteFrom: {0}, FechaComprobanteTo: {1}, empSel: {2}, rutEmisor: {3}, Estado: {4}, Etiqueta: {5}, TipoComprobante: {6}, Usuario: {7}",
                FechaComprobanteFrom, FechaComprobanteTo, empSel, rutEmisor, Estado, Etiqueta, TipoComprobante, usuario.Login));
            // Calling .Value on a null date throws InvalidOperationException. The single Estado
            // value is copied into both Estado and EstadoAlternativo.
            var cfeRecibidoFilter = new CfeRecibidoFilterByFechaComprobante
            {
                FechaComprobanteFrom = FechaComprobanteFrom.Value,
                FechaComprobanteTo = FechaComprobanteTo.Value,
                Estado = (Trx::EstadoCfeRecibido?)Estado,
                EstadoAlternativo = (Trx::EstadoCfeRecibido?)Estado,
                IdEmpresa = empSel,
                IdEtiqueta = Etiqueta,
                CargarEtiquetasCfe = true,
                TipoCfe = (Trx::CfeTypes?)TipoComprobante,
                Order = (CfeRecibidoOrder?)Order,
                Cobranza = pagoCobranza,
                PagoTerceros = pagoTerceros,
            };

            // An empty string leaves RutEmisor unset. Any other value, null included, is assigned.
            if (rutEmisor != "")
                cfeRecibidoFilter.RutEmisor = rutEmisor;
            // The amount bounds are applied only when supplied, so omitting either one leaves that
            // side of the range open.
            if (ImporteMayorA != null)
                cfeRecibidoFilter.ImporteMayorA = ImporteMayorA;
            if (ImporteMenorA != null)
                cfeRecibidoFilter.ImporteMenorA = ImporteMenorA;

            ListaVM<CfeRecibidoVM> listaVMCfeR = new ListaVM<CfeRecibidoVM>();
            var total = 0;
            // Returns at most Registros records and writes the overall match count into total,
            // which the grid uses for paging.
            var cfeRecibidosPage = CfeRecibido.GetWithFilterByFechaComprobanteFirst(cfeRecibidoFilter, Registros, out total);
            // rows starts as an empty list, so the caller gets an empty, non-null list when no
            // page comes back.
            listaVMCfeR.rows = new List<CfeRecibidoVM>();
            if (cfeRecibidosPage != null)
            {
                // The labels are fetched once per call and passed to every row conversion, rather
                // than being looked up per record.
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(empSel);
                cfeRecibidosPage.ForEach(e => listaVMCfeR.rows.Add(CfeRecibidoVM.CfeRecToVM(e, etiquetas)));
            }
            listaVMCfeR.total = total;
            return listaVMCfeR;
        }

        /// <summary>
        /// Same flow as ListarFiltradoFecha, but it filters on FechaAlta between FechaDesde and
        /// FechaHasta and has no amount bounds.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ListarFiltradoAlta(int Registros, int empSel, DateTime? FechaHasta, DateTime? FechaDesde, string rutEmisor,
             int? Estado, int? Etiqueta, int? TipoComprobante, int? Order, bool? pagoCobranza, bool? pagoTerceros)
        {
            var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Pagina Cfe Recibidos tabFiltradoAlta. FechaDesde: {0}, FechaHasta: {1}, empSel: {2}, rutEmisor: {3}, Estado: {4}, Etiqueta: {5}, TipoComprobante: {6}, Usuario: {7}",
                FechaDesde, FechaHasta, empSel, rutEmisor, Estado, Etiqueta, TipoComprobante, usuario.Login));
            // A null FechaDesde or FechaHasta throws on .Value.
            var cfeRecibidoFilter = new CfeRecibidoFilterByFechaAlta
            {
                FechaAltaFrom = FechaDesde.Value,
                FechaAltaTo = FechaHasta.Value,
                Estado = (Trx::EstadoCfeRecibido?)Estado,
                EstadoAlternativo = (Trx::EstadoCfeRecibido?)Estado,
                IdEmpresa = empSel,
                IdEtiqueta = Etiqueta,
                CargarEtiquetasCfe = true,
                TipoCfe = (Trx::CfeTypes?)TipoComprobante,
                Order = (CfeRecibidoOrder?)Order,
                Cobranza = pagoCobranza,
                PagoTerceros = pagoTerceros,
            };

            if (rutEmisor != "")
                cfeRecibidoFilter.RutEmisor = rutEmisor;

            ListaVM<CfeRecibidoVM> listaVMCfeR = new ListaVM<CfeRecibidoVM>();

            var total = 0;
            // Fills total the same way as the date listing, counting every match and not just the
            // Registros returned.
            var cfeRecibidosPage = CfeRecibido.GetWithFilterByFechaAltaFirst(cfeRecibidoFilter, Registros, out total);
            listaVMCfeR.rows = new List<CfeRecibidoVM>();
            if (cfeRecibidosPage != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(empSel);
                cfeRecibidosPage.ForEach(e => listaVMCfeR.rows.Add(CfeRecibidoVM.CfeRecToVM(e, etiquetas)));
            }
            listaVMCfeR.total = total;
            return listaVMCfeR;
        }

        /// <summary>
        /// Returns the first page of records that match the debt filter, with a total count. The
        /// dates here are non-nullable, so they are passed through without .Value.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ListarFiltradoPagosPend(int Registros, int empSel, DateTime FechaHasta, DateTime FechaDesde,
            int? TipoComprobante, string moneda, bool? PendientePago, long? IdProveedor, bool? ReciboEmitido, bool? Vencidos,
            int? Etiqueta, int? Order)
        {
            var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Pagina Cfe Recibidos tabFiltradoPagos. FechaHasta: {0}, FechaDesde: {1}, empSel: {2}, TipoComprobante: {3}, Moneda: {4}, Usuario: {5}",
                TipoComprobante, FechaDesde, FechaHasta, empSel, moneda, usuario.Login));
            // A null TipoComprobante stays null, and any other value is cast to CfeTypes. Unlike
            // the date listings, this filter carries Moneda, supplier, receipt, overdue and
            // pending-payment flags instead of Estado and RutEmisor.
            var cfeRecibidoFilter = new CfeRecibidoFilterByDeuda
            {
                IdEmpresa = empSel,
                FechaComprobanteDesde = FechaDesde,
                FechaComprobanteHasta = FechaHasta,
                TipoCfe = TipoComprobante == null ? (Trx::CfeTypes?)null : (Trx::CfeTypes)TipoComprobante,
                Moneda = moneda,
                IdEtiqueta = Etiqueta,
                CargarEtiquetasCfe = true,
                Order = (CfeRecibidoOrder?)Order,

                ReciboEmitido = ReciboEmitido,
                Vencidos = Vencidos,
                IdProveedor = IdProveedor,
                PendienteDePago = PendientePago
            };

            ListaVM<CfeRecibidoVM> listaVMCfeR = new ListaVM<CfeRecibidoVM>();
            var total = 0;
            // Fetches the first Registros matches and writes the full count into total.
            var cfeRecibidosPage = CfeRecibido.GetWithFilterByPendientesFirst(cfeRecibidoFilter, Registros, out total);
            listaVMCfeR.rows = new List<CfeRecibidoVM>();
            if (cfeRecibidosPage != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(empSel);
                cfeRecibidosPage.ForEach(e => listaVMCfeR.rows.Add(CfeRecibidoVM.CfeRecToVM(e, etiquetas)));
            }
            listaVMCfeR.total = total;
            return listaVMCfeR;
        }
        /// <summary>
        /// Takes the same debt filter as ListarFiltradoPagosPend but fetches page NroPagina, for
        /// moving through results after the first page.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ListarFiltradoPagosPag(int Registros, int NroPagina, int empSel, DateTime FechaHasta, DateTime FechaDesde,
            int? TipoComprobante, string moneda, bool? PendientePago, long? IdProveedor, bool? ReciboEmitido, bool? Vencidos,
            int? Etiqueta, int? Order)
        {
            var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Pagina Cfe Recibidos tabFiltradoPagos. FechaHasta: {0}, FechaDesde: {1}, empSel: {2}, TipoComprobante: {3}, Moneda: {4}, Usuario: {5}",
                TipoComprobante, FechaDesde, FechaHasta, empSel, moneda, usuario.Login));

            var cfeRecibidoFilter = new CfeRecibidoFilterByDeuda
            {
                IdEmpresa = empSel,
                FechaComprobanteDesde = FechaDesde,
                FechaComprobanteHasta = FechaHasta,
                TipoCfe = TipoComprobante == null ? (Trx::CfeTypes?)null : (Trx::CfeTypes)TipoComprobante,
                Moneda = moneda,
                IdEtiqueta = Etiqueta,
                CargarEtiquetasCfe = true,
                Order = (CfeRecibidoOrder?)Order,

                ReciboEmitido = ReciboEmitido,
                Vencidos = Vencidos,
                IdProveedor = IdProveedor,
                PendienteDePago = PendientePago
            };

            ListaVM<CfeRecibidoVM> listaVMCfeR = new ListaVM<CfeRecibidoVM>();
            // This call takes a page number and returns no count, so the caller must already hold
            // the total from ListarFiltradoPagosPend.
            var cfeRecibidosPage = CfeRecibido.GetWithFilterByPendientesPage(cfeRecibidoFilter, Registros, NroPagina);

            listaVMCfeR.rows = new List<CfeRecibidoVM>();
            if (cfeRecibidosPage != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(empSel);
                cfeRecibidosPage.ForEach(e => listaVMCfeR.rows.Add(CfeRecibidoVM.CfeRecToVM(e, etiquetas)));
            }
            // total is not assigned here and keeps whatever value a new ListaVM starts with.
            return listaVMCfeR;
        }
    }
}
