using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using Xunit;

namespace UcfeSuite.Tests.Core1
{
    /// <summary>
    /// The services of the in-process factory hosted over WCF by the kernel service the server
    /// configures, called by a client on a local endpoint with no SQL Server answering. Runs in
    /// the collection that runs alone: it sets the global factories and opens WCF hosts.
    /// </summary>
    [Collection("Ops global settings")]
    public class WcfFacadeServicesTests
    {
        private const string Unreachable = Ops.MonitorServicesTests.Unreachable;

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ClientsReachTheHostedServicesAndGetAFaultWithoutSqlServer()
        {
            var settings = UcfeInfo.Settings;
            var services = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = Unreachable, ServicesFactoryTypeName = string.Empty, DalFactoryTypeName = string.Empty };
            ServicesFactoryProvider.Factory = null;
            DalFactoryProvider.Factory = null;
            var facade = new WcfFacadeServicesService { Name = "Servicios", BaseAddress = "http://127.0.0.1:" + FreePort() + "/Ucfe" };
            try
            {
                InitializationUtils.InitializeDalAndBrl();
                facade.Start();

                var xml = new ChannelFactory<IXmlServices>(new BasicHttpBinding(), facade.BaseAddress + "/XmlServices").CreateChannel();
                // Building the XML service reads the system parameters (no SQL Server): the call
                // fails on the server and comes back as a fault.
                Assert.ThrowsAny<FaultException>(() => xml.GetCaeFromXml("<CAE/>"));

                var entity = new ChannelFactory<IEntityServices>(new BasicHttpBinding(), facade.BaseAddress + "/EntityServices").CreateChannel();
                Assert.ThrowsAny<FaultException>(() => entity.GetCaja(1, null, false));

                // The system service stops at its hidden strings, so it is left unpublished.
                var system = new ChannelFactory<ISystemServices>(new BasicHttpBinding(), facade.BaseAddress + "/SystemServices").CreateChannel();
                Assert.ThrowsAny<System.Net.WebException>(() => system.EsInstanciaDeCylarix());
            }
            finally
            {
                if (facade.State == TrxServiceState.Started)
                    facade.Stop();
                UcfeInfo.Settings = settings;
                ServicesFactoryProvider.Factory = services;
                DalFactoryProvider.Factory = dal;
            }
        }
    }
}
