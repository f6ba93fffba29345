/*
 * Exposes system-administration operations behind a WCF service. Most of them delegate to
 * ParametrosManager, to the data-access services taken from DalFactoryProvider, or to
 * CertificateManager. Certificate operations scan Windows stores, PKCS#11 tokens or folder-based
 * containers. They keep a certificate only if its issuer matches, it has not expired, and a
 * 15-character identifier ends in the RUT; some of them also import, re-export or PKCS#7-encrypt
 * PFX files. Licence operations sign a request, send it through a WCF client whose proxy comes
 * from arguments or global settings, and store the returned licence in one transaction that can
 * switch DGI endpoints between production and test. Service, scheduler, mail, FTP and home-screen
 * queries read a UcfeKernel fetched lazily under a lock shared with the gateway provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Quartz;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex;
using Trx.Utilities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.Sumpays;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Modulos;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Core.ServiciosLicenciamientoUcfe;
using BelreVex.Cfe.Core.Mail;
using SBMessages;
using SBCustomCertStorage;
using KellermanSoftware.NetSFtpLibrary;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Exceptions that leave any operation are converted to faults by CfeServiceFaultProvider, and
    /// fault contracts are not enforced. That is why operations here simply throw
    /// ApplicationException, ConfigurationException or BugException instead of declaring fault
    /// types.
    /// </summary>
    [global::BelreVex.Cfe.Core.Services.Wcf.ErrorHandlingBehavior(EnforceFaultContract = false, ExceptionToFaultConverter = typeof(global::BelreVex.Cfe.Core.Services.Wcf.CfeServiceFaultProvider))]
    public class SystemServices : BaseServices, ISystemServices
    {
        private const string NombreEntornoTest = "ServiciosWebLicenciamientoUcfeTest";
        private const string NombreEntornoProduccion = "ServiciosWebLicenciamientoUcfe";
        private const string UrlProduccion = "https://licenciamiento.example/ServiciosWebLicenciamientoUcfe/ServiciosWebLicenciamientoUcfe.svc";
        private const string UrlTesting = "http://licenciamiento-test.example:48080/ServiciosWebLicenciamientoUcfe/ServiciosWebLicenciamientoUcfe.svc";
        private const string SaltParaMd5 = "SALT_PLACEHOLDER";
        /// <summary>
        /// Set at most once by GetKernel. It is volatile so that the unlocked first check of the
        /// double-checked lock sees a fully published reference from another thread.
        /// </summary>
        private volatile UcfeKernel myUcfeKernel;
        /// <summary>
        /// Resolved once in the constructor and shared by every operation that opens a transaction
        /// descriptor.
        /// </summary>
        private readonly IDalServices myDalServices;
        /// <summary>
        /// Created on first read of Logger unless a logger has been injected through the setter.
        /// </summary>
        private ILogger myLogger;
        /// <summary>
        /// Built lazily by ProveedorGateway; it turns a certificate holder into a DGI gateway for
        /// the remote queries.
        /// </summary>
        private IGatewayProvider proveedorGateway;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string loggerName;
        /// <summary>
        /// Despite its name, this lock guards creation of both the gateway provider and the kernel
        /// reference.
        /// </summary>
        private readonly object padlockLogger = new object();


        /// <summary>
        /// Only the data-access services are resolved eagerly; the logger, the gateway provider and
        /// the kernel are created on first use.
        /// </summary>
        public SystemServices()
        {
            myDalServices = DalFactoryProvider.GetInstance().GetDalServices();
        }

        // Read when used (by the licence requests only), not when the class loads.
        private static string entornoLicenciaTest { get { return StringTable.Get(203961); } }
        private static string entornoLicenciaProduccion { get { return StringTable.Get(91656); } }
        private static string entornoLicenciaHomologacion { get { return StringTable.Get(203970); } }

        public string LoggerName
        {
            get { return this.loggerName; }
            set { this.loggerName = value; }
        }

        /// <summary>
        /// LoggerName only matters before the first read: once a logger is cached, changing the
        /// name does not replace it. With no name set, a fixed default logger name is used.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                if (this.myLogger == null)
                    this.myLogger = LogManager.GetLogger(this.LoggerName ?? "BelreVex.UCFE.Logger");
                return this.myLogger;
            }
            set
            {
                this.myLogger = value;
            }
        }

        /// <summary>
        /// The first access builds a SenderFactory bound to whatever Logger returns at that moment.
        /// The setter replaces the provider under the same lock, so a later injection also changes
        /// the gateways built for remote queries.
        /// </summary>
        private IGatewayProvider ProveedorGateway
        {
            get
            {
                if (this.proveedorGateway == null)
                {
                    lock (padlockLogger)
                    {
                        if (this.proveedorGateway == null)
                            this.proveedorGateway = new SenderFactory(Logger);
                    }
                }
                return this.proveedorGateway;
            }
            set
            {
                lock (padlockLogger)
                {
                    this.proveedorGateway = value;
                }
            }
        }

        public List<DescriptorDeTipo> ObtenerTiposQueImplementanInterfaz(string nombreInterfaz)
        {
            return SystemUtils.ObtenerTiposQueImplementanInterfaz(nombreInterfaz, this.Logger);
        }
        /// <summary>
        /// Throws a new instance of the named exception type, so errors can be raised on purpose
        /// through the service boundary and its fault conversion. It never returns normally.
        /// </summary>
        public void SimularExcepcion(string nombreTipoCalificado)
        {
            // Type.GetType needs an assembly-qualified name unless the type lives in the core
            // library or in the calling assembly; otherwise it returns null and the first error
            // below is raised.
            Type tipoExcepcion = Type.GetType(nombreTipoCalificado);
            if (tipoExcepcion == null)
                throw new InvalidOperationException("No existe ningún tipo de excepción con ese nombre!");
            Exception e;
            try
            {
                // CreateInstance fails for types without a public parameterless constructor and
                // for abstract types, and that failure is wrapped below. A constructible type that
                // is not an exception yields null through the as-cast and is reported by the next
                // check.
                e = Activator.CreateInstance(tipoExcepcion) as Exception;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("El tipo indicado debe ser una excepción! Si es correcto, revise que tenga un constructor sin parámetros.", ex);
            }
            if (e == null)
                throw new InvalidOperationException("El tipo indicado debe ser una excepción!");
            throw e;
        }

        /// <summary>
        /// Filters one certificate and appends it to retValue when it qualifies, returning the new
        /// entry so callers can stamp extra fields such as FileName. Otherwise it returns null. It
        /// checks, in order: the issuer contains one of two configured strings, the certificate has
        /// not expired, and the lowercase RUT/BPS identifier has 15 characters, one of two
        /// 3-character prefixes and a 12-character tail equal to rut. For example, a 15-character
        /// identifier with a matching prefix is accepted only when its last 12 characters equal rut
        /// exactly.
        /// </summary>
        private InfoCertificado agregarCertSiEsValido(X509Certificate2 certificado, List<InfoCertificado> retValue, string rut)
        {
            if (certificado.IssuerName.Name != null && (certificado.IssuerName.Name.Contains(StringTable.Get(189770)) ||
                    certificado.IssuerName.Name.Contains(StringTable.Get(189811))))
            {
                if (certificado.NotAfter < DateTime.Now)
                    return null; // certificado vencido

                string rutOrBps = global::BelreVex.Cfe.Common.Utils.CertUtils.GetRutOrBps(certificado) ?? string.Empty;
                // The identifier is lowercased but rut is not, so a rut containing uppercase
                // letters never matches; digit-only RUTs are unaffected.
                rutOrBps = rutOrBps.ToLower();
                if (rutOrBps.Length == 15 && (rutOrBps.Substring(0, 3) == StringTable.Get(189824) ||
                        rutOrBps.Substring(0, 3) == StringTable.Get(189831)) &&
                        rutOrBps.Substring(3) == rut)
                {
                    string serial = certificado.SerialNumber ?? string.Empty;
                    serial = serial.ToUpper();
                    // Duplicates are detected by uppercase serial number across everything already
                    // in the list. The first copy seen wins, so when both stores hold a
                    // certificate, the LocalMachine entry is kept.
                    if (retValue.All(c => c.Sn.ToUpper() != serial))
                    {
                        var wrapper = new InfoCertificado()
                        {
                            Cn = global::BelreVex.Cfe.Common.Utils.CertUtils.GetCn(certificado),
                            Sn = serial,
                            ValidFrom = certificado.NotBefore,
                            ValidTo = certificado.NotAfter,
                            IssuerName = certificado.IssuerName.Name
                        };
                        retValue.Add(wrapper);

                        return wrapper;
                    }
                }
            }

            return null;
        }

        private void AgregarCertificadosValidos(StoreLocation storeLocation, List<InfoCertificado> retValue, string rut)
        {
            // Certificates returns a collection taken while the store is open, so walking it after
            // Close still works. Opening ReadOnly needs no write permission on the machine store.
            X509Store store = new X509Store(StoreName.My, storeLocation);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certs = store.Certificates;
            store.Close();
            foreach (X509Certificate2 certificado in certs)
            {
                agregarCertSiEsValido(certificado, retValue, rut);
            }
        }

        /// <summary>
        /// LocalMachine is scanned before CurrentUser, which decides which copy survives
        /// de-duplication. The result is an empty list when nothing qualifies.
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidos(string rut)
        {
            List<InfoCertificado> retValue = new List<InfoCertificado>();
            AgregarCertificadosValidos(StoreLocation.LocalMachine, retValue, rut);
            AgregarCertificadosValidos(StoreLocation.CurrentUser, retValue, rut);

            return retValue;
        }

        /// <summary>
        /// Lists qualifying certificates from a PKCS#11 token. The password arrives encrypted and
        /// is decrypted here, and the token library is closed when the using block ends. Each
        /// certificate is exported to a stream and re-parsed as X509Certificate2 so the same filter
        /// as the Windows stores applies.
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidosPkcs11(string rut, string libreria, int slot, string passwordEncriptada)
        {
            CertificateManager.GetInstance();
            var passPlana = CryptoHelper.DecryptToString(passwordEncriptada);
            using (var certStoragePkcs11 = Pkcs11CertificateHolder.LoadAndOpenLibrary(libreria, slot, passPlana, Logger))
            {
                List<InfoCertificado> retValue = new List<InfoCertificado>();
                int cntCerts = certStoragePkcs11.Count;
                for (int i = 0; i < cntCerts; i++)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        certStoragePkcs11.GetCertificates(i).SaveToStream(stream);
                        var wrapper = agregarCertSiEsValido(new X509Certificate2(stream.ToArray()), retValue, rut);
                        // All entries in the list are re-stamped on every pass, so when the loop
                        // ends each returned certificate carries this library and slot.
                        foreach (var item in retValue)
                        {
                            item.Pkcs11Library = libreria;
                            item.Pkcs11Slot = slot;
                        }
                    }
                }

                return retValue;
            }
        }

        /// <summary>
        /// Returns container names for the current environment only: testing containers on a
        /// testing installation, the others otherwise. It is an empty array when no containers are
        /// configured, and it throws when the installation is not the cloud service.
        /// </summary>
        public string[] ObtenerListaContenedoresCylarix()
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(StringTable.Get(189838));
            List<string> retValue = new List<string>();
            ContenedorCylarix[] contenedores = ParametrosManager.GetInstance().ContenedoresCylarix();
            if (contenedores != null)
            {
                foreach (ContenedorCylarix contenedor in contenedores)
                {
                    if (EsInstalacionDeTesting())
                    {
                        if (contenedor.EsTesting)
                            retValue.Add(contenedor.Nombre);
                    }
                    else if (!contenedor.EsTesting)
                        retValue.Add(contenedor.Nombre);
                }
            }
            return retValue.ToArray();
        }

        /// <summary>
        /// A container Uri must have at least four characters and start, case-insensitively, with
        /// one of two 3-character kind prefixes. Callers then use Substring(4) to skip the prefix
        /// plus one separator character. Any other shape is a BugException because the
        /// configuration is unusable.
        /// </summary>
        private void validarUriContenedor(ContenedorCylarix contenedor)
        {
            if (contenedor.Uri.Length < 4 ||
                    (contenedor.Uri.Substring(0, 3).ToUpper() != StringTable.Get(190006) &&
                    contenedor.Uri.Substring(0, 3).ToUpper() != StringTable.Get(190013)))
                throw new BugException(StringTable.Get(190020));
        }

        /// <summary>
        /// Builds the per-RUT subfolder and requires it to resolve strictly inside the base folder.
        /// Both paths are made absolute and the base gets a trailing separator before a
        /// case-insensitive prefix test. For example, with base C:\certs, a rut of ..\x resolves to
        /// C:\x, which does not start with C:\certs\, so it is rejected. An empty rut or "."
        /// resolves to C:\certs itself and is also rejected.
        /// </summary>
        private static string combinarCarpetaRut(string carpetaBase, string rut)
        {
            string carpetaRut = Path.Combine(carpetaBase, rut);
            string baseCompleta = Path.GetFullPath(carpetaBase);
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseCompleta.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                baseCompleta += Path.DirectorySeparatorChar;
            string rutaCompleta = Path.GetFullPath(carpetaRut);
            if (!rutaCompleta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase) || rutaCompleta.Length == baseCompleta.Length)
                throw new ArgumentException("El RUT indicado no es válido.", "rut");
            return carpetaRut;
        }

        /// <summary>
        /// Folder-kind container Uris split into a folder and an encrypted password; extra parts
        /// are ignored, but fewer than two, or an empty one, is a configuration error naming the
        /// container.
        /// </summary>
        private static void validarPartesUriArchivos(string[] partes, ContenedorCylarix contenedor)
        {
            if (partes.Length < 2 || string.IsNullOrEmpty(partes[0]) || string.IsNullOrEmpty(partes[1]))
                throw new ConfigurationException(string.Format(StringTable.Get(191021), contenedor.Nombre));
        }

        /// <summary>
        /// Container names are compared case-insensitively and the first match decides. The answer
        /// is true only for the folder kind (the prefix whose Uri holds a folder and a password)
        /// when imports are enabled on it. An unknown name gives false rather than an error.
        /// </summary>
        public bool ContenedorCylarixPermiteImportarCertificado(string contenedor)
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(StringTable.Get(189838));
            contenedor = contenedor.ToUpper();
            ContenedorCylarix[] contenedores = ParametrosManager.GetInstance().ContenedoresCylarix();
            if (contenedores != null)
            {
                foreach (ContenedorCylarix item in contenedores)
                {
                    if (item.Nombre.ToUpper() == contenedor)
                    {
                        validarUriContenedor(item);
                        return item.Uri.Substring(0, 3).ToUpper() == StringTable.Get(190013) && item.PermiteImportarCertificados;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The extension is uppercased before it is compared with two configured values, so letter
        /// case of the file name does not matter. A name with no extension becomes an empty string
        /// and is rejected.
        /// </summary>
        private static void validarExtensionArchivoCertificado(string nombreArchivo)
        {
            string extension = Path.GetExtension(nombreArchivo);
            extension = string.IsNullOrEmpty(extension) ? string.Empty : extension.ToUpper();
            if (extension != StringTable.Get(190125) && extension != StringTable.Get(190134))
                throw new ApplicationException(StringTable.Get(190143));
        }

        /// <summary>
        /// Same identifier rule as the filter in agregarCertSiEsValido: 15 lowercase characters,
        /// one of two prefixes, tail equal to rut.
        /// </summary>
        private static bool correspondeARut(X509Certificate2 certificado, string rut)
        {
            string rutOrBps = CertUtils.GetRutOrBps(certificado) ?? string.Empty;
            rutOrBps = rutOrBps.ToLower();
            return rutOrBps.Length == 15 &&
                (rutOrBps.Substring(0, 3) == StringTable.Get(189824) || rutOrBps.Substring(0, 3) == StringTable.Get(189831)) &&
                rutOrBps.Substring(3) == rut;
        }

        /// <summary>
        /// Runs the same three tests as the listing filter, but throws a distinct
        /// ApplicationException for each instead of skipping, in this order: issuer, expiry, RUT.
        /// </summary>
        private static void validarCertificadoAImportar(X509Certificate2 certificado, string rut)
        {
            if (certificado.IssuerName.Name == null ||
                    (!certificado.IssuerName.Name.Contains(StringTable.Get(189770)) &&
                    !certificado.IssuerName.Name.Contains(StringTable.Get(189811))))
                throw new ApplicationException(StringTable.Get(190519));
            if (certificado.NotAfter < DateTime.Now)
                throw new ApplicationException(StringTable.Get(190661));
            if (!correspondeARut(certificado, rut))
                throw new ApplicationException(StringTable.Get(190716));
        }

        /// <summary>
        /// Writes an information entry to the user audit log for the company RUT. When there is no
        /// session user, a fixed login text from the string table is recorded and the user type is
        /// left null.
        /// </summary>
        private void registrarEnBitacora(string comentario, string rut)
        {
            Usuario usuario = GetSessionUser();
            string login = usuario == null ? StringTable.Get(9734) : usuario.Login;
            ServicesFactoryProvider.GetInstance().GetSecurityServices().InsertBitacoraUsuario(new BitacoraUsuario()
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.Informacion,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = rut,
                TipoUsuario = usuario?.Tipo
            });
        }

        /// <summary>
        /// Imports an uploaded PKCS#12 file into the current user's personal store. The extension
        /// check runs before the file is parsed, and validation runs before the store is opened, so
        /// a rejected certificate is never written. UserKeySet with PersistKeySet keeps the private
        /// key in the user's key container after this object is gone. The import is recorded in the
        /// audit log, and the returned serial is uppercased.
        /// </summary>
        public InfoCertificado ImportarCertificadoEnWks(byte[] archivoPkcs12, string nombreArchivo, string password, string rut)
        {
            validarExtensionArchivoCertificado(nombreArchivo);

            X509Certificate2 certificado;
            try
            {
                certificado = new X509Certificate2(archivoPkcs12, password, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
            }
            catch (CryptographicException ex)
            {
                // A wrong password and a corrupt file both surface as CryptographicException; the
                // library message is embedded in the user-facing error.
                throw new ApplicationException(string.Format(StringTable.Get(190321), ex.Message));
            }
            validarCertificadoAImportar(certificado, rut);

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificado);
            store.Close();

            string serial = (certificado.GetSerialNumberString() ?? string.Empty).ToUpper();
            string cn = CertUtils.GetCn(certificado);
            registrarEnBitacora(string.Format(StringTable.Get(190809), cn, serial, certificado.NotAfter), rut);

            return new InfoCertificado()
            {
                Cn = cn,
                Sn = serial,
                ValidFrom = certificado.NotBefore,
                ValidTo = certificado.NotAfter,
                IssuerName = certificado.IssuerName.Name
            };
        }

        /// <summary>
        /// Accepts a holder that is already Pkcs11CertificateHolder, or a CertificateInfo that gets wrapped. Any
        /// other holder type is a BugException.
        /// </summary>
        private static Pkcs11CertificateHolder obtenerPortadorPkcs7(ICfeDocument holder)
        {
            Pkcs11CertificateHolder portador = holder as Pkcs11CertificateHolder;
            if (portador == null)
            {
                CertificateInfo info = holder as CertificateInfo;
                if (info == null)
                    throw new BugException();
                portador = new Pkcs11CertificateHolder(info.Certificate, false);
            }
            return portador;
        }

        /// <summary>
        /// Encrypts content as PKCS#7 for the container's own certificate as the only recipient.
        /// Encrypt is called twice: first with an empty buffer so the required size is written to
        /// tamanio, then with a buffer of that size. The output is then copied into an array
        /// trimmed to the length reported by the second call.
        /// </summary>
        private byte[] cifrarPkcs7(ContenedorCylarix contenedor, byte[] contenido, string rutaArchivo)
        {
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = null;
            try
            {
                try
                {
                    // The holder password is decrypted only when one is configured; otherwise null
                    // is passed to GetCertificateHolder.
                    holder = certificateManager.GetCertificateHolder(contenedor.UriPkcs7,
                        string.IsNullOrEmpty(contenedor.PasswordPkcs7) ? null : CryptoHelper.DecryptToString(contenedor.PasswordPkcs7),
                        contenedor.RutPkcs7, false, true);
                    TElMessageEncryptor encryptor = new TElMessageEncryptor(null)
                    {
                        CertStorage = new TElMemoryCertStorage(),
                        Algorithm = 28679
                    };
                    encryptor.CertStorage.Add(obtenerPortadorPkcs7(holder).CertificateHandler, true);

                    byte[] cifrado = new byte[0];
                    int tamanio = 0;
                    encryptor.Encrypt(contenido, ref cifrado, ref tamanio);
                    cifrado = new byte[tamanio];
                    int resultado = encryptor.Encrypt(contenido, ref cifrado, ref tamanio);
                    // The ApplicationException thrown here is caught by the handler below, which
                    // logs it and throws its own generic message instead.
                    if (resultado != 0)
                    {
                        Logger.Error(string.Format(StringTable.Get(192096), rutaArchivo, resultado));
                        // The holder is disposed and nulled before every throw, so the finally
                        // block never disposes it a second time; on success the finally block
                        // disposes it.
                        holder.Dispose();
                        holder = null;
                        throw new ApplicationException(StringTable.Get(192294));
                    }
                    contenido = new byte[tamanio];
                    Array.Copy(cifrado, contenido, tamanio);
                    return contenido;
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format(StringTable.Get(192514), rutaArchivo), ex);
                    if (holder != null)
                    {
                        holder.Dispose();
                        holder = null;
                    }
                    throw new ApplicationException(StringTable.Get(192652));
                }
            }
            finally
            {
                if (holder != null)
                    holder.Dispose();
            }
        }

        /// <summary>
        /// Imports an uploaded PKCS#12 file into a folder-kind container as a file under a per-RUT
        /// subfolder. The steps are: service and extension checks, a case-insensitive container
        /// lookup, permission and Uri checks, the base folder must exist, the RUT folder is created
        /// if needed, the certificate is parsed and validated, it is re-exported under the
        /// container password, optionally PKCS#7-encrypted, and written. The result carries the
        /// container and file name. When no container name matches, the final throw reports it.
        /// </summary>
        public InfoCertificado ImportarCertificadoEnContenedorCylarix(string contenedor, byte[] archivoPkcs12, string nombreArchivo, string password, string rut)
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(StringTable.Get(189838));
            validarExtensionArchivoCertificado(nombreArchivo);

            contenedor = contenedor.ToUpper();
            ContenedorCylarix[] contenedores = ParametrosManager.GetInstance().ContenedoresCylarix();
            if (contenedores != null)
            {
                foreach (ContenedorCylarix item in contenedores)
                {
                    if (item.Nombre.ToUpper() != contenedor)
                        continue;

                    validarUriContenedor(item);
                    if (!(item.Uri.Substring(0, 3).ToUpper() == StringTable.Get(190013) && item.PermiteImportarCertificados))
                        throw new ApplicationException(StringTable.Get(190928));

                    // After the 4-character kind prefix, the Uri holds the folder and the
                    // encrypted export password separated by the pipe character.
                    string[] partes = item.Uri.Substring(4).Split(CertificateManager.PipeSeparator);
                    validarPartesUriArchivos(partes, item);
                    if (!Directory.Exists(partes[0]))
                        throw new ConfigurationException(StringTable.Get(191146));

                    // Throws ArgumentException when rut would resolve outside the container
                    // folder; see combinarCarpetaRut.
                    string carpetaRut = combinarCarpetaRut(partes[0], rut);
                    if (!Directory.Exists(carpetaRut))
                    {
                        try
                        {
                            Directory.CreateDirectory(carpetaRut);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(string.Format(StringTable.Get(191302), carpetaRut, ex.Message));
                            throw new ApplicationException(StringTable.Get(191458));
                        }
                    }

                    X509Certificate2 certificado;
                    try
                    {
                        // Exportable is required because the certificate is exported again below
                        // under the container password.
                        certificado = new X509Certificate2(archivoPkcs12, password, X509KeyStorageFlags.Exportable);
                    }
                    catch (CryptographicException ex)
                    {
                        throw new ApplicationException(string.Format(StringTable.Get(190321), ex.Message));
                    }
                    validarCertificadoAImportar(certificado, rut);

                    // Path.GetFileName drops any directory part of the client-supplied name, so
                    // the file always lands in the RUT folder. A name ending in a separator yields
                    // an empty string and is rejected.
                    string rutaArchivo = Path.GetFileName(nombreArchivo);
                    if (string.IsNullOrEmpty(rutaArchivo))
                        throw new ApplicationException(StringTable.Get(191688));
                    // When the container encrypts with PKCS#7, the stored name is the base name
                    // plus a configured suffix, which matches the single file pattern used when
                    // listing such containers.
                    if (!string.IsNullOrEmpty(item.UriPkcs7))
                        rutaArchivo = Path.GetFileNameWithoutExtension(nombreArchivo) + StringTable.Get(191755);
                    rutaArchivo = Path.Combine(carpetaRut, rutaArchivo);

                    byte[] contenido;
                    try
                    {
                        // The stored PFX is protected with the container's decrypted password, not
                        // the password used for the upload, so listing can open every file with
                        // one password.
                        contenido = certificado.Export(X509ContentType.Pfx, CryptoHelper.DecryptToString(partes[1]));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(string.Format(StringTable.Get(191770), rutaArchivo, ex.Message));
                        throw new ApplicationException(StringTable.Get(191918));
                    }

                    if (!string.IsNullOrEmpty(item.UriPkcs7))
                        contenido = cifrarPkcs7(item, contenido, rutaArchivo);

                    try
                    {
                        // WriteAllBytes overwrites an existing file of the same name, so importing
                        // a second file with that name replaces the first.
                        File.WriteAllBytes(rutaArchivo, contenido);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(string.Format(StringTable.Get(192942), rutaArchivo, ex.Message));
                        throw new ApplicationException(StringTable.Get(193065));
                    }

                    string serial = (certificado.GetSerialNumberString() ?? string.Empty).ToUpper();
                    string cn = CertUtils.GetCn(certificado);
                    registrarEnBitacora(string.Format(StringTable.Get(193265), cn, serial, certificado.NotAfter), rut);

                    return new InfoCertificado()
                    {
                        Cn = cn,
                        Sn = serial,
                        ValidFrom = certificado.NotBefore,
                        ValidTo = certificado.NotAfter,
                        IssuerName = certificado.IssuerName.Name,
                        Pkcs11Library = null,
                        Pkcs11Slot = 0,
                        ContenedorCylarix = item.Nombre,
                        FileName = Path.GetFileName(rutaArchivo)
                    };
                }
            }
            throw new ApplicationException(string.Format(StringTable.Get(193447), contenedor));
        }

        /// <summary>
        /// Adds qualifying certificates from container files to retValue and records each file name
        /// on its entry. For plain containers, each file is opened as PFX with password; a
        /// CryptographicException is logged as a warning and only that file is skipped. For PKCS#7
        /// containers, one decryptor holding the container certificate is built, and each file is
        /// decrypted with the two-call size pattern and then parsed. A non-zero decrypt result or
        /// any non-cryptographic error aborts the whole listing with an ApplicationException.
        /// </summary>
        private void agregarCertificadosDeArchivos(string[] archivos, string password, string rut, List<InfoCertificado> retValue, ContenedorCylarix contenedor)
        {
            if (string.IsNullOrEmpty(contenedor.UriPkcs7))
            {
                foreach (string archivo in archivos)
                {
                    try
                    {
                        InfoCertificado info = agregarCertSiEsValido(new X509Certificate2(archivo, password), retValue, rut);
                        if (info != null)
                            info.FileName = Path.GetFileName(archivo);
                    }
                    catch (CryptographicException ex)
                    {
                        Logger.Warn(string.Format(StringTable.Get(193607), archivo, ex.Message));
                    }
                }
            }
            else
            {
                CertificateManager certificateManager = CertificateManager.GetInstance();
                ICfeDocument holder = null;
                try
                {
                    holder = certificateManager.GetCertificateHolder(contenedor.UriPkcs7,
                        string.IsNullOrEmpty(contenedor.PasswordPkcs7) ? null : CryptoHelper.DecryptToString(contenedor.PasswordPkcs7),
                        contenedor.RutPkcs7, false, true);
                    TElMessageDecryptor decryptor = new TElMessageDecryptor(null)
                    {
                        CertStorage = new TElMemoryCertStorage()
                    };
                    // The container's own certificate is the only one the decryptor can use, so
                    // files encrypted for any other recipient fail to decrypt.
                    decryptor.CertStorage.Add(obtenerPortadorPkcs7(holder).CertificateHandler, true);

                    foreach (string archivo in archivos)
                    {
                        try
                        {
                            byte[] contenido = File.ReadAllBytes(archivo);
                            int tamanio = 0;
                            byte[] descifrado = new byte[0];
                            decryptor.Decrypt(contenido, ref descifrado, ref tamanio);
                            descifrado = new byte[tamanio];
                            int resultado = decryptor.Decrypt(contenido, ref descifrado, ref tamanio);
                            if (resultado == 0)
                            {
                                contenido = new byte[tamanio];
                                Array.Copy(descifrado, contenido, tamanio);
                                InfoCertificado info = agregarCertSiEsValido(new X509Certificate2(contenido, password), retValue, rut);
                                if (info != null)
                                    info.FileName = Path.GetFileName(archivo);
                            }
                            else
                            {
                                Logger.Error(string.Format(StringTable.Get(193777), archivo, resultado));
                                if (holder != null)
                                    holder.Dispose();
                                holder = null;
                                // This throw is caught by the general handler below, which logs
                                // again and throws the same generic message; the holder is already
                                // nulled, so the finally block does not dispose it twice.
                                throw new ApplicationException(StringTable.Get(192652));
                            }
                        }
                        catch (CryptographicException ex)
                        {
                            Logger.Warn(string.Format(StringTable.Get(193607), archivo, ex.Message));
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(string.Format(StringTable.Get(192514), archivo), ex);
                            if (holder != null)
                            {
                                holder.Dispose();
                                holder = null;
                            }
                            throw new ApplicationException(StringTable.Get(192652));
                        }
                    }
                }
                finally
                {
                    if (holder != null)
                        holder.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists certificates stored for rut in one container. Folder-kind containers read the RUT
        /// subfolder with two file patterns, or one pattern when PKCS#7 is used. PKCS#11-kind
        /// containers read the token described by the Uri. Every entry gets the container name and
        /// has its PKCS#11 fields cleared, so callers address certificates by container. A
        /// folder-kind container with no RUT folder, or an unknown container name, yields an empty
        /// list.
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidosContenedorCylarix(string rut, string contenedor)
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(StringTable.Get(189838));
            if (string.IsNullOrEmpty(rut))
                throw new ApplicationException(StringTable.Get(193979));

            contenedor = contenedor.ToUpper();
            ContenedorCylarix[] contenedores = ParametrosManager.GetInstance().ContenedoresCylarix();
            if (contenedores != null)
            {
                foreach (ContenedorCylarix item in contenedores)
                {
                    if (item.Nombre.ToUpper() != contenedor)
                        continue;

                    validarUriContenedor(item);
                    string[] partes = item.Uri.Substring(4).Split(CertificateManager.PipeSeparator);
                    // The folder-kind prefix is tested first; an Uri with the other valid prefix
                    // falls to the PKCS#11 branch, and validarUriContenedor has already rejected
                    // any third prefix.
                    if (item.Uri.Substring(0, 3).ToUpper() == StringTable.Get(190013))
                    {
                        validarPartesUriArchivos(partes, item);
                        string carpetaRut = combinarCarpetaRut(partes[0], rut);
                        if (Directory.Exists(carpetaRut))
                        {
                            List<InfoCertificado> retValue = new List<InfoCertificado>();
                            string password = CryptoHelper.DecryptToString(partes[1]);
                            if (string.IsNullOrEmpty(item.UriPkcs7))
                            {
                                agregarCertificadosDeArchivos(Directory.GetFiles(carpetaRut, StringTable.Get(194125)), password, rut, retValue, item);
                                agregarCertificadosDeArchivos(Directory.GetFiles(carpetaRut, StringTable.Get(194136)), password, rut, retValue, item);
                            }
                            else
                            {
                                agregarCertificadosDeArchivos(Directory.GetFiles(carpetaRut, StringTable.Get(194147)), password, rut, retValue, item);
                            }
                            foreach (InfoCertificado info in retValue)
                            {
                                info.Pkcs11Library = null;
                                info.Pkcs11Slot = 0;
                                info.ContenedorCylarix = item.Nombre;
                            }
                            return retValue;
                        }
                    }
                    else if (item.Uri.Substring(0, 3).ToUpper() == StringTable.Get(190006))
                    {
                        int slot;
                        // PKCS#11 container Uris carry library, slot and encrypted password
                        // separated by pipes. The slot must parse as an integer, and the encrypted
                        // password is passed through because ObtenerCertificadosValidosPkcs11
                        // decrypts it.
                        if (partes.Length < 3 || string.IsNullOrEmpty(partes[0]) || !int.TryParse(partes[1], out slot) || string.IsNullOrEmpty(partes[2]))
                            throw new ConfigurationException(string.Format(StringTable.Get(191021), item.Nombre));
                        List<InfoCertificado> retValue = ObtenerCertificadosValidosPkcs11(rut, partes[0], slot, partes[2]);
                        if (retValue != null)
                        {
                            foreach (InfoCertificado info in retValue)
                            {
                                info.Pkcs11Library = null;
                                info.Pkcs11Slot = 0;
                                info.ContenedorCylarix = item.Nombre;
                            }
                        }
                        return retValue;
                    }
                }
            }
            return new List<InfoCertificado>();
        }

        /// <summary>
        /// Reads the certificate behind a certificate URI without applying the issuer, expiry or
        /// RUT filters. The holder is always released in the finally block. Unlike the listing
        /// paths, Sn is the raw SerialNumber and is not uppercased.
        /// </summary>
        public InfoCertificado ObtenerInfoCertificado(string uri, string password, string rut)
        {
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = certificateManager.GetCertificateHolder(uri, password, rut, false, false);
            try
            {
                X509Certificate2 certificado = new X509Certificate2(holder.GetContentBytes());
                return new InfoCertificado()
                {
                    Cn = CertUtils.GetCn(certificado),
                    Sn = certificado.SerialNumber,
                    ValidFrom = certificado.NotBefore,
                    ValidTo = certificado.NotAfter,
                    IssuerName = certificado.IssuerName.Name
                };
            }
            finally
            {
                certificateManager.ReleaseCertificateHolder(holder);
            }
        }

        /// <summary>
        /// Renders an emitted CFE as HTML by running its stored XML through the company's XSLT.
        /// Lookup failures throw ApplicationException with a specific message and pass straight
        /// through. Any other error, such as malformed XML or a transform failure, is logged and
        /// replaced by a generic message.
        /// </summary>
        public string ObtenerHtmlConsultaWebCfeEmitido(string rut, int tipoCfe, string serieCfe, int numeroCfe)
        {
            try
            {
                Empresa empresa = Empresa.Get(rut);
                if (empresa == null)
                    throw new ApplicationException(StringTable.Get(194164));
                // The company is resolved by RUT first because the CFE is looked up by company id
                // together with type, series and number.
                CfeEmitido cfe = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipoCfe, serieCfe, numeroCfe, false, true, false);
                if (cfe == null)
                    throw new ApplicationException(StringTable.Get(194267));
                if (string.IsNullOrEmpty(cfe.Xml))
                    throw new ApplicationException(StringTable.Get(194340));
                XslCompiledTransform transformacion = XsltCfeCompanyManager.GetInstance().GetXslTransformation(empresa);
                if (transformacion == null)
                    throw new ApplicationException(StringTable.Get(194455));

                StringBuilder html = new StringBuilder();
                using (XmlReader reader = XmlReader.Create(new StringReader(cfe.Xml)))
                {
                    transformacion.Transform(reader, null, new StringWriter(html));
                }
                return html.ToString();
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(StringTable.Get(194566));
            }
        }

        public bool EsInstalacionDeTesting()
        {
            return ParametrosManager.GetInstance().EsInstalacionDeTesting();
        }

        public bool EsInstalacionDeHomologacion()
        {
            return ParametrosManager.GetInstance().EsInstalacionDeHomologacion();
        }

        public bool EsServicioEnLaNubeCylarix()
        {
            return ParametrosManager.GetInstance().EsServicioEnLaNubeCylarix();
        }

        /// <summary>
        /// Only the envelope case is handled here; every other case is delegated to
        /// GeneradorCasosHomologacion. For the envelope case, the terminal is resolved to its
        /// branch and then its company, and a batch is enveloped for that company. An unknown
        /// terminal returns an unsuccessful result with a formatted message instead of throwing.
        /// </summary>
        public ResultadoGeneradorCasosHomologacion GenerarCasoHomologacion(string terminal, string caso, bool esSimplificado, bool unSoloSobre)
        {
            if (caso != GeneradorCasosHomologacion.CasoEnsobrar)
                return GeneradorCasosHomologacion.Generar(terminal, caso, esSimplificado, unSoloSobre);

            Caja caja = Caja.Get(terminal);
            if (caja == null)
                return new ResultadoGeneradorCasosHomologacion(false, string.Format(StringTable.Get(194691), terminal));

            Sucursal sucursal = Sucursal.Get(caja.IdSucursal);
            Empresa empresa = Empresa.Get(sucursal.IdEmpresa);
            return new ResultadoGeneradorCasosHomologacion(
                EnsobradoBatchTask.EnvelopeBatchForCompany(empresa, myDalServices, myLogger, ParametrosManager.GetInstance(), 1536000, esSimplificado),
                string.Empty);
        }

        /// <summary>
        /// Allowed only on a homologation installation. The reset runs in a single transaction that
        /// is committed only if ReiniciarBaseHomologacion returns without throwing.
        /// </summary>
        public void ReiniciarBaseHomologacion(Empresa empresa)
        {
            if (!EsInstalacionDeHomologacion())
                throw new ApplicationException(StringTable.Get(194796));
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor())
            {
                myDalServices.ReiniciarBaseHomologacion(trxDescriptor, empresa);
                trxDescriptor.Transaction.Commit();
            }
        }

        /// <summary>
        /// Tests POP3 settings by connecting, counting the inbox and reading message 1 when the
        /// inbox is not empty. The returned text accumulates each step. A failed connect returns
        /// early with the error description. Any exception, including the BugException for a null
        /// connect result, is reported as failure with a fixed prefix and the exception message.
        /// </summary>
        public ResultadoPruebaCorreo ValidarPop3(BeePop3MailReaderParameters mailParameters)
        {
            StringBuilder resultado = new StringBuilder();
            try
            {
                using (BeePop3MailReader reader = new BeePop3MailReader(Logger, StringTable.Get(194944)))
                {
                    MailerOperationResult operacion = reader.Connect(mailParameters);
                    if (operacion == null)
                        throw new BugException();
                    if (!operacion.Ok)
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195187), operacion.ErrorDescription ?? StringTable.Get(131987)));
                        return new ResultadoPruebaCorreo(false, resultado.ToString());
                    }
                    int cantidadMensajes = reader.GetInboxMessageCount();
                    if (cantidadMensajes == 0)
                        resultado.AppendLine(StringTable.Get(194983));
                    else
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195086), cantidadMensajes));
                        reader.ReadMessage(1, false);
                    }
                }
            }
            catch (Exception ex)
            {
                resultado.Append(StringTable.Get(195321));
                resultado.AppendLine(ex.Message);
                return new ResultadoPruebaCorreo(false, resultado.ToString());
            }
            resultado.AppendLine();
            resultado.AppendLine(StringTable.Get(195416));
            return new ResultadoPruebaCorreo(true, resultado.ToString());
        }

        /// <summary>
        /// Same sequence as ValidarPop3 for IMAP4; only the reader type and the prefix of the
        /// exception message differ.
        /// </summary>
        public ResultadoPruebaCorreo ValidarImap4(BeeImap4MailReaderParameters mailParameters)
        {
            StringBuilder resultado = new StringBuilder();
            try
            {
                using (BeeImap4MailReader reader = new BeeImap4MailReader(Logger, StringTable.Get(194944)))
                {
                    MailerOperationResult operacion = reader.Connect(mailParameters);
                    if (operacion == null)
                        throw new BugException();
                    if (!operacion.Ok)
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195187), operacion.ErrorDescription ?? StringTable.Get(131987)));
                        return new ResultadoPruebaCorreo(false, resultado.ToString());
                    }
                    int cantidadMensajes = reader.GetInboxMessageCount();
                    if (cantidadMensajes == 0)
                        resultado.AppendLine(StringTable.Get(194983));
                    else
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195086), cantidadMensajes));
                        reader.ReadMessage(1, false);
                    }
                }
            }
            catch (Exception ex)
            {
                resultado.Append(StringTable.Get(195445));
                resultado.AppendLine(ex.Message);
                return new ResultadoPruebaCorreo(false, resultado.ToString());
            }
            resultado.AppendLine();
            resultado.AppendLine(StringTable.Get(195416));
            return new ResultadoPruebaCorreo(true, resultado.ToString());
        }

        /// <summary>
        /// Tests SMTP by connecting and sending one message from `from` to `to`. When conAdjunto is
        /// set, two small UTF-8 text attachments taken from the string table are added; otherwise
        /// Attachments stays null. A connect failure and a send failure are reported with different
        /// messages, and any exception produces a failure result rather than propagating.
        /// </summary>
        public ResultadoPruebaCorreo ValidarSmtp(BeeSmtpMailerParameters mailParameters, string from, string to, bool conAdjunto)
        {
            StringBuilder resultado = new StringBuilder();
            try
            {
                using (BeeSmtpMailer mailer = new BeeSmtpMailer(Logger, StringTable.Get(194944), null))
                {
                    MailerOperationResult operacion = mailer.Connect(mailParameters);
                    if (operacion == null)
                        throw new BugException();
                    if (!operacion.Ok)
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195187), operacion.ErrorDescription ?? StringTable.Get(131987)));
                        return new ResultadoPruebaCorreo(false, resultado.ToString());
                    }

                    List<UcfeMailAttachment> adjuntos = null;
                    if (conAdjunto)
                    {
                        adjuntos = new List<UcfeMailAttachment>()
                        {
                            new UcfeMailAttachment() { Content = Encoding.UTF8.GetBytes(StringTable.Get(195542)), FileName = StringTable.Get(195625) },
                            new UcfeMailAttachment() { Content = Encoding.UTF8.GetBytes(StringTable.Get(195666)), FileName = StringTable.Get(195749) }
                        };
                    }
                    UcfeMailMessage mensaje = new UcfeMailMessage(from, to)
                    {
                        Subject = StringTable.Get(195790),
                        Body = StringTable.Get(195863),
                        Attachments = adjuntos
                    };
                    operacion = mailer.Send(mensaje);
                    if (operacion == null)
                        throw new BugException();
                    if (!operacion.Ok)
                    {
                        resultado.AppendLine(string.Format(StringTable.Get(195900), operacion.ErrorDescription ?? StringTable.Get(131987)));
                        return new ResultadoPruebaCorreo(false, resultado.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                resultado.Append(StringTable.Get(196001));
                resultado.AppendLine(ex.Message);
                return new ResultadoPruebaCorreo(false, resultado.ToString());
            }
            resultado.AppendLine();
            resultado.AppendLine(StringTable.Get(195416));
            return new ResultadoPruebaCorreo(true, resultado.ToString());
        }

        /// <summary>
        /// The cloud-service flag licenses every RUT. With no licensed RUT list, nothing is
        /// licensed. Otherwise a RUT matches when it appears exactly, or when the list holds the
        /// special entry from the string table that matches any RUT. For example, with the list
        /// ["A"], rut "B" gives false unless that special entry is also present.
        /// </summary>
        internal static bool RutSeEncuentraLicenciado(LicenciaUcfe licencia, string rut)
        {
            if (licencia.EsServicioEnLaNubeCylarix)
                return true;
            if (licencia.RutsLicenciados == null || licencia.RutsLicenciados.Count == 0)
                return false;
            return licencia.RutsLicenciados.Contains(rut) || licencia.RutsLicenciados.Contains(StringTable.Get(172046));
        }

        /// <summary>
        /// Reads the licence from ParametrosManager's cached parameters, so it reflects the last
        /// refresh; an unreadable licence is an ApplicationException.
        /// </summary>
        private static LicenciaUcfe obtenerLicenciaDeParametros()
        {
            LicenciaUcfe licencia = LicenciaUcfe.Deserialize(ParametrosManager.GetInstance().GetParametros().Licencia);
            if (licencia == null)
                throw new ApplicationException(StringTable.Get(141076));
            return licencia;
        }

        public bool EmpresaSeEncuentraLicenciada(string rut)
        {
            return RutSeEncuentraLicenciado(obtenerLicenciaDeParametros(), rut);
        }

        public bool EnvioPlataformasPagoHabilitado()
        {
            return obtenerLicenciaDeParametros().EnvioPlataformasPago;
        }

        public bool CobroGestionPos2000Habilitado()
        {
            return obtenerLicenciaDeParametros().TieneCobroGestionPos2000Habilitado;
        }

        /// <summary>
        /// Applies the same rules as RutSeEncuentraLicenciado, then checks only companies whose
        /// Deshabilitada is explicitly false; companies with a null flag are ignored. The Aggregate
        /// with seed true behaves like All. For example, with two enabled companies where one RUT
        /// is absent from the list, the result is false. With no companies at all, the result is
        /// true.
        /// </summary>
        public bool TodasLasEmpresasEstanLicenciadas()
        {
            LicenciaUcfe licencia = obtenerLicenciaDeParametros();
            if (licencia.EsServicioEnLaNubeCylarix)
                return true;
            if (licencia.RutsLicenciados == null || licencia.RutsLicenciados.Count == 0)
                return false;
            if (licencia.RutsLicenciados.Contains(StringTable.Get(172046)))
                return true;

            List<Empresa> empresas = Empresa.GetAll();
            if (empresas == null || empresas.Count == 0)
                return true;
            return empresas
                .Where(empresa => empresa.Deshabilitada.HasValue && !empresa.Deshabilitada.Value)
                .Aggregate(true, (todas, empresa) => todas && licencia.RutsLicenciados.Contains(empresa.Rut));
        }

        /// <summary>
        /// Builds the licence summary for display. The version text is the product name, the
        /// environment and an optional homologation suffix. Licensed RUTs are shown as a
        /// cloud-service text, a separated list, or the licensed count when no list exists. The
        /// licence and installation identifiers, flags, expiry and support text complete the
        /// summary.
        /// </summary>
        public ResumenLicenciaUcfe ObtenerResumenLicenciaUcfe(Usuario usuario)
        {
            LicenciaUcfe licencia = obtenerLicenciaDeParametros();
            ResumenLicenciaUcfe resumen = new ResumenLicenciaUcfe();

            StringBuilder texto = new StringBuilder(StringTable.Get(196060));
            switch (licencia.ProductoLicenciado)
            {
                case ProductoUcfe.UcfeIsv:
                    texto.Append(StringTable.Get(196077));
                    break;
                case ProductoUcfe.UcfeEscritorio:
                    texto.Append(StringTable.Get(196100));
                    break;
                case ProductoUcfe.UcfeProfesional:
                    texto.Append(StringTable.Get(196127));
                    break;
                case ProductoUcfe.UcfeEmpresarial:
                    texto.Append(StringTable.Get(196150));
                    break;
                default:
                    texto.Append(StringTable.Get(196157));
                    break;
            }
            texto.Append(StringTable.Get(196174));
            texto.Append(EsInstalacionDeTesting() ? StringTable.Get(91677) : StringTable.Get(91656));
            if (EsInstalacionDeHomologacion())
                texto.Append(StringTable.Get(196221));
            resumen.VersionLicenciada = texto.ToString();

            resumen.Licenciatario = licencia.NombreLicenciatario;
            if (licencia.EsServicioEnLaNubeCylarix)
                resumen.RutsLicenciados = StringTable.Get(196250);
            else if (licencia.RutsLicenciados != null && licencia.RutsLicenciados.Count > 0)
            {
                bool hayAnterior = false;
                texto.Clear();
                foreach (string rut in licencia.RutsLicenciados)
                {
                    if (hayAnterior)
                        texto.Append(StringTable.Get(68446));
                    hayAnterior = true;
                    // The special any-RUT entry and empty entries are shown with their own labels
                    // instead of their raw values.
                    texto.Append(rut == StringTable.Get(172046) ? StringTable.Get(196445) : string.IsNullOrEmpty(rut) ? StringTable.Get(196311) : rut);
                }
                resumen.RutsLicenciados = texto.ToString();
            }
            else
                resumen.RutsLicenciados = licencia.CantidadRutsLicenciados.ToString(CultureInfo.InvariantCulture);

            resumen.IdentificadorLicencia = licencia.EsInstalacionNueva() ? StringTable.Get(196456) : licencia.IdLicencia;
            resumen.IdentificadorInstalacion = UcfeInfo.Settings.IdentificadorInstalacion.ToUpper();
            resumen.EsDemo = licencia.EsDemo;
            resumen.EsServicioEnLaNubeCylarix = licencia.EsServicioEnLaNubeCylarix;
            resumen.EsInstalacionNueva = licencia.EsInstalacionNueva();
            // The product expiry is computed from the database creation date, which is passed to
            // the licence.
            resumen.VencimientoLicencia = licencia.GetProductExpiration(myDalServices.GetDatabaseCreationDate(myDalServices.ConnectionString));
            // Both DateTime.MaxValue and any year-9999 date mean no expiry and are shown as null.
            // The home screen treats a non-null value as a reason to verify the licence.
            if (resumen.VencimientoLicencia == DateTime.MaxValue || resumen.VencimientoLicencia.Value.Year == 9999)
                resumen.VencimientoLicencia = null;

            // The branches are checked in order: cloud service, no support, unlimited support
            // (MaxValue), support already expired, support still valid. The last two format day,
            // month and year separately.
            if (licencia.EsServicioEnLaNubeCylarix)
                resumen.InformacionSoporte = StringTable.Get(196491);
            else if (!licencia.TieneSoporte)
                resumen.InformacionSoporte = StringTable.Get(196727);
            else if (licencia.VencimientoSoporte == DateTime.MaxValue)
                resumen.InformacionSoporte = StringTable.Get(196562);
            else if (DateTime.Now > licencia.VencimientoSoporte)
                resumen.InformacionSoporte = string.Format(StringTable.Get(196579), licencia.VencimientoSoporte.Day, licencia.VencimientoSoporte.Month, licencia.VencimientoSoporte.Year);
            else
                resumen.InformacionSoporte = string.Format(StringTable.Get(196646), licencia.VencimientoSoporte.Day, licencia.VencimientoSoporte.Month, licencia.VencimientoSoporte.Year);

            resumen.ComentariosLicencia = licencia.Comentarios;
            resumen.EnvioPlataformasPago = licencia.EnvioPlataformasPago;
            return resumen;
        }

        /// <summary>
        /// Reads parameter row 1 straight from the database instead of ParametrosManager's cache,
        /// so the licence comparison in ActualizarLicenciaUcfe uses the stored value even when the
        /// cache is stale.
        /// </summary>
        private LicenciaUcfe obtenerLicenciaInstalada()
        {
            Parametros parametros;
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(false))
            {
                parametros = myDalServices.GetParametros(trxDescriptor, 1);
                if (parametros == null)
                    throw new ApplicationException(StringTable.Get(196754));
            }
            LicenciaUcfe licencia = LicenciaUcfe.Deserialize(parametros.Licencia);
            if (licencia == null)
                throw new ApplicationException(StringTable.Get(141076));
            return licencia;
        }

        /// <summary>
        /// Installs an encrypted licence string. It fails before any write when the string does not
        /// deserialize or its expiry is not in the future. Inside one transaction it stores the
        /// licence and, only when the environment changes between production and non-production,
        /// rewrites the environment-dependent settings. Same-environment updates store the licence
        /// only. After the commit, ForzarActualizacion refreshes the cached parameters so later
        /// reads see the new licence.
        /// </summary>
        public void ActualizarLicenciaUcfe(string licenciaEncriptada)
        {
            LicenciaUcfe licenciaActual = obtenerLicenciaInstalada();
            LicenciaUcfe licenciaNueva = LicenciaUcfe.Deserialize(licenciaEncriptada);
            if (licenciaNueva == null)
                throw new ApplicationException(StringTable.Get(196881));

            DateTime vencimiento = licenciaNueva.GetProductExpiration(myDalServices.GetDatabaseCreationDate(UcfeInfo.Settings.ConnectionString));
            if (vencimiento <= DateTime.Now)
                throw new ApplicationException(string.Format(StringTable.Get(196970), vencimiento.ToLongDateString()));

            // Production means none of demo, test or homologation. The same definition is applied
            // to the new licence below.
            bool actualEsProduccion = !licenciaActual.EsDemo && !licenciaActual.EsTest && !licenciaActual.EsHomologacion;
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(true))
            {
                myDalServices.UpdateLicenseInfo(trxDescriptor, 1, licenciaEncriptada);
                if (!licenciaNueva.EsDemo && !licenciaNueva.EsTest && !licenciaNueva.EsHomologacion)
                {
                    // Moving into production replaces the DGI URLs and receptor RUT, clears and
                    // reloads the emitter/receptor registry, stamps both registry load dates with
                    // the bundled registry date, and switches the other endpoint URLs to their
                    // production values (false).
                    if (!actualEsProduccion)
                    {
                        myDalServices.ActualizarUrlsDgi(trxDescriptor, 1, StringTable.Get(197067), StringTable.Get(197164), StringTable.Get(197273), StringTable.Get(197413));
                        myDalServices.ActualizarRutReceptorDgi(trxDescriptor, 1, StringTable.Get(197506));
                        myDalServices.LimpiarPadronEmisoresReceptores(trxDescriptor, UcfeInfo.FechaPadronEmisoresElectronicos);
                        int procesados, descartados;
                        myDalServices.ProcesarArchivoEmisoresDgi(trxDescriptor, myDalServices.PadronEmisoresReceptores(), false, out procesados, out descartados, null, null);
                        myDalServices.ActualizarUltimaFechaYHoraCargaAutoXmlEmisores(trxDescriptor, 1, UcfeInfo.FechaPadronEmisoresElectronicos);
                        myDalServices.ActualizarUltimaFechaYHoraCargaXmlEmisores(trxDescriptor, 1, UcfeInfo.FechaPadronEmisoresElectronicos);
                        myDalServices.InsertarOActualizarUrlPfeSistarbanc(trxDescriptor, false);
                        myDalServices.UpdateUrlGeoitdPos(trxDescriptor, 1, false);
                        myDalServices.UpdateUrlLannoraPos(trxDescriptor, 1, false);
                        myDalServices.UpdateUrlActualizacionContactoDgi(trxDescriptor, 1, false);
                    }
                }
                else if (actualEsProduccion)
                {
                    myDalServices.ActualizarUrlsDgi(trxDescriptor, 1,
                        licenciaNueva.EsHomologacion ? StringTable.Get(197634) : StringTable.Get(197531),
                        StringTable.Get(197751), StringTable.Get(197870), StringTable.Get(198020));
                    myDalServices.ActualizarRutReceptorDgi(trxDescriptor, 1, StringTable.Get(198125));
                    myDalServices.PasarPadronEmisoresReceptoresATest(trxDescriptor);
                    myDalServices.InsertarOActualizarUrlPfeSistarbanc(trxDescriptor, true);
                    myDalServices.UpdateUrlGeoitdPos(trxDescriptor, 1, true);
                    myDalServices.UpdateUrlLannoraPos(trxDescriptor, 1, true);
                    myDalServices.UpdateUrlActualizacionContactoDgi(trxDescriptor, 1, true);
                }
                trxDescriptor.Transaction.Commit();
            }
            ParametrosManager.GetInstance().ForzarActualizacion();
        }

        /// <summary>
        /// Returns every company RUT joined by a configured separator and, through datosEmpresas, a
        /// formatted block with RUT, legal name and trade name for each company. With no companies,
        /// it returns an empty string and datosEmpresas keeps its default text.
        /// </summary>
        private string obtenerRutsEmpresas(out string datosEmpresas)
        {
            datosEmpresas = StringTable.Get(198150);
            List<Empresa> empresas = Empresa.GetAll();
            if (empresas == null || empresas.Count == 0)
                return string.Empty;

            StringBuilder ruts = new StringBuilder();
            StringBuilder datos = new StringBuilder();
            bool hayAnterior = false;
            foreach (Empresa empresa in empresas)
            {
                if (hayAnterior)
                    ruts.Append(StringTable.Get(7835));
                ruts.Append(empresa.Rut);
                datos.AppendFormat(StringTable.Get(198193), empresa.Rut, empresa.RazonSocial, empresa.NombreFantasia);
                hayAnterior = true;
            }
            datosEmpresas = string.Format(StringTable.Get(198397), datos);
            return ruts.ToString();
        }

        /// <summary>
        /// Creates the licensing WCF client. An explicit proxy server plus port sets the binding
        /// proxy directly and bypasses the defaults. Otherwise the installation settings decide.
        /// With global settings, WebRequest.DefaultWebProxy is replaced for the whole process, and
        /// the binding is told to use it. With a custom URI, that URI becomes the binding proxy.
        /// With UseProxy off, the binding has no proxy and does not use the default one. Every
        /// caller in this class passes produccion as true.
        /// </summary>
        public static ServiciosWebLicenciamientoUcfeClient CrearClienteLicenciamientoUcfe(string proxyServer, int? proxyPort, bool produccion = true, string urlServidor = null)
        {
            // An explicit server URL (the licence form's server choice) replaces the built-in address.
            string direccion = !string.IsNullOrEmpty(urlServidor) ? urlServidor : produccion ? StringTable.Get(198652) : StringTable.Get(198446);
            string nombreEndpoint = produccion ? StringTable.Get(198901) : StringTable.Get(198832);
            ServiciosWebLicenciamientoUcfeClient cliente = new ServiciosWebLicenciamientoUcfeClient(nombreEndpoint, direccion);

            if (!string.IsNullOrEmpty(proxyServer) && proxyPort.HasValue)
            {
                BasicHttpBinding binding = cliente.Endpoint.Binding as BasicHttpBinding;
                if (binding != null)
                {
                    binding.ProxyAddress = new Uri(string.Format(StringTable.Get(150631), proxyServer, proxyPort));
                    binding.BypassProxyOnLocal = false;
                    binding.UseDefaultWebProxy = false;
                }
            }
            else
            {
                var settings = UcfeInfo.Settings;
                if (settings.UseProxy && settings.ProxyUseGlobalSettings)
                {
                    WebProxy proxy = null;
                    // Credentials are attached only when user, password and URI are all set; a URI
                    // alone gives an anonymous proxy, and no URI leaves the default proxy
                    // unchanged.
                    if (!string.IsNullOrEmpty(settings.ProxyGlobalUser) && !string.IsNullOrEmpty(settings.ProxyGlobalPassword) && !string.IsNullOrEmpty(settings.ProxyGlobalUri))
                    {
                        proxy = new WebProxy()
                        {
                            Address = new Uri(settings.ProxyGlobalUri),
                            Credentials = new NetworkCredential(settings.ProxyGlobalUser, settings.ProxyGlobalPassword),
                            BypassProxyOnLocal = settings.ProxyBypassLocalAddress
                        };
                    }
                    else if (!string.IsNullOrEmpty(settings.ProxyGlobalUri))
                    {
                        proxy = new WebProxy()
                        {
                            Address = new Uri(settings.ProxyGlobalUri),
                            BypassProxyOnLocal = settings.ProxyBypassLocalAddress
                        };
                    }
                    if (proxy != null)
                        WebRequest.DefaultWebProxy = proxy;
                }

                BasicHttpBinding binding = cliente.Endpoint.Binding as BasicHttpBinding;
                if (binding != null)
                {
                    binding.ProxyAddress = settings.UseProxy && !settings.ProxyUseGlobalSettings && !string.IsNullOrEmpty(settings.ProxyCustomUri)
                        ? new Uri(settings.ProxyCustomUri)
                        : null;
                    binding.BypassProxyOnLocal = settings.UseProxy && settings.ProxyBypassLocalAddress;
                    binding.UseDefaultWebProxy = settings.UseProxy && settings.ProxyUseGlobalSettings;
                }
            }
            return cliente;
        }

        /// <summary>
        /// Signs a list of fields. Each field's UTF-16 bytes, with null taken as empty, are
        /// appended with no delimiter, and the result is hashed with SHA-256, Base64-encoded and
        /// combined with the salt through a configured format. The whole string is then lowercased.
        /// For example, the fields "A" and null contribute only the two bytes of "A". The server
        /// has to repeat the same field order and encoding for the signature to match.
        /// </summary>
        private static string calcularFirmaCampos(string salt, params string[] campos)
        {
            MemoryStream stream = new MemoryStream();
            foreach (string campo in campos)
            {
                byte[] bytes = Encoding.Unicode.GetBytes(campo ?? string.Empty);
                if (bytes.Length != 0)
                    stream.Write(bytes, 0, bytes.Length);
            }
            return string.Format(StringTable.Get(87991), salt, Convert.ToBase64String(CryptoHelper3.ComputeHash(stream.ToArray(), HashType.Sha256))).ToLower();
        }

        /// <summary>
        /// Nine fields in this fixed order enter the new-licence signature; DatosEmpresas and
        /// SolicitaEnvioPlataformasPago are sent but not hashed.
        /// </summary>
        private static string calcularFirma(DatosSolicitudNuevaLicencia datos, string salt)
        {
            return calcularFirmaCampos(salt, datos.UsuarioDistribuidor, datos.ClaveDistribuidor, datos.NombreDelSolicitante,
                datos.DireccionCorreoSolicitante, datos.ListaRutsSolicitados, datos.Comentarios, datos.NombreDelLicenciatario,
                datos.IdentificadorInstalacion, datos.EntornoSolicitado);
        }

        /// <summary>
        /// The update signature covers seven fields and ends with the licence identifier instead of
        /// the licensee and installation fields.
        /// </summary>
        private static string calcularFirma(DatosSolicitudActualizacionLicencia datos, string salt)
        {
            return calcularFirmaCampos(salt, datos.UsuarioDistribuidor, datos.ClaveDistribuidor, datos.NombreDelSolicitante,
                datos.DireccionCorreoSolicitante, datos.ListaRutsSolicitados, datos.Comentarios, datos.IdentificadorLicencia);
        }

        /// <summary>
        /// The query signature covers only the licence identifier, the RUT list and the company
        /// data, in this order.
        /// </summary>
        private static string calcularFirma(DatosConsultaLicencia datos, string salt)
        {
            return calcularFirmaCampos(salt, datos.IdentificadorLicencia, datos.ListaRutsSolicitados, datos.DatosEmpresas);
        }

        /// <summary>
        /// An empty licence in the reply is an error that carries the server's message, or a
        /// default one. Otherwise the licence is installed through ActualizarLicenciaUcfe and the
        /// server message is returned to the caller.
        /// </summary>
        private string aplicarResultadoLicencia(ResultadoSolicitudLicencia resultado)
        {
            if (string.IsNullOrEmpty(resultado.Licencia))
                throw new ApplicationException(resultado.Mensaje ?? StringTable.Get(199003));
            ActualizarLicenciaUcfe(resultado.Licencia);
            return resultado.Mensaje;
        }

        /// <summary>
        /// Requests a new licence for this installation. The requested environment follows the
        /// installed licence: homologation, then test, otherwise production, so a demo licence that
        /// is neither test nor homologation asks for production. The signature is encrypted with
        /// CryptoHelper3 and sent with the data. ApplicationExceptions, including server refusals,
        /// pass through unchanged; any other error, such as a transport failure, is logged and
        /// replaced by a generic message.
        /// </summary>
        internal string RequestNewLicense(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string nombreLicenciatario, string comentarios, string proxyServer, int? proxyPort, bool solicitaEnvioPlataformasPago, string urlServidor = null)
        {
            try
            {
                LicenciaUcfe licencia = obtenerLicenciaInstalada();
                ServiciosWebLicenciamientoUcfeClient cliente = CrearClienteLicenciamientoUcfe(proxyServer, proxyPort, true, urlServidor);

                string entorno;
                if (!licencia.EsTest && !licencia.EsHomologacion)
                    entorno = entornoLicenciaProduccion;
                else if (licencia.EsHomologacion)
                    entorno = entornoLicenciaHomologacion;
                else
                    entorno = entornoLicenciaTest;

                string datosEmpresas;
                string ruts = obtenerRutsEmpresas(out datosEmpresas);
                DatosSolicitudNuevaLicencia datos = new DatosSolicitudNuevaLicencia()
                {
                    UsuarioDistribuidor = usuarioDistribuidor,
                    ClaveDistribuidor = claveDistribuidor,
                    ListaRutsSolicitados = ruts,
                    EntornoSolicitado = entorno,
                    Comentarios = comentarios,
                    DireccionCorreoSolicitante = emailSolicitante,
                    NombreDelSolicitante = nombreSolicitante,
                    IdentificadorInstalacion = UcfeInfo.Settings.IdentificadorInstalacion,
                    NombreDelLicenciatario = nombreLicenciatario,
                    DatosEmpresas = datosEmpresas,
                    SolicitaEnvioPlataformasPago = solicitaEnvioPlataformasPago
                };
                ResultadoSolicitudLicencia resultado = cliente.SolicitarLicencia(CryptoHelper3.EncryptString(calcularFirma(datos, StringTable.Get(198962))), datos);
                return aplicarResultadoLicencia(resultado);
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string mensaje = StringTable.Get(199201);
                Logger.Error(mensaje, ex);
                throw new ApplicationException(mensaje + StringTable.Get(199381));
            }
        }

        /// <summary>
        /// Uses the built-in licensing address and the configured proxy settings.
        /// </summary>
        public string SolicitarLicenciaAlServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string nombreLicenciatario, string comentarios, bool solicitaEnvioPlataformasPago)
        {
            return RequestNewLicense(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, nombreLicenciatario, comentarios, null, null, solicitaEnvioPlataformasPago);
        }

        /// <summary>
        /// The licence form's call when a licence server is chosen: the request goes to urlServidor
        /// (the chosen server's id is kept by the form).
        /// </summary>
        public string SolicitarLicenciaAlServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string nombreLicenciatario, string comentarios, string urlServidor, int idServidorLicencia, bool solicitaEnvioPlataformasPago)
        {
            return RequestNewLicense(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, nombreLicenciatario, comentarios, null, null, solicitaEnvioPlataformasPago, urlServidor);
        }

        /// <summary>
        /// Requests an update of the installed licence, identified by its IdLicencia, and installs
        /// the licence returned. Error handling follows RequestNewLicense.
        /// </summary>
        internal string RequestLicenseUpdate(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string comentarios, string proxyServer, int? proxyPort, bool solicitaEnvioPlataformasPago, string urlServidor = null)
        {
            try
            {
                LicenciaUcfe licencia = obtenerLicenciaInstalada();
                ServiciosWebLicenciamientoUcfeClient cliente = CrearClienteLicenciamientoUcfe(proxyServer, proxyPort, true, urlServidor);

                string datosEmpresas;
                string ruts = obtenerRutsEmpresas(out datosEmpresas);
                DatosSolicitudActualizacionLicencia datos = new DatosSolicitudActualizacionLicencia()
                {
                    UsuarioDistribuidor = usuarioDistribuidor,
                    ClaveDistribuidor = claveDistribuidor,
                    ListaRutsSolicitados = ruts,
                    Comentarios = comentarios,
                    DireccionCorreoSolicitante = emailSolicitante,
                    NombreDelSolicitante = nombreSolicitante,
                    DatosEmpresas = datosEmpresas,
                    IdentificadorLicencia = licencia.IdLicencia,
                    SolicitaEnvioPlataformasPago = solicitaEnvioPlataformasPago
                };
                ResultadoSolicitudLicencia resultado = cliente.ActualizarLicencia(CryptoHelper3.EncryptString(calcularFirma(datos, StringTable.Get(198962))), datos);
                return aplicarResultadoLicencia(resultado);
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string mensaje = StringTable.Get(199488);
                Logger.Error(mensaje, ex);
                throw new ApplicationException(mensaje + StringTable.Get(199381));
            }
        }

        public string ActualizarLicenciaDesdeServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string comentarios, bool solicitaEnvioPlataformasPago)
        {
            return RequestLicenseUpdate(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, comentarios, null, null, solicitaEnvioPlataformasPago);
        }

        public string ActualizarLicenciaDesdeServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string comentarios, string urlServidor, int idServidorLicencia, bool solicitaEnvioPlataformasPago)
        {
            return RequestLicenseUpdate(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, comentarios, null, null, solicitaEnvioPlataformasPago, urlServidor);
        }

        /// <summary>
        /// Asks the server for the licence with the caller's identifier and installs the reply.
        /// Unlike the other two requests, it does not read the installed licence first.
        /// </summary>
        internal string QueryAndUpdateLicense(string idLicencia, string proxyServer, int? proxyPort, string urlServidor = null)
        {
            try
            {
                ServiciosWebLicenciamientoUcfeClient cliente = CrearClienteLicenciamientoUcfe(proxyServer, proxyPort, true, urlServidor);
                string datosEmpresas;
                string ruts = obtenerRutsEmpresas(out datosEmpresas);
                DatosConsultaLicencia datos = new DatosConsultaLicencia()
                {
                    IdentificadorLicencia = idLicencia,
                    DatosEmpresas = datosEmpresas,
                    ListaRutsSolicitados = ruts
                };
                ResultadoSolicitudLicencia resultado = cliente.ConsultarLicencia(CryptoHelper3.EncryptString(calcularFirma(datos, StringTable.Get(198962))), datos);
                return aplicarResultadoLicencia(resultado);
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string mensaje = StringTable.Get(199704);
                Logger.Error(mensaje, ex);
                throw new ApplicationException(mensaje + StringTable.Get(199381));
            }
        }

        public string ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string idLicencia)
        {
            return QueryAndUpdateLicense(idLicencia, null, null);
        }

        public string ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string idLicencia, string urlServidor, int idServidorLicencia)
        {
            return QueryAndUpdateLicense(idLicencia, null, null, urlServidor);
        }

        /// <summary>
        /// Creates a TOTP-style secret. Nine random bytes become 12 Base64 characters; the first 10
        /// are kept, with '/' and '+' replaced by '0' and '1' so only letters and digits remain.
        /// Those 10 ASCII bytes (80 bits) encode to exactly 16 Base32 characters with no padding.
        /// The QR text combines an issuer label built from environment texts and the optional
        /// identifier with the Base32 secret and the login.
        /// </summary>
        public SecretoDobleFactorAutenticacion GenerarSecretoDobleFactorAutenticacion(string identificador, string login)
        {
            byte[] aleatorio = new byte[9];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(aleatorio);
            }
            string secreto = Convert.ToBase64String(aleatorio).Substring(0, 10).Replace('/', '0').Replace('+', '1');
            string secretoBase32 = new Base32Codec().Encode(Encoding.ASCII.GetBytes(secreto));

            StringBuilder emisor = new StringBuilder(StringTable.Get(199894));
            emisor.Append(EsInstalacionDeTesting() ? StringTable.Get(91677) : StringTable.Get(91656));
            if (EsInstalacionDeHomologacion())
                emisor.Append(StringTable.Get(196221));
            if (!string.IsNullOrEmpty(identificador))
            {
                emisor.Append(StringTable.Get(4569));
                emisor.Append(identificador);
            }

            return new SecretoDobleFactorAutenticacion()
            {
                Secreto = secreto,
                SecretoBase32 = secretoBase32,
                Qr = string.Format(StringTable.Get(199905), emisor, secretoBase32, login)
            };
        }

        /// <summary>
        /// Returns null when the system parameters name no security policy.
        /// </summary>
        public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioSistema()
        {
            Parametros parametros = ParametrosManager.GetInstance().GetParametros();
            return parametros.IdPoliticaSeguridadUsuario.HasValue ? PoliticaSeguridadUsuario.Get(parametros.IdPoliticaSeguridadUsuario.Value) : null;
        }

        /// <summary>
        /// Stores the system mail settings on the cached parameters' row in one transaction, then
        /// refreshes the cache so senders pick up the new values.
        /// </summary>
        public void ActualizarInformacionEnvioCorreosSistema(string smtpHost, int smtpPort, int smtpTimeoutMs, bool smtpEnableSsl, bool smtpAuthentication, bool smtpUseDefaultCredentials, string smtpUsername, string smtpPassword, string mailFrom, string destinatariosCorreoSistema)
        {
            Parametros parametros = ParametrosManager.GetInstance().GetParametros();
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(true))
            {
                myDalServices.ActualizarInformacionEnvioCorreosSistema(trxDescriptor, parametros.Id, smtpHost, smtpPort, smtpTimeoutMs, smtpEnableSsl, smtpAuthentication, smtpUseDefaultCredentials, smtpUsername, smtpPassword, mailFrom, destinatariosCorreoSistema);
                trxDescriptor.Transaction.Commit();
            }
            ParametrosManager.GetInstance().ForzarActualizacion();
        }

        public bool TieneIntegracionPos2000Habilitado()
        {
            return ParametrosManager.GetInstance().TieneIntegracionPos2000Habilitado();
        }

        public bool TieneFuncionesErp()
        {
            return ParametrosManager.GetInstance().TieneFuncionesErp();
        }

        public bool TieneProcesoHomologacion()
        {
            return ParametrosManager.GetInstance().TieneProcesoHomologacion();
        }

        public bool EsInstanciaDeCylarix()
        {
            return ParametrosManager.GetInstance().EsInstanciaDeCylarix();
        }

        /// <summary>
        /// Double-checked lazy lookup of the kernel in ObjectRegistrar under the shared lock. When
        /// the registrar has no kernel yet, the field stays null, so the next call tries again;
        /// this call throws ConfigurationException.
        /// </summary>
        internal UcfeKernel GetKernel()
        {
            if (myUcfeKernel == null)
            {
                lock (padlockLogger)
                {
                    if (myUcfeKernel == null)
                        myUcfeKernel = ObjectRegistrar.GetInstance()[StringTable.Get(22142)] as UcfeKernel;
                }
            }
            if (myUcfeKernel == null)
                throw new ConfigurationException(StringTable.Get(22163));
            return myUcfeKernel;
        }

        /// <summary>
        /// Builds the display row for one kernel service. A configured 4-character suffix is
        /// stripped from the name, compared case-insensitively, and only when the name is longer
        /// than four characters. The first matching type check sets the type text, so
        /// ServerChannelService is tested before ChannelService. State text is formatted from the
        /// state date, and the start and stop permissions follow the state.
        /// </summary>
        private InformacionServicioUcfe crearInformacionServicio(TrxServiceBase servicio)
        {
            InformacionServicioUcfe info = new InformacionServicioUcfe()
            {
                Id = servicio.Id,
                Nombre = servicio.Name
            };
            if (info.Nombre.Length > 4 && info.Nombre.Substring(info.Nombre.Length - 4, 4).ToLower() == StringTable.Get(59039))
                info.Nombre = info.Nombre.Substring(0, info.Nombre.Length - 4);

            if (servicio is ServerChannelService)
                info.Tipo = StringTable.Get(199994);
            else if (servicio is ChannelService)
                info.Tipo = StringTable.Get(200023);
            else if (servicio is ProcessorService)
                info.Tipo = StringTable.Get(200034);
            else if (servicio is TaskService)
            {
                info.Tipo = StringTable.Get(200055);
                info.PermiteForzarEjecucion = true;
                if (servicio.State.Equals(TrxServiceState.Started))
                {
                    TaskService tarea = (TaskService)servicio;
                    if (tarea.TaskIsRunning)
                        info.Comentarios = StringTable.Get(200088);
                    else
                    {
                        // The cast truncates toward zero. For example, 90.7 seconds to the next
                        // run shows 90 with the plural suffix, and anything at or below zero shows
                        // the due text instead.
                        int segundos = (int)(tarea.NextRun - DateTime.Now).TotalSeconds;
                        if (segundos <= 0)
                            info.Comentarios = StringTable.Get(200113);
                        else
                            info.Comentarios = string.Format(StringTable.Get(200170), segundos, segundos > 1 ? StringTable.Get(19768) : string.Empty);
                    }
                }
            }
            else
            {
                PosErpProcessorPoolService pool = servicio as PosErpProcessorPoolService;
                if (pool != null)
                {
                    info.Tipo = StringTable.Get(200245);
                    int tamanio = pool.Pool.PoolSize;
                    info.Comentarios = string.Format(StringTable.Get(200288), tamanio, tamanio > 1 ? StringTable.Get(26952) : string.Empty);
                }
                else
                    info.Tipo = StringTable.Get(200339);
            }

            DateTime fecha = servicio.StateDate;
            TrxServiceState estado = servicio.State;
            string formatoEstado = null;
            if (estado.Equals(TrxServiceState.Created))
                formatoEstado = StringTable.Get(200356);
            else if (estado.Equals(TrxServiceState.Failed))
                formatoEstado = StringTable.Get(200469);
            else if (estado.Equals(TrxServiceState.Initializing))
                formatoEstado = StringTable.Get(200588);
            else if (estado.Equals(TrxServiceState.Initialized))
                formatoEstado = StringTable.Get(200715);
            else if (estado.Equals(TrxServiceState.Starting))
                formatoEstado = StringTable.Get(200840);
            else if (estado.Equals(TrxServiceState.Started))
                formatoEstado = StringTable.Get(200959);
            else if (estado.Equals(TrxServiceState.Stopping))
                formatoEstado = StringTable.Get(201076);
            else if (estado.Equals(TrxServiceState.Stopped))
                formatoEstado = StringTable.Get(201201);
            else if (estado.Equals(TrxServiceState.Destroying))
                formatoEstado = StringTable.Get(201318);
            else if (estado.Equals(TrxServiceState.Destroyed))
                formatoEstado = StringTable.Get(201445);
            // States outside the listed ten leave Estado unset.
            if (formatoEstado != null)
                info.Estado = string.Format(formatoEstado, fecha.Year, fecha.Month, fecha.Day, fecha.Hour, fecha.Minute, fecha.Second);

            if (servicio.State.Equals(TrxServiceState.Started))
                info.PermiteDetener = true;
            else if (servicio.State.Equals(TrxServiceState.Stopped))
                info.PermiteIniciar = true;

            // WcfFacadeServicesService can never be stopped or started from this list, whatever
            // its state.
            if (servicio is WcfFacadeServicesService)
            {
                info.PermiteDetener = false;
                info.PermiteIniciar = false;
            }
            return info;
        }

        /// <summary>
        /// Services that are not TrxServiceBase are left out of the list rather than reported.
        /// </summary>
        public List<InformacionServicioUcfe> ObtenerListaServiciosUcfe()
        {
            UcfeKernel kernel = GetKernel();
            return kernel.Services.Values.OfType<TrxServiceBase>().Select(crearInformacionServicio).ToList();
        }

        /// <summary>
        /// Resolves a service id from the kernel. An entry that is not a TrxServiceBase is a
        /// BugException, because the ids come from ObtenerListaServiciosUcfe.
        /// </summary>
        private TrxServiceBase obtenerServicio(int id)
        {
            UcfeKernel kernel = GetKernel();
            TrxServiceBase servicio = kernel.Services[id] as TrxServiceBase;
            if (servicio == null)
                throw new BugException(StringTable.Get(201564));
            return servicio;
        }

        /// <summary>
        /// Stops only a started service; in any other state it does nothing. Either way it returns
        /// the service's current row.
        /// </summary>
        public InformacionServicioUcfe DetenerServicioUcfe(int id)
        {
            TrxServiceBase servicio = obtenerServicio(id);
            if (servicio.State.Equals(TrxServiceState.Started))
                servicio.Stop();
            return crearInformacionServicio(servicio);
        }

        /// <summary>
        /// Starts only a stopped service; in any other state, such as Failed, it does nothing and
        /// returns the current row.
        /// </summary>
        public InformacionServicioUcfe IniciarServicioUcfe(int id)
        {
            TrxServiceBase servicio = obtenerServicio(id);
            if (servicio.State.Equals(TrxServiceState.Stopped))
                servicio.Start();
            return crearInformacionServicio(servicio);
        }

        /// <summary>
        /// Runs a task service now by sending it a configured verb, but only when the service is
        /// started and its task is not already running. Otherwise it returns the current row
        /// unchanged. Services that are not tasks throw BugException.
        /// </summary>
        public InformacionServicioUcfe ForzarEjecucionServicioUcfe(int id)
        {
            TrxServiceBase servicio = obtenerServicio(id);
            TaskService tarea = servicio as TaskService;
            if (tarea == null)
                throw new BugException(StringTable.Get(201641));
            if (servicio.State.Equals(TrxServiceState.Started) && !tarea.TaskIsRunning)
                tarea.ExecuteVerb(StringTable.Get(201718));
            return crearInformacionServicio(servicio);
        }

        /// <summary>
        /// The cron expression is parsed only for enabled jobs, so a disabled job with an invalid
        /// expression does not throw. GetNextValidTimeAfter returns null when no future fire time
        /// exists, which leaves the next-run field empty. .DateTime drops the offset, and
        /// ToLocalTime treats the resulting unspecified-kind value as UTC.
        /// </summary>
        private static void agregarTrabajoPlanificado(List<InformacionTrabajoPlanificado> trabajos, string nombre, bool habilitado, string expresionCron)
        {
            InformacionTrabajoPlanificado trabajo = new InformacionTrabajoPlanificado()
            {
                Nombre = nombre,
                Habilitado = habilitado
            };
            if (trabajo.Habilitado)
            {
                CronExpression cron = new CronExpression(expresionCron);
                DateTimeOffset? proximaEjecucion = cron.GetNextValidTimeAfter(DateTime.Now);
                if (proximaEjecucion.HasValue)
                    trabajo.FechaHoraProximaEjecucion = proximaEjecucion.Value.DateTime.ToLocalTime();
            }
            trabajos.Add(trabajo);
        }

        /// <summary>
        /// Each SchedulerService in the kernel contributes the same fixed set of jobs, so two
        /// schedulers would list every job twice, and a kernel without one yields an empty list.
        /// The homologation-alert job is listed only when the homologation process is enabled.
        /// </summary>
        public List<InformacionTrabajoPlanificado> ObtenerListaTrabajosPlanificadosUcfe()
        {
            UcfeKernel kernel = GetKernel();
            List<InformacionTrabajoPlanificado> trabajos = new List<InformacionTrabajoPlanificado>();
            foreach (ITrxService servicio in kernel.Services.Values)
            {
                SchedulerService planificador = servicio as SchedulerService;
                if (planificador == null)
                    continue;

                agregarTrabajoPlanificado(trabajos, StringTable.Get(201725), planificador.TrabajoDeReensobradoNuevosEmisoresHabilitado, planificador.TrabajoDeReensobradoNuevosEmisoresExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(201865), planificador.TrabajoDeActualizacionDeValorUIHabilitado, planificador.TrabajoDeActualizacionDeValorUIExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(201978), planificador.TrabajoDePublicacionWebHabilitado, planificador.TrabajoDePublicacionWebExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202116), planificador.TrabajoDeCorreoDeEstadoHabilitado, planificador.TrabajoDeCorreoDeEstadoExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202241), planificador.TrabajoDeUpgradeBackgroundHabilitado, planificador.TrabajoDeUpgradeBackgroundExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202324), planificador.TrabajoDeActualizacionAutomaticaEmisoresHabilitado, planificador.TrabajoDeActualizacionAutomaticaEmisoresExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202464), planificador.TrabajoDeActualizacionEstadoSituacionEmpresaHabilitado, planificador.TrabajoDeActualizacionEstadoSituacionEmpresaExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202632), planificador.TrabajoDeCalculoSumarioUsoHabilitado, planificador.TrabajoDeCalculoSumarioUsoExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(202774), planificador.TrabajoDeExportacionDeDeudaHabilitado, planificador.TrabajoDeExportacionDeDeudaExpresionCron);
                if (ServiciosUcfe.TieneProcesoHomologacion())
                    agregarTrabajoPlanificado(trabajos, StringTable.Get(202936), planificador.TrabajoDeEnvioAlertasHomologacionHabilitado, planificador.TrabajoDeEnvioAlertasHomologacionExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(203082), planificador.TrabajoDeDepuracionAutomaticaHabilitado, planificador.TrabajoDeDepuracionAutomaticaExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(203165), planificador.TrabajoDeHistorificacionHabilitado, planificador.TrabajoDeHistorificacionExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(203236), planificador.TrabajoDeExportacionEliminacionEmpresasHabilitado, planificador.TrabajoDeExportacionEliminacionEmpresasExpresionCron);
                agregarTrabajoPlanificado(trabajos, StringTable.Get(203311), planificador.TrabajoDeDepuracionExportacionesHabilitado, planificador.TrabajoDeDepuracionExportacionesExpresionCron);
            }
            return trabajos;
        }

        /// <summary>
        /// Queries CFEs received by a company from DGI, using the company's certificate to build a
        /// gateway. Absent filters are sent as an empty string or zero. The holder is released in
        /// the finally block only if it was obtained.
        /// </summary>
        public DatosCfe[] ConsultaCfeRecibidos(int idEmpresa, CfeTypes? tipoCfe, string serie, string rucEmisor, int? numero, DateTime fechaDesde, DateTime fechaHasta)
        {
            EntityServices entityServices = new EntityServices();
            Empresa empresa = entityServices.GetEmpresa(idEmpresa, true);
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = null;
            try
            {
                holder = certificateManager.GetCertificateHolder(empresa.UriCertificado, empresa.ClaveCertificado, empresa.Rut, true, false);
                IDgiGateway gateway = ProveedorGateway.CreateGateway(holder);
                return gateway.QueryCfes(Logger, holder, rucEmisor ?? "", tipoCfe.HasValue ? (short)tipoCfe.Value : (short)0,
                    serie ?? "", numero.GetValueOrDefault(), fechaDesde, fechaHasta);
            }
            finally
            {
                if (holder != null)
                    certificateManager.ReleaseCertificateHolder(holder);
            }
        }

        /// <summary>
        /// Looks up a RUT at DGI. It returns null when the reply is empty or cannot be
        /// deserialized; the deserialization exception is discarded, and the holder is still
        /// released.
        /// </summary>
        public PersonaActEmpresarial ConsultaRutDgi(string uriCertificado, string passwordUri, string rutCertificado, string rutParaConsultar)
        {
            CertificateManager certificateManager = CertificateManager.GetInstance();
            ICfeDocument holder = null;
            try
            {
                holder = certificateManager.GetCertificateHolder(uriCertificado, passwordUri, rutCertificado, true, false);
                string respuesta = ProveedorGateway.CreateGateway(holder).ValidarReceptor(Logger, holder, rutParaConsultar, false, false);
                if (!string.IsNullOrEmpty(respuesta))
                {
                    try
                    {
                        return PersonaActEmpresarial.Deserialize(respuesta);
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                if (holder != null)
                    certificateManager.ReleaseCertificateHolder(holder);
            }
            return null;
        }

        public List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
        {
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(false))
            {
                return myDalServices.ObtenerCantidadCfePorEmpresa(trxDescriptor, idEmpresa, mesesHaciaAtras);
            }
        }

        /// <summary>
        /// The distributor system parameter is split on '|' into RUT and name, which are copied
        /// onto every usage row. When the parameter does not exist, the rows keep their own values.
        /// </summary>
        public CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(int mes, int anio)
        {
            CfeCantidadFechaResponse respuesta = null;
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(false))
            {
                respuesta = myDalServices.ObtenerCantidadCfePorEmpresaMes(trxDescriptor, mes, anio);
            }

            ParametroNvDeSistema parametro = ParametroNvDeSistema.Get(StringTable.Get(203410));
            if (parametro != null)
            {
                string[] distribuidor = parametro.Valor.Split('|');
                if (respuesta?.SumarioDeUso != null)
                {
                    foreach (CfeCantidadFecha cantidad in respuesta.SumarioDeUso)
                    {
                        cantidad.RutDistribuidor = distribuidor[0];
                        cantidad.NombreDistribuidor = distribuidor[1];
                    }
                }
            }
            return respuesta;
        }

        public List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(DateTime fechaDesde, DateTime fechaHasta)
        {
            List<EmpresaWs> empresas = new List<EmpresaWs>();
            using (global::BelreVex.Cfe.Common.ITransactionDescriptor trxDescriptor = myDalServices.GetTransactionDescriptor(false))
            {
                empresas = myDalServices.ObtenerAltasYBajasDeEmpresas(trxDescriptor, fechaDesde, fechaHasta);
            }
            return empresas;
        }

        /// <summary>
        /// Tests FTP or SFTP export settings by creating and then removing a folder with a fresh
        /// GUID name, which shows the account can write. Any exception, including one from FtpPort
        /// being null, becomes a failure result carrying the exception message.
        /// </summary>
        public ResultadoPruebaCorreo ValidarFtp(ConfiguracionExportacionXml configuracionExportacionXml)
        {
            try
            {
                string carpetaPrueba = Guid.NewGuid().ToString();
                string password = CryptoHelper.DecryptToString(configuracionExportacionXml.EncryptedFtpPassword);
                if (configuracionExportacionXml.EsSftp)
                {
                    SFTP sftp = new SFTP(StringTable.Get(60688), StringTable.Get(60717))
                    {
                        HostAddress = configuracionExportacionXml.FtpHost,
                        UserName = configuracionExportacionXml.FtpUser,
                        Password = password
                    };
                    sftp.Port = configuracionExportacionXml.FtpPort.Value;
                    sftp.OverwriteFiles = true;
                    sftp.Connect();
                    sftp.CreateDirectory(carpetaPrueba);
                    sftp.DeleteDirectory(carpetaPrueba);
                    sftp.Disconnect();
                }
                else
                {
                    bool usarSsl = false;
                    // When the host starts with a configured prefix, compared in uppercase, the
                    // fourth character is removed and SSL is enabled. This rewrites FtpHost on the
                    // caller's configuration object.
                    if (configuracionExportacionXml.FtpHost.ToUpper().StartsWith(StringTable.Get(60806)))
                    {
                        configuracionExportacionXml.FtpHost = configuracionExportacionXml.FtpHost.Remove(3, 1);
                        usarSsl = true;
                    }
                    Uri uri = new Uri(configuracionExportacionXml.FtpHost + StringTable.Get(60815) + configuracionExportacionXml.FtpPort.Value.ToString());
                    // The GUID folder is resolved relative to the host-and-port URI, and both
                    // requests below target that same URI with methods taken from the string
                    // table.
                    uri = new Uri(uri, carpetaPrueba);

                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
                    request.EnableSsl = usarSsl;
                    request.Method = StringTable.Get(60818);
                    request.Credentials = new NetworkCredential(configuracionExportacionXml.FtpUser, password);
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                    request = (FtpWebRequest)WebRequest.Create(uri);
                    request.EnableSsl = usarSsl;
                    request.Method = StringTable.Get(203453);
                    request.Credentials = new NetworkCredential(configuracionExportacionXml.FtpUser, password);
                    response = (FtpWebResponse)request.GetResponse();
                }
                return new ResultadoPruebaCorreo(true, null);
            }
            catch (Exception ex)
            {
                return new ResultadoPruebaCorreo(false, ex.Message);
            }
        }

        /// <summary>
        /// Gathers everything the home screen needs for the session user, who must exist because
        /// the user is dereferenced throughout. Company data, labels, homologation processes,
        /// status and payment fields are loaded only when the user belongs to a company.
        /// Administrators also get distributor and licence checks. Flags, policies, vision scope
        /// and portal URLs are added for everyone.
        /// </summary>
        public DatosPantallaInicial CargarDatosParaPantallaInicial()
        {
            DatosPantallaInicial datos = new DatosPantallaInicial()
            {
                Usuario = GetSessionUser()
            };
            EntityServices entityServices = new EntityServices();

            int estadoAlerta;
            // The stored password-alert value is used only when it parses as an integer; otherwise
            // the default alert state is kept.
            ParametroNvDeUsuario parametroAlerta = entityServices.GetParametroNvDeUsuario(datos.Usuario.Login, StringTable.Get(203460));
            if (parametroAlerta != null && int.TryParse(parametroAlerta.Valor, out estadoAlerta))
                datos.EstadoAlertaCambioClave = (EstadoAlertaCambioClave)estadoAlerta;

            List<Features> features = datos.Usuario.GetFeatures();
            ParametrosManager parametrosManager = ParametrosManager.GetInstance();
            datos.EsInstanciaDeCylarix = ServiciosUcfe.EsInstanciaDeCylarix();
            datos.EsServicioEnLaNubeCylarix = ServiciosUcfe.EsServicioEnLaNubeCylarix();
            datos.GeneracionAutoPassword = parametrosManager.GeneracionAutoPassword();
            datos.PantallaInicial = parametrosManager.PantallaInicial();

            if (datos.Usuario.RutEmpresa != null)
            {
                datos.Empresa = Empresa.Get(datos.Usuario.RutEmpresa);
                if (features.Contains(Features.EtiquetasCfeEmitidos))
                    datos.EtiquetaCfeEmitidos = EtiquetaCfeEmitido.GetParaEmpresa(datos.Empresa.Id);
                if (features.Contains(Features.EtiquetasCfeRecibidos))
                    datos.EtiquetaCfeRecibidos = EtiquetaCfeRecibido.GetParaEmpresa(datos.Empresa.Id);
                if (features.Contains(Features.ProcesoHomologacion))
                    datos.ProcesosHomologacion = ProcesoHomologacion.Get(datos.Empresa.Id, false);
                // When the status report calculation is disabled, only the flag is set and the
                // company status is not computed.
                if (parametrosManager.CalculoReporteEstadoDeshabilitado())
                    datos.DeshabilitarCalculoReporteEstado = true;
                else
                    datos.EstadoSituacionEmpresa = Monitoreo.ObtenerEstadoSituacionEmpresa(datos.Empresa.Id);

                // This call and the one below cannot both run: this one needs a company without a
                // distributor, and the other needs one that is its own distributor.
                if (datos.EsInstanciaDeCylarix && !datos.Empresa.IdDistribuidor.HasValue)
                    datos = cargarDatosSgs(parametrosManager, datos);

                Distribuidor distribuidor = null;
                if (datos.Empresa.IdDistribuidor.HasValue)
                {
                    distribuidor = entityServices.GetDistribuidor(datos.Empresa.IdDistribuidor.Value);
                    // A distributor's configured start screen overrides the system default read
                    // above.
                    if (distribuidor != null && distribuidor.PantallaInicial.HasValue)
                        datos.PantallaInicial = distribuidor.PantallaInicial.Value;
                    if (datos.EsInstanciaDeCylarix && distribuidor != null && distribuidor.Rut == datos.Empresa.Rut)
                        datos = cargarDatosSgs(parametrosManager, datos);
                }

                // The payments block applies only to non-administrators of a Cylarix instance, in
                // companies without a distributor or in the distributor's own company, and only
                // when an endpoint is configured.
                if (datos.Usuario.Tipo != TipoUsuario.AdministradorDelSistema && datos.EsInstanciaDeCylarix &&
                    (!datos.Empresa.IdDistribuidor.HasValue || (distribuidor != null && distribuidor.Rut == datos.Empresa.Rut)))
                {
                    // The payment fields are filled only when an endpoint is configured. Any
                    // failure in this block, such as decrypting the secret, is logged and leaves
                    // the remaining fields unset, so the home screen still loads.
                    string sumpaysEndpoint = parametrosManager.SumpaysEndpoint();
                    if (!string.IsNullOrEmpty(sumpaysEndpoint))
                    {
                        try
                        {
                            datos.PlanesConControlDeEmision = parametrosManager.PlanesConControlDeEmision();
                            if (datos.Usuario.Permisos.Contains(Features.LinksDePago))
                                datos.SumpaysLinksEndpoint = parametrosManager.SumpaysLinksEndpoint();
                            datos.SumpaysEndpoint = sumpaysEndpoint;
                            datos.SumpaysSecret = CryptoHelper.DecryptToString(parametrosManager.SumpaysSecret());
                            List<Cae> caes = Cae.GetCaesDeEmpresa(datos.Empresa.Id);
                            datos.MostrarBeneficioFiscal = mostrarBeneficioFiscal(caes, datos.Empresa);
                            datos.EsLiteralEBeneficioFiscal = esLiteralEBeneficioFiscal(caes);
                            datos.SinCaeLiteralEBeneficioFiscal = sinCaeLiteralEBeneficioFiscal(caes);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(StringTable.Get(203507), ex);
                        }
                    }
                }
            }

            if (datos.Usuario.Tipo == TipoUsuario.AdministradorDelSistema)
            {
                List<Distribuidor> distribuidores = Distribuidor.GetDistribuidores();
                datos.HayDistribuidores = distribuidores != null && distribuidores.Count > 0;
                ResumenLicenciaUcfe resumen = ServiciosUcfe.ObtenerResumenLicenciaUcfe(datos.Usuario);
                // Administrators are asked to verify the licence when it is a demo, when it has an
                // expiry date, or when some enabled company is not licensed.
                if (resumen.EsDemo || resumen.VencimientoLicencia.HasValue || !ServiciosUcfe.TodasLasEmpresasEstanLicenciadas())
                    datos.VerificarLicencia = true;
            }

            datos.PoliticaSeguridadUsuario = datos.Usuario.ObtenerPoliticaSeguridadUsuarioEfectiva();
            datos.TieneFuncionesErp = ServiciosUcfe.TieneFuncionesErp();
            datos.TieneCobroGestionPos2000Habilitado = ServiciosUcfe.TieneCobroGestionPos2000Habilitado();
            datos.TieneProcesoHomologacion = ServiciosUcfe.TieneProcesoHomologacion();
            datos.EnvioPlataformasPagoHabilitado = ServiciosUcfe.EnvioPlataformasPagoHabilitado();
            datos.EsInstalacionDeHomologacion = ServiciosUcfe.EsInstalacionDeHomologacion();
            datos.EsInstalacionDeTesting = ServiciosUcfe.EsInstalacionDeTesting();

            // Tips are shown only on a Cylarix instance, for users with no company or a company
            // without distributor, and never in homologation.
            if (datos.EsInstanciaDeCylarix && (datos.Empresa == null || !datos.Empresa.IdDistribuidor.HasValue) && !datos.EsInstalacionDeHomologacion)
                datos.ListaConsejos = Consejo.GetListaConsejos(datos.Usuario.Login);

            ParametroNvDeUsuario parametroRss = ParametroNvDeUsuario.Get(datos.Usuario.Login, StringTable.Get(203612));
            if (parametroRss != null)
                datos.RssReadDate = parametroRss.Valor;

            // The user's vision scope is fetched at most once, even when both the emitted and
            // received features need it.
            AlcanceVisionUsuario alcanceVision = null;
            if (features.Contains(Features.AlcanceVisionCfeEmitidos))
            {
                alcanceVision = datos.Usuario.ObtenerAlcanceVision();
                datos.AlcanceVisionEtiquetaCfeEmitidos = alcanceVision.AlcanceVisionEtiquetaCfeEmitidos();
            }
            if (features.Contains(Features.AlcanceVisionCfeRecibidos))
            {
                if (alcanceVision == null)
                    alcanceVision = datos.Usuario.ObtenerAlcanceVision();
                datos.AlcanceVisionEtiquetaCfeRecibidos = alcanceVision.AlcanceVisionEtiquetaCfeRecibidos();
            }

            datos.UrlPortalMiFactura = parametrosManager.GetParametros().UrlPortalMiFactura;
            datos.UrlGeoitdPos = parametrosManager.GetParametros().UrlGeoitdPos;
            datos.UrlLannoraPos = parametrosManager.GetParametros().UrlLannoraPos;
            datos.ValorUiAlPrimeroDeEnero = parametrosManager.ValorUiAlPrimeroDeEnero();
            datos.UrlManualDeUsuarioUcfeGestionWeb = parametrosManager.GetParametros().UrlManualDeUsuarioUcfeGestionWeb;
            datos.UrlManualDeUsuarioUcfeGestionWebPlus = parametrosManager.GetParametros().UrlManualDeUsuarioUcfeGestionWebPlus;
            datos.FechaFormato25Sistema = parametrosManager.GetFechaFormato25();
            datos.FechaCamposFormato25Sistema = parametrosManager.GetFechaCamposFormato25();
            return datos;
        }

        /// <summary>
        /// True when every CAE is special with type 2, including when the list is empty.
        /// </summary>
        private bool esLiteralEBeneficioFiscal(List<Cae> caes)
        {
            return caes.All(cae => cae.CaeEspecial && cae.TipoCaeEspecial.GetValueOrDefault() == 2);
        }

        /// <summary>
        /// True when no CAE is special with type 2. An empty list also gives true, so both helpers
        /// can be true at the same time.
        /// </summary>
        private bool sinCaeLiteralEBeneficioFiscal(List<Cae> caes)
        {
            return caes.All(cae => !cae.CaeEspecial || cae.TipoCaeEspecial.GetValueOrDefault() != 2);
        }

        /// <summary>
        /// The tax-benefit block is shown only when the company has at least one CAE outside
        /// special types 3 and 4 and a certificate holder can be obtained.
        /// </summary>
        private bool mostrarBeneficioFiscal(List<Cae> caes, Empresa empresa)
        {
            return hayCaesNoEspecialesTipo3o4(caes) && tieneCertificadoValido(empresa);
        }

        /// <summary>
        /// Obtains and immediately releases the company's certificate holder just to test that one
        /// can be obtained. Only ApplicationException counts as invalid; any other exception
        /// propagates to the caller, which on the home screen is the payments block handler.
        /// </summary>
        private bool tieneCertificadoValido(Empresa empresa)
        {
            bool valido = false;
            CertificateManager certificateManager = CertificateManager.GetInstance();
            try
            {
                ICfeDocument holder = certificateManager.GetValidCertificateHolder(empresa);
                certificateManager.ReleaseCertificateHolder(holder);
                valido = true;
            }
            catch (ApplicationException ex)
            {
                Logger.Debug(StringTable.Get(203637), ex);
                valido = false;
            }
            return valido;
        }

        /// <summary>
        /// For example, [special 3, special 4] gives false, [special 3, non-special] gives true,
        /// and an empty or null list gives false.
        /// </summary>
        private static bool hayCaesNoEspecialesTipo3o4(List<Cae> caes)
        {
            if (caes == null || caes.Count == 0)
                return false;
            return !caes.All(cae => cae.CaeEspecial &&
                (cae.TipoCaeEspecial.GetValueOrDefault() == 3 || cae.TipoCaeEspecial.GetValueOrDefault() == 4));
        }

        /// <summary>
        /// Reads a company parameter of the form flag|info. The flag is compared in uppercase to a
        /// configured value, and an empty info part becomes null. Any error, such as a value
        /// without '|', is logged, and the same datos instance is returned, possibly half-filled.
        /// </summary>
        private DatosPantallaInicial cargarDatosSgs(ParametrosManager parametrosManager, DatosPantallaInicial datos)
        {
            try
            {
                ParametroNvDeEmpresa parametro = ParametroNvDeEmpresa.Get(datos.Empresa.Id, StringTable.Get(203849));
                if (parametro != null)
                {
                    string[] partes = parametro.Valor.Split('|');
                    datos.SgsDeshabilitada = partes[0].ToUpper() == StringTable.Get(80500);
                    datos.SgsInfoPrevia = partes[1] == "" ? null : partes[1];
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringTable.Get(203864), ex);
            }
            return datos;
        }
    }
}
