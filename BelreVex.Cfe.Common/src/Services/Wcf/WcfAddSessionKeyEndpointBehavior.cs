/*
 * Client endpoint behavior that attaches a session key header to every outgoing request, by
 * installing WcfAddSessionKeyMessageInspector when the client runtime is built. The key comes from
 * the ISessionKeyProvider passed in the constructor, which the inspector asks on each call.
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
    /// Comportamiento para añadir la clave de la sesión a los servicios de la NCFe.
    /// </summary>
    public class WcfAddSessionKeyEndpointBehavior : IEndpointBehavior
    {
        private readonly ISessionKeyProvider sessionKeyProvider;

        public WcfAddSessionKeyEndpointBehavior(ISessionKeyProvider sessionKeyProvider)
        {
            this.sessionKeyProvider = sessionKeyProvider;
        }


        #region IEndpointBehavior Members

        /// <summary>
        /// Validate, AddBindingParameters and ApplyDispatchBehavior do nothing: the behavior only
        /// acts on the client side.
        /// </summary>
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
            //https://stackoverflow.com/questions/8819804/wcf-set-customheader-in-soap-messageheader
            var messageInspector =
                new WcfAddSessionKeyMessageInspector(sessionKeyProvider);
         
            // One inspector per client runtime, sharing this behavior's provider.
            clientRuntime.MessageInspectors.Add(messageInspector);
        }

        #endregion
    }
}
