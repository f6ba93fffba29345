/*
 * Stops a configured main service and, when printing is enabled, two numbered companion services,
 * killing their processes by name when a stop can't be confirmed. It then uninstalls the main
 * service, if one is named, and both numbered services. Every step reads AppConfig.Settings, so
 * AppConfig.Load must run first, as Run does.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Text;

namespace CfeInbox {
	internal class ServiceCleaner {
		public const string PrintingServiceName = "RenlaNor";
		public const string LibUcfeServiceName = "LibUcfeService";
		public const string LogFileName = "LibUcfeServiceEliminator.log";

		/// <summary>
		/// Failures while loading the configuration or cleaning up are logged with their type and
		/// stack trace instead of being rethrown.
		/// </summary>
		public void Run() {
			Log(ResourceStrings.Get(3943), true);
			try {
				AppConfig.Load();
				if(!StopAndUninstallServices())
					return;
			} catch(Exception e) {
				Log(BuildErrorReport(String.Format(ResourceStrings.Get(3996), e.GetType()), e), true);
			}
		}

		/// <summary>
		/// Returns false only when listing or killing throws; a kill that throws leaves the later
		/// processes in the array running. Finding no match is logged and counts as success.
		/// </summary>
		bool KillProcesses(string processName) {
			Log(String.Format(ResourceStrings.Get(4136), processName), true);
			try {
				Process[] processes = Process.GetProcessesByName(processName);
				if(processes.Length == 0)
					Log(ResourceStrings.Get(4211), true);
				else
					foreach(Process p in processes)
						p.Kill();
			} catch(Exception e) {
				Log(BuildErrorReport(String.Format(ResourceStrings.Get(4294), e.GetType()), e), true);
				return false;
			}
			return true;
		}

		bool StopAndUninstallServices() {
			// mustKill gathers every case where a clean stop wasn't confirmed: no configured name,
			// CanStop false, service not found, or a wait past 60 seconds.
			bool mustKill = false;
			if(String.IsNullOrEmpty(AppConfig.Settings.ServiceInstanceName))
				mustKill = true;
			else {
				try {
					Log(ResourceStrings.Get(4417), true);
					ServiceController controller = new ServiceController(AppConfig.Settings.ServiceInstanceName);
					if(controller.CanStop) {
						controller.Stop();
						controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
					} else
						mustKill = true;
				} catch(InvalidOperationException) {
					// ServiceController reports a service that doesn't exist as
					// InvalidOperationException, so this is treated as a stop that didn't happen.
					Log(String.Format(ResourceStrings.Get(4498), AppConfig.Settings.ServiceInstanceName), true);
					mustKill = true;
				} catch(System.ServiceProcess.TimeoutException) {
					mustKill = true;
				} catch(Exception e) {
					Log(BuildErrorReport(String.Format(ResourceStrings.Get(4294), e.GetType()), e), true);
					return false;
				}
			}
			if(mustKill) {
				if(!KillProcesses(ResourceStrings.Get(4569)))
					return false;
			} else
				Log(ResourceStrings.Get(4598), true);

			if(AppConfig.Settings.EnablePrinting) {
				// Reset so the main service's outcome doesn't force a kill here. Both instances
				// share one flag: if instance 1 stops but instance 2 is missing, the processes are
				// still killed once after the loop.
				mustKill = false;
				Log(ResourceStrings.Get(4689), true);
				for(int i = 1;i <= 2;i++) {
					try {
						ServiceController controller = new ServiceController(ResourceStrings.Get(4764) + i);
						if(controller.CanStop) {
							controller.Stop();
							controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
						} else
							mustKill = true;
					} catch(InvalidOperationException) {
						Log(String.Format(ResourceStrings.Get(4805), ResourceStrings.Get(4884), i), true);
						mustKill = true;
					} catch(System.ServiceProcess.TimeoutException) {
						mustKill = true;
					} catch(Exception e) {
						Log(BuildErrorReport(String.Format(ResourceStrings.Get(4294), e.GetType()), e), true);
						return false;
					}
				}
				if(mustKill) {
					if(!KillProcesses(ResourceStrings.Get(4884)))
						return false;
				} else
					Log(ResourceStrings.Get(4923), true);
			}

			try {
				ServiceInstaller installer = new ServiceInstaller();
				// The same resource string is the file name Log writes to; here it is passed as
				// the install context's log file path.
				System.Configuration.Install.InstallContext context = new System.Configuration.Install.InstallContext(ResourceStrings.Get(5008), null);
				installer.Context = context;
				if(!String.IsNullOrEmpty(AppConfig.Settings.ServiceInstanceName)) {
					installer.ServiceName = AppConfig.Settings.ServiceInstanceName; // main service
					try {
						// A failure here is only logged, and the numbered services are still
						// uninstalled.
						installer.Uninstall(null);
					} catch(Exception e) {
						Log(BuildErrorReport(String.Format(ResourceStrings.Get(5065), e.GetType()), e), true);
					}
				}
				// Runs whether or not printing is enabled; an exception on instance 1 skips
				// instance 2 and is caught below, and the method still returns true.
				for(int i = 1;i <= 2;i++) {
					installer = new ServiceInstaller();
					context = new System.Configuration.Install.InstallContext(ResourceStrings.Get(5008), null);
					installer.Context = context;
					installer.ServiceName = ResourceStrings.Get(4764) + i;
					installer.Uninstall(null);
				}
			} catch(Exception e) {
				Log(BuildErrorReport(String.Format(ResourceStrings.Get(5065), e.GetType()), e), true);
			}
			return true;
		}

		/// <summary>
		/// Writes to the console first, then appends to the log file; the timestamped form builds
		/// the date and the time from two format strings.
		/// </summary>
		public static void Log(string message, bool withTimestamp = true) {
			Console.WriteLine(message);
			string logPath = Path.Combine(GetLogDirectory(), ResourceStrings.Get(5008));
			if(withTimestamp) {
				DateTime now = DateTime.Now;
				File.AppendAllText(
				  logPath,
				  String.Format(ResourceStrings.Get(5249), now.Year, now.Month, now.Day) +
				  String.Format(ResourceStrings.Get(5296), now.Hour, now.Minute, now.Second, now.Millisecond, message, Environment.NewLine)
				);
			} else
				File.AppendAllText(logPath, String.Format(ResourceStrings.Get(5367), message));
		}

		/// <summary>
		/// Only one level of InnerException is included.
		/// </summary>
		public static string BuildErrorReport(string message, Exception exception) {
			StringBuilder report = new StringBuilder();
			report.AppendLine(message);
			report.AppendLine(exception.Message);
			report.AppendLine(exception.StackTrace);
			if(exception.InnerException != null) {
				report.AppendLine(exception.InnerException.Message);
				report.AppendLine(exception.InnerException.StackTrace);
			}
			return report.ToString();
		}

		/// <summary>
		/// Tries one subfolder beside the entry assembly, then a second; if neither exists, a fixed
		/// resource path is returned unchecked. When Path.GetDirectoryName returns null, the
		/// current directory is used without a subfolder.
		/// </summary>
		static string GetLogDirectory() {
			string directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			directory = directory is null ? Directory.GetCurrentDirectory() : Path.Combine(directory, ResourceStrings.Get(5374));
			if(!Directory.Exists(directory)) {
				directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
				directory = directory is null ? Directory.GetCurrentDirectory() : Path.Combine(directory, ResourceStrings.Get(5383));
				if(!Directory.Exists(directory))
					return ResourceStrings.Get(5398);
			}
			return directory;
		}
	}
}
