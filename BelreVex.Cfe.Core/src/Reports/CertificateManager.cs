/*
 * Hands out and pools X.509 certificate holders used for signing, and checks certificates against
 * a list of allowed issuers and the chain trust rules. A certificate key (URI) and its encrypted
 * password are resolved from Caja, then Sucursal, then Empresa settings; the key's first four
 * characters pick the loader, and idle holders returned through ReleaseCertificateHolder are
 * reused by key before anything is loaded again. Holders found outside their
 * IssueDate/SignatureDate window are disposed, and those that expired have their serial recorded
 * so the MEMO path refuses them later. The cache, the expired-serial map, the CA list and the
 * cached DGI certificate all live on the one instance from GetInstance and share _Lock. A caller
 * is expected to get a holder, use it, then hand it back to ReleaseCertificateHolder so it can be
 * pooled or disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Trx.Logging;

using Trx.Exceptions;

using SBCustomCertStorage;
using SBMessages;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Singleton; every public entry point works on the instance returned by GetInstance, since the
    /// constructor is private.
    /// </summary>
    class CertificateManager
    {
        #region Campos
        #region Logging
        /// <summary>
        /// Settable name that the Logger getter below does not read; the logger name is taken from
        /// the declaring type instead.
        /// </summary>
        public string LoggerName { get; set; }

        private ILogger _Logger;

        /// <summary>
        /// Lazily creates the logger on first use; the setter lets a caller inject a different
        /// ILogger, which then bypasses the lazy creation.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                if (_Logger == null)
                {
                    var declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                    // Inside this getter the declaring type is CertificateManager, so its full
                    // name becomes the logger name; the string-table entry is only a fallback for
                    // a null type.
                    _Logger = LogManager.GetLogger(declaringType == null ? StringTable.GetString(61809) : declaringType.ToString());
                }
                return _Logger;
            }
            set { _Logger = value; }
        }
        #endregion
        #region Instancia
        private const int MAX_THREADS = 3;
        /// <summary>
        /// Volatile so the double-checked read in GetInstance sees a fully assigned reference from
        /// another thread.
        /// </summary>
        private static volatile CertificateManager _instancia;
        /// <summary>
        /// Pool of idle holders per certificate key: each value is the head of a singly linked list
        /// of CertificateHandlerNode; a null value means the key was seen but currently has no idle
        /// holder.
        /// </summary>
        private readonly SortedDictionary<string, CertificateHandlerNode> _cache = new SortedDictionary<string, CertificateHandlerNode>();
        /// <summary>
        /// One lock for all mutable shared state here: the holder pool, the expired-serial map, the
        /// CA list refresh and the cached DGI certificate.
        /// </summary>
        private readonly object _Lock = new object();
        /// <summary>
        /// Upper-cased certificate serial number to the SignatureDate at which it was found
        /// expired; the first date recorded for a serial is kept and never overwritten.
        /// </summary>
        private readonly Dictionary<string, DateTime> _certsRevocados = new Dictionary<string, DateTime>();
        public static readonly char[] KeyValueSeparator = new char[] { '=' };
        /// <summary>
        /// Splits the segments of a MEMO key and of a container Uri in GetCertHandlerPkcs11.
        /// </summary>
        public static readonly char[] PipeSeparator = new char[] { '|' };
        #endregion
        #region Cache Lista Validaciones
        /// <summary>
        /// CA list last loaded by GetCaValidas, or the list pinned by SetCaValidas.
        /// </summary>
        private List<CaValida> _ValidCAsCache;
        /// <summary>
        /// UTC time of the last load. MinValue makes the first call load; MaxValue, set by
        /// SetCaValidas, keeps the pinned list from expiring.
        /// </summary>
        private DateTime _ValidCAsCacheDateTime = DateTime.MinValue;
        #endregion
        #region Cache certificado Dgi
        /// <summary>
        /// Last DGI certificate found inside its NotBefore/NotAfter window by
        /// GetValidDgiCertificate; null until one is found.
        /// </summary>
        private X509Certificate2 _ulocaliza2;
        #endregion
        #endregion
        #region Constructores
        /// <summary>
        /// Runs once per process through GetInstance, so the library licence and HTTP factory
        /// registrations below happen a single time.
        /// </summary>
        private CertificateManager()
        {
            Logger.Debug("Inicializando");
            SBUtils.__Global.SetLicenseKey("YOUR-SECUREBLACKBOX-LICENSE-KEY");

            string charsetName = SBChSConv.__Global.GetCharsetNameByAlias(string.Empty);

            // Registers the SecureBlackbox HTTP factories for CRL retrieval, OCSP queries and
            // certificate retrieval, so those lookups over HTTP are available to the library
            // afterwards.
            SBHTTPCRL.__Global.RegisterHTTPCRLRetrieverFactory();
            SBHTTPOCSPClient.__Global.RegisterHTTPOCSPClientFactory();
            SBHTTPCertRetriever.__Global.RegisterHTTPCertificateRetrieverFactory();
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from building two
        /// instances.
        /// </summary>
        public static CertificateManager GetInstance()
        {
            if (_instancia == null)
            {
                lock (typeof(CertificateManager))
                {
                    if (_instancia == null)
                        _instancia = new CertificateManager();
                }
            }
            return _instancia;
        }
        #endregion
        #region Métodos
        #region Configuración de certificados
        /// <summary>
        /// Picks the certificate URI by precedence Caja, then Sucursal, then Empresa, stopping at
        /// the first level that yields a non-empty value; all levels are judged against the same
        /// now.
        /// </summary>
        private string ResolveCertificateUri(DateTime now, Caja caja, Sucursal sucursal, Empresa empresa)
        {
            string uri = null;
            if (caja != null)
            {
                // At each level the alternative URI wins only once its FechaCertificadoAlternativo
                // is earlier than now and it is non-empty; otherwise the primary is used. Example:
                // caja date passed but alternative empty, primary "X" gives "X"; if both are empty
                // this level yields nothing and Sucursal is tried.
                if (caja.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(caja.UriCertificadoAlternativo))
                    uri = caja.UriCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(caja.UriCertificado))
                    uri = caja.UriCertificado;
            }
            // uri is only ever assigned a non-empty string, so null here means no earlier level
            // produced one.
            if (sucursal != null && uri == null)
            {
                if (sucursal.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(sucursal.UriCertificadoAlternativo))
                    uri = sucursal.UriCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(sucursal.UriCertificado))
                    uri = sucursal.UriCertificado;
            }
            if (empresa != null && uri == null)
            {
                if (empresa.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(empresa.UriCertificadoAlternativo))
                    uri = empresa.UriCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(empresa.UriCertificado))
                    uri = empresa.UriCertificado;
            }
            // Every level was null or empty, so no certificate can be located and the caller gets
            // an ApplicationException instead of a null key.
            if (string.IsNullOrEmpty(uri))
                throw new ApplicationException(StringTable.GetString(404058));
            return uri;
        }
        /// <summary>
        /// Public form that evaluates the alternative-certificate dates against the current local
        /// time.
        /// </summary>
        public string ResolveCertificateUri(Caja caja, Sucursal sucursal, Empresa empresa)
        {
            return ResolveCertificateUri(DateTime.Now, caja, sucursal, empresa);
        }
        /// <summary>
        /// Web-service certificate URI, resolved from Empresa only using its Ws fields, with the
        /// same alternative-date rule and the same exception when nothing is configured.
        /// </summary>
        private string ResolveWsCertificateUri(DateTime now, Empresa empresa)
        {
            string uri = null;
            if (empresa != null)
            {
                if (empresa.FechaCertificadoAlternativoWs < now && !string.IsNullOrEmpty(empresa.UriCertificadoAlternativoWs))
                    uri = empresa.UriCertificadoAlternativoWs;
                else if (!string.IsNullOrEmpty(empresa.UriCertificadoWs))
                    uri = empresa.UriCertificadoWs;
            }
            if (string.IsNullOrEmpty(uri))
                throw new ApplicationException(StringTable.GetString(404058));
            return uri;
        }
        public string ResolveWsCertificateUri(Empresa empresa)
        {
            return ResolveWsCertificateUri(DateTime.Now, empresa);
        }
        /// <summary>
        /// Walks the same Caja, Sucursal, Empresa cascade for the stored password, but
        /// independently of the URI, so the password can come from a different level; for example a
        /// Caja with a URI but no password takes the Sucursal password.
        /// </summary>
        private string ResolveCertificatePassword(DateTime now, bool required, Caja caja, Sucursal sucursal, Empresa empresa)
        {
            string password = null;
            if (caja != null)
            {
                if (caja.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(caja.ClaveCertificadoAlternativo))
                    password = caja.ClaveCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(caja.ClaveCertificado))
                    password = caja.ClaveCertificado;
            }
            if (sucursal != null && password == null)
            {
                if (sucursal.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(sucursal.ClaveCertificadoAlternativo))
                    password = sucursal.ClaveCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(sucursal.ClaveCertificado))
                    password = sucursal.ClaveCertificado;
            }
            if (empresa != null && password == null)
            {
                if (empresa.FechaCertificadoAlternativo < now && !string.IsNullOrEmpty(empresa.ClaveCertificadoAlternativo))
                    password = empresa.ClaveCertificadoAlternativo;
                else if (!string.IsNullOrEmpty(empresa.ClaveCertificado))
                    password = empresa.ClaveCertificado;
            }
            // With no password found, required decides between throwing and returning null; a
            // found value is stored encrypted and is decrypted before being returned.
            if (string.IsNullOrEmpty(password))
            {
                if (required)
                    throw new ApplicationException(StringTable.GetString(404143));
                return password;
            }
            return CryptoHelper.DecryptToString(password);
        }
        public string ResolveCertificatePassword(bool required, Caja caja, Sucursal sucursal, Empresa empresa)
        {
            return ResolveCertificatePassword(DateTime.Now, required, caja, sucursal, empresa);
        }
        /// <summary>
        /// Empresa-only counterpart for the web-service certificate password, with the same
        /// required rule and decryption.
        /// </summary>
        private string ResolveWsCertificatePassword(DateTime now, bool required, Empresa empresa)
        {
            string password = null;
            if (empresa != null)
            {
                if (empresa.FechaCertificadoAlternativoWs < now && !string.IsNullOrEmpty(empresa.ClaveCertificadoAlternativoWs))
                    password = empresa.ClaveCertificadoAlternativoWs;
                else if (!string.IsNullOrEmpty(empresa.ClaveCertificadoWs))
                    password = empresa.ClaveCertificadoWs;
            }
            if (string.IsNullOrEmpty(password))
            {
                if (required)
                    throw new ApplicationException(StringTable.GetString(404143));
                return password;
            }
            return CryptoHelper.DecryptToString(password);
        }
        #endregion
        #region Administración colas de certificados Uruguay
        /// <summary>
        /// Records the serial of an expired holder, but only for CertificateInfo instances whose
        /// SignatureDate is already past; other ICfeDocument types are ignored.
        /// </summary>
        private void RegisterRevoked(ICfeDocument certHandler)
        {
            var certificateInfo = certHandler as CertificateInfo;
            if (certificateInfo != null && certificateInfo.SignatureDate < DateTime.Now)
            {
                lock (_Lock)
                {
                    // Null and empty serials are skipped; the serial is upper-cased so later
                    // lookups, which also upper-case, match regardless of case.
                    var key = certificateInfo.Certificate.GetSerialNumberString() ?? string.Empty;
                    if (!string.IsNullOrEmpty(key))
                    {
                        key = key.ToUpper();
                        if (!_certsRevocados.ContainsKey(key))
                            _certsRevocados.Add(key, certHandler.SignatureDate);
                    }
                }
            }
        }
        /// <summary>
        /// Pops the head of the pooled list for this key and returns it, or null when the key has
        /// no idle holder left.
        /// </summary>
        private ICfeDocument GetCertHandler(string key)
        {
            Logger.Debug(string.Format("{0} Solicitando certificado", key));
            ICfeDocument certHandler = null;
            if (_cache.ContainsKey(key))
            {
                lock (_Lock)
                {
                    CertificateHandlerNode certQueueEntry = _cache[key];
                    if (certQueueEntry != null)
                    {
                        // Advancing the head removes this holder from the pool; it returns there
                        // only when ReleaseCertificateHolder is called for it.
                        _cache[key] = certQueueEntry.Next;
                        certHandler = certQueueEntry.CertificateHandler;
                        Logger.Debug(string.Format("{0} Certificado {1} {2}", key, certHandler.Series, _cache[key] == null ? "último disponible" : "siguiente"));
                    }
                }
            }
            if (certHandler != null)
            {
                var now = DateTime.Now;
                //Si el certificado está deshabilitado o ya pasó la fecha de vencimiento, lo dispongo en lugar de ponerlo en cola
                if (certHandler.IssueDate > now || certHandler.SignatureDate < now)
                {
                    if (certHandler.IssueDate > now)
                        Logger.Debug(string.Format(StringTable.GetString(404593), certHandler.IssueDate, key));
                    else
                    {
                        Logger.Debug(string.Format(StringTable.GetString(404789), certHandler.SignatureDate, key));
                        //Si el certificado cacheado ya venció, lo incluyo en la lista de certificados revocados para no volver a buscar por ese serial. 
                        RegisterRevoked(certHandler);
                    }
                    certHandler.Dispose();
                    // Tries the next pooled holder for the same key; each call removes one node,
                    // so the recursion ends when the list runs out and null is returned.
                    return GetCertHandler(key);
                }
            }
            else
                Logger.Debug(string.Format("{0} No existen certificados en cache", key));
            return certHandler;
        }
        /// <summary>
        /// Loads a certificate for a MEMO key. After the four-character protocol prefix the key
        /// holds pipe-separated segments: serial, container name, and for DIR containers a file
        /// name; for example "serial|C1|cert.pfx" splits into three parts.
        /// </summary>
        private ICfeDocument GetCertHandlerPkcs11(string certSerial, string rut)
        {

            Logger.Debug(string.Format("{0} Solicitando certificado PKCS#11", certSerial));
            ICfeDocument certHandler = null;
            // Fewer than two segments, or an empty serial or container name, is a configuration
            // error raised before any container is searched.
            var certRutaSplit = certSerial.Substring(4).Split(PipeSeparator);
            if (certRutaSplit.Length < 2 || string.IsNullOrEmpty(certRutaSplit[0]) || string.IsNullOrEmpty(certRutaSplit[1]))
                throw new ConfigurationException(StringTable.GetString(405212));
            // Containers come from ParametrosManager; the name match below is case-insensitive
            // through ToUpper on both sides.
            var listDevicePkcs11 = ParametrosManager.GetInstance().ContenedoresCylarix();
            var contenedorNom = certRutaSplit[1].ToUpper();
            foreach (var contenedor in listDevicePkcs11)
            {
                if (contenedor.Nombre.ToUpper() == contenedorNom)
                {
                    // A container Uri must start with DIR or UNC in any case and be at least four
                    // characters long, because the fourth character is skipped as a separator.
                    if (contenedor.Uri.Length < 4 || (contenedor.Uri.Substring(0, 3).ToUpper() != "UNC" && contenedor.Uri.Substring(0, 3).ToUpper() != "DIR"))
                        throw new BugException("El valor de Uri de ContenedorPkcs11 Cylarix configurado debe indicar \"DIR.\" o \"UNC.\" al inicio");
                    // Drops the scheme and its separator; for DIR the rest is folder|encrypted
                    // password, for UNC it is value|slot id|encrypted password.
                    var pathDevicePkcs11 = contenedor.Uri.Substring(4).Split(PipeSeparator);
                    if (contenedor.Uri.Substring(0, 3).ToUpper() == "DIR")
                    {
                        // DIR containers read a file, so the MEMO key must carry the file name as
                        // its third segment.
                        if (certRutaSplit.Length < 3 || string.IsNullOrEmpty(certRutaSplit[2]))
                            throw new ConfigurationException(StringTable.GetString(405626));
                        var certSerialKey = certRutaSplit[0].ToUpper();
                        // A serial previously recorded as expired is refused here before any file
                        // is opened.
                        if (_certsRevocados.ContainsKey(certSerialKey))
                        {
                            Logger.Error(string.Format("El certificado {0} para el serial {1} está revocado o ya venció, no puede utilizarse", _certsRevocados[certSerialKey], certSerial));
                            throw new ApplicationException("Certificado revocado o vencido, no puede utilizarse");
                        }
                        if (certHandler == null)
                        {
                            if (pathDevicePkcs11.Length < 2 || string.IsNullOrEmpty(pathDevicePkcs11[0]) || string.IsNullOrEmpty(pathDevicePkcs11[1]))
                                throw new ConfigurationException(string.Format("Ruta inválida para la información de los Certificados con Cylarix {0}", contenedor.Nombre));

                            // The certificate file is looked up as folder\rut\file name; if the
                            // folder or the file is missing, nothing is loaded and the loop goes
                            // on to the next container with the same name.
                            string deviceLocalPath = Path.Combine(pathDevicePkcs11[0], rut);
                            if (Directory.Exists(deviceLocalPath))
                            {
                                string deviceFilePath = Path.Combine(deviceLocalPath, certRutaSplit[2]);
                                if (File.Exists(deviceFilePath))
                                {
                                    // The container's second segment is the encrypted password of
                                    // the certificate file itself.
                                    var passCylarix = CryptoHelper.DecryptToString(pathDevicePkcs11[1]);
                                    X509Certificate2 cert = null;
                                    // Without UriPkcs7 the file is read directly as a
                                    // password-protected certificate; with it, the file is a
                                    // PKCS#7 envelope that must first be decrypted with another
                                    // certificate.
                                    if (string.IsNullOrEmpty(contenedor.UriPkcs7))
                                        cert = new X509Certificate2(deviceFilePath, passCylarix, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
                                    else
                                    {
                                        ICfeDocument certContainer = null;
                                        try
                                        {
                                            // The decrypting certificate is loaded through the
                                            // public GetCertificateHolder with checkValidity false
                                            // and asPkcs11 true, so it may come from the pool or
                                            // from any protocol.
                                            certContainer = GetCertificateHolder(contenedor.UriPkcs7, string.IsNullOrEmpty(contenedor.PasswordPkcs7) ? null : CryptoHelper.DecryptToString(contenedor.PasswordPkcs7), contenedor.RutPkcs7, false, true);
                                            TElMessageDecryptor pkcs7 = new TElMessageDecryptor(null);
                                            pkcs7.CertStorage = new TElMemoryCertStorage();
                                            // The library storage needs a Pkcs11CertificateHolder
                                            // handle; a plain CertificateInfo is wrapped into one,
                                            // and any other holder type is rejected.
                                            Pkcs11CertificateHolder certHandler2 = certContainer as Pkcs11CertificateHolder;
                                            if (certHandler2 == null)
                                            {
                                                CertificateInfo certHandler3 = certContainer as CertificateInfo;
                                                if (certHandler3 == null)
                                                    throw new BugException();
                                                certHandler2 = new Pkcs11CertificateHolder(certHandler3.Certificate, false);
                                            }
                                            pkcs7.CertStorage.Add(certHandler2.CertificateHandler, true);
                                            byte[] data = File.ReadAllBytes(deviceFilePath);
                                            // First Decrypt call passes an empty buffer only to
                                            // learn the output size; the buffer is then sized to
                                            // it and the second call performs the decryption.
                                            int outputSize = 0;
                                            byte[] tmpData = new byte[0];
                                            pkcs7.Decrypt(data, ref tmpData, ref outputSize);
                                            tmpData = new byte[outputSize];
                                            Logger.Debug(string.Format("PKCS#7 longitud del certificado {0} {1}", deviceFilePath, outputSize));
                                            var ret = pkcs7.Decrypt(data, ref tmpData, ref outputSize);
                                            Logger.Debug(string.Format("PKCS#7 certificado {0} desencriptado correctamente", deviceFilePath));
                                            // A return code of 0 means success; any other code
                                            // disposes the decrypting holder and fails.
                                            if (ret == 0)
                                            {
                                                data = new byte[outputSize];

                                                // Copies just the first outputSize bytes, as
                                                // reported by the second call, so the certificate is
                                                // built from exactly the decrypted content.
                                                int index = 0;
                                                for (; index < outputSize; index++)
                                                    data[index] = tmpData[index];
                                                cert = new X509Certificate2(data, passCylarix, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
                                            }
                                            else
                                            {
                                                Logger.Error(string.Format("Al descifrar certificado (ret = {1}) {0}", deviceFilePath, ret));
                                                certContainer.Dispose();
                                                certContainer = null;
                                                throw new ApplicationException("Error en descifrado de certificado");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failure in the PKCS#7 path, including the
                                            // decrypt error thrown just above, is logged with its
                                            // cause and replaced by one generic
                                            // ApplicationException after disposing the decrypting
                                            // holder.
                                            Logger.Error(string.Format("Al utilizar PKSC#7 para desencriptar la clave privada del certificado {0}", deviceFilePath), ex);
                                            if (certContainer != null)
                                            {
                                                certContainer.Dispose();
                                                certContainer = null;
                                            }
                                            throw new ApplicationException("Error en descifrado de certificado");
                                        }
                                        finally
                                        {
                                            // Releases the decrypting holder on success as well;
                                            // the error paths set it to null first so it is
                                            // disposed only once.
                                            if (certContainer != null)
                                                certContainer.Dispose();
                                        }
                                    }
                                    certHandler = new FileCertificateHolder(certSerial, cert, Logger);
                                    var serialCylarix = cert.GetSerialNumberString() ?? string.Empty;
                                    // The loaded certificate must carry the serial named in the
                                    // key. On mismatch the file is renamed with a ".Serial."
                                    // suffix holding the real serial (rename errors are ignored)
                                    // and a configuration error is raised.
                                    if (certSerialKey != serialCylarix.ToUpper())
                                    {
                                        try
                                        {
                                            File.Move(deviceFilePath, deviceFilePath + ".Serial." + serialCylarix.ToUpper());
                                        }
                                        catch
                                        { }

                                        throw new ConfigurationException(string.Format(StringTable.GetString(406364), serialCylarix.ToUpper(), certRutaSplit[0].ToUpper()));
                                    }
                                }
                            }
                        }
                    }
                    else if (contenedor.Uri.Substring(0, 3).ToUpper() == "UNC")
                    {
                        // UNC containers need three segments and a numeric slot id in the second;
                        // the certificate is then opened through Cryptoki with the decrypted third
                        // segment as password.
                        int slotId;
                        if (pathDevicePkcs11.Length < 3 || string.IsNullOrEmpty(pathDevicePkcs11[0]) || !int.TryParse(pathDevicePkcs11[1], out slotId) || string.IsNullOrEmpty(pathDevicePkcs11[2]))
                            throw new ConfigurationException(string.Format("Ruta inválida para la información de los Certificados con Cylarix {0}", contenedor.Nombre));
                        certHandler = Pkcs11CertificateHolder.CreateFromCryptoki(string.Format(StringTable.GetString(406564), certRutaSplit[0], pathDevicePkcs11[0], slotId), CryptoHelper.DecryptToString(pathDevicePkcs11[2]), Logger, certSerial);
                    }
                    // Stops at the first container that produced a holder; a matching container
                    // that produced nothing lets the search continue.
                    if (certHandler != null)
                        break;
                }
            }
            // A holder outside its IssueDate/SignatureDate window is disposed and reported as an
            // error; only the expired case records its serial.
            if (certHandler != null)
            {
                DateTime now = DateTime.Now;
                if (certHandler.IssueDate > now || certHandler.SignatureDate < now)
                {
                    string message;
                    if (certHandler.IssueDate > now)
                        message = string.Format(StringTable.GetString(406595), certHandler.IssueDate, certSerial);
                    else
                    {
                        message = string.Format(StringTable.GetString(406729), certHandler.SignatureDate, certSerial);
                        RegisterRevoked(certHandler);
                    }
                    certHandler.Dispose();
                    throw new ApplicationException(message);
                }
            }
            // No container yielded a holder, either because none matched the name or because the
            // file and folder were absent.
            if (certHandler == null)
                throw new System.Configuration.ConfigurationErrorsException(string.Format("Configuración del informte no válida, no existe ningún origen \"{0}\" con el serial \"{1}\"", certRutaSplit[0], certRutaSplit[1]));
            Logger.Debug(string.Format("Se devuelve certificado PKCS#11 del serial {0}", certSerial));
            return certHandler;
        }
        /// <summary>
        /// Returns a pooled holder for the key when one is idle, otherwise loads it by the key's
        /// four-character protocol prefix; the password is passed on as given, without decryption.
        /// </summary>
        public ICfeDocument GetCertificateHolder(string key, string password, string rut, bool checkValidity, bool asPkcs11 = false)
        {
            var result = GetCertHandler(key);
            // A key of four characters or fewer cannot carry a protocol and a location, so with an
            // empty pool it falls through to the "does not exist" exception.
            if (result == null && key.Length > 4)
            {
                var protocol = key.Substring(0, 4).ToUpper();
                // Store-based loaders receive checkValidity themselves; asPkcs11 only reaches
                // FileCertificateHolder, and both file protocols share that loader, which gets the
                // key without its prefix as path.
                if (protocol == StringTable.GetString(407156))
                    result = StoreCertificateCredential.CreateFromStore(key, checkValidity, Logger);
                else if (protocol == StringTable.GetString(407165))
                    result = StoreCertificateHandler.LoadFromConfig(key, password, checkValidity, Logger);
                else if (protocol == StringTable.GetString(407174))
                    result = Pkcs11CertificateHolder.CreateFromCryptoki(key, password, Logger, null);
                else if (protocol == StringTable.GetString(407183) || protocol == StringTable.GetString(407192))
                    result = new FileCertificateHolder(key, key.Substring(4), password, Logger, asPkcs11);
                else if (protocol == "MEMO")
                    result = GetCertHandlerPkcs11(key, rut);
                else
                    throw new BugException(string.Format("El certificado {0} no cuenta con ningún protocol definido", key));
            }
            // With checkValidity false, a holder outside its date window is still returned, as the
            // PKCS#7 decryption in GetCertHandlerPkcs11 relies on.
            if (checkValidity && result != null)
            {
                DateTime now = DateTime.Now;
                if (result.IssueDate > now || result.SignatureDate < now)
                {
                    string message;
                    if (result.IssueDate > now)
                        message = string.Format(StringTable.GetString(406595), result.IssueDate, key);
                    else
                    {
                        message = string.Format(StringTable.GetString(406729), result.SignatureDate, key);
                        RegisterRevoked(result);
                    }
                    result.Dispose();
                    throw new ApplicationException(message);
                }
            }
            if (result == null)
                throw new ApplicationException(string.Format("El certificado {0} no existe", key));

            return result;
        }
        /// <summary>
        /// Loads directly by protocol without consulting the pool and without its own date-window
        /// check. Unlike GetCertificateHolder it decrypts the password first, and it returns null
        /// for keys of four characters or fewer.
        /// </summary>
        public ICfeDocument FindCertificateHolder(string key, string password, string rut)
        {
            ICfeDocument result = null;
            if (key.Length > 4)
            {
                var protocol = key.Substring(0, 4).ToUpper();
                if (protocol == StringTable.GetString(407156))
                    result = StoreCertificateCredential.CreateFromStore(key, true, Logger);
                else if (protocol == StringTable.GetString(407165))
                    result = StoreCertificateHandler.LoadFromConfig(key, CryptoHelper.DecryptToString(password), true, Logger);
                else if (protocol == StringTable.GetString(407174))
                    result = Pkcs11CertificateHolder.CreateFromCryptoki(key, CryptoHelper.DecryptToString(password), Logger, null);
                else if (protocol == StringTable.GetString(407183) || protocol == StringTable.GetString(407192))
                    result = new FileCertificateHolder(key, key.Substring(4), CryptoHelper.DecryptToString(password), Logger, false);
                else if (protocol == "MEMO")
                    result = GetCertHandlerPkcs11(key, rut);
                else
                    throw new BugException(string.Format("El certificado {0} no cuenta con ningún protocol definido", key));
            }
            return result;
        }
        /// <summary>
        /// Resolves key and password from configuration with a single now, so URI, password and
        /// validity are all judged at the same instant, and cfeCertificate selects the CFE or the
        /// web-service settings.
        /// </summary>
        private ICfeDocument GetCertificateHolder(Caja caja, Sucursal sucursal, Empresa empresa, bool cfeCertificate)
        {
            DateTime now = DateTime.Now;
            string key = cfeCertificate ? ResolveCertificateUri(now, caja, sucursal, empresa) : ResolveWsCertificateUri(now, empresa);
            var result = GetCertHandler(key);
            // The password is required (an exception if missing) only for the file protocols;
            // store and Cryptoki loads accept a null password.
            if (result == null && key.Length > 4)
            {
                var protocol = key.Substring(0, 4).ToUpper();
                if (protocol == StringTable.GetString(407156))
                    result = StoreCertificateCredential.CreateFromStore(key, true, Logger);
                else if (protocol == StringTable.GetString(407165))
                    result = StoreCertificateHandler.LoadFromConfig(key, cfeCertificate ? ResolveCertificatePassword(now, false, caja, sucursal, empresa) : ResolveWsCertificatePassword(now, false, empresa), true, Logger);
                else if (protocol == StringTable.GetString(407174))
                    result = Pkcs11CertificateHolder.CreateFromCryptoki(key, cfeCertificate ? ResolveCertificatePassword(now, false, caja, sucursal, empresa) : ResolveWsCertificatePassword(now, false, empresa), Logger, null);
                else if (protocol == StringTable.GetString(407183) || protocol == StringTable.GetString(407192))
                    result = new FileCertificateHolder(key, key.Substring(4), cfeCertificate ? ResolveCertificatePassword(now, true, caja, sucursal, empresa) : ResolveWsCertificatePassword(now, true, empresa), Logger, false);
                else if (protocol == "MEMO")
                    result = GetCertHandlerPkcs11(key, empresa.Rut);
                else
                    throw new BugException(string.Format("El certificado {0} no cuenta con ningún protocol definido", key));
            }
            // Pooled and freshly loaded holders alike must be inside their date window; otherwise
            // they are disposed and an ApplicationException is raised.
            if (result != null)
            {
                if (result.IssueDate > now || result.SignatureDate < now)
                {
                    string message;
                    if (result.IssueDate > now)
                        message = string.Format(StringTable.GetString(406595), result.IssueDate, key);
                    else
                    {
                        message = string.Format(StringTable.GetString(406729), result.SignatureDate, key);
                        RegisterRevoked(result);
                    }
                    result.Dispose();
                    throw new ApplicationException(message);
                }
            }
            if (result == null)
                throw new ApplicationException(string.Format("El certificado {0} no existe", key));
            // The RUT or BPS extracted from the holder's Number must belong to the issuing Empresa
            // before the holder is returned.
            var retCert = BelreVex.Cfe.Common.Utils.CertUtils.GetRutOrBps(result.Number) ?? string.Empty;
            retCert = retCert.ToLower();
            // Accepted shape is 15 characters after lowercasing, starting with "uy." or "2.5"; for
            // "uy.123456789012" the twelve characters after the prefix are compared with
            // empresa.Rut.
            if (retCert.Length == 15 && (retCert.Substring(0, 3) == "uy." || retCert.Substring(0, 3) == "2.5"))
            {
                if (retCert.Substring(3) == empresa.Rut)
                    return result;
            }
            // Any other shape or a different RUT ends in an exception that shows both values and
            // the key.
            throw new ApplicationException(string.Format("El rut o bps del certificado ({0}) no coincide con el emisor ({1}), {2}", retCert, empresa.Rut, key));

        }
        /// <summary>
        /// Gives a holder back after use: holders whose IsSigned is true and IsValid false are
        /// pooled under their Status as key, all others are disposed; null is ignored.
        /// </summary>
        public void ReleaseCertificateHolder(ICfeDocument ch)
        {
            if (ch == null)
                return;
            if (ch.IsSigned && !ch.IsValid)
            {
                var key = ch.Status;
                Logger.Debug(string.Format("{0} Disponibilizando certificado {1}", key, ch.Series));
                lock (_Lock)
                {
                    if (_cache.ContainsKey(key))
                    {
                        // The returned holder becomes the new head, so the most recently released
                        // holder is the first one GetCertHandler hands out.
                        _cache[key] = new CertificateHandlerNode { CertificateHandler = ch, Next = _cache[key] };
                        Logger.Debug(string.Format("{0} Receptando certificado {1} al final de la cola", key, ch.Series));
                    }
                    else
                    {
                        _cache.Add(key, new CertificateHandlerNode { CertificateHandler = ch });
                        Logger.Debug(string.Format("{0} Receptando primer certificado {1} de la cola", key, ch.Series));
                    }
                }
            }
            else
                ch.Dispose();
        }
        /// <summary>
        /// Obtiene certificado respetando la configuración recibida. Para ello sigue el siguiente orden de búsqueda:
        /// Configuración Caja / Configuración Sucursal / Configuración Empresa
        /// </summary>
        /// <param name="caja">Configuración de la caja.</param>
        /// <param name="sucursal">Configuración de la sucursal.</param>
        /// <param name="empresa">Configuración de la empresa.</param>
        /// <returns>Contenedor del certificado.</returns>
        /// <exception cref="ApplicationException">En caso de no existir configuración o conseguir el certificado.</exception>
        /// <exception cref="ConfigurationException">Si la configuración del certificado no es válida.</exception>
        public ICfeDocument GetValidCertificateHolder(Caja caja, Sucursal sucursal, Empresa empresa)
        {
            return GetCertificateHolder(caja, sucursal, empresa, true);
        }
        public ICfeDocument GetValidCertificateHolder(Empresa empresa)
        {
            return GetCertificateHolder(null, null, empresa, true);
        }
        public ICfeDocument GetCertificateHolderUnchecked(Empresa empresa)
        {
            return GetCertificateHolder(null, null, empresa, false);
        }
        #endregion
        #region Obtención de certificado a través de CAs permitidas en Dgi
        /// <summary>
        /// Returns the allowed CA list, reloading it from CaValida.GetAll when it is missing or its
        /// load time is more than three minutes old in UTC.
        /// </summary>
        public List<CaValida> GetCaValidas()
        {
            var now = DateTime.UtcNow;
            var cacheTime = now - _ValidCAsCacheDateTime;
            if (_ValidCAsCache == null || cacheTime.TotalMinutes > 3)
            {
                lock (_Lock)
                {
                    // Re-checked under the lock so threads queued on the same stale list do not
                    // all reload it.
                    if (_ValidCAsCache == null || cacheTime.TotalMinutes > 3)
                    {
                        _ValidCAsCache = CaValida.GetAll();
                        _ValidCAsCacheDateTime = now;
                    }
                }
            }
            return _ValidCAsCache;
        }
        /// <summary>
        /// Pins a caller-supplied list: with the load time at MaxValue, now minus it is negative
        /// and never exceeds three minutes, so no reload happens while the list is non-null;
        /// passing null makes the next call reload.
        /// </summary>
        public void SetCaValidas(List<CaValida> certSignValidCAs)
        {
            _ValidCAsCacheDateTime = DateTime.MaxValue;
            this._ValidCAsCache = certSignValidCAs;
        }
        /// <summary>
        /// Matches the certificate's Issuer string against each CA Subject with exact,
        /// case-sensitive string equality.
        /// </summary>
        public bool IsIssuedByKnownCa(X509Certificate2 certificate)
        {
            return GetCaValidas().Any(ca => certificate.Issuer == ca.Subject);
        }
        /// <summary>
        /// Valida que el certificado pertenezca a una CA reconocida por Agesic como válida.
        /// Una vez validada la CA, construye la cadena de certificación del certificado; si
        /// la construcción no es exitosa por no poder verificarse la revocación, reintenta en
        /// modo RevocationMode.Offline y luego RevocationMode.NoCheck.
        /// </summary>
        /// <param name="certificate">Certificado a validar</param>
        /// <param name="moment">Momento de verificación de la cadena</param>
        /// <exception cref="ApplicationException">En caso de error de validación</exception>
        public void ValidateCertificateChain(X509Certificate2 certificate, DateTime moment)
        {
            if (!IsIssuedByKnownCa(certificate))
                throw new ApplicationException("El certificado emisor debe pertenecer a una CA aprobada por AGESIC. El asociado al XML que se procesa no está en la lista retornada por el WebServices de autoconsulta de AGESIC.");


            // First attempt uses the chain defaults, which in .NET means online revocation
            // checking, evaluated at the given moment.
            var chain = new X509Chain() { ChainPolicy = { VerificationTime = moment } };
            if (!chain.Build(certificate))
            {
                //Logging inicial.
                var logUnit = new LogUnit("Error en la validación del certificado.");
                logUnit.Messages.Add(string.Format("ChainPolicy.RevocationFlag = {0}", chain.ChainPolicy.RevocationFlag));
                logUnit.Messages.Add(string.Format("ChainPolicy.RevocationMode = {0}", chain.ChainPolicy.RevocationMode));
                logUnit.Messages.Add(string.Format("ChainPolicy.VerificationFlags = {0}", chain.ChainPolicy.VerificationFlags));
                logUnit.Messages.Add(string.Format("ChainPolicy.VerificationTime = {0}", chain.ChainPolicy.VerificationTime));

                logUnit.Messages.Add(string.Format("chainStatus.Length {0}", chain.ChainStatus.Length));
                logUnit.Messages.Add(string.Format("chain.ChainPolicy.ApplicationPolicy.Count {0}", chain.ChainPolicy.ApplicationPolicy.Count));
                logUnit.Messages.Add(string.Format("chain.ChainPolicy.CertificatePolicy.Count {0}{1}", chain.ChainPolicy.CertificatePolicy.Count, Environment.NewLine));

                logUnit.Messages.Add("Chain Elements");
                logUnit.Messages.Add(string.Format("chain.ChainElements.Count {0}", chain.ChainElements.Count));
                logUnit.Messages.Add(string.Format("chain.ChainElements.IsSynchronized {0}{1}", chain.ChainElements.IsSynchronized, Environment.NewLine));

                // Becomes true when some chain element reports only revocation problems, meaning
                // every one of its statuses is RevocationStatusUnknown or OfflineRevocation.
                bool onlineRevocationStatusUnknown = false;
                foreach (X509ChainElement chainElement in chain.ChainElements)
                {
                    logUnit.Messages.Add(string.Format("Issuer Name: {0}", chainElement.Certificate.Issuer));
                    logUnit.Messages.Add(string.Format("Valid until: {0}", chainElement.Certificate.NotAfter));
                    logUnit.Messages.Add(string.Format("Is valid? {0}", chainElement.Certificate.Verify()));
                    logUnit.Messages.Add(string.Format("chainElementStatus.Length {0}", chainElement.ChainElementStatus.Length));
                    logUnit.Messages.Add(string.Format("chainElement.Information {0}", chainElement.Information));
                    logUnit.Messages.Add(string.Format("chainElement.Certificate.Extensions.Count {0}{1}", chainElement.Certificate.Extensions.Count, Environment.NewLine));

                    if (chainElement.ChainElementStatus.Length > 0)
                    {
                        // One status of any other kind, for example NotTimeValid beside
                        // RevocationStatusUnknown, rules this element out as a revocation-only
                        // failure.
                        bool revocationStatusUnknown = true;
                        foreach (X509ChainStatus chainElementStatus in chainElement.ChainElementStatus)
                        {
                            logUnit.Messages.Add(string.Format("chain.ChainStatus {0}:{1}", chainElementStatus.Status, chainElementStatus.StatusInformation));
                            if (chainElementStatus.Status != X509ChainStatusFlags.RevocationStatusUnknown && chainElementStatus.Status != X509ChainStatusFlags.OfflineRevocation)
                                revocationStatusUnknown = false;

                        }
                        if (revocationStatusUnknown)
                            onlineRevocationStatusUnknown = true;
                    }
                }
                //Se loguea la información inicial.
                Logger.Warn(logUnit);

                // The chain is retried with weaker revocation checks only when revocation lookup
                // is among the failures; any other failure goes straight to the final exception.
                if (onlineRevocationStatusUnknown)
                {
                    Logger.Warn("Reintentando la validación del certificado con modo RevocationMode.Offline.");
                    //Intenta con RevocationMode = Offline
                    chain = new X509Chain() { ChainPolicy = { VerificationTime = moment, RevocationMode = X509RevocationMode.Offline } };
                    //Si la validación de la cadena fue correcta retorna.
                    if (chain.Build(certificate))
                        return;
                    // Same diagnostics as the first attempt, this time for the offline build, so
                    // the log shows why each attempt failed.
                    logUnit = new LogUnit("Error en la validación del certificado.");
                    logUnit.Messages.Add(string.Format("ChainPolicy.RevocationFlag = {0}", chain.ChainPolicy.RevocationFlag));
                    logUnit.Messages.Add(string.Format("ChainPolicy.RevocationMode = {0}", chain.ChainPolicy.RevocationMode));
                    logUnit.Messages.Add(string.Format("ChainPolicy.VerificationFlags = {0}", chain.ChainPolicy.VerificationFlags));
                    logUnit.Messages.Add(string.Format("ChainPolicy.VerificationTime = {0}", chain.ChainPolicy.VerificationTime));

                    logUnit.Messages.Add(string.Format("chainStatus.Length {0}", chain.ChainStatus.Length));
                    logUnit.Messages.Add(string.Format("chain.ChainPolicy.ApplicationPolicy.Count {0}", chain.ChainPolicy.ApplicationPolicy.Count));
                    logUnit.Messages.Add(string.Format("chain.ChainPolicy.CertificatePolicy.Count {0}{1}", chain.ChainPolicy.CertificatePolicy.Count, Environment.NewLine));

                    logUnit.Messages.Add("Chain Elements");
                    logUnit.Messages.Add(string.Format("chain.ChainElements.Count {0}", chain.ChainElements.Count));
                    logUnit.Messages.Add(string.Format("chain.ChainElements.IsSynchronized {0}{1}", chain.ChainElements.IsSynchronized, Environment.NewLine));
                    // Recomputed from the offline build so the NoCheck retry happens only if
                    // revocation status is still the problem.
                    onlineRevocationStatusUnknown = false;
                    foreach (X509ChainElement chainElement in chain.ChainElements)
                    {
                        logUnit.Messages.Add(string.Format("Issuer Name: {0}", chainElement.Certificate.Issuer));
                        logUnit.Messages.Add(string.Format("Valid until: {0}", chainElement.Certificate.NotAfter));
                        logUnit.Messages.Add(string.Format("Is valid? {0}", chainElement.Certificate.Verify()));
                        logUnit.Messages.Add(string.Format("chainElementStatus.Length {0}", chainElement.ChainElementStatus.Length));
                        logUnit.Messages.Add(string.Format("chainElement.Information {0}", chainElement.Information));
                        logUnit.Messages.Add(string.Format("chainElement.Certificate.Extensions.Count {0}{1}", chainElement.Certificate.Extensions.Count, Environment.NewLine));

                        if (chainElement.ChainElementStatus.Length > 0)
                        {
                            bool revocationStatusUnknown = true;
                            foreach (X509ChainStatus chainElementStatus in chainElement.ChainElementStatus)
                            {
                                logUnit.Messages.Add(string.Format("chain.ChainStatus {0}:{1}", chainElementStatus.Status, chainElementStatus.StatusInformation));
                                if (chainElementStatus.Status != X509ChainStatusFlags.RevocationStatusUnknown && chainElementStatus.Status != X509ChainStatusFlags.OfflineRevocation)
                                    revocationStatusUnknown = false;
                            }
                            if (revocationStatusUnknown)
                                onlineRevocationStatusUnknown = true;
                        }
                    }
                    Logger.Warn(logUnit);
                    if (onlineRevocationStatusUnknown)
                    {
                        Logger.Warn("Reintentando la validación del certificado con modo RevocationMode.NoCheck.");
                        //Intenta con RevocationMode = NoCheck
                        chain = new X509Chain() { ChainPolicy = { VerificationTime = moment, RevocationMode = X509RevocationMode.NoCheck } };
                        //Si la validación de la cadena fue correcta retorna.
                        if (chain.Build(certificate))
                            return;

                        logUnit = new LogUnit("Error en la validación del certificado.");
                        logUnit.Messages.Add(string.Format("ChainPolicy.RevocationFlag = {0}", chain.ChainPolicy.RevocationFlag));
                        logUnit.Messages.Add(string.Format("ChainPolicy.RevocationMode = {0}", chain.ChainPolicy.RevocationMode));
                        logUnit.Messages.Add(string.Format("ChainPolicy.VerificationFlags = {0}", chain.ChainPolicy.VerificationFlags));
                        logUnit.Messages.Add(string.Format("ChainPolicy.VerificationTime = {0}", chain.ChainPolicy.VerificationTime));

                        logUnit.Messages.Add(string.Format("chainStatus.Length {0}", chain.ChainStatus.Length));
                        logUnit.Messages.Add(string.Format("chain.ChainPolicy.ApplicationPolicy.Count {0}", chain.ChainPolicy.ApplicationPolicy.Count));
                        logUnit.Messages.Add(string.Format("chain.ChainPolicy.CertificatePolicy.Count {0}{1}", chain.ChainPolicy.CertificatePolicy.Count, Environment.NewLine));

                        logUnit.Messages.Add("Chain Elements");
                        logUnit.Messages.Add(string.Format("chain.ChainElements.Count {0}", chain.ChainElements.Count));
                        logUnit.Messages.Add(string.Format("chain.ChainElements.IsSynchronized {0}{1}", chain.ChainElements.IsSynchronized, Environment.NewLine));
                        // Last attempt: statuses are only logged, since no further retry follows.
                        foreach (X509ChainElement chainElement in chain.ChainElements)
                        {
                            logUnit.Messages.Add(string.Format("Issuer Name: {0}", chainElement.Certificate.Issuer));
                            logUnit.Messages.Add(string.Format("Valid until: {0}", chainElement.Certificate.NotAfter));
                            logUnit.Messages.Add(string.Format("Is valid? {0}", chainElement.Certificate.Verify()));
                            logUnit.Messages.Add(string.Format("chainElementStatus.Length {0}", chainElement.ChainElementStatus.Length));
                            logUnit.Messages.Add(string.Format("chainElement.Information {0}", chainElement.Information));
                            logUnit.Messages.Add(string.Format("chainElement.Certificate.Extensions.Count {0}{1}", chainElement.Certificate.Extensions.Count, Environment.NewLine));

                            foreach (X509ChainStatus chainElementStatus in chainElement.ChainElementStatus)
                                logUnit.Messages.Add(string.Format("chain.ChainStatus {0}:{1}", chainElementStatus.Status, chainElementStatus.StatusInformation));
                        }
                        Logger.Warn(logUnit);

                        // Thrown when even the build without revocation checks fails; the two
                        // throws below cover an offline failure with no revocation cause and a
                        // first failure with no revocation cause.
                        throw new ApplicationException("Ningún intento de validación del certificado en cadena fue exitoso. Por detalles ver el log.");
                    }
                    throw new ApplicationException("Ningún intento de validación del certificado en cadena fue exitoso. Por detalles ver el log.");
                }
                throw new ApplicationException("Ningún intento de validación del certificado en cadena fue exitoso. Por detalles ver el log.");
            }
        }
        #endregion

        #region Obtención de certificado a través de la fecha correspondiente
        /// <summary>
        /// Returns the DGI certificate valid at now, from the cached copy when its
        /// NotBefore/NotAfter window still covers now, otherwise from the certificates the DAL
        /// reports as valid for that day.
        /// </summary>
        public X509Certificate2 GetValidDgiCertificate(IDalServices dal, DateTime now)
        {
            // Read once into a local so the window check and the returned value refer to the same
            // object even if another thread replaces the field.
            var certCachado = _ulocaliza2;
            if (certCachado != null)
            {
                if (now >= certCachado.NotBefore && now <= certCachado.NotAfter)
                    return certCachado;
            }
            List<CertificadoDgi> certificadosCmp;
            // The day is passed as a yyyyMMdd integer: year times 10000 plus month times 100 plus
            // day, so month 3 and day 7 add 307; the transaction descriptor is disposed right
            // after the query.
            using (var tdInfo = dal.GetTransactionDescriptor(false))
                certificadosCmp = dal.ObtenerCertificadosDgiValidos(tdInfo, now.Year * 10000 + now.Month * 100 + now.Day);
            lock (_Lock)
            {
                // Cleared first so, when no candidate covers now, null is both cached and
                // returned.
                _ulocaliza2 = null;
                if (certificadosCmp != null && certificadosCmp.Count > 0)
                {
                    foreach (var certDgi in certificadosCmp)
                    {
                        // Each candidate is stored as Base64 DER text; the first whose own window
                        // covers now is cached and the rest are skipped.
                        X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(certDgi.Certificado));
                        if (now >= cert.NotBefore && now <= cert.NotAfter)
                        {
                            _ulocaliza2 = cert;
                            break;
                        }
                    }
                }
                return _ulocaliza2;
            }
        }
        #endregion
        #endregion
    }
}
