/*
 * Turns a batch of issued CFEs into Libro Diario lines, one text line per accounting entry,
 * written to a TextWriter with a caller-chosen separator. Each kept CFE is matched to currency,
 * branch and book settings from the export configuration. Sales documents then produce a debe line
 * for the total, one haber line per non-zero amount category, extra lines for basic and minimum
 * IVA, and one line per retention entry. Resguardo documents instead produce fiscal-credit and
 * retention lines. Haber rubro lookups and a per-receptor seller-code cache live for the whole
 * call, so every CFE in the batch shares them.
 */
using System;
using System.Linq;
using System.Data;
using System.Security;
using System.Net.Mail;
using System.IO;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Caching;
using System.Collections.Generic;
using System.Web.SessionState;
using System.Globalization;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Properties;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;
using System.Security.Authentication;
using System.Drawing.Imaging;
using System.Dynamic;
using BelreVex.Cfe.Dal.SqlServer;
using System.Web;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Every line it writes has the same columns: date (ddMMyyyy), debe rubro, haber rubro, the
        /// columns written by WriteCfeHeader, amount, the WriteSeparator output, exchange rate and
        /// book code. Exactly one of the two rubro columns is filled on each line. Any
        /// configuration gap throws ApplicationException mid-write, so a failed call can leave part
        /// of the output already written to pSalida.
        /// </summary>
        private void WriteAccountingEntries(List<CfeEmitido> cfesDelDia, ExportacionMemory pConfiguracion, TextWriter pSalida,
            char pSeparador, bool pGenerarLineasRelacionadasCobranza)
        {
            // Variables para los otros haberes
            ExportacionMemoryHaber haberIvaBasica = null,
                haberIvaMinima = null,
                haberIvaNoGravado = null,
                haberIvaExportacion = null,
                haberIvaImpuestoPercibido = null,
                haberIvaEnSuspenso = null,
                haberIvaNoFacturable = null;

            // The seven haber variables above are filled lazily, at most once per call, and then
            // reused for every later CFE in this loop.
            if (cfesDelDia != null && cfesDelDia.Count > 0)
            {
                // Verificamos que llegó un rango existente
                var fechas = cfesDelDia.Select(x => x.FechaComprobante).ToList();
                // Min and Max need at least one date, so a null or empty list writes nothing.
                var menor = fechas.Min();
                var mayor = fechas.Max();
                // The check is on the span between the earliest and latest date, not on calendar
                // months. Dates 31 days apart pass and dates 32 days apart throw. TimeSpan.Days
                // drops the time of day, so 31 days and 23 hours still counts as 31. A set that
                // crosses a month boundary within 31 days also passes.
                if (mayor.Subtract(menor).Days > 31) throw new ApplicationException("Solo es posible generar un Libro Diario con información de un único mes.");

                // Maps a receptor key (document type number followed by the document) to that
                // receptor's CodigoContable. It avoids repeating the client lookup for each CFE of
                // the same receptor, and it lasts only for this call.
                var cacheVendedores = new Dictionary<string, string>();

                // CFEs are processed in list order and their lines are appended in that order.
                // Nothing is sorted or grouped by date.
                foreach (var cfeInformado in cfesDelDia)
                {
                    // Obtenemos los datos del CFE
                    var cfe = cfeInformado;
                    // Remito types and anything XmlUtils.EsEBoleta accepts produce no lines at
                    // all.
                    if (cfe.TipoCfe == CfeTypes.ERemito || cfe.TipoCfe == CfeTypes.ERemitoExp ||
                        cfe.TipoCfe == CfeTypes.ERemitoContingencia || cfe.TipoCfe == CfeTypes.ERemitoExpContingencia ||
                        XmlUtils.EsEBoleta(cfe.TipoCfe)) continue;
                    // Annulled CFEs and CFEs flagged as third-party payment are dropped whole,
                    // including their retention lines.
                    if (cfe.Anulado) continue;
                    if (cfe.PagoTerceros.HasValue && cfe.PagoTerceros.Value) continue;
                    // Collection CFEs are written only when the caller asks for them. Otherwise
                    // they are skipped here and never reach the cobranza handling below.
                    if (!pGenerarLineasRelacionadasCobranza && cfe.Cobranza.HasValue && cfe.Cobranza.Value) continue;

                    // A null Monedas list behaves like a missing currency and throws. Each CFE
                    // needs a currency entry, even a resguardo.
                    var moneda = pConfiguracion.Monedas?.Find(x => x.TipoMoneda == cfe.TipoMoneda);
                    if (moneda == null) throw new ApplicationException("No se encontró la configuración contable de la moneda " + cfe.TipoMoneda);
                    // Trims the shared configuration object in place. Repeating this for every CFE
                    // is harmless because Trim gives the same result on an already-trimmed string.
                    // Every {USD} substitution below uses the trimmed code.
                    moneda.CodigoRubro = moneda.CodigoRubro.Trim();

                    // Find returns the first branch whose CodigoCasaDgi matches. When none
                    // matches, sucursal stays null and the rules below decide whether that is
                    // allowed.
                    var sucursal = pConfiguracion.Sucursales?.Find(x => x.CodigoCasaDgi == cfe.CodigoCasaDgi);

                    // && binds tighter than ||, so this throws for a non-resguardo CFE with no
                    // branch when the debe Caja template contains {Sucursal} or when any haber
                    // RubroVenta contains it. Passing this check therefore means a null sucursal
                    // is only ever substituted into templates that lack {Sucursal}.
                    if (sucursal == null && cfe.TipoCfe != CfeTypes.EResguardo && cfe.TipoCfe != CfeTypes.EResguardoContingencia &&
                        (pConfiguracion.Debe?.Caja != null && pConfiguracion.Debe.Caja.Contains("{Sucursal}") ||
                         pConfiguracion.Haber != null &&
                         pConfiguracion.Haber.Any(x => x.RubroVenta != null && x.RubroVenta.Contains("{Sucursal}"))))
                        throw new ApplicationException(string.Format("El CFE de Resguardo {0} no está actualmente asociado a un local. Modifica la clave del tipo de Rubro de comprobante para definir los rubros a utilizar con CFEs de Resguardo sin local asociado o modifica el modelo del Libro Diario para no incluir el rubro de comprobante que utiliza la clave {{Sucursal}} en el Debe o en el Haber.", cfe.CodigoCasaDgi.Value));

                    // Trimmed in place on the shared configuration, like the currency code, before
                    // it is substituted into any {Sucursal} placeholder.
                    if (sucursal != null)
                        sucursal.CodigoRubro = sucursal.CodigoRubro.Trim();

                    // Must run before any read of cfe.Receptor below. Receptor can still be null
                    // afterwards, and every use of it checks for that.
                    cfe.CargarReceptor();

                    TotalesRetencPercep[] totalesRetencPercep = null;
                    Totales_ResgRetencPercep[] totalesRetencPercepResg = null;
                    // Both arrays start as null and are filled through ref. The sales path writes
                    // retention lines only when totalesRetencPercep is non-null. The resguardo
                    // path iterates totalesRetencPercepResg directly and subtracts the returned
                    // sum from TotalCreditosFiscales.
                    decimal sumaCreditos = SumRetencionesPercepciones(cfe, ref totalesRetencPercep, ref totalesRetencPercepResg);

                    // Resguardos take the else branch at the end. All other kept types are treated
                    // as sales documents with a debe/haber entry.
                    if (cfe.TipoCfe != CfeTypes.EResguardo &&
                        cfe.TipoCfe != CfeTypes.EResguardoContingencia)
                    {
                        // Both groups are required for every sales CFE, even one whose total is
                        // zero and which writes nothing.
                        if (pConfiguracion.Debe == null)
                            throw new ApplicationException("Error al procesar los debe");
                        if (pConfiguracion.Haber == null)
                            throw new ApplicationException("Error al procesar los haber");

                        // A null total counts as zero, so a CFE with no total writes no lines at
                        // all, not even retention lines. This guard also makes the later
                        // MontoTotalAPagar.Value reads non-null.
                        if (!(cfe.MontoTotalAPagar ?? 0).Equals(decimal.Zero))
                        {
                            // Per-CFE flags, one per amount category. A flag is set when that
                            // category's haber amount is written, so each category gets one line.
                            // The rubro chain and the amount chain below test the same conditions
                            // in the same order; if either chain is reordered, rubros and amounts
                            // stop matching.
                            var haberIvaBasicaYaEscrito = false;
                            var haberIvaMinimaYaEscrito = false;
                            var haberIvaNoGravadoYaEscrito = false;
                            var haberIvaNoFacturableYaEscrito = false;
                            var haberIvaExportacionYaEscrito = false;
                            var haberIvaImpuestoPercibidoYaEscrito = false;
                            var haberIvaEnSuspensoYaEscrito = false;

                            // Sets FormaPago on the CFE object itself. Both the book lookup and
                            // the Caja/Deudores choice on the debe line depend on it being set.
                            if (!cfe.FormaPago.HasValue)
                                cfe.FormaPago = FormaPago.Contado;

                            ExportacionMemoryLibro lineaLibro;
                            // For collections the book entry is the first receipt or
                            // third-party-collection entry in Libros. FormaPago is not used in
                            // this lookup.
                            if (cfe.Cobranza.HasValue && cfe.Cobranza.Value)
                            {
                                lineaLibro = pConfiguracion.Libros?.Find(x =>
                                    x.TipoCfe == CfeTypes.eRecibo || x.TipoCfe == CfeTypes.eRecibo_Contingencia ||
                                    x.TipoCfe == CfeTypes.eCobroPorTerceros ||
                                    x.TipoCfe == CfeTypes.eCobroPorTerceros_Contingencia);
                                if (lineaLibro == null)
                                    throw new ApplicationException("No se encontró la configuración contable de las cobranzas.");
                            }
                            else
                            {
                                // Credit notes, debit notes and contingency variants map to their
                                // base type. A NotaCreditoETicketContingencia, for example, is
                                // looked up as ETicket. Types not listed keep their own value.
                                var tipoCfeLibro = cfe.TipoCfe;
                                switch (tipoCfeLibro)
                                {
                                    case CfeTypes.EFactura:
                                    case CfeTypes.NotaCreditoEFactura:
                                    case CfeTypes.NotaDebitoEFactura:
                                    case CfeTypes.EFacturaContingencia:
                                    case CfeTypes.NotaCreditoEFacturaContingencia:
                                    case CfeTypes.NotaDebitoEFacturaContingencia:
                                        tipoCfeLibro = CfeTypes.EFactura;
                                        break;
                                    case CfeTypes.ETicket:
                                    case CfeTypes.NotaCreditoETicket:
                                    case CfeTypes.NotaDebitoETicket:
                                    case CfeTypes.ETicketContingencia:
                                    case CfeTypes.NotaCreditoETicketContingencia:
                                    case CfeTypes.NotaDebitoETicketContingencia:
                                        tipoCfeLibro = CfeTypes.ETicket;
                                        break;
                                    case CfeTypes.ETicketCtaAjena:
                                    case CfeTypes.NotaCreditoETicketCtaAjena:
                                    case CfeTypes.NotaDebitoETicketCtaAjena:
                                    case CfeTypes.ETicketCtaAjenaContingencia:
                                    case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                                    case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                                        tipoCfeLibro = CfeTypes.ETicketCtaAjena;
                                        break;
                                    case CfeTypes.EFacturaCtaAjena:
                                    case CfeTypes.NotaCreditoEFacturaCtaAjena:
                                    case CfeTypes.NotaDebitoEFacturaCtaAjena:
                                    case CfeTypes.EFacturaCtaAjenaContingencia:
                                    case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                                    case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                                        tipoCfeLibro = CfeTypes.EFacturaCtaAjena;
                                        break;
                                    case CfeTypes.EFacturaExp:
                                    case CfeTypes.NotaCreditoEFacturaExp:
                                    case CfeTypes.NotaDebitoEFacturaExp:
                                    case CfeTypes.EFacturaExpContingencia:
                                    case CfeTypes.NotaCreditoEFacturaExpContingencia:
                                    case CfeTypes.NotaDebitoEFacturaExpContingencia:
                                        tipoCfeLibro = CfeTypes.EFacturaExp;
                                        break;
                                }

                                // An exact match on both the normalised type and the payment form
                                // is required. ETicket with Credito will not fall back to an
                                // ETicket/Contado entry.
                                lineaLibro = pConfiguracion.Libros?.Find(x =>
                                     x.TipoCfe == tipoCfeLibro && x.FormaPago == cfe.FormaPago);
                                if (lineaLibro == null)
                                    throw new ApplicationException(
                                        string.Format("No se encontró la configuración contable del tipo de CFE {0} con forma de pago {1}", tipoCfeLibro, cfe.FormaPago));
                            }

                            // Recorremos todos los debes y haberes
                            var cfeEsNotaDeCredito = XmlUtils.EsNotaCredito(cfe.TipoCfe);
                            // posicionDebeHaber is 0 for the single debe line and then stays at 1
                            // for every haber line. It never goes beyond 1.
                            var continuarLazo = true;
                            var posicionDebeHaber = 0;
                            // Each pass writes exactly one line. Example: total 1420, net at the
                            // basic rate 1000, IVA 220 and no-gravado 200 gives a debe line of
                            // 1420.00, then haber lines of 1000.00 and 200.00. The 220.00 IVA line
                            // comes from the extra pass after this loop.
                            while (continuarLazo)
                            {
                                // Debe
                                pSalida.Write(cfe.FechaComprobante.ToString(@"ddMMyyyy"));
                                pSalida.Write(pSeparador);
                                // Only the first line fills the debe column. Haber lines leave it
                                // empty between two separators.
                                if (posicionDebeHaber == 0)
                                {
                                    string codigoRubro = "";
                                    // FormaPago was defaulted above, so GetValueOrDefault only
                                    // reads it. Contado charges the cash rubro and any other form
                                    // charges a debtor rubro.
                                    if (cfe.FormaPago.GetValueOrDefault() == FormaPago.Contado)
                                    {
                                        if (string.IsNullOrEmpty(pConfiguracion.Debe.Caja)) throw new ApplicationException("El debe de la configuración del Libro Diario no cuenta con la información de la caja.");

                                        // Está al contado
                                        codigoRubro = pConfiguracion.Debe.Caja.Replace("{USD}", moneda.CodigoRubro).Replace("{Sucursal}", sucursal?.CodigoRubro);

                                    }
                                    else
                                    {
                                        // The foreign-debtor rubro applies only when a receptor
                                        // exists, its document type is neither RUC nor CI and its
                                        // country is not CODIGO_URUGUAY. A null receptor falls to
                                        // the local Deudores rubro. Neither debtor template gets
                                        // {Sucursal} replaced; only Caja does.
                                        if (cfe.Receptor != null && !new List<int> {(int)TipoDocumentoReceptor.RUC,(int)TipoDocumentoReceptor.CI}.Contains(cfe.Receptor.TipoDocRecep.GetValueOrDefault())
                                            && cfe.Receptor.CodPaisRecep != DataDefs.CODIGO_URUGUAY)
                                        {
                                            //No es receptor identificado por RUT o CI y no es de Origen URUGUAY, usa el código configurado para Deudores del exterior
                                            if (string.IsNullOrEmpty(pConfiguracion.Debe.DeudoresExterior)) throw new ApplicationException("El debe de la configuración del Libro Diario no cuenta con la información de Deudores.");

                                            codigoRubro = pConfiguracion.Debe.DeudoresExterior.Replace("{USD}", moneda.CodigoRubro);
                                        }
                                        else
                                        {
                                            // Está a crédito
                                            if (string.IsNullOrEmpty(pConfiguracion.Debe.Deudores))
                                                throw new ApplicationException(
                                                    "El debe de la configuración del Libro Diario no cuenta con la información de Deudores.");

                                            codigoRubro = pConfiguracion.Debe.Deudores.Replace("{USD}", moneda.CodigoRubro);
                                        }

                                    }

                                    // Runs for any of the three templates. A receptor without a
                                    // document type or document has the placeholder removed,
                                    // leaving an empty seller code in the rubro.
                                    if (codigoRubro.Contains("{VENDEDOR}"))
                                    {
                                        // Se solicitó el código del vendedor
                                        if (cfe.Receptor != null && cfe.Receptor.TipoDocRecep.HasValue && !string.IsNullOrEmpty(cfe.Receptor.DocRecep))
                                        {
                                            // The key is built by string concatenation. Document
                                            // type 2 with document "123" gives "2123".
                                            if (!cacheVendedores
                                                .ContainsKey(cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep))
                                            {
                                                // The client is fetched through this CFE's id but
                                                // cached under the receptor key, so later CFEs of
                                                // the same receptor reuse this result without a
                                                // lookup. A null client stores null, and
                                                // string.Replace with a null value simply deletes
                                                // the placeholder.
                                                var cliente = Common.Entities.Cliente.GetClienteFromCfeEmitido(cfe.Id);
                                                codigoRubro = codigoRubro.Replace("{VENDEDOR}",
                                                    cliente?.CodigoContable);

                                                cacheVendedores.Add(
                                                    cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep,
                                                    cliente?.CodigoContable);
                                            }
                                            else
                                            {
                                                codigoRubro = codigoRubro.Replace("{VENDEDOR}",
                                                    cacheVendedores[cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep]);
                                            }
                                        }
                                        else codigoRubro = codigoRubro.Replace("{VENDEDOR}", "");
                                    }

                                    // The complete debe rubro, with {USD}, {Sucursal} and
                                    // {VENDEDOR} resolved as far as the data allows.
                                    pSalida.Write(codigoRubro);
                                }

                                // Closes the debe column on every line, whether or not it was
                                // filled.
                                pSalida.Write(pSeparador);

                                // Haber
                                if (posicionDebeHaber == 1)
                                {
                                    // A collection credits the debtor account that a sale on
                                    // credit would have charged. The rubro therefore comes from
                                    // the Debe configuration, with the same foreign-versus-local
                                    // rule as above.
                                    if (cfe.Cobranza != null && cfe.Cobranza.Value)
                                    {
                                        var codigoRubro = "";
                                        //cobranzas FormaPago siempre es contado se recalcula el tipo de deudores
                                        if (cfe.Receptor != null && !new List<int> { (int)TipoDocumentoReceptor.RUC, (int)TipoDocumentoReceptor.CI }.Contains(cfe.Receptor.TipoDocRecep.GetValueOrDefault())
                                            && cfe.Receptor.CodPaisRecep != DataDefs.CODIGO_URUGUAY)
                                        {
                                            //No es receptor identificado por RUT o CI y no es de Origen URUGUAY, usa el código configurado para Deudores del exterior
                                            if (string.IsNullOrEmpty(pConfiguracion.Debe.DeudoresExterior)) throw new ApplicationException("El debe de la configuración del Libro Diario no cuenta con la información de Deudores.");

                                            codigoRubro = pConfiguracion.Debe.DeudoresExterior.Replace("{USD}", moneda.CodigoRubro);
                                        }
                                        else
                                        {
                                            // Está a crédito
                                            if (string.IsNullOrEmpty(pConfiguracion.Debe.Deudores))
                                                throw new ApplicationException("El debe de la configuración del Libro Diario no cuenta con la información de Deudores.");

                                            codigoRubro = pConfiguracion.Debe.Deudores.Replace("{USD}", moneda.CodigoRubro);
                                        }

                                        // Shares cacheVendedores with the debe line. A receptor
                                        // already seen on any earlier CFE in this call is resolved
                                        // from the cache.
                                        if (codigoRubro.Contains("{VENDEDOR}"))
                                        {
                                            // Se solicitó el código del vendedor
                                            if (cfe.Receptor != null && cfe.Receptor.TipoDocRecep.HasValue &&
                                                !string.IsNullOrEmpty(cfe.Receptor.DocRecep))
                                            {
                                                if (!cacheVendedores
                                                    .ContainsKey(cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep))
                                                {
                                                    var cliente = Common.Entities.Cliente.GetClienteFromCfeEmitido(cfe.Id);
                                                    codigoRubro = codigoRubro.Replace("{VENDEDOR}",
                                                        cliente?.CodigoContable);

                                                    cacheVendedores.Add(
                                                        cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep,
                                                        cliente?.CodigoContable);
                                                }
                                                else
                                                {
                                                    codigoRubro = codigoRubro.Replace("{VENDEDOR}",
                                                        cacheVendedores[cfe.Receptor.TipoDocRecep + cfe.Receptor.DocRecep]);
                                                }
                                            }
                                            else codigoRubro = codigoRubro.Replace("{VENDEDOR}", "");
                                        }

                                        // The loop breaks right after this line is finished, so a
                                        // collection gets exactly one haber line.
                                        pSalida.Write(codigoRubro);
                                    }
                                    else
                                    {
                                        // Aquí se determina el tipo de haber o de pozo
                                        if (cfe.MontoNetoIvaTasaBasica != null &&
                                            cfe.MontoNetoIvaTasaBasica.Value > decimal.Zero &&
                                            !haberIvaBasicaYaEscrito)
                                        {
                                            // Iva básica
                                            if (haberIvaBasica == null)
                                            {
                                                // Looked up on the first CFE that needs it and
                                                // reused for the rest of the call. Find takes the
                                                // first Haber entry with that IndFact.
                                                haberIvaBasica = pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_BASICA);
                                                if (haberIvaBasica == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA Básico.");
                                            }

                                            // The earlier branch check guarantees that a null
                                            // sucursal only reaches templates without {Sucursal}.
                                            // The null Replace is then a no-op.
                                            pSalida.Write(haberIvaBasica.RubroVenta.Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoNetoIvaTasaMinima != null &&
                                                 cfe.MontoNetoIvaTasaMinima.Value > decimal.Zero &&
                                                 !haberIvaMinimaYaEscrito)
                                        {
                                            // Iva mínimo
                                            if (haberIvaMinima == null)
                                            {
                                                // Same lazy first-match lookup as the basic rate,
                                                // keyed by DataDefs.IVA_MINIMA.
                                                haberIvaMinima = pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_MINIMA);
                                                if (haberIvaMinima == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA Mínimo.");
                                            }

                                            pSalida.Write(haberIvaMinima.RubroVenta.Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoNoGravado != null && cfe.MontoNoGravado.Value > decimal.Zero &&
                                                 !haberIvaNoGravadoYaEscrito)
                                        {
                                            // Iva no gravado
                                            if (haberIvaNoGravado == null)
                                            {
                                                // Found by DataDefs.IVA_NO_GRAVADO and cached for
                                                // the call in the same way.
                                                haberIvaNoGravado =
                                                    pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_NO_GRAVADO);
                                                if (haberIvaNoGravado == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA No Gravado.");
                                            }

                                            pSalida.Write(haberIvaNoGravado.RubroVenta.Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoNoFacturable != null && !cfe.MontoNoFacturable.Value.Equals(decimal.Zero) && !haberIvaNoFacturableYaEscrito)
                                        {
                                            // Iva no facturable
                                            if (haberIvaNoFacturable == null)
                                            {
                                                // Unlike the other categories, this one is chosen
                                                // when its amount is non-zero rather than positive,
                                                // so a negative no-facturable amount also gets a
                                                // haber line.
                                                haberIvaNoFacturable = pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_NO_FACTURABLE) ??
                                                                       throw new ApplicationException(
                                                                           "No se encontró la vinculación con el rubro correspondiente al IVA No Facturable.");
                                            }

                                            pSalida.Write(haberIvaNoFacturable.RubroVenta
                                                .Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoExportacionYAsimilados != null &&
                                                 cfe.MontoExportacionYAsimilados.Value > decimal.Zero &&
                                                 !haberIvaExportacionYaEscrito)
                                        {
                                            //Iva exportacion
                                            if (haberIvaExportacion == null)
                                            {
                                                // Export and similar amounts use the entry whose
                                                // IndFact is DataDefs.IVA_EXPORTACION.
                                                haberIvaExportacion =
                                                    pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_EXPORTACION);
                                                if (haberIvaExportacion == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA Exportación.");
                                            }

                                            pSalida.Write(haberIvaExportacion.RubroVenta
                                                .Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoImpuestoPercibido != null &&
                                                 cfe.MontoImpuestoPercibido.Value > decimal.Zero &&
                                                 !haberIvaImpuestoPercibidoYaEscrito)
                                        {
                                            if (haberIvaImpuestoPercibido == null)
                                            {
                                                // Perceived tax uses the entry whose IndFact is
                                                // DataDefs.IVA_PERCIBIDO.
                                                haberIvaImpuestoPercibido =
                                                    pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_PERCIBIDO);
                                                if (haberIvaImpuestoPercibido == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA Percibido.");
                                            }

                                            pSalida.Write(haberIvaImpuestoPercibido.RubroVenta
                                                .Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                        else if (cfe.MontoIvaEnSuspenso != null &&
                                                 cfe.MontoIvaEnSuspenso.Value > decimal.Zero &&
                                                 !haberIvaEnSuspensoYaEscrito)
                                        {
                                            if (haberIvaEnSuspenso == null)
                                            {
                                                // IVA in suspense is the last category checked, so
                                                // it is written only after every earlier positive
                                                // category has its line.
                                                haberIvaEnSuspenso =
                                                    pConfiguracion.Haber.Find(x => x.IndFact == DataDefs.IVA_SUSPENSO);
                                                if (haberIvaEnSuspenso == null)
                                                    throw new ApplicationException(
                                                        "No se encontró la vinculación con el rubro correspondiente al IVA en Suspenso.");
                                            }

                                            pSalida.Write(haberIvaEnSuspenso.RubroVenta
                                                .Replace("{USD}", moneda.CodigoRubro)
                                                .Replace("{Sucursal}", sucursal?.CodigoRubro));
                                        }
                                    }
                                }

                                // Closes the haber column.
                                pSalida.Write(pSeparador);
                                // Every line type in this method calls WriteCfeHeader at the same
                                // point, so the columns between the rubros and the amount line up
                                // across all lines.
                                WriteCfeHeader(pSalida, cfe, null, pSeparador, moneda);

                                // Reset on every pass and set only by the collection haber line.
                                // It is what makes the loop break after that line.
                                var ignorarTotalMontoRetenido = false;
                                if (posicionDebeHaber == 0)
                                {
                                    // The debe amount is the full total, negated for credit notes,
                                    // so a 1220 note prints as -1220.00. InvariantCulture keeps
                                    // '.' as the decimal point whatever the server culture.
                                    pSalida.Write(cfeEsNotaDeCredito
                                        ? (cfe.MontoTotalAPagar.Value * decimal.MinusOne).ToString("F2", CultureInfo.InvariantCulture)
                                        : cfe.MontoTotalAPagar.Value.ToString("F2", CultureInfo.InvariantCulture));

                                    pSalida.Write(pSeparador);
                                    // From here on every pass writes a haber line.
                                    posicionDebeHaber++;
                                }
                                else if (posicionDebeHaber == 1)
                                {
                                    //Buscar el campo a registrar en el Haber
                                    decimal valorHaber = decimal.Zero;
                                    // A collection credits the whole total in one line, with no
                                    // per-category split.
                                    if (cfe.Cobranza != null && cfe.Cobranza.Value)
                                    {
                                        // Cobranza
                                        valorHaber = cfe.MontoTotalAPagar.Value;
                                        ignorarTotalMontoRetenido = true;
                                    }
                                    else
                                    {
                                        // Must follow the same order and conditions as the rubro
                                        // chain above. The flag is set here, after the rubro was
                                        // already written for the same category. If nothing
                                        // matches, the line carries 0.00.
                                        if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica.Value > decimal.Zero && !haberIvaBasicaYaEscrito)
                                        {
                                            haberIvaBasicaYaEscrito = true;
                                            valorHaber = cfe.MontoNetoIvaTasaBasica.Value; //(de TotIva Neto por tasa básica)
                                        }
                                        else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima.Value > decimal.Zero && !haberIvaMinimaYaEscrito)
                                        {
                                            haberIvaMinimaYaEscrito = true;
                                            valorHaber = cfe.MontoNetoIvaTasaMinima.Value; //TotIva Neto por tasa mínima
                                        }
                                        else if (cfe.MontoNoGravado != null && cfe.MontoNoGravado.Value > decimal.Zero && !haberIvaNoGravadoYaEscrito)
                                        {
                                            haberIvaNoGravadoYaEscrito = true;
                                            valorHaber = cfe.MontoNoGravado.Value; //TotMontoNoGrav
                                        }
                                        else if (cfe.MontoNoFacturable != null && !cfe.MontoNoFacturable.Value.Equals(decimal.Zero) && !haberIvaNoFacturableYaEscrito)
                                        {
                                            haberIvaNoFacturableYaEscrito = true;
                                            valorHaber = cfe.MontoNoFacturable.Value; //TotMontoNoFactura
                                        }
                                        else if (cfe.MontoExportacionYAsimilados != null && cfe.MontoExportacionYAsimilados.Value > decimal.Zero && !haberIvaExportacionYaEscrito)
                                        {
                                            haberIvaExportacionYaEscrito = true;
                                            valorHaber = cfe.MontoExportacionYAsimilados.Value; //TotMntExpoyAsim
                                        }
                                        else if (cfe.MontoImpuestoPercibido != null && cfe.MontoImpuestoPercibido.Value > decimal.Zero && !haberIvaImpuestoPercibidoYaEscrito)
                                        {
                                            haberIvaImpuestoPercibidoYaEscrito = true;
                                            valorHaber = cfe.MontoImpuestoPercibido.Value; //TotMntImpuestoPerc
                                        }
                                        else if (cfe.MontoIvaEnSuspenso != null && cfe.MontoIvaEnSuspenso.Value > decimal.Zero && !haberIvaEnSuspensoYaEscrito)
                                        {
                                            haberIvaEnSuspensoYaEscrito = true;
                                            valorHaber = cfe.MontoIvaEnSuspenso.Value; //TotMntIVAenSusp
                                        }
                                    }
                                    // Credit-note amounts are negated on haber lines as on the
                                    // debe line, so both sides keep matching signs.
                                    var valorHaberEscribir = cfeEsNotaDeCredito
                                        ? valorHaber * decimal.MinusOne
                                        : valorHaber;
                                    pSalida.Write(valorHaberEscribir.ToString("F2", CultureInfo.InvariantCulture));
                                    pSalida.Write(pSeparador);
                                }

                                // Tipo de cambio y pozo
                                WriteSeparator(pSalida, pSeparador);
                                // Pesos write the integer 0 with no decimals. Other currencies
                                // write the rate with three decimals: 39.5 becomes 39.500, and a
                                // missing rate becomes 0.000.
                                if (cfe.TipoMoneda == "UYU") pSalida.Write(0);
                                else pSalida.Write((cfe.TipoCambio ?? decimal.Zero).ToString("F3", CultureInfo.InvariantCulture));
                                pSalida.Write(pSeparador);

                                // Libro
                                pSalida.Write(lineaLibro.Libro);
                                // After the newline, a collection breaks out. Any other CFE keeps
                                // looping until each of the seven categories is null, zero or
                                // already written.
                                pSalida.Write(Environment.NewLine);

                                // Aquí se salta la escritura del resto del CFE en caso de ser cobranza
                                if (((cfe.Cobranza != null && cfe.Cobranza.Value)) && ignorarTotalMontoRetenido)
                                    break; // Es Cobranza

                                // Busca si corresponde generar una linea para otro tipo de monto
                                if ((cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica.Value == decimal.Zero || haberIvaBasicaYaEscrito) &&
                                    (cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima.Value == decimal.Zero || haberIvaMinimaYaEscrito) &&
                                    (cfe.MontoExportacionYAsimilados == null || cfe.MontoExportacionYAsimilados.Value == decimal.Zero || haberIvaExportacionYaEscrito) &&
                                    (cfe.MontoImpuestoPercibido == null || cfe.MontoImpuestoPercibido.Value == decimal.Zero || haberIvaImpuestoPercibidoYaEscrito) &&
                                    (cfe.MontoNoFacturable == null || cfe.MontoNoFacturable.Value.Equals(decimal.Zero)  || haberIvaNoFacturableYaEscrito) &&
                                    (cfe.MontoNoGravado == null || cfe.MontoNoGravado.Value == decimal.Zero || haberIvaNoGravadoYaEscrito) &&
                                    (cfe.MontoIvaEnSuspenso == null || cfe.MontoIvaEnSuspenso.Value == decimal.Zero || haberIvaEnSuspensoYaEscrito))
                                    continuarLazo = false;
                            }
                            // Adds one line per positive basic and minimum rate carrying the IVA
                            // itself, separate from the net amounts written above.
                            if((cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica.Value != decimal.Zero) ||
                               (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima.Value != decimal.Zero))
                            {
                                // Debe maquinar un rubro haber de Iva adicional
                                var continuarLazoIvaAdicional = true;
                                // The main loop left both flags set. Here they are reused to mean
                                // that the IVA line for that rate has been written.
                                haberIvaBasicaYaEscrito = false;
                                haberIvaMinimaYaEscrito = false;
                                // At most two passes: basic first, then minimum.
                                while (continuarLazoIvaAdicional)
                                {
                                    pSalida.Write(cfe.FechaComprobante.ToString(@"ddMMyyyy"));
                                    pSalida.Write(pSeparador);

                                    // Debe
                                    pSalida.Write(pSeparador);

                                    // Haber
                                    if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica.Value > decimal.Zero && !haberIvaBasicaYaEscrito)
                                    {
                                        // haberIvaBasica was filled by the main loop whenever the
                                        // net basic amount was positive. RubroIva is written as
                                        // is, with no {USD} or {Sucursal} substitution.
                                        pSalida.Write(haberIvaBasica.RubroIva); // Iva básica
                                    }
                                    else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima.Value > decimal.Zero && !haberIvaMinimaYaEscrito)
                                    {
                                        // Iva mínimo
                                        pSalida.Write(haberIvaMinima.RubroIva);
                                    }

                                    pSalida.Write(pSeparador);

                                    // The debe column above is left empty, so the IVA line is a
                                    // pure credit.
                                    WriteCfeHeader(pSalida, cfe, null, pSeparador, moneda);

                                    //Hasta aquí todo es su originalidad, el monto a ingresar debe ser solo para los conceptos de IVA Adicional
                                    decimal valorHaber = decimal.Zero;
                                    if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica.Value > decimal.Zero && !haberIvaBasicaYaEscrito)
                                    {
                                        haberIvaBasicaYaEscrito = true;
                                        // The tax total is used here, not the net. For net 1000
                                        // with IVA 220 this line carries 220.00, and a null total
                                        // writes 0.00.
                                        valorHaber = cfe.TotalIvaTasaBasica.GetValueOrDefault(); //(de TotIva por tasa básica)
                                    }
                                    else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima.Value > decimal.Zero && !haberIvaMinimaYaEscrito)
                                    {
                                        haberIvaMinimaYaEscrito = true;
                                        valorHaber = cfe.TotalIvaTasaMinima.GetValueOrDefault(); //TotIva por tasa mínima
                                    }

                                    // Negated for credit notes, like every other sales line.
                                    var valorHaberEscribir = cfeEsNotaDeCredito
                                        ? valorHaber * decimal.MinusOne
                                        : valorHaber;
                                    pSalida.Write(valorHaberEscribir.ToString("F2", CultureInfo.InvariantCulture));

                                    pSalida.Write(pSeparador);

                                    // Tipo de cambio y pozo
                                    WriteSeparator(pSalida, pSeparador);
                                    // Same exchange-rate rule as the main lines.
                                    if (cfe.TipoMoneda == "UYU") pSalida.Write(0);
                                    else pSalida.Write((cfe.TipoCambio ?? decimal.Zero).ToString("F3", CultureInfo.InvariantCulture));
                                    pSalida.Write(pSeparador);

                                    // Libro
                                    pSalida.Write(lineaLibro.Libro);
                                    // The end test below looks only at the two IVA categories.
                                    pSalida.Write(Environment.NewLine);

                                    // Busca si corresponde generar una linea para otro tipo de monto
                                    if ((cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica.Value == decimal.Zero || haberIvaBasicaYaEscrito) &&
                                        (cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima.Value == decimal.Zero || haberIvaMinimaYaEscrito))
                                        continuarLazoIvaAdicional = false;
                                }
                            }

                            // Escribe lo referente a la tabla de retención y percepción
                            if (totalesRetencPercep != null)
                            {
                                // RetencionHaber is required only when the CFE actually has
                                // retention or perception entries.
                                if (pConfiguracion.RetencionHaber == null)
                                    throw new
                                        ApplicationException(
                                            "Error al obtener la configuración del tipo del Haber para el caso de que un CFE tenga Montos Retenidos, no se encontró el grupo {RetencionHaber}.");
                                // Each entry becomes one credit line with an empty debe column.
                                // All of them fall inside the non-zero-total guard above.
                                foreach (var retencionPercepcion in totalesRetencPercep)
                                {
                                    int codRetPerc;
                                    // Dashes and D characters are stripped before parsing, so
                                    // "12-34D" reads as 1234. When parsing fails, codRetPerc is 0
                                    // and the lookup searches for code 0.
                                    var isNumeric = int.TryParse(
                                        retencionPercepcion.CodRet.Replace("-", "").Replace("D", "").Trim(),
                                        out codRetPerc);

                                    // Rubro de IR en activo que no debe ir para la exportación del ERP
                                    if (codRetPerc == 2181416)
                                    {
                                        // Entries with this parsed code produce no line.
                                        continue;
                                    }

                                    pSalida.Write(cfe.FechaComprobante.ToString(@"ddMMyyyy"));
                                    pSalida.Write(pSeparador);

                                    // Debe
                                    pSalida.Write(pSeparador);

                                    // Haber
                                    var tablaRetencionPercepcion =
                                        pConfiguracion.RetencionHaber.Find(x => x.Codigo == codRetPerc);
                                    // Each code that is written must exist in RetencionHaber, or
                                    // the whole export stops here.
                                    if(tablaRetencionPercepcion == null)
                                        throw new ApplicationException(string.Format(
                                            "No se encontró un rubro con el código {0}. Revisa la configuración del Libro Diario.", codRetPerc));

                                        // Runs after the null check no matter how it is indented;
                                        // it is not inside the if.
                                        pSalida.Write(tablaRetencionPercepcion.Rubro);

                                    pSalida.Write(pSeparador);

                                    // The value written after the header is the entry's
                                    // ValRetPerc, negated for credit notes.
                                    WriteCfeHeader(pSalida, cfe, null, pSeparador, moneda);

                                    // Valor
                                    pSalida.Write(cfeEsNotaDeCredito
                                        ? (retencionPercepcion.ValRetPerc * decimal.MinusOne).ToString("F2",
                                            CultureInfo.InvariantCulture)
                                        : retencionPercepcion.ValRetPerc.ToString("F2", CultureInfo.InvariantCulture));

                                    pSalida.Write(pSeparador);

                                    // Tipo de cambio y pozo
                                    WriteSeparator(pSalida, pSeparador);
                                    // Same exchange-rate rule as the other lines.
                                    if (cfe.TipoMoneda == "UYU") pSalida.Write(0);
                                    else pSalida.Write((cfe.TipoCambio ?? decimal.Zero).ToString("F3", CultureInfo.InvariantCulture));
                                    pSalida.Write(pSeparador);

                                    // Libro
                                    pSalida.Write(lineaLibro.Libro);
                                    pSalida.Write(Environment.NewLine);
                                }
                            }
                        } // monto a pagar = 0
                    }
                    else
                    {
                        // Resguardos take the first Libros entry of any of these four types, with
                        // no payment-form match. This path does not depend on MontoTotalAPagar.
                        var lineaLibro = pConfiguracion.Libros?.Find(x => 
                            x.TipoCfe == CfeTypes.ETicket || x.TipoCfe == CfeTypes.EResguardo || x.TipoCfe == CfeTypes.ETicketContingencia || x.TipoCfe == CfeTypes.EResguardoContingencia);

                        if (lineaLibro == null) throw new ApplicationException(string.Format("No se encontró la configuración contable del tipo de CFE {0}", cfe.TipoCfe));
                        // Both retention groups are required up front, even for a resguardo with
                        // nothing to write.
                        if (pConfiguracion.RetencionDebe == null || pConfiguracion.RetencionHaber == null) throw new ApplicationException("No existe la configuración contable necesaria para los tipos de CFE e-Ticket o e-Resguardo");

                        // The amounts written below come from this freshly loaded copy, while the
                        // conditions that choose each line read the CFE from the batch.
                        var cfeCompleto = CfeEmitido.Get(cfe.Id, false, true, false, false);
                        // Writes up to two debe lines. With TotalCreditosFiscales 150, a retained
                        // sum of 50 and TotalMontoRetenido 30, this writes 100.00 to the
                        // fiscal-credit rubro and then 30.00 to the retention rubro. With no
                        // retained amount, only the 100.00 line is written.
                        for (var i = 0; i < 2; i++)
                        {
                            // Datos del CFE
                            pSalida.Write(cfe.FechaComprobante.ToString(@"ddMMyyyy"));
                            pSalida.Write(pSeparador);

                            var ignorarTotalMontoRetenido = false;
                            // The fiscal-credit line is written only on the first pass and only
                            // when the credits left after subtracting sumaCreditos are non-zero.
                            if (i == 0
                                && cfe.TotalCreditosFiscales.HasValue &&
                                (cfe.TotalCreditosFiscales.Value - sumaCreditos) != decimal.Zero)
                            {
                                if (string.IsNullOrEmpty(pConfiguracion.RetencionDebe.RubroCreditosFiscales)) throw new ApplicationException("El rubro de créditos fiscales no está configurado en el debe. Revise el Libro Diario.");

                                pSalida.Write(pConfiguracion.RetencionDebe.RubroCreditosFiscales);

                                // With nothing retained there is no second line. Setting i to 1
                                // ends the loop after this pass, and the flag keeps the value on
                                // the fiscal-credit amount.
                                if (cfe.TotalMontoRetenido == null || cfe.TotalMontoRetenido.Value == decimal.Zero)
                                {
                                    i = 1;
                                    ignorarTotalMontoRetenido = true;
                                }
                            }
                            else if (cfe.TotalMontoRetenido != null && cfe.TotalMontoRetenido.Value != decimal.Zero)
                            {
                                // Reached either on the first pass when there is no net fiscal
                                // credit, or on the second pass after the fiscal-credit line.
                                if (string.IsNullOrEmpty(pConfiguracion.RetencionDebe.RubroRetencion))
                                    throw new ApplicationException(
                                        "El rubro de retenciones no está configurado en el debe. Revise el Libro Diario.");

                                pSalida.Write(pConfiguracion.RetencionDebe.RubroRetencion);
                                // Setting i to 1 both ends the loop after this line and selects
                                // the retained amount for the value column.
                                i = 1;
                            }

                            // Debe
                            pSalida.Write(pSeparador);

                            // Haber
                            pSalida.Write(pSeparador);

                            // The rubro above sits in the debe column and the haber column is left
                            // empty, so these are charges.
                            WriteCfeHeader(pSalida, cfe, null, pSeparador, moneda);

                            // Valor
                            pSalida.Write((i == 0 || ignorarTotalMontoRetenido)
                                ? (cfeCompleto.TotalCreditosFiscales.Value - sumaCreditos).ToString("F2", CultureInfo.InvariantCulture) // Crédito fiscal
                                : cfeCompleto.TotalMontoRetenido.Value.ToString("F2", CultureInfo.InvariantCulture)); // Monto retenido
                            // The value is the net fiscal credit or the retained total, chosen by
                            // i and the flag.
                            pSalida.Write(pSeparador);

                            // Tipo de cambio y pozo
                            WriteSeparator(pSalida, pSeparador);
                            // Same exchange-rate rule as the sales lines.
                            if (cfe.TipoMoneda == "UYU") pSalida.Write(0);
                            else pSalida.Write((cfe.TipoCambio ?? decimal.Zero).ToString("F3", CultureInfo.InvariantCulture));
                            pSalida.Write(pSeparador);

                            // Libro
                            pSalida.Write(lineaLibro.Libro);
                            pSalida.Write(Environment.NewLine);
                        }

                        // Each resguardo retention entry becomes one credit line. Unlike the sales
                        // path, values are never negated.
                        foreach (var retencionPercepcion in totalesRetencPercepResg)
                        {
                            int codRetPerc;
                            // Same code parsing as the sales retentions: dashes and D removed, and
                            // 0 when parsing fails.
                            var isNumeric = int.TryParse(
                                retencionPercepcion.CodRet.Replace("-", "").Replace("D", "").Trim(),
                                out codRetPerc);

                            // Rubro de IR en activo que no debe ir para la exportación del ERP
                            if (codRetPerc == 2181416)
                            {
                                continue;
                            }


                            // The date and an empty debe column come first, as on every credit
                            // line.
                            pSalida.Write(cfe.FechaComprobante.ToString(@"ddMMyyyy"));
                            pSalida.Write(pSeparador);

                            // Debe
                            pSalida.Write(pSeparador);

                            // Haber
                            var tablaRetencionPercepcion =
                                pConfiguracion.RetencionHaber.Find(x => x.Codigo == codRetPerc);

                            // An unmapped code stops the export, exactly as on the sales path.
                            if(tablaRetencionPercepcion == null)
                                throw new ApplicationException(string.Format(
                                    "No se encontró un rubro con el código {0}. Revisa la configuración del Libro Diario.", codRetPerc));
                            // The rubro for this code, read from the RetencionHaber table.
                            pSalida.Write(tablaRetencionPercepcion.Rubro);

                            pSalida.Write(pSeparador);

                            WriteCfeHeader(pSalida, cfe, null, pSeparador, moneda);

                            // Valor
                            pSalida.Write(retencionPercepcion.ValRetPerc.ToString("F2", CultureInfo.InvariantCulture)); // Monto retenido
                            pSalida.Write(pSeparador);

                            // Tipo de cambio y pozo
                            WriteSeparator(pSalida, pSeparador);
                            // Same exchange-rate rule as every other line type.
                            if (cfe.TipoMoneda == "UYU") pSalida.Write(0);
                            else pSalida.Write((cfe.TipoCambio ?? decimal.Zero).ToString("F3", CultureInfo.InvariantCulture));
                            pSalida.Write(pSeparador);

                            // Libro
                            pSalida.Write(lineaLibro.Libro);
                            pSalida.Write(Environment.NewLine);
                        }
                    }
                }
            }
        }
    }
}
