/*
 * Polls a spool folder for print jobs, with each job keyed by a .properties file and its sibling
 * files sharing the same base name. Run makes a pass through ProcesarPendientes, waits a second,
 * and repeats until Stop sets the shared event. Each pass handles the optional Print subfolder
 * first and then the spool folder itself. For every job, Procesar reads the key=value properties,
 * hands them to the job's printing method, and then clears all of the job's files out of the
 * spool. A failed job is cleared the same way, so no job is picked up twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BelreVex.Cfe.Common;
using Trx.Logging;

namespace RenlaNor.Server
{
    /// <summary>
    /// Consumes the spool folder: print jobs that clients leave in Print (.xml, .adenda and, last,
    /// .properties) are printed through the service, and the PDFs the service leaves in the folder
    /// itself (.pdf and .properties) are sent to their printer and then moved to the PDF folder.
    /// A job that fails is moved to the PDF folder too.
    /// </summary>
    public class SpoolConsumerService
    {
        private readonly string _spoolDirectory;
        private readonly string _pdfDirectory;
        private readonly ILogger _logger;
        /// <summary>
        /// Manual reset: once Stop sets it, it stays set, so a later call to Run does one pass and
        /// returns.
        /// </summary>
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);

        public SpoolConsumerService(string spoolDirectory, string pdfDirectory, ILogger logger)
        {
            _spoolDirectory = spoolDirectory;
            _pdfDirectory = pdfDirectory;
            _logger = logger;
        }

        public void Run()
        {
            // The pass runs before the first wait, so pending jobs are handled at once on start.
            // WaitOne returns true when Stop is signalled, and false after the one-second timeout,
            // which loops again.
            do
            {
                ProcesarPendientes();
            } while (!_stop.WaitOne(1000));
        }

        public void Stop()
        {
            _stop.Set();
        }

        public void ProcesarPendientes()
        {
            var print = Path.Combine(_spoolDirectory, "Print");
            // The Print subfolder may be absent. When it exists, its jobs are printed before the
            // PDFs waiting in the spool folder itself.
            if (Directory.Exists(print))
                foreach (var propiedades in Directory.GetFiles(print, "*.properties"))
                    Procesar(propiedades, ".xml", ".adenda", ImprimirCfe);
            foreach (var propiedades in Directory.GetFiles(_spoolDirectory, "*.properties"))
                Procesar(propiedades, ".pdf", null, ImprimirPdf);
        }

        /// <summary>
        /// For Print/a.properties with ".xml" and ".adenda", the list is a.properties, a.xml and
        /// a.adenda. The job's exception is logged and not rethrown, so the cleanup below runs
        /// after both success and failure.
        /// </summary>
        private void Procesar(string propiedades, string ext1, string ext2, Action<string, Dictionary<string, string>> trabajo)
        {
            var archivos = new List<string> { propiedades, Path.ChangeExtension(propiedades, ext1) };
            if (ext2 != null) archivos.Add(Path.ChangeExtension(propiedades, ext2));
            try
            {
                trabajo(propiedades, LeerPropiedades(propiedades));
            }
            catch (Exception e)
            {
                _logger?.Error(string.Format("No se pudo imprimir {0}", propiedades), e);
            }
            Directory.CreateDirectory(_pdfDirectory);
            foreach (var archivo in archivos)
            {
                var destino = Path.Combine(_pdfDirectory, Path.GetFileName(archivo));
                // A file is moved unless a file of the same name is already in the PDF folder, in
                // which case the spool copy is deleted so the job is not printed again. A
                // companion that never existed is skipped.
                if (File.Exists(archivo) && !File.Exists(destino)) File.Move(archivo, destino);
                else if (File.Exists(archivo)) File.Delete(archivo);
            }
        }

        /// <summary>
        /// Splits each line at its first '=', so "a=b=c" gives key "a" and value "b=c". Lines with
        /// no '=' or with '=' first are skipped, a repeated key keeps its last value, and nothing
        /// is trimmed.
        /// </summary>
        private static Dictionary<string, string> LeerPropiedades(string archivo)
        {
            var res = new Dictionary<string, string>();
            foreach (var linea in File.ReadAllLines(archivo))
            {
                var i = linea.IndexOf('=');
                if (i > 0) res[linea.Substring(0, i)] = linea.Substring(i + 1);
            }
            return res;
        }

        private static string Valor(Dictionary<string, string> p, string clave)
        {
            string v;
            // A missing key and an empty value both give null, so the callers' ?? defaults also
            // apply to a line like "Copias=".
            return p.TryGetValue(clave, out v) && v != "" ? v : null;
        }

        private void ImprimirPdf(string propiedades, Dictionary<string, string> p)
        {
            var pdf = File.ReadAllBytes(Path.ChangeExtension(propiedades, ".pdf"));
            // Copias defaults to 1. A non-numeric value throws and is logged by Procesar, and zero
            // or a negative count sends nothing. Without Impresora, Valor gives null and
            // SendBytesToPrinter writes nothing.
            var copias = int.Parse(Valor(p, "Copias") ?? "1");
            for (var i = 0; i < copias; i++)
                RawPrinterHelper.SendBytesToPrinter(Valor(p, "Impresora"), pdf);
        }

        private void ImprimirCfe(string propiedades, Dictionary<string, string> p)
        {
            var parametros = new List<string>();
            // A property such as "Parametro.X=v" is passed on as "X=v".
            foreach (var kv in p)
                if (kv.Key.StartsWith("Parametro."))
                    parametros.Add(kv.Key.Substring("Parametro.".Length) + "=" + kv.Value);
            // A missing .adenda file makes ReadAllText throw, which Procesar logs. An empty one is
            // passed as null. FormatoPreferido defaults to "Pdf", and a name that is not in the
            // enum throws.
            var adenda = File.ReadAllText(Path.ChangeExtension(propiedades, ".adenda"));
            new PrintingService().Imprimir(
                File.ReadAllText(Path.ChangeExtension(propiedades, ".xml")),
                adenda == "" ? null : adenda,
                Valor(p, "CodigoSeguridad"),
                (FormatoRepresentacionImpresa)Enum.Parse(typeof(FormatoRepresentacionImpresa), Valor(p, "FormatoPreferido") ?? "Pdf"),
                Valor(p, "ResolucionDgi"),
                Valor(p, "SitioPublicacion"),
                Valor(p, "Impresora"),
                int.Parse(Valor(p, "Copias") ?? "1"),
                Valor(p, "UrlPublicacionCfeDgi"),
                Valor(p, "RepImpresasDirectory"),
                parametros.ToArray(),
                false, false, null, null, false);
        }
    }
}
