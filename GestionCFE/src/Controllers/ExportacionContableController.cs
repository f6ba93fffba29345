/*
 * Web API controller that saves and loads the accounting-export configuration of the company in
 * the session, and runs accounting exports of issued and received CFE documents. The two save
 * actions copy the session company id onto the root object and onto every nested record before
 * calling Guardar. The two load actions read that configuration back, using only the session
 * company id. Each export action first builds a filter through GetFilterRecibidos or
 * GetFilterEmitidos, then runs a compressed, comma-separated export. The result is then passed to
 * exportarContableRecibidos or exportarContable, which wait for the export to finish and turn it
 * into a CSV FileStreamResult. That file is kept in the session under the Exportar key for a later
 * request, and the action returns "" on success, "0" when nothing was exported, or an exception
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;

using System.Web.Script.Serialization;
using System.Drawing.Imaging;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    
    public class ExportacionContableController : ApiController
    {
        /// <summary>
        /// The controller has no fields, so every action gets the user, the company and the export
        /// output from HttpContext.Current.Session rather than from instance state.
        /// </summary>
        public ExportacionContableController()
        {
        }

        
        /// <summary>
        /// Saves the configuration for issued documents. It returns an empty string on success and
        /// the exception message on any failure, so the client must read a non-empty string as an
        /// error. The saved configuration always belongs to the session company, whatever IdEmpresa
        /// values the client posted.
        /// </summary>
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string GuardarConfiguracion(BelreVex.Cfe.Common.Entities.ExportacionMemory exportContable)
        {
            // The try also covers the session reads, so a missing session user or company ends up
            // as a returned message, not a failed request.
            try
            {
                // If the session has no user, usuario is null and the interpolation on the next
                // line throws NullReferenceException, which the catch below turns into the
                // returned message.
                var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
                Logger.Instance.Log(LogType.Info, $"Usuario {usuario.NombreFantasiaEmpresa}//{usuario.Login} en petición GuardarConfiguracion");

                // Unboxing a missing session entry to int throws, so a save can't go ahead without
                // a company in the session.
                var IdEmpresa = (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];

                // Overwrites whatever company ids came in the request body; the three single
                // objects and the five collections below all get the same value.
                exportContable.IdEmpresa = IdEmpresa;
                // Debe and RetencionDebe are single objects in this configuration, so a null one
                // throws here and the save is aborted through the catch.
                exportContable.Debe.IdEmpresa = IdEmpresa;
                exportContable.RetencionDebe.IdEmpresa = IdEmpresa;
                

                // An empty collection is simply skipped, but a null collection throws in the
                // foreach and aborts the save before anything is persisted.
                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryHaber Haber in exportContable.Haber)
                    Haber.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryLibro txt in exportContable.Libros)
                    txt.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryMoneda txt in exportContable.Monedas)
                    txt.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemorySucursal txt in exportContable.Sucursales)
                    txt.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryHaberRetencion haberRetencion in exportContable.RetencionHaber)
                    haberRetencion.IdEmpresa = IdEmpresa;

                // Guardar runs only after every nested record has been stamped; moving it above
                // the loops would persist records carrying the client-supplied company ids.
                exportContable.Guardar();
                // An empty string is the success signal the client checks for.
                return "";
            }
            catch (Exception ex)
            {
                // The full exception is logged here, but only its message text goes back to the
                // caller.
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Loads the issued-document configuration of the session company. There is no try here, so
        /// a missing session entry or a failing Cargar propagates out of the action.
        /// </summary>
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        public BelreVex.Cfe.Common.Entities.ExportacionMemory getConfiguracion()
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
            Logger.Instance.Log(LogType.Info, $"Usuario {usuario.NombreFantasiaEmpresa}//{usuario.Login} en petición getConfiguracion");

            int IdEmpresa= (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];
            // The company comes only from the session, so a client can't ask for another company's
            // configuration through this action.
            return BelreVex.Cfe.Common.Entities.ExportacionMemory.Cargar(IdEmpresa);
        }

        /// <summary>
        /// Returns every retention as a "Codigo//Descripcion" string, for the client to offer as
        /// choices in the configuration screen.
        /// </summary>
        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]    
        public List<string> getRetenciones()
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
            Logger.Instance.Log(LogType.Info, $"Usuario {usuario.NombreFantasiaEmpresa}//{usuario.Login} en petición getRetenciones");

            // An empty search text is passed, and a null result is turned into an empty list so
            // the loop below never sees null.
            List<RetencionPercepcion> Retenciones = BelreVex.Cfe.Common.Entities.RetencionPercepcion.BuscarRetenciones("");
            Retenciones = Retenciones == null ? new List<RetencionPercepcion>() : Retenciones;

            List<string> list = new List<string>();

            foreach (var item in Retenciones)
            {
                // A code "R1" with description "Retención" produces "R1//Retención"; the same "//"
                // separator is used in the log lines.
                list.Add(item.Codigo + "//" + item.Descripcion);            
            }

            return list;
        }

        /// <summary>
        /// Saves the configuration for received documents. The shape is the mirror of the issued
        /// one: Haber and RetencionHaber are single objects, while Debe and Monedas are lists.
        /// Every one of them is stamped with the session company id before Guardar, and the return
        /// values follow the same "" or message rule as GuardarConfiguracion.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        [System.Web.Http.HttpPost]
        public string GuardarConfiguracionRecibidos(BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras exportContable)
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
                Logger.Instance.Log(LogType.Info, $"Usuario {usuario.NombreFantasiaEmpresa}//{usuario.Login} en petición GuardarConfiguracion");

                var IdEmpresa = (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];

                exportContable.IdEmpresa = IdEmpresa;
                // A null Haber or RetencionHaber throws here, and the catch returns its message
                // without saving anything.
                exportContable.Haber.IdEmpresa = IdEmpresa;
                exportContable.RetencionHaber.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryDebeCompras debe in exportContable.Debe)
                    debe.IdEmpresa = IdEmpresa;

                foreach (BelreVex.Cfe.Common.Entities.ExportacionMemoryMoneda moneda in exportContable.Monedas)
                    moneda.IdEmpresa = IdEmpresa;

                // Persisted only after the company id has been copied to every nested record.
                exportContable.Guardar();
                return "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Loads the received-document configuration of the session company. As in
        /// getConfiguracion, exceptions are not caught here.
        /// </summary>
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        public BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras getConfiguracionRecibidos()
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
            Logger.Instance.Log(LogType.Info, $"Usuario {usuario.NombreFantasiaEmpresa}//{usuario.Login} en petición getConfiguracion");

            int IdEmpresa = (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];
            return BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras.Cargar(IdEmpresa);
        }

        /// <summary>
        /// Runs an export of received documents. It returns "" when a file was stored in the
        /// session, "0" when the export produced no records, or an exception message. The CSV
        /// itself is not returned; it is left in the session under Exportar for a separate download
        /// request.
        /// </summary>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Authorize]
        [ValidateJsonAntiForgeryToken]
        public string ExportarContableCfeRecibidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta,
            int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta,
            DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde,
            decimal? ImporteHasta, Int32? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda,
            bool? tieneRecibo, bool? vencidos, bool IncluirCobranza = false)
        {
            var usuario = (Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
            Logger.Instance.Log(LogType.Info, $"Llamada a ExportarContableCfeRecibidos. Usuario {usuario.Login}.");
            // A zero IdEmpresa skips the company check. The check sits outside the try, so an
            // exception it throws propagates instead of being returned as text.
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);

            try
            {
                
                // All query parameters are forwarded unchanged; GetFilterRecibidos may still
                // replace IdEmpresa with the session company when Etiqueta is set.
                var filterApi = GestionCFE.Controllers.ExportacionContableController.GetFilterRecibidos(Filtro, TipoCfe, Serie,
                    NumeroDesde, NumeroHasta, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde,
                    FechaAltaHasta, FechaAltaDesde, Rut, Anulado, Estado, Etiqueta, ImporteDesde, ImporteHasta, Orden,
                    CuentaTerceros, moneda, pendienteDePago, proveedorDeuda, tieneRecibo,vencidos,IncluirCobranza);

                // The result is requested compressed with comma-separated fields, and
                // IncluirCobranza is passed here as well as to the filter builder.
                BelreVex.Cfe.Common.Exportation.ResultadoExportacion resResultadoExportacion = BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras.Exportar(
                       new BelreVex.Cfe.Common.Exportation.ParametrosExportacion()
                       {
                           ComprimirResultado = true,
                           SeparadorCampos = ','
                       }, filterApi,
                       IncluirCobranza
                   );

                // This blocks until the export is finished and yields null when zero records were
                // exported.
                FileStreamResult archivoExportado = exportarContableRecibidos(resResultadoExportacion);

                if (archivoExportado != null)
                {
                    // Storing the file overwrites any earlier export in the session, so only the
                    // most recent export per session can be downloaded.
                    HttpContext.Current.Session[SessionVginLabels.Exportar] = archivoExportado;                    
                }

                else
                {
                    // "0" tells the client there is nothing to download.
                    return "0";
                }

                return "";

            }
            catch (Exception ex)
            {
                // Unlike the save actions, the error is not logged here; only its message is
                // returned.
                return ex.Message.ToString();
            }
        }

        /// <summary>
        /// Turns the flat query parameters into a received-document filter subclass chosen by
        /// Filtro. Codes 1, 2, 5, 6 and 7 each build their own type, and any other value falls to
        /// the default branch. Several branches call .Value on nullable dates or TipoCfe, so a
        /// missing required value throws InvalidOperationException, which the export action returns
        /// as its message.
        /// </summary>
        public static CfeRecibidoFilter GetFilterRecibidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta,
    int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta,
    DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta,
    decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos,
            bool IncluirCobranza = false)
        {
            // With a label filter, the company always comes from the session and the IdEmpresa
            // argument is discarded.
            if (Etiqueta != null)
            {
                IdEmpresa = (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];
            }

            // Cobranza ends up true, false or null, depending only on TipoCfe.
            bool? Cobranza = null;

            // Integer division drops the last digit. For example 1011 becomes 101 with Cobranza
            // true, 111 stays 111 with Cobranza false, and a TipoCfe of exactly 1000 or null
            // leaves Cobranza null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe /= 10;
                Cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
            {
                Cobranza = false;
            }

            switch (Filtro)
            {
                // Filter by document number. TipoCfe is required here, and a null Cobranza becomes
                // false. Number and amount bounds are set only when given, so otherwise the
                // filter's own defaults stay in place.
                case 1:
                    CfeRecibidoFilterByNumber filter = new CfeRecibidoFilterByNumber();

                    filter.TipoCfe = (CfeTypes)TipoCfe.Value;
                    filter.Cobranza = Cobranza.GetValueOrDefault();
                    filter.Serie = Serie;

                    if (NumeroDesde != null)
                        filter.NumeroDesde = NumeroDesde.Value;

                    if (NumeroHasta != null)
                        filter.NumeroHasta = NumeroHasta.Value;

                    filter.IdEmpresa = IdEmpresa;
                    filter.IdEtiqueta = Etiqueta;

                    if (ImporteDesde != null)
                        filter.ImporteMayorA = ImporteDesde;

                    if (ImporteHasta != null)
                        filter.ImporteMenorA = ImporteHasta;

                    filter.RutEmisor = Rut;

                    return filter;

                // Filter by document date. Both dates are required. The same Estado value is put
                // in both Estado and EstadoAlternativo. A null Rut passes the != "" test and is
                // assigned as null, while an empty Rut leaves RutEmisor untouched.
                case 2:
                    CfeRecibidoFilterByFechaComprobante filter2 = new CfeRecibidoFilterByFechaComprobante();

                    filter2.FechaComprobanteFrom = FechaComprobanteDesde.Value;
                    filter2.FechaComprobanteTo = FechaComprobanteHasta.Value;
                    filter2.Estado = (EstadoCfeRecibido?)Estado;
                    filter2.EstadoAlternativo = (EstadoCfeRecibido?)Estado;
                    filter2.IdEmpresa = IdEmpresa;
                    filter2.IdEtiqueta = Etiqueta;
                    filter2.CargarEtiquetasCfe = true;
                    filter2.TipoCfe = (CfeTypes?)TipoCfe;
                    filter2.Order = (CfeRecibidoOrder?)Orden;
                    filter2.Cobranza = Cobranza;
                    filter2.PagoTerceros = CuentaTerceros;

                    if (Rut != "")
                        filter2.RutEmisor = Rut;

                    if (ImporteDesde != null)
                        filter2.ImporteMayorA = ImporteDesde;

                    if (ImporteHasta != null)
                        filter2.ImporteMenorA = ImporteHasta;

                    return filter2;

                // Filter by the date the document was added to the system; both alta dates are
                // required.
                case 5:
                    CfeRecibidoFilterByFechaAlta filter5 = new CfeRecibidoFilterByFechaAlta();

                    filter5.FechaAltaFrom = FechaAltaDesde.Value;
                    filter5.FechaAltaTo = FechaAltaHasta.Value;
                    filter5.Estado = (EstadoCfeRecibido?)Estado;
                    filter5.EstadoAlternativo = (EstadoCfeRecibido?)Estado;
                    filter5.IdEmpresa = IdEmpresa;
                    filter5.IdEtiqueta = Etiqueta;
                    filter5.CargarEtiquetasCfe = true;
                    filter5.TipoCfe = (CfeTypes?)TipoCfe;
                    if (Rut != "NO")
                        filter5.RutEmisor = Rut;
                    filter5.Order = (CfeRecibidoOrder?)Orden;
                    filter5.Cobranza = Cobranza;
                    filter5.PagoTerceros = CuentaTerceros;

                    return filter5;

                // Filter by document date with optional bounds. A missing start becomes 1 January
                // 2012, and a missing end becomes two months after the current time, so for a
                // request made on a given day with no dates the range runs from 2012 to that day
                // plus two months. Unlike case 2, TipoCfe, Cobranza and the amount bounds are not
                // applied.
                case 6:
                    CfeRecibidoFilterByFechaComprobante filter6 = new CfeRecibidoFilterByFechaComprobante();

                    filter6.FechaComprobanteFrom = FechaComprobanteDesde != null ? FechaComprobanteDesde.Value : new DateTime(2012, 1, 1);
                    filter6.FechaComprobanteTo = FechaComprobanteHasta != null ? FechaComprobanteHasta.Value : DateTime.Now.AddMonths(2);
                    filter6.Estado = (EstadoCfeRecibido?)Estado;
                    filter6.EstadoAlternativo = (EstadoCfeRecibido?)Estado;
                    filter6.IdEmpresa = IdEmpresa;
                    filter6.IdEtiqueta = Etiqueta;

                    if (Rut != "")
                        filter6.RutEmisor = Rut;

                    filter6.Order = (CfeRecibidoOrder?)Orden;
                    return filter6;

                // Filter by outstanding debt. Both document dates are required. TipoCfe is applied
                // after the division above, and a null moneda passes the != "" test and is
                // assigned as null.
                case 7:
                    CfeRecibidoFilterByDeuda filter7 = new CfeRecibidoFilterByDeuda();

                    filter7.IdEmpresa = IdEmpresa;
                    filter7.FechaComprobanteDesde = FechaComprobanteDesde.Value;
                    filter7.FechaComprobanteHasta = FechaComprobanteHasta.Value;
                    if (TipoCfe != null)
                        filter7.TipoCfe = (CfeTypes?)TipoCfe.Value;
                    if (moneda != "")
                        filter7.Moneda = moneda;
                    filter7.IdEtiqueta = Etiqueta;
                    filter7.Order = (CfeRecibidoOrder?)Orden;
                    filter7.ReciboEmitido = tieneRecibo;
                    filter7.Vencidos = vencidos;
                    filter7.IdProveedor = proveedorDeuda;
                    filter7.PendienteDePago = pendienteDePago;
                    return filter7;

                // Reached for every Filtro other than 1, 2, 5, 6 and 7, including 3 and 4. The
                // ERP-send date range is taken from the FechaAlta parameters, and both of them are
                // required.
                default:
                    CfeRecibidoFilterByFechaEnvioErp filter3 = new CfeRecibidoFilterByFechaEnvioErp();

                    filter3.FechaEnvioErpFrom = FechaAltaDesde.Value;
                    filter3.FechaEnvioErpTo = FechaAltaHasta.Value;
                    filter3.IdEmpresa = IdEmpresa;
                    
                    if (Rut != "")
                        filter3.RutEmisor = Rut;
                    
                    filter3.Anulado = Anulado;
                    filter3.IdEtiqueta = Etiqueta;
                    filter3.CargarEtiquetasCfe = true;
                    filter3.Order = (CfeRecibidoOrder?)Orden;
                    return filter3;
            }
        }

        /// <summary>
        /// Runs an export of issued documents. It follows the same steps and return values as
        /// ExportarContableCfeRecibidos, but builds the filter with GetFilterEmitidos, exports
        /// through ExportacionMemory and names the file through exportarContable.
        /// </summary>
        [System.Web.Http.Authorize]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public string ExportarContableCfeEmitidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta,
            int IdEmpresa, bool? Anulado, bool? ObservadoPorDgi, bool? RechazadoPorDgi, bool? RechazadoPorReceptor,
            int? TipoDocumentoReceptor, string DocumentoReceptor, DateTime? FechaFirmaDesde, DateTime? FechaFirmaHasta,
            string HoraDesde, string HoraHasta, DateTime? FechaDesde, DateTime? FechaHasta, string IdExterno, int? sucursal, int? caja, int? Etiqueta, decimal? ImporteDesde,
            decimal? ImporteHasta, string moneda = null, bool? tieneRecibo = null, int? estadoPlataformaPago = null,
            bool? vencidos = null, int? TipoCfePago = null, bool? pendienteDeCobro = null, long? clienteCobranza = null, int? TipoDocumentoMandante = null, string DocumentoMandante = "", string NombreMandante = "", int? ModalidadDeVenta = null, bool IncluirCobranza=false, string Usuario= null, bool? CuentaTerceros = null)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[SessionVginLabels.Usuario];
            Logger.Instance.Log(LogType.Info, $"Llamada a ExportarContableCfeEmitidos. Usuario {usuario.Login}.");
            // As in the received export, a zero IdEmpresa skips the company check, and the check
            // runs outside the try.
            if (IdEmpresa != 0)
                Autorizador.autorizarEmpresa(IdEmpresa);

            try
            {
                // TipoExportacionContable is not passed, so it keeps its Emitidos default.
                var filter = GetFilterEmitidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta,
                                        IdEmpresa, Anulado, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor,
                                        TipoDocumentoReceptor, DocumentoReceptor, FechaFirmaDesde, FechaFirmaHasta,
                                        HoraDesde, HoraHasta, FechaDesde, FechaHasta, IdExterno, sucursal, caja,  Etiqueta, ImporteDesde, ImporteHasta, moneda, tieneRecibo,
                                        estadoPlataformaPago, vencidos, TipoCfePago, pendienteDeCobro, clienteCobranza,
                                        TipoDocumentoMandante, DocumentoMandante, NombreMandante, ModalidadDeVenta, IncluirCobranza, Usuario, CuentaTerceros);



                // Same export parameters as for received documents: compressed result and comma
                // separator.
                BelreVex.Cfe.Common.Exportation.ResultadoExportacion resResultadoExportacion = BelreVex.Cfe.Common.Entities.ExportacionMemory.Exportar(new BelreVex.Cfe.Common.Exportation.ParametrosExportacion()
                                                                                                                                                        {
                                                                                                                                                            ComprimirResultado = true,
                                                                                                                                                            SeparadorCampos = ','
                                                                                                                                                        }
                                                                                                        , filter,
                                                                                                        IncluirCobranza
                                                                                                        );


                // Returns null when no records were exported, which leads to the "0" reply below.
                FileStreamResult archivoExportado = exportarContable(resResultadoExportacion);

                if (archivoExportado != null)
                {
                    // Overwrites any earlier export kept in this session.
                    HttpContext.Current.Session[SessionVginLabels.Exportar] = archivoExportado;
                }

                else
                {
                    return "0";
                }


                return "";


            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
        }

        /// <summary>
        /// Turns the flat query parameters into an issued-document filter subclass chosen by
        /// Filtro. Codes 1 to 6, 8, 9 and 10 are handled, and any other code returns null. The
        /// label and TipoCfe rules are the same as in GetFilterRecibidos, with one addition: the
        /// HH:mm time strings are parsed into TimeSpan bounds before the switch.
        /// </summary>
        public static CfeEmitidoFilter GetFilterEmitidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde,
            int? NumeroHasta, int IdEmpresa, bool? Anulado, bool? ObservadoPorDgi, bool? RechazadoPorDgi, bool? RechazadoPorReceptor,
            int? TipoDocumentoReceptor, string DocumentoReceptor, DateTime? FechaFirmaDesde, DateTime? FechaFirmaHasta,
            string HoraDesde, string HoraHasta, DateTime? FechaDesde, DateTime? FechaHasta, string IdExterno, int? sucursal, int? caja, int? Etiqueta,
            decimal? ImporteDesde, decimal? ImporteHasta, string moneda = null, bool? tieneRecibo = null, int? estadoPlataformaPago = null,
            bool? vencidos = null, int? TipoCfePago = null, bool? pendienteDeCobro = null, long? clienteCobranza = null,
            int? TipoDocumentoMandante = null, string DocumentoMandante = "", string NombreMandante = "", int? ModalidadDeVenta = null, bool IncluirCobranza = false, string Usuario = null, bool? CuentaTerceros = null, BelreVex.Cfe.Common.TipoExportacionContable TipoExportacionContable = BelreVex.Cfe.Common.TipoExportacionContable.Emitidos)
        {
            if (Etiqueta != null)
            {
                IdEmpresa = (int)HttpContext.Current.Session[SessionVginLabels.IdEmpresa];
            }

            bool? Cobranza = null;

            // A TipoCfe above 1000 loses its last digit and sets Cobranza true, one below 1000
            // sets it false, and exactly 1000 or null leaves it null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe /= 10;
                Cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
            {
                Cobranza = false;
            }


            // Both bounds stay null unless a time differs from its default, so the default pair
            // adds no time restriction.
            TimeSpan? HoraDesdeAux = null;
            TimeSpan? HoraHastaAux = null;

            // If only one time differs from its default, the other one is still parsed whenever it
            // is non-empty.
            if (HoraDesde != CfeEmitidoFilterBasic.HoraDesdeDefault || HoraHasta != CfeEmitidoFilterBasic.HoraHastaDefault)
            {
                if (HoraDesde != null && HoraDesde != "")
                {

                    // "08:30" gives 8 hours and 30 minutes. Text without a colon throws
                    // IndexOutOfRangeException, non-numeric parts throw FormatException, and
                    // seconds are always 0.
                    int HoraFirmaDesde = int.Parse(HoraDesde.Split(':')[0]);
                    int MinutosFirmaDesde = int.Parse(HoraDesde.Split(':')[1]);

                    HoraDesdeAux = new TimeSpan(HoraFirmaDesde, MinutosFirmaDesde, 0);

                }

                if (HoraHasta != null && HoraHasta != "")
                {

                    int HoraFirmaHasta = int.Parse(HoraHasta.Split(':')[0]);
                    int MinutosFirmaHasta = int.Parse(HoraHasta.Split(':')[1]);

                    HoraHastaAux = new TimeSpan(HoraFirmaHasta, MinutosFirmaHasta, 0);

                }

            }

            switch (Filtro)
            {
                // Filter by number. It mirrors the received-document case 1, requiring TipoCfe and
                // turning a null Cobranza into false, but it does not apply Rut.
                case 1:
                    CfeEmitidoFilterByNumber filter = new CfeEmitidoFilterByNumber();

                    filter.TipoCfe = (CfeTypes)TipoCfe.Value;
                    filter.Cobranza = Cobranza.GetValueOrDefault();
                    filter.Serie = Serie;

                    if (NumeroDesde != null)
                        filter.NumeroDesde = NumeroDesde.Value;

                    if (NumeroHasta != null)
                        filter.NumeroHasta = NumeroHasta.Value;

                    filter.IdEmpresa = IdEmpresa;
                    filter.IdEtiqueta = Etiqueta;

                    if (ImporteDesde != null)
                        filter.ImporteMayorA = ImporteDesde;

                    if (ImporteHasta != null)
                        filter.ImporteMenorA = ImporteHasta;

                    return filter;

                // Filter by signing date. Both signing dates are required, and the parsed time
                // bounds, user and third-party flags are applied too.
                case 2:
                    CfeEmitidoFilterBySignDate filter2 = new CfeEmitidoFilterBySignDate();

                    if (TipoCfe != null)
                        filter2.TipoCfe = (CfeTypes?)TipoCfe;

                    filter2.Cobranza = Cobranza;
                    filter2.Anulado = Anulado;
                    filter2.FechaFirmaFrom = FechaFirmaDesde.Value;
                    filter2.FechaFirmaTo = FechaFirmaHasta.Value;
                    filter2.IdEmpresa = IdEmpresa;
                    filter2.ObservadoPorDgi = ObservadoPorDgi;
                    filter2.RechazadoPorDgi = RechazadoPorDgi;
                    filter2.RechazadoPorReceptor = RechazadoPorReceptor;

                    filter2.IdEtiqueta = Etiqueta;
                    filter2.HoraFrom = HoraDesdeAux;
                    filter2.HoraTo = HoraHastaAux;

                    if (ImporteDesde != null)
                        filter2.ImporteMayorA = ImporteDesde;

                    if (ImporteHasta != null)
                        filter2.ImporteMenorA = ImporteHasta;
                    filter2.Usuario = Usuario;
                    filter2.PagoTerceros = CuentaTerceros;

                    return filter2;

                // Filter by external identifier only: besides the company and the label, every
                // other parameter is ignored.
                case 3:
                    CfeEmitidoFilterByUuid filter3 = new CfeEmitidoFilterByUuid();

                    filter3.IdEmpresa = IdEmpresa;
                    filter3.Uuid = IdExterno;
                    filter3.IdEtiqueta = Etiqueta;

                    return filter3;
                // Filter by receiver document. TipoDocumentoReceptor is required, while the
                // signing dates are passed as nullable values and so may be absent.
                case 4:
                    CfeEmitidoFilterByReceptor filter4 = new CfeEmitidoFilterByReceptor();

                    filter4.TipoDocRecep = TipoDocumentoReceptor.Value;
                    filter4.DocRecep = DocumentoReceptor;
                    filter4.FechaFirmaFrom = FechaFirmaDesde;
                    filter4.FechaFirmaTo = FechaFirmaHasta;
                    filter4.IdEmpresa = IdEmpresa;
                    filter4.IdEtiqueta = Etiqueta;

                    filter4.HoraFrom = HoraDesdeAux;
                    filter4.HoraTo = HoraHastaAux;


                    return filter4;

                // Filter by branch and till. Every date bound is optional and set only when given;
                // sucursal and caja are passed through as nullable values.
                case 5:
                    CfeEmitidoFilterByTerminal filter5 = new CfeEmitidoFilterByTerminal();
                    if (FechaFirmaDesde != null)
                        filter5.FechaFirmaFrom = FechaFirmaDesde.Value;
                    if (FechaFirmaHasta != null)
                        filter5.FechaFirmaTo = FechaFirmaHasta.Value;
                    if (FechaDesde != null)
                        filter5.FechaComprobanteFrom = FechaDesde.Value;
                    if (FechaHasta != null)
                        filter5.FechaComprobanteTo = FechaHasta.Value;
                    filter5.IdEmpresa = IdEmpresa;
                    filter5.IdSucursal = sucursal;
                    filter5.IdCaja = caja;
                    filter5.CargarEtiquetasCfe = true;
                    filter5.IdEtiqueta = Etiqueta;

                    filter5.HoraFrom = HoraDesdeAux;
                    filter5.HoraTo = HoraHastaAux;


                    return filter5;

                // Filter by document date. Both dates are required, and the status, amount, user
                // and third-party criteria mirror case 2.
                case 6:
                    CfeEmitidoFilterByFechaComprobante filter6 = new CfeEmitidoFilterByFechaComprobante();
                    if (TipoCfe != null)
                        filter6.TipoCfe = (CfeTypes?)TipoCfe;
                    filter6.Cobranza = Cobranza;
                    filter6.Anulado = Anulado;
                    filter6.FechaComprobanteFrom = FechaDesde.Value;
                    filter6.FechaComprobanteTo = FechaHasta.Value;
                    filter6.IdEmpresa = IdEmpresa;
                    filter6.ObservadoPorDgi = ObservadoPorDgi;
                    filter6.RechazadoPorDgi = RechazadoPorDgi;
                    filter6.RechazadoPorReceptor = RechazadoPorReceptor;

                    filter6.IdEtiqueta = Etiqueta;

                    if (ImporteDesde != null)
                        filter6.ImporteMayorA = ImporteDesde;

                    if (ImporteHasta != null)
                        filter6.ImporteMenorA = ImporteHasta;
                    filter6.Usuario = Usuario;
                    filter6.PagoTerceros = CuentaTerceros;

                    return filter6;

                // Filter for pending documents. The type comes from TipoCfePago instead of
                // TipoCfe, so the division by 10 above does not apply to it. Both document dates
                // are required.
                case 8:
                    CfeEmitidoFilterPendientes filter8 = new CfeEmitidoFilterPendientes();

                    filter8.IdEmpresa = IdEmpresa;
                    filter8.FechaComprobanteDesde = FechaDesde.Value;
                    filter8.FechaComprobanteHasta = FechaHasta.Value;
                    if (TipoCfePago != null)
                        filter8.TipoCfe = (CfeTypes?)TipoCfePago.Value;
                    filter8.Moneda = moneda;
                    filter8.IdEtiqueta = Etiqueta;
                    filter8.ReciboEmitido = tieneRecibo;
                    filter8.EstadoPlataformaPago = (BelreVex.Cfe.Common.EstadoPlataformaPago?)estadoPlataformaPago;
                    filter8.Vencidos = vencidos;
                    filter8.IdCliente = clienteCobranza;
                    filter8.PendienteDeCobro = pendienteDeCobro;
                    return filter8;

                // Filter by the principal's document and name; the dates are optional.
                case 9:
                    CfeEmitidoFilterByMandante filter9 = new CfeEmitidoFilterByMandante();

                    filter9.TipoDoc = TipoDocumentoMandante;
                    filter9.NumeroDoc = DocumentoMandante;
                    filter9.Nombre = NombreMandante;
                    filter9.IdEmpresa = IdEmpresa;
                    if (FechaDesde != null)
                        filter9.FechaComprobanteFrom = FechaDesde.Value;
                    if (FechaHasta != null)
                        filter9.FechaComprobanteTo = FechaHasta.Value;
                    filter9.CargarEtiquetasCfe = true;
                    filter9.IdEtiqueta = Etiqueta;

                    return filter9;

                // Filter by sale mode, with an optional type and optional dates.
                case 10:
                    CfeEmitidoFilterByModalidadDeVenta filter10 = new CfeEmitidoFilterByModalidadDeVenta();
                    if (TipoCfe != null)
                        filter10.TipoCfe = (CfeTypes?)TipoCfe;                    
                    filter10.ModalidadDeVenta = ModalidadDeVenta;
                    filter10.IdEmpresa = IdEmpresa;
                    if (FechaDesde != null)
                        filter10.FechaComprobanteFrom = FechaDesde.Value;
                    if (FechaHasta != null)
                        filter10.FechaComprobanteTo = FechaHasta.Value;
                    filter10.CargarEtiquetasCfe = true;
                    filter10.IdEtiqueta = Etiqueta;
                    
                    return filter10;
                // An unknown Filtro yields null, and that null is what gets handed on to the
                // export.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Waits for the issued-document export to finish and wraps its CSV text in a
        /// FileStreamResult, or returns null when there is nothing to download. Because the export
        /// actions call it as an ordinary method, its attributes are not evaluated on that path.
        /// </summary>
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        [ValidateJsonAntiForgeryToken]
        public FileStreamResult exportarContable(BelreVex.Cfe.Common.Exportation.ResultadoExportacion res)
        {
            BelreVex.Cfe.Common.Exportation.ResultadoExportacionFinalizada resFinalizada = BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(res);

            // The download name starts with at most the first four characters of the session
            // value: "ABCDEF" gives "ABCD_Salida.csv" and "AB" gives "AB_Salida.csv". A missing
            // session value throws NullReferenceException.
            string filename = ((string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS]).Length > 4 ? ((string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS]).Substring(0, 4) : (string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS];

            // A flat result already holds its CSV text in Datos, which is encoded as UTF-8 bytes
            // for the stream.
            if (resFinalizada is BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat)
            {
                BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat resexfl = resFinalizada as BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat;

                var gb = new MemoryStream(Encoding.UTF8.GetBytes(resexfl.Datos));

                // A zero record count falls through the remaining checks and ends in the null
                // return.
                if (resexfl.CntRegistrosExportados != 0)
                {
                    return new FileStreamResult(gb, "text/csv")
                    {
                        FileDownloadName = filename + "_Salida.csv"
                    };
                }
            }

            // A compressed result is expanded back to text with Descomprimir before being encoded
            // as UTF-8.
            if (resFinalizada is BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida)
            {
                BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida respcomp = resFinalizada as BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida;

                var stream = new MemoryStream(Encoding.UTF8.GetBytes(respcomp.Descomprimir()));

                if (resFinalizada.CntRegistrosExportados != 0)
                {
                    return new FileStreamResult(stream, "text/csv")
                    {
                        FileDownloadName = filename + "_Salida.csv"
                    };
                }
            }

            // The caller reads null as "nothing exported" and replies "0".
            return null;
        }

        /// <summary>
        /// Twin of exportarContable for received documents. The steps and null rules are the same;
        /// only the download name differs, using the suffix "_CFE_RecibidosConfigurado.csv".
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ExportacionContableConfiguracion)]
        public FileStreamResult exportarContableRecibidos(BelreVex.Cfe.Common.Exportation.ResultadoExportacion res)
        {
            BelreVex.Cfe.Common.Exportation.ResultadoExportacionFinalizada resFinalizada = BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(res);

            // The name prefix again takes at most four characters of the session value.
            string filename = ((string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS]).Length > 4 ? ((string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS]).Substring(0, 4) : (string)HttpContext.Current.Session[SessionVginLabels.IniciosYRS];

            if (resFinalizada is BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat)
            {
                BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat resexfl = resFinalizada as BelreVex.Cfe.Common.Exportation.ResultadoExportacionFlat;

                var gb = new MemoryStream(Encoding.UTF8.GetBytes(resexfl.Datos));

                // A zero record count leads to the null return instead of an empty file.
                if (resexfl.CntRegistrosExportados != 0)
                {
                    return new FileStreamResult(gb, "text/csv")
                    {
                        FileDownloadName = filename + "_CFE_RecibidosConfigurado.csv"
                    };
                }
            }

            if (resFinalizada is BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida)
            {
                BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida respcomp = resFinalizada as BelreVex.Cfe.Common.Exportation.ResultadoExportacionComprimida;

                var stream = new MemoryStream(Encoding.UTF8.GetBytes(respcomp.Descomprimir()));

                // The count is read from the finished result, whether or not it was compressed.
                if (resFinalizada.CntRegistrosExportados != 0)
                {
                    return new FileStreamResult(stream, "text/csv")
                    {
                        FileDownloadName = filename + "_CFE_RecibidosConfigurado.csv"
                    };
                }
            }

            return null;
        }
    }
}
