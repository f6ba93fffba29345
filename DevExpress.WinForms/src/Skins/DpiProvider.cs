/*
 * Reports the process DPI awareness, which is read once from the OS and cached. It also supplies
 * the DPI scale factor. That factor can be forced; otherwise it is computed once. For a
 * per-monitor-aware process, a per-window monitor value can replace it.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Helpers;

namespace DevExpress.Skins {
	public class DpiProvider : IDpiProvider, IPerMonitorDpiProvider {
		static NativeMethods.PROCESS_DPI_AWARENESS? processDpiAwareness;
		protected static NativeMethods.PROCESS_DPI_AWARENESS ProcessDpiAwareness {
			get {
				if(!processDpiAwareness.HasValue) processDpiAwareness = NativeMethods.GetProcessDpiAwareness();
				return processDpiAwareness.Value;
			}
		}
		public bool IsDPIUnaware {
			get {
				return ProcessDpiAwareness == DevExpress.Utils.Drawing.Helpers.NativeMethods.PROCESS_DPI_AWARENESS.PROCESS_DPI_UNAWARE;
			}
		}
		public bool IsSystemDPIAware {
			get {
				return ProcessDpiAwareness == DevExpress.Utils.Drawing.Helpers.NativeMethods.PROCESS_DPI_AWARENESS.PROCESS_SYSTEM_DPI_AWARE;
			}
		}
		public bool IsPerMonitorDPIAware {
			get {
				return ProcessDpiAwareness == DevExpress.Utils.Drawing.Helpers.NativeMethods.PROCESS_DPI_AWARENESS.PROCESS_PER_MONITOR_DPI_AWARE;
			}
		}
		static DpiProvider defaultProvider;
		public static DpiProvider Default {
			get {
				// Created lazily; assigning null makes the next read build a fresh provider.
				if(defaultProvider == null) defaultProvider = new DpiProvider();
				return defaultProvider;
			}
			set {
				defaultProvider = value;
			}
		}
		internal float? ForcedDpiScaleFactor {
			get;
			set;
		}
		float dpiScale;
		public virtual float DpiScaleFactor {
			get {
				if(ForcedDpiScaleFactor != null) return ForcedDpiScaleFactor.Value;
				// Zero marks the value as not yet computed.
				if(dpiScale == 0f) dpiScale = GetDpiScale();
				return dpiScale;
			}
		}
		public float GetDpiScaleFactor(IntPtr hWnd) {
			// The per-monitor value is used only when the API exists and the process is
			// per-monitor aware; otherwise every window gets the same global factor.
			if(NativeMethods.IsPerMonitorDpiAPISupported && IsPerMonitorDPIAware) {
				return NativeMethods.GetDpiScaleFactor(hWnd, DevExpress.Utils.Drawing.Helpers.NativeMethods.MONITORFROMWINDOW_FLAGS.MONITOR_DEFAULTTONULL, DevExpress.Utils.Drawing.Helpers.NativeMethods.MONITOR_DPI_TYPE.MDT_EFFECTIVE_DPI);
			}
			return DpiScaleFactor;
		}
		protected virtual float GetDpiScale() {
			var scale = ScaleUtils.GetScaleFactor().Height;
			// When the reported factor is within 0.001 of 1, the system icon width decides
			// instead: 48 px icons give 48/32 = 1.5.
			if(Math.Abs(scale - 1) <= 0.001) scale = SystemInformation.IconSize.Width / 32f;
			return scale;
		}
	}
}
