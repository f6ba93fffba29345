using System;
using Trx.Logging;

namespace BelreVex
{
    /// <summary>
    /// A part of the server that the kernel starts and stops: a task, a channel, a hosted web
    /// service.
    /// </summary>
    public interface ITrxService
    {
        int Id { get; set; }

        string Name { get; set; }

        TrxServiceState State { get; }

        DateTime StateDate { get; }

        string LoggerName { get; set; }

        ILogger Logger { get; set; }

        /// <summary>
        /// The kernel the service was added to.
        /// </summary>
        BelreVex BelreVex { get; set; }

        void Start();

        void Stop();
    }
}
