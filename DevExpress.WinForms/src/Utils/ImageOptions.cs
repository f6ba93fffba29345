/*
 * Holds the image settings for one visual element and turns them into a displayable Image and its
 * size. The sources are a raster Image, an SvgImage with its size and colorization mode, a lazily
 * created DxImageUri, or a collection image reached through weakly referenced collection options.
 * GetImage and GetImageSize check these sources in the same order: rendered SVG, raster image,
 * URI, then collection. Each public property setter goes through SetValue, which raises a
 * cancellable Changing event and then Changed; both are suppressed while an update lock is held or
 * during disposal. Assign and Reset write fields directly under a lock, and Reset and the
 * one-argument Assign raise one summary change when it is released.
 */
#region Using Directives
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Diagnostics;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
#endregion

namespace DevExpress.Utils {
    /// <summary>
    /// ExpandableObjectConverter lets the property grid show these options as a nested, expandable
    /// set of properties instead of a single value.
    /// </summary>
    [
       TypeConverter(typeof(ExpandableObjectConverter)),
       Editor("DevExpress.Utils.Design.ImageOptionsEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(System.Drawing.Design.UITypeEditor))
    ]
    public class ImageOptions : INotifyPropertyChanged, INotifyPropertyChanging, IDisposable {
        /// <summary>
        /// These object instances serve only as keys into the Events list. Changing and Changed
        /// each get their own key, so handlers added through the interface events and through the
        /// typed events share one slot per key.
        /// </summary>
        class EventIDs {
            public static readonly object Changing = new object();
            public static readonly object Changed = new object();
        }
        /// <summary>
        /// Bumps a creation counter in GUIResources; Dispose bumps a matching disposal counter.
        /// </summary>
        public ImageOptions() {
            GUIResources.ImageOptionsNew++;
        }
        /// <summary>
        /// Set at the start of Dispose. From then on, OnObjectChanging and OnObjectChanged stop
        /// raising events.
        /// </summary>
        bool isDisposingCore;
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false),
        ]
        public bool IsDisposing { get { return isDisposingCore; } }
        /// <summary>
        /// The flag guards the teardown, so a second Dispose call skips it. Fields are cleared
        /// directly rather than through SetValue, so no change events are raised for them.
        /// </summary>
        public void Dispose() {
            GUIResources.ImageOptionsDisposed++;
            if(!isDisposingCore) {
                isDisposingCore = true;
                collectionOptionsRef = null;
                imageCore = null;
                svgImageCore = null;
                svgBitmapCore = null;
                // The Changed handler is removed before the URI object is disposed, so anything
                // the disposal triggers cannot call back into OnImageUriChanged.
                if(imageUriCore != null) {
                    imageUriCore.Changed -= new ImageUriChangedEventHandler(OnImageUriChanged);
                    ImageUriCore.Dispose();
                }
                // Subclasses get their hook while Events still exists; Events.Dispose must come
                // last because the event accessors and raisers read from it.
                OnDisposing();
                Events.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        protected virtual void OnDisposing() {
        }
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)
        ]
        public void SetImageUriClient(IDXImageUriClient client) {
            clientCore = client;
            SetImageUriClientCore(client);
        }
        /// <summary>
        /// Without a created URI object there is nothing to update here; the stored clientCore is
        /// applied later by the ImageUri getter or by OnImageUriObjectChanged.
        /// </summary>
        protected virtual void SetImageUriClientCore(IDXImageUriClient client) {
            if(IsImageUriCreated) {
                ImageUriCore.SetClient(client);
            }
        }
        Image imageCore;
        [
        DXCategory(CategoryName.Appearance),
        DescriptionAttribute(""),
        Editor("DevExpress.Utils.Design.DXImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(System.Drawing.Design.UITypeEditor))
        ]
        public virtual Image Image {
            get { return imageCore; }
            set { ImageCore = value; }
        }
        /// <summary>
        /// Setting the same value again does nothing, because SetValue returns early on equal
        /// values. A Changing handler can also veto the change, and then the field keeps its old
        /// value.
        /// </summary>
        protected Image ImageCore {
            get { return imageCore; }
            set {
                SetValue(ref imageCore, value, nameof(Image), OnImageChanged);
            }
        }
        /// <summary>
        /// A null image is the default, so it is neither serialized nor reset to anything else.
        /// </summary>
        protected virtual bool ShouldSerializeImage() { return imageCore != null; }
        protected virtual void ResetImage() { ImageCore = null; }
        protected virtual void OnImageChanged(Image oldImage, Image image) {
        }
        SvgImage svgImageCore;
        [
        DXCategory(CategoryName.Appearance),
        DescriptionAttribute(""),
        Editor("DevExpress.Utils.Design.SvgImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(System.Drawing.Design.UITypeEditor))
        ]
        public virtual SvgImage SvgImage {
            get { return svgImageCore; }
            set {
                SvgImageCore = value;
            }
        }
        protected SvgImage SvgImageCore {
            get { return svgImageCore; }
            set {
                // OnSvgImageChanged runs after the field is assigned but before Changed is raised,
                // so Changed handlers already see the rebuilt SvgBitmap.
                SetValue(ref svgImageCore, value, nameof(SvgImage), OnSvgImageChanged);
            }
        }
        protected virtual bool ShouldSerializeSvgImage() { return svgImageCore != null; }
        protected virtual void ResetSvgImage() { SvgImageCore = null; }
        /// <summary>
        /// Cached renderer for svgImageCore, kept in step by OnSvgImageChanged, cleared by Dispose
        /// and ResetCore, and copied as-is by AssignCore. HasSvgBitmap, not SvgImage, decides
        /// whether GetImage renders SVG.
        /// </summary>
        SvgBitmap svgBitmapCore;
        protected virtual SvgBitmap SvgBitmap { get { return svgBitmapCore; } }
        protected virtual void OnSvgImageChanged(SvgImage oldSvgImage, SvgImage svgImage) {
            // Assigning null clears the cached bitmap, so HasSvgBitmap turns false and GetImage
            // falls through to the raster image, URI or collection.
            svgBitmapCore = svgImage != null ? SvgBitmap.Create(svgImage) : null;
        }
        /// <summary>
        /// Size.Empty means no explicit size: GetSvgImageSize then falls back to the SVG's own
        /// width and height.
        /// </summary>
        System.Drawing.Size svgImageSizeCore;
        [
        DXCategory(CategoryName.Appearance),
        DescriptionAttribute(""),
        ]
        public virtual System.Drawing.Size SvgImageSize {
            get { return svgImageSizeCore; }
            set {
                SvgImageSizeCore = value;
            }
        }
        protected System.Drawing.Size SvgImageSizeCore {
            get { return svgImageSizeCore; }
            set {
                SetValue(ref svgImageSizeCore, value, nameof(SvgImageSize), OnSvgImageSizeChanged);
            }
        }
        protected virtual bool ShouldSerializeSvgImageSize() { return svgImageSizeCore != Size.Empty; }
        protected virtual void ResetSvgImageSize() { SvgImageSizeCore = Size.Empty; }
        protected virtual void OnSvgImageSizeChanged(System.Drawing.Size oldSize, System.Drawing.Size size) {
        }

        SvgImageColorizationMode svgImageColorizationModeCore;
        [
        DXCategory(CategoryName.Appearance),
        DescriptionAttribute(""),
        ]
        public virtual SvgImageColorizationMode SvgImageColorizationMode {
            get { return svgImageColorizationModeCore; }
            set {
                SvgImageColorizationModeCore = value;
            }
        }
        protected SvgImageColorizationMode SvgImageColorizationModeCore {
            get { return svgImageColorizationModeCore; }
            set {
                SetValue(ref svgImageColorizationModeCore, value, nameof(SvgImageColorizationMode), OnSvgImageColorizationModeChanged);
            }
        }
        protected virtual bool ShouldSerializeSvgImageColorizationMode() { return svgImageColorizationModeCore != SvgImageColorizationMode.Default; }
        protected virtual void ResetSvgImageColorizationMode() { SvgImageColorizationModeCore = SvgImageColorizationMode.Default; }
        protected virtual void OnSvgImageColorizationModeChanged(SvgImageColorizationMode oldValue, SvgImageColorizationMode newValue) {
        }
        /// <summary>
        /// Virtual hook: CheckSvgPalette applies whatever mode this returns to every palette passed
        /// to the rendering methods, so a subclass can override the effective mode without changing
        /// the stored property.
        /// </summary>
        protected virtual SvgImageColorizationMode GetActualSvgImageColorizationMode() {
            return SvgImageColorizationMode;
        }
        DxImageUri imageUriCore;
        [
        DXCategory(CategoryName.Appearance),
        DescriptionAttribute(""),
        Editor("DevExpress.Utils.Design.DxImageUriEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public virtual DxImageUri ImageUri {
            // Reading ImageUri always yields an object, creating it on first access. Internal
            // checks therefore use ImageUriCore or IsImageUriCreated so that a query alone does
            // not allocate a URI.
            get {
                if(imageUriCore == null) {
                    imageUriCore = new DxImageUri();
                    // A client set earlier through SetImageUriClient is attached to the newly
                    // created URI object, and the Changed handler is wired so edits inside the URI
                    // raise this object's Changed.
                    if(clientCore != null) {
                        imageUriCore.SetClient(clientCore);
                    }
                    imageUriCore.Changed += new ImageUriChangedEventHandler(OnImageUriChanged);
                }
                return imageUriCore;
            }
            set { ImageUriCore = value; }
        }
        protected DxImageUri ImageUriCore {
            get { return imageUriCore; }
            set {
                SetValue(ref imageUriCore, value, "ImageUri", OnImageUriObjectChanged);
            }
        }
        /// <summary>
        /// IsImageUriCreated only says the object exists; HasImageUriCore also needs it to be
        /// non-empty. AssignImageUri and ShouldSerializeCore use the stricter form.
        /// </summary>
        protected bool IsImageUriCreated { get { return ImageUriCore != null; } }
        protected bool HasImageUriCore { get { return ImageUriCore != null && !ImageUriCore.IsEmpty; } }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShouldSerializeImageUri() { return IsImageUriCreated && ImageUriCore.ShouldSerialize(); }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ResetImageUri() {
            // Reset clears the existing URI object in place rather than replacing it, so its event
            // subscription and client stay attached.
            if(IsImageUriCreated) ImageUriCore.Reset();
        }
        /// <summary>
        /// Moves the event subscription and the stored client from the old URI object to the new
        /// one. The old object's client is cleared only when this object had supplied one.
        /// </summary>
        protected virtual void OnImageUriObjectChanged(DxImageUri prevImageUri, DxImageUri imageUri) {
            if(prevImageUri != null) {
                prevImageUri.Changed -= new ImageUriChangedEventHandler(OnImageUriChanged);
                if(clientCore != null) {
                    prevImageUri.SetClient(null);
                }
            }
            if(imageUri != null) {
                if(clientCore != null) {
                    imageUri.SetClient(clientCore);
                }
                imageUri.Changed += new ImageUriChangedEventHandler(OnImageUriChanged);
            }
        }
        /// <summary>
        /// Edits inside the URI object are reported as an "ImageUri" change that always counts as a
        /// size change, since the image it points to may differ.
        /// </summary>
        protected virtual void OnImageUriChanged(object sender, ImageUriChangedEventArgs e) {
            DxImageUri uri = sender as DxImageUri;
            OnObjectChanged("ImageUri", uri, uri, true);
        }

        [Browsable(false)]
        public virtual bool HasImage { get { return Image != null || SvgImage != null || HasImageUriImage || HasImageCollectionImage; } }
        [Browsable(false)]
        public virtual bool HasSvgImage { get { return SvgImage != null || (HasImageUriImage && ImageUri.HasSvgImage) || HasSvgImageCollectionImage; } }
        protected bool HasSvgBitmap { get { return SvgBitmap != null; } }
        [Browsable(false)]
        public virtual bool HasImageUriImage { get { return IsImageUriCreated && !ImageUri.IsEmpty; } }
        [Browsable(false)]
        public bool HasNonImageCollectionImage { get { return Image != null || SvgImage != null || HasImageUriImage; } }
        [Browsable(false)]
        public bool HasNonImageListImage { get { return Image != null || SvgImage != null || HasImageUriImage || GetImageCollection() as ImageList == null; } }
        [Browsable(false)]
        public bool HasSvgOrImageUriImage { get { return SvgImage != null || HasImageUriImage; } }
        [Browsable(false)]
        public bool SupportAnimation {
            // A raster image wins, an SVG image never animates, and a URI animates only when it
            // does not resolve to SVG; otherwise the collection decides for the current index.
            get {
                if(Image != null) return true;
                if(SvgImage != null) return false;
                if(HasImageUriImage) return !ImageUri.HasSvgImage;
                return ImageCollection.SupportAnimation(GetImageCollection(), GetImageIndex());
            }
        }
        protected bool HasImageCollectionImage { get { return ImageCollection.IsImageListImageExists(GetImageCollection(), GetImageIndex()); } }
        protected bool HasSvgImageCollectionImage { get { return ImageCollection.IsSvgImageExists(GetImageCollection(), GetImageIndex()); } }
        /// <summary>
        /// The virtual overloads pass the sentinels null and -1, so by default both values come
        /// from the linked ImageCollectionImageOptions. Subclasses can override them with their own
        /// collection and index.
        /// </summary>
        protected virtual object GetImageCollection() { return GetImageCollection(null); }
        protected virtual int GetImageIndex() { return GetImageIndex(-1); }
        /// <summary>
        /// -1 means "not set here". The index is then taken from the linked collection options, if
        /// that weak reference still has a live target; otherwise -1 is returned unchanged.
        /// </summary>
        protected int GetImageIndex(int value) {
            if(value == -1 && collectionOptionsRef != null) {
                ImageCollectionImageOptions opts = collectionOptionsRef.Target as ImageCollectionImageOptions;
                if(opts != null) value = opts.GetImageIndex();
            }
            return value;
        }
        /// <summary>
        /// null means "not set here" and is resolved through the weakly referenced collection
        /// options, mirroring GetImageIndex; a collected target leaves the result null.
        /// </summary>
        protected object GetImageCollection(object value) {
            if(value == null && collectionOptionsRef != null) {
                ImageCollectionImageOptions opts = collectionOptionsRef.Target as ImageCollectionImageOptions;
                if(opts != null) value = opts.GetImageCollection();
            }
            return value;
        }

        /// <summary>
        /// The skin palette is looked up only when an SVG source exists, because raster images
        /// ignore palettes.
        /// </summary>
        public System.Drawing.Image GetImage(ISkinProvider provider, ObjectState state = ObjectState.Normal) {
            return GetImage(HasSvgImage ? SvgPaletteHelper.GetSvgPalette(provider, state) : null);
        }
        /// <summary>
        /// Unlike GetImage(provider, state), this passes the options object itself to the palette
        /// lookup, so the element-specific palette can depend on these settings.
        /// </summary>
        public System.Drawing.Image GetSkinImage(ISkinProvider provider, ObjectState state = ObjectState.Normal) {
            return GetImage(HasSvgImage ? SvgPaletteHelper.GetElementSvgPalette(provider, state, this) : null);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Drawing.Image GetSkinImage(ISkinProvider provider, System.Drawing.Size svgImageSize, bool scaleSvgImageSize = true, ObjectState state = ObjectState.Normal) {
            return GetImage(svgImageSize, scaleSvgImageSize, HasSvgImage ? SvgPaletteHelper.GetElementSvgPalette(provider, state, this) : null);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual System.Drawing.Image GetImage(ISvgPaletteProvider palette = null) {
            return GetImage(System.Drawing.Size.Empty, true, palette);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual System.Drawing.Image GetImage(System.Drawing.Size svgImageSize, bool scaleSvgImageSize = true, ISvgPaletteProvider palette = null) {
            if(HasSvgBitmap) return GetImageFromSvg(svgImageSize, scaleSvgImageSize, palette);
            if(Image != null) return Image;
            if(HasImageUriImage) return GetImageFromUri(palette);
            return GetImageFromImageCollection(svgImageSize, palette);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual System.Drawing.Image GetSvgOrImageUriImage(ISkinProvider provider, ObjectState state, object images, int index) {
            ISvgPaletteProvider palette = HasSvgImage ? SvgPaletteHelper.GetElementSvgPalette(provider, state, this) : null;
            return GetSvgOrImageUriImage(palette, images, index);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual System.Drawing.Image GetSvgOrImageUriImage(ISvgPaletteProvider palette, object images, int index) {
            palette = CheckSvgPalette(palette);
            if(HasSvgBitmap) return GetImageFromSvg(Size.Empty, true, palette);
            if(HasImageUriImage) return GetImageFromUri(palette);
            if(ImageCollection.IsSvgImageExists(images, index))
                return ImageCollection.GetImageListImage(images, index, palette);
            return null;
        }
        protected virtual System.Drawing.Image GetImageFromSvg(System.Drawing.Size userSvgImageSize, bool scaleSvgImageSize, ISvgPaletteProvider palette) {
            palette = CheckSvgPalette(palette);
            // The size comes from GetSvgImageSize, so the caller's size, then SvgImageSize, then
            // the SVG's own size is used, scaled by ForcedScaleFactor or the default DPI factor
            // when scaleSvgImageSize is true.
            return SvgBitmap.Render(GetSvgImageSize(SvgImage, SvgImageSize, userSvgImageSize, scaleSvgImageSize, ForcedScaleFactor), palette, DefaultBoolean.Default, DefaultBoolean.Default);
        }
        protected virtual System.Drawing.Image GetImageFromUri(ISvgPaletteProvider palette = null) {
            palette = CheckSvgPalette(palette);
            return GetImageFromUriCore(ImageUri, palette);
        }
        /// <summary>
        /// The palette matters only for the SVG branch. Raster variants are tried in fixed order:
        /// default, then large, then plain image; null is returned when the URI yields none.
        /// </summary>
        protected System.Drawing.Image GetImageFromUriCore(DxImageUri imageUri, ISvgPaletteProvider palette) {
            palette = CheckSvgPalette(palette);
            if(imageUri.HasSvgImage) return imageUri.GetScaledSvgImage(palette);
            if(imageUri.HasDefaultImage) return imageUri.GetDefaultImage();
            if(imageUri.HasLargeImage) return imageUri.GetLargeImage();
            if(imageUri.HasImage) return imageUri.GetImage();
            return null;
        }
        protected virtual System.Drawing.Image GetImageFromImageCollection(System.Drawing.Size svgImageSize, ISvgPaletteProvider palette) {
            palette = CheckSvgPalette(palette);
            // An empty size is passed as null so the collection uses its own default size rather
            // than a zero size.
            return ImageCollection.GetImageListImage(GetImageCollection(), GetImageIndex(), palette, svgImageSize.IsEmpty ? (Size?)null : svgImageSize);
        }
        protected ISvgPaletteProvider CheckSvgPalette(ISvgPaletteProvider palette) {
            return SvgPaletteHelper.EnsureColorizationMode(palette, GetActualSvgImageColorizationMode());
        }

        /// <summary>
        /// The branches mirror GetImage, so the size reported here is taken from the same source
        /// that GetImage would render.
        /// </summary>
        public virtual System.Drawing.Size GetImageSize() {
            if(HasSvgBitmap) return GetSvgImageSize(SvgImage, SvgImageSize, System.Drawing.Size.Empty, true, ForcedScaleFactor);
            if(Image != null) return Image.Size;
            if(HasImageUriImage) return GetImageFromUriSize();
            return GetImageCollectionImageSize();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Drawing.Size GetSvgOrImageUriImageSize(System.Drawing.Image image, object images, int index) {
            if(HasSvgBitmap) return GetSvgImageSize(SvgImage, SvgImageSize, System.Drawing.Size.Empty, true, ForcedScaleFactor);
            if(image != null) return image.Size;
            if(HasImageUriImage) return GetImageFromUriSize();
            return ImageCollection.GetImageListImageSize(images, index);
        }
        /// <summary>
        /// The caller's size beats SvgImageSize, which beats the SVG's own size (truncated to int).
        /// Example: SvgImageSize 16x16, user size Empty, factor 1.5 gives 24x24; with scaling off
        /// it stays 16x16. With no sizes and no SVG, an empty size is returned.
        /// </summary>
        protected internal static System.Drawing.Size GetSvgImageSize(SvgImage svgImage, System.Drawing.Size svgImageSize, System.Drawing.Size userSvgImageSize, bool scaleSvgImageSize, float? forcedScaleFactor = null) {
            float scaleFactor = forcedScaleFactor ?? DpiProvider.Default.DpiScaleFactor;
            Size size = Size.Empty;
            if(svgImageSize != Size.Empty) size = svgImageSize;
            if(userSvgImageSize != Size.Empty) size = userSvgImageSize;
            if(size == Size.Empty && svgImage != null) size = new Size((int)svgImage.Width, (int)svgImage.Height);
            if(scaleSvgImageSize) return Size.Round(new SizeF(size.Width * scaleFactor, size.Height * scaleFactor));
            return size;
        }
        protected virtual System.Drawing.Size GetImageFromUriSize() {
            return ImageUri.GetImageSize();
        }
        protected virtual System.Drawing.Size GetImageCollectionImageSize() {
            object images = GetImageCollection();
            // For an SVG collection with an explicit SvgImageSize, that scaled size is returned
            // without looking at the index; any other collection reports the size of the image at
            // the index.
            if(images is SvgImageCollection && !SvgImageSize.IsEmpty)
                return GetSvgImageSize(null, SvgImageSize, Size.Empty, true, ForcedScaleFactor);
            return ImageCollection.GetImageListImageSize(GetImageCollection(), GetImageIndex(), ForcedScaleFactor);
        }
        /// <summary>
        /// When null, GetSvgImageSize uses DpiProvider.Default.DpiScaleFactor; a value here
        /// overrides the DPI scaling for every size computation in this class.
        /// </summary>
        protected internal float? ForcedScaleFactor;
        protected IDXImageUriClient clientCore;
        /// <summary>
        /// Weak, so these options do not keep the source collection options alive;
        /// GetImageCollection and GetImageIndex tolerate a collected target.
        /// </summary>
        WeakReference collectionOptionsRef;
        /// <summary>
        /// A null on either side counts as a size change. A live old raster image compares pixel
        /// sizes. An SVG counts only when SvgImageSize is empty, because an explicit size fixes the
        /// rendered size. Any new Size or URI object counts as a change; other values, such as the
        /// colorization mode, do not.
        /// </summary>
        protected bool GetImageSizeChanged<T>(T oldValue, T newValue) {
            if(oldValue == null || newValue == null) return true;
            if(oldValue is System.Drawing.Image image && !ImageGuard.IsDisposedOrInvalid(image)) return image.Size != (newValue as System.Drawing.Image).Size;
            if(oldValue is SvgImage svgImage) return SvgImageSize == Size.Empty && (svgImage.Width != (newValue as SvgImage).Width || svgImage.Height != (newValue as SvgImage).Height);
            return newValue is Size || newValue is DxImageUri;
        }
        /// <summary>
        /// The lock batches all field writes, and EndUpdate raises one "ImageProperties" Changed
        /// once the outermost lock is released.
        /// </summary>
        public void Assign(ImageOptions source) {
            BeginUpdate();
            AssignCore(source);
            EndUpdate();
        }
        /// <summary>
        /// CancelUpdate releases the lock without raising Changed, so this overload copies the
        /// settings silently and leaves notifying to the caller.
        /// </summary>
        public void Assign(ImageOptions source, Image image, bool enableTransparency) {
            BeginUpdate();
            AssignCore(source);
            AssignDisplayImage(source, image, enableTransparency);
            CancelUpdate();
        }
        void AssignDisplayImage(ImageOptions source, Image image, bool enableTransparency) {
            // The passed image is used only when it is non-null and differs from the source's own
            // image; then optional transparency is applied to the chosen image.
            Image sourceImage = image != null && image != source.Image ? image : source.Image;
            imageCore = enableTransparency ? ImageHelper.MakeTransparent(sourceImage, false) : sourceImage;
        }
        public void Reset() {
            BeginUpdate();
            ResetCore();
            EndUpdate();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerialize() {
            return ShouldSerializeCore();
        }
        /// <summary>
        /// Fields are written directly and bypass SetValue, so OnSvgImageChanged does not run; the
        /// source's cached SvgBitmap is copied instead. The colorization mode does go through
        /// SetValue, but the caller's lock suppresses its events.
        /// </summary>
        protected virtual void AssignCore(ImageOptions source) {
            imageCore = source.ImageCore;
            svgImageCore = source.SvgImageCore;
            svgBitmapCore = source.SvgBitmap;
            svgImageSizeCore = source.SvgImageSizeCore;
            SvgImageColorizationModeCore = source.SvgImageColorizationMode;
            AssignImageUri(source);
            AssignImageCollectionImageOptions(source);
        }
        protected virtual void AssignImageCollectionImageOptions(ImageOptions source) {
            ImageCollectionImageOptions options = source as ImageCollectionImageOptions;
            // Only collection options can be linked; any other source type clears the link so
            // collection lookups stop resolving.
            if(options != null) collectionOptionsRef = new WeakReference(options);
            else collectionOptionsRef = null;
        }
        protected void AssignImageUri(ImageOptions source) {
            // An empty or missing source URI clears ours only if we hold a non-empty one, which
            // avoids creating a URI object just to reset it. Otherwise the source is copied
            // through ImageUri, creating ours if needed.
            if(!source.HasImageUriCore) {
                if(HasImageUriCore) ImageUriCore.Reset();
            }
            else ImageUri.Assign(source.ImageUriCore);
        }
        /// <summary>
        /// Like AssignCore, this writes fields directly; Reset's EndUpdate then raises the single
        /// summary change.
        /// </summary>
        protected virtual void ResetCore() {
            collectionOptionsRef = null;
            imageCore = null;
            svgImageCore = null;
            svgBitmapCore = null;
            svgImageSizeCore = System.Drawing.Size.Empty;
            svgImageColorizationModeCore = SvgImageColorizationMode.Default;
            if(IsImageUriCreated) ImageUriCore.Reset();
        }
        /// <summary>
        /// Mirrors the individual ShouldSerialize checks. A linked collection image also counts,
        /// even though it belongs to the linked options rather than to these fields.
        /// </summary>
        protected virtual bool ShouldSerializeCore() {
            return ShouldSerializeImage() ||
                ShouldSerializeSvgImage() ||
                HasImageUriCore ||
                HasImageCollectionImage ||
                !SvgImageSizeCore.IsEmpty ||
                SvgImageColorizationMode != SvgImageColorizationMode.Default;
        }
        public override string ToString() {
            return OptionsHelper.GetObjectText(this);
        }

        protected virtual void SetValue<T>(ref T field, T value, string propertyName, Action valueChangedCallback = null, Action valueChangingCallback = null) {
            // Adapts parameterless callbacks to the two-argument form by ignoring the old and new
            // values, so both overloads share one implementation.
            SetValue(ref field, value, propertyName, valueChangedCallback != null ? (_, __) => valueChangedCallback() : null, valueChangingCallback != null ? (_, __) => valueChangingCallback() : null);
        }
        protected virtual void SetValue<T>(ref T field, T value, string propertyName, Action<T, T> valueChangedCallback, Action<T, T> valueChangingCallback = null) {
            // Equal values return before any event, so repeated assignments are free. The size
            // flag is computed before the field changes because GetImageSizeChanged compares the
            // old value with the new one.
            if(object.Equals(field, value)) return;
            bool imageSizeChanging = GetImageSizeChanged(field, value);
            // A Changing handler that sets Cancel stops the assignment here, before either
            // callback runs.
            if(!OnObjectChanging(propertyName, value, imageSizeChanging)) return;
            var prevValue = field;
            valueChangingCallback?.Invoke(prevValue, value);
            field = value;
            valueChangedCallback?.Invoke(prevValue, value);
            OnObjectChanged(propertyName, prevValue, value, imageSizeChanging);
        }

        /// <summary>
        /// Nesting depth of BeginUpdate calls; any positive value suppresses Changing and Changed.
        /// </summary>
        int lockUpdateCounter;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsUpdateLocked { get { return lockUpdateCounter > 0; } }
        public void BeginUpdate() { lockUpdateCounter++; }
        public void EndUpdate() {
            // Only the call that brings the count back to zero notifies, so nested Begin/End pairs
            // raise one change at the end.
            if(--lockUpdateCounter == 0) {
                OnUnlockUpdate();
            }
        }
        /// <summary>
        /// Releases one level without notifying, for callers that must not report the batched
        /// change.
        /// </summary>
        public void CancelUpdate() { lockUpdateCounter--; }
        protected void OnUnlockUpdate() {
            // The summary change carries no values and does not claim a size change.
            OnObjectChanged("ImageProperties", null, null, false); 
        }
        /// <summary>
        /// Drops the old and new values; subclasses can override this to use them, while the
        /// default only forwards the name and size flag.
        /// </summary>
        protected virtual void OnObjectChanged(string propertyName, object oldValue, object newValue, bool imageSizeChanged = false) {
            OnObjectChanged(propertyName, imageSizeChanged);
        }
        protected virtual bool OnObjectChanging(string propertyName, object newValue, bool imageSizeChanging = false) {
            // While locked or disposing, every change is allowed without asking handlers, so
            // Assign and Reset can never be vetoed.
            if(IsUpdateLocked || IsDisposing)
                return true;
            return !RaiseChanging(new ImageOptionsChangingEventArgs(propertyName, newValue, imageSizeChanging));
        }
        protected virtual void OnObjectChanged(string propertyName, bool imageSizeChanged = false) {
            if(IsUpdateLocked || IsDisposing)
                return;
            RaiseChanged(new ImageOptionsChangedEventArgs(propertyName, imageSizeChanged));
        }
        /// <summary>
        /// Returns the handlers' verdict: true means cancel, which OnObjectChanging inverts into
        /// "do not proceed".
        /// </summary>
        protected bool RaiseChanging(ImageOptionsChangingEventArgs e) {
            ImageOptionsChangingEventHandler handler = (ImageOptionsChangingEventHandler)Events[EventIDs.Changing];
            if(handler != null) handler(this, e);
            return e.Cancel;
        }
        protected void RaiseChanged(ImageOptionsChangedEventArgs e) {
            ImageOptionsChangedEventHandler handler = (ImageOptionsChangedEventHandler)Events[EventIDs.Changed];
            if(handler != null) handler(this, e);
        }
        protected readonly EventHandlerList Events = new EventHandlerList();
        public event ImageOptionsChangingEventHandler Changing {
            add { Events.AddHandler(EventIDs.Changing, value); }
            remove { Events.RemoveHandler(EventIDs.Changing, value); }
        }
        public event ImageOptionsChangedEventHandler Changed {
            add { Events.AddHandler(EventIDs.Changed, value); }
            remove { Events.RemoveHandler(EventIDs.Changed, value); }
        }
        event System.ComponentModel.PropertyChangingEventHandler System.ComponentModel.INotifyPropertyChanging.PropertyChanging {
            // The standard handler is wrapped around its own Invoke method and stored under the
            // same key as Changing, so it fires with the typed event. A wrapper built again in
            // remove targets the same delegate and method, compares equal, and therefore removes
            // it.
            add { Events.AddHandler(EventIDs.Changing, new ImageOptionsChangingEventHandler(value.Invoke)); }
            remove { Events.RemoveHandler(EventIDs.Changing, new ImageOptionsChangingEventHandler(value.Invoke)); }
        }
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
            // Stored under the Changed key, so it receives every change raised through
            // RaiseChanged, including the "ImageProperties" summary.
            add { Events.AddHandler(EventIDs.Changed, new ImageOptionsChangedEventHandler(value.Invoke)); }
            remove { Events.RemoveHandler(EventIDs.Changed, new ImageOptionsChangedEventHandler(value.Invoke)); }
        }
    }
}
