// Stand-in for the Trx framework (Trx.Coordination.TupleSpace): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Trx.Coordination.TupleSpace
{
    /// <summary>
    /// A shared store where producers write tuples and consumers take them, waiting when needed.
    /// </summary>
    public interface ITupleSpace<T> where T : class
    {
        void Write(T tuple);

        /// <summary>
        /// Removes and returns the oldest tuple that matches the template (any tuple when the
        /// template is null), waiting up to timeout milliseconds; null when none came.
        /// </summary>
        T Take(T template, int timeout);
    }

    public class TupleSpace<T> : ITupleSpace<T> where T : class
    {
        private readonly LinkedList<T> _tuples = new LinkedList<T>();

        public void Write(T tuple)
        {
            if (tuple == null)
                throw new ArgumentNullException("tuple");
            lock (_tuples)
            {
                _tuples.AddLast(tuple);
                Monitor.PulseAll(_tuples);
            }
        }

        public T Take(T template, int timeout)
        {
            DateTime limit = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_tuples)
            {
                while (true)
                {
                    for (LinkedListNode<T> node = _tuples.First; node != null; node = node.Next)
                    {
                        if (template == null || template.Equals(node.Value))
                        {
                            _tuples.Remove(node);
                            return node.Value;
                        }
                    }

                    int wait = (int)(limit - DateTime.UtcNow).TotalMilliseconds;
                    if (wait <= 0 || !Monitor.Wait(_tuples, wait))
                        return null;
                }
            }
        }
    }
}
