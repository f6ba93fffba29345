/*
 * Exposes a WCF service that takes a request envelope, checks it through MessageSecurity, converts
 * the inner request into an ISO 8583 message for the message handler and returns the handler's
 * answer in a response envelope. Invoke first derives a request id for logging and rejects a zero
 * timeout. ValidateRequest fills an IV, key and HMAC that EncryptResponse later reuses, so the two
 * calls must stay paired and in this order. Exceptions thrown inside the try become ErrorCode 500
 * carrying the exception message. ReqBody and RespBody are the data contracts exchanged.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Trx.Logging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common.Inbox;
using CfeInbox;
using Cylarix.LibUcfe.Controllers;
namespace Cylarix.Ucfe.Inbox.WebService
{
    /// <summary>
    /// Implements the WCF operation call contract.
    ///
    /// <para>Implementa el contrato de llamada de operación de WCF.</para>
    /// </summary>
    [ServiceBehavior(Namespace="http://www.cylarix.com/ucfe/inbox/webservice", InstanceContextMode=InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode=AspNetCompatibilityRequirementsMode.Allowed)]
    public class CfeService : ICfeService
    {
        /// <summary>
        /// Assigned only by the internal constructor; the public parameterless constructor leaves
        /// it unassigned.
        /// </summary>
        private readonly CfeMessageHandler messageHandler;
        public CfeService()
        {
        }
        internal CfeService(CfeMessageHandler handler)
        {
            this.messageHandler = handler;
        }
        /// <summary>
        /// Procesa un requerimiento recibido por el inbox de UCFE.
        ///
        /// <para>Processes a request received by the UCFE inbox.</para>
        /// </summary>
        public RespBody Invoke(ReqBody req)
        {
            RespBody resp = new RespBody();
            ILogger logger = null;
            string reqUid = null;
            try {
                // Uses req.Req.Uuid when present, otherwise the first eight characters of a new
                // GUID; the id is used only in the error log entry.
                reqUid = ((req == null) ? null : req.Req) != null ? (req.Req).Uuid ?? System.Guid.NewGuid().ToString().Substring(0, 8) : System.Guid.NewGuid().ToString().Substring(0, 8);
                // Tout is an int, so a client that omits it sends 0 and is rejected here. A null
                // req throws on this access and also ends up as a 500 response.
                if (req.Tout == 0) {
                    throw new System.Exception(ResourceStrings.GetString(135));
                }
                // These buffers are filled by ValidateRequest through ref and must reach
                // EncryptResponse unchanged to secure the reply.
                byte[] igv = new byte[16];
                byte[] key = new byte[16];
                string hmac = string.Empty;
                logger = LogManager.GetLogger(ResourceStrings.GetString(162));
                // When validation returns false nothing is thrown, and resp is returned exactly as
                // ValidateRequest left it.
                if (MessageSecurity.ValidateRequest(logger, ref req, ref resp, ref igv, ref key, ref hmac)) {
                    // Optional compatibility step that rewrites two substring pairs in the CFE
                    // payload before conversion, only when that payload is non-empty.
                    if (AppConfig.Settings.WsInboxCompatibilityLtGt && !string.IsNullOrEmpty(req.Req.CfeXmlOTexto))
                        req.Req.CfeXmlOTexto = req.Req.CfeXmlOTexto.Replace(ResourceStrings.GetString(193), ResourceStrings.GetString(202)).Replace(ResourceStrings.GetString(205), ResourceStrings.GetString(214));
                    Iso8583Message reqMsg = InboxUtils.RequerimientoParaUcfe2Msg(req.Req);
                    // A null result from the handler is treated as a failure and turned into a 500
                    // by the catch below.
                    Iso8583Message respMsg = messageHandler.ProcessMessage(reqMsg, AppConfig.Settings.WsInboxUseIncomingCfeInTxtFormat, ResourceStrings.GetString(217), AppConfig.Settings.WsInboxPassthrough, true);
                    if (respMsg != null) {
                        resp.ErrorCode = 0;
                        resp.Resp = InboxUtils.Msg2RespuestaDeUcfe(respMsg);
                        // Runs only after Resp is filled, since it secures the completed response.
                        MessageSecurity.EncryptResponse(logger, ref resp, igv, key, hmac);
                    } else {
                        throw new System.ApplicationException(ResourceStrings.GetString(238));
                    }
                }
            } catch (System.Exception ex) {
                // All failures inside the try share code 500; the caller tells them apart only by
                // ErrorMessage.
                resp.ErrorCode = 500;
                resp.ErrorMessage = ex.Message;
                logger?.Error(string.Format(ResourceStrings.GetString(319), reqUid), ex);
            }
            return resp;
        }
    }
}
namespace Cylarix.Ucfe.Inbox.WebService
{
    /// <summary>
    /// Representa el envelope del request.
    ///
    /// <para>Represents the request envelope.</para>
    /// </summary>
    [DataContract(Namespace="http://www.cylarix.com/ucfe/inbox/webservice")]
    [KnownType(typeof(ReqBody))]
    public class ReqBody
    {
        public ReqBody()
        {
        }
        /// <summary>
        /// Order fixes the sequence in which the members are serialized.
        /// </summary>
        [DataMember(Order=0)]
        public string HMAC { get; set; }
        [DataMember(Order=1)]
        public BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe Req { get; set; }
        [DataMember(Order=2)]
        public string RequestDate { get; set; }
        [DataMember(Order=3)]
        public int Tout { get; set; }
        [DataMember(Order=4)]
        public string ReqEnc { get; set; }
        [DataMember(Order=5)]
        public string CodComercio { get; set; }
        [DataMember(Order=6)]
        public string CodTerminal { get; set; }
    }
}
namespace Cylarix.Ucfe.Inbox.WebService
{
    /// <summary>
    /// Representa el envelope de la respuesta.
    ///
    /// <para>Represents the response envelope.</para>
    /// </summary>
    [DataContract]
    [KnownType(typeof(RespBody))]
    public class RespBody
    {
        public RespBody()
        {
        }
        [DataMember]
        public BelreVex.Cfe.Common.Inbox.RespuestaDeUcfe Resp { get; set; }
        [DataMember]
        public string RespEnc { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Invoke sets 0 on success and 500 on any caught exception.
        /// </summary>
        [DataMember]
        public int ErrorCode { get; set; }
    }
}
