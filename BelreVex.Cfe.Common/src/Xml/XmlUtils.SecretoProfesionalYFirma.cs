/*
 * Helpers for received CFE documents: a short label per CFE type, readers that pull the issuer
 * RUC, type code, goods owner or collection flag from whichever document variant a CFE holds, and
 * a check of the signed secretoProfesional block in a received CFE's addenda.
 * ValidarSecretoProfesional cuts that block out of the unescaped addenda with a regex and requires
 * it to name the same subtype, series, number and receptor as the received CFE. It then tries
 * VerifyXml on a System.Xml document and, if that does not verify, Verify on an SBXMLCore document
 * built from the same text. Exceptions from loading and verification are logged when a logger is
 * given and leave the flag false.
 */
namespace BelreVex.Cfe.Common.Xml
{
    using log4net;
    using SBUtils;
    using SBX509;
    using SBXMLCore;
    using SBXMLSec;
    using SBXMLSig;
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Xml.Types;
    using Trx.Logging;

    public static partial class XmlUtils
    {
        /// <summary>
        /// Normal and contingency variants of a type share one label, so the mapping is many-to-one
        /// and a label cannot be turned back into one type. The boleta types have no contingency
        /// case here, and any other value, including an undefined enum value, throws BugException.
        /// </summary>
        public static string AbreviarDescripcionTipoCfe(CfeTypes cfeType)
        {
            switch (cfeType)
            {
                case CfeTypes.ETicket:
                case CfeTypes.ETicketContingencia:
                    return "e-Ticket";

                case CfeTypes.NotaCreditoETicket:
                case CfeTypes.NotaCreditoETicketContingencia:
                    return "Nc e-Ticket";

                case CfeTypes.NotaDebitoETicket:
                case CfeTypes.NotaDebitoETicketContingencia:
                    return "Nd e-Ticket";

                case CfeTypes.EFactura:
                case CfeTypes.EFacturaContingencia:
                    return "e-Fact";

                case CfeTypes.NotaCreditoEFactura:
                case CfeTypes.NotaCreditoEFacturaContingencia:
                    return "Nc e-Fact";

                case CfeTypes.NotaDebitoEFactura:
                case CfeTypes.NotaDebitoEFacturaContingencia:
                    return "Nd e-Fact";

                case CfeTypes.ERemito:
                case CfeTypes.ERemitoContingencia:
                    return "e-Rem";

                case CfeTypes.EResguardo:
                case CfeTypes.EResguardoContingencia:
                    return "e-Res";

                case CfeTypes.EFacturaExp:
                case CfeTypes.EFacturaExpContingencia:
                    return "e-Fact Exp";

                case CfeTypes.NotaCreditoEFacturaExp:
                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                    return "Nc e-Fact Exp";

                case CfeTypes.NotaDebitoEFacturaExp:
                case CfeTypes.NotaDebitoEFacturaExpContingencia:
                    return "Nd e-Fact Exp";

                case CfeTypes.ERemitoExp:
                case CfeTypes.ERemitoExpContingencia:
                    return "e-Rem Exp";

                case CfeTypes.ETicketCtaAjena:
                case CfeTypes.ETicketCtaAjenaContingencia:
                    return "e-Fact CtaAjena";

                case CfeTypes.NotaCreditoETicketCtaAjena:
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                    return "Nc e-Fact CtaAjena";

                case CfeTypes.NotaDebitoETicketCtaAjena:
                case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                    return "Nd e-Fact CtaAjena";

                case CfeTypes.EFacturaCtaAjena:
                case CfeTypes.EFacturaCtaAjenaContingencia:
                    return "e-Fact CtaAjena";

                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                    return "Nc e-Fact CtaAjena";

                case CfeTypes.NotaDebitoEFacturaCtaAjena:
                case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                    return "Nd e-Fact CtaAjena";

                case CfeTypes.EBoletaEntrada:
                    return "e-Boleta Ent";

                case CfeTypes.NotaCreditoEBoletaEntrada:
                    return "Nc e-Boleta Ent";

                case CfeTypes.NotaDebitoEBoletaEntrada:
                    return "Nd e-Boleta Ent";

                default:
                    throw new Trx.Exceptions.BugException();
            }
        }

        /// <summary>
        /// i and fileName are used only in log messages, where the zero-based i is shown as i + 1.
        /// </summary>
        public static void ValidarSecretoProfesional(CfeRecibido cfeRecibido, X509Certificate2 certificate, string rutReceptorCaratula, ILogger Logger, int i = 0, String fileName = null)
        {
            // Reset first, so a skipped or failed check never leaves a true value from an earlier
            // call on the same object.
            cfeRecibido.SecretoProfesionalValidado = false;
            // Adenda is overwritten with its unescaped text, so the received CFE keeps that form
            // after the call.
            cfeRecibido.Adenda = XmlUnescape(cfeRecibido.Adenda);
            // The lazy .+? stops at the nearest closing tag, so only the first block is taken.
            // Without RegexOptions.Singleline '.' does not match newlines, so a block that spans
            // lines gives no match and an empty Value.
            string returnValue = System.Text.RegularExpressions.Regex.Match(cfeRecibido.Adenda, "<cfe:secretoProfesional.+?</cfe:secretoProfesional>").Value;
            // These are plain substring tests. For Serie "A", Numero 57 and receptor "123", the
            // block must contain "<serie>A</serie>", "<nroCFE>57</nroCFE>" and either
            // "<rutReceptor>123</rutReceptor>" or "<nroDocIdRecep>123</nroDocIdRecep>". Subtipo is
            // the enum cast to int.
            if (!string.IsNullOrEmpty(returnValue) && returnValue.Contains("cfe:secretoProfesional") && returnValue.Contains("<subtipo>" + ((int)cfeRecibido.TipoCfe) + "</subtipo>") && returnValue.Contains("<serie>" + cfeRecibido.Serie + "</serie>") && returnValue.Contains("<nroCFE>" + cfeRecibido.Numero.ToString() + "</nroCFE>") && (returnValue.Contains("<rutReceptor>" + rutReceptorCaratula + "</rutReceptor>") || returnValue.Contains("<nroDocIdRecep>" + rutReceptorCaratula + "</nroDocIdRecep>")))
            {
                try
                {
                    var xdoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the fragment.
                    xdoc.XmlResolver = null;
                    // The fragment is parsed on its own. If it uses the cfe prefix without
                    // declaring it inside itself, LoadXml throws, the outer catch logs the error,
                    // and the flag stays false.
                    xdoc.LoadXml(returnValue);
                    bool verificado = false;
                    try
                    {
                        // An exception here is logged and treated like a failed check, so the
                        // second verifier still runs.
                        verificado = VerifyXml(xdoc, certificate);
                    }
                    catch (Exception ex)
                    {
                        if (Logger != null) Logger.Warn(String.Format("Error procesando #{0} de '{1}': '{2}'", i + 1, fileName, ex.Message));
                    }
                    if (!verificado)
                    {
                        // The same certificate is turned into the SBX509 type that Verify expects.
                        var cert = new SBX509.TElX509Certificate();
                        cert.FromX509Certificate2(certificate);

                        var xmlDoc = new SBXMLCore.TElXMLDOMDocument();
                        // The stream is disposed once the document is loaded, because the DOM no
                        // longer needs it.
                        using (var stream = returnValue.ToStream())
                        {
                            xmlDoc.LoadFromStream(stream, string.Empty, true);
                        }
                        try
                        {
                            verificado = Verify(xmlDoc, cert);
                        }
                        catch (Exception ex)
                        {
                            if (Logger != null) Logger.Warn(String.Format("Error procesando #{0} de '{1}': '{2}'", i + 1, fileName, ex.Message));
                        }
                    }
                    // The flag is set only when one of the two verifiers returned true.
                    if (verificado) cfeRecibido.SecretoProfesionalValidado = true;
                }
                catch (Exception ex)
                {
                    if (Logger != null) Logger.Warn(String.Format("Error procesando #{0} de '{1}': '{2}'", i + 1, fileName, ex.Message));
                }
            }
        }

        /// <summary>
        /// The writer is not disposed because that would close the MemoryStream. Flush moves the
        /// UTF-8 bytes into the stream, and resetting Position to 0 lets the reader start at the
        /// first byte. The caller owns and disposes the stream.
        /// </summary>
        private static Stream ToStream(this string dataString)
        {
            var stream = new MemoryStream();
            var streamWriter = new StreamWriter(stream);
            streamWriter.Write(dataString);
            streamWriter.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Verify an enveloped signature in a document.
        /// </summary>
        /// <param name="document">A xml document that contains at least one signature which will be validated.</param>
        /// <param name="certificate">The certificate whose key the signature must verify with.</param>
        /// <param name="detachedDataDocument">A document containing detached signature data</param>
        /// <returns>True if the signature is valid, false otherwise.</returns>
        internal static bool Verify(TElXMLDOMDocument document, TElX509Certificate certificate, TElXMLDOMDocument detachedDataDocument = null)
        {
            if (document == null)
                throw new System.ArgumentNullException("document");

            if (certificate == null)
                throw new System.ArgumentNullException("certificate");

            // The search covers all descendants of the root, matched by the XML-DSig namespace and
            // the local name, not by prefix.
            TElXMLDOMNodeList nodeList = document.DocumentElement.GetElementsByTagNameNS("http://www.w3.org/2000/09/xmldsig#", "Signature");

            // A missing signature throws instead of returning false. ValidarSecretoProfesional
            // catches this and logs it.
            if (nodeList.Length <= 0)
                throw new System.Security.Cryptography.CryptographicException("Specified document doesn't contain valid signatures.");

            // With two or more Signature elements, nested ones included, this path never verifies.
            if (nodeList.Length >= 2)
                throw new System.NotSupportedException("Multiple signatures are not currently supported");

            var verifier = new TElXMLVerifier();
            verifier.Load(nodeList[0] as TElXMLDOMElement);

            // The supplied certificate is attached before the check, so the signature is checked
            // with its key and never with key material embedded in the signature itself.
            verifier.KeyData = new TElXMLKeyInfoX509Data(false) { Certificate = certificate };
            // This checks the signature value with the attached key. It does not check the
            // referenced content, which comes next.
            if (!verifier.ValidateSignature())
                return false;

            // When reference digests fail and a detached document is supplied, the first reference
            // is pointed at that document's root and its digest is recomputed.
            // ValidarSecretoProfesional passes no detached document, so a reference failure there
            // returns false.
            if (!verifier.ValidateReferences())
            {
                if (detachedDataDocument == null)
                    return false;

                var reference = verifier.References[0];
                reference.URINode = detachedDataDocument.DocumentElement;
                // The stored digest is saved before UpdateDigestValue overwrites it with the
                // recomputed one.
                byte[] originalValue = reference.DigestValue;
                try
                {
                    // If the digest cannot be recomputed, the signature counts as invalid and no
                    // exception escapes.
                    reference.UpdateDigestValue();
                }
                catch (System.Exception)
                {
                    return false;
                }

                // This is a byte comparison of the recomputed and stored digests. Only the first
                // reference is checked again.
                if (!SBUtils.__Global.CompareMem(reference.DigestValue, originalValue))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The type tests run over seven document variants, and each one reads
        /// Encabezado.Emisor.RUCEmisor. A null or other Item returns null, while a null cfe or
        /// Encabezado throws NullReferenceException.
        /// </summary>
        public static string ObtenerRucEmisor(CFE cfe)
        {
            if (cfe.Item is CFEDefTypeEFact)
            {
                var cfeEFact = (CFEDefTypeEFact)cfe.Item;
                return cfeEFact.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeERem)
            {
                var cfeERem = (CFEDefTypeERem)cfe.Item;
                return cfeERem.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeEResg)
            {
                var cfeEResg = (CFEDefTypeEResg)cfe.Item;
                return cfeEResg.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeETck)
            {
                var cfeETck = (CFEDefTypeETck)cfe.Item;
                return cfeETck.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp)
            {
                var cfeEFactExp = (CFEDefTypeEFact_Exp)cfe.Item;
                return cfeEFactExp.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeERem_Exp)
            {
                var cfeERemExp = (CFEDefTypeERem_Exp)cfe.Item;
                return cfeERemExp.Encabezado.Emisor.RUCEmisor;
            }
            else if (cfe.Item is CFEDefTypeEBoleta)
            {
                var cfeEBoleta = (CFEDefTypeEBoleta)cfe.Item;
                return cfeEBoleta.Encabezado.Emisor.RUCEmisor;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This uses the same variant dispatch as ObtenerRucEmisor. The XML TipoCFE goes through
        /// ConvertXmlCfeTypes and is then cast to int, and 0 is returned when no variant matches.
        /// </summary>
        public static int ObtenerTipoCfe(CFE cfe)
        {
            if (cfe.Item is CFEDefTypeEFact)
            {
                var cfeEFact = (CFEDefTypeEFact)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeEFact.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeERem)
            {
                var cfeERem = (CFEDefTypeERem)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeERem.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeEResg)
            {
                var cfeEResg = (CFEDefTypeEResg)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeEResg.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeETck)
            {
                var cfeETck = (CFEDefTypeETck)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeETck.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp)
            {
                var cfeEFactExp = (CFEDefTypeEFact_Exp)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeEFactExp.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeERem_Exp)
            {
                var cfeERemExp = (CFEDefTypeERem_Exp)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeERemExp.Encabezado.IdDoc.TipoCFE);
            }
            else if (cfe.Item is CFEDefTypeEBoleta)
            {
                var cfeEBoleta = (CFEDefTypeEBoleta)cfe.Item;
                return (int)ConvertXmlCfeTypes(cfeEBoleta.Encabezado.IdDoc.TipoCFE);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only the two remito variants are read, and each returns its IdDoc.Item string. Every
        /// other variant, and a null Item, gives null.
        /// </summary>
        public static string ObtenerPropietarioMercaderia(CFE cfe)
        {
            if (cfe.Item is CFEDefTypeERem)
            {
                var cfeERem = (CFEDefTypeERem)cfe.Item;
                return cfeERem.Encabezado.IdDoc.Item;
            }
            else if (cfe.Item is CFEDefTypeERem_Exp)
            {
                var cfeERemExp = (CFEDefTypeERem_Exp)cfe.Item;
                return cfeERemExp.Encabezado.IdDoc.Item;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Es un CFE de Cobranza?
        /// </summary>
        /// <param name="cfe"></param>
        /// <returns></returns>
        public static bool EsCFEDeCobranza(CFE cfe)
        {
            // True only for an EFact or ETck whose IndCobPropia is marked specified and equals
            // Item1. When IndCobPropiaSpecified is false, the value is ignored, because the
            // element was absent. All other variants return false.
            if (cfe.Item is CFEDefTypeEFact)
            {
                var cfeEFact = (CFEDefTypeEFact)cfe.Item;
                if (cfeEFact.Encabezado.IdDoc.IndCobPropiaSpecified && cfeEFact.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item1)
                    return true;
            }
            else if (cfe.Item is CFEDefTypeETck)
            {
                var cfeETck = (CFEDefTypeETck)cfe.Item;
                if (cfeETck.Encabezado.IdDoc.IndCobPropiaSpecified && cfeETck.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.Item1)
                    return true;
            }
            return false;
        }
    }
}
