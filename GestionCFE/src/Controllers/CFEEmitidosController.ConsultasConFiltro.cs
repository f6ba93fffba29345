/*
 * Builds the list of issued CFE documents that back the controller's filtered queries, in four
 * variants: by signature date, by voucher date, by terminal, and a paged form by signature date.
 * Each variant follows the same path. It reads the logged-in user from the session and logs the
 * call. It copies the request parameters into a typed filter object and passes that filter to a
 * `CfeEmitido` query. It then maps each returned entity to a `CfeEmitidoVM` row in a `ListaVM`.
 * The three non-paged variants also store their filter in the session under "UltimoFiltro", so
 * later requests can read the most recent filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        /// <summary>
        /// Returns at most the rows the signature-date query yields for `cantidad`, plus the
        /// query's own total. Both `fechaFirmaDesde` and `fechaFirmaHasta` must have values,
        /// because the casts further down throw `InvalidOperationException` on a null nullable.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetWithFilterBySignDate(int cantidad, int? tipoCfe, bool? anulado, DateTime? fechaFirmaDesde, DateTime? fechaFirmaHasta, TimeSpan? horaMinDesde, TimeSpan? horaMinHasta, int idEmpresa, bool? observado, bool? rechazado, bool? rechazadoPorReceptor, int? idEtiqueta, decimal? importeMayor, decimal? importeMenor, int? orden, bool? conCobranza, bool? pagoTerceros, string usuario)
        {
            // Requires a logged-in session, because the log call below reads usuarioSimple.Login
            // and a missing user entry would throw there.
            Usuario usuarioSimple = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            // Writes an Info entry with a selection of the filter values and the caller's login.
            Logger.Instance.Log(LogType.Info, string.Format("CFEEmitidosController.GetWithFilter({0},{1},{2},{3},{4},{5},{6},{7}) {8}", tipoCfe, anulado, fechaFirmaDesde, fechaFirmaHasta, idEmpresa, observado, rechazadoPorReceptor, idEtiqueta, usuarioSimple.Login));
            CfeEmitidoFilterBySignDate filter = new CfeEmitidoFilterBySignDate();

            // `TipoCfe` is set only when a type is given, so an omitted type leaves the filter's
            // default. The int-to-enum cast does not check the range, so 999 becomes an undefined
            // `CfeTypes` value rather than an error.
            if (tipoCfe != null)
                filter.TipoCfe = (CfeTypes)tipoCfe;
            filter.Cobranza = conCobranza;
            filter.Anulado = anulado;
            // This cast is where a missing start date fails. The same applies to the end date on
            // the next line.
            filter.FechaFirmaFrom = (DateTime)fechaFirmaDesde;
            filter.FechaFirmaTo = (DateTime)fechaFirmaHasta;
            filter.IdEmpresa = idEmpresa;
            filter.ObservadoPorDgi = observado;
            filter.RechazadoPorDgi = rechazado;
            filter.RechazadoPorReceptor = rechazadoPorReceptor;
            // Asks the query to load the label relations, because the mapping below reads
            // `r.EtiquetaCfeEmitidos` on each row.
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = idEtiqueta;
            // The time-of-day bounds are passed as given; a null bound is left for the query to
            // interpret.
            filter.HoraFrom = horaMinDesde;
            filter.HoraTo = horaMinHasta;

            // The amount limits are assigned only when present, so a missing bound keeps whatever
            // the filter defaults to.
            if (importeMayor != null)
                filter.ImporteMayorA = importeMayor;
            if (importeMenor != null)
                filter.ImporteMenorA = importeMenor;

            // A nullable-to-nullable enum cast, so a null `orden` stays null and 2 becomes
            // `(CfeEmitidoOrder)2`.
            filter.Order = (CfeEmitidoOrder?)orden;
            filter.PagoTerceros = pagoTerceros;
            filter.Usuario = usuario;
            // Overwrites any earlier filter in the session, so whatever reads "UltimoFiltro" sees
            // this signature-date filter until another query replaces it.
            HttpContext.Current.Session["UltimoFiltro"] = filter;
            // `rows` starts as an empty list, so a null result from the query still returns an
            // empty, non-null `rows` with the total.
            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>() { rows = new List<CfeEmitidoVM>() };
            int total;
            // `total` is filled by the query through the out parameter. It is reported as given
            // and is not counted from the rows built here.
            List<CfeEmitido> list = CfeEmitido.GetWithFilterBySignDateFirst(filter, cantidad, out total);
            if (list != null)
            {
                // Labels are fetched once per company rather than once per row; each row then
                // picks its own labels from this list in memory.
                List<EtiquetaCfeEmitido> etiquetasPorEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                list.ForEach(r =>
                {
                    // Rows with `Security` set have their type code, document and RUC fields
                    // replaced by fixed values, and the receptor name by the final-consumer
                    // constant. Other rows show their own values, with null text shown as "-". The
                    // DGI code is padded to three digits: code 11 with name N gives "011-N". The
                    // `etiquetas` field keeps the company labels whose id appears among the row's
                    // relations: relations {3, 7} against company labels {3, 5} yield only label
                    // 3's description. The `terminal` field reads like "T1: S1 (2)". When
                    // `Terminales` is set, that expression also dereferences `Sucursales` and
                    // `Cajas`.
                    var vm = new CfeEmitidoVM()
                    {
                        id = r.IdCfeEmitido,
                        codigoSeguridad = r.CodigoSeguridad(),
                        tipoCfeNombre = r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') + "-" + r.TiposCfe.Nombre,
                        tipoCfe = r.Security == null ? r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') : "-",
                        serie = r.Serie == null ? "-" : r.Serie,
                        numero = r.Numero == null ? 0 : (int)r.Numero,
                        fechaEmision = r.Fecha.ToString("dd/MM/yyyy HH:mm"),
                        fechaSignDate = r.FechaFirma != null ? ((DateTime)r.FechaFirma).ToString("dd/MM/yyyy HH:mm") : "(No firmado)",
                        receptorTipodoc = r.Security == null ? (r.ReceptorTipoDocumento == null ? "-" : r.ReceptorTipoDocumento) : Constantes.NAC,
                        receptorDoc = r.Security == null ? (r.ReceptorCodigo == null ? "-" : r.ReceptorCodigo) : "-",
                        receptorNombre = r.Security == null ? (r.ReceptorNombre == null ? "-" : r.ReceptorNombre) : Constantes.CONSUMIDOR_FINAL,
                        montoTotalPagar = r.MontoTotalAPagar,
                        moneda = r.Monedas.Codigo.Trim(),
                        anulado = r.Anulado,
                        estado = r.Estados.Codigo.Trim(),
                        puedeAnular = r.PuedeAnular,
                        motivoRechazoReceptor = r.MotivoRechazosReceptor == null ? "-" : r.MotivoRechazosReceptor.Descripcion,
                        fechaRechazoReceptor = r.FechaRechazoReceptor == null ? "-" : ((DateTime)r.FechaRechazoReceptor).ToString("dd/MM/yyyy"),
                        etiquetas = etiquetasPorEmpresa.Where(rel => r.EtiquetaCfeEmitidos.Select(x => x.IdEtiqueta).Contains(rel.Etiqueta.IdEtiqueta)).Select(x => x.Etiqueta.Descripcion).ToList(),
                        procesoMensaje = UcfeErrorManager.ProcesoEnMensaje(r),
                        receptorRuc = r.Security == null ? r.ReceptorCodigo : Constantes.NoCorrepsonde,
                        tipoEntidad = r.TipoEntidad.GetValueOrDefault().ToString(),
                        ptoDesde = r.PtoVenta.ToString(),
                        usuario = r.Usuario == null ? "-" : r.Usuario,
                        terminal = r.Terminales == null ? "-" : r.Terminales.Nombre + ": " + r.Terminales.Sucursales.Nombre + " (" + r.Cajas.Numero + ")",
                        receptorPais = r.IdPaisCodigoDgi

                    };
                    // Only rows with `Security` set get a `rubro`. The `??` keeps the value
                    // `vm.rubro` already had when the security data carries no `rubro`.
                    if (r.Security != null)
                    {
                        var datosSec = r.GetSecurityData();
                        vm.rubro = datosSec.rubro ?? vm.rubro;
                    }
                    // Rows are added in the order the query returned them, so the ordering chosen
                    // through `orden` reaches the client.
                    res.rows.Add(vm);
                });
            }
            // The total is set after mapping and is independent of how many rows were built.
            res.total = total;
            return res;
        }

        /// <summary>
        /// Same flow as the signature-date variant, except that it filters on the voucher date
        /// range and has no time-of-day bounds. Both `fechaDesde` and `fechaHasta` must have
        /// values, or their casts throw.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetWithFilterByFechaComprobante(int cantidad, int? tipoCfe, bool? anulado, DateTime? fechaDesde, DateTime? fechaHasta, int idEmpresa, bool? observado, bool? rechazado, bool? rechazadoPorReceptor, int? idEtiqueta, decimal? importeMayor, decimal? importeMenor, int? orden, bool? conCobranza, bool? pagoTerceros, string usuario)
        {
            // The session must hold a `Usuario` under `Constants.SessionUsuario`, because `Login`
            // is read on the next line.
            Usuario usuarioSimple = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("CFEEmitidosController.GetWithFilter({0},{1},{2},{3},{4},{5},{6},{7}) {8}", tipoCfe, anulado, fechaDesde, fechaHasta, idEmpresa, observado, rechazadoPorReceptor, idEtiqueta, usuarioSimple.Login));
            // A different filter type from the signature-date variant, so a reader of
            // "UltimoFiltro" has to check which concrete filter it received.
            CfeEmitidoFilterByFechaComprobante filter = new CfeEmitidoFilterByFechaComprobante();

            // As before, an absent type leaves `TipoCfe` unset, and the cast does not check the
            // range.
            if (tipoCfe != null)
                filter.TipoCfe = (CfeTypes)tipoCfe;
            filter.Cobranza = conCobranza;
            filter.Anulado = anulado;
            // The voucher date bounds are required here, and these casts throw when either one is
            // null.
            filter.FechaComprobanteFrom = (DateTime)fechaDesde;
            filter.FechaComprobanteTo = (DateTime)fechaHasta;
            filter.IdEmpresa = idEmpresa;
            filter.ObservadoPorDgi = observado;
            filter.RechazadoPorDgi = rechazado;
            filter.RechazadoPorReceptor = rechazadoPorReceptor;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = idEtiqueta;

            // The amount bounds are copied only when supplied.
            if (importeMayor != null)
                filter.ImporteMayorA = importeMayor;
            if (importeMenor != null)
                filter.ImporteMenorA = importeMenor;

            filter.Order = (CfeEmitidoOrder?)orden;
            filter.PagoTerceros = pagoTerceros;
            filter.Usuario = usuario;
            // Replaces the last stored filter with this voucher-date filter.
            HttpContext.Current.Session["UltimoFiltro"] = filter;
            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>() { rows = new List<CfeEmitidoVM>() };
            int total;
            // The voucher-date query yields the rows and fills `total` through the out parameter.
            List<CfeEmitido> list = CfeEmitido.GetWithFilterByFechaComprobanteFirst(filter, cantidad, out total);
            if (list != null)
            {
                // Loaded once, then matched per row inside the loop below.
                List<EtiquetaCfeEmitido> etiquetasPorEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                list.ForEach(r =>
                {
                    // The mapping matches the signature-date variant field for field: security
                    // rows get fixed receptor values, nulls become "-", and labels are matched by
                    // id.
                    var vm = new CfeEmitidoVM()
                    {
                        id = r.IdCfeEmitido,
                        codigoSeguridad = r.CodigoSeguridad(),
                        tipoCfeNombre = r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') + "-" + r.TiposCfe.Nombre,
                        tipoCfe = r.Security == null ? r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') : "-",
                        serie = r.Serie == null ? "-" : r.Serie,
                        numero = r.Numero == null ? 0 : (int)r.Numero,
                        fechaEmision = r.Fecha.ToString("dd/MM/yyyy HH:mm"),
                        fechaSignDate = r.FechaFirma != null ? ((DateTime)r.FechaFirma).ToString("dd/MM/yyyy HH:mm") : "(No firmado)",
                        receptorTipodoc = r.Security == null ? (r.ReceptorTipoDocumento == null ? "-" : r.ReceptorTipoDocumento) : Constantes.NAC,
                        receptorDoc = r.Security == null ? (r.ReceptorCodigo == null ? "-" : r.ReceptorCodigo) : "-",
                        receptorNombre = r.Security == null ? (r.ReceptorNombre == null ? "-" : r.ReceptorNombre) : Constantes.CONSUMIDOR_FINAL,
                        montoTotalPagar = r.MontoTotalAPagar,
                        moneda = r.Monedas.Codigo.Trim(),
                        anulado = r.Anulado,
                        estado = r.Estados.Codigo.Trim(),
                        puedeAnular = r.PuedeAnular,
                        motivoRechazoReceptor = r.MotivoRechazosReceptor == null ? "-" : r.MotivoRechazosReceptor.Descripcion,
                        fechaRechazoReceptor = r.FechaRechazoReceptor == null ? "-" : ((DateTime)r.FechaRechazoReceptor).ToString("dd/MM/yyyy"),
                        etiquetas = etiquetasPorEmpresa.Where(rel => r.EtiquetaCfeEmitidos.Select(x => x.IdEtiqueta).Contains(rel.Etiqueta.IdEtiqueta)).Select(x => x.Etiqueta.Descripcion).ToList(),
                        procesoMensaje = UcfeErrorManager.ProcesoEnMensaje(r),
                        receptorRuc = r.Security == null ? r.ReceptorCodigo : Constantes.NoCorrepsonde,
                        tipoEntidad = r.TipoEntidad.GetValueOrDefault().ToString(),
                        ptoDesde = r.PtoVenta.ToString(),
                        usuario = r.Usuario == null ? "-" : r.Usuario,
                        terminal = r.Terminales == null ? "-" : r.Terminales.Nombre + ": " + r.Terminales.Sucursales.Nombre + " (" + r.Cajas.Numero + ")",
                        receptorPais = r.IdPaisCodigoDgi
                    };
                    // A null `rubro` in the security data leaves the view model's existing value
                    // unchanged.
                    if (r.Security != null)
                    {
                        var datosSec = r.GetSecurityData();
                        vm.rubro = datosSec.rubro ?? vm.rubro;
                    }
                    res.rows.Add(vm);
                });
            }
            // The reported total comes from the query, not from `rows.Count`.
            res.total = total;
            return res;
        }

        /// <summary>
        /// Filters by company, branch, cash register and label, with optional signature and voucher
        /// date ranges. It has no type, amount or status criteria.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetWithFilterByTerminal(int cantidad, DateTime? fechaDesde, DateTime? fechaHasta, TimeSpan? horaMinDesde, TimeSpan? horaMinHasta, int idEmpresa, int? idSucursal, int? idCaja, int? idEtiqueta, int? orden, DateTime? fechaComprobanteDesde, DateTime? fechaComprobanteHasta)
        {
            // Needs the session user, whose login is written into the log entry.
            Usuario usuarioSimple = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("CFEEmitidosController.GetWithFilterByTerminal({0},{1},{2},{3},{4},{5}) {6}", fechaDesde, fechaHasta, idEmpresa, idSucursal, idCaja, idEtiqueta, usuarioSimple.Login));
            CfeEmitidoFilterByTerminal filter = new CfeEmitidoFilterByTerminal();
            // Each date bound is copied only when present, so a request can give a signature
            // range, a voucher range, both, or neither.
            if (fechaDesde != null)
                filter.FechaFirmaFrom = fechaDesde;
            if (fechaHasta != null)
                filter.FechaFirmaTo = fechaHasta;
            if (fechaComprobanteDesde != null)
                filter.FechaComprobanteFrom = fechaComprobanteDesde;
            if (fechaComprobanteHasta != null)
                filter.FechaComprobanteTo = fechaComprobanteHasta;
            // `idSucursal` and `idCaja` are passed through even when null; how a null narrows the
            // result is up to the query.
            filter.IdEmpresa = idEmpresa;
            filter.IdSucursal = idSucursal;
            filter.IdCaja = idCaja;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = idEtiqueta;
            filter.HoraFrom = horaMinDesde;
            filter.HoraTo = horaMinHasta;

            // A null `orden` stays null after the nullable enum cast.
            filter.Order = (CfeEmitidoOrder?)orden;
            // Stores this terminal filter as the session's latest filter, replacing any
            // signature-date or voucher-date filter.
            HttpContext.Current.Session["UltimoFiltro"] = filter;
            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>() { rows = new List<CfeEmitidoVM>() };
            int total;
            // The terminal query returns the rows and reports the overall count in `total`.
            List<CfeEmitido> list = CfeEmitido.GetWithFilterByTerminalFirst(filter, cantidad, out total);
            if (list != null)
            {
                // The company label list is read once before the loop.
                List<EtiquetaCfeEmitido> etiquetasPorEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                list.ForEach(r =>
                {
                    // This mapping leaves out `motivoRechazoReceptor` and `fechaRechazoReceptor`,
                    // so those fields keep the `CfeEmitidoVM` defaults. The rest follows the other
                    // variants.
                    var vm = new CfeEmitidoVM()
                    {
                        id = r.IdCfeEmitido,
                        codigoSeguridad = r.CodigoSeguridad(),
                        tipoCfeNombre = r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') + "-" + r.TiposCfe.Nombre,
                        tipoCfe = r.Security == null ? r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') : "-",
                        serie = r.Serie == null ? "-" : r.Serie,
                        numero = r.Numero == null ? 0 : (int)r.Numero,
                        fechaEmision = r.Fecha.ToString("dd/MM/yyyy HH:mm"),
                        fechaSignDate = r.FechaFirma != null ? ((DateTime)r.FechaFirma).ToString("dd/MM/yyyy HH:mm") : "(No firmado)",
                        receptorTipodoc = r.Security == null ? (r.ReceptorTipoDocumento == null ? "-" : r.ReceptorTipoDocumento) : Constantes.NAC,
                        receptorDoc = r.Security == null ? (r.ReceptorCodigo == null ? "-" : r.ReceptorCodigo) : "-",
                        receptorNombre = r.Security == null ? (r.ReceptorNombre == null ? "-" : r.ReceptorNombre) : Constantes.CONSUMIDOR_FINAL,
                        montoTotalPagar = r.MontoTotalAPagar,
                        moneda = r.Monedas.Codigo.Trim(),
                        anulado = r.Anulado,
                        estado = r.Estados.Codigo.Trim(),
                        puedeAnular = r.PuedeAnular,
                        procesoMensaje = UcfeErrorManager.ProcesoEnMensaje(r),
                        etiquetas = etiquetasPorEmpresa.Where(rel => r.EtiquetaCfeEmitidos.Select(x => x.IdEtiqueta).Contains(rel.Etiqueta.IdEtiqueta)).Select(x => x.Etiqueta.Descripcion).ToList(),
                        receptorRuc = r.Security == null ? r.ReceptorCodigo : Constantes.NoCorrepsonde,
                        tipoEntidad = r.TipoEntidad.GetValueOrDefault().ToString(),
                        ptoDesde = r.PtoVenta.ToString(),
                        usuario = r.Usuario == null ? "-" : r.Usuario,
                        terminal = r.Terminales == null ? "-" : r.Terminales.Nombre + ": " + r.Terminales.Sucursales.Nombre + " (" + r.Cajas.Numero + ")",
                        receptorPais = r.IdPaisCodigoDgi
                    };
                    // For security rows, `rubro` comes from the security data when that value is
                    // not null.
                    if (r.Security != null)
                    {
                        var datosSec = r.GetSecurityData();
                        vm.rubro = datosSec.rubro ?? vm.rubro;
                    }
                    res.rows.Add(vm);
                });
            }
            // The total from the terminal query is returned with the rows.
            res.total = total;
            return res;
        }

        /// <summary>
        /// Paged form of the signature-date query, with `page` passed through to
        /// `CfeEmitido.GetWithFilterBySignDatePage`. It stores no filter in the session and never
        /// sets `res.total`, so the response carries the `ListaVM` default for the total. Both
        /// signature dates must have values.
        /// </summary>
        private ListaVM<CfeEmitidoVM> GetWithFilterBySignDatePage(int cantidad, int page, int? tipoCfe, bool? anulado, DateTime? fechaFirmaDesde, DateTime? fechaFirmaHasta, TimeSpan? horaMinDesde, TimeSpan? horaMinHasta, int idEmpresa, bool? observado, bool? rechazado, bool? rechazadoPorReceptor, int? idEtiqueta, decimal? importeMayor, decimal? importeMenor, int? orden, bool? conCobranza, bool? pagoTerceros, string usuario)
        {
            Usuario usuarioSimple = (Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUsuario];

            // Unlike the other log entries, this one includes the page number.
            Logger.Instance.Log(LogType.Info, string.Format("CFEEmitidosController.GetWithFilter({0},{1},{2},{3},{4},{5},{6},{7},{8}) {9}", tipoCfe, anulado, fechaFirmaDesde, fechaFirmaHasta, idEmpresa, observado, rechazadoPorReceptor, idEtiqueta, page, usuarioSimple.Login));
            CfeEmitidoFilterBySignDate filter = new CfeEmitidoFilterBySignDate();

            if (tipoCfe != null)
                filter.TipoCfe = (CfeTypes)tipoCfe;
            filter.Cobranza = conCobranza;
            filter.Anulado = anulado;
            // Throws when either signature date is null, the same as the non-paged variant.
            filter.FechaFirmaFrom = (DateTime)fechaFirmaDesde;
            filter.FechaFirmaTo = (DateTime)fechaFirmaHasta;
            filter.IdEmpresa = idEmpresa;
            filter.ObservadoPorDgi = observado;
            filter.RechazadoPorDgi = rechazado;
            filter.RechazadoPorReceptor = rechazadoPorReceptor;
            filter.CargarEtiquetasCfe = true;
            filter.IdEtiqueta = idEtiqueta;
            filter.HoraFrom = horaMinDesde;
            filter.HoraTo = horaMinHasta;

            // The amount limits are set only when supplied.
            if (importeMayor != null)
                filter.ImporteMayorA = importeMayor;
            if (importeMenor != null)
                filter.ImporteMenorA = importeMenor;

            // Order, third-party payment and user are copied as given.
            filter.Order = (CfeEmitidoOrder?)orden;
            filter.PagoTerceros = pagoTerceros;
            filter.Usuario = usuario;
            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>() { rows = new List<CfeEmitidoVM>() };
            // No out count here; only this page's rows come back.
            List<CfeEmitido> list = CfeEmitido.GetWithFilterBySignDatePage(filter, cantidad, page);
            if (list != null)
            {
                // Labels are read once for the company and reused by every row on the page.
                List<EtiquetaCfeEmitido> etiquetasPorEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
                list.ForEach(r =>
                {
                    // Computed before the initializer: the company labels whose id is among this
                    // row's label relations.
                    var etiquetasDeCfe = etiquetasPorEmpresa.Where(rel => r.EtiquetaCfeEmitidos.Select(x => x.IdEtiqueta).Contains(rel.Etiqueta.IdEtiqueta)).Select(x => x.Etiqueta.Descripcion).ToList();
                    // This mapping guards more fields against null. A missing `TiposCfe` shows
                    // "Comprobante", and a missing currency or state shows "-". `receptorRuc`
                    // shows the receptor code only when the document type's `Codigo` equals the
                    // RUC catalogue value. With another document type it shows "-", and for
                    // security rows it shows the not-applicable constant. `fechaHora` and `fecha`
                    // format `FechaHoraReceptor`: 14:05:09 on 3 March gives "14:05:09" and
                    // "03/03".
                    var vm = new CfeEmitidoVM()
                    {
                        id = r.IdCfeEmitido != null ? r.IdCfeEmitido : 0,
                        codigoSeguridad = r.CodigoSeguridad(),
                        tipoCfeNombre = r.TiposCfe != null ? (r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') + "-" + r.TiposCfe.Nombre) : "Comprobante",
                        tipoCfe = r.Security == null ? (r.TiposCfe != null ? r.TiposCfe.CodigoDgi.ToString().PadLeft(3, '0') : "-") : "-",
                        serie = r.Serie == null ? "-" : r.Serie,
                        numero = r.Numero == null ? 0 : (int)r.Numero,
                        fechaEmision = r.Fecha.ToString("dd/MM/yyyy HH:mm"),
                        fechaSignDate = r.FechaFirma != null ? ((DateTime)r.FechaFirma).ToString("dd/MM/yyyy HH:mm") : "(No firmado)",
                        receptorTipodoc = r.Security == null ? (r.ReceptorTipoDocumento == null ? "-" : r.ReceptorTipoDocumento) : Constantes.NAC,
                        receptorDoc = r.Security == null ? (r.ReceptorCodigo == null ? "-" : r.ReceptorCodigo) : "-",
                        receptorNombre = r.Security == null ? (r.ReceptorNombre == null ? "-" : r.ReceptorNombre) : Constantes.CONSUMIDOR_FINAL,
                        montoTotalPagar = r.MontoTotalAPagar != null ? r.MontoTotalAPagar : 0,
                        moneda = r.Monedas != null ? r.Monedas.Codigo.Trim() : "-",
                        anulado = r.Anulado != null ? r.Anulado : null,
                        estado = r.Estados != null ? r.Estados.Codigo.Trim() : "-",
                        puedeAnular = r.PuedeAnular != null ? r.PuedeAnular : false,
                        motivoRechazoReceptor = r.MotivoRechazosReceptor == null ? "-" : r.MotivoRechazosReceptor.Descripcion,
                        procesoMensaje = UcfeErrorManager.ProcesoEnMensaje(r),
                        fechaHora = r.FechaHoraReceptor.ToString("HH:mm:ss"),
                        fecha = r.FechaHoraReceptor.ToString("dd/MM"),
                        etiquetas = etiquetasDeCfe,
                        fechaRechazoReceptor = r.FechaRechazoReceptor == null ? "-" : ((DateTime)r.FechaRechazoReceptor).ToString("dd/MM/yyyy"),
                        receptorRuc = r.Security == null ? ((r.ReceptorTipoDocumento != null && r.ReceptorTipoDocumento.Codigo == Catalogo.TiposDocumentoReceptor.RUC) ? (r.ReceptorCodigo == null ? "-" : r.ReceptorCodigo) : "-") : Constantes.NoCorrepsonde,
                        tipoEntidad = r.TipoEntidad == null ? "-" : r.TipoEntidad.GetValueOrDefault().ToString(),
                        ptoDesde = r.PtoVenta == null ? "-" : r.PtoVenta.ToString(),
                        usuario = r.Usuario == null ? "-" : r.Usuario,
                        terminal = r.Terminales == null ? "-" : r.Terminales.Nombre + ": " + r.Terminales.Sucursales.Nombre + " (" + r.Cajas.Numero + ")",
                        receptorPais = r.IdPaisCodigoDgi
                    };
                    // Here a null `rubro` becomes "-" instead of keeping the earlier value.
                    if (r.Security != null)
                    {
                        var datosSec = r.GetSecurityData();
                        vm.rubro = datosSec.rubro == null ? "-" : datosSec.rubro;
                    }
                    res.rows.Add(vm);
                });
            }
            // The response holds only this page's rows.
            return res;
        }
    }
}
