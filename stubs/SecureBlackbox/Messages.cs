// Stand-in for the SecureBlackbox PKCS#7 classes the suite calls (SBMessages.TElMessageDecryptor and TElMessageEncryptor,
// SBCustomCertStorage.TElMemoryCertStorage). Not the vendor's code: decryption is handed on to
// System.Security.Cryptography.Pkcs.EnvelopedCms.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using SBCustomCertStorage;
using SBX509;

namespace SBCustomCertStorage
{
    /// <summary>
    /// Certificates (with their private keys) a decryptor may use.
    /// </summary>
    public class TElMemoryCertStorage
    {
        internal readonly List<X509Certificate2> Certificates = new List<X509Certificate2>();

        public int Add(TElX509Certificate certificate, bool copyPrivateKey)
        {
            Certificates.Add(certificate.Certificate);
            return Certificates.Count - 1;
        }
    }
}

namespace SBMessages
{
    /// <summary>
    /// Encrypts a message as PKCS#7 enveloped data for the certificates of CertStorage (handed on
    /// to EnvelopedCms; Algorithm is kept, the content cipher is EnvelopedCms's default).
    /// </summary>
    public class TElMessageEncryptor
    {
        public TElMessageEncryptor(object owner)
        {
        }

        public TElMemoryCertStorage CertStorage { get; set; }

        public int Algorithm { get; set; }

        /// <summary>Same sizing protocol as TElMessageDecryptor.Decrypt: 1 and the size when output is too small, 0 when done.</summary>
        public int Encrypt(byte[] data, ref byte[] output, ref int outputSize)
        {
            var cms = new EnvelopedCms(new ContentInfo(data));
            var recipients = new CmsRecipientCollection();
            foreach (X509Certificate2 certificate in CertStorage.Certificates)
                recipients.Add(new CmsRecipient(certificate));
            cms.Encrypt(recipients);
            byte[] encoded = cms.Encode();
            if (output == null || output.Length < encoded.Length)
            {
                outputSize = encoded.Length;
                return 1;
            }
            encoded.CopyTo(output, 0);
            outputSize = encoded.Length;
            return 0;
        }
    }

    public class TElMessageDecryptor
    {
        public TElMessageDecryptor(object owner)
        {
        }

        public TElMemoryCertStorage CertStorage { get; set; }

        /// <summary>
        /// Decrypts a PKCS#7 enveloped message with the certificates of CertStorage. When output
        /// is too small, outputSize gets the size needed and the result is 1; 0 means decrypted.
        /// </summary>
        public int Decrypt(byte[] data, ref byte[] output, ref int outputSize)
        {
            var cms = new EnvelopedCms();
            cms.Decode(data);
            var extra = new X509Certificate2Collection();
            if (CertStorage != null)
                extra.AddRange(CertStorage.Certificates.ToArray());
            cms.Decrypt(extra);
            byte[] content = cms.ContentInfo.Content;
            if (output == null || output.Length < content.Length)
            {
                outputSize = content.Length;
                return 1;
            }
            content.CopyTo(output, 0);
            outputSize = content.Length;
            return 0;
        }
    }
}
