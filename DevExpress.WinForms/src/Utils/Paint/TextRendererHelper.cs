/*
 * Measures where a run of characters falls horizontally in a string by shaping the string through
 * UniscribeString on a device context. Initialize first gets a native font handle through
 * WindowsFontWrapper and then shapes the text with that handle. WindowsFontWrapper reaches the
 * WinForms internal WindowsFont and WindowsGraphicsCacheManager types by reflection, looking them
 * up once per process. Callers dispose the helper when done, which releases the shaped string and
 * then the font.
 */
namespace DevExpress.Utils.Paint {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Security;
    using System.Security.Permissions;

    public class TextRendererHelper : IDisposable {
        static TextRendererHelper() {
            UseScriptAnalyse = true;
        }
        public static bool UseScriptAnalyse { get; set; }

        UniscribeString uString;
        WindowsFontWrapper WindowsFont { get; set; }

        public static TextRendererHelper Initialize(IntPtr hdc, string text, Font font, bool isRtl) {
            TextRendererHelper res = new TextRendererHelper();
            res.WindowsFont = WindowsFontWrapper.GetWindowsFont(font);
            res.uString = UniscribeString.Initialize(hdc, text, res.WindowsFont.Handle, isRtl);
            return res;
        }
        [SecuritySafeCritical]
        public Rectangle CalcRegionBounds(int startIndex, int length, Rectangle bounds) {
            // The first character is asked for with false and the last with true, so the two
            // positions bracket the whole run.
            int startIndexPoint = uString.CPtoX(startIndex, false);
            int endIndexPoint = uString.CPtoX(startIndex + length - 1, true);
            // Min and Abs allow the end to lie left of the start, as in right-to-left text:
            // positions 40 and 10 give X plus 10 and a width of 30.
            return new Rectangle(bounds.X + Math.Min(startIndexPoint, endIndexPoint), bounds.Y, Math.Abs(startIndexPoint - endIndexPoint), bounds.Height);
        }
        [SecuritySafeCritical]
        public void Dispose() {
            // The shaped string, built with the font's handle, is released before the font itself.
            if(uString != null) {
                uString.Dispose();
                uString = null;
            }
            if(WindowsFont != null) {
                WindowsFont.Dispose();
                WindowsFont = null;
            }
        }
    }

    public class WindowsFontWrapper : IDisposable {
        static WindowsFontWrapper() {
            // The reflected members are resolved once in the static constructor and reused by
            // every instance.
            Assembly a = typeof(TextRenderer).Assembly;
            Type wfType = a.GetType("System.Windows.Forms.Internal.WindowsFont");
            HfontProperty = wfType.GetProperty("Hfont", BindingFlags.Instance | BindingFlags.Public);
            DisposeMethod = wfType.GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public);
            Type cacheManagerType = a.GetType("System.Windows.Forms.Internal.WindowsGraphicsCacheManager");
            GetWindowsFontMethod = cacheManagerType.GetMethod("GetWindowsFont", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Font) }, null);
        }
        public static WindowsFontWrapper GetWindowsFont(Font font) {
            return new WindowsFontWrapper(font);
        }
        public WindowsFontWrapper(Font font) {
            // The internal cache manager is asked for a WindowsFont matching the given Font.
            WindowsFont = GetWindowsFontMethod.Invoke(null, new object[] { font });
        }
        public object WindowsFont { get; set; }
        static PropertyInfo HfontProperty { get; set; }
        static MethodInfo DisposeMethod { get; set; }
        static MethodInfo GetWindowsFontMethod { get; set; }

        /// <summary>
        /// The handle is read from the internal object on each access and is not stored.
        /// </summary>
        public IntPtr Handle { get { return (IntPtr)HfontProperty.GetValue(WindowsFont); } }
        public void Dispose() {
            DisposeMethod.Invoke(WindowsFont, new object[0]);
            WindowsFont = null;
        }
    }
}
