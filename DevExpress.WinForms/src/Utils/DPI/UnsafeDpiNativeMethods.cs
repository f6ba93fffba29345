/*
 * Declares P/Invoke entry points in user32 and shcore for reading and setting thread, window and
 * process DPI awareness, per-window DPI, DPI hosting behavior and DPI-aware window-rectangle
 * adjustment. Some of these exports may be absent from the loaded system libraries, and calling a
 * missing one throws EntryPointNotFoundException. The static constructor therefore probes each
 * export by name once and records the ones found in the api set, which callers can check before
 * invoking a declaration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils.DPI {
    /// <summary>
    /// SuppressUnmanagedCodeSecurity on each import skips the per-call permission check for
    /// unmanaged code, which is why the class is marked SecurityCritical.
    /// </summary>
    [SecurityCritical]
    static class UnsafeDpiNativeMethods {
        [DllImport("user32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern int SetThreadDpiHostingBehavior(int value);
        [DllImport("user32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetThreadDpiHostingBehavior();
        [DllImport("user32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetThreadDpiAwarenessContext();
        [DllImport("user32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetAwarenessFromDpiAwarenessContext(int value);
        /// <summary>
        /// The HandleRef overload keeps the owning object alive for the duration of the call, and
        /// the IntPtr overload takes a raw window handle.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint GetDpiForWindow(HandleRef hWnd);
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint GetDpiForWindow(IntPtr hWnd);
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetWindowDpiAwarenessContext(HandleRef hWnd);
        /// <summary>
        /// Returns the thread's previous awareness context, which can be passed back later to
        /// restore it.
        /// </summary>
        [DllImport("user32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern DevExpress.Utils.DPI.DPI_AWARENESS_CONTEXT SetThreadDpiAwarenessContext(DevExpress.Utils.DPI.DPI_AWARENESS_CONTEXT value);
        [DllImport("user32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern bool SetProcessDpiAwarenessContext(int dpiFlag);
        [DllImport("shcore.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int SetProcessDpiAwareness(DPI_AWARENESS awareness);
        /// <summary>
        /// The result is an HRESULT returned as uint, and the awareness value comes back through
        /// the out parameter.
        /// </summary>
        [DllImport("shcore.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint GetProcessDpiAwareness(IntPtr hProcess, out IntPtr awareness);
        /// <summary>
        /// bMenu is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity]
        public static extern bool AdjustWindowRectExForDpi(ref NativeMethods.RECT lpRect, int dwStyle,
                     [In, MarshalAs(UnmanagedType.Bool)] bool bMenu, int dwExStyle, int dpi);
        /// <summary>
        /// Filled once by the static constructor, and holds an entry only for exports found by
        /// name.
        /// </summary>
        internal static readonly HashSet<DpiNativeMethods.API> api;
        /// <summary>
        /// Runs before the first use of any member of the class. Each NativeAPI sits in a using
        /// block, so it is disposed as soon as its library's exports have been probed.
        /// </summary>
        static UnsafeDpiNativeMethods() {
            api = new HashSet<DpiNativeMethods.API>();
            using(var user32API = new NativeAPI("user32.dll")) {
                if(user32API.IsPresent("GetThreadDpiAwarenessContext"))
                    api.Add(DpiNativeMethods.API.GetThreadDpiAwarenessContext);
                if(user32API.IsPresent("SetThreadDpiAwarenessContext"))
                    api.Add(DpiNativeMethods.API.SetThreadDpiAwarenessContext);
                if(user32API.IsPresent("GetAwarenessFromDpiAwarenessContext"))
                    api.Add(DpiNativeMethods.API.GetAwarenessFromDpiAwarenessContext);
                if(user32API.IsPresent("GetDpiForWindow"))
                    api.Add(DpiNativeMethods.API.GetDpiForWindow);
                if(user32API.IsPresent("SetProcessDpiAwarenessContext"))
                    api.Add(DpiNativeMethods.API.SetProcessDpiAwarenessContext);
                if(user32API.IsPresent("GetWindowDpiAwarenessContext"))
                    api.Add(DpiNativeMethods.API.GetWindowDpiAwarenessContext);
                if(user32API.IsPresent("SetThreadDpiHostingBehavior"))
                    api.Add(DpiNativeMethods.API.SetThreadDpiHostingBehavior);
                if(user32API.IsPresent("GetThreadDpiHostingBehavior"))
                    api.Add(DpiNativeMethods.API.GetThreadDpiHostingBehavior);
                if(user32API.IsPresent("AdjustWindowRectExForDpi"))
                    api.Add(DpiNativeMethods.API.AdjustWindowRectExForDpi);
            }
            using(var shcoreAPI = new NativeAPI("shcore.dll")) {
                if(shcoreAPI.IsPresent("SetProcessDpiAwareness"))
                    api.Add(DpiNativeMethods.API.SetProcessDpiAwareness);
                if(shcoreAPI.IsPresent("GetProcessDpiAwareness"))
                    api.Add(DpiNativeMethods.API.GetProcessDpiAwareness);
            }
        }
    }
}
