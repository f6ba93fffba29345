/*
 * Keeps named ImageOptions in a dictionary and turns their change events into the collection's
 * ItemChanging, ItemChanged and Changed events. Subclasses add entries with CreateImageOptions,
 * which rejects empty or repeated names, subscribes to the entry and stores it. DestroyOptions and
 * Dispose unsubscribe and dispose the entries. An update counter batches changes: while it is
 * nonzero, item events are dropped, and EndUpdate raises Changed once when the counter returns to
 * zero. The extension class finds an entry by name, falls back to other options when the entry has
 * no usable image, and renders the chosen one.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Skins;
using DevExpress.Utils.Extensions;
namespace DevExpress.Utils {
	public abstract class BaseImageOptionsCollection<TImageOptions> : IEnumerable, IEnumerable<TImageOptions>, IImageOptionsCollection, IDisposable where TImageOptions : ImageOptions {
		public TImageOptions this[string optionsName] {
			get {
				TImageOptions options;
				// An unknown name gives null rather than throwing; the extension lookups turn that
				// null into an ArgumentException.
				if(!this.options.TryGetValue(optionsName, out options)) return default(TImageOptions);
				return options;
			}
		}
		public BaseImageOptionsCollection() {
			this.options = new Dictionary<string, TImageOptions>();
		}
		[Browsable(false)]
		public bool IsDisposed { get { return isDisposed; } }
		public virtual void BeginUpdate() {
			lockUpdate++;
		}
		public virtual void CancelUpdate() {
			// Leaves a batch without raising Changed, unlike EndUpdate.
			lockUpdate--;
		}
		public virtual void EndUpdate() {
			if(--lockUpdate == 0) OnChanged();
		}
		protected bool IsLockUpdate { get { return lockUpdate != 0; } }
		public void Assign(BaseImageOptionsCollection<TImageOptions> source) {
			if(source == null) return;
			BeginUpdate();
			try {
				// Only names already in this collection are updated; names that exist only in the
				// source are ignored, and names the source lacks return null and are skipped.
				foreach(var key in Options.Keys) {
					var options = source[key];
					if(options != null) this.options[key].Assign(options);
				}
			}
			finally {
				EndUpdate();
			}
		}
		public virtual bool ShouldSerialize() {
			// An empty collection gives false.
			return options.Values.Any(x => x.ShouldSerialize());
		}
		public virtual void Reset() {
			BeginUpdate();
			try {
				options.Values.ForEach(x => x.Reset());
			}
			finally {
				EndUpdate();
			}
		}
		protected internal TImageOptions CreateImageOptions(string name) {
			// Throws before anything is created, so a rejected name leaves the dictionary
			// unchanged.
			ValidateName(name);
			var options = CreateImageOptionsInstance(name);
			InitializeImageOptions(options, name);
			return options;
		}
		protected virtual void InitializeImageOptions(TImageOptions imageOptions, string name) {
			SubscribeEvents(imageOptions);
			// The indexer would overwrite an existing entry; ValidateName prevents that when the
			// call comes through CreateImageOptions.
			this.options[name] = imageOptions;
		}
		protected void DestroyOptions() {
			options.Values.ForEach(x => DestroyOptionsInstance(x));
			options.Clear();
		}
		protected virtual void DestroyOptionsInstance(TImageOptions options) {
			if(options == null) return;
			UnsubscribeEvents(options);
			options.Dispose();
		}
		void ValidateName(string name) {
			if(string.IsNullOrEmpty(name) || options.ContainsKey(name)) throw new ArgumentException("name");
		}
		protected virtual void SubscribeEvents(TImageOptions options) {
			options.Changing += OnImageOptionsChanging;
			options.Changed += OnImageOptionsChanged;
		}
		protected virtual void UnsubscribeEvents(TImageOptions options) {
			options.Changing -= OnImageOptionsChanging;
			options.Changed -= OnImageOptionsChanged;
		}
		void OnImageOptionsChanging(object sender, ImageOptionsChangingEventArgs e) {
			// While updates are locked, item events are dropped, not queued; the Changed raised by
			// the closing EndUpdate is the only report.
			if(IsLockUpdate) return;
			OnItemChanging(new ImageOptionsCollectionItemChangingEventArgs(sender.CastTo<TImageOptions>(), e.PropertyName));
		}
		void OnImageOptionsChanged(object sender, ImageOptionsChangedEventArgs e) {
			if(IsLockUpdate) return;
			OnItemChanged(new ImageOptionsCollectionItemChangedEventArgs(sender.CastTo<TImageOptions>(), e.PropertyName));
		}
		[Browsable(false)]
		public event EventHandler Changed;
		protected virtual void OnChanged() {
			if(IsLockUpdate) return;
			if(Changed != null) Changed(this, EventArgs.Empty);
		}
		[Browsable(false)]
		public event ImageOptionsCollectionItemChangingEventHandler ItemChanging;
		protected virtual void OnItemChanging(ImageOptionsCollectionItemChangingEventArgs e) {
			if(ItemChanging != null) ItemChanging(this, e);
		}
		[Browsable(false)]
		public event ImageOptionsCollectionItemChangedEventHandler ItemChanged;
		protected virtual void OnItemChanged(ImageOptionsCollectionItemChangedEventArgs e) {
			if(ItemChanged != null) ItemChanged(this, e);
			// Each item change also raises Changed, which OnChanged drops while updates are
			// locked.
			OnChanged();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		IEnumerator<TImageOptions> IEnumerable<TImageOptions>.GetEnumerator() {
			return GetEnumerator();
		}
		/// <summary>
		/// Enumerates the live dictionary, so adding or removing entries during enumeration makes
		/// it throw.
		/// </summary>
		IEnumerator<TImageOptions> GetEnumerator() {
			return options.Values.GetEnumerator();
		}
		ImageOptions IImageOptionsCollection.DefaultOptions { get { return DefaultOptions; } }
		protected abstract TImageOptions CreateImageOptionsInstance(string name);
		protected internal abstract TImageOptions DefaultOptions { get; }
		protected internal Dictionary<string, TImageOptions> Options { get { return options; } }
		readonly Dictionary<string, TImageOptions> options;
		int lockUpdate;
		bool isDisposed;
		public virtual void Dispose() {
			// Outside handlers are cleared first; each entry is then unhooked, disposed and
			// removed.
			Changed = null;
			ItemChanged = null;
			ItemChanging = null;
			DestroyOptions();
			isDisposed = true;
		}
		public override string ToString() {
			return string.Empty;
		}
	}
	/// <summary>
	/// Entries are plain ImageOptions created fresh for each call; the name is not used when
	/// creating them.
	/// </summary>
	public abstract class BaseImageOptionsCollection : BaseImageOptionsCollection<ImageOptions> {
		public BaseImageOptionsCollection() : base() { }
		protected override ImageOptions CreateImageOptionsInstance(string name) {
			return new ImageOptions();
		}
	}
	public class ImageOptionsCollectionItemChangingEventArgs : EventArgs {
		ImageOptions imageOptions;
		string propertyName;
		public ImageOptionsCollectionItemChangingEventArgs(ImageOptions imageOptions, string propertyName) {
			this.imageOptions = imageOptions;
			this.propertyName = propertyName;
		}
		public string PropertyName { get { return propertyName; } }
		public ImageOptions ImageOptions { get { return imageOptions; } }
	}
	public class ImageOptionsCollectionItemChangedEventArgs : EventArgs {
		ImageOptions imageOptions;
		string propertyName;
		public ImageOptionsCollectionItemChangedEventArgs(ImageOptions imageOptions, string propertyName) {
			this.imageOptions = imageOptions;
			this.propertyName = propertyName;
		}
		public string PropertyName { get { return propertyName; } }
		public ImageOptions ImageOptions { get { return imageOptions; } }
	}
	public static class ImageOptionsCollectionExtensions {
		public static TImageOptions GetImageOptionsByName<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this, string optionsName) where TImageOptions : ImageOptions {
			Guard.ArgumentNotNull(@this, "@this");
			Guard.ArgumentIsNotNullOrEmpty(optionsName, "optionsName");
			TImageOptions options = @this[optionsName];
			if(options == null) throw new ArgumentException("optionsName");
			// The result may be the default options object itself, not a copy or a merge.
			return CombineOptionsCore(options, @this.DefaultOptions);
		}
		public static TImageOptions GetImageOptionsByName<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this, string optionsName, string defaultOptionsName) where TImageOptions : ImageOptions {
			Guard.ArgumentNotNull(@this, "@this");
			Guard.ArgumentIsNotNullOrEmpty(optionsName, "optionsName");
			Guard.ArgumentIsNotNullOrEmpty(defaultOptionsName, "defaultOptionsName");
			TImageOptions options = @this[optionsName];
			if(options == null) throw new ArgumentException("optionsName");
			// Both names must exist; either one missing throws.
			TImageOptions defalutOptions = @this[defaultOptionsName];
			if(defalutOptions == null) throw new ArgumentException("defaultOptionsName");
			return CombineOptionsCore(options, defalutOptions);
		}
		public static TImageOptions CombineOptions<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this, TImageOptions imageOptions) where TImageOptions : ImageOptions {
			return CombineOptions(@this, imageOptions, @this.DefaultOptions);
		}
		public static TImageOptions CombineOptions<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this, TImageOptions imageOptions, TImageOptions defaultOptions) where TImageOptions : ImageOptions {
			// These take options directly and don't check that they belong to the collection.
			Guard.ArgumentNotNull(imageOptions, "imageOptions");
			Guard.ArgumentNotNull(defaultOptions, "defaultOptions");
			return CombineOptionsCore(imageOptions, defaultOptions);
		}
		public static Image GetImage<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this,
			string optionsName, ISkinProvider skinProvider, DevExpress.Utils.Drawing.ObjectState state, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
			// The SVG size always comes from DefaultOptions, whichever entry is drawn.
			return GetImageCore(@this.GetImageOptionsByName(optionsName), @this.DefaultOptions.SvgImageSize, skinProvider, state, forcedScaleFactor);
		}
		public static Image GetImage<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this,
			string optionsName, string defaultOptionsName, ISkinProvider skinProvider, DevExpress.Utils.Drawing.ObjectState state, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
			return GetImageCore(@this.GetImageOptionsByName(optionsName, defaultOptionsName), @this.DefaultOptions.SvgImageSize, skinProvider, state, forcedScaleFactor);
		}
		public static Image GetImage<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this,
			string optionsName, DevExpress.Utils.Design.ISvgPaletteProvider paletteProvider, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
			return GetImageCore(@this.GetImageOptionsByName(optionsName), @this.DefaultOptions.SvgImageSize, paletteProvider, forcedScaleFactor);
		}
		public static Image GetImage<TImageOptions>(this BaseImageOptionsCollection<TImageOptions> @this,
			string optionsName, string defaultOptionsName, DevExpress.Utils.Design.ISvgPaletteProvider paletteProvider, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
			return GetImageCore(@this.GetImageOptionsByName(optionsName, defaultOptionsName), @this.DefaultOptions.SvgImageSize, paletteProvider, forcedScaleFactor);
		}
		static Image GetImageCore<TImageOptions>(TImageOptions imageOptions, System.Drawing.Size svgImageSize, ISkinProvider skinProvider, DevExpress.Utils.Drawing.ObjectState state, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
            // A palette is looked up from the skin and state only when the chosen options hold an
            // SVG image; otherwise null is passed on.
            DevExpress.Utils.Design.ISvgPaletteProvider paletteProvider = imageOptions.HasSvgImage ? DevExpress.Utils.Svg.SvgPaletteHelper.GetSvgPalette(skinProvider, state) : null;
			return GetImageCore(imageOptions, svgImageSize, paletteProvider, forcedScaleFactor);
		}
		static Image GetImageCore<TImageOptions>(TImageOptions imageOptions, System.Drawing.Size svgImageSize, DevExpress.Utils.Design.ISvgPaletteProvider paletteProvider, float? forcedScaleFactor = null) where TImageOptions : ImageOptions {
			// The scope built from forcedScaleFactor stays open while GetImage runs and is
			// disposed right after.
			using(var scope = SafeForcedImageOptionsDpiChange.Create(imageOptions, forcedScaleFactor))
				return imageOptions.GetImage(svgImageSize, true, paletteProvider);
		}
		static TImageOptions CombineOptionsCore<TImageOptions>(TImageOptions options, TImageOptions defaultOptions)  where TImageOptions : ImageOptions {
			// Picks one of the two and never merges them. Options with an SVG always win.
			// Otherwise the defaults win if they have an SVG, or if they have a raster image and
			// the options don't. Examples: raster options with SVG defaults give the defaults;
			// raster with raster gives the options; neither having an image gives the options.
			if(options == defaultOptions) return options;
			if(!options.HasSvgImage) {
				if(defaultOptions.HasSvgImage || (defaultOptions.HasImage && !options.HasImage)) return defaultOptions;
			}
			return options;
		}
	}
}
