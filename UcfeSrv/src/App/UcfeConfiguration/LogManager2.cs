using log4net.Appender;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Log helpers the server needs beside Trx.Logging's LogManager.
    /// </summary>
    internal static class LogManager2
    {
        /// <summary>
        /// Writes out what the buffered appenders still hold, before the server stops.
        /// </summary>
        public static void Flush()
        {
            foreach (var appender in log4net.LogManager.GetRepository().GetAppenders())
            {
                var flushable = appender as IFlushable;
                if (flushable != null)
                    flushable.Flush(5000);
            }
        }
    }
}
