/*
 * Builds and writes log text: exception summaries, timestamped lines to a caller's stream or to a
 * daily file beside the entry assembly, optional Windows event log entries, and time-only entries
 * added to a LogUnit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Trx.Logging;

namespace BelreVex.Cfe.Common.Utils
{
	public static class LogUtils
	{
		/// <summary>
		/// Only the first inner exception is included; deeper ones are left out.
		/// </summary>
		public static string CreateExceptionMsg(string message, Exception ex)
		{
			var sb = new StringBuilder();
			sb.AppendLine(message);
			sb.AppendLine(ex.Message);
			sb.AppendLine(ex.StackTrace);
			if (ex.InnerException != null)
			{
				sb.AppendLine(ex.InnerException.Message);
				sb.AppendLine(ex.InnerException.StackTrace);
			}
			return sb.ToString();
		}

		/// <summary>
		/// MEtodo para el running log gral. Una entrada.
		/// </summary>
		/// <param name="message">Contenido del log.</param>
		public static void Write2LogEntry(string message, StreamWriter log)
		{
			var dt = DateTime.Now;
			// D2 pads fields to two digits and D4 pads milliseconds to four, e.g. 9:05:03 and 7 ms
			// give 09:05:03:0007.
			log.WriteLine("{0:D2}-{1:D2}-{2:D2}--{3:D2}:{4:D2}:{5:D2}:{6:D4} ==> {7}"
				, dt.Year, dt.Month, dt.Day
				, dt.Hour, dt.Minute, dt.Second, dt.Millisecond
				, message);
		}

		public static void Write2LogEventError(string message, bool windowsLog)
		{
			if (windowsLog)
			{
				// A SecurityException from checking or creating the event source is swallowed so
				// the file write below still runs.
				try
				{
					if (!EventLog.SourceExists(GlobalCommon.LogEventName))
						EventLog.CreateEventSource(GlobalCommon.LogEventName, "Application");

					using (EventLog eventLog = new EventLog())
					{
						eventLog.Source = GlobalCommon.LogEventName;
						eventLog.WriteEntry(message, EventLogEntryType.Error);
						eventLog.Close();
					}
				}
				catch (System.Security.SecurityException)
				{
				}
			}

			// Write to file too.
			var path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			path = path != null ? Path.Combine(path, GlobalCommon.LogDirectoryName) : Directory.GetCurrentDirectory();
			// The log directory is never created here, so without it nothing is written to file.
			if (!Directory.Exists(path))
				return;
			
			var dt = DateTime.Now;
			// LogFileName gets year, month and day as arguments 0 to 2, giving one file per day;
			// the StreamWriter appends.
			var fileName = string.Format(GlobalCommon.LogFileName, dt.Year, dt.Month, dt.Day);
			var fname = Path.Combine(path, fileName);
			using (var writer = new StreamWriter(fname, true))
				writer.WriteLine("{0:D2}-{1:D2}-{2:D2}--{3:D2}:{4:D2}:{5:D2}:{6:D4} ==> {7}"
					, dt.Year, dt.Month, dt.Day
					, dt.Hour, dt.Minute, dt.Second, dt.Millisecond
					, message);
		}

		public static void AddToLu(LogUnit lu, string message)
		{
			// A null LogUnit is ignored.
			if (lu == null) return;
			var dt = DateTime.Now;
			lu.Messages.Add(String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D4}=>{4}", dt.Hour, dt.Minute, dt.Second, dt.Millisecond, message));
		}
	}
}
