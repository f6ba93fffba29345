/*
 * Runs a scheduled pass that, only inside two daily time windows, makes sure a daily report record
 * exists for each eligible company on each of the last few days, then takes pending reports one by
 * one and generates them. Work skips a report when its state falls outside the morning window,
 * when its company is disabled or not opted in, or when CFEs for that day still await sending;
 * otherwise it calls GenerateReport and retries the same report a limited number of times.
 * GenerateReport sets the report's state and send sequence, builds the daily summary through the
 * DAL, serializes and signs the XML with the company certificate, and stores the signed version.
 * The DAL services are created lazily once and shared by every call, and both loops stop early
 * when TrxService reports Stopping.
 */
using System;
using BelreVex;
using BelreVex.Cfe.Dal;
using System.Xml.XPath;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Xml;
using System.Linq;
using System.Globalization;
using System.Xml.Schema;
using Reports;

namespace BelreVex.Cfe.Core
{
    public class ReportGeneratorTask : ITask
    {
        /// <summary>
        /// Volatile so that a thread reading the field outside the lock sees the reference only
        /// after it has been fully assigned.
        /// </summary>
        private volatile IDalServices _dalServices;

        private readonly object _mutex = new object();

        /// <summary>
        /// The outer null check avoids taking the lock once the services exist; the inner check
        /// stops two threads that both passed the outer check from creating them twice.
        /// </summary>
        private IDalServices DalServices()
        {
            if (_dalServices == null)
            {
                lock (_mutex)
                {
                    if (_dalServices == null)
                    {
                        _dalServices = DalFactoryProvider.GetInstance().GetDalServices();
                    }
                }
            }

            return _dalServices;
        }

        /// <summary>
        /// Times are encoded as hour * 100 + minute, so 400 is 04:00 and 1330 is 13:30; Work
        /// compares against these bounds inclusively.
        /// </summary>
        public int HourFrom { get; set; }

        public int HourTo { get; set; }

        public int PastDayReportHourFrom { get; set; }

        public int PastDayReportHourTo { get; set; }

        /// <summary>
        /// Number of whole days before today that get report records; with 5, the days from today-5
        /// through today-1 are covered.
        /// </summary>
        public int PastDaysToRevise { get; set; }

        /// <summary>
        /// Failed GenerateReport attempts allowed on one report before it is logged and left; with
        /// 2, a report is tried up to three times.
        /// </summary>
        public int Retries { get; set; }

        public ReportGeneratorTask()
        {
            HourFrom = 400;
            HourTo = 700;
            PastDayReportHourFrom = 1330;
            PastDayReportHourTo = 1800;
            PastDaysToRevise = 5;
            Retries = 2;

            InitializationUtils.InitializeDalAndBrl();
        }

        public void Work()
        {
            // Taken before the try so the finally block can log the elapsed time even when an
            // exception escapes.
            var start = DateTime.Now;

            TrxService.Logger.Info($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: Inicio");

            try
            {
                var now = DateTime.Now;
                // For example 13:45 gives 1345, directly comparable with the window properties.
                int hourMinute = now.Hour * 100 + now.Minute;

                // Outside both windows nothing runs except the timing log in the finally block.
                if ((hourMinute >= HourFrom && hourMinute <= HourTo) || (hourMinute >= PastDayReportHourFrom && hourMinute <= PastDayReportHourTo))
                {
                    var today = new DateTime(now.Year, now.Month, now.Day);
                    var fromDay = today.AddDays(-1 * PastDaysToRevise);

                    var empresas = Empresa.GetAll();
                    // Returning here still runs the finally block and its timing log.
                    if (empresas == null || empresas.Count == 0) return;

                    while (fromDay < today)
                    {
                        foreach (var empresa in empresas)
                        {
                            // A null Deshabilitada counts as enabled; a record is set up only once
                            // the company is in production on that day and has daily reporting
                            // turned on.
                            if (!(empresa.Deshabilitada != null && empresa.Deshabilitada.Value) && fromDay >= empresa.FechaSalidaProduccion && empresa.EnvioReporteDiario)
                                Reporte.SetupIfNotExists(empresa.Id, fromDay, "ReportGeneratorTask");

                            // This break only leaves the company loop; the check after the day is
                            // advanced then leaves the day loop.
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) { break; }
                        }

                        fromDay = fromDay.AddDays(1);

                        if (Equals(TrxService.State, TrxServiceState.Stopping)) { break; }
                    }

                    // Passed to GenerateReport, where it decides whether the company's
                    // verified-until parameter may be moved back.
                    var generateReportInProd = !ParametrosManager.GetInstance().EsInstalacionDeTesting() && !ParametrosManager.GetInstance().EsInstalacionDeHomologacion();

                    var yesterday = today.AddDays(-1);

                    // Each later fetch passes the current report's id, and the loop ends when a
                    // fetch yields null.
                    Reporte reporte = Reporte.GetReporteAGenerar();

                    // Counts failed attempts on the current report and is reset to 0 when the loop
                    // moves on after a success or the last retry.
                    int repCount = 0;

                    while (reporte != null)
                    {
                        try
                        {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) { break; }

                            // Reports older than yesterday that are in MarcadoEnGestionPorDgi or EnvioEnProgreso are
                            // regenerated only inside the morning window; in the afternoon window
                            // they are passed over.
                            if (reporte.FechaReporte < yesterday && (reporte.Estado == EstadoReporte.MarcadoEnGestionPorDgi || reporte.Estado == EstadoReporte.EnvioEnProgreso) && (hourMinute < HourFrom || hourMinute > HourTo))
                            {
                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                                continue;
                            }

                            var empresa = Empresa.Get(reporte.IdEmpresa);

                            if (empresa.Deshabilitada != null && empresa.Deshabilitada.Value)
                            {
                                TrxService.Logger.Info($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: GenerarReporte empresa deshabilitada Id: {reporte.Id}, Empresa: {empresa.NombreFantasia ?? empresa.RazonSocial}");
                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                                continue;
                            }

                            if (!empresa.EnvioReporteDiario)
                            {
                                TrxService.Logger.Info($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: GenerarReporte empresa con parametro de envioReporteDiario en false. Id: {reporte.Id}, Empresa: {empresa.NombreFantasia ?? empresa.RazonSocial}");
                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                                continue;
                            }

                            // While any CFE of that company and day still has to be sent to DGI,
                            // generation is deferred and the report is left for a later pass.
                            int cfesPendientesDeRIer = CfeEmitido.GetPorSerEnviadosADgiParaReporte(reporte.IdEmpresa, reporte.FechaReporte);

                            if (cfesPendientesDeRIer > 0)
                            {
                                TrxService.Logger.Info($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: GenerarReporte hay mensajes a generar, su cantidad {cfesPendientesDeRIer}, para reporte Id: {reporte.Id}");
                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                                continue;
                            }

                            // GenerateReport always runs first; the report is finished on success,
                            // or on failure when repCount already equals Retries, so attempts
                            // happen with repCount 0, 1 and 2 when Retries is 2.
                            if (GenerateReport(reporte, DalServices(), generateReportInProd, false) || repCount == Retries)
                            {
                                var textoBitacora = "NO se generó versión de reporte";

                                BitacoraReporteDiario reporteDiarioBitacora = new BitacoraReporteDiario
                                {
                                    IdReporte = reporte.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = "System",
                                    Comentario = textoBitacora
                                };
                                reporteDiarioBitacora.Insert();

                                repCount = 0;

                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                                continue;
                            }
                            else
                            {
                                repCount++;

                                // Reloads the report so the retry starts from stored values rather
                                // than the sequence and state GenerateReport changed in memory.
                                reporte = Reporte.Get(reporte.Id, false);
                                TrxService.Logger.Info($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: Error al generar un reporte para reintentar {reporte.Id}");
                                continue;
                            }

                        }
                        catch (ApplicationException ex)
                        {
                            // Application errors record their message in the report's log before
                            // moving to the next report.
                            var textoBitacora = "No se pudo generar. " + ex.Message;

                            var reporteDiarioBitacora = new BitacoraReporteDiario
                            {
                                IdReporte = reporte.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = "System",
                                Comentario = textoBitacora
                            };
                            reporteDiarioBitacora.Insert();

                            var e = Empresa.Get(reporte.IdEmpresa);
                            TrxService.Logger.Error($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: Error al generar reporte con Id {reporte.Id} de Empresa {e.RazonSocial}", ex);
                            reporte = Reporte.GetReporteAGenerar(reporte.Id);
                        }
                        catch (Exception ex)
                        {
                            // When reporte is null the failure is logged and reporte stays null,
                            // which ends the loop.
                            if (reporte == null)
                                TrxService.Logger.Error($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: Error al obtener reporte a generar", ex);
                            else
                            {
                                var e = Empresa.Get(reporte.IdEmpresa);
                                TrxService.Logger.Error($"Servicio {TrxService.Name}. {nameof(ReportGeneratorTask)}: Error al generar reporte con Id {reporte.Id} de Empresa {e.RazonSocial}", ex);
                                reporte = Reporte.GetReporteAGenerar(reporte.Id);
                            }
                        }
                    }

                }
            }
            finally
            {
                var end = DateTime.Now;

                var elapsed = end.Subtract(start);
                // TimeSpan parts are zero-padded and milliseconds divided by 10 give centiseconds,
                // so 1234 ms prints as 00:00:01.23; whole days are not shown.
                var elapsedStr = $"{elapsed.Hours.ToString().PadLeft(2, '0')}:{elapsed.Minutes.ToString().PadLeft(2, '0')}:{elapsed.Seconds.ToString().PadLeft(2, '0')}.{(elapsed.Milliseconds / 10).ToString().PadLeft(2, '0')}";

                TrxService.Logger.Info($"Servicio {TrxService.Name}:" + " Inicio: " + start.ToString("u") + " Fin: " + end.ToString("u") + " Tiempo insumido (hh:mm:ss.cs): " + elapsedStr);
            }
        }

        /// <summary>
        /// Supplies the logger, the service name and the running state; it must be set before Work
        /// is called.
        /// </summary>
        public ITrxService TrxService { get; set; }

        /// <summary>
        /// Returns false when the send sequence is already 99 or the first unsigned version cannot
        /// be stored, and otherwise the result of storing the signed version; exceptions propagate
        /// to the caller.
        /// </summary>
        internal static bool GenerateReport(Reporte reporte, IDalServices dalServices, bool isProduction, bool keepPendingState = false)
        {
            // A report that DGI is handling, rejected or in error is re-sent with the next
            // sequence, so 3 becomes 4; at 99 nothing is changed and the method returns false.
            var incrementSequence = reporte.Estado == EstadoReporte.MarcadoEnGestionPorDgi || reporte.Estado == EstadoReporte.Rechazado || reporte.Estado == EstadoReporte.Error;
            if (incrementSequence)
            {
                if (reporte.SecuenciaEnvio == 99) return false;
                reporte.SecuenciaEnvio = reporte.SecuenciaEnvio + 1;
            }

            if (reporte.Estado == EstadoReporte.MarcadoEnGestionPorDgi || reporte.Estado == EstadoReporte.EnvioEnProgreso || reporte.Estado == EstadoReporte.Rechazado || reporte.Estado == EstadoReporte.Error)
            {
                // Clearing the last version id makes the version step below insert a new version
                // instead of reusing the previous one.
                reporte.UltimoIdVersionReporte = null;
            }

            reporte.DebeRegenerarse = false;
            var keptPending = false;
            var parametros = ParametrosManager.GetInstance();

            // In homologation a day with no signed, non-annulled CFE stays EnEsperaDeEnvio; otherwise it
            // goes to MarcadoEnGestionPorDgi unless the caller asks to keep it pending.
            if (parametros.EsInstalacionDeHomologacion())
            {
                // Matches non-annulled CFEs of this company signed on the report day; one row is
                // requested because only whether any exist matters.
                var filter = new CfeEmitidoFilterBySignDate
                {
                    Anulado = false,
                    FechaFirmaFrom = reporte.FechaReporte,
                    FechaFirmaTo = reporte.FechaReporte
                };
                ((CfeEmitidoFilter)filter).IdEmpresa = reporte.IdEmpresa;

                int total;
                var cfes = CfeEmitido.GetWithFilterBySignDateFirst(filter, 1, out total);
                if (cfes == null || cfes.Count == 0)
                {
                    reporte.Estado = EstadoReporte.EnEsperaDeEnvio;
                }
                else
                {
                    reporte.Estado = EstadoReporte.MarcadoEnGestionPorDgi;
                    if (keepPendingState)
                    {
                        reporte.Estado = EstadoReporte.EnEsperaDeEnvio;
                        keptPending = true;
                    }
                }
            }
            else
            {
                // Outside homologation the state is always EnEsperaDeEnvio.
                reporte.Estado = EstadoReporte.EnEsperaDeEnvio;
            }

            var empresa = Empresa.Get(reporte.IdEmpresa);

            var reporteDef = new ReporteDefType
            {
                Caratula = new ReporteDefTypeCaratula
                {
                    RUCEmisor = empresa.Rut,
                    FechaResumen = reporte.FechaReporte,
                    SecEnvio = reporte.SecuenciaEnvio.ToString(CultureInfo.InvariantCulture)
                }
            };

            string resumen;
            // The summary is built and committed in its own transaction before signing; the
            // returned text is stored with every version written later.
            using (var transaction = dalServices.GetTransactionDescriptor(true))
            {
                resumen = dalServices.ConstruirReporteResumenDiario(transaction, empresa, parametros.GetParametros(), reporte, reporteDef);
                transaction.Transaction.Commit();
            }

            var signTime = DateTime.Now;
            // Rebuilds the current time without milliseconds, keeping its Kind, for the signing
            // timestamp.
            reporteDef.Caratula.TmstFirmaEnv = new DateTime(signTime.Year, signTime.Month, signTime.Day, signTime.Hour, signTime.Minute, signTime.Second, signTime.Kind);

            var serializer = new XmlSerializer(typeof(ReporteDefType));
            // UTF8Encoding(false) writes no byte-order mark, so the bytes decode to a string that
            // LoadXml accepts without a leading BOM.
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            var xmlDocument = new XmlDocument();

            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, reporteDef);
                    xmlDocument.LoadXml(settings.Encoding.GetString(stream.ToArray()));
                }
            }

            var certificateManager = CertificateManager.GetInstance();
            // The holder is released in the finally block below, whether signing and storing
            // succeed or throw.
            var certificateHolder = certificateManager.GetValidCertificateHolder(empresa);

            bool result;
            try
            {
                using (var transaction = dalServices.GetTransactionDescriptor(true))
                {
                    // Without a version, an unsigned first version with empty XML is inserted to
                    // obtain an id, and the report is reloaded to read UltimoIdVersionReporte.
                    if (!reporte.UltimoIdVersionReporte.HasValue)
                    {
                        result = dalServices.InsertOrUpdateReportVersionXml(transaction, reporte, DateTime.Now, string.Empty, resumen);
                        // Returns without committing this transaction; the finally block still
                        // releases the certificate.
                        if (!result) return false;
                        reporte = dalServices.GetReporte(transaction, reporte.Id, false);
                    }

                    if (reporte.UltimoIdVersionReporte.HasValue)
                    {
                        // The version id becomes IDEmisor, so the document is serialized again and
                        // replaces the earlier XmlDocument before it is signed.
                        reporteDef.Caratula.IDEmisor = reporte.UltimoIdVersionReporte.Value.ToString();

                        using (var idStream = new MemoryStream())
                        {
                            using (var idWriter = XmlWriter.Create(idStream, settings))
                            {
                                serializer.Serialize(idWriter, reporteDef);
                            }

                            xmlDocument.LoadXml(settings.Encoding.GetString(idStream.ToArray()));
                        }
                    }

                    // Signing follows the last reserialization so the signature covers IDEmisor
                    // and TmstFirmaEnv.
                    certificateHolder.SignDocument(xmlDocument, true, null);

                    string signedXml;
                    using (var signedStream = new MemoryStream())
                    {
                        using (var writer = XmlWriter.Create(signedStream, settings))
                        {
                            xmlDocument.Save(writer);
                        }

                        // Saved with the same BOM-less settings, then decoded as UTF-8 for
                        // storage.
                        signedXml = Encoding.UTF8.GetString(signedStream.ToArray());
                    }

                    result = dalServices.InsertOrUpdateReportVersionXml(transaction, reporte, DateTime.Now, signedXml, resumen);

                    // The MarcadoEnGestionPorDgi state is persisted in the same transaction as the signed
                    // version, unless it was kept pending above.
                    if (parametros.EsInstalacionDeHomologacion() && !keptPending)
                    {
                        // Reloads the report inside the transaction before the state is set.
                        reporte = dalServices.GetReporte(transaction, reporte.Id, false);
                        dalServices.SetEstadoReporte(transaction, reporte, EstadoReporte.MarcadoEnGestionPorDgi);
                    }

                    if (isProduction)
                    {
                        // The parameter is read as an 8-digit year-month-day value; if it is on or
                        // after the report date it is moved back to the day before that date, and
                        // values of another length or with non-numeric parts are left unchanged.
                        var verificadoHasta = dalServices.GetParametroNvDeEmpresa(transaction, empresa.Id, Reporte.ReportesVerificadoHasta);
                        if (!string.IsNullOrEmpty(verificadoHasta?.Valor) && verificadoHasta.Valor.Length == 8)
                        {
                            int year, month = 0, day = 0;
                            if (int.TryParse(verificadoHasta.Valor.Substring(0, 4), out year) &&
                                int.TryParse(verificadoHasta.Valor.Substring(4, 2), out month) &&
                                int.TryParse(verificadoHasta.Valor.Substring(6, 2), out day))
                            {
                                var verificadoHastaFecha = new DateTime(year, month, day);
                                if (verificadoHastaFecha >= reporte.FechaReporte)
                                {
                                    verificadoHastaFecha = reporte.FechaReporte.AddDays(-1);
                                    verificadoHasta.Valor = string.Format("{0:D4}{1:D2}{2:D2}", verificadoHastaFecha.Year, verificadoHastaFecha.Month, verificadoHastaFecha.Day);
                                    verificadoHasta.Update();
                                }
                            }
                        }
                    }

                    // One commit covers the signed version, the state change and the parameter
                    // update.
                    transaction.Transaction.Commit();
                }
            }
            finally
            {
                certificateManager.ReleaseCertificateHolder(certificateHolder);
            }

            return result;
        }
    }
}
