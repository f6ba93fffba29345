/*
 * Keeps an ordered, editable list of images, each wrapped in an info object held by a lazily
 * created ImageInfoCollection, and raises Changed when that list changes. An ImageInfoCreator
 * turns images or image URIs into info objects; it is chosen at construction, by the subclass or
 * through ImageInfoCreatorFactory from the runtime type. Inserts and removals complete in
 * ImageInfoCollection, whose hooks call OnChanged on the owner. BeginInit/EndInit and
 * BeginUpdate/EndUpdate each hold those notifications back until their counter returns to zero.
 * GetImage asks an info object for a bitmap at a requested or default size.
 */
#pragma warning disable IDE1006 // Naming Styles
namespace DevExpress.Utils {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using DevExpress.Data.Extensions;
    using DevExpress.Skins;
    using DevExpress.Utils.Design;
    using DevExpress.XtraEditors;

    public abstract class ImageCollection<TImage, TInfo> : Component, IList<TImage>, IImageCollection<TImage, TInfo>, IImageCollectionBase, ISupportInitialize where TImage : class where TInfo : IImageInfo<TImage> {
        /// <summary>
        /// Key under which Changed handlers are stored in the component's Events list, so the event
        /// needs no delegate field of its own.
        /// </summary>
        static readonly object changedEventKey = new object();
        /// <summary>
        /// Nesting depth of BeginInit calls; OnChanged stays silent while it is above zero.
        /// </summary>
        int lockInit;
        ImageInfoCreator<TImage, TInfo> imageInfoCreator;
        /// <summary>
        /// Null until a size is set, which makes ImageSize fall back to DefaultImageSize and keeps
        /// it out of serialization.
        /// </summary>
        Size? imageSizeCore;
        /// <summary>
        /// When it has a value, Scale uses it instead of DefaultScaleFactor, so ScaledImageSize
        /// ignores the DPI provider.
        /// </summary>
        internal float? ForcedScaleFactor;
        ImageInfoCollection<TImage, TInfo> imageInfosCore;
        protected abstract void SetImage(TInfo imageInfo, TImage image);
        protected abstract TImage LoadImageFromStream(string assemblyImageResourceName, Stream stream); 
        public ImageCollection() {
            imageInfoCreator = CreateImageInfoCreator();
        }
        public ImageCollection(IContainer container) : this() {
            if(container == null) return;
            container.Add(this);
        }

        /// <summary>
        /// Reads null when the info at that position is null; a write to such a slot does nothing,
        /// otherwise the subclass's SetImage replaces the image inside the existing info.
        /// </summary>
        public TImage this[int index] {
            get {
                TInfo info = ImageInfos[index];
                return info == null ? null : info.Image;
            }
            set {
                TInfo info = ImageInfos[index];
                if(info == null) return;
                SetImage(info, value);
            }
        }

        /// <summary>
        /// Lookup takes the first info whose Name matches, so with duplicate keys only the earliest
        /// is read or replaced; an unknown key reads as null and ignores writes.
        /// </summary>
        public TImage this[string key] {
            get {
                TInfo info = ImageInfos[key];
                return info == null ? null : info.Image;
            }
            set {
                TInfo info = ImageInfos[key];
                if(info == null) return;
                SetImage(info, value);
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<string> Keys {
            get {
                foreach(var info in ImageInfos) {
                    yield return info.Name;
                }
            }
        }
        [DXCategory(CategoryName.Appearance)]
        public Size ImageSize {
            get { return imageSizeCore ?? DefaultImageSize; }
            set {
                // Compares against the effective size, so assigning 16x16 to an unset collection
                // leaves imageSizeCore null and OnSizeChanged is not called.
                if(ImageSize == value)
                    return;
                imageSizeCore = value;
                OnSizeChanged();
            }
        }
        protected virtual void OnSizeChanged() {
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ScaledImageSize {
            // Scales the stored or default size by ForcedScaleFactor when it has a value,
            // otherwise by the DPI-derived DefaultScaleFactor.
            get { return Scale(imageSizeCore ?? DefaultImageSize); }
        }

        Size Scale(Size value) {
            return ScaleUtils.ScaleSize(value, false, ForcedScaleFactor ?? DefaultScaleFactor, 2d);
        }

        protected bool ShouldSerializeImageSize() { return imageSizeCore != null; }
        protected void ResetImageSize() { imageSizeCore = null; }
        protected virtual Size DefaultImageSize { get { return new Size(16, 16); } }
        protected virtual float DefaultScaleFactor { get { return DpiProvider.Default.DpiScaleFactor; } }
        public ImageInfoCollection<TImage, TInfo> ImageInfos {
            // Created on first access through the overridable factory method, so a subclass can
            // supply a derived collection type.
            get { if(imageInfosCore == null) imageInfosCore = CreateImageInfoCollection(); return imageInfosCore; }
        }
        protected virtual ImageInfoCollection<TImage, TInfo> CreateImageInfoCollection() {
            return new ImageInfoCollection<TImage, TInfo>(this);
        }
        [Browsable(false)]
        public int Count { get { return ImageInfos.Count; } }
        public Image GetImage(int index, Size? size = null) {
             return GetImageCore(() => ImageInfos[index], size, null);
        }
        public Image GetImage(int index, ISvgPaletteProvider palette, Size? size = null) {
            return GetImageCore(() => ImageInfos[index], size, palette);
        }
        public Image GetImage(string name, Size? size = null) {
            return GetImageCore(() => ImageInfos[name], size, null);
        }


        public Image GetImage(string name, ISvgPaletteProvider palette, Size? size = null) {
            return GetImageCore(() => ImageInfos[name], size, palette);
        }
        /// <summary>
        /// The info is fetched through a delegate so all four GetImage overloads share this null
        /// check; a missing info gives null, and a null size falls back to ImageSize, not
        /// ScaledImageSize.
        /// </summary>
        Image GetImageCore(Func<TInfo> getInfo, Size? size, ISvgPaletteProvider palette) {
            TInfo info = getInfo();
            return info == null ? null : info.RenderBitmap(size ?? ImageSize, palette);
        }


        public void Add(TImage image) {
            Insert(Count, string.Empty, image);
        }
        public void Add(string key, TImage image) {
            Insert(Count, key, image);
        }
        public void Insert(int index, TImage item) {
            Insert(index, string.Empty, item);
        }
        public void Insert(int index, string key, TImage image) {
            // A null image is ignored, so Add(null) neither throws nor changes Count.
            if(image == null) return;
            ImageInfos.Insert(index, imageInfoCreator.Create(key, image));
        }
        /// <summary>
        /// Builds an info from an image URI resolved against the images assembly type, at the
        /// current ImageSize; an empty URI, or a creator returning null for it, leaves the
        /// collection unchanged.
        /// </summary>
        public void Insert(int index, string key, string imageUri) {
            DxImageUri uri = new DxImageUri(imageUri);
            uri.ResourceType = DxImageAssemblyUtil.ImageAssembly.GetType("DevExpress.Images.ImagesAssemblyType");
            if(uri.IsEmpty) return;
            TInfo info = imageInfoCreator.Create(key, uri, ImageSize);
            if(info != null) ImageInfos.Insert(index, info);
        }
        public int IndexOf(TImage item) {
            // TImage is constrained only to class, so == compares references: a distinct but equal
            // image object is not matched. Contains, Remove and SetKeyName(TImage) match the same
            // way.
            return ImageInfos.FindIndex(x => x.Image == item);
        }
        public void SetKeyName(int index, string key) {
            TInfo info = ImageInfos[index];
            info.Name = key;
        }
        public void SetKeyName(TImage item, string key) {
            TInfo info = ImageInfos.FirstOrDefault(x => x.Image == item);
            if(info == null)
                return;
            info.Name = key;
        }
        /// <summary>
        /// Removes only the first info holding this exact image and returns false when none does.
        /// </summary>
        public bool Remove(TImage image) {
            TInfo info = ImageInfos.FirstOrDefault(x => x.Image == image);
            if(info == null)
                return false;
            return ImageInfos.Remove(info);
        }
        public void RemoveAt(int index) {
            ImageInfos.RemoveAt(index);
        }
        public void RemoveAt(string key) {
            TInfo info = ImageInfos[key];
            if(info == null) return;
            ImageInfos.Remove(info);
        }

        public void CopyTo(TImage[] array, int arrayIndex) {
            // Copies from the start of the collection into array from arrayIndex on, stopping when
            // either runs out; arrayIndex 2, array length 5 and Count 10 copy items 0 to 2 into
            // slots 2 to 4.
            for(int i = arrayIndex; i < array.Length && i - arrayIndex < Count; i++) {
                array[i] = this[i - arrayIndex];
            }
        }

        public bool Contains(TImage item) {
            return ImageInfos.Any(x => x.Image == item);
        }
        public bool ContainsKey(string key) {
            // Scans the names in order, so the cost grows with Count.
            return Keys.Contains(key);
        }
        public void Clear() {
            ImageInfos.Clear();
        }
        [DXCategory("Events")]
        public event EventHandler Changed {
            add { Events.AddHandler(changedEventKey, value); }
            remove { Events.RemoveHandler(changedEventKey, value); }
        }
        protected virtual ImageInfoCreator<TImage, TInfo> CreateImageInfoCreator() {
            // Invokes ImageInfoCreatorFactory.CreateFor by reflection, closed over this instance's
            // runtime type, so the factory's checks see the concrete subclass; the as cast gives
            // null when the factory returns null or a creator of another generic shape.
            return typeof(ImageInfoCreatorFactory).GetMethod("CreateFor").MakeGenericMethod(GetType()).Invoke(null, new object[] { this }) as ImageInfoCreator<TImage, TInfo>;
        }
        IEnumerator<TImage> IEnumerable<TImage>.GetEnumerator() {
            // Walks the indexer by position, so a null info comes out as a null entry.
            for(int i = 0; i < Count; i++) {
                yield return this[i];
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return ((IList<TImage>)this).GetEnumerator();
        }
        bool ICollection<TImage>.IsReadOnly { get { return false; } }
        public void BeginInit() {
            // Clearing here means whatever is added before EndInit replaces, rather than extends,
            // the earlier content; Changed stays suppressed until the matching EndInit.
            lockInit++;
            Clear();
        }
        public void EndInit() {
            // Changed is raised once, when the outermost EndInit brings the counter back to zero.
            lockInit--;
            if(lockInit == 0)
                OnChanged();
        }
        IEditableCollection<TInfo> IImageCollection<TImage, TInfo>.ImageInfos { get { return ImageInfos; } }
        float? IImageCollection<TImage, TInfo>.ForcedScaleFactor {
            get { return ForcedScaleFactor; }
            set { ForcedScaleFactor = value; }
        }
        ImageInfoCreator IImageCollection<TImage, TInfo>.InfoCreator { get { return imageInfoCreator; } }
        internal void OnChanged() {
            // Reached from ImageInfoCollection after each insert, removal or update batch.
            if(lockInit != 0) return;
            RaiseChanged(EventArgs.Empty);
        }
        protected internal virtual void RaiseChanged(EventArgs e) {
            // The combined delegate is read at raise time, so handlers added or removed through
            // the Changed accessors take effect immediately.
            EventHandler handler = (EventHandler)Events[changedEventKey];
            if(handler != null)
                handler(this, e);
        }
    }
    /// <summary>
    /// Base for creators; Types lists the info classes a creator can produce.
    /// </summary>
    public abstract class ImageInfoCreator {
        public abstract Type[] Types { get; }
        /// <summary>
        /// Returns the first listed type that is TInfo or derives from it, so the order of Types
        /// decides when several fit; null when none does.
        /// </summary>
        public Type GetImplementedTypeFor<TInfo>() where TInfo : IImageInfo<object> {
            return Types.FirstOrDefault(t => typeof(TInfo).IsAssignableFrom(t));
        }
    }
    public abstract class ImageInfoCreator<TImage, TInfo> : ImageInfoCreator where TImage : class where TInfo : IImageInfo<TImage> {
        public abstract TInfo Create(string name, TImage image);
        public abstract TInfo Create(string name, DxImageUri imageUri, Size size);
        public abstract TInfo Create(string name, TImage image, Type resourceType, string resourceName);
        public abstract TInfo Create(string name, TImage image, string assemblyName, string manifestResourceName);
    }

    /// <summary>
    /// Holds the info objects for one ImageCollection and forwards each completed add, remove and
    /// update batch to the owner's OnChanged.
    /// </summary>
    public class ImageInfoCollection<TImage, TInfo> : DXCollectionBase<TInfo>, IEditableCollection<TInfo> where TImage : class where  TInfo : IImageInfo<TImage> {
        protected readonly ImageCollection<TImage, TInfo> collection;
        int lockUpdate;
        public ImageInfoCollection(ImageCollection<TImage, TInfo> collection) {
            this.collection = collection;
            this.lockUpdate = 0;
        }
        public TInfo this[int index] {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }
        public TInfo this[string name] {
            // First match by Name; null when no name matches.
            get { return this.FirstOrDefault(x => x.Name == name); }
            // Replaces the first info with that name at its current position; an unknown name is
            // ignored.
            set { 
                TInfo item = this[name];
                if(item != null)
                    SetItem(IndexOf(item), value);
            }
        }
        /// <summary>
        /// Nesting counter: while it is above zero, add and remove notifications are dropped, and
        /// the outermost EndUpdate sends a single Refresh in their place.
        /// </summary>
        protected virtual void BeginUpdate() {
            lockUpdate++;
        }
        protected virtual void EndUpdate() {
            lockUpdate--;
            if(lockUpdate == 0)
                OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
        }
        protected override void OnInsertComplete(int index, TInfo value) {
            base.OnInsertComplete(index, value);
            OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, value));
        }

        protected override void OnRemoveComplete(int index, TInfo value) {
            base.OnRemoveComplete(index, value);
            OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, value));
        }

        protected virtual void OnCollectionChanged(System.ComponentModel.CollectionChangeEventArgs e) {
            if(lockUpdate != 0) return;
            collection.OnChanged();
        }
    }

    #region Image Info Factory
    public static class ImageInfoCreatorFactory {
        /// <summary>
        /// Decides from the type argument alone, checking SvgImageCollection before
        /// UniversalImageCollection, and returns null for any other collection type.
        /// </summary>
        public static ImageInfoCreator CreateFor<TCollection>(TCollection instance = default) where TCollection : IImageCollectionBase {
            if (typeof(SvgImageCollection).IsAssignableFrom(typeof(TCollection))) { 
                return new SvgImageInfoCreator(); 
            }
            if (typeof(UniversalImageCollection).IsAssignableFrom(typeof(TCollection))) { 
                return new UniversalImageInfoCreator(); 
            }
            return null;
        }
    }
    #endregion
}
#pragma warning restore IDE1006 // Naming Styles
