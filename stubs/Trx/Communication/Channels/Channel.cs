// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
using System;
using System.Threading;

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
