/*
 * Stands in for the entity services server with an in-process WCF host, so a client-side branch
 * lookup can be checked end to end. ServidorDeEntidades accepts any message through the catch-all
 * contract, records its action, reads the requested id from the body and answers with a serialized
 * branch. The test writes a client configuration that points at that host and installs a
 * WcfServicesFactory built from it as the global services factory. It then calls Sucursal.Get and
 * checks the action the server saw and the fields that came back. The previous global factory is
 * put back afterwards.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    [ServiceContract]
    public interface IServidorDeMensajes
    {
        /// <summary>
        /// Action and ReplyAction set to "*" make this one operation receive every message,
        /// whatever its action, so the host does not need the client's contract type.
        /// </summary>
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Procesar(Message pedido);
    }

    /// <summary>
    /// Test double of the server side of IEntityServices: answers GetSucursal with a branch whose
    /// Id is the one asked for, and records the action it received.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, AddressFilterMode = AddressFilterMode.Any, IncludeExceptionDetailInFaults = true)]
    public class ServidorDeEntidades : IServidorDeMensajes
    {
        /// <summary>
        /// Written on the service thread while the request is handled, and read by the test once
        /// the reply has arrived.
        /// </summary>
        public string UltimaAccion;

        public Message Procesar(Message pedido)
        {
            UltimaAccion = pedido.Headers.Action;
            XNamespace ns = "http://tempuri.org/";
            // The body root is the operation's wrapper element, and its child named id holds the
            // requested number. A request without that child, or with a value that is not a
            // number, fails here.
            var cuerpo = (XElement)XNode.ReadFrom(pedido.GetReaderAtBodyContents());
            var sucursal = new Sucursal(int.Parse(cuerpo.Element(ns + "id").Value)) { Name = "Casa central", CodigoComercio = "C01" };
            // The reply action is the request action plus "Response", the default WCF naming for
            // replies, so the client accepts it as the answer to its call.
            return Message.CreateMessage(pedido.Version, UltimaAccion + "Response", new Respuesta(sucursal));
        }

        private class Respuesta : BodyWriter
        {
            private readonly Sucursal _sucursal;

            /// <summary>
            /// Passing true marks the body as buffered, so the reply message can be written more
            /// than once.
            /// </summary>
            public Respuesta(Sucursal sucursal) : base(true)
            {
                _sucursal = sucursal;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                // The wrapper is named after the operation plus Response, and the result after the
                // operation plus Result. This is the shape a default data contract client unwraps
                // into the return value.
                writer.WriteStartElement("GetSucursalResponse", "http://tempuri.org/");
                new DataContractSerializer(typeof(Sucursal), "GetSucursalResult", "http://tempuri.org/").WriteObject(writer, _sucursal);
                writer.WriteEndElement();
            }
        }
    }

    [Collection(ServiciosWcfLocales.Nombre)]
    public class EntityServicesTests
    {
        [Fact]
        public void EntityGetReachesTheServerContractThroughTheConfiguredFactory()
        {
            // PuertoLibre finds a free loopback port, so the host does not clash with anything
            // already listening.
            var address = new Uri("http://127.0.0.1:" + MapExceptionToFaultTests.PuertoLibre() + "/EntityServices");
            var servidor = new ServidorDeEntidades();
            var host = new ServiceHost(servidor, address);
            // The empty relative address makes the endpoint listen on the base address itself.
            host.AddServiceEndpoint(typeof(IServidorDeMensajes), new BasicHttpBinding(), "");
            host.Open();
            // The client endpoint uses a plain basic HTTP binding, so its message format matches
            // the host's BasicHttpBinding endpoint.
            string configuracion =
                "<?xml version=\"1.0\"?><configuration><system.serviceModel>" +
                "<bindings><basicHttpBinding><binding name=\"basica\" /></basicHttpBinding></bindings>" +
                "<client><endpoint name=\"EntityServices\" address=\"" + address + "\" binding=\"basicHttpBinding\" bindingConfiguration=\"basica\" contract=\"BelreVex.Cfe.Common.Services.IEntityServices\" /></client>" +
                "</system.serviceModel></configuration>";
            // Saved so it can be restored in finally, because other tests read the same static
            // factory.
            var anterior = ServicesFactoryProvider.Factory;
            var factory = new WcfServicesFactory(configuracion, "Prueba local");
            ServicesFactoryProvider.Factory = factory;
            try
            {
                // The server echoes the requested id, so the 7 coming back as Id shows the request
                // body reached the server intact.
                Sucursal sucursal = Sucursal.Get(7);

                Assert.Equal("http://tempuri.org/IEntityServices/GetSucursal", servidor.UltimaAccion);
                Assert.Equal(7, sucursal.Id);
                Assert.Equal("Casa central", sucursal.Name);
            }
            finally
            {
                // The global factory is restored before its replacement is disposed. Abort closes
                // the host at once instead of waiting for open calls.
                ServicesFactoryProvider.Factory = anterior;
                factory.Dispose();
                host.Abort();
            }
        }
    }
}
