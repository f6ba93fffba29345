/*
 * Hosts ServicioConFallas on a free loopback port and calls it through a client channel to check
 * the MapExceptionToFault attribute. An ApplicationException, which the contract maps, must arrive
 * as a typed fault that carries its message. Any other exception must arrive as a generic fault
 * without its text. The collection definition groups the tests that open WCF hosts, and
 * PuertoLibre is also used by EntityServicesTests.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BelreVex.Cfe.Common.Services.Wcf;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    [ServiceContract]
    public interface IServicioConFallas
    {
        /// <summary>
        /// The attribute pairs the exception type with the fault detail type. FaultContract
        /// declares that same detail type, so the client can read it as
        /// FaultException&lt;ApplicationFault&gt;.
        /// </summary>
        [OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        string Fallar(string tipo);
    }

    public class ServicioConFallas : IServicioConFallas
    {
        public string Fallar(string tipo)
        {
            // "aplicacion" selects the mapped exception, and any other value throws an unmapped
            // one.
            if (tipo == "aplicacion")
                throw new ApplicationException("El CFE no existe");
            throw new InvalidOperationException("fallo interno");
        }
    }

    /// <summary>
    /// Mono keeps its HTTP listeners in a table that is not safe for parallel use, so the tests
    /// that open a local WCF host run one after another.
    /// </summary>
    [CollectionDefinition(ServiciosWcfLocales.Nombre)]
    public class ServiciosWcfLocales
    {
        public const string Nombre = "Servicios WCF locales";
    }

    /// <summary>
    /// A service exception crosses an in-process WCF endpoint on 127.0.0.1 the way the contracts'
    /// MapExceptionToFault attribute declares.
    /// </summary>
    [Collection(ServiciosWcfLocales.Nombre)]
    public class MapExceptionToFaultTests
    {
        internal static int PuertoLibre()
        {
            // Port 0 lets the system choose a free port. The listener is stopped after reading the
            // port, so the WCF host can bind to it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void MappedExceptionArrivesAsTypedFaultOthersDoNot()
        {
            var address = new Uri("http://127.0.0.1:" + PuertoLibre() + "/ServicioConFallas");
            var host = new ServiceHost(typeof(ServicioConFallas), address);
            host.AddServiceEndpoint(typeof(IServicioConFallas), new BasicHttpBinding(), "");
            host.Open();
            var factory = new ChannelFactory<IServicioConFallas>(new BasicHttpBinding(), new EndpointAddress(address));
            try
            {
                var canal = factory.CreateChannel();
                var fault = Assert.Throws<FaultException<ApplicationFault>>(() => canal.Fallar("aplicacion"));
                Assert.Equal("El CFE no existe", fault.Detail.Message);

                // A fresh channel is used for the second call, so its result does not depend on
                // the state the first fault left the channel in.
                canal = factory.CreateChannel();
                var otra = Assert.ThrowsAny<FaultException>(() => canal.Fallar("otra"));
                Assert.IsNotType<FaultException<ApplicationFault>>(otra);
                // This service sets no IncludeExceptionDetailInFaults, so the client sees the
                // unmapped exception only as a generic fault.
                Assert.DoesNotContain("fallo interno", otra.Message);
            }
            finally
            {
                // Abort closes the client and the host at once, without waiting, even when an
                // assertion has failed.
                factory.Abort();
                host.Abort();
            }
        }
    }
}
