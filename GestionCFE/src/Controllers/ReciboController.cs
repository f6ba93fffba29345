/*
 * Serves the receipt (Recibo) screens of a Web API: it lists receipts by date or number range,
 * loads one, saves manual receipts, and issues electronic ones by building a CFE XML document and
 * submitting it through ServiciosUcfe. PostRecibo drives issuing: it prepares the receipt, calls
 * GetCFE, which fills a ticket (ETck) or invoice (EFact) via SetDatosCasaMatriz, SetDatosTck or
 * SetDatosFact, SetTotales and SetMediosPago, then sends the request and reads back a response
 * code. CorregirRecibo reuses PostRecibo with a correction flag that negates totals and points at
 * the original CFE. Each public action reads the logged-in Usuario from the session, and a
 * successful issue writes the chosen print format and the service response back into the session.
 * Other actions cover payment methods, pending items, cancellation, collector changes and
 * collector lists.
 */
using GestionCFE.Utils;
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe.Xml;
using Item_Det_FactIndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact;


namespace GestionCFE.Controllers
{
    /// <summary>
    /// The controller has no fields: per-request data comes from the session entry
    /// Constantes.sesion_Usuario and from static lookups on the data types, so actions can be
    /// called in any order.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    public class ReciboController : ApiController
    {
        #region Metodos publicos

        /// <summary>
        /// Returns the first tam matching receipts together with the total match count from the out
        /// parameter; GetRecibos returns later pages of the same filter without a total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.GESTIONARCOBRANZA)]
        public ListaVM<ReciboVM> GetRecibosInicial(int tam, int filtro, long? idCliente, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde, long? numeroHasta, string serie, int? cobrador, int? order)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, string.Format("INICIO GetRecibos -- Empresa: {0}, filtro: {1}, Login: {2}", u.NombreFantasiaEmpresa, filtro, u.Login));
            // The literal "TODAS" becomes null, so the filter objects receive no currency value
            // instead of that text.
            if (moneda == "TODAS") moneda = null;
            // A failed company check ends the action with an exception; GetRecibo catches the same
            // call as an exception, which shows failures are thrown rather than returned.
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            int total;
            var result = new ListaVM<ReciboVM> { rows = new List<ReciboVM>() };
            // filtro 1 filters by date range and 2 by number range; any other value falls through
            // and returns the empty rows list with total untouched.
            switch (filtro)
            {
                case 1:
                    // Both fechaDesde and fechaHasta must be sent for filtro 1, because .Value on
                    // a null nullable throws InvalidOperationException; the cast to ReciboOrder?
                    // leaves a null order null.
                    var filtroFecha = new ReciboFilterByFecha()
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        Moneda = moneda,
                        Anulado = anulado,
                        IdCobrador = cobrador,
                        Order = (ReciboOrder?)order
                    };
                    var lstFecha = Recibo.GetWithFilterByFechaFirst(filtroFecha, tam, out total);
                    // Rows are converted only when the reported total is positive; result.total is
                    // set either way, so zero matches give an empty list and total 0.
                    if (total > 0)
                    {
                        foreach (var cfeCobranza in lstFecha)
                        {
                            result.rows.Add(new ReciboVM(cfeCobranza));
                        }
                    }
                    result.total = total;

                    break;
                case 2:
                    // For filtro 2, numeroDesde and numeroHasta are required for the same .Value
                    // reason, while serie is passed as received and may be null.
                    var filtroNumero = new ReciboFilterByNumero()
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        IdCobrador = cobrador,
                        Order = (ReciboOrder?)order
                    };
                    var lstNumero = Recibo.GetWithFilterByNumberFirst(filtroNumero, tam, out total);

                    if (total > 0)
                    {
                        foreach (var cfeCobranza in lstNumero)
                        {
                            result.rows.Add(new ReciboVM(cfeCobranza));
                        }
                    }
                    result.total = total;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Page-based variant of GetRecibosInicial: same filters plus page, but it fills only rows
        /// and never sets total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.GESTIONARCOBRANZA)]
        public ListaVM<ReciboVM> GetRecibos(int tam, int filtro, long? idCliente, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde, long? numeroHasta, string serie, int? cobrador, int page, int? order)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info,
               string.Format("GetRecibos -- Empresa: {0}, filtro: {1}, página: {2}, Login: {3}"
               , u.NombreFantasiaEmpresa, filtro, page, u.Login));
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            if (moneda == "TODAS") moneda = null;
            var result = new ListaVM<ReciboVM>();
            // Unlike GetRecibosInicial, rows is created inside each case, so an unknown filtro
            // returns a ListaVM whose rows is null.
            switch (filtro)
            {
                case 1:
                    var filtroFecha = new ReciboFilterByFecha()
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        IdCobrador = cobrador,
                        Moneda = moneda,
                        Anulado = anulado,
                        Order = (ReciboOrder?)order
                    };

                    // A null page result is replaced by an empty list, so the loop below and the
                    // returned rows never see null for filtro 1 or 2.
                    var lstFecha = Recibo.GetWithFilterByFechaPage(filtroFecha, tam, page) ?? new List<Recibo>();

                    result.rows = new List<ReciboVM>();
                    foreach (var cfeCobranza in lstFecha)
                    {
                        result.rows.Add(new ReciboVM(cfeCobranza));
                    }
                    break;
                case 2:
                    var filtroNumero = new ReciboFilterByNumero()
                    {
                        IdEmpresa = idEmpresa,
                        IdCliente = idCliente,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        IdCobrador = cobrador,
                        Order = (ReciboOrder?)order
                    };
                    var lstNumero = Recibo.GetWithFilterByNumberPage(filtroNumero, tam, page) ?? new List<Recibo>();
                    result.rows = new List<ReciboVM>();
                    foreach (var cfeCobranza in lstNumero)
                    {
                        result.rows.Add(new ReciboVM(cfeCobranza));
                    }
                    break;
            }

            return result;
        }


        /// <summary>
        /// Logs the call and returns a ListaVM with an empty rows list; no query is run for the
        /// given company.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.GESTIONARCOBRANZA)]
        public ListaVM<Recibo> GetRecibos(int IdEmpresa)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, "INICIO GetCfesEmitidos -- Empresa: {" + u.NombreFantasiaEmpresa + "}, Login: {" + u.Login);
            var result = new ListaVM<Recibo>();
            result.rows = new List<Recibo>();
            return result;
        }

        /// <summary>
        /// Loads one receipt for editing or viewing; idRecibo 0 means a new blank receipt instead
        /// of a lookup.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.GESTIONARCOBRANZA, Features.VISUALIZARCOBRANZAEMITIDA, Features.VISUALIZARCFECOBRANZA, Features.EMITIRCFECOBRANZA, Features.VISUALIZARCFECOBRANZA })]
        public ReciboVM GetRecibo(int idRecibo)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, "INICIO GetRecibo -- Empresa: {" + u.NombreFantasiaEmpresa + "}, Login: {" + u.Login);

            Recibo recibo;

            if (idRecibo == 0)
            {
                recibo = new Recibo();
                // A new receipt is dated today at 12:00, e.g. called at 23:40 or 00:10 the Fecha
                // still reads that day at 12:00:00.
                recibo.Fecha = DateTime.Today.AddHours(12);

            }
            else
            {
                recibo = Recibo.Get(idRecibo);
                try
                {
                    // Authorization first tries the receipt's company id; if that throws, it loads
                    // the Empresa and authorizes by its Rut; if that also throws, the outer catch
                    // nulls recibo, so the caller gets a ReciboVM with recibo null instead of an
                    // error.
                    try
                    {
                        Utils.Autorizador.autorizarEmpresa(recibo.IdEmpresa);
                    }
                    catch (Exception ex)
                    {
                        var emp = Empresa.Get(recibo.IdEmpresa);
                        Utils.Autorizador.autorizarEmpresas(new[] { emp.Rut });
                    }
                }
                catch (Exception)
                {
                    recibo = null;
                }
            }
            var result = new ReciboVM();
            result.recibo = recibo;
            // The null-conditional keeps a null recibo from throwing; IdCorreccion is checked
            // first, so when both links are set only SerieNumeroCorreccion is filled, e.g.
            // SerieCob "A" and NumeroCob 15 give "A-15".
            if (recibo?.IdCorreccion != null)
            {
                var correccion = Recibo.Get(recibo.IdCorreccion.Value);
                result.SerieNumeroCorreccion = $@"{correccion.SerieCob}-{correccion.NumeroCob.ToString()}";
            }
            else if (recibo?.IdCorregido != null)
            {
                var corregido = Recibo.Get(recibo.IdCorregido.Value);
                result.SerieNumeroCorregido = $@"{corregido.SerieCob}-{corregido.NumeroCob.ToString()}";
            }
            return result;
        }

        /// <summary>
        /// Saves a manual receipt or issues an electronic one; every path returns a string, because
        /// the final catch turns exceptions into messages: "OK", "OK" plus serie and number, or an
        /// error text.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [System.Web.Http.Authorize]
        public string PostRecibo(ReciboVM reciboVM, bool esCorreccion = false)
        {
            try
            {
                Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info,
                    string.Format("PostRecibo ({0}) -- Empresa: {1}, Login: {2}", reciboVM.recibo.Id, u.NombreFantasiaEmpresa, u.Login));
                //Buscamos si viene algun medio de pago que deba ser persistido
                List<MedioPagoRecibo> mp = reciboVM.recibo.MediosPago;
                if (mp != null)
                {
                    foreach (var m in mp)
                    {
                        // Id -1 marks a payment method entered in the form and not stored yet;
                        // inserting it first gives the receipt a real id, and since
                        // InsertMedioPago rethrows, a failed insert jumps to the catch before the
                        // receipt is saved or sent.
                        if (m.Id == -1)
                        {
                            m.Id = InsertMedioPago(m.IdEmpresa, m.Nombre, m.Descripcion);
                        }
                    }
                }
                //CFE cobranza nunca nace anulado
                reciboVM.recibo.Anulado = false;
                //Se saca la parte de hora de la fecha
                reciboVM.recibo.Fecha =
                    new DateTime(reciboVM.recibo.Fecha.Year, reciboVM.recibo.Fecha.Month, reciboVM.recibo.Fecha.Day);

                var fechaCfe = reciboVM.recibo.Fecha.AddHours(reciboVM.recibo.Fecha.Hour*-1);

                //Siempre tiene que haber un número de cobranza
                if (reciboVM.recibo.Numero == 0)
                {
                    reciboVM.recibo.Numero = -1;
                }

                // A failed company check lands in the catch below and, unless its message matches
                // one of the listed texts, returns the generic save-error message.
                Utils.Autorizador.autorizarEmpresa(reciboVM.recibo.IdEmpresa);
                if (!reciboVM.EsElectronico)
                {
                    // If Insert throws with one of the duplicate-number messages tested in the
                    // catch, that message is returned to the caller unchanged.
                    reciboVM.recibo.Insert();

                    return "OK";
                }
                else
                {
                    Logger.Instance.Log(LogType.Info, "PostRecibo: Antes de ser enviado a UCFE");
                    var cfeCobranza = reciboVM.recibo;

                    List<MovimientoPorComprobante> referenciasOriginales = null;
                    // For a correction the receipt's own references are set aside and replaced by
                    // one reference to the original CFE for the full amount, so the XML built by
                    // GetCFE points at the document being corrected rather than at the paid items.
                    if (esCorreccion)
                    {
                        referenciasOriginales = cfeCobranza.Referencias;
                        cfeCobranza.Referencias = new List<MovimientoPorComprobante>
                                                  {
                                                      new MovimientoPorComprobante
                                                      {
                                                          // The cast throws if IdCfeCobranza is null;
                                                          // CorregirRecibo checks it before calling, which
                                                          // makes it a precondition for esCorreccion true.
                                                          IdComprobante = (long) cfeCobranza.IdCfeCobranza,
                                                          Monto = cfeCobranza.Monto,
                                                          TipoReferenciado = 0
                                                      }
                                                  };
                    }

                    var sucursal = Sucursal.Get(reciboVM.IdSucursal);
                    var caja = Caja.Get(reciboVM.Terminal);
                    var empresa = Empresa.Get(cfeCobranza.IdEmpresa);
                    var cliente = Cliente.Get(cfeCobranza.IdCliente, false);

                    //Fecha en que se inicializaron los datos del cliente.
                    var fechaInicializacion = cliente.GetFechaInicializacionCliente(reciboVM.recibo.Moneda);
                    //si es null no estaba inicializado
                    if (fechaInicializacion == null)
                    {
                        return
                            "El CFE que quiere emitir es posterior a la fecha de inicialización de datos del cliente según empresa. Verifique los comprobantes electrónicos emitidos a este cliente.";
                    }

                    decimal dec;
                    decimal? decTC = null;

                    // Commas become dots before parsing, so "38,5" is read as "38.5"; a null or
                    // unparsable TipoCambio leaves decTC null and SetTotales then sets no exchange
                    // rate.
                    if (decimal.TryParse(reciboVM.TipoCambio?.Replace(",", "."), out dec)) decTC = dec;

                    // Any client document type other than 2 forces type 101, so GetCFE builds an
                    // ETck even when 111 was requested.
                    if (cliente.TipoDocumento != 2)
                    {
                        reciboVM.TipoCfeReciboElectronico = 101;
                    }

                    var cfe = GetCFE(
                     cfeCobranza, empresa, cliente, sucursal,
                     reciboVM.TipoCfeReciboElectronico, decTC, esCorreccion);
                    //Retorno la estructura original
                    if (esCorreccion)
                    {
                        cfeCobranza.Referencias = referenciasOriginales;
                        cfeCobranza.Referencias?.ForEach(pr => pr.Monto = pr.Monto * -1);
                    }

                    // The adenda always carries the login of the session user, attached to the
                    // request as free text.
                    var adenda = "Usuario Móvil : " + u.Login + "\nNota: No se pueden emitir comprobantes consecutivos.";
                    // IdCorreccion is the receipt's own Id only for corrections and null
                    // otherwise; the object is serialized into RechCom of the request.
                    var rech = new DatosReciboElectronico
                    {
                        Referencias = reciboVM.recibo.Referencias,
                        IdCobrador = reciboVM.recibo.IdCobrador,
                        IdCorreccion = esCorreccion ? (int?)cfeCobranza.Id: null,
                        Descripcion = reciboVM.recibo.Descripcion
                    };

                    // The timestamp is captured once and feeds FechaReq and the error message,
                    // while HoraReq reads DateTime.Now again; e.g. 14:05:09 gives HoraReq
                    // "14:05:09-03:00", with the trailing offset written as fixed text.
                    var fechaHoraTransacción = DateTime.Now;
                    var uuid = Guid.NewGuid().ToString();
                    // ms holds 15000 and is the first argument to SometerRequerimientoUcfe.
                    var ms = 15 * 1000;
                    var req = new RequerimientoParaUcfe
                    {
                        TipoMensaje = 310, //REI-Requerimiento de emisión individual(SinPDF)
                        Uuid = uuid,
                        TipoCfe = reciboVM.TipoCfeReciboElectronico.ToString().Replace("Reci", ""),
                        IdReq = "ReqIndiv-",
                        HoraReq = DateTime.Now.ToString("HH:mm:ss-03:00"),
                        FechaReq = fechaHoraTransacción.ToString("yyyy-MM-dd"),
                        CodTerminal = caja.CodigoTerminal,
                        CodComercio = sucursal.CodigoComercio,
                        CfeXmlOTexto = cfe.ToXml(),
                        RechCom = rech.Serialize(),
                        Adenda = adenda,
                        EmailEnvioPdfReceptor = cliente.EmailEnvioRepImpresa
                    };
                    var rdu = ServiciosUcfe.SometerRequerimientoUcfe(ms, req);
                    // Response codes "00" and "03" are both treated as success; anything else goes
                    // to the error branch with the service message.
                    if (rdu.CodRta == "00" || rdu.CodRta == "03")
                    {
                        // The print format is resolved with rising precedence: company options,
                        // then branch options when present, then the client's own format, each
                        // later one overwriting the earlier.
                        var tipoComprobanteDeRepresentacionImpresaPorEmpresa = "";

                        if (reciboVM.EsElectronico)
                        {
                            if (reciboVM.TipoCfeReciboElectronico == 111)
                            {
                                // With PorCfe the company uses its format for this receipt kind,
                                // otherwise its general Formato; the 101 branch below does the
                                // same with the ticket formats.
                                if (empresa.OpcionesRepImpresa.PorCfe)
                                {
                                    tipoComprobanteDeRepresentacionImpresaPorEmpresa = empresa.OpcionesRepImpresa.FormatoFacturaCobranza;
                                }
                                else
                                {
                                    tipoComprobanteDeRepresentacionImpresaPorEmpresa = empresa.OpcionesRepImpresa.Formato;
                                }
                                if (sucursal?.OpcionesRepImpresa != null)
                                {
                                    if (sucursal?.OpcionesRepImpresa?.PorCfe == true) tipoComprobanteDeRepresentacionImpresaPorEmpresa = sucursal.OpcionesRepImpresa.FormatoFacturaCobranza;
                                    else tipoComprobanteDeRepresentacionImpresaPorEmpresa = sucursal.OpcionesRepImpresa.Formato;
                                }
                                if (cliente?.FormatoRepImpresa != null) tipoComprobanteDeRepresentacionImpresaPorEmpresa = cliente?.FormatoRepImpresa;
                            }
                            else if (reciboVM.TipoCfeReciboElectronico == 101)
                            {
                                if (empresa.OpcionesRepImpresa.PorCfe)
                                {
                                    tipoComprobanteDeRepresentacionImpresaPorEmpresa = empresa.OpcionesRepImpresa.FormatoTicketCobranza;
                                }
                                else
                                {
                                    tipoComprobanteDeRepresentacionImpresaPorEmpresa = empresa.OpcionesRepImpresa.Formato;
                                }
                                if (sucursal?.OpcionesRepImpresa != null)
                                {
                                    if (sucursal?.OpcionesRepImpresa?.PorCfe == true) tipoComprobanteDeRepresentacionImpresaPorEmpresa = sucursal.OpcionesRepImpresa.FormatoTicketCobranza;
                                    else tipoComprobanteDeRepresentacionImpresaPorEmpresa = sucursal.OpcionesRepImpresa.Formato;
                                }
                                if (cliente?.FormatoRepImpresa != null) tipoComprobanteDeRepresentacionImpresaPorEmpresa = cliente?.FormatoRepImpresa;
                            }
                            // Format and response are stored in the session so later requests in
                            // the same session can read them; for types other than 111 or 101 the
                            // format stays the empty string.
                            HttpContext.Current.Session[Constantes.sesion_TipoCfeImprimirEmpresa] = tipoComprobanteDeRepresentacionImpresaPorEmpresa;
                            HttpContext.Current.Session[Constantes.SESSION_REQUERIMIENTO_PARA_UCFE] = rdu;
                        }

                        // Success returns "OK" followed by serie, underscore and number, e.g.
                        // serie A and number 123 give "OKA_123".
                        return "OK" + rdu.Serie + "_" + rdu.NumeroCfe;
                    }
                    else
                    {
                        // Failures are logged and returned with the request time, e.g. "Rejected.
                        // Timestamp requerimiento: 2000-01-01 14:05:09" for a MensajeRta of
                        // "Rejected".
                        var fechaEnvio = fechaHoraTransacción.ToString("yyyy-MM-dd HH:mm:ss");

                        Logger.Instance.Log(LogType.Error, rdu.MensajeRta);
                        return $@"{rdu.MensajeRta}. Timestamp requerimiento: {fechaEnvio}";
                    }
                }
            }
            catch (Exception ex)
            {
                // Duplicate-number and initialization messages pass through unchanged and
                // unlogged, the certificate message is shortened, and everything else is logged
                // and replaced by one generic text, which hides e.g. the missing-address errors of
                // SetDatosFact.
                if (ex.Message.Contains("Ya existe una cobranza con ese Número"))
                {
                    return ex.Message;
                }
                else if (ex.Message.Contains("Ya existe un recibo con ese Número"))
                {
                    return ex.Message;
                }
                else if (ex.Message.Contains("El CFE que quiere emitir es posterior a la fecha de inicialización"))
                {
                    return ex.Message;
                }
                else if (ex.Message.Contains("El certificado vigente no se encuentra activo en el sistema"))
                {
                    return "El certificado vigente no se encuentra activo.";
                }
                else
                {

                    var msg = "Se produjo un error al guardar el registro.";
                    Logger.Instance.Log(LogType.Error, msg, ex);
                    return msg;
                }

            }
        }

        /// <summary>
        /// Fills the emitter block of whichever document GetCFE created; the branch's values take
        /// precedence over the company's, field by field.
        /// </summary>
        private void SetDatosCasaMatriz(CFE cfe, Empresa empresa, Sucursal sucursal)
        {
            Emisor emi;
            if (cfe.ETck != null)
                emi = cfe.ETck.Encabezado.Emisor;
            else if (cfe.EFact != null)
                emi = cfe.EFact.Encabezado.Emisor;
            else
                throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");

            emi.RUCEmisor = empresa.Rut;
            emi.RznSoc = empresa.RazonSocial;
            emi.CdgDGISucur = sucursal.CodigoCasaDgi;
            // An empty or null branch address falls back to the company's fiscal domicile.
            emi.DomFiscal = !string.IsNullOrEmpty(sucursal.Direccion) ? sucursal.Direccion : empresa.DomicilioFiscal;
            // Branch phones are used as a pair only when Telefono1 is set; a branch with only
            // Telefono2 falls back to the company phones, and a second phone is added only after a
            // first.
            if (sucursal.Telefono1 != null)
            {
                emi.Telefono.Add(sucursal.Telefono1);
                if (sucursal.Telefono2 != null)
                    emi.Telefono.Add(sucursal.Telefono2);
            }
            else if (empresa.Telefono1 != null)
            {
                emi.Telefono.Add(empresa.Telefono1);
                if (empresa.Telefono2 != null)
                    emi.Telefono.Add(empresa.Telefono2);
            }

            // Email follows the same branch-then-company order; when both are null CorreoEmisor is
            // left unset.
            if (sucursal.Email != null) { emi.CorreoEmisor = sucursal.Email; }
            else if (empresa.Email != null) { emi.CorreoEmisor = empresa.Email; }

            // Missing branch city or department becomes "-", so these fields are never null.
            emi.Ciudad = sucursal.Ciudad ?? "-";
            emi.Departamento = sucursal.Departamento ?? "-";

        }

        /// <summary>
        /// Builds the ticket receiver from the client; the numeric document type and the uppercased
        /// country code are converted through their string forms, so CodigoPais must not be null.
        /// </summary>
        private void SetDatosTck(CFE cfe, Cliente cliente, Recibo cfeCobranza)
        {
            var receptor = new Receptor_Tck();

            receptor.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(cliente.TipoDocumento.ToString());

            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cliente.CodigoPais.ToUpper());

            if (cliente.NombrePais != null)
                receptor.PaisRecep = cliente.NombrePais;

            // Document types up to 3 go in DocRecep and higher ones in DocRecepExt, e.g. type 4
            // uses DocRecepExt.
            if (cliente.TipoDocumento <= 3)
            {
                receptor.Receptor_Tck_Choice = new Receptor_Tck_Choice { DocRecep = cliente.NroDocumento };
            }
            else
            {
                receptor.Receptor_Tck_Choice = new Receptor_Tck_Choice { DocRecepExt = cliente.NroDocumento };
            }

            // Optional fields are set only when non-empty, so blank client data produces no
            // element rather than an empty one.
            if (!string.IsNullOrEmpty(cliente.RazonSocial))
                receptor.RznSocRecep = cliente.RazonSocial;
            if (!string.IsNullOrEmpty(cliente.Direccion))
                receptor.DirRecep = cliente.Direccion;
            if (!string.IsNullOrEmpty(cliente.Ciudad))
                receptor.CiudadRecep = cliente.Ciudad;
            if (!string.IsNullOrEmpty(cliente.DepProvEstado))
                receptor.DeptoRecep = cliente.DepProvEstado;
            if (!string.IsNullOrEmpty(cliente.InfoAdicional))
                receptor.InfoAdicional = cliente.InfoAdicional;
            // The postal code is parsed as an integer value, so it must contain only digits.
            if (!string.IsNullOrEmpty(cliente.CodigoPostal))
                receptor.CP = BigInteger.Parse(cliente.CodigoPostal);

            // The receiver is attached last; cfe.ETck must already exist, which GetCFE guarantees
            // before calling.
            cfe.ETck.Encabezado.Receptor = receptor;
        }

        /// <summary>
        /// Builds the invoice receiver; unlike the ticket version the document number always goes
        /// in DocRecep, and address and city are required.
        /// </summary>
        private void SetDatosFact(CFE cfe, Cliente cliente, Recibo cfeCobranza)
        {
            var receptor = new Receptor_Fact();

            receptor.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(cliente.TipoDocumento.ToString());
            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cliente.CodigoPais.ToUpper());

            if (cliente.NombrePais != null)
                receptor.PaisRecep = cliente.NombrePais;

            receptor.DocRecep = cliente.NroDocumento;

            if (!string.IsNullOrEmpty(cliente.RazonSocial))
                receptor.RznSocRecep = cliente.RazonSocial;
            if (!string.IsNullOrEmpty(cliente.Direccion))
                receptor.DirRecep = cliente.Direccion;
            else
            {
                // This ApplicationException reaches PostRecibo's catch, whose message checks don't
                // match it, so the caller sees the generic save-error message.
                throw new System.ApplicationException("Falta ingresar la dirección del cliente antes de emitir un CFE");
            }
            if (!string.IsNullOrEmpty(cliente.Ciudad))
                receptor.CiudadRecep = cliente.Ciudad;
            else
            {
                throw new System.ApplicationException("Falta ingresar la ciudad del cliente antes de emitir un CFE");
            }
            if (!string.IsNullOrEmpty(cliente.DepProvEstado))
                receptor.DeptoRecep = cliente.DepProvEstado;
            if (!string.IsNullOrEmpty(cliente.InfoAdicional))
                receptor.InfoAdicional = cliente.InfoAdicional;
            if (!string.IsNullOrEmpty(cliente.CodigoPostal))
                receptor.CP = BigInteger.Parse(cliente.CodigoPostal);

            cfe.EFact.Encabezado.Receptor = receptor;

        }

        /// <summary>
        /// Fills totals, detail lines and references; for a correction the payable amounts are
        /// negated while the line amounts stay positive and carry the correction indicator instead.
        /// </summary>
        private void SetTotales(CFE cfe, Recibo cfeCobranza, decimal? tipoCambio, bool esCorreccion)
        {
            Totales totales;
            if (cfe.ETck != null)
            {
                totales = cfe.ETck.Encabezado.Totales;
            }
            else if (cfe.EFact != null)
            {
                totales = cfe.EFact.Encabezado.Totales;
            }
            else
                throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");

            // MntTotal is fixed at 0; e.g. Monto 1000 gives MntPagar and MontoNF 1000, or -1000
            // when esCorreccion.
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonTypeFromString(cfeCobranza.Moneda);
            totales.MntTotal = 0;
            totales.MntPagar = esCorreccion ? cfeCobranza.Monto * (-1) : cfeCobranza.Monto;
            totales.MontoNF = esCorreccion ? cfeCobranza.Monto * (-1) : cfeCobranza.Monto;

            if (tipoCambio.HasValue)
                totales.TpoCambio = tipoCambio.Value;

            // sumaRefs totals the reference amounts, item numbers detail lines from 1, and refItem
            // numbers only references that point at an emitted CFE.
            var sumaRefs = 0m;
            var item = 1;
            var refItem = 1;
            var hayDescripcion = false;

            // A non-empty description becomes the single detail line for the whole amount;
            // hayDescripcion then stops every reference and remainder line from being added,
            // though references are still recorded.
            if (!string.IsNullOrEmpty(cfeCobranza.Descripcion))
            {
                var itemNuevo = new Item_Det_Fact
                {
                    NroLinDet = item,
                    IndFact = esCorreccion ? Item_Det_FactIndFact.n7 : Item_Det_FactIndFact.n6,
                    NomItem = cfeCobranza.Descripcion,
                    Cantidad = 1,
                    UniMed = "N/A",
                    PrecioUnitario = cfeCobranza.Monto,
                    MontoItem = cfeCobranza.Monto
                };

                if (cfe.ETck != null)
                    cfe.ETck.Detalle.Item.Add(itemNuevo);
                else if (cfe.EFact != null)
                {
                    cfe.EFact.Detalle.Item.Add(itemNuevo);
                }
                else
                    throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");

                hayDescripcion = true;
            }

            if (cfeCobranza.Referencias != null)
            {
                for (var i = 0; i < cfeCobranza.Referencias.Count; i++)
                {
                    string description;
                    ReferenciaA referenciaA = null;
                    // Client advances get a fixed text and no document reference; any other
                    // reference loads the emitted CFE to describe it and to build a ReferenciaA.
                    if (cfeCobranza.Referencias[i].TipoReferenciado == BelreVex.Cfe.Common.TipoReferencia.AnticipoCliente)
                    {
                        description = "REN-Recibo de Anticipo";
                    }
                    else
                    {
                        CfeBase cfeRef = CfeEmitido.Get(cfeCobranza.Referencias[i].IdComprobante);

                        description = BelreVex.Cfe.Common.Xml.XmlUtils.DescripcionTipoCfe(cfeRef.TipoCfe) + " " +
                                      cfeRef.Serie + " " + cfeRef.Numero;

                        referenciaA = new ReferenciaA
                        {
                            TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFETypeFromString(((int)cfeRef.TipoCfe).ToString()),
                            Serie = cfeRef.Serie,
                            NroLinRef = refItem,
                            NroCFERef = new BigInteger(cfeRef.Numero),
                            FechaCFEref = new XmlDateTime(cfeRef.FechaComprobante)
                        };

                        // When format 25 is active the reference also carries its amount and
                        // currency, and an exchange rate when the currency's numeric value is not
                        // 153; TipoCambio.Value then requires the referenced CFE to have one.
                        if (UtilsFormato25.Formato25Activo())
                        {
                            referenciaA.MntCFEref = cfeCobranza.Referencias[i].Monto;
                            referenciaA.IsValidMntCFEref = true;
                            referenciaA.TpoMonedaRef = Cylarix.LibUcfe.Xml.Enumerations.TipMonTypeFromString(cfeRef.TipoMoneda);
                            referenciaA.IsValidTpoMonedaRef = true;
                            if ((int)referenciaA.TpoMonedaRef != 153)
                            {
                                referenciaA.TpoCambioRef = cfeRef.TipoCambio.Value;
                                referenciaA.IsValidTpoCambioRef = true;
                            }
                        }



                        refItem++;
                    }
                    // Every reference, advances included, adds to sumaRefs and consumes a detail
                    // number, even when hayDescripcion suppresses the line.
                    sumaRefs += cfeCobranza.Referencias[i].Monto;
                    var itemNuevo = new Item_Det_Fact
                    {
                        NroLinDet = item,
                        IndFact = esCorreccion ? Item_Det_FactIndFact.n7 : Item_Det_FactIndFact.n6,
                        NomItem = description,
                        Cantidad = 1,
                        UniMed = "N/A",
                        PrecioUnitario = cfeCobranza.Referencias[i].Monto,
                        MontoItem = cfeCobranza.Referencias[i].Monto
                    };

                    item++;

                    if (cfe.ETck != null)
                    {
                        if (!hayDescripcion)
                            cfe.ETck.Detalle.Item.Add(itemNuevo);
                        if (referenciaA != null)
                        {
                            if (cfe.ETck.Referencia == null)
                            {
                                cfe.ETck.Referencia = new Referencia();
                            }
                            cfe.ETck.Referencia.ReferenciaA.Add(referenciaA);
                        }
                    }
                    else if (cfe.EFact != null)
                    {
                        //Si la descripcion esta no se agrega en el primer item
                        if (!hayDescripcion)
                            cfe.EFact.Detalle.Item.Add(itemNuevo);

                        if (referenciaA != null)
                        {
                            if (cfe.EFact.Referencia == null)
                            {
                                cfe.EFact.Referencia = new Referencia();
                            }
                            cfe.EFact.Referencia.ReferenciaA.Add(referenciaA);
                        }
                    }
                    else
                        throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");
                }
            }
            else
            {
                // With no references a single global reference line is written in place of
                // per-document ones.
                if (cfe.ETck != null)
                {
                    var refHeader = new ReferenciaA
                    {
                        NroLinRef = 1,
                        IndGlobal = Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal.n1,
                        RazonRef = "Total CFE a Cobrar"
                    };

                    if (cfe.ETck.Referencia == null)
                    {
                        cfe.ETck.Referencia = new Referencia();
                    }
                    cfe.ETck.Referencia.ReferenciaA.Add(refHeader);

                }
                else if (cfe.EFact != null)
                {
                    var refHeader = new ReferenciaA
                    {
                        NroLinRef = 1,
                        IndGlobal = Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal.n1,
                        RazonRef = "Total CFE a Cobrar"
                    };

                    if (cfe.EFact.Referencia == null)
                    {
                        cfe.EFact.Referencia = new Referencia();
                    }
                    cfe.EFact.Referencia.ReferenciaA.Add(refHeader);
                }
            }

            // A remainder line named "Otro" covers the gap between Monto and the references; e.g.
            // Monto 1000 with references 600 gives a 400 line numbered 2, and a negative gap is
            // written as 0.
            if (sumaRefs != cfeCobranza.Monto)
            {
                decimal restHer = cfeCobranza.Monto - sumaRefs;

                var itemNuevo = new Item_Det_Fact
                {
                    NroLinDet = item,
                    IndFact = esCorreccion ? Item_Det_FactIndFact.n7 : Item_Det_FactIndFact.n6,
                    NomItem = "Otro",
                    Cantidad = 1,
                    UniMed = "N/A",
                    PrecioUnitario = restHer > 0 ? restHer : 0,
                    MontoItem = restHer > 0 ? restHer : 0
                };

                if (cfe.ETck != null)
                {
                    if (!hayDescripcion)
                        cfe.ETck.Detalle.Item.Add(itemNuevo);
                }
                else if (cfe.EFact != null)
                {
                    if (!hayDescripcion)
                        cfe.EFact.Detalle.Item.Add(itemNuevo);
                }
                else
                    throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");

            }

            // Line count: 1 with a description; otherwise item minus 1 when references match
            // Monto; e.g. refs 600+400 on 1000 leave item 3 and count 2, and refs 600 alone leave
            // item 2 and count 2 counting "Otro".
            totales.CantLinDet = hayDescripcion ? 1 : ((sumaRefs == cfeCobranza.Monto) ? item - 1 : item);
        }

        /// <summary>
        /// Replaces any payment block with a new one and adds a line per payment method, numbered
        /// from 1; with no methods the block stays empty.
        /// </summary>
        private void SetMediosPago(CFE cfe, Recibo cfeCobranza)
        {
            MediosPago mediosPago;

            if (cfe.ETck != null)
            {
                cfe.ETck.MediosPago = new MediosPago();
                mediosPago = cfe.ETck.MediosPago;
            }
            else if (cfe.EFact != null)
            {
                cfe.EFact.MediosPago = new MediosPago();
                mediosPago = cfe.EFact.MediosPago;
            }
            else
            {
                throw new BugException("Debe existir un comprobante TCK o FAC pero no hay ninguno");
            }

            int mPos = 1;
            if (cfeCobranza.MediosPago != null)
            {
                foreach (var medio in cfeCobranza.MediosPago)
                {
                    // The gloss joins name and description with a space, e.g. "Cheque" and "Nro
                    // 55" give "Cheque Nro 55"; a null description leaves just the name.
                    var itemNuevo = new MedioPago
                    {
                        NroLinMP = mPos,
                        ValorPago = medio.Monto,
                        GlosaMP = medio.Nombre + (medio.Descripcion != null ? " " + medio.Descripcion : "")
                    };
                    mediosPago.MedioPago.Add(itemNuevo);
                    mPos++;
                }
            }
        }

        /// <summary>
        /// Creates the document for the requested type and fills it in a fixed order; each helper
        /// finds the document by which of ETck or EFact is non-null, so the document must exist
        /// before they run.
        /// </summary>
        private CFE GetCFE(Recibo cfeCobranza, Empresa empresa, Cliente cliente, Sucursal sucursal,
            int tipoCfe, decimal? tipoCambio, bool esCorreccion
            )
        {
            var cfe = new CFE();

            switch (tipoCfe)
            {
                //EFact
                case 111:
                case 211:
                    #region EFact
                    // Types 111 and 211 both build an EFact with the same header settings.
                    cfe.EFact = new EFact();
                    var encabezadoFact = cfe.EFact.Encabezado.IdDoc;

                    encabezadoFact.IndCobPropia = Cylarix.LibUcfe.Xml.Enumerations.IndCobPropiaType.n1;
                    encabezadoFact.IsValidIndCobPropia = true;
                    encabezadoFact.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_TipoCFE.n111;
                    encabezadoFact.FchEmis.SetDate(cfeCobranza.Fecha); //DateTime "yyyy-MM-dd"
                    encabezadoFact.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_FmaPago.n1;
                    // Emitter, receiver, totals and payment methods are filled in this order;
                    // SetTotales reads the references that PostRecibo may have swapped for a
                    // correction.
                    SetDatosCasaMatriz(cfe, empresa, sucursal);
                    SetDatosFact(cfe, cliente, cfeCobranza);
                    SetTotales(cfe, cfeCobranza, tipoCambio, esCorreccion);
                    SetMediosPago(cfe, cfeCobranza);
                    #endregion

                    break;

                //ETck
                case 101:
                case 201:
                    #region ETck
                    // Types 101 and 201 both build an ETck, mirroring the invoice branch.
                    cfe.ETck = new ETck();
                    var encabezadoTck = cfe.ETck.Encabezado.IdDoc;

                    encabezadoTck.IndCobPropia = Cylarix.LibUcfe.Xml.Enumerations.IndCobPropiaType.n1;
                    encabezadoTck.IsValidIndCobPropia = true;
                    encabezadoTck.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n101;
                    encabezadoTck.FchEmis.SetDate(cfeCobranza.Fecha); //DateTime "yyyy-MM-dd"
                    encabezadoTck.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_FmaPago.n1;
                    SetDatosCasaMatriz(cfe, empresa, sucursal);
                    SetDatosTck(cfe, cliente, cfeCobranza);
                    SetTotales(cfe, cfeCobranza, tipoCambio, esCorreccion);
                    SetMediosPago(cfe, cfeCobranza);
                    #endregion
                    break;

                // Any other type throws, which PostRecibo's catch turns into the generic error
                // message.
                default:
                    throw new BugException("Tipo de CFE inválido");
            }
            return cfe;
        }
        #endregion

        #region Manejo de medios de pago

        /// <summary>
        /// Returns the user's saved payment-method parameter value, or an empty string when none is
        /// stored or the lookup throws; errors are logged, not returned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [System.Web.Http.Authorize]
        public string CargarMedioPagoUsuario()
        {
            var resultado = "";
            try
            {
                var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info, "INICIO CargarMedioPagoUsuario. Usuario: " + u.Login);

                var param = ParametroNvDeUsuario.Get(u.Login, ParametroUsuario.MEDIO_PAGO);
                if (param != null)
                {
                    resultado = param.Valor;
                }
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al obtener el tipo de documento del usuario logueado";
                Logger.Instance.Log(LogType.Error, msg, e);
            }
            return resultado;
        }

        /// <summary>
        /// Returns the company's payment methods; on any exception the logged error is swallowed
        /// and an empty list is returned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [System.Web.Http.Authorize]
        public List<MedioPagoRecibo> GetMediosPagoEmpresa(int idEmpresa)
        {
            var reaVm = new List<MedioPagoRecibo>();
            try
            {
                var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info, "INICIO GetMediosPagoEmpresa. Empresa: " + u.NombreFantasiaEmpresa +
                    ", Usuario: " + u.Login);

                reaVm = MedioPagoRecibo.GetMediosPagoRecibo(idEmpresa);
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al obtener el tipo de documento del usuario logueado";
                Logger.Instance.Log(LogType.Error, msg, e);
            }
            return reaVm;
        }

        /// <summary>
        /// Stores a new payment method and returns the id assigned by Insert; the exception is
        /// logged and rethrown so PostRecibo stops before saving the receipt.
        /// </summary>
        private int InsertMedioPago(int idEmpresa, string nombre, string descripcion)
        {
            var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, "INICIO InsertMedioPago -- intenta insertar nomb: {" + nombre + "}, Empresa: {" + u.NombreFantasiaEmpresa + "}, Usuario: " + u.Login);
            var mp = new MedioPagoRecibo();
            mp.IdEmpresa = idEmpresa;
            mp.Nombre = nombre;
            mp.Descripcion = descripcion;

            try
            {
                mp.Insert();
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al insertar en la base de datos.";
                Logger.Instance.Log(LogType.Error, msg, e);
                throw;
            }

            return mp.Id;
        }
        #endregion

        #region Pendientes de pago

        /// <summary>
        /// Merges the client's pending account movements with pending emitted CFEs into one list
        /// sorted by date.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.VISUALIZARCFECOBRANZA, Features.VISUALIZARCOBRANZAEMITIDA })]
        public List<MovimientoCuentaCliente> GetPendientes(long id, DateTime fecha, string moneda)
        {
            var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, "INICIO GetPendientes -- Empresa: {" + u.NombreFantasiaEmpresa + "}, Login: {" + u.Login);

            List<MovimientoCuentaCliente> lista = null;
            List<CfeEmitido> listaCfe = null;
            // If the first query throws, the second is skipped; if only the second throws, the
            // movements already loaded are kept.
            try
            {
                lista = MovimientoCuentaCliente.GetMovimientosPendientesDePago(id, fecha, moneda);
                listaCfe = CfeEmitido.GetCfeEmitidosPendientesDePago(id, fecha, moneda);
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al obtener la lista de pendientes.";
                Logger.Instance.Log(LogType.Error, msg, e);
            }

            if (listaCfe != null)
            {
                foreach (var cfeEmitido in listaCfe)
                {
                    // Each pending CFE becomes a movement with Id 0 whose Descripcion packs id,
                    // type code, serie and number, e.g. id 42, type 7, serie A, number 1500 give
                    // "42_7 A 1500".
                    var mov = new MovimientoCuentaCliente
                    {
                        Id = 0,
                        MontoDebe = cfeEmitido.MontoTotalAPagar,
                        Moneda = cfeEmitido.TipoMoneda,
                        MontoSaldado = cfeEmitido.MontoSaldado,
                        Fecha = cfeEmitido.FechaComprobante,
                        Descripcion =
                            cfeEmitido.Id.ToString() + "_" + ((int)cfeEmitido.TipoCfe).ToString() + " " + cfeEmitido.Serie
                            + " " + cfeEmitido.Numero.ToString()
                    };

                    if (lista == null)
                        lista = new List<MovimientoCuentaCliente>();

                    lista.Add(mov);
                }
            }

            // Returns null when both lists are null, otherwise a new list ordered by Fecha.
            return lista?.OrderBy(x => x.Fecha).ToList();
        }

        #endregion

        #region Anulacion y Correccion

        /// <summary>
        /// Loads the receipt, checks its company and cancels it; any exception, including a failed
        /// check, becomes a 400 response with a generic message.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.ANULARCFECOBRANZA })]
        public HttpResponseMessage AnularRecibo(int id)
        {
            try
            {
                var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("INICIO AnularRecibo -- Cobranza: {0}, Usuario: {1}", id, u.Login));

                var mov = Recibo.Get(id);
                Utils.Autorizador.autorizarEmpresa(mov.IdEmpresa);
                mov.Anular();
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al anular el comprobante.";
                Logger.Instance.Log(LogType.Error, msg, e);
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, msg);
            }
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, "Anulado correctamente.");
        }

        /// <summary>
        /// Re-issues an electronic receipt as a correction through PostRecibo; it requires the
        /// receipt to have an emitted CFE and that CFE to have a cash register.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.ANULARCFECOBRANZA })]
        public string CorregirRecibo(int id)
        {
            try
            {
                var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("INICIO AnularRecibo -- Cobranza: {0}, Usuario: {1}", id, u.Login));

                var mov = Recibo.Get(id);
                if (mov.IdCfeCobranza == null)
                {
                    throw new System.ApplicationException("No existe el comprobante a corregir");
                }

                var cfeEmitido = CfeEmitido.Get(mov.IdCfeCobranza.Value);

                if (cfeEmitido.IdCaja == null)
                    throw new System.ApplicationException("El recibo no tiene asociado una caja");

                var caja = Caja.Get(cfeEmitido.IdCaja.Value);

                // The view model copies type, exchange rate, branch and terminal from the original
                // CFE and its cash register, so the correction is sent from the same terminal.
                var reaVm = new ReciboVM
                {
                    EsElectronico = true,
                    recibo = mov,
                    TipoCfeReciboElectronico = (int)cfeEmitido.TipoCfe,
                    TipoCambio = cfeEmitido.TipoCambio?.ToString().Replace(",", "."),
                    IdSucursal = caja.IdSucursal,
                    Terminal = caja.CodigoTerminal
                };

                // The date set here loses its time part in PostRecibo, so the correction is dated
                // today.
                mov.Fecha = DateTime.Now;
                mov.Descripcion = "Corrección de CFE Cobranza: " + cfeEmitido.Serie + "" + cfeEmitido.Numero.ToString();
                // PostRecibo catches its own exceptions and returns a string, so its message or
                // "OK" result is what the caller receives.
                var res = PostRecibo(reaVm, true);
                if (res != null)
                    return res;

            }
            catch (System.ApplicationException ae)
            {
                var msg = "Se produjo un error al corregir el registro.";
                Logger.Instance.Log(LogType.Error, msg, ae);
                return msg;
            }

            return null;
        }

        #endregion

        #region Modificar Cobrador

        /// <summary>
        /// Changes a receipt's collector; idCobrador may be null, and the company of the stored
        /// receipt is checked before the change.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.VISUALIZARCFECOBRANZA)]
        public HttpResponseMessage ModificarCobrador(int id, int? idCobrador)
        {
            try
            {
                var u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("INICIO ModificarCobrador -- Cobranza: {0}" +
                                                                "-- IdCobrador: {1} -- Usuario: {2}", id, idCobrador, u.Login));
                Utils.Autorizador.autorizarEmpresa(Recibo.Get(id).IdEmpresa);
                Recibo.ModificarCobrador(id, idCobrador);
            }
            catch (Exception e)
            {
                var msg = "Hubo un error al modificar el cobrador.";
                Logger.Instance.Log(LogType.Error, msg, e);
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, msg);
            }
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, "Modificado correctamente.");
        }

        #endregion

        #region Cobradores

        /// <summary>
        /// Obtiene lista de cobradores.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [HttpGet]
        public List<Cobrador> GetCobradores(int idEmpresa, bool? deshabilitados)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            Logger.Instance.Log(LogType.Info, string.Format("INICIO GetCobradores -- idEmpresa: {0} -- Usuario: {1}", idEmpresa, u.Login));
            Utils.Autorizador.autorizarEmpresa(idEmpresa);
            return Cobrador.GetByIdEmpresa(idEmpresa, deshabilitados);
        }

        /// <summary>
        /// Actualiza cobradores.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ANULARCFECOBRANZA)]
        [HttpPost]
        public bool UpdateCobradores(WrapperCobradores wrapper)
        {
            var resultado = true;
            Usuario u = (Usuario)HttpContext.Current.Session[Constantes.sesion_Usuario];
            // The cast assumes the session holds an int under Constantes.idEmpresa; a missing
            // entry throws here.
            int idEmp = (int)HttpContext.Current.Session[Constantes.idEmpresa];
            Logger.Instance.Log(LogType.Info, string.Format("INICIO UpdateCobradores. Usuario: {0} -- idEmpresa: {1}", u.Login, idEmp));
            if (wrapper.Cobradores != null)
            {
                try
                {
                    Cobrador.InsertUpdateCobradores(wrapper.Cobradores, idEmp);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogType.Error, ex.Message, ex);
                    resultado = false;
                }
            }
            return resultado;
        }

        #endregion

    }
}
