using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using System.Web;
using Ionic.Zip;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Controller for CFE's that were sent by the user
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public partial class CFEEmitidosController : ApiController
    {   /// <summary>
        /// Constructor
        /// </summary>
        public CFEEmitidosController()
        {
        }

        [HttpGet]
        [Authorize]
        [AuthorizeApi(feature = Features.Comp_Consulta)]
        [ValidateJsonAntiForgeryToken]
        public List<MovimientoCuentaCliente> GetMovimientosPorComprobante(long id, TipoReferencia tipo)
        {
            // Returns the customer account movements linked to one document. On any failure it
            // logs and returns null instead of an empty list, so callers must handle null.
            List<MovimientoCuentaCliente> result = null;
            try
            {
                // The session user is dereferenced for the log line. A missing user throws, and
                // the catch below turns that into a null result.
                Usuario u = (Usuario)HttpContext.Current.Session[ResourceStrings.Get(29260)];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format(ResourceStrings.Get(79215), id, u.Login));
                List<MovimientoCuentaCliente> lstMovsCtaCte = new List<MovimientoCuentaCliente>();
                // This instance is always replaced inside the loop, and only the movements
                // returned by GetMovimientosRelacionados are added.
                MovimientoCuentaCliente movCta = new MovimientoCuentaCliente();
                foreach (var par in MovimientoCuentaCliente.GetMovimientosRelacionados(tipo, id))
                {
                    movCta = par.Item1;
                    Autorizador.autorizarEmpresa(movCta.IdEmpresa);
                    foreach (MovimientoPorComprobante mpc in par.Item2)
                    {
                        // Each movement's credit amount is overwritten with the amount applied to
                        // this document only. If several entries match, the last one wins; if none
                        // match, the stored amount is left as it is.
                        if (mpc.IdComprobante == id && mpc.TipoReferenciado == tipo)
                        {
                            movCta.MontoHaber = mpc.Monto;
                        }
                    }
                    lstMovsCtaCte.Add(movCta);
                }
                result = lstMovsCtaCte;
            }
            catch (Exception ex)
            {
                string msg = ResourceStrings.Get(79320);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msg, ex);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Get the list of CFEs emmited by the user, by filter if so specified
        /// </summary>
        /// <returns>The list of CFEs</returns>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.Comp_Consulta)]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosInicial(int tam // the amount of rows to retrieve
            , int? TipoDocumentoReceptor // type of document of buyer for filter
            , string DocumentoReceptor // document of buyer for filter
            , DateTime? FechaFirmaDesde // date of issue minimum for filter
            , DateTime? FechaFirmaHasta // date of issue maximum for filter
            , string HoraDesde // time of issue minimum for filter
            , string HoraHasta // time of issue maximum for filter
            , DateTime? FechaDesde // date of CFE minimum for filter
            , DateTime? FechaHasta // date of CFE maximum for filter
            , string IdExterno // internal key of the CFE for filter
            , int Filtro // type of filter
            , int? TipoCfe // type of document for filter
            , string Serie // serial of CFE for filter
            , int? NumeroDesde // number of CFE minimum for filter
            , int? NumeroHasta // number of CFE maximum for filter
            , int IdEmpresa // id of company
            , bool? Anulado // if is cancelled or not
            , bool? ObservadoPorDgi // if is observated by UCFE or not
            , bool? RechazadoPorDgi  // if it has been rejected by UCFE
            , bool? RechazadoPorReceptor  // if it has been rejected by buyer
            , int? Sucursal // filter by branch office
            , int? Caja // filter by box
            , int? Etiqueta // filter by tag
            , decimal? ImporteDesde // filter by amount minimun
            , decimal? ImporteHasta // filter by amount maximum
            , int? Orden // order by
            , bool? CuentaTerceros // account owner of the CFE                                                        
            , string moneda = null // filter by currency
            , bool? tieneRecibo = null // filter by has receipt or not
            , int? estadoPlataformaPago = null // filter CFEs by payment platform state
            , bool? vencidos = null
            , int? TipoCfePago = null // filter by type of CFE 
            , bool? pendienteDeCobro = null // filter by state of pay
            , long? clienteCobranza = null // filter by client
            , int? TipoDocumentoMandante = null // type of document of buyer for filter
            , string DocumentoMandante = "" // document of buyer for filter
            , string NombreMandante = ""
            , int? ModalidadDeVenta = null // modality of sale of CFE
            , string Usuario = null
            )
        {
            // This is the first amount treated as too large; bounds at or above it are clamped
            // below.
            const long VALOR_MAXIMO_IMPORTE_PERMITIDO = 1000000000000000;
            if (IdEmpresa != 0) Autorizador.autorizarEmpresa(IdEmpresa);

            if (Etiqueta.HasValue)
            { // filtro por etiqueta, no por empresa
                // A tag filter spans every company the user can see, so the requested company is
                // replaced by the one stored in the session. The authorization check above has
                // already run against the id the caller sent.
                IdEmpresa = (int)HttpContext.Current.Session[ResourceStrings.Get(2824)];
            }

            bool? eCFE = null;
            // If TipoCfe is null, or exactly 1000, eCFE stays null, so the lookup applies no
            // electronic or paper restriction.
            if (TipoCfe.HasValue && TipoCfe.Value > 1000)
            {
                // Values above 1000 carry an extra trailing digit marking an electronic CFE.
                // Integer division drops it: 1011 becomes 101 with eCFE true. The sign is kept,
                // and a negative value is never above 1000, so it falls to the next branch.
                TipoCfe = TipoCfe / 10; // El e-Ticket tiene que llegar en -101 o 101.
                eCFE = true;
            }
            else if (TipoCfe.HasValue && TipoCfe.Value < 1000)
                eCFE = false;

            TimeSpan? hDesde = null, hHasta = null;
            // "__:__" is an empty time mask. When both bounds hold it, both times stay null.
            if (HoraDesde != "__:__" || HoraHasta != "__:__")
            {
                if (HoraDesde != null && HoraDesde != "" && HoraDesde != "__:__")
                {
                    // The text must be "HH:MM". Anything else makes Parse or the index throw, and
                    // the TimeSpan constructor accepts hours above 23, so "25:00" becomes one day
                    // and one hour.
                    int horas = Int32.Parse(HoraDesde.Split(':')[0]);
                    int minutos = Int32.Parse(HoraDesde.Split(':')[1]);
                    hDesde = new TimeSpan(horas, minutos, 0);
                }
                if (HoraHasta != null && HoraHasta != "" && HoraHasta != "__:__")
                {
                    int horas = Int32.Parse(HoraHasta.Split(':')[0]);
                    int minutos = Int32.Parse(HoraHasta.Split(':')[1]);
                    hHasta = new TimeSpan(horas, minutos, 0);
                }
            }
            // Amounts of 10^15 or more are clamped to the largest value written here,
            // 999999999999999.99. A null amount compares false and stays null.
            if (ImporteDesde >= VALOR_MAXIMO_IMPORTE_PERMITIDO)
            {
                ImporteDesde = 999999999999999.99M;
            }
            if (ImporteHasta >= VALOR_MAXIMO_IMPORTE_PERMITIDO)
            {
                ImporteHasta = 999999999999999.99M;
            }

            // Filtro picks which lookup runs. Any value not listed, including 7, gets the same
            // exception as a refused pending-payment request.
            switch (Filtro)
            {
                case 1:
                    return this.GetCfeEmitidosInicialByNumber(tam, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, true);
                case 2:
                    return this.GetWithFilterBySignDate(tam, TipoCfe, Anulado, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, CuentaTerceros, Usuario);
                case 3:
                    // The external-id search ignores the date, amount, time and status arguments.
                    return this.GetCfeEmitidosInicialByIdExterno(tam, IdExterno, IdEmpresa, Etiqueta, Orden);
                case 4:
                    // TipoDocumentoReceptor.Value throws when the receptor filter arrives without
                    // a document type.
                    return this.GetCfeEmitidosInicialByReceptor(tam, TipoDocumentoReceptor.Value, DocumentoReceptor, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, Etiqueta, Orden);
                case 5:
                    return this.GetWithFilterByTerminal(tam, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, Sucursal, Caja, Etiqueta, Orden, FechaDesde, FechaHasta);
                case 6:
                    return this.GetWithFilterByFechaComprobante(tam, TipoCfe, Anulado, FechaDesde, FechaHasta, IdEmpresa, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, CuentaTerceros, Usuario);
                case 8:
                    // Pending-payment listings need one of two session flags. Both are cast
                    // straight to bool, so a missing session entry throws instead of counting as
                    // false.
                    if ((bool)HttpContext.Current.Session[ResourceStrings.Get(1447)] || (bool)HttpContext.Current.Session[ResourceStrings.Get(79433)])
                        return GetCfeEmitidosInicialByPendientesPago(tam, TipoCfePago, FechaDesde, FechaHasta, IdEmpresa, Etiqueta, moneda, Orden, tieneRecibo, estadoPlataformaPago, vencidos, pendienteDeCobro, clienteCobranza);
                    else
                        throw new Exception(ResourceStrings.Get(79474));
                case 9:
                    return ConsultarPorMandante(tam, TipoDocumentoMandante, DocumentoMandante, NombreMandante, IdEmpresa, FechaDesde, FechaHasta, Etiqueta, Orden);
                case 10:
                    return ConsultarPorModalidad(tam, ModalidadDeVenta, IdEmpresa, TipoCfe, FechaDesde, FechaHasta, Etiqueta, Orden);
                default:
                    throw new Exception(ResourceStrings.Get(79474));
            }
        }

        /// <summary>
        /// Retrieves the list of CFEs for receiving amounts for the jQuery grid
        /// </summary>
        /// <returns> The list of CFEs to use by the jQuery grid</returns>        
        [AuthorizeApi(feature = Features.Comp_Consulta)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidos(
            int rows        //records per page
            , string sidx        //current sort column
            , int tam           //row number to retrieve
            , int page          //number of page to retrieve
            , int? TipoDocumentoReceptor // type of document of buyer for filter
            , string DocumentoReceptor // document of buyer for filter
            , DateTime? FechaFirmaDesde // date of issue minimum for filter
            , DateTime? FechaFirmaHasta // date of issue maximum for filter
            , string HoraDesde // time of issue minimum for filter
            , string HoraHasta // time of issue maximum for filter
            , DateTime? FechaDesde // date of CFE minimum for filter
            , DateTime? FechaHasta // date of CFE maximum for filter
            , int Filtro // type of filter
            , int? TipoCfe // type of document for filter
            , string Serie // serial of CFE for filter
            , int? NumeroDesde // number of CFE minimum for filter
            , int? NumeroHasta // number of CFE maximum for filter
            , int IdEmpresa // id of company
            , bool? Anulado // if is cancelled or not
            , bool? ObservadoPorDgi // if is observated by UCFE or not
            , bool? RechazadoPorDgi  // if it has been rejected by UCFE
            , bool? RechazadoPorReceptor  // if it has been rejected by buyer
            , int? Sucursal // filter by branch office
            , int? Caja // filter by box
            , int? Etiqueta // filter by tag
            , decimal? ImporteDesde // filter by amount minimun
            , decimal? ImporteHasta // filter by amount maximum
            , int? Orden // order by
            , bool? CuentaTerceros // account owner of the CFE                                                        
            , string moneda = null // filter by currency
            , bool? tieneRecibo = null // filter by has receipt or not
            , int? estadoPlataformaPago = null // filter CFEs by payment platform state
            , bool? vencidos = null
            , int? TipoCfePago = null // filter by type of CFE 
            , bool? pendienteDeCobro = null // filter by state of pay
            , long? clienteCobranza = null // filter by client
            , int? TipoDocumentoMandante = null // type of document of buyer for filter
            , string DocumentoMandante = "" // document of buyer for filter
            , string NombreMandante = ""
            , int? ModalidadDeVenta = null // modality of sale of CFE
            , string Usuario = null
            , string IdExterno = null // internal key of the CFE for filter
            )
        {
            // The normalisation steps from here to the amount clamp repeat those in
            // GetCfeEmitidosInicial, and any change to one must be copied to the other.
            const long VALOR_MAXIMO_IMPORTE_PERMITIDO = 1000000000000000;

            if (IdEmpresa != 0) Autorizador.autorizarEmpresa(IdEmpresa);

            if (Etiqueta.HasValue)
            { // filtro por etiqueta, no por empresa
                IdEmpresa = (int)HttpContext.Current.Session[ResourceStrings.Get(2824)];
            }

            bool? eCFE = null;
            if (TipoCfe.HasValue && TipoCfe.Value > 1000)
            {
                TipoCfe = TipoCfe / 10; // El e-Ticket tiene que llegar en -101 o 101.
                eCFE = true;
            }
            else if (TipoCfe.HasValue && TipoCfe.Value < 1000)
                eCFE = false;

            TimeSpan? hDesde = null, hHasta = null;
            if (HoraDesde != "__:__" || HoraHasta != "__:__")
            {
                if (HoraDesde != null && HoraDesde != "" && HoraDesde != "__:__")
                {
                    int horas = Int32.Parse(HoraDesde.Split(':')[0]);
                    int minutos = Int32.Parse(HoraDesde.Split(':')[1]);
                    hDesde = new TimeSpan(horas, minutos, 0);
                }
                if (HoraHasta != null && HoraHasta != "" && HoraHasta != "__:__")
                {
                    int horas = Int32.Parse(HoraHasta.Split(':')[0]);
                    int minutos = Int32.Parse(HoraHasta.Split(':')[1]);
                    hHasta = new TimeSpan(horas, minutos, 0);
                }
            }
            if (ImporteDesde >= VALOR_MAXIMO_IMPORTE_PERMITIDO)
            {
                ImporteDesde = 999999999999999.99M;
            }
            if (ImporteHasta >= VALOR_MAXIMO_IMPORTE_PERMITIDO)
            {
                ImporteHasta = 999999999999999.99M;
            }

            // This mirrors GetCfeEmitidosInicial, except that the page is passed on, and the two
            // methods must be kept in step by hand.
            if (Filtro == 1)
                return this.GetCfeEmitidosByNumber(tam, page, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, true);
            else if (Filtro == 2)
                return this.GetWithFilterBySignDatePage(tam, page, TipoCfe, Anulado, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, CuentaTerceros, Usuario);
            else if (Filtro == 3)
                return this.GetCfeEmitidosByIdExterno(tam, page, IdExterno, IdEmpresa, Etiqueta, Orden);
            else if (Filtro == 4)
                return this.ConsultarPorDocReceptorPaginado(tam, page, TipoDocumentoReceptor.Value, DocumentoReceptor, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, Etiqueta, Orden);
            else if (Filtro == 5)
                return this.GetCfeEmitidosByTerminal(tam, page, FechaFirmaDesde, FechaFirmaHasta, hDesde, hHasta, IdEmpresa, Sucursal, Caja, Etiqueta, Orden, FechaDesde, FechaHasta);
            else if (Filtro == 6)
                return this.GetCfeEmitidosByFechaComprobante(tam, page, TipoCfe, Anulado, FechaDesde, FechaHasta, IdEmpresa, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, Etiqueta, ImporteDesde, ImporteHasta, Orden, eCFE, CuentaTerceros, Usuario);
            else if (Filtro == 8)//Consulta de Cta. Cte.
            {
                // A session flag missing here also throws, rather than being read as false.
                if ((bool)HttpContext.Current.Session[ResourceStrings.Get(1447)] || (bool)HttpContext.Current.Session[ResourceStrings.Get(79433)])//si tiene el permiso de consultar cta cte o es comisionista
                    return GetCfeEmitidosByPendientesPago(tam, page, TipoCfePago, FechaDesde, FechaHasta, IdEmpresa, Etiqueta, moneda, Orden, tieneRecibo, estadoPlataformaPago, vencidos, pendienteDeCobro, clienteCobranza);
                else
                    throw new Exception(ResourceStrings.Get(79474));
            }
            else if (Filtro == 9) //Consulta de Mandante
            {
                return ConsultarPorMandantePaginado(tam, page, TipoDocumentoMandante, DocumentoMandante, NombreMandante, IdEmpresa, FechaDesde, FechaHasta, Etiqueta, Orden);
            }
            else if (Filtro == 10) //Modalidad de venta
            {
                return ConsultarPorModalidadPaginado(tam, page, ModalidadDeVenta, IdEmpresa, TipoCfe, FechaDesde, FechaHasta, Etiqueta, Orden);
            }
            else
                throw new Exception(ResourceStrings.Get(79474));
        }

        /// <summary>
        /// This builds the first page of the external-id search, and saves its filter in the
        /// session. Later pages build the same filter again (GetCfeEmitidosByIdExterno).
        /// </summary>
        ListaVM<CfeEmitidoVM> GetCfeEmitidosInicialByIdExterno(int cant, string idExterno, int idEmpresa, int? etiquetaCFE, int? ord)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[ResourceStrings.Get(29260)];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format(ResourceStrings.Get(79529), idExterno, idEmpresa, etiquetaCFE, u.Login));
            BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid filter = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid();
            filter.IdEmpresa = idEmpresa;
            // A null id becomes the empty string before the filter is built.
            if (idExterno == null) idExterno = "";
            filter.Uuid = idExterno;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = etiquetaCFE;
            filter.Order = (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)ord;

            // This overwrites any filter stored by an earlier search, so only the most recent
            // search can be paged.
            HttpContext.Current.Session[ResourceStrings.Get(79741)] = filter;

            ListaVM<CfeEmitidoVM> lista = new ListaVM<CfeEmitidoVM>();
            int tc;
            // tc receives the total match count, which can exceed cant and is what the grid shows
            // as the total.
            var aux = BelreVex.Cfe.Common.Entities.CfeEmitido.GetWithFilterByUuidFirst(filter, cant, out tc);
            lista.rows = new List<CfeEmitidoVM>();
            // A null result still returns an empty row list, with total set to tc.
            if (aux != null)
            {
                // The company's tags are loaded once and attached to every row, so each row can
                // offer them.
                var listEtiquetas = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                aux.ForEach(d =>
                {
                    CfeEmitidoVM row = new CfeEmitidoVM(d, isDigitalVersion1(d.VersionEnvioCFE));
                    row.setEtiquetasDisponibles(listEtiquetas);
                    lista.rows.Add(row);
                });
            }
            lista.total = tc;
            return lista;
        }

        /// <summary>
        /// A later page of the external-id search, with the filter of its first page.
        /// </summary>
        ListaVM<CfeEmitidoVM> GetCfeEmitidosByIdExterno(int cant, int page, string idExterno, int idEmpresa, int? etiquetaCFE, int? ord)
        {
            BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid filter = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid();
            filter.IdEmpresa = idEmpresa;
            if (idExterno == null) idExterno = "";
            filter.Uuid = idExterno;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = etiquetaCFE;
            filter.Order = (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)ord;

            ListaVM<CfeEmitidoVM> lista = new ListaVM<CfeEmitidoVM>();
            var aux = BelreVex.Cfe.Common.Entities.CfeEmitido.GetWithFilterByUuidPage(filter, cant, page);
            lista.rows = new List<CfeEmitidoVM>();
            if (aux != null)
            {
                var listEtiquetas = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                aux.ForEach(d =>
                {
                    CfeEmitidoVM row = new CfeEmitidoVM(d, isDigitalVersion1(d.VersionEnvioCFE));
                    row.setEtiquetasDisponibles(listEtiquetas);
                    lista.rows.Add(row);
                });
            }
            return lista;
        }

        /// <summary>
        /// This is the first page of the receptor search. The dates and the optional time bounds go
        /// into the filter separately, and the filter replaces the one stored in the session.
        /// </summary>
        ListaVM<CfeEmitidoVM> GetCfeEmitidosInicialByReceptor(int cant, int tipoDocRecep, string docRecep, DateTime? fechaFirmaDesde, DateTime? _fechaFirmaHasta, TimeSpan? horaDesde, TimeSpan? horaHasta, int idEmpresa, int? etiquetaCFE, int? ord)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[ResourceStrings.Get(29260)];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format(ResourceStrings.Get(79776), tipoDocRecep, docRecep, fechaFirmaDesde, _fechaFirmaHasta, idEmpresa, etiquetaCFE, u.Login));
            BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByReceptor filter = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByReceptor();
            filter.TipoDocRecep = tipoDocRecep;
            filter.DocRecep = docRecep;
            filter.FechaFirmaFrom = fechaFirmaDesde;
            filter.FechaFirmaTo = _fechaFirmaHasta;
            filter.IdEmpresa = idEmpresa;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = etiquetaCFE;
            filter.HoraFrom = horaDesde;
            filter.HoraTo = horaHasta;
            filter.Order = (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)ord;

            // Paging requests read this filter back from the session, so it has to be stored
            // before the rows are fetched.
            HttpContext.Current.Session[ResourceStrings.Get(79741)] = filter;

            ListaVM<CfeEmitidoVM> lista = new ListaVM<CfeEmitidoVM>();

            int tc;
            var aux = BelreVex.Cfe.Common.Entities.CfeEmitido.GetWithFilterByReceptorFirst(filter, cant, out tc);

            lista.rows = new List<CfeEmitidoVM>();
            if (aux != null)
            {
                var listEtiquetas = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                aux.ForEach(d =>
                {
                    CfeEmitidoVM row = new CfeEmitidoVM(d, isDigitalVersion1(d.VersionEnvioCFE));
                    row.setEtiquetasDisponibles(listEtiquetas);
                    lista.rows.Add(row);
                });
            }
            lista.total = tc;
            return lista;
        }

        /// <summary>Whether the CFE was sent in the first version of the digital format.</summary>
        private static bool isDigitalVersion1(string versionEnvioCfe)
        {
            return versionEnvioCfe == "1";
        }
    }
}
