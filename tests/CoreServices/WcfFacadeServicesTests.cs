/*
 * Hosts the in-process services over WCF on a loopback port and calls them through client
 * channels. The tests check that errors reach the client as the declared ApplicationFault and that
 * operations needing no database still answer. WithHostedServices saves the global settings and
 * the services and DAL factories, then sets an unreachable connection string with empty factory
 * names. It initializes the DAL and business layer, starts the facade, runs the test body and
 * restores every global in finally. Each test body therefore gets its own started host.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services.InProc;
using BelreVex.Cfe.Dal;
using Xunit;

namespace UcfeSuite.Tests.CoreServices
{
    /// <summary>
    /// The services of the in-process factory hosted over WCF by the kernel service the server
    /// configures, called by a client on a local endpoint with no SQL Server answering. It sets
    /// the global factories and opens WCF hosts.
    /// </summary>
    [Collection(UcfeSuite.Tests.Common.ServiciosWcfLocales.Nombre)]
    public class WcfFacadeServicesTests
    {
        /// <summary>
        /// Shared with the monitor tests, so both use the same connection string that no server
        /// answers.
        /// </summary>
        private const string Unreachable = Ops.MonitorServicesTests.Unreachable;

        private static int FreePort()
        {
            // Port 0 makes the OS pick a free port. The listener is stopped at once so the facade
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static T Client<T>(WcfFacadeServicesService facade)
        {
            // The endpoint is the base address plus the contract name without its first letter.
            // For example, IEntityServices gives .../Ucfe/EntityServices.
            return new ChannelFactory<T>(new BasicHttpBinding(), facade.BaseAddress + "/" + typeof(T).Name.Substring(1)).CreateChannel();
        }

        private static void WithHostedServices(Action<WcfFacadeServicesService> action)
        {
            var settings = UcfeInfo.Settings;
            var services = ServicesFactoryProvider.Factory;
            var dal = DalFactoryProvider.Factory;
            // The factories are cleared so the host uses what this initialization sets up, not
            // what another test left behind.
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = Unreachable, ServicesFactoryTypeName = string.Empty, DalFactoryTypeName = string.Empty };
            ServicesFactoryProvider.Factory = null;
            DalFactoryProvider.Factory = null;
            var facade = new WcfFacadeServicesService { Name = "Servicios", BaseAddress = "http://127.0.0.1:" + FreePort() + "/Ucfe" };
            try
            {
                InitializationUtils.InitializeDalAndBrl();
                facade.Start();
                action(facade);
            }
            finally
            {
                // Stop only runs when Start completed. A failure in InitializeDalAndBrl or Start
                // leaves the facade unstarted.
                if (facade.State == TrxServiceState.Started)
                    facade.Stop();
                // These globals are process-wide, so they are restored whatever happened. The
                // collection attribute keeps other tests from running while they are swapped.
                UcfeInfo.Settings = settings;
                ServicesFactoryProvider.Factory = services;
                DalFactoryProvider.Factory = dal;
            }
        }

        [Fact]
        public void ACallThatNeedsTheDatabaseGetsTheServiceMappedFault()
        {
            WithHostedServices(facade =>
            {
                // The SQL error is no ApplicationException, so only the service's own
                // ErrorHandlingBehavior maps it to the ApplicationFault its operations declare.
                var fault = Assert.Throws<FaultException<ApplicationFault>>(() => Client<IEntityServices>(facade).GetCaja(1, null, false));
                Assert.False(string.IsNullOrEmpty(fault.Detail.Message));
                // The monitor service sends the same fault, which its contract declares.
                fault = Assert.Throws<FaultException<ApplicationFault>>(() => Client<IMonitorServices>(facade).CantidadSobresEmitidosADgiEncolados());
                Assert.False(string.IsNullOrEmpty(fault.Detail.Message));
            });
        }

        [Fact]
        public void SystemAndXmlOperationsOnGivenInputAnswerWithoutSqlServer()
        {
            WithHostedServices(facade =>
            {
                // Answered from the loaded types, with no database. Each type is named as its
                // FullName plus the assembly's simple name.
                var tipos = Client<ISystemServices>(facade).ObtenerTiposQueImplementanInterfaz(typeof(IServicesFactory).AssemblyQualifiedName);
                Assert.Contains(tipos, t => t.TypeQualifiedName == typeof(InProcServicesFactory).FullName + ", BelreVex.Cfe.Core");

                // An invalid CAE XML is refused, and its message reaches the client word for word
                // inside the fault.
                var fault = Assert.Throws<FaultException<ApplicationFault>>(() => Client<IXmlServices>(facade).GetCaeFromXml("<CAE/>"));
                Assert.Equal("El XML del CAE no es válido", fault.Detail.Message);
            });
        }
    }
}
