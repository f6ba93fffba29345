using System;
using System.Threading;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Sinks;
using Trx.Communication.Channels.Sinks.Framing;
using Trx.Communication.Channels.Tcp;
using Trx.Coordination.TupleSpace;
using Trx.Messaging;
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Serves the ISO 8583 requests of the POS and ERP systems: on start it adds a pool of
    /// <see cref="PosErpProcessor"/> named after the service to the kernel and, when a port is set,
    /// listens on it; every request that comes in is processed by the pool and its response goes
    /// back through the connection it came from. Frames carry their length in seven ASCII digits,
    /// as the inbox service sends them; every field is text with a six-digit length.
    /// </summary>
    public class PosErpProcessorPoolService : TrxServiceBase
    {
        private TcpServerChannel _channel;
        private Thread _receiver;
        private volatile bool _running;

        public int PoolSize { get; set; } = 10;

        /// <summary>The TCP port to listen on; none when 0.</summary>
        public int Port { get; set; }

        /// <summary>Address to listen on; all interfaces when empty.</summary>
        public string LocalInterface { get; set; }

        /// <summary>Milliseconds a request waits for a free processor.</summary>
        public int Timeout { get; set; } = 30000;

        public PosErpProcessorPool Pool { get; private set; }

        protected override void ProtectedStart()
        {
            Pool = new PosErpProcessorPool(Name) { TrxService = this };
            Pool.Add(PoolSize);
            var kernel = BelreVex as UcfeKernel;
            if (kernel != null)
            {
                kernel.RemoveProcessorPool(Name);
                kernel.AddProcessorPool(Pool);
            }
            if (Port == 0)
                return;

            var pipeline = new Pipeline();
            pipeline.Push(new StringFrameLengthSink(7) { IncludeHeaderLength = false, MaxFrameLength = 2097159 });
            pipeline.Push(new MessageFormatterSink(new Iso8583MessageFormatter(GetFormatterDefinition())));
            var received = new TupleSpace<ReceiveDescriptor>();
            _channel = new TcpServerChannel(new Pipeline(), new ClonePipelineFactory(pipeline), received)
            {
                Name = Name,
                Port = Port,
                LocalInterface = LocalInterface
            };
            ChannelRequestCtrl listening = _channel.StartListening();
            if (!listening.WaitCompletion())
                throw new InvalidOperationException(string.Format("No se pudo escuchar en el puerto {0}.", Port), listening.Error);
            _running = true;
            _receiver = new Thread(() => Receive(received)) { IsBackground = true, Name = Name };
            _receiver.Start();
        }

        protected override void ProtectedStop()
        {
            _running = false;
            if (_channel != null)
                _channel.StopListening();
            if (_receiver != null)
                _receiver.Join();
            _channel = null;
            _receiver = null;
        }

        private void Receive(ITupleSpace<ReceiveDescriptor> received)
        {
            while (_running)
            {
                ReceiveDescriptor descriptor = received.Take(null, 500);
                if (descriptor != null)
                    ThreadPool.QueueUserWorkItem(state => Answer(descriptor));
            }
        }

        private void Answer(ReceiveDescriptor descriptor)
        {
            var request = descriptor.ReceivedMessage as Iso8583Message;
            var address = descriptor.ChannelAddress as ReferenceChannelAddress;
            var channel = address == null ? null : address.Channel as ISenderChannel;
            if (request == null || channel == null)
            {
                Logger.Warn(string.Format("[{0}] Mensaje recibido desconocido '{1}'.", Name, descriptor.ReceivedMessage));
                return;
            }
            try
            {
                Iso8583Message response = Pool.Process(Timeout, request, Name);
                if (response != null)
                    channel.Send(response);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("[{0}] Error procesando el mensaje {1}.", Name, request), ex);
            }
        }

        private static Iso8583FormatterDefinition GetFormatterDefinition()
        {
            var definition = new Iso8583FormatterDefinition();
            for (int field = 2; field <= 128; field++)
                definition.FieldsFormattersFactories[field] = new StringFieldFormatterFactory
                {
                    Encoder = new BinaryEncoderFactory(),
                    LengthManager = new VariableLengthManagerFactory { MaximumLength = 999999 }
                };
            return definition;
        }
    }
}
