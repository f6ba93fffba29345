using System;
using System.Collections.Generic;
using System.Threading;
using Trx.Messaging;

namespace BelreVex
{
    /// <summary>
    /// A message that travels through a tuple space of the kernel: what it carries, the context it
    /// was written under (InputContext) and the context where its answer is expected
    /// (OutputContext).
    /// </summary>
    public class TrxServiceMessage
    {
        public TrxServiceMessage(object context, object message)
        {
            InputContext = context;
            Message = message;
        }

        public object InputContext { get; private set; }

        public object OutputContext { get; set; }

        public object Message { get; private set; }
    }

    /// <summary>A message to send to a channel address: the answer to what came from there.</summary>
    public class MessageToAddress
    {
        public MessageToAddress(object message, Trx.Communication.Channels.ChannelAddress channelAddress)
        {
            Message = message;
            ChannelAddress = channelAddress;
        }

        public object Message { get; private set; }

        public Trx.Communication.Channels.ChannelAddress ChannelAddress { get; private set; }
    }

    /// <summary>Where a value written to a tuple space stands until it is taken or expires.</summary>
    public interface IContext<T>
    {
        object Name { get; }

        T Value { get; }
    }

    /// <summary>
    /// A named tuple space of the kernel: messages are written under a context and taken from it
    /// in the order they came; a message not taken within its time to live is dropped.
    /// </summary>
    public interface IBelreVexTupleSpace
    {
        string Name { get; }

        IContext<TrxServiceMessage> Write(TrxServiceMessage message, int ttl, object context);

        /// <summary>The oldest live message of the context, waiting up to timeout ms; null when none came.</summary>
        TrxServiceMessage Take(object context, int timeout);
    }

    /// <summary>Handles the messages a service takes from a tuple space.</summary>
    public interface IProcessor
    {
        ITrxService TrxService { get; set; }

        MessageSecuritySchema MessageSecuritySchema { get; set; }

        void Process(IBelreVexTupleSpace tupleSpace, TrxServiceMessage message, int timeInTupleSpace, int ttl);
    }

    public class BelreVexTupleSpace : IBelreVexTupleSpace
    {
        private class Entry : IContext<TrxServiceMessage>
        {
            public object Name { get; set; }
            public TrxServiceMessage Value { get; set; }
            public DateTime Expires;
        }

        private readonly LinkedList<Entry> _entries = new LinkedList<Entry>();

        public BelreVexTupleSpace(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IContext<TrxServiceMessage> Write(TrxServiceMessage message, int ttl, object context)
        {
            var entry = new Entry { Name = context, Value = message, Expires = DateTime.UtcNow.AddMilliseconds(ttl) };
            lock (_entries)
            {
                _entries.AddLast(entry);
                Monitor.PulseAll(_entries);
            }
            return entry;
        }

        public TrxServiceMessage Take(object context, int timeout)
        {
            DateTime limit = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_entries)
            {
                while (true)
                {
                    for (LinkedListNode<Entry> node = _entries.First; node != null;)
                    {
                        LinkedListNode<Entry> next = node.Next;
                        if (node.Value.Expires < DateTime.UtcNow)
                            _entries.Remove(node);
                        else if (Equals(node.Value.Name, context))
                        {
                            _entries.Remove(node);
                            return node.Value.Value;
                        }
                        node = next;
                    }
                    int wait = (int)(limit - DateTime.UtcNow).TotalMilliseconds;
                    if (wait <= 0 || !Monitor.Wait(_entries, wait))
                        return null;
                }
            }
        }
    }
}
