// Stand-in for the Trx framework (Trx.Communication.Channels.Sinks): written from this project's callers.
using System;
using Trx.Buffer;
using Trx.Messaging;

namespace Trx.Communication.Channels.Sinks
{
    /// <summary>
    /// Formats outgoing messages into buffers and parses incoming buffers into messages.
    /// </summary>
    public class MessageFormatterSink : ISink
    {
        public MessageFormatterSink(IMessageFormatter formatter)
        {
            Formatter = formatter;
        }

        public IMessageFormatter Formatter { get; private set; }

        public object Send(object message)
        {
            var msg = message as Message;
            if (msg == null)
                return message;
            IBuffer buffer = new SingleChunkBuffer();
            var context = new FormatterContext(buffer);
            Formatter.Format(msg, ref context);
            return buffer;
        }

        public void Receive(object data, Action<object> next)
        {
            IBuffer buffer = data as IBuffer ?? (data is byte[] bytes ? new SingleChunkBuffer(bytes) : null);
            if (buffer == null)
            {
                next(data);
                return;
            }
            var context = new ParserContext(buffer);
            next(Formatter.Parse(ref context));
        }

        public object Clone()
        {
            return new MessageFormatterSink(Formatter);
        }
    }
}
