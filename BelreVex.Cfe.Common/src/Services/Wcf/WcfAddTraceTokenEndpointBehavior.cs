/*
 * Stamps every outgoing WCF client request with a fresh GUID trace token header and logs it at
 * debug level. The type is attached as an endpoint behavior, and ApplyClientBehavior registers the
 * same instance as a message inspector, so BeforeSendRequest runs per request. The token it
 * returns becomes the correlation state that WCF hands to AfterReceiveReply for that request's
 * reply. The header name and namespace come from AddTraceTokenMessageInspector. The server-side
 * and validation hooks do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;
using WcfLogging;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public class WcfAddTraceTokenEndpointBehavior : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>
        /// Created on first use and keyed by the runtime type, so a subclass logs under its own
        /// name.
        /// </summary>
        private ILog _log;

        private ILog Log
        {
            get { return _log ?? (_log = LogManager.GetLogger(GetType())); }
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Without this registration no request gets a token, since the other hooks are empty.
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            // Default GUID format, 36 characters with hyphens, new for each request.
            string token = Guid.NewGuid().ToString();
            var traceTokenHeader = new System.ServiceModel.MessageHeader<string>(token);
            var untypedHeader = traceTokenHeader.GetUntypedHeader(AddTraceTokenMessageInspector.TraceTokenHeaderName, AddTraceTokenMessageInspector.TraceTokenHeaderNamespace);
            request.Headers.Add(untypedHeader);

            if (Log.IsDebugEnabled)
                Log.Debug(string.Format(Resources.Mensajes.MensajeServiciosWcfEnviandoTokenTrazaDebug, request.Headers.Action, token));
            // WCF passes this return value back to AfterReceiveReply for the matching reply.
            return token;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // The `as` cast gives null if the correlation state is not a string, and then nothing
            // is logged.
            var token = correlationState as string;
            if (Log.IsDebugEnabled && !string.IsNullOrEmpty(token))
                Log.Debug(string.Format(Resources.Mensajes.MensajeServiciosWcfMensajeRespuestaDebug, token));
        }
    }
}
