// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System;

namespace Trx.Logging
{
    /// <summary>
    /// Entry point of logging: hands out loggers from the configured factory (log4net by default).
    /// </summary>
    public static class LogManager
    {
        public const string RootLoggerName = "root";

        private static LoggerFactory _loggerFactory;

        private static string _domain;

        /// <summary>
        /// Name of the application the logs belong to, set by the hosting program; log4net layouts
        /// show it as %property{Domain}.
        /// </summary>
        public static string Domain
        {
            get { return _domain; }
            set
            {
                _domain = value;
                log4net.GlobalContext.Properties["Domain"] = value;
            }
        }

        public static IRenderer Renderer { get; set; }

        public static LoggerFactory LoggerFactory
        {
            get { return _loggerFactory ?? (_loggerFactory = new Log4NetLoggerFactory()); }
            set { _loggerFactory = value; }
        }

        public static ILogger GetLogger()
        {
            return GetLogger(RootLoggerName);
        }

        public static ILogger GetLogger(string name)
        {
            return LoggerFactory.GetLogger(string.IsNullOrEmpty(name) ? RootLoggerName : name);
        }

        public static ILogger GetLogger(Type type)
        {
            return GetLogger(type == null ? null : type.ToString());
        }

        internal static object Render(LogLevel level, object message)
        {
            IRenderer renderer = Renderer;
            return renderer == null ? message : renderer.Render(DateTime.Now, level, message);
        }
    }
}
