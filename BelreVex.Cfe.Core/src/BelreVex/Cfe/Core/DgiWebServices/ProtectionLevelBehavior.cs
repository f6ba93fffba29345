/*
 * Configures message protection for an endpoint by replacing the binding's channel protection
 * requirements with a set built from the one ProtectionLevel given at construction. Only
 * AddBindingParameters does any work; WCF calls it while building the binding, and the client,
 * dispatch and validation hooks are empty, so nothing else about the endpoint changes.
 */
using System.Net.Security;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

namespace BelreVex.Cfe.Core.DgiWebServices
{
    public class ProtectionLevelBehavior : IEndpointBehavior
    {
        private readonly ProtectionLevel _protectionLevel;

        #region Constructors and Destructors

        public ProtectionLevelBehavior(ProtectionLevel level)
        {
            this._protectionLevel = level;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removing first leaves no earlier ChannelProtectionRequirements in the collection, so the
        /// set added at the end is the only one; the removed set is not merged into it.
        /// </summary>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // remove any existing channelprotectionrequirements
            var channelProtectionRequirements = bindingParameters.Remove<ChannelProtectionRequirements>();

            var newProtectionLevel = new ChannelProtectionRequirements();
            // noParts names neither body nor headers; everything is built with isBodyIncluded set
            // to true, so it covers the message body.
            var noParts = new MessagePartSpecification();
            var everything = new MessagePartSpecification(true);
            
            switch (this._protectionLevel)
            {
                // None leaves signing and encryption empty in both directions.
                case ProtectionLevel.None:
                    newProtectionLevel.OutgoingSignatureParts.AddParts(noParts, "");
                    newProtectionLevel.IncomingSignatureParts.AddParts(noParts, "");

                    newProtectionLevel.OutgoingEncryptionParts.AddParts(noParts, "");
                    newProtectionLevel.IncomingEncryptionParts.AddParts(noParts, "");
                    break;

                // Sign requires a signed body in and out but no encryption.
                case ProtectionLevel.Sign:
                    newProtectionLevel.OutgoingSignatureParts.AddParts(everything, "");
                    newProtectionLevel.IncomingSignatureParts.AddParts(everything, "");

                    newProtectionLevel.OutgoingEncryptionParts.AddParts(noParts, "");
                    newProtectionLevel.IncomingEncryptionParts.AddParts(noParts, "");
                    break;

                case ProtectionLevel.EncryptAndSign:
                    newProtectionLevel.OutgoingSignatureParts.AddParts(everything, "");
                    newProtectionLevel.IncomingSignatureParts.AddParts(everything, "");

                    newProtectionLevel.OutgoingEncryptionParts.AddParts(everything, "");
                    newProtectionLevel.IncomingEncryptionParts.AddParts(everything, "");
                    break;
            }

            bindingParameters.Add(newProtectionLevel);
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

        #endregion
    }
}
