/*
 * Acts as a static facade: each public method fetches ServicesFactoryProvider.GetInstance() on
 * every call and forwards its arguments unchanged to the entity, system or security services,
 * returning whatever they return. The only logic kept locally is certificate-URI handling.
 * ConstruiUriCertificado turns a store kind plus InfoCertificado into a URI string.
 * TipoAlmacenCertificado reads the store kind back from the URI's first four characters, and
 * RecuperarInfoCertificado parses the rest of the URI and enriches it from the system services. A
 * few forwarders first check an installation flag (Cylarix cloud, homologation) and throw before
 * any service call when it is false.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Modulos;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Entities.Sumpays;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Holds no instance state; the only shared state is the two separator arrays, which are
    /// read-only and only passed to String.Split.
    /// </summary>
    public static class ServiciosUcfe
    {
        /// <summary>
        /// Splits a key/value pair such as a find type and serial number in CSP and Windows-store
        /// URIs; only the first two resulting parts are ever read.
        /// </summary>
        private static readonly Char[] IgualSeparator = { '=' };
        /// <summary>
        /// Separates the fields after the four-character prefix in Cylarix, Pkcs11 and CSP URIs.
        /// </summary>
        private static readonly Char[] PipeSeparator = { '|' };

        /// <summary>
        /// Submits a request without a pool name; the overload below routes to the pool-aware
        /// service method instead, so callers choose routing by overload.
        /// </summary>
        public static RespuestaDeUcfe SometerRequerimientoUcfe(int timeout, RequerimientoParaUcfe req)
        {
            // The timeout is forwarded as given; this method adds no default and no validation.
            return ServicesFactoryProvider.GetInstance().GetEntityServices().SometerRequerimientoUcfe(timeout, req);
        }

        /// <summary>
        /// Same request path as the two-argument overload, but sent through
        /// SometerRequerimientoUcfePool with the named pool.
        /// </summary>
        public static RespuestaDeUcfe SometerRequerimientoUcfe(int timeout, RequerimientoParaUcfe req, string poolName)
        {
            return ServicesFactoryProvider.GetInstance().GetEntityServices().SometerRequerimientoUcfePool(timeout, req, poolName);
        }

        /// <summary>
        /// Management variant: carries the caller's login so the entity service can attribute the
        /// request; no pool is used.
        /// </summary>
        public static RespuestaDeUcfe SometerRequerimientoUcfeGestion(int timeout, RequerimientoParaUcfe req, string login)
        {
            return ServicesFactoryProvider.GetInstance().GetEntityServices().SometerRequerimientoUcfeGestion(timeout, req, login);
        }

        /// <summary>
        /// Combines both variations, pool name plus login, and maps to
        /// SometerRequerimientoUcfePoolGestion.
        /// </summary>
        public static RespuestaDeUcfe SometerRequerimientoUcfeGestion(int timeout, RequerimientoParaUcfe req, string poolName, string login)
        {
            return ServicesFactoryProvider.GetInstance().GetEntityServices().SometerRequerimientoUcfePoolGestion(timeout, req, poolName, login);
        }

        /// <summary>
        /// Builds the store URI that TipoAlmacenCertificado and RecuperarInfoCertificado later
        /// parse. Ninguno yields an empty string and Usuario a fixed text, and neither of those
        /// reads infoCertificado. Every other store validates the fields it needs and formats them
        /// into a store-specific text. Failures throw ArgumentNullException or BugException rather
        /// than returning an empty value.
        /// </summary>
        public static string ConstruiUriCertificado(AlmacenCertificado almacen, InfoCertificado infoCertificado)
        {
            // Assigned exactly once on every non-throwing branch, so the final return never sees
            // an unassigned value.
            String usoUri;
            // Checked before infoCertificado is touched, so callers may pass null for Ninguno and
            // Usuario.
            if (almacen == AlmacenCertificado.Ninguno)
                usoUri = String.Empty;
            else if (almacen == AlmacenCertificado.Usuario)
                usoUri = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140755);
            else
            {
                // From here on every store needs the certificate data; a null argument is reported
                // as ArgumentNullException, whereas missing fields below raise BugException.
                if (infoCertificado == null)
                    throw new ArgumentNullException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140764));
                // The serial number is required for every store past this point, including Pkcs12,
                // even though the Pkcs12 format uses only FileName.
                if (String.IsNullOrEmpty(infoCertificado.Sn))
                    throw new BugException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140795));

                // Each case checks its own mandatory field before formatting, so a half-filled
                // InfoCertificado fails here instead of producing a URI that
                // RecuperarInfoCertificado would reject.
                switch (almacen)
                {
                    // A Pkcs12 URI carries only the file name; RecuperarInfoCertificado later
                    // reads it back as everything after the four-character prefix.
                    case AlmacenCertificado.Pkcs12:
                        if (String.IsNullOrEmpty(infoCertificado.FileName))
                            throw new BugException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140908));
                        // Sn is not part of this text, so a Pkcs12 URI read back has a null Sn.
                        usoUri = String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140995), infoCertificado.FileName);
                        break;

                    // Pkcs11 needs serial, library and slot. RecuperarInfoCertificado expects at
                    // least three pipe-separated parts and parses the third as an integer.
                    case AlmacenCertificado.Pkcs11:
                        if (String.IsNullOrEmpty(infoCertificado.Pkcs11Library))
                            throw new BugException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141010));
                        // The slot is an int and is formatted with its default string form, which
                        // Int32.TryParse accepts when the URI is read back.
                        usoUri = String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141119), infoCertificado.Sn, infoCertificado.Pkcs11Library, infoCertificado.Pkcs11Slot);
                        break;

                    // The Cylarix container name is mandatory; the file name is optional and
                    // chooses between a two-value and a three-value format.
                    case AlmacenCertificado.ContenedorLlavesCylarix:
                        if (String.IsNullOrEmpty(infoCertificado.ContenedorCylarix))
                            throw new BugException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141150));
                        // When FileName is null or empty the shorter format is used. When reading
                        // back, RecuperarInfoCertificado uses only the serial and the container,
                        // so a third part is not restored.
                        usoUri = String.IsNullOrEmpty(infoCertificado.FileName) ? 
                            String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141286), infoCertificado.Sn, infoCertificado.ContenedorCylarix) :
                            String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141309), infoCertificado.Sn, infoCertificado.ContenedorCylarix, infoCertificado.FileName);
                        break;

                    // CSP needs a provider name; the container is optional and picks the format,
                    // matching the optional third part read back by RecuperarInfoCertificado.
                    case AlmacenCertificado.CryptoServiceProvider:
                        if (String.IsNullOrEmpty(infoCertificado.CspProvider))
                            throw new BugException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141340));
                        // The serial is upper-cased here; RecuperarInfoCertificado also
                        // upper-cases it when parsing, so both sides compare in the same case.
                        usoUri = String.IsNullOrEmpty(infoCertificado.CspContainer) ? 
                            String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141508), infoCertificado.Sn.ToUpper(), infoCertificado.CspProvider) :
                            String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141439), infoCertificado.Sn.ToUpper(), infoCertificado.CspProvider, infoCertificado.CspContainer);
                        break;

                    // The Windows store URI holds only the upper-cased serial and needs no other
                    // field; Sn was already checked to be non-empty above.
                    case AlmacenCertificado.WindowsKeyStore:
                        usoUri = String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141569), infoCertificado.Sn.ToUpper());
                        break;

                    // Reached for any enum value not listed above, including values cast from
                    // integers outside the defined members.
                    default:
                        throw new BugException();
                }
            }

            // Holds the empty string, the fixed Usuario text or the formatted store text.
            return usoUri;
        }

        /// <summary>
        /// Builds a new six-element array on each call, so callers may modify the result without
        /// affecting later calls.
        /// </summary>
        public static String[] ObtenerListaProveedoresCsp()
        {
            return new[]
                {
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141622),
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141657),
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141714),
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141765),
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141834),
                    A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141913),
                };
        }

        /// <summary>
        /// Classifies a URI by its first four characters, compared after ToUpper so the prefix is
        /// case-insensitive. For example, a URI of five or more characters whose upper-cased prefix
        /// matches one of the two Pkcs12 texts yields Pkcs12. The uri must not be null, since
        /// Length is read first.
        /// </summary>
        public static AlmacenCertificado TipoAlmacenCertificado(String uri)
        {
            // Pkcs12 accepts two different prefixes. Every prefixed store requires length greater
            // than 4, so a bare prefix with nothing after it is not recognised as a store.
            if (uri.Length > 4 && (uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141970) || uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141979)))
                return AlmacenCertificado.Pkcs12;
            // The checks run in order and the first match wins, so overlapping prefixes would
            // resolve to the earlier store.
            if (uri.Length > 4 && uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141988))
                return AlmacenCertificado.WindowsKeyStore;
            // A CSP URI still needs its provider part after the prefix; RecuperarInfoCertificado
            // enforces that, not this method.
            if (uri.Length > 4 && uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(141997))
                return AlmacenCertificado.CryptoServiceProvider;
            // Matches only the prefix; RecuperarInfoCertificado validates the three parts that
            // follow.
            if (uri.Length > 4 && uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142006))
                return AlmacenCertificado.Pkcs11;
            // Cylarix is the last prefixed store tested before the exact-match case for Usuario.
            if (uri.Length > 4 && uri.Substring(0, 4).ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142015))
                return AlmacenCertificado.ContenedorLlavesCylarix;
            // Usuario is the opposite case: the URI must be exactly four characters. It is
            // compared with the same text ConstruiUriCertificado emits for Usuario, so those two
            // methods round-trip.
            if (uri.Length == 4 && uri.ToUpper() == A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(140755))
                return AlmacenCertificado.Usuario;
            // Anything unrecognised, including strings shorter than four characters, falls back to
            // Ninguno rather than throwing.
            return AlmacenCertificado.Ninguno;
        }

        /// <summary>
        /// Convenience overload that passes a null password to the three-argument version.
        /// </summary>
        public static InfoCertificado RecuperarInfoCertificado(String rut, String uri)
        {
            // The null password reaches ObtenerInfoCertificado as is; this overload adds no other
            // behaviour.
            return RecuperarInfoCertificado(rut, uri, null);
        }

        /// <summary>
        /// Parses the URI into an InfoCertificado holding the fields the URI itself carries. It
        /// then asks the system services for the full certificate data and copies Cn, issuer and
        /// validity dates when the serials agree. It returns null for short, unrecognised or
        /// Usuario URIs. Malformed store data raises ConfigurationException.
        /// </summary>
        public static InfoCertificado RecuperarInfoCertificado(String rut, String uri, String password)
        {
            // Shorter URIs cannot hold a prefix, so they return null before classification.
            if (uri.Length < 4)
                return null;
            // Classification repeats the length-and-prefix test, so a four-character URI that is
            // not Usuario becomes Ninguno here.
            AlmacenCertificado almacen = TipoAlmacenCertificado(uri);
            // No recognised store means no certificate information; the service is not called.
            if (almacen == AlmacenCertificado.Ninguno)
                return null;

            // Reused by the Cylarix, Pkcs11 and CSP branches; each branch splits the text after
            // the prefix again.
            String[] partesUri;
            // Stays null for Usuario, which skips the service lookup below and makes the method
            // return null.
            InfoCertificado infoBasica = null;
            switch (almacen)
            {
                // The whole remainder after the prefix becomes the file name, pipes included; Sn
                // stays null, so the serial check below accepts any service result.
                case AlmacenCertificado.Pkcs12:
                    infoBasica = new InfoCertificado
                    {
                        FileName = uri.Substring(4)
                    };
                    break;

                // Deliberately leaves infoBasica null, so Usuario URIs return null without any
                // service call.
                case AlmacenCertificado.Usuario:
                    break;

                // Needs the serial and the container name. For example, a remainder "S1|C1|f.p12"
                // gives Sn "S1" and container "C1", and the third part is ignored.
                case AlmacenCertificado.ContenedorLlavesCylarix:
                    partesUri = uri.Substring(4).Split(PipeSeparator);
                    // One part means the container name is missing, which is treated as a
                    // configuration error.
                    if (partesUri.Length < 2)
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142024));
                    infoBasica = new InfoCertificado
                    {
                        Sn = partesUri[0],
                        ContenedorCylarix = partesUri[1],
                    };
                    break;

                // Needs serial, library and slot; parts past the third are ignored.
                case AlmacenCertificado.Pkcs11:
                    partesUri = uri.Substring(4).Split(PipeSeparator);
                    // Fewer than three parts cannot provide the slot number.
                    if (partesUri.Length < 3)
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142320));
                    int slot;
                    // A slot that does not parse as an int is a configuration error; the parsed
                    // value becomes Pkcs11Slot.
                    if (!Int32.TryParse(partesUri[2], out slot))
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142598));
                    infoBasica = new InfoCertificado
                    {
                        Sn = partesUri[0],
                        Pkcs11Library = partesUri[1],
                        Pkcs11Slot = slot,
                    };
                    break;

                // The first pipe part is itself a "findType=serial" pair, the second is the
                // provider and an optional third is the container.
                case AlmacenCertificado.CryptoServiceProvider:
                    partesUri = uri.Substring(4).Split(PipeSeparator);
                    if (partesUri.Length < 2)
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(142906));
                    // Splits on every '=', but only the first two pieces are used, so any text
                    // after a second '=' is dropped from the serial.
                    var tipoYNumSerie = partesUri[0].Split(IgualSeparator);
                    // A pair without '=' lacks the serial and is rejected.
                    if (tipoYNumSerie.Length < 2)
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143168));
                    X509FindType findType;
                    // Parsing ignores case and serves only as validation; the parsed find type is
                    // not stored in the result.
                    if (!Enum.TryParse<X509FindType>(tipoYNumSerie[0], true, out findType))
                        throw new ConfigurationException(String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143462), tipoYNumSerie[0]));
                    // Sn is upper-cased so that the later comparison with the service's serial,
                    // which upper-cases only this side, can match.
                    infoBasica = new InfoCertificado
                    {
                        Sn = tipoYNumSerie[1].ToUpper(),
                        CspProvider = partesUri[1],
                        CspContainer = partesUri.Length > 2 ? partesUri[2] : null,
                    };
                    break;

                // The remainder is a single "findType=serial" pair with no pipe parts;
                // tipoYNumSerie and findType are reused from the CSP branch's declarations.
                case AlmacenCertificado.WindowsKeyStore:
                    // For example, a remainder "FindBySerialNumber=ab12" gives the pieces
                    // "FindBySerialNumber" and "ab12", and Sn becomes "AB12".
                    tipoYNumSerie = uri.Substring(4).Split(IgualSeparator);
                    if (tipoYNumSerie.Length < 2)
                        throw new ConfigurationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143545));
                    // An unknown find type name is rejected with the same message format as in the
                    // CSP branch.
                    if (!Enum.TryParse<X509FindType>(tipoYNumSerie[0], true, out findType))
                        throw new ConfigurationException(String.Format(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143462), tipoYNumSerie[0]));
                    infoBasica = new InfoCertificado
                    {
                        Sn = tipoYNumSerie[1].ToUpper()
                    };
                    break;

                default:
                    throw new BugException();
            }

            // Every branch that reaches this point with a non-null result is enriched; Usuario
            // skips it.
            if (infoBasica != null)
            {
                // The password and rut are passed straight to the service, and the full URI is
                // sent, prefix included.
                InfoCertificado otraInfo = ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerInfoCertificado(uri, password, rut);
                // Si falla la consulta al servicio UCFE, no tengo datos de cns, expiracion, etc. Muestro lo poco que tengo nomás.
                if (otraInfo != null && (infoBasica.Sn == null || infoBasica.Sn.ToUpper() == otraInfo.Sn))
                {
                    // Copies only these four fields, and only when the serial check passed; the
                    // locally parsed fields are never overwritten. The comparison is
                    // case-sensitive, so the service's Sn must already be upper-case to match.
                    infoBasica.Cn = otraInfo.Cn;
                    infoBasica.IssuerName = otraInfo.IssuerName;
                    infoBasica.ValidFrom = otraInfo.ValidFrom;
                    infoBasica.ValidTo = otraInfo.ValidTo;
                }
            }
            return infoBasica;
        }

        /// <summary>
        /// Forwards to the system services; no filtering happens here.
        /// </summary>
        public static List<InfoCertificado> ObtenerCertificadosValidos(string rut)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerCertificadosValidos(rut);
        }

        /// <summary>
        /// The password is forwarded as given; this method does not encrypt or decrypt it.
        /// </summary>
        public static List<InfoCertificado> ObtenerCertificadosValidosPkcs11(String rut, string libreria, int slot, string passwordEncriptada)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerCertificadosValidosPkcs11(rut, libreria, slot, passwordEncriptada);
        }

        public static String[] ObtenerListaContenedoresCylarix()
        {
            // The Cylarix container operations are refused with InvalidOperationException unless
            // the installation reports it is the Cylarix cloud service, and the check runs before
            // any service call.
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143725));
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerListaContenedoresCylarix();
        }

        /// <summary>
        /// Imports PKCS#12 bytes into the Windows key store through the system services, with no
        /// installation check, unlike the Cylarix import below.
        /// </summary>
        public static InfoCertificado ImportarCertificadoEnWks(byte[] archivoPkcs12, String nombreArchivo, String password, string rut)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ImportarCertificadoEnWks(archivoPkcs12, nombreArchivo, password, rut);
        }

        /// <summary>
        /// Same import but into a Cylarix container; it is guarded by the same cloud check as the
        /// other Cylarix operations.
        /// </summary>
        public static InfoCertificado ImportarCertificadoEnContenedorCylarix(String contenedor, byte[] archivoPkcs12, String nombreArchivo, String password, string rut)
        {
            // Fails before the certificate bytes are sent anywhere.
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143725));
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ImportarCertificadoEnContenedorCylarix(contenedor, archivoPkcs12, nombreArchivo, password, rut);
        }

        /// <summary>
        /// The check precedes the query, so on non-cloud installations callers get an exception
        /// rather than false.
        /// </summary>
        public static Boolean ContenedorCylarixPermiteImportarCertificado(String contenedor)
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143725));
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ContenedorCylarixPermiteImportarCertificado(contenedor);
        }

        /// <summary>
        /// Guarded like the other Cylarix calls, then forwards rut and container unchanged.
        /// </summary>
        public static List<InfoCertificado> ObtenerCertificadosValidosContenedorCylarix(String rut, String contenedor)
        {
            if (!EsServicioEnLaNubeCylarix())
                throw new InvalidOperationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143725));
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerCertificadosValidosContenedorCylarix(rut, contenedor);
        }

        /// <summary>
        /// Each flag query asks the service afresh; nothing is cached in this class.
        /// </summary>
        public static Boolean EsInstalacionDeTesting()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EsInstalacionDeTesting();
        }

        public static Boolean EsInstalacionDeHomologacion()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EsInstalacionDeHomologacion();
        }

        /// <summary>
        /// Used by the Cylarix guards above, so each guarded operation makes one extra service call
        /// before its real work.
        /// </summary>
        public static bool EsServicioEnLaNubeCylarix()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EsServicioEnLaNubeCylarix();
        }

        /// <summary>
        /// The two optional flags default to false and are forwarded as given.
        /// </summary>
        public static ResultadoGeneradorCasosHomologacion GenerarCasoHomologacion(String terminal, String caso, Boolean esSimplificado = false, Boolean unSoloSobre = false)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().GenerarCasoHomologacion(terminal, caso, esSimplificado, unSoloSobre);
        }

        /// <summary>
        /// Resets the homologation data of the given company, but only on a homologation
        /// installation.
        /// </summary>
        public static void ReiniciarBaseHomologacion(Empresa empresa)
        {
            // Throws ApplicationException before any reset call is made, so on other installations
            // no data is touched.
            if (!EsInstalacionDeHomologacion())
                throw new ApplicationException(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(143893));
            ServicesFactoryProvider.GetInstance().GetSystemServices().ReiniciarBaseHomologacion(empresa);
        }

        /// <summary>
        /// Connection tests for the mail protocols are run by the system services; this class only
        /// forwards the parameters.
        /// </summary>
        public static ResultadoPruebaCorreo ValidarPop3(Mail.BeePop3MailReaderParameters mailParameters)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ValidarPop3(mailParameters);
        }

        public static ResultadoPruebaCorreo ValidarImap4(Mail.BeeImap4MailReaderParameters mailParameters)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ValidarImap4(mailParameters);
        }

        /// <summary>
        /// conAdjunto defaults to true, so a test message is sent with an attachment unless the
        /// caller opts out.
        /// </summary>
        public static ResultadoPruebaCorreo ValidarSmtp(Mail.BeeSmtpMailerParameters mailParameters, String from, String to, Boolean conAdjunto = true)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ValidarSmtp(mailParameters, from, to, conAdjunto);
        }

        /// <summary>
        /// License queries and updates are all delegated; the encrypted license text is passed on
        /// without being read here.
        /// </summary>
        public static Boolean EmpresaSeEncuentraLicenciada(String rut)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EmpresaSeEncuentraLicenciada(rut);
        }

        public static Boolean TodasLasEmpresasEstanLicenciadas()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().TodasLasEmpresasEstanLicenciadas();
        }

        public static Boolean EnvioPlataformasPagoHabilitado()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EnvioPlataformasPagoHabilitado();
        }

        /// <summary>
        /// The user is forwarded so the service can shape the summary for that user.
        /// </summary>
        public static ResumenLicenciaUcfe ObtenerResumenLicenciaUcfe(Usuario usuario)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerResumenLicenciaUcfe(usuario);
        }

        /// <summary>
        /// The encrypted license string goes to the system services unchanged; no local check is
        /// made.
        /// </summary>
        public static void ActualizarLicenciaUcfe(String licenciaEncriptada)
        {
            ServicesFactoryProvider.GetInstance().GetSystemServices().ActualizarLicenciaUcfe(licenciaEncriptada);
        }

        /// <summary>
        ///     Solicita una nueva licencia al Servidor de Licenciamiento UCFE. Si el valor de retorno no es vacío se consigue la licencia.
        ///     La licencia recibida en el resultado es para ser almacenada en la tabla de SystemProfileTable o enviada al cliente.
        /// </summary>
        /// <param name="usuarioDistribuidor">El usuario distribuidor. Si el usuario y la clave de distribuidor son vacíos quiere decir que es una licencia de prueba.</param>
        /// <param name="claveDistribuidor">La clave del usuario distribuidor. Si el usuario y la clave de distribuidor son vacíos quiere decir que es una licencia de prueba.</param>
        /// <param name="nombreSolicitante">El nombre de la persona que está solicitando la licencia.</param>
        /// <param name="emailSolicitante">El email de la persona que está solicitando la licencia.</param>
        /// <param name="nombreLicenciatario">El nombre del receptor de la licencia.</param>
        /// <param name="comentarios">Comentarios adicionales.</param>
        /// <param name="solicitaEnvioPlataformasPago">Indica si se solicita una licencia que habilite las funcionalidades de las plataformas de pago.</param>
        public static String SolicitarLicenciaAlServidorLicenciamientoUcfe(String usuarioDistribuidor, String claveDistribuidor, String nombreSolicitante, String emailSolicitante, String nombreLicenciatario, String comentarios, Boolean solicitaEnvioPlataformasPago)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().SolicitarLicenciaAlServidorLicenciamientoUcfe(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, nombreLicenciatario, comentarios, solicitaEnvioPlataformasPago);
        }

        /// <summary>
        ///     Actualiza la licencia pasada en la instalación desde el Servidor de Licenciamiento UCFE. Si el valor de retorno no es vacío se consigue la licencia.
        ///     La licencia recibida en el resultado es para ser almacenada en la tabla de SystemProfileTable o enviada al cliente.
        /// </summary>
        /// <param name="usuarioDistribuidor">El usuario distribuidor. Si el usuario y la clave de distribuidor son vacíos quiere decir que es una licencia de prueba.</param>
        /// <param name="claveDistribuidor">La clave del usuario distribuidor. Si el usuario y la clave de distribuidor son vacíos quiere decir que es una licencia de prueba.</param>
        /// <param name="nombreSolicitante">El nombre de la persona que está solicitando actualizar la licencia.</param>
        /// <param name="emailSolicitante">El email de la persona que está solicitando actualizar la licencia.</param>
        /// <param name="comentarios">Comentarios adicionales.</param>
        /// <param name="solicitaEnvioPlataformasPago">Indica si se solicita una licencia que habilite las funcionalidades de las plataformas de pago.</param>
        public static String ActualizarLicenciaDesdeServidorLicenciamientoUcfe(String usuarioDistribuidor, String claveDistribuidor, String nombreSolicitante, String emailSolicitante, String comentarios, Boolean solicitaEnvioPlataformasPago)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ActualizarLicenciaDesdeServidorLicenciamientoUcfe(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, comentarios, solicitaEnvioPlataformasPago);
        }

        /// <summary>
        ///     Consulta una licencia al Servidor de Licenciamiento UCFE. Si el valor de retorno no es vacío se consigue la licencia.
        ///     La licencia recibida en el resultado es para ser almacenada en la tabla de SystemProfileTable o enviada al cliente.
        /// </summary>
        /// <param name="idLicencia">El identificador de la licencia en formato uuid.</param>
        /// <returns>Una cadena vacía o el contenido de la licencia</returns>
        public static String ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(String idLicencia)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(idLicencia);
        }

        /// <summary>
        /// Identifier and login are passed through to produce the second-factor secret.
        /// </summary>
        public static SecretoDobleFactorAutenticacion GenerarSecretoDobleFactorAutenticacion(String identificador, String login)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().GenerarSecretoDobleFactorAutenticacion(identificador, login);
        }

        public static PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioSistema()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerPoliticaSeguridadUsuarioSistema();
        }

        /// <summary>
        /// Writes the Id returned by the security services back into the caller's object, so the
        /// same instance reflects the stored record.
        /// </summary>
        public static void ActualizarPoliticaSeguridadUsuarioSistema(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            // The service runs before the property is assigned; the value assigned is whatever id
            // the security services return.
            politicaSeguridadUsuario.Id =
                ServicesFactoryProvider.GetInstance().GetSecurityServices().ActualizarPoliticaSeguridadUsuarioSistema(politicaSeguridadUsuario);
        }

        /// <summary>
        /// All SMTP settings are forwarded in one call, including the password, and none of them is
        /// validated here.
        /// </summary>
        public static void ActualizarInformacionEnvioCorreosSistema(string smtpHost,
                                                                    int smtpPort,
                                                                    int smtpTimeoutMs,
                                                                    bool smtpEnableSsl,
                                                                    bool smtpAuthentication,
                                                                    bool smtpUseDefaultCredentials,
                                                                    string smtpUsername,
                                                                    string smtpPassword,
                                                                    string mailFrom,
                                                                    string destinatariosCorreoSistema)
        {
            ServicesFactoryProvider.GetInstance().GetSystemServices()
                                   .ActualizarInformacionEnvioCorreosSistema(smtpHost, smtpPort, smtpTimeoutMs, smtpEnableSsl, smtpAuthentication, smtpUseDefaultCredentials, smtpUsername,
                                                                             smtpPassword, mailFrom, destinatariosCorreoSistema);
        }

        /// <summary>
        /// The POS 2000 integration flag and the other feature flags below are read from the system
        /// services on every call.
        /// </summary>
        public static bool TieneIntegracionPos2000Habilitado()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().TieneIntegracionPos2000Habilitado();
        }

        /// <summary>
        /// Forwards to the service method named CobroGestionPos2000Habilitado.
        /// </summary>
        public static bool TieneCobroGestionPos2000Habilitado()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().CobroGestionPos2000Habilitado();
        }

        public static bool TieneFuncionesErp()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().TieneFuncionesErp();
        }

        public static bool TieneProcesoHomologacion()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().TieneProcesoHomologacion();
        }

        public static bool EsInstanciaDeCylarix()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().EsInstanciaDeCylarix();
        }

        /// <summary>
        /// Listing, stopping, starting and forcing a service are all done by id through the system
        /// services; each returns the resulting service information.
        /// </summary>
        public static List<InformacionServicioUcfe> ObtenerListaServiciosUcfe()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerListaServiciosUcfe();
        }

        /// <summary>
        /// The id refers to an entry from ObtenerListaServiciosUcfe.
        /// </summary>
        public static InformacionServicioUcfe DetenerServicioUcfe(int id)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().DetenerServicioUcfe(id);
        }

        public static InformacionServicioUcfe IniciarServicioUcfe(int id)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().IniciarServicioUcfe(id);
        }

        public static InformacionServicioUcfe ForzarEjecucionServicioUcfe(int id)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ForzarEjecucionServicioUcfe(id);
        }

        public static List<InformacionTrabajoPlanificado> ObtenerListaTrabajosPlanificadosUcfe()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerListaTrabajosPlanificadosUcfe();
        }

        /// <summary>
        /// Passes the certificate URI and its password along with two RUTs: the one owning the
        /// certificate and the one being queried.
        /// </summary>
        public static PersonaActEmpresarial ConsultaRutDgi(String uriCertificado, String passwordUri, String rutCertificado, String rutParaConsultar)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ConsultaRutDgi(uriCertificado, passwordUri, rutCertificado, rutParaConsultar);
        }

        /// <summary>
        /// A null idEmpresa is passed through as is; this class does not interpret it.
        /// </summary>
        public static List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerCantidadCfePorEmpresa(idEmpresa, mesesHaciaAtras);
        }

        public static CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(int mes, int anio)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerCantidadCfePorEmpresaMes(mes, anio);
        }

        /// <summary>
        /// Exports go through the entity services, not the system services used by the counting
        /// queries above.
        /// </summary>
        public static ResultadoExportacion ExportarCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
        {
            return ServicesFactoryProvider.GetInstance().GetEntityServices().ExportarCantidadCfePorEmpresa(idEmpresa, mesesHaciaAtras);
        }

        /// <summary>
        /// The date range and format are forwarded without checking their order.
        /// </summary>
        public static ResultadoExportacion ExportarServiciosMisanex(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, FormatoGeneracionReporte formato)
        {
            return ServicesFactoryProvider.GetInstance().GetEntityServices().ExportarServiciosMisanex(idEmpresa, fechaFrom, fechaTo, formato);
        }

        public static ResultadoPruebaCorreo ValidarFtp(ConfiguracionExportacionXml configuracion)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ValidarFtp(configuracion);
        }

        public static DatosPantallaInicial CargarDatosParaPantallaInicial()
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().CargarDatosParaPantallaInicial();
        }

        /// <summary>
        /// Blocked IP listing and unblocking go through the security services.
        /// </summary>
        public static List<RequestParameters> ObtenerIpBloqueadas()
        {
            return ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerIpBloqueadas();
        }

        public static void DesbloquearIp(String ip)
        {
            ServicesFactoryProvider.GetInstance().GetSecurityServices().DesbloquearIp(ip);
        }

        /// <summary>
        /// The OAuth credential lookups return pairs from the security services; the Okta variant
        /// below returns three values.
        /// </summary>
        public static Tuple<String, String> ObtenerClientIdSecretGmailOauth()
        {
            return ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerClientIdSecretGmailOauth();
        }

        public static Tuple<String, String> ObtenerClientIdSecretMicrosoftOauth()
        {
            return ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerClientIdSecretMicrosoftOauth();
        }

        public static Tuple<String, String> ObtenerClientIdSecretMercadoLibreOauth()
        {
            return ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerClientIdSecretMercadoLibreOauth();
        }

        /// <summary>
        /// Forwards the date range to the system services and returns their list as is.
        /// </summary>
        public static List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(DateTime fechaDesde, DateTime fechaHasta)
        {
            return ServicesFactoryProvider.GetInstance().GetSystemServices().ObtenerAltasYBajasDeEmpresas(fechaDesde, fechaHasta);
        }

        /// <summary>
        /// Returns a three-value tuple, unlike the two-value Gmail, Microsoft and MercadoLibre
        /// lookups.
        /// </summary>
        public static Tuple<String, String, String> ObtenerClientIdSecretURLOktaOauth()
        {
            return ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerClientIdSecretURLOktaOauth();
        }
    }
}
