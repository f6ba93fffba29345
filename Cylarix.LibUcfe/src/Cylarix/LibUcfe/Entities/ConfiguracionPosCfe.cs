/*
 * Holds the settings of one point-of-sale terminal that talks to a UCFE host. These include host
 * and port, printing, certificate locations, interval and timeout values, and a minimum
 * reservation amount for each of 21 CFE type codes. The constructor fills defaults and the
 * properties are plain get/set pairs. The two RangoReservaMinima overloads map a numeric type code
 * onto the matching per-type property, and RangoReservaMinimaUnico fans one value out to every
 * code in _cfeTypes through them. Clone builds a new instance by copying each property, and
 * ToXmlString writes a subset of the settings as flat name/content elements under a versioned
 * configuration root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Trx.Security;

namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Clone returns object, as ICloneable requires, so callers cast the result back to
    /// ConfiguracionPosCfe before use.
    /// </summary>
    public class ConfiguracionPosCfe : ICloneable
    {
        public const string OrigenConfiguracionTerminalUcfeCliente = "UCFE cliente";
        public const string OrigenConfiguracoinTerminalPersonalizada = "Personalizada";
        #region Variables miembro

        /// <summary>
        /// Fields marked DebuggerBrowsable Never are hidden in debugger variable windows, so the
        /// debugger shows their public properties instead. Fields without the attribute, such as
        /// _carpetaDeTrabajo, _cfeTypes and the boolean flags, still appear directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _codigoSucursal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _codigoTerminal;
        /// <summary>
        /// This initializer is always replaced, because the constructor assigns C:\temp through
        /// CarpetaDeTrabajo.
        /// </summary>
        private string _carpetaDeTrabajo = "c:\\temp";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICertificateProvider _serverConnectionSslCertProvider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _hostUcfe = "";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _hostUcfeEsBandejaWebService;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _puertoUcfe;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _usuarioBandejaWebServices;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _claveBandejaWebService;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _impresora;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FormatoImpresion? _formatoImpresion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _copias;
        /// <summary>
        /// Changed only through the RangoReservaMinimaUnico setter, which also writes the per-type
        /// fields. Zero means no common value is in force, and both Clone and ToXmlString branch on
        /// that.
        /// </summary>
        private int _rangoReservaMinimaUnico = 0;
        /// <summary>
        /// The 21 codes here are exactly the cases handled by both RangoReservaMinima overloads.
        /// Adding a code needs a field, a property, a case in both switches and entries in Clone
        /// and ToXmlString. Otherwise the setter overload ignores it and the common value skips it
        /// without error.
        /// </summary>
        private readonly int[] _cfeTypes = {101, 102, 103, 111, 112, 113, 181, 182, 121, 122, 123, 124, 131, 132, 133, 141, 142, 143, 151, 152, 153};

        #region Cantidad de números que se intentan reservar

        /// <summary>
        /// Each per-type amount starts at zero, because neither an initializer nor the constructor
        /// sets it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima101;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima102;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima103;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima111;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima112;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima113;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima181;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima182;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima121;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima122;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima123;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima124;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima131;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima132;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima133;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima141;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima142;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima143;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima151;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima152;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangoReservaMinima153;

        #endregion Cantidad de números que se intentan reservar

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _conexionBaseDatos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _fechaCertificadoAlternativo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _uriCertificadoAlternativo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _uriCertificado;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangosCaeIntervaloChequeo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangosCaeIntervaloProcesamientoCola;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rangosCaeMaxProcesamientoCola;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _urlPublicacionDgi;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervaloReporteEstado;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _timeOutEnvioCfeUsuario;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _timeOutEnvioCfeCola;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervaloProcesamientoCfePendientes;
        /// <summary>
        /// These flags default to true through their initializers, and the constructor leaves them
        /// alone.
        /// </summary>
        private bool _requiereClaveCertificado = true;
        private bool _inicializarPosAlIniciar = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _maximaCantidadDeEnviosAntesDeDescartarCfe;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _codigoTerminalPos2000;
        private bool _guardarCopiaXmlEnFileSystem = true;
        #endregion

        #region Constructor

        /// <summary>
        /// Assigns defaults through the properties. The per-type reservation amounts stay at zero,
        /// and the terminal codes, printer settings, port, credentials and certificate URIs stay
        /// null.
        /// </summary>
        public ConfiguracionPosCfe()
        {
            HostUcfe = @"127.0.0.1";
            CarpetaDeTrabajo = @"C:\temp";
            UrlPublicacionDgi = @"http://www.efactura.gub.uy";
            IntervaloReporteEstado = 240000;
            IntervaloProcesamientoCfePendientes = 60000;
            RangosCaeIntervaloChequeo = 180000;
            TimeOutEnvioCfeUsuario = 2000;
            TimeOutEnvioCfeCola = 30000;
            MaximaCantidadDeEnviosAntesDeDescartarCfe = 100;
            // The two queue settings get defaults here, but ToXmlString never writes them, so only
            // this constructor or a caller sets them.
            RangosCaeIntervaloProcesamientoCola = 60000;
            RangosCaeMaxProcesamientoCola = 50;
        }
        
        #endregion Constructor

        #region Propiedades

        /// <summary>
        /// Texto que identifica a la sucursal donde está émplazdo el POS
        /// </summary>
        public string CodigoSucursal
        {
            get { return _codigoSucursal; }
            set { _codigoSucursal = value; }
        }

        /// <summary>
        /// Texto que identifica al terminal donde se está ejecutando Cylarix.LibPosCfe.
        /// Adquiere una funcionalidad distinta, según la implementación
        /// </summary>
        public string CodigoTerminal
        {
            get { return _codigoTerminal; }
            set { _codigoTerminal = value; }
        }

        /// <summary>
        /// Carpeta de trabajo, en dónde se organiza toda la comunicación con la
        /// aplicación UCFE
        /// </summary>
        public string CarpetaDeTrabajo
        {
            get { return _carpetaDeTrabajo; }
            set { _carpetaDeTrabajo = value; }
        }

        /// <summary>
        /// Certificado SSL que será utilizado en la conexión con el Server UCFE
        /// </summary>
        public ICertificateProvider ServerConnectionSslCertProvider
        {
            get { return _serverConnectionSslCertProvider; }
            set { _serverConnectionSslCertProvider = value; }
        }

        /// <summary>
        /// Es la IP o el FQDN de la aplicación (UCFE) server
        /// </summary>
        public string HostUcfe
        {
            get { return _hostUcfe; }
            set { _hostUcfe = value; }
        }

        /// <summary>
        /// ToXmlString writes this as lowercase true or false next to HostUcfe, and leaves it out
        /// when serializaUrlServicioLocal is true.
        /// </summary>
        public bool HostUcfeEsBandejaWebService
        {
            get { return _hostUcfeEsBandejaWebService; }
            set { _hostUcfeEsBandejaWebService = value; }
        }


        /// <summary>
        /// Es el puerto servicio de la aplicación (UCFE) server
        /// </summary>
        public int? PuertoUcfe
        {
            // Null unless assigned. ToXmlString then writes empty content, because a null int?
            // formats as an empty string.
            get { return _puertoUcfe; }
            set { _puertoUcfe = value; }
        }

        /// <summary>
        /// This value and ClaveBandejaWebService are copied by Clone but never written by
        /// ToXmlString.
        /// </summary>
        public string UsuarioBandejaWebServices
        {
            get { return _usuarioBandejaWebServices; }
            set { _usuarioBandejaWebServices = value; }
        }

        public string ClaveBandejaWebService
        {
            get { return _claveBandejaWebService; }
            set { _claveBandejaWebService = value; }
        }

        /// <summary>
        /// Esta es la impresora en donde se tiene que despachar el comprobante.
        /// </summary>
        public string Impresora
        {
            get { return _impresora; }
            set { _impresora = value; }
        }

        /// <summary>
        /// Este es el formato de impresión. Se lo pasa como parámetro al
        /// servicio, que deberá ser consistente con el formato de impresión
        /// programado en el formulario de impresión
        /// </summary>
        public FormatoImpresion? FormatoImpresion
        {
            get { return _formatoImpresion; }
            set { _formatoImpresion = value; }
        }

        /// <summary>
        /// Especifica el número de copias con las que debe cuenta el comprobante
        /// impreso
        /// </summary>
        public string Copias
        {
            get { return _copias; }
            set { _copias = value; }
        }

        /// <summary>
        /// Es el array de tipos de CFE que existen actualemente. Debería ser
        /// el array de referencia en las operaciones de modificación de la 
        /// propiedades
        /// </summary>
        public int[] CfeTypes
        {
            // Returns the field's array instance itself rather than a copy. An element a caller
            // changes therefore also changes the codes that RangoReservaMinimaUnico loops over.
            get { return _cfeTypes; }
        }

        /// <summary>
        /// The per-type properties are plain storage, and setting one does not reset
        /// RangoReservaMinimaUnico. For example, after Unico is set to 20 and RangoReservaMinima101
        /// to 5, Unico still reads 20 and ToXmlString writes only the Unico entry.
        /// </summary>
        public int RangoReservaMinima101
        {
            get { return _rangoReservaMinima101; }
            set { _rangoReservaMinima101 = value; }
        }

        public int RangoReservaMinima102
        {
            get { return _rangoReservaMinima102; }
            set { _rangoReservaMinima102 = value; }
        }

        public int RangoReservaMinima103
        {
            get { return _rangoReservaMinima103; }
            set { _rangoReservaMinima103 = value; }
        }

        public int RangoReservaMinima111
        {
            get { return _rangoReservaMinima111; }
            set { _rangoReservaMinima111 = value; }
        }

        public int RangoReservaMinima112
        {
            get { return _rangoReservaMinima112; }
            set { _rangoReservaMinima112 = value; }
        }

        public int RangoReservaMinima113
        {
            get { return _rangoReservaMinima113; }
            set { _rangoReservaMinima113 = value; }
        }

        public int RangoReservaMinima181
        {
            get { return _rangoReservaMinima181; }
            set { _rangoReservaMinima181 = value; }
        }

        public int RangoReservaMinima182
        {
            get { return _rangoReservaMinima182; }
            set { _rangoReservaMinima182 = value; }
        }

        public int RangoReservaMinima121
        {
            get { return _rangoReservaMinima121; }
            set { _rangoReservaMinima121 = value; }
        }

        public int RangoReservaMinima122
        {
            get { return _rangoReservaMinima122; }
            set { _rangoReservaMinima122 = value; }
        }

        public int RangoReservaMinima123
        {
            get { return _rangoReservaMinima123; }
            set { _rangoReservaMinima123 = value; }
        }

        public int RangoReservaMinima124
        {
            get { return _rangoReservaMinima124; }
            set { _rangoReservaMinima124 = value; }
        }

        public int RangoReservaMinima131
        {
            get { return _rangoReservaMinima131; }
            set { _rangoReservaMinima131 = value; }
        }

        public int RangoReservaMinima132
        {
            get { return _rangoReservaMinima132; }
            set { _rangoReservaMinima132 = value; }
        }

        public int RangoReservaMinima133
        {
            get { return _rangoReservaMinima133; }
            set { _rangoReservaMinima133 = value; }
        }

        public int RangoReservaMinima141
        {
            get { return _rangoReservaMinima141; }
            set { _rangoReservaMinima141 = value; }
        }

        public int RangoReservaMinima142
        {
            get { return _rangoReservaMinima142; }
            set { _rangoReservaMinima142 = value; }
        }

        public int RangoReservaMinima143
        {
            get { return _rangoReservaMinima143; }
            set { _rangoReservaMinima143 = value; }
        }

        public int RangoReservaMinima151
        {
            get { return _rangoReservaMinima151; }
            set { _rangoReservaMinima151 = value; }
        }

        public int RangoReservaMinima152
        {
            get { return _rangoReservaMinima152; }
            set { _rangoReservaMinima152 = value; }
        }

        public int RangoReservaMinima153
        {
            get { return _rangoReservaMinima153; }
            set { _rangoReservaMinima153 = value; }
        }

        public int RangoReservaMinimaUnico
        {
            get { return _rangoReservaMinimaUnico; }
            // Writes the value into each code of _cfeTypes through the setter overload, then
            // stores it. Assigning 30 sets all 21 per-type fields to 30, and ToXmlString then
            // emits only RangoReservaMinimaUnico. Assigning 0 writes 0 to all of them and switches
            // ToXmlString back to writing each type.
            set { foreach (int cfeType in _cfeTypes) RangoReservaMinima(cfeType, value); _rangoReservaMinimaUnico = value; }
        }


        /// <summary>
        /// Looks up the reservation amount for a numeric CFE type code by switching to the matching
        /// property.
        /// </summary>
        public int RangoReservaMinima(int cfeType)
        {
            switch (cfeType)
            {
                case 101: return RangoReservaMinima101;
                case 102: return RangoReservaMinima102;
                case 103: return RangoReservaMinima103;

                case 111: return RangoReservaMinima111;
                case 112: return RangoReservaMinima112;
                case 113: return RangoReservaMinima113;

                case 121: return RangoReservaMinima121;
                case 122: return RangoReservaMinima122;
                case 123: return RangoReservaMinima123;
                case 124: return RangoReservaMinima124;

                case 131: return RangoReservaMinima131;
                case 132: return RangoReservaMinima132;
                case 133: return RangoReservaMinima133;

                case 141: return RangoReservaMinima141;
                case 142: return RangoReservaMinima142;
                case 143: return RangoReservaMinima143;

                case 151: return RangoReservaMinima151;
                case 152: return RangoReservaMinima152;
                case 153: return RangoReservaMinima153;

                case 181: return RangoReservaMinima181;
                case 182: return RangoReservaMinima182;

                // Codes outside the 21 listed return int.MinValue instead of throwing. For
                // example, 104 yields int.MinValue, so callers must test for that value before
                // using the result as an amount.
                default: return int.MinValue;
            }
        }

        /// <summary>
        /// Setter counterpart of the lookup above. RangoReservaMinimaUnico relies on it to spread
        /// one value across every code.
        /// </summary>
        public void RangoReservaMinima(int cfeType, int value)
        {
            // There is no default case, so an unlisted code such as 104 leaves every field
            // unchanged and raises no error.
            switch (cfeType)
            {
                case 101: RangoReservaMinima101 = value; break;
                case 102: RangoReservaMinima102 = value; break;
                case 103: RangoReservaMinima103 = value; break;

                case 111: RangoReservaMinima111 = value; break;
                case 112: RangoReservaMinima112 = value; break;
                case 113: RangoReservaMinima113 = value; break;

                case 121: RangoReservaMinima121 = value; break;
                case 122: RangoReservaMinima122 = value; break;
                case 123: RangoReservaMinima123 = value; break;
                case 124: RangoReservaMinima124 = value; break;

                case 131: RangoReservaMinima131 = value; break;
                case 132: RangoReservaMinima132 = value; break;
                case 133: RangoReservaMinima133 = value; break;

                case 141: RangoReservaMinima141 = value; break;
                case 142: RangoReservaMinima142 = value; break;
                case 143: RangoReservaMinima143 = value; break;

                case 151: RangoReservaMinima151 = value; break;
                case 152: RangoReservaMinima152 = value; break;
                case 153: RangoReservaMinima153 = value; break;

                case 181: RangoReservaMinima181 = value; break;
                case 182: RangoReservaMinima182 = value; break;
            }
        }

        /// <summary>
        /// Si existe, almacena la información el la conexión a la base de
        /// datos para acceder a los rangos de CAEs. De lo contrario, es
        /// string.Empty.
        /// </summary>
        public string ConexionBaseDatos
        {
            // Starts null, since nothing in the constructor sets it. It is copied by Clone but not
            // written by ToXmlString.
            get { return _conexionBaseDatos; }
            set { _conexionBaseDatos = value; }
        }

        /// <summary>
        /// Indica la fecha en que existe disponible el certificado alternativo
        /// </summary>
        public string FechaCertificadoAlternativo
        {
            // Kept and written as a string, not parsed as a date. A null value is serialized as
            // empty content.
            get { return _fechaCertificadoAlternativo; }
            set { _fechaCertificadoAlternativo = value; }
        }

        /// <summary>
        /// URI alternativa
        /// </summary>
        public string UriCertificadoAlternativo
        {
            get { return _uriCertificadoAlternativo; }
            set { _uriCertificadoAlternativo = value; }
        }

        /// <summary>
        /// Indica el servidor de destino al cual se encuentra conectado el
        /// LibPOS.
        /// </summary>
        public string UriCertificado
        {
            get { return _uriCertificado; }
            set { _uriCertificado = value; }
        }

        /// <summary>
        /// Written by ToXmlString only when serializaUrlServicioLocal is false. The two queue
        /// settings below it are never written.
        /// </summary>
        public int RangosCaeIntervaloChequeo
        {
            get { return _rangosCaeIntervaloChequeo; }
            set { _rangosCaeIntervaloChequeo = value; }
        }

        public int RangosCaeIntervaloProcesamientoCola
        {
            get { return _rangosCaeIntervaloProcesamientoCola; }
            set { _rangosCaeIntervaloProcesamientoCola = value; }
        }

        public int RangosCaeMaxProcesamientoCola
        {
            get { return _rangosCaeMaxProcesamientoCola; }
            set { _rangosCaeMaxProcesamientoCola = value; }
        }
        #endregion

        #region Propiedades próximamente deprecables

        public string UrlPublicacionDgi
        {
            get { return _urlPublicacionDgi; }
            set { _urlPublicacionDgi = value; }
        }

        public int IntervaloReporteEstado
        {
            get { return _intervaloReporteEstado; }
            set { _intervaloReporteEstado = value; }
        }

        public int TimeOutEnvioCfeUsuario
        {
            get { return _timeOutEnvioCfeUsuario; }
            set { _timeOutEnvioCfeUsuario = value; }
        }

        public int TimeOutEnvioCfeCola
        {
            get { return _timeOutEnvioCfeCola; }
            set { _timeOutEnvioCfeCola = value; }
        }

        public int IntervaloProcesamientoCfePendientes
        {
            get { return _intervaloProcesamientoCfePendientes; }
            set { _intervaloProcesamientoCfePendientes = value; }
        }

        /// <summary>
        /// Always serialized, whichever branch ToXmlString takes, as lowercase true or false.
        /// </summary>
        public bool RequiereClaveCertificado {
            get { return _requiereClaveCertificado; }
            set { _requiereClaveCertificado = value; }
        }
        #endregion

        #region Propiedades a implementar

        public bool InicializarPosAlIniciar
        {
            get { return _inicializarPosAlIniciar; }
            set { _inicializarPosAlIniciar = value; }
        }

        /// <summary>
        /// POS 2000 supone que el terminal tiene un código de cuatro (4)
        /// dígitos. En caso de ser mayor, hay que mapear el código de seis (6)
        /// dígitos a uno de cuatro (4) dígitos, el cual es la configuración que
        /// debe confagurar en este archivo.
        /// </summary>
        public string CodigoTerminalPos2000
        {
            get { return _codigoTerminalPos2000; }
            set { _codigoTerminalPos2000 = value; }
        }

        /// <summary>
        /// Set to 100 by the constructor and copied by Clone, but not written by ToXmlString.
        /// </summary>
        public int MaximaCantidadDeEnviosAntesDeDescartarCfe
        {
            get { return _maximaCantidadDeEnviosAntesDeDescartarCfe; }
            set { _maximaCantidadDeEnviosAntesDeDescartarCfe = value; }
        }

       public bool GuardarCopiaXmlEnFileSystem
        {
            get { return _guardarCopiaXmlEnFileSystem; }
            set { _guardarCopiaXmlEnFileSystem = value; }
        }
        #endregion
        #region ICloneable implementation

        /// <summary>
        /// Copies every property through an object initializer, so the constructor defaults are
        /// replaced by the original's values. Reference values such as
        /// ServerConnectionSslCertProvider are shared with the original, not duplicated.
        /// </summary>
        public object Clone()
        {
            // The initializer has no entry for RangoReservaMinimaUnico, so the clone holds zero
            // there until the step below runs.
            ConfiguracionPosCfe cloned = new ConfiguracionPosCfe
            {
                CodigoSucursal = CodigoSucursal,
                CodigoTerminal = CodigoTerminal,
                CarpetaDeTrabajo = CarpetaDeTrabajo,
                ServerConnectionSslCertProvider = ServerConnectionSslCertProvider,
                HostUcfe = HostUcfe,
                HostUcfeEsBandejaWebService = HostUcfeEsBandejaWebService,
                PuertoUcfe = PuertoUcfe,
                UsuarioBandejaWebServices = UsuarioBandejaWebServices,
                ClaveBandejaWebService = ClaveBandejaWebService,
                Impresora = Impresora,
                FormatoImpresion = FormatoImpresion,
                Copias = Copias,
                RangoReservaMinima101 = RangoReservaMinima101,
                RangoReservaMinima102 = RangoReservaMinima102,
                RangoReservaMinima103 = RangoReservaMinima103,
                RangoReservaMinima111 = RangoReservaMinima111,
                RangoReservaMinima112 = RangoReservaMinima112,
                RangoReservaMinima113 = RangoReservaMinima113,
                RangoReservaMinima181 = RangoReservaMinima181,
                RangoReservaMinima182 = RangoReservaMinima182,
                RangoReservaMinima121 = RangoReservaMinima121,
                RangoReservaMinima122 = RangoReservaMinima122,
                RangoReservaMinima123 = RangoReservaMinima123,
                RangoReservaMinima124 = RangoReservaMinima124,
                RangoReservaMinima131 = RangoReservaMinima131,
                RangoReservaMinima132 = RangoReservaMinima132,
                RangoReservaMinima133 = RangoReservaMinima133,
                RangoReservaMinima141 = RangoReservaMinima141,
                RangoReservaMinima142 = RangoReservaMinima142,
                RangoReservaMinima143 = RangoReservaMinima143,
                RangoReservaMinima151 = RangoReservaMinima151,
                RangoReservaMinima152 = RangoReservaMinima152,
                RangoReservaMinima153 = RangoReservaMinima153,
                ConexionBaseDatos = ConexionBaseDatos,
                FechaCertificadoAlternativo = FechaCertificadoAlternativo,
                UriCertificadoAlternativo = UriCertificadoAlternativo,
                UriCertificado = UriCertificado,
                RangosCaeIntervaloChequeo = RangosCaeIntervaloChequeo,
                RangosCaeIntervaloProcesamientoCola = RangosCaeIntervaloProcesamientoCola,
                RangosCaeMaxProcesamientoCola = RangosCaeMaxProcesamientoCola,
                UrlPublicacionDgi = UrlPublicacionDgi,
                IntervaloReporteEstado = IntervaloReporteEstado,
                TimeOutEnvioCfeUsuario = TimeOutEnvioCfeUsuario,
                TimeOutEnvioCfeCola = TimeOutEnvioCfeCola,
                IntervaloProcesamientoCfePendientes = IntervaloProcesamientoCfePendientes,
                RequiereClaveCertificado = RequiereClaveCertificado,
                InicializarPosAlIniciar = InicializarPosAlIniciar,
                MaximaCantidadDeEnviosAntesDeDescartarCfe = MaximaCantidadDeEnviosAntesDeDescartarCfe,
                CodigoTerminalPos2000 = CodigoTerminalPos2000,
                GuardarCopiaXmlEnFileSystem = GuardarCopiaXmlEnFileSystem
            };
            // Applied after the initializer so that its fan-out overwrites the copied per-type
            // values. If the original has Unico 30 and RangoReservaMinima101 later set to 5, the
            // clone ends with 101 at 30. A zero or negative Unico is not copied, so the clone
            // keeps the individual values and a Unico of 0.
            if (RangoReservaMinimaUnico > 0)
                cloned.RangoReservaMinimaUnico = RangoReservaMinimaUnico;
            return cloned;
        }

        #endregion

        #region Métodos auxiliares para la serialización/deserialización a archivo

        /// <summary>
        /// Builds one flat entry of the form value with name and content attributes. Every setting
        /// in ToXmlString passes through this helper, so each value ends up as attribute text.
        /// </summary>
        private static XElement Xml(string name, string content)
        {
            // XAttribute rejects a null value, so a null string such as an unset UriCertificado is
            // written as empty content instead of throwing.
            if (content == null) content = String.Empty;
            XElement item = new XElement("value");
            item.Add(new XAttribute("name", name));
            item.Add(new XAttribute("content", content));
            return item;
        }

        /// <summary>
        /// Converts the LINQ to XML tree into an XmlDocument by reading it through an XmlReader.
        /// ToXmlString then writes that document out with an XmlTextWriter.
        /// </summary>
        private static XmlDocument Xml(XDocument x)
        {
            XmlDocument result = new XmlDocument();
            // The using block disposes the reader once Load has consumed the whole tree.
            using (XmlReader reader = x.CreateReader())
            {
                result.Load(reader);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Produces the persisted text for a subset of the settings. CodigoSucursal,
        /// CodigoTerminal, ServerConnectionSslCertProvider, the bandeja user and key, and the
        /// printer settings are never written. ConexionBaseDatos, InicializarPosAlIniciar,
        /// MaximaCantidadDeEnviosAntesDeDescartarCfe, CodigoTerminalPos2000 and the two RangosCae
        /// queue settings are not written either.
        /// </summary>
        internal string ToXmlString(bool serializaUrlServicioLocal)
        {
            XDocument xDoc = new XDocument();
            XElement root = new XElement("configuration");
            // The root carries version 4.0 no matter which of the branches below run.
            root.Add(new XAttribute("version", "4.0"));
            // When serializaUrlServicioLocal is true, the host, port, working folder and interval
            // and timeout entries are left out entirely, not written empty.
            if (!serializaUrlServicioLocal)
            {
                root.Add(Xml("HostUcfe", HostUcfe));
                root.Add(Xml("HostUcfeEsBandejaWebService", HostUcfeEsBandejaWebService ? "true" : "false"));
                // A null PuertoUcfe formats as an empty string, so the entry gets empty content.
                root.Add(Xml("PuertoUcfe", PuertoUcfe.ToString()));
                root.Add(Xml("RangosCaeIntervaloChequeo", RangosCaeIntervaloChequeo.ToString()));
                root.Add(Xml("CarpetaDeTrabajo", CarpetaDeTrabajo));
                root.Add(Xml("UrlPublicacionDgi", UrlPublicacionDgi));
                root.Add(Xml("IntervaloReporteEstado", IntervaloReporteEstado.ToString()));
                root.Add(Xml("IntervaloProcesamientoCfePendientes", IntervaloProcesamientoCfePendientes.ToString()));
                root.Add(Xml("TimeOutEnvioCfeUsuario", TimeOutEnvioCfeUsuario.ToString()));
                root.Add(Xml("TimeOutEnvioCfeCola", TimeOutEnvioCfeCola.ToString()));
            }
            // Exactly one of two forms is written. With Unico at 0, all 21 per-type values appear.
            // Otherwise only a single RangoReservaMinimaUnico entry appears, because the setter
            // has already copied that value into every type. A negative Unico also takes the
            // single-entry branch.
            if (RangoReservaMinimaUnico == 0)
            {
                root.Add(Xml("RangoReservaMinima101", RangoReservaMinima101.ToString()));
                root.Add(Xml("RangoReservaMinima102", RangoReservaMinima102.ToString()));
                root.Add(Xml("RangoReservaMinima103", RangoReservaMinima103.ToString()));
                root.Add(Xml("RangoReservaMinima111", RangoReservaMinima111.ToString()));
                root.Add(Xml("RangoReservaMinima112", RangoReservaMinima112.ToString()));
                root.Add(Xml("RangoReservaMinima113", RangoReservaMinima113.ToString()));
                root.Add(Xml("RangoReservaMinima181", RangoReservaMinima181.ToString()));
                root.Add(Xml("RangoReservaMinima182", RangoReservaMinima182.ToString()));
                root.Add(Xml("RangoReservaMinima121", RangoReservaMinima121.ToString()));
                root.Add(Xml("RangoReservaMinima122", RangoReservaMinima122.ToString()));
                root.Add(Xml("RangoReservaMinima123", RangoReservaMinima123.ToString()));
                root.Add(Xml("RangoReservaMinima124", RangoReservaMinima124.ToString()));
                root.Add(Xml("RangoReservaMinima131", RangoReservaMinima131.ToString()));
                root.Add(Xml("RangoReservaMinima132", RangoReservaMinima132.ToString()));
                root.Add(Xml("RangoReservaMinima133", RangoReservaMinima133.ToString()));
                root.Add(Xml("RangoReservaMinima141", RangoReservaMinima141.ToString()));
                root.Add(Xml("RangoReservaMinima142", RangoReservaMinima142.ToString()));
                root.Add(Xml("RangoReservaMinima143", RangoReservaMinima143.ToString()));
                root.Add(Xml("RangoReservaMinima151", RangoReservaMinima151.ToString()));
                root.Add(Xml("RangoReservaMinima152", RangoReservaMinima152.ToString()));
                root.Add(Xml("RangoReservaMinima153", RangoReservaMinima153.ToString()));
            }
            else 
                root.Add(Xml("RangoReservaMinimaUnico", RangoReservaMinimaUnico.ToString()));
            // These certificate and file-copy entries are written whatever
            // serializaUrlServicioLocal is, with the booleans as lowercase true or false.
            root.Add(Xml("UriCertificado", UriCertificado));
            root.Add(Xml("RequiereClaveCertificado", RequiereClaveCertificado ? "true" : "false"));
            root.Add(Xml("UriCertificadoAlternativo", UriCertificadoAlternativo));
            root.Add(Xml("FechaCertificadoAlternativo", FechaCertificadoAlternativo));
            root.Add(Xml("GuardarCopiaXmlEnFileSystem", GuardarCopiaXmlEnFileSystem ? "true" : "false"));
            xDoc.Add(root);

            // Round-trips through XmlDocument so that the text comes from XmlDocument.WriteTo
            // driving an XmlTextWriter.
            XmlDocument doc = Xml(xDoc);
            StringWriter stringWriter = new StringWriter();
            // An XmlTextWriter with default formatting adds no indentation or line breaks between
            // elements.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
            doc.WriteTo(xmlTextWriter);
            // Closing the writer flushes its buffered output into the StringWriter. Reading the
            // string before this point could miss the tail of the markup.
            xmlTextWriter.Close();
            return stringWriter.ToString();
        }
    }
}
