/*
 * Reads, verifies and creates enveloped XML digital signatures on XmlDocument objects, and
 * converts between the XML schema's document-type enums and the program's CfeTypes enum. Signing
 * builds a SignedXml over the whole document, adds an enveloped-signature transform and SHA-256
 * algorithms, then appends the computed Signature element to the root element. Verification needs
 * exactly one Signature element in the XML-DSig namespace and a certificate, which
 * GetX509Certificate2FromSignature can supply from the document's embedded X509Certificate
 * elements. The static constructor runs once per process and fills five lookup tables from XmlEnum
 * attributes before any member of the class is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using Trx.Logging;
using System.Xml.Serialization;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Xml
{
    using Cfe = BelreVex.Cfe.Common.Xml.Types;

    public static partial class XmlUtils
    {
        #region Constants

        public static readonly string DgiNamespace = "http://cfe.dgi.gub.uy";
        /// <summary>
        /// VerifyXml searches for Signature elements only in this namespace, so a Signature element
        /// declared in any other namespace is not counted.
        /// </summary>
        public static readonly string SignatureNamespace = "http://www.w3.org/2000/09/xmldsig#";
        public static readonly string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        public static readonly string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public static readonly string NombreClaveDgi = "DGI";

        /// <summary>
        /// Each of these five tables maps an enum member to the text of its XmlEnum attribute. The
        /// static constructor fills them once, and nothing below changes them afterwards.
        /// </summary>
        private static readonly Dictionary<RechazoSobreTypeGlosa, string> RechazoSobreTypeGlosaToCode;
        private static readonly Dictionary<ObsCFCTypeGlosa, string> ObsCFCTypeGlosaToCode;
        private static readonly Dictionary<RechazoCFE_DGITypeGlosa, string> RechazoCFE_DGITypeGlosaToCode;
        private static readonly Dictionary<RechazoRepTypeGlosa, string> RechazoRepTypeGlosaToCode;
        private static readonly Dictionary<CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa, string> CFEsAnuladosdefTypeCFEAnuladoMotivo_GlosaToCode;

        #endregion

        /// <summary>
        /// The five loops that follow are identical except for the enum type they handle. If any
        /// loop throws, for example on a duplicate key, the type fails to initialize and every
        /// later use of XmlUtils throws TypeInitializationException.
        /// </summary>
        static XmlUtils()
        {
            RechazoSobreTypeGlosaToCode = new Dictionary<RechazoSobreTypeGlosa, string>();
            // GetFields on an enum type returns the public static member fields and also the
            // public instance field that stores the underlying value.
            foreach (FieldInfo item in typeof(RechazoSobreTypeGlosa).GetFields())
            {
                // That value-storage field, and any member without an XmlEnum attribute, fails
                // this check and so gets no entry.
                var buggerArray = item.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if (buggerArray.Length > 0)
                {
                    RechazoSobreTypeGlosa bugger;
                    // TryParse turns the field name back into the enum value. If two members share
                    // one underlying value, the second Add throws because the key is already
                    // present.
                    if (Enum.TryParse(item.Name, out bugger))
                        RechazoSobreTypeGlosaToCode.Add(bugger, ((XmlEnumAttribute)buggerArray[0]).Name);
                }
            }

            // Same reflection pass as above, for ObsCFCTypeGlosa.
            ObsCFCTypeGlosaToCode = new Dictionary<ObsCFCTypeGlosa, string>();
            foreach (FieldInfo item in typeof(ObsCFCTypeGlosa).GetFields())
            {
                var buggerArray = item.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if (buggerArray.Length > 0)
                {
                    ObsCFCTypeGlosa bugger;
                    if (Enum.TryParse(item.Name, out bugger))
                        ObsCFCTypeGlosaToCode.Add(bugger, ((XmlEnumAttribute)buggerArray[0]).Name);
                }
            }

            // Same reflection pass as above, for RechazoCFE_DGITypeGlosa.
            RechazoCFE_DGITypeGlosaToCode = new Dictionary<RechazoCFE_DGITypeGlosa, string>();
            foreach (FieldInfo item in typeof(RechazoCFE_DGITypeGlosa).GetFields())
            {
                var buggerArray = item.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if (buggerArray.Length > 0)
                {
                    RechazoCFE_DGITypeGlosa bugger;
                    if (Enum.TryParse(item.Name, out bugger))
                        RechazoCFE_DGITypeGlosaToCode.Add(bugger, ((XmlEnumAttribute)buggerArray[0]).Name);
                }
            }

            // Same reflection pass as above, for RechazoRepTypeGlosa.
            RechazoRepTypeGlosaToCode = new Dictionary<RechazoRepTypeGlosa, string>();
            foreach (FieldInfo item in typeof(RechazoRepTypeGlosa).GetFields())
            {
                var buggerArray = item.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if (buggerArray.Length > 0)
                {
                    RechazoRepTypeGlosa bugger;
                    if (Enum.TryParse(item.Name, out bugger))
                        RechazoRepTypeGlosaToCode.Add(bugger, ((XmlEnumAttribute)buggerArray[0]).Name);
                }
            }

            // Same reflection pass as above, for CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa.
            CFEsAnuladosdefTypeCFEAnuladoMotivo_GlosaToCode = new Dictionary<CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa, string>();
            foreach (FieldInfo item in typeof(CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa).GetFields())
            {
                var buggerArray = item.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if (buggerArray.Length > 0)
                {
                    CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa bugger;
                    if (Enum.TryParse(item.Name, out bugger))
                        CFEsAnuladosdefTypeCFEAnuladoMotivo_GlosaToCode.Add(bugger, ((XmlEnumAttribute)buggerArray[0]).Name);
                }
            }

        }

        #region Public static methods

        /// <summary>
        /// Carga el Certificado X.509 asociado a la firma contenida en el XmlDocument
        /// </summary>
        /// <param name="doc">Documento XML con firma</param>
        /// <returns></returns>
        public static X509Certificate2 GetX509Certificate2FromSignature(XmlDocument doc, string elementName, string namespaceUri)
        {
            // When namespaceUri is null or empty, elements are matched by qualified name in any
            // namespace. Otherwise both the local name and the namespace must match.
            XmlNodeList _signatures = String.IsNullOrEmpty(namespaceUri) ?
                doc.GetElementsByTagName(elementName) :
                doc.GetElementsByTagName(elementName, namespaceUri);

            // Zero matches throws. Exactly one match is decoded from base64 and returned with no
            // further check. A malformed base64 text throws FormatException from Convert.
            if (_signatures.Count <= 0)
                throw new ApplicationException("No encontrado elemento X509Certificate en firma");
            else if (_signatures.Count == 1)
                return new X509Certificate2(Convert.FromBase64String(_signatures[0].InnerText));
            else
            {
                // With several certificates, each one is decoded in turn, and the first whose
                // decimal serial number equals the serial read from the document's root element is
                // returned.
                for (int i = 0; i < _signatures.Count; i++)
                {
                    X509Certificate2 certificate = new X509Certificate2(Convert.FromBase64String(_signatures[i].InnerText));
                    string issuerName;
                    string issuerSerialNumberAsString;
                    // This helper reads the issuer name and the serial number as a string from the
                    // root element on every pass through the loop. Only the serial is used in the
                    // comparison below.
                    GetIssuerNameAndSerialNumber(doc.DocumentElement, out issuerName, out issuerSerialNumberAsString);
                    string certificateSerialNumber = GetCertificateSerialNumberAsDecimal(certificate);
                    // The comparison is an exact, ordinal string equality. Both sides must
                    // therefore use the same decimal text, with no leading zeros or separators, or
                    // the certificate is skipped.
                    if (certificateSerialNumber == issuerSerialNumberAsString)
                        return certificate;
                }

                // This is reached only when two or more certificates are present and none of them
                // matches the serial number.
                throw new ApplicationException("No encontrado elemento X509Certificate en firma");
            }
        }

        /// <summary>
        /// Carga el Certificado X.509 asociado a la firma contenida en el XmlDocument
        /// </summary>
        /// <param name="doc">Documento XML con firma</param>
        /// <returns></returns>
        public static X509Certificate2 GetX509Certificate2FromSignature(XmlDocument doc, string namespaceUri)
        {
            // Looks up elements named X509Certificate within the given namespace, or in any
            // namespace when the URI is null or empty.
            return GetX509Certificate2FromSignature(doc, "X509Certificate", namespaceUri);
        }

        /// <summary>
        /// Carga el Certificado X.509 asociado a la firma contenida en el XmlDocument
        /// </summary>
        /// <param name="doc">Documento XML con firma</param>
        /// <returns></returns>
        public static X509Certificate2 GetX509Certificate2FromSignature(XmlDocument doc)
        {
            // Passing null makes the core overload match X509Certificate elements regardless of
            // namespace.
            return GetX509Certificate2FromSignature(doc, "X509Certificate", null);
        }

        /// <summary>
        /// Verifica la firma indicada en el objeto XmlDocument
        /// </summary>
        /// <param name="doc">XmlDocument firmado digitalmente</param>
        /// <param name="cert">Certificado firmante del objeto XmlDocument</param>
        /// <returns>true: Si la firma es válida. false: Si la firma no es válida</returns>
        public static bool VerifyXml(XmlDocument doc, X509Certificate2 cert)
        {
            // Null arguments throw. Every other failure either returns false or raises one of the
            // exceptions below.
            if (doc == null)
                throw new ArgumentNullException("doc");
            if (cert == null)
                throw new ArgumentNullException("cert");

            SignedXml sxml = new SignedXml(doc);
            // The search covers the whole document, so a Signature nested at any depth counts
            // toward the limit of one.
            XmlNodeList _signatures = doc.GetElementsByTagName("Signature", SignatureNamespace);

            // No signature throws CryptographicException, and two or more throws
            // NotSupportedException. Both cases throw rather than return false.
            if (_signatures.Count <= 0)
                throw new System.Security.Cryptography.CryptographicException("No encontrada firma en documento");
            else if (_signatures.Count >= 2)
                throw new NotSupportedException("No se permite más de una firma por documento");

            try
            {
                // A Signature element with malformed structure makes LoadXml throw
                // CryptographicException, which is reported as an invalid signature.
                sxml.LoadXml((XmlElement)_signatures[0]);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return false;
            }

            // With verifySignatureOnly set to true, SignedXml checks the signature value and
            // digests against the certificate's public key only. It does not build or check a
            // certificate chain, expiry dates or key usage.
            return sxml.CheckSignature(cert, true);
        }

        /// <summary>
        /// Signs the document in place: the signature covers the whole document and is appended as
        /// the last child of the root element. The lu argument only receives progress messages
        /// through LogUtils.AddToLu.
        /// </summary>
        public static void SignXml(XmlDocument doc, X509Certificate2 certificate, bool addCert, LogUnit lu)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            // A private key is required because the signature value is computed with the
            // certificate's RSA private key below.
            if (!certificate.HasPrivateKey)
                throw new System.Security.Cryptography.CryptographicException("El documento no tiene llave privada");

            LogUtils.AddToLu(lu, "Antes de agregar referencia a KeyInfo");

            SignedXml signedXml = new SignedXml(doc);
            // The signing key is the RSA private key. SigningKey therefore depends on the
            // certificate holding an RSA key, not some other key algorithm.
            signedXml.SigningKey = certificate.GetRSAPrivateKey();
            signedXml.KeyInfo = new KeyInfo();

            LogUtils.AddToLu(lu, "Agrega referencia a KeyInfo");

            // Recupera la llave para incluirla en la firma:
            KeyInfoX509Data keyInfoData = new KeyInfoX509Data();

            // When addCert is true the full certificate is embedded in KeyInfo, so a verifier can
            // read it back with GetX509Certificate2FromSignature. Otherwise only the issuer name
            // and serial number are written.
            if (addCert)
            {
                keyInfoData.AddCertificate(certificate);
            }
            else
            {
                // The issuer name and serial number are the two values AddIssuerSerial writes into
                // KeyInfo, so either one being null throws BugException before signing.
                if (certificate.IssuerName.Name == null)
                    throw new BugException();
                if (certificate.SerialNumber == null)
                    throw new BugException();
                keyInfoData.AddIssuerSerial(certificate.IssuerName.Name, certificate.SerialNumber);
            }

            // Include KeyInfo in signature
            signedXml.KeyInfo.AddClause(keyInfoData);

            LogUtils.AddToLu(lu, "Agregada clave a SignedXml");

            // Crea una nueva referencia al objeto firmado:
            Reference reference = new Reference();
            // An empty URI makes the reference cover the entire containing document rather than a
            // single element selected by Id.
            reference.Uri = "";
            reference.DigestMethod = SignedXml.XmlDsigSHA256Url;

            // The enveloped transform removes the Signature element from the digest input, so
            // appending the signature to the same document afterwards does not change the digest.
            XmlDsigEnvelopedSignatureTransform t = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(t);

            LogUtils.AddToLu(lu, "Agregada la transformación");

            // Agrega la referencia al objeto firmado
            signedXml.AddReference(reference);

            // The signature method is set to RSA-SHA256 after the reference is added, so both the
            // digest and the signature use SHA-256 before ComputeSignature runs.
            LogUtils.AddToLu(lu, "Se agrega la referencia y si algo falla, falla aquí");

            // Cambio del método de Firma
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

            // Calcula la firma
            signedXml.ComputeSignature();

            LogUtils.AddToLu(lu, "Calcula la firma");

            // Obtiene la representación XML de la firma
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            // A document with no root element is detected only at this point, after the signature
            // has been computed, and it throws ApplicationException with no message.
            if (doc.DocumentElement == null)
                throw new ApplicationException();

            // ImportNode is needed because the element from GetXml belongs to a different
            // XmlDocument, and AppendChild rejects a node owned by another document.
            LogUtils.AddToLu(lu, "Se pide el XmlElement de la firma");

            // Añade la firma al documento:
            XmlNode signature = doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
        }

        /// <summary>
        /// Maps each schema CFEType member to its CfeTypes member. The codes in the 200s map to the
        /// Contingencia members of the matching 100s codes; for example, Item211 returns
        /// EFacturaContingencia.
        /// </summary>
        public static CfeTypes ConvertXmlCfeTypes(Cfe.CFEType type)
        {
            switch(type)
            {
                /*
                 * e-Factura	                    111
                    Nota de Crédito e-Factura	    112
                    Nota de Débito e-Factura	    113
                    e-Ticket	                    101
                    Nota de Crédito e-Ticket	    102
                    Nota de Débito e-Ticket	        103
                    e-Remito	                    181
                    e-Resguardo	                    182
                    CFE de exportación	            121
                    Nota de Crédito de exportación	122
                    Nota de Débito de exportación	123
                    e-Remito de exportación	        124
                */
                case Cfe.CFEType.Item101: return CfeTypes.ETicket;
                case Cfe.CFEType.Item102: return CfeTypes.NotaCreditoETicket;
                case Cfe.CFEType.Item103: return CfeTypes.NotaDebitoETicket;

                case Cfe.CFEType.Item111: return CfeTypes.EFactura;
                case Cfe.CFEType.Item112: return CfeTypes.NotaCreditoEFactura;
                case Cfe.CFEType.Item113: return CfeTypes.NotaDebitoEFactura;
                case Cfe.CFEType.Item181: return CfeTypes.ERemito;
                case Cfe.CFEType.Item182: return CfeTypes.EResguardo;

                // This group and the 2xx groups below it follow one rule: the contingency code is
                // the base code plus 100, so 113 maps to NotaDebitoEFactura and 213 maps to
                // NotaDebitoEFacturaContingencia.
                case Cfe.CFEType.Item201: return CfeTypes.ETicketContingencia;
                case Cfe.CFEType.Item202: return CfeTypes.NotaCreditoETicketContingencia;
                case Cfe.CFEType.Item203: return CfeTypes.NotaDebitoETicketContingencia;

                case Cfe.CFEType.Item211: return CfeTypes.EFacturaContingencia;
                case Cfe.CFEType.Item212: return CfeTypes.NotaCreditoEFacturaContingencia;
                case Cfe.CFEType.Item213: return CfeTypes.NotaDebitoEFacturaContingencia;
                case Cfe.CFEType.Item281: return CfeTypes.ERemitoContingencia;
                case Cfe.CFEType.Item282: return CfeTypes.EResguardoContingencia;

                // The export group adds a fourth code, 124 and 224 for ERemitoExp, which the other
                // families do not have.
                case Cfe.CFEType.Item121: return CfeTypes.EFacturaExp;
                case Cfe.CFEType.Item122: return CfeTypes.NotaCreditoEFacturaExp;
                case Cfe.CFEType.Item123: return CfeTypes.NotaDebitoEFacturaExp;
                case Cfe.CFEType.Item124: return CfeTypes.ERemitoExp;
                case Cfe.CFEType.Item221: return CfeTypes.EFacturaExpContingencia;
                case Cfe.CFEType.Item222: return CfeTypes.NotaCreditoEFacturaExpContingencia;
                case Cfe.CFEType.Item223: return CfeTypes.NotaDebitoEFacturaExpContingencia;
                case Cfe.CFEType.Item224: return CfeTypes.ERemitoExpContingencia;

                case Cfe.CFEType.Item131: return CfeTypes.ETicketCtaAjena;
                case Cfe.CFEType.Item132: return CfeTypes.NotaCreditoETicketCtaAjena;
                case Cfe.CFEType.Item133: return CfeTypes.NotaDebitoETicketCtaAjena;

                case Cfe.CFEType.Item141: return CfeTypes.EFacturaCtaAjena;
                case Cfe.CFEType.Item142: return CfeTypes.NotaCreditoEFacturaCtaAjena;
                case Cfe.CFEType.Item143: return CfeTypes.NotaDebitoEFacturaCtaAjena;

                case Cfe.CFEType.Item231: return CfeTypes.ETicketCtaAjenaContingencia;
                case Cfe.CFEType.Item232: return CfeTypes.NotaCreditoETicketCtaAjenaContingencia;
                case Cfe.CFEType.Item233: return CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
                
                case Cfe.CFEType.Item241: return CfeTypes.EFacturaCtaAjenaContingencia;
                case Cfe.CFEType.Item242: return CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia;
                case Cfe.CFEType.Item243: return CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia;

                case Cfe.CFEType.Item151: return CfeTypes.EBoletaEntrada;
                case Cfe.CFEType.Item152: return CfeTypes.NotaCreditoEBoletaEntrada;
                case Cfe.CFEType.Item153: return CfeTypes.NotaDebitoEBoletaEntrada;

                case Cfe.CFEType.Item251: return CfeTypes.EBoletaEntradaContingencia;
                case Cfe.CFEType.Item252: return CfeTypes.NotaCreditoEBoletaEntradaContingencia;
                case Cfe.CFEType.Item253: return CfeTypes.NotaDebitoEBoletaEntradaContingencia;

                // Any CFEType member not listed above throws ApplicationException, and the message
                // carries the member name.
                default: throw new ApplicationException(string.Format("Comprobante CFE {0} no soportado", type));
            }
        }

        /// <summary>
        /// Inverse of the CFEType overload: each member listed here maps back to the same code that
        /// the overload above maps from, so a round trip returns the original value.
        /// </summary>
        public static Cfe.CFEType ConvertXmlCfeTypes(CfeTypes type)
        {
            switch (type)
            {
                case CfeTypes.ETicket: return Cfe.CFEType.Item101;
                case CfeTypes.NotaCreditoETicket: return Cfe.CFEType.Item102;
                case CfeTypes.NotaDebitoETicket: return Cfe.CFEType.Item103;
                case CfeTypes.ETicketContingencia: return Cfe.CFEType.Item201;
                case CfeTypes.NotaCreditoETicketContingencia: return Cfe.CFEType.Item202;
                case CfeTypes.NotaDebitoETicketContingencia: return Cfe.CFEType.Item203;

                case CfeTypes.EFactura: return Cfe.CFEType.Item111;
                case CfeTypes.NotaCreditoEFactura: return Cfe.CFEType.Item112;
                case CfeTypes.NotaDebitoEFactura: return Cfe.CFEType.Item113;
                case CfeTypes.EFacturaContingencia: return Cfe.CFEType.Item211;
                case CfeTypes.NotaCreditoEFacturaContingencia: return Cfe.CFEType.Item212;
                case CfeTypes.NotaDebitoEFacturaContingencia: return Cfe.CFEType.Item213;
                case CfeTypes.ERemito: return Cfe.CFEType.Item181;
                case CfeTypes.EResguardo: return Cfe.CFEType.Item182;
                case CfeTypes.ERemitoContingencia: return Cfe.CFEType.Item281;
                case CfeTypes.EResguardoContingencia: return Cfe.CFEType.Item282;

                case CfeTypes.EFacturaExp: return Cfe.CFEType.Item121;
                case CfeTypes.NotaCreditoEFacturaExp: return Cfe.CFEType.Item122;
                case CfeTypes.NotaDebitoEFacturaExp: return Cfe.CFEType.Item123;
                case CfeTypes.ERemitoExp: return Cfe.CFEType.Item124;
                case CfeTypes.EFacturaExpContingencia: return Cfe.CFEType.Item221;
                case CfeTypes.NotaCreditoEFacturaExpContingencia: return Cfe.CFEType.Item222;
                case CfeTypes.NotaDebitoEFacturaExpContingencia: return Cfe.CFEType.Item223;
                case CfeTypes.ERemitoExpContingencia: return Cfe.CFEType.Item224;

                case CfeTypes.ETicketCtaAjena: return Cfe.CFEType.Item131;
                case CfeTypes.ETicketCtaAjenaContingencia: return Cfe.CFEType.Item231;
                case CfeTypes.NotaCreditoETicketCtaAjena: return Cfe.CFEType.Item132;
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia: return Cfe.CFEType.Item232;
                case CfeTypes.NotaDebitoETicketCtaAjena: return Cfe.CFEType.Item133;
                case CfeTypes.NotaDebitoETicketCtaAjenaContingencia: return Cfe.CFEType.Item233;

                case CfeTypes.EFacturaCtaAjena: return Cfe.CFEType.Item141;
                case CfeTypes.EFacturaCtaAjenaContingencia: return Cfe.CFEType.Item241;
                case CfeTypes.NotaCreditoEFacturaCtaAjena: return Cfe.CFEType.Item142;
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia: return Cfe.CFEType.Item242;
                case CfeTypes.NotaDebitoEFacturaCtaAjena: return Cfe.CFEType.Item143;
                case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia: return Cfe.CFEType.Item243;

                case CfeTypes.EBoletaEntrada: return Cfe.CFEType.Item151;
                case CfeTypes.NotaCreditoEBoletaEntrada: return Cfe.CFEType.Item152;
                case CfeTypes.NotaDebitoEBoletaEntrada: return Cfe.CFEType.Item153;

                case CfeTypes.EBoletaEntradaContingencia: return Cfe.CFEType.Item251;
                case CfeTypes.NotaCreditoEBoletaEntradaContingencia: return Cfe.CFEType.Item252;
                case CfeTypes.NotaDebitoEBoletaEntradaContingencia: return Cfe.CFEType.Item253;
            }

            // The switch has no default branch. Any CfeTypes value not matched, including a value
            // that belongs to no named member, falls through to this throw.
            throw new ApplicationException(string.Format("Comprobante CFE {0} no soportado", type));
        }

        /// <summary>
        /// Accepts only the ticket-family codes that the ticket type's enum defines: 101 to 103,
        /// 131 to 133, 201 to 203 and 231 to 233. For example, Item232 returns
        /// NotaCreditoETicketCtaAjenaContingencia.
        /// </summary>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_TckTipoCFE type)
        {
            switch(type)
            {
                case IdDoc_TckTipoCFE.Item101     : return CfeTypes.ETicket;
                case IdDoc_TckTipoCFE.Item102     : return CfeTypes.NotaCreditoETicket;
                case IdDoc_TckTipoCFE.Item103     : return CfeTypes.NotaDebitoETicket;
                case IdDoc_TckTipoCFE.Item201     : return CfeTypes.ETicketContingencia;
                case IdDoc_TckTipoCFE.Item202     : return CfeTypes.NotaCreditoETicketContingencia;
                case IdDoc_TckTipoCFE.Item203     : return CfeTypes.NotaDebitoETicketContingencia;

                case IdDoc_TckTipoCFE.Item131     : return CfeTypes.ETicketCtaAjena;
                case IdDoc_TckTipoCFE.Item132     : return CfeTypes.NotaCreditoETicketCtaAjena;
                case IdDoc_TckTipoCFE.Item133     : return CfeTypes.NotaDebitoETicketCtaAjena;
                case IdDoc_TckTipoCFE.Item231     : return CfeTypes.ETicketCtaAjenaContingencia;
                case IdDoc_TckTipoCFE.Item232     : return CfeTypes.NotaCreditoETicketCtaAjenaContingencia;
                case IdDoc_TckTipoCFE.Item233     : return CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
            }

            // Any IdDoc_TckTipoCFE member outside the twelve cases above throws
            // ApplicationException, and the message carries the member name.
            throw new ApplicationException(string.Format("Comprobante CFE {0} no soportado", type));
        }
        #endregion
    }
}
