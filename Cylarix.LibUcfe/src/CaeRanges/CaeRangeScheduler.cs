/*
 * Keeps a reserve of CAE number ranges for every configured CFE type by queueing range requests
 * and sending them to the UCFE server. One timer checks each type's available numbers against its
 * minimum reserve, enqueues a request when a type runs short, and then drains the queue. A second
 * timer drains pending requests on its own interval. Both checks run once at Start, and all of
 * this work runs under one lock so checking and queue processing never overlap.
 */
using System;
using System.Linq;
using Cylarix.LibUcfe.Dal;
using Cylarix.LibUcfe.Entities;
using Timer = System.Timers.Timer;

namespace CaeRanges
{
    class CaeRangeScheduler
    {
        private readonly PosSession posContext;
        private readonly CaeRangeRepository database;
        
        /// <summary>
        /// Guards Start, Stop and both checks, since timer callbacks arrive on pool threads and
        /// could otherwise process the same queued requests concurrently.
        /// </summary>
        private readonly object syncController = new object();
        private Timer timerRangosCae;
        private Timer timerCola;

        public CaeRangeScheduler(PosSession posContext, UcfeServer ucfeServerController, CaeRangeRepository database)
        {
            this.posContext = posContext;
            this.database = database;
            UcfeServerController = ucfeServerController;
        }

        private UcfeServer UcfeServerController { get; set; }

        public void Start()
        {
            lock (syncController)
            {
                // A null timer means the scheduler is stopped, so repeated Start calls do nothing.
                if (timerRangosCae == null)
                {
                    // Verificar al inicializar
                    HayProblemaRangosCae();
                    VerificarCola();
                    
                    // System.Timers.Timer takes its interval in milliseconds.
                    timerRangosCae = new Timer(posContext.PosConfiguration.RangosCaeIntervaloChequeo);
                    timerRangosCae.Elapsed += TimerHandlerRangosCae;
                    timerCola = new Timer(posContext.PosConfiguration.RangosCaeIntervaloProcesamientoCola);
                    timerCola.Elapsed += TimerHandlerCola;
                    
                    timerRangosCae.Start();
                    timerCola.Start();
                }
            }
        }

        public void Stop()
        {
            lock (syncController)
            {
                if (timerRangosCae != null)
                {
                    timerRangosCae.Enabled = false;
                    timerCola.Enabled = false;
                    
                    timerRangosCae.Stop();
                    timerCola.Stop();
                    // Clearing the fields lets a later Start build fresh timers.
                    timerRangosCae = null;
                    timerCola = null;
                }
            }
        }

        private void TimerHandlerCola(object sender, System.Timers.ElapsedEventArgs e)
        {
            // While the server is inactive the tick is skipped; the timer keeps running, so the
            // work resumes on a later tick.
            if (!UcfeServerController.IsActive)
            {
                return;
            }
            
            try
            {
                // Disabling the timer while the queue is processed keeps the next Elapsed from
                // firing mid-run; the finally re-enables it even when processing throws.
                timerCola.Enabled = false;
                try
                {
                    VerificarCola();
                }
                finally
                {
                    timerCola.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                posContext.Logger.Error(Resources.ErrorControlandoColaSolicitudRangosCAE, ex);
            }
        }

        private void VerificarCola()
        {
            lock (syncController)
            {
                ProcesarSolicitudesCae();
            }
        }

        private void TimerHandlerRangosCae(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!UcfeServerController.IsActive)
            {
                return;
            }
            
            try
            {
                timerRangosCae.Enabled = false;
                try
                {
                    HayProblemaRangosCae();
                }
                finally
                {
                    timerRangosCae.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                posContext.Logger.Error(Resources.ErrorControlandoRangosCAEDisponibles, ex);
            }
        }

        private void HayProblemaRangosCae()
        {
            lock (syncController)
            {
                // The non-short-circuit | evaluates every type, so each short type gets enqueued.
                // With types A and B both short, || would stop after A and leave B unqueued.
                var mensajeEstadoCae = posContext.PosConfiguration.CfeTypes
                    .Aggregate(false, (acumula, cfeType) => ProblemaRangosCae(cfeType) | acumula);  // Todos los tipos CFE configurados
                if (mensajeEstadoCae)
                {
                    ProcesarSolicitudesCae();
                }
            }
        }

        private void ProcesarSolicitudesCae()
        {
            // At most RangosCaeMaxProcesamientoCola requests are handled per pass; the rest wait
            // for the next tick.
            foreach (var solicitud in database.GetPendingRangeRequests(posContext.PosConfiguration.RangosCaeMaxProcesamientoCola))
            {
                ProcesarSolicitudCae(solicitud);
            }
        }

        private bool ProblemaRangosCae(int cfeType)
        {
            var configuracion = posContext.PosConfiguration;

            // Si este CFE tiene configuración de reservas
            var algunProblemaCae = false;
            // A minimum reserve of 0 turns the check off, and an existing pending request prevents
            // a duplicate. With a minimum of 100, 40 numbers left and nothing pending, a request
            // is enqueued and true is returned.
            if (configuracion.RangoReservaMinima(cfeType) > 0 && !database.HasPendingRequest(cfeType) && database.CountAvailableNumbers(cfeType) < configuracion.RangoReservaMinima(cfeType))
            {
                database.EnqueueRangeRequest(cfeType);
                algunProblemaCae = true;
            }

            return algunProblemaCae;
        }

        private void ProcesarSolicitudCae(SolicitudRangosCae solicitud)
        {
            try
            {
                if (solicitud != null)
                {
                    // The response is cast to RangoCae; any exception here, including a failed
                    // cast, is caught below.
                    var solicitudProcesada = (RangoCae)UcfeServerController.SendRequest(new CaeRangeRequest
                    {
                        Solicitud = solicitud
                    }, 30000);

                    // A null response leaves the request queued, so it is retried on a later pass.
                    if (solicitudProcesada != null)
                    {
                        database.InsertRangeAndClearQueue(solicitud.CfeType, solicitudProcesada, solicitud);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged per request, so one failure does not stop the rest of the
                // batch.
                posContext.Logger.Error(string.Format(Resources.ErrorObteniendoSolicitudRangosCAE, e.Message), e);
            }
        }
    }
}
