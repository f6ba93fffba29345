// Stand-in for the Trx framework (Trx.Logging): written from this project's callers.
using System;
using System.Configuration;
using System.IO;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Trx.Logging
{
    /// <summary>
    /// Loggers backed by log4net. The configuration is read once, on the first logger asked for:
    /// from ConfigFile when it names an existing file, else from the application's config file;
    /// with neither, Info and above go to the console.
    /// </summary>
    public class Log4NetLoggerFactory : LoggerFactory
    {
        private readonly object _sync = new object();
        private bool _configured;

        public string ConfigFile { get; set; }

        public override ILogger GetLogger(string name)
        {
            lock (_sync)
            {
                if (!_configured)
                {
                    _configured = true;
                    if (!string.IsNullOrEmpty(ConfigFile) && File.Exists(ConfigFile))
                        XmlConfigurator.ConfigureAndWatch(new FileInfo(ConfigFile));
                    else if (ConfigurationManager.GetSection("log4net") != null)
                        XmlConfigurator.Configure();
                    else
                    {
                        var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                        var appender = new ConsoleAppender { Layout = layout };
                        BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Log4NetLoggerFactory).Assembly), appender);
                        ((Hierarchy)log4net.LogManager.GetRepository(typeof(Log4NetLoggerFactory).Assembly)).Root.Level = Level.Info;
                    }
                }
            }

            return new Log4NetLogger(log4net.LogManager.GetLogger(typeof(Log4NetLoggerFactory).Assembly, name));
        }

        private sealed class Log4NetLogger : ILogger
        {
            private readonly log4net.ILog _log;

            public Log4NetLogger(log4net.ILog log)
            {
                _log = log;
            }

            public string Name
            {
                get { return _log.Logger.Name; }
            }

            public bool IsDebugEnabled() { return _log.IsDebugEnabled; }
            public bool IsInfoEnabled() { return _log.IsInfoEnabled; }

            public void Debug(object message) { if (_log.IsDebugEnabled) _log.Debug(LogManager.Render(LogLevel.Debug, message)); }
            public void Debug(object message, Exception cause) { if (_log.IsDebugEnabled) _log.Debug(LogManager.Render(LogLevel.Debug, message), cause); }
            public void Info(object message) { if (_log.IsInfoEnabled) _log.Info(LogManager.Render(LogLevel.Info, message)); }
            public void Info(object message, Exception cause) { if (_log.IsInfoEnabled) _log.Info(LogManager.Render(LogLevel.Info, message), cause); }
            public void Warn(object message) { if (_log.IsWarnEnabled) _log.Warn(LogManager.Render(LogLevel.Warn, message)); }
            public void Warn(object message, Exception cause) { if (_log.IsWarnEnabled) _log.Warn(LogManager.Render(LogLevel.Warn, message), cause); }
            public void Error(object message) { if (_log.IsErrorEnabled) _log.Error(LogManager.Render(LogLevel.Error, message)); }
            public void Error(object message, Exception cause) { if (_log.IsErrorEnabled) _log.Error(LogManager.Render(LogLevel.Error, message), cause); }
        }
    }
}
