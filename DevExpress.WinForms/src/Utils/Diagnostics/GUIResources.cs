/*
 * Reports process-wide diagnostic counters as a sequence of named readings. Each reading carries
 * its current value and its change since the previous report. GetHandles first samples the GDI and
 * USER handle counts through the Win32 GetGuiResources call, and also samples virtual memory. It
 * then computes live counts of tracked objects as created minus disposed. Every figure lives in
 * static fields, so each report's deltas are measured against the values stored by the one before
 * it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Collections.Generic;
using System.Diagnostics;

namespace DevExpress.Utils.Diagnostics {
	public static class GUIResources {
		/// <summary>
		/// One row of the report: a label, the current value, and the change since the last report.
		/// The private setters mean only the constructor assigns them.
		/// </summary>
		public class Handle {
			public Handle(string name, int value, int delta) {
				this.Name = name;
				this.Value = value;
				this.Delta = delta;
			}
			public string Name { get; private set; }
			public int Value { get; private set; }
			public int Delta { get; private set; }
		}
		/// <summary>
		/// The last sampled operating-system readings and their change from the sample before. Each
		/// GetGuiResources call overwrites both the reading and its delta.
		/// </summary>
		static int gdiHandles;
		static int userHandles;
		static int gdiHandlesDelta;
		static int userHandlesDelta;
		static int virtualMemoryUsage;
		static int availableVirtualMemory;
		static int virtualMemoryUsageDelta;
		static int availableVirtualMemoryDelta;
		/// <summary>
		/// Running totals of created and disposed objects. They are internal, so code in this
		/// assembly can update them. The matching *Last fields keep the totals seen at the previous
		/// report.
		/// </summary>
		internal static int AppearanceObjectNew;
		internal static int AppearanceObjectDisposed;
		static int AppearanceObjectNewLast;
		static int AppearanceObjectDisposedLast;
		internal static int AppearanceDefaultNew;
		static int AppearanceDefaultNewLast;
		internal static int ImageOptionsNew;
		internal static int ImageOptionsDisposed;
		static int ImageOptionsNewLast;
		static int ImageOptionsDisposedLast;
		internal static int ImageURINew;
		internal static int ImageURIDisposed;
		static int ImageURINewLast;
		static int ImageURIDisposedLast;
		static int ImageListImageNewLast;
		static int ImageListImageDisposedLast;
		internal static int ImageListImageNew;
		internal static int ImageListImageDisposed;
		/// <summary>
		/// Divisor that turns byte counts into whole megabytes, e.g. 3,221,225,472 bytes /
		/// 1,048,576 = 3072.
		/// </summary>
		const int MB_SIZE = 1024 * 1024;
		/// <summary>
		/// This is an iterator, so nothing is sampled until enumeration starts. Each *Last baseline
		/// is updated only as enumeration moves past its group, so stopping early leaves the later
		/// baselines, and therefore their next deltas, unchanged.
		/// </summary>
		public static IEnumerable<Handle> GetHandles() {
			GetGuiResources();
			yield return new Handle("GDI+ handles", gdiHandles, gdiHandlesDelta);
			yield return new Handle("USER handles", userHandles, userHandlesDelta);
			yield return new Handle("Virtual Memory (Usage, MB)", virtualMemoryUsage, virtualMemoryUsageDelta);
			yield return new Handle("Virtual Memory (Available, MB)", availableVirtualMemory, availableVirtualMemoryDelta);
			yield return new Handle("AppearanceDefault(new)", AppearanceDefaultNew, AppearanceDefaultNew - AppearanceDefaultNewLast);
			AppearanceDefaultNewLast = AppearanceDefaultNew;
			// Example: ImageOptionsNew 10 and Disposed 4, with baselines 6 and 3, give a live
			// count of 6, new delta 4, disposed delta 1 and a net delta of 3.
			int deltaNew = AppearanceObjectNew - AppearanceObjectNewLast;
			int deltaDisposed = AppearanceObjectDisposed - AppearanceObjectDisposedLast;
			yield return new Handle("AppearanceObject", AppearanceObjectNew - AppearanceObjectDisposed, deltaNew - deltaDisposed);
			yield return new Handle("AppearanceObject(new)", AppearanceObjectNew, deltaNew);
			yield return new Handle("AppearanceObject(disposed)", AppearanceObjectDisposed, deltaDisposed);
			// Baselines are stored only after the group's rows are yielded, so those rows show the
			// change since the previous report rather than zero.
			AppearanceObjectNewLast = AppearanceObjectNew;
			AppearanceObjectDisposedLast = AppearanceObjectDisposed;
			deltaNew = ImageOptionsNew - ImageOptionsNewLast;
			deltaDisposed = ImageOptionsDisposed - ImageOptionsDisposedLast;
			yield return new Handle("ImageOptions", ImageOptionsNew - ImageOptionsDisposed, deltaNew - deltaDisposed);
			yield return new Handle("ImageOptions(new)", ImageOptionsNew, deltaNew);
			yield return new Handle("ImageOptions(disposed)", ImageOptionsDisposed, deltaDisposed);
			ImageOptionsNewLast = ImageOptionsNew;
			ImageOptionsDisposedLast = ImageOptionsDisposed;
			deltaNew = ImageURINew - ImageURINewLast;
			deltaDisposed = ImageURIDisposed - ImageURIDisposedLast;
			yield return new Handle("ImageURI", ImageURINew - ImageURIDisposed, deltaNew - deltaDisposed);
			yield return new Handle("ImageURI(new)", ImageURINew, deltaNew);
			yield return new Handle("ImageURI(disposed)", ImageURIDisposed, deltaDisposed);
			ImageURINewLast = ImageURINew;
			ImageURIDisposedLast = ImageURIDisposed;
			deltaNew = ImageListImageNew - ImageListImageNewLast;
			deltaDisposed = ImageListImageDisposed - ImageListImageDisposedLast;
			yield return new Handle("ImageList Image", ImageListImageNew - ImageListImageDisposed, deltaNew - deltaDisposed);
			yield return new Handle("ImageList Image(new)", ImageListImageNew, deltaNew);
			yield return new Handle("ImageList Image(disposed)", ImageListImageDisposed, deltaDisposed);
			ImageListImageNewLast = ImageListImageNew;
			ImageListImageDisposedLast = ImageListImageDisposed;
		}
		static void GetGuiResources() {
			// The Process object is disposed once its handle and memory size have been read.
			using(Process currentProcess = Process.GetCurrentProcess()) {
				// In the Win32 call, flag 0 counts GDI objects and flag 1 counts USER objects for
				// the given process handle.
				gdiHandles = GetGuiResources(0, currentProcess.Handle, gdiHandles, ref gdiHandlesDelta);
				userHandles = GetGuiResources(1, currentProcess.Handle, userHandles, ref userHandlesDelta);
				availableVirtualMemory = GetAvailableVirtualMemory(availableVirtualMemory, ref availableVirtualMemoryDelta);
				virtualMemoryUsage = GetVirtualMemoryUsage(currentProcess, virtualMemoryUsage, ref virtualMemoryUsageDelta);
			}
		}
		static int GetVirtualMemoryUsage(Process process, int value, ref int delta) {
			int oldValue = value;
			// Whole megabytes are taken from VirtualMemorySize64 by integer division before
			// narrowing to int.
			value = (int)(process.VirtualMemorySize64 / MB_SIZE);
			delta = value - oldValue;
			return value;
		}
		static int GetAvailableVirtualMemory(int value, ref int delta) {
			int oldValue = value;
			value = (int)(MemoryControllerHelper.GetAvailableVirtualMemory() / MB_SIZE);
			delta = value - oldValue;
			return value;
		}
		[SecuritySafeCritical]
		static int GetGuiResources(int uiGlags, IntPtr processHandle, int value, ref int delta) {
			int oldValue = value;
			value = Unsafe.GetGuiResources(processHandle, uiGlags);
			delta = value - oldValue;
			return value;
		}
		static class Unsafe {
			[DllImport("user32.dll")]
			internal static extern int GetGuiResources(IntPtr hProcess, int uiFlags);
		}
	}

}
