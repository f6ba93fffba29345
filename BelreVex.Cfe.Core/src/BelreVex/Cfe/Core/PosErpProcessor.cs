/*
 * Handles inbound ISO 8583 requests taken from a tuple space and writes one reply back for each,
 * except for unrecognised wrappers and type 401 responses. Process unwraps the message and checks
 * or fills in the merchant (field 42) and terminal (field 41) codes. It then runs the preprocessor
 * chain, hands the message to a handler chosen by its type identifier, and runs the postprocessor
 * chain. Any exception is turned into an error reply carrying a code in field 39 and text in field
 * 63. Shared services such as the DAL and the gateway are created lazily under syncLock with
 * double-checked locking.
 */
using System;
using System.Collections.Generic;
using BelreVex;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;
using Trx.Messaging;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Core.CfeValidators;
using BelreVex.Cfe.Common.Monitor;
using Trx.Communication.Channels;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Services;
using Reports;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        #region Campos
        /// <summary>
        /// Volatile so that the unlocked null check in GetOrCreateDalServices sees an instance
        /// published by another thread.
        /// </summary>
        private volatile IDalServices dalServices;
        /// <summary>
        /// Obtained with an "as" cast in the constructor, so it is null if the factory returns a
        /// different implementation.
        /// </summary>
        private readonly EntityServices entityServices;

        /// <summary>
        /// Filled by the constructor; the catch blocks in Process strip these fields from every
        /// error reply.
        /// </summary>
        private readonly int[] errorFieldsToRemove;
        /// <summary>
        /// Assigned to incoming messages that arrive without their own security schema.
        /// </summary>
        private MessageSecuritySchema defaultSecuritySchema;
        private List<IPreprocesadorRequerimiento> preprocessors;
        private List<IPostprocesadorRequerimiento> postprocessors;

        #region Servicios UCFE
        /// <summary>
        /// Returns a single shared gateway per processor, building a SenderFactory with the service
        /// logger on first use.
        /// </summary>
        internal IGatewayProvider DgiGateway
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists. The inner check
                // stops two threads that both saw null from creating two instances.
                if (logAdapter == null)
                {
                    lock (syncLock)
                    {
                        if (logAdapter == null)
                            logAdapter = new SenderFactory(TrxService.Logger);
                    }
                }

                return logAdapter;
            }

            // Replaces the cached gateway under the same lock used for lazy creation, so a
            // concurrent first read cannot overwrite the assigned value.
            set
            {
                lock (syncLock)
                {
                    logAdapter = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Process-wide singleton shared with every other user of GetInstance.
        /// </summary>
        private readonly ContadorActividadDelSistema activityCounter =
            ContadorActividadDelSistema.GetInstance();

        /// <summary>
        /// Keyed by message type; both dictionaries start empty and are populated by InboxUtils in
        /// the constructor.
        /// </summary>
        private readonly Dictionary<CfeMessageTypes, int[]> fieldsToRemoveByType =
            new Dictionary<CfeMessageTypes, int[]>();

        private readonly Dictionary<CfeMessageTypes, int[]> optionalFieldsByType =
            new Dictionary<CfeMessageTypes, int[]>();

        /// <summary>
        /// Static, so the value is shared by every PosErpProcessor instance, not kept per
        /// processor.
        /// </summary>
        private static int consecutiveFailures = 0;

        private readonly ParametrosManager parametrosManager = ParametrosManager.GetInstance();

        private readonly object syncLock = new object();

        /// <summary>
        /// Validator instances are created per processor and live for its lifetime.
        /// </summary>
        private readonly CaeValidator caeValidator = new CaeValidator();
        private readonly VerificarReceptorValidator receptorValidator = new VerificarReceptorValidator();
        private readonly TotalesCfeValidator totalesValidator = new TotalesCfeValidator();
        private readonly ImpuestosCfeValidator taxesValidator = new ImpuestosCfeValidator();
        private readonly CabezalVsDetalleCfeValidator headerVsDetailValidator = new CabezalVsDetalleCfeValidator();

        private readonly ActionRegistry schemaProvider = ActionRegistry.GetInstance();

        /// <summary>
        /// Backing field for DgiGateway; null until the first get or an explicit set.
        /// </summary>
        private IGatewayProvider logAdapter;
        #endregion
        #region Constructor

        /// <summary>
        /// The DAL and BRL layers are initialised before the entity services are requested, since
        /// those services come from the same factory setup.
        /// </summary>
        public PosErpProcessor()
        {
            InitializationUtils.InitializeDalAndBrl();
            entityServices =
                ServicesFactoryProvider.GetInstance().GetEntityServices() as EntityServices;
            
            // Builds the optional and to-remove field tables per message type, plus the field list
            // removed from error replies, in a single call.
            InboxUtils.InicializarCamposMensajes(
                optionalFieldsByType, fieldsToRemoveByType, out errorFieldsToRemove);
            // The processor refuses to exist without loaded parameters, so later code can rely on
            // GetParametros being non-null.
            if (parametrosManager.GetParametros() == null)
                throw new BugException();
        }

        #endregion
        /// <summary>
        /// Static lock object, shared across all instances like consecutiveFailures.
        /// </summary>
        private static readonly object failureLock = new object { };

        private static readonly int MaxPendingRequests = 10;
        private static readonly int MaxRetryAttempts =
            10;

        /// <summary>
        /// Creates the DAL services on first call and returns the same instance afterwards.
        /// </summary>
        private IDalServices GetOrCreateDalServices()
        {
            if (dalServices == null)
            {
                lock (syncLock)
                {
                    if (dalServices == null)
                    {
                        // The logger is attached to a local first, and the field is published only
                        // afterwards. Another thread reading the volatile field outside the lock
                        // therefore never sees an instance without its logger.
                        IDalServices services = DalFactoryProvider.GetInstance().GetDalServices();
                        services.Logger = TrxService.Logger;
                        dalServices = services;
                    }
                }
            }

            return dalServices;
        }

        #region IProcessor Implementation

        /// <summary>
        /// Gets and sets the message security schema object.
        /// </summary>
        /// <value>Security schema object for the processor.</value>
        public MessageSecuritySchema MessageSecuritySchema
        {
            get => defaultSecuritySchema;
            set => defaultSecuritySchema = value;
        }

        /// <summary>
        /// Gets a reference to the message request preprocessor chain
        /// </summary>
        /// <value>A reference to the message request preprocessor chain.</value>
        public List<IPreprocesadorRequerimiento> RequestPreprocessor
        {
            // Lazily creates an empty list on first read. Process reads the preprocessors field
            // directly, though, so a chain that was never read or assigned is simply skipped.
            get => preprocessors ??= new List<IPreprocesadorRequerimiento>();
            set => preprocessors = value;
        }

        /// <summary>
        /// Gets a reference to the message request postprocessor chain
        /// </summary>
        /// <value>A reference to the message request postprocessor chain.</value>
        public List<IPostprocesadorRequerimiento> RequestPostprocessor
        {
            // Same lazy pattern as RequestPreprocessor; assigning null makes Process skip
            // postprocessing until the getter is read again.
            get => postprocessors ??=
                       new List<IPostprocesadorRequerimiento>();
            set => postprocessors = value;
        }
        private string merchantCode;

        private string terminalCode;

        private ITrxService trxService;

        /// <summary>
        /// Gets and sets the merchant code to validate incoming messages or to send outgoing
        /// messages.
        /// </summary>
        /// <value>The merchant code number.</value>
        public string MerchantCode { get => merchantCode; set => merchantCode = value; }

        /// <summary>
        /// Gets and sets the terminal code to validate incoming messages or to send outgoing
        /// messages.
        /// </summary>
        /// <value>The terminal code number.</value>
        public string TerminalCode { get => terminalCode; set => terminalCode = value; }

        /// <summary>
        /// Gets and sets the assigned service. This property is automatically populated by the
        /// service.
        /// </summary>
        /// <value>A reference to the service object.</value>
        public ITrxService TrxService { get => trxService; set => trxService = value; }

        /// <summary>
        /// Returns early without writing any reply when the tuple does not hold a ReceiveDescriptor
        /// wrapping an Iso8583Message. Otherwise exactly one reply is written, unless the message
        /// is a type 401 response.
        /// </summary>
        public void Process(
            IBelreVexTupleSpace tupleSpace, TrxServiceMessage message, int timeInTupleSpace,
            int ttl)
        {
            // The label is built once per call and prefixes every log line for this message.
            string prefijoMensaje = BuildProcessorLabel();

            if (!(message.Message is ReceiveDescriptor receiveDescriptor))
            {
                TrxService.Logger.Warn(string.Format(
                    "{0} Tipo de mensaje recibido '{1}' desconocido.", prefijoMensaje,
                    message.Message.GetType()));
                return;
            }

            if (!(receiveDescriptor.ReceivedMessage is Iso8583Message isoMessage))
            {
                TrxService.Logger.Warn(string.Format(
                    "{0} Tipo de mensaje recibido '{1}' desconocido.", prefijoMensaje,
                    receiveDescriptor.ReceivedMessage.GetType()));
                return;
            }

            // A schema already attached to the message is kept; only a missing one is replaced by
            // the processor default.
            if (isoMessage.MessageSecuritySchema == null)
                isoMessage.MessageSecuritySchema = defaultSecuritySchema;

            // Identifies the tuple by space name and input context. It is logged here and passed
            // to the CFE handlers.
            string mensaje = string.Format(
                "{0} Id:{1}", tupleSpace.Name, message.InputContext);

            TrxService.Logger.Info(
                string.Format("{0} Recibido '{1}:{2}' [{3}]", prefijoMensaje,
                    receiveDescriptor.ChannelAddress, mensaje, isoMessage));

            //aqui se hace el procesamiento del tupla
            CfeMessageTypes code = (CfeMessageTypes)isoMessage.MessageTypeIdentifier;

            try
            {
                // When a merchant code is configured, a request carrying a different field 42 is
                // rejected. A request without field 42 gets the configured code added, so handlers
                // and the reply always see it.
                if (!string.IsNullOrEmpty(MerchantCode))
                {
                    if (isoMessage.Fields.Contains(42))
                    {
                        if (isoMessage[42].ToString() != MerchantCode)
                            throw new CfeMessageException(
                                TrxMessages.MensajeObligatorioIncompleto,
                                string.Format("Código de comercio '{0}' no coincide con el configurado '{1}'.",
                                    isoMessage[42], MerchantCode));
                    }
                    else
                        isoMessage.Fields.Add(42, MerchantCode);
                }

                // Same rule as for the merchant code, applied to the terminal code in field 41.
                if (!string.IsNullOrEmpty(TerminalCode))
                {
                    if (isoMessage.Fields.Contains(41))
                    {
                        if (isoMessage[41].ToString() != TerminalCode)
                            throw new CfeMessageException(
                                TrxMessages.MensajeObligatorioIncompleto,
                                string.Format("Código de terminal '{0}' no coincide con el configurado '{1}'.",
                                    isoMessage[41], TerminalCode));
                    }
                    else
                        isoMessage.Fields.Add(41, TerminalCode);
                }

                // When this returns false, dispatch and both processor chains are skipped, but
                // configured fields are still removed and the message is sent back as the reply.
                if (ValidateRequiredFields(code, isoMessage))
                {
                    if (this.preprocessors != null)
                    {
                        // Preprocessors run in list order and act on the message in place, before
                        // the handler sees it.
                        foreach (IPreprocesadorRequerimiento preprocessor in preprocessors)
                            preprocessor.Preprocesar(isoMessage);
                    }

                    // Each handler returns the message that becomes the reply, so isoMessage is
                    // replaced by the handler result.
                    switch (code)
                    {
                        case CfeMessageTypes.Cfe100Request:
                        {
                            isoMessage = RegisterConnection(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe200Request:
                        {
                            isoMessage = HandleNotSupported(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe210Request:
                        {
                            isoMessage = RequestCertificate(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe220Request:
                        {
                            isoMessage = RequestCaeRange(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe230Request:
                        {
                            isoMessage = GetExistingCae(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe240Request:
                        {
                            isoMessage = ImportCaeFromXml(isoMessage);
                            break;
                        }
                        // Types 300 and 330 share a handler, as do 310 and 340 below. Both receive
                        // the tuple identifier string.
                        case CfeMessageTypes.Cfe300Request:
                        case CfeMessageTypes.Cfe330Request:
                        {
                            isoMessage = ProcessCfeMessage(isoMessage, mensaje);
                            break;
                        }
                        case CfeMessageTypes.Cfe310Request:
                        case CfeMessageTypes.Cfe340Request:
                        {
                            isoMessage = ProcessCfeRequest(isoMessage, mensaje);
                            break;
                        }
                        case CfeMessageTypes.Cfe320Request:
                        {
                            isoMessage = ProcessVoidCfe(isoMessage);
                            break;
                        }
                        // A 401 is a response rather than a request, so the method returns here
                        // without postprocessing, field removal or writing a reply.
                        case CfeMessageTypes.Cfe401Response:
                        {
                            HandleReceiptResponse(isoMessage);
                            return;
                        }
                        case CfeMessageTypes.Cfe410Request:
                        {
                            isoMessage = ConfirmCfeReceived(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe800Request:
                        {
                            isoMessage = ProcessStatusReport(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe820Request:
                        {
                            isoMessage = ProcessCajaCheck(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe360Request:
                        {
                            isoMessage = ProcessCfeQuery(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe370Request:
                        {
                            isoMessage = ProcessCfeStatusQuery(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe350Request:
                        {
                            isoMessage = ProcessCfeLookup(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe500Request:
                        {
                            isoMessage = ProcessDocumentRequest(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe380Request:
                        {
                            isoMessage = ProcessVoidSummary(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe640Request:
                        {
                            isoMessage = ProcessRutValidation(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe630Request:
                        {
                            isoMessage = ProcessEmisorCheck(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe660Request:
                        {
                            isoMessage = ProcessCaeNumberRequest(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe600Request:
                        {
                            isoMessage = PullNextNotification(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe610Request:
                        {
                            isoMessage = ReadNotificationDetails(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe620Request:
                        {
                            isoMessage = ConfirmNotification(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe650Request:
                        {
                            isoMessage = ProcessNotificationRequest(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe900Request:
                        {
                            isoMessage = ProcessCardPayment(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe700Request:
                        {
                            isoMessage = StoreBatchFile(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe720Request:
                        {
                            isoMessage = RetrieveBatchFile(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe710Request:
                        {
                            isoMessage = RunBatch(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe390Request:
                        {
                            isoMessage = ProcessCfeReport(isoMessage);
                            break;
                        }
                        case CfeMessageTypes.Cfe670Request:
                        {
                            isoMessage = QueryCfe(isoMessage);
                            break;
                        }
                        // The type is switched to RespuestaInternaRequest before throwing. The
                        // error reply built in the catch is therefore derived from that type
                        // rather than from the unsupported one.
                        default:
                        {
                            isoMessage.MessageTypeIdentifier = (int)CfeMessageTypes.RespuestaInternaRequest;
                            throw new CfeMessageException(
                                TrxMessages.MensajeObligatorioIncompleto,
                                "Mensaje solicitado no soportado.");
                        }
                    }

                    // Postprocessors run only after a handler succeeded and see the handler's
                    // returned message.
                    if (this.postprocessors != null)
                    {
                        foreach (
                            IPostprocesadorRequerimiento postprocesador in postprocessors
                        )
                            postprocesador.Postprocesar(isoMessage);
                    }
                }

                // Runs on the success and failed-validation paths only; the catch blocks use
                // errorFieldsToRemove instead.
                RemoveConfiguredFields(code, isoMessage);
            }
            catch (CfeMessageException exc)
            {
                // If a handler threw, its assignment never completed, so isoMessage still holds
                // the request. An even identifier is bumped to the next odd value (200 becomes
                // 201), and an odd one is left unchanged.
                if (isoMessage.MessageTypeIdentifier % 2 == 0)
                    isoMessage.MessageTypeIdentifier += 1; //respuesta con error.
                isoMessage.Fields.Add(
                    39, exc.Code);
                isoMessage.Fields.Add(
                    63, exc.Message);

                //Es un error del request, si estaba informado el campo lo elimino de la respuesta
                isoMessage.Fields.Remove(errorFieldsToRemove);
            }
            catch (Exception exc)
            {
                TrxService.Logger.Error(
                    string.Format("{0} TrxService Process.", prefijoMensaje), exc);

                if (isoMessage.MessageTypeIdentifier % 2 == 0)
                    isoMessage.MessageTypeIdentifier += 1; //respuesta con error.
                isoMessage.Fields.Add(
                    39,
                    ((int)Trx.Messaging.Errors.MessageErrors.UnexpectedError).ToString("000"));
                isoMessage.Fields.Add(
                    63,
                    ResponseMessages.ErrorNoEsperadoMensaje);

                //Es un error del request, si estaba informado el campo lo elimino de la respuesta
                isoMessage.Fields.Remove(errorFieldsToRemove);
            }

            // Only 310 and 341 responses are affected. When such a response carries the
            // unexpected-error code, fields 4 and 5 are dropped from it.
            if ((int)isoMessage.MessageTypeIdentifier == (int)CfeMessageTypes.Cfe310Response ||
                (int)isoMessage.MessageTypeIdentifier == (int)CfeMessageTypes.Cfe341Response)
            {
                if (isoMessage.Fields[39].ToString().Trim() ==
                    ((int)Trx.Messaging.Errors.MessageErrors.UnexpectedError).ToString("000"))
                {
                    isoMessage.Fields.Remove(4);
                    isoMessage.Fields.Remove(5);
                }
            }

            TrxService.Logger.Info(
                string.Format(
                    "{0} Enviado '{1}:{2}' [{3}].", prefijoMensaje,
                    receiveDescriptor.ChannelAddress, tupleSpace.Name, message.OutputContext,
                    isoMessage));
            // The reply is addressed back to the channel the request arrived on and written under
            // the output context of the incoming tuple.
            tupleSpace.Write(
                new TrxServiceMessage(
                    message.OutputContext,
                    new MessageToAddress(isoMessage, receiveDescriptor.ChannelAddress)),
                30000, message.OutputContext);
        }
        #endregion

        /// <summary>
        /// Builds the log prefix from the service name and whichever codes are configured. For
        /// example, name "Svc" with merchant "12" and no terminal gives "Svc (M:12)"; with neither
        /// code it gives just "Svc".
        /// </summary>
        private string BuildProcessorLabel()
        {
            if (string.IsNullOrEmpty(MerchantCode) && string.IsNullOrEmpty(TerminalCode))
                return TrxService.Name;

            if (!string.IsNullOrEmpty(MerchantCode) && !string.IsNullOrEmpty(TerminalCode))
                return string.Format("{0} (M:{1} T:{2})", TrxService.Name, MerchantCode, TerminalCode);

            return string.IsNullOrEmpty(MerchantCode)
                ? string.Format("{0} (T:{1})", TrxService.Name, TerminalCode)
                : string.Format("{0} (M:{1})", TrxService.Name, MerchantCode);
        }
    }
}
