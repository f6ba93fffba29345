using System.Security.Cryptography.X509Certificates;
using Trx.Logging;

namespace Reports
{
    /// <summary>
    /// A company certificate read from a PKCS#12 (.pfx) file, or given already read, with its
    /// private key.
    /// </summary>
    internal class FileCertificateHolder : CertificateInfo
    {
        public FileCertificateHolder(string key, X509Certificate2 certificate, ILogger logger)
            : base(key, certificate)
        {
        }

        public FileCertificateHolder(string key, string path, string password, ILogger logger, bool asPkcs11)
            : base(key, new X509Certificate2(path, password, X509KeyStorageFlags.Exportable))
        {
            logger.Debug(string.Format("{0} Certificado leído de {1}.", key, path));
        }
    }
}
