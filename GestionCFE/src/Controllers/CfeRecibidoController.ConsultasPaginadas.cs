/*
 * Builds paged lists of received CFEs for one empresa, filtered by comprobante date, alta date or
 * ERP send date, and loads one received CFE with its etiquetas and bitácora for the detail view.
 * Each private query method reads the logged-in Usuario from the session, logs its parameters,
 * fills a filter object, asks CfeRecibido for one page and turns each row into a CfeRecibidoVM.
 * The empresa's etiqueta list for that conversion is fetched once per call. Of the list methods,
 * only the ERP "First" variant also reports a total count. The public ConsultarQR action is
 * guarded by feature authorization and an anti-forgery check.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using Newtonsoft.Json;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class CfeRecibidoController : ApiController
    {
        #region Private methods

        /// <summary>
        /// pageNumber and pageSize go unchanged to GetWithFilterByFechaComprobantePage, so the
        /// paging rules (first page number, size limits) are set there.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ConsultarPage(int pageNumber, int pageSize,
            int idEmpresa, DateTime? fechaComprobanteTo = null, DateTime? fechaComprobanteFrom = null,
            string rutEmisor = null, int? estado = null, int? idEtiqueta = null, int? tipoCfe = null, 
            decimal? importeMayorA = null, decimal? importeMenorA = null, int? orden = null, bool? cobranza = null, bool? pagoTerceros = null)
        {
            // The session user is cast without a check; with no logged-in user, usuario is null and
            // the log line below throws NullReferenceException.
            var usuario = (Usuario) HttpContext.Current.Session[Constants.USUARIO_LOGUEADO_SESSION];

            Logger.Instance.Log(LogType.Info,
                $"fechaComprobanteFrom:{fechaComprobanteFrom},fechaComprobanteTo:{fechaComprobanteTo},IdEmpresa:{idEmpresa},RutEmisor:{rutEmisor},estado:{estado},idEtiqueta:{idEtiqueta},tipoCfe:{tipoCfe},pageSize:{pageSize}   login:{usuario.Login}");

            // Both date bounds are read through .Value, so callers must supply both dates; a
            // missing one throws InvalidOperationException before any query runs. Nullable ints
            // are cast to their enums only when present, so a missing estado, tipoCfe or orden
            // stays null and leaves that criterion open. Estado and EstadoAlternativo always
            // receive the same value.
            var filter = new CfeRecibidoFilterByFechaComprobante
            {
                FechaComprobanteFrom = fechaComprobanteFrom.Value,
                FechaComprobanteTo = fechaComprobanteTo.Value,
                Estado = estado == null ? null : (EstadoCfeRecibido?) estado,
                EstadoAlternativo =  estado == null ? null :  (EstadoCfeRecibido?) estado ,
                IdEmpresa = idEmpresa,
                IdEtiqueta = idEtiqueta,
                CargarEtiquetasCfe = true,
                TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe,
                Order = orden == null ? null : (CfeRecibidoOrder ?)orden,
                Cobranza = cobranza,
                PagoTerceros = pagoTerceros
            };
            if (rutEmisor != "todos")
                filter.RutEmisor = rutEmisor;
            // The amount bounds are set only when supplied, and this is the only query in this
            // file that filters by amount.
            if (importeMayorA != null)
                filter.ImporteMayorA = importeMayorA;
            if (importeMenorA != null)
                filter.ImporteMenorA = importeMenorA;
            var res = new ListaVM<CfeRecibidoVM>();
            // rows is created even when the query returns null, so the caller gets an empty list
            // rather than a null one; total is left unset by this method.
            var resultadosFiltrados = CfeRecibido.GetWithFilterByFechaComprobantePage(filter, pageNumber, pageSize);
            res.rows = new List<CfeRecibidoVM>();
           
            if (resultadosFiltrados != null)
            {
                // The etiquetas are fetched once per page and shared by every view model built
                // below. Each row also loads its own etiqueta links through
                // CargarEtiquetasCfeRecibido before conversion.
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(idEmpresa);
                resultadosFiltrados.ForEach(x =>
                {
                    x.CargarEtiquetasCfeRecibido();
                    res.rows.Add(new CfeRecibidoVM(x, etiquetas, false));
                });
            }

            return res;
        }

        /// <summary>
        /// Follows the same steps as ConsultarPage but filters by alta date and takes no amount
        /// bounds, so callers of this path cannot narrow by importe.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ConsultarPageFechaAlta(int pageNumber, int pageSize,
            int idEmpresa, DateTime? fechaAltaTo = null, DateTime? fechaAltaFrom = null,
            string rutEmisor = null, int? estado = null, int? idEtiqueta = null, int? tipoCfe = null, int? orden = null, 
            bool? cobranza = null, bool? pagoTerceros = null)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGUEADO_SESSION];

            Logger.Instance.Log(LogType.Info, 
                $"fechaAltaFrom:{fechaAltaFrom},fechaAltaTo:{fechaAltaTo},IdEmpresa:{idEmpresa},RutEmisor:{rutEmisor},estado:{estado},idEtiqueta:{idEtiqueta},tipoCfe:{tipoCfe},pageSize:{pageSize},login:{usuario.Login}");

            var filter = new CfeRecibidoFilterByFechaAlta()
            {
                FechaAltaFrom = fechaAltaFrom.Value,
                FechaAltaTo = fechaAltaTo.Value,
                Estado = estado == null ? null : (EstadoCfeRecibido?)estado,
                EstadoAlternativo = estado == null ? null : (EstadoCfeRecibido?)estado,
                IdEmpresa = idEmpresa,
                IdEtiqueta = idEtiqueta,
                CargarEtiquetasCfe = true,
                TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden,
                Cobranza = cobranza,
                PagoTerceros = pagoTerceros
            };

            if (rutEmisor != "todos")
                filter.RutEmisor = rutEmisor;
            var res = new ListaVM<CfeRecibidoVM>();
            var resultadosFiltrados = CfeRecibido.GetWithFilterByFechaAltaPage(filter, pageNumber, pageSize);
            res.rows = new List<CfeRecibidoVM>(); 
            if (resultadosFiltrados != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(idEmpresa);
                resultadosFiltrados.ForEach(x =>
                {
                    x.CargarEtiquetasCfeRecibido();
                    res.rows.Add(new CfeRecibidoVM(x, etiquetas, false));
                });
            }

            return res;
        }

        /// <summary>
        /// Filters on the ERP send date. It uses anulado in place of estado and has no tipoCfe,
        /// cobranza or pagoTerceros criteria, so those are never part of this filter.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ConsultarPageFechaEnvioERP(int pageNumber, int pageSize,
            int idEmpresa, DateTime? fechaEnvioERPTo = null, DateTime? fechaEnvioERPFrom = null,
            string rutEmisor = null, bool? anulado = null, int? idEtiqueta = null, int? orden = null)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGUEADO_SESSION];

            Logger.Instance.Log(LogType.Info,
                $"fechaEnvioERPFrom:{fechaEnvioERPFrom},fechaEnvioERPTo:{fechaEnvioERPTo},IdEmpresa:{idEmpresa},RutEmisor:{rutEmisor},anulado:{anulado},idEtiqueta:{idEtiqueta},pageSize:{pageSize},login:{usuario.Login}");

            var filter = new CfeRecibidoFilterByFechaEnvioErp()
            {
                FechaEnvioErpFrom = fechaEnvioERPFrom.Value,
                FechaEnvioErpTo = fechaEnvioERPTo.Value,
                IdEmpresa = idEmpresa,
                Anulado = anulado,
                IdEtiqueta = idEtiqueta,
                CargarEtiquetasCfe = true,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden
            };

            if (rutEmisor != "")
                filter.RutEmisor = rutEmisor;
            var res = new ListaVM<CfeRecibidoVM>();
            var resultadosFiltrados = CfeRecibido.GetWithFilterByFechaEnvioErpPage(filter, pageNumber, pageSize);
            res.rows = new List<CfeRecibidoVM>(); 
            if (resultadosFiltrados != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(idEmpresa);
                resultadosFiltrados.ForEach(x =>
            {
                x.CargarEtiquetasCfeRecibido();
                res.rows.Add(new CfeRecibidoVM(x, etiquetas, false));
            });
        }  
            return res;
        }


        /// <summary>
        /// Takes no pageSize. GetWithFilterByFechaEnvioErpFirst receives only pageNumber and
        /// returns the match count through an out parameter.
        /// </summary>
        private ListaVM<CfeRecibidoVM> ConsultarPageFechaEnvioERPFirst(int pageNumber,
            int idEmpresa, DateTime? fechaEnvioERPTo = null, DateTime? fechaEnvioERPFrom = null,
            string rutEmisor = null, bool? anulado = null, int? idEtiqueta = null, int? orden = null)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGUEADO_SESSION];

            Logger.Instance.Log(LogType.Info,
                $"fechaEnvioERPFrom:{fechaEnvioERPFrom},fechaEnvioERPTo:{fechaEnvioERPTo},IdEmpresa:{idEmpresa},RutEmisor:{rutEmisor},anulado:{anulado},idEtiqueta:{idEtiqueta},login:{usuario.Login}");

            var filter = new CfeRecibidoFilterByFechaEnvioErp()
            {
                FechaEnvioErpFrom = fechaEnvioERPFrom.Value,
                FechaEnvioErpTo = fechaEnvioERPTo.Value,
                IdEmpresa = idEmpresa,
                Anulado = anulado,
                IdEtiqueta = idEtiqueta,
                CargarEtiquetasCfe = true,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden
            };

            if (rutEmisor != "")
                filter.RutEmisor = rutEmisor;

            var res = new ListaVM<CfeRecibidoVM>();
            var count = 0;
            // count receives the value of the out parameter; the initial 0 is replaced by the
            // call.
            var resultadosFiltrados = CfeRecibido.GetWithFilterByFechaEnvioErpFirst(filter, pageNumber, out count);
            res.rows = new List<CfeRecibidoVM>();
            if (resultadosFiltrados != null)
            {
                var etiquetas = EtiquetaCfeRecibido.GetParaEmpresa(idEmpresa);
                resultadosFiltrados.ForEach(x =>
            {
                x.CargarEtiquetasCfeRecibido();
                res.rows.Add(new CfeRecibidoVM(x, etiquetas, false));
            });
        }

            // This is the only list method here that fills res.total, which lets the client size
            // its pager without a second request.
            res.total = count;

            return res;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The action is guarded by AuthorizeApi with four consultation features and by an
        /// anti-forgery token check on the JSON request.
        /// </summary>
        [AuthorizeApi(features = new[]
            {
                Features.ConsultarCFEsRecibidos,
                Features.ConsultarDetalleCFERecibido,
                Features.ConsultarCFERecibido,
                Features.ConsultarCFERecibidoFirmado
            })]
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public CfeRecibidoVM ConsultarQR(int id)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGUEADO_SESSION];

            Logger.Instance.Log(LogType.Info, $"id:{id}   login:{usuario.Login}");

            // The CFE is loaded by the request id before any empresa check, because the check
            // below needs the CFE's own IdEmpresa.
            var cfe = CfeRecibido.Get(id, true, true, true);

            // Authorization uses the empresa stored on the loaded CFE, not a request parameter, so
            // an id is checked against the empresa it actually belongs to.
            GestionCFE.Utils.Autorizador.autorizarEmpresa(cfe.IdEmpresa);

            // The state is refreshed against DGI before the view model is built, so the returned
            // estado reflects that refresh.
            var mensaje = cfe.ActualizarEstadoEnDgiCfeRecibido();

            //siempre se van a cargar las etiquetas del cfe añadidas
            cfe.Etiquetas = EtiquetaCfeRecibido.ObtenerIdsEtiquetaDeCfeRecibido(cfe.Id);
            // The list stays null when no etiqueta ids come back, and the view model then receives
            // null. Otherwise each id costs one EtiquetaCfeRecibido.Get; for example, three ids
            // mean three lookups.
            List<EtiquetaCfeRecibido> listaEtiquetaCfeRecibido = null;
            if (cfe.Etiquetas != null)
            {
                listaEtiquetaCfeRecibido = new List<EtiquetaCfeRecibido>();
                cfe.Etiquetas.ForEach(x => listaEtiquetaCfeRecibido.Add(EtiquetaCfeRecibido.Get(x)));
            }
            // The detail view passes true as the third argument, whereas every list method above
            // passes false.
            var res = new CfeRecibidoVM(cfe, listaEtiquetaCfeRecibido, true);

            // The bitácora is looked up by the same id used to load the CFE and is attached after
            // construction.
            res.Bitacora = BitacoraCfeRecibido.GetByIdCfeRecibido(id);
            
            return res;
        }
        #endregion
    }
}
