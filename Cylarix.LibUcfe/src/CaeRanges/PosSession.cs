/*
 * Holds per-POS session state as plain settable properties: configuration, certificate passwords,
 * a cached certificate with its URI, a session-message flag, a logger and the POS id; it has no
 * logic of its own.
 */
using System.Security;
using Trx.Logging;
using Cylarix.LibUcfe.Entities;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.ServiceModel;
using System.Transactions;
using log4net;
using System.Collections.Concurrent;
using System.ServiceModel.Channels;

namespace CaeRanges
{
    class PosSession
    {
        public Cylarix.LibUcfe.Entities.ConfiguracionPosCfe PosConfiguration { get; set; }

        public SecureString CertificatePassword { get; set; } = null;

        public SecureString AlternativeCertificatePassword { get; set; } = null;

        public string CachedCertificateUri { get; set; } = null;

        /// <summary>
        /// Nothing here ties this to CachedCertificateUri, so whoever replaces one must update the
        /// other.
        /// </summary>
        public X509Certificate2 CachedCertificate { get; set; } = null;

        public bool MensajeSesionEnviado { get; set; } = false;
		
		public ILogger Logger { get; set; }
		
		public int PosId { get; set; }
    }
}
