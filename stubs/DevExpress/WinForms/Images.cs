// Stand-in for the DevExpress WinForms image collection contracts and image locators that 001's Utils image classes
// implement and call. Built into DevExpress.WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils
{
    public interface IDPIAwareImage
    {
    }
    public interface IDPIAwareImageOwner
    {
        Image GetImage(IDPIAwareImage image);
        int GetImageID(IDPIAwareImage image);
    }
    public interface IImageInfo<out T>
    {
        string Name { get; set; }
        T Image { get; }
        object Bitmap { get; set; }
        ImageCollectionItemKind Kind { get; set; }
        System.Drawing.Image RenderBitmap(System.Drawing.Size size, ISvgPaletteProvider paletteProvider);
    }
    public interface IImageCollection
    {
        Image GetImage(int imageID);
        Image GetImage(string imageKey);
        void AddImage(Image image);
        void AddImage(Image image, string name);
        void AddImageStrip(Image image);
        void BeginUpdate();
        void EndUpdate();
        bool IsScaled { get; }
        Size ImageSize { get; }
        int ImageCount { get; }
        void Clear();
        ReadOnlyCollection<ImageInfo> GetImageList();
        void AddRange(IEnumerable<ImageInfo> images);
        bool Remove(ImageInfo imageInfo);
    }
    public interface IImageCollection<out TImage, out TInfo> where TImage : class where TInfo : IImageInfo<TImage>
    {
        IEditableCollection<TInfo> ImageInfos { get; }
        float? ForcedScaleFactor { get; set; }
        ImageInfoCreator InfoCreator { get; }
    }
    public interface IImageSource
    {
        ReadOnlyCollection<Image> GetImageList();
    }
    public interface IImagePreviewSupports
    {
        Image CreatePreview();
    }
    public interface ISupportsListArrange
    {
        void Arrange();
    }
    public interface ISupportsHighDPI
    {
        int[] GetSupportedDPIList();
    }
    public interface IDXImageUriClient
    {
    }
    public interface IDXImagesProvider
    {
    }
    public interface IDXImagesProviderEx
    {
    }
    public interface IImageCollectionBase
    {
    }
    public interface IEditableCollection<out T> : IEnumerable<T>
    {
        int FindIndex(Predicate<T> match);
    }
    /// <summary>A list of items that reports each insert and remove to its subclass.</summary>
    public class DXCollectionBase<T> : IList<T>
    {
        private readonly List<T> items = new List<T>();
        public int Count { get { return items.Count; } }
        bool ICollection<T>.IsReadOnly { get { return false; } }
        T IList<T>.this[int index] { get { return GetItem(index); } set { SetItem(index, value); } }
        protected virtual T GetItem(int index) { return items[index]; }
        protected virtual void SetItem(int index, T value)
        {
            T old = items[index];
            items[index] = value;
            OnRemoveComplete(index, old);
            OnInsertComplete(index, value);
        }
        public virtual int Add(T item) { Insert(items.Count, item); return items.Count - 1; }
        void ICollection<T>.Add(T item) { Add(item); }
        public virtual void Insert(int index, T item) { items.Insert(index, item); OnInsertComplete(index, item); }
        public virtual bool Remove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }
        public virtual void RemoveAt(int index) { T item = items[index]; items.RemoveAt(index); OnRemoveComplete(index, item); }
        public virtual void Clear() { while (items.Count > 0) RemoveAt(items.Count - 1); }
        public int IndexOf(T item) { return items.IndexOf(item); }
        public bool Contains(T item) { return items.Contains(item); }
        public int FindIndex(Predicate<T> match) { return items.FindIndex(match); }
        public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        protected virtual void OnInsertComplete(int index, T value) { }
        protected virtual void OnRemoveComplete(int index, T value) { }
    }
    public interface IImageOptionsCollection
    {
        ImageOptions DefaultOptions { get; }
    }
    public interface IDXGalleryImageInfo<T>
    {
        string Uri { get; set; }
    }
    public interface IProjectImageInfo<T>
    {
        Type ResourceType { get; set; }
    }
    public interface IProjectReferenceImageInfo<T>
    {
        string AssemblyName { get; set; }
        string ManifestResourceName { get; set; }
    }
    public interface ImageLocator
    {
        IDPIAwareImageOwner Owner { get; set; }
        bool IsLocal { get; }
        InnerImage LoadImage(IDPIAwareImage awareImage);
    }
    public delegate void ImageUriChangedEventHandler(object sender, ImageUriChangedEventArgs e);
    /// <summary>
    /// A reference to an image of the DevExpress image gallery ("images/actions/add_16x16.png"). The gallery assembly is not
    /// shipped, so a uri resolves no image: it keeps its text, its client and its change notification.
    /// </summary>
    public class DxImageUri : IDisposable
    {
        private string uri;
        private IDXImageUriClient client;
        public DxImageUri() { }
        public DxImageUri(string uri) { this.uri = uri; }
        public event ImageUriChangedEventHandler Changed;
        public string Uri { get { return uri; } set { if (uri == value) return; uri = value; OnChanged(new ImageUriChangedEventArgs(isUriChanged: true)); } }
        public Type ResourceType { get; set; }
        public bool IsEmpty { get { return string.IsNullOrEmpty(uri); } }
        /// <summary>
        /// HasImage, HasLargeImage, HasDefaultImage and HasSvgImage are fixed at false in this
        /// stub, and the getters below return null or Size.Empty whatever the uri holds, unlike
        /// DevExpress, where a uri that names an image of its gallery reports and returns that
        /// image.
        /// </summary>
        public bool HasImage { get { return false; } }
        public bool HasLargeImage { get { return false; } }
        public bool HasDefaultImage { get { return false; } }
        public bool HasSvgImage { get { return false; } }
        public Image GetImage() { return null; }
        public Image GetLargeImage() { return null; }
        public Image GetDefaultImage() { return null; }
        public Image GetScaledSvgImage(ISvgPaletteProvider palette) { return null; }
        public SvgBitmap GetSvgBitmap() { return null; }
        public Size GetImageSize() { return Size.Empty; }
        public void SetClient(IDXImageUriClient client)
        {
            if (this.client == client) return;
            this.client = client;
            OnChanged(new ImageUriChangedEventArgs(isClientChanged: true));
        }
        public void Assign(DxImageUri source) { if (source != null) { ResourceType = source.ResourceType; Uri = source.Uri; } }
        public void Reset() { ResourceType = null; Uri = null; }
        public bool ShouldSerialize() { return !IsEmpty; }
        public void Dispose() { Changed = null; client = null; }
        protected virtual void OnChanged(ImageUriChangedEventArgs e) { if (Changed != null) Changed(this, e); }
    }
    /// <summary>The images a DxImageUri resolves to.</summary>
    public class DxImageUriData
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public Image DefaultImage { get; set; }
        public SvgBitmap SvgBitmap { get; set; }
        public Size SvgImageSize { get; set; }
        public ImageSize ImageSize { get; set; }
        public bool HasSvgImage { get; set; }
    }
    public enum ImageCollectionItemKind { Empty, Raster, Vector }
    public delegate void ImageOptionsChangingEventHandler(object sender, ImageOptionsChangingEventArgs e);
    public delegate void ImageOptionsChangedEventHandler(object sender, ImageOptionsChangedEventArgs e);
    public delegate void ImageOptionsCollectionItemChangingEventHandler(object sender, ImageOptionsCollectionItemChangingEventArgs e);
    public delegate void ImageOptionsCollectionItemChangedEventHandler(object sender, ImageOptionsCollectionItemChangedEventArgs e);
    public interface ISupportAppearanceObjectPropertiesFilter
    {
        PropertyDescriptorCollection FilterPropertyDescriptorCollection(ITypeDescriptorContext context, PropertyDescriptorCollection properties);
    }
    public static class AssemblyInfo { public const string SRAssemblyBarsSr = "DevExpress.XtraBars", SRAssemblyDataSr = "DevExpress.Data", SRAssemblyDesign = "DevExpress.Design", SRAssemblyDesignFull = "DevExpress.Design", SRAssemblyDesignSr = "DevExpress.Design", SRAssemblyEditorsDesignFull = "DevExpress.XtraEditors.Design", SRAssemblyEditorsSr = "DevExpress.XtraEditors", SRAssemblyGridSr = "DevExpress.XtraGrid", SRAssemblyLayoutSr = "DevExpress.XtraLayout", SRAssemblyNavBarSr = "DevExpress.XtraNavBar", SRAssemblyTreeListSr = "DevExpress.XtraTreeList", SRAssemblyUtilsSr = "DevExpress.Utils", SRVersionPostfixSr = ""; }
    public enum RoundMode { Down, Up, Round }
}
namespace DevExpress.Utils.Win
{
    public class MessageBoxOptions {  }
}
