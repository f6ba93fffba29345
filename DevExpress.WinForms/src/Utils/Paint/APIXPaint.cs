/*
 * Converts between .NET Color values and GDI COLORREF integers by swapping the red and blue bytes;
 * alpha is dropped going out and set to opaque coming back.
 */
namespace DevExpress.Utils.Paint {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Security.Permissions;

    [System.Security.SuppressUnmanagedCodeSecurity]
    public class APIXPaint {
        internal static int ColorToGDIColor(Color color) {
            int c = color.ToArgb() & 0xFFFFFF;
            // For red 0x12, green 0x34, blue 0x56, c is 0x123456 and the result is 0x563412.
            return ((c >> 16) + (c & 0xFF00) + ((c & 0xFF) << 16));
        }
        
        internal static Color GDIColorToColor(int color) {
            Color c = Color.FromArgb(color &  0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
            return c;
        }
    }
}
