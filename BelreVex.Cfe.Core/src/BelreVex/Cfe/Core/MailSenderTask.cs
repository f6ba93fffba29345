/*
 * Runs one pass of a mail-sending task: it first works through the queue of system notifications,
 * then loads the companies and lets one or more threads take them one at a time from a shared
 * list. For each company with usable SMTP settings, it sends or resends queued issued envelopes,
 * answers pending received envelopes, and then sends the company's queued notifications. These
 * notifications can carry PDF, XML, certificate or account-statement attachments. All three steps
 * share one stopwatch that limits the time spent per company. Results are written back to each
 * notification or envelope, and for CFE also to their bitácora entries, inside DAL transactions.
 * The slowest company is tracked under a lock and logged when Work ends.
 */
namespace BelreVex.Cfe.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    using Trx.Exceptions;

    using global::BelreVex.Cfe.Common;
    using global::BelreVex.Cfe.Common.Conectores;
    using global::BelreVex.Cfe.Common.Mail;
    using global::BelreVex.Cfe.Common.Entities;
using global::BelreVex.Cfe.Common.Exportation;
    using global::BelreVex.Cfe.Common.Xml.Types;
    using global::BelreVex.Cfe.Dal;
    using global::BelreVex.Cfe.Core.Conectores;
    using global::BelreVex.Cfe.Core.Mail;
    using System.Security.Cryptography.X509Certificates;

    using PrintingServiceClient = RenlaNor.Client.Common.PrintingServiceClient;
using System.Diagnostics;


    /// <summary>
    /// ITask que se encarga del envıo de los mail de las distintas configuraciones existentes en el sistema.
    /// </summary>
    public class MailSenderTask : global::BelreVex.ITask
    {
        #region Private Members

        /// <summary>
        /// Volatile so the double-checked lazy initialization in DalServices publishes a fully
        /// assigned reference to every thread. It stays null until DalServices is first read.
        /// </summary>
        private volatile IDalServices
        _dal;

        /// <summary>
        /// Shared work queue of companies filled by Work and consumed by every ThreadMail call. It
        /// is read and shrunk only inside a lock on _objLock.
        /// </summary>
        private List<Empresa> _listEmpresa;
        /// <summary>
        /// Guards only the one-time creation of _dal in DalServices.
        /// </summary>
        private readonly object _slock = new object();
        /// <summary>
        /// Serializes taking the next company from _listEmpresa, so two threads never receive the
        /// same company.
        /// </summary>
        private object _objLock = new object();
        /// <summary>
        /// Guards the three "maximo" fields below, which EnviarMensajesMail updates from several
        /// threads.
        /// </summary>
        private object _objLockMaximo = new object();
        /// <summary>
        /// Id and business name of the company whose processing took longest. Nothing in this class
        /// resets them, so they hold the largest value seen by this instance.
        /// </summary>
        private int idEmpresa_Maximo = -1;
        string razonSocial_Maximo = String.Empty;
        /// <summary>
        /// Longest per-company processing time seen so far. It starts at zero, so the first
        /// finished company always replaces it.
        /// </summary>
        TimeSpan maximoActualTiempo = new TimeSpan(0);
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MailSenderTask()
        {
            // Defaults: a five-minute processing budget per company and a single thread, the
            // calling one, with no extra threads started by Work.
            MinutesReading = 5;
            ThreadNumber = 1;
            InitializationUtils.InitializeDalAndBrl();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Configuración SMTP del sistema.
        /// </summary>
        public BeeSmtpMailerParameters ConfiguracionSmtpSistema { get; set; }

        /// <summary>
        /// Minutos de lectura.
        /// </summary>
        public int MinutesReading { get; set; }

        /// <summary>
        /// Cantidad de hilos.
        /// </summary>
        public int ThreadNumber { get; set; }

        /// <summary>
        /// Object that represents DAL services.
        /// </summary>
        private IDalServices DalServices
        {
            // Double-checked locking: the unlocked test avoids taking _slock once _dal exists, and
            // the second test inside the lock stops two threads that both saw null from each
            // creating a DAL instance.
            get
            {
                if (_dal == null)
                {
                    lock (_slock)
                    {
                        if (_dal == null)
                            _dal = DalFactoryProvider.GetInstance().GetDalServices();
                    }
                }
                return _dal;
            }
        }

        /// <summary>
        /// Realiza el procesamiento que le corresponde a este ITask.
        /// </summary>
        public void Work()
        {
            // Start time for the total duration written to the log at the end of Work.
            DateTime t_inicial = DateTime.Now; //medicion tiempo 

            TrxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskLogInit0, TrxService.Name));

            // Enviamos las notificaciones del sistema.
            try
            {
                // System notifications go first and do not depend on any company. A failure there
                // is logged and does not stop the company mail step below.
                SendNotificacionToSystem();
            }
            catch (Exception e)
            {
                TrxService.Logger.Error(String.Format(Resources.Resources.ServiceTaskError0, TrxService.Name), e);
            }

            // Enviamos los mail de las empresas.
            if (!Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
            {
                // Company processing is skipped entirely when the service is already stopping
                // after the system notifications.
                TrxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskGettingEntity0, TrxService.Name));

                try
                {
                    // Replaces the shared queue with a fresh list of all companies. A failed
                    // lookup is logged and ends this pass without sending any company mail.
                    _listEmpresa = Empresa.GetAll();
                }
                catch (Exception e)
                {
                    TrxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskNoSeEncontraronEmpresas0, TrxService.Name));
                    TrxService.Logger.Error(e);
                    return;
                }

                // A null list also ends the pass. An empty list passes this check, and every
                // thread then returns at once from ThreadMail.
                if (_listEmpresa == null)
                {
                    TrxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskNoSeEncontraronEmpresas0, TrxService.Name));
                    return;
                }

                Thread[] threadArray = null;
                // ThreadNumber counts the calling thread too, so only ThreadNumber - 1 extra
                // threads are started. For example, 3 gives two new threads plus this one. A value
                // of 0 or 1 starts none.
                if (ThreadNumber > 1)
                {
                    threadArray = new Thread[ThreadNumber - 1];
                    for (int i = 0; i < (ThreadNumber - 1); i++)
                    {
                        threadArray[i] = new Thread(new ThreadStart(this.ThreadMail));
                        threadArray[i].Start();
                    }
                }


                // The calling thread works the same queue as the extra threads instead of only
                // waiting for them.
                ThreadMail();

                // Join every extra thread so that the timing summary below is written only after
                // all companies have been processed or the queue was abandoned.
                if (ThreadNumber > 1)
                {
                    for (int i = 0; i < (ThreadNumber - 1); i++)
                        threadArray[i].Join();
                }

            }

            // Formats the slowest company's time as h:m:s.cc; dividing milliseconds by 10 yields
            // hundredths. For example, 1 s and 234 ms gives "0:0:1.23".
            string dif_mul_pro = String.Format("{0}:{1}:{2}.{3}", maximoActualTiempo.Hours, maximoActualTiempo.Minutes, maximoActualTiempo.Seconds, maximoActualTiempo.Milliseconds / 10);

            DateTime t_final = DateTime.Now;
            // Wall-clock duration of the whole pass, measured with DateTime.Now rather than a
            // Stopwatch.
            TimeSpan total = t_final.Subtract(t_inicial);
            string difMin = String.Format("{0}:{1}:{2}.{3}", total.Hours, total.Minutes, total.Seconds, total.Milliseconds / 10);

            // "hh:mm:ss tt" is a 12-hour clock with an AM/PM designator, so the start and end
            // times omit the date and the 24-hour hour.
            TrxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskHasFinished0, TrxService.Name) + "\r\n" + "  Hora de inicio: " + t_inicial.ToString("hh:mm:ss tt") + "\r\n" + "  Hora de finalizacion: " + t_final.ToString("hh:mm:ss tt") + "\r\n" + " Espera por contacto TimeOut en minutos : " + difMin + "\r\n" + string.Format("  razonSocial: {0}, IdEmpresa {1}, Tiempo de proceso empresas en segundos: {2}", razonSocial_Maximo, idEmpresa_Maximo, dif_mul_pro));

        }

        /// <summary>
        /// Worker loop run by each thread: it repeatedly takes the first company from the shared
        /// list and processes it until the list is empty or the service is stopping.
        /// </summary>
        private void ThreadMail()
        {
            try
            {
                while (true)
                {
                    Empresa empresa = null;
                    // Check and removal happen under the same lock, so a company taken here is
                    // removed before any other thread can see it.
                    lock (_objLock)
                    {
                        if (_listEmpresa.Count > 0)
                        {
                            empresa = _listEmpresa[0];
                            _listEmpresa.RemoveAt(0);
                        }
                    }
                    // A null company means the queue was empty, so this thread is finished.
                    if (empresa == null) return;

                    // Each company gets its own connector instance, so no connector state is
                    // shared between threads or companies.
                    ConectorReceptorMail conectorReceptorMail = new ConectorReceptorMail();
                    this.EnviarMensajesMail(empresa, conectorReceptorMail);

                    // The stop check comes after each company, so a company already started always
                    // finishes its own steps before the thread exits.
                    if (Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
                        return;
                }
            }
            catch (Exception e)
            {
                // The try wraps the whole loop, so an exception that escapes EnviarMensajesMail
                // ends this thread's loop. Other threads keep draining the queue.
                TrxService.Logger.Error(String.Format(Resources.Resources.ServiceTaskUnexpectedErrorOnSincronization0, TrxService.Name), e);
            }
        }
        #region Notificaciones al Sistema

        /// <summary>
        /// Enviar Notificaciones al Sistema
        /// </summary>
        /// Ticket 424141
        private void SendNotificacionToSystem()
        {
            // Sends every pending system notification one at a time, fetching the next with
            // GetFirstSystemToSend after each one is handled, until none is left or the service is
            // stopping.
            ParametrosManager _paramsManager = ParametrosManager.GetInstance();
            NotificacionMail notifMail = NotificacionMail.GetFirstSystemToSend();

            // Per-call cache of categories by id, so each category is loaded from storage at most
            // once per pass.
            Dictionary<int, CategoriaMail> categorias = new Dictionary<int, CategoriaMail>();

            while (notifMail != null)
            {
                // With no recipient on the notification, the system-wide recipient list from the
                // parameters is used.
                string _mailTo = notifMail.MailTo ?? _paramsManager.GetParametros().DestinatariosCorreoSistema;
                string mailToOriginal = _mailTo;

                // Keeps only the syntactically valid addresses. An empty result means there is
                // nobody to send to.
                _mailTo = UtilitariosMail.ObtenerListaDeDireccionesEmailValidas(_mailTo);
                // Without a recipient or a system SMTP host, the notification is closed now and
                // not sent.
                if (string.IsNullOrEmpty(_mailTo) || string.IsNullOrEmpty(_paramsManager.GetParametros().SmtpHost))
                {
                    // Plain Descartado when no address was configured at all.
                    // DescartadoPorErrorDireccionCorreo when addresses existed but none was valid.
                    notifMail.Estado = string.IsNullOrEmpty(mailToOriginal) ? EstadoNotificacionMail.Descartado : EstadoNotificacionMail.DescartadoPorErrorDireccionCorreo;
                    notifMail.Update();
                }
                else
                {
                    DateTime now = DateTime.Now;
                    bool enviar = true;

                    // Category 0 means a single send that is marked Enviado at once. Any other
                    // category limits the number of sends and spaces them by its interval.
                    if (notifMail.Categoria != 0)
                    {
                        CategoriaMail categoria;
                        if (categorias.ContainsKey(notifMail.Categoria))
                            categoria = categorias[notifMail.Categoria];
                        else
                        {
                            categoria = CategoriaMail.Get(notifMail.Categoria);
                            categorias.Add(notifMail.Categoria, categoria);
                        }

                        // Worked case with a category allowing 3 sends: counts 0 and 1 schedule
                        // the next send one interval ahead. Count 2 is the last send, so it clears
                        // the next date and marks Enviado. Count 3 is discarded without sending.
                        if (notifMail.CantidadDeEnvios < categoria.CantidadDeEnvios)
                        {
                            // The count is compared before it is incremented below, so this send
                            // is the final allowed one.
                            if (notifMail.CantidadDeEnvios + 1 == categoria.CantidadDeEnvios)
                            {
                                notifMail.FechaSiguienteEnvio = null;
                                notifMail.Estado = EstadoNotificacionMail.Enviado;
                            }
                            else
                            {
                                // The state is not changed here, so the notification stays pending
                                // until a later pass reaches its next send date.
                                notifMail.FechaSiguienteEnvio = now.AddMinutes(categoria.IntervaloEntreEnvios);
                            }
                        }
                        else
                        {
                            // The send limit is already reached: nothing is sent and the
                            // notification is closed as discarded.
                            enviar = false;
                            notifMail.Estado = EstadoNotificacionMail.Descartado;
                        }
                    }
                    else
                        notifMail.Estado = EstadoNotificacionMail.Enviado;

                    // The count and last-send date are set before the message is built, so a send
                    // failure below has to undo or reset them.
                    if (enviar)
                    {
                        // The count and last-send date are stored only by a later Update call on
                        // this path.
                        notifMail.CantidadDeEnvios += 1;
                        notifMail.FechaUltimoEnvio = now;
                        UcfeMailMessage msg = null;

                        try
                        {
                            TrxService.Logger.Debug(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskInformativeMessage0012, TrxService.Name, notifMail.Subject, _mailTo, notifMail.Id));
                            List<AdjuntoNotificacionMail> attachments = notifMail.Attachments();
                            // PDF notifications depend on a company and a CFE, so on this system
                            // path they are discarded with a warning instead of being sent.
                            if (notifMail.Tipo == TipoNotificacionMail.PdfAReceptor || notifMail.Tipo == TipoNotificacionMail.PdfDeEmisor)
                            {
                                notifMail.Estado = EstadoNotificacionMail.Descartado;
                                notifMail.Update();
                                TrxService.Logger.Warn(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskWarningCancelMailAttachmentsType2, TrxService.Name, notifMail.Subject, notifMail.Id));
                                enviar = false;
                            }
                            else
                            {
                                // 28/02/2014: Agrego el remitente del correo, que lo obtengo del parametro MailFrom
                                //Bug 341192
                                //DateTime: 13/03/2014
                                string mailFrom = notifMail.MailFrom ?? _paramsManager.GetParametros().MailFrom;
                                // The sender falls back first to the system SMTP user name when it
                                // is a valid address. Otherwise the notification is discarded for
                                // a bad address.
                                if (!UtilitariosMail.SintaxisDireccionEmailEsValida(mailFrom))
                                {
                                    string SmtpUsername = _paramsManager.GetParametros().SmtpUsername;
                                    if (UtilitariosMail.SintaxisDireccionEmailEsValida(SmtpUsername))
                                        mailFrom = SmtpUsername;
                                    else
                                    {
                                        notifMail.Estado = EstadoNotificacionMail.DescartadoPorErrorDireccionCorreo;
                                        notifMail.Update();

                                        TrxService.Logger.Warn(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskWarningMailCannotBeSendFromAEmailSettingContactYourAdmin, new object[] { TrxService.Name, notifMail.Subject, _mailTo, mailFrom, notifMail.Id }));
                                        enviar = false;
                                    }
                                }

                                if (enviar)
                                {
                                    // The body is sent as HTML only for the InformacionFormatoHtml
                                    // type. Every other type goes out as plain text.
                                    msg = new UcfeMailMessage(mailFrom, _mailTo)
                                    {
                                        Subject = notifMail.Subject,
                                        Body = notifMail.Body,
                                        BodyIsHtml = notifMail.Tipo == TipoNotificacionMail.InformacionFormatoHtml
                                    };
                                    // Stored attachments are copied one to one into the outgoing
                                    // message, keeping their content and file name.
                                    if (attachments != null && attachments.Count > 0)
                                    {
                                        msg.Attachments = new List<UcfeMailAttachment>();
                                        foreach (AdjuntoNotificacionMail att in attachments)
                                            msg.Attachments.Add(new UcfeMailAttachment { Content = att.Content, FileName = att.Name });
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception while building the message discards the notification
                            // with DescartadoPorErrorAlCrearElMensaje, so it is not retried.
                            TrxService.Logger.Warn(e);
                            enviar = false;
                            notifMail.Estado = EstadoNotificacionMail.DescartadoPorErrorAlCrearElMensaje;
                            notifMail.FechaUltimoEnvio = DateTime.Now;
                            // The send count is reset to zero on this path, unlike the company
                            // path, which subtracts one.
                            notifMail.CantidadDeEnvios = 0;
                            notifMail.Update();
                            TrxService.Logger.Warn(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskQueuedEmailError0For1To2ToError3, TrxService.Name, notifMail.Subject, _mailTo, notifMail.Id));
                        }

                        // msg is null when a branch above discarded the notification, and enviar
                        // is false when building failed. In both cases the state was already
                        // saved.
                        if (msg != null && enviar)
                        {
                            MailerOperationResult mailResult = UtilitariosMail.EnviarMail(_paramsManager.GetParametros(), msg, TrxService.Logger, TrxService.LoggerName);
                            // On failure the send count is reset to zero, so the category limit
                            // starts counting again on the next attempt.
                            if (!mailResult.Ok)
                            {
                                // A transient error keeps the notification alive as Enviado with a
                                // retry ten minutes from now.
                                if (mailResult.EsErrorTransitorio)
                                {
                                    notifMail.Estado = EstadoNotificacionMail.Enviado;
                                    notifMail.FechaSiguienteEnvio = DateTime.Now.AddMinutes(10);
                                }
                                else
                                {
                                    // A permanent error discards the notification unless the
                                    // category had already scheduled another send, in which case
                                    // that next send stays in place.
                                    notifMail.Estado = notifMail.FechaSiguienteEnvio == null ? EstadoNotificacionMail.Descartado : EstadoNotificacionMail.Enviado;
                                }
                                // Reset to zero after any failed send; the counter is persisted by
                                // the Update below.
                                notifMail.CantidadDeEnvios = 0;
                            }

                            notifMail.Update();
                        }
                    }
                    else
                    {
                        // Reached when the category limit was exhausted. It saves the Descartado
                        // state set above and logs a warning.
                        notifMail.Update();
                        TrxService.Logger.Warn(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskWarningCloseMailAttachmentType0, new object[] { TrxService.Name, notifMail.Subject, _mailTo, notifMail.Id }));
                    }
                }

                // Stops between notifications when the service is shutting down; the current
                // notification has already been saved.
                if (Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
                    return;

                notifMail = NotificacionMail.GetFirstSystemToSend();
            }

        }
        #endregion
        /// <summary>
        /// Enviar Notificaciones de los CFE
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="conector"></param>
        private void EnviarMensajesMail(Empresa empresa, ConectorReceptorMail conector)
        {
            try
            {
				// Companies without complete SMTP settings are skipped unless TieneConfigMail can
				// fill them in from the system configuration.
				if (!TieneConfigMail(empresa))
					return;
                //Date: 30/01/13
                //Description: Implementamos la posibilidad de tener una fecha de corte para mandar los correos.
                if (empresa.Deshabilitada.HasValue && empresa.Deshabilitada.Value)
                {
                    // Disabled companies are logged and skipped, so no envelopes or notifications
                    // are sent for them.
                    TrxService.Logger.Info(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskInfoDisabledCompany01, TrxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial));
                    return;
                }

                // Companies whose production start date is still in the future are skipped. The
                // log shows that date as year, month and day.
                if (empresa.FechaSalidaProduccion > DateTime.Now)
                {
                    TrxService.Logger.Info(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskError01For2LessThanPublishDate, new object[] { TrxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial, empresa.FechaSalidaProduccion.Year, empresa.FechaSalidaProduccion.Month, empresa.FechaSalidaProduccion.Day }));
                    return;
                }

                //Comentario: Para saber cuanto tardo c/u.
                Stopwatch chnkTime = new Stopwatch();
                // chnkTime measures the company's full processing time for the slowest-company
                // statistic.
                chnkTime.Start();

                // chnkTimeT is the shared time budget: it is passed to all three steps below, so
                // time used by envelope processing reduces what is left for notifications.
                Stopwatch chnkTimeT = new Stopwatch();
                chnkTimeT.Start();

                // The literal "test" is passed through as the rutReceptorDGI argument that both
                // envelope methods hand to their GetPrimerEncoladoEmisor queries.
                ProcessSobreEmitidos(TrxService, empresa, conector, "test", chnkTimeT);

                // Received envelopes and notifications are skipped when the service began stopping
                // during an earlier step.
                if (!Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
                    ProcessSobreRecibidos(TrxService, empresa, conector, "test", chnkTimeT);

                // Pending notifications run last, after both envelope steps, and use the same
                // budget stopwatch.
                if (!Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
                {
                    TrxService.Logger.Info(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskNotificatingCompanyClients01, TrxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial));
                    EnviarNotificacionesPendientes(empresa, chnkTimeT);
                }

                // Stopped only after all steps, so the measured time includes envelopes and
                // notifications.
                chnkTime.Stop();

                TimeSpan otherStopTime = chnkTime.Elapsed;
                // Compare-and-replace under the lock keeps the time, id and name from different
                // companies together as one consistent set.
                lock (_objLockMaximo)
                {
                    if (TimeSpan.Compare(otherStopTime, maximoActualTiempo) > 0)
                    {
                        maximoActualTiempo = otherStopTime;
                        idEmpresa_Maximo = empresa.Id;
                        razonSocial_Maximo = empresa.RazonSocial;
                    }
                }
            }
            catch (Exception e)
            {
                TrxService.Logger.Warn(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskUnexpectedEmailSendErrorToEmpresa01, TrxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial), e);
            }
        }

        /// <summary>
        /// TieneConfigMail
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
		private bool TieneConfigMail(Empresa empresa)
		{
			// A company config is complete when it has a user name, a host, and at least one
			// credential: a password or either OAuth refresh token. A complete config returns true
			// unchanged.
			if (string.IsNullOrEmpty(empresa.SmtpUsername) || string.IsNullOrEmpty(empresa.SmtpHost) || (string.IsNullOrEmpty(empresa.SmtpPassword) && string.IsNullOrEmpty(empresa.SmtpRefreshTokenOauthMicrosoft) && string.IsNullOrEmpty(empresa.SmtpRefreshTokenOauthGmail)))
			{
				// Without a system SMTP configuration, an incomplete company cannot send, so the
				// caller skips it.
				if (ConfiguracionSmtpSistema == null){
					return false;
				}else
				{
					// Overwrites the company's SMTP fields on the in-memory Empresa object, so the
					// later send uses the system server settings.
					empresa.SmtpUsername = ConfiguracionSmtpSistema.Username;
					empresa.SmtpHost = ConfiguracionSmtpSistema.Host;
					empresa.SmtpAuthentication = ConfiguracionSmtpSistema.Authenticate;
					// The system's EnableSsl flag maps to StartTls when true and to no security
					// when false.
					empresa.SmtpEnableSslNuevo = ConfiguracionSmtpSistema.EnableSsl ? SeguridadCorreo.StartTls : SeguridadCorreo.Ninguna;
					empresa.SmtpPort = ConfiguracionSmtpSistema.Port;
					empresa.SmtpTimeoutMs = ConfiguracionSmtpSistema.TimeoutMs;
					// The system password is copied in its encrypted form, as exposed by
					// EncryptedPassword.
					empresa.SmtpPassword = ConfiguracionSmtpSistema.EncryptedPassword;
					return true;
				}
			}else
				return true;
		}

        /// <summary>
        /// Sends a company's queued notifications one at a time. It stops when the queue is empty,
        /// when the shared stopwatch's minutes component reaches MinutesReading, when the service
        /// stops, or after a transient Gmail error.
        /// </summary>
        private void EnviarNotificacionesPendientes(Empresa empresa, Stopwatch chnkTime)
        {
            // Takes the first pending notification for this company; the loop fetches the next one
            // the same way after each one is handled.
            NotificacionMail notifMail = NotificacionMail.GetFirstToSend(empresa.Id);
            // Per-call cache of categories by id, so each category is read at most once for this
            // company.
            Dictionary<int, CategoriaMail> categorias = new Dictionary<int, CategoriaMail>();
            // This instance is used for the company send below; system notifications use a static
            // EnviarMail instead.
            UtilitariosMail utilitariosMail = new UtilitariosMail();
            // Elapsed.Minutes is the minutes component of the elapsed time, compared here with
            // MinutesReading.
            while (notifMail != null && chnkTime.Elapsed.Minutes < MinutesReading)
            {
                // Default recipients depend on the type: monitoring alarms go to the monitoring
                // list, and every other type goes to the summary list.
                string _mailTo = notifMail.MailTo ?? (notifMail.Tipo == TipoNotificacionMail.AlarmaMonitoreo ? empresa.DestinatariosCorreoMonitoreo : empresa.DestinatariosCorreoResumen);
                string mailToOriginal = _mailTo;

                // Keeps only the valid addresses. Unlike the system path, a missing SMTP host is
                // not checked here, since TieneConfigMail has already run.
                _mailTo = UtilitariosMail.ObtenerListaDeDireccionesEmailValidas(_mailTo);
                if (string.IsNullOrEmpty(_mailTo))
                {
                    // Plain Descartado when no address existed, and
                    // DescartadoPorErrorDireccionCorreo when addresses existed but none was valid.
                    notifMail.Estado = string.IsNullOrEmpty(mailToOriginal) ? EstadoNotificacionMail.Descartado : EstadoNotificacionMail.DescartadoPorErrorDireccionCorreo;
                    notifMail.Update();
                }
                else
                {
                    DateTime now = DateTime.Now;
                    bool enviar = true;
                    CategoriaMail categoria = null;

                    // Same category rule as the system path: category 0 means one send marked
                    // Enviado; otherwise the send count is limited and sends are spaced by the
                    // category interval.
                    if (notifMail.Categoria != 0)
                    {
                        if (categorias.ContainsKey(notifMail.Categoria))
                            categoria = categorias[notifMail.Categoria];
                        else
                        {
                            categoria = CategoriaMail.Get(notifMail.Categoria);
                            categorias.Add(notifMail.Categoria, categoria);
                        }

                        // With a category allowing 2 sends: count 0 schedules the next send after
                        // the interval, count 1 is the final send (Enviado, no next date), and
                        // count 2 is discarded unsent.
                        if (notifMail.CantidadDeEnvios < categoria.CantidadDeEnvios)
                        {
                            if (notifMail.CantidadDeEnvios + 1 == categoria.CantidadDeEnvios)
                            {
                                notifMail.FechaSiguienteEnvio = null;
                                notifMail.Estado = EstadoNotificacionMail.Enviado;
                            }
                            else
                            {
                                notifMail.FechaSiguienteEnvio = now.AddMinutes(categoria.IntervaloEntreEnvios);
                            }
                        }
                        else
                        {
                            enviar = false;
                            notifMail.Estado = EstadoNotificacionMail.Descartado;
                        }
                    }
                    else
                        notifMail.Estado = EstadoNotificacionMail.Enviado;

                    // Exactly one of cfe and cfr is loaded for the two PDF types. Both stay null
                    // for the others, and the bitácora writes below depend on that.
                    CfeEmitido cfe = null;
                    CfeRecibido cfr = null;

                    // DateTime: 23/11/2016
                    //Passtask407974: Si la cuenta no estaba bien configurada este, por más que diera error igual dejaba el mail como enviado y no lo reenviaba.
                    //Se setea esto por si hay un error solo en setear el adjunto.
                    bool attachXml = false;
                    // Default for PDF notifications without a matching template: attach the PDF
                    // but not the XML. A matching template overrides both flags.
                    bool attachPdfOFacturaTexto = true;
                    PlantillaCorreo plantilla = null;

                    // Count and last-send date are raised before the attempt; a failed send later
                    // subtracts one again.
                    if (enviar)
                    {
                        notifMail.CantidadDeEnvios += 1;
                        notifMail.FechaUltimoEnvio = now;
                        UcfeMailMessage msg = null;

                        // The original encoded body is kept so it can be restored after a failed
                        // send, allowing a retry to parse its parameters again.
                        string nonReplacedBody = notifMail.Body;
                        try
                        {
                            TrxService.Logger.Debug(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskInformativeMessage0, TrxService.Name, notifMail.Subject, _mailTo));
                            // Starts from the notification's stored attachments; generated
                            // attachments are added to this same list.
                            List<AdjuntoNotificacionMail> attachments = notifMail.Attachments();
                            //Property body de notifMail contiene texto tipo "RefRespuestaNotificacionMail|153079|0|0|0|0|-"
                            if (notifMail.Tipo == TipoNotificacionMail.PdfAReceptor ||
                                notifMail.Tipo == TipoNotificacionMail.PdfDeEmisor)
                            {
                                #region split

                                string idParameter;
                                string otherParameters;
                                // The first line of the body carries the CFE id and options. All
                                // remaining lines are joined, each ending with a line break, into
                                // otherParameters.
                                using (StringReader sr = new StringReader(notifMail.Body))
                                {
                                    //Valor de id en posicion 0 de -> notifMail.Body
                                    idParameter = sr.ReadLine();
                                    //Valor de otros en posicion 1 de -> notifMail.Body
                                    StringBuilder sb = new StringBuilder();
                                    string line = sr.ReadLine();
                                    while (line != null)
                                    {
                                        sb.AppendLine(line);
                                        line = sr.ReadLine();
                                    }
                                    otherParameters = sb.ToString();
                                }
                                // A missing first line makes the notification fail to build, and
                                // the catch below discards it.
                                if (string.IsNullOrEmpty(idParameter))
                                    throw new ApplicationException(Resources.Resources.ServiceTaskMissingIDParameterOn);

                                //En la posicion 0 viene el id del CFE o CFEC
                                string strIdCfeXml = idParameter.Substring(0, idParameter.IndexOf('|'));
                                // The text before the first '|' is the CFE id and the rest is the
                                // option list. With no '|' at all, IndexOf returns -1 and the
                                // Substring above throws, which also discards the notification.
                                // For example, "123|" gives id "123" and an empty option list.
                                string Modelo = idParameter.Substring(idParameter.IndexOf('|') + 1);

                                // Options are split on '|' and compared in upper case, so the
                                // "MODELO" match ignores case.
                                if (!string.IsNullOrEmpty(Modelo))
                                {
                                    string[] modelos = Modelo.Split('|');
                                    foreach (var mod in modelos)
                                    {
                                        string mode = mod.ToUpper();
                                        if (!string.IsNullOrEmpty(mode))
                                        {
                                            if (mode.StartsWith("MODELO"))
                                            {
                                                // Reads the template id from a fixed offset after
                                                // "MODELO" in that option. A non-numeric value
                                                // throws and discards the notification. When several
                                                // options match, the last one wins.
                                                int idPlantilla = int.Parse(mode.Substring(mode.IndexOf("MODELO", StringComparison.Ordinal) + 16));
                                                plantilla = PlantillaCorreo.Get(idPlantilla);
                                            }
                                        }
                                    }
                                }
                                //Adentro del if necesito que el campo IdEmpresa de la tabla PlantillaCorreo sea igual al idEmpresa de empresa.Id 
                                if (plantilla != null && !(plantilla.IdEmpresa == empresa.Id))
                                    plantilla = null;
                                // A template from another company was cleared just above, so only
                                // this company's own templates change the attachment flags. A null
                                // flag counts as false.
                                if (plantilla != null)
                                {
                                    attachPdfOFacturaTexto = plantilla.AdjuntarPdf.HasValue && plantilla.AdjuntarPdf.Value;
                                    attachXml = plantilla.AdjuntarXml.HasValue && plantilla.AdjuntarXml.Value;
                                }


                                //Obtenermos el id de tipo long del CFE
                                long idCfeXml;
                                // A non-numeric id throws, with a message naming CFE or CFEC
                                // depending on the notification type.
                                if (!long.TryParse(strIdCfeXml, out idCfeXml))
                                    throw new ApplicationException(
                                        string.Format(
                                            Resources.Resources.ServiceTaskErrorInNotificationOfType0WithIDocumentOf1,
                                            notifMail.Tipo == TipoNotificacionMail.PdfAReceptor ? Resources.Resources.ServiceTaskCFE : Resources.Resources.ServiceTaskPrefixCFEC,
                                            strIdCfeXml));
                                #endregion

                                // PdfAReceptor loads an issued CFE and the other PDF type loads a
                                // received one. A missing record throws and discards the
                                // notification.
                                if (notifMail.Tipo == TipoNotificacionMail.PdfAReceptor)
                                {
                                    cfe = CfeEmitido.Get(idCfeXml, true, true, true, false);
                                    if (cfe == null)
                                        throw new ApplicationException(string.Format(
                                            Resources.Resources.ServiceTaskCFENotFoundWithID0, idCfeXml));
                                }
                                else
                                {
                                    cfr = CfeRecibido.Get(idCfeXml, true, true, true);
                                    if (cfr == null)
                                        throw new ApplicationException(string.Format(
                                            Resources.Resources.ServiceTaskCFEReciboNotFoundWithID0, idCfeXml));
                                }

                                // The publication URL is read once here and used by both PDF
                                // generators.
                                string urlPublicacionCfe = Parametros.Get().UrlPublicacionCfeDgi;

                                // The XML attachment is always named cfe.xml and holds the CFE XML
                                // encoded as UTF-8.
                                if (attachXml)
                                {
                                    if (attachments == null)
                                        attachments = new List<AdjuntoNotificacionMail>();

                                    attachments.Add(new AdjuntoNotificacionMail
                                    {
                                        Name = "cfe.xml",
                                        Content = System.Text.Encoding.UTF8.GetBytes(cfe == null ? cfr.Xml : cfe.Xml)
                                    });

                                    // Only issued CFE add the signing certificate. When no
                                    // certificate record is found, the XML is sent without it.
                                    if (cfe != null)
                                    {
                                        CertificadoFirma certificadoFirma =
                                            CertificadoFirma.Get(cfe.EmisorCertificadoFirma, cfe.SerialCertificadoFirma);
                                        if (certificadoFirma != null)
                                        {
                                            X509Certificate2 cert;
                                            // The stored certificate is Base64 text. The
                                            // attachment is the Base64 text of its
                                            // X509ContentType.Cert export, encoded as UTF-8 and
                                            // named cert.pem.
                                            cert = new X509Certificate2(Convert.FromBase64String(certificadoFirma.Certificado));
                                            attachments.Add(new AdjuntoNotificacionMail
                                            {
                                                Name = "cert.pem",
                                                Content = System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(cert.Export(X509ContentType.Cert)))
                                            });
                                        }
                                    }
                                }

                                // PDF content comes from the printing service. Any null result
                                // throws, so the notification is discarded for having no printed
                                // representation.
                                if (attachPdfOFacturaTexto)
                                {
                                    if (attachments == null)
                                        attachments = new List<AdjuntoNotificacionMail>();

                                    // cfr is null exactly when the type is PdfAReceptor, so this
                                    // branch prints the issued CFE and the else branch prints the
                                    // received one.
                                    if (cfr == null)
                                    {
                                        byte[] pdf = GetPdfBytes(
                                            cfe,
                                            empresa,
                                            cfe.CodigoSeguridad(),
                                            otherParameters,
                                            urlPublicacionCfe
                                            );
                                        // GetPdfBytes also returns null when otherParameters is
                                        // empty or starts with an empty field, so a PDF attachment
                                        // needs those parameters present.
                                        if (pdf == null)
                                            throw new ApplicationException(
                                                string.Format(
                                                    Resources.Resources.ServiceTaskTheCFEWithID0DoesNotHaveARepDef,
                                                    idCfeXml));

                                        // The file name for an issued CFE uses the receptor's
                                        // business name and no sender name. The received-CFE
                                        // branch below passes both sender and company names.
                                        attachments.Add(new AdjuntoNotificacionMail
                                        {
                                            Name = ArmarNombre(
                                                cfe.TipoCfe.ToString(),
                                                cfe.Serie,
                                                cfe.Numero.ToString(CultureInfo.InvariantCulture),
                                                null,
                                                cfe.Receptor?.RznSocRecep,
                                                cfe.Cobranza),
                                            Content = pdf
                                        });
                                    }
                                    else
                                    {
                                        byte[] pdf = GetPdfBytes(cfr, empresa, cfr.CodigoSeguridad(),
                                            otherParameters, urlPublicacionCfe);
                                        if (pdf == null)
                                            throw new ApplicationException(string.Format(Resources.Resources.ServiceTaskTheCFEWithID0DoesNotHaveARepDef, idCfeXml));

                                        attachments.Add(new AdjuntoNotificacionMail
                                        {
                                            Name = ArmarNombre(
                                                cfr.TipoCfe.ToString(),
                                                cfr.Serie,
                                                cfr.Numero.ToString(CultureInfo.InvariantCulture),
                                                cfr.NombreFantasiaRucEmisor,
                                                empresa.RazonSocial,
                                                cfr.Cobranza),
                                            Content = pdf
                                        });
                                    }
                                }

                                // Si no hay otros parámetros en el cuerpo del mensaje, se arma el cuerpo.
                                if (string.IsNullOrEmpty(otherParameters))
                                {
                                    #region Modelos
                                    // The body is rebuilt only when the encoded body had no extra
                                    // lines. Otherwise those lines become the body as they are.
                                    if (plantilla != null)
                                    {
                                        // Template tags are replaced using whichever CFE was
                                        // loaded. A template with an empty body sends an empty
                                        // body.
                                        if (!string.IsNullOrEmpty(plantilla.Cuerpo))
                                        {
                                            CFE datosExtra = null;
                                            notifMail.Body = cfr == null
                                                ? PlantillaCorreo.ReplaceTags(plantilla.Cuerpo, cfe, ref datosExtra)
                                                : PlantillaCorreo.ReplaceTags(plantilla.Cuerpo, cfr, ref datosExtra);
                                        }
                                        else
                                            notifMail.Body = "";
                                    }
                                    else if (attachPdfOFacturaTexto | attachXml)
                                    {
                                        // Without a template but with attachments, a fixed
                                        // resource text becomes the body.
                                        notifMail.Body = Resources.Resources.ServiceTaskSincronizationOfCFE;
                                    }
                                    else
                                    {
                                        // With neither template nor attachments, a plain summary
                                        // of the document's type, series and number is written.
                                        if (cfr == null)
                                            notifMail.Body = string.Format("Empresa emisora: {0}. \r\nRUC: {1}. \r\nTipo CFE: {2}. \r\nSerie: {3}. \r\nNro: {4}.", empresa.RazonSocial, empresa.Rut, cfe.TipoCfe, cfe.Serie, cfe.Numero);
                                        else
                                        {
                                            // For a received CFE the issuer record is looked up by
                                            // RUC, and "No disponible" is used when it is missing.
                                            EmisorReceptor emisorReceptor = EmisorReceptor.Get(cfr.RucEmisor);
                                            string rznSocial = emisorReceptor == null ? "No disponible" : emisorReceptor.RazonSocial;
                                            notifMail.Body = string.Format("Empresa receptora: {0}. \r\nRUC: {1}. \r\nTipo CFE: {2}. \r\nSerie: {3}. \r\nNro: {4}.", cfr.RucEmisor, rznSocial, cfr.TipoCfe, cfr.Serie, cfr.Numero);
                                        }
                                    }
                                    #endregion
                                }
                                else
                                    // Utilizamos el body que ya viene y es el viejo estilo.
                                    notifMail.Body = otherParameters;
                            }
                            else if (notifMail.Tipo == TipoNotificacionMail.EstadoDeCuenta)
                            {
                                // SubCategoria holds dot-separated fields: [0] template id, [1]
                                // client id, [2] passed through to the export, and [3] and [4] the
                                // period start and end as dd-MM-yyyy. Fewer fields or bad numbers
                                // or dates throw and discard the notification.
                                string[] parameters = notifMail.SubCategoria.Split('.');
                                // The template is loaded by id without checking its company; the
                                // export below uses the template's IdEmpresa.
                                PlantillaCorreo plantillaEC = PlantillaCorreo.Get(int.Parse(parameters[0]));
                                Cliente cliente = Cliente.Get(int.Parse(parameters[1]), false);
                                // PDF and Excel statements are each added only when the template's
                                // flag is true, and both use the same name format built from the
                                // client and the period.
                                if (plantillaEC.AdjuntarPdf.HasValue && plantillaEC.AdjuntarPdf.Value)
                                {
                                    ResultadoExportacionComprimidaPdf pdf = MovimientoCuentaCliente.ExportarEstadoCuenta(cliente.Id, plantillaEC.IdEmpresa, parameters[2], DateTime.ParseExact(parameters[3], "dd-MM-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(parameters[4], "dd-MM-yyyy", CultureInfo.InvariantCulture), FormatoGeneracionReporte.Pdf) as ResultadoExportacionComprimidaPdf;

                                    if (attachments == null)
                                        attachments = new List<AdjuntoNotificacionMail>();

                                    attachments.Add(new AdjuntoNotificacionMail
                                    {
                                        Name = string.Format(Resources.Resources.ServiceTaskEstadoCuentaCliente012, cliente.RazonSocial, parameters[3], parameters[4]),
                                        Content = pdf.Descomprimir()
                                    });
                                }
                                // Excel export happens independently of the PDF one, so a template
                                // can attach both, one, or neither.
                                if (plantillaEC.AdjuntarExcel.HasValue && plantillaEC.AdjuntarExcel.Value)
                                {
                                    ResultadoExportacionComprimidaExcel excel = MovimientoCuentaCliente.ExportarEstadoCuenta(cliente.Id, plantillaEC.IdEmpresa, parameters[2], DateTime.ParseExact(parameters[3], "dd-MM-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(parameters[4], "dd-MM-yyyy", CultureInfo.InvariantCulture), FormatoGeneracionReporte.Excel) as ResultadoExportacionComprimidaExcel;

                                    if (attachments == null)
                                        attachments = new List<AdjuntoNotificacionMail>();

                                    attachments.Add(new AdjuntoNotificacionMail
                                    {
                                        Name = string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskEstadoCuentaCliente012, cliente.RazonSocial, parameters[3], parameters[4]),
                                        Content = excel.Descomprimir()
                                    });
                                }
                            }

                            // 28/02/2014: Agrego el remitente del correo, que lo obtengo del CFE o de la empresa.
                            //Se agrega SmtpUsername en el caso que el AddFrom, no es un correo valido
                            //Bug 341192
                            //DateTime: 13/03/2014
                            string mailFrom = notifMail.MailFrom ?? empresa.MailFrom;
                            // The sender falls back to the company's SMTP user name when that is a
                            // valid address; otherwise the notification is discarded for a bad
                            // address and nothing is sent.
                            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(mailFrom))
                            {
                                if (UtilitariosMail.SintaxisDireccionEmailEsValida(empresa.SmtpUsername))
                                    mailFrom = empresa.SmtpUsername;
                                else
                                {
                                    notifMail.Estado = EstadoNotificacionMail.DescartadoPorErrorDireccionCorreo;
                                    notifMail.Update();

                                    TrxService.Logger.Warn(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskWarningMailCannotBeSendFromAEmailSettingContactYourAdmin, new object[] { TrxService.Name, notifMail.Subject, _mailTo, mailFrom, notifMail.Id }));
                                    enviar = false;
                                }
                            }

                            // The body is sent as HTML for both PDF types, InformacionFormatoHtml
                            // and EstadoDeCuenta; the remaining types go out as plain text.
                            if (enviar)
                            {
                                    msg = new UcfeMailMessage(mailFrom, _mailTo)
                                {
                                    Subject = notifMail.Subject,
                                    Body = notifMail.Body,
                                    BodyIsHtml = notifMail.Tipo == TipoNotificacionMail.PdfAReceptor || notifMail.Tipo == TipoNotificacionMail.InformacionFormatoHtml || notifMail.Tipo == TipoNotificacionMail.InformacionFormatoHtml || notifMail.Tipo == TipoNotificacionMail.EstadoDeCuenta || notifMail.Tipo == TipoNotificacionMail.PdfDeEmisor
                                };
                                // Both stored and generated attachments are copied into the
                                // outgoing message with their names and contents.
                                if (attachments != null && attachments.Count > 0)
                                {
                                    msg.Attachments = new List<UcfeMailAttachment>();
                                    foreach (AdjuntoNotificacionMail att in attachments)
                                            msg.Attachments.Add(new UcfeMailAttachment { Content = att.Content, FileName = att.Name });
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure while loading data, building attachments or the body
                            // discards the notification with DescartadoPorErrorAlCrearElMensaje
                            // and resets its count to zero.
                            TrxService.Logger.Warn(e);
                            enviar = false;
                            notifMail.Estado = EstadoNotificacionMail.DescartadoPorErrorAlCrearElMensaje;
                            notifMail.FechaUltimoEnvio = DateTime.Now;
                            notifMail.CantidadDeEnvios = 0;
                            notifMail.Update();
                            TrxService.Logger.Warn(String.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskQueuedEmailError0For1To2ToError3, TrxService.Name, notifMail.Subject, _mailTo, notifMail.Id));
                        }
                       
                        // Esto está en false solamente cuando se termino de mapear los adjuntos y se encuentra una situacion de error. En ese caso, no queremos enviar
                        // el mensaje. Ya se actualizó el estado de el correo.
                        if (msg != null && enviar)
                        {
                            // Sends through the company's SMTP settings, which TieneConfigMail may
                            // have replaced with the system ones.
                            MailerOperationResult mailResult = utilitariosMail.EnviarMail(empresa, msg, TrxService.Logger, TrxService.LoggerName);
                            if (!mailResult.Ok)
                            {
                                // A transient Gmail error keeps the notification as Enviado and
                                // schedules a retry after the category interval, or after ten
                                // minutes when there is no category.
                                if (mailResult.EsErrorTransitorioGmail)
                                {
                                    notifMail.Estado = EstadoNotificacionMail.Enviado;
                                    // categoria is null for category 0, so the null-conditional
                                    // falls back to 10 minutes.
                                    notifMail.FechaSiguienteEnvio = DateTime.Now.AddMinutes(categoria?.IntervaloEntreEnvios ?? 10);
                                }
                                else
                                {
                                    // A permanent error discards the notification unless a next
                                    // send was already scheduled by the category rule above.
                                    notifMail.Estado = notifMail.FechaSiguienteEnvio == null
                                        ? EstadoNotificacionMail.Descartado
                                        : EstadoNotificacionMail.Enviado;
                                }
                                // The failed attempt does not count toward the category limit, so
                                // the same send number is tried again.
                                notifMail.CantidadDeEnvios -= 1;
                                // The placeholder body is restored before saving, so the stored
                                // notification keeps its encoded parameters and not the generated
                                // text.
                                notifMail.Body = nonReplacedBody;
                                notifMail.Update();

                                // A transient Gmail error stops all remaining notifications of
                                // this company for this pass, on the assumption that the next ones
                                // would fail the same way.
                                if (mailResult.EsErrorTransitorioGmail)
                                {
                                    return;
                                }

                                // A discarded PDF notification with a loaded CFE gets a bitácora
                                // entry saying sending was cancelled and which attachments were
                                // involved.
                                if (notifMail.Estado == EstadoNotificacionMail.Descartado
                                    && ((notifMail.Tipo == TipoNotificacionMail.PdfDeEmisor && cfr != null)
                                        ||
                                        (notifMail.Tipo == TipoNotificacionMail.PdfAReceptor && cfe != null)
                                        ))
                                {
                                    IDalServices dalServices = DalServices;
                                    using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                    {
                                        // The comment is built from resource pieces. XML alone
                                        // appends the XML text. PDF alone appends the PDF and
                                        // representation texts. Both use the comma piece instead
                                        // of the PDF one. Any attachment then appends the
                                        // attachments suffix.
                                        StringBuilder comentario = new StringBuilder(string.Format(Resources.Resources.ServiceTaskCanceledSendByMaximumNumberOfSubmissions, notifMail.Id));
                                        if (attachXml)
                                        {
                                            comentario.Append(Resources.Resources.ServiceTaskXml);
                                        }
                                        if (attachPdfOFacturaTexto)
                                        {
                                            comentario.Append(attachXml ? Resources.Resources.ServiceTaskComa : Resources.Resources.ServiceTaskPdf);
                                            comentario.Append(Resources.Resources.ServiceTaskPdfRepresentation);
                                        }

                                        // With neither flag set, the comment holds only the
                                        // opening sentence.
                                        if (attachXml || attachPdfOFacturaTexto)
                                            comentario.Append(Resources.Resources.ServiceTaskAttachments);

                                        // The bitácora entry goes to the issued or received CFE,
                                        // whichever was loaded, and is committed in its own
                                        // transaction after the notification is saved.
                                        if (cfe != null)
                                            dalServices.InsertBitacoraCfeEmitido(transaction, new BitacoraCfeEmitido
                                            {
                                                IdCfeEmitido = cfe.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.ServiceTaskSincronization,
                                                Comentario = comentario.ToString()
                                            }, false);
                                        else
                                        {
                                            // The id returned by the insert is not used afterward.
                                            long idBitacoraCfeRecibido = dalServices.InsertBitacoraCfeRecibido(transaction, new BitacoraCfeRecibido
                                            {
                                                IdCfeRecibido = cfr.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.ServiceTaskSincronization,
                                                Comentario = comentario.ToString()
                                            });
                                        }
                                        transaction.Transaction.Commit();
                                    }
                                }
                            }
                            else
                            {
                                // On success the notification is marked Enviado even when the
                                // category still has sends scheduled. The next pass is driven by
                                // FechaSiguienteEnvio.
                                notifMail.Estado = EstadoNotificacionMail.Enviado;
                                notifMail.Update();
                                // 16/09/2014: Cuando se envía la representación impresa de un CFE debemos guardar en la bitácora que adjuntamos la representación impresa y/o el XML
                                if (notifMail.Tipo == TipoNotificacionMail.PdfAReceptor && cfe != null)
                                {
                                    IDalServices dalServices = DalServices;
                                    using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                    {
                                        // Same comment layout as the cancellation entry, but it
                                        // opens with the attachment-sent text.
                                        StringBuilder comentario = new StringBuilder(string.Format(Resources.Resources.ServiceTaskAttachmentSent0, notifMail.Id));

                                        if (attachXml)
                                            comentario.Append(Resources.Resources.ServiceTaskXml);

                                        if (attachPdfOFacturaTexto)
                                        {
                                            comentario.Append(attachXml ? Resources.Resources.ServiceTaskComa : Resources.Resources.ServiceTaskPdf);
                                            comentario.Append(Resources.Resources.ServiceTaskPdfRepresentation);
                                        }
                                        if (attachXml || attachPdfOFacturaTexto)
                                            comentario.Append(Resources.Resources.ServiceTaskAttachments);

                                        // The bitácora insert and commit run after
                                        // notifMail.Update, so a failure here leaves the
                                        // notification saved as sent without its log entry.
                                        long idBitacoraCfeEmitido = dalServices.InsertBitacoraCfeEmitido(transaction,
                                            new BitacoraCfeEmitido
                                            {
                                                IdCfeEmitido = cfe.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.ServiceTaskSincronization,
                                                Comentario = comentario.ToString()
                                            }, false);

                                        transaction.Transaction.Commit();
                                    }
                                }

                                // 24/11/2016: Cuando se envía la representación impresa de un CFEC debemos guardar en la bitácora que adjuntamos la representación impresa y/o el XML.
                                if (notifMail.Tipo == TipoNotificacionMail.PdfDeEmisor && cfr != null)
                                {
                                    // Received CFE sent as PDF get the same kind of entry in their
                                    // own bitácora.
                                    IDalServices dalServices = DalServices;
                                    using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                    {
                                        StringBuilder comentario = new StringBuilder(string.Format(Resources.Resources.ServiceTaskAttachmentSent0, notifMail.Id));

                                        if (attachXml)
                                            comentario.Append(Resources.Resources.ServiceTaskXml);

                                        if (attachPdfOFacturaTexto)
                                        {
                                            comentario.Append(attachXml ? Resources.Resources.ServiceTaskComa : Resources.Resources.ServiceTaskPdf);
                                            comentario.Append(Resources.Resources.ServiceTaskPdfRepresentation);
                                        }
                                        if (attachXml || attachPdfOFacturaTexto)
                                            comentario.Append(Resources.Resources.ServiceTaskAttachments);
                                        long idBitacoraCfeRecibido =
                                            dalServices.InsertBitacoraCfeRecibido(transaction, new BitacoraCfeRecibido
                                            {
                                                IdCfeRecibido = cfr.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.ServiceTaskSincronization,
                                                Comentario = comentario.ToString()
                                            });

                                        transaction.Transaction.Commit();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the category limit was already exhausted; it saves the
                        // discarded state and logs a warning.
                        notifMail.Update();
                        TrxService.Logger.Warn(string.Format(global::BelreVex.Cfe.Core.Resources.Resources.ServiceTaskWarningCloseMailAttachmentType0, new object[] { TrxService.Name, notifMail.Subject, _mailTo, notifMail.Id }));
                    }
                }

                // Stops between notifications when the service is shutting down.
                if (Equals(TrxService.State, global::BelreVex.TrxServiceState.Stopping))
                    return;

                // The next query is made after the current notification has been updated.
                notifMail = NotificacionMail.GetFirstToSend(empresa.Id);
            }
        }

        /// <summary>
        /// Builds the PDF of an issued CFE through the printing service. It returns null when the
        /// parameter text is empty or anything fails, and the caller treats null as an error.
        /// </summary>
        private byte[] GetPdfBytes(CfeEmitido cfEmitido, Empresa empresa, string codigoSeguridad, string otrosParametros, string urlPublicacionCfeDgi)
        {
            try
            {
                // Fields are split on the notification separator. Fields 1 and 2 are not read
                // here. Fields from index 3 on are name/value pairs passed to the printer.
                string[] _param = otrosParametros.Split(NotificacionMail.SeparadorParametrosEmail);
                // Split never returns an empty array, so this check amounts to an empty first
                // field, such as for an empty otherParameters.
                if (_param.Length == 0 || string.IsNullOrEmpty(_param[0]))
                    return null;

                NameValueCollection parameters = null;
                // With three fields or fewer, no extra parameters are sent and Parametros stays
                // null.
                if (_param.Length > 3)
                {
                    for (int i = 3; i < _param.Length; i++)
                    {
                        // Fields without a name/value separator are ignored; only the first two
                        // parts of each pair are used.
                        string[] kvp = _param[i].Split(ParametrosBaseGenRepImpresa.SeparadorNombreValorParametro);
                        if (kvp.Length < 2)
                            continue;

                        if (parameters == null)
                            parameters = new NameValueCollection();

                        parameters.Add(kvp[0], kvp[1]);
                    }
                }
                Sucursal suc = null;
                // The branch is looked up through the CFE's cash register only when one is set;
                // its CodigoComercio goes into the printout, or null otherwise.
                if (cfEmitido.IdCaja.HasValue)
                    suc = Sucursal.Get(Caja.Get(cfEmitido.IdCaja.Value).IdSucursal);

                // The client is created for the company sending the mail.
                PrintingServiceClient psc = new PrintingServiceClient(empresa.Id);
                // A missing RechazadoPorDgi counts as false, and a company without print options
                // gets an uncentered logo.
                byte[] bpdf = psc.Generar(new ParametrosBaseGenRepImpresa
                {
                    Xml = cfEmitido.Xml,
                    Adenda = cfEmitido.Adenda,
                    CodigoSeguridad = codigoSeguridad,
                    FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                    ResolucionDgi = empresa.ResolucionDgi,
                    SitioPublicacion = empresa.SitioPublicacion,
                    Parametros = parameters,
                    RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory,
                    UrlPublicacionCfeDgi = urlPublicacionCfeDgi,
                    RechazadoPorDgi = cfEmitido.RechazadoPorDgi.HasValue ? cfEmitido.RechazadoPorDgi.Value : false,
                    FormateoDecimales = empresa.FormateoDecimales,
                    CodigoComercio = suc?.CodigoComercio,
                    LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado ?? false
                }
                );

                return bpdf;
            }
            catch (Exception e)
            {
                // Every exception, including one from the printing service, is logged and turned
                // into null.
                TrxService.Logger.Warn(Resources.Resources.ServiceTaskErrorGeneratingPdfForNotification, e);
                return null;
            }
        }

        /// <summary>
        /// PDF for a received CFE. It parses parameters like the issued-CFE version, and for
        /// export-type documents it may also force the free-message template before calling the
        /// printer.
        /// </summary>
        private byte[] GetPdfBytes(CfeRecibido cfReceived, Empresa empresa, string codigoSeguridad, string otrosParametros, string urlPublicacionCfeDgi)
        {
            try
            {
                string[] _param = otrosParametros.Split(NotificacionMail.SeparadorParametrosEmail);
                if (_param.Length == 0 || string.IsNullOrEmpty(_param[0]))
                    return null;

                NameValueCollection parameters = null;
                bool isTemplateOfLocalTrx = false;
                // Same field layout as the issued-CFE version: fields from index 3 on become
                // name/value parameters.
                if (_param.Length > 3)
                {
                    for (int i = 3; i < _param.Length; i++)
                    {
                        string[] kvp = _param[i].Split(ParametrosBaseGenRepImpresa.SeparadorNombreValorParametro);
                        if (kvp.Length < 2)
                            continue;

                        if (parameters == null)
                            parameters = new NameValueCollection();

                        parameters.Add(kvp[0], kvp[1]);
                        // Detects whether the notification already asks for the free-message
                        // template, in which case no template is added below.
                        if (kvp[0] == Resources.Resources.ServiceTaskPlantilla && kvp[1] == Resources.Resources.ServiceTaskMensajeLibre)
                            isTemplateOfLocalTrx = true;
                    }
                }
                if (!isTemplateOfLocalTrx)
                {
                    // Only export invoices and their credit and debit notes, normal or
                    // contingency, are candidates for the forced template.
                    if (cfReceived.TipoCfe == CfeTypes.EFacturaExp ||
                        cfReceived.TipoCfe == CfeTypes.EFacturaExpContingencia ||
                        cfReceived.TipoCfe == CfeTypes.NotaCreditoEFacturaExp ||
                        cfReceived.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia ||
                        cfReceived.TipoCfe == CfeTypes.NotaDebitoEFacturaExp ||
                        cfReceived.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia)
                    {
                        PrintingServiceClient pscDetermina = new PrintingServiceClient(cfReceived.IdEmpresa);
                        // Asks the printing service, on behalf of the receiving company, which
                        // custom representations exist for the issuer RUC.
                        string strDetermina = pscDetermina.RepresentacionesPersonalizadas(cfReceived.RucEmisor);
                        // A null answer, or one without the free-client marker, adds Plantilla =
                        // MensajeLibre to the parameters.
                        if (strDetermina == null || (strDetermina != null && !strDetermina.Contains(Resources.Resources.ServiceTaskClienteLibre)))
                        {
                            if (parameters == null)
                                parameters = new NameValueCollection();

                            parameters.Add(Resources.Resources.ServiceTaskPlantilla, Resources.Resources.ServiceTaskMensajeLibre);
                        }
                    }
                }

                // DGI resolution and publication site come from the issuer record, and are empty
                // strings when the issuer is unknown.
                EmisorReceptor emisorReceptor = EmisorReceptor.Get(cfReceived.RucEmisor);
                string resolucionDGI = (emisorReceptor == null) ? string.Empty : emisorReceptor.ResolucionDgi;
                string sitioPublicacion = (emisorReceptor == null) ? string.Empty : emisorReceptor.SitioPublicacion;

                PrintingServiceClient psc = new PrintingServiceClient(empresa.Id);
                // The client uses the mailing company's id, which can differ from the id used for
                // the custom-representation lookup above. RechazadoPorDgi is true whenever an
                // annulment report id is set.
                byte[] bpdf = psc.Generar(new ParametrosBaseGenRepImpresa
                {
                    Xml = cfReceived.Xml,
                    Adenda = cfReceived.Adenda,
                    CodigoSeguridad = codigoSeguridad,
                    FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                    ResolucionDgi = resolucionDGI,
                    SitioPublicacion = sitioPublicacion,
                    Parametros = parameters,
                    RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory,
                    UrlPublicacionCfeDgi = urlPublicacionCfeDgi,
                    RechazadoPorDgi = cfReceived.IdReporteCfeAnulado.HasValue
                }
                );

                return bpdf;
            }
            catch (Exception e)
            {
                TrxService.Logger.Warn(Resources.Resources.ServiceTaskErrorGeneratingPdfForNotification, e);
                return null;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Represents the component of the application where this ITask runs.
        /// </summary>
        public global::BelreVex.ITrxService TrxService { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Envía o reenvía los sobres emitidos encolados de la empresa con todos los CFE emitidos que le pertenecen.
        /// </summary>
        /// <param name="trxService">Trx component.</param>
        /// <param name="empresa">Empresa remitente.</param>
        /// <param name="conectorSobre">Conector a utilizar para el envío.</param>
        /// <param name="rutReceptorDGI">RUT del receptor.</param>
        /// <param name="chnkTime">Cronómetro del procesamiento de la empresa.</param>
        internal void ProcessSobreEmitidos(global::BelreVex.ITrxService trxService, Empresa empresa, IConectorReceptor conectorSobre, string rutReceptorDGI, Stopwatch chnkTime)
        {
            // Walks this company's queued issued envelopes in order, sending those waiting to go
            // out and marking the rest for no retry, until the queue ends, the time budget is
            // spent, or the service stops.
            try
            {
                //Encolado emisor.

                trxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskSendingSobreEmitidoCompanyToDGI, trxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial));
                // The first query has no previous id. Later iterations pass the last handled id to
                // move forward through the queue.
                SobreEmitido sobreEmitido = SobreEmitido.GetPrimerEncoladoEmisor(rutReceptorDGI, empresa.Id, false);

                // The time budget is shared with the other steps for this company, and
                // Elapsed.Minutes is the minutes component of the elapsed time.
                while (sobreEmitido != null && chnkTime.Elapsed.Minutes < MinutesReading)
                {
                    // Envelopes whose receptor RUT has no EmisorReceptor record are only logged
                    // and left unchanged.
                    EmisorReceptor rcvr = EmisorReceptor.Get(sobreEmitido.RutReceptor);
                    if (rcvr != null)
                    {
                        try
                        {
                            bool enviarSobre = true;
                            // Only EnEsperaDeEnvio envelopes are sent. They move to
                            // EsperandoRespuesta with their send count increased, or set to 1 when
                            // null, and their query count reset to zero.
                            if (sobreEmitido.Estado == EstadoSobreEmitido.EnEsperaDeEnvio)
                            {
                                sobreEmitido.CantidadDeEnviosSobre = sobreEmitido.CantidadDeEnviosSobre.HasValue
                                    ? sobreEmitido.CantidadDeEnviosSobre + 1
                                    : 1;
                                sobreEmitido.CantidadDeEnviosConsulta = 0;
                                sobreEmitido.FechaReintentoEnvio = DateTime.MaxValue;
                                sobreEmitido.Estado = EstadoSobreEmitido.EsperandoRespuesta;
                            }
                            else
                            {
                                // Any other state is not sent; its retry date is set to
                                // DateTime.MaxValue so it is not scheduled again.
                                sobreEmitido.FechaReintentoEnvio = DateTime.MaxValue;
                                enviarSobre = false;

                            }
                            // The new state is saved before the send, so the envelope is already
                            // stored as awaiting response while the connector runs.
                            sobreEmitido.UpdatePrimeraRespuesta();
                            sobreEmitido.UpdateSegundaRespuesta();

                            if (enviarSobre)
                            {
                                DateTime ahora = DateTime.Now;
                                // The connector returns true on success. On false it leaves the
                                // error details on the envelope, which the failure branch reads.
                                if (conectorSobre.EnviarSobre(trxService.Logger, trxService.Name, empresa, sobreEmitido, rcvr))
                                {
                                    // Send time, envelope update and all bitácora entries are
                                    // written in one transaction, so they are committed together.
                                    IDalServices dalServices = DalServices;
                                    using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                    {
                                        // The timestamp is taken before the send call, so it
                                        // records when the attempt began.
                                        sobreEmitido.FechaHoraEnvioSobre = ahora;
                                        // _dal is used directly here; it is not null because the
                                        // DalServices read two lines above created it.
                                        _dal.UpdateSobreEmitidoPrimeraRespuesta(transaction, sobreEmitido);
                                        // The comment adds the resend suffix whenever this was not
                                        // the first send.
                                        dalServices.InsertBitacoraSobreEmitido(transaction, new BitacoraSobreEmitido
                                        {
                                            IdSobreEmitido = sobreEmitido.Id,
                                            FechaEntrada = DateTime.Now,
                                            Usuario = Resources.Resources.ServiceTaskSincronization
                                        ,
                                            Comentario = string.Format(Resources.Resources.ServiceTaskSobreEmitidoEnviadoAlReceptorDGI02, sobreEmitido.CantidadDeEnviosSobre == 1 ? string.Empty : Resources.Resources.ServiceTaskPosReenvio)
                                        });

                                        // Loads every CFE in the envelope, using Int32.MaxValue as
                                        // the limit, and logs its inclusion in each CFE's
                                        // bitácora. The total out value is not used.
                                        List<CfeEmitido> cfes = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(transaction, sobreEmitido.Id, Int32.MaxValue, out int total);
                                        if (cfes != null && cfes.Count > 0)
                                        {

                                            foreach (var cfe in cfes)
                                            {
                                                long idBitacoraCfeEmitido = dalServices.InsertBitacoraCfeEmitido(transaction,
                                               new BitacoraCfeEmitido
                                               {
                                                   IdCfeEmitido = cfe.Id,
                                                   FechaEntrada = ahora,
                                                   Usuario = Resources.Resources.ServiceTaskSincronization,
                                                   Comentario = string.Format(Resources.Resources.ServiceTaskCfeIncorporadoEnSobreEmitido0, sobreEmitido.Id)
                                               }, false);

                                            }

                                        }

                                        transaction.Transaction.Commit();
                                    }
                                }
                                else
                                {
                                    // Entra acá en el caso en que dio algún error al intentar enviar el sobre emitido.

                                    // Definición de tiempos estandar.

                                    if (sobreEmitido.ErrorTransitorioGmailAlEnviar)
                                    {
                                        // A transient Gmail error retries after 12 hours without
                                        // counting the attempt, and leaves the state as set above.
                                        sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(12);
                                        // Undoes the increment made before sending.
                                        sobreEmitido.CantidadDeEnviosSobre = sobreEmitido.CantidadDeEnviosSobre - 1;
                                    }
                                    else
                                    {
                                        // The fifth failed send, or later, discards the envelope.
                                        // A null count fails this test and goes to the retry
                                        // branch.
                                        if (sobreEmitido.CantidadDeEnviosSobre >= 5)
                                        {
                                            sobreEmitido.Estado = EstadoSobreEmitido.Descartado;
                                        }
                                        else
                                        {
                                            // Backoff grows with the attempt number: 12, 24, 48
                                            // and 72 hours after the first through fourth
                                            // failures. For example, a second failure retries a
                                            // day later.
                                            sobreEmitido.Estado = EstadoSobreEmitido.EnEsperaDeEnvio;

                                            // No case matches a null count, so the retry date
                                            // stays DateTime.MaxValue as set above.
                                            switch (sobreEmitido.CantidadDeEnviosSobre)
                                            {
                                                case 1:
                                                    sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(12);
                                                    break;
                                                case 2:
                                                    sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(24);
                                                    break;
                                                case 3:
                                                    sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(48);
                                                    break;
                                                case 4:
                                                    sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(72);
                                                    break;
                                            }
                                        }
                                    }

                                    IDalServices dalServices = DalServices;
                                    using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                    {
                                        // A discarded envelope logs the error text with an export
                                        // note; otherwise the log shows the error and the planned
                                        // retry date.
                                        long idBitacoraSobreEmitido = dalServices.InsertBitacoraSobreEmitido(transaction, new BitacoraSobreEmitido
                                        {
                                            IdSobreEmitido = sobreEmitido.Id,
                                            FechaEntrada = DateTime.Now,
                                            Usuario = Resources.Resources.ServiceTaskSincronization,
                                            Comentario = sobreEmitido.Estado == EstadoSobreEmitido.Descartado ? Resources.Resources.ServiceTaskErrorWasDetected + sobreEmitido.ErrorEnvio + Resources.Resources.ServiceTaskExport : string.Format(Resources.Resources.ServiceTaskGeneroErrorWhenSendingPosibleReintentoA0, sobreEmitido.ErrorEnvio, sobreEmitido.FechaReintentoEnvio, sobreEmitido.FechaReintentoEnvio)
                                        });
                                        transaction.Transaction.Commit();

                                    }

                                    // Saves the new state and retry date after the bitácora entry
                                    // is committed.
                                    sobreEmitido.UpdatePrimeraRespuesta();

                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The first exception goes to ErrorPrimerEnvio and later ones to
                            // XmlOErrorRespuestaSobre; in both cases the envelope moves to Error
                            // and the loop continues.
                            if (sobreEmitido.ErrorPrimerEnvio == null)
                                sobreEmitido.ErrorPrimerEnvio = e.ToString();
                            else
                                sobreEmitido.XmlOErrorRespuestaSobre = e.ToString();
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            sobreEmitido.UpdatePrimeraRespuesta();
                        }
                    }
                    else
                        trxService.Logger.Warn(string.Format(Resources.Resources.ServiceTaskDidNotFindAReceptorForTheSobreEmitido01, trxService.Name, sobreEmitido.Id));

                    // The stop check runs after each envelope, so a started envelope finishes
                    // first.
                    if (Equals(trxService.State, global::BelreVex.TrxServiceState.Stopping))
                        break;
                    else
                    {
                        sobreEmitido = SobreEmitido.GetPrimerEncoladoEmisor(rutReceptorDGI, sobreEmitido.Id, empresa.Id, false);
                    }
                }
            }
            catch (Exception e)
            {
                trxService.Logger.Warn(String.Format(Resources.Resources.ServiceTaskErrorProcessingSobresEmitidos01, trxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial), e);
            }
        }

        /// <summary>
        /// Envía/confirma los sobres recibidos pendientes de la empresa con todos los CFE recepcionados que le pertenecen.
        /// </summary>
        /// <param name="trxService">Trx component.</param>
        /// <param name="empresa">Empresa remitente.</param>
        /// <param name="conectorSobre">Conector a utilizar para el envío/confirmación.</param>
        /// <param name="rutReceptorDGI">RUT del receptor.</param>
        /// <param name="chnkTime">Cronómetro del procesamiento de la empresa.</param>
        internal void ProcessSobreRecibidos(global::BelreVex.ITrxService trxService, Empresa empresa, IConectorReceptor conectorSobre, string rutReceptorDGI, Stopwatch chnkTime)
        {
            try
            {
                // Envío automático de CFE propio.

                trxService.Logger.Info(String.Format(Resources.Resources.ServiceTaskSendingSobreEmitidoCompanyToDGI, trxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial));
                // Walks this company's pending received envelopes in order, sending the answers
                // their state calls for, until the queue ends, the time budget is spent, or the
                // service stops.
                SobreRecibido sobreRecibido = SobreRecibido.GetPrimerEncoladoEmisor(rutReceptorDGI, empresa.Id, false);

                // Shares the company time budget and compares the minutes component of Elapsed
                // with MinutesReading.
                while (sobreRecibido != null && chnkTime.Elapsed.Minutes < MinutesReading)
                {
                    // The answer goes to the issuer, so the issuer RUC is looked up; unknown
                    // issuers are logged and skipped.
                    EmisorReceptor rcvr = EmisorReceptor.Get(sobreRecibido.RucEmisor);
                    if (rcvr != null)
                    {
                        bool primeraRespuesta = false;
                        bool segundaRespuesta = false;
                        // State table: Recibido sends the first answer and becomes AceptadoPrimeraRespuestaEnviadaEsperandoErp.
                        // AceptadoDebeEnviarsePrimeraYSegundaRespuesta sends both answers and becomes Aceptado.
                        // AceptadoDebeEnviarseSegundaRespuesta sends the second and becomes Aceptado.
                        // RechazadoDebeEnviarsePrimeraRespuesta sends the first and becomes Rechazado.
                        switch (sobreRecibido.Estado)
                        {
                            case EstadoSobreRecibido.Recibido:
                                primeraRespuesta = true;
                                sobreRecibido.Estado = EstadoSobreRecibido.AceptadoPrimeraRespuestaEnviadaEsperandoErp;
                                break;
                            case EstadoSobreRecibido.AceptadoDebeEnviarsePrimeraYSegundaRespuesta:
                                primeraRespuesta = true;
                                segundaRespuesta = true;
                                sobreRecibido.Estado = EstadoSobreRecibido.Aceptado;
                                break;
                            case EstadoSobreRecibido.AceptadoDebeEnviarseSegundaRespuesta:
                                segundaRespuesta = true;
                                sobreRecibido.Estado = EstadoSobreRecibido.Aceptado;
                                break;
                            case EstadoSobreRecibido.RechazadoDebeEnviarsePrimeraRespuesta:
                                primeraRespuesta = true;
                                sobreRecibido.Estado = EstadoSobreRecibido.Rechazado;
                                break;
                            // Any other state throws. The throw is not caught per envelope, so the
                            // outer catch ends processing of the remaining received envelopes for
                            // this company.
                            default:
                                throw new BugException(
                                    string.Format(
                                        Resources.Resources.ServiceTaskNoWasExpectedStateSobreRecibido0ForSobreRecibidoForSobreWithID12,
                                        sobreRecibido.Estado, sobreRecibido.Id));
                        }

                        // An answer can only be sent when its XML was stored earlier; a missing
                        // one also ends the loop through the outer catch.
                        if (primeraRespuesta && sobreRecibido.XmlRespuestaSobre == null)
                            throw new BugException(string.Format(
                                        Resources.Resources.ServiceTaskIntentForSendingFirstAnswerForSobreRecibido0WithoutFirstAwnserSaved,
                                        sobreRecibido.Id));
                        if (segundaRespuesta && sobreRecibido.XmlSegundaRespuesta == null)
                            throw new BugException(string.Format(
                                        Resources.Resources.ServiceTaskIntentForSendingSecondAnswerForSobreRecibido0WithoutFirstAwnserSaved,
                                        sobreRecibido.Id));

                        // The new state is saved only when the connector reports success. On
                        // false, the in-memory state change is dropped and the envelope is picked
                        // up again on a later pass.
                        if (conectorSobre.ResponderSobre(trxService.Logger, trxService.Name, empresa, sobreRecibido, rcvr, primeraRespuesta, segundaRespuesta))
                        {
                            // State update and reception log are committed together in one
                            // transaction.
                            IDalServices dalServices = DalServices;
                            using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                            {
                                dalServices.UpdateSobreRecibidoEstado(transaction, sobreRecibido);
                                // Records which answers were sent, using the same first and second
                                // flags given to the connector.
                                global::Reports.ReceptionLogWriter.WriteReceptionLog(dalServices, transaction, sobreRecibido, primeraRespuesta, segundaRespuesta, false);

                                transaction.Transaction.Commit();
                            }
                        }
                    }
                    else
                        trxService.Logger.Warn(string.Format(Resources.Resources.ServiceTaskNotEmitterCouldNotBeFoundToRespondToTheSobreRecibido01, trxService.Name, sobreRecibido.Id));

                    // Advances from the last id handled, so an envelope whose answer failed is not
                    // retried within this same pass.
                    if (Equals(trxService.State, global::BelreVex.TrxServiceState.Stopping))
                        break;
                    else
                        sobreRecibido = SobreRecibido.GetPrimerEncoladoEmisor(rutReceptorDGI, sobreRecibido.Id, empresa.Id, false);
                }
            }
            catch (Exception e)
            {
                trxService.Logger.Warn(String.Format(Resources.Resources.ServiceTaskErrorProcessingSobresRecibidos01, trxService.Name, empresa.NombreFantasia ?? empresa.RazonSocial), e);
            }
        }

        /// <summary>
        /// Producir el nombre que tendrá el PDF adjunto al mail
        /// </summary>
        /// <param name="tipoCFe"></param>
        /// <param name="serie"></param>
        /// <param name="nroCFe"></param>
        /// <param name="nombreFantasiaEmisor"></param>
        /// <param name="razonSocialReceptor"></param>
        /// <param name="cobranza"></param>
        /// <returns></returns>
        private string ArmarNombre(string tipoCFe, string serie, string nroCFe, string nombreFantasiaEmisor, string razonSocialReceptor ,bool? cobranza)
        {
            // Builds "[receptor_][sender_]type[ Cobranza]seriesnumber.pdf" with literal spaces
            // removed from both names. For example, receptor "La Tienda", type "T", series "A",
            // number "15" and cobranza true give "LaTienda_T CobranzaA15.pdf".
            string result = "";
            // The pattern matches only the space character, so tabs and other whitespace stay in
            // the names.
            Regex reg = new Regex(" ");
            if (!string.IsNullOrEmpty(razonSocialReceptor))
            {
                // Null or empty names are left out together with their underscore.
                razonSocialReceptor = reg.Replace(razonSocialReceptor, "");
                result = result + razonSocialReceptor + "_";
            }
            if (!string.IsNullOrEmpty(nombreFantasiaEmisor))
            {
                nombreFantasiaEmisor = reg.Replace(nombreFantasiaEmisor, "");
                result = result + nombreFantasiaEmisor + "_";
            }
            // Null cobranza counts as false; when true, the added text starts with a space that
            // stays in the file name.
            string cobro = cobranza.HasValue && cobranza.Value ? " Cobranza" : "";
            // Series and number are joined with no separator.
            return result + tipoCFe + cobro + serie + nroCFe + ".pdf";
        }
        #endregion
    }
}
