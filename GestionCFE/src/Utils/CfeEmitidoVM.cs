/*
 * Turns a CfeEmitido entity into a view model for display. The main constructor copies the
 * entity's fields and converts the totals to pesos when the currency is not UYU. It also works out
 * the pending amount and builds four HTML badge strings: observations, DGI state, receptor state
 * and payment platform state. The payment platform badge comes from
 * armarEstadoEtiquetaPlataformaPago, which picks one state in a fixed priority order and calls
 * armarMensajePlataformaPago for extra tooltip text. CodificarHtml encodes free text before it is
 * put into markup, and tipoDocReceptor turns a receptor document code into a label. The
 * parameterless constructor leaves every property at its default.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    public partial class CfeEmitidoVM
    {
        public long Id { get; set; }

        public CfeTypes TipoCfe { get; set; }

        /// <summary>
        /// Set by the main constructor to the trimmed Serie, a dash and Numero; for example, Serie
        /// "A " and Numero 15 give "A-15".
        /// </summary>
        public string SerieNumero { get; set; }

        public string Serie { get; set; }

        public int Numero { get; set; }

        /// <summary>
        /// Copied as is, and compared by calendar day against FechaFirma to decide the manual-date
        /// badge.
        /// </summary>
        public DateTime FechaComprobante { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue when the entity has no signing date, because it is only assigned
        /// when c.FechaFirma has a value.
        /// </summary>
        public DateTime FechaFirma { get; set; }

        public DateTime? FechaVencimiento { get; set; }

        /// <summary>
        /// Receives the same c.PuntoDeEmision value as PuntoDeEmision, so the two properties always
        /// match after the main constructor.
        /// </summary>
        public string PuntoEmision { get; set; }

        /// <summary>
        /// Concatenated badge spans in a fixed order: mobile billing, POS sale, annulled,
        /// third-party account, referenced, comments, manual date, then one span per company label.
        /// It is an empty string when none apply.
        /// </summary>
        public string ObservacionesHtml { get; set; }

        /// <summary>
        /// Badges for the DGI side, built from the rejected/observed/accepted flags first and then
        /// from the DGI envelope state; empty string when none apply.
        /// </summary>
        public string DGIHtml { get; set; }
        /// <summary>
        /// Receptor-side badges. They are only built when the entity has a receptor envelope id,
        /// otherwise this is an empty string.
        /// </summary>
        public string REHtml { get; set; }
        /// <summary>
        /// Never null after the main constructor. It holds at most one payment platform badge, or
        /// an empty string when there is no platform record or no state matches.
        /// </summary>
        public string PlataformaPagoHtml { get; set; }
        public string Adenda { get; set; }
        /// <summary>
        /// Copied from the entity; the ANULADO badge in ObservacionesHtml is driven by the same
        /// value.
        /// </summary>
        public bool Anulado { get; set; }
        public string DescripcionEstadoReceptor { get; set; }
        public string DescripcionEstadoDgi { get; set; }
        public string CanalDeEntrada { get; set; }
        public string EmisorCertificadoFirma { get; set; }
        /// <summary>
        /// Part of the condition that decides the ACEPTADO POR DGI badge: a true value here blocks
        /// it.
        /// </summary>
        public bool? EncoladoDgi { get; set; }
        public DateTime FechaAlta { get; set; }
        public int? IdCaja { get; set; }
        public int IdEmpresa { get; set; }
        public long? IdRequerimiento { get; set; }
        public long? IdSobreEmitidoDgi { get; set; }
        public long? IdSobreEmitidoReceptor { get; set; }
        public decimal? MontoEnUi { get; set; }
        public List<MotivoRechazoObsCfeEmitido> MotivosRechazo { get; set; }
        public List<MotivoRechazoObsCfeEmitido> MotivosRechazoReceptor { get; set; }
        public List<MovimientoCuentaCliente> MovimientosRelacionados { get; set; }

        public bool? ObservadoPorDgi { get; set; }

        public string PuntoDeEmision { get; set; }

        public bool? RechazadoPorDgi { get; set; }

        public bool? RechazadoPorReceptor { get; set; }

        public string SerialCertificadoFirma { get; set; }

        public decimal? TopeUi { get; set; }

        public string UrlPublicacion { get; set; }

        public string Uuid { get; set; }

        public decimal? ValorUi { get; set; }

        public string Xml { get; set; }

        public int? CodigoCasaDgi { get; set; }

        public FormaPago? FormaPago { get; set; }

        public decimal? IvaTasaBasica { get; set; }


        public decimal? IvaTasaMinima { get; set; }


        public decimal? MontoExportacionYAsimilados { get; set; }


        public decimal? MontoImpuestoPercibido { get; set; }


        public decimal? MontoIvaEnSuspenso { get; set; }


        public decimal? MontoNetoIvaOtraTasa { get; set; }

        public decimal? MontoNetoIvaTasaBasica { get; set; }


        public decimal? MontoNetoIvaTasaMinima { get; set; }


        public decimal? MontoNoFacturable { get; set; }


        public decimal? MontoNoGravado { get; set; }


        public decimal? MontoTotal { get; set; }


        public decimal? MontoTotalAPagar { get; set; }


        public decimal? TipoCambio { get; set; }

        public decimal? TipoCambioFiscal { get; set; }
        public decimal? TipoCambioFiscalNuevo { get; set; }

        public string TipoMoneda { get; set; }


        public decimal? TotalIvaOtraTasa { get; set; }


        public decimal? TotalIvaTasaBasica { get; set; }


        public decimal? TotalIvaTasaMinima { get; set; }


        public decimal? TotalMontoRetenido { get; set; }

        public decimal? TotalCreditosFiscales { get; set; }

        //PESOS/////////////////////////////////////////

        public decimal? MontoTotalPesos { get; set; }


        /// <summary>
        /// The *Pesos amounts are assigned only when TipoMoneda is not "UYU". For UYU documents
        /// they keep their default null, and the plain amounts are the only ones set.
        /// </summary>
        public decimal? MontoTotalAPagarPesos { get; set; }

        public decimal? TotalIvaTasaBasicaPesos { get; set; }

        public decimal? TotalIvaOtraTasaPesos { get; set; }

        public decimal? TotalIvaTasaMinimaPesos { get; set; }


        public decimal? TotalMontoRetenidoPesos { get; set; }

        public decimal? TotalCreditosFiscalesPesos { get; set; }

        public decimal? MontoExportacionYAsimiladosPesos { get; set; }


        public decimal? MontoImpuestoPercibidoPesos { get; set; }


        public decimal? MontoIvaEnSuspensoPesos { get; set; }

        public decimal? MontoNetoIvaOtraTasaPesos { get; set; }


        public decimal? MontoNetoIvaTasaBasicaPesos { get; set; }


        public decimal? MontoNetoIvaTasaMinimaPesos { get; set; }


        public decimal? MontoNoFacturablePesos { get; set; }

        public decimal? MontoNoGravadoPesos { get; set; }
        /// <summary>
        /// Not assigned by either constructor, so it stays null unless a caller sets it.
        /// </summary>
        public List<BitacoraCfeEmitido> Bitacora { get; set; }

        public CfeEmitidoReceptor Receptor { get; set; }

        /// <summary>
        /// Holds the document type label, a colon and the number, or an empty string when the
        /// receptor, its number or its type code is missing.
        /// </summary>
        public string DocRecep { get; set; }

        public bool RepImpresaEstandar { get; set; }

        public bool RepImpresaEstandarRollo { get; set; }

        /// <summary>
        /// Set to false when the entity's nullable value is null.
        /// </summary>
        public bool TotalmenteSaldado { get; set; }

        /// <summary>
        /// After the main constructor this is never null and never negative. It is forced to 0 when
        /// the entity is marked as a collection (Cobranza true).
        /// </summary>
        public decimal? MontoPendiente { get; set; }

        /// <summary>
        /// Taken from the entity when it has text; otherwise built from TipoMoneda and
        /// MontoPendiente formatted for es-UY.
        /// </summary>
        public string DescripcionMontoPendiente { get; set; }

        public bool EsAnteriorInicializacion { get; set; }

        public decimal? SaldoACuentaCliente { get; set; }

        /// <summary>
        /// Copied from the entity's payment platform record through a null-conditional access, so
        /// it is null when there is no record.
        /// </summary>
        public EstadoPlataformaPago? EstadoPFE { get; set; }

        /// <summary>
        /// Same source as EstadoPFE but reads the record's EstadoSistarbanc value.
        /// </summary>
        public EstadoPlataformaPago? EstadoSisterbanc { get; set; }

        public bool? Cobranza { get; set; }

        /// <summary>
        /// Filled from the entity's PagoTerceros flag, the same flag that adds the CUENTA TERCEROS
        /// badge.
        /// </summary>
        public bool? CuentaTerceros { get; set; }

        public bool? EsFacturacionMovil { get; set; }

        /// <summary>
        /// Copied from the entity; the VENTA POS badge uses the same flag.
        /// </summary>
        public bool PagadoConPOS { get; set; }
        public int? CantidadVersiones { get; set; }

        public int? ModalidadVenta { get; set; }
        /// <summary>
        /// Comes from the constructor argument, not from the entity.
        /// </summary>
        public bool? EsVersionado { get; set; }

        #region    Constructor

        /// <summary>
        /// Leaves every property at its default: null strings and lists, zero ids and
        /// DateTime.MinValue dates.
        /// </summary>
        public CfeEmitidoVM()
        {

        }

        /// <summary>
        /// Requires a non-null entity whose Serie is non-null, because it is dereferenced at once
        /// and trimmed for SerieNumero. When etiquetasEmpresa is null, no label spans are produced.
        /// EsVersionado is stored as given.
        /// </summary>
        public CfeEmitidoVM(CfeEmitido c, List<EtiquetaCfeEmitido> etiquetasEmpresa = null, bool cargarMensajes = true, bool EsVersionado = false)
        {
            // The three HTML buffers are only appended to and are assigned to their properties
            // near the end. The order of the if blocks below is therefore the order in which
            // badges appear.
            string observacionesHtml = "", dgiHTML = "", reHTML = "";
            DateTime fecha;

            // Comparing a bool? with == true treats null as false. When the flag is not true, the
            // EsFacturacionMovil property keeps its null default.
            if (c.EsFacturacionMovil == true)
            {
                EsFacturacionMovil = true;
                observacionesHtml += "<div id='marcaCfeFacturacionMovil_" + c.Id.ToString() + "'><span class='label label-success' style='font-size:12px; margin-right:3px;'>E-TICKET FACTURACIÓN MÓVIL</span></div>";
            }

            // Plain bool, so no null handling is needed. The span reuses the same id prefix as the
            // mobile billing badge.
            if (c.PagadoConPOS)
                observacionesHtml += "<div id='marcaCfeFacturacionMovil_" + c.Id.ToString() + "'><span class='label' style='background-color: #7f4c50; font-size:12px; margin-right:3px;'>VENTA POS</span></div>";

            if (c.Anulado)
                observacionesHtml += "<span title='El CFE ha sido anulado' class='label label-danger' style='font-size:12px; margin-right:3px;'>ANULADO</span>";

            // Added when the DGI rejection flag is true; this comes before the state-based DGI
            // badges further down.
            if (c.RechazadoPorDgi == true)
                dgiHTML += "<div id='Detalle_CFE_DGI_" + c.Id.ToString() + "'><span class='label label-danger' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>RECHAZADO POR DGI</span>";

            // The observed badge is added independently of the rejection badge, so both can appear
            // together.
            if (c.ObservadoPorDgi == true)
                dgiHTML += "<span class='label label-warning' title='CFE Observado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>OBSERVADO POR DGI</span>";

            // The accepted badge needs a DGI envelope id, and none of the rejected, observed or
            // queued flags may be true; null counts as not set. For example, envelope id 5 with
            // RechazadoPorDgi null, ObservadoPorDgi false and EncoladoDgi null gives ACEPTADO POR
            // DGI.
            if (c.IdSobreEmitidoDgi.HasValue
               && (c.RechazadoPorDgi == false || c.RechazadoPorDgi == null)
               && (c.ObservadoPorDgi == false || c.ObservadoPorDgi == null)
               && (c.EncoladoDgi == false || c.EncoladoDgi == null)
            )
                dgiHTML += "<span class='label label-info' title='CFE Aceptado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>ACEPTADO POR DGI</span></div>";

            if (c.PagoTerceros == true)
                observacionesHtml += "<span class='label' title='CFE de Cuenta de Terceros' style='background-color: #e67e22; font-size:12px; margin-right:3px;'>CUENTA TERCEROS</span>";

            // The state holds one enum value and each check compares against a different member,
            // so at most one of these badges is added. These checks do not look at the flags used
            // above.
            if (c.EstadoSobreDgi.HasValue)
            {
                // Both waiting-to-send and waiting-for-reply states share the single ENCOLADO
                // badge.
                if (c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.EnEsperaDeEnvio) || c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.EsperandoRespuesta))
                    dgiHTML += "<span class='label label-sobre label-default' title='CFE Encolado en DGI' style='font-size:12px; margin-right:3px;display: inline-block; margin-top: 4px !important;'>ENCOLADO</span></div>";

                if (c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.Error))
                    dgiHTML += "<span class='label label-danger' title='Error de envio del CFE a DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>ERROR DE ENVÍO</span>";

                if (c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.DesconocidoEnDGI))
                    dgiHTML += "<span class='label label-danger' title='El CFE no se encuentra en DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>DESCONOCIDO POR DGI</span>";

                if (c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.Rechazado))
                    dgiHTML += "<span class='label' title='El CFE fue rechazado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important; background-color:#9f4c19; '>RECHAZADO POR DGI<</span>";

                if (c.EstadoSobreDgi.Value.Equals(EstadoSobreEmitido.DescartadoCfesAnuladosPorDgi))
                    dgiHTML += "<span class='label' title='El CFE fue anulado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important; background-color:#000000; '>ANULADO POR DGI</span>";
            }

            ///receptor
            if (c.IdSobreEmitidoReceptor.HasValue)
            {
                // A rejection by the receptor takes precedence: the else branch is skipped, so
                // none of the state-based receptor badges are added.
                if (c.RechazadoPorReceptor == true)
                    reHTML += "<div id='Detalle_CFE_DGI_" + c.Id.ToString() + "'><span class='label label-danger' title='El CFE ha sido rechazado por el receptor' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>RECHAZADO POR RECEPTOR</span></div>";
                else if (c.EstadoSobreReceptor.HasValue)
                {
                    // Three waiting states, including waiting for the DGI envelope, share one
                    // queued-for-receptor badge.
                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.EnEsperaPorSobreDgi) || c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.EnEsperaDeEnvio) || c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.EsperandoRespuesta))
                        reHTML += "<span class='label label-default' title='El CFE ha sido encolado para ser enviado al correo del receptor' style='font-size:12px; margin-right:3px; margin-top: 4px !important; display: inline-block;'>ENCOLADO PARA ENVÍO A RECEPTOR</span>";

                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.Error))
                        reHTML += "<span class='label label-warning' title='El CFE fue procesado por receptor, pero hubo un error en el envio de la respuesta a DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>ERROR DE ENVÍO A DGI</span>";

                    // On the receptor side, DesconocidoEnDGI is shown as observed by the receptor.
                    // In the DGI block above, the same state shows DESCONOCIDO POR DGI.
                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.DesconocidoEnDGI))
                        reHTML += "<span class='label label-warning' title='El CFE fue observado por el receptor' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>OBSERVADO POR RECEPTOR</span>";

                    // Acceptance by the receptor is shown only for the
                    // AceptadoSegundaRespuestaRecibida state.
                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida))
                        reHTML += "<span class='label label-info' title='El CFE ha sido aceptado por el receptor' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important;'>ACEPTADO POR RECEPTOR</span>";

                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.Rechazado))
                        reHTML += "<span class='label' title='El CFE fue rechazado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important; background-color:#9f4c19; '>RECHAZADO POR DGI<</span>";

                    if (c.EstadoSobreReceptor.Value.Equals(EstadoSobreEmitido.DescartadoCfesAnuladosPorDgi))
                        reHTML += "<span class='label' title='El CFE fue anulado por DGI' style='font-size:12px; margin-right:3px; display: inline-block; margin-top: 4px !important; background-color:#000000; '>ANULADO POR DGI</span>";
                }
            }

            // The badge is clickable and passes the CFE id to the page function
            // verMovimientosRelacionados.
            if (c.TieneMovsRelacionados == true)
            {
                observacionesHtml += "<span title='Este Cfe tiene facturas relacionadas' class='label label-warning' style='cursor:pointer;font-size:12px; margin-right:3px;'" +
                    " onclick='verMovimientosRelacionados(" + c.Id.ToString() + ")'>REFERENCIADO</span>";
            }

            // GetValueOrDefault turns a null flag into false, so no comments badge is added.
            if (c.TieneComentarios.GetValueOrDefault())
            {
                // Serie is used untrimmed here, unlike SerieNumero. The COPIAR link is added only
                // when Autorizador.autorizarRol(1) returns false; otherwise serieNumeroA is empty
                // and the wrapper holds just the COMENTARIOS badge.
                string serieNumero = c.Serie + "-" + c.Numero.ToString(),
                    cfeTipo = c.TipoCfe.ToString(),
                    serieNumeroA = !Autorizador.autorizarRol(1)
                        ? "<span class='copiarNumero' id='copiarNumero_" + c.Id.ToString() + "' onclick='copyStringToClipboard(this,true,\"" + cfeTipo + "\",\"" + serieNumero + "\")'>COPIAR</span>"
                        : "";
                // The outer span's id carries the CFE id, so each row's comment badge has its own
                // element.
                observacionesHtml +=
                    "<span id='ComentarioCFE_" + c.Id.ToString() +
                    "'>" + serieNumeroA +
                   "<span title='Este CFE tiene comentarios sin leer'" +
                   " class='label label-warning Comentario' style='cursor:pointer;font-size:12px; margin-right:3px;'>" +
                   "COMENTARIOS</span>" +
                   "</span>";
            }

            // Initialised to an empty string first, so the property is never null even without a
            // payment platform record.
            PlataformaPagoHtml = "";
            // armarEstadoEtiquetaPlataformaPago reads the record's members directly, so it is only
            // called with a non-null record.
            if ((c.EstadoPlataformaPago != null))
            {
                PlataformaPagoHtml = armarEstadoEtiquetaPlataformaPago(c.EstadoPlataformaPago);
            }

            // A null saldado flag is stored as false.
            if (c.TotalmenteSaldado.HasValue)
            {
                this.TotalmenteSaldado = c.TotalmenteSaldado.Value;
            }
            else
            {
                this.TotalmenteSaldado = false;
            }

            // When there is no signing date, neither FechaFirma nor the manual-date badge is set.
            if (c.FechaFirma.HasValue)
            {
                this.FechaFirma = c.FechaFirma.Value;

                fecha = c.FechaFirma.Value;
                // Only year, month and day are compared, so a signing time later on the same day
                // adds nothing. A comprobante dated day 3 and signed on day 4 adds the FECHA
                // COMPROBANTE MANUAL badge.
                if (fecha.Year != c.FechaComprobante.Year || fecha.Month != c.FechaComprobante.Month || fecha.Day != c.FechaComprobante.Day)
                    observacionesHtml += "<span id='marcaFhComprobante' class='label label-default' title='Fecha facturación distinta a fecha certificada' style='font-size:12px; margin-right:3px; display: inline-block; margin-top:4px !important;' >FECHA COMPROBANTE MANUAL</span>";
            }

            // Every company label is rendered. Labels attached to this CFE are visible, and the
            // rest carry display: none, so the page has an element for each label.
            if (etiquetasEmpresa != null)
            {
                var etiquetasCfe = c.Etiquetas;
                foreach (var etiqueta in etiquetasEmpresa)
                {
                    // A null Etiquetas collection on the entity makes every company label hidden
                    // instead of failing.
                    if (etiquetasCfe != null && etiquetasCfe.Contains(etiqueta.Id))
                    {
                        // Name, style and acronym are HTML-encoded before being put into
                        // attributes and content. Acronimo is upper-cased before encoding, so it
                        // must be non-null. The id joins the label id and the CFE id directly;
                        // label 7 on CFE 42 gives "etiqueta_742".
                        observacionesHtml += "<span title='" + CodificarHtml(etiqueta.Nombre) + "' id='etiqueta_" + etiqueta.Id.ToString() + c.Id.ToString() + "' class='label' style='font-size:12px; margin-right:3px; "
                                        + CodificarHtml(etiqueta.Estilo) + "'>" + CodificarHtml(etiqueta.Acronimo.ToUpper()) + "</span>";
                    }
                    else
                    {
                        // Same markup as the visible case apart from the added display: none in
                        // the style.
                        observacionesHtml += "<span title='" + CodificarHtml(etiqueta.Nombre) + "' id='etiqueta_" + etiqueta.Id.ToString() + c.Id.ToString() + "' class='label' style='font-size:12px; margin-right:3px; display: none; "
                                        + CodificarHtml(etiqueta.Estilo) + "'>" + CodificarHtml(etiqueta.Acronimo.ToUpper()) + "</span>";
                    }
                }
            }

            // Null-conditional access leaves both platform states null when the entity has no
            // payment platform record.
            EstadoPFE = c.EstadoPlataformaPago?.EstadoPfe;
            EstadoSisterbanc = c.EstadoPlataformaPago?.EstadoSistarbanc;
            Receptor = c.Receptor;

            // All three of receptor, number and type code must be non-null. An unknown type code
            // still yields text, with an empty label before the colon; for example, code 9 with
            // number 123 gives ": 123".
            DocRecep = c.Receptor != null && c.Receptor.DocRecep != null && c.Receptor.TipoDocRecep != null ? tipoDocReceptor(c.Receptor.TipoDocRecep) + ": " + c.Receptor.DocRecep : "";
            TipoCfe = c.TipoCfe;
            Serie = c.Serie;
            Numero = c.Numero;
            // String.Format with Trim() throws if Serie is null; spaces around Serie are removed
            // only here, not in Serie itself.
            SerieNumero = String.Format("{0}-{1}", c.Serie.Trim(), c.Numero);
            FechaComprobante = c.FechaComprobante;
            FechaVencimiento = c.FechaVencimiento;
            PuntoEmision = c.PuntoDeEmision;
            // The badge buffers are final at this point; nothing below appends to them.
            ObservacionesHtml = observacionesHtml;
            DGIHtml = dgiHTML;
            REHtml = reHTML;
            Id = c.Id;
            Adenda = c.Adenda;
            Anulado = c.Anulado;
            CanalDeEntrada = c.CanalDeEntrada;
            DescripcionEstadoReceptor = c.DescripcionEstadoReceptor;
            DescripcionEstadoDgi = c.DescripcionEstadoDgi;
            EmisorCertificadoFirma = c.EmisorCertificadoFirma;
            EncoladoDgi = c.EncoladoDgi;
            FechaAlta = c.FechaAlta;
            IdCaja = c.IdCaja;
            IdEmpresa = c.IdEmpresa;
            IdRequerimiento = c.IdRequerimiento;
            IdSobreEmitidoDgi = c.IdSobreEmitidoDgi;
            IdSobreEmitidoReceptor = c.IdSobreEmitidoReceptor;
            MontoEnUi = c.MontoEnUi;
            MotivosRechazo = c.MotivosRechazo;
            MotivosRechazoReceptor = c.MotivosRechazoReceptor;
            ObservadoPorDgi = c.ObservadoPorDgi;
            PuntoDeEmision = c.PuntoDeEmision;
            RechazadoPorDgi = c.RechazadoPorDgi;
            RechazadoPorReceptor = c.RechazadoPorReceptor;
            SerialCertificadoFirma = c.SerialCertificadoFirma;
            TopeUi = c.TopeUi;
            UrlPublicacion = c.UrlPublicacion;
            Uuid = c.Uuid;
            ValorUi = c.ValorUi;
            Xml = c.Xml;
            CodigoCasaDgi = c.CodigoCasaDgi;
            FormaPago = c.FormaPago;
            IvaTasaBasica = c.IvaTasaBasica;
            IvaTasaMinima = c.IvaTasaMinima;
            MontoExportacionYAsimilados = c.MontoExportacionYAsimilados;
            MontoImpuestoPercibido = c.MontoImpuestoPercibido;
            MontoIvaEnSuspenso = c.MontoIvaEnSuspenso;
            MontoNetoIvaOtraTasa = c.MontoNetoIvaOtraTasa;
            MontoNetoIvaTasaBasica = c.MontoNetoIvaTasaBasica;
            MontoNetoIvaTasaMinima = c.MontoNetoIvaTasaMinima;
            MontoNoFacturable = c.MontoNoFacturable;
            MontoNoGravado = c.MontoNoGravado;
            MontoTotal = c.MontoTotal;
            MontoTotalAPagar = c.MontoTotalAPagar;
            TipoCambio = c.TipoCambio;
            TipoMoneda = c.TipoMoneda;
            TotalIvaOtraTasa = c.TotalIvaOtraTasa;
            TotalIvaTasaBasica = c.TotalIvaTasaBasica;
            TotalIvaTasaMinima = c.TotalIvaTasaMinima;
            TotalMontoRetenido = c.TotalMontoRetenido;


            TotalCreditosFiscales = c.TotalCreditosFiscales;

            // Any currency other than "UYU", including a null TipoMoneda, is converted. Nullable
            // multiplication gives null when either the amount or TipoCambio is null. For example,
            // MontoTotal 100 with TipoCambio 40 gives MontoTotalPesos 4000, while a null
            // TipoCambio leaves every *Pesos value null.
            if (c.TipoMoneda != "UYU")
            {
                //convierto los montos de cada totual a pesos
                MontoExportacionYAsimiladosPesos =
                 c.MontoExportacionYAsimilados * c.TipoCambio;

                MontoImpuestoPercibidoPesos =
                 c.MontoImpuestoPercibido * c.TipoCambio;

                MontoIvaEnSuspensoPesos =
                 c.MontoIvaEnSuspenso * c.TipoCambio;

                MontoNetoIvaOtraTasaPesos =
                 c.MontoNetoIvaOtraTasa * c.TipoCambio;

                MontoNetoIvaTasaBasicaPesos =
                 c.MontoNetoIvaTasaBasica * c.TipoCambio;

                MontoNetoIvaTasaMinimaPesos =
                 c.MontoNetoIvaTasaMinima * c.TipoCambio;

                MontoNoFacturablePesos =
                 c.MontoNoFacturable * c.TipoCambio;

                MontoNoGravadoPesos =
                 c.MontoNoGravado * c.TipoCambio;

                // TipoCambio, not TipoCambioFiscal, is the rate used for every conversion here.
                MontoTotalPesos =
               c.MontoTotal * c.TipoCambio;

                MontoTotalAPagarPesos =
               c.MontoTotalAPagar * c.TipoCambio;

                TotalIvaOtraTasaPesos =
               c.TotalIvaOtraTasa * c.TipoCambio;

                TotalIvaTasaBasicaPesos =
               c.TotalIvaTasaBasica * c.TipoCambio;

                TotalIvaTasaMinimaPesos =
                c.TotalIvaTasaMinima * c.TipoCambio;

                TotalMontoRetenidoPesos =
                c.TotalMontoRetenido * c.TipoCambio;

                TotalCreditosFiscalesPesos =
                c.TotalCreditosFiscales * c.TipoCambio;
            }

            EsAnteriorInicializacion = c.EsAnteriorInicializacion;
            SaldoACuentaCliente = c.SaldoACuentaCliente;
            DescripcionMontoPendiente = c.DescripcionMontoPendiente;
            CuentaTerceros = c.PagoTerceros;
            PagadoConPOS = c.PagadoConPOS;
            CantidadVersiones = c.CantidadVersiones;
            // The this. prefix is needed because the parameter has the same name as the property;
            // without it the parameter would be assigned to itself.
            this.EsVersionado = EsVersionado;

            // Null totals count as 0. MontoTotalAPagar 1000 with MontoSaldado 250 gives 750, and
            // with MontoSaldado 1200 it gives -200, which the next check clamps to 0.
            MontoPendiente = c.MontoTotalAPagar.GetValueOrDefault() - c.MontoSaldado.GetValueOrDefault();
            // A negative balance or a collection document (Cobranza true) is shown as nothing
            // pending.
            if ((MontoPendiente.GetValueOrDefault() < 0 || (c.Cobranza.HasValue && c.Cobranza.Value)))
            {
                MontoPendiente = 0;
            }

            // Only filled when the entity supplied no description. MontoPendiente.Value is safe
            // here because the line above always assigns a non-null decimal.
            if (string.IsNullOrEmpty(DescripcionMontoPendiente))
            {
                // The N2 format with es-UY culture gives two decimals with local separators; for
                // example, 1234.5 in UYU becomes "UYU: 1.234,50".
                DescripcionMontoPendiente =
                    c.TipoMoneda + ": " + MontoPendiente.Value.ToString("N2", System.Globalization.CultureInfo.CreateSpecificCulture("es-UY"));
            }

            Cobranza = c.Cobranza;

            // Both fiscal exchange rates are copied as is and take no part in the peso conversion
            // above.
            TipoCambioFiscal = c.TipoCambioFiscal;
            TipoCambioFiscalNuevo = c.TipoCambioFiscalNuevo;
            ModalidadVenta = c.ModalidadDeVenta;
        }

        #endregion 


        /// <summary>
        /// Returns at most one badge, testing in a fixed order: paid (Pfe, then Sistarbanc), error,
        /// in transit, delayed, not identified, then pending send. The first match returns, so Pfe
        /// Error together with Sistarbanc AplicadaPago yields the paid badge. Returns an empty
        /// string when nothing matches.
        /// </summary>
        private string armarEstadoEtiquetaPlataformaPago(PlataformaPago pp)
        {
            string marcaFecha;

            // AplicadaPago and AplicadaPagoDemorado both count as paid. The HasValue check runs
            // before the enum comparison.
            if (pp.EstadoPfe.HasValue && (pp.EstadoPfe.Equals(EstadoPlataformaPago.AplicadaPago) || pp.EstadoPfe.Equals(EstadoPlataformaPago.AplicadaPagoDemorado)))
            {
                if (pp.FechaPagoPfe.HasValue)
                {
                    // The payment date uses a day/month/year format with a 24-hour time. A missing
                    // date falls back to a sentence saying it is unknown.
                    marcaFecha = "El pago fue recibido el : " + pp.FechaPagoPfe.Value.ToString("dd/MM/yyyy HH:mm") + "\r\n";
                }
                else
                {
                    marcaFecha = "La fecha de pago es desconocida, posiblemente el trámite se procesó en ventanilla";
                }

                // The tooltip adds armarMensajePlataformaPago(pp, false), which describes the
                // Sistarbanc state. The badge tooltip therefore also carries the other platform's
                // status.
                return " <div id='marcaCfePP_" + "' data-toggle='tooltip'> <span class='label label-success' title=' " + marcaFecha + armarMensajePlataformaPago(pp, false) + "' style='font-size:12px; margin-right:3px; display: inline-block; margin-top:4px !important;'>PAGO RECIBIDO POR PFE</span></div>";
            }

            // Reached only when Pfe is not in a paid state. The badge text is the same as in the
            // Pfe case, and the tooltip appends the Pfe state through the true flag.
            if (pp.EstadoSistarbanc.HasValue && (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.AplicadaPago) || pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.AplicadaPagoDemorado)))
            {
                if (pp.FechaPagoSistarbanc.HasValue)
                {
                    marcaFecha = "El pago fue recibido el : " + pp.FechaPagoSistarbanc.Value.ToString("dd/MM/yyyy HH:mm") + "\r\n";
                }
                else
                {
                    marcaFecha = "La fecha de pago es desconocida, posiblemente el trámite se procesó en ventanilla";
                }

                return " <div id='marcaCfePP_" + "' data-toggle='tooltip'> <span class='label label-success' title=' " + marcaFecha + armarMensajePlataformaPago(pp, true) + "' style='font-size:12px; margin-right:3px; display: inline-block; margin-top:4px !important;'>PAGO RECIBIDO POR PFE</span></div>";
            }

            // The error code and message are HTML-encoded before being put into the title
            // attribute. Double quotes in the message are replaced first, and a null message stays
            // null through the ?. operator.
            if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.Error))
            {
                return "<div id='marcaCfePP_" + "'><span title=' Error de Identificacion (" + CodificarHtml(pp.CodigoErrorEnvioPfe) + ") " + ""
                                                                    + CodificarHtml(pp.MensajeErrorEnvioPfe?.Replace("\"", "´")) + " " + armarMensajePlataformaPago(pp, false)
                                                                    + "' class='label label-danger' " + "style='font-size:12px; margin-right:3px; "
                                                                    + "margin-top:4px !important; display:inline-block' >"
                                                                    + "REINTENTAR CON NPS</span></div>";
            }

            // Same structure as the Pfe error badge but reads the Sistarbanc code and message.
            // This span has no margin-top rule.
            if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.Error))
            {
                return "<div id='marcaCfePP_" + "'><span title='Error de Identificacion (" + CodificarHtml(pp.CodigoErrorEnvioSistarbanc) + ") " + ""
                                                                    + CodificarHtml(pp.MensajeErrorEnvioSistarbanc?.Replace("\"", "´")) + " " + armarMensajePlataformaPago(pp, true)
                                                                    + "' class='label label-danger' " + "style='font-size:12px; margin-right:3px; "
                                                                    + "display:inline-block'>REINTENTAR CON SisterBanC</span></div>";
            }

            // The first tooltip text depends on whether Sistarbanc also reports PagoEnViaje; the
            // tooltip then appends the Sistarbanc state.
            if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.PagoEnViaje))
            {
                string estReporte;
                // Picks one of two fixed texts for the start of the tooltip, depending on whether
                // both platforms are in transit.
                if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.PagoEnViaje))
                {
                    estReporte = "No se realizar?n accciones automaticas";
                }
                else
                {

                    estReporte = "Se reintentar? el envio del pago";

                }

                return "<div id='marcaCfePPP_" + "'><span title='"
                                  + estReporte + " "
                                  + armarMensajePlataformaPago(pp, false)
                                  + "' class='label label-warning' style='font-size:12px; margin-right:3px; margin-top:4px !important; display: inline-block;'>PAGO EN VIAJE</span></div>";
            }
            else if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.PagoEnViaje))
            {
                string estReporte;
                if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.PagoEnViaje))
                {
                    estReporte = "No se realizar?n accciones automaticas";
                }
                else
                {

                    estReporte = "Se reintentar? el envio del pago";

                }

                return "<div id='marcaCfePPP_" + "'><span title='"
                                  + estReporte + " "
                                  + armarMensajePlataformaPago(pp, true)
                                  + "' class='label label-warning' style='font-size:12px; margin-right:3px; margin-top:4px !important; display: inline-block;'>PAGO EN VIAJE</span></div>";
            }

            // A delayed payment on Pfe is checked before a delayed one on Sistarbanc, so only one
            // PAGO DEMORADO badge is built.
            if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.PagoDemorado))
            {
                return "<div id='marcaCfePPP_" + "'><span title='"
                                                    + "El pago fue realizado con exito pero la plataforma indentificacion demora en comunicarlo T?nez por favor comuniquese con soporte@proveedor.example "
                                                    + armarMensajePlataformaPago(pp, false)
                                                    + "' class='label label-warning' " + "style='font-size:12px; margin-right:3px; margin-top:4px !important; display: inline-block;'>PAGO DEMORADO</span></div>";
            }
            else if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.PagoDemorado))
            {
                return "<div id='marcaCfePPP_" + "'><span title='"
                                               + "El pago fue realizado con exito pero la plataforma indentificacion demora en comunicarlo T?nez por favor comuniquese con soporte@proveedor.example "
                                               + armarMensajePlataformaPago(pp, true)
                                               + "' class='label label-warning' style='font-size:12px; margin-right:3px; margin-top:4px !important; display: inline-block;'>PAGO DEMORADO</span></div>";
            }

            // The tooltip lists possible causes separated by <br> tags and ends with the
            // Sistarbanc state text.
            if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.NoIdentificado))
            {
                return "<div id='marcaCfePPN_" + "'><span title='No se ha identificado el pago por Identificacion. Los posibles motivos pueden ser: "
                                                                    + "<br>-El CFE fue creado con un monto superior al tope de 5.000 UI."
                                                                    + "<br>-Plazo maximo de vigencia de la red de cobranzas expirado. Pagado fuera del horario de atención establecido"
                                                                    + "<br>-El comercio no tiene habilitado medios de cobro digitales" + "<br>"
                                                                    + "<br>" + armarMensajePlataformaPago(pp, false) + "'"
                                                                    + " class='label label-warning' style='font-size:12px; margin-right:3px; "
                                                                    + "margin-top:4px !important; display: inline-block;'>NO IDENTIFICADO</span></div>";
            }
            else if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.NoIdentificado))
            {
                // The list of causes differs from the Pfe version and has one extra line; the
                // tooltip ends with the Pfe state text.
                return "<div id='marcaCfePPN_" + "'><span title='No se ha identificado el pago por Sisterbanc. Los posibles motivos pueden ser: "
                                                                    + "-El CFE fue creado con un monto superior al tope de 5.000 UI."
                                                                    + "<br>-Falta de agregar el porcentaje de ITBIS en la factura"
                                                                    + "<br>-Plazo maximo de vigencia de la red de cobranzas expirado. Pagado fuera del horario de atención establecido"
                                                                    + "<br>-El comercio no tiene habilitado medios de cobro digitales" + "<br>"
                                                                    + "<br>" + armarMensajePlataformaPago(pp, true) + "'"
                                                                    + " class='label label-warning' style='font-size:12px; margin-right:3px; "
                                                                    + "margin-top:4px !important; display: inline-block;'>NO IDENTIFICADO</span></div>";
            }

            // This badge uses label-info, unlike the warning and danger labels used for the
            // earlier states.
            if (pp.EstadoPfe.HasValue && pp.EstadoPfe.Equals(EstadoPlataformaPago.VtaEnvPendiente))
            {
                return " <div id='marcaCfePPN_" + "'><span class='label label-info' title='Se ha realizado la venta pero no se ha enviado a la plataforma Identificacion porque "
                                                                    + "el servidor del e-ticket no se pudo contactar. Una vez restablecida la comunicación, el sistema reintentará el envío." + "<br>"
                                                                    + "<br>" + armarMensajePlataformaPago(pp, false) + "' style='font-size:12px; margin-right:3px; "
                                                                    + "margin-top:4px !important; display: inline-block;' >PENDIENTE DE ENVÍO A PFE</span></div>";
            }
            else if (pp.EstadoSistarbanc.HasValue && pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.VtaEnvPendiente))
            {
                return " <div id='marcaCfePPN_" + "'><span class='label label-info' title='Se ha realizado la venta pero no se ha enviado a la plataforma Sisterbanc porque "
                                                                    + "el servidor del e-ticket no se pudo contactar. Una vez restablecida la comunicación, el sistema reintentará el envío." + "<br>"
                                                                    + "<br>" + armarMensajePlataformaPago(pp, true) + "' style='font-size:12px; margin-right:3px; "
                                                                    + "margin-top:4px !important; display: inline-block;' >PENDIENTE DE ENVÍO A SisterBanC</span></div>";
            }

            // None of the handled states are present on either platform, for example when both
            // states are null.
            return "";
        }

        /// <summary>
        /// Builds one tooltip line that always starts with &lt;br&gt;. When EsSISTERBANC is true it
        /// reads the Pfe state, date and error fields; when false it reads the Sistarbanc ones. It
        /// returns an empty string when that state is null or is not one of the six handled values.
        /// </summary>
        private string armarMensajePlataformaPago(PlataformaPago pp, bool EsSISTERBANC)
        {
            if (EsSISTERBANC)
            {

                if (pp.EstadoPfe.HasValue)
                {

                    // The two paid states are handled together, as in the badge builder.
                    if (pp.EstadoPfe.Equals(EstadoPlataformaPago.AplicadaPago) || pp.EstadoPfe.Equals(EstadoPlataformaPago.AplicadaPagoDemorado))
                    {
                        if (pp.FechaPagoPfe.HasValue)
                        {


                            return "<br>" + "El pago fue recibido el: " + pp.FechaPagoPfe.Value.ToString("dd/MM/yyyy HH:mm") + "\r\n";

                        }
                        else
                        {
                            return "<br>" + "La fecha de pago es desconocida, posiblemente el trámite se procesó en ventanilla";
                        }

                    }
                    else if (pp.EstadoPfe.Equals(EstadoPlataformaPago.PagoDemorado))
                    {
                        return "<br>" + "El pago todavía se encuentra en proceso";
                    }
                    else if (pp.EstadoPfe.Equals(EstadoPlataformaPago.PagoEnViaje))
                    {
                        return "<br>" + "El pago se encuentra en viaje";
                    }
                    else if (pp.EstadoPfe.Equals(EstadoPlataformaPago.Error))
                    {
                        // The error code and message are encoded as in the badge, with double
                        // quotes replaced before encoding.
                        return "<br>" + "Código de error: " + CodificarHtml(pp.CodigoErrorEnvioPfe) + "<br>" + "Mensaje de error: "
                                                                    + CodificarHtml(pp.MensajeErrorEnvioPfe?.Replace("\"", "´"));
                    }
                    else if (pp.EstadoPfe.Equals(EstadoPlataformaPago.NoIdentificado))
                    {
                        return "<br>" + "No registra pago";
                    }
                    else if (pp.EstadoPfe.Equals(EstadoPlataformaPago.VtaEnvPendiente))
                    {
                        return "<br>" + "La venta no se ha enviado correctamente a la plataforma Identificacion";
                    }
                    else
                    {
                        return "";
                    }

                }
                else
                {
                    return "";
                }
            }
            else
            {

                // Mirror of the branch above for the Sistarbanc fields, with the same texts apart
                // from the platform name in the pending-send case.
                if (pp.EstadoSistarbanc.HasValue)
                {

                    if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.AplicadaPago) || pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.AplicadaPagoDemorado))
                    {
                        if (pp.FechaPagoSistarbanc.HasValue)
                        {
                            return "<br>" + "El pago fue recibido el: " + pp.FechaPagoSistarbanc.Value.ToString("dd/MM/yyyy HH:mm") + "\r\n";

                        }
                        else
                        {
                            return "<br>" + "La fecha de pago es desconocida, posiblemente el trámite se procesó en ventanilla";
                        }

                    }
                    else if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.PagoDemorado))
                    {
                        return "<br>" + "El pago todavía se encuentra en proceso";
                    }
                    else if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.PagoEnViaje))
                    {
                        return "<br>" + "El pago se encuentra en viaje";
                    }
                    else if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.Error))
                    {
                        return "<br>" + "Código de error: " + CodificarHtml(pp.CodigoErrorEnvioSistarbanc) + "<br>" + "Mensaje de error: "
                                                                    + CodificarHtml(pp.MensajeErrorEnvioSistarbanc?.Replace("\"", "´"));
                    }
                    else if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.NoIdentificado))
                    {
                        return "<br>" + "No registra pago";
                    }
                    else if (pp.EstadoSistarbanc.Equals(EstadoPlataformaPago.VtaEnvPendiente))
                    {
                        return "<br>" + "La venta no se ha enviado correctamente a la plataforma Sisterbanc";
                    }
                    else
                    {
                        return "";
                    }

                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// Convert.ToString turns null into an empty string, and WebUtility.HtmlEncode escapes
        /// characters such as &lt;, &gt;, &amp;, " and ' so that values can be placed in attributes
        /// and content.
        /// </summary>
        private static string CodificarHtml(object valor)
        {
            return WebUtility.HtmlEncode(Convert.ToString(valor));
        }

        /// <summary>
        /// Maps codes 1 to 7 to their labels. A null code or any other value gives an empty string;
        /// for example, 2 gives "CI" and 8 gives "".
        /// </summary>
        private string tipoDocReceptor(int? tipoDocRecep)
        {
            if (tipoDocRecep.HasValue)
            {
                switch (tipoDocRecep)
                {
                    case 1:
                        return "RUT";
                    case 2:
                        return "CI";
                    case 3:
                        return "Otros";
                    case 4:
                        return "Pasaporte";
                    case 5:
                        return "DNI";
                    case 6:
                        return "RUT extranjero";
                    case 7:
                        return "NIFE";
                    default:
                        return "";
                }
            }
            else
                return "";
        }
    }
}
