// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
using System;
using System.Collections.Generic;

namespace Trx.Communication.Channels
{
    /// <summary>
    /// A step that messages pass through on their way out of a channel and back in.
    /// </summary>
    public interface ISink : ICloneable
    {
        /// <summary>Turns an outgoing message into what the next sink (toward the transport) takes.</summary>
        object Send(object message);

        /// <summary>Takes incoming data and hands each complete item on to next.</summary>
        void Receive(object data, Action<object> next);
    }

    /// <summary>
    /// The sinks of a channel. The first sink pushed is the nearest to the transport: outgoing
    /// messages go through the sinks from the last pushed to the first, incoming data the other way.
    /// </summary>
    public class Pipeline : ICloneable
    {
        private readonly List<ISink> _sinks = new List<ISink>();

        public void Push(ISink sink)
        {
            _sinks.Add(sink);
        }

        public int Count
        {
            get { return _sinks.Count; }
        }

        public object Send(object message)
        {
            for (int i = _sinks.Count - 1; i >= 0; i--)
                message = _sinks[i].Send(message);
            return message;
        }

        public void Receive(object data, Action<object> deliver)
        {
            Receive(0, data, deliver);
        }

        /// <summary>
        /// Passes context.ReceivedMessage through the sinks and leaves there what comes out; false
        /// when nothing came out (a sink is still waiting for more data).
        /// </summary>
        public bool Receive(PipelineContext context)
        {
            bool received = false;
            object data = context.ReceivedMessage;
            context.ReceivedMessage = null;
            Receive(0, data, item =>
            {
                context.ReceivedMessage = item;
                received = true;
            });
            return received;
        }

        private void Receive(int index, object data, Action<object> deliver)
        {
            if (index == _sinks.Count)
                deliver(data);
            else
                _sinks[index].Receive(data, item => Receive(index + 1, item, deliver));
        }

        /// <summary>A pipeline with clones of these sinks, so that no state is shared.</summary>
        public object Clone()
        {
            var clone = new Pipeline();
            foreach (ISink sink in _sinks)
                clone.Push((ISink)sink.Clone());
            return clone;
        }
    }

    /// <summary>What a channel hands to its pipeline.</summary>
    public class PipelineContext
    {
        public object ReceivedMessage { get; set; }
    }

    public interface IPipelineFactory
    {
        Pipeline GetPipeline();
    }

    /// <summary>Hands out clones of a model pipeline.</summary>
    public class ClonePipelineFactory : IPipelineFactory
    {
        private readonly Pipeline _pipeline;

        public ClonePipelineFactory(Pipeline pipeline)
        {
            _pipeline = pipeline;
        }

        public Pipeline GetPipeline()
        {
            return (Pipeline)_pipeline.Clone();
        }
    }
}
