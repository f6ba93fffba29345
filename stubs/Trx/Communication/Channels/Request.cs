// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
using System.Threading;

namespace Trx.Communication.Channels
{
    /// <summary>
    /// A message sent expecting a response: completed by the response, or expired after the timeout.
    /// </summary>
    public class Request
    {
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private readonly int _timeout;

        public Request(object sentMessage, int timeout, object userData)
        {
            SentMessage = sentMessage;
            UserData = userData;
            _timeout = timeout;
        }

        public object SentMessage { get; private set; }

        public object UserData { get; private set; }

        public object ReceivedMessage { get; private set; }

        public bool IsCancelled { get; private set; }

        public bool IsExpired { get; private set; }

        /// <summary>Waits for the response up to the timeout; true when it came.</summary>
        public bool WaitResponse()
        {
            if (!_done.WaitOne(_timeout))
            {
                lock (_done)
                    if (ReceivedMessage == null && !IsCancelled)
                        IsExpired = true;
            }
            return ReceivedMessage != null;
        }

        public void Cancel()
        {
            lock (_done)
            {
                if (ReceivedMessage != null)
                    return;
                IsCancelled = true;
            }
            _done.Set();
        }

        /// <summary>False when the request had already expired or been cancelled.</summary>
        internal bool SetResponse(object message)
        {
            lock (_done)
            {
                if (IsExpired || IsCancelled)
                    return false;
                ReceivedMessage = message;
            }
            _done.Set();
            return true;
        }
    }

    /// <summary>How sending a request ended; the request itself waits for the response.</summary>
    public class SendRequestHandlerCtrl : ChannelRequestCtrl
    {
        public SendRequestHandlerCtrl(Request request)
        {
            Request = request;
        }

        public Request Request { get; private set; }

        /// <summary>Text of the failure, when the send failed.</summary>
        public string Message { get; set; }
    }
}
