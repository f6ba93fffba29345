/*
 * Hosts the ConsultaReporte and ConsultaCfe web services in a second AppDomain that reads the
 * server's configuration file, so their endpoints and fault settings come from it. The test domain
 * controls the hosts through MarshalByRefObject proxies that the fixture creates once for the
 * class. Each test builds a BasicHttpBinding channel to the fixture's addresses and checks the
 * fault detail for a null RUT and for a lookup that fails inside the service.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BelreVex.Cfe.WebServices;
using Xunit;

namespace UcfeSuite.Tests.Srv
{
    /// <summary>
    /// The web services hosted as the server hosts them: a ServiceHost on a local base address, in
    /// a domain that reads the server's own configuration file (endpoints and fault settings).
    /// </summary>
    public class ConsultaWebServicesTests : IClassFixture<ConsultaWebServicesTests.Fixture>
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes calls from the test domain run in the host's
        /// domain, where ServiceHost reads that domain's configuration.
        /// </summary>
        public class Host : MarshalByRefObject
        {
            private ServiceHost host;

            public void Open(string serviceTypeName, string baseAddress)
            {
                // The service type is resolved by name from the ConsultaReporte assembly; the true
                // argument makes an unknown name throw.
                host = new ServiceHost(typeof(ConsultaReporte).Assembly.GetType(serviceTypeName, true), new Uri(baseAddress));
                host.Open();
            }

            public void Close()
            {
                host.Close();
            }
        }

        /// <summary>
        /// One host for the class; its domain is not unloaded (Mono's unload of a domain that ran
        /// WCF threads brings the process down).
        /// </summary>
        public class Fixture : IDisposable
        {
            private readonly Host host, hostCfe;

            public Fixture()
            {
                var directory = AppDomain.CurrentDomain.BaseDirectory;
                var configuration = Path.Combine(directory, "UcfeSrv.exe.config");
                // UcfeSrv.exe.config is preferred, and UcfeSrv.dll.config is the fallback.
                if (!File.Exists(configuration))
                    configuration = Path.Combine(directory, "UcfeSrv.dll.config");
                var domain = AppDomain.CreateDomain("UcfeSrv", null, new AppDomainSetup { ApplicationBase = directory, ConfigurationFile = configuration });
                host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
                // Two host objects in the same domain, one for each service.
                hostCfe = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);

                // Port 0 lets the operating system choose a free port, and the listener is stopped
                // to release it; both services then share that port under different paths.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                BaseAddress = "http://127.0.0.1:" + port + "/ConsultaReporte";
                host.Open(typeof(ConsultaReporte).FullName, BaseAddress);
                BaseAddressCfe = "http://127.0.0.1:" + port + "/ConsultaCfe";
                hostCfe.Open(typeof(ConsultaCfe).FullName, BaseAddressCfe);
            }

            public string BaseAddress { get; private set; }

            public string BaseAddressCfe { get; private set; }

            public void Dispose()
            {
                // Dispose closes both hosts but leaves the domain loaded.
                host.Close();
                hostCfe.Close();
            }
        }

        private readonly string baseAddress, baseAddressCfe;

        public ConsultaWebServicesTests(Fixture fixture)
        {
            baseAddress = fixture.BaseAddress;
            baseAddressCfe = fixture.BaseAddressCfe;
        }

        private IConsultaReporte Client()
        {
            // A new channel is made for each call, so a faulted channel from one test never
            // reaches another.
            return new ChannelFactory<IConsultaReporte>(new BasicHttpBinding(), baseAddress).CreateChannel();
        }

        [Fact]
        public void AnEmptyRutIsAnsweredWithTheServicesOwnError()
        {
            // A null RUT is answered with the service's own not-found message, inside an
            // ExceptionDetail fault.
            var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => Client().ObtenerXml(null, DateTime.Today));
            Assert.Equal("No se ha encontrado la empresa por el RUT indicado.", fault.Detail.Message);
        }

        [Fact]
        public void AFailureInsideTheServiceIsAnsweredWithItsMappedFault()
        {
            // No database answers here: the lookup of the company fails inside the service.
            var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => Client().ObtenerXml("211234560018", DateTime.Today));
            // The internal failure reaches the client only as this generic message.
            Assert.Equal("Imposible procesar requerimiento, se produjo un error interno.", fault.Detail.Message);
        }

        [Fact]
        public void ConsultaCfeAnswersAnEmptyRutWithItsOwnErrorAndAFailureWithItsMappedFault()
        {
            // ConsultaCfe is checked for the same two cases, on its own address.
            var client = new ChannelFactory<IConsultaCfe>(new BasicHttpBinding(), baseAddressCfe).CreateChannel();
            var fault = Assert.Throws<FaultException<ExceptionDetail>>(() => client.ComprobantesPorEmpresaPorSerEnviadosADgi(null, DateTime.Today));
            Assert.Equal("No se ha encontrado la empresa por el RUT indicado.", fault.Detail.Message);
            fault = Assert.Throws<FaultException<ExceptionDetail>>(() => client.ComprobantesPorEmpresaPorSerEnviadosADgi("211234560018", DateTime.Today));
            Assert.Equal("Imposible procesar requerimiento, se produjo un error interno.", fault.Detail.Message);
        }
    }
}
