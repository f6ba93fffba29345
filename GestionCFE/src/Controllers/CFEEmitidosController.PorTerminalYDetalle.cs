/*
 * Builds paged lists and single-record views of emitted CFE records for a Web API controller. Two
 * private helpers turn query parameters into a filter object, fetch one page of records and wrap
 * each record with the company's etiquetas in a CfeEmitidoVM. One helper filters by comprobante
 * date, the other by signature date, time of day and terminal data. The public GET loads one
 * record with its rejection or observation reasons, totals, etiquetas, log entries and related
 * account movements, after the company check. Every method reads the logged-in Usuario from the
 * session and logs its Login.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using log4net;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using EtiquetaCfeEmitido = BelreVex.Cfe.Common.Entities.EtiquetaCfeEmitido;
using Logger = Cylarix.GestionUcfe.Logging.Logger;
using LogType = Cylarix.GestionUcfe.Logging.LogType;

#endregion

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        /// <summary>
        /// Returns page `page` of `rows` records matching the comprobante-date filter. Both date
        /// bounds are read with .Value, so a null in either throws InvalidOperationException. The
        /// other filters may be null.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetCfeEmitidosByFechaComprobante(int page, int rows,
            int? tipoCfe,
            bool? anulado, DateTime? fechaComprobanteFrom, DateTime? fechaComprobanteTo, int idEmpresa,
            bool? observadoPorDgi,
            bool? rechazadoPorDgi,
            bool? rechazadoPorReceptor,
            int? idEtiqueta, decimal? importeMayorA, decimal? importeMenorA, int? idTurno,
            bool? cobranza, bool? pagoTerceros, string usuario)
        {
            // A missing session entry casts to null, and u.Login then throws
            // NullReferenceException before any query runs.
            Usuario u = (Usuario) HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info,
                string.Format(
                    "tipoCfe: {0} - anulado: {1} -  fechaComprobanteFrom: {2} - fechaComprobanteTo {3} - idEmpresa: {4} " +
                    "-  observadoPorDgi: {5} - rechazadoPorReceptor: {6} - idEtiqueta: {7} - page {8} - login {9}",
                    tipoCfe,
                    anulado,
                    fechaComprobanteFrom,
                    fechaComprobanteTo,
                    idEmpresa,
                    observadoPorDgi,
                    rechazadoPorReceptor,
                    idEtiqueta,
                    rows, u.Login));


            CfeEmitidoFilterByFechaComprobante f = new CfeEmitidoFilterByFechaComprobante();
            // The type filter is set only when tipoCfe is given, so a null leaves TipoCfe unset on
            // the filter.
            if (tipoCfe != null)
                f.TipoCfe = (CfeTypes) tipoCfe.Value;
            f.Cobranza = cobranza;
            f.Anulado = anulado;
            f.FechaComprobanteFrom = fechaComprobanteFrom.Value;
            f.FechaComprobanteTo = fechaComprobanteTo.Value;
            f.IdEmpresa = idEmpresa;
            f.ObservadoPorDgi = observadoPorDgi;
            f.RechazadoPorDgi = rechazadoPorDgi;
            f.RechazadoPorReceptor = rechazadoPorReceptor;
            // Requests that etiquetas be loaded with each record, since the view models below are
            // built with etiqueta data.
            f.CargarEtiquetasCfe = true;
            f.IdEtiqueta = idEtiqueta;
            // Amount bounds are copied only when present, so a null leaves that side of the range
            // open.
            if (importeMayorA != null)
                f.ImporteMayorA = importeMayorA;
            if (importeMenorA != null)
                f.ImporteMenorA = importeMenorA;
            // The integer idTurno is cast directly to the CfeEmitidoOrder enum to pick the sort
            // order; null stays null.
            f.Order = (CfeEmitidoOrder?) idTurno;
            f.PagoTerceros = pagoTerceros;
            f.Usuario = usuario;


            // rows is created before the query, so a null result still returns an empty list,
            // never a null one.
            ListaVM<CfeEmitidoVM> model = new ListaVM<CfeEmitidoVM>();
            model.rows = new List<CfeEmitidoVM>();
            List<CfeEmitido> clist = CfeEmitido.GetWithFilterByFechaComprobantePage(f, page, rows);

            if (clist != null)
            {
                // The company's etiquetas are fetched once per page and shared by every view
                // model, not queried per record.
                List<EtiquetaCfeEmitido> et = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                clist.ForEach(delegate(CfeEmitido c)
                {
                    CfeEmitidoVM aux = new CfeEmitidoVM(c, et, true, false);
					model.rows.Add(aux);
				});
			}
            return model;
        }

        /// <summary>
        /// Terminal variant: every date bound is optional, and the signature date range and the
        /// time-of-day range (HoraFrom/HoraTo) are separate filters.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetCfeEmitidosByTerminal(int page, int rows,
            DateTime? fechaFirmaFrom, DateTime? fechaFirmaTo, TimeSpan? fechaFirmaHoraDesde,
            TimeSpan? fechaFirmaHoraHasta,
            int idEmpresa,
            int? idSucursal, int? idCaja, int? idEtiqueta, int? idTurno, DateTime? fechaComprobanteFrom,
            DateTime? fechaComprobanteTo)
        {
            Usuario u = (Usuario) HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info,
                string.Format(
                    "fechaFirmaFrom: {0} - fechaFirmaFrom {1} -  idEmpresa: {2} - idSucursal: {3} - idCaja {4} - idEtiqueta {5} - page {6} - login {7}",
                    fechaFirmaFrom,
                    fechaFirmaTo,
                    idEmpresa,
                    idSucursal,
                    idCaja,
                    idEtiqueta,
                    rows, u.Login));


            CfeEmitidoFilterByTerminal f = new CfeEmitidoFilterByTerminal();
            // Only the dates that were supplied are copied; a null leaves the matching filter
            // field unset.
            if (fechaFirmaFrom != null)
                f.FechaFirmaFrom = fechaFirmaFrom.Value;
            if (fechaFirmaTo != null)
                f.FechaFirmaTo = fechaFirmaTo.Value;
            if (fechaComprobanteFrom != null)
                f.FechaComprobanteFrom = fechaComprobanteFrom.Value;
            if (fechaComprobanteTo != null)
                f.FechaComprobanteTo = fechaComprobanteTo.Value;
            f.IdEmpresa = idEmpresa;
            f.IdSucursal = idSucursal;
            f.IdCaja = idCaja;
            f.CargarEtiquetasCfe = true;
            f.IdEtiqueta = idEtiqueta;
            f.HoraFrom = fechaFirmaHoraDesde;
            f.HoraTo = fechaFirmaHoraHasta;
            f.Order = (CfeEmitidoOrder?) idTurno;

            ListaVM<CfeEmitidoVM> model = new ListaVM<CfeEmitidoVM>();
            model.rows = new List<CfeEmitidoVM>();
            // Same paging contract as the comprobante-date query: page number plus page size, with
            // a null result handled below.
            List<CfeEmitido> clist = CfeEmitido.GetWithFilterByTerminalPage(f, page, rows);

            if (clist != null)
            {
                List<EtiquetaCfeEmitido> et = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                clist.ForEach(delegate(CfeEmitido c)
                {
                    CfeEmitidoVM aux = new CfeEmitidoVM(c, et, true, false);
                    model.rows.Add(aux);
                });
            }
            return model;
        }

        // GET api/<controller>/5
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[]
        {
            Features.GestionCFE_Emitidos_GestionCFE,
            Features.GestionCFE_Emitidos_GestionCFEDatos,
            Features.GestionCFE_Emitidos_GestionCFENotificaciones,
            Features.GestionCFE_Emitidos_GestionCFEReglaDeNegocio,
            Features.GestionCFE_Emitidos_GestionCFEReporte,
            Features.GestionCFE_Emitidos_GestionCFETraslados,
            Features.GestionCFE_Emitidos_GestionCFEGenerarMasivos,
            Features.GestionCFE_Emitidos_GestionCFEProcesarMasivo,
            Features.GestionCFE_Emitidos_GestionCFEDescargarMasivo
        })]
        public CfeEmitidoVM GetCfeEmitido(int id)
        {
            // Everything runs inside the try, so any exception here is logged and reported to the
            // client as 404.
            try
            {
                Usuario u = (Usuario) HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info,
                    string.Format("Get CfeEmitido {0} - login {1}", id, u.Login));
                CfeEmitido c = CfeEmitido.Get(id, true, true, true, false);
                // The company check runs before the extra loading, so if it throws, nothing else
                // is read and the catch returns 404.
                Autorizador.autorizarEmpresa(c.IdEmpresa);
                // Rejection and observation by DGI share one loader; when both flags are true it
                // runs twice.
                if (c.RechazadoPorDgi.HasValue && c.RechazadoPorDgi.Value)
                {
                    c.LoadMotivoRechazoObsCfeEmitido();
                }

                if (c.ObservadoPorDgi.HasValue && c.ObservadoPorDgi.Value)
                {
                    c.LoadMotivoRechazoObsCfeEmitido();
                }

                // Rejection by the receptor uses its own loader for the receptor's reasons.
                if (c.RechazadoPorReceptor.HasValue && c.RechazadoPorReceptor.Value)
                    c.LoadMotivoRechazoObsReceptorCfeEmitido();

                bool ok = c.CargarTotalesCfeBase();

                c.Etiquetas = EtiquetaCfeEmitido.ObtenerIdsEtiquetaDeCfeEmitido(c.Id);
                List<EtiquetaCfeEmitido> etiquetasRelacionadas = null;
                if (c.Etiquetas != null)
                {
                    etiquetasRelacionadas = new List<EtiquetaCfeEmitido>();
                    c.Etiquetas.ForEach(delegate(int id1)
                    {

                    });
                }

                CfeEmitidoVM m = new CfeEmitidoVM(c, etiquetasRelacionadas, true, false);
                // The log entries are looked up by the same id the caller passed.
                m.Bitacora = BitacoraCfeEmitido.GetByIdCfeEmitido(id);
                setPropiedadesEmpresa(m);

                List<MovimientoCuentaCliente> movs = new List<MovimientoCuentaCliente>();
                MovimientoCuentaCliente mov = new MovimientoCuentaCliente();
                // Related movements are gathered only when TieneMovsRelacionados is true;
                // otherwise MovimientosRelacionados is an empty list.
                if (c.TieneMovsRelacionados.HasValue && c.TieneMovsRelacionados.Value)
                {
                    // busco los movs que han sido pagos de este cfe
                    List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>> movimientoCuentaClientes =
                        MovimientoCuentaCliente.GetMovimientosRelacionados(TipoReferencia.Ninguno, c.Id);
                    if (movimientoCuentaClientes != null && movimientoCuentaClientes.Count > 0)
                    {
                        foreach (Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>> movimientoCuentaCliente in
                            movimientoCuentaClientes)
                        {
                            // Item1 is the payment movement and Item2 its per-comprobante
                            // breakdown. MontoHaber is replaced by the part applied to this CFE,
                            // or 0 if no entry matches. Example: a payment of 1000 split 600 here
                            // and 400 elsewhere shows MontoHaber 600. When Item2 is null,
                            // MontoHaber keeps its loaded value.
                            mov = movimientoCuentaCliente.Item1;
                            if (movimientoCuentaCliente.Item2 != null)
                            {
                                MovimientoPorComprobante theMov =
                                    movimientoCuentaCliente.Item2.Find(movpc => movpc.IdCfeEmitido == c.Id);
                                mov.MontoHaber = theMov?.Monto ?? (decimal) 0;
                            }
                            // MontoDebe is forced to 0 so each payment row shows only as a credit
                            // against this CFE.
                            mov.MontoDebe = (decimal) 0;
                            movs.Add(mov);
                        }
                    }

                    // CFE references come back already shaped as movements and are merged after
                    // the payments.
                    List<MovimientoCuentaCliente> referenciasCfe =
                        ReferenciaCfe.GetReferenciasComoMovimientosRelacionados(c.IdEmpresa, c.Id,
                            TipoReferencia.Ninguno);
                    if (referenciasCfe != null && referenciasCfe.Count > 0)
                    {
                        foreach (MovimientoCuentaCliente clienteMovimiento in referenciasCfe)
                        {
                            // Captures everything after "Referencia al r:"; with no match,
                            // Groups[1].Value is an empty string. Both strings from
                            // GetBillTaxPrefix are then removed, so it must return at least two
                            // entries or indexing throws. What remains is compared with NroSerie.
                            Regex regex = new Regex(@"Referencia al r:(.*)");
                            var descripcion = regex.Match(clienteMovimiento.Descripcion).Groups[1].Value;
                            descripcion = descripcion.Replace(CaeManager.instance.GetBillTaxPrefix()[0],
                                string.Empty).Replace(CaeManager.instance.GetBillTaxPrefix()[1], string.Empty);
                            // A reference is added only when no collected movement has both the
                            // same serie and the same NroOrden, which keeps a payment already
                            // listed from appearing twice.
                            if (movs.Find(
                                    movimientoCuentaCliente => movimientoCuentaCliente.NroSerie == descripcion &&
                                                               movimientoCuentaCliente.NroOrden == clienteMovimiento.NroOrden) ==
                                null)
                            {
                                movs.Add(clienteMovimiento);
                            }
                        }
                    }
                }

                m.MovimientosRelacionados = movs;

                return m;
            }
            catch (Exception e)
            {
                string error = @"Error recuperando CFE por Rest";
                Logger.Instance.Log(LogType.Error, error, e);
                // Missing records, failed authorization and data errors all reach the client as
                // the same 404; the details go only to the error log.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
        }
    }
}
