/*
 * Deserializes CFE XML with a repair-and-retry fallback, and converts generated enum values to
 * numeric codes, country codes and Spanish descriptions. DeserializarCfe first hands the raw text
 * to the serializer. If that fails, it loads a private XmlDocument copy, lets
 * ResolverIncompatibilidadesDeserializadorXmlCfe trim stray zeros and spaces from short code
 * fields, and deserializes once more from the repaired tree. DescripcionTipoCfe builds description
 * text per CfeTypes value, and RevertDescripcionTipoCfe maps a description back to a CfeTypes
 * value by keyword matching in a fixed priority order. The only shared state is the DgiNamespace
 * constant used by the repair XPath queries.
 */
namespace BelreVex.Cfe.Common.Xml
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using Trx.Exceptions;
    using Types;

    public static partial class XmlUtils
    {
        /// <summary>
        /// Returns a CFE from XML text using at most two attempts: first the text as given, then a
        /// repaired copy. XmlSerializer reports content errors as InvalidOperationException, which
        /// is why only that type triggers the retry.
        /// </summary>
        private static CFE DeserializarCfe(string datos, XmlSerializer serializador)
        {
            CFE cfe;
            try
            {
                // The fast path; well-formed input that already matches the serializer's types
                // never pays for building a DOM.
                cfe = (CFE)serializador.Deserialize(new StringReader(datos));
            }
            catch (InvalidOperationException)
            {
                try
                {
                    // Whitespace is preserved so that leading or trailing spaces inside element
                    // text survive loading, because the repair step looks for exactly those spaces
                    // to strip them.
                    var xmlDoc = new XmlDocument { PreserveWhitespace = true };
                    // se carga el xml en un document nuevo para que no afecte al que recibe el método
                    xmlDoc.LoadXml(datos);
                    // DocumentElement is passed rather than the document itself, because the
                    // repair method throws when the node has no OwnerDocument, which is the case
                    // for an XmlDocument.
                    ResolverIncompatibilidadesDeserializadorXmlCfe(xmlDoc.DocumentElement);

                    cfe = (CFE)serializador.Deserialize(new XmlNodeReader(xmlDoc.DocumentElement));
                }
                catch (InvalidOperationException)
                {
                    // A second InvalidOperationException ends the attempt with a generic error. An
                    // XmlException from LoadXml on malformed text is not caught here and reaches
                    // the caller as is.
                    throw new ApplicationException("Ha ocurrido un error al deserializar el archivo.");
                }
            }
            return cfe;
        }

        /// <summary>
        /// Maps Item1 to Item7 onto the integers 1 to 7, so DocType.Item4 yields 4. Any other
        /// value, including an undefined cast integer, throws.
        /// </summary>
        public static int GetDocType(DocType doctType)
        {
            switch (doctType)
            {
                case DocType.Item1:
                    return 1;
                case DocType.Item2:
                    return 2;
                case DocType.Item3:
                    return 3;
                case DocType.Item4:
                    return 4;
                case DocType.Item5:
                    return 5;
                case DocType.Item6:
                    return 6;
                case DocType.Item7:
                    return 7;
                default:
                    throw new ApplicationException("Valor de DocType inesperado");
            }
        }

        /// <summary>
        /// Same 1 to 7 mapping as the DocType overload, for the DocTypemasNIE enum.
        /// </summary>
        public static int GetDocType(DocTypemasNIE doctType)
        {
            switch (doctType)
            {
                case DocTypemasNIE.Item1:
                    return 1;
                case DocTypemasNIE.Item2:
                    return 2;
                case DocTypemasNIE.Item3:
                    return 3;
                case DocTypemasNIE.Item4:
                    return 4;
                case DocTypemasNIE.Item5:
                    return 5;
                case DocTypemasNIE.Item6:
                    return 6;
                case DocTypemasNIE.Item7:
                    return 7;
                default:
                    throw new ApplicationException("Valor de DocType inesperado");
            }
        }

        /// <summary>
        /// Item99 becomes "XX". Every other value is returned as its enum member name through
        /// ToString.
        /// </summary>
        public static string GetCodPaisType(CodPaisType codPais)
        {
            if (codPais == CodPaisType.Item99) return "XX";

            return codPais.ToString();
        }

        /// <summary>
        /// mayus upper-cases only the leading word; the rest of the text stays lower case, so
        /// EFactura with mayus gives "COMPROBANTE de cobranza de pago electrónico". Only four types
        /// are handled, and the credit and debit notes share one text. Any other type throws
        /// BugException.
        /// </summary>
        public static string DescripcionTipoCfne(this CfeTypes tipoCfe, bool mayus = false)
        {
            var documento = mayus ? "DOCUMENTO" : "documento";
            var ajuste = mayus ? "AJUSTE" : "ajuste";
            var comprobante = mayus ? "COMPROBANTE" : "comprobante";
            switch (tipoCfe)
            {
                case CfeTypes.EFactura:
                    return comprobante + " de cobranza de pago electrónico";
                case CfeTypes.NotaCreditoEFactura:
                    return ajuste + " en comprobante de cobranza de pago electrónico";
                case CfeTypes.NotaDebitoEFactura:
                    return ajuste + " en comprobante de cobranza de pago electrónico";
                case CfeTypes.EResguardo:
                    return documento + " de retiro de cheques electrónico";
                default:
                    throw new BugException();
            }
        }

        /// <summary>
        /// Returns a fixed Spanish description per type. mayus affects only the "documento" prefix
        /// used by the credit and debit notes; the fixed strings, including those starting with
        /// "Comprobante", are never changed by it.
        /// </summary>
        public static string DescripcionTipoCfe(this CfeTypes cfeType, bool mayus = false, bool? cobranza = null)
        {
            var documento = mayus ? "DOCUMENTO" : "documento";
            switch (cfeType)
            {
                case CfeTypes.ETicket:
                    var descripcionETicket = "comprobante electrónico";
                    // " de cobranza" is appended only when cobranza is true; null and false give
                    // the same result. ETicket with cobranza true gives "comprobante electrónico
                    // de cobranza".
                    return descripcionETicket + (cobranza.HasValue && cobranza.Value ? " de cobranza" : "");
                case CfeTypes.NotaCreditoETicket:
                    return documento + " de ajuste en comprobante electrónico";
                case CfeTypes.NotaDebitoETicket:
                    return documento + " de ajuste de débito en comprobante electrónico";
                case CfeTypes.EFactura:
                    string descripcionEFactura = "comprobante electrónico";
                    descripcionEFactura += cobranza.HasValue && cobranza.Value ? " de cobranza" : "";
                    return descripcionEFactura;
                case CfeTypes.NotaCreditoEFactura:
                    return documento + " de ajuste en comprobante electrónico";
                case CfeTypes.NotaDebitoEFactura:
                    return documento + " de ajuste de débito en comprobante electrónico";
                case CfeTypes.ERemito:
                    return "guía de transporte electrónica";
                case CfeTypes.EResguardo:
                    return "documento de resguardo electrónico";
                case CfeTypes.ETicketContingencia:
                    var descripcionETicketContingencia = "comprobante contingente electrónico";
                    descripcionETicketContingencia = descripcionETicketContingencia + (cobranza.HasValue && cobranza.Value ? " de cobranza" : "");
                    return descripcionETicketContingencia;
                case CfeTypes.NotaCreditoETicketContingencia:
                    return documento + " de ajuste en comprobante contingente electrónico";
                case CfeTypes.NotaDebitoETicketContingencia:
                    return documento + " de ajuste de débito en comprobante contingente electrónico";
                case CfeTypes.EFacturaContingencia:
                    var descripcionEFacturaContingencia = "comprobante contingente electrónico";
                    descripcionEFacturaContingencia += cobranza.HasValue && cobranza.Value ? " de cobranza" : "";
                    return descripcionEFacturaContingencia;
                case CfeTypes.NotaCreditoEFacturaContingencia:
                    return documento + " de ajuste en comprobante contingente electrónico";
                case CfeTypes.NotaDebitoEFacturaContingencia:
                    return documento + " de ajuste de débito en comprobante contingente electrónico";
                case CfeTypes.ERemitoContingencia:
                    return "guía de transporte contingente electrónica";
                case CfeTypes.EResguardoContingencia:
                    return "documento de resguardo contingente electrónico";
                // The export types ignore cobranza and always carry "cobranza de pago" in the
                // text, which is what RevertDescripcionTipoCfe checks first.
                case CfeTypes.EFacturaExp:
                    return "comprobante de cobranza de pago electrónico";
                case CfeTypes.NotaCreditoEFacturaExp:
                    return documento + " de ajuste en comprobante de cobranza de pago electrónico";
                case CfeTypes.NotaDebitoEFacturaExp:
                    return documento + " de ajuste de débito en comprobante de cobranza de pago electrónico";
                case CfeTypes.ERemitoExp:
                    return "guía de transporte de pago electrónica";
                case CfeTypes.EFacturaExpContingencia:
                    return "comprobante contingente de cobranza de pago electrónico";
                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                    return documento + " de ajuste en comprobante contingente de cobranza de pago electrónico";
                case CfeTypes.NotaDebitoEFacturaExpContingencia:
                    return documento + " de ajuste de débito en comprobante contingente de cobranza de pago electrónico";
                case CfeTypes.ERemitoExpContingencia:
                    return "guía de transporte contingente de pago electrónica";
                case CfeTypes.ETicketCtaAjena:
                    return "Comprobante electrónico";
                case CfeTypes.NotaCreditoETicketCtaAjena:
                    return documento + " de ajuste en comprobante electrónico";
                case CfeTypes.NotaDebitoETicketCtaAjena:
                    return documento + " de ajuste de débito en comprobante electrónico";
                case CfeTypes.EFacturaCtaAjena:
                    return "Comprobante electrónico";
                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                    return documento + " de ajuste en comprobante electrónico";
                case CfeTypes.NotaDebitoEFacturaCtaAjena:
                    return documento + " de ajuste de débito en comprobante electrónico";
                case CfeTypes.ETicketCtaAjenaContingencia:
                    return "Comprobante contingente electrónico";
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                    return documento + " de ajuste en comprobante contingente electrónico";
                case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                    return documento + " de ajuste de débito en comprobante contingente electrónico";
                case CfeTypes.EFacturaCtaAjenaContingencia:
                    return "Comprobante contingente electrónico";
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                    return documento + " de ajuste en comprobante contingente electrónico";
                case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                    return documento + " de ajuste de débito en comprobante contingente electrónico";
                case CfeTypes.EBoletaEntrada:
                    return "Boleta de entrada";
                case CfeTypes.NotaCreditoEBoletaEntrada:
                    return documento + " de ajuste en Boleta de entrada";
                case CfeTypes.NotaDebitoEBoletaEntrada:
                    return documento + " de ajuste de débito en Boleta de entrada";
                case CfeTypes.EBoletaEntradaContingencia:
                    return "Comprobante contingente electrónico de Boleta de entrada";
                case CfeTypes.NotaCreditoEBoletaEntradaContingencia:
                    return documento + " de ajuste en Comprobante contingente electrónico de Boleta de entrada";
                case CfeTypes.NotaDebitoEBoletaEntradaContingencia:
                    return documento +
                        " de ajuste de débito en comprobante contingente electrónico de Boleta de entrada";
                default:
                    // Any type without a case here, including a value added to CfeTypes later,
                    // throws rather than returning an empty description.
                    throw new BugException();
            }
        }

        /// <summary>
        /// Maps free description text to a CfeTypes value by keyword search, returning false when
        /// no keyword group matches. A null tipoCfe throws on the ToUpper call.
        /// </summary>
        public static bool RevertDescripcionTipoCfe(string tipoCfe, out CfeTypes cfeType)
        {
            // Matching is done on upper-cased text so the keywords, which include accented letters
            // such as "CRÉDITO" and "GUÍA", match any capitalisation of the input.
            tipoCfe = tipoCfe.ToUpper();
            // This default is what the out parameter holds when the method returns false, so
            // callers must check the return value before using it.
            cfeType = CfeTypes.ETicket;
            // "CONTINGENTE" splits the search into the contingency family and the normal family.
            // Both branches test the keywords in the same order, and inside each group CRÉDITO and
            // then DÉBITO override the base type, so text containing both ends up as the debit
            // note.
            if (tipoCfe.Contains("CONTINGENTE"))
            {
                // Descriptions that mention "de cobranza de pago" also contain COMPROBANTE and
                // COBRANZA, so COBRANZA DE PAGO has to be tested before those. The export remito,
                // "guía de transporte ... de pago", is left to the GUÍA and PAGO check below.
                if (tipoCfe.Contains("COBRANZA DE PAGO"))
                {
                    cfeType = CfeTypes.EFacturaExpContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEFacturaExpContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEFacturaExpContingencia;
                }
                else if (tipoCfe.Contains("AJENA"))
                {
                    cfeType = CfeTypes.ETicketCtaAjenaContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicketCtaAjenaContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
                }
                else if (tipoCfe.Contains("COBRANZA ELECTRÓNICO"))
                {
                    cfeType = CfeTypes.EFacturaCtaAjenaContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicketCtaAjenaContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
                }
                else if (tipoCfe.Contains("COMPROBANTE"))
                {
                    cfeType = CfeTypes.ETicketContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicketContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicketContingencia;
                }
                else if (tipoCfe.Contains("COBRANZA"))
                {
                    cfeType = CfeTypes.EFacturaContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEFacturaContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEFacturaContingencia;
                }
                else if (tipoCfe.Contains("SUSTITUCION"))
                {
                    cfeType = CfeTypes.EBoletaEntradaContingencia;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEBoletaEntradaContingencia;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEBoletaEntradaContingencia;
                }
                else if (tipoCfe.Contains("GUÍA") && tipoCfe.Contains("PAGO"))
                {
                    cfeType = CfeTypes.ERemitoExpContingencia;
                }
                else if (tipoCfe.Contains("GUÍA D"))
                {
                    cfeType = CfeTypes.ERemitoContingencia;
                }
                else if (tipoCfe.Contains("RESGUARDO"))
                {
                    cfeType = CfeTypes.EResguardoContingencia;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Same keyword order as the contingency branch above, for descriptions without
                // "CONTINGENTE".
                if (tipoCfe.Contains("COBRANZA DE PAGO"))
                {
                    cfeType = CfeTypes.EFacturaExp;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEFacturaExp;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEFacturaExp;
                }
                else if (tipoCfe.Contains("AJENA"))
                {
                    cfeType = CfeTypes.ETicketCtaAjena;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicketCtaAjena;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicketCtaAjena;
                }
                else if (tipoCfe.Contains("COBRANZA ELECTRÓNICO"))
                {
                    cfeType = CfeTypes.EFacturaCtaAjena;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicketCtaAjena;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicketCtaAjena;
                }
                else if (tipoCfe.Contains("COMPROBANTE"))
                {
                    // For example, "documento de ajuste de débito en comprobante electrónico"
                    // becomes "DOCUMENTO DE AJUSTE DE DÉBITO EN COMPROBANTE ELECTRÓNICO", which
                    // reaches this group through COMPROBANTE and then becomes NotaDebitoETicket
                    // through DÉBITO.
                    cfeType = CfeTypes.ETicket;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoETicket;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoETicket;
                }
                else if (tipoCfe.Contains("COBRANZA"))
                {
                    cfeType = CfeTypes.EFactura;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEFactura;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEFactura;
                }
                else if (tipoCfe.Contains("SUSTITUCION"))
                {
                    cfeType = CfeTypes.EBoletaEntrada;
                    if (tipoCfe.Contains("CRÉDITO")) cfeType = CfeTypes.NotaCreditoEBoletaEntrada;
                    if (tipoCfe.Contains("DÉBITO")) cfeType = CfeTypes.NotaDebitoEBoletaEntrada;
                }
                else if (tipoCfe.Contains("GUÍA") && tipoCfe.Contains("PAGO"))
                {
                    cfeType = CfeTypes.ERemitoExp;
                }
                else if (tipoCfe.Contains("GUÍA D"))
                {
                    cfeType = CfeTypes.ERemito;
                }
                else if (tipoCfe.Contains("RESGUARDO"))
                {
                    // For example, "documento de resguardo electrónico" has no COMPROBANTE,
                    // COBRANZA or GUÍA, so it falls through to RESGUARDO and yields EResguardo.
                    cfeType = CfeTypes.EResguardo;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rewrites element text in place inside the node's owner document so the serializer can
        /// read it. The XPath expressions start with "//", so they search the whole owner document
        /// from its root, not just the subtree under nodoCfe.
        /// </summary>
        public static void ResolverIncompatibilidadesDeserializadorXmlCfe(XmlNode nodoCfe)
        {
            // OwnerDocument supplies the NameTable for the namespace manager; an XmlDocument
            // passed directly has none, so the call is rejected.
            if (nodoCfe.OwnerDocument == null) throw new BugException();

            XmlNamespaceManager gesmgr = new XmlNamespaceManager(nodoCfe.OwnerDocument.NameTable);
            gesmgr.AddNamespace("dgi", DgiNamespace);

            // Selects DGI-namespace elements whose local name contains 'dsprg'. Matching on
            // local-name() and namespace-uri() makes the result independent of which prefix the
            // input XML used.
            var dspRetenPercepNodes = nodoCfe.SelectNodes("//*[contains(local-name(), 'dsprg') and namespace-uri() = ('" + DgiNamespace + "')]", gesmgr);
            if (dspRetenPercepNodes != null && dspRetenPercepNodes.Count > 0)
            {
                foreach (XmlNode node in dspRetenPercepNodes)
                {
                    // Only two-character values are touched. A leading '0' or space is dropped,
                    // otherwise a trailing space is dropped: "07" becomes "7", " 3" becomes "3",
                    // "4 " becomes "4", and "12" is left alone. Only one character is removed, so
                    // "00" becomes "0".
                    if (node.InnerText.Length == 2)
                    {
                        if (node.InnerText[0] == '0' || node.InnerText[0] == ' ')
                            node.InnerText = (node.InnerText.Substring(1));
                        else if (node.InnerText[1] == ' ')
                            node.InnerText = (node.InnerText.Substring(0, 1));
                    }
                }
            }

            // Applies the same two-character trimming to the TAsTkT and TAsCFE_RetPerc elements;
            // the variable is reused for this second node list.
            dspRetenPercepNodes = nodoCfe.SelectNodes("//*[(local-name()='TAsTkT' or local-name()='TAsCFE_RetPerc') and namespace-uri() = ('" + DgiNamespace + "')]", gesmgr);
            if (dspRetenPercepNodes != null && dspRetenPercepNodes.Count >0)
            {
                foreach (XmlNode node in dspRetenPercepNodes)
                {
                    if (node.InnerText.Length == 2)
                    {
                        if (node.InnerText[0] == '0' || node.InnerText[0] == ' ')
                            node.InnerText = (node.InnerText.Substring(1));
                        else if (node.InnerText[1] == ' ')
                            node.InnerText = (node.InnerText.Substring(0, 1));
                    }
                }
            }

            var emptyNodes = nodoCfe.SelectNodes("//*[local-name()='CAEDatos' and namespace-uri() = ('" + DgiNamespace + "')]", gesmgr);
            if (emptyNodes != null && emptyNodes.Count > 0)
            {
                foreach (XmlNode node in emptyNodes)
                {
                    // For CAEDatos, only the first character is checked, with no length limit: a
                    // single leading '0' or space is removed, and empty text is skipped by the
                    // length test.
                    if (node.InnerText.Length > 0 && (node.InnerText[0] == '0' || node.InnerText[0] == ' '))
                        node.InnerText = (node.InnerText.Substring(1));
                }
            }
        }

        /// <summary>
        /// Only RD maps to "RECHAZADO". Every other code, including ones added later, maps to
        /// "OTRO".
        /// </summary>
        public static string GetCFEsAnuladosdefTypeCFEAnuladoMotivoCod(CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod cod)
        {
            switch (cod)
            {
                case CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod.RD:
                    return "RECHAZADO";
                default:
                    return "OTRO";
            }
        }

        /// <summary>
        /// Compares two byte arrays by content. Reference equality, which also covers both being
        /// null, returns true at once; exactly one null or differing lengths return false.
        /// </summary>
        private static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            if (a1 == a2)
                return true;

            if (a1 == null || a2 == null)
                return false;

            if (a1.Length != a2.Length)
                return false;

            // Any stops at the first index where the bytes differ. Two empty arrays have no
            // mismatches and compare equal.
            return !a1.Where((t, i) => t != a2[i]).Any();
        }
    }
}
