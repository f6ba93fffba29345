/*
 * Runs as a Quartz job that, for each pending scheduled debt-export entry, emails Excel reports of
 * debtors and of emitted CFE documents still pending collection, then stores when the entry should
 * run next. Execute loads the pending entries and calls createEmail only for entries with a
 * weekday or month-day rule. createEmail calls ExportarDeudaAExcel once per enabled date basis,
 * reads each temporary file into an attachment, and queues one notification. GetProximaEjecucion
 * uses CalculateOffset to combine the monthly and weekly rules into one next date. Any exception
 * is logged and ends the whole run.
 */
using System;
using Quartz;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Core.Services;
using System.IO;
using System.Collections.Generic;
using System.Data;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Quartz will not start a second instance of this job definition while one is still running.
    /// </summary>
    [DisallowConcurrentExecution]
    public class TrabajoDeExportacionDeDeuda : EsqueletoDeTrabajoPlanificable
    {
        public TrabajoDeExportacionDeDeuda()
        {
        }

        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                DateTime startTime = DateTime.Now;

                Logger.Info("Iniciando el proceso para exportar en Excel la lista de todos los deudores de las empresas.");

                ControladorDeEjecucionTrabajoPlanificable threadController = new ControladorDeEjecucionTrabajoPlanificable(context, this);

                // A null result skips the loop, and only the duration is logged.
                List<GestionDeDeudaExportacionPlanificada> entityArea = DalServices.GetAllPendientesGestionDeDeudaExportacionPlanificada(DalServices.GetTransactionDescriptor());
                if (entityArea != null)
                {
                    foreach (var e in entityArea)
                    {
                        Empresa empresa = Empresa.Get(e.IdEmpresa);

                        Logger.Info("Empresa: " + empresa.RazonSocial + ". Consultando la querida...");
                        // Entries with neither rule send no email, but they are still saved, and
                        // GetProximaEjecucion gives them a null next date.
                        if (e.DiaSemana != null || e.DiaMes != null)
                        {
                            createEmail(e, empresa);
                        }

                        // The next date is saved only after the email succeeds. If createEmail
                        // throws, the catch below ends the run before this entry is saved.
                        e.ProximaEjecucion = GetProximaEjecucion(e);
                        GestionDeDeudaExportacionPlanificada.SaveGestionDeDeudaExportacionPlanificada(e);


                        // The stop check runs after each entry is saved, so a stop request never
                        // leaves an entry half-processed.
                        if (!threadController.ContinuarProcesoActualizacion())
                        {
                            break;
                        }
                    }
                }
                DateTime endTime = DateTime.Now;

                TimeSpan duration = endTime.Subtract(startTime);
                // Example: 1 h 2 min 3 s 456 ms formats as "1:02:03.45". Whole days are not shown.
                string durationStr = string.Format("{0}:{1:00}:{2:00}.{3:00}", duration.Hours, duration.Minutes, duration.Seconds, duration.Milliseconds / 10);

                Logger.Info("Proceso de extraccion de deuda iniciado a las: " + startTime.ToString("dd/MM/yyyy HH:mm:ss") + " y finalizado a las: " + endTime.ToString("dd/MM/yyyy HH:mm:ss") + ". Duración total: " + durationStr + ".");
            }
            catch (Exception ex)
            {
                Logger.Error("Problema timer GestionDeDeudaExportacionPlanificada", ex);
            }

        }

        public static DateTime? GetProximaEjecucion(GestionDeDeudaExportacionPlanificada e)
        {
            var now = DateTime.Now;
            DateTime? dia = null;
            // Example with today 15 March: PrimerDiaMes gives 1 April and UltimoDiaMes gives 31
            // March. Any other value, or null, leaves dia null.
            switch (e.DiaMes)
            {
                case DiaMes.PrimerDiaMes: dia = new DateTime(now.Year, now.Month, 1).AddMonths(1);
                    break;
                case DiaMes.UltimoDiaMes: dia = new DateTime(now.Year, now.Month, 1).AddMonths(1).AddDays(-1);
                    // When today is already the last day of the month, the date moves to the end
                    // of the following month. For example, on 31 March it becomes 30 April.
                    if (new DateTime(now.Year, now.Month, now.Day)
                        .Equals(dia))
                    {
                        dia = new DateTime(now.Year, now.Month, 1).AddMonths(2).AddDays(-1);
                    }
                    break;
            }

            // The offset is always 1 to 7 days, so the weekly date is never today.
            var nextDay = (e.DiaSemana == null? (DateTime?)null : now.AddDays(CalculateOffset(now.DayOfWeek, (DayOfWeek)e.DiaSemana)));
            if (nextDay != null)
            {
                // Drops the time of day so the weekly date matches the midnight values of the
                // monthly rule.
                nextDay = new DateTime(nextDay.Value.Year, nextDay.Value.Month, nextDay.Value.Day);
            }

            if (dia == null && nextDay != null)
            {
                return nextDay.Value;
            }
            else if ( nextDay == null && dia != null)
            {
                return dia.Value;
            }
            else if (nextDay == null && dia == null)
            {
                return null;
            }
            // Both rules are set here, and the earlier date wins. Example: if dia is 1 April and
            // nextDay is 20 March, the result is 20 March.
            return dia.Value <= nextDay.Value ? dia.Value : nextDay.Value;
        }

        public static int CalculateOffset(DayOfWeek current, DayOfWeek desired)
        {
            int start = (int)current;
            int target = (int)desired;

            // Adding 7 keeps the value non-negative before the modulo. Example: Friday (5) to
            // Monday (1) gives (7 - 5 + 1) % 7 = 3.
            int offset = (7 - start + target) % 7;

            // When the desired day is today, the result is a full week ahead rather than zero.
            return offset == 0 ? 7 : offset;
        }

        private void createEmail(GestionDeDeudaExportacionPlanificada e, Empresa empresa)
        {
            // Both debt exports run inside this one transaction descriptor.
            using (var transaction = DalServices.GetTransactionDescriptor(false))
            {
                var vencimiento = "";
                var comprobante = "";
                List<AdjuntoNotificacionMail> adjunto = new List<AdjuntoNotificacionMail>();

                if (e.PorFechaDeVencimiento)
                {
                    vencimiento = ExportarDeudaAExcel(transaction, e, true, empresa);
                    adjunto.Add(new AdjuntoNotificacionMail { Content = File.ReadAllBytes(vencimiento), Name = $"DEUDA_BASE_VENCIMIENTO_{DateTime.Now.ToString("dd/MM/yyyy")}_{empresa.Rut}.xlsx" });
                }

                if (e.PorFechaDeComprobante)
                {
                    comprobante = ExportarDeudaAExcel(transaction, e, false, empresa);
                    adjunto.Add(new AdjuntoNotificacionMail { Content = File.ReadAllBytes(comprobante), Name = $"DEUDA_BASE_COMPROBANTE_{DateTime.Now.ToString("dd/MM/yyyy")}_{empresa.Rut}.xlsx" });
                }

                // A single configured currency narrows the query. With none or several, the
                // currency filter is null and every currency is included.
                var cfeEmitidoFilters = new CfeEmitidoFilterPendientes()
                {
                    IdEmpresa = empresa.Id,
                    Moneda = e.Monedas?.Count == 1 ? e.Monedas[0] : null,
                    PendienteDeCobro = true,
                    FechaComprobanteHasta = DateTime.Now,
                    FechaComprobanteDesde = new DateTime(2011, 1, 1),
                };

                var fields = new CfeEmitidosColumnasReporte()
                {
                    CfeEmitido_TipoCfe = true,
                    CfeEmitido_Serie = true,
                    CfeEmitido_Numero = true,
                    CfeEmitido_FechaComprobante = true,
                    CfeEmitido_FechaVencimiento = true,
                    CfeEmitidoReceptor_DocRecep = true,
                    CfeEmitidoReceptor_RznSocRecep = true,
                    CfeEmitido_MontoTotalAPagar = true,
                    CfeEmitido_MontoPendiente = true,
                    CfeEmitido_TipoMoneda = true
                };

                var service = new EntityServices();
                var reporte = service.ExportarCfeEmitidoExcel(fields, cfeEmitidoFilters);

                // The report is treated as a compressed Excel result and expanded into the
                // attachment bytes.
                var buffer = (reporte as ResultadoExportacionComprimidaExcel).Descomprimir();

                adjunto.Add(new AdjuntoNotificacionMail { Content = buffer, Name = $"LISTACFEEMITIDOS_{DateTime.Now.ToString("dd/MM/yyyy")}_{empresa.Rut}.xlsx" });

                var asunto = $"Extracción automática de deuda {DateTime.Now.ToString("dd/MM/yyyy")}";
                var contenido = "Adjuntamos las reportes de Extracción automática de deuda. Saludos - UCFE";

                // The notification is inserted queued (EnCola) with zero sends, and the attachment
                // bytes are passed along to Insert.
                var notificacion = new NotificacionMail(asunto, contenido.ToString())
                {
                    IdEmpresa = e.IdEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    MailTo = e.Emails,
                    Estado = EstadoNotificacionMail.EnCola,
                    CantidadDeEnvios = 0,
                    Categoria = 34,
                    SubCategoria = string.Format("Empresa: {0} - Fecha: {1}", e.IdEmpresa, DateTime.Now.ToString("dd/MM/yyyy")),
                };
                notificacion.Insert(false, adjunto);

                // The temporary files are deleted only after Insert, because their bytes were
                // already copied into the attachments.
                if (!String.IsNullOrEmpty(vencimiento))
                    File.Delete(vencimiento);

                if (!String.IsNullOrEmpty(comprobante))
                    File.Delete(comprobante);
            }
        }

        private string ExportarDeudaAExcel(ITransactionDescriptor transaction, GestionDeDeudaExportacionPlanificada e, bool porVencimiento, Empresa empresa)
        {
            EntityServices services = new EntityServices();

            var filtro = new DeudoresFilter()
            {
                IdEmpresa = e.IdEmpresa,
                Moneda = e.Monedas?.Count == 1 ? e.Monedas[0] : null,
                PorVencimiento = porVencimiento,
            };
            // An empty debtor table for this company and date basis gets a first full calculation.
            // Otherwise, the company's clients are recalculated through the shared transaction.
            if (services.TablaDeudoresVacia(empresa.Id, porVencimiento))
            {
                services.CalculoInicialDeuda(empresa.Id, porVencimiento);
            }
            else
            {
                services.recalcularClientes(transaction, filtro, null, empresa.Rut);
            }

            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
            {
                DirectoryInfo di = Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
            }

            // A new GUID gives each export a distinct file name in the export directory. The name
            // has no extension.
            var filePath = $"{UcfeInfo.Settings.ExportExcelDirectory}/{System.Guid.NewGuid().ToString()}";
            var anchosColumnas = services.GetAnchoColumnasDeuda();

            int totalRegistros;
            var dataSet = DalServices.ExportarDeudoresExcel(transaction, filtro, out totalRegistros, null, empresa.Rut);
            var listDataSet = new List<List<DataTable>>() { new List<DataTable>() { dataSet } };
            var widths = new List<List<int>>() { anchosColumnas };

            // With several currencies, the query ran without a currency filter. Rows in unlisted
            // currencies are removed here instead.
            if (e.Monedas?.Count > 1)
            {
                var row = dataSet.Rows.Count - 1;
                // Walking from the last row down means RemoveAt never shifts a row that has not
                // been checked yet.
                while (row >= 0)
                {
                    DataRow item = dataSet.Rows[row];
                    // Find returns null when no listed currency equals the row's Moneda text.
                    if (e.Monedas.Find(i => i == item["Moneda"].ToString()) == null)
                    {
                        dataSet.Rows.RemoveAt(row);
                    }
                    row -= 1;
                }
            }
            // Writes one sheet from the single table, sized with the configured debt column
            // widths.
            ReportGenerator.GenerarExportacionExcelXL(listDataSet, filePath, widths, null, null, null, false, false, false, null, false, true, false);
            return filePath;
        }

    }
}
