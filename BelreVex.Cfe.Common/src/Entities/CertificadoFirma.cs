/*
 * Represents a signing certificate identified by the pair of Emisor and serial number, with a
 * description and the certificate text. Equality and hashing use only that pair. Lookup, the
 * existence check and insertion are handed to EntityBase.EntityServices.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;

    [Serializable]
    public class CertificadoFirma : EntityBase
    {
        public CertificadoFirma()
        {
        }

        public CertificadoFirma(string emisor, string serialNumber)
        {
            this.Emisor = emisor;
            this.SerialNumber = serialNumber;
        }

        public string Emisor { get; set; }

        public string SerialNumber { get; set; }

        public string Description { get; set; }

        public string Certificado { get; set; }

        public bool Equals(CertificadoFirma other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Both strings must match under ordinal string equality, and Description and
            // Certificado are ignored.
            return other.Emisor == this.Emisor && other.SerialNumber == this.SerialNumber;
        }

        public override int GetHashCode()
        {
            // Adds the two string hashes, so the hash follows the same pair that Equals compares.
            return this.Emisor.GetHashCode() + this.SerialNumber.GetHashCode();
        }

        public static CertificadoFirma Get(string emisor, string serialNumber)
        {
            return EntityBase.EntityServices.GetCertificadoFirma(emisor, serialNumber);
        }

        public static bool CertificadoFirmaExists(string emisor, string serialNumber)
        {
            return EntityBase.EntityServices.CertificadoFirmaExists(emisor, serialNumber);
        }

        /// <summary>
        /// Passes this instance to the service and returns the service's boolean result unchanged.
        /// </summary>
        public bool InsertIfNotExists()
        { 
            return EntityBase.EntityServices.InsertCertificadoFirmaIfNotExists(this);
        }
    }
}
