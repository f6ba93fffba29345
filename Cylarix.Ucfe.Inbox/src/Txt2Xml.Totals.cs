/*
 * Fills the totals element of an electronic fiscal document held in a CfeDocument from one
 * delimited record, as one more piece of the partial Txt2Xml preprocessor. ApplyTotals works out
 * which of seven document types the document's Item holds and replaces that type's totals object
 * with a new one. It then walks fields 1 through 20 in order, parsing each and copying it into the
 * matching property of that type. Amounts go through ParseDecimal and the currency through
 * Enum.Parse. A failure throws partway through the walk, which leaves the new totals object partly
 * filled.
 */
using System;
using System.Xml.Serialization;

using Trx.Utilities;
using Trx.Exceptions;

using U = Cylarix;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Trx.Messaging;

using CfeModel;
using Cylarix.Ucfe.Inbox;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        #region Metodos privados para expandir campos

        /// <summary>
        /// Fills the totals section of the document's single type from one delimited record. Field
        /// i of campos maps to one totals element, with 1 holding the currency and 20 the fiscal
        /// credit total. A field that is absent because the record is short, or that is empty,
        /// leaves its element unset. A field that belongs to an element the current type lacks is
        /// dropped without an error. Every amount is parsed by ParseDecimal, which quotes linea in its
        /// errors.
        /// </summary>
        private void ApplyTotals(CfeDocument cfe, string[] campos, int linea, string texto)
        {
            // acceder al tipo de CFE
            CFEDefTypeETck eTicket = cfe.Cfe.Item as CFEDefTypeETck;
            // An as-cast gives null instead of throwing when Item is some other type, so these
            // variables serve as the type test. In every block below, the first non-null variable
            // in the else-if chain decides where the value goes.
            CFEDefTypeEFact eFactura = cfe.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem eRemito = cfe.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg eResguardo = cfe.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp eFactExp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp eRemExp = cfe.Cfe.Item as CFEDefTypeERem_Exp;

            // Each of the seven variables must also appear in the null check below. Otherwise an
            // Item of that type would raise BugException even though it has a branch.
            CFEDefTypeEBoleta eBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;

            // When Item matches none of the seven types, the method stops before touching the
            // document, so an unknown type never gets a half-built totals element.
            if (eTicket == null && eFactura == null && eRemito == null && eResguardo == null && eFactExp == null && eRemExp == null && eBoleta == null)
                throw new BugException();

            // A new totals object replaces whatever the header held, so calling this twice for one
            // document keeps only the second record's values. Each type gets its own totals class,
            // which is why the same property name is written through separate branches in every
            // block.
            if (eTicket != null)
                eTicket.Encabezado.Totales = new Totales();
            else if (eFactura != null)
                eFactura.Encabezado.Totales = new Totales();
            else if (eRemito != null)
                eRemito.Encabezado.Totales = new CFEDefTypeERemEncabezadoTotales();
            else if (eResguardo != null)
                eResguardo.Encabezado.Totales = new Totales_Resg();
            else if (eFactExp != null)
                eFactExp.Encabezado.Totales = new Totales_Fact_Exp();
            else if (eRemExp != null)
                eRemExp.Encabezado.Totales = new Totales_Rem_Exp();
            else if (eBoleta != null)
                eBoleta.Encabezado.Totales = new Totales_Boleta();

            // TpoMoneda
            if (campos.Length > 1 && !String.IsNullOrEmpty(campos[1]))
            {
                // Declared outside the try so that the parsed value is still in scope after the
                // catch block, which always rethrows.
                TipMonType tipMon;
                try
                {
                    // No ignoreCase flag is passed, so names must match in case. Enum.Parse also
                    // accepts a numeric string, which becomes that numeric value of TipMonType
                    // even when no named member has it.
                    tipMon = (TipMonType)Enum.Parse(typeof(TipMonType), campos[1]);
                }
                catch (Exception)
                {
                    // Any parse failure, including a whitespace-only value, becomes a validation
                    // error that carries the raw field text. Unlike the amount errors, this
                    // message does not include linea.
                    throw new CfeMessageException(MessageBag.angelico_error_validacion_xml, string.Format(Resources.CudError_TipMon, campos[1]));
                }
                // There is no remito branch, so a remito leaves its currency unset even when field
                // 1 is filled, although the text is still validated above.
                if (eTicket != null)
                    eTicket.Encabezado.Totales.TpoMoneda = tipMon;
                else if (eFactura != null)
                    eFactura.Encabezado.Totales.TpoMoneda = tipMon;
                else if (eResguardo != null)
                    eResguardo.Encabezado.Totales.TpoMoneda = tipMon;
                else if (eFactExp != null)
                    eFactExp.Encabezado.Totales.TpoMoneda = tipMon;
                else if (eRemExp != null)
                    eRemExp.Encabezado.Totales.TpoMoneda = tipMon;
                else if(eBoleta != null)
                    eBoleta.Encabezado.Totales.TpoMoneda = tipMon;
            }

            // TpoCambio
            if (campos.Length > 2 && !String.IsNullOrEmpty(campos[2]))
            {
                // The value is parsed before the type is checked. A malformed exchange rate
                // therefore fails the record even for a remito, which has nowhere to store it.
                decimal value = ParseDecimal(campos[2], linea);
                // The else-if chain writes the parsed value to at most one totals object, even if
                // more than one cast were non-null.
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.TpoCambio = value;
                    // Setting the value alone is not enough. Under XmlSerializer's Specified
                    // convention, a value-type member is written only when its companion Specified
                    // flag is true, so each amount here sets both.
                    eTicket.Encabezado.Totales.TpoCambioSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.TpoCambio = value;
                    eFactura.Encabezado.Totales.TpoCambioSpecified = true;
                }
                else if (eResguardo != null)
                {
                    eResguardo.Encabezado.Totales.TpoCambio = value;
                    eResguardo.Encabezado.Totales.TpoCambioSpecified = true;
                }
                else if (eFactExp != null)
                {
                    eFactExp.Encabezado.Totales.TpoCambio = value;
                    eFactExp.Encabezado.Totales.TpoCambioSpecified = true;
                }
                else if (eRemExp != null)
                {
                    eRemExp.Encabezado.Totales.TpoCambio = value;
                    eRemExp.Encabezado.Totales.TpoCambioSpecified = true;
                }
                else if(eBoleta != null)
                {
                    eBoleta.Encabezado.Totales.TpoCambio = value;
                    eBoleta.Encabezado.Totales.TpoCambioSpecified = true;
                }
            }

            //  MntNoGrv
            if (campos.Length > 3 && !String.IsNullOrEmpty(campos[3]))
            {
                // Suppose field 3 reads 100. A ticket, invoice or boleta receives it. A resguardo,
                // remito or export type still sends the text through ParseDecimal and its error
                // handling, then drops the result.
                decimal value = ParseDecimal(campos[3], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntNoGrv = value;
                    eTicket.Encabezado.Totales.MntNoGrvSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntNoGrv = value;
                    eFactura.Encabezado.Totales.MntNoGrvSpecified = true;
                }
                else if (eBoleta != null)
                {
                    eBoleta.Encabezado.Totales.MntNoGrv = value;
                    eBoleta.Encabezado.Totales.MntNoGrvSpecified = true;
                }
            }

            //  MntExpoyAsim
            if (campos.Length > 4 && !String.IsNullOrEmpty(campos[4]))
            {
                // Tickets and invoices set a Specified flag for this amount. For the two export
                // types, no flag is touched here, so whether the element is written depends on how
                // those totals classes declare it.
                decimal value = ParseDecimal(campos[4], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntExpoyAsim = value;
                    eTicket.Encabezado.Totales.MntExpoyAsimSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntExpoyAsim = value;
                    eFactura.Encabezado.Totales.MntExpoyAsimSpecified = true;
                }
                else if (eFactExp != null)
                {
                    eFactExp.Encabezado.Totales.MntExpoyAsim = value;
                }
                else if(eRemExp != null)
                {
                    eRemExp.Encabezado.Totales.MntExpoyAsim = value;
                }
            }

            //  MntImpuestoPerc
            if (campos.Length > 5 && !String.IsNullOrEmpty(campos[5]))
            {
                // Only tickets and invoices take this amount. Every other type parses it and then
                // discards it.
                decimal value = ParseDecimal(campos[5], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntImpuestoPerc = value;
                    eTicket.Encabezado.Totales.MntImpuestoPercSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntImpuestoPerc = value;
                    eFactura.Encabezado.Totales.MntImpuestoPercSpecified = true;
                }
            }

            //  MntIVaenSusp
            if (campos.Length > 6 && !String.IsNullOrEmpty(campos[6]))
            {
                // A boleta keeps this amount but loses the net-amount and rate fields 7 to 14 that
                // follow.
                decimal value = ParseDecimal(campos[6], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntIVaenSusp = value;
                    eTicket.Encabezado.Totales.MntIVaenSuspSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntIVaenSusp = value;
                    eFactura.Encabezado.Totales.MntIVaenSuspSpecified = true;
                }
                else if (eBoleta != null)
                {
                    eBoleta.Encabezado.Totales.MntIVaenSusp = value;
                    eBoleta.Encabezado.Totales.MntIVaenSuspSpecified = true;
                }
            }

            //  MntNetoIvaTasaMin
            if (campos.Length > 7 && !String.IsNullOrEmpty(campos[7]))
            {
                // From field 7 through field 14, only tickets and invoices store anything. The
                // other five types parse these fields and discard them.
                decimal value = ParseDecimal(campos[7], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntNetoIvaTasaMin = value;
                    eTicket.Encabezado.Totales.MntNetoIvaTasaMinSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntNetoIvaTasaMin = value;
                    eFactura.Encabezado.Totales.MntNetoIvaTasaMinSpecified = true;

                }
            }

            //  MntNetoIVATasaBasica
            if (campos.Length > 8 && !String.IsNullOrEmpty(campos[8]))
            {
                decimal value = ParseDecimal(campos[8], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntNetoIVATasaBasica = value;
                    eTicket.Encabezado.Totales.MntNetoIVATasaBasicaSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntNetoIVATasaBasica = value;
                    eFactura.Encabezado.Totales.MntNetoIVATasaBasicaSpecified = true;
                }
            }

            //  MntNetoIVAOtra
            if (campos.Length > 9 && !String.IsNullOrEmpty(campos[9]))
            {
                // Meaning comes from position alone, so an empty field must stay in the record as
                // a placeholder. Dropping a column would shift every later value onto the wrong
                // element.
                decimal value = ParseDecimal(campos[9], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntNetoIVAOtra = value;
                    eTicket.Encabezado.Totales.MntNetoIVAOtraSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntNetoIVAOtra = value;
                    eFactura.Encabezado.Totales.MntNetoIVAOtraSpecified = true;
                }
            }

            //  IVATasaMin
            if (campos.Length > 10 && !String.IsNullOrEmpty(campos[10]))
            {
                // The rates pass through the same ParseDecimal call as the money amounts, so they
                // obey the same parsing rules.
                decimal value = ParseDecimal(campos[10], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.IVATasaMin = value;
                    eTicket.Encabezado.Totales.IVATasaMinSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.IVATasaMin = value;
                    eFactura.Encabezado.Totales.IVATasaMinSpecified = true;
                }
            }

            //  IVATasaBasica
            if (campos.Length > 11 && !String.IsNullOrEmpty(campos[11]))
            {
                decimal value = ParseDecimal(campos[11], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.IVATasaBasica = value;
                    eTicket.Encabezado.Totales.IVATasaBasicaSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.IVATasaBasica = value;
                    eFactura.Encabezado.Totales.IVATasaBasicaSpecified = true;
                }
            }

            //  MntIVATasaMin
            if (campos.Length > 12 && !String.IsNullOrEmpty(campos[12]))
            {
                // Rates in fields 10 and 11 and the VAT amounts in fields 12 to 14 are read
                // independently. This method does not check that the amounts agree with the rates
                // or the net amounts.
                decimal value =  ParseDecimal(campos[12], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntIVATasaMin = value;
                    eTicket.Encabezado.Totales.MntIVATasaMinSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntIVATasaMin = value;
                    eFactura.Encabezado.Totales.MntIVATasaMinSpecified = true;
                }
            }

            //  MntIVATasaBasica
            if (campos.Length > 13 && !String.IsNullOrEmpty(campos[13]))
            {
                decimal value = ParseDecimal(campos[13], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntIVATasaBasica = value;
                    eTicket.Encabezado.Totales.MntIVATasaBasicaSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntIVATasaBasica = value;
                    eFactura.Encabezado.Totales.MntIVATasaBasicaSpecified = true;
                }
            }

            //  MntIVAOtra
            if (campos.Length > 14 && !String.IsNullOrEmpty(campos[14]))
            {
                decimal value = ParseDecimal(campos[14], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntIVAOtra = value;
                    eTicket.Encabezado.Totales.MntIVAOtraSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntIVAOtra = value;
                    eFactura.Encabezado.Totales.MntIVAOtraSpecified = true;
                }
            }

            // MntTotal
            if (campos.Length > 15 && !String.IsNullOrEmpty(campos[15]))
            {
                // MntTotal gets no Specified flag on any type, and a resguardo or remito drops it.
                decimal value = ParseDecimal(campos[15], linea);
                if (eTicket != null)
                    eTicket.Encabezado.Totales.MntTotal = value;
                else if (eFactura != null)
                    eFactura.Encabezado.Totales.MntTotal = value;
                else if (eFactExp != null)
                    eFactExp.Encabezado.Totales.MntTotal = value;
                else if (eRemExp != null)
                    eRemExp.Encabezado.Totales.MntTotal = value;
                else if (eBoleta != null)
                    eBoleta.Encabezado.Totales.MntTotal = value;
            }

            //  MntTotRetenido
            if (campos.Length > 16 && !String.IsNullOrEmpty(campos[16]))
            {
                // Apart from currency, exchange rate, line count and field 20, this is the only
                // field a resguardo keeps. For a resguardo no Specified flag is set, unlike
                // ticket, invoice and boleta.
                decimal value = ParseDecimal(campos[16], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntTotRetenido = value;
                    eTicket.Encabezado.Totales.MntTotRetenidoSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntTotRetenido = value;
                    eFactura.Encabezado.Totales.MntTotRetenidoSpecified = true;
                }
                else if (eBoleta != null)
                {
                    eBoleta.Encabezado.Totales.MntTotRetenido = value;
                    eBoleta.Encabezado.Totales.MntTotRetenidoSpecified = true;
                }
                else if (eResguardo != null)
                    eResguardo.Encabezado.Totales.MntTotRetenido = value;
            }

            //  CantLinDet
            if (campos.Length > 17 && !String.IsNullOrEmpty(campos[17]))
            {
                // The line count is copied as raw text without ParseDecimal. It is the one field
                // all seven types accept, and this method never checks its content, so a value
                // such as 12a is stored as given.
                if (eTicket != null)
                    eTicket.Encabezado.Totales.CantLinDet = campos[17];
                else if (eFactura != null)
                    eFactura.Encabezado.Totales.CantLinDet = campos[17];
                else if (eRemito != null)
                    eRemito.Encabezado.Totales.CantLinDet = campos[17];
                else if (eResguardo != null)
                    eResguardo.Encabezado.Totales.CantLinDet = campos[17];
                else if (eFactExp != null)
                    eFactExp.Encabezado.Totales.CantLinDet = campos[17];
                else if (eRemExp != null)
                    eRemExp.Encabezado.Totales.CantLinDet = campos[17];
                else if (eBoleta != null)
                    eBoleta.Encabezado.Totales.CantLinDet = campos[17];
            }

            //  MontoNF
            if (campos.Length > 18 && !String.IsNullOrEmpty(campos[18]))
            {
                // For this amount the export invoice does set a Specified flag, unlike
                // MntExpoyAsim in field 4. Remitos and resguardos drop it.
                decimal value = ParseDecimal(campos[18], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MontoNF = value;
                    eTicket.Encabezado.Totales.MontoNFSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MontoNF = value;
                    eFactura.Encabezado.Totales.MontoNFSpecified = true;
                }
                else if (eFactExp != null)
                {
                    eFactExp.Encabezado.Totales.MontoNF = value;
                    eFactExp.Encabezado.Totales.MontoNFSpecified = true;
                }
                else if(eBoleta != null)
                {
                    eBoleta.Encabezado.Totales.MontoNF = value;
                    eBoleta.Encabezado.Totales.MontoNFSpecified = true;
                }
            }

            //  MntPagar
            if (campos.Length > 19 && !String.IsNullOrEmpty(campos[19]))
            {
                // No type gets a Specified flag for MntPagar. The export remito drops this field
                // even though it kept MntTotal from field 15.
                decimal value = ParseDecimal(campos[19], linea);
                if (eTicket != null)
                    eTicket.Encabezado.Totales.MntPagar = value;
                else if (eFactura != null)
                    eFactura.Encabezado.Totales.MntPagar = value;
                else if (eFactExp != null)
                    eFactExp.Encabezado.Totales.MntPagar = value;
                else if (eBoleta != null)
                    eBoleta.Encabezado.Totales.MntPagar = value;
            }

            //  MntTotCredFisc
            if (campos.Length > 20 && !String.IsNullOrEmpty(campos[20]))
            {
                // Field 20 is the last one read. Field 0 and any field past index 20 are ignored,
                // so extra trailing columns cause no error.
                decimal value = ParseDecimal(campos[20], linea);
                if (eTicket != null)
                {
                    eTicket.Encabezado.Totales.MntTotCredFisc = value;
                    eTicket.Encabezado.Totales.MntTotCredFiscSpecified = true;
                }
                else if (eFactura != null)
                {
                    eFactura.Encabezado.Totales.MntTotCredFisc = value;
                    eFactura.Encabezado.Totales.MntTotCredFiscSpecified = true;
                }
                else if (eResguardo != null)
                {
                    eResguardo.Encabezado.Totales.MntTotCredFisc = value;
                    eResguardo.Encabezado.Totales.MntTotCredFiscSpecified = true;
                }
            }
        }
        #endregion
    }
}
