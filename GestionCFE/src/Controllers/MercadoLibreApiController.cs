/*
 * Serves the MercadoLibre order screens as Web API actions: two list queries, one returning a
 * first page with a total count and one returning a later page, plus actions that move a meta
 * order out of the Bancado state and one that returns an order's log entries. Every action reads
 * the session user for logging and checks company access through Autorizador before reading or
 * changing an order. Listing either runs a filtered query or, when an order number is given, looks
 * that number up both plain and with the Dalrarel prefix and filters the hits in memory by
 * company, date and state.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// The class-level filters apply to every action: session expiry handling, exception handling
    /// and the MercadoLibre feature check.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    [AuthorizeApi(feature = Features.MercadoLibre)]
    public class MercadoLibreApiController : ApiController
    {
        public MercadoLibreApiController()
        {

        }

        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<MetaOrdenMercadoLibre> ObtenerMetaOrdenesMercadoLibreFirst(DateTime? fechaDesde, DateTime? fechaHasta, EstadoMetaOrdenMercadoLibre? estado, string numeroOrden, int idEmpresa, int rows)
        {
            // The session user is cast directly and used only for the log line.
            Usuario currentUsuario = (Usuario)HttpContext.Current.Session["CurrentUsuario"];
            Logger.Instance.Log(LogType.Info, "Usuario: " + currentUsuario.Login);
            // Access to the requested company is checked before any query, so the company filter
            // below applies to a company the caller is allowed to see.
            Autorizador.autorizarEmpresa(idEmpresa);
            // Assigned on both branches: by the out parameter of the filtered query, or counted by
            // hand in the number search.
            int total;
            List<MetaOrdenMercadoLibre> lstMetaOrden = null;
            // The upper date is widened to the last second of its day, so orders dated later that
            // day still match; a fechaHasta at midnight becomes 23:59:59 of that day.
            DateTime? fechaHastaAux = null;
            if (fechaHasta != null)
                fechaHastaAux = new DateTime(fechaHasta.Value.Year, fechaHasta.Value.Month, fechaHasta.Value.Day, 23, 59, 59);
            // Without an order number the query is delegated to the filter, which also applies
            // rows and returns the full match count through total.
            if (string.IsNullOrEmpty(numeroOrden))
            {
                MetaOrdenMercadoLibreFilter filtro = new MetaOrdenMercadoLibreFilter { FechaDesde = fechaDesde, FechaHasta = fechaHastaAux, Estado = estado, IdEmpresa = idEmpresa };
                lstMetaOrden = MetaOrdenMercadoLibre.GetWithFilterFirst(filtro, rows, out total);
            }
            else
            {
                // In the number search, rows is not used and total ends at 0, 1 or 2, one for each
                // matching hit.
                total = 0;
                var metaOrdenEncontrada = MetaOrdenMercadoLibre.GetByNumeroOrden(numeroOrden, false);
                // The same number is also looked up with the Dalrarel prefix, so one search can
                // return up to two orders, one stored plain and one stored prefixed.
                var metaOrdenEncontradaDalrarel = MetaOrdenMercadoLibre.GetByNumeroOrden(Utiles.PrefijoDalrarel + numeroOrden, false);
                // A hit from another company is dropped even though the lookup itself is not
                // scoped by company.
                if (metaOrdenEncontrada != null && metaOrdenEncontrada.IdEmpresa == idEmpresa)
                {
                    // Each bound is optional; a null fechaDesde or fechaHasta leaves that side
                    // open.
                    if (((fechaDesde == null || fechaDesde <= metaOrdenEncontrada.FechaComprobante)) && ((fechaHastaAux == null || metaOrdenEncontrada.FechaComprobante <= fechaHastaAux)))
                    {
                        // With no state requested, only Pendiente, Bancado, Listo, Anulada and
                        // Error are accepted; with a state requested, only an exact match is.
                        if ((estado == null && (metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Pendiente || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Bancado || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Listo || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Anulada || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Error) || (estado != null && metaOrdenEncontrada.Estado == estado)))
                        {
                            // The list is created lazily, so it stays null when neither hit passes
                            // the checks.
                            if (lstMetaOrden == null)
                                lstMetaOrden = new List<MetaOrdenMercadoLibre>();
                            lstMetaOrden.Add(metaOrdenEncontrada);
                            total += 1;
                        }
                    }
                }

                // The prefixed hit goes through the same company, date and state checks as the
                // plain one, and both can be added.
                if (metaOrdenEncontradaDalrarel != null && metaOrdenEncontradaDalrarel.IdEmpresa == idEmpresa)
                {
                    if (((fechaDesde == null || fechaDesde <= metaOrdenEncontradaDalrarel.FechaComprobante)) && ((fechaHastaAux == null || metaOrdenEncontradaDalrarel.FechaComprobante <= fechaHastaAux)))
                    {
                        if ((estado == null && (metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Pendiente || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Bancado || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Listo || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Anulada || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Error) || (estado != null && metaOrdenEncontradaDalrarel.Estado == estado)))
                        {
                            if (lstMetaOrden == null)
                                lstMetaOrden = new List<MetaOrdenMercadoLibre>();
                            lstMetaOrden.Add(metaOrdenEncontradaDalrarel);
                            total += 1;
                        }
                    }
                }
            }
            // A null list is replaced with an empty one, so the client gets an empty rows array
            // and total 0 when nothing matched.
            ListaVM<MetaOrdenMercadoLibre> retorno = new ListaVM<MetaOrdenMercadoLibre>
            {
                rows = lstMetaOrden ?? new List<MetaOrdenMercadoLibre>(),
                total = total
            };
            return retorno;
        }

        /// <summary>
        /// Returns a later page without a total, so the count from the first-page call is what the
        /// client keeps.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<MetaOrdenMercadoLibre> ObtenerMetaOrdenesMercadoLibrePage(DateTime? fechaDesde, DateTime? fechaHasta, EstadoMetaOrdenMercadoLibre? estado, string numeroOrden, int idEmpresa, int rows, int page)
        {
            Usuario currentUsuario = (Usuario)HttpContext.Current.Session["CurrentUsuario"];
            Logger.Instance.Log(LogType.Info, "Usuario: " + currentUsuario.Login);
            Autorizador.autorizarEmpresa(idEmpresa);

            List<MetaOrdenMercadoLibre> lstMetaOrden = null;
            DateTime? fechaHastaAux = null;
            if (fechaHasta != null)
                fechaHastaAux = new DateTime(fechaHasta.Value.Year, fechaHasta.Value.Month, fechaHasta.Value.Day, 23, 59, 59);

            if (string.IsNullOrEmpty(numeroOrden))
            {
                MetaOrdenMercadoLibreFilter filtro = new MetaOrdenMercadoLibreFilter { FechaDesde = fechaDesde, FechaHasta = fechaHastaAux, Estado = estado, IdEmpresa = idEmpresa };
                // Only this branch uses rows and page; the number search below ignores them and
                // returns at most two orders.
                lstMetaOrden = MetaOrdenMercadoLibre.GetWithFilterPage(filtro, rows, page);
            }
            else
            {
                MetaOrdenMercadoLibre metaOrdenEncontrada = MetaOrdenMercadoLibre.GetByNumeroOrden(numeroOrden, false);
                MetaOrdenMercadoLibre metaOrdenEncontradaDalrarel = MetaOrdenMercadoLibre.GetByNumeroOrden(Utiles.PrefijoDalrarel+numeroOrden, false);

                // Same in-memory checks as in the first-page action.
                if (metaOrdenEncontrada != null && metaOrdenEncontrada.IdEmpresa == idEmpresa)
                {
                    if (((fechaDesde == null || fechaDesde <= metaOrdenEncontrada.FechaComprobante)) && ((fechaHastaAux == null || metaOrdenEncontrada.FechaComprobante <= fechaHastaAux)))
                    {
                        if ((estado == null && (metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Pendiente || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Bancado || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Listo || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Anulada || metaOrdenEncontrada.Estado == EstadoMetaOrdenMercadoLibre.Error) || (estado != null && metaOrdenEncontrada.Estado == estado)))
                        {
                            if (lstMetaOrden == null)
                                lstMetaOrden = new List<MetaOrdenMercadoLibre>();
                            lstMetaOrden.Add(metaOrdenEncontrada);
                        }
                    }
                }

                if (metaOrdenEncontradaDalrarel != null && metaOrdenEncontradaDalrarel.IdEmpresa == idEmpresa)
                {
                    if (((fechaDesde == null || fechaDesde <= metaOrdenEncontradaDalrarel.FechaComprobante)) && ((fechaHastaAux == null || metaOrdenEncontradaDalrarel.FechaComprobante <= fechaHastaAux)))
                    {
                        if ((estado == null && (metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Pendiente || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Bancado || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Listo || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Anulada || metaOrdenEncontradaDalrarel.Estado == EstadoMetaOrdenMercadoLibre.Error) || (estado != null && metaOrdenEncontradaDalrarel.Estado == estado)))
                        {
                            if (lstMetaOrden == null)
                                lstMetaOrden = new List<MetaOrdenMercadoLibre>();
                            lstMetaOrden.Add(metaOrdenEncontradaDalrarel);
                        }
                    }
                }

            }

            // total is not set here and keeps its default value.
            return new ListaVM<MetaOrdenMercadoLibre> { rows = lstMetaOrden ?? new List<MetaOrdenMercadoLibre>() };
        }


        /// <summary>
        /// Moves a Bancado meta order to Listo and assigns it to a cash register.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public void ValidarParaEmitirMetaOrdenMercadoLibre(WrapperValidarParEmitir wrapperValidarParEmitir)
        {
            Usuario currentUsuario = (Usuario)HttpContext.Current.Session["CurrentUsuario"];
            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0} Parámetros: [idMetaOrden: {1}] [idCaja: {2}]", currentUsuario.Login, wrapperValidarParEmitir.idMetaOrden, wrapperValidarParEmitir.idCaja));
            MetaOrdenMercadoLibre metaOrdenMercadoLibre = MetaOrdenMercadoLibre.GetById(wrapperValidarParEmitir.idMetaOrden, false);
            // The order's company is checked first, so an order from another company is rejected
            // before its state is examined.
            Autorizador.autorizarEmpresa(metaOrdenMercadoLibre.IdEmpresa);
            // Only a Bancado order may be validated; any other state throws a bare Exception and
            // nothing is saved.
            if (metaOrdenMercadoLibre.Estado != EstadoMetaOrdenMercadoLibre.Bancado)
                throw new Exception();
            // The register is resolved through its branch to a company, which is checked
            // separately, so the register must also belong to a company the user may access.
            Autorizador.autorizarEmpresa(Sucursal.Get(Caja.Get(wrapperValidarParEmitir.idCaja).IdSucursal).IdEmpresa);
            // State and register are set together and saved in one Update, and only after both
            // authorization checks pass.
            metaOrdenMercadoLibre.Estado = EstadoMetaOrdenMercadoLibre.Listo;
            metaOrdenMercadoLibre.IdCaja = wrapperValidarParEmitir.idCaja;
            metaOrdenMercadoLibre.Update();
        }

        /// <summary>
        /// Cancels a Bancado meta order; the id arrives as the raw request body.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public void DescartarMetaOrdenMercadoLibre([FromBody] int idMetaOrden)
        {
            Usuario currentUsuario = (Usuario)HttpContext.Current.Session["CurrentUsuario"];
            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0} Parámetros: [idMetaOrden: {1}]", currentUsuario.Login, idMetaOrden));
            MetaOrdenMercadoLibre metaOrdenMercadoLibre = MetaOrdenMercadoLibre.GetById(idMetaOrden, true);
            Autorizador.autorizarEmpresa(metaOrdenMercadoLibre.IdEmpresa);
            // As with validation, only Bancado orders can change state, here to Anulada.
            if (metaOrdenMercadoLibre.Estado != EstadoMetaOrdenMercadoLibre.Bancado)
                throw new Exception();
            metaOrdenMercadoLibre.Estado = EstadoMetaOrdenMercadoLibre.Anulada;
            metaOrdenMercadoLibre.Update();
        }


        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenMercadoLibre(int idMetaOrden)
        {
            Usuario currentUsuario = (Usuario)HttpContext.Current.Session["CurrentUsuario"];
            Logger.Instance.Log(LogType.Info, String.Format("Usuario: {0} Parámetros: [idMetaOrden: {1}]", currentUsuario.Login, idMetaOrden));
            // The order is loaded only to find its company for the access check; the log entries
            // are then fetched by id.
            MetaOrdenMercadoLibre metaOrdenMercadoLibre = MetaOrdenMercadoLibre.GetById(idMetaOrden, false);
            Autorizador.autorizarEmpresa(metaOrdenMercadoLibre.IdEmpresa);

            return BitacoraMetaOrdenMercadoLibre.GetBitacoraMetaOrdenByIdMetaOrden(idMetaOrden);
        }


        /// <summary>
        /// Request body for validation, carrying the meta order to change and the register to
        /// assign it to.
        /// </summary>
        public class WrapperValidarParEmitir
        {
            public int idCaja { get; set; }
            public int idMetaOrden { get; set; }
        }

    }
}
