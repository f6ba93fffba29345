/*
 * Drives the POS/ERP listener end to end over TCP. Enviar swaps the process-wide settings and
 * factories for ones that use an unreachable connection string and initialises DAL and BRL from
 * them. It then starts a one-worker pool service on a free loopback port and sends one ISO 8583
 * message through a client channel with a length-prefixed string frame and binary variable-length
 * fields 2 to 128. It waits for a single reply, returns it and restores every global in finally.
 * Solicitud builds requests whose fields carry fixed text, and the tests check the reply's message
 * type, field 39 and field 63.
 */
using System.Net;
using System.Net.Sockets;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Dal;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Sinks;
using Trx.Communication.Channels.Sinks.Framing;
using Trx.Communication.Channels.Tcp;
using Trx.Coordination.TupleSpace;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// ISO 8583 requests of a POS sent over TCP to the listener of PosErpProcessorPoolService, with
    /// the parameters handed to ParametrosManager as the server's own code does; the database is a
    /// SQL Server that cannot be reached, and no licence is loaded.
    /// </summary>
    [Collection("CoreTasks global settings")]
    public class PosErpListenerTests
    {
        private static Iso8583Message Enviar(Iso8583Message solicitud)
        {
            // These are static and shared, so they are saved here and put back in finally; the
            // collection keeps other tests from running meanwhile.
            var settingsAnteriores = UcfeInfo.Settings;
            var dalAnterior = DalFactoryProvider.Factory;
            var serviciosAnteriores = ServicesFactoryProvider.Factory;
            UcfeInfo.Settings = new UcfeSettings { ConnectionString = UcfeSuite.Tests.Ops.MonitorServicesTests.Unreachable, ServicesFactoryTypeName = string.Empty, DalFactoryTypeName = string.Empty };
            // The factories are cleared before InitializeDalAndBrl runs with the new settings; the
            // saved originals are restored in finally.
            DalFactoryProvider.Factory = null;
            ServicesFactoryProvider.Factory = null;
            InitializationUtils.InitializeDalAndBrl();
            // An empty Parametros is set for the service, and finally sets it back to null so
            // nothing carries over to later tests.
            ParametrosManager.GetInstance().SetParametros(new Parametros());
            // Binding to port 0 and stopping at once gives a port the OS had free, which the
            // service then listens on.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            var servicio = new PosErpProcessorPoolService { Name = "PosErp", Port = puerto, LocalInterface = "127.0.0.1", PoolSize = 1 };
            TcpClientChannel cliente = null;
            try
            {
                servicio.Start();
                var pipeline = new Pipeline();
                // The client's framing has to match the server's, or the server cannot split the
                // byte stream into messages.
                pipeline.Push(new StringFrameLengthSink(7) { IncludeHeaderLength = false, MaxFrameLength = 2097159 });
                var definicion = new Iso8583FormatterDefinition();
                // Every field from 2 to 128 is binary-encoded variable-length text, so any field
                // Solicitud adds can be written and fields 39 and 63 of the reply read back as
                // strings.
                for (int campo = 2; campo <= 128; campo++)
                    definicion.FieldsFormattersFactories[campo] = new StringFieldFormatterFactory
                    {
                        Encoder = new BinaryEncoderFactory(),
                        LengthManager = new VariableLengthManagerFactory { MaximumLength = 999999 }
                    };
                pipeline.Push(new MessageFormatterSink(new Iso8583MessageFormatter(definicion)));
                // Messages the channel receives are placed in this tuple space; Take below waits
                // up to a minute for one.
                var recibidos = new TupleSpace<ReceiveDescriptor>();
                cliente = new TcpClientChannel(pipeline, recibidos, null) { Name = "POS", RemoteInterface = "127.0.0.1", Port = puerto };
                // WaitCompletion returns whether the connect or send finished successfully, so a
                // refused connection fails here rather than at Take.
                Assert.True(cliente.Connect().WaitCompletion());
                Assert.True(cliente.Send(solicitud).WaitCompletion());
                ReceiveDescriptor respuesta = recibidos.Take(null, 60000);
                Assert.NotNull(respuesta);
                return (Iso8583Message)respuesta.ReceivedMessage;
            }
            finally
            {
                // cliente is still null if Start or the channel setup threw, so it is only
                // disconnected when it exists.
                if (cliente != null)
                    cliente.Disconnect();
                servicio.Stop();
                // Globals are restored after the service stops, so no worker can still be using
                // the test settings.
                ParametrosManager.GetInstance().SetParametros(null);
                UcfeInfo.Settings = settingsAnteriores;
                DalFactoryProvider.Factory = dalAnterior;
                ServicesFactoryProvider.Factory = serviciosAnteriores;
            }
        }

        private static Iso8583Message Solicitud(CfeMessageTypes tipo, params int[] campos)
        {
            // The message type identifier is the numeric value of the CfeMessageTypes member.
            var solicitud = new Iso8583Message((int)tipo);
            // Fields 41 and 42 get CAJA1 and COMERCIO1; any other field gets REQ followed by its
            // number, so field 11 carries REQ11.
            foreach (int campo in campos)
                solicitud.Fields.Add(campo, campo == 41 ? "CAJA1" : campo == 42 ? "COMERCIO1" : "REQ" + campo);
            return solicitud;
        }

        [Fact]
        public void ARequestWithoutAServiceGetsItsInvalidFunctionResponse()
        {
            Iso8583Message respuesta = Enviar(Solicitud(CfeMessageTypes.SolicitudNoSoportada, 11, 41, 42));

            // A message type with no service behind it is answered with response code 01 and this
            // text in field 63.
            Assert.Equal(201, respuesta.MessageTypeIdentifier);
            Assert.Equal("01", respuesta[39].ToString());
            Assert.Equal("Identificador de mensaje/función inválido.", respuesta[63].ToString());
        }

        [Fact]
        public void ARequestMissingAMandatoryFieldGetsTheInvalidFormatResponse()
        {
            // Field 12 is left out of a connection registration, so validation fails before any
            // database access and field 63 names field 12.
            Iso8583Message respuesta = Enviar(Solicitud(CfeMessageTypes.RegistroConexion, 11, 13, 41, 42));

            Assert.Equal(101, respuesta.MessageTypeIdentifier);
            Assert.Equal("12", respuesta[39].ToString());
            Assert.StartsWith("El campo 12:", respuesta[63].ToString());
        }

        [Fact]
        public void AConnectionRegisteredWhileTheDatabaseIsDownGetsTheUnexpectedErrorResponse()
        {
            // With every field present the request passes validation and reaches the database,
            // which cannot be reached, giving code 96.
            Iso8583Message respuesta = Enviar(Solicitud(CfeMessageTypes.RegistroConexion, 11, 12, 13, 41, 42));

            Assert.Equal(101, respuesta.MessageTypeIdentifier);
            Assert.Equal("96", respuesta[39].ToString());
        }
    }
}
