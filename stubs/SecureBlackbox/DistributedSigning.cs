// Stand-in for SecureBlackbox's distributed signing (SBDC, SBXMLSig.TElXMLSigner in its async
// mode): the server prepares an XML signature, a remote party that holds the key signs the hash,
// and the server completes the signature. Not the vendor's code or wire format: the request and
// the response are small XML documents of this stand-in, and the signature is built with
// System.Security.Cryptography.Xml. Only the members the suite calls.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;
using SBDC;
using SBXMLCore;
using SBXMLSec;

namespace SBXMLTransform
{
    public class TElXMLEnvelopedSignatureTransform
    {
    }
}

namespace SBDCXMLEnc
{
    public static class __Global
    {
        public static TElDCEncoding DCXMLEncoding()
        {
            return TElDCEncoding.Xml;
        }
    }
}

namespace SBDCPKIConstants
{
    public static class __Global
    {
        /// <summary>
        /// Key of the signing certificate in a response.
        /// </summary>
        public static readonly byte[] SB_OID_DC_SIGNING_CERTIFICATE = System.Text.Encoding.ASCII.GetBytes("SigningCertificate");
    }
}

namespace SBDC
{
    public enum TElDCEncoding
    {
        Xml
    }

    public class TElDCMessageClass
    {
        internal TElDCMessageClass(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public TElDCMessageClass Instance { get { return this; } }
    }

    public abstract class TElDCBaseMessage
    {
    }

    /// <summary>
    /// The remote party's answer: its signing certificate and the signature value of the hash.
    /// </summary>
    public class TElDCOperationResponseMessage : TElDCBaseMessage
    {
        public static readonly TElDCMessageClass MetaClass = new TElDCMessageClass("OperationResponse");

        internal TElDCOperationResponseMessage(byte[] certificate, byte[] signature)
        {
            KeysRDN = new TElRelativeDistinguishedName(certificate);
            Signature = signature;
        }

        public TElRelativeDistinguishedName KeysRDN { get; private set; }

        internal byte[] Signature { get; private set; }
    }

    public class TElRelativeDistinguishedName
    {
        private readonly byte[] _certificate;

        internal TElRelativeDistinguishedName(byte[] certificate)
        {
            _certificate = certificate;
        }

        public byte[] GetFirstValueByOID(byte[] oid)
        {
            return _certificate;
        }
    }

    /// <summary>
    /// A pending signature: as a request it carries the SHA-256 hash of the canonical SignedInfo
    /// to be signed with RSA PKCS#1; loaded from a response it carries the certificate and the
    /// signature value.
    /// </summary>
    public class TElDCAsyncState : IDisposable
    {
        internal byte[] SignedInfo { get; set; }

        internal TElDCOperationResponseMessage Response { get; private set; }

        public void SaveToStream(Stream stream, TElDCEncoding encoding)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(SignedInfo);
            new XElement("DCRequest", new XElement("Hash", new XAttribute("Algorithm", "SHA256"), Convert.ToBase64String(hash)),
                new XElement("SignedInfo", Convert.ToBase64String(SignedInfo))).Save(stream);
        }

        public void LoadFromStream(Stream stream, TElDCEncoding encoding)
        {
            var root = XElement.Load(stream);
            var certificate = root.Element("SigningCertificate");
            var signature = root.Element("SignatureValue");
            if (certificate != null && signature != null)
                Response = new TElDCOperationResponseMessage(Convert.FromBase64String(certificate.Value), Convert.FromBase64String(signature.Value));
        }

        public TElDCBaseMessage FindMessageByType(TElDCMessageClass messageClass)
        {
            return messageClass == TElDCOperationResponseMessage.MetaClass ? Response : null;
        }

        public void Dispose()
        {
        }
    }
}

namespace SBXMLSig
{
    /// <summary>
    /// Builds an enveloped ds:Signature over its references. Asynchronous use: UpdateReferencesDigest,
    /// GenerateSignatureAsync, InitiateAsyncSign (the state to send to the key holder), then
    /// CompleteAsyncSign with the state loaded from the answer.
    /// </summary>
    public class TElXMLSigner : IDisposable
    {
        private XmlElement _signature;

        public TElXMLSigner()
        {
            References = new System.Collections.Generic.List<TElXMLReference>();
        }

        public int SignatureType { get; set; }
        public int CanonicalizationMethod { get; set; }
        public int SignatureMethodType { get; set; }
        public int SignatureCompliance { get; set; }

        /// <summary>
        /// 2 is RSA with SHA-256; any other value RSA with SHA-1.
        /// </summary>
        public int SignatureMethod { get; set; }

        public bool IncludeKey { get; set; }

        public TElXMLKeyInfoData KeyData { get; set; }

        public System.Collections.Generic.List<TElXMLReference> References { get; private set; }

        public void UpdateReferencesDigest()
        {
            foreach (var reference in References)
                reference.UpdateDigestValue();
        }

        public void GenerateSignatureAsync()
        {
        }

        public TElDCAsyncState InitiateAsyncSign(ref TElXMLDOMNode node)
        {
            var doc = node.Node.OwnerDocument ?? (XmlDocument)node.Node;
            const string ds = SignedXml.XmlDsigNamespaceUrl;
            _signature = doc.CreateElement("Signature", ds);
            var signedInfo = (XmlElement)_signature.AppendChild(doc.CreateElement("SignedInfo", ds));
            ((XmlElement)signedInfo.AppendChild(doc.CreateElement("CanonicalizationMethod", ds))).SetAttribute("Algorithm", SignedXml.XmlDsigCanonicalizationUrl);
            ((XmlElement)signedInfo.AppendChild(doc.CreateElement("SignatureMethod", ds))).SetAttribute("Algorithm", SignatureMethod == 2 ? SignedXml.XmlDsigRSASHA256Url : SignedXml.XmlDsigRSASHA1Url);
            foreach (var reference in References)
            {
                var r = (XmlElement)signedInfo.AppendChild(doc.CreateElement("Reference", ds));
                r.SetAttribute("URI", reference.URI ?? string.Empty);
                var transforms = (XmlElement)r.AppendChild(doc.CreateElement("Transforms", ds));
                ((XmlElement)transforms.AppendChild(doc.CreateElement("Transform", ds))).SetAttribute("Algorithm", SignedXml.XmlDsigEnvelopedSignatureTransformUrl);
                ((XmlElement)r.AppendChild(doc.CreateElement("DigestMethod", ds))).SetAttribute("Algorithm", reference.DigestAlgorithm);
                r.AppendChild(doc.CreateElement("DigestValue", ds)).InnerText = Convert.ToBase64String(reference.DigestValue);
            }
            node.Node.AppendChild(_signature);
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(TElXMLVerifier.SignedInfoNodes(signedInfo));
            using (var stream = (Stream)c14n.GetOutput(typeof(Stream)))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return new TElDCAsyncState { SignedInfo = buffer.ToArray() };
            }
        }

        /// <summary>
        /// Adds the remote signature value and, when KeyData holds a certificate, the KeyInfo.
        /// </summary>
        public void CompleteAsyncSign(TElXMLDOMDocument document, TElDCAsyncState state)
        {
            if (state.Response == null)
                throw new InvalidOperationException("The distributed signing answer carries no signature.");
            var doc = _signature.OwnerDocument;
            const string ds = SignedXml.XmlDsigNamespaceUrl;
            _signature.AppendChild(doc.CreateElement("SignatureValue", ds)).InnerText = Convert.ToBase64String(state.Response.Signature);
            var x509 = KeyData as TElXMLKeyInfoX509Data;
            if (x509 != null && x509.Certificate != null && x509.Certificate.Certificate != null)
            {
                var data = _signature.AppendChild(doc.CreateElement("KeyInfo", ds)).AppendChild(doc.CreateElement("X509Data", ds));
                data.AppendChild(doc.CreateElement("X509Certificate", ds)).InnerText = Convert.ToBase64String(x509.Certificate.Certificate.RawData);
            }
        }

        public void Dispose()
        {
        }
    }
}
