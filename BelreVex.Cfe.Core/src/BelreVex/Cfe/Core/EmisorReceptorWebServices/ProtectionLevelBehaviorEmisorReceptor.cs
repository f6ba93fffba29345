/*
 * Endpoint behavior that replaces the binding's message protection requirements with a set derived
 * from the one ProtectionLevel given at construction. WCF calls AddBindingParameters while
 * building the channel stack, so the chosen level governs both outgoing and incoming messages. The
 * other interface members are empty, so the behavior acts only through the binding parameters.
 */
namespace BelreVex.Cfe.Core.EmisorReceptorWebServices
{
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Security;
    using System.Net.Security;
    using global::BelreVex.Cfe.Common.Xml;

    public class ProtectionLevelBehaviorEmisorReceptor : IEndpointBehavior
    {
        private readonly ProtectionLevel protectionLevel;

        public ProtectionLevelBehaviorEmisorReceptor(ProtectionLevel level)
        {
            protectionLevel = level;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // Any requirements already in the collection are taken out first, so the set built
            // below is the only one the security layer sees. The removed value is not merged into
            // it.
            ChannelProtectionRequirements existing = bindingParameters.Remove<ChannelProtectionRequirements>();
            ChannelProtectionRequirements requirements = new ChannelProtectionRequirements();
            // The parameterless specification protects nothing, while the one built with true
            // below includes the message body.
            MessagePartSpecification none = new MessagePartSpecification();
            MessagePartSpecification all = new MessagePartSpecification(true);
            // Each level fills all four lists. None leaves signing and encryption empty, Sign
            // signs the body both ways without encrypting, and EncryptAndSign does both. Parts are
            // registered under the action string WsseElements.Body.
            switch (protectionLevel)
            {
                case ProtectionLevel.None:
                    requirements.OutgoingSignatureParts.AddParts(none, WsseElements.Body);
                    requirements.IncomingSignatureParts.AddParts(none, WsseElements.Body);
                    requirements.OutgoingEncryptionParts.AddParts(none, WsseElements.Body);
                    requirements.IncomingEncryptionParts.AddParts(none, WsseElements.Body);
                    break;
                case ProtectionLevel.Sign:
                    requirements.OutgoingSignatureParts.AddParts(all, WsseElements.Body);
                    requirements.IncomingSignatureParts.AddParts(all, WsseElements.Body);
                    requirements.OutgoingEncryptionParts.AddParts(none, WsseElements.Body);
                    requirements.IncomingEncryptionParts.AddParts(none, WsseElements.Body);
                    break;
                case ProtectionLevel.EncryptAndSign:
                    requirements.OutgoingSignatureParts.AddParts(all, WsseElements.Body);
                    requirements.IncomingSignatureParts.AddParts(all, WsseElements.Body);
                    requirements.OutgoingEncryptionParts.AddParts(all, WsseElements.Body);
                    requirements.IncomingEncryptionParts.AddParts(all, WsseElements.Body);
                    break;
            }
            bindingParameters.Add(requirements);
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
