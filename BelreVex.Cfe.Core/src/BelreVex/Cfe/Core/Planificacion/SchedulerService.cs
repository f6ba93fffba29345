/*
 * Builds a Quartz scheduler when the service starts, registers one cron-triggered job for each
 * enabled flag, and only then starts it. When the service stops, it shuts the scheduler down,
 * waiting for running jobs to finish. Each job class is registered under its own type name for
 * both job and trigger, so each class can be scheduled only once per scheduler. The scheduler is
 * the only state shared between start, stop and the registration helper, and registration must
 * happen after the scheduler is created and before it is started.
 */
using System.Collections.Specialized;
using Quartz;
using Quartz.Impl;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Runs the server's scheduled jobs on Quartz: each enabled job fires on its cron
    /// expression (Quartz syntax, seconds first). The flags and expressions come from the
    /// service's configuration; SystemServices lists them. The publication flags run
    /// TrabajoDeReplicacionCfeParaPublicacion and the background-upgrade flags
    /// TrabajoDeActualizacionBackgroundPorUpgrade; no file holds a job for the status mail
    /// (TrabajoDeCorreoDeEstado*), so those flags are only listed.
    /// </summary>
    public class SchedulerService : TrxServiceBase
    {
        /// <summary>
        /// Created in ProtectedStart and set back to null in ProtectedStop. Planificar uses it
        /// without a null check, so it must only be called after the factory has returned it.
        /// </summary>
        private IScheduler _scheduler;

        /// <summary>
        /// Each job has a pair of properties, a flag and a cron expression. The expression is read
        /// only when its flag is true, so a disabled job may leave it null or empty.
        /// </summary>
        public bool TrabajoDeReensobradoNuevosEmisoresHabilitado { get; set; }
        public string TrabajoDeReensobradoNuevosEmisoresExpresionCron { get; set; }
        public bool TrabajoDeActualizacionDeValorUIHabilitado { get; set; }
        public string TrabajoDeActualizacionDeValorUIExpresionCron { get; set; }
        public bool TrabajoDePublicacionWebHabilitado { get; set; }
        public string TrabajoDePublicacionWebExpresionCron { get; set; }
        public bool TrabajoDeCorreoDeEstadoHabilitado { get; set; }
        public string TrabajoDeCorreoDeEstadoExpresionCron { get; set; }
        public bool TrabajoDeUpgradeBackgroundHabilitado { get; set; }
        public string TrabajoDeUpgradeBackgroundExpresionCron { get; set; }
        public bool TrabajoDeActualizacionAutomaticaEmisoresHabilitado { get; set; }
        public string TrabajoDeActualizacionAutomaticaEmisoresExpresionCron { get; set; }
        public bool TrabajoDeActualizacionEstadoSituacionEmpresaHabilitado { get; set; }
        public string TrabajoDeActualizacionEstadoSituacionEmpresaExpresionCron { get; set; }
        public bool TrabajoDeCalculoSumarioUsoHabilitado { get; set; }
        public string TrabajoDeCalculoSumarioUsoExpresionCron { get; set; }
        public bool TrabajoDeExportacionDeDeudaHabilitado { get; set; }
        public string TrabajoDeExportacionDeDeudaExpresionCron { get; set; }
        public bool TrabajoDeEnvioAlertasHomologacionHabilitado { get; set; }
        public string TrabajoDeEnvioAlertasHomologacionExpresionCron { get; set; }
        public bool TrabajoDeDepuracionAutomaticaHabilitado { get; set; }
        public string TrabajoDeDepuracionAutomaticaExpresionCron { get; set; }
        public bool TrabajoDeHistorificacionHabilitado { get; set; }
        public string TrabajoDeHistorificacionExpresionCron { get; set; }
        public bool TrabajoDeExportacionEliminacionEmpresasHabilitado { get; set; }
        public string TrabajoDeExportacionEliminacionEmpresasExpresionCron { get; set; }
        public bool TrabajoDeDepuracionExportacionesHabilitado { get; set; }
        public string TrabajoDeDepuracionExportacionesExpresionCron { get; set; }

        protected override void ProtectedStart()
        {
            // When Name is null the instance is called "SchedulerService". The pool of 4 threads
            // means at most four jobs execute at the same time.
            var propiedades = new NameValueCollection
            {
                { "quartz.scheduler.instanceName", Name ?? "SchedulerService" },
                { "quartz.threadPool.threadCount", "4" }
            };
            // The Quartz API is asynchronous but ProtectedStart is void, so each call blocks on
            // its result.
            _scheduler = new StdSchedulerFactory(propiedades).GetScheduler().GetAwaiter().GetResult();
            // All jobs are registered before _scheduler.Start, so no trigger fires while the set
            // of jobs is still being built. The order of these calls does not affect when each job
            // fires.
            Planificar<TrabajoDeReensobradoNuevosEmisores>(TrabajoDeReensobradoNuevosEmisoresHabilitado, TrabajoDeReensobradoNuevosEmisoresExpresionCron);
            Planificar<TrabajoDeActualizacionDeValorUI>(TrabajoDeActualizacionDeValorUIHabilitado, TrabajoDeActualizacionDeValorUIExpresionCron);
            Planificar<TrabajoDeReplicacionCfeParaPublicacion>(TrabajoDePublicacionWebHabilitado, TrabajoDePublicacionWebExpresionCron);
            Planificar<TrabajoDeActualizacionBackgroundPorUpgrade>(TrabajoDeUpgradeBackgroundHabilitado, TrabajoDeUpgradeBackgroundExpresionCron);
            Planificar<TrabajoDeActualizacionAutomaticaEmisores>(TrabajoDeActualizacionAutomaticaEmisoresHabilitado, TrabajoDeActualizacionAutomaticaEmisoresExpresionCron);
            Planificar<TrabajoDeActualizacionEstadoSituacionEmpresa>(TrabajoDeActualizacionEstadoSituacionEmpresaHabilitado, TrabajoDeActualizacionEstadoSituacionEmpresaExpresionCron);
            Planificar<TrabajoDeCalculoSumarioUso>(TrabajoDeCalculoSumarioUsoHabilitado, TrabajoDeCalculoSumarioUsoExpresionCron);
            Planificar<TrabajoDeExportacionDeDeuda>(TrabajoDeExportacionDeDeudaHabilitado, TrabajoDeExportacionDeDeudaExpresionCron);
            Planificar<TrabajoDeEnvioAlertasHomologacion>(TrabajoDeEnvioAlertasHomologacionHabilitado, TrabajoDeEnvioAlertasHomologacionExpresionCron);
            Planificar<TrabajoDeDepuracionAutomatica>(TrabajoDeDepuracionAutomaticaHabilitado, TrabajoDeDepuracionAutomaticaExpresionCron);
            Planificar<TrabajoDeHistorificacion>(TrabajoDeHistorificacionHabilitado, TrabajoDeHistorificacionExpresionCron);
            Planificar<TrabajoDeExportacionEliminacionEmpresas>(TrabajoDeExportacionEliminacionEmpresasHabilitado, TrabajoDeExportacionEliminacionEmpresasExpresionCron);
            Planificar<TrabajoDeDepuracionExportaciones>(TrabajoDeDepuracionExportacionesHabilitado, TrabajoDeDepuracionExportacionesExpresionCron);
            // Triggers only begin firing from here. If any Planificar call above throws, this line
            // is not reached and the scheduler stays created but not started.
            _scheduler.Start().GetAwaiter().GetResult();
        }

        protected override void ProtectedStop()
        {
            // The null check lets Stop run even when Start never created the scheduler.
            // Shutdown(true) waits for executing jobs to complete before returning.
            if (_scheduler != null)
                _scheduler.Shutdown(true).GetAwaiter().GetResult();
            // Clearing the field means a later ProtectedStart builds a fresh scheduler instead of
            // reusing one that has been shut down.
            _scheduler = null;
        }

        /// <summary>
        /// Registers job T only when habilitado is true. Job and trigger both take typeof(T).Name
        /// as their key; for example, TrabajoDeHistorificacion gets key "TrabajoDeHistorificacion"
        /// in the default group. Registering the same type twice makes Quartz reject the duplicate
        /// key. An expression Quartz cannot parse throws while the trigger is built, which aborts
        /// ProtectedStart.
        /// </summary>
        private void Planificar<T>(bool habilitado, string expresionCron) where T : EsqueletoDeTrabajoPlanificable
        {
            if (!habilitado)
                return;
            var nombre = typeof(T).Name;
            _scheduler.ScheduleJob(
                JobBuilder.Create<T>().WithIdentity(nombre).Build(),
                TriggerBuilder.Create().WithIdentity(nombre).WithCronSchedule(expresionCron).Build()).GetAwaiter().GetResult();
        }
    }
}
