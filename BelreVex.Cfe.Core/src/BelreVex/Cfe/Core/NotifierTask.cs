/*
 * Delivers pending notifications about issued and received CFEs one at a time, taking each from
 * Notificacion.GetFirstToSend until none is left or the host service is stopping. Work gets a
 * notifier for each notification through GetNotificador. That notifier is either a plugin built
 * from a stored action and cached by action id, or the task itself for the notice to a receptor
 * about a CFE rejected by DGI. The notifier's answer sets the notification state, a log row is
 * written for the CFE, and Update saves the attempt. The plugin cache and the lazily created data
 * access service are shared across a run, and the cache is emptied when each run ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Reports;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Conectores;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Dal;
using Trx.Exceptions;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// A scheduled task run through ITask.Work; TrxService must be assigned before Work runs,
    /// because Work logs through it and polls its State to know when to stop.
    /// </summary>
    public class NotifierTask : ITask
    {
        /// <summary>
        /// Created on first use by GetDalService; volatile so the double-checked lock there sees a
        /// fully published reference.
        /// </summary>
        private volatile IDalServices _dalServices;
        /// <summary>
        /// Mail connector; sends the rejected-by-DGI notice when the receptor has no web service,
        /// or when the web service call fails.
        /// </summary>
        private readonly IConectorReceptor _conectorReceptor;
        /// <summary>
        /// Web service connector, tried first for receptors that have a UrlWebService configured.
        /// </summary>
        private readonly ConectorReceptorWS _conectorReceptorWS;

        /// <summary>
        /// Default wiring: mail for the fallback channel and the web service connector for
        /// receptors that expose one.
        /// </summary>
        public NotifierTask() : this(new ConectorReceptorMail(), new ConectorReceptorWS())
        {
        }

        /// <summary>
        /// Lets both connectors be supplied from inside the assembly; the data and business layers
        /// are initialised before anything else is stored.
        /// </summary>
        internal NotifierTask(IConectorReceptor conectorReceptor, ConectorReceptorWS conectorReceptorWS)
        {
            InitializationUtils.InitializeDalAndBrl();
            _conectorReceptor = conectorReceptor;
            _conectorReceptorWS = conectorReceptorWS;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ITrxService _trxService;

        /// <summary>
        /// Host service that supplies the logger, the service name used in messages and the run
        /// state checked between notifications.
        /// </summary>
        public ITrxService TrxService
        {
            get { return _trxService; }
            set { _trxService = value; }
        }

        /// <summary>
        /// Plugin notifiers keyed by action id, so notifications sharing an action reuse one
        /// initialised instance within a run; Work clears it in its finally block.
        /// </summary>
        private readonly Dictionary<int, INotificador> _diccionarioNotificadores = new Dictionary<int, INotificador>();

        private readonly object _syncLock = new object();

        /// <summary>
        /// Double-checked locking: the unlocked test skips the lock once the service exists, and
        /// the second test inside the lock stops two threads that both saw null from each creating
        /// one.
        /// </summary>
        private IDalServices GetDalService()
        {
            if (_dalServices == null)
            {
                lock (_syncLock)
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
        /// One pass over the queue. Each notification leaves the loop with a saved state, unless an
        /// exception escapes the inner handlers, which ends the whole pass.
        /// </summary>
        public void Work()
        {
            TrxService.Logger.Info(string.Format(Messages.Service0DoWorkBegin, TrxService.Name));
            // Repeated on every run even though the constructor already did it, so the layers are
            // ready before any query below.
            InitializationUtils.InitializeDalAndBrl();
            try
            {
                IDalServices dalServices = GetDalService();
                // The loop re-queries after every item instead of iterating a list, so each Update
                // must move the item out of the to-send set or push its next send date forward, or
                // the same item would come back.
                Notificacion notificacion = Notificacion.GetFirstToSend();
                Empresa empresa = null;
                // The stop check happens only between notifications, so a delivery already in
                // progress always finishes before the run stops.
                while (notificacion != null && !Equals(_trxService.State, TrxServiceState.Stopping))
                {
                    // Reuses the company while consecutive notifications belong to it. Ids 7, 7, 9
                    // load company 7 once and company 9 once; 7, 9, 7 loads three times.
                    if (empresa == null || empresa.Id != notificacion.IdEmpresa)
                        empresa = Empresa.Get(notificacion.IdEmpresa);
                    object notificador;
                    try
                    {
                        notificador = GetNotificador(empresa, notificacion);
                    }
                    catch (Exception ex)
                    {
                        MarcarErrorAlNotificar(notificacion, ex);
                        notificacion.Update();
                        notificacion = Notificacion.GetFirstToSend();
                        continue;
                    }
                    // A null notifier discards the notification as superseded by another one,
                    // again without counting an attempt.
                    if (notificador == null)
                    {
                        notificacion.Estado = EstadoNotificacion.DescartadoPorOtraNotificacion;
                        notificacion.Update();
                        notificacion = Notificacion.GetFirstToSend();
                        continue;
                    }
                    // One timestamp serves as the attempt time and as the base for a recoverable
                    // retry, so the retry is exactly five minutes after FechaUltimoEnvio.
                    DateTime now = DateTime.Now;
                    // The attempt is counted before delivery, so failed deliveries are counted
                    // too.
                    notificacion.CantidadIntentos++;
                    notificacion.FechaUltimoEnvio = now;
                    try
                    {
                        // Each case checks that the notifier implements the interface for its
                        // type. A mismatch throws an ApplicationException, which the general catch
                        // below turns into a permanent error.
                        switch (notificacion.TipoNotificacion)
                        {
                            case TipoNotificacion.AvisoCfeEmitido:
                                INotificadorCfeEmitido notificadorCfeEmitido = notificador as INotificadorCfeEmitido;
                                if (notificadorCfeEmitido == null)
                                    throw new ApplicationException("Interfaz desconocida para TipoNotificacion.AvisoCfeEmitido");
                                // True selects LoadMotivoRechazoObsCfeEmitido for the rejection
                                // reasons; the receptor-rejected case below passes false.
                                CfeEmitido cfeEmitido = GetCfeEmitidoFromNotificacion(notificacion, true);
                                // SetEstado runs before the log row is built, so the comment text
                                // describes the state just set, Aceptada or Rechazada.
                                SetEstado(notificadorCfeEmitido.NotificarCfeEmitido(cfeEmitido), notificacion);
                                // The log row is committed in its own transaction, separately from
                                // the notification, which is saved only later by Update.
                                using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                {
                                    dalServices.InsertBitacoraCfeEmitido(transaction, new BitacoraCfeEmitido
                                    {
                                        IdCfeEmitido = cfeEmitido.Id,
                                        FechaEntrada = DateTime.Now,
                                        Usuario = "Service",
                                        Comentario = string.Format("Entrega al Emisor {0}", Notificacion.DescripcionEstadoNotificacion(notificacion.Estado, false))
                                    }, false);
                                    transaction.Transaction.Commit();
                                }
                                break;
                            case TipoNotificacion.AvisoCfeEmitidoRechazadoPorDgi:
                                INotificadorCfeEmitidoRechazadoDgi notificadorCfeEmitidoRechazadoDgi = notificador as INotificadorCfeEmitidoRechazadoDgi;
                                if (notificadorCfeEmitidoRechazadoDgi == null)
                                    throw new ApplicationException("Interfaz desconocida para TipoNotificacion.AvisoCfeEmitidoRechazadoPorDgi");
                                CfeEmitido cfeEmitidoRechazadoDgi = GetCfeEmitidoFromNotificacion(notificacion, true);
                                SetEstado(notificadorCfeEmitidoRechazadoDgi.NotificarCfeEmitidoRechazadoPorDgi(cfeEmitidoRechazadoDgi), notificacion);
                                using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                {
                                    dalServices.InsertBitacoraCfeEmitido(transaction, new BitacoraCfeEmitido
                                    {
                                        IdCfeEmitido = cfeEmitidoRechazadoDgi.Id,
                                        FechaEntrada = DateTime.Now,
                                        Usuario = "Service",
                                        Comentario = string.Format("Entrega al Emisor {0}", Notificacion.DescripcionEstadoNotificacion(notificacion.Estado, false))
                                    }, false);
                                    transaction.Transaction.Commit();
                                }
                                break;
                            case TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor:
                                INotificadorCfeEmitidoRechazadoReceptor notificadorCfeEmitidoRechazadoReceptor = notificador as INotificadorCfeEmitidoRechazadoReceptor;
                                if (notificadorCfeEmitidoRechazadoReceptor == null)
                                    throw new ApplicationException("Interfaz desconocida para TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor");
                                // False selects LoadMotivoRechazoObsReceptorCfeEmitido, the
                                // receptor's rejection reasons, for this notice.
                                CfeEmitido cfeEmitidoRechazadoReceptor = GetCfeEmitidoFromNotificacion(notificacion, false);
                                SetEstado(notificadorCfeEmitidoRechazadoReceptor.NotificarCfeEmitidoRechazadoPorReceptor(cfeEmitidoRechazadoReceptor), notificacion);
                                using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                {
                                    dalServices.InsertBitacoraCfeEmitido(transaction, new BitacoraCfeEmitido
                                    {
                                        IdCfeEmitido = cfeEmitidoRechazadoReceptor.Id,
                                        FechaEntrada = DateTime.Now,
                                        Usuario = "Service",
                                        Comentario = string.Format("Entrega al Emisor {0}", Notificacion.DescripcionEstadoNotificacion(notificacion.Estado, false))
                                    }, false);
                                    transaction.Transaction.Commit();
                                }
                                break;
                            case TipoNotificacion.AvisoCfeRecibido:
                                INotificadorCfeRecibido notificadorCfeRecibido = notificador as INotificadorCfeRecibido;
                                if (notificadorCfeRecibido == null)
                                    throw new ApplicationException("Interfaz desconocida para TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor");
                                CfeRecibido cfeRecibido = GetCfeRecibidoFromNotificacion(notificacion);
                                SetEstado(notificadorCfeRecibido.NotificarCfeRecibido(cfeRecibido), notificacion);
                                using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                {
                                    // Received CFEs are logged in their own log table, with
                                    // "Entrega al Receptor" rather than the issuer text used for
                                    // issued CFEs.
                                    dalServices.InsertBitacoraCfeRecibido(transaction, new BitacoraCfeRecibido
                                    {
                                        IdCfeRecibido = cfeRecibido.Id,
                                        FechaEntrada = DateTime.Now,
                                        Usuario = "Service",
                                        Comentario = string.Format("Entrega al Receptor {0}", Notificacion.DescripcionEstadoNotificacion(notificacion.Estado, false))
                                    });
                                    transaction.Transaction.Commit();
                                }
                                break;
                            case TipoNotificacion.AvisoCfeRecibidoAnulado:
                                INotificadorCfeRecibidoAnulado notificadorCfeRecibidoAnulado = notificador as INotificadorCfeRecibidoAnulado;
                                if (notificadorCfeRecibidoAnulado == null)
                                    throw new ApplicationException("Interfaz desconocida para TipoNotificacion.AvisoCfeRecibidoAnulado");
                                CfeRecibido cfeRecibidoAnulado = GetCfeRecibidoFromNotificacion(notificacion);
                                SetEstado(notificadorCfeRecibidoAnulado.NotificarCfeRecibidoAnulado(cfeRecibidoAnulado), notificacion);
                                using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
                                {
                                    dalServices.InsertBitacoraCfeRecibido(transaction, new BitacoraCfeRecibido
                                    {
                                        IdCfeRecibido = cfeRecibidoAnulado.Id,
                                        FechaEntrada = DateTime.Now,
                                        Usuario = "Service",
                                        Comentario = string.Format("Entrega al Receptor {0}", Notificacion.DescripcionEstadoNotificacion(notificacion.Estado, false))
                                    });
                                    transaction.Transaction.Commit();
                                }
                                break;
                            // GetNotificador returned this task for this type, so no interface
                            // cast is needed. The method opens its own transaction and sets the
                            // state itself.
                            case TipoNotificacion.AvisoAlReceptorCfeEmitidoRechazadoPorDgi:
                                NotificarAvisoCfeEmitidoAnulado(empresa, notificacion);
                                break;
                            default:
                                // An unknown type reaches the general catch below and becomes a
                                // permanent error.
                                throw new BugException();
                        }
                    }
                    catch (ErrorRecuperableAlNotificarException ex)
                    {
                        notificacion.Comentarios = ex.Message;
                        notificacion.FechaSiguienteEnvio = now.AddMinutes(5);
                        TrxService.Logger.Error(string.Format(Messages.Service0ErrorNotificador, TrxService.Name), ex);
                    }
                    catch (Exception ex)
                    {
                        MarcarErrorAlNotificar(notificacion, ex);
                    }
                    // Saves the counter, dates, comments and state set above. For the
                    // DGI-rejection notice this also saves the state assigned after that method's
                    // own UpdateNotificacion call.
                    notificacion.Update();
                    notificacion = Notificacion.GetFirstToSend();
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-item handlers, such as a failed query or Update, end the
                // run after being logged; the items left wait for the next run.
                TrxService.Logger.Error(ex);
            }
            finally
            {
                // Plugin notifiers live for one run only, so the next run loads their actions and
                // parameters again.
                _diccionarioNotificadores.Clear();
            }
            TrxService.Logger.Info(string.Format(Messages.Service0Info_the_process_finished, TrxService.Name));
        }

        /// <summary>
        /// Serialises the annulled-CFE report, signs it with the company's certificate and returns
        /// the signed XML as UTF-8 bytes.
        /// </summary>
        private byte[] GetXmlAvisoAnuladoAlReceptor(CFEsAnuladosdefType reporteCFEsAnuladosdefType, Empresa empresa)
        {
            // UTF8Encoding(false) writes no byte-order mark, so the bytes decode directly with
            // Encoding.UTF8 in the caller.
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            // PreserveWhitespace keeps the document text unchanged around signing, since any
            // whitespace change would alter the content the signature covers.
            XmlDocument cfeXml = new XmlDocument { PreserveWhitespace = true };
            XmlSerializer serializer = new XmlSerializer(typeof(CFEsAnuladosdefType));
            using (MemoryStream stream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(writer, reporteCFEsAnuladosdefType);
                // Round-trips through a string so the signer gets an XmlDocument built from the
                // serialised text.
                cfeXml.LoadXml(settings.Encoding.GetString(stream.ToArray()));
            }

            CertificateManager certificateManager = CertificateManager.GetInstance();
            // Borrows a certificate holder for the company; the finally block returns it even when
            // signing throws.
            ICfeDocument cfeDocument = certificateManager.GetValidCertificateHolder(empresa);
            try
            {
                cfeDocument.SignDocument(cfeXml, true, null);
            }
            finally
            {
                certificateManager.ReleaseCertificateHolder(cfeDocument);
            }

            // Saved after signing with the same settings, so the output is UTF-8 without a BOM.
            MemoryStream outputStream = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(outputStream, settings))
            {
                cfeXml.Save(writer);
            }
            return outputStream.ToArray();
        }

        /// <summary>
        /// Sends the receptor the signed annulment notice for a CFE rejected by DGI. The notice is
        /// built and stored on the first attempt and read back from storage on later ones. All
        /// reads and writes share one transaction committed at the end.
        /// </summary>
        private void NotificarAvisoCfeEmitidoAnulado(Empresa empresa, Notificacion notificacion)
        {
            IDalServices dalServices = GetDalService();
            using (ITransactionDescriptor transaction = dalServices.GetTransactionDescriptor(true))
            {
                DateTime now = DateTime.Now;
                // Drops the fraction of a second, so 10:15:30.742 becomes 10:15:30; this value is
                // used as the XML timestamp and as FechaEnvio.
                now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second,
                    now.Kind);
                // The notice shares its id with the notification's IdRegistro. Finding one means
                // an earlier attempt already built and signed it.
                CfeEmitidoAvisoAnuladoAlReceptor nota = dalServices.GetCfeEmitidoAvisoAnuladoAlReceptor(
                    transaction, notificacion.IdRegistro);
                CfeEmitido emitido = null;
                EmisorReceptor receptor;
                // First attempt: the issued CFE and the envelope it went out in must both exist,
                // otherwise a BugException ends this attempt and Work marks it as an error.
                if (nota == null)
                {
                    emitido = dalServices.GetCfeEmitido(transaction, notificacion.IdRegistro, false, false, false, false);
                    if (emitido == null)
                        throw new BugException(string.Format(Messages.BugException_No_se_encontro_el_cfe_emitido_anulado_cuyo_id_es0, notificacion.IdRegistro));
                    if (!emitido.IdSobreEmitidoReceptor.HasValue)
                    throw new BugException(
                        string.Format(Messages.BugException_No_se_encontro_el_sobre_emitido_donde_se_envio_el_CFEcon0_1_2,
                        emitido.TipoCfe, emitido.Serie.Trim(), emitido.Numero));
                    SobreEmitido sobre = dalServices.GetSobreEmitido(transaction, emitido.IdSobreEmitidoReceptor.Value, false ,false);
                    if (sobre == null)
                        throw new BugException(
                            string.Format(Messages.BugException_No_se_encontro_el_sobre_emitido_donde_se_envio_el_CFEcon0_1_2,
                            emitido.TipoCfe, emitido.Serie.Trim(), emitido.Numero));
                    // Defaults to email, and a receptor with a UrlWebService switches it to web
                    // service. An unknown receptor keeps the email label.
                    string modoDeEnvio = Messages.EmailReceptor;
                    receptor = dalServices.GetEmisorReceptorByRut(transaction, sobre.RutReceptor);
                    if (receptor != null && !string.IsNullOrEmpty(receptor.Email))
                        modoDeEnvio = Messages.EmailReceptor;
                    if (receptor != null && !string.IsNullOrEmpty(receptor.UrlWebService))
                        modoDeEnvio = Messages.WebServiceReceptor;

                    // A single-entry report: the count is 1 and the communication id is the issued
                    // CFE's id.
                    CFEsAnuladosdefType reporteCfesAnulados = new CFEsAnuladosdefType
                    {
                        Caratula = new CFEsAnuladosdefTypeCaratula()
                        {
                            CantCFEAnulados = 1.ToString(CultureInfo.InvariantCulture),
                            IDComunicacion = emitido.Id.ToString(CultureInfo.InvariantCulture),
                            RUCEmisor = empresa.Rut,
                            RUCReceptor = sobre.RutReceptor,
                            Tmst = now
                        },
                        CFEAnulado = new[]
                        {
                            new CFEsAnuladosdefTypeCFEAnulado
                            {
                                FechaCFE = emitido.FechaComprobante,
                                Motivo_Cod =
                                    CFEsAnuladosdefTypeCFEAnuladoMotivo_Cod.RD,
                                Motivo_Glosa =
                                    CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa.suspencionTemporalDelPagoPorEventosMayorGravedad,
                                NroCFE = emitido.Numero.ToString(CultureInfo.InvariantCulture),
                                Serie = emitido.Serie.Trim(),
                                TipoCFE = XmlUtils.ConvertXmlCfeTypes(emitido.TipoCfe)
                            }
                        }
                    };
                    // The signed bytes are stored both as text and as zlib-compressed text; the
                    // compressed copy is what later attempts decompress.
                    var xmlCfeFirmado = Encoding.UTF8.GetString(GetXmlAvisoAnuladoAlReceptor(reporteCfesAnulados, empresa));
                    nota = new CfeEmitidoAvisoAnuladoAlReceptor()
                    {
                        Id = notificacion.IdRegistro,
                        RutReceptor = sobre.RutReceptor,
                        NombreArchivo = $"{empresa.Rut}_{emitido.Id}.xml",
                        ModoDeEnvio = modoDeEnvio,
                        XmlComprimido = ZlibUtils.ZlibCodecCompress(xmlCfeFirmado),
                        Xml = xmlCfeFirmado
                    };
                    // Inserted before sending, so a failed send still leaves the signed notice for
                    // the next attempt to reuse.
                    dalServices.InsertCfeEmitidoAvisoAnuladoAlReceptor(transaction, nota);
                }
                else
                {
                    // Later attempts look the receptor up again by the stored RUT, so email and
                    // web service settings changed since then are honoured.
                    receptor = dalServices.GetEmisorReceptorByRut(transaction, nota.RutReceptor);
                    nota.Xml = ZlibUtils.ZlibCodecDecompress(nota.XmlComprimido);
                }
                // Saves the attempt counter and send date inside this transaction. The state and
                // comments set below are saved by Work's Update afterwards.
                dalServices.UpdateNotificacion(transaction, notificacion);
                var funcName = "";
                // With no receptor record there is nowhere to send, yet the notification is
                // accepted so it is not retried.
                if (receptor == null)
                {
                    notificacion.Comentarios = Messages.CfeEmitidoAviso_NO_tiene_email_ni_webService_configurado_en_el_sistema;
                    notificacion.Estado = EstadoNotificacion.Aceptada;
                    funcName = Messages.CfeEmitidoAviso_NO_tiene_email_ni_webService;
                }
                else
                {
                    // Before the receptor's start date nothing is sent: the next send is moved to
                    // that date and the state is left as it was. For example, a start date of 1
                    // March on an attempt made 20 February retries on 1 March.
                    if(now < receptor.FechaInicioEmisor)
                    {
                        notificacion.FechaSiguienteEnvio = receptor.FechaInicioEmisor;
                    }
                    else
                    {
                        // Stays "WS" unless the web service reports success, which replaces it
                        // with Messages.WS_Ok; this value goes into the log text.
                        string transf = "WS";
                        if (!string.IsNullOrEmpty(receptor.UrlWebService))
                        {
                            // If the web service fails, the notice goes by mail in the same
                            // attempt. Once that mail goes out, the notification is marked as
                            // notified, and the log text records the web service error.
                            var results = _conectorReceptorWS.InformarCfeRechazadoDgi(TrxService.Logger, empresa, nota, receptor);
                            // Item1 is the success flag and Item2 the value passed to
                            // ArmarMensajeParaBitacoraEnvioWS to build the error text.
                            if (!results.Item1)
                            {
                                string error = WSSenderTask.ArmarMensajeParaBitacoraEnvioWS(results.Item2);
                                funcName = Messages.CfeEmitidoAviso_No_se_puedo_acceder_al_webService + (error != null ? Messages._el_error_técnico_fue_ + error + "].": Messages._el_error_técnico_fue_null) + Messages.Se_enviara_por_mail_en_el_proximo_intento;
                                _conectorReceptor.InformarCfeRechazadoDgi(TrxService.Logger, TrxService.Name, empresa, nota, receptor);
                            }
                            else
                            {
                                transf = Messages.WS_Ok;
                            }
                        }
                        else
                        {
                            // Receptors without a web service get the notice by mail only.
                            _conectorReceptor.InformarCfeRechazadoDgi(TrxService.Logger, TrxService.Name, empresa,
                                nota, receptor);
                        }

                        // Any path that reaches here counts as accepted, and FechaEnvio records
                        // when the notice went out.
                        notificacion.Estado = EstadoNotificacion.Aceptada;
                        nota.FechaEnvio = now;
                        dalServices.UpdateCfeEmitidoAvisoAnuladoAlReceptor(transaction, nota);
                        funcName += string.Format(Messages.Enviado_por_mail_al_receptor_a_traves_de_0_1, nota.Id, transf);
                    }
                }

                // emitido is loaded only when the notice is built in this call, so the issued CFE
                // gets a log row on that attempt only, not on later ones that reuse the stored
                // notice.
                if (emitido != null && funcName != null)
                {
                    dalServices.InsertBitacoraCfeEmitido(transaction, new BitacoraCfeEmitido
                    {
                        IdCfeEmitido = emitido.Id,
                        FechaEntrada = DateTime.Now,
                        Usuario = Messages.Service,
                        Comentario = funcName
                    }, false);
                }

                // A single commit covers the notice insert or update, the notification update and
                // the log row; an exception before it leaves the using block without committing
                // any of them.
                transaction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Loads the received CFE the notification points to and throws ApplicationException when
        /// it is missing, which Work records as a permanent error.
        /// </summary>
        private static CfeRecibido GetCfeRecibidoFromNotificacion(Notificacion notificacion)
        {
            CfeRecibido cfeRecibido = CfeRecibido.Get(notificacion.IdRegistro, true, true, false);
            if (cfeRecibido == null)
                throw new ApplicationException(string.Format("No se encontro el CfeRecibido Id = {0}", notificacion.IdRegistro));
            return cfeRecibido;
        }

        /// <summary>
        /// Loads the issued CFE for the notification; a missing row throws ApplicationException,
        /// which Work treats as permanent.
        /// </summary>
        private static CfeEmitido GetCfeEmitidoFromNotificacion(Notificacion notificacion, bool loadMotivoObsServicio)
        {
            CfeEmitido cfeEmitido = CfeEmitido.Get(notificacion.IdRegistro, true, true, false, false);
            if (cfeEmitido == null)
                throw new ApplicationException(string.Format(Messages.NotifierTask_No_se_encontro_el_cfeEmitido_0, notificacion.IdRegistro));
            // Only one set of rejection reasons is loaded, chosen by the caller according to the
            // notice type.
            if (loadMotivoObsServicio)
                cfeEmitido.LoadMotivoRechazoObsCfeEmitido();
            else
                cfeEmitido.LoadMotivoRechazoObsReceptorCfeEmitido();
            return cfeEmitido;
        }

        /// <summary>
        /// A failure that is not recoverable: the full exception text is stored and no further
        /// attempt is made.
        /// </summary>
        private void MarcarErrorAlNotificar(Notificacion notificacion, Exception ex)
        {
            // ex.ToString keeps the exception type, message, inner exceptions and stack trace.
            notificacion.Comentarios = ex.ToString();
            notificacion.Estado = EstadoNotificacion.ErrorAlIntentarNotificar;
            TrxService.Logger.Error(string.Format(Messages.Service0ErrorNotificador, TrxService.Name), ex);
        }

        /// <summary>
        /// Maps the notifier's yes/no answer onto Aceptada or Rechazada.
        /// </summary>
        private static void SetEstado(ResultadoNotificacion resultado, Notificacion notificacion)
        {
            notificacion.Estado = resultado.AceptaronLaNotificacion
                ? EstadoNotificacion.Aceptada
                : EstadoNotificacion.Rechazada;
        }

        /// <summary>
        /// Turns the action's push parameters into ParametroNotificador entries for the company and
        /// the notifier kind that matches the notification type. A null list returns null.
        /// </summary>
        private static List<ParametroNotificador> BuildParametrosNotificador(Empresa empresa, Notificacion notificacion, List<ParametroNotificadorPush> parametrosPush)
        {
            if (parametrosPush == null)
                return null;

            TipoNotificador tipoNotificador;
            // The DGI-rejection notice to the receptor falls into default and throws, but
            // GetNotificador returns before reaching this method for that type.
            switch (notificacion.TipoNotificacion)
            {
                case TipoNotificacion.AvisoCfeEmitido:
                    tipoNotificador = TipoNotificador.CfeEmitido;
                    break;
                case TipoNotificacion.AvisoCfeEmitidoRechazadoPorDgi:
                    tipoNotificador = TipoNotificador.CfeEmitidoRechazadoDgi;
                    break;
                case TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor:
                    tipoNotificador = TipoNotificador.CfeEmitidoRechazadoReceptor;
                    break;
                case TipoNotificacion.AvisoCfeRecibido:
                    tipoNotificador = TipoNotificador.CfeRecibido;
                    break;
                case TipoNotificacion.AvisoCfeRecibidoAnulado:
                    tipoNotificador = TipoNotificador.CfeRecibidoAnulado;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The list is materialised with ToList, so the caller may walk it more than once.
            return parametrosPush.Select(p => new ParametroNotificador
            {
                IdEmpresa = empresa.Id,
                TipoNotificador = tipoNotificador,
                Nombre = p.Nombre,
                Valor = p.Valor,
                Encriptado = p.Encriptado
            }).ToList();
        }

        /// <summary>
        /// Returns a ready notifier for the notification. Any failure throws, and Work marks the
        /// notification as an error.
        /// </summary>
        private object GetNotificador(Empresa empresa, Notificacion notificacion)
        {
            // This type is handled by NotificarAvisoCfeEmitidoAnulado in this class, so no plugin
            // is loaded.
            if (notificacion.TipoNotificacion == TipoNotificacion.AvisoAlReceptorCfeEmitidoRechazadoPorDgi)
            {
                return this;
            }

            if (!notificacion.IdAccion.HasValue)
                throw new ApplicationException($"Idacción de la notificacion {notificacion.Id} nula");

            // Cache lookup by the notification's action id; a miss builds and initialises a new
            // instance below.
            INotificador notificador = _diccionarioNotificadores.ContainsKey(notificacion.IdAccion.Value)
                ? _diccionarioNotificadores[notificacion.IdAccion.Value]
                : null;

            if (notificador == null)
            {
                // The action must both be stored as AgregarNotificacionPush and deserialise to
                // that type, otherwise there is no notifier type to load.
                var accion = Accion.Get(notificacion.IdAccion.Value);
                AgregarNotificacionPush push = Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion) as AgregarNotificacionPush;
                if (accion.TipoAccion != TipoAccionDesencadenador.AgregarNotificacionPush || push == null)
                    throw new ApplicationException($"No se pudo deserializar la accion de la notificacion {notificacion.Id} de tipo {accion.TipoAccion}");

                // Type.GetType returns null for a name it cannot resolve, which gets its own
                // message here.
                Type t = Type.GetType(push.TipoDelNotificador);
                if (t == null) throw new ApplicationException($"No se pudo obtener el tipo del notificador {push.TipoDelNotificador}");
                try
                {
                    // CreateInstance needs a parameterless constructor. Its failures are wrapped
                    // with the type name, and the as cast yields null for a type that is not an
                    // INotificador.
                    notificador = Activator.CreateInstance(t) as INotificador;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(string.Format(Messages.NotifierTask_Error_creando_objeto_notificador__0_, push.TipoDelNotificador), ex);
                }
                if (notificador == null)
                    throw new ApplicationException(string.Format(Messages.NotifierTask_El_tipo__0__no_es_de_tipo_INotificador, push.TipoDelNotificador));
                // The logger is set before Inicializar, so initialisation can already log.
                notificador.Logger = TrxService.Logger;

                System.Collections.Specialized.NameValueCollection parametrosDesencriptados = null;
                var parametrosPush = BuildParametrosNotificador(empresa, notificacion, push.Parametros);
                // Values flagged Encriptado are decrypted before being handed over; the others
                // pass through unchanged.
                if (parametrosPush != null && parametrosPush.Count > 0)
                {
                    foreach (ParametroNotificador parametro in parametrosPush)
                    {
                        if (parametrosDesencriptados == null) parametrosDesencriptados = new System.Collections.Specialized.NameValueCollection();
                        String valorDesencriptado = parametro.Valor;
                        if (parametro.Encriptado)
                        {
                            try
                            {
                                valorDesencriptado = CryptoHelper.DecryptToString(valorDesencriptado);
                            }
                            catch (Exception ex)
                            {
                                // A value that cannot be decrypted is reported with the parameter
                                // name and notifier type, and the decryption error is kept as the
                                // inner exception.
                                throw new BugException(string.Format(Messages.NotifierTask_Error_desencriptando_el_valor_del_parametro__0__de_un_notificador_de_tipo__1_, parametro.Nombre, push.TipoDelNotificador), ex);
                            }
                        }
                        parametrosDesencriptados.Add(parametro.Nombre, valorDesencriptado);
                    }
                }
                // A null or empty parameter list calls the parameterless Inicializar; otherwise
                // the collection of plain values is passed.
                if (parametrosDesencriptados == null)
                {
                    notificador.Inicializar();
                }
                else
                {
                    notificador.Inicializar(parametrosDesencriptados);
                }
                // Cached only after Inicializar succeeds, so a notifier whose initialisation
                // failed is built again for the next notification that uses the same action.
                _diccionarioNotificadores.Add(accion.Id, notificador);
            }

            return notificador;

        }
    }
}
