/*
 * Builds a certificate credential by looking up a certificate in the Windows personal (My) store
 * from a configuration reference string. CreateFromStore splits the reference into a find type and
 * a find value. It searches the local-machine store first and the current-user store second, and
 * returns a credential only for a unique match. Credentials made this way report IsAvailable as
 * true.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Trx.Exceptions;
using Trx.Logging;

namespace Reports
{
    internal class StoreCertificateCredential : CertificateInfo
    {
        internal StoreCertificateCredential(string reference, X509Certificate2 certificate)
            : base(reference, certificate)
        {
        }

        /// <summary>
        /// Throws ConfigurationException when the reference has fewer than two parts, names no
        /// X509FindType, matches more than one certificate in a store, or matches none in either
        /// store.
        /// </summary>
        public static StoreCertificateCredential CreateFromStore(string reference, bool validOnly, ILogger logger)
        {
            logger.Debug(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", reference));
            // The first four characters are a prefix and are skipped, so a reference shorter than
            // four characters makes Substring throw. Parts beyond the second are ignored.
            string[] parts = reference.Substring(4).Split(CertificateManager.KeyValueSeparator);
            if (parts.Length < 2)
                throw new ConfigurationException("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c");

            X509FindType findType;
            // Parsing ignores case, so "findbythumbprint" after the prefix resolves to
            // X509FindType.FindByThumbprint.
            if (!Enum.TryParse(parts[0], true, out findType))
                throw new ConfigurationException(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", parts[0]));

            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            // validOnly is passed to Find, so with true only certificates the platform considers
            // valid are returned. The found collection stays usable after the store is closed.
            X509Certificate2Collection certificates = store.Certificates.Find(findType, parts[1], validOnly);
            store.Close();

            // Exactly one match wins. Two or more is an ambiguous configuration and throws rather
            // than falling back to the user store.
            if (certificates.Count == 1)
            {
                logger.Debug(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", reference));
                return new StoreCertificateCredential(reference, certificates[0]);
            }
            else if (certificates.Count > 1)
                throw new ConfigurationException(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", parts[0], parts[1]));

            // Reached only when the machine store had no match.
            store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            certificates = store.Certificates.Find(findType, parts[1], validOnly);
            store.Close();

            if (certificates.Count == 1)
            {
                logger.Debug(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", reference));
                return new StoreCertificateCredential(reference, certificates[0]);
            }
            else if (certificates.Count > 1)
                throw new ConfigurationException(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", parts[0], parts[1]));

            // No match in either store.
            throw new ConfigurationException(string.Format("ce_produccion/produccion_prd_wrapper_produccion/bugs_biblioteca_c", parts[0], parts[1]));
        }

        public override bool IsAvailable
        {
            get
            {
                return true;
            }
        }
    }
}
