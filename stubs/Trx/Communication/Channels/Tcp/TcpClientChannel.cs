// Stand-in for the Trx framework (Trx.Communication.Channels.Tcp): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Trx.Buffer;
using Trx.Coordination.TupleSpace;
using Trx.Logging;

namespace Trx.Communication.Channels.Tcp
{
    /// <summary>
    /// A TCP connection to a server. A received message that answers a pending request (same key
    /// from the messages identifier) completes that request; any other goes to the tuple space.
    /// </summary>
    public class TcpClientChannel : ISenderChannel
    {
        private readonly Pipeline _pipeline;
        private readonly Dictionary<object, KeyValuePair<Request, bool>> _pending = new Dictionary<object, KeyValuePair<Request, bool>>();
        private readonly object _sendLock = new object();
        private TcpClient _client;
        private NetworkStream _stream;
        private ILogger _logger;

        public TcpClientChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, IMessagesIdentifier messagesIdentifier)
        {
            _pipeline = pipeline;
            TupleSpace = tupleSpace;
            MessagesIdentifier = messagesIdentifier;
        }

        public string Name { get; set; }

        public string RemoteInterface { get; set; }

        public int Port { get; set; }

        public ITupleSpace<ReceiveDescriptor> TupleSpace { get; private set; }

        public IMessagesIdentifier MessagesIdentifier { get; private set; }

        public ILogger Logger
        {
            get { return _logger ?? (_logger = LogManager.GetLogger(typeof(TcpClientChannel))); }
            set { _logger = value; }
        }

        public bool IsConnected
        {
            get { return _client != null && _client.Connected; }
        }

        public ChannelRequestCtrl Connect()
        {
            try
            {
                var client = new TcpClient(RemoteInterface, Port);
                _client = client;
                _stream = client.GetStream();
                new Thread(() => ReceiveLoop(client)) { IsBackground = true, Name = Name + " receiver" }.Start();
                return ChannelRequestCtrl.Done(true);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Channel {0} cannot connect to {1}:{2}.", Name, RemoteInterface, Port), ex);
                return ChannelRequestCtrl.Done(false, ex);
            }
        }

        public void Disconnect()
        {
            TcpClient client = _client;
            _client = null;
            if (client != null)
                client.Close();
        }

        public ChannelRequestCtrl Send(object message)
        {
            try
            {
                Write(message);
                return ChannelRequestCtrl.Done(true);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Channel {0}: send failed.", Name), ex);
                return ChannelRequestCtrl.Done(false, ex);
            }
        }

        /// <summary>
        /// Sends a request whose response is awaited through the returned control's Request, up to
        /// timeout milliseconds. With sendLateResponseToTupleSpace a response that comes after the
        /// request expired goes to the tuple space; otherwise it is dropped.
        /// </summary>
        public SendRequestHandlerCtrl SendExpectingResponse(object message, int timeout, bool sendLateResponseToTupleSpace, object userData)
        {
            var request = new Request(message, timeout, userData);
            var ctrl = new SendRequestHandlerCtrl(request);
            object key = null;
            try
            {
                if (MessagesIdentifier == null)
                    throw new InvalidOperationException("A messages identifier is needed to pair responses with requests.");
                key = MessagesIdentifier.ComputeIdentifier(message);
                lock (_pending)
                    _pending[key] = new KeyValuePair<Request, bool>(request, sendLateResponseToTupleSpace);
                Write(message);
                ctrl.MarkAsCompleted(true);
            }
            catch (Exception ex)
            {
                if (key != null)
                    lock (_pending)
                        _pending.Remove(key);
                request.Cancel();
                ctrl.Message = ex.Message;
                ctrl.MarkAsCompleted(false, ex);
            }
            return ctrl;
        }

        private void Write(object message)
        {
            object data = _pipeline.Send(message);
            byte[] bytes = data as byte[] ?? (data is IBuffer buffer ? buffer.ToArray() : null);
            if (bytes == null)
                throw new InvalidOperationException("The pipeline did not turn the message into bytes.");
            NetworkStream stream = _stream;
            if (stream == null || !IsConnected)
                throw new InvalidOperationException(string.Format("Channel {0} is not connected.", Name));
            lock (_sendLock)
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }

        private void ReceiveLoop(TcpClient client)
        {
            var chunk = new byte[8192];
            try
            {
                NetworkStream stream = client.GetStream();
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    var data = new byte[read];
                    Array.Copy(chunk, data, read);
                    _pipeline.Receive(data, Deliver);
                }
            }
            catch (Exception ex)
            {
                if (_client == client)
                    Logger.Error(string.Format("Channel {0}: receive failed, closing the connection.", Name), ex);
            }
            client.Close();
        }

        private void Deliver(object item)
        {
            object message = item is IBuffer buffer ? buffer.ToString() : item;
            if (MessagesIdentifier != null)
            {
                object key = MessagesIdentifier.ComputeIdentifier(message);
                KeyValuePair<Request, bool> pending = default(KeyValuePair<Request, bool>);
                bool found;
                lock (_pending)
                    if (found = key != null && _pending.TryGetValue(key, out pending))
                        _pending.Remove(key);
                if (found && (pending.Key.SetResponse(message) || !pending.Value))
                    return;
            }
            TupleSpace.Write(new ReceiveDescriptor(message, new ReferenceChannelAddress(this)));
        }
    }
}
