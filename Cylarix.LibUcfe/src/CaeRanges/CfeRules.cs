/*
 * Turns a parsed CFE XML document into the internal CfeBase record, then decides whether that
 * record must be sent to DGI. The ToTipoCfe extension overloads map each per-family XML type enum
 * onto the shared TipoCfe enum, and the Is...Family predicates group TipoCfe values back into
 * families. BuildCfeBase copies the dates, DGI branch code, payment form, currency and totals out
 * of the XML item, then fills any missing VAT rates from the Pos. ExceedsSendThreshold and
 * MustSendCfeToDgi convert that record's taxable amounts to UI, using the Pos values found by
 * _ObtenerValorUiYearAnterior, and compare the result with a UI threshold. MustSendCfeToDgi also
 * forces sending for a Pos-wide flag, for non-e-Ticket types and for withholdings found by
 * HasWithholdingOrPerception.
 */
using System;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.LibUcfe.Dal;
using TipoCfe = Cylarix.LibUcfe.Entities.TipoCfe;

namespace CaeRanges
{
    /// <summary>
    /// Static helpers with no fields. Every method works only on its arguments, the Pos passed in
    /// and ClientParameters, so calls can come in any order.
    /// </summary>
    internal static class CfeRules
    {
        /// <summary>
        /// Maps the e-Ticket XML enum, including its CtaAjena and Contingencia variants, one to one
        /// onto TipoCfe. Any value not listed, such as an out-of-range integer cast to the enum,
        /// throws ApplicationException instead of returning a default.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_TckTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_TckTipoCFE.ETicket:
                    return TipoCfe.ETicket;
                case IdDoc_TckTipoCFE.NotaCreditoETicket:
                    return TipoCfe.NotaCreditoETicket;
                case IdDoc_TckTipoCFE.NotaDebitoETicket:
                    return TipoCfe.NotaDebitoETicket;
                case IdDoc_TckTipoCFE.ETicketContingencia:
                    return TipoCfe.ETicketContingencia;
                case IdDoc_TckTipoCFE.NotaCreditoETicketContingencia:
                    return TipoCfe.NotaCreditoETicketContingencia;
                case IdDoc_TckTipoCFE.NotaDebitoETicketContingencia:
                    return TipoCfe.NotaDebitoETicketContingencia;
                case IdDoc_TckTipoCFE.ETicketCtaAjena:
                    return TipoCfe.ETicketCtaAjena;
                case IdDoc_TckTipoCFE.NotaCreditoETicketCtaAjena:
                    return TipoCfe.NotaCreditoETicketCtaAjena;
                case IdDoc_TckTipoCFE.NotaDebitoETicketCtaAjena:
                    return TipoCfe.NotaDebitoETicketCtaAjena;
                case IdDoc_TckTipoCFE.ETicketCtaAjenaContingencia:
                    return TipoCfe.ETicketCtaAjenaContingencia;
                case IdDoc_TckTipoCFE.NotaCreditoETicketCtaAjenaContingencia:
                    return TipoCfe.NotaCreditoETicketCtaAjenaContingencia;
                case IdDoc_TckTipoCFE.NotaDebitoETicketCtaAjenaContingencia:
                    return TipoCfe.NotaDebitoETicketCtaAjenaContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}",tipo));
            }
        }

        /// <summary>
        /// Same one-to-one mapping for the e-Factura XML enum. The twelve listed values cover the
        /// base document, credit and debit notes, and their Contingencia and CtaAjena forms;
        /// anything else throws.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_FactTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_FactTipoCFE.EFactura:
                    return TipoCfe.EFactura;
                case IdDoc_FactTipoCFE.NotaCreditoEFactura:
                    return TipoCfe.NotaCreditoEFactura;
                case IdDoc_FactTipoCFE.NotaDebitoEFactura:
                    return TipoCfe.NotaDebitoEFactura;
                case IdDoc_FactTipoCFE.EFacturaContingencia:
                    return TipoCfe.EFacturaContingencia;
                case IdDoc_FactTipoCFE.NotaCreditoEFacturaContingencia:
                    return TipoCfe.NotaCreditoEFacturaContingencia;
                case IdDoc_FactTipoCFE.NotaDebitoEFacturaContingencia:
                    return TipoCfe.NotaDebitoEFacturaContingencia;
                case IdDoc_FactTipoCFE.EFacturaCtaAjena:
                    return TipoCfe.EFacturaCtaAjena;
                case IdDoc_FactTipoCFE.NotaCreditoEFacturaCtaAjena:
                    return TipoCfe.NotaCreditoEFacturaCtaAjena;
                case IdDoc_FactTipoCFE.NotaDebitoEFacturaCtaAjena:
                    return TipoCfe.NotaDebitoEFacturaCtaAjena;
                case IdDoc_FactTipoCFE.EFacturaCtaAjenaContingencia:
                    return TipoCfe.EFacturaCtaAjenaContingencia;
                case IdDoc_FactTipoCFE.NotaCreditoEFacturaCtaAjenaContingencia:
                    return TipoCfe.NotaCreditoEFacturaCtaAjenaContingencia;
                case IdDoc_FactTipoCFE.NotaDebitoEFacturaCtaAjenaContingencia:
                    return TipoCfe.NotaDebitoEFacturaCtaAjenaContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Only the two e-Remito values are accepted; any other value throws ApplicationException.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_RemTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_RemTipoCFE.ERemito:
                    return TipoCfe.ERemito;
                case IdDoc_RemTipoCFE.ERemitoContingencia:
                    return TipoCfe.ERemitoContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Only the two e-Resguardo values are accepted; any other value throws
        /// ApplicationException.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_ResgTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_ResgTipoCFE.EResguardo:
                    return TipoCfe.EResguardo;
                case IdDoc_ResgTipoCFE.EResguardoContingencia:
                    return TipoCfe.EResguardoContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Maps the six export e-Factura values, normal and Contingencia, and throws for anything
        /// else.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_Fact_ExpTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_Fact_ExpTipoCFE.EFacturaExp:
                    return TipoCfe.EFacturaExp;
                case IdDoc_Fact_ExpTipoCFE.NotaCreditoEFacturaExp:
                    return TipoCfe.NotaCreditoEFacturaExp;
                case IdDoc_Fact_ExpTipoCFE.NotaDebitoEFacturaExp:
                    return TipoCfe.NotaDebitoEFacturaExp;
                case IdDoc_Fact_ExpTipoCFE.EFacturaExpContingencia:
                    return TipoCfe.EFacturaExpContingencia;
                case IdDoc_Fact_ExpTipoCFE.NotaCreditoEFacturaExpContingencia:
                    return TipoCfe.NotaCreditoEFacturaExpContingencia;
                case IdDoc_Fact_ExpTipoCFE.NotaDebitoEFacturaExpContingencia:
                    return TipoCfe.NotaDebitoEFacturaExpContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Only the two export e-Remito values are accepted; any other value throws
        /// ApplicationException.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_Rem_ExpTipoCFE tipo)
        {
            switch (tipo)
            {
                case IdDoc_Rem_ExpTipoCFE.ERemitoExp:
                    return TipoCfe.ERemitoExp;
                case IdDoc_Rem_ExpTipoCFE.ERemitoExpContingencia:
                    return TipoCfe.ERemitoExpContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Maps the six e-Boleta values, normal and Contingencia, and throws for anything else.
        /// </summary>
        public static TipoCfe ToTipoCfe(this IdDoc_BoletaTipoCFE tipo)
        {
            switch(tipo)
            {
                case IdDoc_BoletaTipoCFE.EBoletaEntrada:
                    return TipoCfe.EBoletaEntrada;
                case IdDoc_BoletaTipoCFE.NotaCreditoEBoletaEntrada:
                    return TipoCfe.NotaCreditoEBoletaEntrada;
                case IdDoc_BoletaTipoCFE.NotaDebitoEBoletaEntrada:
                    return TipoCfe.NotaDebitoEBoletaEntrada;
                case IdDoc_BoletaTipoCFE.EBoletaEntradaContingencia:
                    return TipoCfe.EBoletaEntradaContingencia;
                case IdDoc_BoletaTipoCFE.NotaCreditoEBoletaEntradaContingencia:
                    return TipoCfe.NotaCreditoEBoletaEntradaContingencia;
                case IdDoc_BoletaTipoCFE.NotaDebitoEBoletaEntradaContingencia:
                    return TipoCfe.NotaDebitoEBoletaEntradaContingencia;
                default:
                    throw new ApplicationException(string.Format("Util_DgiInternoComprobantes.ConversorTipo: Conversor tipo no conocido para el tipo {0}", tipo));
            }
        }

        /// <summary>
        /// Builds the record from the CFE's Item and picks the branch by the Item's runtime type
        /// name. Each branch copies only the fields its XML type carries. Item types that no case
        /// names return null, and then the signature-date and VAT-rate fallbacks below are skipped.
        /// ExceedsSendThreshold and MustSendCfeToDgi later read the FechaFirma, currency and amount
        /// fields set here.
        /// </summary>
        public static CfeBase BuildCfeBase(CFE miCfe, Pos pos)
        {
            // The record is created as CfeEmitido and returned as CfeBase. Fields that no branch
            // assigns keep the values the constructor gives them.
            CfeEmitido nuevoComprobante = new CfeEmitido();
            
            // The match is on the type's Name string. A subclass or a renamed XML type therefore
            // falls to the default branch instead of failing at compile time.
            switch (miCfe.Item.GetType().Name)
            {
                case "CFEDefTypeEFact":
                    CFEDefTypeEFact miFac = (CFEDefTypeEFact)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miFac.Encabezado.IdDoc.FchEmis;
                    // TmstFirma is converted to local time before it is stored. This keeps
                    // FechaFirma on the same local clock as the DateTime.Now fallbacks used later.
                    nuevoComprobante.FechaFirma = miFac.TmstFirma.ToLocalTime();
                    int C_Sucursal;
                    // int.TryParse fails on a null, empty or non-numeric branch code. In that case
                    // the build stops with ApplicationException instead of storing zero.
                    if (!int.TryParse(miFac.Encabezado.Emisor.CdgDGISucur, out C_Sucursal))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = C_Sucursal;
                    // Item1 maps to Contado and Item2 to Credito. Any other enum value throws
                    // BugException, so a record is never built with an unknown payment form.
                    if (miFac.Encabezado.IdDoc.FmaPago == IdDoc_FactFmaPago.Item1)
                        nuevoComprobante.FormaPago = FormaPago.Contado;
                    else
                        if (miFac.Encabezado.IdDoc.FmaPago == IdDoc_FactFmaPago.Item2)
                        nuevoComprobante.FormaPago = FormaPago.Credito;
                    else
                        throw new BugException("Util_DgiInternoComprobantes error: CrearCfeComoBase forma de pago inválida");
                    // TipoMoneda stores the enum's ToString() name. The threshold methods compare
                    // this text with "UYU", so the member name decides whether a currency
                    // conversion happens.
                    nuevoComprobante.TipoMoneda = miFac.Encabezado.Totales.TpoMoneda.ToString();
                    // Each optional total is copied only when its XmlSerializer Specified flag is
                    // true. When the element is absent, the property is not assigned here, and the
                    // threshold sums skip any amount without a value.
                    if (miFac.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miFac.Encabezado.Totales.TpoCambio;
                    if (miFac.Encabezado.Totales.MntNoGrvSpecified)
                        nuevoComprobante.MontoNoGravado = miFac.Encabezado.Totales.MntNoGrv;
                    if (miFac.Encabezado.Totales.MntExpoyAsimSpecified)
                        nuevoComprobante.MontoExportacionYAsimilados = miFac.Encabezado.Totales.MntExpoyAsim;
                    if (miFac.Encabezado.Totales.MntImpuestoPercSpecified)
                        nuevoComprobante.MontoImpuestoPercibido = miFac.Encabezado.Totales.MntImpuestoPerc;
                    if (miFac.Encabezado.Totales.MntIVaenSuspSpecified)
                        nuevoComprobante.MontoIvaEnSuspenso = miFac.Encabezado.Totales.MntIVaenSusp;
                    if (miFac.Encabezado.Totales.MntNetoIvaTasaMinSpecified)
                        nuevoComprobante.MontoNetoIvaTasaMinima = miFac.Encabezado.Totales.MntNetoIvaTasaMin;
                    if (miFac.Encabezado.Totales.MntNetoIVATasaBasicaSpecified)
                        nuevoComprobante.MontoNetoIvaTasaBasica = miFac.Encabezado.Totales.MntNetoIVATasaBasica;
                    if (miFac.Encabezado.Totales.MntNetoIVAOtraSpecified)
                        nuevoComprobante.MontoNetoIvaOtraTasa = miFac.Encabezado.Totales.MntNetoIVAOtra;
                    // The e-Factura and e-Ticket branches are the only ones that read VAT rates
                    // from the XML. When a rate is absent there, the Pos fallback after the switch
                    // fills it.
                    if (miFac.Encabezado.Totales.IVATasaMinSpecified)
                        nuevoComprobante.IvaTasaMinima = miFac.Encabezado.Totales.IVATasaMin;
                    if (miFac.Encabezado.Totales.IVATasaBasicaSpecified)
                        nuevoComprobante.IvaTasaBasica = miFac.Encabezado.Totales.IVATasaBasica;
                    if (miFac.Encabezado.Totales.MntIVATasaMinSpecified)
                        nuevoComprobante.TotalIvaTasaMinima = miFac.Encabezado.Totales.MntIVATasaMin;
                    if (miFac.Encabezado.Totales.MntIVATasaBasicaSpecified)
                        nuevoComprobante.TotalIvaTasaBasica = miFac.Encabezado.Totales.MntIVATasaBasica;
                    if (miFac.Encabezado.Totales.MntIVAOtraSpecified)
                        nuevoComprobante.TotalIvaOtraTasa = miFac.Encabezado.Totales.MntIVAOtra;
                    // MntTotal and MntPagar are copied unconditionally because they have no
                    // Specified flag.
                    nuevoComprobante.MontoTotal = miFac.Encabezado.Totales.MntTotal;
                    if (miFac.Encabezado.Totales.MntTotRetenidoSpecified)
                        nuevoComprobante.TotalMontoRetenido = miFac.Encabezado.Totales.MntTotRetenido;
                    if (miFac.Encabezado.Totales.MntTotCredFiscSpecified)
                        nuevoComprobante.TotalCreditosFiscales = miFac.Encabezado.Totales.MntTotCredFisc;
                    if (miFac.Encabezado.Totales.MontoNFSpecified)
                        nuevoComprobante.MontoNoFacturable = miFac.Encabezado.Totales.MontoNF;
                    nuevoComprobante.MontoTotalAPagar = miFac.Encabezado.Totales.MntPagar;
                    break;
                
                // The e-Remito branch assigns no currency and no amounts. TipoMoneda therefore
                // stays as constructed, and a null TipoMoneda is treated as local currency by the
                // threshold methods.
                case "CFEDefTypeERem":
                    CFEDefTypeERem miRem = (CFEDefTypeERem)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miRem.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miRem.TmstFirma.ToLocalTime();
                    int CasaDgiRem;
                    if (!int.TryParse(miRem.Encabezado.Emisor.CdgDGISucur, out CasaDgiRem))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = CasaDgiRem;
                    break;

                // The e-Resguardo branch copies the currency and TotalMontoRetenido without
                // checking a Specified flag. Credits are copied only when flagged, and no taxable
                // amounts are set.
                case "CFEDefTypeEResg":
                    CFEDefTypeEResg miResg = (CFEDefTypeEResg)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miResg.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miResg.TmstFirma.ToLocalTime();
                    int CasaDgiResg;
                    if (!int.TryParse(miResg.Encabezado.Emisor.CdgDGISucur, out CasaDgiResg))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = CasaDgiResg;
                    nuevoComprobante.TipoMoneda = miResg.Encabezado.Totales.TpoMoneda.ToString();
                    if (miResg.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miResg.Encabezado.Totales.TpoCambio;
                    nuevoComprobante.TotalMontoRetenido = miResg.Encabezado.Totales.MntTotRetenido;
                    if (miResg.Encabezado.Totales.MntTotCredFiscSpecified)
                        nuevoComprobante.TotalCreditosFiscales = miResg.Encabezado.Totales.MntTotCredFisc;
                    break;

                // The e-Ticket branch copies the same fields as the e-Factura branch, in the same
                // order, from its own XML types.
                case "CFEDefTypeETck":
                    CFEDefTypeETck miTck = (CFEDefTypeETck)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miTck.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miTck.TmstFirma.ToLocalTime();
                    int CasaDgiTck;
                    if (!int.TryParse(miTck.Encabezado.Emisor.CdgDGISucur, out CasaDgiTck))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = CasaDgiTck;
                    if (miTck.Encabezado.IdDoc.FmaPago == IdDoc_TckFmaPago.Item1)
                        nuevoComprobante.FormaPago = FormaPago.Contado;
                    else
                        if (miTck.Encabezado.IdDoc.FmaPago == IdDoc_TckFmaPago.Item2)
                        nuevoComprobante.FormaPago = FormaPago.Credito;
                    else
                        throw new BugException("Util_DgiInternoComprobantes error: CrearCfeComoBase forma de pago inválida");
                    nuevoComprobante.TipoMoneda = miTck.Encabezado.Totales.TpoMoneda.ToString();
                    if (miTck.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miTck.Encabezado.Totales.TpoCambio;
                    if (miTck.Encabezado.Totales.MntNoGrvSpecified)
                        nuevoComprobante.MontoNoGravado = miTck.Encabezado.Totales.MntNoGrv;
                    if (miTck.Encabezado.Totales.MntExpoyAsimSpecified)
                        nuevoComprobante.MontoExportacionYAsimilados = miTck.Encabezado.Totales.MntExpoyAsim;
                    if (miTck.Encabezado.Totales.MntImpuestoPercSpecified)
                        nuevoComprobante.MontoImpuestoPercibido = miTck.Encabezado.Totales.MntImpuestoPerc;
                    if (miTck.Encabezado.Totales.MntIVaenSuspSpecified)
                        nuevoComprobante.MontoIvaEnSuspenso = miTck.Encabezado.Totales.MntIVaenSusp;
                    if (miTck.Encabezado.Totales.MntNetoIvaTasaMinSpecified)
                        nuevoComprobante.MontoNetoIvaTasaMinima = miTck.Encabezado.Totales.MntNetoIvaTasaMin;
                    if (miTck.Encabezado.Totales.MntNetoIVATasaBasicaSpecified)
                        nuevoComprobante.MontoNetoIvaTasaBasica = miTck.Encabezado.Totales.MntNetoIVATasaBasica;
                    if (miTck.Encabezado.Totales.MntNetoIVAOtraSpecified)
                        nuevoComprobante.MontoNetoIvaOtraTasa = miTck.Encabezado.Totales.MntNetoIVAOtra;
                    if (miTck.Encabezado.Totales.IVATasaMinSpecified)
                        nuevoComprobante.IvaTasaMinima = miTck.Encabezado.Totales.IVATasaMin;
                    if (miTck.Encabezado.Totales.IVATasaBasicaSpecified)
                        nuevoComprobante.IvaTasaBasica = miTck.Encabezado.Totales.IVATasaBasica;
                    if (miTck.Encabezado.Totales.MntIVATasaMinSpecified)
                        nuevoComprobante.TotalIvaTasaMinima = miTck.Encabezado.Totales.MntIVATasaMin;
                    if (miTck.Encabezado.Totales.MntIVATasaBasicaSpecified)
                        nuevoComprobante.TotalIvaTasaBasica = miTck.Encabezado.Totales.MntIVATasaBasica;
                    if (miTck.Encabezado.Totales.MntIVAOtraSpecified)
                        nuevoComprobante.TotalIvaOtraTasa = miTck.Encabezado.Totales.MntIVAOtra;
                    nuevoComprobante.MontoTotal = miTck.Encabezado.Totales.MntTotal;
                    if (miTck.Encabezado.Totales.MntTotRetenidoSpecified)
                        nuevoComprobante.TotalMontoRetenido = miTck.Encabezado.Totales.MntTotRetenido;
                    if (miTck.Encabezado.Totales.MntTotCredFiscSpecified)
                        nuevoComprobante.TotalCreditosFiscales = miTck.Encabezado.Totales.MntTotCredFisc;
                    if (miTck.Encabezado.Totales.MontoNFSpecified)
                        nuevoComprobante.MontoNoFacturable = miTck.Encabezado.Totales.MontoNF;
                    nuevoComprobante.MontoTotalAPagar = miTck.Encabezado.Totales.MntPagar;
                    break;

                // The export e-Factura branch sets MontoExportacionYAsimilados unconditionally and
                // carries no VAT breakdown. Its VAT rates therefore always come from the Pos
                // below.
                case "CFEDefTypeEFact_Exp":
                    CFEDefTypeEFact_Exp miFact_Exp = (CFEDefTypeEFact_Exp)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miFact_Exp.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miFact_Exp.TmstFirma.ToLocalTime();
                    int C_Sucursal_Fact_Exp;
                    if (!int.TryParse(miFact_Exp.Encabezado.Emisor.CdgDGISucur, out C_Sucursal_Fact_Exp))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = C_Sucursal_Fact_Exp;
                    if (miFact_Exp.Encabezado.IdDoc.FmaPago == IdDoc_Fact_ExpFmaPago.Item1)
                        nuevoComprobante.FormaPago = FormaPago.Contado;
                    else
                        if (miFact_Exp.Encabezado.IdDoc.FmaPago == IdDoc_Fact_ExpFmaPago.Item2)
                        nuevoComprobante.FormaPago = FormaPago.Credito;
                    else
                        throw new BugException("Util_DgiInternoComprobantes error: CrearCfeComoBase forma de pago inválida");
                    nuevoComprobante.TipoMoneda = miFact_Exp.Encabezado.Totales.TpoMoneda.ToString();
                    if (miFact_Exp.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miFact_Exp.Encabezado.Totales.TpoCambio;
                    nuevoComprobante.MontoExportacionYAsimilados = miFact_Exp.Encabezado.Totales.MntExpoyAsim;
                    nuevoComprobante.MontoTotal = miFact_Exp.Encabezado.Totales.MntTotal;
                    if (miFact_Exp.Encabezado.Totales.MontoNFSpecified)
                        nuevoComprobante.MontoNoFacturable = miFact_Exp.Encabezado.Totales.MontoNF;
                    nuevoComprobante.MontoTotalAPagar = miFact_Exp.Encabezado.Totales.MntPagar;
                    break;

                // The export e-Remito branch copies currency, the export amount and the total, but
                // no payment form and no MntPagar.
                case "CFEDefTypeERem_Exp":
                    CFEDefTypeERem_Exp miRem_Exp = (CFEDefTypeERem_Exp)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miRem_Exp.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miRem_Exp.TmstFirma.ToLocalTime();
                    int C_Sucursal_Rem_Exp;
                    if (!int.TryParse(miRem_Exp.Encabezado.Emisor.CdgDGISucur, out C_Sucursal_Rem_Exp))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = C_Sucursal_Rem_Exp;
                    nuevoComprobante.TipoMoneda = miRem_Exp.Encabezado.Totales.TpoMoneda.ToString();
                    if (miRem_Exp.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miRem_Exp.Encabezado.Totales.TpoCambio;
                    nuevoComprobante.MontoExportacionYAsimilados = miRem_Exp.Encabezado.Totales.MntExpoyAsim;
                    nuevoComprobante.MontoTotal = miRem_Exp.Encabezado.Totales.MntTotal;
                    break;

                // Of the taxable amounts, the e-Boleta branch copies only MntNoGrv and
                // MntIVaenSusp, plus the withheld total. It never sets VAT rates or
                // MntTotCredFisc.
                case "CFEDefTypeEBoleta":
                    CFEDefTypeEBoleta miBoleta = (CFEDefTypeEBoleta)miCfe.Item;
                    nuevoComprobante.FechaComprobante = miBoleta.Encabezado.IdDoc.FchEmis;
                    nuevoComprobante.FechaFirma = miBoleta.TmstFirma.ToLocalTime();
                    int C_Sucursal_miBoleta;
                    if (!int.TryParse(miBoleta.Encabezado.Emisor.CdgDGISucur, out C_Sucursal_miBoleta))
                        throw new ApplicationException("Util_DgiInternoComprobantes CrearCfeComoBase error Casa DGI (sucursal) invalida");
                    nuevoComprobante.CodigoCasaDgi = C_Sucursal_miBoleta;
                    if (miBoleta.Encabezado.IdDoc.FmaPago == IdDoc_BoletaFmaPago.Item1)
                        nuevoComprobante.FormaPago = FormaPago.Contado;
                    else
                        if (miBoleta.Encabezado.IdDoc.FmaPago == IdDoc_BoletaFmaPago.Item2)
                        nuevoComprobante.FormaPago = FormaPago.Credito;
                    else
                        throw new BugException("Util_DgiInternoComprobantes error: CrearCfeComoBase forma de pago inválida");
                    nuevoComprobante.TipoMoneda = miBoleta.Encabezado.Totales.TpoMoneda.ToString();
                    if (miBoleta.Encabezado.Totales.TpoCambioSpecified)
                        nuevoComprobante.TipoCambio = miBoleta.Encabezado.Totales.TpoCambio;
                    if (miBoleta.Encabezado.Totales.MntNoGrvSpecified)
                        nuevoComprobante.MontoNoGravado = miBoleta.Encabezado.Totales.MntNoGrv;
                    if (miBoleta.Encabezado.Totales.MntIVaenSuspSpecified)
                        nuevoComprobante.MontoIvaEnSuspenso = miBoleta.Encabezado.Totales.MntIVaenSusp;
                    nuevoComprobante.MontoTotal = miBoleta.Encabezado.Totales.MntTotal;
                    if (miBoleta.Encabezado.Totales.MntTotRetenidoSpecified)
                        nuevoComprobante.TotalMontoRetenido = miBoleta.Encabezado.Totales.MntTotRetenido;
                    if (miBoleta.Encabezado.Totales.MontoNFSpecified)
                        nuevoComprobante.MontoNoFacturable = miBoleta.Encabezado.Totales.MontoNF;
                    nuevoComprobante.MontoTotalAPagar = miBoleta.Encabezado.Totales.MntPagar;
                    break;

                // Unhandled Item types return null straight away, so pos is never read for them.
                default:
                    return null;
            }

            // If the signature timestamp ended up as DateTime.MinValue, it is replaced with the
            // current local time truncated to whole seconds. For example, 10:15:42.789 becomes
            // 10:15:42.000, keeping the Kind of DateTime.Now. This also keeps the later
            // AddYears(-1) away from year 1.
            if (nuevoComprobante.FechaFirma == DateTime.MinValue)
            {
                DateTime LocalNow = DateTime.Now;
                LocalNow = new DateTime(LocalNow.Year, LocalNow.Month, LocalNow.Day, LocalNow.Hour, LocalNow.Minute, LocalNow.Second, LocalNow.Kind);
                nuevoComprobante.FechaFirma = LocalNow;
            }

            // A rate taken from the XML wins; otherwise the Pos rate is used. If the Pos has no
            // rate either, the build fails, so every non-null result carries both rates.
            if (!nuevoComprobante.IvaTasaMinima.HasValue)
            {
                nuevoComprobante.IvaTasaMinima = pos.IvaTasaMinima;
                if (!nuevoComprobante.IvaTasaMinima.HasValue)
                    throw new ApplicationException("Util_DgiInternoComprobantes error: CrearCfeComoBase, la tasa mínima no está definida");
            }

            // The basic rate follows the same rule and is checked after the minimum rate, so a Pos
            // missing both reports the minimum rate first.
            if (!nuevoComprobante.IvaTasaBasica.HasValue)
            {
                nuevoComprobante.IvaTasaBasica = pos.IvaTasaBasica;
                if (!nuevoComprobante.IvaTasaBasica.HasValue)
                    throw new ApplicationException("Util_DgiInternoComprobantes error: CrearCfeComoBase, la tasa básica no está definida");
            }
            return nuevoComprobante;
        }

        /// <summary>
        /// Returns true when an e-Ticket or e-Boleta shows any nonzero withholding or perception,
        /// whether in the header totals or in a detail line; every other Item type gives false. The
        /// checks run as header amounts, then the header RetencPercep list, then the detail lines,
        /// and return at the first nonzero value.
        /// </summary>
        internal static bool HasWithholdingOrPerception(CFE miCfe)
        {
            CFEDefTypeETck miTck;
            CFEDefTypeEBoleta miBoleta;

            miTck = miCfe.Item as CFEDefTypeETck;
            if (miTck != null)
            {
                // A Specified amount of exactly 0 counts as no withholding; MntTotCredFisc on the
                // next check follows the same rule.
                if ((miTck.Encabezado.Totales.MntTotRetenidoSpecified) && (miTck.Encabezado.Totales.MntTotRetenido != 0))
                    return true;
                if ((miTck.Encabezado.Totales.MntTotCredFiscSpecified) && (miTck.Encabezado.Totales.MntTotCredFisc != 0))
                    return true;

                // A null or empty RetencPercep array is skipped. Any entry whose ValRetPerc is not
                // zero counts, so negative values also return true.
                if (miTck.Encabezado.Totales.RetencPercep != null && miTck.Encabezado.Totales.RetencPercep.Length > 0)
                    foreach (TotalesRetencPercep miRetenc in miTck.Encabezado.Totales.RetencPercep)
                        if (miRetenc.ValRetPerc != 0)
                            return true;

                // Each detail line's own RetencPercep list is checked with the same nonzero rule
                // as the header list.
                foreach (Item_Det_Fact miItemDet in miTck.Detalle)
                {
                    if (miItemDet.RetencPercep != null && miItemDet.RetencPercep.Length > 0)
                        foreach (RetPerc miRetenc in miItemDet.RetencPercep)
                            if (miRetenc.ValRetPerc != 0)
                                return true;
                }
            }

            // The e-Boleta checks have no MntTotCredFisc test, which matches BuildCfeBase not
            // copying that total for e-Boleta.
            miBoleta = miCfe.Item as CFEDefTypeEBoleta;
            if (miBoleta != null)
            {
                if ((miBoleta.Encabezado.Totales.MntTotRetenidoSpecified) && (miBoleta.Encabezado.Totales.MntTotRetenido != 0))
                    return true;

                if (miBoleta.Encabezado.Totales.RetencPercep != null && miBoleta.Encabezado.Totales.RetencPercep.Length > 0)
                    foreach (Totales_BoletaRetencPercep miRetenc in miBoleta.Encabezado.Totales.RetencPercep)
                        if (miRetenc.ValRetPerc != 0)
                            return true;

                // Detail lines of an e-Boleta are scanned the same way as e-Ticket lines, using
                // the e-Boleta item type.
                foreach (Item_Det_Boleta miItemDet in miBoleta.Detalle)
                {
                    if (miItemDet.RetencPercep != null && miItemDet.RetencPercep.Length > 0)
                        foreach (RetPerc miRetenc in miItemDet.RetencPercep)
                            if (miRetenc.ValRetPerc != 0)
                                return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the UI value keyed to the year before dateTime, using an int key built as
        /// Year*10000+1231 of that previous year; a date in 2024 gives 20231231. An exact match on
        /// FechaValorUi returns ValorUi, and an earlier stored key returns SiguienteValorUi when
        /// that is present. A later stored key, a missing next value, or a missing FechaValorUi or
        /// ValorUi all return null.
        /// </summary>
        private static decimal? _ObtenerValorUiYearAnterior(DateTime dateTime, Pos miPos)
        {
            // Only Year is used after this step, so a February 29 landing on February 28 does not
            // matter.
            dateTime = dateTime.AddYears(-1);
            Int32 yearAnteriorAMedianoche = (dateTime.Year * 10000) + 1231;

            if ((!miPos.FechaValorUi.HasValue) || (!miPos.ValorUi.HasValue))
                return null;

            if (yearAnteriorAMedianoche == miPos.FechaValorUi.Value) return miPos.ValorUi.Value;
            // For example, a stored key of 20221231 against a requested 20231231 returns
            // SiguienteValorUi, if the Pos has one.
            if (miPos.FechaValorUi.Value < yearAnteriorAMedianoche && miPos.SiguienteValorUi.HasValue) return miPos.SiguienteValorUi.Value;

            return null;
        }

        /// <summary>
        /// Returns the payments UI value for dateTime's own year, keyed as Year*10000+101, so 2024
        /// gives 20240101. The lookup mirrors _ObtenerValorUiYearAnterior against the MediosPago
        /// fields: an exact key returns ValorUiMediosPago, and an earlier key with a next value
        /// returns SiguienteValorUiMediosPago. Every other case, including missing payment fields,
        /// falls back to the previous-year UI value, which can itself be null.
        /// </summary>
        public static decimal? GetUiValueForPayments(DateTime dateTime, Pos miPos)
        {
            Int32 yearActualAMedianoche = (dateTime.Year * 10000) + 101;

            if ((!miPos.FechaValorUiMediosPago.HasValue) || (!miPos.ValorUiMediosPago.HasValue))
                return _ObtenerValorUiYearAnterior(dateTime, miPos);

            if (yearActualAMedianoche == miPos.FechaValorUiMediosPago.Value) return miPos.ValorUiMediosPago.Value;
            if (miPos.FechaValorUiMediosPago.Value < yearActualAMedianoche && miPos.SiguienteValorUiMediosPago.HasValue) return miPos.SiguienteValorUiMediosPago.Value;

            return _ObtenerValorUiYearAnterior(dateTime, miPos);
        }

        /// <summary>
        /// Resolves the threshold in UI units. A value from ClientParameters for fechaActualPos
        /// wins, then the Pos setting, and the fixed 5000 is used only when both are missing. miPos
        /// is read only in the fallback.
        /// </summary>
        private static decimal ObtenerMontoEnUiParaEnviarDgi(Pos miPos, DateTime fechaActualPos)
        {
            decimal? valorUi = ClientParameters.ObtenerValorUiMps().ObtenerValorUi(fechaActualPos);
            if (valorUi.HasValue)
                return valorUi.Value;
            else if (!miPos.MontoEnUiParaEnviarDgi.HasValue)
                return 5000;
            else
                return miPos.MontoEnUiParaEnviarDgi.Value;
        }

        /// <summary>
        /// Returns a fixed amount that does not depend on Pos or ClientParameters, unlike the UI
        /// threshold from ObtenerMontoEnUiParaEnviarDgi.
        /// </summary>
        public static decimal GetDefaultThresholdAmount()
        {
            return 40000;
        }

        /// <summary>
        /// Returns true when the record's taxable amounts, converted to UI, exceed the UI
        /// threshold. Unlike MustSendCfeToDgi, it applies no type-family or withholding rules. When
        /// FechaFirma is missing, DateTime.Now is used both for the UI value and for the threshold
        /// lookup.
        /// </summary>
        internal static bool ExceedsSendThreshold(CfeBase nuevoComprobante, Pos miPos)
        {
            // A missing previous-year UI value is an error here, and it is checked before any
            // amount is read.
            decimal? ValorUi = _ObtenerValorUiYearAnterior(nuevoComprobante.FechaFirma ?? DateTime.Now, miPos);
            if (!ValorUi.HasValue)
                throw new ApplicationException("Util_DgiInternoAccesoDatos.HayQueEnviarDgi error: El comprobante no tiene cargada la fecha de firma o no se encuentra el valor de la unidad indexada de la fecha de firma");

            // Only the seven net and non-taxed amounts are summed. MontoTotal and the VAT totals
            // are left out, so VAT itself never counts toward the threshold.
            decimal montoUi = 0;

            if (nuevoComprobante.MontoNoGravado.HasValue)
                montoUi += nuevoComprobante.MontoNoGravado.Value;
            if (nuevoComprobante.MontoExportacionYAsimilados.HasValue)
                montoUi += nuevoComprobante.MontoExportacionYAsimilados.Value;
            if (nuevoComprobante.MontoImpuestoPercibido.HasValue)
                montoUi += nuevoComprobante.MontoImpuestoPercibido.Value;
            if (nuevoComprobante.MontoIvaEnSuspenso.HasValue)
                montoUi += nuevoComprobante.MontoIvaEnSuspenso.Value;
            if (nuevoComprobante.MontoNetoIvaTasaMinima.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaTasaMinima.Value;
            if (nuevoComprobante.MontoNetoIvaTasaBasica.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaTasaBasica.Value;
            if (nuevoComprobante.MontoNetoIvaOtraTasa.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaOtraTasa.Value;

            // A null TipoMoneda or the text UYU means the amounts are already local. Any other
            // currency needs TipoCambio, and without one the method answers true.
            if ((nuevoComprobante.TipoMoneda != null) && (nuevoComprobante.TipoMoneda != "UYU"))
            {
                if (!nuevoComprobante.TipoCambio.HasValue)
                    return true;

                // For example, 1500 in a foreign currency at TipoCambio 40 gives 60000 local
                // units.
                montoUi = montoUi * nuevoComprobante.TipoCambio.Value;
            }

            // Dividing by the UI value gives UI units; for example, 60000 / 5 = 12000, which
            // exceeds a 5000 threshold. A UI value of zero leaves the amount at 0, and 0 cannot
            // exceed a positive threshold.
            decimal MontoEnUiParaEnviarDgi = 0;
            if (ValorUi.Value != 0)
                MontoEnUiParaEnviarDgi = montoUi / ValorUi.Value;

            return MontoEnUiParaEnviarDgi > ObtenerMontoEnUiParaEnviarDgi(miPos, nuevoComprobante.FechaFirma ?? DateTime.Now);
        }

        /// <summary>
        /// Decides whether a CFE goes to DGI. A missing UI value throws, and a foreign currency
        /// without TipoCambio returns true. Next, the Pos flag to send everything, or any type
        /// outside the six plain e-Ticket types, returns true, and so does any withholding or
        /// perception. Only the e-Tickets left after those rules are judged by the UI threshold,
        /// with the amount computed as in ExceedsSendThreshold.
        /// </summary>
        internal static bool MustSendCfeToDgi(TipoCfe tipoCfe, CfeBase nuevoComprobante, CFE miCfe, Pos miPos)
        {
            // The UI lookup and its exception come first. Even types that are always sent
            // therefore fail when the Pos has no previous-year UI value.
            decimal? ValorUi = _ObtenerValorUiYearAnterior(nuevoComprobante.FechaFirma ?? DateTime.Now, miPos);
            if (!ValorUi.HasValue)
                throw new ApplicationException("Util_DgiInternoAccesoDatos.HayQueEnviarDgi error: El comprobante no tiene cargada la fecha de firma o no se encuentra el valor de la unidad indexada de la fecha de firma");

            decimal montoUi = 0;

            if (nuevoComprobante.MontoNoGravado.HasValue)
                montoUi += nuevoComprobante.MontoNoGravado.Value;
            if (nuevoComprobante.MontoExportacionYAsimilados.HasValue)
                montoUi += nuevoComprobante.MontoExportacionYAsimilados.Value;
            if (nuevoComprobante.MontoImpuestoPercibido.HasValue)
                montoUi += nuevoComprobante.MontoImpuestoPercibido.Value;
            if (nuevoComprobante.MontoIvaEnSuspenso.HasValue)
                montoUi += nuevoComprobante.MontoIvaEnSuspenso.Value;
            if (nuevoComprobante.MontoNetoIvaTasaMinima.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaTasaMinima.Value;
            if (nuevoComprobante.MontoNetoIvaTasaBasica.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaTasaBasica.Value;
            if (nuevoComprobante.MontoNetoIvaOtraTasa.HasValue)
                montoUi += nuevoComprobante.MontoNetoIvaOtraTasa.Value;

            // This early true comes before the type check, so a foreign-currency e-Ticket without
            // an exchange rate is sent whatever its amount.
            if ((nuevoComprobante.TipoMoneda != null) && (nuevoComprobante.TipoMoneda != "UYU"))
            {
                if (!nuevoComprobante.TipoCambio.HasValue)
                    return true;

                montoUi = montoUi * nuevoComprobante.TipoCambio.Value;
            }

            // MontoUi2 stays null when the UI value is zero, and that becomes an amount of 0
            // below.
            decimal? MontoUi2 = null;
            if (ValorUi.HasValue && (ValorUi.Value != 0))
                MontoUi2 = (montoUi / ValorUi.Value);

            decimal MontoEnUiParaEnviarDgi;
            if (MontoUi2.HasValue)
                MontoEnUiParaEnviarDgi = MontoUi2.Value;
            else
                MontoEnUiParaEnviarDgi = 0;

            // The six types listed are the same set that IsETicketFamily accepts. e-Ticket
            // CtaAjena types, and every other family, are always sent.
            if ((miPos.DebeEnviarTodosLosCfeADgi.HasValue && miPos.DebeEnviarTodosLosCfeADgi.Value) ||
                !((tipoCfe == TipoCfe.ETicket) || (tipoCfe == TipoCfe.NotaCreditoETicket) || (tipoCfe == TipoCfe.NotaDebitoETicket) ||
                (tipoCfe == TipoCfe.ETicketContingencia) || (tipoCfe == TipoCfe.NotaCreditoETicketContingencia) || (tipoCfe == TipoCfe.NotaDebitoETicketContingencia)))
            {
                return true;
            }

            // miCfe is read only here. tipoCfe is not checked against miCfe.Item, so a mismatch
            // between them changes which rules apply.
            if (HasWithholdingOrPerception(miCfe))
                return true;

            // The comparison is strict. A UYU e-Ticket with a basic-rate net amount of 30000 and a
            // UI value of 6 gives 5000 UI, which is not sent against a 5000 threshold.
            return MontoEnUiParaEnviarDgi > ObtenerMontoEnUiParaEnviarDgi(miPos, nuevoComprobante.FechaFirma ?? DateTime.Now);
        }

        /// <summary>
        /// Groups the six e-Ticket CtaAjena types: the base document and its notes, each in normal
        /// and Contingencia form. Every other value gives false.
        /// </summary>
        public static bool IsETicketCtaAjenaFamily(TipoCfe tipoCFE)
        {
            switch (tipoCFE)
            {
                case TipoCfe.ETicketCtaAjena:
                case TipoCfe.NotaCreditoETicketCtaAjena:
                case TipoCfe.NotaDebitoETicketCtaAjena:
                case TipoCfe.ETicketCtaAjenaContingencia:
                case TipoCfe.NotaCreditoETicketCtaAjenaContingencia:
                case TipoCfe.NotaDebitoETicketCtaAjenaContingencia:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Groups the six e-Factura CtaAjena types: the base document and its notes, each in normal
        /// and Contingencia form. Every other value gives false.
        /// </summary>
        public static bool IsEFacturaCtaAjenaFamily(TipoCfe tipoCFE)
        {
            switch (tipoCFE)
            {
                case TipoCfe.EFacturaCtaAjena:
                case TipoCfe.NotaCreditoEFacturaCtaAjena:
                case TipoCfe.NotaDebitoEFacturaCtaAjena:
                case TipoCfe.EFacturaCtaAjenaContingencia:
                case TipoCfe.NotaCreditoEFacturaCtaAjenaContingencia:
                case TipoCfe.NotaDebitoEFacturaCtaAjenaContingencia:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Groups the plain e-Ticket family without CtaAjena. These are the same six types that
        /// MustSendCfeToDgi leaves to the amount threshold.
        /// </summary>
        public static bool IsETicketFamily(TipoCfe tipoCFE)
        {
            switch (tipoCFE)
            {
                case TipoCfe.ETicket:
                case TipoCfe.NotaCreditoETicket:
                case TipoCfe.NotaDebitoETicket:
                case TipoCfe.ETicketContingencia:
                case TipoCfe.NotaCreditoETicketContingencia:
                case TipoCfe.NotaDebitoETicketContingencia:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Groups the plain e-Factura family without CtaAjena, in normal and Contingencia form.
        /// </summary>
        public static bool IsEFacturaFamily(TipoCfe tipoCFE)
        {
            switch (tipoCFE)
            {
                case TipoCfe.EFactura:
                case TipoCfe.NotaCreditoEFactura:
                case TipoCfe.NotaDebitoEFactura:
                case TipoCfe.EFacturaContingencia:
                case TipoCfe.NotaCreditoEFacturaContingencia:
                case TipoCfe.NotaDebitoEFacturaContingencia:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Groups the export family: the six export e-Factura types plus both export e-Remito
        /// types, eight values in all.
        /// </summary>
        public static bool IsEFacturaExpFamily(TipoCfe tipoCFE)
        {
            switch (tipoCFE)
            {
                case TipoCfe.EFacturaExp:
                case TipoCfe.NotaCreditoEFacturaExp:
                case TipoCfe.NotaDebitoEFacturaExp:
                case TipoCfe.EFacturaExpContingencia:
                case TipoCfe.NotaCreditoEFacturaExpContingencia:
                case TipoCfe.NotaDebitoEFacturaExpContingencia:
                case TipoCfe.ERemitoExp:
                case TipoCfe.ERemitoExpContingencia:
                    return true;
                default:
                    return false;
            }
        }
    }
}
