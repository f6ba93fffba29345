/*
 * Processes the signed XML answers that come back for emitted envelopes (first answer, DGI's
 * per-CFE answer, a receptor's per-CFE answer) and for daily reports. Each entry point queues XSD
 * validation on a shared worker pool and waits on a reset event with a timeout. The worker draws a
 * schema set from its own pool and lock, then fills a parameters object that the caller reads once
 * the wait ends. The caller then deserializes the answer, checks its signature and certificate,
 * compares RUC, RUT and envelope id, and writes envelope, CFE, reason and log rows in one
 * transaction that it commits itself. Mail notices from GeneradorNotificacionMail are sent only
 * after that commit.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

using SBX509;
using SBXMLCore;

using Trx.Exceptions;
using Trx.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.CustomThreadPool;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;

using XmlSchemaSetThreadPool = BelreVex.Cfe.Core.XmlSchemaSetThreadPool;

#endregion

namespace Reports
{
    /// <summary>
    /// Holds no state of its own. The only shared mutable state it touches is the schema-set pool
    /// items, which are claimed and released under their locks, plus whatever the DAL and the
    /// action registry keep.
    /// </summary>
    internal static class AcknowledgementProcessor
    {
        /// <summary>
        /// Upper bound on the CFEs read back from a receptor envelope when it is rebuilt after DGI
        /// rejects some of its CFEs. A stored count above this aborts the whole DGI acknowledgement
        /// with BugException before anything is committed.
        /// </summary>
        private const int MaxCfesPorSobre = 250;

        #region General

        /// <summary>
        /// Turns a failure from the processors below into user text. A DgiRespuestasException,
        /// thrown by LoadAndValidateXml or by the FIRMA_EIDOCS branch of ProcessSobreFirstResponse,
        /// is listed answer by answer. Any other exception gives its message, plus the xml when one
        /// is supplied.
        /// </summary>
        internal static string BuildErrorMessage(Exception exception, string xml)
        {
            DgiRespuestasException dgiException = exception as DgiRespuestasException;
            string message = null;
            try
            {
                if (dgiException != null)
                {
                    // Starts with the header text and adds one line per DGI answer. An empty code,
                    // description or detail is replaced by its placeholder text, so every line
                    // keeps all three fields in the format's order.
                    StringBuilder sb = new StringBuilder(Resources.LaDgiRespondioConErrores);
                    foreach (RespuestaDgi respuesta in dgiException.Respuestas.Respuestas)
                    {
                        sb.AppendLine();
                        sb.Append(string.Format(Resources.RespuestaDgiCodigoDescripcionDetalle,
                            string.IsNullOrEmpty(respuesta.Codigo) ? Resources.SinCodigo : respuesta.Codigo,
                            string.IsNullOrEmpty(respuesta.Descripcion) ? Resources.SinDescripcion : respuesta.Descripcion,
                            string.IsNullOrEmpty(respuesta.Detalle) ? Resources.SinDetalle : respuesta.Detalle));
                    }

                    message = sb.ToString();
                }
                else
                    message = string.IsNullOrEmpty(xml)
                        ? string.Format(Resources.ErrorMensaje, exception.Message)
                        : string.Format(Resources.ErrorMensajeConXml, exception.Message, xml);
            }
            catch
            {
            }

            // Still null if building the text threw before any assignment, because the empty catch
            // swallows that exception. Callers must therefore cope with a null message rather than
            // an exception from here.
            return message;
        }

        /// <summary>
        /// Verifies the signature and signer of an answer document. timestampLastCert is the
        /// answer's own Caratula.Tmst, so certificate validity is judged at the moment the answer
        /// was stamped, not at processing time. On every handled failure it sets the envelope to
        /// Error before throwing, so callers see the state already changed.
        /// </summary>
        private static void validarRespuestaFirma(XmlDocument xmlDocument, SobreEmitido sobreEmitido,
            DateTime timestampLastCert, ILogger logger)
        {
            try
            {
                X509Certificate2 x509Cert =
                    XmlUtils.GetX509Certificate2FromSignature(xmlDocument, XmlUtils.SignatureNamespace);
                bool resVerifyXml;
                // Answers to envelopes sent to DGI must carry a DGI certificate. Answers from a
                // receptor instead need a valid chain, and the signer must be that envelope's
                // receptor.
                if (sobreEmitido.EsEnvioADgi)
                    XmlServices.ValidateDgiCertificate(x509Cert, timestampLastCert);
                else
                {
                    CertificateManager.GetInstance().ValidateCertificateChain(x509Cert, timestampLastCert);
                    string rutOrBps = XmlServices.GetRutOrBps(x509Cert);
                    if (string.IsNullOrEmpty(rutOrBps))
                        throw new ApplicationException(Resources.CertificadoReceptorSinRutOBps);
                    // The comparison is a plain string match of the certificate's RUT or BPS value
                    // against PrefijoRutCertificado followed by RutReceptor. A receptor RUT stored
                    // with different padding or separators than the certificate's value fails this
                    // check even when it is the same party.
                    if (rutOrBps != Resources.PrefijoRutCertificado + sobreEmitido.RutReceptor)
                        throw new ApplicationException(string.Format(
                            Resources.RutCertificadoNoCoincideConReceptorSobre, rutOrBps, sobreEmitido.Id));
                }

                // Stays false when the first verifier throws XPathException or
                // ArgumentNullException. Those two cases are only logged as warnings, so the
                // document falls through to the second verifier instead of failing at once.
                resVerifyXml = false;
                try
                {
                    resVerifyXml = XmlUtils.VerifyXml(xmlDocument, x509Cert);
                }
                catch (XPathException e)
                {
                    logger.Warn(string.Format(Resources.ErrorXPathAlVerificarFirma,
                        sobreEmitido.NombreArchivoPrimeraRespuesta, e.Message));
                }
                catch (ArgumentNullException e)
                {
                    logger.Warn(string.Format(Resources.ErrorArgumentoNuloAlVerificarFirma,
                        sobreEmitido.NombreArchivoPrimeraRespuesta, e.Message));
                }

                // Second verifier: re-parses the document's serialized text with the SBXMLCore DOM
                // and checks it with the same certificate converted to the SBX509 type. The
                // signature is rejected only when both verifiers fail.
                if (!resVerifyXml)
                {
                    TElX509Certificate elCertificate = new TElX509Certificate();
                    elCertificate.FromX509Certificate2(x509Cert);
                    TElXMLDOMDocument elDocument = new TElXMLDOMDocument();
                    using (Stream stream = EntityServices.CreateStreamFromString(xmlDocument.OuterXml))
                    {
                        elDocument.LoadFromStream(stream, string.Empty, true);
                    }

                    if (!EntityServices.ValidateXmlSignature(elDocument, elCertificate, null))
                        throw new ApplicationException(Resources.LaFirmaDelAckNoEsValida);
                }
            }
            catch (ApplicationException)
            {
                // Every exception type caught here marks the envelope Error. Cryptographic and
                // NotSupported failures are rewrapped as ApplicationException, so each caller
                // needs to catch only that one type to add its own context. Any other exception
                // type leaves the state untouched and passes through as is.
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw;
            }
            catch (CryptographicException e)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(e.Message);
            }
            catch (NotSupportedException e)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(e.Message);
            }
        }

        /// <summary>
        /// A null count means no query has been sent yet and counts as zero. The first call stores
        /// 1 and each later call adds one (null, then 1, then 2).
        /// </summary>
        internal static void IncrementConsultaSendCount(SobreEmitido sobreEmitido)
        {
            if (sobreEmitido.CantidadDeEnviosConsulta.HasValue)
                sobreEmitido.CantidadDeEnviosConsulta = sobreEmitido.CantidadDeEnviosConsulta.Value + 1;
            else
                sobreEmitido.CantidadDeEnviosConsulta = 1;
        }

        /// <summary>
        /// Same rule for envelope sends: null becomes 1, otherwise the stored value grows by one.
        /// </summary>
        internal static void IncrementSobreSendCount(SobreEmitido sobreEmitido)
        {
            if (sobreEmitido.CantidadDeEnviosSobre.HasValue)
                sobreEmitido.CantidadDeEnviosSobre = sobreEmitido.CantidadDeEnviosSobre.Value + 1;
            else
                sobreEmitido.CantidadDeEnviosSobre = 1;
        }

        /// <summary>
        /// Saves what DGI's first answer leaves on an envelope (receptor id, token and date of the
        /// status query) when it was read through the DGI query service instead of the answer.
        /// </summary>
        internal static void ActualizarInfoAdicionalSobre(ITransactionDescriptor trxDesc, IDalServices dalServices, SobreEmitido sobreEmitido, SobreEmitido sobreEmitidoOriginal)
        {
            // Only writes the envelope's first-answer fields inside the caller's transaction;
            // committing or rolling back is left to the caller.
            dalServices.UpdateSobreEmitidoPrimeraRespuesta(trxDesc, sobreEmitido);
        }

        /// <summary>
        /// Runs the actions registered for a CFE that DGI accepted, inside the caller's transaction
        /// so their writes commit or fail together with the acknowledgement.
        /// </summary>
        private static void OnSobreEmitidoModifEstadoReceptor(IDalServices dalServices, ITransactionDescriptor trxDesc,
            CfeEmitido cfe)
        {
            ActionRegistry.GetInstance().
                RunForEmittedCfe(TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi, trxDesc,
                    cfe, null);
        }

        /// <summary>
        /// Handles one CFE that DGI rejected. It fires the rejection actions and, if the CFE was
        /// also queued in a receptor envelope, settles that envelope and queues a receptor
        /// notification. It returns that receptor envelope so ProcessCfeAcknowledgement can rebuild
        /// it, and null when there is none.
        /// </summary>
        private static SobreEmitido OnCfeEmitidoModifAnulado(IDalServices dalServices, ITransactionDescriptor trxDesc, CfeEmitido cfeEmitido)
        {
            ActionRegistry.GetInstance().
                RunForEmittedCfe(TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi, trxDesc, cfeEmitido, null);
            // ProcessCfeAcknowledgement resets Anulado to false when the only rejection reason is
            // the missing-DGI-signing-certificate constant. Such CFEs stop here, so only their
            // actions run and null is returned.
            if (cfeEmitido.Anulado && cfeEmitido.IdSobreEmitidoReceptor.HasValue)
            {
                SobreEmitido sobreEmitidoPrincipalContraparte =
                    dalServices.GetSobreEmitido(trxDesc, cfeEmitido.IdSobreEmitidoReceptor.Value, false, false);
                // The receptor envelope is settled only while it is waiting to be sent, waiting
                // for an answer, or already accepted. Envelopes in any other state keep their
                // state.
                if (sobreEmitidoPrincipalContraparte.Estado == EstadoSobreEmitido.EnEsperaDeEnvio
                    || sobreEmitidoPrincipalContraparte.Estado == EstadoSobreEmitido.EsperandoRespuesta
                    || sobreEmitidoPrincipalContraparte.Estado == EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida)
                {
                    // Example: a receptor envelope holds 3 CFEs, 2 of them annulled and 1
                    // answered, so 3 ≤ 3 and the envelope is settled. Only 2 are annulled, so it
                    // becomes AceptadoSegundaRespuestaRecibida. With all 3 annulled it becomes
                    // Descartado. With 2 annulled and none answered, 3 > 2 and it keeps its state.
                    if (sobreEmitidoPrincipalContraparte.CantidadComprobantes <=
                        dalServices.CalcularCuantosCfeAnuladosOConRespuestaEnSobre(trxDesc,
                            sobreEmitidoPrincipalContraparte.Id))
                    {
                        sobreEmitidoPrincipalContraparte.Estado =
                            sobreEmitidoPrincipalContraparte.CantidadComprobantes <=
                            dalServices.CalcularCuantosCfeAnulados(trxDesc, sobreEmitidoPrincipalContraparte.Id)
                                ? EstadoSobreEmitido.Descartado
                                : EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida;
                        dalServices.UpdateSobreEmitidoEstado(trxDesc, sobreEmitidoPrincipalContraparte);
                    }
                }

                // An envelope still waiting to be sent is left to be rebuilt with the remaining
                // CFEs, so no notification is queued for it. In any other state, including the
                // Descartado just set, a receptor notification row is queued with zero attempts.
                if (sobreEmitidoPrincipalContraparte.Estado != EstadoSobreEmitido.EnEsperaDeEnvio)
                {
                    dalServices.InsertNotificacion(trxDesc,
                        new Notificacion
                        {
                            TipoNotificacion = TipoNotificacion.SOBRE_PENDIENTE_RECEPTOR,
                            Estado = EstadoNotificacion.EnCola,
                            IdEmpresa = cfeEmitido.IdEmpresa,
                            IdRegistro = cfeEmitido.Id,
                            FechaAlta = DateTime.Now,
                            CantidadIntentos = 0
                        });
                }

                // Returned even when its state was not changed. The caller collects its id and
                // decides afterwards whether the envelope must be rebuilt.
                return sobreEmitidoPrincipalContraparte;
            }

            return null;
        }

        /// <summary>
        /// Parses the answer through a validating reader and returns the loaded document. Any
        /// schema error or warning becomes an exception, so a returned document has passed the
        /// schema set it was given. respXml is used only to try reading the text as a DGI error
        /// list.
        /// </summary>
        private static XmlDocument LoadAndValidateXml(TextReader respXmlTextReader, string respXml,
            XmlSchemaSet xmlSchemaSet)
        {
            try
            {
                // Whitespace must be kept because the document is later checked against its XML
                // signature, and changed whitespace inside signed content would break the digest.
                XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = true };
                XsdValidationResults validationResults = new XsdValidationResults();
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    Schemas = xmlSchemaSet
                };
                settings.ValidationEventHandler += validationResults.ValidationEventHandler;
                // Warnings are reported too, so the handler collects them along with errors and
                // they also fail validation below.
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                using (XmlReader reader = XmlReader.Create(respXmlTextReader, settings))
                {
                    xmlDocument.Load(reader);
                }

                // A non-null Messages means the handler received at least one event; its text goes
                // into the thrown message.
                if (validationResults.Messages != null)
                {
                    string msg = string.Format(Resources.
                        ErrorEnSchemaDelRespXsdRespAckPartesCfeRecibidoXXXmlParaDebugYValida,
                        validationResults.Messages);
                    RespuestasDgi respuestasDgi = null;
                    try
                    {
                        // A document that fails the schema may be DGI's error list instead of an
                        // acknowledgement. It is read after removing the Constants.TextNS
                        // namespace text. Any parse failure is ignored, including a
                        // NullReferenceException when respXml is null, and the plain
                        // ApplicationException is thrown instead.
                        XmlSerializer serializer = new XmlSerializer(typeof(RespuestasDgi));
                        respuestasDgi = (RespuestasDgi) serializer.Deserialize(
                            new StringReader(respXml.Replace(Constants.TextNS, string.Empty).Trim()));
                    }
                    catch
                    {
                    }

                    // Only a list with at least one answer becomes DgiRespuestasException, which
                    // BuildErrorMessage later expands answer by answer. An empty or unreadable
                    // list gives a plain ApplicationException.
                    if (respuestasDgi != null && respuestasDgi.Respuestas != null &&
                        respuestasDgi.Respuestas.Length != 0)
                        throw new DgiRespuestasException(msg, respuestasDgi);
                    throw new ApplicationException(msg);
                }

                return xmlDocument;
            }
            catch (XmlException e)
            {
                // Malformed XML is rewrapped so callers see ApplicationException. Exceptions
                // thrown above pass through unchanged, since only XmlException is caught.
                throw new ApplicationException(string.Format(Resources.ErrorXmlMalFormado, e.Message));
            }
        }

        #endregion

        #region AckSobre

        /// <summary>
        /// Pool worker for envelope first answers. It claims a free schema set from the tertiary
        /// pool, validates, and reports back only through the parameters object. The waiting caller
        /// relies on ejecutoTodo, Exception and XmlDocument being filled and on the event being set
        /// in every outcome.
        /// </summary>
        private static void ValidateAckSobreXsdUsingPool(object state)
        {
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                state as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
            if (parameters == null)
                return;

            XmlSchemaSetThreadPool.XmlSchemaSetPoolItem poolItem = null;
            try
            {
                try
                {
                    XmlSchemaSet xmlSchemaSet = null;
                    // The lock covers only the scan-and-claim, so two workers cannot take the same
                    // item. The first free item wins. If none is free, xmlSchemaSet stays null and
                    // poolItem stays null, so nothing is released later.
                    lock (SchemaSetPools.TertiaryLock)
                    {
                        foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem item in SchemaSetPools.TertiarySchemaSetItems)
                        {
                            if (!item.utilizado)
                            {
                                xmlSchemaSet = item.xmlSchemaSet;
                                item.utilizado = true;
                                poolItem = item;
                                break;
                            }
                        }
                    }

                    // Validation failures are stored, not thrown. They belong to the caller's
                    // thread, which rethrows them after the wait.
                    try
                    {
                        parameters.XmlDocument =
                            LoadAndValidateXml(parameters.XmlTextReader, parameters.Xml, xmlSchemaSet);
                    }
                    catch (Exception e)
                    {
                        parameters.Exception = e;
                    }

                    // Set only when the worker reached this point. An unexpected error in the
                    // outer try is just logged and leaves it false, so the caller reports that
                    // case with the timeout message.
                    parameters.ejecutoTodo = true;
                }
                catch (Exception e)
                {
                    parameters.Logger.Error(e);
                }
            }
            finally
            {
                // Releasing the item and signalling the event sit in finally, so a failing worker
                // neither keeps its schema set busy nor leaves the caller waiting for the full
                // timeout.
                if (poolItem != null)
                    poolItem.utilizado = false;
                parameters.ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Handles the first answer to an envelope sent to DGI or to a receptor. It validates,
        /// checks the signature and identifiers, then commits either acceptance (token and query
        /// time, counterpart released) or rejection (reasons, CFE marks). esConsulta requires query
        /// parameters on acceptance. lanzarErrorRechazoFirma turns a FIRMA_EIDOCS rejection into a
        /// DgiRespuestasException.
        /// </summary>
        internal static void ProcessSobreFirstResponse(ILogger logger, SobreEmitido sobreEmitido,
            SobreEmitido sobreEmitidoContraparte, TextReader respXmlTextReader, string respXml,
            IDalServices dalServices, bool esConsulta, bool lanzarErrorRechazoFirma)
        {
            // Set in memory before any check, so the answer time is on the envelope even when
            // processing later fails.
            sobreEmitido.FechaHoraRespuestaSobre = DateTime.Now;

            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                new XmlSchemaSetThreadPool.XmlSchemaSetParameters
                {
                    XmlTextReader = respXmlTextReader,
                    Xml = respXml,
                    Logger = logger
                };
            // The current thread blocks until the worker signals or the pool timeout passes.
            // WaitOne's own result is not used; the worker's flag decides instead.
            SchemaSetPools.ThreadPool.QueueWork(parameters, new WorkDelegate(ValidateAckSobreXsdUsingPool));
            parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);
            // False means either the worker never finished in time or it failed outside
            // validation. Both are reported as pool exhaustion.
            if (!parameters.ejecutoTodo)
            {
                throw new ApplicationException(
                    Resources.TimeoutValidarAgotarPoolXsdManejarCantidadDeRequestsSimultaneos);
            }

            // Rethrows the worker's validation failure, an ApplicationException or
            // DgiRespuestasException, on this thread.
            if (parameters.Exception != null)
                throw parameters.Exception;
            // When only a reader was supplied, the text comes from the validated document.
            // PreserveWhitespace keeps it close to what was received.
            if (respXml == null)
                respXml = parameters.XmlDocument.OuterXml;

            XmlSerializer xsACKSobredef = new XmlSerializer(typeof(ACKSobredefType));
            ACKSobredefType ackSobredef = (ACKSobredefType) xsACKSobredef.Deserialize(new StringReader(respXml));

            long idSobreEmitido;

            try
            {
                // The timestamp of the answer's cover is passed so the signer's certificate is
                // judged as of that time.
                validarRespuestaFirma(parameters.XmlDocument, sobreEmitido
                    , ackSobredef.Caratula.Tmst
                    , logger);
            }
            catch (ApplicationException e)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.ErrorAlValidarFirmaAckSobre,
                    (sobreEmitido.EsEnvioADgi ? Resources.ErrorAlValidarFirmaAckSobreDgi : Resources.ErrorAlValidarFirmaAckSobreReceptor),
                    e.Message));
            }

            // The answer must refer to this emitter and this receptor exactly as stored; any
            // mismatch marks the envelope Error.
            if (sobreEmitido.RucEmisor != ackSobredef.Caratula.RUCEmisor)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRucEmisorAckSobreRucLocalErrado, sobreEmitido.RucEmisor,
                    ackSobredef.Caratula.RUCEmisor));
            }

            if (sobreEmitido.RutReceptor != ackSobredef.Caratula.RUCReceptor)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRutReceptorAckSobreRutLocalErrado, sobreEmitido.RutReceptor,
                    ackSobredef.Caratula.RUCReceptor));
            }

            // IDEmisor carries the envelope id as text; a non-numeric value is an error before any
            // id comparison.
            if (!long.TryParse(ackSobredef.Caratula.IDEmisor, out idSobreEmitido))
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.IdEmisorEnAckSobreBadFormat,
                    ackSobredef.Caratula.IDEmisor));
            }

            // An IDEmisor of 0 passes here, so a rejection with id 0 is still processed.
            // Acceptance refuses 0 further down.
            if (sobreEmitido.Id != idSobreEmitido && idSobreEmitido != 0)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.
                         ErrorEnIdSobreEmitidoAckSobreLocalErradoOPendientesInstalUpdateMasiva,
                    sobreEmitido.Id, idSobreEmitido));
            }

            // Stored before the receptor id is parsed. If that parse fails, the envelope in memory
            // holds both the answer XML and the Error state.
            sobreEmitido.XmlOErrorRespuestaSobre = respXml;

            long uint64Aux;
            if (!long.TryParse(ackSobredef.Caratula.IDReceptor, out uint64Aux))
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.IdReceptorEnAckSobreBadFormat,
                    ackSobredef.Caratula.IDReceptor));
            }

            sobreEmitido.IdReceptor = uint64Aux;

            // Accepted answers need a real envelope id. For example, IDEmisor 0 with ACEPTADO
            // fails even though it passed the check above.
            if (ackSobredef.Detalle.Estado == EstadoACKSobreType.ACEPTADO)
            {
                if (idSobreEmitido == 0)
                {
                    sobreEmitido.Estado = EstadoSobreEmitido.Error;
                    throw new ApplicationException(string.Format(Resources.
                            ErrorEnIdSobreEmitidoAckSobreLocalErradoOPendientesInstalUpdateMasiva, sobreEmitido.Id,
                        idSobreEmitido));
                }

                // The query time keeps DGI's offset between the cover timestamp and the suggested
                // query time, applied to the local clock. Example: Tmst 10:00 and Fechahora 10:05
                // give now plus 5 minutes. A Fechahora earlier than Tmst gives now.
                if (ackSobredef.Detalle.ParamConsulta != null)
                {
                    sobreEmitido.Token = ackSobredef.Detalle.ParamConsulta.Token;
                    TimeSpan diferenciaARestar = ackSobredef.Detalle.ParamConsulta.Fechahora - ackSobredef.Caratula.Tmst;
                    if (diferenciaARestar.CompareTo(TimeSpan.Zero) < 0)
                        diferenciaARestar = TimeSpan.Zero;
                    sobreEmitido.FechaHoraRespuestaCons = DateTime.Now.Add(diferenciaARestar);
                }
                else if (esConsulta)
                {
                    // When the answer was read through the query path, an acceptance without query
                    // parameters is treated as an error.
                    sobreEmitido.Estado = EstadoSobreEmitido.Error;
                    throw new ApplicationException(Resources.Variante2DeDgiMajoraInformarChequearElCertificadoDgi);
                }

                // All acceptance writes share one transaction, and
                // ConsultarAckSobre_CommonProcessingCommonUpdateDB leaves the commit to this
                // block.
                using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
                {
                    ConsultarAckSobre_CommonProcessingCommonUpdateDB(trxDesc, dalServices, sobreEmitido,
                        sobreEmitidoContraparte);
                    trxDesc.Transaction.Commit();
                }
            }
            else
            {
                // A receptor envelope already accepted by a second answer ignores a later
                // rejecting first answer and keeps its state, with no writes and no mail.
                if (!sobreEmitido.EsEnvioADgi &&
                    sobreEmitido.Estado == EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida)
                    return;
                if (ackSobredef.Detalle.MotivosRechazo != null && ackSobredef.Detalle.MotivosRechazo.Length > 0)
                {
                    // Checked before any reason is stored or any state changes. The first
                    // FIRMA_EIDOCS reason aborts with a DgiRespuestasException that carries only
                    // that reason, so the envelope keeps its current state.
                    if (lanzarErrorRechazoFirma)
                    {
                        foreach (RechazoSobreType motivoRechazoSobre in ackSobredef.Detalle.MotivosRechazo)
                        {
                            if (motivoRechazoSobre.Motivo == RechazoSobreTypeMotivo.FIRMA_EIDOCS)
                            {
                                string msg = Resources.LaDgiInformoQueNoEmitioElRecibidoRespectivo;
                                RespuestasDgi respDgi = new RespuestasDgi()
                                {
                                    Respuestas = new[]
                                    {
                                        new RespuestaDgi
                                        {
                                            Codigo = motivoRechazoSobre.Motivo.ToString(),
                                            Descripcion = XmlUtils.GetRechazoSobreTypeGlosaDescription(
                                                motivoRechazoSobre.Glosa),
                                            Detalle = motivoRechazoSobre.Detalle
                                        }
                                    }
                                };
                                throw new DgiRespuestasException(msg, respDgi);
                            }
                        }
                    }

                    // Reasons are numbered from 1 in the order received; the ordinal is part of
                    // each reason's key together with the envelope id.
                    sobreEmitido.MotivosRechazo = new List<MotivoRechazoSobreEmitido>(ackSobredef.Detalle.MotivosRechazo.Length);
                    int i = 1;
                    foreach (RechazoSobreType rechazoSobre in ackSobredef.Detalle.MotivosRechazo)
                    {
                        sobreEmitido.MotivosRechazo.Add(new MotivoRechazoSobreEmitido(sobreEmitido.Id,i++)
                        {
                            Motivo = rechazoSobre.Motivo.ToString(),
                            Glosa = XmlUtils.GetRechazoSobreTypeGlosaDescription(rechazoSobre.Glosa),
                            Detalle = rechazoSobre.Detalle
                        });
                    }
                }

                using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
                {
                    // A rejected DGI envelope also rejects its receptor counterpart. The
                    // counterpart is loaded in this transaction when the caller did not pass it.
                    if (sobreEmitido.EsEnvioADgi)
                    {
                        if (sobreEmitidoContraparte == null &&
                            sobreEmitido.IdSobreEmitidoContraparte.HasValue)
                        {
                            sobreEmitidoContraparte =
                                dalServices.GetSobreEmitido(
                                    trxDesc, sobreEmitido.IdSobreEmitidoContraparte.Value,
                                    false, false
                                );
                        }

                        if (sobreEmitidoContraparte != null)
                        {
                            sobreEmitidoContraparte.Estado = EstadoSobreEmitido.Rechazado;
                            dalServices.UpdateSobreEmitidoEstado(trxDesc, sobreEmitidoContraparte);
                        }

                        // Only a one-CFE envelope whose first reason detail contains the
                        // missing-DGI-signing-certificate constant has its CFEs marked as rejected
                        // by DGI. Other DGI rejections leave the CFE rows as they are.
                        if (sobreEmitido.MotivosRechazo != null &&
                            sobreEmitido.MotivosRechazo[0].Detalle != null &&
                            sobreEmitido.MotivosRechazo[0].Detalle.Contains(
                                Constants.ERR_CON_EIDOCS_SIN_CERT_FIRMA_DGI) &&
                            sobreEmitido.CantidadComprobantes == 1)
                        {
                            dalServices.SobreDgiRechazadoMarcarCfeComoRechazadosDgi(trxDesc, sobreEmitido.Id);
                        }
                    }
                    else
                        dalServices.SobreDgiRechazadoMarcarCfeComoRechazadosReceptor(trxDesc, sobreEmitido.Id);

                    // Set after the branch, so both sides end Rejected. The first-answer update
                    // also saves the XML, the receptor id and the reasons built above.
                    sobreEmitido.Estado = EstadoSobreEmitido.Rechazado;
                    dalServices.UpdateSobreEmitidoPrimeraRespuesta(trxDesc, sobreEmitido);
                    long bitacoraId = dalServices.InsertBitacoraSobreEmitido(trxDesc,
                        new BitacoraSobreEmitido
                        {
                            IdSobreEmitido = sobreEmitido.Id,
                            FechaEntrada = DateTime.Now,
                            Usuario = Constants.UsuarioSistema,
                            Comentario = Resources.AltaXmlRespuestaSobre
                        });

                    trxDesc.Transaction.Commit();
                }


                // Sent only after the commit, so a failed transaction never produces a rejection
                // mail.
                if (sobreEmitido.EsEnvioADgi)
                {
                    GeneradorNotificacionMail.SobreRechazadoPorDgi(logger, sobreEmitido);
                }
                else
                {
                    GeneradorNotificacionMail.SobreRechazadoPorReceptor(logger, sobreEmitido);
                }
            }
        }

	    /// <summary>
	    /// Writes what an accepted first answer changes, inside the caller's transaction and
	    /// without committing. ProcessSobreFirstResponse uses it, and so can any other caller that
	    /// already holds a transaction.
	    /// </summary>
	    internal static void ConsultarAckSobre_CommonProcessingCommonUpdateDB(ITransactionDescriptor trxDesc, IDalServices dalServices, 
		    SobreEmitido sobreEmitido, SobreEmitido sobreEmitidoContraparte)
	    {
		    if (sobreEmitido.EsEnvioADgi)
		    {
			    // Acceptance by DGI releases the receptor counterpart for sending by moving it to
			    // EnEsperaDeEnvio.
			    if (sobreEmitidoContraparte == null && sobreEmitido.IdSobreEmitidoContraparte.HasValue)
				    sobreEmitidoContraparte = dalServices.GetSobreEmitido(
					    trxDesc, sobreEmitido.IdSobreEmitidoContraparte.Value, false, false);
			    if (sobreEmitidoContraparte != null)
			    {
				    sobreEmitidoContraparte.Estado = EstadoSobreEmitido.EnEsperaDeEnvio;
				    dalServices.UpdateSobreEmitidoEstado(trxDesc, sobreEmitidoContraparte);
			    }
		    }

		    // A receptor envelope moves to accepted only from EsperandoRespuesta. In any other
		    // state, for example already Rechazado, it keeps its state while the answer data is
		    // still saved.
		    if (sobreEmitido.EsEnvioADgi || sobreEmitido.Estado == EstadoSobreEmitido.EsperandoRespuesta)
			    sobreEmitido.Estado = EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida;
		    // Receptor envelopes sent as PDF get a retry date 20 days from now; other modes keep
		    // their retry date.
		    if (!sobreEmitido.EsEnvioADgi && sobreEmitido.ModoDeEnvio == ModosDeEnvio.Pdf)
			    sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddDays(20.0);

		    // The log row is written right after the first-answer update, inside the same
		    // uncommitted transaction.
		    dalServices.UpdateSobreEmitidoPrimeraRespuesta(trxDesc, sobreEmitido);
		    long bitacoraId = dalServices.InsertBitacoraSobreEmitido(trxDesc,
			    new BitacoraSobreEmitido
			    {
				    IdSobreEmitido = sobreEmitido.Id,
				    FechaEntrada = DateTime.Now,
				    Usuario = Constants.UsuarioSistema,
				    Comentario = Resources.AltaXmlRespuestaSobre
			    });
	    }

	    #endregion

        #region AckCfe

        /// <summary>
        /// Same worker pattern as the envelope first-answer worker, but it draws its schema set
        /// from the quinary pool under its own lock.
        /// </summary>
        private static void ValidateAckCfeXsdUsingPool(object state)
        {
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                state as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
            if (parameters == null)
                return;

            XmlSchemaSetThreadPool.XmlSchemaSetPoolItem poolItem = null;
            try
            {
                try
                {
                    XmlSchemaSet xmlSchemaSet = null;
                    lock (SchemaSetPools.QuinaryLock)
                    {
                        foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem item in SchemaSetPools.QuinarySchemaSetItems)
                        {
                            if (!item.utilizado)
                            {
                                xmlSchemaSet = item.xmlSchemaSet;
                                item.utilizado = true;
                                poolItem = item;
                                break;
                            }
                        }
                    }

                    try
                    {
                        parameters.XmlDocument =
                            LoadAndValidateXml(parameters.XmlTextReader, parameters.Xml, xmlSchemaSet);
                    }
                    catch (Exception e)
                    {
                        parameters.Exception = e;
                    }

                    parameters.ejecutoTodo = true;
                }
                catch (Exception e)
                {
                    parameters.Logger.Error(e);
                }
            }
            finally
            {
                if (poolItem != null)
                    poolItem.utilizado = false;
                parameters.ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Handles DGI's per-CFE answer for an envelope sent to DGI. It marks each listed CFE
        /// accepted, observed or rejected with its reasons, settles the linked receptor envelopes
        /// and rebuilds any that must drop rejected CFEs, and commits everything in one
        /// transaction. Rejection and observation mails follow the commit.
        /// </summary>
        internal static void ProcessCfeAcknowledgement(ILogger logger, SobreEmitido sobreEmitido,
            TextReader respXmlTextReader, string respXml, IDalServices dalServices)
        {
            // Receptor envelopes are handled by ProcessSobreSecondResponse instead. Calling this
            // one with them is treated as a programming error.
            if (!sobreEmitido.EsEnvioADgi)
                throw new BugException();
            sobreEmitido.FechaHoraRespuestaCons = DateTime.Now;

            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                new XmlSchemaSetThreadPool.XmlSchemaSetParameters
                {
                    Xml = respXml,
                    XmlTextReader = respXmlTextReader,
                    Logger = logger
                };
            SchemaSetPools.ThreadPool.QueueWork(parameters, new WorkDelegate(ValidateAckCfeXsdUsingPool));
            parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);
            // Read before the flag check; after a timeout it may still be null, but the throw
            // below comes first.
            XmlDocument xmlDocument = parameters.XmlDocument;
            if (!parameters.ejecutoTodo)
            {
                throw new ApplicationException(
                    Resources.TimeoutValidarAgotarPoolXsdManejarCantidadDeRequestsSimultaneos);
            }

            if (parameters.Exception != null)
                throw parameters.Exception;

            if (respXml == null)
                respXml = xmlDocument.OuterXml;

            XmlSerializer xsISobredef = new XmlSerializer(typeof(ACKCFEdefType));
            ACKCFEdefType ackCFE = (ACKCFEdefType) xsISobredef.Deserialize(new StringReader(respXml));

            try
            {
                validarRespuestaFirma(xmlDocument, sobreEmitido, ackCFE.Caratula.Tmst, logger);
            }
            catch (ApplicationException e)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.ErrorAlValidarFirmaAckCfeDgi,
                    e.Message));
            }

            if (sobreEmitido.RucEmisor != ackCFE.Caratula.RUCEmisor)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRucEmisorAckCfeRucLocalErrado, sobreEmitido.RucEmisor,
                    ackCFE.Caratula.RUCEmisor));
            }

            if (sobreEmitido.RutReceptor != ackCFE.Caratula.RUCReceptor)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRutReceptorAckCfeRutLocalErrado, sobreEmitido.RutReceptor,
                    ackCFE.Caratula.RUCReceptor));
            }

            long idSobreEmitido;
            if (!long.TryParse(ackCFE.Caratula.IDEmisor, out idSobreEmitido))
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.IdEmisorEnAckCfeBadFormat, ackCFE.Caratula.IDEmisor));
            }

            // Unlike the first answer, no 0 id is accepted: the answer must name exactly this
            // envelope.
            if (sobreEmitido.Id != idSobreEmitido)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.
                        ErrorEnIdSobreEmitidoAckCfeLocalErradoOPendientesInstalUpdateMasiva,
                    sobreEmitido.Id, idSobreEmitido));
            }
            int respondenC2;
            if (!int.TryParse(ackCFE.Caratula.CantResponden, out respondenC2))
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnCantRespondenAckCfeErrorEnElFormato, ackCFE.Caratula.CantResponden));
            }

            // The answer must cover every CFE in the envelope. For example, a 5-CFE envelope with
            // CantResponden 4 is an error before anything is written.
            if (respondenC2 != sobreEmitido.CantidadComprobantes)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnCantRespondenAckCfeDiferente, respondenC2, sobreEmitido.CantidadComprobantes));
            }

            List<CfeEmitido> cfesAceptadosDgi = null;
            List<CfeEmitido> cfesAceptadosDgiObservados = null;
            List<CfeEmitido> cfesRechazadosDgi = null;
            // The answer XML and every CFE, reason and envelope change below share this
            // transaction. An exception anywhere in the loop ends the block before Commit is
            // reached.
            using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
            {
                sobreEmitido.XmlOErrorSegundaRespuesta = respXml;
                List<long> idsSobresReceptor;
                // An answer with no detail rows still moves the envelope to accepted below.
                if (ackCFE.ACKCFE_Det != null && ackCFE.ACKCFE_Det.Length >= 1)
                {
                    foreach (ACKCFEdefTypeACKCFE_Det det in ackCFE.ACKCFE_Det)
                    {
                        int nroCfe;
                        if (!int.TryParse(det.NroCFE, out nroCfe))
                        {
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            throw new ApplicationException(string.Format(
                                Resources.
                                    ErrorEnNroCfEnAckCfeErrorEnElFormato, det.NroCFE));
                        }

                        // Looks up the CFE only among this envelope's CFEs by type, series and
                        // number. A row for a CFE outside the envelope fails the whole answer.
                        CfeEmitidoIdAndOrdinalSobre cfeEmitidoIdAndOrdinalSobre =
                            dalServices.SelectCfeEmitidoIdAndOrdinalSobre(trxDesc, sobreEmitido.Id,
                                XmlUtils.ConvertXmlCfeTypes(det.TipoCFE), det.Serie, nroCfe);
                        if (cfeEmitidoIdAndOrdinalSobre != null)
                        {
                            CfeEmitido cfeEmitido = dalServices.GetCfeEmitido(trxDesc, cfeEmitidoIdAndOrdinalSobre.IdCfeEmitido,
                                false, true, false, false);
                            // Rejected CFEs are also marked Anulado, and every listed CFE leaves
                            // the DGI queue. Observed CFEs are neither rejected nor annulled.
                            cfeEmitido.RechazadoPorDgi = (det.Estado == EstadoACKCFEType.RECHAZADO);
                            cfeEmitido.Anulado = cfeEmitido.RechazadoPorDgi.Value;
                            cfeEmitido.ObservadoPorDgi = (det.Estado == EstadoACKCFEType.OBSERVADO);
                            cfeEmitido.EncoladoDgi = false;
                            // Each CFE goes into exactly one of three lists: rejected, accepted
                            // with observations, or plainly accepted. The lists stay null until
                            // their first member.
                            if (cfeEmitido.RechazadoPorDgi.Value)
                            {
                                if (cfesRechazadosDgi == null)
                                    cfesRechazadosDgi = new List<CfeEmitido>();
                                cfesRechazadosDgi.Add(cfeEmitido);
                            }
                            else
                            {
                                if (cfeEmitido.ObservadoPorDgi.Value)
                                {
                                    if (cfesAceptadosDgiObservados == null)
                                        cfesAceptadosDgiObservados = new List<CfeEmitido>();
                                    cfesAceptadosDgiObservados.Add(cfeEmitido);
                                }
                                else
                                {
                                    if (cfesAceptadosDgi == null)
                                        cfesAceptadosDgi = new List<CfeEmitido>();
                                    cfesAceptadosDgi.Add(cfeEmitido);
                                }
                            }

                            dalServices.UpdateEstadoCfeEmitido(trxDesc, cfeEmitido);

                            // The log text says Rechazado only for rejections; observed CFEs are
                            // logged as accepted.
                            long bitacoraCfeId = dalServices.InsertBitacoraCfeEmitido(trxDesc,
                                new BitacoraCfeEmitido
                                {
                                    IdCfeEmitido = cfeEmitido.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Constants.UsuarioSistema,
                                    Comentario = string.Format(Resources.AltaAckCfeEstado,
                                        (cfeEmitido.RechazadoPorDgi.Value
                                            ? Resources.Rechazado
                                            : Resources.Aceptado))
                                }, false);

                            // Reasons are built only for rejected or observed CFEs that carry
                            // items; plain acceptances keep MotivosRechazo as loaded.
                            if ((cfeEmitido.RechazadoPorDgi.Value || cfeEmitido.ObservadoPorDgi.Value) &&
                                det.Items != null &&
                                det.Items.Length >= 1)
                            {
                                cfeEmitido.MotivosRechazo =
                                    new List<MotivoRechazoObsCfeEmitido>(det.Items.Length);
                                int i = 1;
                                foreach (object it in det.Items)
                                {
                                    string motivo, glosa, detalle;
                                    // Items are either DGI rejection reasons or observations. Any
                                    // other item type marks the envelope Error and aborts the
                                    // whole answer.
                                    RechazoCFE_DGIType rechazoCfeV1 = it as RechazoCFE_DGIType;
                                    if (rechazoCfeV1 != null)
                                    {
                                        motivo = rechazoCfeV1.Motivo.ToString();
                                        glosa = XmlUtils.GetRechazoCfeDgiTypeGlosaDescription(rechazoCfeV1.Glosa);
                                        detalle = rechazoCfeV1.Detalle;
                                    }
                                    else
                                    {
                                        ObsCFCType observacion = it as ObsCFCType;
                                        if (observacion != null)
                                        {
                                            motivo = observacion.Motivo.ToString();
                                            glosa = XmlUtils.GetObsCfcTypeGlosaDescription(observacion.Glosa);
                                            detalle = observacion.Detalle;
                                        }
                                        else
                                        {
                                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                                            throw new ApplicationException(string.Format(
                                                Resources.ErrorDeTipoInesperadoParaMotivoDeRechoEnCfe, it.GetType()));
                                        }
                                    }

                                    cfeEmitido.MotivosRechazo.Add(new MotivoRechazoObsCfeEmitido(sobreEmitido.Id,cfeEmitido.Id,i++)
                                    {
                                        Motivo = motivo,
                                        Glosa = glosa,
                                        Detalle = detalle
                                    });
                                }
                            }

                            if (cfeEmitido.MotivosRechazo != null)
                            {
                                foreach (MotivoRechazoObsCfeEmitido motivoRechazo in cfeEmitido.MotivosRechazo)
                                {
                                    dalServices.InsertMotRechazoObsCfeEmitido(trxDesc, motivoRechazo, false);
                                }

                                // A single reason equal to the missing-DGI-signing-certificate
                                // constant, compared after upper-casing the reason, undoes the
                                // annulment. Such a CFE stays rejected but not annulled and skips
                                // the annulment steps further down.
                                if (sobreEmitido.EsEnvioADgi && cfeEmitido.MotivosRechazo.Count == 1 &&
                                    cfeEmitido.MotivosRechazo[0].Motivo.ToUpper() == Constants.ERR_CON_EIDOCS_SIN_CERT_FIRMA_DGI)
                                {
                                    cfeEmitido.Anulado = false;
                                    dalServices.UpdateEstadoCfeEmitido(trxDesc, cfeEmitido);
                                }
                            }
                        }
                        else
                        {
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            throw new ApplicationException(string.Format(
                                Resources
                                    .ErrorTipoYSerieYNroAprobCfeRcfEnAckCfeNoPertenceAlSobreEmitidoIdSobreSun,
                                XmlUtils.ConvertXmlCfeTypes(det.TipoCFE), det.Serie, nroCfe,
                                sobreEmitido.Id));
                        }
                    }
                }

                // The envelope counts as answered whatever the CFE outcomes; CantResponden already
                // confirmed that every CFE was covered.
                sobreEmitido.Estado = EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida;
                dalServices.UpdateSobreEmitidoSegundaRespuesta(trxDesc, sobreEmitido);

                long bitacoraSobreId = dalServices.InsertBitacoraSobreEmitido(trxDesc,
                    new BitacoraSobreEmitido
                    {
                        IdSobreEmitido = sobreEmitido.Id,
                        FechaEntrada = DateTime.Now,
                        Usuario = Constants.UsuarioSistema,
                        Comentario = "ACKCFE"
                    });

                // Distinct receptor envelopes touched by rejected CFEs; each is considered once
                // below, even when several of its CFEs were rejected.
                idsSobresReceptor = new List<long>();

                #region sobresYCfesRechazados

                if (cfesRechazadosDgi != null && cfesRechazadosDgi.Count > 0)
                {
                    foreach (CfeEmitido cfeEmitidoR in cfesRechazadosDgi)
                    {
                        SobreEmitido sobreEmitidoReceptor = OnCfeEmitidoModifAnulado(dalServices, trxDesc, cfeEmitidoR);
                        if (sobreEmitidoReceptor != null && !idsSobresReceptor.Contains(sobreEmitidoReceptor.Id))
                            idsSobresReceptor.Add(sobreEmitidoReceptor.Id);

                        // The null-conditional comparison is false when MotivosRechazo is null, so
                        // a rejected CFE without reasons goes through the full annulment.
                        bool sinCertificadoFirmaDgi = sobreEmitido.EsEnvioADgi &&
                                                      cfeEmitidoR.MotivosRechazo?.Count == 1 &&
                                                      cfeEmitidoR.MotivosRechazo[0].Motivo.ToUpper() ==
                                                      Constants.ERR_CON_EIDOCS_SIN_CERT_FIRMA_DGI;
                        if (!sinCertificadoFirmaDgi)
                        {
                            // Annulment undoes the CFE's effect on account balances and on
                            // indicators. With ERP functions on and a cash register set, the
                            // stored CFE XML is parsed to reverse its stock at the register's
                            // branch.
                            decimal descuentoElectronico =
                                ServicesFactoryProvider.GetInstance().GetEntityServices().
                                    AnularCfeEstadoCuenta(trxDesc, cfeEmitidoR, false, false, null);
                            dalServices.AnularCfeIndicador(trxDesc, cfeEmitidoR.IdEmpresa, EntidadIndicador.CfeEmitido,
                                cfeEmitidoR.Id, cfeEmitidoR.TipoCfe, false);
                            if (ServiciosUcfe.TieneFuncionesErp() && cfeEmitidoR.IdCaja.HasValue)
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.CFE));
                                Caja caja;
                                BelreVex.Cfe.Common.Xml.Types.CFE cfe;
                                using (TextReader reader = new StringReader(cfeEmitidoR.Xml))
                                {
                                    cfe = (BelreVex.Cfe.Common.Xml.Types.CFE) serializer.Deserialize(reader);
                                }

                                caja = Caja.Get(cfeEmitidoR.IdCaja.Value);

                                ServicesFactoryProvider.GetInstance().GetEntityServices().ControlarStock(trxDesc, cfe, (int) cfeEmitidoR.TipoCfe,
                                    cfeEmitidoR.IdEmpresa,
                                    caja.IdSucursal, cfeEmitidoR.Serie, cfeEmitidoR.Numero, false, true, false);
                            }
                        }
                    }
                }

                // Only plainly accepted CFEs fire the DGI-accepted actions; observed ones do not.
                if (cfesAceptadosDgi != null && cfesAceptadosDgi.Count > 0)
                {
                    foreach (CfeEmitido cfeEmitidoR in cfesAceptadosDgi)
                    {
                        OnSobreEmitidoModifEstadoReceptor(dalServices, trxDesc, cfeEmitidoR);
                    }
                }

                // Receptor envelopes are rebuilt here, in the same transaction, without the CFEs
                // DGI rejected.
                foreach (long idSobreReceptor in idsSobresReceptor)
                {
                    SobreEmitido sobreEmitidoReceptor = dalServices.GetSobreEmitido(trxDesc, idSobreReceptor, false, false);
                    // Only envelopes still waiting to be sent are rebuilt. Example: a 3-CFE
                    // receptor envelope with 1 rejected CFE stays EnEsperaDeEnvio in
                    // OnCfeEmitidoModifAnulado, so it is rebuilt with the other 2. With all 3
                    // rejected it became Descartado and is skipped.
                    if (sobreEmitidoReceptor.Estado == EstadoSobreEmitido.EnEsperaDeEnvio)
                    {
                        int cantidadCfes;
                        List<CfeEmitido> cfesSobre = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(trxDesc,
                            idSobreReceptor, MaxCfesPorSobre, out cantidadCfes);
                        // The DAL returns at most MaxCfesPorSobre CFEs plus the true total. A
                        // larger total means the list is incomplete, so the whole answer aborts
                        // rather than build a partial envelope.
                        if (cantidadCfes > MaxCfesPorSobre)
                        {
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            throw new BugException(Resources.DemasiadosCfeEnSobreReceptor);
                        }

                        // If nothing remains the envelope should already be Descartado, so finding
                        // no valid CFE here aborts as a bug.
                        List<long> idsCfeVigentes = cfesSobre.Where(c => !c.Anulado).Select(c => c.Id).ToList();
                        if (idsCfeVigentes.Count == 0)
                        {
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            throw new BugException(Resources.SobreReceptorSinCfeVigentes);
                        }

                        // Every CFE is reloaded with its XML and adenda for the new envelope. The
                        // signing certificate is taken once, from the first valid CFE, and used
                        // for the whole envelope.
                        byte[] certificado = null;
                        List<CfeAdenda> cfesAdenda = new List<CfeAdenda>();
                        List<CfeEmitido> cfesVigentes = new List<CfeEmitido>();
                        foreach (long idCfeVigente in idsCfeVigentes)
                        {
                            CfeEmitido cfeVigente = dalServices.GetCfeEmitido(trxDesc, idCfeVigente, true, true, false, false);
                            cfesVigentes.Add(cfeVigente);
                            XmlDocument cfeDocument = new XmlDocument { PreserveWhitespace = true };
                            cfeDocument.LoadXml(cfeVigente.Xml);
                            cfesAdenda.Add(new CfeAdenda { CfeDocument = cfeDocument, Adenda = cfeVigente.Adenda });
                            if (certificado == null)
                            {
                                CertificadoFirma certificadoFirma = dalServices.GetCertificadoFirma(trxDesc,
                                    cfeVigente.EmisorCertificadoFirma, cfeVigente.SerialCertificadoFirma);
                                if (certificadoFirma == null)
                                {
                                    sobreEmitido.Estado = EstadoSobreEmitido.Error;
                                    throw new BugException(string.Format(Resources.NoSeEncontroCertificadoFirmaCfe,
                                        cfeVigente.Id));
                                }

                                certificado = Convert.FromBase64String(certificadoFirma.Certificado);
                            }
                        }

                        // The receptor envelope must point to its DGI envelope, which is re-linked
                        // to the new receptor envelope below.
                        if (!sobreEmitidoReceptor.IdSobreEmitidoContraparte.HasValue)
                            throw new BugException();
                        SobreEmitido sobreEmitidoDgi = dalServices.GetSobreEmitido(trxDesc,
                            sobreEmitidoReceptor.IdSobreEmitidoContraparte.Value, false, false);
                        // The new envelope copies mode, company, RUT and RUC from the old one,
                        // counts only the valid CFEs, and starts waiting to be sent.
                        SobreEmitido nuevoSobreReceptor = new SobreEmitido
                        {
                            ModoDeEnvio = sobreEmitidoReceptor.ModoDeEnvio,
                            EsEnvioADgi = false,
                            IdEmpresa = sobreEmitidoReceptor.IdEmpresa,
                            RutReceptor = sobreEmitidoReceptor.RutReceptor,
                            RucEmisor = sobreEmitidoReceptor.RucEmisor,
                            CantidadComprobantes = idsCfeVigentes.Count,
                            FechaHoraSobre = DateTime.Now,
                            Estado = EstadoSobreEmitido.EnEsperaDeEnvio,
                            IdSobreEmitidoContraparte = sobreEmitidoDgi.Id
                        };
                        // The insert must assign the new Id, because the log row, the envelope XML
                        // and the CFE links below all use it.
                        dalServices.InsertSobreEmitido(trxDesc, nuevoSobreReceptor, idsCfeVigentes.ToArray());
                        long bitacoraNuevoSobreId = dalServices.InsertBitacoraSobreEmitido(trxDesc,
                            new BitacoraSobreEmitido
                            {
                                IdSobreEmitido = nuevoSobreReceptor.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = Constants.UsuarioSistema,
                                Comentario = Resources.AltaSobreEmitido
                            });
                        // The envelope XML is built after the insert, since it embeds the new
                        // envelope's id, and is then saved separately.
                        nuevoSobreReceptor.Xml =
                            XmlServices.EnvelopeCfeReceptor(nuevoSobreReceptor, cfesAdenda.ToArray(), certificado);
                        dalServices.UpdateSobreEmitidoXml(trxDesc, nuevoSobreReceptor);
                        // Each valid CFE is moved to the new envelope, and the old envelope is
                        // marked Reensobrado so it is never sent.
                        foreach (CfeEmitido cfeVigente in cfesVigentes)
                        {
                            cfeVigente.IdSobreEmitidoReceptor = nuevoSobreReceptor.Id;
                            dalServices.UpdateEstadoCfeEmitido(trxDesc, cfeVigente);
                        }

                        sobreEmitidoDgi.IdSobreEmitidoContraparte = nuevoSobreReceptor.Id;
                        dalServices.UpdateSobreEmitidoIdSobreContraparte(trxDesc, sobreEmitidoDgi);
                        sobreEmitidoReceptor.Estado = EstadoSobreEmitido.Reensobrado;
                        dalServices.UpdateSobreEmitidoEstado(trxDesc, sobreEmitidoReceptor);
                    }
                }

                #endregion

                #region cfesObservados

                // Observed CFEs go through the same account, indicator and stock steps as rejected
                // ones, but they trigger no receptor-envelope handling.
                if (cfesAceptadosDgiObservados != null && cfesAceptadosDgiObservados.Count > 0)
                {
                    foreach (CfeEmitido cfeEmitidoR in cfesAceptadosDgiObservados)
                    {
                        decimal descuentoElectronico =
                            ServicesFactoryProvider.GetInstance().GetEntityServices().
                                AnularCfeEstadoCuenta(trxDesc, cfeEmitidoR, false, false, null);
                        dalServices.AnularCfeIndicador(trxDesc, cfeEmitidoR.IdEmpresa, EntidadIndicador.CfeEmitido,
                            cfeEmitidoR.Id, cfeEmitidoR.TipoCfe, false);
                        if (ServiciosUcfe.TieneFuncionesErp() && cfeEmitidoR.IdCaja.HasValue)
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.CFE));
                            Caja caja;
                            BelreVex.Cfe.Common.Xml.Types.CFE cfe;
                            using (TextReader reader = new StringReader(cfeEmitidoR.Xml))
                            {
                                cfe = (BelreVex.Cfe.Common.Xml.Types.CFE) serializer.Deserialize(reader);
                            }

                            caja = Caja.Get(cfeEmitidoR.IdCaja.Value);

                            ServicesFactoryProvider.GetInstance().GetEntityServices().ControlarStock(trxDesc, cfe, (int) cfeEmitidoR.TipoCfe,
                                cfeEmitidoR.IdEmpresa,
                                caja.IdSucursal, cfeEmitidoR.Serie, cfeEmitidoR.Numero, false, true, false);
                        }
                    }
                }

                #endregion

                // One commit covers CFE states, reasons, envelope state, log rows, actions and
                // rebuilt envelopes.
                trxDesc.Transaction.Commit();
            }


            // The last argument tells the mail generator whether the CFE was observed (true) or
            // rejected (false).
            if (cfesRechazadosDgi != null && cfesRechazadosDgi.Count > 0)
            {
                foreach (CfeEmitido cfeEmitidoR in cfesRechazadosDgi)
                {
                    GeneradorNotificacionMail.CfeRechazadoPorDgi(logger, cfeEmitidoR.IdEmpresa,
                        cfeEmitidoR.TipoCfe, cfeEmitidoR.Serie, cfeEmitidoR.Numero, false);
                }
            }

            if (cfesAceptadosDgiObservados != null && cfesAceptadosDgiObservados.Count > 0)
            {
                foreach (CfeEmitido cfeEmitidoR in cfesAceptadosDgiObservados)
                {
                    GeneradorNotificacionMail.CfeRechazadoPorDgi(logger, cfeEmitidoR.IdEmpresa,
                        cfeEmitidoR.TipoCfe, cfeEmitidoR.Serie, cfeEmitidoR.Numero, true);
                }
            }
        }

        #endregion

        #region AckCfeV2

        /// <summary>
        /// Variant of the pool worker for the receptor's per-CFE answer, using the quaternary pool.
        /// It loads into the document the caller supplies and returns the parse error and the
        /// validation results separately, instead of calling LoadAndValidateXml.
        /// </summary>
        private static void ValidateAckCfePartesXsdUsingPool(object state)
        {
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                state as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
            if (parameters == null)
                return;

            XmlSchemaSetThreadPool.XmlSchemaSetPoolItem poolItem = null;
            try
            {
                try
                {
                    XmlSchemaSet xmlSchemaSet = null;
                    XsdValidationResults validationResults;
                    lock (SchemaSetPools.QuaternaryLock)
                    {
                        foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem item in SchemaSetPools.QuaternarySchemaSetItems)
                        {
                            if (!item.utilizado)
                            {
                                xmlSchemaSet = item.xmlSchemaSet;
                                item.utilizado = true;
                                poolItem = item;
                                break;
                            }
                        }
                    }

                    // Schema messages are handed back unjudged. Only XmlException is caught as a
                    // result; any other error lands in the outer catch and leaves ejecutoTodo
                    // false.
                    validationResults = new XsdValidationResults();
                    try
                    {
                        XmlReaderSettings settings = new XmlReaderSettings
                        {
                            ValidationType = ValidationType.Schema,
                            Schemas = xmlSchemaSet
                        };
                        settings.ValidationEventHandler += validationResults.ValidationEventHandler;
                        settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                        using (XmlReader reader = XmlReader.Create(parameters.XmlTextReader, settings))
                        {
                            parameters.XmlDocument.Load(reader);
                        }
                    }
                    catch (XmlException e)
                    {
                        parameters.XmlException = e;
                    }

                    parameters.XsdValidationResults = validationResults;
                    parameters.ejecutoTodo = true;
                }
                catch (Exception e)
                {
                    parameters.Logger.Error(e);
                }
            }
            finally
            {
                if (poolItem != null)
                    poolItem.utilizado = false;
                parameters.ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Handles a receptor's per-CFE answer for an envelope sent to that receptor. It marks each
        /// still-open CFE as accepted or rejected by the receptor, stores reasons and a readable
        /// log line, fires the receptor actions, and closes the envelope once every CFE is answered
        /// or annulled.
        /// </summary>
        internal static void ProcessSobreSecondResponse(SobreEmitido sobreEmitido,
	        TextReader respXmlTextReader, string respXml,
            IDalServices dalServices, ILogger logger)
        {
            // DGI envelopes take ProcessCfeAcknowledgement instead; reaching here with one is
            // treated as a programming error.
            if (sobreEmitido.EsEnvioADgi)
                throw new BugException();
            sobreEmitido.FechaHoraRespuestaCons = DateTime.Now;

            // The caller creates the document so the worker fills this very instance, which is
            // read below after the wait.
            XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = true };
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                new XmlSchemaSetThreadPool.XmlSchemaSetParameters
                {
                    XmlDocument = xmlDocument,
                    XmlTextReader = respXmlTextReader,
                    Logger = logger
                };
            SchemaSetPools.ThreadPool.QueueWork(parameters, new WorkDelegate(ValidateAckCfePartesXsdUsingPool));
            parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);
            if (!parameters.ejecutoTodo)
            {
                throw new ApplicationException(
                    Resources.TimeoutValidarAgotarPoolXsdManejarCantidadDeRequestsSimultaneos);
            }

            // The parse error is rethrown as XmlException, not wrapped, so callers of this method
            // also see that type.
            if (parameters.XmlException != null)
                throw parameters.XmlException;
            // Any schema error or warning fails the answer. No attempt is made to read it as a DGI
            // error list.
            if (parameters.XsdValidationResults.Messages != null)
                throw new ApplicationException(string.Format(Resources.
                    ErrorEnSchemaDelRespXsdRespAckPartesCfeRecibidoXXXmlParaDebugYValida,
                    parameters.XsdValidationResults.Messages));
            if (respXml == null)
                respXml = xmlDocument.OuterXml;
            XmlSerializer xsISobredef = new XmlSerializer(typeof(ACKCFEdefType_Partes));
            ACKCFEdefType_Partes ackCFE = (ACKCFEdefType_Partes) xsISobredef.Deserialize(new StringReader(respXml));

            try
            {
                validarRespuestaFirma(xmlDocument, sobreEmitido, ackCFE.Caratula.Tmst,
                    logger);
            }
            catch (ApplicationException e)
            {
                sobreEmitido.Estado = EstadoSobreEmitido.Error;
                throw new ApplicationException(string.Format(Resources.ErrorAlValidarFirmaAckCfeReceptor,
                    e.Message));
            }

            // These identity checks throw without changing Estado, unlike the same checks in the
            // DGI handlers.
            if (sobreEmitido.RucEmisor != ackCFE.Caratula.RUCEmisor)
            {
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRucEmisorAckCfeRucLocalErrado, sobreEmitido.RucEmisor,
                    ackCFE.Caratula.RUCEmisor));
            }

            if (sobreEmitido.RutReceptor != ackCFE.Caratula.RUCReceptor)
            {
                throw new ApplicationException(string.Format(
                    Resources.ErrorEnRutReceptorAckCfeRutLocalErrado, sobreEmitido.RutReceptor,
                    ackCFE.Caratula.RUCReceptor));
            }

            long idSobreEmitido;
            if (!long.TryParse(ackCFE.Caratula.IDEmisor, out idSobreEmitido))
            {
                throw new ApplicationException(string.Format(
                    Resources.IdEmisorEnAckCfeBadFormat, ackCFE.Caratula.IDEmisor));
            }

            if (sobreEmitido.Id != idSobreEmitido)
            {
                throw new ApplicationException(string.Format(
                    Resources.
                        ErrorEnIdSobreEmitidoAckCfeLocalErradoOPendientesInstalUpdateMasiva,
                    sobreEmitido.Id, idSobreEmitido));
            }

            List<CfeEmitido> cfesRechazadosReceptor = null;
            using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
            {
                sobreEmitido.XmlOErrorSegundaRespuesta = respXml;
                if (ackCFE.ACKCFE_Det != null && ackCFE.ACKCFE_Det.Length >= 1)
                {
                    foreach (ACKCFEdefType_PartesACKCFE_Det det in ackCFE.ACKCFE_Det)
                    {
                        int nroCfe;
                        if (!int.TryParse(det.NroCFE, out nroCfe))
                        {
                            throw new ApplicationException(string.Format(
                                Resources.
                                    ErrorEnNroCfEnAckCfeErrorEnElFormato, det.NroCFE));
                        }

                        CfeEmitidoIdAndOrdinalSobre cfeEmitidoIdAndOrdinalSobre =
                            dalServices.SelectCfeEmitidoIdAndOrdinalSobre(trxDesc, sobreEmitido.Id,
                                XmlUtils.ConvertXmlCfeTypes(det.TipoCFE), det.Serie, nroCfe);
                        if (cfeEmitidoIdAndOrdinalSobre != null)
                        {
                            CfeEmitido cfeEmitido = dalServices.GetCfeEmitido(trxDesc, cfeEmitidoIdAndOrdinalSobre.IdCfeEmitido,
                                false, false, false, false);
                            // CFEs already annulled or already answered by the receptor are
                            // skipped, so a repeated answer does not overwrite the first one or
                            // log it twice.
                            if (cfeEmitido.Anulado || cfeEmitido.RechazadoPorReceptor.HasValue)
                            {
                                continue;
                            }

                            // Only status BE counts as a rejection; every other status is taken as
                            // acceptance.
                            cfeEmitido.RechazadoPorReceptor = det.Estado == ACKCFEdefType_PartesACKCFE_DetEstado.BE;

                            if (cfeEmitido.RechazadoPorReceptor.Value)
                            {
                                if (cfesRechazadosReceptor == null)
                                    cfesRechazadosReceptor = new List<CfeEmitido>();
                                cfesRechazadosReceptor.Add(cfeEmitido);
                            }

                            dalServices.UpdateEstadoCfeEmitido(trxDesc, cfeEmitido);
                            #region Prepare bitacoraCfeEmitido

                            // Reason glosas are stored as received, with no lookup, and numbered
                            // from 1 per CFE.
                            if (cfeEmitido.RechazadoPorReceptor.Value && det.MotivosRechazoCF != null &&
                                det.MotivosRechazoCF.Length >= 1)
                            {
                                cfeEmitido.MotivosRechazo =
                                    new List<MotivoRechazoObsCfeEmitido>(det.MotivosRechazoCF.Length);
                                int ordinal = 1;
                                foreach (RechazoCFE_PartesType rechazoCfeV2 in det.MotivosRechazoCF)
                                {
                                    cfeEmitido.MotivosRechazo.Add(new MotivoRechazoObsCfeEmitido(sobreEmitido.Id,cfeEmitido.Id,ordinal++)
                                    {
                                        Motivo = rechazoCfeV2.Motivo.ToString(),
                                        Glosa = rechazoCfeV2.Glosa,
                                        Detalle = rechazoCfeV2.Detalle
                                    });
                                }
                            }

                            // Builds one log line: the state text, then the reasons heading before
                            // the first reason, then each code and glosa separated by
                            // Constants.espacio. The reason rows are inserted in the same loop, so
                            // log text and rows match.
                            StringBuilder comentarioAux =
                                new StringBuilder(String.Format(Resources.AltaAckCfeEstado,
                                    (cfeEmitido.RechazadoPorReceptor.Value
                                        ? Resources.Rechazado
                                        : Resources.Aceptado)));
                            bool primerMensaje = true;
                            if (cfeEmitido.MotivosRechazo != null)
                                foreach (
                                    MotivoRechazoObsCfeEmitido motivoRechazo in cfeEmitido.MotivosRechazo)
                                {
                                    if (primerMensaje)
                                    {
                                        if (cfeEmitido.MotivosRechazo.Count == 1)
                                            comentarioAux.Append(Resources.MotivosDelRechazo);
                                        else
                                            comentarioAux.Append(Resources.MotivosDelRechazo);
                                        primerMensaje = false;
                                    }
                                    else
                                        comentarioAux.Append(Constants.espacio);

                                    comentarioAux.Append(String.Format(Resources.MotivosDelRechazoDato,
                                        motivoRechazo.Motivo, motivoRechazo.Glosa));
                                    dalServices.InsertMotRechazoObsCfeEmitido(trxDesc, motivoRechazo, false);
                                }

                            BitacoraCfeEmitido bitCfeEmitido = new BitacoraCfeEmitido
                            {
                                IdCfeEmitido = cfeEmitido.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = Constants.UsuarioSistema,
                                Comentario = comentarioAux.ToString()
                            };
                            long bitacoraCfeId = dalServices.InsertBitacoraCfeEmitido(trxDesc,bitCfeEmitido, false);

                            // Rejected and accepted CFEs fire different receptor actions, inside
                            // the transaction.
                            ActionRegistry.GetInstance().
                                RunForEmittedCfe((cfeEmitido.RechazadoPorReceptor.Value ? TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor : TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor), 
                                    trxDesc, cfeEmitido, null);
                            #endregion
                        }
                        else
                        {
                            sobreEmitido.Estado = EstadoSobreEmitido.Error;
                            throw new ApplicationException(string.Format(
                                Resources
                                    .ErrorTipoYSerieYNroAprobCfeRcfEnAckCfeNoPertenceAlSobreEmitidoIdSobreSun,
                                XmlUtils.ConvertXmlCfeTypes(det.TipoCFE), det.Serie, nroCfe,
                                sobreEmitido.Id));
                        }
                    }
                }

                // The envelope closes only when answered or annulled CFEs reach its count.
                // Example: with 4 CFEs and 3 answered the state is kept, but the answer XML and
                // the log row are still saved.
                if (sobreEmitido.CantidadComprobantes <=
                    dalServices.CalcularCuantosCfeAnuladosOConRespuestaEnSobre(trxDesc, sobreEmitido.Id))
                {
                    sobreEmitido.Estado = EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida;
                }

	            dalServices.UpdateSobreEmitidoSegundaRespuesta(trxDesc, sobreEmitido);

	            long bitacoraSobreId = dalServices.InsertBitacoraSobreEmitido(trxDesc,
		            new BitacoraSobreEmitido
		            {
			            IdSobreEmitido = sobreEmitido.Id,
			            FechaEntrada = DateTime.Now,
			            Usuario = Constants.UsuarioSistema,
			            Comentario = "ACKCFE"
		            });

                trxDesc.Transaction.Commit();
            }


            // Receptor rejection mails go out after the commit, one per rejected CFE, and each
            // mail is given the envelope.
            if (cfesRechazadosReceptor != null && cfesRechazadosReceptor.Count > 0)
            {
                foreach (CfeEmitido cfeEmitidoR in cfesRechazadosReceptor)
                {
                    GeneradorNotificacionMail.CfeRechazadoPorReceptor(logger, cfeEmitidoR.IdEmpresa,
                        cfeEmitidoR.TipoCfe, cfeEmitidoR.Serie, cfeEmitidoR.Numero, sobreEmitido);
                }
            }
        }

        #endregion

        #region AckRepDiarioCFE

        /// <summary>
        /// Daily-report variant of the signature check. It always expects a DGI certificate and has
        /// no second verifier: a false result is final. Only ApplicationException marks the report
        /// and its version as Error before rethrowing.
        /// </summary>
        private static void ValidarRespuestaFirmaAckReporte(XmlDocument xmlDocument, Reporte reporte,
            VersionReporte versionReporte,
            DateTime timestampLastCert)
        {
            try
            {
                X509Certificate2 x509Cert =
                    XmlUtils.GetX509Certificate2FromSignature(xmlDocument, XmlUtils.SignatureNamespace);
                XmlServices.ValidateDgiCertificate(x509Cert, timestampLastCert);
                bool resVerifyXml = XmlUtils.VerifyXml(xmlDocument, x509Cert);
                if (!resVerifyXml)
                    throw new ApplicationException(Resources.LaFirmaDelAckCfeRepDiarioNoEsValida);
            }
            catch (ApplicationException)
            {
                reporte.Estado = EstadoReporte.Error;
                versionReporte.Estado = EstadoReporte.Error;
                throw;
            }
        }

        /// <summary>
        /// Same worker pattern as the envelope first-answer worker, using the senary pool and its
        /// lock for daily-report answers.
        /// </summary>
        private static void ValidateAckReporteXsdUsingPool(object state)
        {
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                state as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
            if (parameters == null)
                return;

            XmlSchemaSetThreadPool.XmlSchemaSetPoolItem poolItem = null;
            try
            {
                try
                {
                    XmlSchemaSet xmlSchemaSet = null;
                    lock (SchemaSetPools.SenaryLock)
                    {
                        foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem item in SchemaSetPools.SenarySchemaSetItems)
                        {
                            if (!item.utilizado)
                            {
                                xmlSchemaSet = item.xmlSchemaSet;
                                item.utilizado = true;
                                poolItem = item;
                                break;
                            }
                        }
                    }

                    try
                    {
                        parameters.XmlDocument =
                            LoadAndValidateXml(parameters.XmlTextReader, parameters.Xml, xmlSchemaSet);
                    }
                    catch (Exception e)
                    {
                        parameters.Exception = e;
                    }

                    parameters.ejecutoTodo = true;
                }
                catch (Exception e)
                {
                    parameters.Logger.Error(e);
                }
            }
            finally
            {
                if (poolItem != null)
                    poolItem.utilizado = false;
                parameters.ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Handles DGI's answer to a daily report version. It validates and checks the signature,
        /// saves the receptor id and XML, then commits the report and the version as accepted or
        /// rejected. Notification and the log row follow the commit.
        /// </summary>
        internal static void ProcessReporteDiarioResponse(ILogger logger, IDalServices dalServices, 
	        Reporte reporte, VersionReporte versionReporte,
            string respXml)
        {
            versionReporte.FechaHoraRespuesta = DateTime.Now;

            // respXml is required here: unlike the envelope handlers there is no reader-only path,
            // and a null string makes the StringReader constructor throw.
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters =
                new XmlSchemaSetThreadPool.XmlSchemaSetParameters
                {
                    Xml = respXml,
                    XmlTextReader = new StringReader(respXml),
                    Logger = logger
                };
            SchemaSetPools.ThreadPool.QueueWork(parameters, new WorkDelegate(ValidateAckReporteXsdUsingPool));
            parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);
            if (!parameters.ejecutoTodo)
            {
                throw new ApplicationException(
                    Resources.TimeoutValidarAgotarPoolXsdManejarCantidadDeRequestsSimultaneos);
            }

            if (parameters.Exception != null)
                throw parameters.Exception;
            XmlDocument xmlDocument = parameters.XmlDocument;

            XmlSerializer xsISobredef = new XmlSerializer(typeof(ACKRepDiariodefType));
            ACKRepDiariodefType ackRepDiario = (ACKRepDiariodefType) xsISobredef.Deserialize(new StringReader(respXml));


            // Runs after schema validation and deserialization, so the cover timestamp is
            // available to judge the certificate.
            ValidarRespuestaFirmaAckReporte(xmlDocument, reporte, versionReporte, ackRepDiario.Caratula.Tmst);

            // Stored before the receptor id is parsed, so an id format error leaves the XML on the
            // version in memory.
            versionReporte.XmlOErrorRespuesta = respXml;

            long idReceptor;
            if (long.TryParse(ackRepDiario.Caratula.IDReceptor, out idReceptor) == false)
            {
                throw new ApplicationException(string.Format(
                    Resources.IdReceptorEnAckSobreBadFormat, ackRepDiario.Caratula.IDReceptor));
            }

            versionReporte.IdReceptor = idReceptor;

            string comentarioBitacora = "";
            if (ackRepDiario.Detalle.Estado == EstadoACKRepType.ACEPTADO)
            {
                using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
                {
                    // A false result from the DAL aborts before Commit; the in-memory states are
                    // set only after the DAL accepts the change.
                    if (!dalServices.SetEstadoReporte(trxDesc, reporte, EstadoReporte.Aceptado))
                        throw new BugException();

                    reporte.Estado = EstadoReporte.Aceptado;
                    versionReporte.Estado = EstadoReporte.Aceptado;

                    dalServices.UpdateRespuestaReporte(trxDesc, versionReporte);

                    trxDesc.Transaction.Commit();
                }

                // Acceptance mails depend on the company's setting; rejection mails below are
                // always sent.
                Empresa emp = Empresa.Get(reporte.IdEmpresa);
                if (emp.EnvioNotificacionReporteDiario)
	                GeneradorNotificacionMail.ReporteAceptado(logger, emp, reporte);

				comentarioBitacora = Resources.AltaAckReporteDiario;
                BitacoraReporteDiario bitacoraRepDiario = new BitacoraReporteDiario
                {
                    IdReporte = reporte.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = Constants.UsuarioSistema,
                    Comentario = comentarioBitacora
                };
                // The log row is written by its own insert after the transaction was committed, so
                // it is not part of that transaction.
                bitacoraRepDiario.Insert();
            }
            else
            {
                // Reasons are numbered from 1 and attached to the version, then saved by the
                // response update in the transaction below.
                if (ackRepDiario.Detalle.MotivosRechazo != null && ackRepDiario.Detalle.MotivosRechazo.Length > 0)
                {
                    versionReporte.MotivosRechazo =
                        new List<MotivoRechazoReporte>(ackRepDiario.Detalle.MotivosRechazo.Length);
                    int i = 1;
                    foreach (RechazoRepType rechazoRep in ackRepDiario.Detalle.MotivosRechazo)
                        versionReporte.MotivosRechazo.Add(new MotivoRechazoReporte
                        {
                            IdVersionReporte = versionReporte.Id,
                            Ordinal = i++,
                            Motivo = rechazoRep.Motivo.ToString(),
                            Glosa = XmlUtils.GetRechazoReporteTypeGlosaDescription(rechazoRep.Glosa),
                            Detalle = rechazoRep.Detalle
                        });
                }

                // Mirrors the acceptance branch: the DAL state change must succeed, then both
                // in-memory states and the version response are saved and committed.
                using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(true))
                {
                    if (!dalServices.SetEstadoReporte(trxDesc, reporte, EstadoReporte.Rechazado))
                        throw new BugException();

                    reporte.Estado = EstadoReporte.Rechazado;
                    versionReporte.Estado = EstadoReporte.Rechazado;
                    dalServices.UpdateRespuestaReporte(trxDesc, versionReporte);

                    trxDesc.Transaction.Commit();
                }

	            // The company is loaded only to address the rejection mail, which is sent after
	            // commit and before the log row.
	            Empresa emp = Empresa.Get(reporte.IdEmpresa);
                GeneradorNotificacionMail.ReporteRechazado(logger, emp, reporte);

                comentarioBitacora = Resources.AltaRespuestaReporteDiario;
                BitacoraReporteDiario bitacoraRepDiario = new BitacoraReporteDiario()
                {
                    IdReporte = reporte.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = Constants.UsuarioSistema,
                    Comentario = comentarioBitacora
                };
                bitacoraRepDiario.Insert();
            }
        }

        #endregion
    }
}
