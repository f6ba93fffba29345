/*
 * Wraps one log4net logger named "GestionCFE" in a lazily created shared instance. Callers use the
 * Log overloads, which turn the message and exception into text and then hand it to a helper for
 * the chosen LogType. Each helper checks whether that level is enabled, refreshes the per-thread
 * MDC values (user, client IP, thread id) through SetAttributes, and then writes. Any exception
 * raised while writing is caught and discarded, so logging never throws to the caller.
 */
namespace Cylarix.GestionUcfe.Logging
{
    using System;
    using System.Text;
    using System.Web;
    using System.Threading;
    using log4net;

    using log4net.Config;

    public class Logger
    {
        /// <summary>
        /// Stays null until Instance is first read; after that the same object is returned every
        /// time.
        /// </summary>
        private static Logger _Instance;
        private ILog logger = null;

        private Logger()
        {

            // With no arguments, log4net reads its settings from the application's configuration
            // file; this runs once, when the single instance is built.
            XmlConfigurator.Configure();


            logger = log4net.LogManager.GetLogger("GestionCFE");

        }

        public static Logger Instance
        {
            get
            {
                // The first caller builds the logger, and with it configures log4net; later calls
                // reuse that object.
                if (_Instance == null)
                {
                    _Instance = new Logger();
                }

                return _Instance;
            }
        }

        private void LogError(ILog iLogger, string msg, Exception ex)
        {
            try
            {
                // SetAttributes runs only after the level check, so levels that are turned off
                // skip the MDC work entirely.
                if (iLogger.IsErrorEnabled)
                {
                    SetAttributes();
                    iLogger.Error(msg, ex);
                }
            }
            catch
            {
            }
        }

        private void LogInfo(ILog iLogger, String msg)
        {
            try
            {
                if (iLogger.IsInfoEnabled)
                {
                    SetAttributes();
                    iLogger.Info(msg);
                }
            }
            catch
            {
            }
        }

        private void LogWarning(ILog iLogger, String msg)
        {
            try
            {
                if (iLogger.IsWarnEnabled)
                {
                    SetAttributes();
                    iLogger.Warn(msg);
                }
            }
            catch
            {
            }
        }

        private void LogDebug(ILog iLogger, String msg)
        {
            try
            {
                if (iLogger.IsDebugEnabled)
                {
                    SetAttributes();
                    iLogger.Debug(msg);
                }
            }
            catch
            {
            }
        }

        private void LogFatal(ILog iLogger, string msg, Exception ex)
        {
            try
            {
                if (iLogger.IsFatalEnabled)
                {
                    SetAttributes();
                    iLogger.Fatal(msg, ex);
                }
            }
            catch
            {
            }
        }

        public void Log(LogType type, Exception ex)
        {
            this.Log(type, string.Empty, ex);
        }

        public void Log(LogType type, string msg)
        {
            this.Log(type, msg, null);
        }

        /// <summary>
        /// Guarda el log con el nombre del sistema como categoría
        /// </summary>
        /// <param name="type">Nivel de log</param>
        /// <param name="msg">Mensaje del log</param>
        /// <param name="ex">Error en caso de existir </param>
        public void Log(LogType type, string msg, Exception ex)
        {
            // Nothing is written if GetLogger left the field null.
            if (logger != null)
            {
                string logMessage = GetLogMessage(msg, ex);

                switch (type)
                {
                    case LogType.Warning:
                        LogWarning(logger, logMessage);
                        break;
                    case LogType.Info:
                        LogInfo(logger, logMessage);
                        break;
                    case LogType.Error:
                        // Error and Critical also pass ex to log4net on its own, besides the text
                        // built by GetLogMessage; Warning, Info and Debug keep only the text.
                        LogError(logger, logMessage, ex);
                        break;
                    case LogType.Debug:
                        LogDebug(logger, logMessage);
                        break;
                    case LogType.Critical:
                        LogFatal(logger, logMessage, ex);
                        break;
                    // Any other LogType value writes nothing.
                    default:
                        break;
                }
            }
        }

        private string GetLogMessage(string msg, Exception ex)
        {
            // Example: msg "Saving" and ex.Message "Timeout" give "Saving - Timeout" with the
            // stack trace appended directly after it. If ex.Message is empty, only msg is kept,
            // which may leave an empty string. With no exception, msg is returned unchanged, even
            // if it is null.
            if (ex != null)
            {
                var sbMessage = new StringBuilder();
                if (!String.IsNullOrEmpty(msg))
                {
                    sbMessage.Append(msg);
                }
                if (!String.IsNullOrEmpty(ex.Message))
                {
                    sbMessage.Append(" - ").Append(ex.Message).Append(ex.StackTrace);
                }
                return sbMessage.ToString();
            }
            return msg;
        }

        public void SetAttributes()
        {
            // MDC values belong to the current thread; clearing them first stops values from an
            // earlier call on this thread from carrying over.
            log4net.MDC.Clear();

            // The user name is recorded only inside an HTTP request with an authenticated
            // principal; otherwise "-".
            if (HttpContext.Current != null
                && System.Threading.Thread.CurrentPrincipal != null
                && System.Threading.Thread.CurrentPrincipal.Identity.IsAuthenticated)
                log4net.MDC.Set("Usuario", Thread.CurrentPrincipal.Identity.Name);
            else
                log4net.MDC.Set("Usuario", "-");

            if (HttpContext.Current != null && HttpContext.Current.Request != null)
            {
                // The forwarded address is preferred; REMOTE_ADDR is used only when that variable
                // is missing or empty.
                var ip = HttpContext.Current.Request.ServerVariables["X-FORWARDED-FOR"];
                if (string.IsNullOrEmpty(ip))
                {
                    ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }
                log4net.MDC.Set("IP", ip);
            }
            else
            {
                log4net.MDC.Set("IP", "-");
            }

            // The managed thread id is stored as text, so entries from the same thread can be
            // matched.
            if (Thread.CurrentThread != null)
            {
                log4net.MDC.Set("Thread", Thread.CurrentThread.ManagedThreadId.ToString());
            }
            else
                log4net.MDC.Set("Thread", "-");
        }
    }
}
