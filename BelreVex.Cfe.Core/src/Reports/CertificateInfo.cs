using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using BelreVex.Cfe.Common.Xml;
using Trx.Logging;

namespace Reports
{
    /// <summary>
    /// A signing certificate of a company taken from a certificate store or file, with its private
    /// key: signs XML documents and the messages to the DGI. Status is the key the certificate was
    /// looked up by; a holder is reusable (IsSigned) until it is closed (IsValid).
    /// </summary>
    internal class CertificateInfo : ICfeDocument
    {
        private readonly string _keyIdentifier;
        private bool _closed;

        public CertificateInfo(string keyIdentifier, X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            _keyIdentifier = keyIdentifier;
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; private set; }

        public string Series
        {
            get { return Certificate.SerialNumber; }
        }

        public string Number
        {
            get { return Certificate.Subject; }
        }

        public string IssuerRut
        {
            get { return Certificate.Issuer; }
        }

        public string ReceiverRut
        {
            get { return Certificate.SerialNumber; }
        }

        public DateTime IssueDate
        {
            get { return Certificate.NotBefore; }
        }

        public DateTime SignatureDate
        {
            get { return Certificate.NotAfter; }
        }

        public bool IsSigned
        {
            get { return true; }
        }

        public string Status
        {
            get { return _keyIdentifier; }
        }

        public bool IsValid
        {
            get { return _closed; }
        }

        public virtual bool IsAvailable
        {
            get { return true; }
        }

        public byte[] GetContentBytes()
        {
            return Certificate.RawData;
        }

        /// <summary>
        /// Signs the whole document (enveloped signature) with the certificate's key; the
        /// certificate itself goes in the key info.
        /// </summary>
        public void SignDocument(XmlDocument document, bool signFlag, LogUnit logUnit)
        {
            XmlUtils.SignXml(document, Certificate, true, logUnit);
        }

        public void Dispose()
        {
            _closed = true;
        }
    }
}
