/*
 * Builds each company's status report, made of nineteen notification levels with their texts,
 * details and generation times, and keeps it in HybridCache keyed by Rut. GetCompanyStatus answers
 * from the cache and queues any component still at SinMonitorear. On a miss it stores an empty
 * status and queues everything, while a UI call computes every component on the calling thread and
 * stores the result. EnqueueComponent routes requests to two lazily started worker threads, one
 * for EstadoReportes and one for the rest, and each worker runs the matching Calcular methods and
 * merges their fields into the cached entry through ActualizarComponenteEnCache. Most Calcular
 * methods own one component's fields, and the EstadoReportes walk covers past days, may query the
 * tax authority and persists a per-company verified-up-to marker. StopMonitoring clears a shared
 * run flag that the workers, the UI path and EnqueueComponent all read, then joins both threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core;

namespace Reports
{
    /// <summary>
    /// Builds and caches each company's status report. Missing components are computed on two
    /// lazily started background threads: one for EstadoReportes, which may call the tax authority,
    /// and one for everything else.
    /// </summary>
    internal static class StatusMonitor
    {
        #region Procesamiento asincrónico
        /// <summary>
        /// Set by IniciarThreadProcesamiento and never set back to null. StopMonitoring does not
        /// reset it, and the run flag is never set back to true, so a worker that has stopped is
        /// not replaced later in the process; new requests are refused by EnqueueComponent instead
        /// of starting a second thread.
        /// </summary>
        private static Thread _threadProcesamiento;
        private static Thread _threadReporteDiario;
        /// <summary>
        /// Guards creation and stopping of the two threads, so a thread is not started while
        /// StopMonitoring is joining.
        /// </summary>
        private static readonly object SincronizadorInicioFin = new object();
        /// <summary>
        /// Only StopMonitoring writes this, setting it false. Both workers, the synchronous UI path
        /// and EnqueueComponent read it to stop or refuse work.
        /// </summary>
        private static bool _ejecutarThreadProcesamiento = true;
        /// <summary>
        /// Requests for every component except EstadoReportes; Contains is keyed by Rut and
        /// component.
        /// </summary>
        private static readonly BoundedExpiringQueue ColaProcesamiento = new BoundedExpiringQueue();
        private static readonly BoundedExpiringQueue ColaReporteDiario = new BoundedExpiringQueue();
        #endregion

        /// <summary>
        /// Arguments are positional, indexes 0 to 24, and must stay in the order the format string
        /// expects. A new component has to be appended at the end or the log columns shift.
        /// </summary>
        private static void LoguearEstado(string mensaje, EstadoSituacionEmpresa estado, LogUnit log)
        {
            // Positions 0 to 2 and 21 are fixed string-table texts, 3 is the caller's message, 20
            // is a line break and all other positions are levels. The Ucfe certificate level and
            // the two exchange-mail levels sit at 22 to 24, after the line break, rather than next
            // to the related certificate and mailbox levels at 6 to 8.
            LogUtils.AddToLu(log, string.Format(StringTable.GetString(35677), new object[]
            {
                StringTable.GetString(37343),
                StringTable.GetString(37422),
                StringTable.GetString(37511),
                mensaje,
                estado.ValorUiNivelNotificacion,
                estado.DisponibilidadFoliosNivelNotificacion,
                estado.VencimientoCertificadoFirmaNivelNotificacion,
                estado.VencimientoCertificadoWsNivelNotificacion,
                estado.UltimaLecturaCorreoIntercambioNivelNotificacion,
                estado.ReporteDelDiaAnteriorNivelNotificacion,
                estado.SobresEncoladosDgiNivelNotificacion,
                estado.SobresEncoladosEmisoresNivelNotificacion,
                estado.CfePendientesAprobacionComercialNivelNotificacion,
                estado.UltimaCargaPadronEmisoresNivelNotificacion,
                estado.NotificacionesNivelNotificacion,
                estado.EstadoReportesNivelNotificacion,
                estado.PuntosDeEmisionConProblemasNotificacion,
                estado.ValidadoresHabilitadosNivelNotificacion,
                estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion,
                estado.PeriodoTransicionNivelNotificacion,
                Environment.NewLine,
                StringTable.GetString(37616),
                estado.PendienteCorreoIntercambioNivelNotificacion,
                estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion,
                estado.VencimientoCertificadoUcfeNivelNotificacion
            }));
        }

        /// <summary>
        /// Indica si algún componente del estado aún no fue calculado
        /// </summary>
        /// <param name="estado"></param>
        /// <returns></returns>
        private static bool HayComponentesSinCalcular(EstadoSituacionEmpresa estado)
        {
            return
                estado.ValorUiNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.DisponibilidadFoliosNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.VencimientoCertificadoFirmaNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.VencimientoCertificadoWsNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||
                estado.VencimientoCertificadoUcfeNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.UltimaLecturaCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||
                estado.PendienteCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||
                estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.ReporteDelDiaAnteriorNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.SobresEncoladosDgiNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||
                estado.SobresEncoladosEmisoresNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.CfePendientesAprobacionComercialNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.UltimaCargaPadronEmisoresNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.NotificacionesNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.PuntosDeEmisionConProblemasNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.ValidadoresHabilitadosNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear ||

                estado.PeriodoTransicionNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear;
        }

        /// <summary>
        /// Returns the company's status report, or null when status calculation is disabled, so
        /// callers must handle null. Non-UI calls answer from the cache when they can, queuing any
        /// missing components. On a miss they cache an empty status, queue everything, and return
        /// the placeholder without waiting. UI calls ignore the cache, compute every component on
        /// the calling thread, store the result, and queue nothing.
        /// </summary>
        public static EstadoSituacionEmpresa GetCompanyStatus(Empresa empresa, IGatewayProvider conexionDgi, bool consultaDesdeUI = false)
        {
            // The header names the company by NombreFantasia, falling back to RazonSocial when
            // that is null, and records whether the request came from the UI, so background and
            // interactive calls for the same Rut can be told apart in the log.
            var log = new LogUnit(string.Format("UC099 — Estado de Situación — [{0}] {1} — [Consulta: {2}]", empresa.Rut, empresa.NombreFantasia ?? empresa.RazonSocial, consultaDesdeUI));

            try
            {
                #region Obtengo objeto de estado de situación a utilizar

                // Stays null for UI calls because the cache read below is skipped for them, which
                // forces every UI call past the cache-hit branch and into a full synchronous
                // calculation.
                EstadoSituacionEmpresa estadoEmpresa = null;

                var parametrosManager = ParametrosManager.GetInstance();
                // Checked before the cache is touched, so while the setting is on nothing is read,
                // stored or queued, and callers get null even when a complete status is already
                // cached; the finally block still writes the log unit for this call.
                if (parametrosManager.CalculoReporteEstadoDeshabilitado())
                {

                    LogUtils.AddToLu(log, @"Se encuentra deshabilitado el calculo del reporte de estado.");
                    return null;
                }

                // The same cache singleton that both workers read and write; it is the only
                // channel through which queued results reach later GetCompanyStatus callers, since
                // the workers never call back.
                var si = HybridCache.GetInstance();

                // UI calls skip the cached value so the user always sees a fresh calculation.
                if (!consultaDesdeUI)
                    estadoEmpresa = si.GetCompanyStatus(empresa.Rut);

                // A hit answers at once even if some components are still pending; those
                // components show their uncomputed levels until a worker has filled and merged
                // them.
                if (estadoEmpresa != null)
                {
                    // The logged levels are those of the cached object at this moment, so
                    // components still waiting for a worker appear with their SinMonitorear level
                    // in the log line.
                    LoguearEstado("Retorno el estado de la empresa sin calcular porque ya existía en el sistema cache.", estadoEmpresa, log);

                    // solicito calcular los componentes que aún no fueron calculados
                    if (HayComponentesSinCalcular(estadoEmpresa))
                        EnqueueComponent(empresa, ComponenteEstadoSituacionEmpresa.Todo, conexionDgi, log);

                    // The caller gets the cached status as it stands at this moment. Worker
                    // updates that arrive later do not notify the caller, so anyone wanting newer
                    // values has to call GetCompanyStatus again.
                    return estadoEmpresa;
                }

                // voy a calcular el estado de situacion del tenant
                estadoEmpresa = GenerarEstadoVacio(empresa);
                #endregion

                // The UI branch runs the components in the same order as the processing worker,
                // with EstadoReportes inserted right after the previous-day report, and without
                // the SinMonitorear gates, so every step runs regardless of what an earlier
                // calculation left.
                if (consultaDesdeUI)
                {
                    #region Cálculo de la UiVersion, vigencia de CAF y estado de los certificados
                    // Passing true forwards the UI flag to Monitoreo.ValidarParametros; the
                    // background worker passes false for the same step, so that call can behave
                    // differently for interactive requests.
                    CalcularValidacionParametros(empresa, estadoEmpresa, log, true);
                    // One message shared by every abort point below, so an aborted UI run logs the
                    // same text whichever step it stopped after; the partially filled status in
                    // the log shows how far it got.
                    var mensajeAbortar = "Se aborta el cálculo porque se está apagando el servicio.";
                    // Each UI step is followed by a stop check. An aborted UI calculation returns
                    // the partly filled status without storing it in the cache.
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la fecha de última lectura de CorreoIntercambio
                    // From this step on, exceptions can leave GetCompanyStatus.
                    // CalcularFechaUltimaLecturaCorreoIntercambio, the two exchange-mail counters,
                    // CalcularValidadoresHabilitados and CalcularTiempoTransicion have no catch of
                    // their own, and this method has only try/finally, so a failure in one of them
                    // ends the UI request after logging, with nothing stored in the cache.
                    CalcularFechaUltimaLecturaCorreoIntercambio(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la cantidad de e-cf que están pendientes del envío del correo de intercambio
                    // The pending count comes from SobreEmitido by company id; any count above
                    // zero leaves this component at AlertaNivelAlta, and only zero turns it
                    // Informativo.
                    CalcularCantidadCfePendientesDeEnvioCorreoIntercambio(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la cantidad de e-cf que no se le pudo enviar el correo de intercambio
                    CalcularCantidadCfeNoSePudoEnviarCorreoIntercambio(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de los validadores habilitados
                    CalcularValidadoresHabilitados(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo del estado del reporte del día anterior
                    // Computed before the multi-day walk below, so yesterday's report is already
                    // filled in even when shutdown cuts the walk short and the partial status is
                    // returned.
                    CalcularEstadoReporteDelDiaAnterior(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo del estado de los reportes diarios
                    // CalcularEstadoReportes reports the stop itself by returning false, because
                    // it checks the flag between days rather than only at the end.
                    if (!CalcularEstadoReportes(empresa, estadoEmpresa, conexionDgi, log))
                    {
                        // Reached only when the walk was cut short by shutdown. EstadoReportes
                        // then has no summary text, but its level and ReportesDiariosConProblemas
                        // reflect the days walked so far, and the partial status is returned
                        // without being cached.
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la cantidad de sobres encolados para envío a la DGI
                    CalcularCantidadSobresEncoladosParaEnvioDgi(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la cantidad de sobres encolados para envío a los emisores
                    CalcularCantidadSobresEncoladosParaEnvioEmisores(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de la cantidad de e-cf recibidos que están pendientes de aprobación comercial
                    CalcularCantidadCfeRecibidosPendientesAprobacionComercial(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de cantidad de errores del día anterior de la bitácora de recepción
                    CalcularCantidadErroresBitacoraRecepcionDiaAnterior(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de cuando fue la última carga del padrón con los emisores receptores
                    CalcularUltimaCargaPadronEmisores(estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de cuales fueron las notificaciones de los últimos días
                    // Only notifications created yesterday are counted, so failures from today
                    // first appear in tomorrow's calculation.
                    CalcularNotificaciones(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Cálculo de estado de puntos de emisión
                    CalcularEstadoPuntosDeEmision(empresa, estadoEmpresa, log);
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log);

                        return estadoEmpresa;
                    }
                    #endregion

                    #region Calculo de periodo de transicion
                    // The last step has no stop check after it, so the status goes straight to the
                    // cache even if shutdown began while this step was running.
                    CalcularTiempoTransicion(empresa, estadoEmpresa, log);
                    #endregion
                }

                // The cache entry is written before the components are queued, so the worker finds
                // this instance and merges its results into it.
                var calcular = si.SetCompanyStatus(estadoEmpresa);

                // Only non-UI misses queue work. A UI result can still hold levels that a Calcular
                // method itself set to SinMonitorear; those are not queued here, and the next
                // non-UI cache hit queues them through HayComponentesSinCalcular.
                if (!consultaDesdeUI)
                    EnqueueComponent(empresa, ComponenteEstadoSituacionEmpresa.Todo, conexionDgi, log);

                LoguearEstado("Retorno el estado de la empresa habiendo calculado y puesto en cache.", estadoEmpresa, log);
                return estadoEmpresa;
            }
            finally
            {
                // Runs on every exit, including the disabled return, so each call writes exactly
                // one log unit.
                LogUtils.AddToLu(log, StringTable.GetString(38159));
                // The completed log unit is written once, at Info level, after the closing
                // string-table text has been appended to it.
                LogManager.GetLogger().Info(log);
            }
        }

        /// <summary>
        /// Only Rut, names and production date are copied. All component fields stay at their
        /// initial values.
        /// </summary>
        private static EstadoSituacionEmpresa GenerarEstadoVacio(Empresa empresa)
        {
            // The workers, HayComponentesSinCalcular and the worker gates decide what still needs
            // computing by comparing levels with SinMonitorear, so the levels this new object
            // starts with decide which steps run on it.
            return new EstadoSituacionEmpresa()
            {
                Rut = empresa.Rut,
                RazonSocial = empresa.RazonSocial,
                NombreComercial = empresa.NombreFantasia,
                FechaSalidaProduccion = empresa.FechaSalidaProduccion
            };
        }

        /// <summary>
        /// Writes one component of estado into the cached status. When the cache already holds a
        /// different instance, only that component's fields are copied. Values that another
        /// computation placed in the cached entry meanwhile, such as EstadoReportes from the
        /// daily-report thread, are kept. When nothing is cached, or the cached object is this one,
        /// estado is stored as is.
        /// </summary>
        private static void ActualizarComponenteEnCache(HybridCache cache, Empresa empresa, EstadoSituacionEmpresa estado, ComponenteEstadoSituacionEmpresa idComponente)
        {
            // A cache miss falls back to estado itself. The reference test below then takes the
            // else branch and stores estado whole instead of copying fields into nothing.
            var estadoEnCache = cache.GetCompanyStatus(empresa.Rut) ?? estado;
            // This compares references, not contents.
            if (estadoEnCache != estado)
            {
                // Each block must copy every field the matching Calcular method sets. A field left
                // out here is computed but never reaches the cached entry when another instance is
                // cached.
                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.ValorUi)
                {
                    // ValorUi carries only its text, level and generation time. The rule that
                    // keeps or clears the text is applied in CalcularValidacionParametros, not
                    // here.
                    estadoEnCache.ValorUi = estado.ValorUi;
                    estadoEnCache.ValorUiNivelNotificacion = estado.ValorUiNivelNotificacion;
                    estadoEnCache.ValorUiNivelNotificacionFechaGeneracion = estado.ValorUiNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.DisponibilidadFolios)
                {
                    // Folio availability travels with the CAE detail, the raw red flag and the CAE
                    // expiry, because CalcularValidacionParametros sets all of them from one
                    // validation result and they must stay consistent with each other in the
                    // cached entry.
                    estadoEnCache.DisponibilidadFolios = estado.DisponibilidadFolios;
                    estadoEnCache.DisponibilidadFoliosNivelNotificacion = estado.DisponibilidadFoliosNivelNotificacion;
                    estadoEnCache.DisponibilidadFoliosNivelNotificacionFechaGeneracion = estado.DisponibilidadFoliosNivelNotificacionFechaGeneracion;
                    estadoEnCache.DetalleDisponibilidadCae = estado.DetalleDisponibilidadCae;
                    estadoEnCache.DisponibilidadFoliosRed = estado.DisponibilidadFoliosRed;
                    estadoEnCache.VencimientoCae = estado.VencimientoCae;
                }

                // SeUtilizaMismoCertificado and all three certificate expirations travel with this
                // one component, because CalcularValidacionParametros fills them together.
                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.VencimientoCertificado)
                {
                    estadoEnCache.SeUtilizaMismoCertificado = estado.SeUtilizaMismoCertificado;

                    estadoEnCache.VencimientoCertificadoFirma = estado.VencimientoCertificadoFirma;
                    estadoEnCache.VencimientoCertificadoFirmaNivelNotificacion = estado.VencimientoCertificadoFirmaNivelNotificacion;
                    estadoEnCache.VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion = estado.VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion;

                    estadoEnCache.VencimientoCertificadoWs = estado.VencimientoCertificadoWs;
                    estadoEnCache.VencimientoCertificadoWsNivelNotificacion = estado.VencimientoCertificadoWsNivelNotificacion;
                    estadoEnCache.VencimientoCertificadoWsNivelNotificacionFechaGeneracion = estado.VencimientoCertificadoWsNivelNotificacionFechaGeneracion;

                    estadoEnCache.VencimientoCertificadoUcfe = estado.VencimientoCertificadoUcfe;
                    estadoEnCache.VencimientoCertificadoUcfeNivelNotificacion = estado.VencimientoCertificadoUcfeNivelNotificacion;
                    estadoEnCache.VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion = estado.VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.UltimaLecturaCorreoIntercambio)
                {
                    estadoEnCache.UltimaLecturaCorreoIntercambio = estado.UltimaLecturaCorreoIntercambio;
                    estadoEnCache.UltimaLecturaCorreoIntercambioNivelNotificacion = estado.UltimaLecturaCorreoIntercambioNivelNotificacion;
                    estadoEnCache.UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion = estado.UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.PendienteCorreoIntercambio)
                {
                    estadoEnCache.PendienteCorreoIntercambio = estado.PendienteCorreoIntercambio;
                    estadoEnCache.PendienteCorreoIntercambioNivelNotificacion = estado.PendienteCorreoIntercambioNivelNotificacion;
                    estadoEnCache.PendienteCorreoIntercambioNivelNotificacionFechaGeneracion = estado.PendienteCorreoIntercambioNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.NoSePudoEnviarCorreoIntercambio)
                {
                    estadoEnCache.NoSePudoEnviarCorreoIntercambio = estado.NoSePudoEnviarCorreoIntercambio;
                    estadoEnCache.NoSePudoEnviarCorreoIntercambioNivelNotificacion = estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion;
                    estadoEnCache.NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion = estado.NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.ReporteDelDiaAnterior)
                {
                    estadoEnCache.ReporteDelDiaAnterior = estado.ReporteDelDiaAnterior;
                    estadoEnCache.ReporteDelDiaAnteriorNivelNotificacion = estado.ReporteDelDiaAnteriorNivelNotificacion;
                    estadoEnCache.ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion = estado.ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.SobresEncoladosDgi)
                {
                    estadoEnCache.SobresEncoladosDgi = estado.SobresEncoladosDgi;
                    estadoEnCache.SobresEncoladosDgiNivelNotificacion = estado.SobresEncoladosDgiNivelNotificacion;
                    estadoEnCache.SobresEncoladosDgiNivelNotificacionFechaGeneracion = estado.SobresEncoladosDgiNivelNotificacionFechaGeneracion;
                    // The numeric count is copied with the text so readers can use the number
                    // directly. CalcularCantidadSobresEncoladosParaEnvioDgi sets it to null when
                    // the lookup returns nothing, and that null is copied too.
                    estadoEnCache.CantidadSobresEncoladosDgi = estado.CantidadSobresEncoladosDgi;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.SobresEncoladosEmisores)
                {
                    estadoEnCache.SobresEncoladosEmisores = estado.SobresEncoladosEmisores;
                    estadoEnCache.SobresEncoladosEmisoresNivelNotificacion = estado.SobresEncoladosEmisoresNivelNotificacion;
                    estadoEnCache.SobresEncoladosEmisoresNivelNotificacionFechaGeneracion = estado.SobresEncoladosEmisoresNivelNotificacionFechaGeneracion;
                    estadoEnCache.CantidadSobresEncoladosEmisores = estado.CantidadSobresEncoladosEmisores;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.CfePendientesAprobacionComercial)
                {
                    estadoEnCache.CfePendientesAprobacionComercial = estado.CfePendientesAprobacionComercial;
                    estadoEnCache.CfePendientesAprobacionComercialNivelNotificacion = estado.CfePendientesAprobacionComercialNivelNotificacion;
                    estadoEnCache.CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion = estado.CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion;
                    estadoEnCache.CantidadCfePendientesAprobacionComercial = estado.CantidadCfePendientesAprobacionComercial;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.UltimaCargaPadronEmisores)
                {
                    estadoEnCache.UltimaCargaPadronEmisores = estado.UltimaCargaPadronEmisores;
                    estadoEnCache.UltimaCargaPadronEmisoresNivelNotificacion = estado.UltimaCargaPadronEmisoresNivelNotificacion;
                    estadoEnCache.UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion = estado.UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion;
                    // The padrón date is copied as well as the text, even though every company
                    // reads the same system-wide value in CalcularUltimaCargaPadronEmisores.
                    estadoEnCache.FechaUltimaCargaPadronEmisores = estado.FechaUltimaCargaPadronEmisores;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.Notificaciones)
                {
                    estadoEnCache.Notificaciones = estado.Notificaciones;
                    estadoEnCache.NotificacionesNivelNotificacion = estado.NotificacionesNivelNotificacion;
                    estadoEnCache.NotificacionesNivelNotificacionFechaGeneracion = estado.NotificacionesNivelNotificacionFechaGeneracion;
                    // DetalleNotificaciones is replaced wholesale, so a quiet day or a failed
                    // lookup, both of which set it to null, clears the cached rows.
                    estadoEnCache.DetalleNotificaciones = estado.DetalleNotificaciones;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.EstadoReportes)
                {
                    estadoEnCache.EstadoReportes = estado.EstadoReportes;
                    estadoEnCache.EstadoReportesNivelNotificacion = estado.EstadoReportesNivelNotificacion;
                    estadoEnCache.EstadoReportesNivelNotificacionFechaGeneracion = estado.EstadoReportesNivelNotificacionFechaGeneracion;
                    // ReportesDiariosConProblemas is a List, which is a reference type, so after
                    // this line the cached entry and the worker's object point at the same list
                    // instance rather than holding separate copies.
                    estadoEnCache.ReportesDiariosConProblemas = estado.ReportesDiariosConProblemas;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.PuntosDeEmisionConProblemas)
                {
                    estadoEnCache.EstadoPuntosDeEmision = estado.EstadoPuntosDeEmision;
                    estadoEnCache.PuntosDeEmisionConProblemasNotificacion = estado.PuntosDeEmisionConProblemasNotificacion;
                    estadoEnCache.PuntosDeEmisionConProblemasNotificacionFechaGeneracion = estado.PuntosDeEmisionConProblemasNotificacionFechaGeneracion;
                    // CalcularEstadoPuntosDeEmision assigns a new List on each run, so sharing
                    // this reference never mixes the points of an older run with those of a newer
                    // one.
                    estadoEnCache.PuntosDeEmisionConProblemas = estado.PuntosDeEmisionConProblemas;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.ValidadoresHabilitados)
                {
                    estadoEnCache.ValidadoresHabilitados = estado.ValidadoresHabilitados;
                    estadoEnCache.ValidadoresHabilitadosNivelNotificacion = estado.ValidadoresHabilitadosNivelNotificacion;
                    estadoEnCache.ValidadoresHabilitadosNivelNotificacionFechaGeneracion = estado.ValidadoresHabilitadosNivelNotificacionFechaGeneracion;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.ErroresBitacoraDeRecepcionDiaAnterior)
                {
                    estadoEnCache.ErroresBitacoraDeRecepcionDiaAnterior = estado.ErroresBitacoraDeRecepcionDiaAnterior;
                    estadoEnCache.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion = estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion;
                    estadoEnCache.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion = estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion;
                    // The error count is copied with the text. When ContarErrores throws, the
                    // count is not assigned in the Calcular method, so the value copied here is
                    // whatever the object held before.
                    estadoEnCache.CantidadDeErroresBitacoraDeRecepcionDiaAnterior = estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior;
                }

                if (idComponente == ComponenteEstadoSituacionEmpresa.Todo || idComponente == ComponenteEstadoSituacionEmpresa.PeriodoTransicion)
                {
                    estadoEnCache.PeriodoTransicion = estado.PeriodoTransicion;
                    estadoEnCache.PeriodoTransicionNivelNotificacion = estado.PeriodoTransicionNivelNotificacion;
                    // PeriodoTransicion has no detail field, only text, level and generation time.
                    estadoEnCache.PeriodoTransicionNivelNotificacionFechaGeneracion = estado.PeriodoTransicionNivelNotificacionFechaGeneracion;
                }

                // Both branches end with one SetCompanyStatus call, so every call of this method
                // writes the cache exactly once, whether it merged fields or stored estado whole.
                cache.SetCompanyStatus(estadoEnCache);
            }
            else
            {
                cache.SetCompanyStatus(estadoEnCache);
            }
        }

        /// <summary>
        /// Worker for every component except EstadoReportes. It runs until the stop flag is
        /// cleared, taking one request at a time from ColaProcesamiento.
        /// </summary>
        private static void ThreadEstadoSituacionProc(object state)
        {
            var log = LogManager.GetLogger();
            // Logged once per thread start; the thread itself is started by the first request that
            // needs it, not when the class is loaded.
            log.Info("UC099 — Estado de Situación — Inicializado thread de procesamiento.");
            // The run flag is read at the top of every iteration, so after StopMonitoring clears
            // it the worker leaves once the current Take returns or the current request reaches an
            // abort check.
            while (_ejecutarThreadProcesamiento)
            {
                try
                {
                    // A null item means nothing was taken. The loop then re-reads the stop flag
                    // before trying again.
                    var next = ColaProcesamiento.Take(null, 100);

                    if (next == null)
                        continue;

                    var log2 = new LogUnit(string.Format(StringTable.GetString(38337), next.Empresa.NombreFantasia ?? next.Empresa.RazonSocial, next.Empresa.Rut, next.Componente));
                    var parametrosManager = ParametrosManager.GetInstance();
                    // Read for every request, so a request queued while calculation was enabled is
                    // dropped here if the setting was switched on in the meantime.
                    if (parametrosManager.CalculoReporteEstadoDeshabilitado())
                    {

                        LogUtils.AddToLu(log2, @"Se encuentra deshabilitado el calculo del reporte de estado.");
                        continue;
                    }

                    var cache = HybridCache.GetInstance();
                    // Starts from the cached entry so steps already filled are skipped by their
                    // SinMonitorear gates. If the entry is gone, a fresh empty status is used and
                    // every step the request covers runs; its results are then stored through the
                    // else branch of ActualizarComponenteEnCache.
                    var estadoEmpresa = cache.GetCompanyStatus(next.Empresa.Rut) ?? GenerarEstadoVacio(next.Empresa);

                    // Logs the levels before any step runs, so comparing this line with the
                    // closing one shows which components this request filled.
                    LoguearEstado(StringTable.GetString(38557), estadoEmpresa, log2);

                    #region Cálculo de la UiVersion, vigencia de CAF y estado de los certificados
                    // One call fills five levels across three components. So it runs when any of
                    // those five is still SinConfigurar and the request covers one of the four
                    // matching component values.
                    bool calcularParametros =
                        (next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.ValorUi || next.Componente == ComponenteEstadoSituacionEmpresa.DisponibilidadFolios || next.Componente == ComponenteEstadoSituacionEmpresa.VencimientoCertificado) &&
                        (estadoEmpresa.ValorUiNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear || estadoEmpresa.DisponibilidadFoliosNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear || estadoEmpresa.VencimientoCertificadoFirmaNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear || estadoEmpresa.VencimientoCertificadoWsNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear || estadoEmpresa.VencimientoCertificadoUcfeNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear);

                    // CalcularValidacionParametros sets all five of these levels on every path,
                    // whether validation succeeds, returns null or throws, so after it runs none
                    // of them is SinMonitorear and later requests skip this step.
                    if (calcularParametros)
                    {
                        // Passes false as the UI flag, unlike the synchronous UI path, which
                        // passes true to the same method.
                        CalcularValidacionParametros(next.Empresa, estadoEmpresa, log2, false);
                        // All three components are written because the single call above changed
                        // fields belonging to each.
                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.ValorUi);
                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.DisponibilidadFolios);
                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.VencimientoCertificado);
                    }
                    #endregion

                    // Same abort text as the UI path, so shutdown aborts read alike in the log
                    // whichever path was running.
                    var mensajeAbortar = "Se aborta el cálculo porque se está apagando el servicio.";

                    // The stop flag is checked between components, so shutdown waits for at most
                    // the component in progress. What was already written to the cache stays
                    // there.
                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la fecha de última lectura de CorreoIntercambio
                    // Each step runs only when the request covers it and its level is still
                    // SinConfigurar. The thread fills gaps and does not refresh values that
                    // already have a level.
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.UltimaLecturaCorreoIntercambio) && estadoEmpresa.UltimaLecturaCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularFechaUltimaLecturaCorreoIntercambio(next.Empresa, estadoEmpresa, log2);

                        // Storing right after each step, instead of once at the end, lets
                        // GetCompanyStatus callers see each component as soon as it is ready, and
                        // keeps finished components in the cache when a later step throws.
                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.UltimaLecturaCorreoIntercambio);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la cantidad de e-cf que están pendientes del envío del correo de intercambio
                    // The pending-mail count has no internal catch, so an exception from it skips
                    // the merge below and ends this request in the outer catch, leaving the
                    // remaining steps for a later request.
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.PendienteCorreoIntercambio) && estadoEmpresa.PendienteCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadCfePendientesDeEnvioCorreoIntercambio(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.PendienteCorreoIntercambio);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la cantidad de e-cf que no se le pudo enviar el correo de intercambio
                    // Like the pending-mail step, this count can throw straight out of its
                    // Calcular method; a failure here skips the merge and every later step of this
                    // request.
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.NoSePudoEnviarCorreoIntercambio) && estadoEmpresa.NoSePudoEnviarCorreoIntercambioNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadCfeNoSePudoEnviarCorreoIntercambio(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.NoSePudoEnviarCorreoIntercambio);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de los validadores habilitados
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.ValidadoresHabilitados) && estadoEmpresa.ValidadoresHabilitadosNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularValidadoresHabilitados(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.ValidadoresHabilitados);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo del estado del reporte del día anterior
                    // For a company without daily report sending,
                    // CalcularEstadoReporteDelDiaAnterior sets the level back to SinMonitorear, so
                    // this gate lets the step run again on every request that covers it.
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.ReporteDelDiaAnterior) && estadoEmpresa.ReporteDelDiaAnteriorNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularEstadoReporteDelDiaAnterior(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.ReporteDelDiaAnterior);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la cantidad de sobres encolados para envío a la DGI
                    // The count steps from here on catch their own exceptions and leave
                    // AlertaNivelAlta, so even a failed lookup is merged with a level other than
                    // SinMonitorear and later requests do not retry it.
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.SobresEncoladosDgi) && estadoEmpresa.SobresEncoladosDgiNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadSobresEncoladosParaEnvioDgi(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.SobresEncoladosDgi);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la cantidad de sobres encolados para envío a los emisores
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.SobresEncoladosEmisores) && estadoEmpresa.SobresEncoladosEmisoresNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadSobresEncoladosParaEnvioEmisores(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.SobresEncoladosEmisores);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de la cantidad de e-cf recibidos que están pendientes de aprobación comercial
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.CfePendientesAprobacionComercial) && estadoEmpresa.CfePendientesAprobacionComercialNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadCfeRecibidosPendientesAprobacionComercial(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.CfePendientesAprobacionComercial);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de cantidad de errores del día anterior de la bitácora de recepción
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.ErroresBitacoraDeRecepcionDiaAnterior) && estadoEmpresa.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularCantidadErroresBitacoraRecepcionDiaAnterior(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.ErroresBitacoraDeRecepcionDiaAnterior);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de cuando fue la última carga del padrón con los emisores receptores
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.UltimaCargaPadronEmisores) && estadoEmpresa.UltimaCargaPadronEmisoresNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        // This is the only step that is not given the company, because the padrón
                        // date is read from system parameters shared by all companies.
                        CalcularUltimaCargaPadronEmisores(estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.UltimaCargaPadronEmisores);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de cuales fueron las notificaciones de los últimos días
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.Notificaciones) && estadoEmpresa.NotificacionesNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        CalcularNotificaciones(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.Notificaciones);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Cálculo de estado de puntos de emisión
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.PuntosDeEmisionConProblemas) && estadoEmpresa.PuntosDeEmisionConProblemasNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        // Rebuilds the emission-point problem list and merges it together with its
                        // level and summary text in one call.
                        CalcularEstadoPuntosDeEmision(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.PuntosDeEmisionConProblemas);
                    }
                    #endregion

                    if (!_ejecutarThreadProcesamiento)
                    {
                        LoguearEstado(mensajeAbortar, estadoEmpresa, log2);

                        log.Info(log2);

                        break;
                    }

                    #region Calculo de periodo de transicion
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.PeriodoTransicion) && estadoEmpresa.PeriodoTransicionNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        // Before production starts, CalcularTiempoTransicion sets level and text
                        // but does not stamp the generation time, so the merged generation time is
                        // whatever the object already held.
                        CalcularTiempoTransicion(next.Empresa, estadoEmpresa, log2);

                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.PeriodoTransicion);
                    }
                    #endregion

                    // The closing log line shows the levels after all steps this request covered,
                    // next to the opening line written before them.
                    LoguearEstado(StringTable.GetString(38757), estadoEmpresa, log2);
                    log.Info(log2);
                }
                catch (ThreadInterruptedException)
                {
                    // sucede en el join del stop
                }
                catch (Exception e)
                {
                    // Any other failure ends only the current request, and the loop goes on with
                    // the next one. Components already merged stay in the cache, and steps not
                    // reached keep their levels until a later request covers them.
                    log.Error("UC099 — Estado Situación — Ocurrió una excepción no esperada en el procesamiento.", e);
                }
            }
            // Reached only after the loop condition turns false or an abort check breaks out; a
            // ThreadInterruptedException alone does not end the loop, since its catch falls
            // through to the next flag check.
            log.Info("UC099 — Estado de Situación — Se detiene thread de procesamiento.");
        }

        /// <summary>
        /// The lock and the null test together make sure at most one processing thread is ever
        /// created, even with concurrent first requests.
        /// </summary>
        private static void IniciarThreadProcesamiento(LogUnit log)
        {
            lock (SincronizadorInicioFin)
            {
                if (_threadProcesamiento == null)
                {
                    // Logged only when the thread is actually created, so at most one start line
                    // appears per process for this worker.
                    LogUtils.AddToLu(log, StringTable.GetString(39039));
                    // New threads are foreground by default in .NET, so a running worker keeps the
                    // process alive until StopMonitoring ends it.
                    _threadProcesamiento = new Thread(new ParameterizedThreadStart(ThreadEstadoSituacionProc));
                    _threadProcesamiento.Start();
                }
            }
        }

        /// <summary>
        /// Worker for EstadoReportes only, kept apart from the other components because that
        /// computation can walk many days and call the tax authority online.
        /// </summary>
        private static void ThreadReporteDiarioProc(object state)
        {
            var log = LogManager.GetLogger();
            log.Info(StringTable.GetString(39173));
            // Same loop shape and stop rule as the processing worker, but each request runs at
            // most one step.
            while (_ejecutarThreadProcesamiento)
            {
                try
                {
                    // Polls with the same arguments as the processing worker, so a null result
                    // lets the loop re-read the run flag before waiting again.
                    var next = ColaReporteDiario.Take(null, 100);

                    if (next == null)
                        continue;

                    // A separate log unit per request, using its own string-table header, so
                    // daily-report work is distinguishable from the other worker's entries.
                    var log2 = new LogUnit(string.Format(StringTable.GetString(39286), next.Empresa.NombreFantasia ?? next.Empresa.RazonSocial, next.Empresa.Rut, next.Componente));
                    var parametrosManager = ParametrosManager.GetInstance();
                    if (parametrosManager.CalculoReporteEstadoDeshabilitado())
                    {
                        LogUtils.AddToLu(log2, @"Se encuentra deshabilitado el calculo del reporte de estado.");
                        continue;
                    }

                    var cache = HybridCache.GetInstance();
                    // Same fallback as the processing worker: a missing cache entry is replaced by
                    // an empty status, whose EstadoReportes level then lets the step below run.
                    var estadoEmpresa = cache.GetCompanyStatus(next.Empresa.Rut) ?? GenerarEstadoVacio(next.Empresa);

                    LoguearEstado(StringTable.GetString(38557), estadoEmpresa, log2);

                    #region Cálculo del estado de los reportes diarios
                    if ((next.Componente == ComponenteEstadoSituacionEmpresa.Todo || next.Componente == ComponenteEstadoSituacionEmpresa.EstadoReportes) && estadoEmpresa.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.SinMonitorear)
                    {
                        // The return value is ignored here. Stopping is handled by the loop
                        // condition, and there is no later step to skip.
                        CalcularEstadoReportes(next.Empresa, estadoEmpresa, next.AdministradorConectoresDgi, log2);

                        // Merges only the EstadoReportes fields, so values that the processing
                        // worker stored meanwhile for other components are left as they are.
                        ActualizarComponenteEnCache(cache, next.Empresa, estadoEmpresa, ComponenteEstadoSituacionEmpresa.EstadoReportes);
                    }
                    #endregion

                    LoguearEstado(StringTable.GetString(38757), estadoEmpresa, log2);
                    log.Info(log2);
                }
                catch (ThreadInterruptedException)
                {
                    // sucede en el join del stop
                }
                catch (Exception e)
                {
                    // Logged and the loop continues with the next request. Most failures are
                    // already caught inside CalcularEstadoReportes, so reaching this catch means
                    // something outside that method's try blocks failed.
                    LogManager.GetLogger().Error(StringTable.GetString(39504), e);
                }
            }
            // Written when the loop ends, after the run flag has been cleared.
            log.Info(StringTable.GetString(39634));
        }

        /// <summary>
        /// Starts the daily-report worker at most once, by the same lock-and-null test as
        /// IniciarThreadProcesamiento and under the same lock, so it cannot be created while
        /// StopMonitoring holds that lock to join the threads.
        /// </summary>
        private static void IniciarThreadReporteDiario(LogUnit log)
        {
            lock (SincronizadorInicioFin)
            {
                if (_threadReporteDiario == null)
                {
                    LogUtils.AddToLu(log, StringTable.GetString(39749));
                    _threadReporteDiario = new Thread(new ParameterizedThreadStart(ThreadReporteDiarioProc));
                    _threadReporteDiario.Start();
                }
            }
        }

        /// <summary>
        /// The flag is cleared before taking the lock, so the workers and any synchronous UI
        /// calculation see it at once. Each thread then gets 5000 ms to leave on its own before
        /// being interrupted, up to 10 s in total.
        /// </summary>
        public static void StopMonitoring()
        {
            // Cleared before the lock is taken, so the signal is not delayed by a concurrent
            // thread start. Once false, EnqueueComponent refuses new work, both worker loops end
            // after their current request, and the UI path aborts at its next check.
            _ejecutarThreadProcesamiento = false;

            lock (SincronizadorInicioFin)
            {

                var log = new LogUnit("UC099 — Estado de Situación — Ordenado detener cálculos del estado de situación.");

                // The same wait applies to each thread in turn, not to both together.
                var estadoEspera = 5000;

                if (_threadProcesamiento != null)
                {
                    LogUtils.AddToLu(log, StringTable.GetString(40049));

                    // Join returns false when the thread is still alive after the wait. Only then
                    // is Interrupt used, and StopMonitoring does not wait again afterwards, so the
                    // thread may still be running when this method returns.
                    if (!_threadProcesamiento.Join(estadoEspera))
                    {
                        LogUtils.AddToLu(log, "No se pudo terminar el thread de procesamiento normalmente, aplico Interrupt.");

                        // Interrupt only takes effect when the thread is blocked in a wait, sleep
                        // or join. A thread busy in a database or network call keeps running until
                        // it next blocks or checks the flag.
                        _threadProcesamiento.Interrupt();
                    }
                }

                // Handled after the processing worker, so its wait starts only once the first join
                // has returned or timed out.
                if (_threadReporteDiario != null)
                {
                    LogUtils.AddToLu(log, "Se busca detener thread de procesamiento asincrónico del reporte del día anterior.");

                    if (!_threadReporteDiario.Join(estadoEspera))
                    {
                        LogUtils.AddToLu(log, "No se pudo terminar el thread de procesamiento de reporte del día anterior normalmente, aplico Interrupt.");

                        _threadReporteDiario.Interrupt();
                    }
                }

                LogUtils.AddToLu(log, "Termina detención del proceso del reporte del estado.");

                // Written while still holding the lock, so a thread start cannot interleave with
                // the end of the shutdown log.
                LogManager.GetLogger().Info(log);
            }
        }

        public static void EnqueueComponent(Empresa empresa, ComponenteEstadoSituacionEmpresa componente, IGatewayProvider conexionDgi, LogUnit log)
        {
            // Logged before the stop check, so refused requests still leave a trace in the
            // caller's log unit.
            LogUtils.AddToLu(log, string.Format("Se solicitó calcular el reporte de estado rapidamente {0}...", componente));
            // Once stopping has begun, requests are dropped, so no new work lands in queues whose
            // threads are finishing.
            if (!_ejecutarThreadProcesamiento)
            {
                LogUtils.AddToLu(log, "No se hará nada porque se están deteniendo los cálculos en este momento.");
                return;
            }

            // The thread start comes before Enqueue, so an item is never placed in this queue
            // before its consumer exists.
            if (componente != ComponenteEstadoSituacionEmpresa.EstadoReportes && !ColaProcesamiento.Contains(empresa.Rut, componente))
            {
                IniciarThreadProcesamiento(log);
                LogUtils.AddToLu(log, "No existía el componente a calcular el reporte de estado en la cola de procesamiento por lo que se agrega inmediatamente.");
                ColaProcesamiento.Enqueue(new QueueItem { Empresa = empresa, Componente = componente, AdministradorConectoresDgi = conexionDgi }, -1);
            }

            if ((componente == ComponenteEstadoSituacionEmpresa.Todo || componente == ComponenteEstadoSituacionEmpresa.EstadoReportes) && !ColaReporteDiario.Contains(empresa.Rut, componente))
            {
                IniciarThreadReporteDiario(log);
                LogUtils.AddToLu(log, "No existía el componente a calcular el reporte de estado del día anterior en la cola de procesamiento por lo que se agrega inmediatamente.");
                ColaReporteDiario.Enqueue(new QueueItem { Empresa = empresa, Componente = componente, AdministradorConectoresDgi = conexionDgi }, -1);
            }
        }

        /// <summary>
        /// Sets all five levels from one validation to red with the same message. Detail fields
        /// such as DetalleDisponibilidadCae are left as they were.
        /// </summary>
        private static void MarcarErrorValidacionParametros(EstadoSituacionEmpresa estado, string mensaje)
        {
            estado.DisponibilidadFoliosNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            estado.DisponibilidadFolios = mensaje;
            estado.VencimientoCertificadoFirmaNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            estado.VencimientoCertificadoFirma = mensaje;
            estado.VencimientoCertificadoWsNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            estado.VencimientoCertificadoWs = mensaje;
            estado.VencimientoCertificadoUcfeNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            estado.VencimientoCertificadoUcfe = mensaje;
            estado.ValorUiNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            estado.ValorUi = mensaje;
        }

        /// <summary>
        /// Fills certificate, UI value and folio availability from two validations. The cajas and
        /// fecha produced by the first call feed the second, and the first may also replace the
        /// empresa instance through ref. If either result is null or either call throws, all five
        /// levels turn red with a single message. The five generation times are always stamped.
        /// </summary>
        private static void CalcularValidacionParametros(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log, bool consultaDesdeUI = false)
        {
            LogUtils.AddToLu(log, StringTable.GetString(41300));
            // Both start empty and are filled through ref by ValidarParametros;
            // ValidarParametrosCaja then receives whatever that call left in them, null included.
            DateTime? fecha = null;
            List<CajaResumido> cajas = null;
            try
            {
                try
                {
                    // Because empresa is a by-value parameter of this method, a replacement made
                    // through ref changes only the local variable. The caller keeps its own
                    // Empresa object, while the second validation and the catch's log message here
                    // use the replaced one.
                    var estadoParametros = Monitoreo.ValidarParametros(empresa.Id, ref empresa, ref cajas, ref fecha, consultaDesdeUI);
                    var estadoParametrosCaja = Monitoreo.ValidarParametrosCaja(empresa, cajas, fecha);
                    // A null from either call discards the other's result as well, so a successful
                    // first validation is never shown on its own when the per-emission-point
                    // validation fails.
                    if (estadoParametros == null || estadoParametrosCaja == null)
                    {
                        MarcarErrorValidacionParametros(estado, StringTable.GetString(41415));
                    }
                    else
                    {
                        estado.SeUtilizaMismoCertificado = estadoParametros.SeUtilizaMismoCertificado;
                        // Each Red flag maps to AlertaNivelAlta and anything else to Informativo;
                        // these components have no middle level.
                        estado.VencimientoCertificadoFirmaNivelNotificacion = estadoParametros.VencimientoCertificadoFirmaRed ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                        estado.VencimientoCertificadoFirma = estadoParametros.VencimientoCertificadoFirma;
                        estado.VencimientoCertificadoWsNivelNotificacion = estadoParametros.VencimientoCertificadoWsRed ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                        estado.VencimientoCertificadoWs = estadoParametros.VencimientoCertificadoWs;
                        // The UCFE certificate comes from the per-emission-point validation, while
                        // the signature and web-service certificates come from the first call.
                        estado.VencimientoCertificadoUcfeNivelNotificacion = estadoParametrosCaja.VencimientoCertificadoUcfeRed ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                        estado.VencimientoCertificadoUcfe = estadoParametrosCaja.VencimientoCertificadoUcfe;
                        estado.ValorUiNivelNotificacion = estadoParametros.ValorUiRed ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                        // The UI value text is kept only when it is flagged red; otherwise it is
                        // cleared.
                        estado.ValorUi = estadoParametros.ValorUiRed ? estadoParametros.ValorUi : string.Empty;
                        estado.DisponibilidadFoliosNivelNotificacion = estadoParametros.DisponibilidadFoliosRed ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                        estado.DisponibilidadFolios = estadoParametros.DisponibilidadFolios;
                        estado.DetalleDisponibilidadCae = estadoParametros.DetalleDisponibilidadCae;
                        // DisponibilidadFoliosRed keeps the raw folio flag even when the CAE check
                        // below raises the level. So a level of AlertaNivelAlta with
                        // DisponibilidadFoliosRed false means only the CAE expiry caused it.
                        estado.DisponibilidadFoliosRed = estadoParametros.DisponibilidadFoliosRed;
                        estado.VencimientoCae = estadoParametros.VencimientoCae;
                        // An expiring CAE turns folio availability red even when the number of
                        // folios is fine.
                        if (estadoParametros.VencimientoCaeRed)
                        {
                            estado.DisponibilidadFoliosNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A thrown exception uses a different string-table message than a null result,
                    // so the two failure kinds can be told apart in the report; only the exception
                    // is also written to the error log.
                    var mensaje = StringTable.GetString(41565);
                    MarcarErrorValidacionParametros(estado, mensaje);
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                // One timestamp is taken for all five so the components read as generated
                // together, on the success path and on both failure paths alike.
                var ahora = DateTime.Now;
                estado.ValorUiNivelNotificacionFechaGeneracion = ahora;
                estado.VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion = ahora;
                estado.VencimientoCertificadoWsNivelNotificacionFechaGeneracion = ahora;
                estado.VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion = ahora;
                estado.DisponibilidadFoliosNivelNotificacionFechaGeneracion = ahora;
            }
        }

        /// <summary>
        /// Starts red. It turns green only when production has not started yet, or when the last
        /// mailbox read is within the configured number of hours. With no read recorded it stays
        /// red.
        /// </summary>
        private static void CalcularFechaUltimaLecturaCorreoIntercambio(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(41728));
            // Starting red means every branch that does not lower it explicitly, including the
            // case of no recorded read, reports AlertaNivelAlta.
            estado.UltimaLecturaCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            // A production date later than the current moment turns this Informativo, whatever the
            // mailbox reads say, and the text shows that date.
            if (empresa.FechaSalidaProduccion > DateTime.Now)
            {
                estado.UltimaLecturaCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                estado.UltimaLecturaCorreoIntercambio = string.Format(StringTable.GetString(41833), empresa.FechaSalidaProduccion);
            }
            else if (empresa.UltimaLecturaCorreo.HasValue)
            {
                var ahora = DateTime.Now;
                // A value that is not a whole number makes int.Parse throw FormatException. There
                // is no catch in this method, so the exception reaches the caller and this
                // component stays red. Example: a limit of 24 with the last read 30 hours ago
                // gives red; 20 hours ago gives green.
                int horasMaximas = int.Parse(ParametroNvDeSistema.Get(StringTable.GetString(42153))?.Valor ?? StringTable.GetString(19373));
                // The comparison is strictly greater, so a read exactly at the limit still counts
                // as recent and turns green.
                if (ahora.Subtract(empresa.UltimaLecturaCorreo.Value).TotalHours > horasMaximas)
                {
                    estado.UltimaLecturaCorreoIntercambio = string.Format(StringTable.GetString(42204), empresa.UltimaLecturaCorreo.Value.ToString(StringTable.GetString(761)));
                }
                else
                {
                    estado.UltimaLecturaCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                    estado.UltimaLecturaCorreoIntercambio = StringTable.GetString(42444);
                }
            }
            else
            {
                // No recorded read at all keeps the initial AlertaNivelAlta with its own message.
                estado.UltimaLecturaCorreoIntercambio = StringTable.GetString(42642);
            }
            // Stamped outside any finally, so when int.Parse throws the generation time is not
            // updated and the previous value stays.
            estado.UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion = DateTime.Now;
        }

        /// <summary>
        /// Any pending exchange mail makes this red; zero makes it green. The singular or plural
        /// word is chosen by count == 1.
        /// </summary>
        private static void CalcularCantidadCfePendientesDeEnvioCorreoIntercambio(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(42850));
            estado.PendienteCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            // The only source of the count; there is no try here, so a failing call leaves this
            // method before the generation time is stamped.
            int cantidad = SobreEmitido.GetCountSobreEmitidoPendienteEnvio(empresa.Id);
            if (cantidad > 0)
            {
                estado.PendienteCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                // The count fills the first placeholder and the singular or plural noun the
                // second; the same two nouns are reused by the failed-mail message.
                estado.PendienteCorreoIntercambio = string.Format(StringTable.GetString(42977), cantidad, cantidad == 1 ? StringTable.GetString(43144) : StringTable.GetString(43127));
            }
            else
            {
                estado.PendienteCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                estado.PendienteCorreoIntercambio = StringTable.GetString(43153);
            }
            estado.PendienteCorreoIntercambioNivelNotificacionFechaGeneracion = DateTime.Now;
        }

        /// <summary>
        /// Failed exchange mails raise only Amarillo, not Rojo, so this component alone never turns
        /// the report red. The plural suffix is passed twice because the message uses it in two
        /// places.
        /// </summary>
        private static void CalcularCantidadCfeNoSePudoEnviarCorreoIntercambio(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(43293));
            estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelMedia;
            // Counts sobres whose exchange mail could not be sent; there is no try, so a failure
            // here propagates to the caller.
            int cantidad = SobreEmitido.GetCountSobreEmitidoNoSePudoEnviar(empresa.Id);
            if (cantidad > 0)
            {
                estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelMedia;
                // The plural text is empty for exactly one failed mail; zero never reaches this
                // branch.
                string plural = cantidad != 1 ? StringTable.GetString(43437) : "";
                estado.NoSePudoEnviarCorreoIntercambio = string.Format(StringTable.GetString(43440), new object[] { cantidad, cantidad == 1 ? StringTable.GetString(43144) : StringTable.GetString(43127), plural, plural });
            }
            else
            {
                estado.NoSePudoEnviarCorreoIntercambioNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                estado.NoSePudoEnviarCorreoIntercambio = StringTable.GetString(43628);
            }
            estado.NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion = DateTime.Now;
        }

        /// <summary>
        /// Green only when all three validator configurations exist and are enabled. A company with
        /// no configuration id counts that validator as disabled.
        /// </summary>
        private static void CalcularValidadoresHabilitados(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(43735));
            // Each configuration is loaded only when its id is present, so a missing id leaves the
            // reference null and the check below treats that validator as disabled.
            ConfiguracionValidadorCabVsDet validadorCabVsDet = null;
            if (empresa.IdConfigValidadorCabVsDet.HasValue)
                validadorCabVsDet = ConfiguracionValidadorCabVsDet.Get(empresa.IdConfigValidadorCabVsDet.Value);
            ConfiguracionValidadorImpuestos validadorImpuestos = null;
            if (empresa.IdConfigValidadorImpuestos.HasValue)
                validadorImpuestos = ConfiguracionValidadorImpuestos.Get(empresa.IdConfigValidadorImpuestos.Value);
            ConfiguracionValidadorTotales validadorTotales = null;
            if (empresa.IdConfigValidadorTotales.HasValue)
                validadorTotales = ConfiguracionValidadorTotales.Get(empresa.IdConfigValidadorTotales.Value);

            // Any single missing or disabled validator is enough for AlertaNivelAlta, and the
            // message then lists the state of all three.
            if (validadorCabVsDet == null || !validadorCabVsDet.Habilitado || validadorImpuestos == null || !validadorImpuestos.Habilitado || validadorTotales == null || !validadorTotales.Habilitado)
            {
                estado.ValidadoresHabilitadosNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                // Message arguments are in the order header-vs-detail, totals, taxes, which
                // differs from the order the configurations are loaded above.
                estado.ValidadoresHabilitados = string.Format(StringTable.GetString(43828),
                    validadorCabVsDet != null && validadorCabVsDet.Habilitado ? StringTable.GetString(44040) : StringTable.GetString(44045),
                    validadorTotales != null && validadorTotales.Habilitado ? StringTable.GetString(44040) : StringTable.GetString(44045),
                    validadorImpuestos != null && validadorImpuestos.Habilitado ? StringTable.GetString(44040) : StringTable.GetString(44045));
            }
            else
            {
                estado.ValidadoresHabilitadosNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                estado.ValidadoresHabilitados = StringTable.GetString(44072);
            }
            estado.ValidadoresHabilitadosNivelNotificacionFechaGeneracion = DateTime.Now;
        }

        /// <summary>
        /// Checks only yesterday's report, from midnight local time. Accepted is the only state
        /// that gives green; every other state, a missing report and any error leave it red.
        /// </summary>
        private static void CalcularEstadoReporteDelDiaAnterior(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(44171));
            // Returns before the try, so no generation time is stamped and the level becomes
            // SinMonitorear, which the workers and HayComponentesSinCalcular read as not yet
            // computed.
            if (!empresa.EnvioReporteDiario)
            {
                estado.ReporteDelDiaAnteriorNivelNotificacion = NivelTipoDeNotificacion.SinMonitorear;
                estado.ReporteDelDiaAnterior = StringTable.GetString(44290);
                return;
            }

            var ahora = DateTime.Now;
            // Midnight of the previous local day. Example: any time on day D gives D-1 at 00:00,
            // which is the date passed to Reporte.Get.
            var fecha = new DateTime(ahora.Year, ahora.Month, ahora.Day).AddDays(-1);
            var formatoFecha = StringTable.GetString(4679);
            var formatoFechaHora = StringTable.GetString(761);
            // Set before the try, so every path except the Aceptado case, including exceptions,
            // leaves this component red.
            estado.ReporteDelDiaAnteriorNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // Looks up the report stored for the company and yesterday's date; null means
                    // no report was generated for that day.
                    var reporte = Reporte.Get(empresa.Id, fecha);
                    if (reporte == null)
                    {
                        // A missing report for a day before production start gets its own message
                        // instead of being reported as simply missing.
                        if (empresa.FechaSalidaProduccion > fecha)
                            estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(44401), fecha.ToString(formatoFecha), empresa.FechaSalidaProduccion.ToString(formatoFecha));
                        else
                            estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(44637), fecha.ToString(formatoFecha));
                    }
                    else
                    {
                        VersionReporte version;
                        switch (reporte.Estado)
                        {
                            case EstadoReporte.EnvioEnProgreso:
                                // The null-conditional access means that when VersionReporte is
                                // null the sequence placeholder is formatted as empty text instead
                                // of throwing.
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(44710), fecha.ToString(formatoFecha), reporte?.VersionReporte?.SecuenciaEnvio);
                                break;
                            case EstadoReporte.Error:
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(44833), fecha.ToString(formatoFecha), reporte?.VersionReporte?.SecuenciaEnvio);
                                break;
                            case EstadoReporte.Rechazado:
                                // Rejected and accepted reports need a current version carrying
                                // both send and response times. Without them the throw is caught
                                // below, the error message is shown, and the level stays red.
                                version = reporte.GetCurrentVersion(false);
                                if (version == null)
                                    throw new BugException();
                                if (!version.FechaHoraEnvio.HasValue)
                                    throw new BugException();
                                if (!version.FechaHoraRespuesta.HasValue)
                                    throw new BugException();
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(44956), new object[]
                                {
                                    fecha.ToString(formatoFecha),
                                    version.SecuenciaEnvio,
                                    version.FechaHoraEnvio.Value.ToString(formatoFechaHora),
                                    version.FechaHoraRespuesta.Value.ToString(formatoFechaHora)
                                });
                                break;
                            case EstadoReporte.EnEsperaDeEnvio:
                                // This state takes SecuenciaEnvio from the report itself, not from
                                // a version, so no version has to exist.
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(45148), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio);
                                break;
                            case EstadoReporte.Aceptado:
                                // Loads the current version with argument false and applies the
                                // same three preconditions as the Rechazado case before building
                                // the text.
                                version = reporte.GetCurrentVersion(false);
                                if (version == null)
                                    throw new BugException();
                                if (!version.FechaHoraEnvio.HasValue)
                                    throw new BugException();
                                if (!version.FechaHoraRespuesta.HasValue)
                                    throw new BugException();
                                // The only assignment that lowers this level, so only an accepted
                                // report with a complete version turns the component green.
                                estado.ReporteDelDiaAnteriorNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(45257), new object[]
                                {
                                    fecha.ToString(formatoFecha),
                                    version.SecuenciaEnvio,
                                    version.FechaHoraEnvio.Value.ToString(formatoFechaHora),
                                    version.FechaHoraRespuesta.Value.ToString(formatoFechaHora)
                                });
                                break;
                            default:
                                // Any other state is shown by its enum value, with its sequence,
                                // and stays red.
                                estado.ReporteDelDiaAnterior = string.Format(StringTable.GetString(45595), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio, reporte.Estado);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The generic read-error text for that date replaces whatever the switch had
                    // set, and the level stays red from the assignment before the try.
                    var mensaje = string.Format(StringTable.GetString(45777), fecha.ToString(formatoFecha));
                    estado.ReporteDelDiaAnterior = mensaje;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                // Stamped in finally, so the generation time is updated on every path after the
                // early return, including exceptions.
                estado.ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Appends a problem entry and raises the component level but never lowers it. The
        /// effective order is Verde, then Azul, then Amarillo, then Rojo; any other starting level
        /// only moves to Rojo. Example: starting at Verde and adding Amarillo, then Azul, then Rojo
        /// gives Amarillo, still Amarillo, then Rojo.
        /// </summary>
        private static void AgregarReporteConProblemas(EstadoSituacionEmpresa estado, EstadoReporteDiario estadoReporte, Reporte reporte)
        {
            // Created on the first problem entry; when there are no entries the list is left as it
            // was.
            if (estado.ReportesDiariosConProblemas == null)
                estado.ReportesDiariosConProblemas = new List<EstadoReporteDiario>();

            // Traced with enum names: starting from AlertaNivelBaja, an AlertaNivelMedia entry
            // passes the second branch; starting from AlertaNivelMedia, only AlertaNivelAlta
            // passes the third; AlertaNivelAlta is never replaced. An Informativo entry never
            // changes the level.
            if (estado.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.Informativo && estadoReporte.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                estado.EstadoReportesNivelNotificacion = estadoReporte.NivelTipoDeNotificacion;
            else if (estado.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.AlertaNivelBaja && estadoReporte.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                estado.EstadoReportesNivelNotificacion = estadoReporte.NivelTipoDeNotificacion;
            else if (estado.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.AlertaNivelMedia && estadoReporte.NivelTipoDeNotificacion == NivelTipoDeNotificacion.AlertaNivelAlta)
                estado.EstadoReportesNivelNotificacion = estadoReporte.NivelTipoDeNotificacion;
            else if (estado.EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.AlertaNivelAlta && estadoReporte.NivelTipoDeNotificacion == NivelTipoDeNotificacion.AlertaNivelAlta)
                estado.EstadoReportesNivelNotificacion = estadoReporte.NivelTipoDeNotificacion;

            // Days with no report pass null, so their entry carries only the description and
            // level, with no id, date or sequence.
            if (reporte != null)
            {
                estadoReporte.IdReporte = reporte.Id;
                estadoReporte.FechaReporte = reporte.FechaReporte;
                estadoReporte.Secuencia = reporte.SecuenciaEnvio;
            }
            // The entry is appended whatever its level, so Informativo entries appear in the
            // detail list without moving the overall level.
            estado.ReportesDiariosConProblemas.Add(estadoReporte);
        }

        /// <summary>
        /// Adds a report log entry stamped with the current time and the user name from the string
        /// table.
        /// </summary>
        private static void InsertarBitacoraReporte(Reporte reporte, string comentario)
        {
            // FechaEntrada uses the local clock, like every other timestamp in this class. The
            // online-check branches call this right after changing or confirming a report's state,
            // so each such outcome is recorded against the report.
            var bitacora = new BitacoraReporteDiario()
            {
                IdReporte = reporte.Id,
                FechaEntrada = DateTime.Now,
                Usuario = StringTable.GetString(9734),
                Comentario = comentario
            };
            bitacora.Insert();
        }

        /// <summary>
        /// Walks every day from the one after the stored "verified up to" marker through yesterday,
        /// flags each day's report that is not settled, and moves the marker forward only across an
        /// unbroken run of verified days. Returns false only when the stop flag is cleared in the
        /// middle of the walk. Every other outcome, including errors, returns true.
        /// </summary>
        private static bool CalcularEstadoReportes(Empresa empresa, EstadoSituacionEmpresa estado, IGatewayProvider conexionDgi, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(45939));
            // Returns true before the try, so no generation time is stamped and the level stays
            // SinMonitorear for such a company.
            if (!empresa.EnvioReporteDiario)
            {
                estado.EstadoReportesNivelNotificacion = NivelTipoDeNotificacion.SinMonitorear;
                estado.EstadoReportes = StringTable.GetString(44290);
                return true;
            }

            // Starts green. Only AgregarReporteConProblemas raises it, so a walk with no problem
            // entries ends green.
            estado.EstadoReportesNivelNotificacion = NivelTipoDeNotificacion.Informativo;
            // The installation checks come after the daily-report check, so a company without
            // daily report sending gets SinMonitorear on any installation.
            var parametrosManager = ParametrosManager.GetInstance();
            // Testing and homologation installations skip the walk and never touch the marker or
            // the tax authority. The level stays green.
            if (parametrosManager.EsInstalacionDeTesting() || parametrosManager.EsInstalacionDeHomologacion())
            {
                estado.EstadoReportes = StringTable.GetString(46026);
                estado.EstadoReportesNivelNotificacionFechaGeneracion = DateTime.Now;
                return true;
            }

            var ahora = DateTime.Now;
            // Yesterday at local midnight is the inclusive upper bound of the walk; today's report
            // is never examined here.
            var ayer = new DateTime(ahora.Year, ahora.Month, ahora.Day).AddDays(-1);
            var formatoFecha = StringTable.GetString(4679);
            var nombreEmpresa = empresa.NombreFantasia ?? empresa.RazonSocial;
            // Both stay null until the first day that needs an online query, so walks without such
            // days open no connection and take no certificate.
            CertificateManager certificados = null;
            IDgiGateway gateway = null;
            // Default start when there is no usable marker. It is also the date shown by the outer
            // catch if the failure happens before the loop moves it.
            var fecha = empresa.FechaSalidaProduccion.AddDays(-1);
            try
            {
                try
                {
                    // The marker is a per-company parameter. The same object is reused further
                    // down to write the new value, so no second lookup is made.
                    var verificadoHasta = ParametroNvDeEmpresa.Get(empresa.Id, Reporte.ReportesVerificadoHasta);
                    // A missing, empty or non-8-character marker is treated as absent. The walk
                    // then covers everything from the production start date.
                    if (string.IsNullOrEmpty(verificadoHasta?.Valor) || verificadoHasta.Valor.Length != 8)
                    {
                        // conexionDgi.Logger is used even on this path, before any online query,
                        // so conexionDgi must be non-null whenever the walk is reached.
                        conexionDgi.Logger.Debug(string.Format(StringTable.GetString(46160), nombreEmpresa));
                    }
                    else
                    {
                        conexionDgi.Logger.Debug(string.Format(StringTable.GetString(46296), nombreEmpresa, verificadoHasta.Valor));
                        int anio, mes, dia;
                        // The marker is read as fixed fields: four characters of year, then two of
                        // month, then two of day. A non-numeric field sends control to the else
                        // branch and keeps the default start.
                        if (int.TryParse(verificadoHasta.Valor.Substring(0, 4), out anio) && int.TryParse(verificadoHasta.Valor.Substring(4, 2), out mes) && int.TryParse(verificadoHasta.Valor.Substring(6, 2), out dia))
                        {
                            // A month or day outside the calendar makes the DateTime constructor
                            // throw ArgumentOutOfRangeException. The outer catch then marks the
                            // whole component red.
                            fecha = new DateTime(anio, mes, dia);
                            // A marker older than production start is pulled forward, so days
                            // before the company produced anything are never walked.
                            if (fecha < empresa.FechaSalidaProduccion)
                                fecha = empresa.FechaSalidaProduccion.AddDays(-1);
                        }
                        else
                        {
                            // The unparsable marker is only logged; the walk starts from the day
                            // of production start, as if no marker existed.
                            conexionDgi.Logger.Debug(string.Format(StringTable.GetString(46397), nombreEmpresa));
                        }
                    }

                    // The marker day itself was already verified, so the walk starts the day after
                    // it. With no marker, fecha is the day before production start, so the first
                    // day checked is the production start day. Example: a marker holding day D
                    // with yesterday at D+3 checks D+1, D+2 and D+3.
                    fecha = fecha.AddDays(1);
                    // This flag is sticky. Once any day fails, it stays false for the rest of the
                    // walk. Later days that are fine no longer move the marker, and the failed day
                    // is checked again on the next run.
                    bool verificado = true;
                    // Inclusive of yesterday. When the marker already holds yesterday, fecha
                    // starts at today and the body never runs, so the level stays Informativo and
                    // the summary below uses the no-problem text.
                    while (fecha <= ayer)
                    {
                        try
                        {
                            // Each day is read on its own, so a walk over many days makes one
                            // lookup per day.
                            var reporte = Reporte.Get(empresa.Id, fecha);
                            if (reporte == null)
                            {
                                // A missing report has no object to attach, so the entry gets null
                                // and carries only a description and level.
                                AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(44637), fecha.ToString(formatoFecha)), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, null);
                                verificado = false;
                            }
                            else
                            {
                                switch (reporte.Estado)
                                {
                                    case EstadoReporte.EnvioEnProgreso:
                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(44710), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                        verificado = false;
                                        break;
                                    case EstadoReporte.Error:
                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(44833), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                        verificado = false;
                                        break;
                                    case EstadoReporte.Rechazado:
                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(46641), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                        verificado = false;
                                        break;
                                    case EstadoReporte.EnEsperaDeEnvio:
                                        // The number of documents still to be sent for that report
                                        // date changes only the wording; the level is
                                        // AlertaNivelAlta either way.
                                        int pendientes = CfeEmitido.GetPorSerEnviadosADgiParaReporte(empresa.Id, reporte.FechaReporte);
                                        string descripcion;
                                        if (pendientes == 0)
                                            descripcion = string.Format(StringTable.GetString(46779), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio);
                                        else
                                            descripcion = string.Format(StringTable.GetString(46886), new object[] { reporte.SecuenciaEnvio, fecha.ToString(formatoFecha), pendientes, pendientes == 1 ? string.Empty : StringTable.GetString(19768) });
                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = descripcion, NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                        verificado = false;
                                        break;
                                    case EstadoReporte.Aceptado:
                                        if (ParametrosManager.GetInstance().EsInstalacionDeHomologacion())
                                        {
                                            verificado = true;
                                        }
                                        else
                                        {
                                            // The current version is stored on the report so the
                                            // receiver id and sequence used in the query below
                                            // refer to it.
                                            reporte.VersionReporte = reporte.GetCurrentVersion(false);
                                            // A missing version or response time throws
                                            // BugException, which the per-day catch below turns
                                            // into a generic problem entry for that day.
                                            if (reporte.VersionReporte == null)
                                                throw new BugException();
                                            if (!reporte.VersionReporte.FechaHoraRespuesta.HasValue)
                                                throw new BugException();

                                            // Measured against DateTime.Now at this moment, not
                                            // the ahora taken at the start, so in a long walk each
                                            // day uses a slightly later reference time.
                                            TimeSpan transcurrido = DateTime.Now - reporte.VersionReporte.FechaHoraRespuesta.Value;
                                            // An accepted report is checked online only once 360
                                            // hours (15 days) have passed since the response.
                                            // Before that it counts as unverified with no problem
                                            // entry, so the marker stops here and the day is
                                            // checked again on a later run.
                                            if (transcurrido.TotalHours > 360)
                                            {
                                                // The certificate manager and the gateway are
                                                // created on first need and reused for every later
                                                // day in the same walk. Days that need no online
                                                // check never open a connection.
                                                if (certificados == null)
                                                    certificados = CertificateManager.GetInstance();
                                                // A certificate holder is taken for every day that
                                                // reaches the online query and released in the
                                                // finally below, even when the query throws.
                                                ICfeDocument certificado = certificados.GetCertificateHolderUnchecked(empresa);
                                                if (gateway == null)
                                                    gateway = conexionDgi.CreateGateway(certificado);
                                                try
                                                {
                                                    // The query is by report date and send sequence. The
                                                    // reply can hold entries for several receivers, so
                                                    // the matching entry is picked by IdReceptor below.
                                                    DatosReporte[] datos = gateway.QueryReportes(conexionDgi.Logger, certificado, reporte.FechaReporte, reporte.VersionReporte.SecuenciaEnvio, 0);
                                                    // A null or empty reply goes to the else branch
                                                    // below; only a reply with entries is searched for
                                                    // this report's receiver.
                                                    if (datos != null && datos.Length != 0)
                                                    {
                                                        bool encontrado = false;
                                                        foreach (var dato in datos)
                                                        {
                                                            // Only the entry whose receiver matches the
                                                            // version's IdReceptor decides the outcome; entries
                                                            // for other receivers are skipped.
                                                            if (dato.IdReceptor == reporte.VersionReporte.IdReceptor)
                                                            {
                                                                encontrado = true;
                                                                // The remote state is upper-cased before the
                                                                // comparison, so the string table entries it is
                                                                // compared against must be upper-case to ever match.
                                                                var estadoDgi = dato.Estado.ToUpper();
                                                                if (estadoDgi == StringTable.GetString(47376))
                                                                {
                                                                    // For this state no problem entry is added, but the
                                                                    // day stays unverified. The report is looked at
                                                                    // again on the next run.
                                                                    verificado = false;
                                                                }
                                                                else if (estadoDgi == StringTable.GetString(47381))
                                                                {
                                                                    // Only this state persists Verificado. From then on
                                                                    // the day hits the Verificado case, which does no
                                                                    // query and no listing.
                                                                    reporte.SetEstado(EstadoReporte.Aceptado);
                                                                    // This branch records the check in the report log
                                                                    // without adding a problem entry or clearing
                                                                    // verificado, so in an unbroken run the marker can
                                                                    // advance past this day.
                                                                    InsertarBitacoraReporte(reporte, StringTable.GetString(47401));
                                                                }
                                                                else if (estadoDgi == StringTable.GetString(47386))
                                                                {
                                                                    // The stored state changes to RechazadoPosterior.
                                                                    // Later walks report this day through the
                                                                    // RechazadoPosterior case without querying again.
                                                                    reporte.SetEstado(EstadoReporte.Rechazado);
                                                                    AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(47216), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                                                    verificado = false;
                                                                    InsertarBitacoraReporte(reporte, StringTable.GetString(47506));
                                                                }
                                                                else if (estadoDgi == StringTable.GetString(47391))
                                                                {
                                                                    // Same pattern as the previous branch, with its own
                                                                    // message and log text, but here the report's stored
                                                                    // state is left unchanged.
                                                                    AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(47613), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                                                    verificado = false;
                                                                    InsertarBitacoraReporte(reporte, StringTable.GetString(47831));
                                                                }
                                                                else if (estadoDgi == StringTable.GetString(47396))
                                                                {
                                                                    AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(47936), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                                                    verificado = false;
                                                                    InsertarBitacoraReporte(reporte, StringTable.GetString(48158));
                                                                }
                                                                else
                                                                {
                                                                    // An unrecognised remote state is listed with its
                                                                    // upper-cased text, so the detail shows what the tax
                                                                    // authority actually returned.
                                                                    AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(48267), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio, dato.Estado.ToUpper()), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                                                    verificado = false;
                                                                }
                                                            }

                                                            // Stops at the first matching receiver; further
                                                            // entries for the same receiver in the reply are not
                                                            // examined.
                                                            if (encontrado)
                                                                break;
                                                        }

                                                        // A reply that has entries but none for this
                                                        // receiver leaves the day unverified without listing
                                                        // it.
                                                        if (!encontrado)
                                                            verificado = false;
                                                    }
                                                    else
                                                    {
                                                        // An empty reply is listed with level Verde.
                                                        // AgregarReporteConProblemas never raises the
                                                        // overall level for a Verde entry, so the day shows
                                                        // in the detail but does not turn the component red.
                                                        // It still stops the marker.
                                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(48479), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio), NivelTipoDeNotificacion = NivelTipoDeNotificacion.Informativo }, reporte);
                                                        verificado = false;
                                                    }
                                                }
                                                finally
                                                {
                                                    // The certificate holder is taken once per day and
                                                    // released here whether the query throws or not. The
                                                    // gateway itself is kept for the next day.
                                                    certificados.ReleaseCertificateHolder(certificado);
                                                }
                                            }
                                            else
                                            {
                                                // Inside the waiting window the day is neither
                                                // listed nor verified, so the marker stops at the
                                                // day before it.
                                                verificado = false;
                                            }
                                        }
                                        break;
                                    default:
                                        // Any stored state not handled above is listed as a
                                        // problem with its enum value and breaks the verified run.
                                        AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(48737), fecha.ToString(formatoFecha), reporte.SecuenciaEnvio, reporte.Estado), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, reporte);
                                        verificado = false;
                                        break;
                                }
                            }

                            // The marker is written after each day while the run is unbroken, not
                            // once at the end. If the walk stops partway, the days already
                            // confirmed are not walked again.
                            if (verificado)
                            {
                                // A parameter row is created on the first verified day when none
                                // existed. Because verificadoHasta then holds that new object,
                                // later verified days of the same walk take the Update path.
                                bool nuevo = false;
                                if (verificadoHasta == null)
                                {
                                    verificadoHasta = new ParametroNvDeEmpresa() { IdEmpresa = empresa.Id, Nombre = Reporte.ReportesVerificadoHasta };
                                    nuevo = true;
                                }
                                // The value written here is read back on the next run by the
                                // fixed-field parse near the start of this method, so this format
                                // and that parse have to stay in step.
                                verificadoHasta.Valor = string.Format(StringTable.GetString(20381), fecha.Year, fecha.Month, fecha.Day);
                                if (nuevo)
                                    verificadoHasta.Insert();
                                else
                                    verificadoHasta.Update();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one day is logged, listed with a generic message and
                            // breaks the verified run, but the walk continues with the next day.
                            LogManager.GetLogger().Error(string.Format(StringTable.GetString(48917), fecha.ToString(formatoFecha), nombreEmpresa), ex);
                            AgregarReporteConProblemas(estado, new EstadoReporteDiario() { Descripcion = string.Format(StringTable.GetString(49073), fecha.ToString(formatoFecha)), NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta }, null);
                            verificado = false;
                        }

                        // The stop flag is checked after every day, so a long walk stops within
                        // one day's work. The finally block below still stamps the generation
                        // time.
                        fecha = fecha.AddDays(1);
                        // Returning here skips the summary text below; the outer finally still
                        // stamps the generation time.
                        if (!_ejecutarThreadProcesamiento)
                            return false;
                    }

                    // Informativo here means no entry raised the level. Informativo entries, such
                    // as an empty reply, may still be present in ReportesDiariosConProblemas.
                    if (estado.EstadoReportesNivelNotificacion == NivelTipoDeNotificacion.Informativo)
                    {
                        estado.EstadoReportes = StringTable.GetString(49207);
                    }
                    else
                    {
                        estado.EstadoReportes = StringTable.GetString(49310);
                        // With exactly one problem, its own description replaces the generic
                        // summary. With more, the generic text stays and the detail lives in
                        // ReportesDiariosConProblemas.
                        if (estado.ReportesDiariosConProblemas != null && estado.ReportesDiariosConProblemas.Count == 1 && !string.IsNullOrEmpty(estado.ReportesDiariosConProblemas[0].Descripcion))
                            estado.EstadoReportes = estado.ReportesDiariosConProblemas[0].Descripcion;
                    }
                }
                catch (Exception ex)
                {
                    // Reached by failures outside the per-day catch, such as reading the marker or
                    // building its date. fecha then shows the day the walk had reached, or the
                    // default start.
                    var mensaje = string.Format(StringTable.GetString(49073), fecha.ToString(formatoFecha));
                    estado.EstadoReportes = mensaje;
                    estado.EstadoReportesNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, nombreEmpresa), ex);
                }
            }
            finally
            {
                estado.EstadoReportesNivelNotificacionFechaGeneracion = DateTime.Now;
            }
            // Reached on every path of the walk except the early return for a cleared run flag.
            return true;
        }

        /// <summary>
        /// Red unless the count is exactly zero. A null result keeps red with its own message and
        /// clears the stored count.
        /// </summary>
        private static void CalcularCantidadSobresEncoladosParaEnvioDgi(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(49423));
            estado.SobresEncoladosDgiNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // Null means the count could not be obtained; otherwise Cantidad holds the
                    // number of queued sobres.
                    var encolados = Monitoreo.CantidadSobresEmitidosADgiEncolados(empresa.Id);
                    if (encolados != null)
                    {
                        estado.CantidadSobresEncoladosDgi = encolados.Cantidad;
                        // Three separate ifs, not else-if. Exactly one matches any count of zero
                        // or more, while a negative count matches none, keeping red and leaving
                        // the previous text.
                        if (encolados.Cantidad == 1)
                            estado.SobresEncoladosDgi = StringTable.GetString(49542);
                        if (encolados.Cantidad > 1)
                            estado.SobresEncoladosDgi = string.Format(StringTable.GetString(49651), encolados.Cantidad);
                        if (encolados.Cantidad == 0)
                        {
                            estado.SobresEncoladosDgiNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                            estado.SobresEncoladosDgi = StringTable.GetString(49768);
                        }
                    }
                    else
                    {
                        // A null result clears the count, so readers can tell a failed lookup from
                        // a real zero.
                        estado.CantidadSobresEncoladosDgi = null;
                        estado.SobresEncoladosDgi = StringTable.GetString(49883);
                    }
                }
                catch (Exception ex)
                {
                    // The catch sets only the text. The level stays AlertaNivelAlta and the stored
                    // count keeps its earlier value.
                    var mensaje = StringTable.GetString(50053);
                    estado.SobresEncoladosDgi = mensaje;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                estado.SobresEncoladosDgiNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Same rules as the tax-authority queue: zero is green, one and more than one get
        /// different texts, and null keeps red.
        /// </summary>
        private static void CalcularCantidadSobresEncoladosParaEnvioEmisores(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(50261));
            estado.SobresEncoladosEmisoresNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // Same shape as the tax-authority count, using the queue of sobres bound for
                    // emisores.
                    var encolados = Monitoreo.CantidadSobresEmitidosAEmisoresEncolados(empresa.Id);
                    if (encolados != null)
                    {
                        estado.CantidadSobresEncoladosEmisores = encolados.Cantidad;
                        if (encolados.Cantidad == 1)
                            estado.SobresEncoladosEmisores = StringTable.GetString(50391);
                        if (encolados.Cantidad > 1)
                            estado.SobresEncoladosEmisores = string.Format(StringTable.GetString(50516), encolados.Cantidad);
                        if (encolados.Cantidad == 0)
                        {
                            estado.SobresEncoladosEmisoresNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                            estado.SobresEncoladosEmisores = StringTable.GetString(50656);
                        }
                    }
                    else
                    {
                        // Unlike the tax-authority method, a null result here leaves
                        // CantidadSobresEncoladosEmisores unchanged instead of clearing it.
                        estado.SobresEncoladosEmisores = StringTable.GetString(50794);
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = StringTable.GetString(50986);
                    estado.SobresEncoladosEmisores = mensaje;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                estado.SobresEncoladosEmisoresNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Received documents still awaiting commercial approval: zero is green, anything else or a
        /// failed lookup stays red.
        /// </summary>
        private static void CalcularCantidadCfeRecibidosPendientesAprobacionComercial(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(51216));
            estado.CfePendientesAprobacionComercialNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // Null means the count could not be obtained, and only a count of exactly zero
                    // turns this green.
                    var pendientes = Monitoreo.CfeRecibidosPendienteAprobacionComercial(empresa.Id);
                    if (pendientes != null)
                    {
                        estado.CantidadCfePendientesAprobacionComercial = pendientes.Cantidad;
                        if (pendientes.Cantidad == 1)
                            estado.CfePendientesAprobacionComercial = StringTable.GetString(51364);
                        if (pendientes.Cantidad > 1)
                            estado.CfePendientesAprobacionComercial = string.Format(StringTable.GetString(51469), pendientes.Cantidad);
                        if (pendientes.Cantidad == 0)
                        {
                            estado.CfePendientesAprobacionComercialNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                            estado.CfePendientesAprobacionComercial = StringTable.GetString(51580);
                        }
                    }
                    else
                    {
                        // A null result sets only the text; the stored count keeps whatever value
                        // it had before.
                        estado.CfePendientesAprobacionComercial = StringTable.GetString(51689);
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = StringTable.GetString(51853);
                    estado.CfePendientesAprobacionComercial = mensaje;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                estado.CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Counts reception-log errors for the company through BitacoraDeRecepcion.ContarErrores.
        /// Zero is Informativo, one and more than one get different texts, and any failure keeps
        /// AlertaNivelAlta with a generic message while the stored count keeps its earlier value,
        /// since the assignment never completes.
        /// </summary>
        private static void CalcularCantidadErroresBitacoraRecepcionDiaAnterior(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(52055));
            estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // This passes the current time minus one day, time of day included, while the
                    // other previous-day checks in this class use midnight.
                    estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior = BitacoraDeRecepcion.ContarErrores(empresa.Id, DateTime.Now.AddDays(-1));
                    // Same three separate ifs as the queue counters; the text for one error is
                    // fixed, and the text for more includes the count.
                    if (estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior == 1)
                        estado.ErroresBitacoraDeRecepcionDiaAnterior = StringTable.GetString(52229);
                    if (estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior > 1)
                        estado.ErroresBitacoraDeRecepcionDiaAnterior = string.Format(StringTable.GetString(52371), estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior);
                    if (estado.CantidadDeErroresBitacoraDeRecepcionDiaAnterior == 0)
                    {
                        estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                        estado.ErroresBitacoraDeRecepcionDiaAnterior = StringTable.GetString(52521);
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = StringTable.GetString(52683);
                    estado.ErroresBitacoraDeRecepcionDiaAnterior = mensaje;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                estado.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Uses one system-wide upload date rather than a per-company one. More than 30 days old is
        /// red, more than 15 is amber, otherwise green. Example: 20 days ago gives amber, and
        /// exactly 15 days still gives green.
        /// </summary>
        private static void CalcularUltimaCargaPadronEmisores(EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(52921));
            estado.UltimaCargaPadronEmisoresNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
            try
            {
                try
                {
                    // Read from system-wide parameters, so the same date is stored on every
                    // company's status.
                    estado.FechaUltimaCargaPadronEmisores = Parametros.Get().FechaYHoraCargaXmlEmisores;
                    if (estado.FechaUltimaCargaPadronEmisores.HasValue)
                    {
                        var ahora = DateTime.Now;
                        var formatoFecha = StringTable.GetString(4679);
                        // Day counts include fractions, so a date 30.5 days old is already over
                        // the red limit.
                        if (ahora.Subtract(estado.FechaUltimaCargaPadronEmisores.Value).TotalDays > 30)
                        {
                            estado.UltimaCargaPadronEmisores = string.Format(StringTable.GetString(53063), estado.FechaUltimaCargaPadronEmisores.Value.ToString(formatoFecha));
                        }
                        else if (ahora.Subtract(estado.FechaUltimaCargaPadronEmisores.Value).TotalDays > 15)
                        {
                            estado.UltimaCargaPadronEmisoresNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelMedia;
                            estado.UltimaCargaPadronEmisores = string.Format(StringTable.GetString(53313), estado.FechaUltimaCargaPadronEmisores.Value.ToString(formatoFecha));
                        }
                        else
                        {
                            estado.UltimaCargaPadronEmisoresNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                            estado.UltimaCargaPadronEmisores = string.Format(StringTable.GetString(53563), estado.FechaUltimaCargaPadronEmisores.Value.ToString(formatoFecha));
                        }
                    }
                    else
                    {
                        // No upload ever recorded keeps the initial AlertaNivelAlta with its own
                        // message.
                        estado.UltimaCargaPadronEmisores = StringTable.GetString(53741);
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = StringTable.GetString(53975);
                    estado.UltimaCargaPadronEmisores = mensaje;
                    // Logged without the company name, unlike the other component failures in this
                    // class.
                    LogManager.GetLogger().Error(mensaje, ex);
                }
            }
            finally
            {
                estado.UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Summarises notifications created yesterday by type and state. Pending and retrying are
        /// amber, error and discarded are red, and any other state is green. The component takes
        /// the highest level seen.
        /// </summary>
        private static void CalcularNotificaciones(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(54265));
            // Starts Informativo, unlike most components here, so only the states listed in the
            // switch or an exception raise it.
            estado.NotificacionesNivelNotificacion = NivelTipoDeNotificacion.Informativo;
            var ahora = DateTime.Now;
            var ayer = new DateTime(ahora.Year, ahora.Month, ahora.Day).AddDays(-1);
            try
            {
                try
                {
                    // Each item carries a notification type, a state and a count for notifications
                    // created from yesterday's midnight.
                    var resumen = Notificacion.ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(empresa.Id, ayer);
                    if (resumen != null && resumen.Count > 0)
                    {
                        var detalle = new List<ResumenEstadoNotificacion>();
                        var nivelMaximo = NivelTipoDeNotificacion.Informativo;
                        foreach (var item in resumen)
                        {
                            var nivel = NivelTipoDeNotificacion.Informativo;
                            // States not listed keep nivel at Informativo. The switch can only
                            // raise nivelMaximo, never lower it.
                            switch (item.Estado)
                            {
                                case EstadoNotificacion.EnCola:
                                    nivel = NivelTipoDeNotificacion.AlertaNivelMedia;
                                    // The comparison uses the enum's numeric values, so the
                                    // maximum is only right while Informativo, AlertaNivelMedia and
                                    // AlertaNivelAlta are declared in increasing order.
                                    if (nivelMaximo < nivel)
                                        nivelMaximo = nivel;
                                    break;
                                case EstadoNotificacion.ErrorAlIntentarNotificar:
                                case EstadoNotificacion.DescartadoPorOtraNotificacion:
                                    nivel = NivelTipoDeNotificacion.AlertaNivelAlta;
                                    if (nivelMaximo < nivel)
                                        nivelMaximo = nivel;
                                    break;
                            }

                            // A single notification uses the format without a count;
                            // DescripcionEstadoNotificacion receives Cantidad > 1 as its plural
                            // flag in both branches.
                            if (item.Cantidad == 1)
                            {
                                detalle.Add(new ResumenEstadoNotificacion()
                                {
                                    Estado = item.Estado,
                                    Cantidad = item.Cantidad,
                                    Descripcion = string.Format(StringTable.GetString(54364), Notificacion.DescripcionTipoNotificacion(item.TipoNotificacion), Notificacion.DescripcionEstadoNotificacion(item.Estado, item.Cantidad > 1)),
                                    NivelTipoDeNotificacion = nivel,
                                    TipoNotificacion = item.TipoNotificacion
                                });
                            }
                            else
                            {
                                detalle.Add(new ResumenEstadoNotificacion()
                                {
                                    Estado = item.Estado,
                                    Cantidad = item.Cantidad,
                                    Descripcion = string.Format(StringTable.GetString(54455), item.Cantidad, Notificacion.DescripcionTipoNotificacion(item.TipoNotificacion), Notificacion.DescripcionEstadoNotificacion(item.Estado, item.Cantidad > 1)),
                                    NivelTipoDeNotificacion = nivel,
                                    TipoNotificacion = item.TipoNotificacion
                                });
                            }
                        }
                        // The overall level is the highest item level seen; the summary text is
                        // the same whatever the level, and the detail carries the breakdown.
                        estado.NotificacionesNivelNotificacion = nivelMaximo;
                        estado.Notificaciones = StringTable.GetString(54550);
                        estado.DetalleNotificaciones = detalle;
                    }
                    else
                    {
                        estado.NotificacionesNivelNotificacion = NivelTipoDeNotificacion.Informativo;
                        estado.Notificaciones = StringTable.GetString(54637);
                        // No notifications clears any previous detail, so the report does not show
                        // stale rows.
                        estado.DetalleNotificaciones = null;
                    }
                }
                catch (Exception ex)
                {
                    var mensaje = StringTable.GetString(54738);
                    // A failed lookup is red and clears the detail, so no rows from an earlier
                    // calculation remain.
                    estado.NotificacionesNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                    estado.Notificaciones = mensaje;
                    estado.DetalleNotificaciones = null;
                    LogManager.GetLogger().Error(string.Format(StringTable.GetString(41695), mensaje, empresa.NombreFantasia ?? empresa.RazonSocial), ex);
                }
            }
            finally
            {
                estado.NotificacionesNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Flags emission points that never reported, that have been silent for at least the
        /// threshold, or that have queued items. Only the first matching condition applies to each
        /// point. The summary text is set only when some point has problems.
        /// </summary>
        private static void CalcularEstadoPuntosDeEmision(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(54908));
            // Starts Informativo; only a point with problems or an exception raises it.
            estado.PuntosDeEmisionConProblemasNotificacion = NivelTipoDeNotificacion.Informativo;
            try
            {
                try
                {
                    // The list is rebuilt on every run, so points that have recovered disappear.
                    estado.PuntosDeEmisionConProblemas = new List<EstadoCajaLibUcfe>();
                    // A null or empty list leaves the level Informativo, the new empty problem
                    // list in place and the summary text unchanged.
                    var puntos = Monitoreo.ObtenerEstadoDePuntosDeEmisionConLibUcfe(empresa.Id);
                    if (puntos != null && puntos.Count > 0)
                    {
                        // The threshold comes from a system parameter; when it is absent or
                        // unparsable the default number of minutes is used.
                        var parametro = ParametroNvDeSistema.Get(Monitoreo.CantidadMinutosSinReportarTerminalReporteEstado);
                        int minutos = Monitoreo.CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto;
                        // Default wording for the threshold, kept when the parameter is absent,
                        // unparsable or not positive.
                        string tiempo = StringTable.GetString(55033);
                        // A failed TryParse sets minutos to 0, which is why the else branch
                        // restores the default. A non-positive value also falls back to the
                        // default and keeps the default wording.
                        if (parametro != null && int.TryParse(parametro.Valor, out minutos))
                        {
                            if (!(minutos > 0))
                            {
                                minutos = Monitoreo.CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto;
                            }
                            else if (minutos == 1)
                            {
                                tiempo = StringTable.GetString(55050);
                            }
                            else
                            {
                                // Example: 120 minutes gives 2 hours with no remainder (format
                                // 55067), 90 gives 1 hour and 30 (format 55137), and 150 gives 2
                                // hours and 30 (format 55090).
                                int horas = minutos / 60;
                                int resto = minutos % 60;
                                if (resto == 0)
                                    tiempo = string.Format(StringTable.GetString(55067), horas, horas == 1 ? string.Empty : StringTable.GetString(19768));
                                else if (horas == 1)
                                    tiempo = string.Format(StringTable.GetString(55137), resto, resto == 1 ? string.Empty : StringTable.GetString(19768));
                                else
                                    tiempo = string.Format(StringTable.GetString(55090), horas, resto, resto == 1 ? string.Empty : StringTable.GetString(19768));
                            }
                        }
                        else
                        {
                            minutos = Monitoreo.CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto;
                        }

                        foreach (var punto in puntos)
                        {
                            bool conProblemas = false;
                            // The three checks are chained with else-if, so a point that never
                            // reported is flagged for that alone even if it also has queued items.
                            if (!punto.FechaUltimoInforme.HasValue)
                            {
                                punto.NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                                punto.Descripcion = string.Format(StringTable.GetString(55178), punto.CodigoTerminal, punto.CodigoComercio, punto.NombreSucursal);
                                estado.PuntosDeEmisionConProblemas.Add(punto);
                                conProblemas = true;
                            }
                            else if (punto.CantidadDeMinutosSinReportar.HasValue && punto.CantidadDeMinutosSinReportar.Value >= minutos)
                            {
                                // The last report time is passed as separate parts, year through
                                // second, so the message format decides how it is shown.
                                var ultimoInforme = punto.FechaUltimoInforme.Value;
                                punto.NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                                punto.Descripcion = string.Format(StringTable.GetString(55324), new object[]
                                {
                                    punto.CodigoTerminal, punto.CodigoComercio, punto.NombreSucursal, tiempo,
                                    ultimoInforme.Year, ultimoInforme.Month, ultimoInforme.Day,
                                    ultimoInforme.Hour, ultimoInforme.Minute, ultimoInforme.Second
                                });
                                estado.PuntosDeEmisionConProblemas.Add(punto);
                                conProblemas = true;
                            }
                            else if (punto.FechaEncoladoMasAntiguo.HasValue)
                            {
                                // Any queued item makes the point a problem, whatever its age; the
                                // oldest queued date is shown in the description.
                                punto.NivelTipoDeNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                                punto.Descripcion = string.Format(StringTable.GetString(55616), punto.CodigoTerminal, punto.CodigoComercio, punto.NombreSucursal, punto.FechaEncoladoMasAntiguo.Value);
                                estado.PuntosDeEmisionConProblemas.Add(punto);
                                conProblemas = true;
                            }

                            if (conProblemas)
                            {
                                // The summary text is the same for any number of problem points;
                                // the detail lives in PuntosDeEmisionConProblemas.
                                estado.PuntosDeEmisionConProblemasNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                                estado.EstadoPuntosDeEmision = StringTable.GetString(55764);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure sets red with a generic text; points added to the list before the
                    // failure stay in it.
                    var mensaje = StringTable.GetString(55865);
                    estado.PuntosDeEmisionConProblemasNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                    estado.EstadoPuntosDeEmision = mensaje;
                    LogManager.GetLogger().Error(mensaje, ex);
                }
            }
            finally
            {
                estado.PuntosDeEmisionConProblemasNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// Reports the first calendar month of production. Before production it is green with the
        /// start date. While that month is open, a zero document count is red with fewer than 30
        /// days left, amber with fewer than 60, otherwise blue. After the month it is green.
        /// </summary>
        private static void CalcularTiempoTransicion(Empresa empresa, EstadoSituacionEmpresa estado, LogUnit log)
        {
            LogUtils.AddToLu(log, StringTable.GetString(56011));
            // Starts Informativo; only a zero document count while the first production month is
            // still open raises it.
            estado.PeriodoTransicionNivelNotificacion = NivelTipoDeNotificacion.Informativo;
            var salidaProduccion = empresa.FechaSalidaProduccion;
            // Before production the text carries the start date parts, and no generation time is
            // stamped on this branch.
            if (salidaProduccion > DateTime.Now)
            {
                estado.PeriodoTransicion = string.Format(StringTable.GetString(56124), salidaProduccion.Year, salidaProduccion.Month, salidaProduccion.Day);
            }
            else
            {
                // The window runs from the first day of the production month to the first day of
                // the next month. The Kind of the production date is kept so comparisons with
                // DateTime.Now stay in the same clock.
                var inicio = new DateTime(salidaProduccion.Year, salidaProduccion.Month, 1, 0, 0, 0, salidaProduccion.Kind);
                // The window is one calendar month from the first of the production month. A start
                // late in a month therefore leaves only the few remaining days in the window.
                var fin = inicio.AddMonths(1);
                if (fin > DateTime.Now)
                {
                    // Counts up to the last day of the month, which is the day before fin.
                    int cantidad = empresa.ContarCfeEmitidoEnRangoFechas(inicio, fin.AddDays(-1));
                    // Any document emitted in the window keeps the level Informativo, however much
                    // time is left.
                    if (cantidad == 0)
                    {
                        // Example: with 10 days left in the window and no documents emitted, the
                        // level becomes AlertaNivelAlta.
                        if ((fin - DateTime.Now).TotalDays < 30)
                            estado.PeriodoTransicionNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelAlta;
                        else if ((fin - DateTime.Now).TotalDays < 60)
                            estado.PeriodoTransicionNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelMedia;
                        else
                            estado.PeriodoTransicionNivelNotificacion = NivelTipoDeNotificacion.AlertaNivelBaja;
                    }
                    // The text includes the count, zero included, after the production date parts.
                    estado.PeriodoTransicion = string.Format(StringTable.GetString(56209), new object[] { salidaProduccion.Year, salidaProduccion.Month, salidaProduccion.Day, cantidad });
                }
                else
                {
                    // Once the window has closed, the text names the start date and the level
                    // stays Informativo.
                    estado.PeriodoTransicion = string.Format(StringTable.GetString(56367), salidaProduccion.Year, salidaProduccion.Month, salidaProduccion.Day);
                }
                // Stamped only on the production branches, so before production the previous
                // generation time is kept.
                estado.PeriodoTransicionNivelNotificacionFechaGeneracion = DateTime.Now;
            }
        }

        /// <summary>
        /// One queued request. It carries the gateway provider so the daily-report worker can query
        /// the tax authority for the company that asked.
        /// </summary>
        internal class QueueItem
        {
            /// <summary>
            /// The company object as given at request time; the workers compute from this object
            /// and do not reload it.
            /// </summary>
            public Empresa Empresa { get; set; }
            /// <summary>
            /// EnqueueComponent's Contains check keys on this value together with the company's
            /// Rut.
            /// </summary>
            public ComponenteEstadoSituacionEmpresa Componente { get; set; }
            /// <summary>
            /// Only the daily-report worker reads it; the processing worker never uses this
            /// property.
            /// </summary>
            public IGatewayProvider AdministradorConectoresDgi { get; set; }
        }
    }
}
