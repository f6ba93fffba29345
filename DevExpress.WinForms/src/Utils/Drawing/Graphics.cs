/*
 * Gives drawing code a graphics surface and the state that goes with it. GraphicsInfoArgs carries
 * a GraphicsCache, bounds and a fallback Graphics through drawing calls. GraphicsInfo hands out a
 * cache holding either the caller's Graphics or a per-thread shared Graphics made from a window
 * handle, and counts nested AddGraphics/ReleaseGraphics pairs so only the outermost pair attaches
 * and clears it. SafeForcedXPaintDpiChange sets an XPaint's DeviceDpi for the length of a using
 * block and restores it on Dispose.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using System.Diagnostics.CodeAnalysis;
using DevExpress.Utils.Paint;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Helpers;
namespace DevExpress.Utils.Drawing {
	public class GraphicsInfoArgs {
		GraphicsCache cache;
		Rectangle bounds;
		Graphics graphics;
		/// <summary>
		/// Shares the graphics and cache of another info object but uses new bounds.
		/// </summary>
		public GraphicsInfoArgs(GraphicsInfoArgs info, Rectangle bounds) {
			graphics = info.graphics;
			cache = info.cache;
			this.bounds = bounds;
		}
		public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) {
			this.cache = cache;
			this.bounds = bounds;
		}
		public virtual XPaint Paint { get { return Cache.Paint; } }
		public virtual GraphicsCache Cache {
			get { return cache; }
			set { cache = value; }
		}
		public Rectangle CalcRectangle(Rectangle bounds) { return Cache == null ? bounds : Cache.CalcRectangle(bounds); }
		public DXPaintEventArgs PaintArgs { get { return Cache == null ? null : Cache.PaintArgs; } }
		public virtual Graphics Graphics {
			get { return Cache == null ? graphics : Cache.Graphics; }
			// A non-null value is attached to a cache, creating one if needed; the field is kept
			// too, because the getter returns it only while there is no cache.
			set {
				if (value != null) {
					if (Cache == null)
						Cache = new DevExpress.Utils.Drawing.GraphicsCache(value);
					else Cache.SetGraphics(value);
				}
				graphics = value;
			}
		}
		public virtual Rectangle Bounds {
			get { return bounds; }
			set { bounds = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void SetTextRenderingHint(System.Drawing.Text.TextRenderingHint renderingHint, Font font) {
			SetTextRenderingHint(Graphics, renderingHint, font);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetTextRenderingHint(Graphics graphics, System.Drawing.Text.TextRenderingHint renderingHint, Font font) {
			// Unless the hint is SystemDefault, text is measured once with the current hint before
			// the new hint is assigned.
			if(renderingHint != System.Drawing.Text.TextRenderingHint.SystemDefault) graphics.MeasureString(" ", font);
			graphics.TextRenderingHint = renderingHint;
		}
		/// <summary>
		/// Creates a cache without a Graphics when none exists, so the DPI can be set before any
		/// surface is attached.
		/// </summary>
		public void EnsureGraphicsCacheDPI(ScaleHelper scaleDPI) {			
			if (cache == null)
				cache = new GraphicsCache(null);
			cache.ScaleDPI = scaleDPI;
		}	  
	}
	public class GraphicsInfo {
		/// <summary>
		/// The static state is per thread, so each UI thread has its own shared Graphics, main
		/// control and Default instance.
		/// </summary>
		[ThreadStatic]
		static bool invalidSharedGraphics;
		[ThreadStatic]
		static Graphics sharedGraphics;
		/// <summary>
		/// Drops the shared Graphics if it was made with no window and a window is now available,
		/// or if it is disposed or invalid. It then rebuilds it from the first open form, falling
		/// back to Graphics.FromHwnd(IntPtr.Zero), and records whether the rebuild had no window.
		/// </summary>
		static Graphics SharedGraphics {
			get {
				if(sharedGraphics != null && invalidSharedGraphics && CanCreateCorrectGraphics())
					DevExpress.Utils.DisposeHelper.Dispose<Graphics>(ref sharedGraphics);
				if(sharedGraphics != null && GraphicsGuard.IsDisposedOrInvalid(sharedGraphics))
					DevExpress.Utils.DisposeHelper.Dispose<Graphics>(ref sharedGraphics);
				if(sharedGraphics == null) {
					invalidSharedGraphics = !CanCreateCorrectGraphics();
					sharedGraphics = CreateEmptyGraphics(null, true);
				}
				return sharedGraphics;
			}
		}
		static bool CanCreateCorrectGraphics() {
			if(GetControlHandle(mainControl) != IntPtr.Zero || GetOpenedFormHandle() != IntPtr.Zero)
				return true;
			return false;
		}
		[ThreadStatic]
		static Control mainControl;
		/// <summary>
		/// A new main control that already has a handle discards the shared Graphics, so the next
		/// access rebuilds it from a real window.
		/// </summary>
		public static void SetMainControl(Control value) {
			if(mainControl == value) return;
			mainControl = value;
			if(mainControl != null && mainControl.IsHandleCreated) {
				DevExpress.Utils.DisposeHelper.Dispose<Graphics>(ref sharedGraphics);
			}
		}
		[ThreadStatic]
		static GraphicsInfo defaultInfo;
		public static GraphicsInfo Default {
			get {
				if(defaultInfo == null) defaultInfo = new GraphicsInfo();
				return defaultInfo;
			}
		}
		GraphicsCache cache;
		public void CreateCache() {
			if (cache != null) return;
			cache = new GraphicsCache(null);
			CheckCachePaint();
		}
		/// <summary>
		/// Nesting depth of AddGraphics calls not yet matched by ReleaseGraphics.
		/// </summary>
		int lockGraphics = 0;
		protected virtual int LockGraphics { get { return lockGraphics; } set { lockGraphics = value; } }
		/// <summary>
		/// Not tracked or shared, so the caller owns the returned Graphics.
		/// </summary>
		internal static Graphics CreateTempEmptyGraphics() { return CreateEmptyGraphics(mainControl, false); }
		static IntPtr GetControlHandle(Control control) {
			// Gives zero for a control whose handle can't be used from this thread, so Handle is
			// read only when it is valid here.
			return (control == null || !control.IsHandleCreated || control.InvokeRequired || control.IsDisposed) ? IntPtr.Zero : control.Handle;
		}
		static IntPtr GetOpenedFormHandle() {
			if(Application.OpenForms.Count == 0) return IntPtr.Zero;
			for(int i = 0; i < Application.OpenForms.Count; i++) {
				var handle = IntPtr.Zero;
				// The form list can shrink while it is walked; an index that has gone out of range
				// is skipped.
				try {
					handle = GetControlHandle(Application.OpenForms[i]);
				}
				catch(ArgumentOutOfRangeException) { }
				if(handle != IntPtr.Zero)
					return handle;
			}
			return IntPtr.Zero;
		}
		internal static Graphics CreateEmptyGraphics(Control defaultControl, bool trackControl) {
			Graphics gr = null;
			try {
				IntPtr handle = GetControlHandle(defaultControl);
				if(handle == IntPtr.Zero)
					handle = GetOpenedFormHandle();
				// With a zero handle this yields a screen-based Graphics; any exception is
				// swallowed and the method returns null or what was created.
				gr = Graphics.FromHwnd(handle);
				if(handle != IntPtr.Zero) {
					Control control = Control.FromHandle(handle);
					if(control != null && trackControl) {
						EventHandler ev = null;
						// When the window goes away, the shared field is cleared without
						// disposing, but only if it still holds this Graphics; the handler then
						// unhooks itself from both events.
						ev = (s, e) => {
							if(sharedGraphics == gr) sharedGraphics = null;
							((Control)s).HandleDestroyed -= ev;
							((Control)s).Disposed -= ev;
						};
						control.Disposed += ev;
						control.HandleDestroyed += ev;
					}
				}
			}
			catch { }
			return gr;
		}
		public virtual GraphicsCache Cache { get { return cache; } }
		public virtual Graphics Graphics { get { return Cache == null ? null : Cache.Graphics; } }
		public GraphicsCache AddGraphicsCache(Graphics g, ScaleHelper scaleDPI = null) {
			AddGraphics(g, scaleDPI);
			return cache;
		}
		public GraphicsCache AddCache(GraphicsCache cache) {
			// Only the other cache's Graphics and DPI are taken; the cache object itself is not
			// adopted.
			AddGraphics(cache == null ? null : cache.Graphics, cache?.ScaleDPI);
			return Cache;
		}
		public virtual Graphics AddGraphics(Graphics g, ScaleHelper scaleDPI = null) {
		   return AddGraphics(g, null, (scaleDPI ?? cache?.ScaleDPI));
		}
		/// <summary>
		/// Every call raises the lock count and must be paired with ReleaseGraphics. Example:
		/// AddGraphics(g1) takes the count from 0 to 1 and attaches g1; a nested AddGraphics(g2)
		/// takes it to 2 and still returns g1. A nested call attaches g only when the cache has no
		/// Graphics and the shared one was made without a window.
		/// </summary>
		public virtual Graphics AddGraphics(Graphics g, Control defaultControl, ScaleHelper scaleDPI = null) {
			// A cache built on a windowless shared Graphics is rebuilt once the shared Graphics is
			// no longer flagged windowless.
			if(cache != null && cache.basedOnInvalidSharedGraphics && !invalidSharedGraphics) {
				DevExpress.Utils.DisposeHelper.Dispose<GraphicsCache>(ref cache);
				EnsureCache(g, defaultControl, scaleDPI);
			}
			int lockCount = this.LockGraphics;
			this.LockGraphics++;
			if(lockCount != 0) {
				if(cache == null || cache.Graphics == null) {
					if(!invalidSharedGraphics || g == null) return Graphics;
					EnsureCache(g, defaultControl, scaleDPI);
				}
				return Graphics;
			}
			EnsureCache(g, defaultControl, scaleDPI);
			return Graphics;
		}
		void EnsureCache(Graphics g, Control defaultControl, ScaleHelper scaleDPI) {
			// A control without a handle falls back to the main control, then to none.
			if(defaultControl != null && !defaultControl.IsHandleCreated) defaultControl = mainControl;
			if(defaultControl != null && !defaultControl.IsHandleCreated)
				defaultControl = null;
			if(g != null && GraphicsGuard.IsDisposedOrInvalid(g)) {
				g = null;
			}
			if(g == null) g = SharedGraphics ?? CreateEmptyGraphics(defaultControl, true);
			if(cache == null)
				cache = new GraphicsCache(g);
			else cache.SetGraphics(g);
			cache.ScaleDPI = scaleDPI;
			CheckCachePaint();
			// Remembered so that AddGraphics can rebuild the cache once a window exists.
			cache.basedOnInvalidSharedGraphics = invalidSharedGraphics && g == sharedGraphics;
		}
		public virtual void ReleaseGraphics() {
			int count = this.LockGraphics - 1;
			this.LockGraphics = count;
			// Only the outermost release clears the cache; the cache object is kept for reuse.
			if(count != 0 || cache == null) return;
			cache.Clear();
		}
		public void EnsureGraphicsCacheDPI(ScaleHelper scaleDPI) {
			if (cache == null)
				cache = new GraphicsCache(null);
			cache.ScaleDPI = scaleDPI;
			CheckCachePaint();
		}
		void CheckCachePaint() {
		}
	}	   
}

namespace DevExpress.Utils.Drawing {
	/// <summary>
	/// Create returns one shared do-nothing instance when DPI font transformation is off or the DPI
	/// already matches. Example: DeviceDpi 96 with 144 requested sets 144, and Dispose restores 96.
	/// </summary>
	[Browsable(false)]
	public sealed class SafeForcedXPaintDpiChange : IDisposable {
		XPaint xPaint;
		readonly int oldDeviceDpi = -1;
		private SafeForcedXPaintDpiChange(XPaint xPaint, int deviceDpi) {
			if (xPaint == null) return;
			this.xPaint = xPaint;
			if (DpiUtilities.Default.RequireDPIFontTransformation) {
				oldDeviceDpi = xPaint.DeviceDpi;
				xPaint.DeviceDpi = deviceDpi;
			}
		}
		private SafeForcedXPaintDpiChange(GraphicsCache cache) : this(cache.Paint, cache.DeviceDpi) { }
		void IDisposable.Dispose() {
			if (xPaint != null) {
				xPaint.DeviceDpi = oldDeviceDpi;
				xPaint = null;
			}
		}
		public static SafeForcedXPaintDpiChange Create(GraphicsCache cache) {
			return Create(cache.Paint, cache.DeviceDpi);
		}
		public static SafeForcedXPaintDpiChange Create(XPaint xPaint, int deviceDpi) {
			if (!DpiUtilities.Default.RequireDPIFontTransformation || xPaint.DeviceDpi == deviceDpi) return EmptySafeForcedXPaintDpiChange;
			return new SafeForcedXPaintDpiChange(xPaint, deviceDpi);
		}
		static SafeForcedXPaintDpiChange emptySafeForcedXPaintDpiChange;
		/// <summary>
		/// Holds a null XPaint, so its Dispose changes nothing and one instance can serve every
		/// caller.
		/// </summary>
		static SafeForcedXPaintDpiChange EmptySafeForcedXPaintDpiChange {
			get {
				if (emptySafeForcedXPaintDpiChange == null)
					emptySafeForcedXPaintDpiChange = new SafeForcedXPaintDpiChange((XPaint)null, 96);
				return emptySafeForcedXPaintDpiChange;
			}
		}
	}
}
