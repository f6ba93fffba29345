/*
 * Client message inspector that adds the current session key as a SOAP header to each outgoing
 * request and leaves replies unchanged.
 */
#region USINGS

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

#endregion

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// Inspector de mensajes para añadir la clave de sesión a los mensajes enviados a los servicios de la NCFe.
    /// </summary>
    public class WcfAddSessionKeyMessageInspector : IClientMessageInspector
    {
        private readonly ISessionKeyProvider sessionKeyProvider;

        public WcfAddSessionKeyMessageInspector(ISessionKeyProvider sessionKeyProvider)
        {
            this.sessionKeyProvider = sessionKeyProvider;
        }

        #region IClientMessageInspector Members

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // The key is fetched on every request, so each call carries the provider's value at
            // that moment.
            MessageHeader<string> header = new MessageHeader<string>(sessionKeyProvider.GetSessionKey());

            // The header goes out with the name "SessionKey" in the namespace string "tns" as
            // written, and the service must match both.
            var untypedHeader = header.GetUntypedHeader("SessionKey", "tns");
            request.Headers.Add(untypedHeader);

            // No correlation state is needed, since AfterReceiveReply does nothing.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        #endregion
    }
}
