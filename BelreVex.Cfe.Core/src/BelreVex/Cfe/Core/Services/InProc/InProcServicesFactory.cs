using System;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services.InProc
{
    /// <summary>
    /// The services factory of the server itself: the services run in this process, over the DAL
    /// factory that InitializationUtils sets, instead of through WCF channels. Each service is
    /// built once, on first request.
    /// </summary>
    public class InProcServicesFactory : IServicesFactory
    {
        private readonly Lazy<IEntityServices> _entityServices = new Lazy<IEntityServices>(() => new EntityServices());
        private readonly Lazy<IXmlServices> _xmlServices = new Lazy<IXmlServices>(() => new XmlServices());
        private readonly Lazy<ISecurityServices> _securityServices = new Lazy<ISecurityServices>(() => new SecurityServices());
        private readonly Lazy<IMonitorServices> _monitorServices = new Lazy<IMonitorServices>(() => new MonitorServices());
        private readonly Lazy<ISystemServices> _systemServices = new Lazy<ISystemServices>(() => new SystemServices());

        public IEntityServices GetEntityServices()
        {
            return _entityServices.Value;
        }

        public IXmlServices GetXmlServices()
        {
            return _xmlServices.Value;
        }

        public ISecurityServices GetSecurityServices()
        {
            return _securityServices.Value;
        }

        public IMonitorServices GetMonitorServices()
        {
            return _monitorServices.Value;
        }

        public ISystemServices GetSystemServices()
        {
            return _systemServices.Value;
        }
    }
}
