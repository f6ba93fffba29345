/*
 * Temporarily overrides an image collection's ForcedScaleFactor and puts the old value back when
 * the scope is disposed, usually through a using block around Create. Create returns a shared
 * empty instance when per-monitor DPI awareness is off or no collection is given. That instance
 * holds no collection, so disposing it changes nothing. The SVG subclass only narrows the argument
 * type of Create to SvgImageCollection. Dispose is an explicit interface member, so it is reached
 * through using or a cast to IDisposable.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils {
	/// <summary>
	/// Typed entry point for SvgImageCollection; it adds no behaviour beyond its own empty instance
	/// and factory.
	/// </summary>
	[Browsable(false)]
	public sealed class SafeForcedSvgImageCollectionDpiChange : SafeForcedImageCollectionDpiChange {
		SafeForcedSvgImageCollectionDpiChange(SvgImageCollection collection, float? forcedScaleFactor) : base(collection, forcedScaleFactor) { }
		/// <summary>
		/// Created on first request and then reused for every call that has nothing to change.
		/// </summary>
		static SafeForcedSvgImageCollectionDpiChange emptySafeForcedSvgImageCollectionDpiChange;
		public static SafeForcedSvgImageCollectionDpiChange Create(SvgImageCollection collection, float? forcedScaleFactor) {
			// The empty instance is returned here, so disposing the result is always harmless even
			// when nothing was overridden.
			if (!DpiAwarenessHelper.Default.IsPerMonitor() || collection == null)
				return EmptySafeForcedSvgImageCollectionDpiChange;
			return new SafeForcedSvgImageCollectionDpiChange(collection, forcedScaleFactor);
		}
		static SafeForcedSvgImageCollectionDpiChange EmptySafeForcedSvgImageCollectionDpiChange {
			get {
				if (emptySafeForcedSvgImageCollectionDpiChange == null)
					emptySafeForcedSvgImageCollectionDpiChange = new SafeForcedSvgImageCollectionDpiChange(null, null);
				return emptySafeForcedSvgImageCollectionDpiChange;
			}
		}
	}
	[Browsable(false)]
	public class SafeForcedImageCollectionDpiChange : IDisposable {
		/// <summary>
		/// Null for an empty instance and after Dispose; Dispose checks this to decide whether to
		/// restore.
		/// </summary>
		IImageCollection<Object, IImageInfo<object>> imageCollection;
		/// <summary>
		/// Value read before the override; it may itself be null and is written back as is.
		/// </summary>
		float? prevForcedScaleFactor;
		protected SafeForcedImageCollectionDpiChange(IImageCollection<Object, IImageInfo<Object>> imageCollection, float? forcedScaleFactor) {
			// Leaves both fields unset, which makes this instance the do-nothing kind.
			if (imageCollection == null)
				return;
			this.imageCollection = imageCollection;
			this.prevForcedScaleFactor = imageCollection.ForcedScaleFactor;
			// If per-monitor awareness is off, the fields are still stored but the factor is not
			// changed, so Dispose writes back the value it read.
			if(DpiAwarenessHelper.Default.IsPerMonitor())
				imageCollection.ForcedScaleFactor = forcedScaleFactor;
		}
		void IDisposable.Dispose() {
			if (imageCollection != null) {
				imageCollection.ForcedScaleFactor = this.prevForcedScaleFactor;
				// Clearing the reference makes a second Dispose a no-op instead of restoring
				// twice.
				imageCollection = null;
			}
		}
		static SafeForcedImageCollectionDpiChange emptySafeForcedImageCollectionDpiChange;
		public static SafeForcedImageCollectionDpiChange Create(IImageCollection<Object, IImageInfo<object>> imageCollection, float? forcedScaleFactor) {
			// Same rule as the SVG factory: no per-monitor awareness or no collection gives the
			// shared empty instance.
			if (!DpiAwarenessHelper.Default.IsPerMonitor() || imageCollection == null)
				return EmptySafeForcedImageCollectionDpiChange;
			return new SafeForcedImageCollectionDpiChange(imageCollection, forcedScaleFactor);
		}
		static SafeForcedImageCollectionDpiChange EmptySafeForcedImageCollectionDpiChange {
			get {
				if (emptySafeForcedImageCollectionDpiChange == null)
					emptySafeForcedImageCollectionDpiChange = new SafeForcedImageCollectionDpiChange(null, null);
				return emptySafeForcedImageCollectionDpiChange;
			}
		}
	}
}
