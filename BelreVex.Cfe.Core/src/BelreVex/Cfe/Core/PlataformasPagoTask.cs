/*
 * Runs a scheduled pass that submits issued CFEs to two payment platforms, PFE and Sistarbanc, and
 * then polls PFE for the state of CFEs already submitted. Work first loads the pending sends and
 * hands each one to enviarCfeAPlataformaDePago. That method builds or reuses the envelope XML,
 * calls each platform whose send is due, schedules retries, and stores the outcome with a log
 * entry in one transaction. Work then loads the records due for a status query and passes each to
 * the public static ConsultarCfeEmitidoAPlataformaDePago, which maps the PFE answer to a local
 * state and stores it. A company and its certificate are threaded through both passes by ref, so
 * consecutive records of the same company reuse them. Exceptions for one record are caught for
 * that record, so the pass normally moves on to the next.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Core.Pfe;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Sistarbanc;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Task run by a host that assigns TrxService and then calls Work; the only state it keeps
    /// between calls is the lazily created data-layer handle.
    /// </summary>
    public class PlataformasPagoTask : ITask
    {
        /// <summary>
        /// Guards the one-time creation of dal in the Dal getter.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Declared volatile so that the unlocked first check in Dal sees a fully published
        /// reference written by another thread.
        /// </summary>
        private volatile IDalServices dal;

        public PlataformasPagoTask()
        {
            InitializationUtils.InitializeDalAndBrl();
        }

        /// <summary>
        /// Double-checked locking: the first null test avoids taking the lock once the handle
        /// exists, and the second test inside the lock stops two threads that both saw null from
        /// each creating a services object.
        /// </summary>
        private IDalServices Dal
        {
            get
            {
                if (dal == null)
                {
                    lock (lockObject)
                    {
                        if (dal == null)
                        {
                            dal = DalFactoryProvider.GetInstance().GetDalServices();
                        }
                    }
                }

                return dal;
            }
        }

        /// <summary>
        /// Must be assigned before Work runs, because Work reads its Logger, Name and State, and
        /// State drives the stop checks between records.
        /// </summary>
        public ITrxService TrxService { get; set; }

        public void Work()
        {
            // Start time kept for the elapsed-time summary written in the finally block.
            DateTime inicioTask = DateTime.Now;

            TrxService.Logger.Info(string.Format("El servicio '{0}' comenzo su ejecucion en el dia.", TrxService.Name));

            try
            {
                List<Empresa> empresas = Empresa.GetAll();
                // With no companies nothing is sent or queried; the return still passes through
                // finally, so the end-of-run log line is written.
                if(empresas == null || empresas.Count == 0)
                {
                    return;
                }

                // Both start null and are filled by the first record handled; the callees then
                // reuse or replace them through ref as records change company.
                Empresa empresaPfeSistarbanc = null;
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificatePfeSistarbanc = null;

                IDalServices dalServices = Dal;
                List<PlataformaPago> returnList;
                // Only a read happens under this descriptor, and it is disposed before any record
                // is processed; each record opens its own transaction later.
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    returnList = dalServices.GetEnviosPlataformaPagoARealizar(td);
                }

                if (returnList != null)
                {
                    // The stop state is checked once before the loop and again after each record,
                    // so a stop request lets the record in progress finish first.
                    if (!TrxService.State.Equals(TrxServiceState.Stopping))
                    {
                        foreach (PlataformaPago plataformaPago in returnList)
                        {
                            enviarCfeAPlataformaDePago(plataformaPago, ref empresaPfeSistarbanc, ref certificatePfeSistarbanc, dalServices);

                            if (TrxService.State.Equals(TrxServiceState.Stopping))
                            {
                                break;
                            }
                        }
                    }
                }

                // Second pass: this list is loaded after the send pass has committed its updates.
                // A send that succeeded in this run set its query date one day ahead, so the date
                // test below does not pick it up today.
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    returnList = dalServices.GetEnviosPlataformaPagoAConsultar(td);
                }

                // Cut-off for the query date test: a side is due only if its stored query date is
                // earlier than this instant.
                DateTime horaInicio = DateTime.Now;

                if (returnList != null)
                {
                    if (!TrxService.State.Equals(TrxServiceState.Stopping))
                    {
                        foreach (PlataformaPago plataformaPago in returnList)
                        {
                            // Here the stop check runs before each record, so no new query starts
                            // after a stop request.
                            if (TrxService.State.Equals(TrxServiceState.Stopping))
                            {
                                break;
                            }

                            try
                            {
                                // A side is due for a query when it is still Enviado and its query
                                // date has passed.
                                bool consultarPfe = plataformaPago.EstadoPfe == EstadoPlataformaPago.Enviado && plataformaPago.FechaConsultaPfe < horaInicio;
                                bool consultarSistarbanc = plataformaPago.EstadoSistarbanc == EstadoPlataformaPago.Enviado && plataformaPago.FechaConsultaSistarbanc < horaInicio;

                                // The platform argument is null when both sides are due (query
                                // both), Pfe when only PFE is due, and Sistarbanc in every other
                                // case. Example: PFE Enviado with yesterday's query date and
                                // Sistarbanc Pagado gives consultarPfe true and
                                // consultarSistarbanc false, so Pfe is passed.
                                Tuple<EstadoPlataformaPago?, EstadoPlataformaPago?> resultadoConsulta = ConsultarCfeEmitidoAPlataformaDePago(plataformaPago.IdCfeEmitido, !(consultarPfe && consultarSistarbanc) ? consultarPfe ? TipoPlataformaPago.Pfe : TipoPlataformaPago.Sistarbanc : (TipoPlataformaPago?)null, dalServices, ref empresaPfeSistarbanc, ref certificatePfeSistarbanc, TrxService.Logger, "trx");
                            }
                            catch (Exception ex)
                            {
                                // When the exception comes from the PFE call, nothing has been
                                // written yet for that CFE, so its query date is unchanged and it
                                // stays due on the next run.
                                TrxService.Logger.Error(string.Format("El servicio '{0}' encontro un error al consultar el estado del cfe id '{1}' a la plataforma de pago.", TrxService.Name, plataformaPago.IdCfeEmitido), ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-record handling, such as loading either list,
                // and ends the run after logging.
                TrxService.Logger.Error(string.Format("El servicio '{0}' encontro un error.", TrxService.Name), ex);
            }
            finally
            {
                DateTime inicioFinTask = DateTime.Now;
                TimeSpan tiempoTranscurrido = inicioFinTask.Subtract(inicioTask);
                // Hundredths of a second come from Milliseconds / 10; for 1 h 2 min 3 s 456 ms
                // this gives "1:02:03.45".
                string tiempoTranscurridoLegible = string.Format("{0}:{1:D2}:{2:D2}.{3:D2}", tiempoTranscurrido.Hours, tiempoTranscurrido.Minutes, tiempoTranscurrido.Seconds, tiempoTranscurrido.Milliseconds / 10);

                TrxService.Logger.Info(string.Format("El servicio '{0}' finalizo su ejecucion." + Environment.NewLine + "Inicio: {1}" + Environment.NewLine + "Fin: {2}" + Environment.NewLine + "Tiempo transcurrido: {3}", TrxService.Name, inicioTask.ToString("dd/MM/yyyy HH:mm:ss.FFF"), inicioFinTask.ToString("dd/MM/yyyy HH:mm:ss.FFF"), tiempoTranscurridoLegible));
            }
        }

        /// <summary>
        /// Sends one CFE to whichever platforms are due and records on plataformaPago the attempt
        /// counts, states, error details and the next retry or query dates, then persists them with
        /// a log entry. All exceptions are caught here, so the caller only sees one raised while
        /// the error itself is being recorded.
        /// </summary>
        private void enviarCfeAPlataformaDePago(PlataformaPago plataformaPago, ref Empresa empresaPfeSistarbanc, ref System.Security.Cryptography.X509Certificates.X509Certificate2 certificatePfeSistarbanc, IDalServices dalServices)
        {
            DateTime fechaActual = DateTime.Now;

            // A side is due when it is Pendiente, or when it is ErrorAlEnviar and its retry time
            // has already passed. The two flags also choose the label of the log entry.
            bool envioPfe = plataformaPago.EstadoPfe == EstadoPlataformaPago.Pendiente || (plataformaPago.EstadoPfe == EstadoPlataformaPago.ErrorAlEnviar && plataformaPago.FechaReintentoPfe < fechaActual);
            bool envioSistarbanc = plataformaPago.EstadoSistarbanc == EstadoPlataformaPago.Pendiente || (plataformaPago.EstadoSistarbanc == EstadoPlataformaPago.ErrorAlEnviar && plataformaPago.FechaReintentoSistarbanc < fechaActual);

            try
            {
                CfeEmitido cfe = global::BelreVex.Cfe.Common.Entities.CfeEmitido.Get(plataformaPago.IdCfeEmitido, true, true, false, false);
                cfe.CargarReceptor();

                // A CFE without a receptor goes straight to the outer catch before any platform is
                // called; the envelope built below reads the receptor's document.
                if (cfe.Receptor == null)
                {
                    throw new ApplicationException("Error al obtener el receptor. Verifique que el receptor de la CFE este registrado en la BD de DNFI");
                }

                // The company and its certificate are cached through the ref parameters for the
                // whole run, across both passes. They are reloaded only when a CFE belongs to a
                // different company, or its certificate was not found, so a sorted list avoids
                // repeated certificate lookups.
                if (empresaPfeSistarbanc == null || certificatePfeSistarbanc == null || cfe.IdEmpresa != empresaPfeSistarbanc.Id)
                {
                    empresaPfeSistarbanc = Empresa.Get(cfe.IdEmpresa);
                    certificatePfeSistarbanc = null;
                    CertificateManager certificateManager = CertificateManager.GetInstance();
                    ICfeDocument certificado = certificateManager.GetCertificateHolderUnchecked(empresaPfeSistarbanc);

                    if (!(certificado is CertificateInfo certificadoEmpresa))
                    {
                        throw new BugException("Certificado de la empresa no encontrado.");
                    }

                    certificatePfeSistarbanc = certificadoEmpresa.Certificate;
                }

                // The retry limit comes from the company options and is 10 when those options or
                // the setting are absent.
                int cantidadReintentos = empresaPfeSistarbanc.OpcionesPlataformasPago?.CantidadReintentos ?? 10;
                // These flags are set when a side failed again after going past the limit, and
                // they decide whether the alert mail is sent and for which platform.
                bool alertaReintentos = false;
                bool alertaReintentosSistarbanc = false;

                // A stored receptor envelope is reused as it is; otherwise one is built from the
                // CFE with the cached certificate's raw bytes. The same string goes to both
                // platforms.
                string cfeXmlString = cfe.IdSobreEmitidoReceptor.HasValue ? SobreEmitido.Get(cfe.IdSobreEmitidoReceptor.Value, true, false).Xml : CrearEnvelope(cfe, empresaPfeSistarbanc, certificatePfeSistarbanc.RawData);

                if (envioPfe)
                {
                    // Stays true unless PFE answers Enviado; both an exception and an error code
                    // leave it true, so a retry is scheduled.
                    bool reintentarPfe = true;

                    try
                    {
                        // The attempt is counted before the call, so a call that throws is counted
                        // too.
                        plataformaPago.CantidadEnviosPfe = (plataformaPago.CantidadEnviosPfe ?? 0) + 1;
                        plataformaPago.FechaEnvioPfe = fechaActual;

                        RespuestaPlataformaPago respuestaPfe = EnviarSobrePfe(cfeXmlString, certificatePfeSistarbanc);

                        plataformaPago.EstadoPfe = respuestaPfe.Estado;
                        plataformaPago.CodigoErrorEnvioPfe = respuestaPfe.CodigoError;
                        plataformaPago.MensajeErrorEnvioPfe = respuestaPfe.MensajeError;

                        if (respuestaPfe.Estado == EstadoPlataformaPago.Enviado)
                        {
                            reintentarPfe = false;
                            // A successful send makes the record due for its first status query
                            // one day later.
                            plataformaPago.FechaConsultaPfe = fechaActual.AddDays(1);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the PFE call, including a missing endpoint setting,
                        // is stored as an internal failure with the exception message.
                        plataformaPago.EstadoPfe = EstadoPlataformaPago.ErrorAlEnviar;
                        plataformaPago.CodigoErrorEnvioPfe = "Fallo interno del TRX";
                        plataformaPago.MensajeErrorEnvioPfe = ex.Message;
                    }

                    if (reintentarPfe)
                    {
                        // The retry delay grows with the attempt count through
                        // IncrementarTiempoReintentar, and once the count passes the limit no
                        // retry time is set. Example with a limit of 10: after the 11th failed
                        // attempt, 11 <= 10 is false, so FechaReintentoPfe becomes null and the
                        // alert flag below is set.
                        plataformaPago.FechaReintentoPfe = plataformaPago.CantidadEnviosPfe <= cantidadReintentos ? IncrementarTiempoReintentar(fechaActual, plataformaPago.CantidadEnviosPfe.Value) : (DateTime?)null;
                    }

                    alertaReintentos = reintentarPfe && plataformaPago.CantidadEnviosPfe > cantidadReintentos;
                }

                if (envioSistarbanc)
                {
                    // Same flow as the PFE block, with its own counter, dates and error fields;
                    // the company's Sistarbanc options are passed to the call.
                    bool reintentarSistarbanc = true;

                    try
                    {
                        plataformaPago.CantidadEnviosSistarbanc = (plataformaPago.CantidadEnviosSistarbanc ?? 0) + 1;
                        plataformaPago.FechaEnvioSistarbanc = fechaActual;

                        RespuestaPlataformaPago respuestaSistarbanc = EnviarSobreSistarbanc(cfeXmlString, empresaPfeSistarbanc.OpcionesPlataformasPago);

                        plataformaPago.EstadoSistarbanc = respuestaSistarbanc.Estado;
                        plataformaPago.CodigoErrorEnvioSistarbanc = respuestaSistarbanc.CodigoError;
                        plataformaPago.MensajeErrorEnvioSistarbanc = respuestaSistarbanc.MensajeError;

                        if (respuestaSistarbanc.Estado == EstadoPlataformaPago.Enviado)
                        {
                            reintentarSistarbanc = false;
                            plataformaPago.FechaConsultaSistarbanc = fechaActual.AddDays(1);
                        }

                    }
                    catch (Exception ex)
                    {
                        plataformaPago.EstadoSistarbanc = EstadoPlataformaPago.ErrorAlEnviar;
                        plataformaPago.CodigoErrorEnvioSistarbanc = "Fallo interno del TRX";
                        plataformaPago.MensajeErrorEnvioSistarbanc = ex.Message;
                    }

                    if (reintentarSistarbanc)
                    {
                        plataformaPago.FechaReintentoSistarbanc = plataformaPago.CantidadEnviosSistarbanc <= cantidadReintentos ? IncrementarTiempoReintentar(fechaActual, plataformaPago.CantidadEnviosSistarbanc.Value) : (DateTime?)null;
                    }

                    alertaReintentosSistarbanc = reintentarSistarbanc && plataformaPago.CantidadEnviosSistarbanc > cantidadReintentos;
                }

                // The state update and the log entry commit together. If either write throws, the
                // commit is not reached and control moves to the outer catch.
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    Dal.ActualizarPlataformaPagoCfeEmitido(td, plataformaPago);

                    long idBitacoraCfeEmitido = Dal.InsertBitacoraCfeEmitido(td, new global::BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
                    {
                        IdCfeEmitido = plataformaPago.IdCfeEmitido,
                        FechaEntrada = DateTime.Now,
                        Usuario = "trx",
                        Comentario = $"Envio Id Plataformas de Pago: {(envioPfe && envioSistarbanc ? "PFE y SISTARBANC" : envioPfe ? "PFE" : "SISTARBANC")}"
                    }, false);

                    td.Transaction.Commit();
                }

                // The alert mail needs the company option to be enabled. Its platform argument is
                // null when both sides passed the limit, and otherwise names the one side that
                // did.
                if (empresaPfeSistarbanc.OpcionesPlataformasPago != null && empresaPfeSistarbanc.OpcionesPlataformasPago.AlertaPorReintentos && (alertaReintentos || alertaReintentosSistarbanc))
                {
                    GeneradorNotificacionMail.CfeCaducadoPlataformaDePago(TrxService.Logger, cfe, alertaReintentos && alertaReintentosSistarbanc ? (TipoPlataformaPago?)null : alertaReintentos ? TipoPlataformaPago.Pfe : TipoPlataformaPago.Sistarbanc, empresaPfeSistarbanc);
                }
            }
            catch (Exception ex)
            {
                // Only sides still Pendiente are switched to ErrorAlEnviar with the exception
                // message, and a side in any other state keeps it. The record is saved with an
                // error log entry and the exception is not rethrown, so Work goes on with the next
                // record.
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    if (plataformaPago.EstadoPfe.HasValue && plataformaPago.EstadoPfe.Value == EstadoPlataformaPago.Pendiente)
                    {
                        plataformaPago.EstadoPfe = EstadoPlataformaPago.ErrorAlEnviar;
                        plataformaPago.CodigoErrorEnvioPfe = "Fallo interno del TRX";
                        plataformaPago.MensajeErrorEnvioPfe = ex.Message;
                    }

                    if (plataformaPago.EstadoSistarbanc.HasValue && plataformaPago.EstadoSistarbanc.Value == EstadoPlataformaPago.Pendiente)
                    {
                        plataformaPago.EstadoSistarbanc = EstadoPlataformaPago.ErrorAlEnviar;
                        plataformaPago.CodigoErrorEnvioSistarbanc = "Fallo interno del TRX";
                        plataformaPago.MensajeErrorEnvioSistarbanc = ex.Message;
                    }

                    Dal.ActualizarPlataformaPagoCfeEmitido(td, plataformaPago);

                    Dal.InsertBitacoraCfeEmitido(td, new global::BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
                    {
                        IdCfeEmitido = plataformaPago.IdCfeEmitido,
                        FechaEntrada = DateTime.Now,
                        Usuario = "trx",
                        Comentario = $"Error envio Id Plataformas de Pago: {(envioPfe && envioSistarbanc ? "PFE y SISTARBANC" : envioPfe ? "PFE" : "SISTARBANC")}"
                    }, false);

                    td.Transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Delay before the next send attempt, based on the attempts made so far: 1 gives 10
        /// minutes, 2 gives 1 hour, and any other count gives 6 hours. Example: fechaActual 10:00
        /// with 2 attempts gives 11:00.
        /// </summary>
        private DateTime IncrementarTiempoReintentar(DateTime fechaActual, int cantidadEnvios)
        {
            switch (cantidadEnvios)
            {
                case 1:
                    return fechaActual.AddMinutes(10);

                case 2:
                    return fechaActual.AddHours(1);

                default:
                    return fechaActual.AddHours(6);
            }
        }

        /// <summary>
        /// Public and static, so it can be called outside the task with the caller's own company
        /// and certificate cache and user name; Work passes "trx". It decides from tipo which sides
        /// to check (null means both) and asks PFE for its state when that side is selected. It
        /// then stores the states, next query dates and payment dates with a log entry, sends an
        /// expiry alert when enabled, and returns the two states.
        /// </summary>
        public static Tuple<EstadoPlataformaPago?, EstadoPlataformaPago?> ConsultarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago? tipo, IDalServices dalServices, ref Empresa empresa, ref System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, ILogger logger, string loginUsuario)
        {
            CfeEmitido cfe = CfeEmitido.Get(id, true, true, false, false);

            // Same cache refresh as in the send path: the company and certificate are reloaded
            // when nothing is cached or the CFE belongs to another company, and a BugException is
            // thrown when the certificate holder is not a CertificateInfo.
            if(empresa == null || certificate == null || cfe.IdEmpresa != empresa.Id)
            {
                empresa = Empresa.Get(cfe.IdEmpresa);
                certificate = null;
                CertificateManager certificateManager = CertificateManager.GetInstance();
                ICfeDocument certificado = certificateManager.GetCertificateHolderUnchecked(empresa);

                if (!(certificado is CertificateInfo certificadoEmpresa))
                {
                    throw new BugException("Certificado de la empresa no encontrado.");
                }

                certificate = certificadoEmpresa.Certificate;
            }

            RespuestaPlataformaPago respuestaConsultaPFe = null, respuestaConsultaSistarbanc = null;

            // Example: a null tipo makes both flags true, and tipo Pfe makes only validarPfe true.
            bool validarPfe = !tipo.HasValue || tipo == TipoPlataformaPago.Pfe, validarSistarbanc = !tipo.HasValue || tipo == TipoPlataformaPago.Sistarbanc;
            if (validarPfe)
            {
                respuestaConsultaPFe = ConsultarEstadoPfe(cfe, empresa.Rut, certificate, logger);
            }

            // One day from now. It becomes the next query date for each side whose answer is still
            // Enviado, so a pending document is checked again a day later.
            DateTime fechaActual = DateTime.Now.AddDays(1);

            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                // Payment dates come from the answers; PFE supplies one only for a paid document
                // whose date is flagged as specified.
                dalServices.ActualizarEstadoPlataformaPagoCfeEmitido(td, id, respuestaConsultaPFe?.Estado, respuestaConsultaSistarbanc?.Estado, respuestaConsultaPFe?.Estado == EstadoPlataformaPago.Enviado ? fechaActual : (DateTime?)null, respuestaConsultaSistarbanc?.Estado == EstadoPlataformaPago.Enviado ? fechaActual : (DateTime?)null, respuestaConsultaPFe?.FechaPago, respuestaConsultaSistarbanc?.FechaPago);

                long idBitacoraCfeEmitido = dalServices.InsertBitacoraCfeEmitido(td, new global::BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
                {
                    IdCfeEmitido = id,
                    FechaEntrada = DateTime.Now,
                    Usuario = loginUsuario,
                    Comentario = $"Consulta Id A Plataformas de Pago: {(validarPfe && validarSistarbanc ? "PFE y SISTARBANC" : validarPfe ? "PFE" : "SISTARBANC")}"
                }, false);

                td.Transaction.Commit();
            }

            // The expiry alert goes out only when the company enables AlertaPorVencimiento and at
            // least one answer is Vencido. The mail's platform argument is null when both expired.
            if (empresa.OpcionesPlataformasPago != null && empresa.OpcionesPlataformasPago.AlertaPorVencimiento && ((respuestaConsultaPFe != null && respuestaConsultaPFe.Estado == EstadoPlataformaPago.Vencido) || (respuestaConsultaSistarbanc != null && respuestaConsultaSistarbanc.Estado == EstadoPlataformaPago.Vencido)))
            {
                GeneradorNotificacionMail.CfeVencidoPlataformaDePago(logger, cfe, respuestaConsultaPFe != null && respuestaConsultaPFe.Estado == EstadoPlataformaPago.Vencido && respuestaConsultaSistarbanc != null && respuestaConsultaSistarbanc.Estado == EstadoPlataformaPago.Vencido ? (TipoPlataformaPago?)null : respuestaConsultaPFe != null && respuestaConsultaPFe.Estado == EstadoPlataformaPago.Vencido ? TipoPlataformaPago.Pfe : TipoPlataformaPago.Sistarbanc, empresa);
            }

            return new Tuple<EstadoPlataformaPago?, EstadoPlataformaPago?>(respuestaConsultaPFe?.Estado, respuestaConsultaSistarbanc?.Estado);
        }

        /// <summary>
        /// Asks PFE about a document identified by number, issuer RUT, series and CFE type code,
        /// over a channel signed with the company certificate. A nonzero error code or a missing
        /// info block raises ApplicationException carrying the service's message.
        /// </summary>
        private static RespuestaPlataformaPago ConsultarEstadoPfe(CfeEmitido cfeEmitido, string rutEmisor, X509Certificate2 certificatePfeSistarbanc, ILogger logger)
        {
            // The endpoint is a system parameter; a missing or empty value stops the query before
            // any network call.
            string endpointPfeConsulta = global::BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get(Constants.EndPointConsultaPfe)?.Valor;

            if (string.IsNullOrEmpty(endpointPfeConsulta))
            {
                throw new ApplicationException("Configuración del EndPoint de consulta de Pfe es nulo o vació.");
            }

            getDocumentInfoResponse response = null;
            var pfeCertificationOptions = new StringDecryptor();
            CustomBinding binding = DgiWsWcfUtils.SetupBinding(logger, pfeCertificationOptions, true, false);
            using (ChannelFactory<ReceptionServicesChannel> factory = new ChannelFactory<ReceptionServicesChannel>(binding, endpointPfeConsulta))
            {
                // ProtectionLevel.Sign makes WCF sign messages without encrypting them. The
                // service certificate is set to the same company certificate and validated by
                // chain trust.
                factory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(System.Net.Security.ProtectionLevel.Sign));
                factory.Credentials.ClientCertificate.Certificate = certificatePfeSistarbanc;
                factory.Credentials.ServiceCertificate.DefaultCertificate = factory.Credentials.ClientCertificate.Certificate;
                factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;

                // The call is made inside the using block, while the factory is still open; only
                // the response is used after the factory is disposed.
                ReceptionServicesChannel client = factory.CreateChannel();
                response = client.getDocumentInfo(new getDocumentInfo
                {
                    DPE = new DPEId
                    {
                        DPENumber = cfeEmitido.Numero,
                        DPESellerRUT = rutEmisor,
                        DPESerialCode = cfeEmitido.Serie,
                        DPEType = (int)cfeEmitido.TipoCfe
                    }
                });
            }

            if (response.GetDocumentInfoResponse1.ErrorCode == 0 && response.GetDocumentInfoResponse1.Info != null)
            {
                RespuestaPlataformaPago respuesta = new RespuestaPlataformaPago();

                // CANCELED and EXTERNALLY_PAID become Cancelado, OVERDUE and EXPIRED become
                // Vencido, and PAID becomes Pagado. Any other status stays Enviado, which keeps
                // the record due for later queries.
                switch (response.GetDocumentInfoResponse1.Info.DPEStatus)
                {
                    case DPEStatus.CANCELED:
                        respuesta.Estado = EstadoPlataformaPago.Cancelado;
                        break;

                    case DPEStatus.OVERDUE:
                    case DPEStatus.EXPIRED:
                        respuesta.Estado = EstadoPlataformaPago.Vencido;
                        break;

                    case DPEStatus.EXTERNALLY_PAID:
                        respuesta.Estado = EstadoPlataformaPago.Cancelado;
                        break;

                    case DPEStatus.PAID:
                        respuesta.Estado = EstadoPlataformaPago.Pagado;
                        // The payment date is copied only when the service flags it as specified;
                        // otherwise it is null.
                        respuesta.FechaPago = response.GetDocumentInfoResponse1.Info.PaidDateSpecified ? response.GetDocumentInfoResponse1.Info.PaidDate : (DateTime?)null;
                        break;

                    default:
                        respuesta.Estado = EstadoPlataformaPago.Enviado;
                        break;
                }

                return respuesta;
            }
            else
            {
                throw new ApplicationException(response.GetDocumentInfoResponse1.ErrorMessage);
            }
        }

        /// <summary>
        /// Submits the envelope to PFE, using the same channel setup as the status query, with the
        /// endpoint read from system parameters. A missing endpoint or a null response raises an
        /// exception, which the caller stores as an internal failure.
        /// </summary>
        private RespuestaPlataformaPago EnviarSobrePfe(string xmlString, X509Certificate2 certificatePfeSistarbanc)
        {
            string endpointPfe = global::BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get(Constants.EndPointConsultaPfe)?.Valor;

            if (string.IsNullOrEmpty(endpointPfe))
            {
                throw new ApplicationException("Configuración del EndPoint de consulta de Pfe es nulo o vació.");
            }

            receiveDocumentResponse response = null;
            var pfeCertificationOptions = new StringDecryptor();
            CustomBinding binding = DgiWsWcfUtils.SetupBinding(TrxService.Logger, pfeCertificationOptions, true, false);
            using (ChannelFactory<ReceptionServicesChannel> factory = new ChannelFactory<ReceptionServicesChannel>(binding, endpointPfe))
            {
                factory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(System.Net.Security.ProtectionLevel.Sign));
                factory.Credentials.ClientCertificate.Certificate = certificatePfeSistarbanc;
                factory.Credentials.ServiceCertificate.DefaultCertificate = factory.Credentials.ClientCertificate.Certificate;
                factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;

                ReceptionServicesChannel client = factory.CreateChannel();

                // The envelope XML is encoded as UTF-8 and sent as Base64 text; the other three
                // request fields are left null.
                string xmlBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(xmlString));
                response = client.receiveDocument(new receiveDocument(xmlBase64, null, null, null));
            }

            if (response == null)
            {
                throw new ApplicationException("Ocurrio un error al realizar el envío a Pfe.");
            }

            // Error code 0 maps to Enviado with code "0"; any other code maps to ErrorAlEnviar,
            // with that number as text and the service's message.
            return new RespuestaPlataformaPago
            {
                Estado = response.ReceiveDocumentResponse1.ErrorCode == 0 ? EstadoPlataformaPago.Enviado : EstadoPlataformaPago.ErrorAlEnviar,
                CodigoError = response.ReceiveDocumentResponse1.ErrorCode == 0 ? "0" : response.ReceiveDocumentResponse1.ErrorCode.ToString(),
                MensajeError = response.ReceiveDocumentResponse1.ErrorMessage,
            };
        }

        /// <summary>
        /// Submits the envelope to Sistarbanc's alta service with the company's organism id and
        /// service type, both passed as null when the options are missing.
        /// </summary>
        private RespuestaPlataformaPago EnviarSobreSistarbanc(string xmlString, OpcionesPlataformasPago opcionesPlataformasPago)
        {
            string endpointSistarbanc = global::BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get(Constants.EndPointSistarbanc)?.Valor;

            if (string.IsNullOrEmpty(endpointSistarbanc))
            {
                throw new ApplicationException("Configuración del EndPoint de Sistarbanc es nulo o vació.");
            }

            // BasicHttpSecurityMode.Transport requires HTTPS at the endpoint. No message signing
            // or client certificate is configured here, and the XML is sent as plain text rather
            // than Base64.
            WsAltaCFEClient wsAltaCFEClient = new WsAltaCFEClient(new System.ServiceModel.BasicHttpBinding()
            {
                Security = new System.ServiceModel.BasicHttpSecurity()
                {
                    Mode = System.ServiceModel.BasicHttpSecurityMode.Transport
                }
            }, new EndpointAddress(endpointSistarbanc));

            Resultado resultado = wsAltaCFEClient.altaCFE(opcionesPlataformasPago?.IdOrganismoSistarbanc, opcionesPlataformasPago?.TipoServicioSistarbanc, xmlString);

            if (resultado == null)
            {
                throw new ApplicationException("Ocurrio un error al realizar el envío a Pfe.");
            }

            // codigoError 0 gives Enviado and any other value gives ErrorAlEnviar; in both cases
            // the code is stored as text, with descripcionError as the message.
            return new RespuestaPlataformaPago
            {
                Estado = resultado.codigoError == 0 ? EstadoPlataformaPago.Enviado : EstadoPlataformaPago.ErrorAlEnviar,
                CodigoError = resultado.codigoError.ToString(),
                MensajeError = resultado.descripcionError,
            };
        }

        /// <summary>
        /// Builds a receptor envelope for one CFE from its stored XML and addenda, with the company
        /// RUT as issuer and the certificate bytes passed to XmlServices.EnvelopeCfeReceptor.
        /// </summary>
        private string CrearEnvelope(global::BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido, Empresa empresaPfeSistarbanc, byte[] certificateBytes)
        {
            // Whitespace is kept as stored, because reformatting signed XML would invalidate any
            // XML signature it carries.
            XmlDocument cfeXmlDocument = new XmlDocument
            {
                PreserveWhitespace = true
            };
            cfeXmlDocument.LoadXml(cfeEmitido.Xml);

            List<CfeAdenda> cfesAdenda = new List<CfeAdenda>
            {
                new CfeAdenda
                {
                    CfeDocument = cfeXmlDocument,
                    Adenda = cfeEmitido.Adenda
                }
            };

            // Header values: web service send mode, the receptor document from the loaded
            // receptor, the issuer RUT from the company, and the current time.
            SobreEmitido sobreEmitido = new SobreEmitido
            {
                ModoDeEnvio = ModosDeEnvio.WebService,
                RutReceptor = cfeEmitido.Receptor.DocRecep,
                RucEmisor = empresaPfeSistarbanc.Rut,
                FechaHoraSobre = DateTime.Now,
            };

            return XmlServices.EnvelopeCfeReceptor(sobreEmitido, cfesAdenda.ToArray(), certificateBytes);
        }
    }
}
