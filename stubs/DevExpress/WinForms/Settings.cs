// Stand-in for DevExpress WinForms application settings (DevExpress.XtraEditors.WindowsFormsSettings) and small GDI helpers
// the 001 sources call. Built into DevExpress.WinForms.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    /// <summary>Application-wide WinForms settings of the DevExpress controls.</summary>
    public static class WindowsFormsSettings
    {
        public static DefaultBoolean AutoCorrectForeColor { get; set; } = DefaultBoolean.Default;
        public static DefaultBoolean AllowAutoScale { get; set; } = DefaultBoolean.Default;
        public static DefaultBoolean RightToLeft { get; set; } = DefaultBoolean.Default;
        public static DefaultBoolean AllowBackgroundColorBlending { get; set; } = DefaultBoolean.Default;

        /// <summary>Fore colors are corrected for contrast unless switched off.</summary>
        public static bool GetAutoCorrectForeColor() { return AutoCorrectForeColor != DefaultBoolean.False; }
        public static bool GetAllowAutoScale() { return AllowAutoScale != DefaultBoolean.False; }
        /// <summary>Right to left when set for the application, else when the control (or its form) is.</summary>
        public static bool GetIsRightToLeft(Control control)
        {
            if (RightToLeft != DefaultBoolean.Default) return RightToLeft == DefaultBoolean.True;
            return control != null && control.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
        }
        /// <summary>A color may be blended with the background when it is partly transparent and blending is not switched off.</summary>
        public static bool CanUseBackgroundColorBlending(Color color, bool allowBlending)
        {
            if (!allowBlending || AllowBackgroundColorBlending == DefaultBoolean.False) return false;
            return !color.IsEmpty && color.A < 255;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Tells whether a Graphics can still be drawn on.</summary>
    public static class GraphicsGuard
    {
        public static bool IsDisposedOrInvalid(Graphics graphics)
        {
            if (graphics == null) return true;
            try { var unused = graphics.DpiX; return false; }
            catch (ArgumentException) { return true; }
            catch (ObjectDisposedException) { return true; }
        }
    }
}

namespace DevExpress.Utils.Drawing.Helpers
{
    /// <summary>Logical pixels per inch of a device context.</summary>
    public static class HdcPixelUtils
    {
        public static int GetLogicPixelPerInchX(IntPtr hdc) { return DeviceDpi(hdc, true); }
        public static int GetLogicPixelPerInchY(IntPtr hdc) { return DeviceDpi(hdc, false); }
        private static int DeviceDpi(IntPtr hdc, bool x)
        {
            try { return NativeMethods.GetDeviceCaps(hdc, x ? NativeMethods.LOGPIXELSX : NativeMethods.LOGPIXELSY); }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
            using (var g = Graphics.FromHdc(hdc)) return (int)(x ? g.DpiX : g.DpiY);
        }
    }
}

namespace DevExpress.Utils
{
    /// <summary>Argument checks that throw the standard exceptions.</summary>
    public static class Guard
    {
        public static void ArgumentNotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }
        public static void ArgumentIsNotNullOrEmpty(string value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
            if (value.Length == 0) throw new ArgumentException("The string can't be empty.", name);
        }
        public static void ArgumentPositive(int value, string name) { if (value <= 0) throw new ArgumentOutOfRangeException(name, value, "The value must be positive."); }
        public static void ArgumentPositive(long value, string name) { if (value <= 0) throw new ArgumentOutOfRangeException(name, value, "The value must be positive."); }
        public static void ArgumentIsInRange(int minimum, int maximum, int value, string name)
        {
            if (value < minimum || value > maximum) throw new ArgumentOutOfRangeException(name, value, "The value is out of range.");
        }
    }
}
