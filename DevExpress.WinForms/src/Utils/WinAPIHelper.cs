/*
 * Static helpers for Win32 interop that read IntPtr message values as ints, hex text, points or
 * 16-bit halves, map a screen point into a window's frame, and marshal structures to and from
 * unmanaged memory.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils
{
	static class WinAPIHelper
	{
		public static int GetInt(IntPtr ptr) {
			// On 64-bit processes the pointer is read as a long and cast to int, so the helpers
			// below always work on a 32-bit value.
			if (IntPtr.Size != 8)
				return ptr.ToInt32();
			return (int)ptr.ToInt64();
		}
		public static string GetHex(IntPtr ptr) {
			return "{Handle=0x" + GetInt(ptr).ToString("X8") + "}";
		}
		public static Point GetPoint(IntPtr ptr)
		{
			return new Point(GetInt(ptr));
		}
		public static int LOWORD(IntPtr ptr) {
			return GetLowWord(GetInt(ptr));
		}
		public static int HIWORD(IntPtr ptr) {
			return GetHighWord(GetInt(ptr));
		}
		static int GetLowWord(int value) {
			return value & 0xFFFF;
		}
		static int GetHighWord(int value) {
			// Example: 0x12345678 gives 0x1234 here and 0x5678 from GetLowWord; the mask keeps the
			// result within 0..65535 even when the shift copies in the sign bit.
			return ((value >> 16) & 0xFFFF);
		}
		public static Point PointToFormBounds(IntPtr hWnd, Point pt)
		{
			NativeMethods.RECT rect = new NativeMethods.RECT();
			NativeMethods.GetWindowRect(hWnd, ref rect);
			// GetWindowRect gives the window's outer rectangle in screen coordinates, so a screen
			// point (500,300) with Left 100 and Top 50 becomes (400,250).
			return new Point(pt.X - rect.Left, pt.Y - rect.Top);
		}
		[SecuritySafeCritical]
		public static void StructureToPtr(object structure, IntPtr ptr, bool fDeleteOld) {
			Marshal.StructureToPtr(structure, ptr, fDeleteOld);
		}
		[SecuritySafeCritical]
		public static object PtrToStructure(IntPtr ptr, Type structureType) {
			return Marshal.PtrToStructure(ptr, structureType);
		}
	}
}
