/*
 * Wraps a Uniscribe script-string analysis of one text so it can be drawn on a device context and
 * queried for character positions. Initialize selects the given font into the DC and analyses the
 * text with fallback, glyph, link and metafile flags, plus right-to-left when requested, then
 * keeps the returned handle. Draw and CPtoX use that handle, and Dispose frees it, so those calls
 * belong after Initialize and before Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils.Paint
{
	public class UniscribeString : IDisposable
	{
		/// <summary>
		/// Bit flags passed as dwFlags to ScriptStringAnalyse and combined with bitwise OR in
		/// GetSSAFlags.
		/// </summary>
		private class SSA_FLAGS
		{
			public static int SSA_FALLBACK = 32;
			public static int SSA_GLYPHS = 128;
			public static int SSA_RTL = 256;
			public static int SSA_METAFILE = 2048;
			public static int SSA_LINK = 4096;
		}
		private const int TRANSPARENT = 1;
		private const int OPAQUE = 2;
		/// <summary>
		/// Handle returned by ScriptStringAnalyse; it is IntPtr.Zero before Initialize and after
		/// Dispose.
		/// </summary>
		private IntPtr ssa;
		[DllImport("gdi32.dll")]
		private static extern uint GetTextAlign(IntPtr hdc);
		[DllImport("gdi32.dll")]
		private static extern uint SetTextAlign(IntPtr hdc, uint fMode);
		[DllImport("usp10.dll")]
		[return: MarshalAs(UnmanagedType.Error)]
		internal static extern int ScriptStringCPtoX(IntPtr ssa, int icp, bool trailing, out int px);
		[DllImport("usp10.dll")]
		[return: MarshalAs(UnmanagedType.Error)]
		private static extern int ScriptStringAnalyse(IntPtr hdc, [MarshalAs(UnmanagedType.LPWStr)] string pString, int cString, int cGlyphs, int iCharset, int dwFlags, int iReqWidth, IntPtr psControl, IntPtr psState, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In, Optional] int[] piDx, [In, Optional] IntPtr pTabdef, [In] byte[] pbInClass, out IntPtr pssa);
		[DllImport("gdi32.dll")]
		public static extern int GetTextColor(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int color);
		[DllImport("usp10.dll")]
		[return: MarshalAs(UnmanagedType.Error)]
		private static extern int ScriptStringFree(ref IntPtr pssa);
		[DllImport("usp10.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		internal static extern int ScriptStringOut(IntPtr ssa, int iX, int iY, int uOptions, [In, Optional] IntPtr prc, int iMinSel, int iMaxSel, [In, MarshalAs(UnmanagedType.Bool)] bool fDisabled);
		public static UniscribeString Initialize(IntPtr hdc, string text, IntPtr hFont, bool isRtl)
		{
			UniscribeString result = new UniscribeString();
			result.ssa = UniscribeString.ScriptStringAnalyse(hdc, text, hFont, isRtl);
			return result;
		}
		private static int GetSSAFlags(bool rtl)
		{
			// The four base flags are always set, and SSA_RTL is added only for right-to-left
			// text.
			int flags = UniscribeString.SSA_FLAGS.SSA_METAFILE | UniscribeString.SSA_FLAGS.SSA_GLYPHS | UniscribeString.SSA_FLAGS.SSA_LINK | UniscribeString.SSA_FLAGS.SSA_FALLBACK;
			if (rtl)
			{
				flags |= UniscribeString.SSA_FLAGS.SSA_RTL;
			}
			return flags;
		}
		[System.Security.SecuritySafeCritical]
		private static IntPtr ScriptStringAnalyse(IntPtr hdc, string text, IntPtr font, bool isRtl)
		{
			IntPtr result;
			int length = text.Length;
			int ssaFlags = UniscribeString.GetSSAFlags(isRtl);
			// The font has to be selected into the DC while the text is analysed. The previous
			// font is put back in the finally block even if the call throws.
			IntPtr previousFont = DevExpress.Utils.Drawing.Helpers.NativeMethods.SelectObject(hdc, font);
			try
			{
				// The glyph buffer size grows with the text. Example: a 10-character string asks
				// for 1.5 * 10 + 16 = 31 glyphs.
				int glyphCount = (int)(1.5 * length + 16d);
				UniscribeString.ScriptStringAnalyse(hdc, text, length, glyphCount, -1, ssaFlags, -1, IntPtr.Zero, IntPtr.Zero, null, IntPtr.Zero, null, out result);
			}
			finally
			{
				DevExpress.Utils.Drawing.Helpers.NativeMethods.SelectObject(hdc, previousFont);
			}
			return result;
		}
		[System.Security.SecuritySafeCritical]
		public void Draw(IntPtr hdc, IntPtr hFont, Point location, Rectangle destRect)
		{
			// In TRANSPARENT mode only the glyphs are painted over the existing
			// background.
			DevExpress.Utils.Drawing.Helpers.NativeMethods.SetBkMode(hdc, TRANSPARENT);
			IntPtr previousFont = DevExpress.Utils.Drawing.Helpers.NativeMethods.SelectObject(hdc, hFont);
			// destRect is copied into unmanaged memory as a native RECT because ScriptStringOut
			// takes a pointer. The block is freed in the finally block along with restoring the
			// font.
			DevExpress.Utils.Drawing.Helpers.NativeMethods.RECT rect = new DevExpress.Utils.Drawing.Helpers.NativeMethods.RECT(destRect);
			IntPtr rectPtr = UniscribeString.StructToPtr(rect);
			try
			{
				// Equal selection bounds of 0 and 0 mean no character range is drawn as selected.
				UniscribeString.ScriptStringOut(this.ssa, location.X, location.Y, 0, rectPtr, 0, 0, false);
			}
			finally
			{
				Marshal.FreeHGlobal(rectPtr);
				DevExpress.Utils.Drawing.Helpers.NativeMethods.SelectObject(hdc, previousFont);
			}
		}
		[System.Security.SecuritySafeCritical]
		private static IntPtr StructToPtr(DevExpress.Utils.Drawing.Helpers.NativeMethods.RECT rect)
		{
			int size = Marshal.SizeOf<DevExpress.Utils.Drawing.Helpers.NativeMethods.RECT>(rect);
			IntPtr ptr = Marshal.AllocHGlobal(size);
			Marshal.StructureToPtr<DevExpress.Utils.Drawing.Helpers.NativeMethods.RECT>(rect, ptr, false);
			return ptr;
		}
		[System.Security.SecuritySafeCritical]
		public int CPtoX(int cp, bool trailingEdge)
		{
			int result;
			// Gives the x offset of the leading or trailing edge of character position cp within
			// the analysed string.
			UniscribeString.ScriptStringCPtoX(this.ssa, cp, trailingEdge, out result);
			return result;
		}
		[System.Security.SecuritySafeCritical]
		public void Dispose()
		{
			// Resetting ssa to zero makes repeated Dispose calls do nothing.
			if (this.ssa != IntPtr.Zero)
			{
				UniscribeString.ScriptStringFree(ref this.ssa);
				this.ssa = IntPtr.Zero;
			}
		}
	}
}
