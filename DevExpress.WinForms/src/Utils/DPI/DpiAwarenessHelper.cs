/*
 * Sets and reports the process DPI awareness mode, with one cached instance per thread.
 * SetDpiAware tries SetProcessDpiAwarenessContext first, then SetProcessDpiAwareness, then the
 * Vista SetProcessDPIAware call. DpiAwareness resolves the mode lazily from the thread's awareness
 * context or the process awareness and caches it until SetDpiAware or ResetInternal clears it.
 * Both paths use reflection on WinForms' non-public DpiHelper: one marks it PerMonitorV2, the
 * other initializes it and reads it back. Native failures are swallowed and turn into false or
 * Unknown.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Helpers;

namespace DevExpress.Utils.DPI {
	public class DpiAwarenessHelper {
		/// <summary>
		/// ThreadStatic gives each thread its own instance and its own cached awareness; Default
		/// creates that instance lazily.
		/// </summary>
		[ThreadStatic]
		static DpiAwarenessHelper _default;
		/// <summary>
		/// Null means not resolved yet; the next DpiAwareness read calls Resolve.
		/// </summary>
		DpiAwarenessKind? dpiAwareness;
		public static DpiAwarenessHelper Default {
			get {
				if(_default == null)
					_default = new DpiAwarenessHelper();
				return _default;
			}
		}
		public DpiAwarenessKind DpiAwareness {
			get {
				if(!dpiAwareness.HasValue)
					dpiAwareness = Resolve();
				return dpiAwareness.Value;
			}
		}
		public bool IsPerMonitor() {
			return DpiAwareness == DpiAwarenessKind.PerMonitorV2;
		}
		public void SetDpiAware() {
			SetDpiAware(DpiAwarenessKind.System);
		}
		public void SetPerMonitorDpiAware() {
			// If the context API is missing or fails, this falls back to system awareness, and
			// that path tries the context API again with System, then the Windows 8 and Vista
			// calls.
			if(TryW10SetDpiAware(DpiAwarenessKind.PerMonitorV2)) return;
			SetDpiAware();
		}
		public void SetDpiAware(DpiAwarenessKind kind) {
			// The cache is cleared first so the next read queries Windows again; a successful
			// PerMonitorV2 set in TryW10SetDpiAware fills it back directly.
			dpiAwareness = null;
			// None and the enum's default value are no-ops; awareness is never lowered here.
			if(kind == DpiAwarenessKind.None || kind == default(DpiAwarenessKind))
				return;
			if(TryW10SetDpiAware(kind))
				return;
			if(TryW8SetDpiAware(kind))
				return;
			if(NativeVista.IsVistaOrLater) NativeVista.SetProcessDPIAware();
		}
		bool TryW8SetDpiAware(DpiAwarenessKind kind) {
			try {
				if(!DpiNativeMethods.IsAvailable(DpiNativeMethods.API.SetProcessDpiAwareness)) return false;
				// This older API has no V2 mode, so both per-monitor kinds map to plain
				// per-monitor awareness, and any other kind stays unaware.
				DPI_AWARENESS awareness = DPI_AWARENESS.DPI_AWARENESS_UNAWARE;
				switch(kind) {
					case DpiAwarenessKind.PerMonitor:
					case DpiAwarenessKind.PerMonitorV2:
						awareness = DPI_AWARENESS.DPI_AWARENESS_PER_MONITOR_AWARE;
						break;
					case DpiAwarenessKind.System:
						awareness = DPI_AWARENESS.DPI_AWARENESS_SYSTEM_AWARE;
						break;
				}
				// The native result is not inspected; the method reports success whenever the call
				// does not throw.
				DpiNativeMethods.SetProcessDpiAwareness(awareness);
				return true;
			}
			catch { }
			return false;
		}
		bool TryW10SetDpiAware(DpiAwarenessKind kind) {
			try {
				if(!DpiNativeMethods.IsAvailable(DpiNativeMethods.API.SetProcessDpiAwarenessContext)) return false;
				DPI_AWARENESS_CONTEXT awareness = DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_UNAWARE;
				switch(kind) {
					case DpiAwarenessKind.PerMonitor:
						awareness = DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE;
						break;
					case DpiAwarenessKind.PerMonitorV2:
						awareness = DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2;
						break;
					case DpiAwarenessKind.System:
						awareness = DPI_AWARENESS_CONTEXT.DPI_AWARENESS_CONTEXT_SYSTEM_AWARE;
						break;
				}
				bool ret;
				// The context enum is passed as its int value.
				ret = DpiNativeMethods.SetProcessDpiAwarenessContext((int)awareness);
				if(ret) {
					Type dpiHelperType = typeof(Form).Assembly.GetType("System.Windows.Forms.DpiHelper");
					// After PerMonitorV2 succeeds, WinForms' internal DpiHelper fields are set so
					// WinForms treats the process as PerMonitorV2 and handles DPI-changed
					// messages; fields that are absent are skipped through the null-conditional.
					if(kind == DpiAwarenessKind.PerMonitorV2 && dpiHelperType != null) {
						dpiHelperType.GetField("dpiAwarenessValue", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, "PerMonitorV2");
						dpiHelperType.GetField("enableDpiChangedHighDpiImprovements", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, true);
						dpiHelperType.GetField("enableDpiChangedMessageHandling", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, true);
						dpiAwareness = DpiAwarenessKind.PerMonitorV2;
					}
				}
				return ret;
			}
			catch { }
			return false;
		}
		DpiAwarenessKind Resolve() {
			// DpiHelper is initialized first so its dpiAwarenessValue field is populated before
			// TryWindows10ResolveCR reads it.
			InitializeWinformsDpiHelper();
			DpiAwarenessKind result = DpiAwarenessKind.None;
			try {
				// Thread context is consulted before process awareness; when neither yields a
				// value the result is Unknown, not None.
				if(TryWindows10ResolveCR(ref result))
					return result;
				if(TryWindows8Resolve(ref result))
					return result;
			}
			catch {
			}
			return DpiAwarenessKind.Unknown;
		}
		bool TryWindows10ResolveCR(ref DpiAwarenessKind result) {
			try {
				if(!DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetThreadDpiAwarenessContext)) return false;
				if(!DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetAwarenessFromDpiAwarenessContext)) return false;
				int context = DpiNativeMethods.GetThreadDpiAwarenessContext();
				DPI_AWARENESS awareness = DpiNativeMethods.GetAwarenessFromDpiAwarenessContext(context);
				switch(awareness) {
					case DPI_AWARENESS.DPI_AWARENESS_INVALID:
						return false;
					case DPI_AWARENESS.DPI_AWARENESS_UNAWARE:
						result = DpiAwarenessKind.None;
						return true;
					case DPI_AWARENESS.DPI_AWARENESS_SYSTEM_AWARE:
						result = DpiAwarenessKind.System;
						return true;
					case DPI_AWARENESS.DPI_AWARENESS_PER_MONITOR_AWARE:
						// The native value does not separate per-monitor V1 from V2, so WinForms'
						// recorded awareness string decides; "PerMonitorV2" in any case upgrades
						// the result.
						result = DpiAwarenessKind.PerMonitor;
						Type dpiHelperType = typeof(Form).Assembly.GetType("System.Windows.Forms.DpiHelper");
						if(dpiHelperType != null) {
							string result2 = dpiHelperType.GetField("dpiAwarenessValue", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as string;
							if(result2.Equals("permonitorv2", StringComparison.InvariantCultureIgnoreCase))
								result = DpiAwarenessKind.PerMonitorV2;
						}						
						return true;
					default: break;
				}
			}
			catch { }
			return false;
		}
		bool TryWindows8Resolve(ref DpiAwarenessKind result) {
			try {
				if(!DpiNativeMethods.IsAvailable(DpiNativeMethods.API.GetProcessDpiAwareness)) return false;
				// Queries the current process handle; an INVALID or unrecognized answer returns
				// false.
				DPI_AWARENESS awareness = DpiNativeMethods.GetProcessDpiAwareness(Process.GetCurrentProcess().Handle);
				switch(awareness) {
					case DPI_AWARENESS.DPI_AWARENESS_INVALID:
						return false;
					case DPI_AWARENESS.DPI_AWARENESS_UNAWARE:
						result = DpiAwarenessKind.None;
						return true;
					case DPI_AWARENESS.DPI_AWARENESS_SYSTEM_AWARE:
						result = DpiAwarenessKind.System;
						return true;
					case DPI_AWARENESS.DPI_AWARENESS_PER_MONITOR_AWARE:
						result = DpiAwarenessKind.PerMonitor;
						return true;
					default: break;
				}
			}
			catch { }
			return false;
		}
		/// <summary>
		/// Only clears the cache; DpiUtilities.Reset calls this so the mode is resolved again.
		/// </summary>
		internal void ResetInternal() {
			dpiAwareness = null;
		}
		/// <summary>
		/// Invokes WinForms' non-public InitializeDpiHelperForWinforms when the type and method
		/// exist; any failure is ignored.
		/// </summary>
		internal void InitializeWinformsDpiHelper() {
			try {
				Type helperClass = typeof(Control).Assembly.GetType("System.Windows.Forms.DpiHelper", false);
				if(helperClass == null) return;
				var initializeMethod = helperClass.GetMethod("InitializeDpiHelperForWinforms", BindingFlags.NonPublic | BindingFlags.Static);
				initializeMethod?.Invoke(null, null);
			}catch { }
		}
	}
}
