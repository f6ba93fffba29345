/*
 * Runs a scheduled task that, inside a daily time window, first registers per-company XML export
 * jobs for recent days and then builds each pending job into a zip on disk and delivers it by
 * mail, FTP or SFTP. Work drives the cycle: it calls ExportacionXml.SetupIfNecesary for each
 * enabled company and past day, then fetches jobs one at a time and hands each to
 * GenerarExportacionXml. That method fills the zip with issued CFEs, voided CFEs, reports and
 * received CFEs through the static Add helpers, which share the folder constants and skip
 * certificates already present by scanning existing entries. A job's state moves through pending,
 * transfer-pending levels, completed or error, and the zip stays on disk until a final state is
 * reached, so a later call only retries delivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex;
using BelreVex.Cfe.Common.Exportation;
using Ionic.Zip;
using Reports;

namespace BelreVex.Cfe.Core
{
    public class ExportacionXmlTask : global::BelreVex.ITask
    {
        /// <summary>
        /// Sets the defaults. The window 500 to 700 is read as HHMM, so 05:00 to 07:00. Five past
        /// days are revised, and MaxKbMail is 5120 KB, that is 5 MB per mail. The data and business
        /// layers are initialized here, before Work uses the static Empresa and ExportacionXml
        /// calls.
        /// </summary>
        public ExportacionXmlTask()
        {
            HourFrom = 500;
            HourTo = 700;
            PastDaysToRevise = 5;
            Retries = 2;
            MaxKbMail = 5120;
            MaxCfeEmitidoMail = 30000;
            MaxCfeEmitidoExport = 300000;
            InitializationUtils.InitializeDalAndBrl();
        }

        /// <summary>
        /// Namespace passed to GetElementsByTagName when GetIssuerSerialKeyInfo looks for the
        /// X509IssuerSerial element. It must match the namespace that KeyInfoX509Data.GetXml
        /// writes, or the lookup finds nothing and the method returns null.
        /// </summary>
        static string cert_xmlns = "http://www.w3.org/2000/09/xmldsig#";
        /// <summary>
        /// Created lazily by GetDalServices. It is volatile so that the unlocked first null check
        /// sees a fully published instance from another thread.
        /// </summary>
        volatile IDalServices _dalServices = null;
        private object _dalServicesLock = new object();
        /// <summary>
        /// Top-level folder names inside the zip. The existing-file branch of GenerarExportacionXml
        /// counts entries by matching these substrings, so renaming them changes those counts.
        /// </summary>
        static string CFE_RECIBIDOS_XML_DIR = "rec";
        static string CFE_EMITIDOS_XML_DIR = "emi";
        static string CFE_ANULADOS_XML_DIR = "ANULADOS";
        /// <summary>
        /// Used as a folder prefix for report XML entries, not as a single CSV file: each report
        /// lands under this path, followed by a slash and its own file name.
        /// </summary>
        static string CSV_REPORTES_FNAME = @"rep\reportes.csv";
        /// <summary>
        /// Double-checked locking. The outer check avoids taking the lock once the instance exists,
        /// and the inner check stops two threads that both saw null from each creating an instance.
        /// </summary>
        IDalServices GetDalServices()
        {
            if (_dalServices == null)
            {
                lock (_dalServicesLock)
                {
                    if (_dalServices == null) _dalServices = DalFactoryProvider.GetInstance().GetDalServices();
                }
            }
            return _dalServices;
        }

        /// <summary>
        /// Size threshold in KB for one mail attachment. ExportacionPorMail splits the zip into
        /// parts when the file, or the accumulated compressed size of a part, exceeds it.
        /// </summary>
        public int MaxKbMail
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum number of issued CFEs allowed when mail is the company's only delivery channel.
        /// Above it the export is marked Error before any entry is written.
        /// </summary>
        public int MaxCfeEmitidoMail
        {
            get;
            set;
        }

        /// <summary>
        /// Cap on non-voided issued CFEs per export for every delivery method. Exceeding it marks
        /// the export Error.
        /// </summary>
        public int MaxCfeEmitidoExport
        {
            get;
            set;
        }

        /// <summary>
        /// Start of the daily window in HHMM form, compared in Work against hour*100+minute. For
        /// example, 500 means 05:00.
        /// </summary>
        public int HourFrom
        {
            get;
            set;
        }

        /// <summary>
        /// End of the window, inclusive. With 700, a run at 07:00 still qualifies, but 07:01 (701)
        /// does not.
        /// </summary>
        public int HourTo
        {
            get;
            set;
        }

        /// <summary>
        /// Number of whole days before today for which export records are ensured. Today itself is
        /// never included.
        /// </summary>
        public int PastDaysToRevise
        {
            get;
            set;
        }

        /// <summary>
        /// Extra attempts Work gives an export whose generation returns false before moving on.
        /// With 2, a job gets up to three attempts in total.
        /// </summary>
        public int Retries
        {
            get;
            set;
        }

        /// <summary>
        /// Funcion que ejecuta el proceso de exportacion XML de la empresas.
        /// Primero ejeectua la creacion de los registros de exportaciones a generar para cada empresa.
        /// Luego ejecuta la generacion de estas exportaciones.
        /// </summary>
        public void Work()
        {
            // Obtengo la fecha del sistema
            DateTime tb = DateTime.Now;

            // TrxService must be assigned before Work runs, because it is dereferenced for logging
            // on entry and in every error path.
            TrxService.Logger.Info(string.Format("{0}: Ejecutando ...", TrxService.Name));

            try
            {
                #region Creacion de registros a generar

                DateTime fechaSistema = DateTime.Now;
                // Encodes the current time as HHMM. For example, 06:45 becomes 6*100+45 = 645,
                // which falls inside the default 500 to 700 window.
                int horaSistema = fechaSistema.Hour * 100 + fechaSistema.Minute;

                // Outside the window nothing happens apart from the start and end log lines.
                if (horaSistema >= HourFrom && horaSistema <= HourTo)
                {
                    // Midnight of today. Days are stepped from 'from' up to this value, but never
                    // including it.
                    DateTime zero = new DateTime(fechaSistema.Year, fechaSistema.Month, fechaSistema.Day);
                    // With PastDaysToRevise = 5, the loop below visits today-5 through today-1,
                    // which is five days.
                    DateTime from = zero.AddDays(PastDaysToRevise * -1);

                    var empresas = Empresa.GetAll();

                    // Returning here still runs the finally block, so the end-of-run log line is
                    // written.
                    if (empresas == null || empresas.Count == 0)
                        return;

                    while (from < zero)
                    {
                        foreach (Empresa emp in empresas)
                        {
                            // A null Deshabilitada counts as enabled. Only an explicit true skips
                            // the company.
                            if (emp.Deshabilitada == null || emp.Deshabilitada.Value == false)
                                ExportacionXml.SetupIfNecesary(emp.Id, from);

                            // The inner break only skips the remaining companies of the current
                            // day. The second check after the day step is what ends the setup
                            // phase during a service stop.
                            if (object.Equals(TrxService.State, TrxServiceState.Stopping))
                                break;
                        }
                        from = from.AddDays(1);

                        if (object.Equals(TrxService.State, TrxServiceState.Stopping))
                            break;
                    }
                    #endregion

                    #region Generacion de exportaciones

                    // Generation runs after setup has been attempted for every day. It fetches one
                    // job at a time and keeps going until none is returned.
                    ExportacionXml exp = ExportacionXml.GetExportacionAGenerar();
                    int retries = 0;
                    while (exp != null)
                    {
                        try
                        {
                            if (object.Equals(TrxService.State, TrxServiceState.Stopping))
                                break;

                            // A job is advanced when generation returns true or when the retry
                            // counter has reached Retries; otherwise the same job is tried again.
                            // With Retries = 2, a job that keeps returning false is attempted
                            // three times.
                            if (GenerarExportacionXml(exp, GetDalServices()) || retries == Retries)
                            {
                                retries = 0;
                                // The next job is requested by passing the current job's Id, and
                                // the retry counter resets for it.
                                exp = ExportacionXml.GetExportacionAGenerar(exp.Id);
                            }
                            else
                            {
                                retries++;
                                TrxService.Logger.Info(string.Format("{0}: Re-intentando exportacion de XML con ID: {1}", TrxService.Name, exp.Id));
                            }
                        }
                        catch (Exception ex)
                        {
                            if (exp == null)
                                TrxService.Logger.Error(string.Format("{0}: Error obteniendo exportaciones a generar.", TrxService.Name), ex);
                            else
                            {
                                // Exceptions are not retried. The job is logged with the company
                                // name and the loop moves to the next one.
                                Empresa empresa = Empresa.Get(exp.IdEmpresa);
                                TrxService.Logger.Error(string.Format("{0}: Error generando exportacion XML [ID={1}] [{2}].", TrxService.Name, exp.Id, empresa.RazonSocial), ex);
                                exp = ExportacionXml.GetExportacionAGenerar(exp.Id);
                            }
                        }

                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure in the setup phase, or an exception thrown inside the generation
                // catch handler, lands here and ends the run.
                TrxService.Logger.Error(string.Format("{0}: Error rastreo de exportaciones.", TrxService.Name), ex);
            }
            finally
            {
                // Obtengo la fecha del sistema
                DateTime tf = DateTime.Now;
                // Obtengo la diferencia entre las 2
                TimeSpan ts = tf.Subtract(tb);
                // Paso el timeSpan 'ts' a string y lo guardo en 'tsString'.
                string tsString = string.Format("{0} Horas {1} Minutos {2} Segundos {3} 10*Milisegundos", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                // Mensaje en el log de eventos.
                TrxService.Logger.Info(string.Format("{0}: Termino exportación", TrxService.Name) + " [" + tb.ToString("yyyy-MM-dd HH:mm:ss") + " - " + tf.ToString("yyyy-MM-dd HH:mm:ss") + "] en " + tsString + ".");
            }
        }

        /// <summary>
        /// Servicio al que pertenece la tarea
        /// </summary>
        public ITrxService TrxService
        {
            // Supplies the logger, the name used in log lines, and the state polled for Stopping.
            // Every method in this class that logs reads it.
            get;
            set;
        }
        /// <summary>
        /// Generar la exportacion de xmls de una empresa
        /// </summary>
        /// <param name="exportacion">Parametros de de la exportacion</param>
        /// <param name="dalServices">Dals a usar</param>
        /// <param name="banderaElimEmpresa">Bandera para si viene desde la eliminación de empresa</param>
        /// <param name="zipPathElimEmpresa">Ruta para el guardado en el caso de que viene por elim empresa</param>
        /// <returns>true o false si se genero el archivo zip full</returns>
        public bool GenerarExportacionXml(ExportacionXml exportacion, IDalServices dalServices, bool banderaElimEmpresa = false, string zipPathElimEmpresa = null)
        {
            // Declared outside the try so that the catch and finally blocks can save or dispose
            // whichever zip instance is current when a failure happens.
            ZipFile zip = null;
            string informacion = "";
            // Full path of the zip. It stays empty until computed, so if the failure happens
            // before that point, the File.Exists check in the catch finds nothing and no delete is
            // attempted.
            string sFile3 = "";
            try
            {
                // Obtenemos los datos
                Empresa empresa = Empresa.Get(exportacion.IdEmpresa);
                // The company's export configuration is stored as a serialized value under a fixed
                // parameter key.
                ParametroNvDeEmpresa parNv = ParametroNvDeEmpresa.Get(exportacion.IdEmpresa, ConfiguracionExportacionXml.CLAVE_PARAMETRO);

                ConfiguracionExportacionXml confExport = null;
                if (parNv != null)
                {
                    confExport = ConfiguracionExportacionXml.Deserialize(parNv.Valor);
                    // A configuration with neither mail nor FTP enabled is rejected, because such
                    // a job could never be delivered.
                    if (!confExport.EnviarExportacionPorFtp && !confExport.EnviarExportacionPorMail)
                        throw new System.ApplicationException("Configuración de empresa inválida"); // Excepcion por mail o ftp
					
					// Si se tiene pass, se desencripta
                    if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                        confExport.EncryptedZipPassword = CryptoHelper.DecryptToString(confExport.EncryptedZipPassword);
                }
                else
                {
                    // Only the company-deletion path may proceed without a configuration. In that
                    // case confExport stays null, and every later use of it is guarded by
                    // banderaElimEmpresa or a null check.
                    if (!banderaElimEmpresa)
                        throw new System.ApplicationException("Configuración de empresa inválida");
                }
                // Obtenemos el nombre del archivo
                string sFileName = "";
                // The deletion path leaves the export Id out of the name: it gives
                // Tipo_Rut_from_to.zip, versus Id_Rut_Tipo_from_to.zip for the normal path, with
                // dates formatted as yyyy-MM-dd.
                if (banderaElimEmpresa)
                    sFileName = string.Format("{1}_{0}_{2:yyyy-MM-dd}_{3:yyyy-MM-dd}.zip", empresa.Rut, exportacion.Tipo, exportacion.FechaFrom, exportacion.FechaTo);
                else
                    sFileName = string.Format("{0}_{1}_{2}_{3:yyyy-MM-dd}_{4:yyyy-MM-dd}.zip", exportacion.Id, empresa.Rut, exportacion.Tipo, exportacion.FechaFrom, exportacion.FechaTo);
                #region Armado de Zip
                string path = UcfeInfo.Settings.ExportXmlDirectory;
                // For company deletion, the zip goes to a per-RUT subfolder of the caller's path
                // instead of the configured export directory.
                if (banderaElimEmpresa)
                    path = zipPathElimEmpresa + @"\" + empresa.Rut;

                sFile3 = System.IO.Path.Combine(path, sFileName);

                // CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(path))
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                }
                // Si ya existe el archivo, se debe dar por hecho que ya se genero la exportacion
                if (!File.Exists(sFile3))
                {
                    // Comprimo la carpeta.
                    zip = new ZipFile();
                    // Zip64 is used only when the size or entry count of the archive requires it.
                    zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    // Zips built for company deletion never get a password.
                    if (!banderaElimEmpresa)
                    {
                        if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                            zip.Password = confExport.EncryptedZipPassword;
                    }

                    #region CFE`s

                    // Issued CFEs are selected by signature date, and both non-voided and voided
                    // ones are exported for these four types.
                    if (exportacion.Tipo == TipoExportacionXml.CfeEmitidos || exportacion.Tipo == TipoExportacionXml.CfeEmitidosRecibidos || exportacion.Tipo == TipoExportacionXml.CfeEmitidosReportes || exportacion.Tipo == TipoExportacionXml.Todo)
                    {
                        CfeEmitidoFilterBySignDate filter = new CfeEmitidoFilterBySignDate();
                        filter.Anulado = false;
                        filter.FechaFirmaFrom = exportacion.FechaFrom;
                        filter.FechaFirmaTo = exportacion.FechaTo;
                        filter.IdEmpresa = exportacion.IdEmpresa;

                        // Esta primera llamada se hace para saber el total y para verificar después si pasa el máximo
                        int totalfirst;
                        // The first page of 1000 also returns the total match count. That total
                        // drives both limit checks before any entry is written.
                        var listadoFirst = CfeEmitido.GetWithFilterBySignDateFirst(filter, 1000, out totalfirst);
                        // Over the cap, the export is stored as Error and true is returned, so
                        // Work moves on without retrying. The new zip is never saved, so no file
                        // is left behind.
                        if (totalfirst > MaxCfeEmitidoExport)
                        {
                            exportacion.Estado = EstadoExportacionXml.Error;
                            exportacion.Informacion = string.Format("Se superó la cantidad máxima de cfe's para exportar ({0})", MaxCfeEmitidoExport);
                            using (var desc = dalServices.GetTransactionDescriptor())
                            {
                                dalServices.SetEstadoExportacionXml(desc, exportacion, exportacion.Estado);
                                desc.Transaction.Commit();
                                return true;
                            }
                        }
                        else if (totalfirst > MaxCfeEmitidoMail && confExport != null && confExport.EnviarExportacionPorMail && !confExport.EnviarExportacionPorFtp)
                        {
                            exportacion.Estado = EstadoExportacionXml.Error;
                            exportacion.Informacion = "Se superó la cantidad máxima de cfe's para exportar por mail";
                            using (var desc = dalServices.GetTransactionDescriptor())
                            {
                                dalServices.SetEstadoExportacionXml(desc, exportacion, exportacion.Estado);
                                desc.Transaction.Commit();
                                return true;
                            }
                        }

                        if (listadoFirst != null)
                        {
                            // certEmisor and certSerial remember the last certificate handled.
                            // Consecutive CFEs signed with the same certificate then skip the
                            // lookup in AddSignatureCertificate.
                            int cont = 0;
                            string certEmisor = null;
                            string certSerial = null;

                            var page = 2;
                            while (listadoFirst != null)
                            {
                                foreach (CfeEmitido cfeEmitido in listadoFirst)
                                {
                                    // Each list row is reloaded by Id, and that reloaded object,
                                    // not the list row, is what is passed to the zip helper.
                                    CfeEmitido cfe = CfeEmitido.Get(cfeEmitido.Id, true, true, false, false);
                                    AddCfeEmitidoToZip(zip, cfe, ref certEmisor, ref certSerial);
                                    cont++;
                                }
                                // After each page of 1000, the zip is written to disk, disposed
                                // and reopened, so every page is persisted to the file before the
                                // next page is fetched.
                                zip.Save(sFile3);
                                zip.Dispose();

                                // Vuelvo a abrir la exportación para agregar más archivos
                                zip = ZipFile.Read(sFile3);
                                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                                // A zip read back from disk is a new instance. The Zip64 option
                                // and the password must therefore be set again for entries added
                                // from now on.
                                if (!banderaElimEmpresa)
                                {
                                    if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                                        zip.Password = confExport.EncryptedZipPassword;
                                }

                                // Paging starts at 2 because page 1 came from the First call. The
                                // loop ends when a page call returns null.
                                listadoFirst = CfeEmitido.GetWithFilterBySignDatePage(filter, 1000, page);
                                page++;
                            }
                            // For example, a count of 1 gives the singular 'CFE emitido' text, and
                            // 250 gives 'Se exportaron 250 CFE`s emitidos.'
                            informacion = string.Format(cont == 1 ? "Se exportaron {0} CFE emitido." : "Se exportaron {0} CFE`s emitidos.", cont);
                        }

                        // A second pass exports voided CFEs for the same date range into the
                        // ANULADOS folder. Their total is not checked against either limit.
                        CfeEmitidoFilterBySignDate filterAnulados = new CfeEmitidoFilterBySignDate();
                        filterAnulados.Anulado = true;
                        filterAnulados.FechaFirmaFrom = exportacion.FechaFrom;
                        filterAnulados.FechaFirmaTo = exportacion.FechaTo;
                        filterAnulados.IdEmpresa = exportacion.IdEmpresa;

                        int total;
                        var listado2 = CfeEmitido.GetWithFilterBySignDateFirst(filterAnulados, 1000, out total);
                        if (listado2 != null)
                        {
                            int cont = 0;
                            // The certificate cache is reset for this pass. Certificates already
                            // written by the first pass are still skipped, through the entry-name
                            // check.
                            string certEmisor = null;
                            string certSerial = null;

                            var page = 2;
                            while (listado2 != null)
                            {
                                foreach (CfeEmitido cfeEmitido in listado2)
                                {
                                    CfeEmitido cfe = CfeEmitido.Get(cfeEmitido.Id, true, true, false, false);
                                    // isAnulado sends the XML entry to the voided folder. The
                                    // certificate still goes under the issued folder, because
                                    // AddSignatureCertificate always uses that directory.
                                    AddCfeEmitidoToZip(zip, cfe, ref certEmisor, ref certSerial, true);
                                    cont++;
                                }
                                zip.Save(sFile3);
                                zip.Dispose();

                                // Vuelvo a abrir la exportación para agregar más archivos
                                zip = ZipFile.Read(sFile3);
                                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                                if (!banderaElimEmpresa)
                                {
                                    if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                                        zip.Password = confExport.EncryptedZipPassword;
                                }

                                listado2 = CfeEmitido.GetWithFilterBySignDatePage(filterAnulados, 1000, page);
                                page++;
                            }
                            // Appends to the issued-CFE message when one exists, otherwise starts
                            // the message. The leading space separates the two sentences.
                            informacion = string.IsNullOrEmpty(informacion) ? string.Format(cont == 1 ? "Se exportó {0} CFE anulado." : "Se exportaron {0} CFE`s anulados.", cont) : informacion + string.Format(cont == 1 ? " Se exportó {0} CFE anulado." : " Se exportaron {0} CFE`s anulados.", cont);

                            // When voided CFEs exist, a comma-separated summary is also built with
                            // the same filter. It has a header row and both date columns, and it
                            // is added as a single entry.
                            var result = CfeEmitido.Exportar(
                                                            new Common.Exportation.ParametrosExportacion() { SeparadorCampos = ',', PrimeraLineaConEncabezado = true, ComprimirResultado = false },
                                                            new Common.Exportation.CfeEmitidosColumnasReporte() { CfeEmitido_FechaComprobante = true, CfeEmitido_FechaFirma = true },
                                                            filterAnulados);
                            var csv = result as Common.Exportation.ResultadoExportacionFlat;
                            // The entry name formats to CSV_ANULADOS/ANULADOS. UTF8Encoding(false)
                            // writes the text without a byte-order mark.
                            ZipEntry e = zip.AddEntry(string.Format("CSV_{0}/{0}", CFE_ANULADOS_XML_DIR, CFE_ANULADOS_XML_DIR), csv.Datos, new System.Text.UTF8Encoding(false));

                            // Saved and reopened again so the CSV entry is on disk before the
                            // report section adds more entries.
                            zip.Save(sFile3);
                            zip.Dispose();

                            // Vuelvo a abrir la exportación para agregar más archivos
                            zip = ZipFile.Read(sFile3);
                            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                            if (!banderaElimEmpresa)
                            {
                                if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                                    zip.Password = confExport.EncryptedZipPassword;
                            }
                        }
                    }

                    #endregion

                    #region Reportes

                    if (exportacion.Tipo == TipoExportacionXml.Reportes || exportacion.Tipo == TipoExportacionXml.CfeEmitidosReportes || exportacion.Tipo == TipoExportacionXml.CfeRecibidosReportes || exportacion.Tipo == TipoExportacionXml.Todo)
                    {
                        // A page size of int.MaxValue - 1 on page 1 fetches every report in one
                        // call. The null-conditional operators keep reportes null when the query
                        // returns null, and only Aceptado, Rechazado and Error reports are kept.
                        var reportes = Reporte.GetWithFilterByDatePage(new ReporteFilterByDate { FechaFrom = exportacion.FechaFrom, FechaTo = exportacion.FechaTo, IdEmpresa = exportacion.IdEmpresa }, int.MaxValue - 1, 1)
                                    ?.Where(x => x.Estado == EstadoReporte.Aceptado || x.Estado == EstadoReporte.Rechazado || x.Estado == EstadoReporte.Error)
                                    ?.ToList();

                        if (reportes != null && reportes.Count > 0)
                        {
                            foreach (Reporte r in reportes)
                            {
                                // Only the current version's XML is written. It is named by report
                                // date and send sequence, so a report with sequence 3 becomes
                                // yyyyMMdd_3.xml under the reports prefix.
                                VersionReporte vR = r.GetCurrentVersion(true);
                                if (!string.IsNullOrEmpty(vR.Xml))
                                {
                                    zip.AddEntry(string.Format("{0}/{1:yyyyMMdd}_{2}.xml", CSV_REPORTES_FNAME, r.FechaReporte, r.SecuenciaEnvio), vR.Xml, new System.Text.UTF8Encoding(false));
                                }
                            }
                            zip.Save(sFile3);
                            zip.Dispose();

                            // Vuelvo a abrir la exportación para agregar más archivos
                            zip = ZipFile.Read(sFile3);
                            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                            if (!banderaElimEmpresa)
                            {
                                if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                                    zip.Password = confExport.EncryptedZipPassword;
                            }
                            // The count in this message is of all kept reports, including any
                            // whose XML was empty and was therefore not written.
                            informacion = string.IsNullOrEmpty(informacion) ? string.Format(reportes.Count == 1 ? "Se exportó {0} CSV de Reporte." : "Se exportaron {0} CSV`s de Reportes.", reportes.Count) : informacion + string.Format(reportes.Count == 1 ? " Se exportó {0} CSV de Reporte." : "Se exportaron {0} CSV`s de Reportes.", reportes.Count);
                        }
                    }
                    #endregion

                    #region CFE`s Recibidos

                    // Received CFEs are selected by registration date (FechaAlta), not by
                    // signature date.
                    if (exportacion.Tipo == TipoExportacionXml.CfeRecibidos || exportacion.Tipo == TipoExportacionXml.CfeEmitidosRecibidos || exportacion.Tipo == TipoExportacionXml.CfeRecibidosReportes || exportacion.Tipo == TipoExportacionXml.Todo)
                    {
                        CfeRecibidoFilterByFechaAlta filterRec = new CfeRecibidoFilterByFechaAlta();
                        filterRec.Anulado = false;
                        filterRec.FechaAltaFrom = exportacion.FechaFrom;
                        filterRec.FechaAltaTo = exportacion.FechaTo;
                        filterRec.IdEmpresa = exportacion.IdEmpresa;

                        // A single page sized int.MaxValue - 1 returns all matches at once. There
                        // is no save-and-reopen between chunks as in the issued-CFE pass.
                        var listado = CfeRecibido.GetWithFilterByFechaAltaPage(filterRec, int.MaxValue - 1, 1);
                        if (listado != null)
                        {
                            int cont = 0;
                            foreach (CfeRecibido cfeRec in listado)
                            {
                                CfeRecibido cfeRecibido = CfeRecibido.Get(cfeRec.Id, true, true, false);

                                // Only CFEs that actually had XML, and so were added, are counted.
                                cont += AddCfeRecibidoToZip(zip, cfeRecibido) ? 1 : 0;
                            }
                            // Saved without reopening. The same zip instance remains in use for
                            // the final Save below.
                            zip.Save(sFile3);
                            informacion = string.IsNullOrEmpty(informacion) ? string.Format(cont == 1 ? "Se exportaron {0} CFE recibido." : "Se exportaron {0} CFE`s recibidos.", cont) : informacion + string.Format(cont == 1 ? " Se exportaron {0} CFE recibido." : "Se exportaron {0} XML`s de CFE`s recibidos.", cont);
                        }
                    }
                    #endregion

                    // This final save covers export types whose sections added nothing, so an
                    // export with no data still writes a zip file.
                    zip.Save(sFile3);

                    if (string.IsNullOrEmpty(informacion))
                        informacion = "No se encontraron CFE's, ni reportes para este rango de fechas";

                    // The name is stored only when the zip was built in this call. Delivery uses
                    // it as the attachment name and the remote file name.
                    exportacion.NombreArchivo = sFileName;
                }
                else
                {
                    // The file already exists when a previous call left the job in a non-final
                    // state. The summary is then rebuilt by counting XML entries, and the zip is
                    // not rebuilt.
                    int cfesEmitidos = 0, cfesRecibidos = 0;
                    using (ZipFile zipPrevio = ZipFile.Read(sFile3))
                    {
                        foreach (ZipEntry zipEntry in zipPrevio)
                        {
                            // Matching uses case-sensitive substrings. Entries under 'emi' and
                            // 'rec' are counted, but entries under ANULADOS and the .cer files are
                            // not.
                            if (zipEntry.FileName.Contains(CFE_EMITIDOS_XML_DIR) && zipEntry.FileName.EndsWith(".xml"))
                                cfesEmitidos++;
                            else if (zipEntry.FileName.Contains(CFE_RECIBIDOS_XML_DIR) && zipEntry.FileName.EndsWith(".xml"))
                                cfesRecibidos++;
                        }
                    }

                    informacion = "";
                    if (cfesEmitidos > 0)
                        informacion = string.Format(cfesEmitidos == 1 ? "Se exportaron {0} CFE emitido." : "Se exportaron {0} CFE`s emitidos.", cfesEmitidos);
                    if (cfesRecibidos > 0)
                        informacion = string.IsNullOrEmpty(informacion) ? string.Format(cfesRecibidos == 1 ? "Se exportaron {0} CFE recibido." : "Se exportaron {0} CFE`s recibidos.", cfesRecibidos) : informacion + string.Format(cfesRecibidos == 1 ? " Se exportaron {0} CFE recibido." : " Se exportaron {0} CFE`s recibidos.", cfesRecibidos);
                }

                exportacion.Informacion = informacion;

                // Each channel returns null on success or an error message on failure. A
                // successful channel also sets Estado to Completada on the export object.
                string errorMail = "";
                if (!banderaElimEmpresa && confExport.EnviarExportacionPorMail)
                    errorMail = ExportacionPorMail(sFile3, confExport, empresa, exportacion);

                string errorFtp = "";
                if (!banderaElimEmpresa && confExport.EnviarExportacionPorFtp)
                    errorFtp = ExportcionPorFtp(sFile3, exportacion, confExport);

                // On the deletion path no delivery happens, and the export is marked completed.
                if (banderaElimEmpresa)
                    exportacion.Estado = EstadoExportacionXml.Completada;
                else
                {
                    // If no channel succeeded, Informacion is replaced by the attempt errors and
                    // the state steps forward one level. The levels run Pendiente,
                    // TransferenciaPendiente, 2, 3, then Error, so four failing calls take a
                    // Pendiente job to Error.
                    if (exportacion.Estado != EstadoExportacionXml.Completada)
                    {

                        if (confExport.EnviarExportacionPorFtp && confExport.EnviarExportacionPorMail)
                            exportacion.Informacion = string.Format("Intento: por MAIL = {0}, Intento: por FTP = {1}", errorMail, errorFtp);
                        else if (confExport.EnviarExportacionPorMail)
                            exportacion.Informacion = string.Format("Intento: por MAIL = {0}", errorMail);
                        else if (confExport.EnviarExportacionPorFtp)
                            exportacion.Informacion = string.Format("Intento: por FTP = {0}", errorFtp);

                        if (exportacion.Estado == EstadoExportacionXml.Pendiente)
                            exportacion.Estado = EstadoExportacionXml.TransferenciaPendiente;
                        else if (exportacion.Estado == EstadoExportacionXml.TransferenciaPendiente)
                            exportacion.Estado = EstadoExportacionXml.TransferenciaPendiente2;
                        else if (exportacion.Estado == EstadoExportacionXml.TransferenciaPendiente2)
                            exportacion.Estado = EstadoExportacionXml.TransferenciaPendiente3;
                        else if (exportacion.Estado == EstadoExportacionXml.TransferenciaPendiente3)
                            exportacion.Estado = EstadoExportacionXml.Error;
                    }
                    else
                    {
                        // One channel succeeded. Errors from the other channel are appended so the
                        // record still shows the partial failure.
                        if (!string.IsNullOrEmpty(errorMail))
                            exportacion.Informacion = exportacion.Informacion + " Intento previo, mal = " + errorMail;
                        if (!string.IsNullOrEmpty(errorFtp))
                            exportacion.Informacion = exportacion.Informacion + " Intento previo, FTP = " + errorFtp;
                    }
                }

                // The state is saved in its own transaction before any file cleanup.
                using (var desc = dalServices.GetTransactionDescriptor())
                {
                    dalServices.SetEstadoExportacionXml(desc, exportacion, exportacion.Estado);
                    desc.Transaction.Commit();

                    // The local zip is deleted only in a final state. Otherwise it stays, so the
                    // next call finds the file and only retries delivery. Deletion-path zips are
                    // always kept in the caller's folder.
                    if (exportacion.Estado == EstadoExportacionXml.Completada || exportacion.Estado == EstadoExportacionXml.Error)
                    {
                        if (zip != null)
                            zip.Save(sFile3);
                        if (!banderaElimEmpresa)
                            File.Delete(sFile3);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure marks the export Error and removes the partial zip, except on the
                // deletion path. The exception is then rethrown, so Work logs it and moves to the
                // next job.
                TrxService.Logger.Error(string.Format("{0}: Error al generar la exportacion.", TrxService.Name), ex);

                exportacion.Informacion = string.Format("Error generando exportación. {0}", ex.Message);

                using (var desc = dalServices.GetTransactionDescriptor())
                {
                    dalServices.SetEstadoExportacionXml(desc, exportacion, EstadoExportacionXml.Error);
                    desc.Transaction.Commit();
                }

                if (File.Exists(sFile3))
                {
                    if (zip != null)
                        zip.Save(sFile3);
                    if (!banderaElimEmpresa)
                        File.Delete(sFile3);
                }

                // A bare throw keeps the original stack trace.
                throw;
            }
            finally
            {
                // Disposes whichever zip instance is current, including one reopened after the
                // last save.
                if (zip != null)
                    zip.Dispose();
            }

            // Every path that does not throw returns true, including failed deliveries. Work's
            // retry counter is therefore never increased by the code shown here.
            return true;
        }

        /// <summary>
        /// EntryPoint para envío de mails con exportación
        /// </summary>
        /// <param name="filePath">Path de archivo de exportación</param>
        /// <param name="confExport">Configuración de la exportación</param>
        /// <param name="emp">Empresa a la que se le hace la exportación</param>
        /// <param name="expXml">Exportación</param>
        /// <returns>Devuelve el mensaje de error, si hubo, o null si terminó bien</returns>
        private string ExportacionPorMail(string filePath, ConfiguracionExportacionXml confExport, Empresa emp, ExportacionXml expXml)
        {
            // Declared outside the try so the finally can dispose the current part even when a
            // part fails midway.
            ZipFile zipSplit = null;

            try
            {
                // The whole file is read into memory. When it is small enough, these bytes are
                // sent as they are.
                byte[] archivoBynaryZip = File.ReadAllBytes(filePath);

                // KB are computed with integer division. A 5,243,904-byte file is 5121 KB and is
                // split under the default 5120, while 5,243,000 bytes gives 5120 and is sent
                // whole.
                if (archivoBynaryZip.Length / 1024 > MaxKbMail)
                {
                    using (ZipFile zipGlobal = ZipFile.Read(filePath))
                    {
                        zipSplit = new ZipFile();
                        zipSplit.UseZip64WhenSaving = Zip64Option.AsNecessary;
                        if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                            zipSplit.Password = confExport.EncryptedZipPassword;

                        // Parts are numbered from 1. The number 0 is kept for the unsplit case and
                        // suppresses the part label in the mail.
                        int nroArchivo = 1;
                        byte[] nuevoByte = null;
                        // este path es donde guardan los archivos para comprimir y crear
                        string newpath = null;
                        long sumArchivos = 0;

                        foreach (var fileEntry in zipGlobal)
                        {
                            if (fileEntry.IsDirectory)
                                continue;

                            // este path es de donde lee los archivos que están adentro del zip original
                            var outputFolder = Path.Combine(UcfeInfo.Settings.ExportXmlDirectory, "temp_to_process");
                            string newfilename = fileEntry.FileName;

                            var buffer = new byte[4026];

                            Stream fileStream = null;
                            FileStream fs = null;
                            try
                            {
                                // The password is needed to open encrypted entries of the original
                                // zip. Null is passed when none is configured.
                                fileStream = fileEntry.OpenReader(!string.IsNullOrEmpty(confExport.EncryptedZipPassword) ? confExport.EncryptedZipPassword : null);

                                fs = new FileStream(outputFolder, FileMode.Create, FileAccess.ReadWrite);
                                int bytesRead = 0;

                                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    fs.Write(buffer, 0, bytesRead);
                                }
                                fileStream.Close();
                                fs.Flush();
                                fs.Close();
                                ZipEntry e = zipSplit.AddEntry(fileEntry.FileName, File.ReadAllBytes(outputFolder));

                                // The compressed size from the source zip serves as an estimate of
                                // the part's size. A part is closed only after it exceeds the
                                // limit, so a part can overshoot by up to one entry.
                                sumArchivos += fileEntry.CompressedSize;

                                // The part file sits next to the original, with the number
                                // inserted before the extension: x.zip becomes x1.zip, x2.zip and
                                // so on.
                                newpath = filePath.Replace(".zip", String.Format("{0}.zip", nroArchivo));

                                // When a part is full it is saved, mailed and deleted, then
                                // replaced by a fresh zip with the same settings.
                                if (sumArchivos / 1024 > MaxKbMail)
                                {
                                    sumArchivos = 0;
                                    zipSplit.Save(newpath);

                                    nuevoByte = File.ReadAllBytes(newpath);

                                    // A failed send throws. The inner catch then returns that
                                    // message, which ends the split with the remaining entries
                                    // unsent.
                                    ArmarYEnviarMailConArchivo(emp, expXml, confExport, nuevoByte, nroArchivo);

                                    zipSplit.Dispose();
                                    File.Delete(newpath);
                                    nroArchivo++;

                                    zipSplit = new ZipFile();
                                    zipSplit.UseZip64WhenSaving = Zip64Option.AsNecessary;
                                    if (!string.IsNullOrEmpty(confExport.EncryptedZipPassword))
                                        zipSplit.Password = confExport.EncryptedZipPassword;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error on any single entry aborts the whole mail export and
                                // returns the message. Estado is left unchanged, so the caller
                                // treats mail as failed.
                                TrxService.Logger.Error(string.Format("{0}: Error al separar backup con nombre {1}.", TrxService.Name, expXml.NombreArchivo), ex);
                                return ex.Message;
                            }
                            finally
                            {
                                // The two closes are attempted separately and their exceptions
                                // swallowed, because either stream may already be closed or may
                                // never have been opened.
                                try
                                {
                                    fileStream.Close();
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    fs.Close();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // After the loop, the last partial part is sent if it holds any data.
                        if (sumArchivos > 0)
                        {
                            zipSplit.Save(newpath);

                            nuevoByte = File.ReadAllBytes(newpath);

                            ArmarYEnviarMailConArchivo(emp, expXml, confExport, nuevoByte, nroArchivo);

                            zipSplit.Dispose();
                            File.Delete(newpath);
                        }
                    }
                }
                else
                {
                    ArmarYEnviarMailConArchivo(emp, expXml, confExport, archivoBynaryZip, 0);
                }
                // Reached only when every part, or the single file, was mailed.
                expXml.Estado = EstadoExportacionXml.Completada;
                return null;
            }
            catch (Exception ex)
            {
                // Any error outside the per-entry block, such as reading the file or sending the
                // unsplit mail, also becomes the returned message.
                TrxService.Logger.Error(string.Format("{0}: Error al envíar mail del backup con nombre {1}.", TrxService.Name, expXml.NombreArchivo), ex);
                return ex.Message;
            }
            finally
            {
                if (zipSplit != null)
                    zipSplit.Dispose();
            }
        }

        /// <summary>
        /// Builds and sends one mail for a zip or a zip part. Every failure is thrown rather than
        /// returned, and ExportacionPorMail's catch turns it into the error text.
        /// </summary>
        private void ArmarYEnviarMailConArchivo(Empresa emp, ExportacionXml expXml, ConfiguracionExportacionXml confExport, byte[] filebynary, int numeroParte)
        {
            string mailFrom = emp.MailFrom;

            // The company's sender address is checked before the message is built.
            if (!Mail.UtilitariosMail.SintaxisDireccionEmailEsValida(mailFrom))
                throw new ApplicationException("Dirección del remitente inválida");

            // A single-day export reads 'del día X' and a range reads 'del X al Y', using the
            // default DateTime text.
            string fechas = expXml.FechaFrom == expXml.FechaTo ? string.Format("del día {0}", expXml.FechaFrom) : string.Format("del {0} al {1}", expXml.FechaFrom, expXml.FechaTo);


            Common.Mail.UcfeMailMessage mail = new Common.Mail.UcfeMailMessage(mailFrom, confExport.DestinatariosMail);
            // A part number above 0 adds ' [Parte n]' to the subject and a part phrase to the
            // body, so part 2 gives '[Parte 2]'.
            mail.Subject = "Exportación de XML " + fechas + " para " + emp.NombreFantasia + (numeroParte > 0 ? string.Format(" [Parte {0}]", numeroParte) : "");
            mail.Body = string.Format("Se envía adjunto la exportación de XML{0}el día {1:yyyy-MM-dd HH:mm:ss}. {2}",
                numeroParte > 0 ? string.Format(" de la parte {0} ", numeroParte) : " ", expXml.FechaExportacion, expXml.Informacion);

            // For part n, the attachment name inserts n before .zip in the stored file name,
            // matching how the part files are named.
            mail.Attachments = new List<Common.Mail.UcfeMailAttachment>()
            {
                 new Common.Mail.UcfeMailAttachment()
                 {
                     Content = filebynary,
                     FileName = numeroParte>0? expXml.NombreArchivo.Replace(".zip",string.Format("{0}.zip",numeroParte)) : expXml.NombreArchivo
                 }
            };
            var mailer = new Mail.UtilitariosMail();

            var ok = mailer.EnviarMail(emp, mail, TrxService.Logger, TrxService.LoggerName);

            // A false result carries its error description into the thrown exception.
            if (!ok.Ok)
                throw new System.ApplicationException(ok.ErrorDescription);
        }

        /// <summary>
        /// Método para hacer envío por FTP de la exportación
        /// </summary>
        /// <param name="filePath">Path del archvio a enviar</param>
        /// <param name="expXml">Exportación</param>
        /// <param name="confExport">Configuración de la exportación, incluidos los datos para la conexión ftp/sFtp</param>
        /// <returns>null en caso de que todo esté ok, o el mensaje de error en caso de un error</returns>
        private string ExportcionPorFtp(string filePath, ExportacionXml expXml, ConfiguracionExportacionXml confExport)
        {
            try
            {
                // The FTP password is stored encrypted in the configuration and decrypted on each
                // call.
                string decryptedPass = CryptoHelper.DecryptToString(confExport.EncryptedFtpPassword);

                // EsSftp selects the SFTP client. Otherwise plain FTP, or FTPS, goes through
                // FtpWebRequest.
                if (confExport.EsSftp)
                {
                    // FtpPort must have a value in both branches. Reading .Value on an empty port
                    // throws, and the catch returns that message.
                    KellermanSoftware.NetSFtpLibrary.SFTP sFtp = new KellermanSoftware.NetSFtpLibrary.SFTP("YOUR_SFTP_LICENSE_USER", "YOUR_SFTP_LICENSE_KEY") // Está forzado a los Id del componente comprado
                    {
                        HostAddress = confExport.FtpHost,
                        UserName = confExport.FtpUser,
                        Password = decryptedPass,
                        Port = confExport.FtpPort.Value,
                        OverwriteFiles = true,
                    };
                    sFtp.Connect();
                    // The target folder is created when it is missing. With no folder configured,
                    // the current directory is left as it is.
                    if (!string.IsNullOrEmpty(confExport.FtpFolder))
                    {
                        bool isFolderReady = sFtp.DirectoryExists(confExport.FtpFolder);
                        if (!isFolderReady)
                            sFtp.CreateDirectory(confExport.FtpFolder);
                    }

                    // The folder text is appended to the current directory string exactly as
                    // given, so it must include whatever separator the server path needs.
                    sFtp.CurrentDirectory += confExport.FtpFolder;
                    // OverwriteFiles lets a later attempt replace a file with the same name
                    // uploaded earlier.
                    sFtp.UploadFile(filePath, expXml.NombreArchivo);

                    sFtp.Disconnect();
                }
                else
                {
                    // 2: ftp
                    // primero arreglo el host por si viene con el prefijo ftps:

                    bool ssl = false;
                    string fixedHost = confExport.FtpHost;

                    if (confExport.FtpHost.ToUpper().StartsWith("FTPS:"))
                    {
                        fixedHost = confExport.FtpHost.Remove(3, 1);
                        ssl = true;
                    }

                    Uri serverUri = new Uri(fixedHost + ":" + confExport.FtpPort.Value.ToString());
                    System.Net.WebRequest request;
                    System.Net.FtpWebResponse response;

                    if (!string.IsNullOrEmpty(confExport.FtpFolder))
                    {

                        // The configured folder is resolved against the base URI, and
                        // MakeDirectory is tried on the result.
                        serverUri = new Uri(serverUri, confExport.FtpFolder);
                        request = System.Net.WebRequest.Create(serverUri) as System.Net.FtpWebRequest;
                        ((System.Net.FtpWebRequest)request).EnableSsl = ssl;
                        request.Method = System.Net.WebRequestMethods.Ftp.MakeDirectory;
                        request.Credentials = new System.Net.NetworkCredential(confExport.FtpUser, decryptedPass);

                        try
                        {
                            // MakeDirectory errors are ignored because the folder may already
                            // exist. Real connection problems surface again on the upload.
                            response = (System.Net.FtpWebResponse)request.GetResponse();
                            response.Close();
                        }
                        catch (Exception)
                        {
                            // Si ya existe, me va a tirar error
                        }
                    }

                    // leemos el archivo del directorio exportXmlFilesDir
                    byte[] fileContents = File.ReadAllBytes(filePath);

                    // The upload URI is the folder URI, plus '/', plus the stored file name.
                    serverUri = new Uri(serverUri?.ToString() + "/" + expXml.NombreArchivo);

                    request = System.Net.WebRequest.Create(serverUri);
                    ((System.Net.FtpWebRequest)request).EnableSsl = ssl;
                    request.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
                    request.Credentials = new System.Net.NetworkCredential(confExport.FtpUser, decryptedPass);
                    // The whole file is sent from memory in one write, with the content length set
                    // beforehand.
                    request.ContentLength = fileContents.Length;
                    using (System.IO.Stream stream = request.GetRequestStream())
                    {
                        stream.Write(fileContents, 0, fileContents.Length);
                        stream.Close();
                    }

                    // GetResponse completes the upload and throws when the server answers with an
                    // FTP error status.
                    response = (System.Net.FtpWebResponse)request.GetResponse();
                    response.Close();

                }

                // After either branch succeeds, a notification is recorded for the company. Its
                // body uses Informacion where the text mentions the company.
                NotificacionMail noti = new NotificacionMail(String.Format("Se hizo exportación de XML's por FTP del día {0} al {1}", expXml.FechaFrom, expXml.FechaTo),
                    String.Format("Se hizo la exportación de XML's del día {0} al {1} para la empresa {2}", expXml.FechaFrom, expXml.FechaTo, expXml.Informacion));
                noti.IdEmpresa = expXml.IdEmpresa;
                noti.Insert(true, null);

                // On success Estado is set to Completada. GenerarExportacionXml relies on this
                // change to choose the final state.
                expXml.Estado = EstadoExportacionXml.Completada;
                return null;
            }
            catch (Exception ex)
            {
                TrxService.Logger.Error(string.Format("{0}: Error al venviar exportacion por FTP con nombre {1}.", TrxService.Name, expXml.NombreArchivo), ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// A CFE without XML adds nothing, not even its certificate. The entry path is
        /// folder/TipoCfe/Serie_Numero.xml, with the series trimmed, so series 'A ' number 42 gives
        /// .../A_42.xml.
        /// </summary>
        internal static void AddCfeEmitidoToZip(ZipFile zip, CfeEmitido cfe, ref string certEmisor, ref string certSerial, bool isAnulado = false)
        {
            if (!string.IsNullOrEmpty(cfe.Xml))
            {
                string cfeXml = GetXmlConQR(cfe.Xml, cfe.Adenda);
                ZipEntry e = zip.AddEntry(string.Format(@"{0}/{1}/{2}_{3}.xml", isAnulado ? CFE_ANULADOS_XML_DIR : CFE_EMITIDOS_XML_DIR, cfe.TipoCfe, cfe.Serie.Trim(), cfe.Numero), cfeXml, new System.Text.UTF8Encoding(false));

                AddSignatureCertificate(zip, cfe, ref certEmisor, ref certSerial);
            }
        }

        /// <summary>
        /// Inserts a stylesheet processing instruction after the XML declaration, or at the start
        /// when there is none. It then appends the escaped adenda and a closing eTicket tag, so the
        /// result is well formed only when the stored XML ends with the eTicket element still open.
        /// </summary>
        private static string GetXmlConQR(string xml, string adenda)
        {
            string xmlmodificado = "";

            if (xml.StartsWith(@"<?xml"))
            {
                // Splits at the first '>', which ends the declaration because the text starts with
                // '<?xml'.
                xmlmodificado = xml.Substring(0, xml.IndexOf(">") + 1);
                // The href is relative, so a viewer resolves it one folder above the entry's own
                // folder.
                xmlmodificado += @"<?xml-stylesheet type=""text/xsl"" href=""../TFE3.xsl""?>";
                xmlmodificado += xml.Substring(xml.IndexOf(">") + 1);
            }
            else
            {
                xmlmodificado += @"<?xml-stylesheet type=""text/xsl"" href=""../TFE3.xsl""?>";
                xmlmodificado += xml;
            }

            // inserto la adenda
            xmlmodificado = xmlmodificado + "<Adenda>" + Common.Xml.XmlUtils.XmlEscape(adenda) + "</Adenda>";

            // cierre del ETicket
            xmlmodificado += "</eTicket>";

            return xmlmodificado;
        }

        /// <summary>
        /// Adds the issuer's signing certificate to the zip at most once per entry name.
        /// </summary>
        internal static void AddSignatureCertificate(ZipFile zip, CfeEmitido cfe, ref string certEmisor, ref string certSerial)
        {
            if (string.IsNullOrEmpty(cfe.EmisorCertificadoFirma) || string.IsNullOrEmpty(cfe.SerialCertificadoFirma))
                return;

            // The same certificate as the previous CFE is skipped without a lookup. The ref values
            // are updated before the lookup, so a certificate with no data is not looked up again
            // for the next CFE either.
            if (cfe.EmisorCertificadoFirma == certEmisor && cfe.SerialCertificadoFirma == certSerial)
                return;

            certEmisor = cfe.EmisorCertificadoFirma;
            certSerial = cfe.SerialCertificadoFirma;

            // obtengo el certificado del emisor
            var cert = CertificadoFirma.Get(certEmisor, certSerial);

            // The certificate is stored as Base64. It is written as raw bytes, in a file named
            // after its issuer-serial text.
            if (cert.Certificado != null)
            {
                byte[] rawData = Convert.FromBase64String(cert.Certificado);
                string serial = GetIssuerSerialKeyInfo(new System.Security.Cryptography.X509Certificates.X509Certificate2(rawData));

                // Duplicates are detected by entry-name substring. This also covers certificates
                // added by earlier pages or by the voided pass, where the cache was reset.
                if (!CertificateExistAlreadyInFile(string.Format(@"{0}/{1}.cer", CFE_EMITIDOS_XML_DIR, serial), zip))
                {
                    ZipEntry ee = zip.AddEntry(string.Format(@"{0}/{1}.cer", CFE_EMITIDOS_XML_DIR, serial), rawData);
                }
            }
        }

        /// <summary>
        /// Método que devuelve en string el IssuerName y el SerialNumber del certificado
        /// </summary>
        /// <param name="cert">Certificado </param>
        internal static string GetIssuerSerialKeyInfo(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            // Serializes the issuer name and serial number as an X509Data element and returns the
            // text of its X509IssuerSerial child. That text joins the issuer name and serial with
            // no separator and becomes the .cer file name.
            System.Security.Cryptography.Xml.KeyInfoX509Data keyInfoData_ = new System.Security.Cryptography.Xml.KeyInfoX509Data();
            keyInfoData_.AddIssuerSerial(cert.IssuerName.Name, cert.SerialNumber);
            System.Xml.XmlElement kidXml = keyInfoData_.GetXml();

            System.Xml.XmlNodeList nodesIssuer = kidXml.GetElementsByTagName("X509IssuerSerial", cert_xmlns);
            if (nodesIssuer.Count == 0)
                return null;

            return nodesIssuer[0].InnerText;
        }

        /// <summary>
        /// Writes one semicolon-separated row for an issued CFE to writerCSV, ending in a separator
        /// and with no line break. It also writes a tipo;serie;numero;url line to writerCSVLogsWS.
        /// </summary>
        internal static void WriteCfeLine(System.IO.StreamWriter writerCSV, System.IO.StreamWriter writerCSVLogsWS, CfeEmitido cfe)
        {
            // tipo
            writerCSV.Write(cfe.TipoCfe);
            writerCSV.Write(";");
            // fecha alta
            DateTime dt;
            dt = cfe.FechaAlta;
            // The registration date is written as 14 digits, yyyyMMddHHmmss, built from the date
            // parts, for example 20230105093007.
            writerCSV.Write(string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second));
            writerCSV.Write(";");
            // serie
            writerCSV.Write(cfe.Serie.Trim());
            writerCSV.Write(";");
            // numero
            writerCSV.Write(cfe.Numero);
            writerCSV.Write(";");
            // anulado
            writerCSV.Write(cfe.Anulado ? "S" : "N");
            writerCSV.Write(";");

            // documento receptor que viene en el xml, si existe y si el cfe puede tener receptor

            Common.Xml.Types.CFE cfe_;

            if (!string.IsNullOrEmpty(cfe.Xml))
            {
                // The stored XML is deserialized into the CFE type only so the receiver can be
                // read from it.
                var formatter_ = new System.Xml.Serialization.XmlSerializer(typeof(Common.Xml.Types.CFE));
                using (System.IO.TextReader reader_ = new System.IO.StringReader(cfe.Xml))
                {
                    cfe_ = (Common.Xml.Types.CFE)formatter_.Deserialize(reader_);
                }
            }
            else
            {
                cfe_ = null;
            }

            string doc = "";
            string name = "";
            if (cfe_ != null)
            {
                // The receiver sits in a different type for each CFE family, and a type not listed
                // leaves the document and name empty. The cast assumes Item matches TipoCfe and
                // throws if it does not.
                switch (cfe.TipoCfe)
                {
                    case CfeTypes.ETicket:
                    case CfeTypes.NotaCreditoETicket:
                    case CfeTypes.NotaDebitoETicket:
                    case CfeTypes.ETicketCtaAjena:
                    case CfeTypes.NotaCreditoETicketCtaAjena:
                    case CfeTypes.NotaDebitoETicketCtaAjena:
                        var etck_ = ((Common.Xml.Types.CFEDefTypeETck)cfe_.Item).Encabezado.Receptor;
                        if (etck_ != null)
                        {
                            // These families keep the receiver document in Item, whereas the
                            // EFactura families read DocRecep.
                            doc = etck_.Item ?? "";
                            name = etck_.RznSocRecep ?? "";
                        }
                        break;

                    case CfeTypes.EFactura:
                    case CfeTypes.NotaCreditoEFactura:
                    case CfeTypes.NotaDebitoEFactura:
                    case CfeTypes.EFacturaCtaAjena:
                    case CfeTypes.NotaCreditoEFacturaCtaAjena:
                    case CfeTypes.NotaDebitoEFacturaCtaAjena:
                        var efact_ = ((Common.Xml.Types.CFEDefTypeEFact)cfe_.Item).Encabezado.Receptor;
                        if (efact_ != null)
                        {
                            doc = efact_.DocRecep ?? "";
                            name = efact_.RznSocRecep ?? "";
                        }
                        break;

                    case CfeTypes.ERemito:
                        var erem_ = ((Common.Xml.Types.CFEDefTypeERem)cfe_.Item).Encabezado.Receptor;
                        if (erem_ != null)
                        {
                            doc = erem_.Item ?? "";
                            name = erem_.RznSocRecep ?? "";
                        }
                        break;

                    case CfeTypes.EResguardo:
                        var eresg_ = ((Common.Xml.Types.CFEDefTypeEResg)cfe_.Item).Encabezado.Receptor;
                        if (eresg_ != null)
                        {
                            doc = eresg_.Item ?? "";
                            name = eresg_.RznSocRecep ?? "";
                        }
                        break;

                    case CfeTypes.EFacturaExp:
                    case CfeTypes.NotaCreditoEFacturaExp:
                    case CfeTypes.NotaDebitoEFacturaExp:
                        var efacte_ = ((Common.Xml.Types.CFEDefTypeEFact_Exp)cfe_.Item).Encabezado.Receptor;
                        if (efacte_ != null)
                        {
                            doc = efacte_.Item ?? "";
                            name = efacte_.RznSocRecep ?? "";
                        }
                        break;

                    case CfeTypes.ERemitoExp:
                        var eremte_ = ((Common.Xml.Types.CFEDefTypeERem_Exp)cfe_.Item).Encabezado.Receptor;
                        if (eremte_ != null)
                        {
                            doc = eremte_.Item ?? "";
                            name = eremte_.RznSocRecep ?? "";
                        }
                        break;
                }
            }
            writerCSV.Write(doc);
            writerCSV.Write(";");
            writerCSV.Write(name);
            writerCSV.Write(";");
            //montoEnUi
            writerCSV.Write(cfe.MontoEnUi?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //MontoNoGravado
            writerCSV.Write(cfe.MontoNoGravado?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            // MontoNetoIvaTasaMinima
            writerCSV.Write(cfe.MontoNetoIvaTasaMinima?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //MontoNetoIvaTasaBasica
            writerCSV.Write(cfe.MontoNetoIvaTasaBasica?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //TotalIvaTasaBasica
            writerCSV.Write(cfe.TotalIvaTasaBasica?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //TotalIvaTasaMinima
            writerCSV.Write(cfe.TotalIvaTasaMinima?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //MontoTotal
            writerCSV.Write(cfe.MontoTotal?.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.'));
            writerCSV.Write(";");
            //CodigoCasaDgi
            writerCSV.Write(cfe.CodigoCasaDgi?.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writerCSV.Write(";");

            // The second writer gets a full line per CFE, with the trimmed series and the
            // publication URL.
            writerCSVLogsWS.WriteLine("{0};{1};{2};{3}", cfe.TipoCfe, cfe.Serie.Trim(), cfe.Numero, cfe.UrlPublicacion);
        }

        /// <summary>
        /// Returns true only when the CFE had XML and was added. The entry path is
        /// rec/TipoCfe/Serie_Numero_RucEmisor.xml.
        /// </summary>
        internal static bool AddCfeRecibidoToZip(ZipFile zip, CfeRecibido cfe)
        {
            string cfeNombreXml = string.Format(@"{0}/{1}/{2}_{3}_{4}.xml", CFE_RECIBIDOS_XML_DIR, cfe.TipoCfe, cfe.Serie.Trim(), cfe.Numero, cfe.RucEmisor);
            if (!string.IsNullOrEmpty(cfe.Xml))
            {
                string cfeXmlResult = GetXmlConQR(cfe.Xml, cfe.Adenda);
                // escribo el xml del cfe

                int i = 2;
                // Base name without '.xml', used to build suffixed names.
                string cfeNombreBase = cfeNombreXml.Substring(0, cfeNombreXml.Length - ".xml".Length);
                // If the name is already in the zip, a suffix is added: the second copy becomes
                // ..._tenant_2.xml and the third ..._tenant_3.xml.
                while (CertificateExistAlreadyInFile(cfeNombreXml, zip))
                {
                    cfeNombreXml = cfeNombreBase + "_tenant_" + i.ToString() + ".xml";
                    i++;
                }

                ZipEntry e = zip.AddEntry(cfeNombreXml, cfeXmlResult, new System.Text.UTF8Encoding(false));

                // exporto el certificado de firma del sobre
                var sobre = SobreRecibido.Get(cfe.IdSobreRecibido, true, false);
                // The envelope's signing certificate is exported only when the envelope has XML.
                if (!string.IsNullOrEmpty(sobre?.Xml))
                    AddSobreSignatureCertificate(zip, sobre.Xml);

                return true;
            }
            else return false;
        }

        internal static void AddSobreSignatureCertificate(ZipFile zip, string xml)
        {
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            // A null XmlResolver stops external resources from being fetched while loading.
            // PreserveWhitespace keeps the text exactly as it was signed.
            xmldoc.XmlResolver = null;
            xmldoc.PreserveWhitespace = true;
            xmldoc.LoadXml(xml);
            // Reads the certificate from the signature of the envelope element in the DGI
            // namespace, then names its file by issuer-serial text.
            var cert = Common.Xml.XmlUtils.GetX509Certificate2FromSignature(xmldoc, "DGI-CFE:DgiEnvioSobre", Common.Xml.XmlUtils.DgiNamespace);
            string certSerial = GetIssuerSerialKeyInfo(cert);

            // The envelope certificate is written once per zip, under the received folder.
            if (!CertificateExistAlreadyInFile(string.Format(@"{0}/{1}.cer", CFE_RECIBIDOS_XML_DIR, certSerial), zip))
            {
                ZipEntry eee = zip.AddEntry(string.Format(@"{0}/{1}.cer", CFE_RECIBIDOS_XML_DIR, certSerial), cert.RawData);
            }
        }

        /// <summary>
        /// Returns true when any entry name contains the given path as a substring. It is used both
        /// for certificates and for received-CFE XML names, and each call scans every entry.
        /// </summary>
        private static bool CertificateExistAlreadyInFile(string cfeCert, ZipFile zip)
        {
            using (IEnumerator<ZipEntry> iter = zip.Entries.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    ZipEntry current = iter.Current;
                    if (current.FileName.Contains(cfeCert))
                        return true;
                }
            }
            return false;
        }
    }
}
