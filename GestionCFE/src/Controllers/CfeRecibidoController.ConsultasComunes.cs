/*
 * Builds lists of received CFE documents for the company stored in the web session, for display in
 * pages. Each private helper reads the logged-in user and the company id from the session and logs
 * the request. It then fills a filter that accepts the states DebeSerEnviadoAlErp and
 * EnviadoAlErpSeEsperaRespuesta, queries through a static CfeRecibido method, and wraps each
 * result in a CfeRecibidoVM with the company's labels. The "First" helpers also return the total
 * match count, while the page helpers leave it unset. The public endpoint normalizes the CFE type
 * and picks a query by the Filtro code.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class CfeRecibidoController : ApiController
    {
        /// <summary>
        /// Returns the first page of pending CFEs whose voucher date falls in the given range, plus
        /// the total number of matches for paging. Both dates are required: a null value makes the
        /// .Value access on the From or To line throw InvalidOperationException.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGetByFechaComprobanteFirstPage(int pageSize, string RutEmisor, DateTime? FechaComprobanteDesde, DateTime? FechaComprobanteHasta, int? Etiqueta, int? Orden)
        {
            
            // The session must already hold a Usuario under Constants.SessionUsuario, or the log
            // line that follows throws NullReferenceException.
            Usuario user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario]);
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> pageSize:{FechaComprobanteDesde}, page:{FechaComprobanteHasta}, Etiqueta:{Etiqueta}, usuario:{user.Login}");
            CfeRecibidoFilterByFechaComprobante filtro = new CfeRecibidoFilterByFechaComprobante();
            // Setting both Estado and EstadoAlternativo lets the query accept CFEs that are either
            // still to be sent to the ERP or already sent and awaiting a reply.
            filtro.Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp;
            filtro.EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;
            filtro.FechaComprobanteFrom = FechaComprobanteDesde.Value;
            filtro.FechaComprobanteTo = FechaComprobanteHasta.Value;
            // This is an unboxing cast, so a missing "IdEmpresa" session entry throws rather than
            // defaulting to zero.
            filtro.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            filtro.RutEmisor = RutEmisor;
            filtro.CargarEtiquetasCfe = true;

            filtro.IdEtiqueta = Etiqueta;
            // The int is cast straight to the enum. Any integer converts, including one with no
            // named member, and null stays null.
            filtro.Order = (CfeRecibidoOrder?)Orden;


            // The total is filled through the out parameter by the same call that returns the
            // first pageSize rows.
            var lstC = CfeRecibido.GetWithFilterByFechaComprobanteFirst(filtro, pageSize, out var total);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM>();
            lista.rows = new List<CfeRecibidoVM>();
            // A null result still gives a response with an empty rows list, so callers never
            // receive null rows.
            if (lstC != null)
            {
                // The company's labels are fetched once per request and passed to every view
                // model, instead of being looked up for each CFE.
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }

            lista.total = total;

            return lista;
        }

        /// <summary>
        /// Same date-range filter as the first-page helper, but for an arbitrary page and without
        /// computing a total, so lista.total keeps its default value.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGetByFechaComprobantePage(int pageSize, int page, string RutEmisor, DateTime? FechaComprobanteDesde, DateTime? FechaComprobanteHasta, int? Etiqueta, int? Orden)
        {

            Usuario user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario]);
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> pageSize:{FechaComprobanteDesde}, page:{FechaComprobanteHasta}, Etiqueta:{Etiqueta}, page:{page}, usuario:{user.Login}");
            CfeRecibidoFilterByFechaComprobante filtro = new CfeRecibidoFilterByFechaComprobante();
            filtro.Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp;
            filtro.EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;
            filtro.FechaComprobanteFrom = FechaComprobanteDesde.Value;
            filtro.FechaComprobanteTo = FechaComprobanteHasta.Value;
            filtro.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            filtro.RutEmisor = RutEmisor;
            filtro.CargarEtiquetasCfe = true;

            filtro.IdEtiqueta = Etiqueta;
            filtro.Order = (CfeRecibidoOrder?)Orden;

            
            // The page variant has no out parameter, so the caller is expected to keep the total
            // it received from the first-page call.
            var lstC = CfeRecibido.GetWithFilterByFechaComprobantePage(filtro, pageSize, page);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM>();
            lista.rows = new List<CfeRecibidoVM>();
            if (lstC != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }

            return lista;
        }

        /// <summary>
        /// Paged state query that, unlike ObtenerComunGetByEstadoPage, also restricts results to
        /// FormaPago.Contado.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGetListaInicialPage(int pageSize, int page, int? Etiqueta, int? Orden)
        {

            Usuario user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario]);
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> Etiqueta:{Etiqueta}, page:{page}, usuario:{user.Login}");
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado();
            filtro.Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp;
            filtro.EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;
            filtro.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            // The Contado restriction here matches the one in ObtenerComunGetByEstadoFirstPage, so
            // its total lines up with the pages this helper returns.
            filtro.FormaPago = BelreVex.Cfe.Common.FormaPago.Contado;
            filtro.CargarEtiquetasCfe = true;

            filtro.IdEtiqueta = Etiqueta;
            filtro.Order = (CfeRecibidoOrder?)Orden;

            var lstC = CfeRecibido.GetWithFilterByEstadoPage(filtro, pageSize, page);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM>();
            lista.rows = new List<CfeRecibidoVM>();
            if (lstC != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }

            return lista;
        }

        /// <summary>
        /// First page of the initial pending list, limited to cash (Contado) CFEs, with the total
        /// count used for paging.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGetByEstadoFirstPage(int pageSize, int? Etiqueta, int? Orden)
        {

            Usuario user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario]);
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> Etiqueta:{Etiqueta}, usuario:{user.Login}");
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado();
            filtro.Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp;
            filtro.EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;
            filtro.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            filtro.FormaPago = BelreVex.Cfe.Common.FormaPago.Contado;
            filtro.CargarEtiquetasCfe = true;

            filtro.IdEtiqueta = Etiqueta;
            filtro.Order = (CfeRecibidoOrder?)Orden;

            var lstC = CfeRecibido.GetWithFilterByEstadoFirst(filtro, pageSize, out var total);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM>();
            lista.rows = new List<CfeRecibidoVM>();
            if (lstC != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }

            lista.total = total;

            return lista;
        }

        /// <summary>
        /// Paged state query without any payment-form restriction. Its rows can therefore differ
        /// from a first page produced by ObtenerComunGetByEstadoFirstPage, which filters by
        /// Contado.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ObtenerComunGetByEstadoPage(int pageSize, int page, int? Etiqueta, int? Orden)
        {

            Usuario user = ((Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario]);
            Logger.Instance.Log(LogType.Info, $"Empresa[{user.NombreFantasiaEmpresa}] -> Etiqueta:{Etiqueta}, page:{page}, usuario:{user.Login}");
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado();
            filtro.Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp;
            filtro.EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;
            filtro.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            filtro.CargarEtiquetasCfe = true;

            filtro.IdEtiqueta = Etiqueta;
            filtro.Order = (CfeRecibidoOrder?)Orden;

            var lstC = CfeRecibido.GetWithFilterByEstadoPage(filtro, pageSize, page);
            ListaVM<CfeRecibidoVM> lista = new ListaVM<CfeRecibidoVM>();
            lista.rows = new List<CfeRecibidoVM>();
            if (lstC != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                lstC.ForEach(cfe => lista.rows.Add(new CfeRecibidoVM(cfe, etiquetas)));
            }

            return lista;
        }

        /// <summary>
        /// Metodo que devuelve los CFE de la base de datos de acuerdo a los filtros seleccionados
        /// (Pagina inicial de CFE Recibidos Pendientes (Primera vez que entra el usuario)
        /// </summary>
        /// <param name="Filtro">1: CFE, 2: Forma de pago 4: Fecha documento</param>
        /// <param name="TipoCfe">CFE 101 para e-ticket</param>
        /// <param name="Serie"></param>
        /// <param name="Numero"></param>
        /// <param name="Rut">Rut del emisor</param>
        /// <param name="FormaPago"></param>
        /// <param name="FechaDocumentoDesde"></param>
        /// <param name="FechaDocumentoHasta"></param>
        /// <param name="Etiqueta"></param>
        /// <param name="Orden"></param>
        /// <returns></returns>
        [Utils.ValidateJsonAntiForgeryToken]
        [Utils.AuthorizeApi(feature = Features.COM_ACT)]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidoPendientesInicial(int tam, int Filtro, int? TipoCfe, string Serie, int? Numero, string Rut, int? FormaPago, DateTime? FechaDocumentoDesde, DateTime? FechaDocumentoHasta, int? Etiqueta, int? Orden)
        {
            // Type codes above 1000 are read as e-ticket variants. Integer division drops the last
            // digit, so 1011 becomes 101 with EsEticket true, and 111 stays 111 with EsEticket
            // false. A null type, or exactly 1000, leaves EsEticket null.
            bool? EsEticket = null;
            if (TipoCfe.HasValue && TipoCfe.Value > 1000)
            {
                TipoCfe = TipoCfe / 10;
                EsEticket = true;
            }
            else
            {
                if (TipoCfe.HasValue && TipoCfe.Value < 1000)
                {
                    EsEticket = false;
                }
            }
            // Filtro is compared with the integer values of TipoFiltroCfeRecibido. Each branch
            // returns the first page of its own query, and only the search-by-number branch uses
            // EsEticket.
            switch (Filtro)
            {
                case (int)TipoFiltroCfeRecibido.CONSULTAR_CFE:
                    return BuscarPorNumeroPrimeraPagina(tam, TipoCfe, Serie, Numero, Rut, Etiqueta, Orden, EsEticket);
                
                case (int)TipoFiltroCfeRecibido.BUSCAR_POR_FORMA_PAGO:
                    // Only Rut, FormaPago, Etiqueta and Orden are passed here. The type, series,
                    // number and date arguments are ignored for this filter.
                    return BuscarPorFormaDePagoPrimeraPagina(tam, Rut, FormaPago, Etiqueta, Orden);

                case (int)TipoFiltroCfeRecibido.BUSCAR_POR_FECHA_COMPROBANTE:
                    // FechaDocumentoDesde and FechaDocumentoHasta must both have values for this
                    // filter, because the helper dereferences them.
                    return ObtenerComunGetByFechaComprobanteFirstPage(tam, Rut, FechaDocumentoDesde, FechaDocumentoHasta, Etiqueta, Orden);

                case (int)TipoFiltroCfeRecibido.CFE_RECIBIDO_LISTA_INICIAL:
                    return ObtenerComunGetByEstadoFirstPage(tam, Etiqueta, Orden);


                // Every Filtro value that matches no case, including 0, falls through to this
                // call.
                default:
                    //Cuando es el filtro 0, es "Cfe recibidos pendientes"
                    return ObtenerComunGet0(tam, Etiqueta, Orden);
            }

        }
    }
}
