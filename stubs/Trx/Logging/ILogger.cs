// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System;

namespace Trx.Logging
{
    public interface ILogger
    {
        string Name { get; }

        bool IsDebugEnabled();
        bool IsInfoEnabled();

        void Debug(object message);
        void Debug(object message, Exception cause);
        void Info(object message);
        void Info(object message, Exception cause);
        void Warn(object message);
        void Warn(object message, Exception cause);
        void Error(object message);
        void Error(object message, Exception cause);
    }
}
