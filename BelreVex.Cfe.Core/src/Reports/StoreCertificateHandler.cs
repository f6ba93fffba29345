/*
 * Finds exactly one certificate in the LocalMachine "My" store, as described by a configuration
 * string, and attaches an RSA private key taken from a named crypto service provider and key
 * container. The first four characters of the string are skipped. The rest is split by
 * PipeSeparator into three parts: a find-type/value pair, a provider name, and an optional key
 * container name. The result wraps the certificate with the whole string as its key identifier.
 * Every format or lookup failure becomes a ConfigurationException.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Reports
{
  internal class StoreCertificateHandler : CertificateInfo
  {

    private readonly string mKeyContainer;
    private readonly string mProviderName;

    public StoreCertificateHandler(string aKeyIdentifier, X509Certificate2 certificate, string aKeyContainer, string aProviderName) :
        base(aKeyIdentifier, certificate)
    {
      mKeyContainer = aKeyContainer;
      mProviderName = aProviderName;
    }

    public string KeyContainer
    {
      get
      {
        return mKeyContainer;
      }
    }

    public string ProviderName
    {
      get
      {
        return mProviderName;
      }
    }
    public static StoreCertificateHandler LoadFromConfig(
        string subject_dn,
        string pwd,
        bool validOnly,
        Trx.Logging.ILogger logger)
    {

      logger.Debug(string.Format("UcfeTimbrado_DcRequestCertificateNotificationHandler.ParseSubjectDN(subject_dn={0},...) invoked.", subject_dn));

      // Substring(4) is not length-checked, so a string shorter than four characters throws
      // ArgumentOutOfRangeException before the format checks run.
      string[] dnParts_L = subject_dn.Substring(4).Split(CertificateManager.PipeSeparator);
      if (dnParts_L.Length < 2)
        throw new Trx.Exceptions.ConfigurationException("Alguno de los parametros del certificado no tiene el formato adecuado.");
      // The first part splits on KeyValueSeparator into a find type and a search value. The find
      // type must name an X509FindType member, matched case-insensitively, for example
      // "FindBySubjectName".
      string[] keyid_parts = dnParts_L[0].Split(CertificateManager.KeyValueSeparator);
      if (keyid_parts.Length < 2)
        throw new Trx.Exceptions.ConfigurationException("Error, nombre comun desconocido (Header.KeyIdentifier).");
      System.Security.Cryptography.X509Certificates.X509FindType x509find_type;
      if (!Enum.TryParse<System.Security.Cryptography.X509Certificates.X509FindType>(keyid_parts[0], true, out x509find_type))
        throw new Trx.Exceptions.ConfigurationException(string.Format("Error, X509FindType desconocido: {0}.", keyid_parts[0]));

      System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(
          System.Security.Cryptography.X509Certificates.StoreName.My,
          System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
      store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
      // When validOnly is true, Find returns only certificates that pass validation. The store is
      // closed right after the search, and the collection that was already returned is still used.
      System.Security.Cryptography.X509Certificates.X509Certificate2Collection collection = store.Certificates.Find(x509find_type, keyid_parts[1], validOnly);
      store.Close();

      // Only a single match is accepted. No matches and several matches each raise their own error
      // message.
      if (collection.Count == 1)
      {
        // The certificate is rebuilt from its raw bytes, so it carries no private key until one is
        // assigned below.
        X509Certificate2 wincert_L = new X509Certificate2(collection[0].RawData);

        System.Security.SecureString secure_pwd_L = null;

        // A null password leaves the SecureString null; otherwise every character is copied into
        // it.
        if (pwd != null)
        {
          secure_pwd_L = new System.Security.SecureString();
          foreach (var c in pwd)
            secure_pwd_L.AppendChar(c);
        }
        var sec_L = new System.Security.AccessControl.CryptoKeySecurity();

        // Czsp: CryptoServiceProvider name
        var ucfeCryptOffice_CryptoProviderName_L = dnParts_L[1];

        // Kc: Key container name
        var ucfeCryptOffice_CryptoKeyContainerName_L = dnParts_L.Length < 3 ? null : dnParts_L[2];

        var cspParameters_L = new System.Security.Cryptography.CspParameters(1, ucfeCryptOffice_CryptoProviderName_L, ucfeCryptOffice_CryptoKeyContainerName_L, sec_L, secure_pwd_L);
        // NoPrompt makes the provider fail instead of showing a user interface when it needs
        // input.
        cspParameters_L.Flags = System.Security.Cryptography.CspProviderFlags.NoPrompt;
        var rsaCoService = new System.Security.Cryptography.RSACryptoServiceProvider(cspParameters_L);

        wincert_L.PrivateKey = rsaCoService;

        logger.Debug(string.Format("UcfeTimbrado_DcRequestCertificateNotificationHandler.ParseSubjectDN(subject_dn={0},...) retorna.", subject_dn));

        // The constructor takes the key container before the provider name, which is the reverse
        // of the order in the string.
        return new StoreCertificateHandler(subject_dn, wincert_L,
                                                ucfeCryptOffice_CryptoKeyContainerName_L, ucfeCryptOffice_CryptoProviderName_L);
      }
      else if (collection.Count > 1)
        throw new Trx.Exceptions.ConfigurationException(string.Format("Error, se encuentra más de un certificado con {0} = '{1}'.", keyid_parts[0], keyid_parts[1]));
      else
        throw new Trx.Exceptions.ConfigurationException(string.Format("Error, no se encuentra ningún certificado con {0} = '{1}'.", keyid_parts[0], keyid_parts[1]));
    }
  }
}
