/*
 * Four Quartz jobs are defined here, plus a member-less job class in the Reports namespace, and
 * each runs with DisallowConcurrentExecution on top of the shared EsqueletoDeTrabajoPlanificable
 * base, which supplies Logger. The issuer job picks the first enabled company whose production
 * date has passed and whose certificate can be obtained. It uses that certificate to download a
 * compressed issuer XML through a lazily built gateway, then stores the result and the new load
 * time in one transaction and mails the outcome. The upgrade job loops over pending background
 * processes, dispatching each by name to a DAL routine that can be interrupted through a
 * controller delegate. The usage job reads one system parameter and runs a per-company count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Quartz;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Declares no members, so every behaviour of this job, including Execute, comes from the base
    /// class.
    /// </summary>
    [DisallowConcurrentExecution]
    internal class CaeSynchronizationJob : BelreVex.Cfe.Core.EsqueletoDeTrabajoPlanificable
    {
    }
}

namespace BelreVex.Cfe.Core
{
    [DisallowConcurrentExecution]
    public class TrabajoDeActualizacionEstadoSituacionEmpresa : EsqueletoDeTrabajoPlanificable
    {
        /// <summary>
        /// The override has an empty body, so each firing of this job does nothing beyond what the
        /// scheduler itself does.
        /// </summary>
        public override void Execute(IJobExecutionContext context)
        {
        }
    }

    [DisallowConcurrentExecution]
    public class TrabajoDeActualizacionAutomaticaEmisores : EsqueletoDeTrabajoPlanificable
    {
        /// <summary>
        /// Built on first access through GatewayProvider and then reused for the life of this job
        /// instance.
        /// </summary>
        private IGatewayProvider _gatewayProvider;
        private readonly object _gatewayProviderLock = new object();

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the provider exists,
        /// and the second test inside the lock stops two threads from each creating a
        /// SenderFactory.
        /// </summary>
        private IGatewayProvider GatewayProvider
        {
            get
            {
                if (_gatewayProvider == null)
                {
                    lock (_gatewayProviderLock)
                    {
                        if (_gatewayProvider == null)
                        {
                            _gatewayProvider = new SenderFactory(Logger);
                        }
                    }
                }
                return _gatewayProvider;
            }
        }

        public override void Execute(IJobExecutionContext context)
        {
            // Set before the try so the catch block can pass a date to the failure mail even when
            // the error happens before the real window start is computed.
            DateTime fechaDesde = DateTime.Now;
            try
            {
                DateTime dtInicio = DateTime.Now;
                Logger.Info(StringTable.Get(74482));

                Parametros parametros = ParametrosManager.GetInstance().GetParametros();
                // A null parameter set only logs and returns, without sending a mail, unlike the
                // later early exits.
                if (parametros == null)
                {
                    Logger.Info(StringTable.Get(74712));
                    return;
                }
                if (!parametros.FechaYHoraCargaAutoXmlEmisores.HasValue)
                {
                    Logger.Error(StringTable.Get(74966));
                    return;
                }
                // Enforces at least 120 minutes between automatic loads; for example, with the
                // last load at 10:00, a run at 11:30 (90 minutes) returns, while one at 12:05 (125
                // minutes) continues.
                if ((DateTime.Now - parametros.FechaYHoraCargaAutoXmlEmisores.Value).TotalMinutes < 120d)
                {
                    Logger.Info(StringTable.Get(75394));
                    return;
                }
                if (string.IsNullOrEmpty(parametros.UrlWebServiceConsultaDgi))
                {
                    Logger.Error(StringTable.Get(75666));
                    return;
                }
                // The requested window starts 70 minutes before the recorded last load, so a last
                // load at 10:00 asks for issuers from 08:50 on.
                fechaDesde = parametros.FechaYHoraCargaAutoXmlEmisores.Value.AddMinutes(-70d);

                List<Empresa> empresas = Empresa.GetAll();
                if (empresas == null || empresas.Count == 0)
                {
                    string strMensaje = StringTable.Get(13508);
                    // Every non-success exit that mails passes -1 as the count, while the success
                    // path passes the real total.
                    GeneradorNotificacionMail.NotificarFinActualizacionAutoPadronEmisores(Logger, -1, strMensaje, fechaDesde);
                    Logger.Info(strMensaje);
                    return;
                }

                CertificateManager certificateManager = CertificateManager.GetInstance();
                // Declared outside the try so the finally block can release whatever certificate
                // holder was obtained, and it stays null if none was.
                ICfeDocument certificado = null;
                int cantidadAltas;
                int cantidadModificaciones;
                string detalle;
                try
                {
                    // Takes the first company that is explicitly not disabled (a null
                    // Deshabilitada is skipped too), whose production date is already past, and
                    // whose certificate can be fetched; an ApplicationException from the fetch is
                    // ignored and the search moves on.
                    foreach (Empresa empresa in empresas)
                    {
                        if (!empresa.Deshabilitada.HasValue || empresa.Deshabilitada.Value)
                        {
                            continue;
                        }
                        if (empresa.FechaSalidaProduccion < DateTime.Now)
                        {
                            try
                            {
                                certificado = certificateManager.GetCertificateHolderUnchecked(empresa);
                            }
                            catch (ApplicationException)
                            {
                            }
                            if (certificado != null)
                            {
                                Logger.Info(string.Format(StringTable.Get(75968), empresa.Rut, empresa.NombreFantasia ?? empresa.RazonSocial));
                                break;
                            }
                        }
                    }

                    if (certificado == null)
                    {
                        string strMensaje = StringTable.Get(76202);
                        GeneradorNotificacionMail.NotificarFinActualizacionAutoPadronEmisores(Logger, -1, strMensaje, fechaDesde);
                        Logger.Warn(strMensaje);
                        return;
                    }

                    // Captured before the download and stored as the new load time, so the next
                    // window is measured from when this request started.
                    DateTime dtCarga = DateTime.Now;
                    // An empty download or an empty decompressed XML raises an
                    // ApplicationException, which goes through the finally release and then to the
                    // outer catch that sends the failure mail.
                    string xmlComprimido = GatewayProvider.CreateGateway(certificado).GetIssuersXml(Logger, certificado, fechaDesde);
                    if (string.IsNullOrEmpty(xmlComprimido))
                    {
                        throw new ApplicationException(StringTable.Get(76498));
                    }
                    string xmlEmisores = ZlibUtils.DescomprimirXmlRucEmisores(xmlComprimido);
                    if (string.IsNullOrEmpty(xmlEmisores))
                    {
                        throw new ApplicationException(StringTable.Get(76498));
                    }

                    // Processing the XML and updating both load timestamps share one transaction,
                    // so if any step throws, the commit is not reached and the stored last-load
                    // time does not advance.
                    using (ITransactionDescriptor transaccion = DalServices.GetTransactionDescriptor(true))
                    {
                        StringBuilder sbDetalle = new StringBuilder();
                        DalServices.ProcesarArchivoEmisoresDgi(transaccion, xmlEmisores, ParametrosManager.GetInstance().EsInstalacionDeTesting(), out cantidadAltas, out cantidadModificaciones, (UcfeDatabase)null, sbDetalle);
                        detalle = sbDetalle.ToString();
                        DalServices.ActualizarUltimaFechaYHoraCargaAutoXmlEmisores(transaccion, 1, dtCarga);
                        DalServices.ActualizarUltimaFechaYHoraCargaXmlEmisores(transaccion, 1, dtCarga);
                        transaccion.Transaction.Commit();
                    }
                }
                finally
                {
                    certificateManager.ReleaseCertificateHolder(certificado);
                }

                // Runs only after the commit and the certificate release, so it is skipped
                // whenever the load fails.
                ParametrosManager.GetInstance().ForzarActualizacion();

                StringBuilder sbResultado = new StringBuilder(StringTable.Get(76646));
                // The total chooses the message: 0 gives the "nothing new" text, 1 the singular
                // text, and, for example, 3 additions plus 2 changes gives 5 formatted into the
                // plural text.
                int cantidadTotal = cantidadAltas + cantidadModificaciones;
                if (cantidadTotal == 0)
                {
                    sbResultado.Append(string.Format(StringTable.Get(76798), fechaDesde.Year, fechaDesde.Month, fechaDesde.Day, fechaDesde.Hour, fechaDesde.Minute, fechaDesde.Second));
                }
                else
                {
                    sbResultado.Append(string.Format(StringTable.Get(77040), fechaDesde.Year, fechaDesde.Month, fechaDesde.Day, fechaDesde.Hour, fechaDesde.Minute, fechaDesde.Second));
                    sbResultado.Append(cantidadTotal == 1 ? StringTable.Get(77263) : string.Format(StringTable.Get(77198), cantidadTotal));
                    // The processing detail is appended after a blank line only when it is
                    // non-empty.
                    if (!string.IsNullOrEmpty(detalle))
                    {
                        sbResultado.AppendLine();
                        sbResultado.AppendLine();
                        sbResultado.Append(detalle);
                    }
                }
                Logger.Info(sbResultado.ToString());
                GeneradorNotificacionMail.NotificarFinActualizacionAutoPadronEmisores(Logger, cantidadTotal, detalle, fechaDesde);

                DateTime dtFin = DateTime.Now;
                TimeSpan duracion = dtFin.Subtract(dtInicio);
                // Milliseconds / 10 turns the 0–999 millisecond part into hundredths, so 2.345 s
                // shows 2 seconds and 34; Hours is the hour component only, so days are not shown.
                string strDuracion = string.Format(StringTable.Get(8888), duracion.Hours, duracion.Minutes, duracion.Seconds, duracion.Milliseconds / 10);
                Logger.Info(StringTable.Get(77320) + dtInicio.ToString(StringTable.Get(761)) + StringTable.Get(14688) + dtFin.ToString(StringTable.Get(761)) + StringTable.Get(9207) + strDuracion + StringTable.Get(9244));
            }
            catch (Exception ex)
            {
                string strMensaje = StringTable.Get(77590);
                // The mail attempt has its own empty catch so a mail failure cannot keep the
                // original exception from being logged below.
                try
                {
                    GeneradorNotificacionMail.NotificarFinActualizacionAutoPadronEmisores(Logger, -1, string.Format(StringTable.Get(77766), strMensaje, ex.Message), fechaDesde);
                }
                catch { ; }
                Logger.Error(strMensaje, ex);
            }
        }
    }

    [DisallowConcurrentExecution]
    public class TrabajoDeActualizacionBackgroundPorUpgrade : EsqueletoDeTrabajoPlanificable
    {
        public override void Execute(IJobExecutionContext context)
        {
            // Kept outside the try so the catch can record the error on the process that was
            // running when it failed.
            ProcesoActualizacionBackground proceso = null;
            try
            {
                // This descriptor is only used to look up pending processes; every state write
                // below opens and commits its own transaction.
                using (ITransactionDescriptor transaccion = DalServices.GetTransactionDescriptor(false))
                {
                    proceso = DalServices.ObtenerPrimerProcesoActualizacionBackgroundPendiente(transaccion);
                    if (proceso != null)
                    {
                        DateTime dtInicio = DateTime.Now;
                        Logger.Info(StringTable.Get(77783));
                        // Its ContinuarProcesoActualizacion is checked before each process and is
                        // also passed to the upgrade routines as a delegate, so they can stop
                        // partway.
                        ControladorDeEjecucionTrabajoPlanificable controlador = new ControladorDeEjecucionTrabajoPlanificable(context, this);

                        // Runs pending processes one at a time until none is returned, the
                        // controller says to stop, or a process reports it did not finish.
                        while (proceso != null)
                        {
                            if (!controlador.ContinuarProcesoActualizacion())
                            {
                                break;
                            }
                            // The first-run date is set only once, so it survives later firings
                            // that resume the same process.
                            if (!proceso.FechaPrimeraEjecucion.HasValue)
                            {
                                proceso.FechaPrimeraEjecucion = DateTime.Now;
                            }
                            // The count is nullable: null + 1 is null, which GetValueOrDefault
                            // turns into 1, while 4 becomes 5.
                            proceso.CantidadEjecuciones = (proceso.CantidadEjecuciones + 1).GetValueOrDefault(1);

                            // A false result leaves the loop before the end date and completion
                            // comment are set.
                            if (!EjecutarProceso(proceso, controlador, context))
                            {
                                break;
                            }

                            proceso.FechaFinalizacion = DateTime.Now;
                            proceso.Comentarios = StringTable.Get(78059);
                            // The completion state is committed on its own before the
                            // notification, so a mail failure cannot roll it back, although it
                            // still reaches the outer catch.
                            using (ITransactionDescriptor transaccionEstado = DalServices.GetTransactionDescriptor(IsolationLevel.ReadCommitted))
                            {
                                DalServices.ActualizarEstadoProcesoActualizacionBackground(transaccionEstado, proceso);
                                transaccionEstado.Transaction.Commit();
                                NotificarFinProceso(proceso);
                            }
                            // Looked up again after the completion commit; the loop ends when no
                            // pending process is returned.
                            proceso = DalServices.ObtenerPrimerProcesoActualizacionBackgroundPendiente(transaccion);
                        }

                        DateTime dtFin = DateTime.Now;
                        TimeSpan duracion = dtFin.Subtract(dtInicio);
                        string strDuracion = string.Format(StringTable.Get(8888), duracion.Hours, duracion.Minutes, duracion.Seconds, duracion.Milliseconds / 10);
                        // The timing summary is written only when a pending process existed at the
                        // start of this firing.
                        Logger.Info(StringTable.Get(78156) + dtInicio.ToString(StringTable.Get(761)) + StringTable.Get(16314) + dtFin.ToString(StringTable.Get(761)) + StringTable.Get(9207) + strDuracion + StringTable.Get(9244));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(StringTable.Get(78468), ex);
                // Exceptions other than SQL errors from a process reach here and get an end date
                // with the message and stack trace, unlike the SQL case in EjecutarProceso;
                // storing and notifying that end are best effort, while the error mail is sent
                // either way.
                if (proceso != null)
                {
                    try
                    {
                        proceso.FechaFinalizacion = DateTime.Now;
                        proceso.Comentarios = string.Format(StringTable.Get(78666), ex.Message, Environment.NewLine, ex.StackTrace);
                        using (ITransactionDescriptor transaccionEstado = DalServices.GetTransactionDescriptor(true))
                        {
                            DalServices.ActualizarEstadoProcesoActualizacionBackground(transaccionEstado, proceso);
                            transaccionEstado.Transaction.Commit();
                            NotificarFinProceso(proceso);
                        }
                    }
                    catch { ; }
                    NotificarErrorProceso(proceso, ex);
                }
            }
        }

        /// <summary>
        /// Thin wrapper that passes this job's Logger to the mail helper.
        /// </summary>
        private void NotificarErrorProceso(ProcesoActualizacionBackground proceso, Exception ex)
        {
            GeneradorNotificacionMail.NotificarErrorProcesoActualizacionSegundoPlano(Logger, proceso, ex);
        }

        /// <summary>
        /// Thin wrapper that passes this job's Logger to the mail helper.
        /// </summary>
        private void NotificarFinProceso(ProcesoActualizacionBackground proceso)
        {
            GeneradorNotificacionMail.NotificarFinProcesoActualizacionSegundoPlano(Logger, proceso);
        }

        /// <summary>
        /// Dispatches on the lowercased process name and returns what the chosen DAL routine
        /// returns; a null name throws a NullReferenceException, which goes to Execute's general
        /// catch rather than the SqlException handler.
        /// </summary>
        private bool EjecutarProceso(ProcesoActualizacionBackground proceso, ControladorDeEjecucionTrabajoPlanificable controlador, IJobExecutionContext context)
        {
            try
            {
                // Only the stored name is lowercased, so each table entry is compared exactly as
                // stored; the first match in this chain wins, and a new upgrade routine needs its
                // own branch here.
                if (proceso.Nombre.ToLower() == StringTable.Get(78783))
                {
                    return DalServices.UpgradeCfeRecibido20141018(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(78854))
                {
                    return DalServices.UpgradeCfeEmitido20141018(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(78923))
                {
                    return DalServices.UpgradeCfeEmitido20161102_2(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(78992))
                {
                    return DalServices.CorregirReferenciaSobreBitacoraRecepcion20161102_4(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79109))
                {
                    return DalServices.UpgradeCfeEmitido20180213_1(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79178))
                {
                    return DalServices.CargarTablaRetencionResguardo20191104_1(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79289))
                {
                    return DalServices.CompresionSobresEmitidos20191202_1(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79368))
                {
                    return DalServices.UpgradeCfeRecibido20211019_1(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79439))
                {
                    return DalServices.UpgradeCfeEmitido20220420(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79508))
                {
                    return DalServices.UpgradeCfeEmitido20220728(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79577))
                {
                    return DalServices.UpgradeCfeEmitido20220801(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                if (proceso.Nombre.ToLower() == StringTable.Get(79646))
                {
                    return DalServices.UpgradeCfeRecibido20220808(Logger, new ContinuarProcesoActualizacion(controlador.ContinuarProcesoActualizacion), proceso);
                }
                // An unmatched name returns true, so the caller marks that process finished
                // without running any routine.
                return true;
            }
            catch (SqlException ex)
            {
                // -2: timeout de la consulta
                if (ex.Number == -2)
                {
                    Logger.Info(StringTable.Get(79776) + proceso.Nombre + StringTable.Get(79920), ex);
                }
                else
                {
                    // Error numbers other than -2 are logged at error level instead of info; both
                    // paths reach the same false return.
                    Logger.Error(StringTable.Get(80027) + proceso.Nombre + StringTable.Get(16045), ex);
                }
                // Any SQL error returns false, which stops the loop and leaves the process
                // without an end date, so a later firing runs it again.
                return false;
            }
            finally
            {
                // This store also saves the run count and first-run date set by the caller. It is
                // skipped when there is no context (Quartz 3 always gives the fire time).
                if (context != null)
                {
                    // Elapsed time is measured from the job's firing, not from this process's
                    // start, and truncated to whole minutes: fired at 02:00 and returning at
                    // 02:45:50 adds 45.
                    TimeSpan transcurrido = DateTimeOffset.UtcNow - context.FireTimeUtc;
                    using (ITransactionDescriptor transaccion = DalServices.GetTransactionDescriptor(IsolationLevel.ReadCommitted))
                    {
                        // A null total starts at the elapsed minutes; an existing total of 120
                        // with 45 elapsed becomes 165.
                        proceso.TiempoTotalEjecucionEnMin = proceso.TiempoTotalEjecucionEnMin.HasValue
                            ? proceso.TiempoTotalEjecucionEnMin + (int)transcurrido.TotalMinutes
                            : (int)transcurrido.TotalMinutes;
                        // Because this runs in finally, an exception thrown by this store replaces
                        // any exception already leaving the try.
                        DalServices.ActualizarEstadoProcesoActualizacionBackground(transaccion, proceso);
                        transaccion.Transaction.Commit();
                    }
                }
            }
        }
    }

    [DisallowConcurrentExecution]
    public class TrabajoDeCalculoSumarioUso : EsqueletoDeTrabajoPlanificable
    {
        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                DateTime dtInicio = DateTime.Now;
                Logger.Info(StringTable.Get(80191));

                using (ITransactionDescriptor transaccion = DalServices.GetTransactionDescriptor(false))
                {
                    // The flag is true only when the parameter exists and its uppercased value
                    // equals the table entry; a missing parameter gives false, and a null Valor
                    // throws into the catch below.
                    ParametroNvDeSistema parametro = DalServices.GetParametroNvDeSistema(transaccion, StringTable.Get(80451));
                    bool valorParametro = parametro != null && parametro.Valor.ToUpper() == StringTable.Get(80500);
                    // Passes the fixed 6 and the parameter flag straight to the DAL count.
                    DalServices.CalcularCantidadCfePorEmpresa(transaccion, 6, valorParametro);
                }

                DateTime dtFin = DateTime.Now;
                TimeSpan duracion = dtFin.Subtract(dtInicio);
                string strDuracion = string.Format(StringTable.Get(8888), duracion.Hours, duracion.Minutes, duracion.Seconds, duracion.Milliseconds / 10);
                Logger.Info(StringTable.Get(80509) + dtInicio.ToString(StringTable.Get(761)) + StringTable.Get(16314) + dtFin.ToString(StringTable.Get(761)) + StringTable.Get(9207) + strDuracion + StringTable.Get(9244));
            }
            catch (Exception ex)
            {
                // After logging, the failure mail is sent without its own try, so an exception
                // from it leaves Execute.
                Logger.Error(StringTable.Get(80805), ex);
                GeneradorNotificacionMail.ErrorSumarioDeUso(Logger);
            }
        }
    }
}
