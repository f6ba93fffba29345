// Stand-in for the Trx framework (Trx.Communication.Channels.Tcp): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Trx.Coordination.TupleSpace;
using Trx.Logging;

namespace Trx.Communication.Channels.Tcp
{
    /// <summary>
    /// Listens on a TCP port. Every accepted connection becomes a TcpSessionChannel with its own
    /// pipeline (from the factory when there is one); what it receives goes to this channel's
    /// tuple space, addressed to the session, which replies go back through.
    /// </summary>
    public class TcpServerChannel : IChannel
    {
        private readonly Pipeline _pipeline;
        private readonly IPipelineFactory _pipelineFactory;
        private readonly List<TcpSessionChannel> _sessions = new List<TcpSessionChannel>();
        private TcpListener _listener;

        public TcpServerChannel(Pipeline pipeline, IPipelineFactory pipelineFactory, ITupleSpace<ReceiveDescriptor> tupleSpace)
        {
            _pipeline = pipeline;
            _pipelineFactory = pipelineFactory;
            TupleSpace = tupleSpace;
            AddressFamily = AddressFamily.InterNetwork;
            Logger = LogManager.GetLogger(typeof(TcpServerChannel));
        }

        public string Name { get; set; }

        public int Port { get; set; }

        /// <summary>Address to listen on; all interfaces when empty.</summary>
        public string LocalInterface { get; set; }

        public AddressFamily AddressFamily { get; set; }

        public ITupleSpace<ReceiveDescriptor> TupleSpace { get; private set; }

        public ILogger Logger { get; set; }

        public bool IsListening
        {
            get { return _listener != null; }
        }

        public ChannelRequestCtrl StartListening()
        {
            try
            {
                lock (_sessions)
                {
                    if (_listener != null)
                        return ChannelRequestCtrl.Done(true);
                    IPAddress address = string.IsNullOrEmpty(LocalInterface)
                        ? (AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any)
                        : IPAddress.Parse(LocalInterface);
                    var listener = new TcpListener(address, Port);
                    listener.Start();
                    _listener = listener;
                    new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = Name + " listener" }.Start();
                }
                return ChannelRequestCtrl.Done(true);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Channel {0} cannot listen on port {1}.", Name, Port), ex);
                return ChannelRequestCtrl.Done(false, ex);
            }
        }

        public void StopListening()
        {
            TcpListener listener;
            TcpSessionChannel[] sessions;
            lock (_sessions)
            {
                listener = _listener;
                _listener = null;
                sessions = _sessions.ToArray();
                _sessions.Clear();
            }
            if (listener != null)
                listener.Stop();
            foreach (TcpSessionChannel session in sessions)
                session.Close();
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // The listener was stopped.
                }

                var session = new TcpSessionChannel(client, _pipelineFactory != null ? _pipelineFactory.GetPipeline() : _pipeline,
                    TupleSpace, Logger) { Name = Name };
                lock (_sessions)
                {
                    if (_listener != listener)
                    {
                        session.Close();
                        return;
                    }
                    _sessions.Add(session);
                }
                session.Start(() => { lock (_sessions) _sessions.Remove(session); });
            }
        }
    }

    /// <summary>
    /// One accepted TCP connection: sends through its pipeline, and writes what it receives to the
    /// tuple space. A frame that no sink turned into a message is handed on as text.
    /// </summary>
    public class TcpSessionChannel : ISenderChannel
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly Pipeline _pipeline;
        private readonly ITupleSpace<ReceiveDescriptor> _tupleSpace;
        private readonly ILogger _logger;
        private readonly object _sendLock = new object();
        private volatile bool _connected = true;

        public TcpSessionChannel(TcpClient client, Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, ILogger logger)
        {
            _client = client;
            _stream = client.GetStream();
            _pipeline = pipeline;
            _tupleSpace = tupleSpace;
            _logger = logger;
        }

        public string Name { get; set; }

        public bool IsConnected
        {
            get { return _connected; }
        }

        public ChannelRequestCtrl Send(object message)
        {
            try
            {
                object data = _pipeline.Send(message);
                byte[] bytes = data as byte[] ?? (data is Buffer.IBuffer buffer ? buffer.ToArray() : null);
                if (bytes == null)
                    throw new InvalidOperationException("The pipeline did not turn the message into bytes.");
                lock (_sendLock)
                {
                    _stream.Write(bytes, 0, bytes.Length);
                    _stream.Flush();
                }
                return ChannelRequestCtrl.Done(true);
            }
            catch (Exception ex)
            {
                if (ex is System.IO.IOException || ex is ObjectDisposedException)
                    Close();
                _logger.Error(string.Format("Channel {0}: send failed.", Name), ex);
                return ChannelRequestCtrl.Done(false, ex);
            }
        }

        internal void Start(Action closed)
        {
            new Thread(() =>
            {
                ReceiveLoop();
                closed();
            }) { IsBackground = true, Name = Name + " session" }.Start();
        }

        private void ReceiveLoop()
        {
            var chunk = new byte[8192];
            try
            {
                int read;
                while (_connected && (read = _stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    var data = new byte[read];
                    Array.Copy(chunk, data, read);
                    _pipeline.Receive(data, item => _tupleSpace.Write(new ReceiveDescriptor(
                        item is Buffer.IBuffer buffer ? buffer.ToString() : item, new ReferenceChannelAddress(this))));
                }
            }
            catch (Exception ex)
            {
                if (_connected)
                    _logger.Error(string.Format("Channel {0}: receive failed, closing the connection.", Name), ex);
            }
            Close();
        }

        public void Close()
        {
            _connected = false;
            _client.Close();
        }
    }
}
