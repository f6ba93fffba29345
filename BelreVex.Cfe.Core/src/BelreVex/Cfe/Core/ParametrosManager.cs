/*
 * Keeps one process-wide cache of system parameters, license flags, OAuth client credentials and
 * exchange rates, and reloads the database-backed values once they are more than three minutes
 * old. Each public accessor first calls GetParametros. When the cache is empty or stale,
 * GetParametros reloads Parametros, the license and each system parameter under _lock, and the
 * accessor then returns a field set by that load. ContenedoresCylarix relies on that reload
 * clearing _ucfeSettings, so it rebuilds them lazily. TipoCambioBCU looks back from a given date
 * for the most recent prior business day's rate, first through the BCU SOAP service and, for three
 * currencies, by scraping an HTML page, and stores every nonzero rate it gets in a shared
 * dictionary keyed by currency and date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Globalization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Reports;
using Trx.Logging;
using System.ServiceModel;
using BelreVex.Cfe.Core.CotizacionBCU;
namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Singleton reached only through GetInstance, because the constructor is private; all instance
    /// state is shared by every caller in the process and refreshed together by GetParametros.
    /// </summary>
    public class ParametrosManager
    {
        /// <summary>
        /// Age in minutes after which GetParametros reloads; the comparison is strictly greater, so
        /// a load exactly three minutes old is still served from memory.
        /// </summary>
        private const int AnularHaceMasDeMinutos = 3;

        /// <summary>
        /// Currency code of the index unit (Unidad Indexada, ISO 4217 UYI) that TipoCambioBCU
        /// queries for the UI value (BCU code 9800).
        /// </summary>
        public const string UI = "UYI";
        /// <summary>
        /// Volatile so that a thread taking the lock-free fast path in GetInstance sees a fully
        /// published instance.
        /// </summary>
        private static volatile ParametrosManager _instance;
        /// <summary>
        /// Null until the first successful load; GetParametros treats null as stale, and
        /// SetParametros can replace it directly.
        /// </summary>
        private volatile Parametros _parametros;
        /// <summary>
        /// Set to null by every reload in GetParametros and rebuilt on demand by
        /// ContenedoresCylarix.
        /// </summary>
        private volatile UcfeSettings _ucfeSettings;
        /// <summary>
        /// Deserialized from Parametros.Licencia on each reload; the license accessors read it
        /// without a null check, relying on GetParametros having thrown when it could not be built.
        /// </summary>
        private LicenciaUcfe _licencia;
        /// <summary>
        /// Cached system-parameter flags, all refreshed in the same reload block.
        /// </summary>
        private bool _tieneControlesNuevos;
        private bool _tieneControlesReceptor;
        private bool _tieneControlesReceptorCfeFirmados;
        private bool _tieneControlesAdicionales;
        private bool _calculoReporteEstadoDeshabilitado;
        /// <summary>
        /// Defaults to 60 when its system parameter is missing.
        /// </summary>
        private int _MinutosCacheEstadoSituacionEmpresa;
        private string _sumpaysEndpoint;
        private string _sumpaysLinksEndpoint;
        private string _sumpaysSecret;
        /// <summary>
        /// Reset to an empty list on every reload, and filled from a pipe-separated parameter only
        /// when the license sets EsInstanciaDeCylarix and _sumpaysEndpoint is non-empty.
        /// </summary>
        private List<string> _planesConControlDeEmision;
        /// <summary>
        /// Guards the reload in GetParametros, the lazy build of _ucfeSettings and every read or
        /// write of dicCotizacionesUsadas.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// MinValue makes the first GetParametros call load. SetParametros sets MaxValue so the
        /// elapsed time is negative and no reload happens until ForzarActualizacion resets it.
        /// </summary>
        private DateTime _fechaHoraActualizacion = DateTime.MinValue;
        private bool _generacionAutoPassword;
        private PantallaInicialGestion _pantallaInicialGestion;
        /// <summary>
        /// OAuth client id and secret pairs parsed from pipe-separated system parameters; the
        /// secrets are held in memory as plain text.
        /// </summary>
        private string _clientIdMicrosoft;
        private string _clientSecretMicrosoft;
        private string _clientIdMLOauth;
        private string _clientSecretMLOauth;
        private string _clientIdOktaOauth;
        private string _clientSecretOktaOauth;
        private string _authorizationServerIdOktaOauth;
        /// <summary>
        /// Set to 0, not null, when the lookup throws, so 0 is what ValorUiAlPrimeroDeEnero returns
        /// when the value is unavailable.
        /// </summary>
        private decimal? _valorUiAlPrimeroDeEnero;
        /// <summary>
        /// Rates already obtained, keyed by currency code and the business date they belong to.
        /// Only nonzero rates are added, entries are never removed, and a parameter reload does not
        /// clear it.
        /// </summary>
        private Dictionary<Tuple<string, DateTime>, decimal> dicCotizacionesUsadas = new Dictionary<Tuple<string, DateTime>, decimal>();
        private bool _validarGTINFirmados;
        /// <summary>
        /// Null when the parameter is missing or empty, which UsarFormato25 treats as already in
        /// effect.
        /// </summary>
        private DateTime? _fechaFormato25;
        private DateTime? _fechaCamposFormato25;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the object.
        /// </summary>
        private ParametrosManager() { }

        /// <summary>
        /// Reads a cached rate under the same lock that guards the cache's writes.
        /// </summary>
        private bool CotizacionEnCache(string tipoMoneda, DateTime fecha, out decimal cotizacion)
        {
            lock (_lock)
                return dicCotizacionesUsadas.TryGetValue(new Tuple<string, DateTime>(tipoMoneda, fecha), out cotizacion);
        }

        /// <summary>
        /// Double-checked locking: the volatile read returns the instance without a lock once it
        /// exists, and the second check inside the lock stops two racing first callers from
        /// creating two instances.
        /// </summary>
        public static ParametrosManager GetInstance()
        {
            if (_instance != null)
                return _instance;

            lock (typeof(ParametrosManager))
            {
                if (_instance == null)
                    _instance = new ParametrosManager();
            }

            return _instance;
        }

        /// <summary>
        /// Returns the cached Parametros, first reloading it and every derived field when nothing
        /// is loaded or more than AnularHaceMasDeMinutos minutes have passed since the last load.
        /// For example, after a load at minute 0, a call at minute 2 uses memory and a call at
        /// minute 4 reloads. Throws ApplicationException when the parameters or the license cannot
        /// be obtained.
        /// </summary>
        public Parametros GetParametros()
        {
            ////controlo cada vez que obtengo un parametro si paso más de tres minutos desde la última actualización de los cache para volver a buscarlo,
            ////pues los mismos se usan desde distintas aplicaciones
            DateTime hoy = DateTime.UtcNow;
            // Both the stored stamp and now are in UTC, so local clock changes do not shift the
            // three-minute window.
            TimeSpan diferencia = hoy - this._fechaHoraActualizacion;

            // This unlocked check lets calls on a fresh cache return without contention; only an
            // empty or stale cache takes the lock.
            if (this._parametros == null || diferencia.TotalMinutes > AnularHaceMasDeMinutos)
            {
                lock (_lock)
                {
                    if (this._parametros == null || diferencia.TotalMinutes > AnularHaceMasDeMinutos)
                    {
                        // Clearing the settings makes ContenedoresCylarix reload them from file
                        // and database on its next call, so they refresh along with the
                        // parameters.
                        this._ucfeSettings = null;
                        // If Parametros.Get returns null, _parametros stays null and the exception
                        // below is thrown, so the next call tries again.
                        this._parametros = Parametros.Get();
                        if (this._parametros == null)
                            throw new ApplicationException("No fue posible obtener los parametros");

                        // Read after the parameters because the license text comes from them. If
                        // it fails, the timestamp has not been updated yet, so the next call
                        // retries the whole load.
                        _licencia = LicenciaUcfe.Deserialize(this._parametros.Licencia);
                        if (_licencia == null)
                            throw new ApplicationException("No fue posible obtener la licencia");

                        // Stamped once both required pieces are loaded; the optional parameters
                        // below are read after this point.
                        this._fechaHoraActualizacion = hoy;

                        ////Parametro de sistema
                        this._planesConControlDeEmision = new List<string>();
                        // Each flag below is true only when the parameter row exists and its
                        // upper-cased Valor equals Literales.Si; a missing row reads as false.
                        var parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.TieneControlesNuevos);
                        this._tieneControlesNuevos = parametro != null && parametro.Valor.ToUpper() == Literales.Si;

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.TieneControlesReceptor);
                        this._tieneControlesReceptor = parametro != null && parametro.Valor.ToUpper() == Literales.Si;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.TieneControlesReceptorCfeFirmados);
                        this._tieneControlesReceptorCfeFirmados = parametro != null && parametro.Valor.ToUpper() == Literales.Si;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.TieneControlesAdicionales);
                        this._tieneControlesAdicionales = parametro != null && parametro.Valor.ToUpper() == Literales.Si;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.CalculoReporteEstadoDeshabilitado);
                        this._calculoReporteEstadoDeshabilitado = parametro != null && parametro.Valor.ToUpper() == Literales.Si;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.ValidarGTINFirmados);
                        this._validarGTINFirmados = parametro != null && parametro.Valor.ToUpper() == Literales.Si;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.MinutosCacheEstadoSituacionEmpresa);
                        // A missing parameter gives 60; a present but non-integer value makes
                        // int.Parse throw out of GetParametros.
                        this._MinutosCacheEstadoSituacionEmpresa = parametro != null ? int.Parse(parametro.Valor) : 60;
                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.PantallaInicial);
                        // Case-sensitive comparison against the enum name: only an exact match
                        // selects CFE, and anything else, including a missing parameter, selects
                        // Resguardo.
                        this._pantallaInicialGestion = parametro != null && parametro.Valor == PantallaInicialGestion.CFE.ToString() ? PantallaInicialGestion.CFE : PantallaInicialGestion.Resguardo;

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.MicrosoftOauth);
                        if (parametro != null)
                        {
                            // Valor holds clientId|secret, and the secret part may be stored
                            // encrypted or as plain text.
                            this._clientIdMicrosoft = parametro.Valor.Split('|')[0];
                            this._clientSecretMicrosoft = parametro.Valor.Split('|')[1];
                            try
                            {
                                // When the stored secret cannot be decrypted, it is taken as plain
                                // text and kept as is in memory. It is also written back
                                // encrypted, so later loads take the decryption path.
                                this._clientSecretMicrosoft = CryptoHelper.DecryptToString(this._clientSecretMicrosoft);
                            }
                            catch (Exception)
                            {
                                parametro.Valor = _clientIdMicrosoft + "|" + CryptoHelper.EncryptString(this._clientSecretMicrosoft);
                                parametro.Update();
                            }
                        }

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.MercadolibreOauth);
                        if (parametro != null)
                        {
                            this._clientIdMLOauth = parametro.Valor.Split('|')[0];
                            // Unlike the other two credential sets, there is no plain-text
                            // fallback here, so a secret that fails to decrypt throws out of
                            // GetParametros.
                            this._clientSecretMLOauth = CryptoHelper.DecryptToString(parametro.Valor.Split('|')[1]);
                        }

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.OktaOauth);
                        if (parametro != null)
                        {
                            // Valor holds clientId|secret|authorizationServerId. The middle part
                            // gets the same decrypt-or-encrypt-and-save handling as the first
                            // credential pair, and the write-back keeps the three-part layout.
                            this._clientIdOktaOauth = parametro.Valor.Split('|')[0];
                            this._clientSecretOktaOauth = parametro.Valor.Split('|')[1];
                            this._authorizationServerIdOktaOauth = parametro.Valor.Split('|')[2];
                            try
                            {
                                this._clientSecretOktaOauth = CryptoHelper.DecryptToString(this._clientSecretOktaOauth);
                            }
                            catch (Exception)
                            {
                                parametro.Valor = _clientIdOktaOauth + "|" + CryptoHelper.EncryptString(this._clientSecretOktaOauth) + "|" + _authorizationServerIdOktaOauth;
                                parametro.Update();
                            }
                        }

                        ////Parametros estáticos
                        if (_licencia.EsInstanciaDeCylarix)
                        {
                            // These three values are read only when the license sets
                            // EsInstanciaDeCylarix; otherwise this block leaves them untouched.
                            parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.SumpaysEndpoint);
                            this._sumpaysEndpoint = parametro?.Valor;

                            parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.SumpaysLinksEndpoint);
                            this._sumpaysLinksEndpoint = parametro?.Valor;

                            // The secret and the plan list are loaded only when the endpoint is
                            // non-empty; an empty endpoint sets all three values to null.
                            if (!string.IsNullOrEmpty(_sumpaysEndpoint))
                            {
                                parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.SumpaysSecret);
                                string planes = ParametroNvDeSistema.Get(ParametrosDelSistema.PlanesConControlDeEmision)?.Valor;
                                // Plans are pipe-separated, so a value A|B gives the list [A, B];
                                // a blank value keeps the empty list created earlier in the
                                // reload.
                                if (!string.IsNullOrWhiteSpace(planes))
                                    this._planesConControlDeEmision = planes.Split('|').ToList();
                                this._sumpaysSecret = parametro?.Valor;
                            }
                            else
                            {
                                this._sumpaysEndpoint = null;
                                this._sumpaysLinksEndpoint = null;
                                this._sumpaysSecret = null;
                            }
                        }

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.GeneracionAutoPassword);
                        this._generacionAutoPassword = parametro != null && parametro.Valor.ToUpper() == Literales.Si;

                        ////Valor UI
                        try
                        {
                            // Any exception while looking up the value stores 0 instead of
                            // aborting the reload.
                            this._valorUiAlPrimeroDeEnero = ValorUi.Get(ValorUi.ObtenerFechaUi(DateTime.Now, ParametricaValorUi.FirstDayActualYear)).Valor;
                        }
                        catch (Exception)
                        {
                            this._valorUiAlPrimeroDeEnero = 0;
                        }

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.FechaFormato25);
                        // DateTime.Parse uses the current culture, so the stored text is read in
                        // that culture's date format; an empty or missing value gives null.
                        if (parametro != null && !string.IsNullOrEmpty(parametro.Valor))
                            this._fechaFormato25 = DateTime.Parse(parametro.Valor);
                        else
                            this._fechaFormato25 = null;

                        parametro = ParametroNvDeSistema.Get(ParametrosDelSistema.FechaCamposFormato25);
                        if (parametro != null && !string.IsNullOrEmpty(parametro.Valor))
                            this._fechaCamposFormato25 = DateTime.Parse(parametro.Valor);
                        else
                            this._fechaCamposFormato25 = null;
                    }
                }
            }
            // Between reloads the same object is returned to every caller.
            return this._parametros;
        }

        public void SetParametros(Parametros parametros)
        {
            // With the stamp at MaxValue, UtcNow minus the stamp is negative, so GetParametros
            // never reloads and these parameters stay until ForzarActualizacion. The license and
            // flags keep whatever the last load set.
            this._fechaHoraActualizacion = DateTime.MaxValue;
            this._parametros = parametros;
        }

        public bool EsInstalacionDeTesting()
        {
            Parametros parametros = this.GetParametros();
            string url = parametros.UrlWebServiceDgi.ToLower();
            // True for a test license, or when the lower-cased DGI web-service URL contains "dgi"
            // together with "ucfetest" or "ucfeutest".
            return this._licencia.EsTest || (url.Contains("dgi") && (url.Contains("ucfetest") || url.Contains("ucfeutest")));
        }

        public bool EsInstalacionDeHomologacion()
        {
            // Called only for its side effect of loading the license when needed.
            this.GetParametros();
            return this._licencia.EsHomologacion;
        }

        public bool EsServicioEnLaNubeCylarix()
        {
            Parametros parametros = this.GetParametros();
            return this._licencia.EsServicioEnLaNubeCylarix;
        }

        public ContenedorCylarix[] ContenedoresCylarix()
        {
            Parametros parametros = this.GetParametros();
            // GetParametros runs first because a reload sets _ucfeSettings to null. Checking
            // afterwards makes the containers rebuild from the settings file and the database
            // whenever the parameters were refreshed.
            if (this._ucfeSettings == null)
            {
                lock (_lock)
                {
                    if (this._ucfeSettings == null)
                    {
                        // Database values are applied on top of the settings deserialized from the
                        // file, so the file has to be read first.
                        this._ucfeSettings = UcfeSettings.Deserialize(UcfeInfo.GetSettingsPath());
                        UcfeInfo.LoadUcfeSettingsFromDataBase(this._ucfeSettings);
                    }
                }
            }

            return this._ucfeSettings.ContenedoresCylarix;
        }

        public bool TieneIntegracionPos2000Habilitado()
        {
            Parametros parametros = this.GetParametros();
            return this._licencia.TieneIntegracionPos2000Habilitado;
        }

        public bool TieneFuncionesErp()
        {
            Parametros parametros = this.GetParametros();
            return this._licencia.TieneFuncionesErp;
        }

        public bool TieneProcesoHomologacion()
        {
            this.GetParametros();
            return this._licencia.TieneProcesoHomologacion;
        }

        public bool EsInstanciaDeCylarix()
        {
            this.GetParametros();
            return this._licencia.EsInstanciaDeCylarix;
        }

        public void ForzarActualizacion()
        {
            // Resetting the stamp to MinValue makes the elapsed time exceed three minutes, so the
            // following call reloads at once; this also ends a SetParametros pin.
            this._fechaHoraActualizacion = DateTime.MinValue;
            this.GetParametros();
        }

        public bool TieneControlesNuevos()
        {
            Parametros parametros = this.GetParametros();
            return !this._tieneControlesNuevos;
        }

        public bool TieneControlesReceptor()
        {
            Parametros parametros = this.GetParametros();
            return !this._tieneControlesReceptor;
        }

        public bool TieneControlesReceptorCfeFirmados()
        {
            this.GetParametros();
            return !this._tieneControlesReceptorCfeFirmados;
        }

        public bool TieneControlesAdicionales()
        {
            Parametros parametros = this.GetParametros();
            return !this._tieneControlesAdicionales;
        }

        public bool CalculoReporteEstadoDeshabilitado()
        {
            Parametros parametros = this.GetParametros();
            return this._calculoReporteEstadoDeshabilitado;
        }

        public bool ValidarGTINFirmados()
        {
            Parametros parametros = this.GetParametros();
            return this._validarGTINFirmados;
        }

        public int MinutosCacheEstadoSituacionEmpresa() 
        {
            Parametros parametros = this.GetParametros();
            return this._MinutosCacheEstadoSituacionEmpresa;
        }

        public string SumpaysEndpoint()
        {
            Parametros parametros = this.GetParametros();
            return this._sumpaysEndpoint;
        }

        public string SumpaysLinksEndpoint()
        {
            Parametros parametros = this.GetParametros();
            return this._sumpaysLinksEndpoint;
        }

        public string SumpaysSecret()
        {
            Parametros parametros = this.GetParametros();
            return this._sumpaysSecret;
        }

        /// <summary>
        /// Returns the shared list itself. It is empty when no plans are configured, when the
        /// license does not set EsInstanciaDeCylarix, or when _sumpaysEndpoint is not set.
        /// </summary>
        public List<string> PlanesConControlDeEmision()
        {
            Parametros parametros = this.GetParametros();
            return this._planesConControlDeEmision;
        }

        public bool GeneracionAutoPassword()
        {
            this.GetParametros();
            return this._generacionAutoPassword;
        }
        public PantallaInicialGestion PantallaInicial()
        {
            this.GetParametros();
            return _pantallaInicialGestion;
        }

        /// <summary>
        /// Either element may be null when the parameter is missing; unlike the three-part Okta
        /// variant, this method never returns null itself.
        /// </summary>
        public Tuple<string, string> ClientIdSecretMicrosoftOauth()
        {
            Parametros parametros = this.GetParametros();
            return new Tuple<string, string>(_clientIdMicrosoft, _clientSecretMicrosoft);
        }

        public Tuple<string, string> ClientIdSecretMercadoLibreOauth()
        {
            Parametros parametros = this.GetParametros();
            return new Tuple<string, string>(_clientIdMLOauth, _clientSecretMLOauth);
        }

        public Tuple<string, string, string> ClientIdSecretURLOktaOauth()
        {
            Parametros parametros = this.GetParametros();
            // Returns null unless all three parts are non-empty, so callers get either a complete
            // set or nothing.
            if (!string.IsNullOrEmpty(_clientIdOktaOauth) && !string.IsNullOrEmpty(_clientSecretOktaOauth) && !string.IsNullOrEmpty(_authorizationServerIdOktaOauth))
                return new Tuple<string, string, string>(_clientIdOktaOauth, _clientSecretOktaOauth, _authorizationServerIdOktaOauth);
            return null;
        }

        public decimal? ValorUiAlPrimeroDeEnero()
        {
            Parametros parametros = this.GetParametros();
            return _valorUiAlPrimeroDeEnero;
        }

        /// <summary>
        /// Looks up the exchange rate for the latest business day strictly before fecha. Returns
        /// null for currencies TipoCambio.EsConsultableBCU rejects. Otherwise it returns a tuple of
        /// the rate, whether an exception was caught, and the dates tried; the rate is rounded to 3
        /// decimals, or 4 for the UI value, when decimales is set. Only USD, UYU and EUR fall back
        /// to page scraping when the web service yields no rate.
        /// </summary>
        public Tuple<decimal?, bool, List<DateTime>> TipoCambioBCU(DateTime fecha, string tipoMoneda, ILogger logger, bool decimales = true, bool esValorUi = false)
        {
            if (!TipoCambio.EsConsultableBCU(tipoMoneda))
                return null;
            // t walks backwards from fecha, and fechasConsultadas records every date tried, in
            // order.
            DateTime t = fecha;
            bool r;
            int reintentos = 0;
            string uri = null;
            string respuesta = null;
            decimal? cotizacion = null;
            string m = "";
            Exception e = null;
            // error records only whether an exception was caught, not whether a rate was found.
            bool error = false;
            List<DateTime> fechasConsultadas = new List<DateTime>();

            // Each pass steps back one day, then keeps stepping back past today or future dates,
            // the fixed holidays in esFeriado, and weekends. For a Monday fecha, the first pass
            // tries the preceding Friday, and if that yields no rate the next pass tries Thursday.
            do
            {
                ////aproximo a la fecha anterior
                t = t.AddDays(-1);
                r = false;
                // The gold and silver codes skip this adjustment and use the previous calendar day
                // as is, even when it is a weekend or today.
                while (!r && tipoMoneda != "XAU" && tipoMoneda != "XAG")
                {
                    if (t.CompareTo(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)) >= 0 || this.esFeriado(t) || t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday)
                        t = t.AddDays(-1);
                    else
                        r = true;
                }
                
                fechasConsultadas.Add(t);

                // A cached rate is always nonzero, so a hit ends the loop without calling the
                // service; it still counts as an attempt.
                if (CotizacionEnCache(tipoMoneda, t, out decimal cotizacionCacheada))
                {
                    cotizacion = cotizacionCacheada;
                    reintentos++;
                    continue;
                }
                try
                {
                    // Maps the currency code to the numeric code the service expects; a code
                    // absent from the switch sends 0.
                    var moneda = 0;
                    switch (tipoMoneda)
                    {
                        case "UYU":
                            moneda = 501;
                            break;
                        case UI:
                            moneda = 9800;
                            break;
                        case "USD":
                            moneda = 1001;
                            break;
                        case "ARS":
                            moneda = 2225;
                            break;
                        case "BRL":
                            moneda = 1111;
                            break;
                        case "PYG":
                            moneda = 3600;
                            break;
                        case "COP":
                            moneda = 105;
                            break;
                        case "SEK":
                            moneda = 2309;
                            break;
                        case "CAD":
                            moneda = 1300;
                            break;
                        case "GBP":
                            moneda = 4150;
                            break;
                        case "NZD":
                            moneda = 5500;
                            break;
                        case "BMD":
                            moneda = 1800;
                            break;
                        case "NOK":
                            moneda = 5100;
                            break;
                        case "JPY":
                            moneda = 4300;
                            break;
                        case "RUB":
                            moneda = 5700;
                            break;
                        case "CHF":
                            moneda = 2700;
                            break;
                        case "SGD":
                            moneda = 4900;
                            break;
                        case "SAR":
                            moneda = 5300;
                            break;   
                        case "ZAR":
                            moneda = 5600;
                            break;   
                        case "KRW":
                            moneda = 4200;
                            break; 
                        case "PEN":
                            moneda = 4600;
                            break;
                        case "AOA":
                            moneda = 1490;
                            break;
                        case "RON":
                            moneda = 4800;
                            break;   
                        case "DKK":
                            moneda = 4000;
                            break;
                        case "HKD":
                            moneda = 5400;
                            break; 
                        case "AUD":
                            moneda = 1620;
                            break; 
                        case "TRY":
                            moneda = 5800;
                            break;      
                        case "INR":
                            moneda = 5900;
                            break;
                        case "SKK":
                            moneda = 6200;
                            break;
                        case "MXP":
                            moneda = 4155;
                            break;
                        case "XAU":
                            moneda = 9800;
                            break;
                        case "XAG":
                            moneda = 9900;
                            break;                   
                    }

                    // Requests a single day (from and to are both t) for one currency, formatted
                    // dd/MM/yyyy.
                    var datos = new wsbcucotizacionesin();
                    datos.FechaDesde = t.ToString("dd/MM/yyyy");
                    datos.FechaHasta = t.ToString("dd/MM/yyyy");
                    datos.Moneda = new ArrayOfint();
                    datos.Moneda.Add(moneda);
                    datos.Grupo = 0;

                    ////Http/Builtin
                    var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);

                    // With transport security on the binding, the configured service URL has to
                    // use HTTPS; a new client is created for each attempt.
                    var endpoint = new EndpointAddress(GetParametros().UrlCotizacionBcuWs);
                    var cliente = new wsbcucotizacionesSoapPortClient(binding, endpoint);
                    var result = cliente.Execute(datos);

                    // A nonzero service error code or an empty result counts as one attempt and
                    // moves on to the previous business day. The message is kept in m for the
                    // final log entry, and these paths do not set error.
                    if (result.respuestastatus.codigoerror != 0)
                    {
                        m = "Imposible obtener el tipo de cambio del " + t.ToString("d") + ", no se pueden autocompletar campos de totales convertidos nativo para la moneda " + tipoMoneda + ". El Webservice de BCU retorn el código: " + result.respuestastatus.codigoerror + ", mensaje: " + result.respuestastatus.mensaje + ".";
                        reintentos++;
                        continue;
                    }
                    if (result.datoscotizaciones.Count <= 0)
                    {
                        m = "Imposible obtener el tipo de cambio del " + t.ToString("d") + ", no se pueden autocompletar campos de totales convertidos nativo para la moneda " + tipoMoneda + ".";
                        reintentos++;
                        continue;
                    }

                    // When several rows come back, the TCC of the last row is used.
                    int i = result.datoscotizaciones.Count;
                    var datoscotizaciones = result.datoscotizaciones[i - 1];
                    cotizacion = Convert.ToDecimal(datoscotizaciones.TCC);
                }
                catch (Exception ex)
                {
                    // Exceptions are not rethrown: the attempt counts, the loop keeps going back
                    // in time, and only the last exception is logged after the loop.
                    e = ex;
                    error = true;
                }
                // The loop runs at most five attempts while the rate is missing or zero. When
                // esValorUi is set, reintentos is already 1 at the condition, so the UI value gets
                // exactly one attempt.
                reintentos++;
            }
            while ((!esValorUi && (!cotizacion.HasValue || cotizacion == 0) && reintentos < 5) || (esValorUi && reintentos == 0));

            // Stored under the last date tried, which is the date the rate belongs to; the
            // ContainsKey check stops Add from throwing when the entry already exists, for example
            // after a cache hit.
            if (cotizacion.HasValue && cotizacion != 0)
                lock (_lock)
                {
                    if (!dicCotizacionesUsadas.ContainsKey(new Tuple<string, DateTime>(tipoMoneda, t)))
                        dicCotizacionesUsadas.Add(new Tuple<string, DateTime>(tipoMoneda, t), cotizacion.Value);
                }

            // error is set only by an exception, so service error codes alone are never logged
            // here.
            if (error)
                logger.Error("Imposible obtener el tipo de cambio. " + m,e);
            
            // A zero rate after five attempts is non-null, so it is returned as 0 and skips the
            // fallback below. Math.Round uses banker's rounding by default, so 41.2345 rounds to
            // 41.234 with three decimals.
            if (cotizacion != null)
                return new Tuple<decimal?, bool, List<DateTime>>(decimales ? Math.Round((decimal)cotizacion, esValorUi ? 4 : 3) : cotizacion, error, fechasConsultadas);
            else
            {
                // The dates from the web-service attempts are discarded, so the returned list
                // holds only the fallback's dates.
                fechasConsultadas = new List<DateTime>();
                ////el cambio oficial tambien es el promedio para dolares
                if (tipoMoneda != "USD" && tipoMoneda != "UYU" && tipoMoneda != "EUR")
                    return new Tuple<decimal?, bool, List<DateTime>>(cotizacion, error, fechasConsultadas);
            }

            // Second pass for USD, UYU and EUR: it restarts from fecha and scrapes a page instead
            // of calling the service, with the same business-day stepping, cache check and
            // five-attempt limit.
            t = fecha;
            reintentos = 0;
            uri = null;
            respuesta = null;
            cotizacion = null;
            e = null;
            error = false;

            do
            {
                ////aproximo a la fecha anterior
                t = t.AddDays(-1);
                r = false;
                while (!r)
                {
                    if (t.CompareTo(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)) >= 0 || this.esFeriado(t) || t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday)
                        t = t.AddDays(-1);
                    else
                        r = true;
                }
                
                fechasConsultadas.Add(t);

                // A cache hit sets a nonzero rate, and the continue jumps to the loop condition,
                // which then ends the loop.
                if (CotizacionEnCache(tipoMoneda, t, out decimal cotizacionCacheada))
                {
                    cotizacion = cotizacionCacheada;
                    continue;
                }

                // The first day/month/year match in the configured URL, wrapped in braces, is
                // replaced with the output of t.ToString using that matched text as the format.
                uri = GetParametros().UrlCotizacionBcu;
                string patronFecha = @"(\b(((((0[1-9])|(1\d)|(2[0-8]))/((0[1-9])|(1[0-2])))|((31/((0[13578])|(1[02])))|((29|30)/((0[1,3-9])|(1[0-2])))))/((20[0-9][0-9])|(19[0-9][0-9])))|((29/02/((19([13579][26]))|(20([02468][048]))|(2000))))\b)";
                Match matchFecha = Regex.Match(uri, patronFecha);
                uri = uri.Replace("{" + matchFecha.Groups[1].Value + "}", t.ToString(matchFecha.Groups[1].Value));

                var moneda = "";
                switch (tipoMoneda)
                {
                    case "USD":
                        moneda = "BKIF_US";
                        break;
                    case "UYU":
                        moneda = "BKIF_UY";
                        break;
                    case "EUR":
                        moneda = "BKIF_EU";
                        break;
                }
                // {moneda} is replaced by a page address carrying the currency's TC code; a
                // currency outside the three cases gives an empty TC value.
                uri = uri.Replace("{moneda}", @"http://www.bcu.gub.uy/Estadisticas-e-Indicadores/Paginas/Promedio-mensual.aspx?TC=" + moneda + @"&URL=http://www.bcu.gub.uy/Estadisticas-e-Indicadores/Paginas/Default.aspx");

                WebRequest request = WebRequest.Create(uri);

                // The global proxy is used with credentials only when user, password and URI are
                // all set, without credentials when only the URI is set, and not at all when the
                // URI is empty.
                if (UcfeInfo.Settings.UseProxy)
                {
                    WebProxy proxy = null;
                    if (!string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUser) && !string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalPassword) && !string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUri))
                        proxy = new WebProxy()
                        {
                            Address = new Uri(UcfeInfo.Settings.ProxyGlobalUri),
                            Credentials = new NetworkCredential(UcfeInfo.Settings.ProxyGlobalUser, UcfeInfo.Settings.ProxyGlobalPassword),
                            BypassProxyOnLocal = UcfeInfo.Settings.ProxyBypassLocalAddress
                        };
                    else if (!string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUri))
                        proxy = new WebProxy()
                        {
                            Address = new Uri(UcfeInfo.Settings.ProxyGlobalUri),
                            BypassProxyOnLocal = UcfeInfo.Settings.ProxyBypassLocalAddress
                        };
                    if (null != proxy)
                        request.Proxy = proxy;
                }

                HttpWebRequest f = request as HttpWebRequest;
                if (f != null)
                    ////agregado para permitir una entrada a https de bcu
                    f.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:29.0) Gecko/20100101 Firefox/29.0";

                request.Method = "GET";

                // Ten-second timeout per attempt, so five attempts can block the caller for about
                // fifty seconds.
                request.Timeout = 10000;

                ((HttpWebRequest)request).KeepAlive = false;

                try
                {
                    WebResponse response = request.GetResponse();
                    Stream data = response.GetResponseStream();
                    if (data != null)
                        respuesta = new StreamReader(data).ReadToEnd();

                }
                catch (WebException ex)
                {
                    error = true;

                    // A timeout is logged at once and leaves e unchanged. Other web errors keep
                    // the exception and still read the error response body, which is then searched
                    // for the rate like a normal page.
                    if (ex.Status == WebExceptionStatus.Timeout)
                    {
                        logger.Error("TIMEOUT BCU", ex);
                    }
                    else
                    {
                        Stream data = ex.Response?.GetResponseStream();
                        if (data != null)
                            respuesta = new StreamReader(data).ReadToEnd();
                        e = ex;
                    }
                }

                if (respuesta != null)
                {
                    // Captures a number with a comma as the decimal separator from the table cell
                    // after the interbank-dollar heading.
                    string patron = @"Dólar interbancario</span>.*?</th>.*?<td class=""td""  align=""right"">(\d+,\d+)</td>";
                    matchFecha = Regex.Match(respuesta, patron);

                    if (matchFecha.Success)
                    {
                        var styles = NumberStyles.AllowDecimalPoint;
                        NumberFormatInfo provider = new NumberFormatInfo { NumberDecimalSeparator = "," };
                        decimal asDecimal;
                        // With a comma separator, text such as 41,234 parses as 41.234; a failed
                        // parse leaves 0, which the loop condition treats as no rate.
                        decimal.TryParse(matchFecha.Groups[1].Value, styles, provider, out asDecimal);
                        cotizacion = asDecimal;
                    }
                }
                // Every scraping attempt counts, whether it failed, timed out or found nothing.
                reintentos++;
            } while ((!cotizacion.HasValue || cotizacion == 0) && reintentos < 5);

            // As in the first pass, only a nonzero rate is cached, keyed by the last date tried.
            if (cotizacion.HasValue && cotizacion != 0)
                lock (_lock)
                {
                    if (!dicCotizacionesUsadas.ContainsKey(new Tuple<string, DateTime>(tipoMoneda, t)))
                        dicCotizacionesUsadas.Add(new Tuple<string, DateTime>(tipoMoneda, t), cotizacion.Value);
                }

            if (error)
                logger.Error("Imposible obtener el tipo de cambio. " + m, e);

            // Unlike the first pass, this result is never rounded and may be null, or 0, after
            // five failed attempts.
            return new Tuple<decimal?, bool, List<DateTime>>(cotizacion, error, fechasConsultadas);
        }

        public DateTime? GetFechaFormato25()
        {
            this.GetParametros();
            return _fechaFormato25;
        }
        public DateTime? GetFechaCamposFormato25()
        {
            Parametros parametros = this.GetParametros();
            return _fechaCamposFormato25;
        }

        /// <summary>
        /// True when no switch-over date is configured or the date has passed in local time; a
        /// future date keeps the older format until then.
        /// </summary>
        public bool UsarFormato25()
        {
            Parametros parametros = this.GetParametros();
            return _fechaFormato25 == null || _fechaFormato25 < DateTime.Now;                            
        }
        /// <summary>
        /// Same rule as UsarFormato25, applied to the separate switch-over date for the format's
        /// fields.
        /// </summary>
        public bool UsarCamposFormato25()
        {
            Parametros parametros = this.GetParametros();
            return _fechaCamposFormato25 == null || _fechaCamposFormato25 < DateTime.Now;
        }        

        /**
         * Controla si la fecha es un dia de feriado
         * */
        private bool esFeriado(DateTime d)
        {
            // Only five fixed day-month pairs count as holidays, and the year is ignored, so each
            // pair matches in every year.
            bool result = false;
            if (d.Day == 1 && d.Month == 1 )
            {
                result = true;
            }
            else if (d.Day == 1 && d.Month == 5)
            {
                result = true;
            }
            else if (d.Day == 18 && d.Month == 7)
            {
                result = true;
            }
            else if (d.Day == 25 && d.Month == 8)
            {
                result = true;
            }
            else if (d.Day == 25 && d.Month == 12)
            {
                result = true;
            }
            return result;
        }
    }
}
