/*
 * Copies identifying data and header amounts from a deserialized CFE document into the caller's
 * out parameters and a CfeBase entity. GetCfeData tests cfe.Item against seven generated XML types
 * in turn, and the first match picks a branch that reads that type's emitter, receptor, IdDoc and
 * Totales. Optional XML values are copied only when their companion Specified flag is set, so
 * entity properties without one keep whatever the caller had put there. When Item is none of the
 * seven types the method returns false, leaves the entity untouched and leaves the outs at their
 * defaults. A branch code or payment form that cannot be mapped throws instead.
 */
using System;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Xml
{
    public static partial class XmlUtils
    {
        /// <summary>
        /// Returns true after filling the outs and the entity from whichever supported document
        /// type cfe.Item holds. The four strings and the decimal go back to the caller, while
        /// dates, branch code, payment form and totals are written straight onto cfeEntity. A null
        /// cfe throws on the first cast. A null cfeEntity is only dereferenced once a branch is
        /// chosen, so an unsupported Item with a null entity still returns false.
        /// </summary>
        public static bool GetCfeData(CFE cfe,
                                      CfeBase cfeEntity,
                                      out string rucEmisor,
                                      out string rutReceptor,
                                      out CfeTypes tipoCfe,
                                      out string serie,
                                      out string nro,
                                      out decimal amtLinkQr)
        {
            // Every out must be assigned before any return, so defaults are set first. On the
            // false path the caller receives null strings, ETicket as the type and 0 as the
            // amount. A branch overwrites only the outs it has data for.
            rucEmisor = null;
            rutReceptor = null;
            tipoCfe = CfeTypes.ETicket;
            serie = null;
            nro = null;
            amtLinkQr = 0m;

            // One typed local per supported document; each else-if stops at the first cast that
            // succeeds.
            CFEDefTypeEFact cfeEFact;
            CFEDefTypeERem cfeERem;
            CFEDefTypeEResg cfeEResg;
            CFEDefTypeETck cfeETicket;
            CFEDefTypeEFact_Exp cfeEFactExp;
            CFEDefTypeERem_Exp cfeERemExp;
            CFEDefTypeEBoleta cfeEBoleta;

            // The CFEDefTypeEFact branch reads the richest layout: identity, dates, branch code,
            // payment form, two indicator flags and the full set of optional totals.
            if ((cfeEFact = cfe.Item as CFEDefTypeEFact) != null) {
                rucEmisor = cfeEFact.Encabezado.Emisor.RUCEmisor;
                // The receptor document becomes rutReceptor only when a receptor is present, its
                // TipoDocRecep is DocType.Item2 and the number is non-empty. Any other document
                // kind or a blank value leaves rutReceptor null. This branch reads DocRecep where
                // every other branch reads Item.
                if (cfeEFact.Encabezado.Receptor != null && cfeEFact.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeEFact.Encabezado.Receptor.DocRecep))
                    rutReceptor = cfeEFact.Encabezado.Receptor.DocRecep;
                // TipoCFE is mapped through ConvertXmlCfeTypes, replacing the ETicket default.
                tipoCfe = ConvertXmlCfeTypes(cfeEFact.Encabezado.IdDoc.TipoCFE);
                serie = cfeEFact.Encabezado.IdDoc.Serie;
                nro = cfeEFact.Encabezado.IdDoc.Nro;
                // For this type the amount returned for the QR link is MntPagar, the same value
                // stored as MontoTotalAPagar further down.
                amtLinkQr = cfeEFact.Encabezado.Totales.MntPagar;

                cfeEntity.FechaComprobante = cfeEFact.Encabezado.IdDoc.FchEmis;
                // The signing timestamp is converted with ToLocalTime, so the stored value depends
                // on the time zone of the machine running this code. FechaComprobante is kept
                // exactly as deserialized.
                cfeEntity.FechaFirma = cfeEFact.TmstFirma.ToLocalTime();
                // FchVenc and ModVenta are optional in the XML. When their Specified flag is false
                // the entity keeps its previous values rather than receiving a type default.
                if (cfeEFact.Encabezado.IdDoc.FchVencSpecified)
                    cfeEntity.FechaVencimiento = cfeEFact.Encabezado.IdDoc.FchVenc;
                if (cfeEFact.Encabezado.IdDoc.ModVentaSpecified)
                    cfeEntity.ModalidadDeVenta = cfeEFact.Encabezado.IdDoc.ModVenta;
                // CdgDGISucur is text in the XML but an int on the entity. For example "0012"
                // parses to 12, while null, empty, "A1" or a value beyond Int32 range throws
                // ApplicationException. By then FechaComprobante and FechaFirma are already
                // written, so the caller's entity can be left partly filled.
                if (!Int32.TryParse(cfeEFact.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;
                // Only Item1 and Item2 map, to Contado and Credito respectively. Any other enum
                // value raises BugException, again after the earlier fields have been set.
                if (cfeEFact.Encabezado.IdDoc.FmaPago == IdDoc_FactFmaPago.Item1)
                    cfeEntity.FormaPago = FormaPago.Contado;
                else if (cfeEFact.Encabezado.IdDoc.FmaPago == IdDoc_FactFmaPago.Item2)
                    cfeEntity.FormaPago = FormaPago.Credito;
                else
                    throw new BugException("Invalid FmaPago: ");

                // These indicators are only ever set to true here, never reset to false. An entity
                // reused across calls keeps a true from an earlier document.
                if (cfeEFact.Encabezado.IdDoc.IndCobPropiaSpecified && cfeEFact.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item1) cfeEntity.Cobranza = true;
                if (cfeEFact.Encabezado.IdDoc.IndPagCta3rosSpecified && cfeEFact.Encabezado.IdDoc.IndPagCta3ros == IndPagCta3rosType.Item1) cfeEntity.PagoTerceros = true;

                // TpoMoneda is an enum, so ToString stores the member name, or the numeric text
                // for an undefined value.
                cfeEntity.TipoMoneda = cfeEFact.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeEFact.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeEFact.Encabezado.Totales.TpoCambio;
                // Each optional total below follows the same rule: it is copied when its Specified
                // flag is set, and otherwise the entity property is left as it was.
                if (cfeEFact.Encabezado.Totales.MntNoGrvSpecified)
                    cfeEntity.MontoNoGravado = cfeEFact.Encabezado.Totales.MntNoGrv;
                if (cfeEFact.Encabezado.Totales.MntExpoyAsimSpecified)
                    cfeEntity.MontoExportacionYAsimilados = cfeEFact.Encabezado.Totales.MntExpoyAsim;
                if (cfeEFact.Encabezado.Totales.MntImpuestoPercSpecified)
                    cfeEntity.MontoImpuestoPercibido = cfeEFact.Encabezado.Totales.MntImpuestoPerc;
                if (cfeEFact.Encabezado.Totales.MntIVaenSuspSpecified)
                    cfeEntity.MontoIvaEnSuspenso = cfeEFact.Encabezado.Totales.MntIVaenSusp;
                if (cfeEFact.Encabezado.Totales.MntNetoIvaTasaMinSpecified)
                    cfeEntity.MontoNetoIvaTasaMinima = cfeEFact.Encabezado.Totales.MntNetoIvaTasaMin;
                if (cfeEFact.Encabezado.Totales.MntNetoIVATasaBasicaSpecified)
                    cfeEntity.MontoNetoIvaTasaBasica = cfeEFact.Encabezado.Totales.MntNetoIVATasaBasica;
                if (cfeEFact.Encabezado.Totales.MntNetoIVAOtraSpecified)
                    cfeEntity.MontoNetoIvaOtraTasa = cfeEFact.Encabezado.Totales.MntNetoIVAOtra;
                if (cfeEFact.Encabezado.Totales.IVATasaMinSpecified)
                    cfeEntity.IvaTasaMinima = cfeEFact.Encabezado.Totales.IVATasaMin;
                if (cfeEFact.Encabezado.Totales.IVATasaBasicaSpecified)
                    cfeEntity.IvaTasaBasica = cfeEFact.Encabezado.Totales.IVATasaBasica;
                if (cfeEFact.Encabezado.Totales.MntIVATasaMinSpecified)
                    cfeEntity.TotalIvaTasaMinima = cfeEFact.Encabezado.Totales.MntIVATasaMin;
                if (cfeEFact.Encabezado.Totales.MntIVATasaBasicaSpecified)
                    cfeEntity.TotalIvaTasaBasica = cfeEFact.Encabezado.Totales.MntIVATasaBasica;
                if (cfeEFact.Encabezado.Totales.MntIVAOtraSpecified)
                    cfeEntity.TotalIvaOtraTasa = cfeEFact.Encabezado.Totales.MntIVAOtra;
                // MntTotal and MntPagar have no Specified flag and are copied unconditionally.
                cfeEntity.MontoTotal = cfeEFact.Encabezado.Totales.MntTotal;
                if (cfeEFact.Encabezado.Totales.MntTotRetenidoSpecified)
                    cfeEntity.TotalMontoRetenido = cfeEFact.Encabezado.Totales.MntTotRetenido;
                if (cfeEFact.Encabezado.Totales.MntTotCredFiscSpecified)
                    cfeEntity.TotalCreditosFiscales = cfeEFact.Encabezado.Totales.MntTotCredFisc;
                if (cfeEFact.Encabezado.Totales.MontoNFSpecified)
                    cfeEntity.MontoNoFacturable = cfeEFact.Encabezado.Totales.MontoNF;
                cfeEntity.MontoTotalAPagar = cfeEFact.Encabezado.Totales.MntPagar;
                // Here the secret-professional flag is true when SecProf is specified and either
                // has underlying value 0 or equals SecProfType.Item2. For example, a specified
                // Item2 gives true, while an unspecified SecProf gives false whatever its value.
                // The ERem, EResg, EFact_Exp, ERem_Exp and EBoleta branches instead require Item1.
                cfeEntity.SecretoProfesional = cfeEFact.Encabezado.IdDoc.SecProfSpecified && ((int)cfeEFact.Encabezado.IdDoc.SecProf == 0 || cfeEFact.Encabezado.IdDoc.SecProf == SecProfType.Item2);
            }
            else if ((cfeERem = cfe.Item as CFEDefTypeERem) != null) {
                // The ERem branch reads only identity, dates, branch code and SecProf. It reads no
                // Totales, so amtLinkQr stays 0 and no payment form, currency or amounts reach the
                // entity.
                rucEmisor = cfeERem.Encabezado.Emisor.RUCEmisor;
                if (cfeERem.Encabezado.Receptor != null && cfeERem.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeERem.Encabezado.Receptor.Item))
                    rutReceptor = cfeERem.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeERem.Encabezado.IdDoc.TipoCFE);
                serie = cfeERem.Encabezado.IdDoc.Serie;
                nro = cfeERem.Encabezado.IdDoc.Nro;

                cfeEntity.FechaComprobante = cfeERem.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeERem.TmstFirma.ToLocalTime();
                // Same branch-code rule as the EFact branch: a non-numeric CdgDGISucur throws
                // after both dates are set.
                if (!Int32.TryParse(cfeERem.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;
                cfeEntity.SecretoProfesional = cfeERem.Encabezado.IdDoc.SecProfSpecified && cfeERem.Encabezado.IdDoc.SecProf == SecProfType.Item1;
            }
            else if ((cfeEResg = cfe.Item as CFEDefTypeEResg) != null) {
                // The EResg branch reads no expiry date, sale mode, payment form or indicators,
                // only currency, exchange rate and the retained and fiscal credit totals.
                rucEmisor = cfeEResg.Encabezado.Emisor.RUCEmisor;
                if (cfeEResg.Encabezado.Receptor != null && cfeEResg.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeEResg.Encabezado.Receptor.Item))
                    rutReceptor = cfeEResg.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeEResg.Encabezado.IdDoc.TipoCFE);
                serie = cfeEResg.Encabezado.IdDoc.Serie;
                nro = cfeEResg.Encabezado.IdDoc.Nro;
                // For this type the QR amount is the retained total MntTotRetenido, not an amount
                // to pay.
                amtLinkQr = cfeEResg.Encabezado.Totales.MntTotRetenido;

                cfeEntity.FechaComprobante = cfeEResg.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeEResg.TmstFirma.ToLocalTime();
                if (!Int32.TryParse(cfeEResg.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;

                cfeEntity.TipoMoneda = cfeEResg.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeEResg.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeEResg.Encabezado.Totales.TpoCambio;
                // Copied without a Specified check, matching its unconditional use as the QR
                // amount above.
                cfeEntity.TotalMontoRetenido = cfeEResg.Encabezado.Totales.MntTotRetenido;
                if (cfeEResg.Encabezado.Totales.MntTotCredFiscSpecified)
                    cfeEntity.TotalCreditosFiscales = cfeEResg.Encabezado.Totales.MntTotCredFisc;
                cfeEntity.SecretoProfesional = cfeEResg.Encabezado.IdDoc.SecProfSpecified && cfeEResg.Encabezado.IdDoc.SecProf == SecProfType.Item1;
            }
            else if ((cfeETicket = cfe.Item as CFEDefTypeETck) != null) {
                // The ETicket branch mirrors EFact field for field. It differs only in the FmaPago
                // enum it compares against and in reading the receptor number from Item.
                rucEmisor = cfeETicket.Encabezado.Emisor.RUCEmisor;
                if (cfeETicket.Encabezado.Receptor != null && cfeETicket.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeETicket.Encabezado.Receptor.Item))
                    rutReceptor = cfeETicket.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeETicket.Encabezado.IdDoc.TipoCFE);
                serie = cfeETicket.Encabezado.IdDoc.Serie;
                nro = cfeETicket.Encabezado.IdDoc.Nro;
                amtLinkQr = cfeETicket.Encabezado.Totales.MntPagar;

                cfeEntity.FechaComprobante = cfeETicket.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeETicket.TmstFirma.ToLocalTime();
                if (cfeETicket.Encabezado.IdDoc.FchVencSpecified)
                    cfeEntity.FechaVencimiento = cfeETicket.Encabezado.IdDoc.FchVenc;
                if (cfeETicket.Encabezado.IdDoc.ModVentaSpecified)
                    cfeEntity.ModalidadDeVenta = cfeETicket.Encabezado.IdDoc.ModVenta;
                if (!Int32.TryParse(cfeETicket.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;
                // As in EFact, any FmaPago other than Item1 or Item2 throws BugException after the
                // dates and branch code are already on the entity.
                if (cfeETicket.Encabezado.IdDoc.FmaPago == IdDoc_TckFmaPago.Item1)
                    cfeEntity.FormaPago = FormaPago.Contado;
                else if (cfeETicket.Encabezado.IdDoc.FmaPago == IdDoc_TckFmaPago.Item2)
                    cfeEntity.FormaPago = FormaPago.Credito;
                else
                    throw new BugException("Invalid FmaPago: ");

                if (cfeETicket.Encabezado.IdDoc.IndCobPropiaSpecified && cfeETicket.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item1) cfeEntity.Cobranza = true;
                if (cfeETicket.Encabezado.IdDoc.IndPagCta3rosSpecified && cfeETicket.Encabezado.IdDoc.IndPagCta3ros == IndPagCta3rosType.Item1) cfeEntity.PagoTerceros = true;

                cfeEntity.TipoMoneda = cfeETicket.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeETicket.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeETicket.Encabezado.Totales.TpoCambio;
                if (cfeETicket.Encabezado.Totales.MntNoGrvSpecified)
                    cfeEntity.MontoNoGravado = cfeETicket.Encabezado.Totales.MntNoGrv;
                if (cfeETicket.Encabezado.Totales.MntExpoyAsimSpecified)
                    cfeEntity.MontoExportacionYAsimilados = cfeETicket.Encabezado.Totales.MntExpoyAsim;
                if (cfeETicket.Encabezado.Totales.MntImpuestoPercSpecified)
                    cfeEntity.MontoImpuestoPercibido = cfeETicket.Encabezado.Totales.MntImpuestoPerc;
                if (cfeETicket.Encabezado.Totales.MntIVaenSuspSpecified)
                    cfeEntity.MontoIvaEnSuspenso = cfeETicket.Encabezado.Totales.MntIVaenSusp;
                if (cfeETicket.Encabezado.Totales.MntNetoIvaTasaMinSpecified)
                    cfeEntity.MontoNetoIvaTasaMinima = cfeETicket.Encabezado.Totales.MntNetoIvaTasaMin;
                if (cfeETicket.Encabezado.Totales.MntNetoIVATasaBasicaSpecified)
                    cfeEntity.MontoNetoIvaTasaBasica = cfeETicket.Encabezado.Totales.MntNetoIVATasaBasica;
                if (cfeETicket.Encabezado.Totales.MntNetoIVAOtraSpecified)
                    cfeEntity.MontoNetoIvaOtraTasa = cfeETicket.Encabezado.Totales.MntNetoIVAOtra;
                if (cfeETicket.Encabezado.Totales.IVATasaMinSpecified)
                    cfeEntity.IvaTasaMinima = cfeETicket.Encabezado.Totales.IVATasaMin;
                if (cfeETicket.Encabezado.Totales.IVATasaBasicaSpecified)
                    cfeEntity.IvaTasaBasica = cfeETicket.Encabezado.Totales.IVATasaBasica;
                if (cfeETicket.Encabezado.Totales.MntIVATasaMinSpecified)
                    cfeEntity.TotalIvaTasaMinima = cfeETicket.Encabezado.Totales.MntIVATasaMin;
                if (cfeETicket.Encabezado.Totales.MntIVATasaBasicaSpecified)
                    cfeEntity.TotalIvaTasaBasica = cfeETicket.Encabezado.Totales.MntIVATasaBasica;
                if (cfeETicket.Encabezado.Totales.MntIVAOtraSpecified)
                    cfeEntity.TotalIvaOtraTasa = cfeETicket.Encabezado.Totales.MntIVAOtra;
                cfeEntity.MontoTotal = cfeETicket.Encabezado.Totales.MntTotal;
                if (cfeETicket.Encabezado.Totales.MntTotRetenidoSpecified)
                    cfeEntity.TotalMontoRetenido = cfeETicket.Encabezado.Totales.MntTotRetenido;
                if (cfeETicket.Encabezado.Totales.MntTotCredFiscSpecified)
                    cfeEntity.TotalCreditosFiscales = cfeETicket.Encabezado.Totales.MntTotCredFisc;
                if (cfeETicket.Encabezado.Totales.MontoNFSpecified)
                    cfeEntity.MontoNoFacturable = cfeETicket.Encabezado.Totales.MontoNF;
                cfeEntity.MontoTotalAPagar = cfeETicket.Encabezado.Totales.MntPagar;
                // Same SecProf rule as the EFact branch: true when specified and either the
                // underlying value is 0 or the value is Item2.
                cfeEntity.SecretoProfesional = cfeETicket.Encabezado.IdDoc.SecProfSpecified && ((int)cfeETicket.Encabezado.IdDoc.SecProf == 0 || cfeETicket.Encabezado.IdDoc.SecProf == SecProfType.Item2);
            }
            else if ((cfeEFactExp = cfe.Item as CFEDefTypeEFact_Exp) != null) {
                // The EFact_Exp branch reads a reduced totals set with no untaxed, VAT or retained
                // amounts. It reads only the third-party indicator, not IndCobPropia.
                rucEmisor = cfeEFactExp.Encabezado.Emisor.RUCEmisor;
                if (cfeEFactExp.Encabezado.Receptor != null && cfeEFactExp.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeEFactExp.Encabezado.Receptor.Item))
                    rutReceptor = cfeEFactExp.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeEFactExp.Encabezado.IdDoc.TipoCFE);
                serie = cfeEFactExp.Encabezado.IdDoc.Serie;
                nro = cfeEFactExp.Encabezado.IdDoc.Nro;
                amtLinkQr = cfeEFactExp.Encabezado.Totales.MntPagar;

                cfeEntity.FechaComprobante = cfeEFactExp.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeEFactExp.TmstFirma.ToLocalTime();
                if (cfeEFactExp.Encabezado.IdDoc.FchVencSpecified)
                    cfeEntity.FechaVencimiento = cfeEFactExp.Encabezado.IdDoc.FchVenc;
                if (cfeEFactExp.Encabezado.IdDoc.ModVentaSpecified)
                    cfeEntity.ModalidadDeVenta = cfeEFactExp.Encabezado.IdDoc.ModVenta;
                if (!Int32.TryParse(cfeEFactExp.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;
                if (cfeEFactExp.Encabezado.IdDoc.FmaPago == IdDoc_Fact_ExpFmaPago.Item1)
                    cfeEntity.FormaPago = FormaPago.Contado;
                else if (cfeEFactExp.Encabezado.IdDoc.FmaPago == IdDoc_Fact_ExpFmaPago.Item2)
                    cfeEntity.FormaPago = FormaPago.Credito;
                else
                    throw new BugException("Invalid FmaPago: ");

                if (cfeEFactExp.Encabezado.IdDoc.IndPagCta3rosSpecified && cfeEFactExp.Encabezado.IdDoc.IndPagCta3ros == IndPagCta3rosType.Item1) cfeEntity.PagoTerceros = true;

                cfeEntity.TipoMoneda = cfeEFactExp.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeEFactExp.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeEFactExp.Encabezado.Totales.TpoCambio;
                // For this type MntExpoyAsim and MntTotal carry no Specified check and are copied
                // unconditionally.
                cfeEntity.MontoExportacionYAsimilados = cfeEFactExp.Encabezado.Totales.MntExpoyAsim;
                cfeEntity.MontoTotal = cfeEFactExp.Encabezado.Totales.MntTotal;
                if (cfeEFactExp.Encabezado.Totales.MontoNFSpecified)
                    cfeEntity.MontoNoFacturable = cfeEFactExp.Encabezado.Totales.MontoNF;
                cfeEntity.MontoTotalAPagar = cfeEFactExp.Encabezado.Totales.MntPagar;
                cfeEntity.SecretoProfesional = cfeEFactExp.Encabezado.IdDoc.SecProfSpecified && cfeEFactExp.Encabezado.IdDoc.SecProf == SecProfType.Item1;
            }
            else if ((cfeERemExp = cfe.Item as CFEDefTypeERem_Exp) != null) {
                // The ERem_Exp branch reads no payment form, expiry date or indicator flags.
                rucEmisor = cfeERemExp.Encabezado.Emisor.RUCEmisor;
                if (cfeERemExp.Encabezado.Receptor != null && cfeERemExp.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeERemExp.Encabezado.Receptor.Item))
                    rutReceptor = cfeERemExp.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeERemExp.Encabezado.IdDoc.TipoCFE);
                serie = cfeERemExp.Encabezado.IdDoc.Serie;
                nro = cfeERemExp.Encabezado.IdDoc.Nro;
                // ERem_Exp has no amount to pay, so the QR amount is MntTotal.
                amtLinkQr = cfeERemExp.Encabezado.Totales.MntTotal;

                cfeEntity.FechaComprobante = cfeERemExp.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeERemExp.TmstFirma.ToLocalTime();
                // ModVenta is copied here without a Specified check, unlike the EFact, ETicket and
                // EFact_Exp branches.
                cfeEntity.ModalidadDeVenta = cfeERemExp.Encabezado.IdDoc.ModVenta;
                if (!Int32.TryParse(cfeERemExp.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;

                cfeEntity.TipoMoneda = cfeERemExp.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeERemExp.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeERemExp.Encabezado.Totales.TpoCambio;
                cfeEntity.MontoExportacionYAsimilados = cfeERemExp.Encabezado.Totales.MntExpoyAsim;
                cfeEntity.MontoTotal = cfeERemExp.Encabezado.Totales.MntTotal;
                cfeEntity.SecretoProfesional = cfeERemExp.Encabezado.IdDoc.SecProfSpecified && cfeERemExp.Encabezado.IdDoc.SecProf == SecProfType.Item1;
            }
            else if ((cfeEBoleta = cfe.Item as CFEDefTypeEBoleta) != null) {
                // The EBoleta branch reads FchVenc but not ModVenta. Among the optional amounts it
                // reads only untaxed, suspended VAT, retained and non-billable ones.
                rucEmisor = cfeEBoleta.Encabezado.Emisor.RUCEmisor;
                if (cfeEBoleta.Encabezado.Receptor != null && cfeEBoleta.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !String.IsNullOrEmpty(cfeEBoleta.Encabezado.Receptor.Item))
                    rutReceptor = cfeEBoleta.Encabezado.Receptor.Item;
                tipoCfe = ConvertXmlCfeTypes(cfeEBoleta.Encabezado.IdDoc.TipoCFE);
                serie = cfeEBoleta.Encabezado.IdDoc.Serie;
                nro = cfeEBoleta.Encabezado.IdDoc.Nro;
                amtLinkQr = cfeEBoleta.Encabezado.Totales.MntPagar;

                cfeEntity.FechaComprobante = cfeEBoleta.Encabezado.IdDoc.FchEmis;
                cfeEntity.FechaFirma = cfeEBoleta.TmstFirma.ToLocalTime();
                if (cfeEBoleta.Encabezado.IdDoc.FchVencSpecified)
                    cfeEntity.FechaVencimiento = cfeEBoleta.Encabezado.IdDoc.FchVenc;
                if (!Int32.TryParse(cfeEBoleta.Encabezado.Emisor.CdgDGISucur, out var x))
                    throw new ApplicationException("Invalid CdgDGISucur.");
                cfeEntity.CodigoCasaDgi = x;
                // Same payment-form mapping as the other branches, using the IdDoc_BoletaFmaPago
                // enum; unmapped values throw BugException.
                if (cfeEBoleta.Encabezado.IdDoc.FmaPago == IdDoc_BoletaFmaPago.Item1)
                    cfeEntity.FormaPago = FormaPago.Contado;
                else if (cfeEBoleta.Encabezado.IdDoc.FmaPago == IdDoc_BoletaFmaPago.Item2)
                    cfeEntity.FormaPago = FormaPago.Credito;
                else
                    throw new BugException("Invalid FmaPago: ");

                cfeEntity.TipoMoneda = cfeEBoleta.Encabezado.Totales.TpoMoneda.ToString();
                if (cfeEBoleta.Encabezado.Totales.TpoCambioSpecified)
                    cfeEntity.TipoCambio = cfeEBoleta.Encabezado.Totales.TpoCambio;
                if (cfeEBoleta.Encabezado.Totales.MntNoGrvSpecified)
                    cfeEntity.MontoNoGravado = cfeEBoleta.Encabezado.Totales.MntNoGrv;
                if (cfeEBoleta.Encabezado.Totales.MntIVaenSuspSpecified)
                    cfeEntity.MontoIvaEnSuspenso = cfeEBoleta.Encabezado.Totales.MntIVaenSusp;
                cfeEntity.MontoTotal = cfeEBoleta.Encabezado.Totales.MntTotal;
                if (cfeEBoleta.Encabezado.Totales.MntTotRetenidoSpecified)
                    cfeEntity.TotalMontoRetenido = cfeEBoleta.Encabezado.Totales.MntTotRetenido;
                if (cfeEBoleta.Encabezado.Totales.MontoNFSpecified)
                    cfeEntity.MontoNoFacturable = cfeEBoleta.Encabezado.Totales.MontoNF;
                cfeEntity.MontoTotalAPagar = cfeEBoleta.Encabezado.Totales.MntPagar;
                cfeEntity.SecretoProfesional = cfeEBoleta.Encabezado.IdDoc.SecProfSpecified && cfeEBoleta.Encabezado.IdDoc.SecProf == SecProfType.Item1;
            }
            else
                return false;
            // Reaching here means one branch ran to completion. An Item matching none of the seven
            // types, null included, returns false in the else above.
            return true;
        }
    }
}
