/*
 * Checks a parsed CFE before it is accepted. ValidateDocument chooses a validator from the runtime
 * type of the document item, and that validator runs a fixed sequence of checks, returning false
 * with a message in error at the first failure. The validators share helpers for exchange rate,
 * document date, sale mode, withholding codes, GTIN check digits, references and the fiscal
 * complement. Settings are read from ParametrosManager at call time: the format 2.5 flag adds
 * issuer, line and reference checks, and the additional-controls flag adds the global-reference
 * reason check. Messages come from StringTable, either directly or through Fail and the
 * ValidationError enum.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core;
using CfeValidators = BelreVex.Cfe.Core.CfeValidators;

namespace Reports
{
    /// <summary>
    /// Keeps no per-call state. Each validator reads its two inputs, the current settings, the
    /// clock and StringTable, and reports only through its return value and out parameter, so
    /// repeating a call on the same document gives the same answer unless the settings or the date
    /// have moved.
    /// </summary>
    internal static class CfeDocumentValidator
    {
        /// <summary>
        /// Dispatches on the runtime type of cfe.Item and returns the first error found. Resguardos
        /// take no validateItemCodes flag because their lines get no barcode check. Any other item
        /// type throws BugException.
        /// </summary>
        public static bool ValidateDocument(CfeBase cfeBase, CFE cfe, out string error, bool validateItemCodes = false)
        {
            // cfeBase supplies the stored fields that the validators read (TipoMoneda, TipoCambio,
            // FechaComprobante, Cobranza and FechaFirma), while the typed item supplies everything
            // read from the XML. Both arguments are read side by side throughout each validator.
            if (cfe.Item is CFEDefTypeETck ticket)
                return ValidateTicket(cfeBase, ticket, validateItemCodes, out error);
            if (cfe.Item is CFEDefTypeEFact factura)
                return ValidateFactura(cfeBase, factura, validateItemCodes, out error);
            if (cfe.Item is CFEDefTypeERem remito)
                return ValidateRemito(cfeBase, remito, validateItemCodes, out error);
            if (cfe.Item is CFEDefTypeEResg resguardo)
                return ValidateResguardo(cfeBase, resguardo, out error);
            if (cfe.Item is CFEDefTypeEFact_Exp facturaExportacion)
                return ValidateFacturaExportacion(cfeBase, facturaExportacion, validateItemCodes, out error);
            if (cfe.Item is CFEDefTypeERem_Exp remitoExportacion)
                return ValidateRemitoExportacion(cfeBase, remitoExportacion, validateItemCodes, out error);
            if (cfe.Item is CFEDefTypeEBoleta boleta)
                return ValidateBoleta(cfeBase, boleta, validateItemCodes, out error);
            // A null Item matches none of the patterns above and also reaches this throw, so the
            // caller gets an exception rather than a false result with a message.
            throw new BugException();
        }

        /// <summary>
        /// Fail indexes this array with (int)ValidationError. The 13 entries pair one-to-one with
        /// the 13 enum members in declaration order, so both lists must keep the same length and
        /// order.
        /// </summary>
        private static readonly string[] ErrorMessages = new[]
        {
            StringTable.Get(179883),
            StringTable.Get(179996),
            StringTable.Get(180174),
            StringTable.Get(180281),
            StringTable.Get(180378),
            StringTable.Get(180491),
            StringTable.Get(180629),
            StringTable.Get(180795),
            StringTable.Get(180933),
            StringTable.Get(181121),
            StringTable.Get(181301),
            StringTable.Get(181441),
            StringTable.Get(181631)
        };

        /// <summary>
        /// Allowed ModVenta values by family: tickets 80 or 90, invoices only 90, exports 1 to 4,
        /// 90, 91 or 99. Any other document type passes.
        /// </summary>
        private static bool ValidateModVenta(CfeTypes cfeType, int modVenta, out string error)
        {
            // error starts as null so that every passing path returns without a message. The three
            // families are tested in this order, and a type that matched an earlier family never
            // reaches a later branch.
            error = null;
            if (XmlUtils.EsETicket(cfeType) || XmlUtils.EsETicketCuentaAjena(cfeType))
            {
                // Example: a ticket with ModVenta 80 returns true here, while the same value on an
                // invoice-family type fails in the next branch with the invoice message.
                if (modVenta == 80 || modVenta == 90)
                    return true;
                error = StringTable.Get(174617);
                return false;
            }
            if (XmlUtils.EsEFactura(cfeType) || XmlUtils.EsEFacturaCuentaAjena(cfeType))
            {
                if (modVenta == 90)
                    return true;
                error = StringTable.Get(174855);
                return false;
            }
            if (XmlUtils.EsExportacion(cfeType))
            {
                // Example: an export document with ModVenta 4 or 99 passes, and one with ModVenta
                // 5 or 80 gets the export message.
                if (modVenta == 1 || modVenta == 2 || modVenta == 3 || modVenta == 4 || modVenta == 90 || modVenta == 91 || modVenta == 99)
                    return true;
                error = StringTable.Get(175085);
                return false;
            }
            // A type outside the three families reaches this line with error still null and passes
            // whatever ModVenta it carries.
            return true;
        }

        /// <summary>
        /// Checks a withholding code from the totals. A null or empty code gets its own message;
        /// every other failure reports the code itself.
        /// </summary>
        private static bool ValidateCodRet(string codRet, out string error)
        {
            // On every path error is set once: it stays null on success and holds exactly one
            // message on failure.
            error = null;
            if (string.IsNullOrEmpty(codRet))
            {
                error = StringTable.Get(175449);
                return false;
            }
            var parsed = 0;
            // The 7-character form must parse as a whole number. Any other length, such as 6 or 9,
            // is rejected with the same message as a malformed code.
            if (codRet.Length == 7)
            {
                // Example: "1234567" parses and passes, while "12345a7" has the right length but
                // fails TryParse and is reported with the code inserted into the message.
                if (int.TryParse(codRet, out parsed)) return true;
                error = string.Format(StringTable.Get(175631), codRet);
                return false;
            }
            // The 8-character form is four digits, a '-' or '/' separator, then three digits, as
            // in 1234-567 or 1234/567. Only whether both parts parse matters; the parsed value
            // itself is discarded.
            if (codRet.Length == 8)
            {
                // The separator test runs first and && stops at the first false part, so the
                // Substring calls only run on a string known to be 8 long. Example: "1234/567"
                // passes, "1234.567" fails at the separator, and "12a4-567" fails on the first
                // parse.
                if ((codRet[4] == '-' || codRet[4] == '/') && int.TryParse(codRet.Substring(0, 4), out parsed) && int.TryParse(codRet.Substring(5, 3), out parsed))
                    return true;
                error = string.Format(StringTable.Get(175631), codRet);
                return false;
            }
            // Reached for every length other than 7 and 8, including codes of 1 to 6 characters.
            error = string.Format(StringTable.Get(175631), codRet);
            return false;
        }

        /// <summary>
        /// Same format rules as ValidateCodRet, but the messages also carry the detail line number.
        /// </summary>
        private static bool ValidateLineCodRet(string codRet, string lineNumber, out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(codRet))
            {
                // lineNumber is used only in the messages. A null NroLinDet still allows
                // validation and is formatted as empty text by string.Format.
                error = string.Format(StringTable.Get(175795), lineNumber);
                return false;
            }
            var parsed = 0;
            if (codRet.Length == 7)
            {
                if (int.TryParse(codRet, out parsed))
                    return true;
                // These messages take the code as the first format argument and the line number as
                // the second. The empty-code message above takes the line number alone.
                error = string.Format(StringTable.Get(175977), codRet, lineNumber);
                return false;
            }
            if (codRet.Length == 8)
            {
                if ((codRet[4] == '-' || codRet[4] == '/') && int.TryParse(codRet.Substring(0, 4), out parsed) && int.TryParse(codRet.Substring(5, 3), out parsed))
                    return true;
                error = string.Format(StringTable.Get(175977), codRet, lineNumber);
                return false;
            }
            error = string.Format(StringTable.Get(175977), codRet, lineNumber);
            return false;
        }

        /// <summary>
        /// Checks one barcode in three stages: the table pattern, a length tied to the code type,
        /// and the modulo-10 check digit. A pattern failure and a check-digit failure share one
        /// message that carries type, code and line, while each length failure has its own message
        /// with code and line. The Regex is built from the table pattern on every call.
        /// </summary>
        private static bool ValidateGtin(string code, string codeType, string lineNumber, out string error)
        {
            var pattern = StringTable.Get(176141);
            var regex = new Regex(pattern);
            error = null;
            // A null code makes Regex.IsMatch throw ArgumentNullException instead of returning a
            // message.
            if (!regex.IsMatch(code))
            {
                error = string.Format(StringTable.Get(176162), codeType, code, lineNumber);
                return false;
            }
            // Each length check fires only when the type matches its table entry. A type that
            // matches none of them goes straight to the check digit. Because the input is
            // upper-cased before comparing, the table entries must be upper-case to ever match.
            if (codeType.ToUpper() == StringTable.Get(176255) && !(code.Length == 8))
            {
                error = string.Format(StringTable.Get(176266), code, lineNumber);
                return false;
            }
            if (codeType.ToUpper() == StringTable.Get(176363) && !(code.Length == 12))
            {
                error = string.Format(StringTable.Get(176376), code, lineNumber);
                return false;
            }
            if (codeType.ToUpper() == StringTable.Get(176475) && !(code.Length == 13))
            {
                error = string.Format(StringTable.Get(176488), code, lineNumber);
                return false;
            }
            if (codeType.ToUpper() == StringTable.Get(176587) && !(code.Length == 14))
            {
                error = string.Format(StringTable.Get(176600), code, lineNumber);
                return false;
            }
            // Left-padding to 14 digits puts every GTIN length on the same grid: the check digit
            // always sits at index 13, and the digit just before it always gets weight 3. Example:
            // the 8-digit code 12345670 becomes 00000012345670. Weighting its first 13 digits
            // 3,1,3,... from the left gives 1*3 + 2 + 3*3 + 4 + 5*3 + 6 + 7*3 = 60, and (10 - 60 %
            // 10) % 10 = 0 matches the last digit.
            var digits = code.PadLeft(14, '0');
            // Subtracting 48, the character code of '0', turns each character into its digit
            // value. This and the int.Parse below treat every character as a decimal digit, so
            // they depend on the pattern check above having passed first.
            var weighted = Enumerable.Range(0, 13).Select(i => (digits[i] - 48)*(i%2 == 0 ? 3 : 1)).ToArray();
            // Example with the 12-digit code 123456789012: padding gives 00123456789012, the
            // weighted first 13 digits are 0,0,3,2,9,4,15,6,21,8,27,0,3, and their sum is 98. (10
            // - 98 % 10) % 10 = 2, which equals the digit at index 13, so the code passes.
            var sum = Enumerable.Sum(weighted);
            // The outer % 10 turns a sum already divisible by 10 into a check digit of 0 rather
            // than 10.
            if ((10 - sum%10)%10 == int.Parse(digits[13].ToString())) return true;
            // A wrong check digit reuses the pattern-failure message, so the text alone does not
            // show which of the two stages rejected the code.
            error = string.Format(StringTable.Get(176162), codeType, code, lineNumber);
            return false;
        }

        /// <summary>
        /// Resguardos check issuer data, exchange rate, date, references and withholding codes.
        /// They do not check item names, units or barcodes.
        /// </summary>
        private static bool ValidateResguardo(CfeBase cfeBase, CFEDefTypeEResg resguardo, out string error)
        {
            // The format flag is read once and reused for both the issuer block and the reference
            // block, so within one call both blocks see the same setting.
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            // Issuer fields are required only under format 2.5. They are checked in this order,
            // and the first empty one is reported.
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(resguardo.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(resguardo.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(resguardo.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(resguardo.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
            }
            // Both helpers set error to null when they pass, and every later helper called with
            // out error does the same on its passing path, so a document that passes every check
            // leaves with error null.
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // With additional controls on, every global reference must give RazonRef.
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && resguardo.Referencia != null)
            {
                // Only references that carry IndGlobal need RazonRef here. A non-global reference
                // with no reason passes this loop and is checked later by ValidateReference, and
                // only when format 2.5 is on.
                foreach (var reference in resguardo.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            // Withholding codes in the totals are checked before those on detail lines, so a bad
            // totals code is reported even when lines also have errors.
            if (resguardo.Encabezado?.Totales?.RetencPercep != null && resguardo.Encabezado.Totales.RetencPercep.Length != 0)
            {
                // Each loop returns at the first bad code, so at most one withholding error is
                // reported per call, and a bad totals code hides any errors on the lines.
                foreach (var retencPercep in resguardo.Encabezado.Totales.RetencPercep)
                    if (!ValidateCodRet(retencPercep.CodRet, out error))
                        return false;
            }
            if (resguardo.Detalle != null && resguardo.Detalle.Length != 0)
            {
                // Lines with a null or empty RetencPercep are skipped. The failing line's
                // NroLinDet is passed into the message.
                foreach (var item in resguardo.Detalle)
                    if (item.RetencPercep != null && item.RetencPercep.Length != 0)
                    {
                        foreach (var retencPercep in item.RetencPercep)
                            if (!ValidateLineCodRet(retencPercep.CodRet, item.NroLinDet, out error))
                                return false;
                    }
            }
            // Under format 2.5 the references are examined in array order, running the duplicate
            // test and then the field test on each, so the earliest offending reference is the one
            // reported.
            if (usarFormato25)
            {
                if (resguardo.Referencia != null)
                {
                    foreach (var reference in resguardo.Referencia)
                    {
                        // A non-global reference fails when another entry points to the same
                        // document type, series and CFE number under a different NroLinRef. The
                        // IndGlobalSpecified test applies to the outer reference, so a global
                        // reference is never the one reported. The NroLinRef inequality keeps an
                        // entry from matching itself. The Length > 1 test skips the scan when
                        // there is a single reference.
                        if (resguardo.Referencia.Length > 1 && resguardo.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                                 other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        // ToString gives the enum member name rather than its numeric value, and
                        // ValidateReference compares that name against table strings.
                        var cfeType = resguardo.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        // ValidateReference returns null when the reference is acceptable. Because
                        // this test uses IsNullOrEmpty, an empty string would also count as
                        // acceptable.
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            // error is null here because the last helper that wrote it did so on a passing path.
            return true;
        }

        /// <summary>
        /// Remitos skip the exchange-rate and ModVenta checks and have no reference-presence rule.
        /// </summary>
        private static bool ValidateRemito(CfeBase cfeBase, CFEDefTypeERem remito, bool validateItemCodes, out string error)
        {
            // The checks run in this order for remitos: issuer data, document date,
            // global-reference reason, owner data and barcodes. Under format 2.5 they are followed
            // by line names and units, and then the reference checks.
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(remito.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(remito.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(remito.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(remito.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
            }
            // Remitos call only the date helper, so TipoMoneda and TipoCambio of cfeBase are never
            // read for them.
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && remito.Referencia != null)
            {
                foreach (var reference in remito.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            // When IndPropiedad is Item0, TipoDocProp, CodPaisProp, Item and RznSocProp must all
            // be present before ValidarDocumentoYPais runs. That call collects its messages in the
            // builder, and the whole text becomes the error.
            if (remito.Encabezado?.IdDoc?.IndPropiedad != null && remito.Encabezado.IdDoc.IndPropiedadSpecified && remito.Encabezado.IdDoc.IndPropiedad == IndPropiedadType.Item0)
            {
                // cfeType here is the converted CfeTypes value. It goes to ValidarDocumentoYPais
                // and into the message, unlike the TipoCFE.ToString() name that ValidateReference
                // receives further down.
                var cfeType = XmlUtils.ConvertXmlCfeTypes(remito.Encabezado.IdDoc.TipoCFE);
                if (!remito.Encabezado.IdDoc.TipoDocPropSpecified || !remito.Encabezado.IdDoc.CodPaisPropSpecified || string.IsNullOrEmpty(remito.Encabezado.IdDoc.Item) || string.IsNullOrEmpty(remito.Encabezado.IdDoc.RznSocProp))
                {
                    // This message is formatted with the converted type, so it names the document
                    // type that lacked owner data.
                    error = string.Format(StringTable.Get(177170), cfeType);
                    return false;
                }
                var messages = new StringBuilder();
                // The owner's document type, identifier, identifier element name and country come
                // from IdDoc. ItemElementName is passed as its enum name, the same ToString form
                // used for TipoCFE elsewhere.
                if (!CfeValidators.VerificarReceptorValidator.ValidarDocumentoYPais(cfeType, remito.Encabezado.IdDoc.TipoDocProp, remito.Encabezado.IdDoc.Item, remito.Encabezado.IdDoc.ItemElementName.ToString(), remito.Encabezado.IdDoc.CodPaisProp, messages, true))
                {
                    error = messages.ToString();
                    return false;
                }
            }
            if (remito.Detalle != null && remito.Detalle.Length != 0)
            {
                // In the condition below, | binds tighter than &&, so it reads (FechaFirma == null
                // | validateItemCodes) && the line has codes. An unsigned document has its
                // matching barcodes checked whatever validateItemCodes says, while a signed one is
                // checked only when validateItemCodes is true. Both sides of | are evaluated.
                foreach (var item in remito.Detalle)
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        // Only codes whose TpoCod is at least four characters long, and whose
                        // first four characters upper-cased equal the table entry, go to
                        // ValidateGtin. Any other code type passes unchecked. The Length test
                        // keeps Substring from throwing on shorter types.
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
            }
            // Remitos check NomItem and UniMed after the barcode checks. The other types that
            // check these fields do so at the start, together with the issuer data.
            if (usarFormato25)
            {
                if (remito.Detalle != null && remito.Detalle.Length != 0)
                {
                    // Any scans the whole list for missing names before units are examined, so a
                    // document that lacks both reports the name first.
                    if (remito.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (remito.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
                // The duplicate and per-reference field rules are the same as in
                // ValidateResguardo, but for remitos they run after every line check.
                if (remito.Referencia != null)
                {
                    foreach (var reference in remito.Referencia)
                    {
                        if (remito.Referencia.Length > 1 && remito.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                           other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = remito.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Returns null when the reference is acceptable, otherwise the message to show. A global
        /// reference (IndGlobal present) passes without any field check.
        /// </summary>
        private static string ValidateReference(ReferenciaReferencia reference, string cfeType)
        {
            if (!reference.IndGlobalSpecified)
            {
                // For these two document types, a reference must give document type, series and
                // CFE number, and must not carry an amount, currency or exchange rate.
                if (cfeType == StringTable.Get(942) ||
                    cfeType == StringTable.Get(1257))
                {
                    // Example: for one of these two types, a reference that gives series and
                    // number but no TpoDocRef fails here with the missing-fields message. A
                    // complete reference that also gives MntCFEref passes this test and fails on
                    // the next one.
                    if (reference.TpoDocRefSpecified == false || reference.Serie == null || reference.NroCFERef == null)
                    {
                        return StringTable.Get(177631) + reference.NroLinRef +
                               StringTable.Get(177678);
                    }
                    if (reference.MntCFErefSpecified || reference.TpoMonedaRefSpecified ||
                        reference.TpoCambioRefSpecified)
                    {
                        return StringTable.Get(177631) + reference.NroLinRef +
                               StringTable.Get(177803);
                    }
                    return null;
                }
                // For every other type, a reference needs currency, document type, series, CFE
                // number and amount, plus an exchange rate unless the currency is Item151. The
                // message gets the extra suffix only for currencies other than Item151.
                if (reference.TpoMonedaRefSpecified == false || reference.TpoDocRefSpecified == false ||
                    reference.Serie == null || reference.NroCFERef == null || reference.MntCFErefSpecified == false ||
                    (reference.TpoMonedaRef != TipMonType.UYU && reference.TpoCambioRefSpecified == false))
                {
                    // Example: a reference in a currency other than UYU that gives every field
                    // except TpoCambioRef fails, and its message carries the extra suffix. A UYU
                    // reference that lacks only its amount fails without the suffix.
                    return StringTable.Get(177631) + reference.NroLinRef +
                           StringTable.Get(177977) +
                           (reference.TpoMonedaRef != TipMonType.UYU ? StringTable.Get(178153) : "");
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Runs these checks in order: format 2.5 issuer and line data, exchange rate, date,
        /// ModVenta, reference presence, format 2.5 reference checks, global-reference reason,
        /// fiscal complement presence and fields, totals withholding codes, then per-line
        /// withholding, IndFact and barcodes, then the collection rules and finally the MntBruto
        /// rule. The first failing step sets error and ends the method.
        /// </summary>
        private static bool ValidateFactura(CfeBase cfeBase, CFEDefTypeEFact factura, bool validateItemCodes, out string error)
        {
            // The format flag read here is reused for the line checks and the reference checks.
            // TieneControlesAdicionales is read separately further down.
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(factura.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(factura.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(factura.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(factura.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
                // Name and unit checks run only when there are detail lines, so a null or empty
                // Detalle skips them.
                if (factura.Detalle != null && factura.Detalle.Length != 0)
                {
                    if (factura.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (factura.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
            }
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // On invoices and tickets, ModVenta is checked only when it is present.
            if (factura.Encabezado.IdDoc.ModVentaSpecified && !ValidateModVenta(XmlUtils.ConvertXmlCfeTypes(factura.Encabezado.IdDoc.TipoCFE), factura.Encabezado.IdDoc.ModVenta, out error))
            {
                return false;
            }
            // Fails when the document has no references but is either a collection (Cobranza true)
            // or one of the listed types. Cobranza is nullable, and == true treats null as false.
            if ((factura.Referencia == null || factura.Referencia.Length == 0) && (cfeBase.Cobranza == true || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item101 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item102 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item104 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item105 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item107 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item108 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item110 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item111))
            {
                // Example: a document of type Item101 whose Referencia is null or empty stops
                // here, and so does any document with Cobranza true and no references. The same
                // Item101 document with one reference continues.
                return Fail(ValidationError.ReferenceNotAllowed, out error);
            }
            // In invoices, tickets and export invoices, the format 2.5 reference checks run before
            // the additional-controls check. In remitos, resguardos, export remitos and boletas
            // they run after it. Since the first error wins, this order decides which message a
            // document with both problems receives.
            if (usarFormato25)
            {
                if (factura.Referencia != null)
                {
                    foreach (var reference in factura.Referencia)
                    {
                        // Same duplicate-reference rule as in ValidateResguardo.
                        if (factura.Referencia.Length > 1 && factura.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                             other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = factura.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && factura.Referencia != null)
            {
                foreach (var reference in factura.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            // Together with the next check, this requires the fiscal complement for types 103,
            // 104, 105, 109, 110 and 111 when SecProf is not Item1. It forbids the complement for
            // all other types, and whenever SecProf is Item1. A missing SecProf counts as not
            // Item1.
            if (factura.Compl_Fiscal?.Item is null && (factura.Encabezado.IdDoc.SecProfSpecified == false || factura.Encabezado.IdDoc.SecProf != SecProfType.Item1) && (factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item103 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item104 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item105 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item109 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item110 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item111))
            {
                // Example: type Item103 with no complement item and SecProf absent stops here,
                // while the same document with SecProf Item1 skips this test and passes the next.
                return Fail(ValidationError.ComplementNotAllowed, out error);
            }
            if (factura.Compl_Fiscal?.Item != null && ((factura.Encabezado.IdDoc.SecProfSpecified && factura.Encabezado.IdDoc.SecProf == SecProfType.Item1) || (factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item103 && factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item104 && factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item105 && factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item109 && factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item110 && factura.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item111)))
            {
                // Example: type Item101 carrying a complement item stops here. So does type
                // Item103 carrying one while SecProf is Item1.
                return Fail(ValidationError.ComplementRequired, out error);
            }
            // Field checks run only when the complement item is a Compl_Fiscal_DataType. The "as"
            // cast cannot yield null here because the "is" test has just matched.
            if (factura.Compl_Fiscal?.Item is Compl_Fiscal_DataType && !ValidateComplementoFiscal(factura.Compl_Fiscal.Item as Compl_Fiscal_DataType, factura.Encabezado.Emisor.RUCEmisor,
                    out error, false))
                return false;
            // Totals codes go through ValidateCodRet, whose messages carry no line number. Line
            // codes below go through ValidateLineCodRet.
            if (factura.Encabezado?.Totales?.RetencPercep != null && factura.Encabezado.Totales.RetencPercep.Length != 0)
            {
                foreach (var retencPercep in factura.Encabezado.Totales.RetencPercep)
                    if (!ValidateCodRet(retencPercep.CodRet, out error))
                        return false;
            }
            if (factura.Detalle != null && factura.Detalle.Length != 0)
            {
                // Each line runs its withholding codes, then the collection IndFact rule, then its
                // barcodes before the next line starts. An earlier line's barcode error is
                // therefore reported before a later line's IndFact error.
                foreach (var item in factura.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length != 0)
                    {
                        foreach (var retencPercep in item.RetencPercep)
                            if (!ValidateLineCodRet(retencPercep.CodRet, item.NroLinDet, out error))
                                return false;
                    }
                    // In a collection every detail line must have IndFact Item5 or Item6. The
                    // first line with any other value stops validation.
                    if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (item.IndFact != Item_Det_FactIndFact.Item5 && item.IndFact != Item_Det_FactIndFact.Item6))
                    {
                        return Fail(ValidationError.IndFactNotAllowed, out error);
                    }
                    // Same precedence as in ValidateRemito: unsigned documents always get the
                    // barcode check, signed ones only when validateItemCodes is set.
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
                }
            }
            // A collection may also not carry global discounts or surcharges.
            if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (factura.DscRcgGlobal != null && factura.DscRcgGlobal.Length != 0))
            {
                // Reached only after every line has passed. DscRcgGlobal is examined only when
                // Cobranza is true.
                return Fail(ValidationError.GlobalDiscountNotAllowed, out error);
            }
            // A collection may not be of type 101, 104, 107 or 110.
            if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item101 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item104 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item107 || factura.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item110))
            {
                // A collection with no references has already failed at the reference-presence
                // rule, so this test changes the outcome only for collections that carry
                // references.
                return Fail(ValidationError.CollectionNotAllowed, out error);
            }
            // When MntBruto is Item2, any line with IndFact 0, 1, 2, 3, 8 or 9 fails.
            if (factura.Encabezado.IdDoc.MntBrutoSpecified == true && factura.Encabezado.IdDoc.MntBruto == IdDoc_FactMntBruto.Item2)
            {
                // One line with any of these IndFact values fails the whole document, and the
                // message does not name the line.
                foreach (var item in factura.Detalle)
                {
                    if (item.IndFact == Item_Det_FactIndFact.Item0 || item.IndFact == Item_Det_FactIndFact.Item1 || item.IndFact == Item_Det_FactIndFact.Item2 || item.IndFact == Item_Det_FactIndFact.Item3 || item.IndFact == Item_Det_FactIndFact.Item8 || item.IndFact == Item_Det_FactIndFact.Item9)
                    {
                        return Fail(ValidationError.GrossAmountInvalid, out error);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// rucEmisor is the document issuer's RUC. The complement must repeat it, and under format
        /// 2.5 a mandante of document type Item1 may not use it as DocMdte. isBoleta narrows the
        /// accepted mandante document types, and every other rule here applies to boletas, invoices
        /// and tickets alike.
        /// </summary>
        private static bool ValidateComplementoFiscal(Compl_Fiscal_DataType complemento, string rucEmisor, out string error, bool isBoleta = false)
        {
            error = null;
            // Checks stop at the first failure. DocMdte is confirmed non-empty before the
            // document-type checks, which is what keeps Substring(0, 1) below from throwing.
            if (string.IsNullOrEmpty(complemento.RUCEmisor))
            {
                error = StringTable.Get(178182);
                return false;
            }
            // The mandante's complement must name the same RUCEmisor as the document issuer.
            if (complemento.RUCEmisor != rucEmisor)
            {
                error = StringTable.Get(178285);
                return false;
            }
            if (string.IsNullOrEmpty(complemento.DocMdte))
            {
                error = StringTable.Get(178449);
                return false;
            }
            if (string.IsNullOrEmpty(complemento.NombreMdte))
            {
                error = StringTable.Get(178568);
                return false;
            }
            // Document types Item0, Item1 and Item2 require country Item241.
            if ((complemento.TipoDocMdte == DocTypemasNIE.Item0 || complemento.TipoDocMdte == DocTypemasNIE.Item1 || complemento.TipoDocMdte == DocTypemasNIE.Item2) && complemento.Pais != CodPaisType.Item241)
            {
                // Example: TipoDocMdte Item1 with Pais Item10 stops here, while Item5 with Pais
                // Item10 passes both this test and the next.
                error = StringTable.Get(178681);
                return false;
            }
            // Document type Item5 requires country Item10, Item31, Item47 or Item190.
            if (complemento.TipoDocMdte == DocTypemasNIE.Item5 && complemento.Pais != CodPaisType.Item10 && complemento.Pais != CodPaisType.Item31 && complemento.Pais != CodPaisType.Item47 && complemento.Pais != CodPaisType.Item190)
            {
                error = StringTable.Get(178835);
                return false;
            }
            // For boletas, only document types Item0, Item1 and Item6 are accepted.
            if (isBoleta && (complemento.TipoDocMdte != DocTypemasNIE.Item0 && complemento.TipoDocMdte != DocTypemasNIE.Item1 && complemento.TipoDocMdte != DocTypemasNIE.Item6))
            {
                error = StringTable.Get(178997);
                return false;
            }
            // For Item0, the first character must equal the table entry and the rest must pass
            // ValidateCI. Item2 passes the whole document to ValidateCI, and Item1 passes it to
            // ValidateRUT.
            if (complemento.TipoDocMdte == DocTypemasNIE.Item0 && (complemento.DocMdte.Substring(0, 1) != StringTable.Get(19365) || !CfeValidators.VerificarReceptorValidator.ValidateCI(complemento.DocMdte.Substring(1))))
            {
                // The first character and the remainder are compared separately. Example: a
                // DocMdte of one table character followed by digits that ValidateCI accepts
                // passes, while any other first character fails before ValidateCI is called.
                error = StringTable.Get(179233);
                return false;
            }
            if (complemento.TipoDocMdte == DocTypemasNIE.Item2 && !CfeValidators.VerificarReceptorValidator.ValidateCI(complemento.DocMdte))
            {
                error = StringTable.Get(179360);
                return false;
            }
            if (complemento.TipoDocMdte == DocTypemasNIE.Item1 && !CfeValidators.VerificarReceptorValidator.ValidateRUT(complemento.DocMdte))
            {
                error = StringTable.Get(179487);
                return false;
            }
            // The format flag is read from the settings here instead of being passed in by the
            // caller.
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                // Under format 2.5, a mandante with document type Item1 may not use the issuer's
                // own RUC.
                if (complemento.TipoDocMdte == DocTypemasNIE.Item1 && complemento.DocMdte == rucEmisor)
                {
                    error = StringTable.Get(179614);
                    return false;
                }
            }
            if (complemento.TipoDocMdte == DocTypemasNIE.Item1 && !CfeValidators.VerificarReceptorValidator.ValidateRUT(complemento.DocMdte))
            {
                error = StringTable.Get(179487);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows ValidateFactura step for step, with the ticket enums IdDoc_TckTipoCFE and
        /// IdDoc_TckMntBruto in place of the invoice ones, while the detail lines share
        /// Item_Det_FactIndFact. A rule changed in one of these two methods is not picked up by the
        /// other.
        /// </summary>
        private static bool ValidateTicket(CfeBase cfeBase, CFEDefTypeETck ticket, bool validateItemCodes, out string error)
        {
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(ticket.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(ticket.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(ticket.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(ticket.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
                if (ticket.Detalle != null && ticket.Detalle.Length != 0)
                {
                    if (ticket.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (ticket.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
            }
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // ValidateModVenta picks its family from the converted CfeTypes value, not from which
            // validator is running.
            if (ticket.Encabezado.IdDoc.ModVentaSpecified && !ValidateModVenta(XmlUtils.ConvertXmlCfeTypes(ticket.Encabezado.IdDoc.TipoCFE), ticket.Encabezado.IdDoc.ModVenta, out error))
            {
                return false;
            }
            // Same reference-presence list and Cobranza rule as for invoices, written with the
            // ticket enum values.
            if ((ticket.Referencia == null || ticket.Referencia.Length == 0) && (cfeBase.Cobranza == true || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item101 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item102 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item104 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item105 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item107 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item108 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item110 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item111))
            {
                return Fail(ValidationError.ReferenceNotAllowed, out error);
            }
            if (usarFormato25)
            {
                if (ticket.Referencia != null)
                {
                    foreach (var reference in ticket.Referencia)
                    {
                        if (ticket.Referencia.Length > 1 && ticket.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                           other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = ticket.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && ticket.Referencia != null)
            {
                foreach (var reference in ticket.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            // Same complement rule as for invoices, applied to the ticket type list.
            if (ticket.Compl_Fiscal?.Item is null && (ticket.Encabezado.IdDoc.SecProfSpecified == false || ticket.Encabezado.IdDoc.SecProf != SecProfType.Item1) && (ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item103 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item104 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item105 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item109 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item110 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item111))
            {
                return Fail(ValidationError.ComplementNotAllowed, out error);
            }
            if (ticket.Compl_Fiscal?.Item != null && ((ticket.Encabezado.IdDoc.SecProfSpecified && ticket.Encabezado.IdDoc.SecProf == SecProfType.Item1) || (ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item103 && ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item104 && ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item105 && ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item109 && ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item110 && ticket.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item111)))
            {
                return Fail(ValidationError.ComplementRequired, out error);
            }
            // isBoleta is false here, so the boleta-only document-type restriction in
            // ValidateComplementoFiscal does not apply.
            if (ticket.Compl_Fiscal?.Item is Compl_Fiscal_DataType && !ValidateComplementoFiscal(ticket.Compl_Fiscal.Item as Compl_Fiscal_DataType, ticket.Encabezado.Emisor.RUCEmisor,
                    out error, false))
                return false;
            if (ticket.Encabezado?.Totales?.RetencPercep != null && ticket.Encabezado.Totales.RetencPercep.Length != 0)
            {
                foreach (var retencPercep in ticket.Encabezado.Totales.RetencPercep)
                    if (!ValidateCodRet(retencPercep.CodRet, out error))
                        return false;
            }
            if (ticket.Detalle != null && ticket.Detalle.Length != 0)
            {
                foreach (var item in ticket.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length != 0)
                    {
                        foreach (var retencPercep in item.RetencPercep)
                            if (!ValidateLineCodRet(retencPercep.CodRet, item.NroLinDet, out error))
                                return false;
                    }
                    // Cobranza is tested line by line, so a collection fails at its first line
                    // whose IndFact is not Item5 or Item6, after that line's withholding codes
                    // have passed.
                    if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (item.IndFact != Item_Det_FactIndFact.Item5 && item.IndFact != Item_Det_FactIndFact.Item6))
                    {
                        return Fail(ValidationError.IndFactNotAllowed, out error);
                    }
                    // Same grouping as above: (FechaFirma == null | validateItemCodes) && the line
                    // has codes.
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
                }
            }
            // As for invoices, a ticket collection may not carry global discounts or surcharges,
            // and this is checked only after every line has passed.
            if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (ticket.DscRcgGlobal != null && ticket.DscRcgGlobal.Length != 0))
            {
                return Fail(ValidationError.GlobalDiscountNotAllowed, out error);
            }
            if (cfeBase.Cobranza != null && cfeBase.Cobranza == true && (ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item101 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item104 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item107 || ticket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item110))
            {
                return Fail(ValidationError.CollectionNotAllowed, out error);
            }
            // Same gross-amount rule as for invoices, keyed on IdDoc_TckMntBruto.Item2.
            if (ticket.Encabezado.IdDoc.MntBrutoSpecified == true && ticket.Encabezado.IdDoc.MntBruto == IdDoc_TckMntBruto.Item2)
            {
                foreach (var item in ticket.Detalle)
                {
                    if (item.IndFact == Item_Det_FactIndFact.Item0 || item.IndFact == Item_Det_FactIndFact.Item1 || item.IndFact == Item_Det_FactIndFact.Item2 || item.IndFact == Item_Det_FactIndFact.Item3 || item.IndFact == Item_Det_FactIndFact.Item8 || item.IndFact == Item_Det_FactIndFact.Item9)
                    {
                        return Fail(ValidationError.GrossAmountInvalid, out error);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs format 2.5 issuer and line data, exchange rate, date, ModVenta, reference presence,
        /// format 2.5 reference checks, global-reference reason and then barcodes. There are no
        /// fiscal-complement, withholding-code, collection or MntBruto checks for export invoices.
        /// </summary>
        private static bool ValidateFacturaExportacion(CfeBase cfeBase, CFEDefTypeEFact_Exp facturaExportacion, bool validateItemCodes, out string error)
        {
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(facturaExportacion.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(facturaExportacion.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(facturaExportacion.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(facturaExportacion.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
                if (facturaExportacion.Detalle != null && facturaExportacion.Detalle.Length != 0)
                {
                    if (facturaExportacion.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (facturaExportacion.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
            }
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // Export invoices check ModVenta with no Specified guard.
            if (!ValidateModVenta(XmlUtils.ConvertXmlCfeTypes(facturaExportacion.Encabezado.IdDoc.TipoCFE), facturaExportacion.Encabezado.IdDoc.ModVenta, out error))
            {
                return false;
            }
            // Export invoices need references only for types 101, 102, 104 and 105. The collection
            // flag plays no part here.
            if ((facturaExportacion.Referencia == null || facturaExportacion.Referencia.Length == 0) && (facturaExportacion.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item101 || facturaExportacion.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item102 || facturaExportacion.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item104 || facturaExportacion.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item105))
            {
                // Example: an export invoice of type Item102 with no references stops here, while
                // type Item101 with one reference goes on to the reference checks.
                return Fail(ValidationError.ReferenceNotAllowed, out error);
            }
            if (usarFormato25)
            {
                if (facturaExportacion.Referencia != null)
                {
                    foreach (var reference in facturaExportacion.Referencia)
                    {
                        if (facturaExportacion.Referencia.Length > 1 && facturaExportacion.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                                                   other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = facturaExportacion.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && facturaExportacion.Referencia != null)
            {
                foreach (var reference in facturaExportacion.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            // For export invoices, only barcodes are checked per line, under the same signed and
            // unsigned rule as the other types.
            if (facturaExportacion.Detalle != null && facturaExportacion.Detalle.Length != 0)
            {
                foreach (var item in facturaExportacion.Detalle)
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Export remitos have no reference-presence rule and no fiscal-complement checks.
        /// </summary>
        private static bool ValidateRemitoExportacion(CfeBase cfeBase, CFEDefTypeERem_Exp remitoExportacion, bool validateItemCodes, out string error)
        {
            // The order is: issuer and line data, exchange rate, date, ModVenta, global-reference
            // reason, format 2.5 reference checks, owner data, then barcodes. Unlike
            // ValidateRemito, exchange rate and ModVenta are checked here, and owner data comes
            // after the references rather than before the line checks.
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(remitoExportacion.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(remitoExportacion.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(remitoExportacion.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(remitoExportacion.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
                if (remitoExportacion.Detalle != null && remitoExportacion.Detalle.Length != 0)
                {
                    if (remitoExportacion.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (remitoExportacion.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
            }
            // Unlike domestic remitos, export remitos go through ValidateTipoCambio, so a currency
            // other than the table entry with no TipoCambio fails here.
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // Export remitos check ModVenta with no Specified guard.
            if (!ValidateModVenta(XmlUtils.ConvertXmlCfeTypes(remitoExportacion.Encabezado.IdDoc.TipoCFE), remitoExportacion.Encabezado.IdDoc.ModVenta, out error))
            {
                return false;
            }
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && remitoExportacion.Referencia != null)
            {
                foreach (var reference in remitoExportacion.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            if (usarFormato25)
            {
                if (remitoExportacion.Referencia != null)
                {
                    foreach (var reference in remitoExportacion.Referencia)
                    {
                        if (remitoExportacion.Referencia.Length > 1 && remitoExportacion.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                                                 other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = remitoExportacion.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            // Same owner-data rule as in ValidateRemito.
            if (remitoExportacion.Encabezado?.IdDoc?.IndPropiedad != null && remitoExportacion.Encabezado.IdDoc.IndPropiedadSpecified && remitoExportacion.Encabezado.IdDoc.IndPropiedad == IndPropiedadType.Item0)
            {
                // A missing owner field gets the message formatted with the converted type, as in
                // ValidateRemito.
                var cfeType = XmlUtils.ConvertXmlCfeTypes(remitoExportacion.Encabezado.IdDoc.TipoCFE);
                if (!remitoExportacion.Encabezado.IdDoc.TipoDocPropSpecified || !remitoExportacion.Encabezado.IdDoc.CodPaisPropSpecified || string.IsNullOrEmpty(remitoExportacion.Encabezado.IdDoc.Item) || string.IsNullOrEmpty(remitoExportacion.Encabezado.IdDoc.RznSocProp))
                {
                    error = string.Format(StringTable.Get(177170), cfeType);
                    return false;
                }
                var messages = new StringBuilder();
                if (!CfeValidators.VerificarReceptorValidator.ValidarDocumentoYPais(cfeType, remitoExportacion.Encabezado.IdDoc.TipoDocProp, remitoExportacion.Encabezado.IdDoc.Item, remitoExportacion.Encabezado.IdDoc.ItemElementName.ToString(), remitoExportacion.Encabezado.IdDoc.CodPaisProp, messages, true))
                {
                    error = messages.ToString();
                    return false;
                }
            }
            if (remitoExportacion.Detalle != null && remitoExportacion.Detalle.Length != 0)
            {
                foreach (var item in remitoExportacion.Detalle)
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// The order is: format 2.5 issuer and line data, exchange rate, date, reference presence,
        /// global-reference reason, format 2.5 reference checks, the IndCompraMEReventa complement
        /// rules, complement fields with the boleta restrictions, withholding codes, per-line
        /// withholding and barcodes, and last the currency rule. Boletas have no ModVenta,
        /// collection or MntBruto checks.
        /// </summary>
        private static bool ValidateBoleta(CfeBase cfeBase, CFEDefTypeEBoleta boleta, bool validateItemCodes, out string error)
        {
            var parametros = ParametrosManager.GetInstance();
            var usarFormato25 = parametros.UsarFormato25();
            if (usarFormato25)
            {
                if (string.IsNullOrEmpty(boleta.Encabezado.Emisor.RznSoc))
                {
                    error = StringTable.Get(176699);
                    return false;
                }
                if (string.IsNullOrEmpty(boleta.Encabezado.Emisor.DomFiscal))
                {
                    error = StringTable.Get(176764);
                    return false;
                }
                if (string.IsNullOrEmpty(boleta.Encabezado.Emisor.Ciudad))
                {
                    error = StringTable.Get(176835);
                    return false;
                }
                if (string.IsNullOrEmpty(boleta.Encabezado.Emisor.Departamento))
                {
                    error = StringTable.Get(176900);
                    return false;
                }
                if (boleta.Detalle != null && boleta.Detalle.Length != 0)
                {
                    if (boleta.Detalle.Any(item => string.IsNullOrEmpty(item.NomItem)))
                    {
                        error = StringTable.Get(177527);
                        return false;
                    }
                    if (boleta.Detalle.Any(item => string.IsNullOrEmpty(item.UniMed)))
                    {
                        error = StringTable.Get(177580);
                        return false;
                    }
                }
            }
            if (!ValidateTipoCambio(cfeBase, out error)) return false;
            if (!ValidateFechaComprobante(cfeBase, out error)) return false;
            // Boletas need references only for types 101, 102, 104 and 105, regardless of
            // Cobranza.
            if ((boleta.Referencia == null || boleta.Referencia.Length == 0) && (boleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item101 || boleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item102 || boleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item104 || boleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item105))
            {
                // Example: a boleta of type Item104 with no references stops here, while one of
                // type Item101 with a reference continues.
                return Fail(ValidationError.ReferenceNotAllowed, out error);
            }
            if (ParametrosManager.GetInstance().TieneControlesAdicionales() && boleta.Referencia != null)
            {
                foreach (var reference in boleta.Referencia)
                {
                    if (reference.IndGlobalSpecified && string.IsNullOrEmpty(reference.RazonRef)){
                        return Fail(ValidationError.GlobalReferenceReasonMissing, out error);
                    }
                }
            }
            if (usarFormato25)
            {
                if (boleta.Referencia != null)
                {
                    foreach (var reference in boleta.Referencia)
                    {
                        if (boleta.Referencia.Length > 1 && boleta.Referencia.Any(other => !reference.IndGlobalSpecified && other.TpoDocRef == reference.TpoDocRef && other.Serie == reference.Serie &&
                                                                                           other.NroCFERef == reference.NroCFERef && other.NroLinRef != reference.NroLinRef))
                        {
                            error = StringTable.Get(176977) + reference.NroLinRef +
                                    StringTable.Get(177107);
                            return false;
                        }
                        var cfeType = boleta.Encabezado.IdDoc.TipoCFE.ToString();
                        var referenceError = ValidateReference(reference, cfeType);
                        if (!string.IsNullOrEmpty(referenceError))
                        {
                            error = referenceError;
                            return false;
                        }
                    }
                }
            }
            // For boletas, IndCompraMEReventa governs the complement: it is required when the
            // indicator is Item1, and forbidden when the indicator is absent or Item0.
            if (boleta.Compl_Fiscal?.Item is null && (boleta.Encabezado.IdDoc.IndCompraMEReventaSpecified && boleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item1))
            {
                // Example: IndCompraMEReventa Item1 with no complement stops here. Item1 with a
                // complement passes both presence tests and goes on to the field checks.
                return Fail(ValidationError.ReventaIndicatorMissing, out error);
            }
            if (boleta.Compl_Fiscal?.Item != null && (boleta.Encabezado.IdDoc.IndCompraMEReventaSpecified == false || boleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item0))
            {
                // An absent indicator also stops a boleta that carries a complement, because
                // IndCompraMEReventaSpecified false is treated like Item0.
                return Fail(ValidationError.ReventaIndicatorPresent, out error);
            }
            // isBoleta true restricts TipoDocMdte to Item0, Item1 or Item6 inside
            // ValidateComplementoFiscal.
            if (boleta.Compl_Fiscal?.Item is Compl_Fiscal_DataType && !ValidateComplementoFiscal(boleta.Compl_Fiscal.Item as Compl_Fiscal_DataType, boleta.Encabezado.Emisor.RUCEmisor,
                    out error, true))
                return false;
            if (boleta.Encabezado?.Totales?.RetencPercep != null && boleta.Encabezado.Totales.RetencPercep.Length != 0)
            {
                foreach (var retencPercep in boleta.Encabezado.Totales.RetencPercep)
                    if (!ValidateCodRet(retencPercep.CodRet, out error))
                        return false;
            }
            // Boleta lines check only withholding codes and barcodes; there is no IndFact rule for
            // them.
            if (boleta.Detalle != null && boleta.Detalle.Length != 0)
            {
                foreach (var item in boleta.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length != 0)
                    {
                        foreach (var retencPercep in item.RetencPercep)
                            if (!ValidateLineCodRet(retencPercep.CodRet, item.NroLinDet, out error))
                                return false;
                    }
                    // Same grouping as above: (FechaFirma == null | validateItemCodes) && the line
                    // has codes.
                    if (cfeBase.FechaFirma == null | validateItemCodes && item.CodItem != null && item.CodItem.Length != 0)
                    {
                        foreach (var codItem in item.CodItem)
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == StringTable.Get(177518) &&
                                !ValidateGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out error))
                                return false;
                    }
                }
            }
            // A boleta whose IndCompraMEReventa is Item0 must be in currency Item151. This check
            // runs last, so errors in references, complement, withholding codes and lines are
            // reported first.
            if (boleta.Encabezado.IdDoc.IndCompraMEReventaSpecified && boleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item0 && boleta.Encabezado.Totales.TpoMoneda != TipMonType.UYU)
            {
                // The currency is read from the XML totals, not from cfeBase.TipoMoneda as
                // ValidateTipoCambio does.
                error = StringTable.Get(179711);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any currency other than the table entry needs a TipoCambio. The currency is upper-cased
        /// before comparing, so the entry must be upper-case.
        /// </summary>
        private static bool ValidateTipoCambio(CfeBase cfeBase, out string error)
        {
            error = null;
            // TipoMoneda is upper-cased, so it must not be null. Example: a document in the table
            // currency passes with or without TipoCambio, while any other currency with a null
            // TipoCambio fails with MissingExchangeRate.
            if (cfeBase.TipoMoneda.ToUpper() != StringTable.Get(24509) && !cfeBase.TipoCambio.HasValue) return Fail(ValidationError.MissingExchangeRate, out error);
            return true;
        }

        /// <summary>
        /// Rejects a document date more than 60 days ahead of the current local time. Any past date
        /// passes, and so does a date exactly 60 days ahead. Example: called on day 0 at noon, the
        /// latest accepted moment is day 60 at noon.
        /// </summary>
        private static bool ValidateFechaComprobante(CfeBase cfeBase, out string error)
        {
            error = null;
            // DateTime.Now is read on every call, so a document rejected today passes on a later
            // day once its date falls within 60 days of that day.
            if (cfeBase.FechaComprobante > DateTime.Now.AddDays(60.0)) return Fail(ValidationError.FutureDate, out error);
            return true;
        }

        /// <summary>
        /// Picks the message by the enum's ordinal, so entry N of ErrorMessages must stay the
        /// message for the N-th declared ValidationError member. Inserting or reordering a member
        /// without moving its string shifts every later message. It always returns false, so
        /// callers can write "return Fail(...)".
        /// </summary>
        private static bool Fail(ValidationError validationError, out string error)
        {
            // Only the 13 declared members map to entries 0 to 12. Any other integer cast to
            // ValidationError would throw IndexOutOfRangeException here instead of producing a
            // message.
            error = ErrorMessages[(int) validationError];
            return false;
        }

        /// <summary>
        /// Member order matters because Fail casts the value to int to pick its message. A new
        /// member goes at the end, with its string added at the end of ErrorMessages.
        /// </summary>
        private enum ValidationError
        {
            AmountMismatch,
            /// <summary>
            /// Raised only by ValidateTipoCambio.
            /// </summary>
            MissingExchangeRate,
            /// <summary>
            /// Raised by the invoice, ticket, export-invoice and boleta validators when the
            /// document has no references.
            /// </summary>
            ReferenceNotAllowed,
            ComplementNotAllowed,
            ComplementRequired,
            /// <summary>
            /// Raised only by ValidateFechaComprobante.
            /// </summary>
            FutureDate,
            GlobalDiscountNotAllowed,
            CollectionNotAllowed,
            /// <summary>
            /// Raised only by the invoice and ticket validators, at the first collection line with
            /// a disallowed IndFact.
            /// </summary>
            IndFactNotAllowed,
            GrossAmountInvalid,
            GlobalReferenceReasonMissing,
            /// <summary>
            /// This member and the next are raised only by ValidateBoleta.
            /// </summary>
            ReventaIndicatorMissing,
            ReventaIndicatorPresent
        }
    }
}
