/*
 * Thin static facade over UnsafeDpiNativeMethods; callers check IsAvailable with the matching API
 * entry before calling a wrapper. IsAvailable is a membership test on UnsafeDpiNativeMethods.api.
 * Most wrappers pass straight through and only convert between int or IntPtr values and the
 * DPI_AWARENESS, DPI_AWARENESS_CONTEXT and DPI_HOSTING_BEHAVIOR enums.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Helpers;

namespace DevExpress.Utils.DPI
{
	[SecuritySafeCritical]
	static class DpiNativeMethods {
		/// <summary>
		/// One entry per wrapped native function; these are the keys IsAvailable looks up.
		/// </summary>
		public enum API { GetProcessDpiAwareness, GetThreadDpiAwarenessContext, SetThreadDpiAwarenessContext, GetAwarenessFromDpiAwarenessContext, GetDpiForWindow,
			SetProcessDpiAwarenessContext, SetProcessDpiAwareness, GetWindowDpiAwarenessContext, SetThreadDpiHostingBehavior, GetThreadDpiHostingBehavior,
			AdjustWindowRectExForDpi}
		public static bool IsAvailable(API value) {
			return UnsafeDpiNativeMethods.api.Contains(value);
		}
		public static DPI_AWARENESS GetProcessDpiAwareness(IntPtr hProcess) {
			IntPtr awareness;
			// The call's return value is not checked; the result is whatever the out parameter
			// holds.
			UnsafeDpiNativeMethods.GetProcessDpiAwareness(hProcess, out awareness);
			// The pointer-sized out value goes through Int64 and int before the enum cast, so it
			// converts the same way in 32- and 64-bit processes.
			return (DPI_AWARENESS)(int)awareness.ToInt64();
		}
		public static int GetThreadDpiAwarenessContext() {
			return UnsafeDpiNativeMethods.GetThreadDpiAwarenessContext();
		}
		public static DPI_AWARENESS_CONTEXT SetThreadDpiAwarenessContext(DPI_AWARENESS_CONTEXT value) {
			return UnsafeDpiNativeMethods.SetThreadDpiAwarenessContext(value);
		}
		public static DPI_AWARENESS GetAwarenessFromDpiAwarenessContext(int value) {
			return (DPI_AWARENESS)UnsafeDpiNativeMethods.GetAwarenessFromDpiAwarenessContext(value);
		}
		/// <summary>
		/// The HandleRef overload keeps the owning object reachable for the duration of the native
		/// call; the IntPtr overload serves raw window handles.
		/// </summary>
		public static uint GetDpiForWindow(HandleRef hWnd) {
			return UnsafeDpiNativeMethods.GetDpiForWindow(hWnd);
		}
		public static uint GetDpiForWindow(IntPtr hWnd) {
			return UnsafeDpiNativeMethods.GetDpiForWindow(hWnd);
		}
		public static DPI_AWARENESS_CONTEXT GetWindowDpiAwarenessContext(HandleRef hWnd) {
			return (DPI_AWARENESS_CONTEXT)UnsafeDpiNativeMethods.GetWindowDpiAwarenessContext(hWnd);
		}
		public static DPI_HOSTING_BEHAVIOR GetThreadDpiHostingBehavior() {
			return (DPI_HOSTING_BEHAVIOR)UnsafeDpiNativeMethods.GetThreadDpiHostingBehavior();
		}
		public static DPI_HOSTING_BEHAVIOR SetThreadDpiHostingBehavior(DPI_HOSTING_BEHAVIOR value) {
			return (DPI_HOSTING_BEHAVIOR)UnsafeDpiNativeMethods.SetThreadDpiHostingBehavior((int)value);
		}
		/// <summary>
		/// Takes the context as a raw int; DpiAwarenessHelper passes the cast DPI_AWARENESS_CONTEXT
		/// value.
		/// </summary>
		public static bool SetProcessDpiAwarenessContext(int dpiFlag) {
			return UnsafeDpiNativeMethods.SetProcessDpiAwarenessContext(dpiFlag);
		}
		public static int SetProcessDpiAwareness(DPI_AWARENESS awareness) {
			return UnsafeDpiNativeMethods.SetProcessDpiAwareness(awareness);
		}
		/// <summary>
		/// The rectangle is passed by ref, and the native call adjusts it in place for the given
		/// styles and DPI.
		/// </summary>
		public static bool AdjustWindowRectExForDpi(ref NativeMethods.RECT lpRect, int dwStyle, bool bMenu, int dwExStyle, int dpi) {
			return UnsafeDpiNativeMethods.AdjustWindowRectExForDpi(ref lpRect, dwStyle, bMenu, dwExStyle, dpi);
		}
	}
}
