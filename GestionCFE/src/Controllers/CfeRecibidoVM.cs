/*
 * Turns one received CFE entity into a flat row object for the received-CFE screens. It copies the
 * entity's stored values and builds ready-made HTML fragments for status, notes, the DGI QR check
 * result, tags and row actions. Every constructor funnels into the three-argument one: the static
 * factory passes its tag list through, the boolean-only constructor passes no tags, and the params
 * constructor turns its array into a list. That constructor builds the fragments first, then
 * copies fields, derives peso amounts and the pending balance, and last sets the paid and annulled
 * flags. A few properties are left for callers to assign after construction.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Linq;
using System.Net;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Holds raw values copied from CfeRecibido next to markup strings; the markup is built once in
    /// the constructor and is not recomputed if the raw values change later.
    /// </summary>
    public class CfeRecibidoVM
    {
        /// <summary>
        /// Public fields rather than properties, filled in the constructor alongside the properties
        /// below.
        /// </summary>
        public long Id;
        public string Uuid;
        public CfeTypes TipoCfe;
        public string Serie;
        public DateTime FechaComprobante;
        public int Numero;
        public string NombreFantasiaRucEmisor;

        /// <summary>
        /// Builds the row. HTML fragments are composed here, and interpolated text is encoded where
        /// it goes into markup.
        /// </summary>
        /// <summary>The row of the received-CFE lists for this CFE.</summary>
        public static CfeRecibidoVM CfeRecToVM(CfeRecibido c, List<EtiquetaCfeRecibido> etiquetasEmpresa)
        {
            // Passes the tag list through unchanged; a null list yields a row with no tag items.
            return new CfeRecibidoVM(c, etiquetasEmpresa);
        }

        /// <summary>A row without the company's tags (the envelope's CFE list).</summary>
        public CfeRecibidoVM(CfeRecibido c, bool cargarMensajes) : this(c, null, cargarMensajes) { }

        /// <summary>A row with the company's tags given as an array (the number search).</summary>
        public CfeRecibidoVM(CfeRecibido c, bool cargarMensajes, bool cargarEtiquetas, bool cargarMovimientos, params EtiquetaCfeRecibido[] etiquetasEmpresa)
            : this(c, etiquetasEmpresa?.ToList(), cargarMensajes) { }

        /// <summary>
        /// etiquetasEmpresa is the company's whole tag catalogue, not the CFE's own tags: each
        /// catalogue entry becomes a list item that stays hidden unless the CFE carries that tag
        /// id.
        /// </summary>
        public CfeRecibidoVM(CfeRecibido c, List<EtiquetaCfeRecibido> etiquetasEmpresa, bool cargarMensajes = true)
        {
            // Three accumulators: general notes, the DGI result class name and the status lines.
            // Each note ends with its own line break so several can stack.
            var observacionesHtml = "";
            var observacionesDGI = "";
            var observacionesEE = "";

            //Estado                
            if (c.IdReporteCfeAnulado != null)
                observacionesEE += "<b>Aceptada y anulada.</b><br>";
            // The status checks are separate ifs, not else-if, so a CFE with an annulment report
            // id and state Aceptado gets both the accepted-and-annulled line and the accepted
            // line.
            if (c.Estado == EstadoCfeRecibido.DebeSerEnviadoAlErp)
                observacionesEE += "<b>No aceptada.</b><br>";
            if (c.Estado == EstadoCfeRecibido.Rechazado || c.Estado == EstadoCfeRecibido.Rechazado)
                observacionesEE += "<b>Rechazada.</b><br>";
            if (c.Estado == EstadoCfeRecibido.Aceptado)
                observacionesEE += "<b>Aceptada.</b><br>";

            ObservacionesEE = observacionesEE;

            //Observaciones esenciales
            if (c.FechaFirma.HasValue)
            {
                var f = c.FechaFirma.Value;
                
                // Compares calendar parts only, so time of day is ignored: a signature later on
                // the document's own day adds no note, one on the following day does.
                if (f.Year!=c.FechaComprobante.Year
                    || f.Month != c.FechaComprobante.Month
                    || f.Day != c.FechaComprobante.Day)

                   observacionesHtml += "Nota: La fecha del comprobante es diferente a la fecha de firma." + "<br/>";                
            }
            // PagoTerceros is nullable; only an explicit true adds the note.
            if (c.PagoTerceros == true)
                observacionesHtml += "<b>Pago a terceros</b><br>";

            var resultado = "";
            // ConsultaQrDgiOk has three states: null means the query to DGI itself failed, so a
            // fixed message replaces the stored one; false means DGI answered negatively. Both
            // non-ok cases turn on MostrarLinkConsulta, which otherwise keeps its default false.
            if(c.ConsultaQrDgiOk == null)
            {
                observacionesDGI = "no-ok";
                resultado = "Ha ocurrido un error al tratar de comunicarse con la DGI. Compruebe el QR mediante el archivo PDF del comprobante";
                MostrarLinkConsulta = true;
            }
            else
            {
                if (c.ConsultaQrDgiOk == true)
                {
                    observacionesDGI = "ok";
                    resultado = c.MensajeConsutaQrDgi;
                }
                else
                {
                    observacionesDGI = "no-ok";
                    resultado = c.MensajeConsutaQrDgi;
                    MostrarLinkConsulta = true;
                }
            }
            

            // The class name ok or no-ok becomes the div's id, and the message is HTML-encoded
            // because it comes from stored data; a null ConsultaQrDgiOk gives a div with id no-ok
            // holding the fixed error text.
            ObservacionesDGI = "<div id='"+observacionesDGI+"'>"+WebUtility.HtmlEncode(resultado)+"</div>";

            // Only an explicit false adds the printed-representation notice; null leaves it out.
            if(c.SecretoProfesionalValidado == false)
            {
                observacionesHtml += "<b>El documento no cumple con las particularidades de un CFE, se considera una representación impresa del CFE</b><br>";
            }

            if (c.TieneMovsRelacionados.HasValue && c.TieneMovsRelacionados.Value)
            {
                // Carries the CFE id in data-id so the popover element can be tied to this row.
                observacionesHtml = observacionesHtml + "<a href='#' data-placement = \"bottom\"  data-toggle=\"popover\" title=\"Movimientos relacionados\" data-content=\"ver detalle\" class=\"btnTieneMov\" data-id='" + c.Id.ToString() + "'>Movimientos relacionados</a>";
            }

            if (c.TieneComentarios.HasValue && c.TieneComentarios.Value)
            {
                // Series, number and type are URL-escaped because they go into the comments link's
                // query string; series A with number 125 becomes A%20125.
                var serienumero = Uri.EscapeDataString(c.Serie + " " + c.Numero.ToString());
                var tipoCfe = Uri.EscapeDataString(c.TipoCfe.ToString());
                // The inner comments link is built only when autorizarRol for the Usuario role
                // returns false; otherwise the outer anchor is written with empty text.
                var linkComun = !Utils.Autorizador.autorizarRol((int)BelreVex.Common.RolUsuario.Usuario) ? "<a href='/CfeRecibido/PostComentarios?idRegistro=" + c.Id.ToString() + "&pTipoDocumento=" + tipoCfe + "&pNroDocumento=" + serienumero + "'>Comentarios</a>" : "";
                observacionesHtml = observacionesHtml + "<a href='#' data-placement2 = \"bottom\"  data-toggle=\"popover2\" title=\"Comentarios\" data-content=\"ver detalle\" class=\"btnTieneComentarios\" data-id='" + c.Id.ToString() + "'>" + linkComun + "</a>";
            }

            // Null when the caller supplied no catalogue, as with the boolean-only constructor;
            // then no tag items are written.
            if (etiquetasEmpresa != null)
            {
                var etiquetas = c.Etiquetas;
                foreach (var et in etiquetasEmpresa)
                {
                    // c.Etiquetas is tested for null on each pass, so a CFE without tags still
                    // gets every catalogue item, all hidden.
                    if (etiquetas != null && etiquetas.Contains(et.Id))
                    {
                        // The element id joins lie, the encoded tag name, an underscore, the tag
                        // id and the CFE id with nothing between the two ids; tag 4 named Urgente
                        // on CFE 17 gives lieUrgente_417. Name, style and the upper-cased acronym
                        // are HTML-encoded as they go into attributes and text.
                        observacionesHtml = observacionesHtml + "<li class=\"get-ajax\" id='lie" + WebUtility.HtmlEncode(et.Nombre) + "_" + et.Id.ToString() + c.Id.ToString() + "'  data-ref='" + WebUtility.HtmlEncode(et.Estilo) + "'  data-plivo='" + WebUtility.HtmlEncode(et.Acronimo.ToUpper()) + "'>" + WebUtility.HtmlEncode(et.Nombre) + "</li>";
                    }
                    else
                    {
                        // Same markup as above plus display:none, so every catalogue tag is
                        // present in the row and only its visibility differs.
                        observacionesHtml = observacionesHtml + "<li class=\"get-ajax\" id='lie" + WebUtility.HtmlEncode(et.Nombre) + "_" + et.Id.ToString() + c.Id.ToString() + "' style='display:none;' data-ref='" + WebUtility.HtmlEncode(et.Estilo) + "'  data-plivo='" + WebUtility.HtmlEncode(et.Acronimo.ToUpper()) + "'>" + WebUtility.HtmlEncode(et.Nombre) + "</li>";
                    }
                }
            }
            TipoMoneda = c.TipoMoneda;
            MontoTotal = c.MontoTotal;
            FormaPago = c.FormaPago;

            TipoCfe = c.TipoCfe;
            Serie = c.Serie;
            FechaComprobante = c.FechaComprobante;
            Numero = c.Numero;
            // The series is trimmed before joining; a padded series A with number 125 gives A 125.
            SerieNumero = string.Format("{0} {1}", c.Serie.Trim(), c.Numero);
            ObservacionesHtml = observacionesHtml;

            Id = c.Id;
            Uuid = c.Uuid;

            // The checkbox value joins Id and the HTML-encoded Uuid with a hyphen, so Id 42 with
            // uuid U gives 42-U and a checked box names the row by both keys.
            Aceptar = "<a href='#' class='btnAceptar' >Aceptar</a><input name='chkRegistro' type='checkbox' value='" + Id.ToString() + "-" + WebUtility.HtmlEncode(Uuid) + "' class='chkT'/>";                          

            NombreFantasiaRucEmisor = c.NombreFantasiaRucEmisor;

            // Fixed markup, identical for every row.
            obtenerPDF = "<a href='#' class='btnObtenerPDF'>Obtener PDF</a>";

            Adenda = c.Adenda;
            CantidadDeEnviosErp = c.CantidadDeEnviosErp;
            CantidadEnviosAnulacionErp = c.CantidadEnviosAnulacionErp;
            Estado = c.Estado;
            FechaEnvioAnulacionErp = c.FechaEnvioAnulacionErp;
            FechaFirma = c.FechaFirma;
            FechaEnvioErp = c.FechaEnvioErp;
            FechaPrimerEnvioAnulacionErp = c.FechaPrimerEnvioAnulacionErp;
            FechaPrimerEnvioErp = c.FechaPrimerEnvioErp;
            FechaReintentoEnvioAnulErp = c.FechaReintentoEnvioAnulErp;
            FechaReintentoEnvioErp = c.FechaReintentoEnvioErp;
            IdEmpresa = c.IdEmpresa;
            IdReporteCfeAnulado = c.IdReporteCfeAnulado;
            IdSobreRecibido = c.IdSobreRecibido;

            MotivosAnulacion = c.MotivosAnulacion;
            MotivosRechazo = c.MotivosRechazo;
            NsDgiDefinidoEnCfe = c.NsDgiDefinidoEnCfe;
            Ordinal = c.Ordinal;
            RucEmisor = c.RucEmisor;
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

            // Peso equivalents are filled only for a currency other than UYU; for UYU they stay
            // null. The comparison is exact, so a null currency also takes this branch. Lifted
            // decimal multiplication gives null when the rate or the amount is null; TipoCambio 40
            // with MontoTotal 100 gives MontoTotalPesos 4000.
            if (c.TipoMoneda != "UYU")
            {
                MontoExportacionYAsimiladosPesos = c.TipoCambio * c.MontoExportacionYAsimilados;
                MontoImpuestoPercibidoPesos = c.TipoCambio * c.MontoImpuestoPercibido;
                MontoIvaEnSuspensoPesos = c.TipoCambio * c.MontoIvaEnSuspenso;
                MontoNetoIvaOtraTasaPesos = c.TipoCambio * c.MontoNetoIvaOtraTasa;
                MontoNetoIvaTasaBasicaPesos = c.TipoCambio * c.MontoNetoIvaTasaBasica;
                MontoNetoIvaTasaMinimaPesos = c.TipoCambio * c.MontoNetoIvaTasaMinima;
                MontoNoFacturablePesos = c.TipoCambio * c.MontoNoFacturable;
                MontoNoGravadoPesos = c.TipoCambio * c.MontoNoGravado;
                MontoTotalAPagarPesos = c.TipoCambio * c.MontoTotalAPagar;
                MontoTotalPesos = c.TipoCambio * c.MontoTotal;
                TotalIvaOtraTasaPesos = c.TipoCambio * c.TotalIvaOtraTasa;
                TotalIvaTasaBasicaPesos = c.TipoCambio * c.TotalIvaTasaBasica;
                TotalIvaTasaMinimaPesos = c.TipoCambio * c.TotalIvaTasaMinima;
                TotalMontoRetenidoPesos = c.TipoCambio * c.TotalMontoRetenido;
                TotalCreditosFiscalesPesos = c.TipoCambio * c.TotalCreditosFiscales;
            }

            IdentificacionCompra = c.IdentificacionCompra;

            EstadoEnDgi = c.EstadoEnDgi;
            MensajeConsutaQrDgi = c.MensajeConsutaQrDgi;

            Cobranza = c.Cobranza;
            // Copies PagoTerceros under a different name.
            CuentaTerceros = c.PagoTerceros;
            FechaVencimiento = c.FechaVencimiento;
            // Missing amounts count as zero: 1000 to pay with 1200 settled gives -200, which the
            // next check clamps.
            MontoPendiente = c.MontoTotalAPagar.GetValueOrDefault() - c.MontoSaldado.GetValueOrDefault();

            // Negative balances and CFEs with Cobranza true report nothing pending.
            if ((MontoPendiente < 0 || Cobranza == true))
                MontoPendiente = 0;
            DescripcionMontoPendiente = c.DescripcionMontoPendiente;

            // A stored description wins; otherwise one is built from currency and amount with
            // en-US grouping and two decimals, so USD with 1234.5 gives USD 1,234.50.
            // MontoPendiente always has a value here, since it was computed from non-null
            // decimals.
            if (string.IsNullOrEmpty(DescripcionMontoPendiente))
            {
                DescripcionMontoPendiente = TipoMoneda + " " + MontoPendiente.Value.ToString("#,##0.00", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            }

            // A null TotalmenteSaldado is shown as not fully paid.
            if (c.TotalmenteSaldado.HasValue)
            {
                TotalmenteSaldado = c.TotalmenteSaldado.Value;
            }
            else
            {
                TotalmenteSaldado = false;
            }
            EsAnteriorInicializacion = c.EsAnteriorInicializacion;
            // Derived from the copied Estado, not from IdReporteCfeAnulado, so it can disagree
            // with the accepted-and-annulled status line.
            Anulado = (Estado == EstadoCfeRecibido.Anulado);
        }

        #region datos generales

        public string SerieNumero { get; set; }
        /// <summary>
        /// These strings hold HTML built in the constructor; encoding them again when rendering
        /// would show the tags as text.
        /// </summary>
        public string ObservacionesHtml { get; set; }
        public string ObservacionesDGI { get; set; }
        public string ObservacionesEE { get; set; }
        public string Aceptar { get; set; }
        public string obtenerPDF { get; set; }
        public decimal? MontoTotal { get; set; }
        public FormaPago? FormaPago { get; set; }
        public string TipoMoneda { get; set; }
        public string IdentificacionCompra { get; set; }

        #endregion

        /// <summary>
        /// Raw copies of the entity's values, assigned without conversion.
        /// </summary>
        public string                                               Adenda { get; set; }
        public int?                                                 CantidadDeEnviosErp { get; set; }
        public int?                                                 CantidadEnviosAnulacionErp { get; set; }
        public BelreVex.Cfe.Common.EstadoCfeRecibido               Estado { get; set; }
        public DateTime?                                            FechaFirma { get; set; }
        public DateTime?                                            FechaEnvioAnulacionErp { get; set; }
        public DateTime?                                            FechaEnvioErp { get; set; }
        public DateTime?                                            FechaPrimerEnvioAnulacionErp { get; set; }
        public DateTime?                                            FechaPrimerEnvioErp { get; set; }
        public DateTime?                                            FechaReintentoEnvioAnulErp { get; set; }
        public DateTime?                                            FechaReintentoEnvioErp { get; set; }
        public int                                                  IdEmpresa { get; set; }
        public long?                                                IdReporteCfeAnulado { get; set; }
        public long                                                 IdSobreRecibido { get; set; }
        public List<MotivoAnulacionCfeRecibido>                     MotivosAnulacion { get; set; }
        public List<MotivoRechazoCfeRecibido>                       MotivosRechazo { get; set; }
        public bool                                                 NsDgiDefinidoEnCfe { get; set; }
        public int                                                  Ordinal { get; set; }
        public string                                               RucEmisor { get; set; }
        public string                                               Xml { get; set; }

        public int?             CodigoCasaDgi { get; set; }
        
        public decimal?         IvaTasaBasica { get; set; }
        public decimal?         IvaTasaMinima { get; set; }
        public decimal?         MontoExportacionYAsimilados { get; set; }
        public decimal?         MontoImpuestoPercibido { get; set; }
        public decimal?         MontoIvaEnSuspenso { get; set; }
        public decimal?         MontoNetoIvaOtraTasa { get; set; }
        public decimal?         MontoNetoIvaTasaBasica { get; set; }
        public decimal?         MontoNetoIvaTasaMinima { get; set; }
        public decimal?         MontoNoFacturable { get; set; }
        public decimal?         MontoNoGravado { get; set; }
        
        public decimal?         MontoTotalAPagar { get; set; }
        /// <summary>
        /// Never negative after construction, and zero when Cobranza is true.
        /// </summary>
        public decimal?         MontoPendiente { get; set; }
        public string           DescripcionMontoPendiente { get; set; }
        public bool             TotalmenteSaldado { get; set; }
        public bool             EsAnteriorInicializacion { get; set; }

        public decimal?         TipoCambio { get; set; }
        
        public decimal?         TotalIvaOtraTasa { get; set; }
        public decimal?         TotalIvaTasaBasica { get; set; }
        public decimal?         TotalIvaTasaMinima { get; set; }
        public decimal?         TotalMontoRetenido { get; set; }
        public decimal?         TotalCreditosFiscales { get; set; }

        /// <summary>
        /// Peso equivalents: null when the currency is UYU or when the rate or amount is null.
        /// </summary>
        public decimal?         MontoTotalPesos { get; set; }
        public decimal?         MontoExportacionYAsimiladosPesos { get; set; }
        public decimal?         MontoImpuestoPercibidoPesos { get; set; }
        public decimal?         MontoIvaEnSuspensoPesos { get; set; }
        public decimal?         MontoNetoIvaOtraTasaPesos { get; set; }
        public decimal?         MontoNetoIvaTasaBasicaPesos { get; set; }
        public decimal?         MontoNetoIvaTasaMinimaPesos { get; set; }
        public decimal?         MontoNoFacturablePesos { get; set; }
        public decimal?         MontoNoGravadoPesos { get; set; }
        public decimal?         MontoTotalAPagarPesos { get; set; }
        
        public decimal?         TotalIvaOtraTasaPesos { get; set; }
        public decimal?         TotalIvaTasaBasicaPesos { get; set; }
        public decimal?         TotalIvaTasaMinimaPesos { get; set; }
        public decimal?         TotalMontoRetenidoPesos { get; set; }
        public decimal?         TotalCreditosFiscalesPesos { get; set; }


        /// <summary>
        /// Bitacora, DiasAceptacion, FechaSobre, both RepImpresaEstandar flags and
        /// MovimientosRelacionados are not set by the constructor and keep their defaults until
        /// assigned.
        /// </summary>
        public List<BitacoraCfeRecibido> Bitacora { get; set; }
        public int? DiasAceptacion { get; set; }

        public DateTime? FechaSobre { get; set; }

        public bool RepImpresaEstandar { get; set; }

        public bool RepImpresaEstandarRollo { get; set; }

        public string MensajeConsutaQrDgi { get; set; }
        public string EstadoEnDgi { get; set; }
        /// <summary>
        /// Set true only by the constructor's non-ok DGI cases.
        /// </summary>
        public bool MostrarLinkConsulta { get; set; }
        
        public bool? Cobranza { get; set; }

        public bool? CuentaTerceros { get; set; }

        public DateTime? FechaVencimiento { get; set; }
        public List<MovimientoCuentaProveedor> MovimientosRelacionados { get; set; }


        /// <summary>
        /// True only when Estado was Anulado at construction.
        /// </summary>
        public bool Anulado { get; set; }
    }
}
