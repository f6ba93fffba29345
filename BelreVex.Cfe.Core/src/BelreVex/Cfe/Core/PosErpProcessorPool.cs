using System;
using System.Collections.Generic;
using System.Threading;
using Trx.Messaging;
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// A named set of POS/ERP processors that share the requests of their callers: each request
    /// takes a free processor, waiting for one up to the given timeout, and gives it back when done.
    /// </summary>
    public class PosErpProcessorPool
    {
        private readonly Queue<PosErpProcessor> _free = new Queue<PosErpProcessor>();

        public PosErpProcessorPool(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public MessageSecuritySchema MessageSecuritySchema { get; set; }

        /// <summary>
        /// The service the processors log through; a pool created without one (the kernel's
        /// default pool) gets a service of its own, named after the pool.
        /// </summary>
        public ITrxService TrxService { get; set; }

        public int PoolSize { get; private set; }

        /// <summary>Adds count processors to the pool.</summary>
        public void Add(int count)
        {
            if (TrxService == null)
                TrxService = new PoolTrxService { Name = Name };
            for (int i = 0; i < count; i++)
            {
                var processor = new PosErpProcessor { MessageSecuritySchema = MessageSecuritySchema, TrxService = TrxService };
                lock (_free)
                {
                    _free.Enqueue(processor);
                    PoolSize++;
                    Monitor.Pulse(_free);
                }
            }
        }

        /// <summary>
        /// Processes the request with the first free processor and returns its response (null for
        /// the message types that get none). Throws TimeoutException when no processor became free
        /// within timeout milliseconds.
        /// </summary>
        public Iso8583Message Process(int timeout, Iso8583Message message, string source)
        {
            PosErpProcessor processor;
            lock (_free)
            {
                DateTime limit = DateTime.UtcNow.AddMilliseconds(timeout);
                while (_free.Count == 0)
                {
                    int wait = (int)(limit - DateTime.UtcNow).TotalMilliseconds;
                    if (wait <= 0 || !Monitor.Wait(_free, wait))
                        throw new TimeoutException(string.Format("No hay procesadores libres en el pool {0}.", Name));
                }
                processor = _free.Dequeue();
            }
            try
            {
                return processor.Process(message, source);
            }
            finally
            {
                lock (_free)
                {
                    _free.Enqueue(processor);
                    Monitor.Pulse(_free);
                }
            }
        }

        private class PoolTrxService : TrxServiceBase
        {
        }
    }
}
