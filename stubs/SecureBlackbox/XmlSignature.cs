// Stand-in for the SecureBlackbox XML signature classes (SBXMLSig, SBXMLSec, SBX509, SBUtils) that
// the suite calls. Not the vendor's code: verification is handed on to
// System.Security.Cryptography.Xml.SignedXml, with only the members the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using SBX509;
using SBXMLCore;
using SBXMLSec;

namespace SBUtils
{
    /// <summary>
    /// Checks XML signatures with System.Security.Cryptography.Xml. TElXMLVerifier.Load must come
    /// first: it parses the ds:Signature element with SignedXml and wraps each SignedInfo Reference
    /// in a TElXMLReference. ValidateSignature takes an RSA key from the certificate in KeyData, or
    /// else from the first X509 certificate or RSAKeyValue in KeyInfo. It canonicalizes a copy of
    /// SignedInfo that carries the namespace declarations in scope, then checks SignatureValue with
    /// PKCS#1 padding and the hash named by SignatureMethod. ValidateReferences passes only when
    /// both that check and SignedXml.CheckSignature pass. UpdateDigestValue digests the node set in
    /// URINode after C14N, first dropping Signature elements when an enveloped-signature transform
    /// applies.
    /// </summary>
    public static class Unit
    {
        /// <summary>
        /// The vendor library is not used, so there is no licence of it to set.
        /// </summary>
        public static void SetLicenseKey(string key)
        {
        }
    }

    public static class __Global
    {
        /// <summary>
        /// The vendor library is not used, so there is no licence of it to set.
        /// </summary>
        public static void SetLicenseKey(string key)
        {
        }

        public static bool CompareMem(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }
    }
}

namespace SBX509
{
    public class TElX509Certificate
    {
        public X509Certificate2 Certificate { get; private set; }

        public DateTime ValidFrom { get { return Certificate.NotBefore; } }

        public DateTime ValidTo { get { return Certificate.NotAfter; } }

        /// <summary>
        /// Writes the certificate in DER form.
        /// </summary>
        public void SaveToStream(Stream stream)
        {
            var der = Certificate.RawData;
            stream.Write(der, 0, der.Length);
        }

        public void FromX509Certificate2(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        /// <summary>
        /// Loads a DER or PKCS#12 certificate; 0 when it loaded, 1 when the bytes are not one.
        /// </summary>
        public int LoadFromBufferAuto(byte[] buffer, int start, int count, string password)
        {
            try
            {
                var bytes = new byte[count];
                Array.Copy(buffer, start, bytes, 0, count);
                Certificate = string.IsNullOrEmpty(password) ? new X509Certificate2(bytes) : new X509Certificate2(bytes, password);
                return 0;
            }
            catch (CryptographicException)
            {
                return 1;
            }
        }
    }
}

namespace SBXMLSec
{
    public abstract class TElXMLKeyInfoData
    {
    }

    /// <summary>
    /// Key material given by the caller: the certificate whose public key checks the signature.
    /// </summary>
    public class TElXMLKeyInfoX509Data : TElXMLKeyInfoData, IDisposable
    {
        public TElXMLKeyInfoX509Data(bool ownCertificate)
        {
        }

        public TElX509Certificate Certificate { get; set; }

        public bool IncludeKeyValue { get; set; }

        public short IncludeDataParams { get; set; }

        public void Dispose()
        {
        }
    }
}

namespace SBXMLSig
{
    public class TElXMLTransformChain
    {
        private readonly List<object> _transforms = new List<object>();

        public int Add(object transform)
        {
            _transforms.Add(transform);
            return _transforms.Count - 1;
        }

        internal bool Has<T>()
        {
            return _transforms.Exists(x => x is T);
        }
    }

    /// <summary>
    /// One ds:Reference of a loaded signature. URINode can point the reference at other content
    /// (a detached document); UpdateDigestValue then recomputes DigestValue over that content.
    /// </summary>
    public class TElXMLReference
    {
        private readonly XmlElement _reference;

        public TElXMLReference()
        {
            TransformChain = new TElXMLTransformChain();
        }

        /// <summary>
        /// Digest of a reference built in code: 0 SHA-1, 1 SHA-256.
        /// </summary>
        public int DigestMethod { get; set; }

        public string URI { get; set; }

        public TElXMLTransformChain TransformChain { get; private set; }

        internal string DigestAlgorithm
        {
            get { return DigestMethod == 1 ? SignedXml.XmlDsigSHA256Url : SignedXml.XmlDsigSHA1Url; }
        }

        internal TElXMLReference(XmlElement reference)
        {
            _reference = reference;
            var digest = Child(reference, "DigestValue");
            DigestValue = digest == null ? null : Convert.FromBase64String(digest.InnerText.Trim());
        }

        public byte[] DigestValue { get; set; }

        public TElXMLDOMNode URINode { get; set; }

        public TElX509Certificate X509Certificate { get; set; }

        public void UpdateDigestValue()
        {
            if (URINode == null)
                throw new InvalidOperationException("Reference has no content to digest.");
            var content = new XmlDocument { PreserveWhitespace = true };
            content.AppendChild(content.ImportNode(URINode.Node, true));
            bool enveloped = TransformChain != null && TransformChain.Has<SBXMLTransform.TElXMLEnvelopedSignatureTransform>();
            var transforms = _reference == null ? null : Child(_reference, "Transforms");
            if (transforms != null)
                foreach (XmlElement t in transforms.GetElementsByTagName("Transform", SignedXml.XmlDsigNamespaceUrl))
                    enveloped |= t.GetAttribute("Algorithm") == SignedXml.XmlDsigEnvelopedSignatureTransformUrl;
            if (enveloped)
                foreach (XmlNode s in new List<XmlNode>(Nodes(content.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl))))
                    s.ParentNode.RemoveChild(s);
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(content);
            var method = _reference == null ? null : Child(_reference, "DigestMethod");
            using (var hash = Hash(method == null ? DigestAlgorithm : method.GetAttribute("Algorithm")))
            using (var stream = (Stream)c14n.GetOutput(typeof(Stream)))
                DigestValue = hash.ComputeHash(stream);
        }

        private static IEnumerable<XmlNode> Nodes(XmlNodeList list)
        {
            foreach (XmlNode n in list)
                yield return n;
        }

        internal static HashAlgorithm Hash(string algorithm)
        {
            switch (algorithm)
            {
                case SignedXml.XmlDsigSHA256Url: return SHA256.Create();
                case SignedXml.XmlDsigSHA384Url: return SHA384.Create();
                case SignedXml.XmlDsigSHA512Url: return SHA512.Create();
                default: return SHA1.Create();
            }
        }

        internal static XmlElement Child(XmlElement parent, string localName)
        {
            foreach (XmlNode n in parent.ChildNodes)
                if (n is XmlElement && n.LocalName == localName && n.NamespaceURI == SignedXml.XmlDsigNamespaceUrl)
                    return (XmlElement)n;
            return null;
        }
    }

    /// <summary>
    /// Checks a ds:Signature element in its document. ValidateSignature checks the signature over
    /// SignedInfo with the key in the signature's KeyInfo, or with KeyData once set; when KeyInfo
    /// carries no usable key, KeyDataNeeded becomes true. ValidateReferences then checks the
    /// digests of the signed content.
    /// </summary>
    public class TElXMLVerifier : IDisposable
    {
        private XmlElement _signature;
        private SignedXml _signedXml;

        public bool KeyDataNeeded { get; private set; }

        public TElXMLKeyInfoData KeyData { get; set; }

        public List<TElXMLReference> References { get; private set; }

        public void Load(TElXMLDOMElement signatureElement)
        {
            _signature = signatureElement.Element;
            _signedXml = new SignedXml(_signature.OwnerDocument);
            _signedXml.LoadXml(_signature);
            References = new List<TElXMLReference>();
            var signedInfo = TElXMLReference.Child(_signature, "SignedInfo");
            if (signedInfo != null)
                foreach (XmlNode n in signedInfo.ChildNodes)
                    if (n is XmlElement && n.LocalName == "Reference")
                        References.Add(new TElXMLReference((XmlElement)n));
        }

        private AsymmetricAlgorithm Key()
        {
            var x509 = KeyData as TElXMLKeyInfoX509Data;
            if (x509 != null && x509.Certificate != null && x509.Certificate.Certificate != null)
                return x509.Certificate.Certificate.GetRSAPublicKey();
            foreach (KeyInfoClause clause in _signedXml.KeyInfo)
            {
                var data = clause as KeyInfoX509Data;
                if (data != null && data.Certificates != null && data.Certificates.Count > 0)
                    return ((X509Certificate)data.Certificates[0]) is X509Certificate2 c2 ? c2.GetRSAPublicKey() : new X509Certificate2((X509Certificate)data.Certificates[0]).GetRSAPublicKey();
                var rsa = clause as RSAKeyValue;
                if (rsa != null)
                    return rsa.Key;
            }
            return null;
        }

        public bool ValidateSignature()
        {
            var key = Key() as RSA;
            KeyDataNeeded = key == null;
            if (key == null)
                return false;
            var signedInfo = TElXMLReference.Child(_signature, "SignedInfo");
            var method = TElXMLReference.Child(signedInfo, "SignatureMethod").GetAttribute("Algorithm");
            var canonicalization = TElXMLReference.Child(signedInfo, "CanonicalizationMethod").GetAttribute("Algorithm");
            Transform c14n = canonicalization == SignedXml.XmlDsigExcC14NTransformUrl || canonicalization == SignedXml.XmlDsigExcC14NWithCommentsTransformUrl
                ? (Transform)new XmlDsigExcC14NTransform(canonicalization == SignedXml.XmlDsigExcC14NWithCommentsTransformUrl)
                : new XmlDsigC14NTransform(canonicalization == SignedXml.XmlDsigC14NWithCommentsTransformUrl);
            c14n.LoadInput(SignedInfoNodes(signedInfo));
            byte[] data;
            using (var stream = (Stream)c14n.GetOutput(typeof(Stream)))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            byte[] signatureValue = Convert.FromBase64String(TElXMLReference.Child(_signature, "SignatureValue").InnerText.Trim());
            HashAlgorithmName hash = method == SignedXml.XmlDsigRSASHA256Url ? HashAlgorithmName.SHA256
                : method == SignedXml.XmlDsigRSASHA384Url ? HashAlgorithmName.SHA384
                : method == SignedXml.XmlDsigRSASHA512Url ? HashAlgorithmName.SHA512
                : HashAlgorithmName.SHA1;
            return key.VerifyData(data, signatureValue, hash, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// SignedInfo with the namespace declarations in scope, as inclusive canonicalization
        /// needs them.
        /// </summary>
        internal static XmlNodeList SignedInfoNodes(XmlElement signedInfo)
        {
            var copy = new XmlDocument { PreserveWhitespace = true };
            var element = (XmlElement)copy.ImportNode(signedInfo, true);
            for (XmlNode p = signedInfo.ParentNode; p is XmlElement; p = p.ParentNode)
                foreach (XmlAttribute a in ((XmlElement)p).Attributes)
                    if ((a.Prefix == "xmlns" || a.Name == "xmlns") && !element.HasAttribute(a.Name))
                        element.SetAttribute(a.Name, a.Value);
            copy.AppendChild(element);
            return copy.SelectNodes("(//. | //@* | //namespace::*)");
        }

        /// <summary>
        /// The digests of every reference, checked by SignedXml against the document as loaded.
        /// </summary>
        public bool ValidateReferences()
        {
            var key = Key();
            if (key == null)
                return false;
            return ValidateSignature() && _signedXml.CheckSignature(key);
        }

        public void Dispose()
        {
        }
    }
}
