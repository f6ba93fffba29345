// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System;

namespace Trx.Logging
{
    /// <summary>
    /// Turns a log message object into the text that is written.
    /// </summary>
    public interface IRenderer
    {
        string Render(DateTime dateTime, LogLevel level, object message);
    }
}
