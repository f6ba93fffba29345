/*
 * Renders, prints and stores printed representations for a WCF client. Each render or print call
 * packs its arguments into a ParametrosThreadPool, and Ejecutar queues that on the custom thread
 * pool, then waits up to _timeout for the job. Ejecutar hands each job the shared generator proxy
 * and counts how many jobs have used it and how many are running, all under SyncGenerador; once
 * the use limit is reached, the generator is dropped and recreated when no job holds it. Roll and
 * EscPos layouts are rendered by a local generator created per call instead. The remaining methods
 * read and write per-company logos, colours and custom layout files below _repImpresasDirectory,
 * using the static configuration fields, which this class reads but never assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.GeneracionRepresentacionImpresa;
using PrintingHost;
using RenlaNor.Client.Common;

namespace RenlaNor.Server
{
    /// <summary>
    /// The WCF printing service: renders, prints and keeps the logos, colours and custom layouts of
    /// each company under the printed-representations folder. Renders run on the custom thread pool
    /// through one shared generator, which is replaced after _maxUsosGeneradorRepImpresa uses.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class PrintingService : IPrintingService
    {
        /// <summary>
        /// Fault message sent to the caller when the generator has reached its use limit but jobs
        /// are still running on it, so it cannot be replaced yet.
        /// </summary>
        public const string MensajeInstanciaOcupada = "-- BAJANDO APPDOMAIN. INSTANCIA OCUPADA --";

        /// <summary>
        /// Number of jobs one generator serves before it is replaced; every check also requires it
        /// to be above zero, so zero or less disables replacement.
        /// </summary>
        public static int _maxUsosGeneradorRepImpresa;
        public static string _instanceName;
        /// <summary>
        /// A job whose wait, including time spent queued, lasts longer than this many seconds is
        /// logged as a warning.
        /// </summary>
        public static int WarnSeconds;
        public static int WarnSecondsMultipleGenerations;
        public static string _repImpresasDirectory;
        public static BelreVex.Cfe.Common.CustomThreadPool.CustomThreadPool CustomThreadPool;
        /// <summary>
        /// Milliseconds passed to WaitOne when waiting for a queued job.
        /// </summary>
        public static int _timeout;
        public static bool _tieneImpresion;
        /// <summary>
        /// Written into the parameters of every print call under the key "DirectorioSpool".
        /// </summary>
        public static string DirectorioSpool;
        public static string DirectorioSpoolError;

        /// <summary>
        /// Guards _generador, _usosGenerador and _enProceso; every access to these three in this
        /// class happens inside this lock.
        /// </summary>
        private static readonly object SyncGenerador = new object();
        private static ProxyGeneradorRepresentacionImpresa _generador;
        /// <summary>
        /// Jobs handed the current generator; reset to zero whenever a new generator is created.
        /// </summary>
        private static int _usosGenerador;
        /// <summary>
        /// Ejecutar calls that have taken the generator and have not yet finished waiting;
        /// decremented on success, failure and timeout alike.
        /// </summary>
        private static int _enProceso;

        /// <summary>
        /// Creates the generator ahead of the first call.
        /// </summary>
        public void Dummy()
        {
            // Holds the lock because ObtenerGenerador expects it; this does not count as a use.
            lock (SyncGenerador) ObtenerGenerador();
        }

        /// <summary>
        /// Timer tick: once the generator has reached its use limit and no job runs, it is released
        /// so the next call starts a fresh one.
        /// </summary>
        public static void CheckMemoryAndInactivity()
        {
            lock (SyncGenerador)
            {
                // Example: with a limit of 50, 50 uses and no job running, the generator is
                // released; while one job runs, or with a limit of 0, it is kept.
                if (_generador != null && _enProceso == 0 && _maxUsosGeneradorRepImpresa > 0 && _usosGenerador >= _maxUsosGeneradorRepImpresa)
                    LiberarGenerador();
            }
        }

        /// <summary>
        /// Caller must hold SyncGenerador. Creates the proxy lazily from the instance name and this
        /// AppDomain's configuration file, and restarts the use count.
        /// </summary>
        private static IGeneradorRepresentacionImpresa ObtenerGenerador()
        {
            if (_generador == null)
            {
                string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                _generador = new ProxyGeneradorRepresentacionImpresa(_instanceName, configFile);
                _usosGenerador = 0;
            }
            return _generador;
        }

        /// <summary>
        /// Caller must hold SyncGenerador. A failed release is only logged, and the field is
        /// cleared regardless, so the next ObtenerGenerador always builds a new proxy.
        /// </summary>
        private static void LiberarGenerador()
        {
            try
            {
                _generador.ReleaseReportViewerSandboxAppDomain();
            }
            catch (Exception e)
            {
                PrintingServiceHost.Logger?.Warn("No se pudo liberar el generador", e);
            }
            _generador = null;
        }

        /// <summary>
        /// Runs the job on the custom thread pool with the shared generator and waits for it up to
        /// the configured timeout; a generator past its use limit is busy until it is released.
        /// </summary>
        private static ParametrosThreadPool Ejecutar(ParametrosThreadPool prm, Action<ParametrosThreadPool> trabajo)
        {
            lock (SyncGenerador)
            {
                // Same limit test as the timer. Example: limit 100, 100 uses, 2 jobs running, so
                // the call fails with the busy fault rather than releasing the proxy under them;
                // with 0 running, it is released, a new one created and the count becomes 1.
                if (_generador != null && _maxUsosGeneradorRepImpresa > 0 && _usosGenerador >= _maxUsosGeneradorRepImpresa)
                {
                    if (_enProceso > 0)
                        throw new FaultException(MensajeInstanciaOcupada);
                    LiberarGenerador();
                }
                prm.ProxyGeneradorRepresentacionImpresa = ObtenerGenerador();
                // Counted before the job runs, so failed and timed-out jobs also use up the limit.
                _usosGenerador++;
                _enProceso++;
            }
            // The worker and the timeout path both lock prm to move it out of Pendiente, so
            // exactly one of them decides whether the job starts or is cancelled.
            prm.EstadoRequerimientoPool = EstadoRequerimiento.Pendiente;
            var inicio = DateTime.Now;
            try
            {
                CustomThreadPool.QueueWork(prm, o =>
                {
                    var p = (ParametrosThreadPool)o;
                    lock (p)
                    {
                        // The caller already gave up waiting; the job is skipped and the event is
                        // not needed.
                        if (p.EstadoRequerimientoPool == EstadoRequerimiento.Cancelado) return;
                        p.EstadoRequerimientoPool = EstadoRequerimiento.EnProceso;
                    }
                    try
                    {
                        trabajo(p);
                    }
                    catch (Exception e)
                    {
                        p.Excepcion = e;
                    }
                    finally
                    {
                        // Runs even when the job throws, so the waiting caller is always woken;
                        // the exception is kept to be rethrown on the caller's thread.
                        p.EstadoRequerimientoPool = EstadoRequerimiento.Finalizado;
                        p.ManualResetEvent.Set();
                    }
                });
                // On timeout, a job already running is told to stop through the proxy, and a job
                // still queued is marked Cancelado so the worker skips it.
                if (!prm.ManualResetEvent.WaitOne(_timeout))
                {
                    lock (prm)
                    {
                        if (prm.EstadoRequerimientoPool == EstadoRequerimiento.EnProceso)
                            prm.ProxyGeneradorRepresentacionImpresa.Timeout();
                        prm.EstadoRequerimientoPool = EstadoRequerimiento.Cancelado;
                    }
                    throw new TimeoutException(string.Format("La representación impresa no se generó en {0} ms", _timeout));
                }
            }
            finally
            {
                // Runs on every exit, including a TimeoutException or a failure from QueueWork.
                lock (SyncGenerador) _enProceso--;
            }
            var segundos = (DateTime.Now - inicio).TotalSeconds;
            if (segundos > WarnSeconds)
                PrintingServiceHost.Logger?.Warn(string.Format("La representación impresa demoró {0:0.0} segundos", segundos));
            // Only the message of the job's exception reaches the client, as a fault.
            if (prm.Excepcion != null)
                throw new FaultException(prm.Excepcion.Message);
            return prm;
        }

        /// <summary>
        /// Turns "key=value" strings into a collection, splitting at the first '=':
        /// "reporte=Rollo=x" gives key "reporte" and value "Rollo=x". Strings with no '=', or
        /// starting with '=', are skipped. Null input gives null; repeated keys are added, and the
        /// indexer then returns their values joined by commas.
        /// </summary>
        private static NameValueCollection Array2NameValueCollection(string[] parametros)
        {
            if (parametros == null)
                return null;
            var res = new NameValueCollection();
            foreach (var p in parametros)
            {
                var i = p.IndexOf('=');
                if (i > 0) res.Add(p.Substring(0, i), p.Substring(i + 1));
            }
            return res;
        }

        /// <summary>
        /// Maps the job's fields onto the generator parameters; an empty per-call directory falls
        /// back to the configured _repImpresasDirectory.
        /// </summary>
        private static ParametrosBaseGenRepImpresa Parametros(ParametrosThreadPool p)
        {
            return new ParametrosBaseGenRepImpresa
            {
                Xml = p.Xml,
                Adenda = p.Adenda,
                CodigoSeguridad = p.CodigoSeguridad,
                FormatoPreferido = p.FormatoPreferido,
                ResolucionDgi = p.ResolucionDgi,
                SitioPublicacion = p.SitioPublicacion,
                UrlPublicacionCfeDgi = p.UrlPublicacionCfeDgi,
                RepImpresasDirectory = string.IsNullOrEmpty(p.RepImpresasDirectory) ? _repImpresasDirectory : p.RepImpresasDirectory,
                Parametros = Array2NameValueCollection(p.Parametros),
                RechazadoPorDgi = p.RechazadoPorDgi,
                FormateoDecimales = p.FormateoDecimales,
                CodigoComercio = p.CodigoComercio,
                LogoCentrado = p.LogoCentrado
            };
        }

        private static bool EsReporte(ParametrosBaseGenRepImpresa prm, string reporte)
        {
            // Case-sensitive substring test on the "reporte" value, so one value such as
            // "RolloEscPos" matches both "Rollo" and "EscPos".
            return prm.Parametros != null && prm.Parametros["reporte"] != null && prm.Parametros["reporte"].Contains(reporte);
        }

        public byte[] Generar(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, bool esImpresionDeTest, bool rechazadoPorDgi, int? formateoDecimales, string codigoComercio, bool logoCentrado)
        {
            var p = new ParametrosThreadPool { Xml = xml, Adenda = adenda, CodigoSeguridad = codigoSeguridad, FormatoPreferido = formatoPreferido, ResolucionDgi = resolucionDgi, SitioPublicacion = sitioPublicacion, UrlPublicacionCfeDgi = urlPublicacionCfeDgi, RepImpresasDirectory = repImpresasDirectory, Parametros = parametros, EsImpresionDeTest = esImpresionDeTest, RechazadoPorDgi = rechazadoPorDgi, FormateoDecimales = formateoDecimales, CodigoComercio = codigoComercio, LogoCentrado = logoCentrado };
            // Roll layouts still go through Ejecutar, so they count as a generator use and obey
            // the timeout, although they use a local generator.
            return Ejecutar(p, t =>
            {
                var prm = Parametros(t);
                // Roll layouts are rendered from their text template, the others by the report.
                t.Retorno = EsReporte(prm, "Rollo") || EsReporte(prm, "EscPos")
                    ? new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger).GenerarPdfRollo(prm, t.EsImpresionDeTest)
                    : t.ProxyGeneradorRepresentacionImpresa.Generar(prm, t.EsImpresionDeTest);
            }).Retorno;
        }

        public List<byte[]> GenerarImagen(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string[] parametros, string formato, string repImpresasDirectory, int dpiX, int dpiY, bool esImpresionDeTest, int? formateoDecimales, string codigoComercio, bool logoCentrado)
        {
            var p = new ParametrosThreadPool { Xml = xml, Adenda = adenda, CodigoSeguridad = codigoSeguridad, FormatoPreferido = formatoPreferido, ResolucionDgi = resolucionDgi, SitioPublicacion = sitioPublicacion, UrlPublicacionCfeDgi = urlPublicacionCfeDgi, RepImpresasDirectory = repImpresasDirectory, Parametros = parametros, Formato = formato, DpiX = dpiX, DpiY = dpiY, EsImpresionDeTest = esImpresionDeTest, FormateoDecimales = formateoDecimales, CodigoComercio = codigoComercio, LogoCentrado = logoCentrado };
            // Always rendered by the shared proxy, with the requested format and resolution.
            return Ejecutar(p, t => t.RetornoImagen = t.ProxyGeneradorRepresentacionImpresa.GenerarImagen(Parametros(t), t.Formato, t.DpiX, t.DpiY, t.EsImpresionDeTest)).RetornoImagen;
        }

        public void Imprimir(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string impresora, int copias, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, bool esImpresionDeTest, bool rechazadoPorDgi, int? formateoDecimales, string codigoComercio, bool logoCentrado)
        {
            var p = new ParametrosThreadPool { Xml = xml, Adenda = adenda, CodigoSeguridad = codigoSeguridad, FormatoPreferido = formatoPreferido, ResolucionDgi = resolucionDgi, SitioPublicacion = sitioPublicacion, Impresora = impresora, Copias = copias, UrlPublicacionCfeDgi = urlPublicacionCfeDgi, RepImpresasDirectory = repImpresasDirectory, Parametros = parametros, EsImpresionDeTest = esImpresionDeTest, RechazadoPorDgi = rechazadoPorDgi, FormateoDecimales = formateoDecimales, CodigoComercio = codigoComercio, LogoCentrado = logoCentrado };
            // The job's return value is ignored; failures reach the client as a fault or a
            // TimeoutException.
            Ejecutar(p, t =>
            {
                var prm = Parametros(t);
                // Parametros returns null when the client sent no parameters; the spool entry then
                // overwrites any client value under the same key.
                if (prm.Parametros == null) prm.Parametros = new NameValueCollection();
                // PDFs to print are left in the spool folder, where the spool consumer sends them
                // to the printer.
                prm.Parametros["DirectorioSpool"] = DirectorioSpool;
                var generador = new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger);
                // EscPos is tested before Rollo because one "reporte" value can match both.
                if (EsReporte(prm, "EscPos"))
                {
                    ConfigurationReport configuracion;
                    var rollo = generador.GenerateRollOutConfiguration(prm, out configuracion);
                    // Logos are looked up under the render directory chosen for this call, which
                    // may differ from the configured one.
                    new EscPosPrinter().PrintRoll(rollo, t.Impresora, t.Copias, configuracion, Path.Combine(prm.RepImpresasDirectory, "Logos"), prm.CodigoComercio);
                }
                else if (EsReporte(prm, "Rollo"))
                    generador.ImprimirPdfRollo(prm, t.Impresora, t.Copias, t.EsImpresionDeTest);
                else
                    t.ProxyGeneradorRepresentacionImpresa.Imprimir(prm, t.Impresora, t.Copias, t.EsImpresionDeTest);
            });
        }

        public byte[] GenerarReporteRangos(string reporte)
        {
            // Runs on the calling thread, outside the thread pool, with no timeout and no
            // generator use.
            return new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger).GenerarRangosReporte(reporte);
        }

        public byte[] GenerarReporteTotales(string reporte)
        {
            return new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger).GenerarDetalleTotalesReporte(reporte);
        }

        public string GenerarRollo(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, int? formateoDecimales, string codigoComercio)
        {
            var p = new ParametrosThreadPool { Xml = xml, Adenda = adenda, CodigoSeguridad = codigoSeguridad, FormatoPreferido = formatoPreferido, ResolucionDgi = resolucionDgi, SitioPublicacion = sitioPublicacion, UrlPublicacionCfeDgi = urlPublicacionCfeDgi, RepImpresasDirectory = repImpresasDirectory, Parametros = parametros, FormateoDecimales = formateoDecimales, CodigoComercio = codigoComercio };
            // The ParametrosThreadPool is only used to reuse the Parametros mapping; rendering
            // runs on the calling thread, outside the pool.
            return new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger).GenerarRollo(Parametros(p));
        }

        /// <summary>
        /// Builds a path below _repImpresasDirectory and creates its parent folder, so reads and
        /// deletes also create the folder. Example: Archivo("Logos", "X.jpg") gives the root's
        /// Logos\X.jpg, after creating Logos.
        /// </summary>
        private static string Archivo(params string[] partes)
        {
            var ruta = Path.Combine(_repImpresasDirectory, Path.Combine(partes));
            Directory.CreateDirectory(Path.GetDirectoryName(ruta));
            return ruta;
        }

        private static string Leer(string ruta)
        {
            // Null when the file does not exist.
            return File.Exists(ruta) ? File.ReadAllText(ruta) : null;
        }

        private static void Eliminar(string ruta)
        {
            // Deleting a file that is not there is a no-op.
            if (File.Exists(ruta)) File.Delete(ruta);
        }

        public void GuardarLogo(string logo, string rutEmpresa)
        {
            // The logo arrives as Base64; invalid text makes Convert.FromBase64String throw. The
            // file is named .jpg whatever the image format.
            File.WriteAllBytes(Archivo("Logos", rutEmpresa + ".jpg"), Convert.FromBase64String(logo));
        }

        public void EliminarLogo(string rutEmpresa)
        {
            Eliminar(Archivo("Logos", rutEmpresa + ".jpg"));
        }

        public string ObtenerLogo(string rutEmpresa)
        {
            var ruta = Archivo("Logos", rutEmpresa + ".jpg");
            return File.Exists(ruta) ? Convert.ToBase64String(File.ReadAllBytes(ruta)) : null;
        }

        public string ObtenerColor(string rutEmpresa)
        {
            return Leer(Archivo("Colores", rutEmpresa));
        }

        public void ActualizarColor(string color, string rutEmpresa)
        {
            File.WriteAllText(Archivo("Colores", rutEmpresa), color);
        }

        public string ObtenerColorLetra(string rutEmpresa)
        {
            return Leer(Archivo("ColoresLetra", rutEmpresa));
        }

        public void ActualizarColorLetra(string color, string rutEmpresa)
        {
            File.WriteAllText(Archivo("ColoresLetra", rutEmpresa), color);
        }

        public void GuardarLogoSucursal(string logo, string rutEmpresa, string codigoComercio)
        {
            // Branch logos are named "<rut>_<code>.jpg" with the code trimmed; a null code gives
            // "<rut>_.jpg", because string concatenation treats null as empty.
            File.WriteAllBytes(Archivo("Logos", rutEmpresa + "_" + codigoComercio?.Trim() + ".jpg"), Convert.FromBase64String(logo));
        }

        public void EliminarLogoSucursal(string rutEmpresa, string codigoComercio)
        {
            Eliminar(Archivo("Logos", rutEmpresa + "_" + codigoComercio?.Trim() + ".jpg"));
        }

        public string ObtenerLogoSucursal(string rutEmpresa, string codigoComercio)
        {
            var ruta = Archivo("Logos", rutEmpresa + "_" + codigoComercio?.Trim() + ".jpg");
            return File.Exists(ruta) ? Convert.ToBase64String(File.ReadAllBytes(ruta)) : null;
        }

        private static string[] Personalizadas(string rutEmpresa)
        {
            // Custom layouts live in a folder named by the company directly under the root, beside
            // Logos and Colores; if the folder is missing, an empty array is returned.
            var carpeta = Path.Combine(_repImpresasDirectory, rutEmpresa);
            return Directory.Exists(carpeta) ? Directory.GetFiles(carpeta) : new string[0];
        }

        /// <summary>
        /// "S" or "N" for the standard layout and then for the roll layout: "S" when the company has
        /// no custom file of that kind.
        /// </summary>
        public string TieneRepresentacionPersonalizada(string rutEmpresa)
        {
            var archivos = Personalizadas(rutEmpresa);
            // Example: a folder holding only "factura.rdlc" gives "N,S".
            bool estandar = !Array.Exists(archivos, a => a.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase));
            bool estandarRollo = !Array.Exists(archivos, a => a.EndsWith(".tml", StringComparison.OrdinalIgnoreCase));
            return (estandar ? "S" : "N") + "," + (estandarRollo ? "S" : "N");
        }

        /// <summary>
        /// Comma-separated names of the company's custom layouts, or null when it has none.
        /// </summary>
        public string RepresentacionesPersonalizadas(string rutEmpresa)
        {
            var archivos = Personalizadas(rutEmpresa);
            if (archivos.Length == 0)
                return null;
            // File names only, without their folders.
            return string.Join(",", Array.ConvertAll(archivos, Path.GetFileName));
        }

        public Stream DescargarRepresentacionImpresa(string rutEmpresa, string nombreReporte, bool personalizada)
        {
            var carpeta = personalizada ? Path.Combine(_repImpresasDirectory, rutEmpresa) : _repImpresasDirectory;
            // Path.GetFileName keeps only the last segment of nombreReporte, so the read stays in
            // the chosen folder; a missing file makes File.ReadAllBytes throw.
            return new MemoryStream(File.ReadAllBytes(Path.Combine(carpeta, Path.GetFileName(nombreReporte))));
        }

        /// <summary>
        /// Takes a zip of layouts and stores them as the company's custom layouts. Every RDLC
        /// inside must pass the validator. Returns null when stored, else the reason.
        /// </summary>
        public string CargarRepresentacionImpresa(string rutEmpresa, byte[] reportes)
        {
            // Keyed by entry name without its folder, so same-named entries in different zip
            // folders keep the last one read; folder entries have an empty Name and are skipped.
            var archivos = new Dictionary<string, byte[]>();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(reportes), ZipArchiveMode.Read))
                {
                    foreach (var entrada in zip.Entries)
                    {
                        if (string.IsNullOrEmpty(entrada.Name)) continue;
                        var contenido = new MemoryStream();
                        using (var s = entrada.Open()) s.CopyTo(contenido);
                        archivos[entrada.Name] = contenido.ToArray();
                    }
                }
            }
            catch (InvalidDataException)
            {
                // Only InvalidDataException is mapped to a message; other errors reach the caller.
                return "El archivo recibido no es un zip de representaciones impresas";
            }
            // Every RDLC is validated, decoded as UTF-8, before any file is written, so one
            // invalid report means nothing is stored. Files of other kinds are stored without a
            // check.
            foreach (var archivo in archivos)
            {
                if (!archivo.Key.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase)) continue;
                var errores = new StringBuilder();
                try
                {
                    if (!new RdlcValidator().ContenidoRdlcEsValido(Encoding.UTF8.GetString(archivo.Value), errores))
                        return string.Format("{0}: {1}", archivo.Key, errores);
                }
                catch (System.Xml.XmlException e)
                {
                    return string.Format("{0}: {1}", archivo.Key, e.Message);
                }
            }
            // Same-named files are overwritten; existing layouts absent from the zip stay.
            foreach (var archivo in archivos)
                File.WriteAllBytes(Archivo(rutEmpresa, archivo.Key), archivo.Value);
            return null;
        }

        public void EliminarRepresentacionImpresa(string rutEmpresa, string nombreReporte)
        {
            // Uses Path.Combine directly rather than Archivo, so no folder is created here.
            Eliminar(Path.Combine(_repImpresasDirectory, rutEmpresa, Path.GetFileName(nombreReporte)));
        }

        public byte[] GenerarReporteTotalesCfePorFechaComprobante(List<CfeEmitidoTotalesFechaComprobante> reporteTotalesCfe, bool detallado, DateTime fechaFrom, DateTime fechaTo)
        {
            // Runs on the calling thread, outside the thread pool and its timeout.
            return new GeneradorRepresentacionImpresa(PrintingServiceHost.Logger).GenerarReporteTotalesCfePorFechaComprobante(reporteTotalesCfe, detallado, fechaFrom, fechaTo);
        }
    }
}
