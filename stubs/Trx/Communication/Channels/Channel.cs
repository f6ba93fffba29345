// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
using System;
using System.Threading;
using Trx.Coordination.TupleSpace;
using Trx.Logging;

namespace Trx.Communication.Channels
{
    public interface IChannel
    {
        string Name { get; set; }
    }

    /// <summary>A channel that can send a message to its peer.</summary>
    public interface ISenderChannel : IChannel
    {
        bool IsConnected { get; }

        ChannelRequestCtrl Send(object message);
    }

    /// <summary>
    /// What the polling channels (database, mail) share: the pipeline and tuple space they were
    /// built with, and a background thread that runs Poll from Connect until Disconnect.
    /// </summary>
    public abstract class PollingChannel
    {
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private Thread _poller;
        private ILogger _logger;

        protected PollingChannel(Pipeline pipeline, ITupleSpace<ReceiveDescriptor> tupleSpace, IMessagesIdentifier messagesIdentifier)
        {
            Pipeline = pipeline;
            TupleSpace = tupleSpace;
            MessagesIdentifier = messagesIdentifier;
        }

        public string Name { get; set; }

        public Pipeline Pipeline { get; private set; }

        public ITupleSpace<ReceiveDescriptor> TupleSpace { get; private set; }

        public IMessagesIdentifier MessagesIdentifier { get; private set; }

        public ILogger Logger
        {
            get { return _logger ?? (_logger = LogManager.GetLogger(GetType())); }
            set { _logger = value; }
        }

        public bool IsConnected
        {
            get { return _poller != null; }
        }

        public ChannelRequestCtrl Connect()
        {
            lock (_stop)
            {
                if (_poller == null)
                {
                    _stop.Reset();
                    _poller = new Thread(Poll) { IsBackground = true, Name = Name + " poller" };
                    _poller.Start();
                }
            }
            return ChannelRequestCtrl.Done(true);
        }

        public void Disconnect()
        {
            Thread poller;
            lock (_stop)
            {
                poller = _poller;
                _poller = null;
                _stop.Set();
            }
            if (poller != null && poller != Thread.CurrentThread)
                poller.Join();
        }

        /// <summary>True when Disconnect was asked, waiting at most milliseconds for it.</summary>
        protected bool Stopped(int milliseconds)
        {
            return _stop.WaitOne(milliseconds);
        }

        /// <summary>The poller thread's body: runs until Stopped says so.</summary>
        protected abstract void Poll();
    }

    /// <summary>Where a received message came from.</summary>
    public abstract class ChannelAddress
    {
    }

    /// <summary>The address of a message that came through a channel: that channel itself.</summary>
    public class ReferenceChannelAddress : ChannelAddress
    {
        public ReferenceChannelAddress(IChannel channel)
        {
            Channel = channel;
        }

        public IChannel Channel { get; private set; }
    }

    /// <summary>A message a channel received, put in the channel's tuple space.</summary>
    public class ReceiveDescriptor
    {
        public ReceiveDescriptor(object receivedMessage, ChannelAddress channelAddress)
        {
            ReceivedMessage = receivedMessage;
            ChannelAddress = channelAddress;
        }

        public object ReceivedMessage { get; private set; }

        public ChannelAddress ChannelAddress { get; private set; }
    }

    /// <summary>
    /// Tells how a channel request (connect, listen, send) ended.
    /// </summary>
    public class ChannelRequestCtrl
    {
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        public bool Completed { get; private set; }

        public bool Successful { get; private set; }

        public Exception Error { get; private set; }

        public void MarkAsCompleted(bool successful, Exception error = null)
        {
            Successful = successful;
            Error = error;
            Completed = true;
            _done.Set();
        }

        /// <summary>Waits until the request ends; true when it succeeded.</summary>
        public bool WaitCompletion()
        {
            _done.WaitOne();
            return Successful;
        }

        internal static ChannelRequestCtrl Done(bool successful, Exception error = null)
        {
            var ctrl = new ChannelRequestCtrl();
            ctrl.MarkAsCompleted(successful, error);
            return ctrl;
        }
    }
}
