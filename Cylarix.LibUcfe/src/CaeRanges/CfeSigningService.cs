/*
 * Builds a signed CFE XML document and the data for its QR link. GenerateSignedCfe drives the
 * flow: SetSignatureTimestamp and SetCaeData write the signing time, series, number and CAE block
 * into whichever of seven item types the CFE holds, the object is serialized to BOM-free UTF-8 and
 * loaded into an XmlDocument, GetSigningCertificate picks a certificate and caches it on the
 * PosSession, and SignXml appends an enveloped RSA-SHA256 signature. TryGetDocumentInfo and the
 * GetCfeTypeCode tables then supply the QR query fields. The PosSession carries the state shared
 * between calls: its configuration chooses the certificate source and password, and its cached
 * certificate and URI persist across calls. Every field must be written before serialization and
 * the signature is taken last, so the order of steps in GenerateSignedCfe matters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.LibUcfe.Entities;
namespace CaeRanges
{
    /// <summary>
    /// Holds no per-call state of its own; the certificate cache lives on the PosSession passed in,
    /// so each session keeps its own cached certificate and URI.
    /// </summary>
    internal static class CfeSigningService
    {
        private const string DefaultQrUrl =
            "https://www.efactura.dgi.gub.uy/consultaQR/cfe";

        /// <summary>
        /// Splits the findType=value text of the SCS: and SCS-KEY: forms. The split has no count,
        /// so in 'FindBySubjectName=a=b' the value read is 'a' and everything after the second '='
        /// is dropped.
        /// </summary>
        private static readonly char[] ValueSeparator = { '=' };
        /// <summary>
        /// Splits the SCS-KEY: form into the find spec, the provider name and an optional container
        /// name; any part after the third is ignored.
        /// </summary>
        private static readonly char[] PartSeparator = { '|' };

        /// <summary>
        /// XmlSerializer reports malformed input as InvalidOperationException, which is rewrapped
        /// with the original kept as the inner exception.
        /// </summary>
        public static CFE DeserializeCfe(string xml,
                                         XmlSerializer serializer)
        {
            CFE cfe;
            try
            {
                // The cast assumes the serializer was built for CFE; a serializer for another root
                // type makes the cast throw InvalidCastException, which the catch below does not
                // handle.
                cfe =
                    (CFE) serializer.Deserialize(new StringReader(xml));
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is rewrapped. A null xml makes the StringReader
                // constructor throw ArgumentNullException, which passes straight to the caller.
                throw new ApplicationException("Invalid XML received", ex);
            }
            return cfe;
        }

        /// <summary>
        /// The time is truncated to whole seconds, so 14:03:27.845 becomes 14:03:27, and the same
        /// value goes into the document and the QR link. The Kind of DateTime.Now is kept.
        /// </summary>
        private static DateTime SetSignatureTimestamp(CFE cfe)
        {
            // The clock is read once, so the value written into the item and the value returned to
            // the caller are the same instant.
            DateTime timestamp = DateTime.Now;
            timestamp = new DateTime(timestamp.Year,
                                     timestamp.Month,
                                     timestamp.Day,
                                     timestamp.Hour,
                                     timestamp.Minute,
                                     timestamp.Second,
                                     timestamp.Kind);
            // The item types are tried in a fixed order and the first match receives the
            // timestamp. Each type has its own TmstFirma property, so every type needs its own
            // cast and branch; a new item type must be added here, in SetCaeData and in
            // TryGetDocumentInfo.
            CFEDefTypeEFact eFact = cfe.Item as CFEDefTypeEFact;
            if(eFact != null)
            {
                // fact is another reference to the same object held by cfe.Item, so the assignment
                // below changes the CFE in place rather than a copy.
                CFEDefTypeEFact fact = eFact;
                fact.TmstFirma = timestamp;
            }
            else
            {
                CFEDefTypeERem eRem = cfe.Item as CFEDefTypeERem;
                if(eRem != null)
                {
                    CFEDefTypeERem rem = eRem;
                    rem.TmstFirma = timestamp;
                }
                else
                {
                    CFEDefTypeEResg eResg = cfe.Item as CFEDefTypeEResg;
                    if(eResg != null)
                    {
                        CFEDefTypeEResg resg = eResg;
                        resg.TmstFirma = timestamp;
                    }
                    else
                    {
                        CFEDefTypeETck eTck = cfe.Item as CFEDefTypeETck;
                        if(eTck != null)
                        {
                            CFEDefTypeETck tck = eTck;
                            tck.TmstFirma = timestamp;
                        }
                        else
                        {
                            CFEDefTypeEFact_Exp eFactExp = cfe.Item as CFEDefTypeEFact_Exp;
                            if(eFactExp != null)
                            {
                                CFEDefTypeEFact_Exp factExp = eFactExp;
                                factExp.TmstFirma = timestamp;
                            }
                            else
                            {
                                CFEDefTypeERem_Exp eRemExp = cfe.Item as CFEDefTypeERem_Exp;
                                if(eRemExp != null)
                                {
                                    CFEDefTypeERem_Exp remExp = eRemExp;
                                    remExp.TmstFirma = timestamp;
                                }
                                else
                                {
                                    CFEDefTypeEBoleta eBoleta = cfe.Item as CFEDefTypeEBoleta;
                                    if(eBoleta != null)
                                    {
                                        CFEDefTypeEBoleta boleta = eBoleta;
                                        // Last of the seven supported types. Any other item,
                                        // including a null Item, reaches the throw, and by then
                                        // nothing in the CFE has been changed.
                                        boleta.TmstFirma = timestamp;
                                    }
                                    else throw new ApplicationException("Tipo de comprobante no soportado");
                                }
                            }
                        }
                    }
                }
            }
            // GenerateSignedCfe uses this returned value for the FchEmis field of the QR link and
            // for the QrCertificate, so the link shows the same second that went into the XML.
            return timestamp;
        }

        /// <summary>
        /// Accepts only the 8-character yyyyMMdd form. An empty value, the wrong length,
        /// non-digits, or an impossible date such as month 13 gives null, which means "no
        /// alternative date".
        /// </summary>
        private static DateTime? ParseDate(string value)
        {
            // The three parts are parsed only after the length check, so Substring never runs past
            // the end. A sign inside a part can pass TryParse, for example '-1' as a month, but
            // the constructor below then rejects any month or day below 1.
            int year; int month; int day;
            if(!string.IsNullOrEmpty(value)
                && value.Length == 8
                && int.TryParse(value.Substring(0, 4), out year)
                && int.TryParse(value.Substring(4, 2), out month)
                && int.TryParse(value.Substring(6, 2), out day))
            {
                // TryParse on each part does not reject values like month 00 or day 31 in a 30-day
                // month. The DateTime constructor throws for those, and the throw is turned into
                // null here.
                try
                {
                    // The result is midnight at the start of that day with Kind Unspecified. The
                    // callers compare it with DateTime.Now, and that comparison ignores Kind, so a
                    // configured day takes effect from its first moment after midnight onward.
                    return new DateTime(year, month, day);
                }
                catch
                {
                    return null;
                }
            }
            // A null or blank configuration value also lands here, so an absent alternative date
            // simply keeps the primary certificate in use.
            return null;
        }

        /// <summary>
        /// Chooses between the alternative and the primary certificate location. The result is both
        /// the cache key checked in GetSigningCertificate and the text whose prefix decides how the
        /// certificate is loaded.
        /// </summary>
        private static string GetCertificateUri(DateTime now,
                                                PosSession session)
        {
            string uri = null;

            // With no PosConfiguration, uri stays null and the throw below fires, whatever else
            // the session holds.
            if(session.PosConfiguration != null)
            {
                // The alternative certificate applies only once its date, in yyyyMMdd form, is
                // strictly earlier than now and its URI is set. Otherwise the primary URI is used.
                if(ParseDate(session.PosConfiguration.FechaCertificadoAlternativo) is DateTime alternativeDate
                    && alternativeDate < now
                    && !string.IsNullOrEmpty(session.PosConfiguration.UriCertificadoAlternativo))
                {
                    uri =
                        session.PosConfiguration.UriCertificadoAlternativo;
                }
                else if(!string.IsNullOrEmpty(session.PosConfiguration.UriCertificado))
                {
                    // Reached also when the alternative date has passed but the alternative URI is
                    // empty, so the primary URI acts as the fallback in that case.
                    uri = session.PosConfiguration.UriCertificado;
                }
            }

            // Null and empty are treated alike, so callers never receive an empty URI and can
            // index into it after the length checks they make.
            if(string.IsNullOrEmpty(uri)) throw new ApplicationException("URI de certificado no encontrada");

            return uri;
        }

        /// <summary>
        /// Passwords are read from the session itself, while the switch date comes from the
        /// session's configuration, so both must be set for an alternative password to be chosen.
        /// </summary>
        private static SecureString GetCertificatePassword(DateTime now,
                                                           PosSession session)
        {
            SecureString password = null;

            // A session without PosConfiguration always throws here, even when both passwords are
            // set on the session.
            if(session.PosConfiguration != null)
            {
                // This uses the same date rule as GetCertificateUri, so the password chosen
                // matches the certificate chosen. The two checks must be kept in step.
                if(ParseDate(session.PosConfiguration.FechaCertificadoAlternativo) is DateTime alternativeDate
                    && alternativeDate < now
                    && session.AlternativeCertificatePassword != null)
                {
                    password = session.AlternativeCertificatePassword;
                }
                else if(session.CertificatePassword != null)
                {
                    // When the alternative date has passed but no alternative password is set, the
                    // primary password is used.
                    password = session.CertificatePassword;
                }
            }

            // Only a missing password is an error; an empty SecureString is not checked and is
            // returned as it is.
            if(password == null) throw new ApplicationException("Contraseña de certificado no encontrada");

            return password;
        }

        /// <summary>
        /// Records the URI with the certificate, so a later configuration switch to another URI
        /// misses the cache.
        /// </summary>
        private static X509Certificate2 CacheCertificate(PosSession session,
                                                         X509Certificate2 certificate,
                                                         string uri)
        {
            // The URI and the certificate are written together, so the URI comparison in
            // GetSigningCertificate refers to the certificate actually held.
            session.CachedCertificateUri = uri;
            session.CachedCertificate = certificate;

            // Returning the certificate lets each loading branch cache and return in one
            // statement.
            return certificate;
        }

        /// <summary>
        /// Loads the signing certificate from the source named by the URI prefix and caches it on
        /// the session. validOnly is used only by the store forms (SCS:, SCS-DGI and SCS-KEY:); the
        /// Base64 form, the file form and a cache hit ignore it.
        /// </summary>
        public static X509Certificate2 GetSigningCertificate(PosSession session,
                                                             bool validOnly = true)
        {
            // One clock reading is shared by the URI choice and every password choice below, so
            // both see the same side of the alternative date.
            DateTime now = DateTime.Now;
            // Throws before the cache is consulted when no URI is configured, so a cached
            // certificate cannot be returned without a current configuration.
            string uri = GetCertificateUri(now, session);
            // The cache is reused only for the same URI and only while the certificate has not
            // expired. An expired certificate is cleared and loaded again below.
            if(session.CachedCertificate != null
                && !string.IsNullOrEmpty(session.CachedCertificateUri)
                && session.CachedCertificateUri == uri)
            {
                // A cached certificate is returned without running the validOnly filter or the
                // store search again. Expiry is tested against a fresh DateTime.Now, not the
                // earlier reading.
                if(session.CachedCertificate.NotAfter > DateTime.Now) return session.CachedCertificate;
                else session.CachedCertificate = null;
            }

            // The prefix selects the source, compared without regard to case. A "B64:" or "B64="
            // prefix is stripped, and the rest is decoded from Base64 and passed with the password.
            if(uri.Length > 4
                && (uri.Substring(0, 4).ToUpper() == "B64:"
                    || uri.Substring(0, 4).ToUpper() == "B64="))
            {
                // The prefix test upper-cases the first four characters, so 'b64:' and 'b64='
                // match too. uri.Length > 4 needs at least one character after the prefix: a bare
                // 'B64:' fails every prefix test and is opened as a file path. A malformed Base64
                // body makes Convert throw FormatException.
                return CacheCertificate(session,
                                        new X509Certificate2(Convert.FromBase64String(uri.Substring(4)),
                                                             GetCertificatePassword(now, session)),
                                        uri);
            }
            else if(uri.Length > 4
                     && uri.Substring(0, 4).ToUpper() == "SCS:")
            {
                // The "SCS:" form is findType=value, where findType is an X509FindType name parsed
                // without regard to case.
                string[] parts = uri.Substring(4).Split(ValueSeparator);

                // For example 'SCS:FindBySubjectName=name' gives findType FindBySubjectName and
                // value 'name'; 'SCS:name' with no '=' yields one part and throws here.
                if(parts.Length < 2) throw new ConfigurationException("URL de certificado no es válido");

                X509FindType findType;
                // Enum.TryParse also accepts a numeric string, so a leading number selects the
                // X509FindType member with that value.
                if(!Enum.TryParse(parts[0], true, out findType)) throw new ConfigurationException(string.Format("Buscando certificado '{0}' no soportado", parts[0]));

                // The CurrentUser store is searched first and LocalMachine second. Exactly one
                // match is required. Several matches in CurrentUser fall through to LocalMachine
                // rather than failing here.
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                // ReadOnly is enough because the store is only searched, never changed.
                store.Open(OpenFlags.ReadOnly);
                // validOnly is passed to Find, so with true only certificates that pass chain
                // validation are returned.
                X509Certificate2Collection found = store.Certificates.Find(findType, parts[1], validOnly);
                // The store is closed before the count is checked; the collection returned by Find
                // is still held in found.
                store.Close();

                if(found.Count == 1) return CacheCertificate(session, found[0], uri);

                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                found = store.Certificates.Find(findType, parts[1], validOnly);
                store.Close();

                if(found.Count == 1) return CacheCertificate(session, found[0], uri);
                // Only the LocalMachine count decides the error, so two matches in CurrentUser and
                // none in LocalMachine report not found rather than several found.
                if(found.Count == 0) throw new ConfigurationException(string.Format("El certificado de '{0}' con valor '{1}' no se encuentra en el almacén de certificados", parts[0], parts[1]));
                if(found.Count > 1) throw new ConfigurationException(string.Format("Se encontraron varios certificados de '{0}' con valor '{1}' en el almacén de certificados", parts[0], parts[1]));
            }
            else if(uri.Length >= 7
                     && uri.Substring(0, 7).ToUpper() == "SCS-DGI")
            {
                // Any URI beginning with SCS-DGI lands here whatever follows; the rest of the
                // string plays no part except as the cache key. latestCertificate stays null until
                // a candidate passes the validOnly re-check.
                X509Certificate2 latestCertificate = null;
                // new DateTime() is DateTime.MinValue, so the first certificate from a matching
                // issuer always has a later NotAfter.
                DateTime latestExpiry = new DateTime();

                // The current-user store is searched first, then the local-machine store. The
                // certificate with the latest NotAfter from the matching issuers is kept, and the
                // search ends at the first store that yields one.
                for (int i = 0; i < 2; ++i)
                {
                    // i 0 is CurrentUser and i 1 is LocalMachine. Every pass ends in a return, a
                    // throw on the second pass, or the next pass, so the loop never falls through
                    // to the file branch.
                    StoreLocation location = i == 0 ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;

                    X509Store store = new X509Store(StoreName.My, location);
                    store.Open(OpenFlags.ReadOnly);
                    // foreach evaluates this collection once, so reassigning certificates inside
                    // the loop does not change what is iterated; the walk continues over the full
                    // store.
                    X509Certificate2Collection certificates = store.Certificates;
                    foreach (X509Certificate2 certificate in certificates)
                    {
                        // The issuer is matched by substring, so names that contain either CN text
                        // among other name parts qualify; certificates from other issuers are
                        // skipped.
                        if (certificate.IssuerName.Name != null && (certificate.IssuerName.Name.Contains("CN=URUGUAY DIGITAL CA") || certificate.IssuerName.Name.Contains("CN=URUGUAY DIGITAL CA G3")))
                        {
                            // Strict greater-than keeps the first certificate seen when two share
                            // the same NotAfter.
                            if (certificate.NotAfter > latestExpiry)
                            {
                                latestExpiry = certificate.NotAfter;
                                // The certificate is looked up again by serial number so that
                                // validOnly filtering applies to the chosen candidate.
                                certificates = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, validOnly);
                                // Zero results, such as a candidate that fails validation, or more
                                // than one result leave latestCertificate as it was.
                                if (certificates.Count == 1) latestCertificate = certificates[0];
                            }
                        }
                    }
                    // Closing the store here does not lose the chosen certificate, which stays
                    // referenced by latestCertificate.
                    store.Close();

                    // A hit in CurrentUser returns before LocalMachine is opened.
                    if(latestCertificate != null)
                    {
                        return CacheCertificate(session, latestCertificate, uri);
                    }
                    else if (i == 1)
                    {
                        // Reached only when neither store yielded a certificate.
                        throw new ConfigurationException("El certificado no se encuentra en el almacén de certificados. Posiblemente ha ocurrido un error con la tarjeta o token inteligente.");
                    }
                }
            }
            else if(uri.Length > 8
                     && uri.Substring(0, 8).ToUpper() == "SCS-KEY:")
            {
                // The "SCS-KEY" form is findType=value|container, optionally followed by
                // |key-container data, split on '|' before the '=' split.
                string[] parts = uri.Substring(8).Split(PartSeparator);

                // Example: 'SCS-KEY:FindBySubjectName=name|prov' splits into
                // 'FindBySubjectName=name' and 'prov'. Without any '|' only one part exists and
                // the format is rejected here. The length test above needs at least one character
                // after 'SCS-KEY:'.
                if(parts.Length < 2) throw new ConfigurationException("URL de certificado no es válido");

                string[] findParts = parts[0].Split(ValueSeparator);

                // The '=' split is applied only to the first '|' part, so the provider and
                // container names may themselves contain '='.
                if(findParts.Length < 2) throw new ConfigurationException("URL de certificado no es válido");

                X509FindType findType;
                if(!Enum.TryParse(findParts[0], true, out findType)) throw new ConfigurationException(string.Format("Buscando certificado '{0}' no soportado", findParts[0]));

                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                store.Open(OpenFlags.ReadOnly);
                // CurrentUser is searched first; zero or several matches here both move on to
                // LocalMachine rather than failing.
                X509Certificate2Collection found = store.Certificates.Find(findType, findParts[1], validOnly);
                store.Close();

                if(found.Count == 1)
                {
                    // A new certificate is built from the raw data so the private key can be
                    // attached without touching the store's own instance.
                    X509Certificate2 certificate = new X509Certificate2(found[0].RawData);

                    // The password is fetched only after a match exists, so a missing password
                    // surfaces only once the store search has succeeded.
                    SecureString password = GetCertificatePassword(now, session);
                    // An empty CryptoKeySecurity is attached. With UseExistingKey the provider
                    // opens an existing key instead of generating a new one, and NoPrompt stops it
                    // from showing any dialog, so a key that needs user interaction fails rather
                    // than waiting.
                    CryptoKeySecurity keySecurity = new CryptoKeySecurity();
                    CspParameters cspParameters;
                    // With two parts the default key container is used. With three parts, the
                    // third names the container and the password is passed to the provider.
                    if(parts.Length == 2)
                        cspParameters = new CspParameters(1, parts[1])
                            {
                                Flags =
                                    CspProviderFlags.UseDefaultKeyContainer | CspProviderFlags.UseExistingKey |
                                    CspProviderFlags.NoPrompt,
                                CryptoKeySecurity = keySecurity,
                                KeyPassword = password
                            };
                    else
                        cspParameters = new CspParameters(1, parts[1], parts[2], keySecurity, password)
                            {
                                Flags =
                                    CspProviderFlags.UseExistingKey |
                                    CspProviderFlags.NoPrompt
                            };

                    // Opening the key happens in this constructor, so a missing container or a
                    // wrong password surfaces here as a CryptographicException, before anything is
                    // cached.
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParameters);

                    // The key is attached to the RawData copy, and that copy is what gets cached
                    // and later used by SignXml through GetRSAPrivateKey.
                    certificate.PrivateKey = rsa;

                    return CacheCertificate(session, certificate, uri);
                }

                // The LocalMachine path repeats the CurrentUser steps one for one, so any change
                // to key handling must be made in both copies.
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                found = store.Certificates.Find(findType, findParts[1], validOnly);
                store.Close();

                if(found.Count == 1)
                {
                    X509Certificate2 certificate = new X509Certificate2(found[0].RawData);

                    SecureString password = GetCertificatePassword(now, session);
                    CryptoKeySecurity keySecurity = new CryptoKeySecurity();
                    CspParameters cspParameters;
                    if(parts.Length == 2)
                        cspParameters = new CspParameters(1, parts[1])
                            {
                                Flags =
                                    CspProviderFlags.UseDefaultKeyContainer | CspProviderFlags.UseExistingKey |
                                    CspProviderFlags.NoPrompt,
                                CryptoKeySecurity = keySecurity,
                                KeyPassword = password
                            };
                    else
                        cspParameters = new CspParameters(1, parts[1], parts[2], keySecurity, password)
                            {
                                Flags =
                                    CspProviderFlags.UseExistingKey |
                                    CspProviderFlags.NoPrompt
                            };

                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParameters);

                    certificate.PrivateKey = rsa;

                    return CacheCertificate(session, certificate, uri);
                }

                // As in the SCS: form, the error reflects only the LocalMachine search.
                if(found.Count == 0) throw new ConfigurationException(string.Format("El certificado de '{0}' con valor '{1}' no se encuentra en el almacén de certificados", findParts[0], findParts[1]));
                if(found.Count > 1) throw new ConfigurationException(string.Format("Se encontraron varios certificados de '{0}' con valor '{1}' en el almacén de certificados", findParts[0], findParts[1]));
            }

            // Any URI without a recognised prefix is opened as a certificate file with the chosen
            // password.
            return CacheCertificate(session,
                                    new X509Certificate2(uri, GetCertificatePassword(now, session)),
                                    uri);
        }

        /// <summary>
        /// Creates an enveloped XML signature over the whole document and appends it to the root
        /// element.
        /// </summary>
        private static void SignXml(XmlDocument xmlDoc,
                                    X509Certificate2 cert)
        {
            // Both arguments are checked before any signing work is done.
            if(xmlDoc == null) throw new ArgumentNullException("xmlDoc");
            if(cert == null) throw new ArgumentNullException("cert");

            // The certificate must carry an RSA private key, since GetRSAPrivateKey supplies the
            // signing key; for the SCS-KEY form this is the key attached in GetSigningCertificate.
            SignedXml signedXml = new SignedXml(xmlDoc)
                {
                    SigningKey = cert.GetRSAPrivateKey(),
                    KeyInfo = new KeyInfo()
                };

            KeyInfoX509Data keyInfoData = new KeyInfoX509Data();
            // KeyInfo carries only issuer and serial number, not the certificate itself. An empty
            // string stands in for a missing name or serial.
            keyInfoData.AddIssuerSerial(cert.IssuerName.Name ?? string.Empty,
                                        cert.SerialNumber ?? string.Empty);
            signedXml.KeyInfo.AddClause(keyInfoData);

            // An empty URI references the whole document. The enveloped transform excludes the
            // Signature element itself from the digest, so appending it afterwards keeps the
            // signature valid.
            Reference reference = new Reference
                {
                    Uri = "",
                    DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256"
                };
            XmlDsigEnvelopedSignatureTransform transform = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(transform);
            // This is the only reference, so the signature covers exactly the document minus the
            // Signature element itself.
            signedXml.AddReference(reference);

            // RSA-SHA256 for the signature matches the SHA-256 digest above; the canonicalization
            // method is left at the SignedXml default.
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

            // The signature is computed while the document has no Signature element yet; the
            // enveloped transform makes the later append harmless to the digest.
            signedXml.ComputeSignature();
            // GetXml returns an element that is not owned by xmlDoc, so ImportNode is needed
            // before it can be appended.
            XmlElement signature = signedXml.GetXml();
            // A document with no root element has nowhere to hold the signature.
            if(xmlDoc.DocumentElement == null) throw new ApplicationException();
            // The deep import copies SignedInfo, SignatureValue and KeyInfo; GenerateSignedCfe
            // later finds SignatureValue by tag name in this appended copy.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(signature, true));
        }

        /// <summary>
        /// The series is trimmed and all numbers are written with the invariant culture, so the XML
        /// does not depend on the machine's regional settings.
        /// </summary>
        private static void SetCaeData(CFE cfe,
                                       string serie,
                                       int number,
                                       DatosCae caeData)
        {
            // Same fixed order of type tests as SetSignatureTimestamp. Each branch writes the same
            // fields to its own type, so a change to one block must be repeated in all seven.
            CFEDefTypeEFact eFact = cfe.Item as CFEDefTypeEFact;
            if(eFact != null)
            {
                CFEDefTypeEFact fact = eFact;
                // Encabezado and IdDoc must already exist on the item, and serie must not be null
                // since Trim is called on it; for example ' A ' is written as 'A'.
                fact.Encabezado.IdDoc.Serie = serie.Trim();
                // The number is written with the invariant culture, so 42 becomes '42' on any
                // machine.
                fact.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                // A new CAEDataType replaces any CAE block already on the item, so calling this
                // again overwrites rather than merges. The range bounds from caeData, such as 1
                // and 1000, become the strings '1' and '1000'; FecVenc is copied as it is.
                fact.CAEData = new CAEDataType
                    {
                        CAE_ID = caeData.Autorizacion.ToString(CultureInfo.InvariantCulture),
                        DNro = caeData.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                        HNro = caeData.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                        FecVenc = caeData.Vencimiento
                    };
                // The special CAE fields are written only when the flag is set. Otherwise
                // CAEEspecialSpecified stays unset and the serializer omits them.
                if(caeData.CaeEspecial)
                {
                    fact.CAEData.CAEEspecialSpecified = true;
                    // A TipoCaeEspecial outside 1 to 3, or null, maps to 'no' even though the
                    // special flag is set.
                    fact.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                    fact.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                }
            }
            else
            {
                CFEDefTypeERem eRem = cfe.Item as CFEDefTypeERem;
                if(eRem != null)
                {
                    CFEDefTypeERem rem = eRem;
                    rem.Encabezado.IdDoc.Serie = serie.Trim();
                    rem.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                    rem.CAEData = new CAEDataType
                        {
                            CAE_ID = caeData.Autorizacion.ToString(CultureInfo.InvariantCulture),
                            DNro = caeData.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                            HNro = caeData.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                            FecVenc = caeData.Vencimiento
                        };
                    if(caeData.CaeEspecial)
                    {
                        rem.CAEData.CAEEspecialSpecified = true;
                        rem.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                        rem.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                    }
                }
                else
                {
                    CFEDefTypeEResg eResg = cfe.Item as CFEDefTypeEResg;
                    if(eResg != null)
                    {
                        CFEDefTypeEResg resg = eResg;
                        resg.Encabezado.IdDoc.Serie = serie.Trim();
                        resg.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                        resg.CAEData = new CAEDataType
                            {
                                CAE_ID = caeData.Autorizacion.ToString(CultureInfo.InvariantCulture),
                                DNro = caeData.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                HNro =
                                    caeData.NumeroHasta.ToString(
                                        CultureInfo.InvariantCulture),
                                FecVenc = caeData.Vencimiento
                            };
                        if(caeData.CaeEspecial)
                        {
                            resg.CAEData.CAEEspecialSpecified = true;
                            resg.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                            resg.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                        }
                    }
                    else
                    {
                        CFEDefTypeETck eTck = cfe.Item as CFEDefTypeETck;
                        if(eTck != null)
                        {
                            CFEDefTypeETck tck = eTck;
                            tck.Encabezado.IdDoc.Serie = serie.Trim();
                            tck.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                            tck.CAEData = new CAEDataType
                                {
                                    CAE_ID =
                                        caeData.Autorizacion.ToString(CultureInfo.InvariantCulture),
                                    DNro =
                                        caeData.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                    HNro =
                                        caeData.NumeroHasta.ToString(
                                            CultureInfo.InvariantCulture),
                                    FecVenc = caeData.Vencimiento
                                };
                            if(caeData.CaeEspecial)
                            {
                                tck.CAEData.CAEEspecialSpecified = true;
                                tck.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                                tck.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                            }
                        }
                        else
                        {
                            CFEDefTypeEFact_Exp eFactExp = cfe.Item as CFEDefTypeEFact_Exp;
                            if(eFactExp != null)
                            {
                                CFEDefTypeEFact_Exp factExp = eFactExp;
                                factExp.Encabezado.IdDoc.Serie = serie.Trim();
                                factExp.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                                factExp.CAEData = new CAEDataType
                                    {
                                        CAE_ID =
                                            caeData.Autorizacion.ToString(CultureInfo.InvariantCulture),
                                        DNro =
                                            caeData.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                        HNro =
                                            caeData.NumeroHasta.ToString(
                                                CultureInfo.InvariantCulture),
                                        FecVenc = caeData.Vencimiento
                                    };
                                if(caeData.CaeEspecial)
                                {
                                    factExp.CAEData.CAEEspecialSpecified = true;
                                    factExp.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                                    factExp.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                                }
                            }
                            else
                            {
                                CFEDefTypeERem_Exp eRemExp = cfe.Item as CFEDefTypeERem_Exp;
                                if(eRemExp != null)
                                {
                                    CFEDefTypeERem_Exp remExp = eRemExp;
                                    remExp.Encabezado.IdDoc.Serie = serie.Trim();
                                    remExp.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                                    remExp.CAEData = new CAEDataType
                                        {
                                            CAE_ID =
                                                caeData.Autorizacion.ToString(
                                                    CultureInfo.InvariantCulture),
                                            DNro =
                                                caeData.NumeroDesde.ToString(
                                                    CultureInfo.InvariantCulture),
                                            HNro =
                                                caeData.NumeroHasta.ToString(
                                                    CultureInfo.InvariantCulture),
                                            FecVenc = caeData.Vencimiento
                                        };
                                    if(caeData.CaeEspecial)
                                    {
                                        remExp.CAEData.CAEEspecialSpecified = true;
                                        remExp.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                                        remExp.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                                    }
                                }
                                else
                                {
                                    // Last supported type; any other item throws, and by then no
                                    // field of the CFE has been changed by this method.
                                    CFEDefTypeEBoleta eBoleta = cfe.Item as CFEDefTypeEBoleta;
                                    if(eBoleta != null)
                                    {
                                        CFEDefTypeEBoleta boleta = eBoleta;
                                        boleta.Encabezado.IdDoc.Serie = serie.Trim();
                                        boleta.Encabezado.IdDoc.Nro = number.ToString(CultureInfo.InvariantCulture);
                                        boleta.CAEData = new CAEDataType
                                            {
                                                CAE_ID =
                                                    caeData.Autorizacion.ToString(
                                                        CultureInfo.InvariantCulture),
                                                DNro =
                                                    caeData.NumeroDesde.ToString(
                                                        CultureInfo.InvariantCulture),
                                                HNro =
                                                    caeData.NumeroHasta.ToString(
                                                        CultureInfo.InvariantCulture),
                                                FecVenc = caeData.Vencimiento
                                            };
                                        if(caeData.CaeEspecial)
                                        {
                                            boleta.CAEData.CAEEspecialSpecified = true;
                                            boleta.CAEData.CAEEspecial = GetCaeEspecial(caeData.TipoCaeEspecial);
                                            boleta.CAEData.CausalCAEEsp = caeData.CausalCaeEsp;
                                        }
                                    }
                                    else throw new ApplicationException("Tipo de comprobante no soportado");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Values 1, 2 and 3 map to the named kinds. Null or any other value maps to "no".
        /// </summary>
        private static CAEDataTypeCAEEspecial GetCaeEspecial(int? specialCaeType)
            =>
                specialCaeType == 1
                    ? CAEDataTypeCAEEspecial.Item1
                    : specialCaeType == 2
                          ? CAEDataTypeCAEEspecial.Item2
                          : specialCaeType == 3 ? CAEDataTypeCAEEspecial.Item3 : CAEDataTypeCAEEspecial.no;

        /// <summary>
        /// Maps each type enum to its fixed numeric code, which goes into the QR link as
        /// CodComercio. An unlisted value throws rather than producing a wrong code.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_TckTipoCFE cfeType)
        {
            // In this table the codes for own documents are in the 1xx range and the Cta_Ajena
            // variants in the 2xx range, with the last digit 1, 2 or 3 for the base type, N_C and
            // N_D; for example eTck_N_D gives 103 and eTck_N_D_Cta_Ajena gives 203.
            switch(cfeType)
            {
            case IdDoc_TckTipoCFE.eTck:
                return 101;
            case IdDoc_TckTipoCFE.eTck_N_C:
                return 102;
            case IdDoc_TckTipoCFE.eTck_N_D:
                return 103;
            case IdDoc_TckTipoCFE.eTck_Cta_Ajena:
                return 201;
            case IdDoc_TckTipoCFE.eTck_N_C_Cta_Ajena:
                return 202;
            case IdDoc_TckTipoCFE.eTck_N_D_Cta_Ajena:
                return 203;
            case IdDoc_TckTipoCFE.e_Remitos_eTck:
                return 131;
            case IdDoc_TckTipoCFE.e_Remitos_eTck_N_C:
                return 132;
            case IdDoc_TckTipoCFE.e_Remitos_eTck_N_D:
                return 133;
            case IdDoc_TckTipoCFE.e_Remitos_Cta_Ajena_eTck:
                return 231;
            case IdDoc_TckTipoCFE.e_Remitos_Cta_Ajena_eTck_N_C:
                return 232;
            case IdDoc_TckTipoCFE.e_Remitos_Cta_Ajena_eTck_N_D:
                return 233;
            default:
                // The message shows the enum value, which prints as its name, or as its number for
                // a value with no named member.
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Overload resolution picks the table from the static type of TipoCFE, so each item type
        /// in TryGetDocumentInfo reaches its own table without a cast.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_FactTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_FactTipoCFE.eFact:
                return 111;
            case IdDoc_FactTipoCFE.eFact_N_C:
                return 112;
            case IdDoc_FactTipoCFE.eFact_N_D:
                return 113;
            case IdDoc_FactTipoCFE.eFact_Cta_Ajena:
                return 211;
            case IdDoc_FactTipoCFE.eFact_N_C_Cta_Ajena:
                return 212;
            case IdDoc_FactTipoCFE.eFact_N_D_Cta_Ajena:
                return 213;
            case IdDoc_FactTipoCFE.e_Remitos_eFact:
                return 141;
            case IdDoc_FactTipoCFE.e_Remitos_eFact_N_C:
                return 142;
            case IdDoc_FactTipoCFE.e_Remitos_eFact_N_D:
                return 143;
            case IdDoc_FactTipoCFE.e_Remitos_Cta_Ajena_eFact:
                return 241;
            case IdDoc_FactTipoCFE.e_Remitos_Cta_Ajena_eFact_N_C:
                return 242;
            case IdDoc_FactTipoCFE.e_Remitos_Cta_Ajena_eFact_N_D:
                return 243;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Only two members are mapped; any other value throws.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_RemTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_RemTipoCFE.Remito:
                return 181;
            case IdDoc_RemTipoCFE.Cta_Ajena_Remito:
                return 281;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Only two members are mapped here as well; any other value throws.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_ResgTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_ResgTipoCFE.Resguardo:
                return 182;
            case IdDoc_ResgTipoCFE.Cta_Ajena_Resguardo:
                return 282;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        public static int GetCfeTypeCode(IdDoc_Fact_ExpTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_Fact_ExpTipoCFE.eFact_Exp:
                return 121;
            case IdDoc_Fact_ExpTipoCFE.eFact_Exp_N_C:
                return 122;
            case IdDoc_Fact_ExpTipoCFE.eFact_Exp_N_D:
                return 123;
            case IdDoc_Fact_ExpTipoCFE.eFact_Cta_Ajena_Exp:
                return 221;
            case IdDoc_Fact_ExpTipoCFE.eFact_Cta_Ajena_Exp_N_C:
                return 222;
            case IdDoc_Fact_ExpTipoCFE.eFact_Cta_Ajena_Exp_N_D:
                return 223;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Here the Cta_Ajena variant is 125, directly after 124, rather than a code in the 2xx
        /// range.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_Rem_ExpTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_Rem_ExpTipoCFE.eRem_Exp:
                return 124;
            case IdDoc_Rem_ExpTipoCFE.eRem_Cta_Ajena_Exp:
                return 125;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Same layout as the ticket and invoice tables: 15x for own documents and 25x for
        /// Cta_Ajena, with the last digit 1, 2 or 3.
        /// </summary>
        public static int GetCfeTypeCode(IdDoc_BoletaTipoCFE cfeType)
        {
            switch(cfeType)
            {
            case IdDoc_BoletaTipoCFE.eBoleta:
                return 151;
            case IdDoc_BoletaTipoCFE.eBoleta_N_C:
                return 152;
            case IdDoc_BoletaTipoCFE.eBoleta_N_D:
                return 153;
            case IdDoc_BoletaTipoCFE.eBoleta_Cta_Ajena:
                return 251;
            case IdDoc_BoletaTipoCFE.eBoleta_Cta_Ajena_N_C:
                return 252;
            case IdDoc_BoletaTipoCFE.eBoleta_Cta_Ajena_N_D:
                return 253;
            default:
                throw new ApplicationException(string.Format("Tipo desconocido: {0}", cfeType));
            }
        }

        /// <summary>
        /// Returns false only for an unsupported item type. The out values start as null, -1, 0 and
        /// MaxValue, so callers can tell when nothing was read.
        /// </summary>
        public static bool TryGetDocumentInfo(CFE cfe,
                                              out string rucEmisor,
                                              out int cfeType,
                                              out decimal amount,
                                              out string serie,
                                              out string number,
                                              out DateTime issueDate)
        {
            serie = null;
            number = null;
            rucEmisor = null;
            cfeType = -1;
            amount = 0;
            issueDate = DateTime.MaxValue;

            // A null Item fails every type test and the method returns false; a null cfe throws on
            // the first access to Item.
            CFEDefTypeEFact eFact = cfe.Item as CFEDefTypeEFact;
            if(eFact != null)
            {
                CFEDefTypeEFact fact = eFact;
                rucEmisor = fact.Encabezado.Emisor.RUCEmisor;
                // GetCfeTypeCode throws for an unmapped TipoCFE, so this method can throw as well
                // as return false.
                cfeType = GetCfeTypeCode(fact.Encabezado.IdDoc.TipoCFE);
                // The amount field differs by type: MntPagar here and for tickets and export
                // invoices, MntTotRetenido for withholding, and MntTotal for export remittances
                // and boletas.
                amount = fact.Encabezado.Totales.MntPagar;
                serie = fact.Encabezado.IdDoc.Serie;
                number = fact.Encabezado.IdDoc.Nro;
                issueDate = fact.Encabezado.IdDoc.FchEmis;
            }
            else
            {
                CFEDefTypeERem eRem = cfe.Item as CFEDefTypeERem;
                if(eRem != null)
                {
                    CFEDefTypeERem rem = eRem;
                    rucEmisor = rem.Encabezado.Emisor.RUCEmisor;
                    // This document type has no amount read, so amount stays 0.
                    cfeType = GetCfeTypeCode(rem.Encabezado.IdDoc.TipoCFE);
                    serie = rem.Encabezado.IdDoc.Serie;
                    number = rem.Encabezado.IdDoc.Nro;
                    issueDate = rem.Encabezado.IdDoc.FchEmis;
                }
                else
                {
                    CFEDefTypeEResg eResg = cfe.Item as CFEDefTypeEResg;
                    if(eResg != null)
                    {
                        CFEDefTypeEResg resg = eResg;
                        rucEmisor = resg.Encabezado.Emisor.RUCEmisor;
                        cfeType = GetCfeTypeCode(resg.Encabezado.IdDoc.TipoCFE);
                        // Withholding documents report the total withheld as the amount.
                        amount = resg.Encabezado.Totales.MntTotRetenido;
                        serie = resg.Encabezado.IdDoc.Serie;
                        number = resg.Encabezado.IdDoc.Nro;
                        issueDate = resg.Encabezado.IdDoc.FchEmis;
                    }
                    else
                    {
                        CFEDefTypeETck eTck = cfe.Item as CFEDefTypeETck;
                        if(eTck != null)
                        {
                            CFEDefTypeETck tck = eTck;
                            rucEmisor = tck.Encabezado.Emisor.RUCEmisor;
                            cfeType = GetCfeTypeCode(tck.Encabezado.IdDoc.TipoCFE);
                            amount = tck.Encabezado.Totales.MntPagar;
                            serie = tck.Encabezado.IdDoc.Serie;
                            number = tck.Encabezado.IdDoc.Nro;
                            issueDate = tck.Encabezado.IdDoc.FchEmis;
                        }
                        else
                        {
                            CFEDefTypeEFact_Exp eFactExp = cfe.Item as CFEDefTypeEFact_Exp;
                            if(eFactExp != null)
                            {
                                CFEDefTypeEFact_Exp factExp = eFactExp;
                                rucEmisor = factExp.Encabezado.Emisor.RUCEmisor;
                                cfeType = GetCfeTypeCode(factExp.Encabezado.IdDoc.TipoCFE);
                                amount = factExp.Encabezado.Totales.MntPagar;
                                serie = factExp.Encabezado.IdDoc.Serie;
                                number = factExp.Encabezado.IdDoc.Nro;
                                issueDate = factExp.Encabezado.IdDoc.FchEmis;
                            }
                            else
                            {
                                CFEDefTypeERem_Exp eRemExp = cfe.Item as CFEDefTypeERem_Exp;
                                if(eRemExp != null)
                                {
                                    CFEDefTypeERem_Exp remExp = eRemExp;
                                    rucEmisor = remExp.Encabezado.Emisor.RUCEmisor;
                                    cfeType = GetCfeTypeCode(remExp.Encabezado.IdDoc.TipoCFE);
                                    amount = remExp.Encabezado.Totales.MntTotal;
                                    serie = remExp.Encabezado.IdDoc.Serie;
                                    number = remExp.Encabezado.IdDoc.Nro;
                                    issueDate = remExp.Encabezado.IdDoc.FchEmis;
                                }
                                else
                                {
                                    CFEDefTypeEBoleta eBoleta = cfe.Item as CFEDefTypeEBoleta;
                                    if(eBoleta != null)
                                    {
                                        CFEDefTypeEBoleta boleta = eBoleta;
                                        rucEmisor = boleta.Encabezado.Emisor.RUCEmisor;
                                        cfeType = GetCfeTypeCode(boleta.Encabezado.IdDoc.TipoCFE);
                                        amount = boleta.Encabezado.Totales.MntTotal;
                                        serie = boleta.Encabezado.IdDoc.Serie;
                                        number = boleta.Encabezado.IdDoc.Nro;
                                        issueDate = boleta.Encabezado.IdDoc.FchEmis;
                                    }
                                    else return false;
                                }
                            }
                        }
                    }
                }
            }
            // True only says that a supported type matched; the strings read may still be null if
            // the document lacks them.
            return true;
        }

        /// <summary>
        /// Changes cfe in place (timestamp, series, number and CAE block) before signing, so the
        /// caller's object already holds these values even if a later step throws.
        /// </summary>
        public static QrCertificate GenerateSignedCfe(PosSession session,
                                                      CFE cfe,
                                                      string serie,
                                                      int number,
                                                      DatosCae caeData)
        {
            // The parameter name in this exception does not match the argument, so messages report
            // it as "parameters".
            if(session == null) throw new ArgumentNullException("parameters");
            if(cfe == null) throw new ArgumentNullException("cfe");

            // Built per call and used only for serialization in this method.
            XmlSerializer serializer = new XmlSerializer(typeof(CFE));
            // The timestamp and the CAE data have to be set before serialization. Both live inside
            // the signed content, so changing either after SignXml would break the signature.
            DateTime signatureTime = SetSignatureTimestamp(cfe);
            // serie and caeData must not be null, since SetCaeData trims serie and reads every
            // caeData field it needs.
            SetCaeData(cfe,
                       serie, number,
                       caeData);

            // UTF-8 without a byte order mark. The same settings are used for the signed output,
            // so the stored text and the signed bytes agree.
            XmlWriterSettings settings = new XmlWriterSettings {Encoding = new UTF8Encoding(false)};

            // PreserveWhitespace keeps the serialized text exactly as written. Any whitespace
            // change after signing would change the digest over the document.
            XmlDocument document = new XmlDocument {PreserveWhitespace = true};
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, cfe);
                    // The bytes are decoded with the same encoding that wrote them. That encoding
                    // emits no byte order mark, so LoadXml never sees a leading BOM character.
                    document.LoadXml(settings.Encoding.GetString(stream.ToArray()));
                }
            }

            // The certificate is fetched only after the document is built. A configuration error
            // about the certificate therefore comes after any unsupported-type error from the two
            // calls above.
            X509Certificate2 certificate = GetSigningCertificate(session, true);

            try
            {
                // GetSigningCertificate was called with validOnly true, so store searches return
                // only chain-valid certificates; certificates from Base64, a file or the cache are
                // not filtered that way.
                SignXml(document, certificate);
            }
            catch(CryptographicException ex)
            {
                // The cached certificate is dropped on any signing failure, so the next call loads
                // it again from its source instead of reusing a key that just failed.
                session.CachedCertificate = null;
                // Only the "Invalid provider type specified." failure is retried, once, after a
                // 200 ms pause on the same document and certificate. Any other
                // CryptographicException is rethrown straight away.
                if (ex.Message.Contains("Invalid provider type specified."))
                {
                    // The pause blocks the calling thread for the fixed 200 ms.
                    Thread.Sleep(200);
                    try
                    {
                        SignXml(document, certificate);
                    }
                    catch (CryptographicException retryEx)
                    {
                        session.CachedCertificate = null;
                        // On the second failure the inner exception is thrown when there is one,
                        // so callers see the underlying provider error rather than the wrapper.
                        if (retryEx.InnerException != null) throw retryEx.InnerException;
                        else throw;
                    }
                }
                else throw;
            }

            // The signed document is written to a second stream, which is read only after the
            // writer's using block, since disposing the writer flushes everything it buffered.
            MemoryStream signedStream = new MemoryStream();

            using (XmlWriter writer = XmlWriter.Create(signedStream, settings))
            {
                // The document written here includes the appended Signature element.
                document.Save(writer);
            }

            // The signature value is read back from the signed document for the QR link. If no
            // SignatureValue element exists, signing is treated as failed.
            XmlNodeList signatureNodes = document.GetElementsByTagName("SignatureValue");
            if(signatureNodes.Count == 0) throw new ApplicationException("Se ha producido un error al firmar");
            // SignatureValue holds the Base64 signature text. UrlEncode below escapes the
            // characters Base64 may contain, so '+' becomes %2b, '/' becomes %2f and '=' becomes
            // %3d.
            string signatureValue = signatureNodes[0].InnerText;
            string rucEmisor;
            int cfeType;
            decimal amount;
            string docSerie;
            string docNumber;
            DateTime issueDate;
            // Supplies RUCEmisor, the numeric type code and the amount for the link. The item type
            // already passed SetSignatureTimestamp, but an unmapped TipoCFE can still throw inside
            // this call.
            if (!TryGetDocumentInfo(cfe, out rucEmisor, out cfeType, out amount, out docSerie,
                                    out docNumber, out issueDate)) throw new ApplicationException("Tipo de comprobante no soportado");
            // The configured publication URL overrides this one only when it is non-empty.
            string qrUrl = "https://www.efactura.dgi.gub.uy/consultaQR/cfe";
            if(session.PosConfiguration != null && !string.IsNullOrEmpty(session.PosConfiguration.UrlPublicacionDgi))
            {
                qrUrl = session.PosConfiguration.UrlPublicacionDgi;
            }
            // Placeholder 5 is the amount even though it appears after FchEmis. FchEmis is day,
            // month and year of signatureTime with day and month padded, so day 5 of month 3 gives
            // 0503 followed by the year. MntTotal uses no decimals for a whole amount and two
            // otherwise: 1234 gives '1234', 1234.5 gives '1234.50' and 1234.456 gives '1234.46'.
            // In a culture with a comma decimal, '1234,50' becomes '1234.50'. Serie and Numero
            // come from the parameters, trimmed and unformatted.
            string qrData =
                string.Format(
                              "{0}?" +
                              "RUCEmisor={1}" +
                              "&CodComercio={2}" +
                              "&Serie={3}" +
                              "&Numero={4}" +
                              "&FchEmis={6:00}{7:00}{8}" +
                              "&MntTotal={5}" +
                              "&Firma={9}", qrUrl, rucEmisor, cfeType,
                              serie.Trim(), number,
                              amount.ToString(string.Format("F{0}", amount % 1 != 0 ? 2 : 0)).Replace(',', '.'), signatureTime.Day, signatureTime.Month, signatureTime.Year,
                              HttpUtility.UrlEncode(signatureValue));

            // The returned text is the signed document re-serialized with the same BOM-free UTF-8
            // settings. Only the public part of the certificate is exported, never the private
            // key.
            return new QrCertificate(Encoding.UTF8.GetString(signedStream.ToArray()), signatureTime)
                {
                    CertificateBase64 = Convert.ToBase64String(certificate.Export(X509ContentType.Cert)),
                    QrData = qrData
                };
        }
    }
}
