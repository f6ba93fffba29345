/*
 * Polls mailboxes for electronic invoice exchange files and records what each received attachment
 * produced. Work first reads a system POP3 inbox when one is configured, then a second system
 * mailbox whose POP3 or IMAP settings come from a system parameter, and then each company's own
 * mailbox. Every reader connects, walks messages by 1-based index, passes each message to
 * ProcessMail and deletes it only when processing returns without throwing. ProcessMail dispatches
 * attachments by file name to the envelope, response, second response and cancellation handlers,
 * which store results through the shared EntityServices instance and write reception log entries.
 * The readers check TrxService.State so that a stop request ends the current loop, and the
 * per-company readers also stop after MinutesReading minutes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.Mail;
using BelreVex.Cfe.Core.Services;
#pragma warning disable 618

namespace BelreVex.Cfe.Core {
    /// <summary>
    /// Implements ITask. The host must set TrxService before calling Work, and it may set
    /// ConfiguracionPop3Sistema to turn on the initial system inbox read.
    /// </summary>
    public class MailReceiverTask : ITask {
        /// <summary>
        /// A single instance is created in the constructor and used by every method for database
        /// writes: envelope storage, log entries and last-read timestamps.
        /// </summary>
        private readonly EntityServices _entityServices;

        /// <summary>
        /// Sets the default reading window and initializes the data and business layers before
        /// EntityServices is constructed.
        /// </summary>
        public MailReceiverTask() {
            // El número de minutos de cada lectura
            MinutesReading = 5;

            //Inicializamos la dal y la brl
            InitializationUtils.InitializeDalAndBrl();

            _entityServices = new EntityServices();
        }

        /// <summary>
        /// POP3 settings for the initial system inbox read. When this is null, Work skips that read
        /// entirely.
        /// </summary>
        public BeePop3MailReaderParameters ConfiguracionPop3Sistema { get; set; }

        /// <summary>
        /// Time budget for each company mailbox. The loops compare it with TimeSpan.Minutes, the
        /// minutes component, so with the default of 5 no new message is started once 5:00 has
        /// elapsed. For example, at 5:02 Minutes is 5 and the loop condition fails.
        /// </summary>
        public int MinutesReading { get; set; }

        /// <summary>
        /// Supplies the logger, the name placed before every log line and the State checked for
        /// Stopping. It must be set before Work runs, because every method dereferences it.
        /// </summary>
        public ITrxService TrxService { get; set; }

        /// <summary>
        /// Runs one full pass and logs a summary. It returns early, without reading any company
        /// mailbox, when the company list cannot be loaded or when the initial system read throws.
        /// </summary>
        public void Work() {
            // Start time used for the total duration in the closing summary.
            DateTime horaInicioProcesamiento = DateTime.Now;
            TrxService.Logger.Info($"{TrxService.Name}: Inicio del recorrido.");
            int empresasVisitadas = 0;

            // Tracks the visited company whose mailbox took longest. The values -1 and empty
            // remain when no company is visited.
            int idEmpresaMayorDuracion = -1;
            string nombreDeFantasiaEmpresaMayorDuracion = string.Empty;
            Stopwatch sw = new Stopwatch();
            TimeSpan tsMayorDuracion = new TimeSpan(0);

            //Obtengo las empresas
            List<Empresa> empresas;
            // Companies are loaded first. On failure the pass ends before any mailbox is opened,
            // including the system inboxes.
            try {
                empresas = Empresa.GetAll();
            } catch (Exception ex) {
                TrxService.Logger.Info($"{TrxService.Name}: Error al obtener las empresas en BD.");
                TrxService.Logger.Error(ex);
                return;
            }

            //Lectura inicial
            if (ConfiguracionPop3Sistema != null) {
                // Any exception here ends the whole pass, so company mailboxes are not read in
                // this run. This includes the BugException thrown for a null connect result.
                try {
                    ObtenerYProcesarMensajesDeBandejaDeEntradaSistema();
                } catch (Exception ex) {
                    TrxService.Logger.Info($"{TrxService.Name}: Error en lectura inicial.");
                    TrxService.Logger.Error(ex);
                    return;
                }
            }

            //Si no hay empresas termina, no hay nada que leer de los mail de las empresas
            if (empresas == null) {
                // The null list is checked only after the initial read, so the system inbox is
                // still read when GetAll returns null. An empty list passes this check, and the
                // loops below simply run no iterations.
                TrxService.Logger.Info($"{TrxService.Name}: No hay empresas en BD.");
                return;
            }

            //Obtener parametro de servidor de mail
            ParametroNvDeSistema parServidorCorreoRecepcion = ParametroNvDeSistema.Get(NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION);
            // When the reception server parameter is missing, the system mailbox step is skipped
            // without any log line, and the company loop still runs.
            if (parServidorCorreoRecepcion != null) {
                //Obteniendo tecnología de servidor de mail
                if (Enum.TryParse(parServidorCorreoRecepcion.Valor, true, out TecnologiaLecturaCorreo tecnologiaLecturaCorreo)) {
                    // Parsing ignores case. Ninguna turns off the system mailbox step, while an
                    // unparsable value produces the warning further down.
                    if (tecnologiaLecturaCorreo != TecnologiaLecturaCorreo.Ninguna) {
                        //Obtengo parametro de mail recibido
                        ParametroNvDeSistema parMailRecibido = ParametroNvDeSistema.Get(NombresParametrosSistema.PARAM_MAIL_RECIBIDO);
                        // PARAM_MAIL_RECIBIDO holds the serialized reader settings for this
                        // mailbox. Its format must match the technology chosen above, or
                        // deserialization yields null.
                        if (parMailRecibido != null) {
                            // The reader fills this with the ids of companies whose processing
                            // threw after the company had been identified. Those companies are
                            // left out of the timestamp loop below.
                            List<int> idsEmpresasActualizadas = new List<int>();
                            // Stays false when the settings fail to deserialize, so in that case
                            // no company timestamp is touched.
                            bool procesamientoOk = false;
                            // Lower-cased once so that the comparison with each company's receiver
                            // email below ignores case.
                            string emailDelSistema = string.Empty;
                            //Obteniendo mails de empresa recibidos
                            if (tecnologiaLecturaCorreo == TecnologiaLecturaCorreo.Pop3) {
                                // Only Pop3 uses POP3 settings. Every other technology except
                                // Ninguna falls into the IMAP branch.
                                BeePop3MailReaderParameters pop3ConfigurationSistema;
                                try {
                                    // Any deserialization exception is swallowed and treated as
                                    // missing settings.
                                    pop3ConfigurationSistema = BeePop3MailReaderParameters.Deserialize(parMailRecibido.Valor);
                                } catch {
                                    pop3ConfigurationSistema = null;
                                }

                                if (pop3ConfigurationSistema != null) {
                                    // Username is lower-cased after reading, so it must be
                                    // non-null whenever the settings deserialize.
                                    procesamientoOk = LeerMailDeEmpresaPop3(pop3ConfigurationSistema, ref idsEmpresasActualizadas);
                                    emailDelSistema = pop3ConfigurationSistema.Username.ToLower();
                                }
                            } else {
                                // IMAP settings cover every technology that is neither Pop3 nor
                                // Ninguna.
                                BeeImap4MailReaderParameters imap4ParametrosLecturaSistema;
                                try {
                                    imap4ParametrosLecturaSistema = BeeImap4MailReaderParameters.Deserialize(parMailRecibido.Valor);
                                } catch {
                                    imap4ParametrosLecturaSistema = null;
                                }

                                if (imap4ParametrosLecturaSistema != null) {
                                    // The IMAP reader may also rewrite the stored parameter when
                                    // the connection returns a new OAuth refresh token.
                                    procesamientoOk = LeerMailDeEmpresaImap(imap4ParametrosLecturaSistema, ref idsEmpresasActualizadas);
                                    emailDelSistema = imap4ParametrosLecturaSistema.Username.ToLower();
                                }
                            }

                            // Only a pass that reported success stamps the remaining enabled
                            // companies.
                            if (procesamientoOk) {
                                //Actualizo la fecha de última lectura en las empresas habilitadas
                                //que no fueron actualizadas al procesar el correo del sistema
                                foreach (Empresa current in empresas) {
                                    // A null Deshabilitada counts as enabled.
                                    if (current.Deshabilitada.HasValue && current.Deshabilitada.Value) {
                                        //La empresa está deshabilitada no se hace nada
                                        continue;
                                    }

                                    if (idsEmpresasActualizadas.Contains(current.Id)) {
                                        //Ya fue actualizada
                                        continue;
                                    }

                                    //Si el correo de la empresa es igual al del sistema (correo del lector) actualizo la fecha de última lectura aca
                                    EmisorReceptor receptorDestinatario = EmisorReceptor.Get(current.Rut);
                                    // A company is stamped when it has no receiver record, or when
                                    // its receiver email equals the system reader's username
                                    // ignoring case. A receiver with a null or different email
                                    // falls into the warning branch and keeps its previous
                                    // timestamp.
                                    if (receptorDestinatario == null ||
                                        (receptorDestinatario.Email != null && receptorDestinatario.Email.ToLower() == emailDelSistema)) {
                                        current.UltimaLecturaCorreo = DateTime.Now;
                                        // Persists the new last-read timestamp through
                                        // EntityServices.
                                        _entityServices.ActualizarUltimaLecturaCorreoEmpresa(current);
                                    } else {
                                        // Logs the fantasy name, falling back to the legal name,
                                        // and leaves UltimaLecturaCorreo unchanged.
                                        TrxService.Logger.Warn($"{TrxService.Name}: Empresa {current.NombreFantasia ?? current.RazonSocial} tiene su mail igual al del receptor. No se pudo actualizar la fecha de última lectura.");
                                    }
                                }
                            }
                        } else {
                            // Without this parameter the system mailbox is not read, but the
                            // company loop below still runs.
                            TrxService.Logger.Warn($"{TrxService.Name}: No existe en la base de datos el parámetro con la configuración del mail que recibe sobreXML.");
                        }
                    }
                } else {
                    // An unparsable technology value is reported and the system mailbox step is
                    // skipped. Company reading continues.
                    TrxService.Logger.Warn($"{TrxService.Name}: El valor '{parServidorCorreoRecepcion.Valor}' del parámetro '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}' no es válido.");
                }
            }

            //Procesar correos de empresas
            foreach (Empresa empresa in empresas) {
                // Receives this company's elapsed time once the stopwatch stops.
                TimeSpan tsCurrent;
                try {
                    // A stop request ends the loop before the next company, so the summary only
                    // reflects companies reached so far.
                    if (Equals(TrxService.State, TrxServiceState.Stopping))
                        break;

                    // Companies are skipped without being counted or timed when their production
                    // start date is in the future, when they are disabled, or when they are set to
                    // read no mail. The continue statements bypass the timing code after the try.
                    if (empresa.FechaSalidaProduccion > DateTime.Now) {
                        // The date is logged as year-month-day without zero padding.
                        TrxService.Logger.Info($"{TrxService.Name}: Se saltea la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' porque no está en producción todavía, su fecha de salida a producción es {empresa.FechaSalidaProduccion.Year}-{empresa.FechaSalidaProduccion.Month}-{empresa.FechaSalidaProduccion.Day}.");
                        continue;
                    }

                    if (empresa.Deshabilitada.HasValue && empresa.Deshabilitada.Value) {
                        TrxService.Logger.Info($"{TrxService.Name}: Se saltea la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' porque está deshabilitada.");
                        continue;
                    }

                    if (empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.Ninguna) {
                        TrxService.Logger.Info($"{TrxService.Name}: Se saltea la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' porque está configurada para no leer correos.");
                        continue;
                    }

                    // A company is counted only after it passes the three skip checks.
                    empresasVisitadas++;
                    // Restart zeroes and starts the shared stopwatch, so the elapsed time covers
                    // only this company.
                    sw.Restart();
                    TrxService.Logger.Info($"{TrxService.Name}: Empezando a chequear el correo de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}'.");

                    // Pop3 uses the POP3 reader, and every other remaining technology is read over
                    // IMAP.
                    if (empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.Pop3)
                        LeerMailDeEmpresaPop3(empresa);
                    else LeerMailDeEmpresaImap(empresa);
                } catch (Exception ex) {
                    // Errors from one company are logged and do not stop the loop, including a
                    // BugException from a null connect result. Timing still runs for that company.
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al obtener los mails de '{empresa.NombreFantasia ?? empresa.RazonSocial}'.", ex);
                }

                // Reached for visited companies and after exceptions. A company skipped with
                // continue never gets here.
                sw.Stop();
                tsCurrent = sw.Elapsed;
                // The comparison is strictly greater, so on a tie the earlier company keeps the
                // record. The stored name is RazonSocial.
                if (TimeSpan.Compare(tsCurrent, tsMayorDuracion) > 0) {
                    tsMayorDuracion = tsCurrent;
                    idEmpresaMayorDuracion = empresa.Id;
                    nombreDeFantasiaEmpresaMayorDuracion = empresa.RazonSocial;
                }
            }

            // Formats as hours:minutes:seconds.hundredths with no padding. Milliseconds / 10
            // truncates, so 1 min 5 s 234 ms gives 0:1:5.23. TimeSpan.Hours leaves out whole days.
            string stringTiempoMayorDuracion = $"{tsMayorDuracion.Hours}:{tsMayorDuracion.Minutes}:{tsMayorDuracion.Seconds}.{tsMayorDuracion.Milliseconds / 10}";
            DateTime horaFinalizacion = DateTime.Now;
            // The total duration runs from the start of Work, so it includes the initial read and
            // the system mailbox read.
            TimeSpan tsDuracionTotal = horaFinalizacion.Subtract(horaInicioProcesamiento);
            string duracionTotalProcesamiento = $"{tsDuracionTotal.Hours}:{tsDuracionTotal.Minutes}:{tsDuracionTotal.Seconds}.{tsDuracionTotal.Milliseconds / 10}";
            // The start and end DateTime values are concatenated, so they print in the current
            // culture's default format.
            TrxService.Logger.Info($"{TrxService.Name}: Fin del recorrido. Hora inicio: " + horaInicioProcesamiento + ", hora de finalizacion: " + horaFinalizacion + ", duracion total: " + duracionTotalProcesamiento + ". " + $"Empresas visitadas: {empresasVisitadas}. Empresa con mayor duración: {nombreDeFantasiaEmpresaMayorDuracion} ({idEmpresaMayorDuracion}) ({stringTiempoMayorDuracion}).");
        }

        /// <summary>
        /// Reads one company's POP3 inbox, processing and deleting each message.
        /// UltimaLecturaCorreo is stamped when the inbox is empty, or when no message attempted in
        /// this run was null or failed. Connection failures are only logged, while a null connect
        /// result throws to Work.
        /// </summary>
        private void LeerMailDeEmpresaPop3(Empresa empresa) {
            //creo el lector de correos y lo activo para obtener el mensaje
            using (BeePop3MailReader mailReader = new BeePop3MailReader(TrxService.Logger, TrxService.Name)) {
                // The connection settings are built from the company record by
                // MailParameterMapper.
                MailerOperationResult result = mailReader.Connect(MailParameterMapper.CreatePop3ReaderParameters(empresa));
                if (result == null) {
                    // A null result is thrown as a BugException, and Work catches it and logs a
                    // warning for this company.
                    throw new BugException();
                }

                if (result.Ok) {
                    // The count is taken once at connect time and bounds the loop below.
                    int totalMessages = mailReader.GetInboxMessageCount();
                    if (totalMessages > 0) {
                        // Adds the plural "s" only when more than one message is waiting.
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' leyendo {totalMessages} mail{(totalMessages > 1 ? "s" : string.Empty)}.");
                        // Becomes false on the first null message or processing error, and then
                        // blocks the timestamp update after the loop.
                        bool procesamientoOk = true;
                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        // Message numbers run from 1 to the count taken at connect. The time limit
                        // is checked before each message, so a message already started is always
                        // finished. Messages left unread by the time limit or by a stop request do
                        // not clear procesamientoOk.
                        for (int i = 1; i <= totalMessages && sw.Elapsed.Minutes < MinutesReading; i++) {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) {
                                break;
                            }

                            TrxService.Logger.Info($"{TrxService.Name}: Leyendo mail Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}'.");
                            try {
                                UcfeMailMessage mensaje = mailReader.ReadMessage(i, true);
                                // A null message triggers a reconnect with freshly built settings.
                                // If the reconnect reports failure the loop ends, and any
                                // exception during the reconnect is swallowed so the loop goes on
                                // to the next index. The null message itself is not deleted.
                                if (mensaje == null) {
                                    try {
                                        mailReader.Close();
                                        result = mailReader.Connect(MailParameterMapper.CreatePop3ReaderParameters(empresa));
                                        if (result == null) throw new BugException();
                                        if (!result.Ok) {
                                            break;
                                        }
                                    } catch {
                                    }

                                    // Logged after the reconnect attempt. It marks the run as
                                    // failed, so the timestamp is not advanced.
                                    TrxService.Logger.Warn($"{TrxService.Name}: Mail Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}' es null.");
                                    procesamientoOk = false;
                                    continue;
                                }

                                // empresa is passed by ref, so envelope processing can replace the
                                // instance. The timestamp update after the loop uses whichever
                                // instance comes back.
                                ProcessMail(mensaje, ref empresa);

                                // Deletion happens only after ProcessMail returns. If processing
                                // throws, control jumps to the catch and the message stays in the
                                // inbox for a later run.
                                MailerOperationResult operationResult = mailReader.DeleteMessage(i);
                            } catch (Exception ex) {
                                // Per-message errors are logged with the exception, and the loop
                                // continues with the next index.
                                TrxService.Logger.Warn($"{TrxService.Name}: Error al procesar el Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}'.", ex);
                                procesamientoOk = false;
                            }
                        }

                        if (procesamientoOk) {
                            // Stamped only when no message in this run was null or failed.
                            empresa.UltimaLecturaCorreo = DateTime.Now;
                            _entityServices.ActualizarUltimaLecturaCorreoEmpresa(empresa);
                        }
                    } else {
                        // An empty inbox counts as a successful read and is stamped immediately.
                        empresa.UltimaLecturaCorreo = DateTime.Now;
                        _entityServices.ActualizarUltimaLecturaCorreoEmpresa(empresa);
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' no se encontraron mails que procesar.");
                    }
                } else
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al conectarse a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}': {result.ErrorDescription ?? result.Ok.ToString()}.");
            }
        }

        /// <summary>
        /// Reads the system mailbox configured by PARAM_MAIL_RECIBIDO over POP3, with no time
        /// limit. It returns true unless some message was null or failed before its company was
        /// identified, so a connection failure or an empty inbox also returns true. Companies whose
        /// processing threw after they were identified are appended to idsEmpresasActualizadas.
        /// </summary>
        private bool LeerMailDeEmpresaPop3(BeePop3MailReaderParameters pop3ParametrosLecturaEmpresa, ref List<int> idsEmpresasActualizadas) {
            TrxService.Logger.Info($"{TrxService.Name}: Procesando mails de la empresa configurada en '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}'.");

            // Starts as true, so only problems with individual messages can make the method report
            // failure.
            bool procesamientoOk = true;

            //Creo el lector de correos y lo activo para obtener el mensaje
            using (BeePop3MailReader mailReader = new BeePop3MailReader(TrxService.Logger, TrxService.Name)) {
                MailerOperationResult result = mailReader.Connect(pop3ParametrosLecturaEmpresa);
                if (result == null) throw new BugException();
                if (result.Ok) {
                    int totalMessages = mailReader.GetInboxMessageCount();
                    if (totalMessages > 0) {
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail del sistema, leyendo {totalMessages} mail{(totalMessages > 1 ? "s" : string.Empty)}.");

                        // Unlike the company readers, this loop has no MinutesReading limit. Only
                        // a stop request ends it early.
                        for (int i = 1; i <= totalMessages; i++) {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) {
                                break;
                            }

                            TrxService.Logger.Info($"{TrxService.Name}: Leyendo mail Nº {i}.");
                            // Reset for every message. ProcessMail fills it through ref once the
                            // owning company is determined.
                            Empresa empresaActualizada = null;
                            try {
                                UcfeMailMessage mensaje = mailReader.ReadMessage(i, true);
                                // Uses the same reconnect-on-null handling as the company reader,
                                // reusing the given settings object.
                                if (mensaje == null) {
                                    try {
                                        mailReader.Close();
                                        result = mailReader.Connect(pop3ParametrosLecturaEmpresa);
                                        if (result == null) throw new BugException();
                                        if (!result.Ok) {
                                            break;
                                        }
                                    } catch {
                                    }

                                    TrxService.Logger.Warn($"{TrxService.Name}: Mail Nº {i} es null.");
                                    procesamientoOk = false;
                                    continue;
                                }

                                // Starts as null so that processing works out the company from the
                                // attachments.
                                ProcessMail(mensaje, ref empresaActualizada);

                                // Reached only when processing completed without an exception.
                                MailerOperationResult operationResult = mailReader.DeleteMessage(i);
                            } catch (Exception ex) {
                                TrxService.Logger.Warn($"{TrxService.Name}: Error al procesar el mail Nº {i}.", ex);

                                // A failure after the company was identified does not fail the
                                // run. Instead the id is recorded, so Work neither stamps that
                                // company nor warns about it. Messages processed successfully add
                                // no id.
                                if (empresaActualizada == null) procesamientoOk = false;
                                else {
                                    idsEmpresasActualizadas.Add(empresaActualizada.Id);
                                }
                            }
                        }
                    }
                } else
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al conectarse a la cuenta de mail de la empresa configurada en '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}': {result.ErrorDescription ?? result.Ok.ToString()}.");
            }

            return procesamientoOk;
        }

        /// <summary>
        /// Performs the initial read of the inbox in ConfiguracionPop3Sistema, processing and
        /// deleting every message without tracking success. Exceptions from connecting or from the
        /// null-result check propagate to Work, which then ends the pass.
        /// </summary>
        private void ObtenerYProcesarMensajesDeBandejaDeEntradaSistema() {
            using (BeePop3MailReader mailReader = new BeePop3MailReader(TrxService.Logger, TrxService.Name)) {
                MailerOperationResult result = mailReader.Connect(ConfiguracionPop3Sistema);
                if (result == null) {
                    throw new BugException();
                }

                if (result.Ok) {
                    int totalMessages = mailReader.GetInboxMessageCount();
                    if (totalMessages > 0) {
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail del sistema, leyendo {totalMessages} mail{(totalMessages > 1 ? "s" : string.Empty)}.");

                        // No time limit applies here. Each index is read at most once per call,
                        // and a stop request breaks the loop.
                        for (int i = 1; i <= totalMessages; i++) {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) {
                                break;
                            }

                            TrxService.Logger.Info($"{TrxService.Name}: Leyendo mail Nº {i}.");
                            try {
                                UcfeMailMessage message = mailReader.ReadMessage(i, true);
                                if (message == null) {
                                    try {
                                        mailReader.Close();
                                        result = mailReader.Connect(ConfiguracionPop3Sistema);
                                        if (result == null) throw new BugException();
                                        if (!result.Ok) {
                                            break;
                                        }
                                    } catch {
                                    }

                                    TrxService.Logger.Warn($"{TrxService.Name}: Mail Nº {i} es null.");
                                    // Null messages are only logged here, because this reader
                                    // keeps no success flag to clear.
                                    continue;
                                }

                                // A fresh null company for each message, so one message's owner
                                // never carries over to the next.
                                Empresa empresaDuenha = null;
                                ProcessMail(message, ref empresaDuenha);

                                MailerOperationResult operationResult = mailReader.DeleteMessage(i);
                            } catch (Exception ex) {
                                // Errors are logged and the loop moves on. A message whose
                                // processing threw is not deleted.
                                TrxService.Logger.Warn($"{TrxService.Name}: Error al procesar el mail Nº {i}.", ex);
                            }
                        }
                    }
                } else
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al conectarse a la cuenta de mail de la empresa configurada en '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}': {result.ErrorDescription ?? result.Ok.ToString()}.");
            }
        }


        /// <summary>
        /// IMAP counterpart of the POP3 company reader, with two differences. A refreshed OAuth
        /// token returned by connect is encrypted and saved on the company. The last-read timestamp
        /// is written after each message while every message so far has succeeded, instead of once
        /// at the end.
        /// </summary>
        private void LeerMailDeEmpresaImap(Empresa empresa) {
            //Creo el lector de correos y lo activo para obtener el mensaje
            using (BeeImap4MailReader mailReader = new BeeImap4MailReader(TrxService.Logger, TrxService.Name)) {
                MailerOperationResult result = mailReader.Connect(MailParameterMapper.CreateImapReaderParameters(empresa));
                if (result == null) {
                    throw new BugException();
                }

                if (result.Ok) {
                    // The company is reloaded before the token is written, so Update starts from
                    // the stored record. The local variable is replaced, so later logging and
                    // processing use the reloaded instance. ImapGmailOauth2 companies get the
                    // Gmail field, and any other technology gets the Microsoft field.
                    if (result.CambioRefreshToken != null) {
                        empresa = Empresa.Get(empresa.Id);
                        if (empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.ImapGmailOauth2) empresa.ImapRefreshTokenOauthGmail = CryptoHelper.EncryptString(result.CambioRefreshToken);
                        else empresa.ImapRefreshTokenOauthMicrosoft = CryptoHelper.EncryptString(result.CambioRefreshToken);
                        empresa.Update();
                    }

                    // The count is taken after any token save and bounds the loop.
                    int totalMessages = mailReader.GetInboxMessageCount();
                    if (totalMessages > 0) {
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' leyendo {totalMessages} mail{(totalMessages > 1 ? "s" : string.Empty)}.");
                        bool procesamientoOk = true;
                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        // Same time budget as the POP3 reader, checked before each message.
                        for (int i = 1; i <= totalMessages && sw.Elapsed.Minutes < MinutesReading; i++) {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) {
                                break;
                            }

                            TrxService.Logger.Info($"{TrxService.Name}: Leyendo mail Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}'.");

                            try {
                                UcfeMailMessage mensaje = mailReader.ReadMessage(i, true);
                                // On a null message the reader reconnects. If the new session
                                // carries another refreshed token, it is saved the same way as
                                // above. Any exception in this block is swallowed.
                                if (mensaje == null) {
                                    try {
                                        mailReader.Close();
                                        // The settings are rebuilt from the current empresa
                                        // instance, which holds any token saved earlier in this
                                        // call.
                                        result = mailReader.Connect(MailParameterMapper.CreateImapReaderParameters(empresa));
                                        if (result == null) throw new BugException();
                                        if (!result.Ok) {
                                            break;
                                        }

                                        if (result.CambioRefreshToken != null) {
                                            empresa = Empresa.Get(empresa.Id);
                                            if (empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.ImapGmailOauth2) empresa.ImapRefreshTokenOauthGmail = CryptoHelper.EncryptString(result.CambioRefreshToken);
                                            else empresa.ImapRefreshTokenOauthMicrosoft = CryptoHelper.EncryptString(result.CambioRefreshToken);
                                            empresa.Update();
                                        }
                                    } catch {
                                    }

                                    TrxService.Logger.Warn($"{TrxService.Name}: Mail Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}' es null.");
                                    procesamientoOk = false;
                                    continue;
                                }

                                // empresa is passed by ref, so the per-message timestamp below is
                                // written on whichever instance processing returns.
                                ProcessMail(mensaje, ref empresa);

                                MailerOperationResult operationResult = mailReader.DeleteMessage(i);
                            } catch (Exception ex) {
                                TrxService.Logger.Warn($"{TrxService.Name}: Error al procesar el Nº {i} de '{empresa.NombreFantasia ?? empresa.RazonSocial}'.", ex);
                                // Once false it stays false, so no further per-message timestamps
                                // are written in this run.
                                procesamientoOk = false;
                            }

                            // Runs after every message. With 3 messages where the second fails,
                            // the timestamp is written after message 1 only, because message 3
                            // finds procesamientoOk already false.
                            if (procesamientoOk) {
                                //Actualizo, sino se vuelven a procesar
                                empresa.UltimaLecturaCorreo = DateTime.Now;
                                _entityServices.ActualizarUltimaLecturaCorreoEmpresa(empresa);
                            }
                        }
                    } else {
                        // An empty inbox counts as a successful read and is stamped immediately.
                        empresa.UltimaLecturaCorreo = DateTime.Now;
                        _entityServices.ActualizarUltimaLecturaCorreoEmpresa(empresa);
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}' no se encontraron mails que procesar.");
                    }
                } else
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al conectarse a la cuenta de mail de la empresa '{empresa.NombreFantasia ?? empresa.RazonSocial}': {result.ErrorDescription ?? result.Ok.ToString()}.");
            }
        }

        /// <summary>
        /// IMAP version of the system mailbox reader, with the same return rule and id collection
        /// as the POP3 one. A refreshed OAuth token is written back into the settings object and
        /// saved as the PARAM_MAIL_RECIBIDO system parameter.
        /// </summary>
        private bool LeerMailDeEmpresaImap(BeeImap4MailReaderParameters imap4ParametrosLecturaEmpresa, ref List<int> idsEmpresasActualizadas) {
            TrxService.Logger.Info($"{TrxService.Name}: Procesando mails de la empresa configurada en '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}'.");

            bool procesamientoOk = true;

            //Creo el lector de correos y lo activo para obtener el mensaje
            using (BeeImap4MailReader mailReader = new BeeImap4MailReader(TrxService.Logger, TrxService.Name)) {
                MailerOperationResult result = mailReader.Connect(imap4ParametrosLecturaEmpresa);
                if (result == null) {
                    throw new BugException();
                }

                if (result.Ok) {
                    if (result.CambioRefreshToken != null) {
                        // The token goes into whichever encrypted field is already set, checking
                        // Gmail first, and the other field is cleared. If neither field is set, no
                        // field changes, but the parameter is still re-serialized and saved.
                        if (!string.IsNullOrEmpty(imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth)) {
                            imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth = CryptoHelper.EncryptString(result.CambioRefreshToken);
                            imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth = null;
                        } else if (!string.IsNullOrEmpty(imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth)) {
                            imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth = CryptoHelper.EncryptString(result.CambioRefreshToken);
                            imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth = null;
                        }

                        // A new parameter object carrying only the name and value is updated.
                        // Because the shared settings object was changed in place, later
                        // reconnects in this call use the new token.
                        ParametroNvDeSistema param = new ParametroNvDeSistema();
                        param.Nombre = NombresParametrosSistema.PARAM_MAIL_RECIBIDO;
                        param.Valor = imap4ParametrosLecturaEmpresa.Serialize();
                        param.Update();
                    }

                    int totalMessages = mailReader.GetInboxMessageCount();
                    if (totalMessages > 0) {
                        TrxService.Logger.Info($"{TrxService.Name}: Conexión exitosa a la cuenta de mail del sistema, leyendo {totalMessages} mail{(totalMessages > 1 ? "s" : string.Empty)}.");

                        // No time limit applies here, only the stop check.
                        for (int i = 1; i <= totalMessages; i++) {
                            if (Equals(TrxService.State, TrxServiceState.Stopping)) {
                                break;
                            }

                            TrxService.Logger.Info($"{TrxService.Name}: Leyendo mail Nº {i}.");

                            // Reset for every message, so only an owner found for this message can
                            // be recorded.
                            Empresa empresaActualizada = null;
                            try {
                                UcfeMailMessage mensaje = mailReader.ReadMessage(i, true);
                                if (mensaje == null) {
                                    try {
                                        mailReader.Close();
                                        result = mailReader.Connect(imap4ParametrosLecturaEmpresa);
                                        if (result == null) throw new BugException();
                                        if (!result.Ok) {
                                            break;
                                        }

                                        // A refreshed token from the reconnect is stored with the
                                        // same field rule and saved again.
                                        if (result.CambioRefreshToken != null) {
                                            if (!string.IsNullOrEmpty(imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth)) {
                                                imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth = CryptoHelper.EncryptString(result.CambioRefreshToken);
                                                imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth = null;
                                            } else if (!string.IsNullOrEmpty(imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth)) {
                                                imap4ParametrosLecturaEmpresa.EncryptedMicrosoftRefreshTokenOauth = CryptoHelper.EncryptString(result.CambioRefreshToken);
                                                imap4ParametrosLecturaEmpresa.EncryptedGmailRefreshTokenOauth = null;
                                            }

                                            ParametroNvDeSistema param = new ParametroNvDeSistema();
                                            param.Nombre = NombresParametrosSistema.PARAM_MAIL_RECIBIDO;
                                            param.Valor = imap4ParametrosLecturaEmpresa.Serialize();
                                            param.Update();
                                        }
                                    } catch {
                                    }

                                    TrxService.Logger.Warn($"{TrxService.Name}: Mail Nº {i} es null.");
                                    procesamientoOk = false;
                                    continue;
                                }

                                ProcessMail(mensaje, ref empresaActualizada);

                                MailerOperationResult operationResult = mailReader.DeleteMessage(i);
                            } catch (Exception ex) {
                                TrxService.Logger.Warn($"{TrxService.Name}: Error al procesar el mail Nº {i}.", ex);

                                // Same rule as the POP3 system reader: a failure after the company
                                // was identified records the id and leaves the result true.
                                if (empresaActualizada == null) procesamientoOk = false;
                                else {
                                    idsEmpresasActualizadas.Add(empresaActualizada.Id);
                                }
                            }
                        }
                    }
                } else
                    TrxService.Logger.Warn($"{TrxService.Name}: Error al conectarse a la cuenta de mail de la empresa configurada en '{NombresParametrosSistema.PARAM_SERVIDOR_CORREO_RECEPCION}': {result.ErrorDescription ?? result.Ok.ToString()}.");
            }

            return procesamientoOk;
        }

        #region Procesar Sobre/Respuesta Sobre

        /* se nombra al archivo de la siguiente manera
         * El nombre del archivo contiene la siguiente información:
            RUT emisor comprimido
            Fecha y hora de envío
            ID de envío (opcional) 
            Formato --> rrrrrrrrrrrr_yyyymmdd_hhmmss_iiiiiiii.xml
         */
        public bool ProcessSobreXml(TextReader textReader, string fileName, long rutEmisor, long idEmisor, UcfeMailMessage mail, ref Empresa empresa, string contenidoArchivo) {
            // Stores the envelope through EntityServices, which may replace empresa via ref. When
            // the envelope was already known, it re-sends the stored responses. It then always
            // attempts a reception log entry, and returns whether storage succeeded.
            ResultadoProcesamientoSobre resultado;

            // mail.From is recorded as the sender, and the text reader is consumed here.
            resultado = _entityServices.InsertarSobreDesdeCfeString(textReader, mail.From, fileName, rutEmisor, idEmisor, TrxService.Name, TrxService.Logger, ref empresa);

            //Si el sobre ya existe responde de nuevo.
            if (resultado.ProcesamientoExitoso && resultado.SobreYaExistia && resultado.SobreRecibido != null) {
                // Re-sending happens only after a successful insert of a duplicate whose record
                // came back. A first-time envelope gets no response from this method.
                TrxService.Logger.Info($"{TrxService.Name}: El sobre '{fileName}' ya existía, se vuelve a responder.");

                // A response counts as existing when its stored XML is non-empty.
                bool existeRtaAReenviar = !string.IsNullOrEmpty(resultado.SobreRecibido.XmlRespuestaSobre);
                bool existe2daRtaAReenviar = !string.IsNullOrEmpty(resultado.SobreRecibido.XmlSegundaRespuesta);
                if (existeRtaAReenviar || existe2daRtaAReenviar) {
                    // Envelopes received by web service are answered over the web service first,
                    // with mail as the fallback. All others go straight to mail.
                    if (resultado.SobreRecibido.ModoDeRecepcion == ConstantesConfiguracionSistema.TIPO_CONEXION_WS) {
                        // El sobre se recibió por WS
                        bool existeRtaAReenviarAceptacion = false;
                        // When both responses exist, they are sent in two web service calls: first
                        // the first response alone, then the second only if the first succeeded.
                        // existeRtaAReenviarAceptacion records that the second was deferred.
                        if (existeRtaAReenviar && existe2daRtaAReenviar) {
                            existe2daRtaAReenviar = false;
                            existeRtaAReenviarAceptacion = true;
                        }

                        // Item1 is the success flag, and Item2 carries the web service result
                        // details used in the log comment.
                        Tuple<bool, RespuestaWsIntercambio> resultadoEnvio = new ConectorReceptorWS().ResponderSobre(TrxService.Logger, resultado.Empresa, resultado.SobreRecibido, resultado.EmisorReceptor, existeRtaAReenviar, existe2daRtaAReenviar);
                        bool envioOk = resultadoEnvio.Item1;
                        bool vioCaidaDeWS = false;

                        // vioCaidaDeWS is set only when the first call fails. A failure of the
                        // deferred second call leaves it false. For example, with both responses
                        // stored, a successful first call and a failed second call lead to the
                        // ACEPTADA operation type below.
                        if (envioOk && existeRtaAReenviarAceptacion) {
                            resultadoEnvio = new ConectorReceptorWS().ResponderSobre(TrxService.Logger, resultado.Empresa, resultado.SobreRecibido, resultado.EmisorReceptor, false, true);
                            envioOk = resultadoEnvio.Item1;
                        } else if (!envioOk) {
                            vioCaidaDeWS = true;
                        }

                        if (!envioOk) {
                            existe2daRtaAReenviar = existe2daRtaAReenviar || existeRtaAReenviarAceptacion;  //Si se detecta esto es muy posible que el WS se haya caído, se vuelve a intentar
                            // A failure of the first call maps to
                            // IDA_WS_APLICADA_A_RECEP_APLICADA, and a failure of the deferred
                            // second call maps to IDA_WS_APLICADA_A_RECEP_ACEPTADA.
                            string tipoOperacionEnvio = vioCaidaDeWS ? ConstantesComentariosBitacoraRecepcionYEntrega.IDA_WS_APLICADA_A_RECEP_APLICADA : ConstantesComentariosBitacoraRecepcionYEntrega.IDA_WS_APLICADA_A_RECEP_ACEPTADA;
                            // Web service result details are added to the comment only when the
                            // helper returns non-null text.
                            string mensajeResultadoAuxiliar = WSSenderTask.ArmarMensajeParaBitacoraEnvioWS(resultadoEnvio.Item2);
                            string comentario = ConstantesComentariosBitacoraRecepcionYEntrega.PROCESADO_FALLIDO_PERO_PROCESADO_NO_NOTIFICADO + tipoOperacionEnvio + ConstantesComentariosBitacoraRecepcionYEntrega.POST_TIPO_OPERACION_ENVIO + (mensajeResultadoAuxiliar != null ? ConstantesBitacoraRecepcionYEntrega.C_POST_MENSAJE_RESULTADO_AUXILIAR + mensajeResultadoAuxiliar + ConstantesBitacoraRecepcionYEntrega.FIN_RESULTADO_DATOS_WS : string.Empty) + ConstantesComentariosBitacoraRecepcionYEntrega.POST_NO_NOTIFICADO;

                            //Ingreso auditoria de la bitacora de recepción
                            _entityServices.InsertBitacoraSobreRecibido(new BitacoraSobreRecibido {
                                IdSobreRecibido = resultado.SobreRecibido.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = ConstantesBrl.USUARIO_SERVICIO,
                                Comentario = comentario
                            });

                            // Falls back to mail with the restored flags. When both responses were
                            // stored, both are mailed, even if the first one already went through
                            // the web service.
                            bool respuestaOk = new ConectorReceptorMail().ResponderSobre(TrxService.Logger, TrxService.Name, resultado.Empresa, resultado.SobreRecibido, resultado.EmisorReceptor, existeRtaAReenviar, existe2daRtaAReenviar);
                        }
                    } else {
                        // El sobre se recibió por MAIL
                        bool respuestaOk = new ConectorReceptorMail().ResponderSobre(TrxService.Logger, TrxService.Name, resultado.Empresa, resultado.SobreRecibido, resultado.EmisorReceptor, existeRtaAReenviar, existe2daRtaAReenviar);
                    }
                }
            }

            //Ingreso bitacora
            try {
                // A log entry is attempted for every envelope, and ProcesadoConError mirrors the
                // storage result.
                BitacoraDeRecepcion bitacora = new BitacoraDeRecepcion {
                    FechaEntrada = DateTime.Now,
                    EmailRemitente = mail.From,
                    ProcesadoConError = !resultado.ProcesamientoExitoso
                };

                // The company id comes from the processing result first and then from the ref
                // company. It stays unset when both are null.
                if (resultado.Empresa != null) {
                    bitacora.IdEmpresa = resultado.Empresa.Id;
                } else if (empresa != null) {
                    bitacora.IdEmpresa = empresa.Id;
                }

                StringBuilder comentario;
                if (resultado.ProcesamientoExitoso) {
                    comentario = new StringBuilder();
                    // With a stored envelope, the comment names its id, the file and the sender.
                    // Without one, only the file name is written.
                    if (resultado.SobreRecibido != null) {
                        comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_PROCESADA_EXITOSAMENTE);
                        comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_ID_SOBRE);
                        comentario.Append(resultado.SobreRecibido.Id);
                        comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_NOMBRE_ARCHIVO);
                        comentario.Append(fileName);
                        comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_EMPRESA);

                        // The sender RUC comes from the stored envelope, not from the file name.
                        bitacora.RutRemitente = resultado.SobreRecibido.RucEmisor;

                        //Obtener datos del emisor
                        EmisorReceptor emisorReceptor = EmisorReceptor.Get(resultado.SobreRecibido.RucEmisor);
                        comentario.Append("(");
                        // The sender is shown by RUC alone when no EmisorReceptor record exists,
                        // and otherwise by RUT and fantasy or legal name.
                        if (emisorReceptor == null) {
                            comentario.Append(resultado.SobreRecibido.RucEmisor);
                        } else {
                            comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_RUT_EMPRESA);
                            comentario.Append(emisorReceptor.Rut);
                            comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_NOMBRE_ARCHIVO);
                            comentario.Append(emisorReceptor.NombreFantasia ?? emisorReceptor.RazonSocial);
                            comentario.Append(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_EMPRESA);
                        }
                    } else {
                        comentario.Append(fileName);
                    }
                } else {
                    // On failure the file content and name are kept for inspection, unless the
                    // result flags EmpresaDistinta, in which case both are left null.
                    comentario = new StringBuilder(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_ERROR_PROCESAMIENTO_COMENZANDO);
                    comentario.Append(fileName);
                    bitacora.ArchivoRecibido = resultado.EmpresaDistinta ? null : contenidoArchivo;
                    bitacora.NombreArchivoRecibido = resultado.EmpresaDistinta ? null : fileName;
                    bitacora.Error = resultado.Mensaje;
                }

                bitacora.Comentario = comentario.ToString();
                bitacora.Insert();
            } catch (Exception ex) {
                // Logging failures are only logged and never change the return value.
                TrxService.Logger.Error(ex);
            }

            return resultado.ProcesamientoExitoso;
        }

        #endregion

        #region Procesar RtaSobreXml

        /* se nombra al archivo de la siguiente manera
         * El nombre del archivo contiene la siguiente información:
            RUT emisor comprimido
            Fecha y hora de envío
            ID de envío (opcional) 
            Formato --> tttttttttttt_rrrrrrrrrrrr_yyyymmdd_hhmmss_iiiiiiii.xml
         */
        private bool ProcRecibirRtaSobreXML(TextReader textReader, string fileName, string pkcs7, long fechaHoraLong, UcfeMailMessage mail, Empresa empresa, string contenidoArchivo) {
            // Stores a received response to an envelope sent by this system, and writes a log
            // entry only when that fails. ProcessMail passes the BOM-stripped text as pkcs7 and
            // the id parsed from the file name as fechaHoraLong.
            ResultadoProcesamientoRtaSobre resultado = _entityServices.InsertarRespuestaDeSobreRecibido(textReader, fileName, pkcs7, fechaHoraLong, TrxService.Name, TrxService.Logger, empresa);
            //Ingreso bitacora
            if (!resultado.ProcesamientoExitoso) {
                try {
                    BitacoraDeRecepcion bitacora = new BitacoraDeRecepcion {
                        FechaEntrada = DateTime.Now,
                        EmailRemitente = mail.From,
                        ProcesadoConError = true,
                        ArchivoRecibido = contenidoArchivo,
                        NombreArchivoRecibido = fileName,
                        Error = resultado.Mensaje,
                        Comentario = string.Format(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_ERROR_PROCESAMIENTO_RTA_SOBRE, fileName)
                    };

                    // The company id comes from the mail's company when known, and otherwise from
                    // the company of the matched sent envelope via Empresa.Get. An exception there
                    // is caught below.
                    if (empresa != null) {
                        bitacora.IdEmpresa = empresa.Id;
                    } else if (resultado.SobreEmitido != null) {
                        Empresa empresaSobre = Empresa.Get(resultado.SobreEmitido.IdEmpresa);
                        bitacora.IdEmpresa = empresaSobre.Id;
                    }

                    bitacora.Insert();
                } catch (Exception ex) {
                    TrxService.Logger.Error(ex);
                }
            }

            // Only the storage result is returned. Whether the log entry was written does not
            // affect it.
            return resultado.ProcesamientoExitoso;
        }

        #endregion

        #region Procesar SdaRtaSobreXml

        /* se nombra al archivo de la siguiente manera
         * El nombre del archivo contiene la siguiente información:
            RUT emisor comprimido
            Fecha y hora de envío
            ID de envío (opcional) 
            Formato --> tttttttttttt_rrrrrrrrrrrr_yyyymmdd_hhmmss_iiiiiiii.xml
         */
        private bool ProcRecibirSdaRtaSobreXML(TextReader textReader, string fileName, string pkcs7, long fechaHoraLong, UcfeMailMessage mail, Empresa empresa, string contenidoArchivo) {
            // Stores a received second response, with the same argument mapping as the
            // first-response handler, and writes a log entry only when that fails.
            ResultadoProcesamientoSdaRtaSobre resultado = _entityServices.RecibirSdaRtaSobre(textReader, fileName, pkcs7, fechaHoraLong, TrxService.Name, TrxService.Logger, empresa);
            //Ingreso bitacora
            if (!resultado.ProcesamientoExitoso) {
                try {
                    BitacoraDeRecepcion bitacora = new BitacoraDeRecepcion {
                        FechaEntrada = DateTime.Now,
                        EmailRemitente = mail.From,
                        ProcesadoConError = true,
                        ArchivoRecibido = contenidoArchivo,
                        NombreArchivoRecibido = fileName,
                        Error = resultado.Mensaje,
                        Comentario = string.Format(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_ERROR_PROCESAMIENTO_SDA_RTA_SOBRE, fileName)

                    };

                    // Same company id rule as the first-response handler.
                    if (empresa != null) {
                        bitacora.IdEmpresa = empresa.Id;
                    } else if (resultado.SobreEmitido != null) {
                        Empresa empresaSobre = Empresa.Get(resultado.SobreEmitido.IdEmpresa);
                        bitacora.IdEmpresa = empresaSobre.Id;
                    }

                    bitacora.Insert();
                } catch (Exception ex) {
                    TrxService.Logger.Error(ex);
                }
            }

            return resultado.ProcesamientoExitoso;
        }

        #endregion

        #region Procesar reporte de anulación

        /* se nombra al archivo de la siguiente manera
         * El nombre del archivo contiene la siguiente información:
            RUT emisor
            Serie
            Número   
            Formato --> SSS12345XML.xml
         */
        private bool ProcReporteAnulacionCfeXML(TextReader textReader, string mailFrom, string fileName, long rutEmisor, long numero, UcfeMailMessage mail, Empresa empresa, string contenidoArchivo) {
            // Handles a cancellation report. Unlike the response handlers, it always writes a log
            // entry, on success or failure. The RUT is turned into culture-independent digits, and
            // numero receives the id parsed from the file name.
            ResultadoProcesamientoAvisoAnul resultado = _entityServices.ProcessCancellationNotice(textReader, null, mailFrom, fileName, rutEmisor.ToString(CultureInfo.InvariantCulture), numero, TrxService.Name, TrxService.Logger, empresa);
            //Ingreso bitacora
            try {
                BitacoraDeRecepcion bitacora = new BitacoraDeRecepcion {
                    FechaEntrada = DateTime.Now,
                    EmailRemitente = mail.From,
                    ArchivoRecibido = contenidoArchivo,
                    NombreArchivoRecibido = fileName
                };
                // Here the company id comes only from the passed company.
                if (empresa != null) {
                    bitacora.IdEmpresa = empresa.Id;
                }
                if (resultado.ProcesamientoExitoso) {
                    // On success the comment names the file and Error stays unset.
                    bitacora.Comentario = string.Format(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_FINALIZO_PROCESAMIENTO_AVISO_ANULACION, fileName);
                } else {
                    bitacora.Error = resultado.Mensaje;
                    bitacora.ProcesadoConError = true;
                    bitacora.Comentario = string.Format(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_ERROR_PROCESAMIENTO_AVISO_ANULACION, fileName);
                }

                bitacora.Insert();
            } catch (Exception ex) {
                TrxService.Logger.Error(ex);
            }

            return resultado.ProcesamientoExitoso;
        }

        #endregion

        /// <summary>
        /// Scans the attachments in five passes in a fixed order: envelopes, responses, second
        /// responses, cancellation reports, then unrecognized names. Only the envelope handler
        /// receives the company by ref, so an owner it sets is used by the later passes and
        /// returned to the reader.
        /// </summary>
        private void ProcessMail(UcfeMailMessage mail, ref Empresa empresaClosuraRedux) {
            // Shared by all name checks, which overwrite them, so each handler sees the values
            // from the check that just matched.
            long rutEmisor = 0;
            DateTime fechaHorafileName = DateTime.MinValue;
            long idEmisor = 0;

            //Obtenemos el contenido completo
            if (mail.Attachments != null && mail.Attachments.Count > 0) {
                // Attachments with null content are ignored in the four processing passes.
                foreach (UcfeMailAttachment attachment in mail.Attachments) {
                    // In the envelope pass, the name check both filters the attachment and parses
                    // RUT, date and id from the name.
                    if (attachment.Content != null && SobreRecibido.EsUnNombreDeArchivoValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor)) {
                        // The helper strips a byte order mark. Seek(0) makes reading start at the
                        // first byte whatever position the helper left.
                        using (MemoryStream memoryStream = XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content)) {
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            // The full content is also passed as UTF-8 text for the log entry. On
                            // failure the raw attachment is dumped to the info log using the
                            // default encoding.
                            if (!ProcessSobreXml(new StreamReader(memoryStream), attachment.FileName, rutEmisor, idEmisor, mail, ref empresaClosuraRedux, System.Text.Encoding.UTF8.GetString(attachment.Content)))
                                TrxService.Logger.Info($"{TrxService.Name}: Archivo '{attachment.FileName}':{Environment.NewLine}{System.Text.Encoding.Default.GetString(attachment.Content)}");
                        }
                    }
                }
            }

            if (mail.Attachments != null && mail.Attachments.Count > 0) {
                foreach (UcfeMailAttachment attachment in mail.Attachments) {
                    // Response pass. An attachment whose name also matches another pattern is
                    // processed again by each matching pass.
                    if (attachment.Content != null && SobreEmitido.EsUnNombreDeArchivoRtaSobreValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor)) {
                        using (MemoryStream memoryStream = XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content)) {
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            // The BOM-stripped bytes are decoded as UTF-8 and passed as pkcs7, and
                            // idEmisor from the name check is passed as the date-time argument.
                            if (!ProcRecibirRtaSobreXML(new StreamReader(memoryStream), attachment.FileName, System.Text.Encoding.UTF8.GetString(XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content).ToArray()), idEmisor, mail, empresaClosuraRedux, System.Text.Encoding.UTF8.GetString(attachment.Content)))
                                TrxService.Logger.Info($"{TrxService.Name}: Archivo '{attachment.FileName}':{Environment.NewLine}{System.Text.Encoding.UTF8.GetString(attachment.Content)}");
                        }
                    }
                }
            }

            if (mail.Attachments != null && mail.Attachments.Count > 0) {
                foreach (UcfeMailAttachment attachment in mail.Attachments) {
                    // Second response pass, using the same argument mapping as the response pass.
                    if (attachment.Content != null && SobreEmitido.EsUnNombreDeArchivoSdaRtaSobreValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor)) {
                        using (MemoryStream memoryStream = XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content)) {
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            if (!ProcRecibirSdaRtaSobreXML(new StreamReader(memoryStream), attachment.FileName, System.Text.Encoding.UTF8.GetString(XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content).ToArray()), idEmisor, mail, empresaClosuraRedux, System.Text.Encoding.UTF8.GetString(attachment.Content)))
                                TrxService.Logger.Info($"{TrxService.Name}: Archivo '{attachment.FileName}':{Environment.NewLine}{System.Text.Encoding.UTF8.GetString(attachment.Content)}");
                        }
                    }
                }
            }

            if (mail.Attachments != null && mail.Attachments.Count > 0) {
                foreach (UcfeMailAttachment attachment in mail.Attachments) {
                    // Cancellation pass. The name check yields the issuer RUT and, in idEmisor,
                    // the document number.
                    if (attachment.Content != null && ReporteCfeAnulado.EsUnNombreDeArchivoValido(attachment.FileName, ref rutEmisor, ref idEmisor)) {
                        using (MemoryStream memoryStream = XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content)) {
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            // Here the stored file text is the BOM-stripped UTF-8 text, while the
                            // other passes store the content without stripping.
                            if (!ProcReporteAnulacionCfeXML(new StreamReader(memoryStream), mail.From, attachment.FileName, rutEmisor, idEmisor, mail, empresaClosuraRedux, System.Text.Encoding.UTF8.GetString(XmlUtils.CreateMemoryStreamWithoutByteOrderMark(attachment.Content).ToArray())))
                                TrxService.Logger.Info($"{TrxService.Name}: Archivo '{attachment.FileName}':{Environment.NewLine}{System.Text.Encoding.UTF8.GetString(attachment.Content)}");
                        }
                    }
                }
            }

            if (mail.Attachments != null && mail.Attachments.Count > 0) {
                foreach (UcfeMailAttachment attachment in mail.Attachments) {
                    // An attachment is unrecognized when no name check matches and its lower-cased
                    // name is not the mail signature file name. A name that matches any pattern is
                    // never reported here.
                    if (!SobreRecibido.EsUnNombreDeArchivoValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor) &&
                        !SobreEmitido.EsUnNombreDeArchivoRtaSobreValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor) &&
                        !SobreEmitido.EsUnNombreDeArchivoSdaRtaSobreValido(attachment.FileName, ref rutEmisor, ref fechaHorafileName, ref idEmisor) &&
                        !ReporteCfeAnulado.EsUnNombreDeArchivoValido(attachment.FileName, ref rutEmisor, ref idEmisor) &&
                        attachment.FileName.ToLower() != UcfeMailHelper.NombreArchivoMailFirma)
                    {

                        //Ingreso bitacora
                        try {
                            // Content is stored only for files whose extension equals
                            // EXTENSION_XML ignoring case. Other files are recorded by name only.
                            string extension = Path.GetExtension(attachment.FileName);
                            string comentario = string.Format(ConstantesBitacoraRecepcionYEntrega.COMENTARIO_NOMBRE_ARCHIVO_NO_RECONOCIDO, attachment.FileName);
                            BitacoraDeRecepcion bitacora = new BitacoraDeRecepcion {
                                FechaEntrada = DateTime.Now,
                                EmailRemitente = mail.From,
                                NombreArchivoRecibido = attachment.FileName,
                                ArchivoRecibido = !string.IsNullOrEmpty(extension) && extension.ToLower() == ConstantesConfiguracionSistema.EXTENSION_XML
                                    ? Encoding.UTF8.GetString(attachment.Content)
                                    : null,
                                Comentario = comentario,
                                ProcesadoConError = true,
                                Error = comentario
                            };
                            // The company id is set only when processing of this mail determined a
                            // company.
                            if (empresaClosuraRedux != null)
                                bitacora.IdEmpresa = empresaClosuraRedux.Id;
                            bitacora.Insert();
                        } catch (Exception ex) {
                            TrxService.Logger.Error(ex);
                        }

                        // Every unrecognized attachment also gets an info log line, even when its
                        // log entry failed to insert.
                        TrxService.Logger.Info($"{TrxService.Name}: Nombre {attachment.FileName} de archivo adjunto no reconocido.");
                    }
                }
            }
        }
    }
}
