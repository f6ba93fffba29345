using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using BelreVex.Cfe.Common.Xml;
using SBX509;
using Trx.Logging;

namespace Reports
{
    /// <summary>
    /// A certificate of a PKCS#11 device (token or smart card), or a store certificate taken as
    /// one for PKCS#7 work. Stand-in: the devices themselves are not reached here, so opening a
    /// device library or loading a certificate from a device fails with NotSupportedException;
    /// a holder built from a certificate works like a store certificate.
    /// </summary>
    internal class Pkcs11CertificateHolder : ICfeDocument
    {
        private readonly X509Certificate2 _certificate;
        private bool _closed;

        public Pkcs11CertificateHolder(X509Certificate2 certificate, bool fromDevice)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            _certificate = certificate;
            CertificateHandler = new TElX509Certificate();
            CertificateHandler.FromX509Certificate2(certificate);
        }

        public TElX509Certificate CertificateHandler { get; private set; }

        public static Pkcs11CertStorage LoadAndOpenLibrary(string library, int slot, string pin, ILogger logger)
        {
            throw new NotSupportedException(string.Format("Dispositivo PKCS#11 no disponible: {0}, slot {1}.", library, slot));
        }

        public static Pkcs11CertificateHolder CreateFromCryptoki(string key, string pin, ILogger logger, string serial)
        {
            throw new NotSupportedException(string.Format("Dispositivo PKCS#11 no disponible: {0}.", key));
        }

        public string Series
        {
            get { return _certificate.SerialNumber; }
        }

        public string Number
        {
            get { return _certificate.Subject; }
        }

        public string IssuerRut
        {
            get { return _certificate.Issuer; }
        }

        public string ReceiverRut
        {
            get { return _certificate.SerialNumber; }
        }

        public DateTime IssueDate
        {
            get { return _certificate.NotBefore; }
        }

        public DateTime SignatureDate
        {
            get { return _certificate.NotAfter; }
        }

        public bool IsSigned
        {
            get { return true; }
        }

        public string Status
        {
            get { return _certificate.Subject; }
        }

        public bool IsValid
        {
            get { return _closed; }
        }

        public byte[] GetContentBytes()
        {
            return _certificate.RawData;
        }

        public void SignDocument(XmlDocument document, bool signFlag, LogUnit logUnit)
        {
            XmlUtils.SignXml(document, _certificate, true, logUnit);
        }

        public void Dispose()
        {
            _closed = true;
        }
    }

    /// <summary>The certificates of an open PKCS#11 device (see Pkcs11CertificateHolder.LoadAndOpenLibrary).</summary>
    internal class Pkcs11CertStorage : IDisposable
    {
        public int Count
        {
            get { return 0; }
        }

        public TElX509Certificate GetCertificates(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public void Dispose()
        {
        }
    }
}
