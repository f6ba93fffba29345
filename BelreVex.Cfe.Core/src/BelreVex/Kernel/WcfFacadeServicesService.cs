using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using BelreVex.Cfe.Common.Services;

namespace BelreVex
{
    /// <summary>
    /// Hosts over WCF the services of the factory the server set (ServicesFactoryProvider): each
    /// service class at BaseAddress/&lt;contract name without its leading I&gt; (EntityServices,
    /// XmlServices, SecurityServices, MonitorServices, SystemServices), on a basic HTTP binding.
    /// </summary>
    public class WcfFacadeServicesService : TrxServiceBase
    {
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        public string BaseAddress { get; set; }

        public int MaxReceivedMessageSize { get; set; } = int.MaxValue;

        protected override void ProtectedStart()
        {
            IServicesFactory factory = ServicesFactoryProvider.GetInstance();
            Open(typeof(IEntityServices), () => factory.GetEntityServices());
            Open(typeof(IXmlServices), () => factory.GetXmlServices());
            Open(typeof(ISecurityServices), () => factory.GetSecurityServices());
            Open(typeof(IMonitorServices), () => factory.GetMonitorServices());
            Open(typeof(ISystemServices), () => factory.GetSystemServices());
        }

        protected override void ProtectedStop()
        {
            foreach (ServiceHost host in _hosts)
            {
                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    host.Abort();
                }
            }
            _hosts.Clear();
        }

        /// <summary>A service that cannot be built or hosted is logged and left out; the others are still hosted.</summary>
        private void Open(Type contract, Func<object> service)
        {
            var address = new Uri(BaseAddress.TrimEnd('/') + "/" + contract.Name.Substring(1));
            ServiceHost host;
            try
            {
                host = new ServiceHost(service().GetType(), address);
                var binding = new BasicHttpBinding { MaxReceivedMessageSize = MaxReceivedMessageSize };
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                host.AddServiceEndpoint(contract, binding, string.Empty);
                // Mono's ServiceHost takes no service behavior from the class's attributes but
                // ServiceBehavior: without this the ErrorHandlingBehavior fault mapping is lost.
                foreach (IServiceBehavior behavior in host.Description.ServiceType.GetCustomAttributes(typeof(IServiceBehavior), true))
                    if (!host.Description.Behaviors.Contains(behavior.GetType()))
                        host.Description.Behaviors.Add(behavior);
                var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (debug != null)
                    debug.HttpHelpPageEnabled = false;
                host.Open();
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("[{0}] No se pudo publicar {1} en {2}", Name, contract.Name.Substring(1), address), ex);
                return;
            }
            _hosts.Add(host);
            Logger.Info(string.Format("[{0}] {1} escuchando en {2}", Name, contract.Name.Substring(1), address));
        }
    }
}
