// Stand-in for DevExpress WinForms DPI and Win32 helpers (DevExpress.Utils.DPI, DevExpress.Utils.Drawing.Helpers.NativeMethods):
// the Win32 DPI values and the few user32/gdi32 calls that 001 makes. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DevExpress.Utils.DPI
{
    public enum DpiAwarenessKind { Unknown = -1, None = 0, System = 1, PerMonitor = 2, PerMonitorV2 = 3 }

    public enum DPI_AWARENESS
    {
        DPI_AWARENESS_INVALID = -1, DPI_AWARENESS_UNAWARE = 0, DPI_AWARENESS_SYSTEM_AWARE = 1, DPI_AWARENESS_PER_MONITOR_AWARE = 2,
        PROCESS_DPI_UNAWARE = 0, PROCESS_SYSTEM_DPI_AWARE = 1, PROCESS_PER_MONITOR_DPI_AWARE = 2
    }

    public enum DPI_AWARENESS_CONTEXT
    {
        DPI_AWARENESS_CONTEXT_DEFAULT = 0, DPI_AWARENESS_CONTEXT_UNAWARE = -1, DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = -2,
        DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE = -3, DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 = -4
    }

    public enum DPI_HOSTING_BEHAVIOR { DPI_HOSTING_BEHAVIOR_INVALID = -1, DPI_HOSTING_BEHAVIOR_DEFAULT = 0, DPI_HOSTING_BEHAVIOR_MIXED = 1 }

    /// <summary>Something that knows the DPI scale of the surface it paints on.</summary>
    public interface IScaleDpiProvider
    {
        ScaleHelper ScaleDPI { get; }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A DevExpress control: gives the WinForms control behind it.</summary>
    public interface IDXControl
    {
        Control Control { get; }
        void OnLookAndFeelStyleChanged(object sender);
        void OnAppearanceChanged(object sender);
    }
}

namespace DevExpress.Utils
{
    /// <summary>A dictionary that does not keep its keys alive.</summary>
    public class WeakKeyDictionary<TKey, TValue> where TKey : class
    {
        private readonly ConditionalWeakTable<TKey, Box> table = new ConditionalWeakTable<TKey, Box>();
        private sealed class Box { public TValue Value; }
        public void Add(TKey key, TValue value) { table.Remove(key); table.Add(key, new Box { Value = value }); }
        public bool ContainsKey(TKey key) { Box box; return table.TryGetValue(key, out box); }
        public bool Remove(TKey key) { return table.Remove(key); }
        public TValue this[TKey key]
        {
            get { Box box; if (!table.TryGetValue(key, out box)) throw new KeyNotFoundException(); return box.Value; }
            set { Add(key, value); }
        }
    }
}

namespace DevExpress.Utils.Drawing.Helpers
{
    /// <summary>Win32 declarations used by 001 (user32, gdi32).</summary>
    public static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
            public RECT(Rectangle r) { Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom; }
            public Rectangle ToRectangle() { return Rectangle.FromLTRB(Left, Top, Right, Bottom); }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COLORREF
        {
            public int Value;
            public static COLORREF FromColor(Color color) { return new COLORREF { Value = color.R | (color.G << 8) | (color.B << 16) }; }
        }

        public enum PROCESS_DPI_AWARENESS { PROCESS_DPI_UNAWARE = 0, PROCESS_SYSTEM_DPI_AWARE = 1, PROCESS_PER_MONITOR_DPI_AWARE = 2 }

        public static int ReadInt32(IntPtr ptr, int offset) { return Marshal.ReadInt32(ptr, offset); }
        public static void WriteInt32(IntPtr ptr, int offset, int value) { Marshal.WriteInt32(ptr, offset, value); }
        public const int LOGPIXELSX = 88, LOGPIXELSY = 90;
        public enum MONITORFROMWINDOW_FLAGS { MONITOR_DEFAULTTONULL = 0, MONITOR_DEFAULTTOPRIMARY = 1, MONITOR_DEFAULTTONEAREST = 2 }
        public enum MONITOR_DPI_TYPE { MDT_EFFECTIVE_DPI = 0, MDT_ANGULAR_DPI = 1, MDT_RAW_DPI = 2 }

        /// <summary>The process DPI awareness; unaware where shcore.dll is missing.</summary>
        public static PROCESS_DPI_AWARENESS GetProcessDpiAwareness()
        {
            try
            {
                int value;
                if (GetProcessDpiAwareness(IntPtr.Zero, out value) == 0) return (PROCESS_DPI_AWARENESS)value;
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
            return PROCESS_DPI_AWARENESS.PROCESS_DPI_UNAWARE;
        }
        public static bool IsPerMonitorDpiAPISupported
        {
            get { using (var shcore = new NativeAPI("shcore.dll")) return shcore.IsPresent("GetDpiForMonitor"); }
        }
        /// <summary>Effective DPI of the window's monitor over 96; 1 where it can't be found.</summary>
        public static float GetDpiScaleFactor(IntPtr hWnd, MONITORFROMWINDOW_FLAGS flags, MONITOR_DPI_TYPE type)
        {
            try
            {
                IntPtr monitor = MonitorFromWindow(hWnd, (int)flags);
                uint dpiX, dpiY;
                if (monitor != IntPtr.Zero && GetDpiForMonitor(monitor, (int)type, out dpiX, out dpiY) == 0) return dpiX / 96f;
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
            return 1f;
        }
        [DllImport("shcore.dll")] private static extern int GetProcessDpiAwareness(IntPtr process, out int value);
        [DllImport("shcore.dll")] private static extern int GetDpiForMonitor(IntPtr monitor, int type, out uint dpiX, out uint dpiY);
        [DllImport("user32.dll")] private static extern IntPtr MonitorFromWindow(IntPtr hWnd, int flags);

        [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")] public static extern int GetDeviceCaps(IntPtr hdc, int index);
        [DllImport("gdi32.dll")] public static extern IntPtr CreateSolidBrush(COLORREF color);
        [DllImport("gdi32.dll")] public static extern bool DeleteObject(IntPtr handle);
        [DllImport("gdi32.dll")] public static extern IntPtr SelectObject(IntPtr hdc, IntPtr handle);
        [DllImport("gdi32.dll")] public static extern int SetBkMode(IntPtr hdc, int mode);
        [DllImport("user32.dll")] public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);
        [DllImport("user32.dll")] public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}

namespace DevExpress.Utils.Drawing.Helpers
{
    /// <summary>A native library probed for its exports; on systems without it nothing is present.</summary>
    public sealed class NativeAPI : IDisposable
    {
        private IntPtr module;
        public NativeAPI(string library)
        {
            try { module = LoadLibrary(library); }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }
        public bool IsPresent(string export)
        {
            if (module == IntPtr.Zero) return false;
            try { return GetProcAddress(module, export) != IntPtr.Zero; }
            catch (DllNotFoundException) { return false; }
            catch (EntryPointNotFoundException) { return false; }
        }
        public void Dispose()
        {
            if (module == IntPtr.Zero) return;
            try { FreeLibrary(module); } catch (DllNotFoundException) { }
            module = IntPtr.Zero;
        }
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)] private static extern IntPtr LoadLibrary(string name);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)] private static extern IntPtr GetProcAddress(IntPtr module, string name);
        [DllImport("kernel32.dll")] private static extern bool FreeLibrary(IntPtr module);
    }

    /// <summary>Windows Vista and later calls.</summary>
    public static class NativeVista
    {
        public static bool IsVistaOrLater { get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; } }
        [DllImport("user32.dll")] public static extern bool SetProcessDPIAware();
    }
}

namespace DevExpress.Utils.Helpers
{
    /// <summary>Non-public fields of a framework type, found by name.</summary>
    public static class NativeField<T>
    {
        /// <summary>The instance field, or null when this framework has no such field.</summary>
        public static System.Reflection.FieldInfo Try(string name)
        {
            return typeof(T).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        }
        /// <summary>The first instance field found under one of the names (they differ between frameworks); throws when none is.</summary>
        public static System.Reflection.FieldInfo Ensure(params string[] names)
        {
            foreach (string name in names)
            {
                var field = Try(name);
                if (field != null) return field;
            }
            throw new MissingFieldException(typeof(T).FullName, string.Join("/", names));
        }
    }
}
