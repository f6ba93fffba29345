/*
 * Exposes one getter for each of five service contracts: entity, XML, security, monitor and
 * system.
 */
namespace BelreVex.Cfe.Common.Services
{
    public interface IServicesFactory
    {
        IEntityServices GetEntityServices();

        IXmlServices GetXmlServices();

        ISecurityServices GetSecurityServices();

        IMonitorServices GetMonitorServices();

        ISystemServices GetSystemServices();
    }
}
