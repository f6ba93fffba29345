/*
 * Wraps a remote printing service, reached over WCF basic HTTP, that prints documents, renders
 * them to files, images or text, and stores logos, colours and report templates per company. It
 * also has a file-based spool that writes print and e-mail jobs into a directory instead of
 * calling the service. The endpoint list comes from the caller or, when only a company id is
 * given, from a cache, then a company parameter, then a system parameter, then a localhost
 * default. Every remote method repeats one loop: it picks a random starting endpoint, builds a
 * fresh channel through GetNextChannel, and on failure advances the shared _currentEndPoint cursor
 * and tries again. Timeouts count against a limit equal to the endpoint count, replies carrying
 * the busy-instance marker are retried without counting, and any other error ends the loop and is
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using BelreVex.Cfe.Common.Entities;
using System.Runtime.Caching;
using System.Collections.Specialized;
using BelreVex.Cfe.Common;
#pragma warning disable 1591

namespace RenlaNor.Client.Common
{
    /// <summary>
    /// Each instance keeps a single endpoint cursor in _currentEndPoint, and every remote call
    /// resets and advances it. Calls made on the same instance from several threads therefore all
    /// move the same cursor.
    /// </summary>
    public class PrintingServiceClient
    {
        /// <summary>
        /// Holds endpoint URLs either as given or as split from a comma-separated parameter.
        /// Entries are kept exactly as split, with no trimming.
        /// </summary>
        private readonly string[] _endPoints;
        /// <summary>
        /// A 1-based index into _endPoints. GetNextChannel reads element _currentEndPoint - 1 and
        /// wraps any value past the end back to 1.
        /// </summary>
        private int _currentEndPoint = 1;
        /// <summary>
        /// Limits the attempts that end in a timeout. Every constructor that receives endpoints
        /// sets it to their count, so the default of 3 survives only with the spool-directory-only
        /// constructor.
        /// </summary>
        private int MaxRetries = 3;
        /// <summary>
        /// The root folder for spooled jobs; the Print and EMail subfolders are created beneath it.
        /// Only the two constructors that take a directory set it.
        /// </summary>
        private string _directorioSpool;
        /// <summary>
        /// Sent to the service by Imprimir, Generar and GenerarImagen. GenerarRollo does not pass
        /// it.
        /// </summary>
        private bool _esImpresionDeTest;

        public PrintingServiceClient(int idEmpresa)
        {
            // The cache is keyed by the company id as text, so each company keeps its own list. An
            // entry that is not a string array casts to null and causes a reload.
            _endPoints = CacheManager.GetInstance().PrintingEndpoints.Get(idEmpresa.ToString()) as string[];
            if (_endPoints == null)
            {
                // Lookup order is the company parameter, then the system-wide parameter, then a
                // hard-coded local address. The first non-empty value wins.
                ParametroNvDeEmpresa p = ParametroNvDeEmpresa.Get(idEmpresa, "PrintingService.EndPoints");
                if (p == null || string.IsNullOrEmpty(p.Valor))
                {
                    ParametroNvDeSistema p2 = ParametroNvDeSistema.Get("PrintingService.EndPoints");
                    if (p2 == null || string.IsNullOrEmpty(p2.Valor))
                    {
                        _endPoints = new string[1]
                        {"http://localhost:23457/RenlaNor"};
                    }
                    else
                    {
                        // Split keeps empty entries, so a value such as "a,,b" yields three
                        // entries with an empty one in the middle.
                        _endPoints = p2.Valor.Split(',');
                        if (_endPoints == null || _endPoints.Length == 0)
                        {
                            _endPoints = new string[1]
                            {"http://localhost:23457/RenlaNor"};
                        }
                    }
                }
                else
                {
                    _endPoints = p.Valor.Split(',');
                    if (_endPoints == null || _endPoints.Length == 0)
                    {
                        _endPoints = new string[1]
                            {"http://localhost:23457/RenlaNor"};
                    }
                }
                // The resolved list is cached with a 30-minute sliding expiration. Any further
                // construction for the same company inside that window reads it from the cache,
                // which renews it and skips the parameter lookups.
                CacheManager.GetInstance().PrintingEndpoints.Set(new CacheItem(idEmpresa.ToString(), _endPoints),
                    new CacheItemPolicy() {SlidingExpiration = new TimeSpan(0, 30, 0)});
            }
            // Allows one timeout attempt per endpoint. With three URLs, a call can time out three
            // times before giving up.
            MaxRetries = _endPoints.Length;

            // Test mode is worked out once and stored in CacheManager, and later instances reuse
            // the stored value. Only a null cached value triggers the installation checks below.
            bool? filenameFromConfig = CacheManager.GetInstance().EsInstanciaDeTest;
            if (filenameFromConfig.HasValue)
            {
                _esImpresionDeTest = filenameFromConfig.Value;
            }
            else
            {
                // True when the installation is either a testing or a homologation one.
                _esImpresionDeTest = ServiciosUcfe.EsInstalacionDeTesting() || ServiciosUcfe.EsInstalacionDeHomologacion();
                CacheManager.GetInstance().EsInstanciaDeTest = _esImpresionDeTest;
            }
        }
        /// <summary>
        /// Takes the endpoints exactly as given and skips the cache and parameter lookups. With an
        /// empty array the retry loops never run, so value-returning calls return null and void
        /// calls return without doing anything. A null array throws on the next line.
        /// </summary>
        public PrintingServiceClient(string[] endPoints, bool esImpresionDeTest = false)
        {
            _endPoints = endPoints;
            MaxRetries = _endPoints.Length;
            _esImpresionDeTest = esImpresionDeTest;
        }

        /// <summary>
        /// Sets both the endpoints and the spool directory. Test mode stays false because this
        /// overload has no parameter for it.
        /// </summary>
        public PrintingServiceClient(string[] endPoints, string directorioSpool)
        {
            _endPoints = endPoints;
            MaxRetries = _endPoints.Length;
            _directorioSpool = directorioSpool;
        }

        /// <summary>
        /// Only the spool directory is set. _endPoints stays null, so every remote method fails on
        /// _endPoints.Length before contacting anything, and MaxRetries keeps its default of 3.
        /// </summary>
        public PrintingServiceClient(string directorioSpool)
        {
            _directorioSpool = directorioSpool;
        }

        /// <summary>
        /// Builds a channel to the endpoint that _currentEndPoint selects, wrapping the cursor
        /// first. For example, with 3 endpoints a cursor of 4 becomes 1 and the first URL is used.
        /// A new binding and ChannelFactory are created on every call, so each retry connects to
        /// the newly advanced cursor.
        /// </summary>
        private IPrintingService GetNextChannel()
        {
            if (_currentEndPoint > _endPoints.Length)
            {
                _currentEndPoint = 1;
            }
            // Buffer and message limits are raised to int.MaxValue so that large documents, images
            // and templates fit in a single message.
            BasicHttpBinding myBinding = new BasicHttpBinding()
            {
                MaxBufferPoolSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue
            };
            // Reads an optional timeout from the appSettings key TimeoutPrintingService, written
            // as TimeSpan text such as "00:02:00" for two minutes. It is applied to send, open and
            // close. If the key is missing or does not parse, the binding keeps its own defaults.
            var printingTimeOut = ConfigurationManager.AppSettings["TimeoutPrintingService"];
            TimeSpan timeout;
            if(printingTimeOut != null && TimeSpan.TryParse(printingTimeOut,out timeout))
            {
                myBinding.SendTimeout = timeout;
                myBinding.OpenTimeout = timeout;
                myBinding.CloseTimeout = timeout;
            }
            // The XML reader quotas are lifted as well, because raising the message size alone
            // would still reject long strings, big arrays or deeply nested content.
            myBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            myBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            myBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            myBinding.ReaderQuotas.MaxDepth = int.MaxValue;
            myBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            // The cursor is 1-based, hence the -1. Callers only ever set it from Random.Next(1,
            // Length + 1) and then increment it, and the wrap above keeps it within 1..Length.
            EndpointAddress endpointAdress = new EndpointAddress(_endPoints[_currentEndPoint-1]);
            var factory = new ChannelFactory<IPrintingService>(myBinding, endpointAdress);
            return factory.CreateChannel();
        }

        /// <summary>
        /// Flattens the collection into "key=value" strings in key order, so {a:1, b:2} becomes
        /// ["a=1", "b=2"]. A null collection gives null, not an empty array. A key with several
        /// values comes out with them joined by commas, because that is what the indexer returns.
        /// </summary>
        private string[] NameValueCollection2Array(NameValueCollection col)
        {
            if (col == null)
                return null;
            string[] res = new string[col.Count];
            int idx = 0;
            foreach (string key in col.Keys)
            {
                res[idx++] = string.Format("{0}={1}", key, col[key]);
            }
            return res;
        }

        /// <summary>
        /// Prints the document on the named printer with the given number of copies. Trace with 3
        /// endpoints and a random start of 2: endpoint 2 times out, cursor 3 times out, cursor 4
        /// wraps to 1 and times out, retries reaches 4, and the last TimeoutException is thrown. A
        /// success returns at once, and a non-timeout error without the marker ends the loop after
        /// that one attempt.
        /// </summary>
        public void Imprimir(ParametrosBaseGenRepImpresa prm, string impresora, int copias)
        {
            int retries = 1;
            Exception ex = null;
            // The seed is the current millisecond (0 to 999), and Next excludes its upper bound.
            // The start therefore falls in 1..Length, which spreads calls across the endpoints.
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                try
                {
                    // A new channel is opened for every attempt. It is closed only on the success
                    // path, after the service call returns.
                    IPrintingService service = GetNextChannel();
                    service.Imprimir(
                        prm.Xml, 
                        prm.Adenda, 
                        prm.CodigoSeguridad,
                        prm.FormatoPreferido, 
                        prm.ResolucionDgi, 
                        prm.SitioPublicacion, 
                        impresora, 
                        copias, 
                        prm.UrlPublicacionCfeDgi,
                        prm.RepImpresasDirectory,
                        NameValueCollection2Array(prm.Parametros),
                        _esImpresionDeTest,
                        prm.RechazadoPorDgi,
                        prm.FormateoDecimales,
                        prm.CodigoComercio,
                        prm.LogoCentrado);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    // A timeout moves the cursor to the next endpoint and uses up one attempt.
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    // When the message contains the marker text, the decrement cancels the
                    // retries++ below, so this attempt does not count. The loop keeps going,
                    // moving through the endpoints, for as long as replies carry the marker.
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        // Any other error ends the loop immediately, and the caller receives that
                        // exception without the remaining endpoints being tried.
                        break;
                    }
                }
                retries++;
            }
            // ex is null here only if the loop never ran, which happens with an empty endpoint
            // list. In that case the method returns without printing anything.
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Returns the bytes the service produces for the given report text, following the same
        /// rotation and retry rules as Imprimir.
        /// </summary>
        public byte[] GenerarReporteTotales(string reporte)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.GenerarReporteTotales(reporte);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            // Reached only when there are no endpoints, since the loop never ran and no exception
            // was recorded. Every other path either returns data or throws.
            return null;
        }
        
        /// <summary>
        /// Works like GenerarReporteTotales but calls the ranges report operation instead. The
        /// report string is passed through unchanged.
        /// </summary>
        public byte[] GenerarReporteRangos(string reporte)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.GenerarReporteRangos(reporte);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Renders the document and returns the bytes instead of printing. Its arguments are those
        /// of Imprimir without the printer and copy count.
        /// </summary>
        public byte[] Generar(ParametrosBaseGenRepImpresa prm)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    // The order of arguments must match the service contract exactly. The
                    // flattened Parametros, test mode and RechazadoPorDgi are passed in the same
                    // positions as in Imprimir.
                    var data = service.Generar(
                        prm.Xml,
                        prm.Adenda,
                        prm.CodigoSeguridad,
                        prm.FormatoPreferido,
                        prm.ResolucionDgi,
                        prm.SitioPublicacion,
                        prm.UrlPublicacionCfeDgi,
                        prm.RepImpresasDirectory,
                        NameValueCollection2Array(prm.Parametros),
                        _esImpresionDeTest,
                        prm.RechazadoPorDgi,
                        prm.FormateoDecimales,
                        prm.CodigoComercio,
                        prm.LogoCentrado);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Returns text rather than bytes and sends a shorter argument list: test mode,
        /// RechazadoPorDgi and LogoCentrado are not passed.
        /// </summary>
        public string GenerarRollo(ParametrosBaseGenRepImpresa prm)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.GenerarRollo(
                        prm.Xml,
                        prm.Adenda,
                        prm.CodigoSeguridad,
                        prm.FormatoPreferido,
                        prm.ResolucionDgi,
                        prm.SitioPublicacion,
                        prm.UrlPublicacionCfeDgi,
                        prm.RepImpresasDirectory,
                        NameValueCollection2Array(prm.Parametros),
                        prm.FormateoDecimales,
                        prm.CodigoComercio);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Stores a logo, sent as a string, for the company given by rutEmpresa. Nothing is
        /// returned, so success shows only as the absence of an exception.
        /// </summary>
        public void GuardarLogo(string logo, string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.GuardarLogo(logo, rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Deletes the company's logo. Any failure other than a timeout or a reply carrying the
        /// busy marker is thrown after the first attempt.
        /// </summary>
        public void EliminarLogo(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.EliminarLogo(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Reads the company's logo back as a string. It returns null only when the endpoint list
        /// is empty; otherwise it returns the service's value or throws.
        /// </summary>
        public string ObtenerLogo(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.ObtenerLogo(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            // Reached only with an empty endpoint list, so a null result does not by itself mean
            // the service has no logo.
            return null;
        }

        /// <summary>
        /// Works like GuardarLogo but also sends codigoComercio, which the service receives as a
        /// second key next to the company.
        /// </summary>
        public void GuardarLogoSucursal(string logo, string rutEmpresa, string codigoComercio)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.GuardarLogoSucursal(logo, rutEmpresa, codigoComercio);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Deletes the logo stored under the pair of rutEmpresa and codigoComercio. Retries follow
        /// the shared loop.
        /// </summary>
        public void EliminarLogoSucursal(string rutEmpresa, string codigoComercio)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.EliminarLogoSucursal(rutEmpresa, codigoComercio);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Reads the logo stored under rutEmpresa and codigoComercio. Apart from the empty-endpoint
        /// case, a null result is whatever the service returned.
        /// </summary>
        public string ObtenerLogoSucursal(string rutEmpresa, string codigoComercio)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.ObtenerLogoSucursal(rutEmpresa, codigoComercio);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            return null;
        }


        /// <summary>
        /// The answer arrives as a string exactly as the service returns it; no conversion to bool
        /// is made here.
        /// </summary>
        public string TieneRepresentacionPersonalizada(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.TieneRepresentacionPersonalizada(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Returns the service's string listing for the company unchanged. Any parsing is left to
        /// the caller.
        /// </summary>
        public string RepresentacionesPersonalizadas(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.RepresentacionesPersonalizadas(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Returns the Stream handed back by the service. The channel is closed before the stream
        /// is returned, and because the binding uses the default buffered transfer mode, the
        /// content has already been received by then.
        /// </summary>
        public Stream DescargarRepresentacionImpresa(string rutEmpresa, string nombreReporte, bool personalizada)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.DescargarRepresentacionImpresa(rutEmpresa, nombreReporte, personalizada);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            return null;
        }

        /// <summary>
        /// Uploads template data for the company. Returns the service's reply text.
        /// </summary>
        /// <summary>A report template uploaded with its file name (007 PDFController, .rdlx files): the printing service's contract takes the bytes alone.</summary>
        public string CargarRepresentacionImpresa(string rutEmpresa, byte[] reportes, string nombreArchivo)
        {
            // The result and any exception come from the two-argument overload, including its
            // retry across endpoints.
            return CargarRepresentacionImpresa(rutEmpresa, reportes);
        }

        /// <summary>
        /// Uploads the template bytes for the company and returns the service's reply text. The
        /// byte array goes in a single message, within the raised binding limits.
        /// </summary>
        public string CargarRepresentacionImpresa(string rutEmpresa, byte[] reportes)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.CargarRepresentacionImpresa(rutEmpresa, reportes);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            return null;
        }

        /// <summary>
        /// Deletes the named template for the company. This void call follows the shared loop, so
        /// any error that ends it is thrown to the caller.
        /// </summary>
        public void EliminarRepresentacionImpresa(string rutEmpresa, string nombreReporte)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.EliminarRepresentacionImpresa(rutEmpresa, nombreReporte);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Reads the company's colour as a string. It returns null only when there are no
        /// endpoints.
        /// </summary>
        public string ObtenerColor(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.ObtenerColor(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            return null;
        }

        /// <summary>
        /// The colour comes first and the company identifier second, the reverse of the other
        /// per-company setters' leading rutEmpresa.
        /// </summary>
        public void ActualizarColor(string color, string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.ActualizarColor(color, rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Reads the company's letter colour as a string. Rotation and retry work as in
        /// ObtenerColor.
        /// </summary>
        public string ObtenerColorLetra(string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.ObtenerColorLetra(rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;

            return null;
        }

        /// <summary>
        /// Stores the letter colour, with the same argument order as ActualizarColor: colour first,
        /// then the company identifier.
        /// </summary>
        public void ActualizarColorLetra(string color, string rutEmpresa)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    service.ActualizarColorLetra(color, rutEmpresa);
                    ((ICommunicationObject)service).Close();
                    return;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Returns a list of byte arrays from the service. formato, dpiX and dpiY are passed
        /// straight through.
        /// </summary>
        public List<byte[]> GenerarImagen(ParametrosBaseGenRepImpresa prm, string formato, int dpiX, int dpiY)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    // Here RepImpresasDirectory follows formato, unlike in Generar, and
                    // RechazadoPorDgi is not sent. The order must match the contract.
                    var data = service.GenerarImagen(
                        prm.Xml,
                        prm.Adenda,
                        prm.CodigoSeguridad,
                        prm.FormatoPreferido,
                        prm.ResolucionDgi,
                        prm.SitioPublicacion,
                        prm.UrlPublicacionCfeDgi,
                        NameValueCollection2Array(prm.Parametros),
                        formato,
                        prm.RepImpresasDirectory,
                        dpiX,
                        dpiY,
                        _esImpresionDeTest,
                        prm.FormateoDecimales,
                        prm.CodigoComercio,
                        prm.LogoCentrado);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            return null;
        }

        /// <summary>
        /// Implementación de spool de CFE
        /// </summary>

        private string GenerateFileName(string context)
        {
            // Builds a unique base name from the context text, a local timestamp down to
            // milliseconds and a new GUID. A context of "Print_" gives a name that begins
            // "Print__", because the format adds its own underscore after the context.
            return string.Format("{0}_{1}_{2}", context, DateTime.Now.ToString("yyyyMMddHHmmssfff"), Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Spools a print job as three files in &lt;spool&gt;/Print instead of calling the service.
        /// Nothing is returned and no endpoint is used.
        /// </summary>
        public void EnviarAlSpoolDeImpresión(ParametrosBaseGenRepImpresa prm, string impresora, int copias)
        {
            // Path.Combine throws ArgumentNullException when _directorioSpool is null. That is its
            // value with the constructors that do not take a directory.
            string path = Path.Combine(_directorioSpool, "Print");
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string fileContext = GenerateFileName("Print_");
            string xmlFile = string.Format("{0}.xml", fileContext);
            string adendaFile = string.Format("{0}.adenda", fileContext);
            string propsFile = string.Format("{0}.properties", fileContext);
            string filenameAdenda = Path.Combine(path, adendaFile);
            string filenameXml = Path.Combine(path, xmlFile);
            string filenameProperties = Path.Combine(path, propsFile);
            // The three files share one base name and differ only in their extension, which is
            // what ties a job's XML, adenda and properties together. The properties file is
            // written last.
            File.WriteAllText(filenameXml, prm.Xml);
            File.WriteAllText(filenameAdenda, prm.Adenda);
            var ret = new System.Text.StringBuilder();
            // The properties are written one key=value pair per line in this fixed order, followed
            // by one "Parametro.<key>=<value>" line per extra parameter. Values are written as
            // they are, without escaping.
            ret.AppendLine(string.Format("CodigoSeguridad={0}", prm.CodigoSeguridad));
            ret.AppendLine(string.Format("FormatoPreferido={0}", prm.FormatoPreferido.ToString()));
            ret.AppendLine(string.Format("RepImpresasDirectory={0}", prm.RepImpresasDirectory));
            ret.AppendLine(string.Format("ResolucionDgi={0}", prm.ResolucionDgi));
            ret.AppendLine(string.Format("SitioPublicacion={0}", prm.SitioPublicacion));
            ret.AppendLine(string.Format("UrlPublicacionCfeDgi={0}", prm.UrlPublicacionCfeDgi));
            ret.AppendLine(string.Format("Impresora={0}", impresora));
            ret.AppendLine(string.Format("Copias={0}", copias));
            if (prm.Parametros != null)
            {
                // Each key is written once. A key with several values gets them joined by commas
                // through the indexer, just as in NameValueCollection2Array.
                foreach (string key in prm.Parametros.AllKeys)
                {
                    ret.AppendLine(string.Format("Parametro.{0}={1}", key, prm.Parametros[key]));
                }
            }
            File.WriteAllText(filenameProperties, ret.ToString());
        }

        /// <summary>
        /// Spools an e-mail job into &lt;spool&gt;/EMail with the same three-file layout as the
        /// print spool, but with the "Email_" prefix and no printer or copy lines.
        /// </summary>
        public void EnviarAlSpoolDeCorreosConImagen(ParametrosBaseGenRepImpresa prm)
        {
            string path = Path.Combine(_directorioSpool, "EMail");
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string fileContext = GenerateFileName("Email_");
            string xmlFile = string.Format("{0}.xml", fileContext);
            string adendaFile = string.Format("{0}.adenda", fileContext);
            string propsFile = string.Format("{0}.properties", fileContext);
            string filenameAdenda = Path.Combine(path, adendaFile);
            string filenameXml = Path.Combine(path, xmlFile);
            string filenameProperties = Path.Combine(path, propsFile);
            File.WriteAllText(filenameXml, prm.Xml);
            File.WriteAllText(filenameAdenda, prm.Adenda);
            var ret = new System.Text.StringBuilder();
            ret.AppendLine(string.Format("CodigoSeguridad={0}", prm.CodigoSeguridad));
            ret.AppendLine(string.Format("FormatoPreferido={0}", prm.FormatoPreferido.ToString()));
            ret.AppendLine(string.Format("RepImpresasDirectory={0}", prm.RepImpresasDirectory));
            ret.AppendLine(string.Format("ResolucionDgi={0}", prm.ResolucionDgi));
            ret.AppendLine(string.Format("SitioPublicacion={0}", prm.SitioPublicacion));
            ret.AppendLine(string.Format("UrlPublicacionCfeDgi={0}", prm.UrlPublicacionCfeDgi));
            // Extra parameters use the same "Parametro." prefix as print jobs, so one reader can
            // parse both kinds of properties file.
            if (prm.Parametros != null)
            {
                foreach (string key in prm.Parametros.AllKeys)
                {
                    ret.AppendLine(string.Format("Parametro.{0}={1}", key, prm.Parametros[key]));
                }
            }
            File.WriteAllText(filenameProperties, ret.ToString());
        }


        /// <summary>
        /// Sends the already built list of totals, the detallado flag and the date range to the
        /// service and returns the report bytes, using the shared rotation and retry loop.
        /// </summary>
        public byte[] GenerarReporteTotalesCfePorFechaComprobante(List<CfeEmitidoTotalesFechaComprobante> reporteTotalesCfe, bool detallado, DateTime fechaFrom, DateTime fechaTo)
        {
            int retries = 1;
            Exception ex = null;
            Random r = new Random(DateTime.UtcNow.Millisecond);
            int ep = r.Next(1, _endPoints.Length + 1);
            _currentEndPoint = ep;
            while (retries <= MaxRetries)
            {
                IPrintingService service = null;
                try
                {
                    service = GetNextChannel();
                    var data = service.GenerarReporteTotalesCfePorFechaComprobante(reporteTotalesCfe, detallado, fechaFrom, fechaTo);
                    ((ICommunicationObject)service).Close();
                    return data;
                }
                catch (TimeoutException e)
                {
                    _currentEndPoint++;
                    ex = e;
                }
                catch (Exception e)
                {
                    _currentEndPoint++;
                    ex = e;
                    if (e.Message.IndexOf("-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --") != -1)
                    {
                        retries--;
                    }
                    else
                    {
                        break;
                    }
                }
                retries++;
            }
            if (ex != null)
                throw ex;
            // Reached only with an empty endpoint list, as in the other value-returning calls.
            return null;
        }
    }
}
