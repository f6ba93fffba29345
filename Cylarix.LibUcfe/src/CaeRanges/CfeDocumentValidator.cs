/*
 * Runs extra checks on a CFE before it is generated. At the first rule that fails it returns false
 * with a message in codigo, and later checks never run. ValidateCfe looks at the runtime type of
 * the envelope's Item and passes it to one ValidarDatos_ method per document kind: e-Ticket,
 * e-Factura, e-Remito, e-Resguardo, export e-Factura, export e-Remito and e-Boleta. Each method
 * runs its own fixed sequence of shared helpers for exchange rate, issue date, sale mode,
 * retention codes, GTIN codes, mandate data and reference lines. Emitter, item-name and reference
 * checks run only when ClientParameters.Instance().HasMexico() is true. Messages come either from
 * Strings constants, some formatted with the offending value or line number, or from ObtenerError,
 * which maps a ValidationError to an entry of ValidacionesDatosUcfe.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Trx.Exceptions;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

using Cylarix.LibUcfe.Entities;
using Cylarix.LibUcfe.Validation;

namespace CaeRanges
{
    /// <summary>
    /// Efectúa validaciones adicionales de los datos ingresados por el usuario
    /// en relación al CFE.
    /// Estas validaciones se deben efectuar en forma previa a la generación
    /// del CFE y constituyen condiciones para la correcta presentación del CFE
    /// a DGI.
    /// </summary>
    internal static class CfeDocumentValidator
    {
        /// <summary>
        /// Message table read by ObtenerError at index (int)error, so the entry at position n must
        /// be the message for the ValidationError member whose value is n. For example,
        /// FutureIssueDate = 5 reads CodErrDatosUcfe0005. If an enum member is added without a
        /// matching entry appended here, the array access in ObtenerError throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] ValidacionesDatosUcfe = new string[]
        {
            Strings.CodErrDatosUcfe0000,
            Strings.CodErrDatosUcfe0001,
            Strings.CodErrDatosUcfe0002,
            Strings.CodErrDatosUcfe0003,
            Strings.CodErrDatosUcfe0004,
            Strings.CodErrDatosUcfe0005,
            Strings.CodErrDatosUcfe0006,
            Strings.CodErrDatosUcfe0007,
            Strings.CodErrDatosUcfe0008,
            Strings.CodErrDatosUcfe0009
        };

        /// <summary>
        /// Validaciones del CFE previas a la generación del CFE y XML.
        /// </summary>
        public static bool ValidateCfe(BelreVex.Cfe.Common.Entities.CfeBase cfeEnt, BelreVex.Cfe.Common.Xml.Types.CFE cfeEnv, out string codigo)
        {
            // One typed local per document kind. Each 'as' cast below yields null unless Item has
            // that runtime type, so the first cast that succeeds picks the validator. The chosen
            // validator receives cfeEnt, from which currency, exchange rate and issue date are
            // read, and the typed XML document, which supplies everything else.
            CFEDefTypeETck eTck;
            CFEDefTypeEFact eFact;
            CFEDefTypeERem eRem;
            CFEDefTypeEResg eResg;
            CFEDefTypeEFact_Exp eFactExp;
            CFEDefTypeERem_Exp eRemExp;
            CFEDefTypeEBoleta eBoleta;

            // The casts are tried in this order, and the result of the matching validator,
            // including its codigo, is returned unchanged to the caller.
            if ((eTck = cfeEnv.Item as CFEDefTypeETck) != null)
                return ValidarDatos_Tck(cfeEnt, eTck, out codigo);
            if ((eFact = cfeEnv.Item as CFEDefTypeEFact) != null)
                return ValidarDatos_Fact(cfeEnt, eFact, out codigo);
            if ((eRem = cfeEnv.Item as CFEDefTypeERem) != null)
                return ValidarDatos_Rem(cfeEnt, eRem, out codigo);
            if ((eResg = cfeEnv.Item as CFEDefTypeEResg) != null)
                return ValidarDatos_Resg(cfeEnt, eResg, out codigo);
            if ((eFactExp = cfeEnv.Item as CFEDefTypeEFact_Exp) != null)
                return ValidarDatos_Fact_Exp(cfeEnt, eFactExp, out codigo);
            if ((eRemExp = cfeEnv.Item as CFEDefTypeERem_Exp) != null)
                return ValidarDatos_Rem_Exp(cfeEnt, eRemExp, out codigo);
            if ((eBoleta = cfeEnv.Item as CFEDefTypeEBoleta) != null)
                return ValidarDatos_Boleta(cfeEnt, eBoleta, out codigo);
            // Reached only when Item is null or of a type none of the seven casts accepts. In that
            // case no codigo is produced and the caller gets a BugException instead of a false
            // result.
            throw new BugException();
        }

        /// <summary>
        /// Valida que la combinación de cod modalidad de venta control IVA y tipo CFE sean aceptables.
        /// </summary>
        private static bool ValidarModVentaCIva(Cylarix.LibUcfe.Entities.TipoCfe tipoCfe, int modVenta, out string codigo)
        {
            // codigo stays null on every accepting path. Each rejecting path sets a message
            // specific to the family whose rule failed, so the caller can tell which group the
            // type fell into.
            codigo = null;
            // The families are tested in this order and the first one that matches decides. For an
            // e-Ticket family type, modVenta 90 passes and modVenta 1 fails with 0044.
            if (CfeRules.IsETicketFamily(tipoCfe) || CfeRules.IsETicketCtaAjenaFamily(tipoCfe))
            {
                if (modVenta == 80 || modVenta == 90)
                    return true;
                codigo = Strings.CodErrDatosUcfe0044;
                return false;
            }
            // The e-Factura families accept only 90. For example, 80 would pass for a ticket type
            // but fails here with 0045.
            if (CfeRules.IsEFacturaFamily(tipoCfe) || CfeRules.IsEFacturaCtaAjenaFamily(tipoCfe))
            {
                if (modVenta == 90)
                    return true;
                codigo = Strings.CodErrDatosUcfe0045;
                return false;
            }
            // For the export e-Factura family the accepted set is 1 to 4, 90 and 99. For example,
            // 5 or 80 falls to the default branch and yields 0046.
            if (CfeRules.IsEFacturaExpFamily(tipoCfe))
            {
                switch (modVenta)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 90:
                    case 99:
                        return true;
                    default:
                        codigo = Strings.CodErrDatosUcfe0046;
                        return false;
                }
            }
            // A type outside the three groups tested above is accepted with any modVenta value,
            // and codigo stays null.
            return true;
        }

        #region Formatos de códigos
        /// <summary>
        /// Valida el formato del código de retención/percepción de los totales.
        /// </summary>
        private static bool ValidarCodRet(string codRet, out string codigo)
        {
            // Rule for codes at the totals level. A null or empty value yields 0047 without
            // formatting. Otherwise only two shapes pass, and any other input ends with 0048
            // naming the value.
            codigo = null;
            if (string.IsNullOrEmpty(codRet))
            {
                codigo = Strings.CodErrDatosUcfe0047;
                return false;
            }
            int valor;
            // Seven characters that all parse as an Int32 pass. For example, "1234567" is
            // accepted, while "123456" has the wrong length and drops to the failure at the end.
            if (codRet.Length == 7)
            {
                if (Int32.TryParse(codRet, out valor))
                    return true;
            }
            else if (codRet.Length == 8)
            {
                // Eight characters pass when index 4 is '-' or '/' and the four characters before
                // it and the three after it each parse as integers. For example, "1234-567" and
                // "1234/567" pass, but "12345678" fails because index 4 holds '5'.
                if ((codRet[4] == '-' || codRet[4] == '/') &&
                    Int32.TryParse(codRet.Substring(0, 4), out valor) &&
                    Int32.TryParse(codRet.Substring(5, 3), out valor))
                    return true;
            }
            // Any length other than 7 or 8, or a seven- or eight-character value that fails
            // parsing, reaches this point.
            codigo = string.Format(Strings.CodErrDatosUcfe0048, codRet);
            return false;
        }

        /// <summary>
        /// Valida el formato del código de retención/percepción de una línea de detalle.
        /// </summary>
        /// <param name="codRet">Código de retención/percepción.</param>
        /// <param name="nroLinDet">Número de línea de detalle.</param>
        /// <param name="codigo">Mensaje de error.</param>
        private static bool ValidarCodRetDetalle(string codRet, string nroLinDet, out string codigo)
        {
            // Accepts the same two shapes as ValidarCodRet, but every message carries nroLinDet so
            // the failing detail line can be found. An empty value gives 0049, and each malformed
            // shape gives 0050 with the code and the line.
            codigo = null;
            if (string.IsNullOrEmpty(codRet))
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0049, nroLinDet);
                return false;
            }
            int valor;
            if (codRet.Length == 7)
            {
                // For example, "12345AB" has the right length but fails to parse, so it reports
                // 0050 for that line immediately.
                if (Int32.TryParse(codRet, out valor))
                    return true;
                codigo = string.Format(Strings.CodErrDatosUcfe0050, codRet, nroLinDet);
                return false;
            }
            if (codRet.Length == 8)
            {
                // Same eight-character rule as in ValidarCodRet: a separator at index 4 with
                // numeric parts on both sides, as in "1234-567".
                if ((codRet[4] == '-' || codRet[4] == '/') &&
                    Int32.TryParse(codRet.Substring(0, 4), out valor) &&
                    Int32.TryParse(codRet.Substring(5, 3), out valor))
                    return true;
                codigo = string.Format(Strings.CodErrDatosUcfe0050, codRet, nroLinDet);
                return false;
            }
            // Reached for any length other than 7 or 8, such as "123" or "123456789".
            codigo = string.Format(Strings.CodErrDatosUcfe0050, codRet, nroLinDet);
            return false;
        }

        /// <summary>
        /// Valida que un código de artículo GTIN sea numérico, tenga el largo de su tipo
        /// y que su dígito verificador esté bien calculado.
        /// </summary>
        /// <param name="cod">Código de artículo.</param>
        /// <param name="tpoCod">Tipo de código.</param>
        /// <param name="nroLinDet">Número de línea de detalle.</param>
        /// <param name="codigo">Mensaje de error.</param>
        private static bool ValidarCodigoGtin(string cod, string tpoCod, string nroLinDet, out string codigo)
        {
            // Digits-only pattern with no limit on length. Length is enforced only by the four
            // type-specific checks below, so a TpoCod that starts with GTIN but matches none of
            // the four Strings.TpoCodGtin constants is checked for digits and check digit only.
            string patron = "^[0-9]*$";
            Regex regex = new Regex(patron);
            codigo = null;
            // A non-digit input and a wrong check digit both report 0051 with the type, the code
            // and the line. The two failures can only be told apart by looking at the code value.
            if (!regex.IsMatch(cod))
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0051, tpoCod, cod, nroLinDet);
                return false;
            }
            // tpoCod is upper-cased before each comparison, so letter case in the type does not
            // change which length rule applies. The first length rule that applies and fails is
            // reported.
            if (tpoCod.ToUpper() == Strings.TpoCodGtin8 && cod.Length != 8)
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0052, cod, nroLinDet);
                return false;
            }
            if (tpoCod.ToUpper() == Strings.TpoCodGtin12 && cod.Length != 12)
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0053, cod, nroLinDet);
                return false;
            }
            if (tpoCod.ToUpper() == Strings.TpoCodGtin13 && cod.Length != 13)
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0054, cod, nroLinDet);
                return false;
            }
            if (tpoCod.ToUpper() == Strings.TpoCodGtin14 && cod.Length != 14)
            {
                codigo = string.Format(Strings.CodErrDatosUcfe0055, cod, nroLinDet);
                return false;
            }
            // Left-padding to 14 digits lets one calculation cover every GTIN length. The check
            // digit always lands at index 13, and the added leading zeros contribute nothing to
            // the weighted sum.
            string digitos = cod.PadLeft(14, '0');
            // The first 13 padded digits are weighted 3 at even indexes and 1 at odd ones. For
            // example, "4006381333931" pads to "04006381333931", whose weighted digits sum to 69 +
            // 20 = 89.
            int[] ponderados = (from i in Enumerable.Range(0, 13)
                                let digito = int.Parse(digitos[i].ToString())
                                let impar = ((i % 2) != 0)
                                select (impar ? 1 : 3) * digito).ToArray<int>();
            int suma = Enumerable.Sum(ponderados);
            // Continuing the example, (10 - 89 % 10) % 10 = 1, which equals the digit at index 13,
            // so the code is accepted. The outer % 10 turns a sum ending in 0 into check digit 0
            // rather than 10.
            int goDigit = ((10 - (suma % 10)) % 10); // Go Digit
            if (goDigit == int.Parse(digitos[13].ToString()))
                return true;
            // El goDigit está mal calculado
            codigo = string.Format(Strings.CodErrDatosUcfe0051, tpoCod, cod, nroLinDet);
            return false;
        }
        #endregion

        /// <summary>
        /// Valida los datos de un e-Resguardo.
        /// </summary>
        /// <param name="cfeEnt">Datos del CFE.</param>
        /// <param name="eResg">El e-Resguardo.</param>
        /// <param name="codigo">Mensaje de error.</param>
        /// <returns></returns>
        private static bool ValidarDatos_Resg(CfeBase cfeEnt, CFEDefTypeEResg eResg, out string codigo)
        {
            // HasMexico() is evaluated once per call, and the same result gates both the emitter
            // checks at the start and the reference checks at the end of this method.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            // The emitter name, fiscal address, city and department are checked in this order, and
            // the first empty one is reported. Null and empty count the same.
            if (mexico)
            {
                if (string.IsNullOrEmpty(eResg.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eResg.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eResg.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(eResg.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
            }
            // The exchange-rate check runs before the issue-date check. Both read cfeEnt rather
            // than the XML document, so the data passed in cfeEnt, not the document, decides these
            // two rules.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // The null-conditional chain lets a resguardo without Encabezado, Totales or
            // RetencPercep skip the totals-level codes. Each present CodRet must pass
            // ValidarCodRet, and the first failure stops the loop.
            if (eResg.Encabezado?.Totales?.RetencPercep != null && eResg.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (Totales_ResgRetencPercep item in eResg.Encabezado.Totales.RetencPercep)
                    if (!ValidarCodRet(item.CodRet, out codigo)) // CodRet
                        return false;
            }
            // Detail-level codes are validated per line, so the message names that line's
            // NroLinDet. A line whose RetencPercep is null or empty is skipped.
            if (eResg.Detalle != null && eResg.Detalle.Length > 0)
            {
                foreach (Item_Resg item in eResg.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                    {
                        foreach (RetPerc_Resg retPerc in item.RetencPercep)
                            if (!ValidarCodRetDetalle(retPerc.CodRet, item.NroLinDet, out codigo)) // CodRet
                                return false;
                    }
                }
            }
            // The reference checks below run only under HasMexico. Without it, reference lines are
            // not inspected at all for this kind of document.
            if (mexico)
            {
                if (eResg.Referencia != null)
                {
                    // Entries with IndGlobalSpecified set skip both the duplicate test and
                    // VerificarReferencias. Only individual references are checked.
                    foreach (ReferenciaReferencia refEnv in eResg.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (eResg.Referencia.Length > 1)
                            {
                                if (eResg.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(eResg.Encabezado.IdDoc.TipoCFE);
                            // The type is converted to its XML code string so VerificarReferencias
                            // can compare it with literal codes such as "101". The rules applied
                            // to the reference depend on that code.
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // Success path: codigo is cleared explicitly so the caller gets null together with
            // true.
            codigo = null;
            return true;
        }

        /// <summary>
        /// Valida los datos de un e-Remito.
        /// </summary>
        /// <param name="cfeEnt">Datos del CFE.</param>
        /// <param name="eRem">El e-Remito.</param>
        /// <param name="codigo">Mensaje de error.</param>
        /// <returns></returns>
        private static bool ValidarDatos_Rem(CfeBase cfeEnt, CFEDefTypeERem eRem, out string codigo)
        {
            // HasMexico() is read once here and reused by the emitter block and by the item and
            // reference block further down.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            // The same four emitter fields as in the other validators are required, in the same
            // order, only when HasMexico is true.
            if (mexico)
            {
                if (string.IsNullOrEmpty(eRem.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eRem.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eRem.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(eRem.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
            }
            // The e-Remito checks the issue date but has no exchange-rate check, unlike the other
            // validators.
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // When IndPropiedad is present and equals Item0, TipoDocProp, CodPaisProp, IdDoc.Item
            // and RznSocProp all become mandatory. A missing one yields 0015, formatted with the
            // converted TipoCfe.
            if (eRem.Encabezado?.IdDoc != null && eRem.Encabezado.IdDoc.IndPropiedadSpecified && eRem.Encabezado.IdDoc.IndPropiedad == IndPropiedadType.Item0)
            {
                Cylarix.LibUcfe.Entities.TipoCfe tipo = CfeRules.ToTipoCfe(eRem.Encabezado.IdDoc.TipoCFE); // TipoCfe
                if (!eRem.Encabezado.IdDoc.TipoDocPropSpecified || !eRem.Encabezado.IdDoc.CodPaisPropSpecified || string.IsNullOrEmpty(eRem.Encabezado.IdDoc.Item) || string.IsNullOrEmpty(eRem.Encabezado.IdDoc.RznSocProp))
                {
                    codigo = string.Format(Strings.CodErrDatosUcfe0015, tipo);
                    return false;
                }

                // Valida el formato del documento y el país del receptor
                var sb = new StringBuilder();
                // ValidarDocumentoYPais writes its own messages into sb. When it returns false,
                // the accumulated text becomes codigo as it is.
                if (!VerificarReceptorValidator.ValidarDocumentoYPais(tipo, eRem.Encabezado.IdDoc.TipoDocProp, eRem.Encabezado.IdDoc.Item, eRem.Encabezado.IdDoc.CodPaisProp, sb, true))
                {
                    codigo = sb.ToString();
                    return false;
                }
            }
            // Each code on each line is checked in order, and the first failing GTIN stops the
            // whole validation.
            if (eRem.Detalle != null && eRem.Detalle.Length > 0)
            {
                foreach (Item_Rem item in eRem.Detalle)
                {
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_RemCodItem codItem in item.CodItem)
                        {
                            // Only codes whose TpoCod starts with "GTIN" in any letter case are
                            // checked. The Length >= 4 test keeps Substring from throwing on
                            // shorter types, and codes of other types pass without checks here.
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // For the e-Remito, the item name and unit checks run after the GTIN checks. The other
            // validators run them together with the emitter checks, before the exchange rate and
            // date.
            if (mexico)
            {
                if (eRem.Detalle != null && eRem.Detalle.Length > 0)
                {
                    // Any stops at the first line without NomItem. The message does not say which
                    // line it is, and the UniMed check runs only after every line has a name.
                    if (eRem.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (eRem.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
                // Same reference rules as in ValidarDatos_Resg: non-global entries are checked for
                // duplicates and then passed to VerificarReferencias with the document's type
                // code.
                if (eRem.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in eRem.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (eRem.Referencia.Length > 1)
                            {
                                // The same duplicate test over TpoDocRef, Serie and NroCFERef
                                // applies, and the entry visited first is the one reported.
                                if (eRem.Referencia.Any(c2 => !refEnv.IndGlobalSpecified && c2.TpoDocRef == refEnv.TpoDocRef && c2.Serie == refEnv.Serie && c2.NroCFERef == refEnv.NroCFERef && c2.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(eRem.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // All checks passed, so codigo is reported as null.
            codigo = null;
            return true;
        }

        /// <summary>
        /// Verifica los datos de una línea de referencia según el tipo de CFE.
        /// </summary>
        /// <param name="refEnv">Línea de referencia.</param>
        /// <param name="tipoCfe">Tipo de CFE.</param>
        /// <returns>Mensaje de error, o null si la referencia es correcta.</returns>
        private static string VerificarReferencias(ReferenciaReferencia refEnv, string tipoCfe)
        {
            // Global references return null here as well as being filtered by the callers, so the
            // method gives a result for any entry.
            if (!refEnv.IndGlobalSpecified)
            {
                string error;
                // Types coded "101" and "111" need TpoDocRef, Serie and NroCFERef, and must not
                // carry MntCFEref, TpoMonedaRef or TpoCambioRef. For example, a line with all
                // three identifiers and an amount fails with 0019, and one missing Serie fails
                // with 0018.
                if (tipoCfe == "101" || tipoCfe == "111")
                {
                    if (!refEnv.TpoDocRefSpecified || refEnv.Serie == null || refEnv.NroCFERef == null)
                        return error = string.Format(Strings.CodErrDatosUcfe0018, refEnv.NroLinRef);
                    if (refEnv.MntCFErefSpecified || refEnv.TpoMonedaRefSpecified || refEnv.TpoCambioRefSpecified)
                        return error = string.Format(Strings.CodErrDatosUcfe0019, refEnv.NroLinRef);
                    return null;
                }
                // Every other type needs the three identifiers plus MntCFEref and TpoMonedaRef,
                // and also TpoCambioRef unless the currency value is 151. The message 0020
                // receives 0021 as its second argument when the currency is not 151, and an empty
                // string otherwise. For example, currency 151 without a rate passes.
                if (!(refEnv.TpoDocRefSpecified && refEnv.Serie != null && refEnv.NroCFERef != null && refEnv.MntCFErefSpecified && refEnv.TpoMonedaRefSpecified && ((int)refEnv.TpoMonedaRef == 151 || refEnv.TpoCambioRefSpecified)))
                    return error = string.Format(Strings.CodErrDatosUcfe0020, refEnv.NroLinRef, ((int)refEnv.TpoMonedaRef != 151) ? Strings.CodErrDatosUcfe0021 : "");
                return null;
            }
            return null;
        }

        /// <summary>
        /// Obtiene el código XML del tipo de CFE, o el nombre del valor si no tiene uno.
        /// </summary>
        private static string ObtenerCodigoTipoCfe<TEnum>(TEnum valor) where TEnum : struct, IConvertible
        {
            // When the XML enum lookup yields null, the member name from ToString() is used
            // instead. VerificarReferencias then compares that name with "101" and "111", so it
            // falls under the general rule.
            return BelreVex.Cfe.Common.Xml.XmlUtils.GetXmlEnumAttributeValueFromEnum(valor) ?? valor.ToString();
        }

        /// <summary>
        /// Valida los datos de una e-Factura.
        /// </summary>
        /// <param name="cfeEnt">Datos del CFE.</param>
        /// <param name="eFact">La e-Factura.</param>
        /// <param name="codigo">Mensaje de error.</param>
        /// <returns></returns>
        private static bool ValidarDatos_Fact(CfeBase cfeEnt, CFEDefTypeEFact eFact, out string codigo)
        {
            // HasMexico() is evaluated once and gates the emitter and item checks here and the
            // reference checks further down.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            if (mexico)
            {
                if (string.IsNullOrEmpty(eFact.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eFact.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eFact.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(eFact.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
                // Under HasMexico, every detail line needs NomItem and UniMed. Any stops at the
                // first line that lacks one, and the message does not name that line.
                if (eFact.Detalle != null && eFact.Detalle.Length > 0)
                {
                    if (eFact.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (eFact.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
            }
            // The exchange rate is checked first and then the issue date, both from cfeEnt, before
            // any rule on the XML document itself.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // Verifica que se informe ModVenta cuando procede
            if (eFact.Encabezado.IdDoc.ModVentaSpecified && !ValidarModVentaCIva(CfeRules.ToTipoCfe(eFact.Encabezado.IdDoc.TipoCFE), eFact.Encabezado.IdDoc.ModVenta, out codigo)) // ModVenta/ModVentaControlIva/TipoCfe
                return false;
            // compras is true only when IndCobPropia is present and equals Item0. It turns on
            // several later rules: references become mandatory, each line's IndFact must be Item5
            // or Item6, global discounts are refused, and certain types are refused.
            var compras = eFact.Encabezado.IdDoc.IndCobPropiaSpecified && eFact.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item0;
            // An e-Factura without references fails when compras is set or its TipoCFE is Item1,
            // 2, 4, 5, 7, 8, 10 or 11. A null array and an empty array both count as having no
            // references.
            if ((eFact.Referencia == null || eFact.Referencia.Length == 0) && (compras || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item1 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item2 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item4 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item5 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item7 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item8 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item10 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item11))
                return ObtenerError(ValidationError.ReferenceRequired, out codigo); // El CFE no tiene referencia constituyendo la misma un condicionante.
            // Under HasMexico, the reference lines go through the same duplicate test and
            // VerificarReferencias as in the other validators.
            if (mexico)
            {
                if (eFact.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in eFact.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (eFact.Referencia.Length > 1)
                            {
                                if (eFact.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(eFact.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // Mandate data and document type are tied. When the type is Item3, 4, 5, 9, 10 or 11
            // and SecProf is absent or not Item1, Compl_Fiscal.Item is required. For example, type
            // Item3 with no SecProf and no Compl_Fiscal fails with MandatedPartyRequired.
            if (eFact.Compl_Fiscal?.Item == null && (!eFact.Encabezado.IdDoc.SecProfSpecified || eFact.Encabezado.IdDoc.SecProf != SecProfType.Item1) && (eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item3 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item4 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item5 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item9 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item10 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item11))
                return ObtenerError(ValidationError.MandatedPartyRequired, out codigo); // El CFE debe contener datos del mandatario
            // The complement of the previous rule: mandate data that is present fails when SecProf
            // is Item1, or when the type is outside the Item3, 4, 5, 9, 10, 11 set. Together the
            // two rules leave only one accepted state for each combination of type and SecProf.
            if (eFact.Compl_Fiscal?.Item != null && ((eFact.Encabezado.IdDoc.SecProfSpecified && eFact.Encabezado.IdDoc.SecProf == SecProfType.Item1) || (eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item3 && eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item4 && eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item5 && eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item9 && eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item10 && eFact.Encabezado.IdDoc.TipoCFE != IdDoc_FactTipoCFE.Item11)))
                return ObtenerError(ValidationError.MandatedPartyNotAllowed, out codigo); // El CFE no admite datos del mandatario
            // The pattern match runs ValidarMandatario only when Item is a Compl_Fiscal_DataType.
            // Any other Item type passes without field-level mandate checks.
            if (eFact.Compl_Fiscal?.Item is Compl_Fiscal_DataType eFactCompl && !ValidarMandatario(eFactCompl, eFact.Encabezado.Emisor.RUCEmisor, out codigo)) // DatosMandatario/DocMdte/TipoDocMdte/Pais
                return false;
            // Each CodRet at the totals level must pass ValidarCodRet, and the first failure is
            // returned.
            if (eFact.Encabezado?.Totales?.RetencPercep != null && eFact.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (TotalesRetencPercep item in eFact.Encabezado.Totales.RetencPercep)
                    if (!ValidarCodRet(item.CodRet, out codigo)) // CodRet
                        return false;
            }
            // For each detail line, the line's retention codes are checked first, then the compras
            // indicator rule, then the GTIN codes.
            if (eFact.Detalle != null && eFact.Detalle.Length > 0)
            {
                foreach (Item_Det_Fact item in eFact.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                    {
                        foreach (RetPerc retPerc in item.RetencPercep)
                            if (!ValidarCodRetDetalle(retPerc.CodRet, item.NroLinDet, out codigo)) // CodRet
                                return false;
                    }
                    // With compras, the first line whose IndFact is neither Item5 nor Item6 fails
                    // with IndicatorNotAllowed. The message does not name the line.
                    if (compras && item.IndFact != Item_Det_FactIndFact.Item5 && item.IndFact != Item_Det_FactIndFact.Item6)
                        return ObtenerError(ValidationError.IndicatorNotAllowed, out codigo); // IndFact debe ser 5 o 6 en todos los ítems
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_Det_FactCodItem codItem in item.CodItem)
                        {
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // With compras, any global discount or surcharge entry is refused. A null or empty
            // DscRcgGlobal passes.
            if (compras && eFact.DscRcgGlobal != null && eFact.DscRcgGlobal.Length > 0)
                return ObtenerError(ValidationError.GlobalDiscountNotAllowed, out codigo); // El CFE contiene descuentos o recargos globales
            // With compras, TipoCFE Item1, 4, 7 or 10 is refused outright, even when references
            // are present.
            if (compras && (eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item1 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item4 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item7 || eFact.Encabezado.IdDoc.TipoCFE == IdDoc_FactTipoCFE.Item10))
                return ObtenerError(ValidationError.SaleTypeNotAllowed, out codigo);
            // When MntBruto is present and equals Item2, any line with IndFact Item0, 1, 2, 3, 8
            // or 9 fails with GrossAmountNotAllowed. Other indicators, and an absent MntBruto,
            // pass.
            var md = eFact.Encabezado.IdDoc.MntBrutoSpecified;
            if (md && eFact.Encabezado.IdDoc.MntBruto == IdDoc_FactMntBruto.Item2)
            {
                foreach (var det in eFact.Detalle)
                {
                    if (det.IndFact == Item_Det_FactIndFact.Item0 || det.IndFact == Item_Det_FactIndFact.Item1 || det.IndFact == Item_Det_FactIndFact.Item2 || det.IndFact == Item_Det_FactIndFact.Item3 || det.IndFact == Item_Det_FactIndFact.Item8 || det.IndFact == Item_Det_FactIndFact.Item9)
                        return ObtenerError(ValidationError.GrossAmountNotAllowed, out codigo);
                }
            }
            // codigo is null here: the last helper that wrote it returned true, and each of them
            // sets null before succeeding.
            return true;
        }

        /// <summary>
        /// Valida que existan los datos del mandatario
        /// </summary>
        /// <param name="ebeMdte">Datos del mandatario.</param>
        /// <param name="rucEmisor">RUC del emisor.</param>
        /// <param name="codigo">Mensaje de error.</param>
        private static bool ValidarMandatario(Compl_Fiscal_DataType ebeMdte, string rucEmisor, out string codigo)
        {
            // The checks run in a fixed order and the first failure is reported. The order is:
            // RUCEmisor present and matching, DocMdte present, NombreMdte present, country allowed
            // for the document type, then the document format.
            codigo = null;
            if (string.IsNullOrEmpty(ebeMdte.RUCEmisor))
            {
                codigo = Strings.CodErrDatosUcfe0030; // RUC del emisor es obligatorio
                return false;
            }
            // rucEmisor comes from the document header, so the mandate block must repeat the
            // emitter's RUC exactly. This is an ordinal, case-sensitive string comparison.
            if (ebeMdte.RUCEmisor != rucEmisor)
            {
                codigo = Strings.CodErrDatosUcfe0031; // RUC del emisor difiere
                return false;
            }
            if (string.IsNullOrEmpty(ebeMdte.DocMdte))
            {
                codigo = Strings.CodErrDatosUcfe0032; // documento del mandatario es obligatorio
                return false;
            }
            if (string.IsNullOrEmpty(ebeMdte.NombreMdte))
            {
                codigo = Strings.CodErrDatosUcfe0033; // nombre del mandatario es obligatorio
                return false;
            }
            // Document types Item0, Item1 and Item2 require Pais 241, and Item5 requires Pais 10,
            // 31, 47 or 190. Any other document type has no country rule here.
            if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item0 || ebeMdte.TipoDocMdte == DocTypemasNIE.Item1 || ebeMdte.TipoDocMdte == DocTypemasNIE.Item2)
            {
                if ((int)ebeMdte.Pais != 241)
                {
                    codigo = Strings.CodErrDatosUcfe0038; // tipo de documento no se corresponde con el país
                    return false;
                }
            }
            else if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item5 && (int)ebeMdte.Pais != 10 && (int)ebeMdte.Pais != 31 && (int)ebeMdte.Pais != 47 && (int)ebeMdte.Pais != 190)
            {
                codigo = Strings.CodErrDatosUcfe0039;
                return false;
            }
            // DocMdte is non-empty at this point because of the earlier check, so Substring(0, 1)
            // always has a character to read. For Item0, the first character must be "2" and the
            // rest must pass ValidateCi; for example, "21234567" is checked as "1234567".
            if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item0)
            {
                if (ebeMdte.DocMdte.Substring(0, 1) != "2" || !VerificarReceptorValidator.ValidateCi(ebeMdte.DocMdte.Substring(1)))
                {
                    codigo = Strings.CodErrDatosUcfe0040; // cédula inválida
                    return false;
                }
            }
            else if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item2)
            {
                // Item2 validates the whole DocMdte with ValidateCi, and reports 0056 rather than
                // the 0040 used for Item0.
                if (!VerificarReceptorValidator.ValidateCi(ebeMdte.DocMdte))
                {
                    codigo = Strings.CodErrDatosUcfe0056; // cédula inválida
                    return false;
                }
            }
            else if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item1 && !VerificarReceptorValidator.ValidateRut(ebeMdte.DocMdte))
            {
                codigo = Strings.CodErrDatosUcfe0041; // rut inválido
                return false;
            }
            var cfg = ClientParameters.Instance();
            var mexico = cfg.HasMexico();
            // Under HasMexico, a mandate of type Item1 whose document equals the emitter's own RUC
            // is refused with 0043.
            if (mexico)
            {
                if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item1 && ebeMdte.DocMdte == rucEmisor)
                {
                    codigo = Strings.CodErrDatosUcfe0043;
                    return false;
                }
            }
            if (ebeMdte.TipoDocMdte == DocTypemasNIE.Item1 && !VerificarReceptorValidator.ValidateRut(ebeMdte.DocMdte))
            {
                codigo = Strings.CodErrDatosUcfe0041; // rut inválido
                return false;
            }
            // Every rule passed, and codigo still holds the null set at the start.
            return true;
        }

        /// <summary>
        /// Valida los datos de un e-Ticket.
        /// </summary>
        private static bool ValidarDatos_Tck(CfeBase cfeEnt, CFEDefTypeETck eTck, out string codigo)
        {
            // The checks mirror ValidarDatos_Fact step for step, using the IdDoc_TckTipoCFE enum.
            // Any change to one usually needs the same change in the other.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            // Under HasMexico, the emitter fields and the NomItem and UniMed of every line are
            // required before any other check runs.
            if (mexico)
            {
                if (string.IsNullOrEmpty(eTck.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eTck.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eTck.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(eTck.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
                if (eTck.Detalle != null && eTck.Detalle.Length > 0)
                {
                    if (eTck.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (eTck.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
            }
            // The exchange rate and issue date are read from cfeEnt and checked before the
            // document rules.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // Verifica que se informe ModVenta cuando procede
            if (eTck.Encabezado.IdDoc.ModVentaSpecified && !ValidarModVentaCIva(CfeRules.ToTipoCfe(eTck.Encabezado.IdDoc.TipoCFE), eTck.Encabezado.IdDoc.ModVenta, out codigo))
                return false;
            // compras is set only when IndCobPropia is present and equals Item0. It drives the
            // reference, indicator, discount and type rules below, just as in ValidarDatos_Fact.
            var compras = eTck.Encabezado.IdDoc.IndCobPropiaSpecified && eTck.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item0;
            // No references with compras, or with TipoCFE Item1, 2, 4, 5, 7, 8, 10 or 11, fails
            // with ReferenceRequired.
            if ((eTck.Referencia == null || eTck.Referencia.Length == 0) && (compras || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item1 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item2 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item4 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item5 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item7 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item8 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item10 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item11))
                return ObtenerError(ValidationError.ReferenceRequired, out codigo); // El CFE no tiene referencia constituyendo la misma un condicionante.
            if (mexico)
            {
                if (eTck.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in eTck.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (eTck.Referencia.Length > 1)
                            {
                                if (eTck.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(eTck.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // Mandate data is required exactly when the type is Item3, 4, 5, 9, 10 or 11 and
            // SecProf is not Item1. The next check refuses it in every other case.
            if (eTck.Compl_Fiscal?.Item == null && (!eTck.Encabezado.IdDoc.SecProfSpecified || eTck.Encabezado.IdDoc.SecProf != SecProfType.Item1) && (eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item3 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item4 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item5 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item9 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item10 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item11))
                return ObtenerError(ValidationError.MandatedPartyRequired, out codigo);
            if (eTck.Compl_Fiscal?.Item != null && ((eTck.Encabezado.IdDoc.SecProfSpecified && eTck.Encabezado.IdDoc.SecProf == SecProfType.Item1) || (eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item3 && eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item4 && eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item5 && eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item9 && eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item10 && eTck.Encabezado.IdDoc.TipoCFE != IdDoc_TckTipoCFE.Item11)))
                return ObtenerError(ValidationError.MandatedPartyNotAllowed, out codigo);
            // Field-level mandate checks run only when Item is a Compl_Fiscal_DataType, with the
            // ticket header's RUCEmisor as the value to match.
            if (eTck.Compl_Fiscal?.Item is Compl_Fiscal_DataType eTckCompl && !ValidarMandatario(eTckCompl, eTck.Encabezado.Emisor.RUCEmisor, out codigo)) // DatosMandatario/DocMdte/TipoDocMdte/Pais
                return false;
            if (eTck.Encabezado?.Totales?.RetencPercep != null && eTck.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (TotalesRetencPercep item in eTck.Encabezado.Totales.RetencPercep)
                    if (!ValidarCodRet(item.CodRet, out codigo)) // CodRet
                        return false;
            }
            if (eTck.Detalle != null && eTck.Detalle.Length > 0)
            {
                // Ticket lines use the same Item_Det_Fact type as invoice lines, so the retention,
                // IndFact and GTIN rules apply to them unchanged.
                foreach (Item_Det_Fact item in eTck.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                    {
                        foreach (RetPerc retPerc in item.RetencPercep)
                            if (!ValidarCodRetDetalle(retPerc.CodRet, item.NroLinDet, out codigo)) // CodRet
                                return false;
                    }
                    if (compras && item.IndFact != Item_Det_FactIndFact.Item5 && item.IndFact != Item_Det_FactIndFact.Item6)
                        return ObtenerError(ValidationError.IndicatorNotAllowed, out codigo);
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_Det_FactCodItem codItem in item.CodItem)
                        {
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // With compras, any global discount or surcharge is refused, and then types Item1, 4,
            // 7 and 10 are refused.
            if (compras && eTck.DscRcgGlobal != null && eTck.DscRcgGlobal.Length > 0)
                return ObtenerError(ValidationError.GlobalDiscountNotAllowed, out codigo);
            if (compras && (eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item1 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item4 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item7 || eTck.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item10))
                return ObtenerError(ValidationError.SaleTypeNotAllowed, out codigo);
            // With MntBruto present and equal to Item2, a line with IndFact Item0, 1, 2, 3, 8 or 9
            // fails, exactly as for invoices.
            var md = eTck.Encabezado.IdDoc.MntBrutoSpecified;
            if (md && eTck.Encabezado.IdDoc.MntBruto == IdDoc_TckMntBruto.Item2)
            {
                foreach (var det in eTck.Detalle)
                {
                    if (det.IndFact == Item_Det_FactIndFact.Item0 || det.IndFact == Item_Det_FactIndFact.Item1 || det.IndFact == Item_Det_FactIndFact.Item2 || det.IndFact == Item_Det_FactIndFact.Item3 || det.IndFact == Item_Det_FactIndFact.Item8 || det.IndFact == Item_Det_FactIndFact.Item9)
                        return ObtenerError(ValidationError.GrossAmountNotAllowed, out codigo);
                }
            }
            // codigo is null here because every helper that wrote it last had succeeded.
            return true;
        }

        /// <summary>
        /// Valida los datos de una e-Factura de exportación.
        /// </summary>
        private static bool ValidarDatos_Fact_Exp(CfeBase cfeEnt, CFEDefTypeEFact_Exp e, out string codigo)
        {
            // Under HasMexico, the emitter fields and every line's NomItem and UniMed are required
            // first.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            if (mexico)
            {
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
                if (e.Detalle != null && e.Detalle.Length > 0)
                {
                    if (e.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (e.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
            }
            // The exchange rate and then the issue date are checked. After these, ModVenta is
            // validated whether or not it was specified, unlike e-Factura and e-Ticket, which
            // check it only when ModVentaSpecified is set.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // Verifica que se informe ModVenta cuando procede
            if (!ValidarModVentaCIva(CfeRules.ToTipoCfe(e.Encabezado.IdDoc.TipoCFE), e.Encabezado.IdDoc.ModVenta, out codigo)) // ModVenta/ModVentaControlIva/TipoCfe
                return false;
            // Export invoices need references only for TipoCFE Item1, 2, 4 or 5. No compras,
            // mandate, retention or gross-amount rule applies to this kind.
            if ((e.Referencia == null || e.Referencia.Length == 0) && (e.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item1 || e.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item2 || e.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item4 || e.Encabezado.IdDoc.TipoCFE == IdDoc_Fact_ExpTipoCFE.Item5))
                return ObtenerError(ValidationError.ReferenceRequired, out codigo); // El CFE no tiene referencia constituyendo la misma un condicionante.
            // Under HasMexico, the non-global references are checked for duplicates and passed to
            // VerificarReferencias with the export type code.
            if (mexico)
            {
                if (e.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in e.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (e.Referencia.Length > 1)
                            {
                                if (e.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(e.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // Only GTIN-typed item codes are checked. Other code types on export lines pass.
            if (e.Detalle != null && e.Detalle.Length > 0)
            {
                foreach (Item_Det_Fact_Exp item in e.Detalle)
                {
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_Det_Fact_ExpCodItem codItem in item.CodItem)
                        {
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // All checks passed, so codigo is reported as null.
            codigo = null;
            return true;
        }

        /// <summary>
        /// Valida los datos de un e-Remito de exportación.
        /// </summary>
        private static bool ValidarDatos_Rem_Exp(CfeBase cfeEnt, CFEDefTypeERem_Exp e, out string codigo)
        {
            // Under HasMexico, the emitter fields and every line's NomItem and UniMed are required
            // before anything else.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            if (mexico)
            {
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(e.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
                if (e.Detalle != null && e.Detalle.Length > 0)
                {
                    if (e.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (e.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
            }
            // The exchange rate, the issue date and then ModVenta are checked, ModVenta without
            // regard to ModVentaSpecified.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // Verifica que se informe ModVenta cuando procede
            if (!ValidarModVentaCIva(CfeRules.ToTipoCfe(e.Encabezado.IdDoc.TipoCFE), e.Encabezado.IdDoc.ModVenta, out codigo)) // ModVenta/ModVentaControlIva/TipoCfe
                return false;
            // References are checked before the ownership data, the reverse of ValidarDatos_Rem.
            // No reference is ever mandatory for this kind.
            if (mexico)
            {
                if (e.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in e.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (e.Referencia.Length > 1)
                            {
                                if (e.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(e.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // Same ownership rule as the e-Remito: with IndPropiedad Item0, the owner's document
            // type, country, IdDoc.Item and RznSocProp are all required, and then the document and
            // country are validated together.
            if (e.Encabezado?.IdDoc != null && e.Encabezado.IdDoc.IndPropiedadSpecified && e.Encabezado.IdDoc.IndPropiedad == IndPropiedadType.Item0)
            {
                Cylarix.LibUcfe.Entities.TipoCfe tipo = CfeRules.ToTipoCfe(e.Encabezado.IdDoc.TipoCFE); // TipoCfe
                if (!e.Encabezado.IdDoc.TipoDocPropSpecified || !e.Encabezado.IdDoc.CodPaisPropSpecified || string.IsNullOrEmpty(e.Encabezado.IdDoc.Item) || string.IsNullOrEmpty(e.Encabezado.IdDoc.RznSocProp))
                {
                    codigo = string.Format(Strings.CodErrDatosUcfe0015, tipo);
                    return false;
                }

                // Valida el formato del documento y el país del receptor
                var sb = new StringBuilder();
                // The messages written into sb by ValidarDocumentoYPais become codigo as they are
                // when it returns false.
                if (!VerificarReceptorValidator.ValidarDocumentoYPais(tipo, e.Encabezado.IdDoc.TipoDocProp, e.Encabezado.IdDoc.Item, e.Encabezado.IdDoc.CodPaisProp, sb, true))
                {
                    codigo = sb.ToString();
                    return false;
                }
            }
            // Each line's GTIN-typed codes are checked in order, and the first failure is
            // returned.
            if (e.Detalle != null && e.Detalle.Length > 0)
            {
                foreach (Item_Rem_Exp item in e.Detalle)
                {
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_Rem_ExpCodItem codItem in item.CodItem)
                        {
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // All checks passed, so codigo is reported as null.
            codigo = null;
            return true;
        }

        /// <summary>
        /// Valida los datos de una e-Boleta.
        /// </summary>
        private static bool ValidarDatos_Boleta(CfeBase cfeEnt, CFEDefTypeEBoleta eBoleta, out string codigo)
        {
            // Under HasMexico, the emitter fields and every line's NomItem and UniMed are required
            // first.
            ClientParameters cfg = ClientParameters.Instance();
            bool mexico = cfg.HasMexico();
            if (mexico)
            {
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Emisor.RznSoc))
                {
                    codigo = Strings.CodErrDatosUcfe0010; // "El nombre del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Emisor.DomFiscal))
                {
                    codigo = Strings.CodErrDatosUcfe0011; // "El domicilio fiscal del emisor no puede estar vacío"
                    return false;
                }
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Emisor.Ciudad))
                {
                    codigo = Strings.CodErrDatosUcfe0012; // "La ciudad del emisor no puede estar vacía"
                    return false;
                }
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Emisor.Departamento))
                {
                    codigo = Strings.CodErrDatosUcfe0013; // "El departamento del emisor no puede estar vacío"
                    return false;
                }
                if (eBoleta.Detalle != null && eBoleta.Detalle.Length > 0)
                {
                    if (eBoleta.Detalle.Any(c => string.IsNullOrEmpty(c.NomItem)))
                    {
                        codigo = Strings.CodErrDatosUcfe0016; // "Nombre del detalle es obligatorio"
                        return false;
                    }
                    if (eBoleta.Detalle.Any(c => string.IsNullOrEmpty(c.UniMed)))
                    {
                        codigo = Strings.CodErrDatosUcfe0017; // "Unidad de medida del detalle es obligatorio"
                        return false;
                    }
                }
            }
            // The exchange rate and issue date are checked from cfeEnt. The e-Boleta has no
            // ModVenta check.
            if (!VerificarTipoCambio(cfeEnt, out codigo)) // TipoMoneda/TipoCambio
                return false;
            if (!VerificarFechaEmision(cfeEnt, out codigo)) // FechaEmision
                return false;
            // References are mandatory only for TipoCFE Item1, 2, 4 or 5. There is no compras flag
            // for this kind.
            if ((eBoleta.Referencia == null || eBoleta.Referencia.Length == 0) && (eBoleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item1 || eBoleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item2 || eBoleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item4 || eBoleta.Encabezado.IdDoc.TipoCFE == IdDoc_BoletaTipoCFE.Item5))
                return ObtenerError(ValidationError.ReferenceRequired, out codigo); // El CFE no tiene referencia constituyendo la misma un condicionante.
            if (mexico)
            {
                if (eBoleta.Referencia != null)
                {
                    foreach (ReferenciaReferencia refEnv in eBoleta.Referencia)
                    {
                        if (!refEnv.IndGlobalSpecified)
                        {
                            // Verifica duplicados en referencias
                            if (eBoleta.Referencia.Length > 1)
                            {
                                if (eBoleta.Referencia.Any(c => !refEnv.IndGlobalSpecified && c.TpoDocRef == refEnv.TpoDocRef && c.Serie == refEnv.Serie && c.NroCFERef == refEnv.NroCFERef && c.NroLinRef != refEnv.NroLinRef))
                                {
                                    codigo = string.Format(Strings.CodErrDatosUcfe0014, refEnv.NroLinRef); // referencia duplicada línea [{0}]
                                    return false;
                                }
                            }
                            // tipo CFE
                            string tipoCfe = ObtenerCodigoTipoCfe(eBoleta.Encabezado.IdDoc.TipoCFE);
                            var mensajeError = VerificarReferencias(refEnv, tipoCfe);
                            if (!string.IsNullOrEmpty(mensajeError))
                            {
                                codigo = mensajeError;
                                return false;
                            }
                        }
                    }
                }
            }
            // CodRet values at the totals level are checked through Totales_BoletaRetencPercep,
            // with the same two accepted shapes.
            if (eBoleta.Encabezado?.Totales?.RetencPercep != null && eBoleta.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (Totales_BoletaRetencPercep item in eBoleta.Encabezado.Totales.RetencPercep)
                    if (!ValidarCodRet(item.CodRet, out codigo)) // CodRet
                        return false;
            }
            // For each line, retention codes are checked before GTIN codes, and the first failure
            // stops the loop.
            if (eBoleta.Detalle != null && eBoleta.Detalle.Length > 0)
            {
                foreach (Item_Det_Boleta item in eBoleta.Detalle)
                {
                    if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                    {
                        foreach (RetPerc retPerc in item.RetencPercep)
                            if (!ValidarCodRetDetalle(retPerc.CodRet, item.NroLinDet, out codigo)) // CodRet
                                return false;
                    }
                    if (item.CodItem != null && item.CodItem.Length > 0)
                    {
                        foreach (Item_Det_BoletaCodItem codItem in item.CodItem)
                        {
                            if (!string.IsNullOrEmpty(codItem.TpoCod) && codItem.TpoCod.Length >= 4 && codItem.TpoCod.Substring(0, 4).ToUpper() == "GTIN" && !ValidarCodigoGtin(codItem.Cod, codItem.TpoCod, item.NroLinDet, out codigo))
                                return false;
                        }
                    }
                }
            }
            // When IndCompraMEReventa is present and equals Item0, Totales.TpoMoneda must have the
            // value 151, and any other currency fails with 0042. This runs last, after all line
            // checks.
            if ((eBoleta.Encabezado.IdDoc.IndCompraMEReventaSpecified) && (eBoleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item0))
            {
                if ((int)eBoleta.Encabezado.Totales.TpoMoneda != 151)
                {
                    codigo = Strings.CodErrDatosUcfe0042; // Incompatibilidad con el tipo de moneda
                    return false;
                }
            }
            // codigo is null here because the last helper to write it succeeded.
            return true;
        }

        #region Verificaciones
        /// <summary>
        /// Verifica que se haya informado el tipo de cambio cuando la moneda no es la nacional.
        /// </summary>
        /// <param name="cfeInfo">Datos de CFE.</param>
        /// <param name="codigo">Código de error UCFE.</param>
        private static bool VerificarTipoCambio(CfeBase cfeInfo, out string codigo)
        {
            // TipoMoneda is compared upper-cased with "UYU", so "uyu" also needs no rate. Any
            // other code, such as "USD", fails with CurrencyRateMissing when TipoCambio has no
            // value; a rate of zero still counts as present.
            codigo = null;
            if (cfeInfo.TipoMoneda.ToUpper() != "UYU" && !cfeInfo.TipoCambio.HasValue)
                return ObtenerError(ValidationError.CurrencyRateMissing, out codigo);
            return true;
        }

        /// <summary>
        /// Valida que la fecha de emisión no sea posterior en más de 60 días a la fecha actual.
        /// </summary>
        private static bool VerificarFechaEmision(CfeBase cfeInfo, out string codigo)
        {
            // Compares with DateTime.Now plus 60 days, including the time of day. If Now is day 0
            // at 10:00, a date of day 60 at 00:00 passes, while day 61 at 00:00 fails with
            // FutureIssueDate. Past dates are not limited.
            codigo = null;
            if (cfeInfo.FechaComprobante > System.DateTime.Now.AddDays(60))
                return ObtenerError(ValidationError.FutureIssueDate, out codigo);
            return true;
        }
        #endregion

        /// <summary>
        /// Verifica que subtotal + descuento + recargo sea igual al neto.
        /// </summary>
        /// <param name="subtotal"></param>
        /// <param name="descuento"></param>
        /// <param name="recargo"></param>
        /// <param name="neto"></param>
        /// <param name="codigo"></param>
        /// <returns></returns>
        private static bool VerificarTotales(decimal subtotal, decimal descuento, decimal recargo, decimal neto, out string codigo)
        {
            // Adds subtotal, discount and surcharge, then compares the result with neto. The sign
            // of that sum decides which rule applies.
            codigo = null;
            decimal total = subtotal + descuento + recargo;
            // A non-negative sum must equal neto exactly. For example, 100 + (-10) + 5 = 95 passes
            // only with neto 95.
            if (total >= System.Decimal.Zero)
            {
                if (total != neto)
                    return ObtenerError(ValidationError.AmountMismatch, out codigo);
                return true;
            }
            // A negative sum is accepted when neto is zero, and otherwise it must match. For
            // example, -20 passes with neto 0 or -20, but fails with neto -15.
            if ((total != neto) && (neto != System.Decimal.Zero))
                return ObtenerError(ValidationError.AmountMismatch, out codigo);
            return true;
        }

        /// <summary>
        /// Retorna el mensaje de error correspondiente
        /// </summary>
        private static bool ObtenerError(ValidationError error, out string codigo)
        {
            // Always returns false, so callers can write return ObtenerError(...) in one
            // statement. codigo receives the ValidacionesDatosUcfe entry at the enum's numeric
            // value.
            codigo = ValidacionesDatosUcfe[(int)error];
            return false;
        }

        /// <summary>
        /// The explicit values are positions in ValidacionesDatosUcfe. They must stay contiguous
        /// from 0 and in step with that array for ObtenerError to find the right message.
        /// </summary>
        private enum ValidationError
        {
            AmountMismatch = 0,
            CurrencyRateMissing = 1,
            ReferenceRequired = 2,
            MandatedPartyRequired = 3,
            MandatedPartyNotAllowed = 4,
            FutureIssueDate = 5,
            GlobalDiscountNotAllowed = 6,
            SaleTypeNotAllowed = 7,
            IndicatorNotAllowed = 8,
            GrossAmountNotAllowed = 9,
        }
    }
}
