/*
 * WCF client proxy whose constructors pass an endpoint configuration name or a binding, with an
 * address, to ClientBase; Invoke forwards each ReqBody through the channel and returns its
 * RespBody.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Cylarix.LibUcfe.Controllers
{
    /// <summary>WCF client of a UCFE web-service inbox (ICfeService).</summary>
    public class CfeServiceClient : ClientBase<ICfeService>, ICfeService
    {
        public CfeServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public CfeServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public RespBody Invoke(ReqBody req) { return Channel.Invoke(req); }
    }
}
