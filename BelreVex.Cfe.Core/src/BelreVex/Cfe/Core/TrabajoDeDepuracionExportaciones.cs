/*
 * Deletes every file in the configured export directory whose creation time is more than one
 * minute old, as a Quartz job built on the shared planned-job base. Before each file it asks a
 * controller built from the job context whether to go on. It keeps a running count, logging it
 * every ten deletions, and ends by logging the total, the start and end times and the elapsed
 * time. Any exception ends the pass and is only logged.
 */
using System;
using System.IO;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Core
{
    using Quartz;

    /// <summary>
    /// Quartz will not start a second run of this job while one is still going, so two passes never
    /// delete from the directory at once.
    /// </summary>
    [DisallowConcurrentExecution]
    public class TrabajoDeDepuracionExportaciones : EsqueletoDeTrabajoPlanificable
    {
        public TrabajoDeDepuracionExportaciones()
        {
        }

        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                // Inicio
                DateTime fechaInicioTrabajo = DateTime.Now;
                Logger.Info("TrabajoDeDepuracionExportaciones::Execute - INICIO.");
                int eliminados = 0;
                int eliminadosTotal = 0;
                int eliminadosTotalEnMiles = 0;
                ControladorDeEjecucionTrabajoPlanificable manejadorDeSincronizacion
                    = new ControladorDeEjecucionTrabajoPlanificable(context, this);

                // Leer lista de archivos
                string rutaDirectorio = UcfeInfo.Settings.ExportExcelDirectory;
                string[] files = Directory.GetFiles(rutaDirectorio);

                if (files != null)
                {
                    foreach (var file in files)
                    {
                        // Once the controller says to stop, the loop still walks the remaining
                        // names but skips each one, so no further file is deleted.
                        if (!manejadorDeSincronizacion.ContinuarProcesoActualizacion())
                        {
                            continue;
                        }

                        // Only files older than one minute go: at 10:01:05 the cutoff is 10:00:05,
                        // so a file created at 10:00:30 is kept and one created at 10:00:00 is
                        // deleted.
                        if (File.GetCreationTime(file) < DateTime.Now.AddMinutes(-1))
                        {
                            File.Delete(file);
                            eliminados++;

                            eliminadosTotal++;
                            eliminadosTotalEnMiles++;
                            // Progress is logged after every tenth deletion, for example at totals
                            // 10 and 20, and the counter is then reset.
                            if (eliminadosTotalEnMiles >= 10)
                            {
                                Logger.Info($"TrabajoDeDepuracionExportaciones::Execute - Archivos eliminados {eliminadosTotal}");
                                eliminadosTotalEnMiles = 0;
                            }
                        }
                    }
                }

                // Fin
                DateTime fechaFinTrabajo = DateTime.Now;
                TimeSpan tiempoEjecucion = fechaFinTrabajo.Subtract(fechaInicioTrabajo);
                // Milliseconds divided by 10 gives hundredths, so 1 s 234 ms prints as
                // 00:00:01.23; whole days are not shown.
                string tiempoEjecucionTexto = $"{tiempoEjecucion.Hours:00}:{tiempoEjecucion.Minutes:00}:{tiempoEjecucion.Seconds:00}.{tiempoEjecucion.Milliseconds / 10:00}";
                Logger.Info("TrabajoDeDepuracionExportaciones::Execute - FIN TERMINADO con éxito " +
                            $"Eliminados {eliminadosTotal} archivos. " +
                            "Comienzo: " + fechaInicioTrabajo.ToString("dd/MM/yyyy HH:mm:ss") +
                            " Terminó: " + fechaFinTrabajo.ToString("dd/MM/yyyy HH:mm:ss") +
                            " Insumió: " + tiempoEjecucionTexto + ".");
            }
            catch (Exception ex)
            {
                // Fin con error
                Logger.Error("TrabajoDeDepuracionExportaciones::Execute - FIN TERMINADO con error.", ex);
            }
        }
    }
}
