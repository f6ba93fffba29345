/*
 * Component that holds a list of default images, each with optional per-DPI variants, and serves
 * bitmaps for the current system DPI. Lookups by index or key go through GetImageCore, which
 * returns the variant for that DPI. At run time, when no variant matches, it scales the closest
 * stored variant and caches the result in the image's own list. Property edits and list changes
 * funnel into OnPropertyChanged, which is muted between BeginInit and EndInit, notifies the
 * designer in design mode and raises Changed. The constructor creates one DefaultAwareImageOwner,
 * which the list and its images share and which holds the raw images restored through Stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Base;
using DevExpress.Utils.Design;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;

namespace DevExpress.Utils {
	[ToolboxItem(false), DXToolboxItem(DXToolboxItemKind.Free)]
	public class DPIAwareImageCollection : Component, ISupportInitialize, IImageCollection, ISupportsListArrange, ISupportsHighDPI {
		Size imageSize;
		Color transparentColor;
		/// <summary>
		/// Nesting counter for BeginInit/EndInit; change notifications are dropped while it is
		/// non-zero.
		/// </summary>
		int lockInit;
		DefaultImageList imageList;
		DefaultAwareImageOwner imageOwner;
		static readonly Size DefaultSize;
		static readonly object changedEvent;
		static DPIAwareImageCollection() {
			DefaultSize = new Size(16, 16);
			changedEvent = new object();
			DXAssemblyResolverEx.Init();
		}
		public DPIAwareImageCollection() {
			lockInit = 0;
			imageSize = DefaultSize;
			transparentColor = Color.Empty;
			// The owner must exist before the list, because the list hands it to every image added
			// to it.
			imageOwner = CreateImageOwner();
			imageList = new DefaultImageList(ImageOwner);
			// Any ListChanged raised by the list becomes a property-changed notification for the
			// component.
			imageList.ListChanged += OnImageListChanged;
		}
		public DPIAwareImageCollection(IContainer container) : this() {
			if(container != null) {
				container.Add(this);
			}
		}
		[
		DXCategory("Appearance"),
		Description(""),
		LocalizableAttribute(true),
		RefreshProperties(RefreshProperties.All)]
		public Size ImageSize {
			get { return imageSize; }
			set {
				// An empty size falls back to the 16x16 default, which is how ResetImageSize
				// restores it by assigning Size.Empty.
				if(value == Size.Empty) value = DefaultSize;
				if(ImageSize == value) return;
				imageSize = value;
				OnPropertyChanged();
			}
		}
		private bool ShouldSerializeImageSize() { return ImageSize != DefaultSize; }
		private void ResetImageSize() { ImageSize = Size.Empty; }
		[
		DXCategory("Appearance"),
		Description(""),
		LocalizableAttribute(true)]
		public Color TransparentColor {
			get { return transparentColor; }
			set {
				if(TransparentColor == value) return;
				transparentColor = value;
				OnPropertyChanged();
			}
		}
		private bool ShouldSerializeTransparentColor() { return TransparentColor != Color.Empty; }
		private void ResetTransparentColor() { TransparentColor = Color.Empty; }
		[Browsable(false)]
		public DPIAwareImageCollectionStreamer Stream {
			// Each read builds a new streamer over this collection. Assigning one passes it to the
			// owner's Assign, which copies its images into the array that local locators later
			// index by position.
			get { return new DPIAwareImageCollectionStreamer(this); }
			set {
				ImageOwner.Assign(value);
				OnPropertyChanged();
			}
		}
		internal DefaultAwareImageOwner ImageOwner { get { return imageOwner; } }
		[
		Description(""),
		DXCategory("Events")]
		public event EventHandler Changed {
			// Handlers are kept in the component's Events list under a static key object.
			add { Events.AddHandler(changedEvent, value); }
			remove { Events.RemoveHandler(changedEvent, value); }
		}
		[
		DXCategory("Data"),
		Description(""),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DefaultImageList Images {
			get { return imageList; }
		}
		/// <summary>
		/// Calls may nest, and notifications resume once every BeginInit is matched. EndInit itself
		/// raises nothing when the counter returns to zero.
		/// </summary>
		public void BeginInit() { lockInit++; }
		public void EndInit() { lockInit--; }
		protected virtual void OnPropertyChanged() {
			if(lockInit != 0) return;
			// In the designer, report the change through IComponentChangeService so the host sees
			// the component as modified.
			if(DesignMode) {
				IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if(changeService != null) changeService.OnComponentChanged(this, null, null, null);
			}
			OnChanged(EventArgs.Empty);
		}
		protected internal virtual void OnChanged(EventArgs e) {
			EventHandler changedEvent = Events[DPIAwareImageCollection.changedEvent] as EventHandler;
			if(changedEvent != null) changedEvent(this, e);
		}
		protected virtual DefaultAwareImageOwner CreateImageOwner() {
			return new DefaultAwareImageOwner(this);
		}
		protected virtual DefaultImageListArranger CreateImageListArranger() {
			return new DefaultImageListArranger(this);
		}
		public Image GetImage(int imageIndex) {
			return GetImageByIndex(imageIndex);
		}
		public Image GetImage(string imageKey) {
			return GetImageByKey(imageKey);
		}
		/// <summary>
		/// Copies size and transparent color, which may each raise Changed. It then appends, rather
		/// than replaces, every image of the plain collection, each wrapped in a new DefaultImage
		/// with no DPI variants.
		/// </summary>
		public void Assign(ImageCollection imageCollection) {
			Guard.ArgumentNotNull(imageCollection, "imageCollection");
			ImageSize = imageCollection.ImageSize;
			TransparentColor = imageCollection.TransparentColor;
			Images.AddRange(imageCollection.Images.InnerImages.Select(x => new DefaultImage(x.CreateImageLocator())));
		}
		#region IImageCollection
		#region image getters
		Image IImageCollection.GetImage(int imageID) {
			return GetImageByIndex(imageID);
		}
		Image IImageCollection.GetImage(string imageKey) {
			return GetImageByKey(imageKey);
		}
		#endregion
		#region image setters
		void IImageCollection.AddImage(Image image) {
			AddImage(image, string.Empty);
		}
		void IImageCollection.AddImage(Image image, string name) {
			AddImage(image, name);
		}
		void IImageCollection.AddImageStrip(Image image) {
			AddImageStrip(image);
		}
		#endregion
		#region named methods
		void IImageCollection.BeginUpdate() {
			Images.BeginUpdate();
		}
		void IImageCollection.EndUpdate() {
			Images.EndUpdate();
		}
		#endregion
		#region IImageCollection - properties
		bool IImageCollection.IsScaled {
			get { return true; }
		}
		/// <summary>
		/// Through the interface, the size is reported scaled by ScaleUtils for the current DPI
		/// rather than as the stored design-time value.
		/// </summary>
		Size IImageCollection.ImageSize {
			get { return ScaleUtils.ScaleValue(ImageSize, false); }
		}
		#endregion
		#region ImageList    
		int IImageCollection.ImageCount { get { return Images.Count; } }
		void IImageCollection.Clear() {
			Clear();
		}
		ReadOnlyCollection<ImageInfo> IImageCollection.GetImageList() {
			return GetImageList();
		}
		void IImageCollection.AddRange(IEnumerable<ImageInfo> images) {
			AddRange(images);
		}
		bool IImageCollection.Remove(ImageInfo imageInfo) {
			return Remove(imageInfo);
		}
		#endregion
		#endregion
		/// <summary>
		/// Images added this way carry their bitmap inside a LocalImageLocator, so loading them
		/// needs no owner lookup.
		/// </summary>
		protected virtual void AddImage(Image image, string name) {
			Images.Add(new DefaultImage(new LocalImageLocator(name, image)));
		}
		/// <summary>
		/// Cuts a horizontal strip into ImageSize-wide frames, left to right. A 64-pixel-wide strip
		/// at 16x16 yields four frames. A 70-pixel strip yields five, because the loop runs while
		/// any width remains (70, 54, 38, 22, 6).
		/// </summary>
		protected virtual void AddImageStrip(Image image) {
			// The adds are bracketed by BeginUpdate/EndUpdate, and EndUpdate runs in finally even
			// if creating a frame throws.
			Images.BeginUpdate();
			try {
				Size size = ImageSize;
				int index = 0;
				int width = image.Width;
				while(width > 0) {
					Image frame = CreateFrame(image, size.Width, size.Height, index++, TransparentColor);
					AddImage(frame, string.Empty);
					width -= size.Width;
				}
			} finally {
				Images.EndUpdate();
			}
		}
		protected virtual Image GetImageByIndex(int imageIndex) {
			DefaultImage image = Images[imageIndex];
			return GetImageCore(image);
		}
		protected virtual Image GetImageByKey(string imageKey) {
			// Takes the first image whose key equals imageKey by string Equals, which is
			// case-sensitive; returns null when none matches.
			DefaultImage image = Images.FirstOrDefault(x => x.ImageKey.Equals(imageKey));
			if(image == null) return null;
			return GetImageCore(image);
		}
		protected virtual void Clear() {
			Images.Clear();
		}
		protected virtual ReadOnlyCollection<ImageInfo> GetImageList() {
			// ToList makes a snapshot, so later changes to Images do not show in the returned
			// collection.
			List<ImageInfo> images = Images.Select(x => new ImageInfo(x.ImageKey, x.Image)).ToList();
			return new ReadOnlyCollection<ImageInfo>(images);
		}
		protected virtual void AddRange(IEnumerable<ImageInfo> images) {
			foreach(ImageInfo image in images) {
				Images.Add(new DefaultImage(ImageLocatorFactory.Create(image)));
			}
		}
		protected virtual bool Remove(ImageInfo imageInfo) {
			// Only the first image whose key equals the info's Name is removed; returns false when
			// none matches.
			DefaultImage image = Images.FirstOrDefault(x => x.ImageKey.Equals(imageInfo.Name));
			return image != null && Images.Remove(image);
		}
		protected internal ReadOnlyCollection<InnerImage> GetInnerImageList() {
			List<InnerImage> list = Images.Select(x => x.ImageInfo).ToList();
			return new ReadOnlyCollection<InnerImage>(list);
		}
		internal Image GetImageCore(DefaultImage image) {
			// Resolves the image for the current system DPI and returns only its bitmap.
			return GetImageCore(image, SystemDPI).Image;
		}
		/// <summary>
		/// Fallback order: first an exact match for the DPI, which is the default image itself at
		/// 96. Next, at run time, a newly scaled variant if the image has any variants to scale
		/// from. Otherwise the default image is returned.
		/// </summary>
		internal DPIAwareImageBase GetImageCore(DefaultImage image, int systemDPI) {
			DPIAwareImageBase awareImage = image.GetAwareImage(systemDPI);
			// No variants are generated in design mode, so the designer's lists never gain
			// generated entries. An image with no variants is returned unscaled.
			if(awareImage == null && !DesignMode && image.ImageList.Any()) {
				DPIAwareImage bestFitImage = CreateBestFitImage(image, systemDPI);
				// Adding the generated variant to the image's list lets the next lookup at this
				// DPI find it through GetAwareImage.
				image.ImageList.Add(bestFitImage);
				awareImage = bestFitImage;
			}
			if(awareImage == null) awareImage = image;
			return awareImage;
		}
		internal DPIAwareImage CreateBestFitImage(DefaultImage image, int systemDPI) {
			// The source DPI is always taken from the variant list, so GetAwareImage finds an
			// entry for it.
			Image sourceImage = image.GetAwareImage(GetBestFitDPI(image, systemDPI)).Image;
			// The target size is ImageSize times DPI/96; for example, 16x16 at 144 DPI gives
			// 24x24.
			Size reqSize = ImageSize.Scale(systemDPI / 96f);
			return CreateInnerAwareImage(sourceImage, reqSize, systemDPI);
		}
		/// <summary>
		/// Picks the smallest variant DPI above the system DPI, or the largest variant when none is
		/// higher. With variants {120, 192}: system 100 picks 120, system 144 picks 192, and system
		/// 240 also picks 192. The caller ensures the list is non-empty.
		/// </summary>
		protected virtual int GetBestFitDPI(DefaultImage image, int systemDPI) {
			int[] dpiItems = image.ImageList.Select(x => x.DPI).OrderBy(x => x).ToArray();
			int index = dpiItems.IndexOf(x => x > systemDPI);
			if(index == -1) return dpiItems.Last();
			return dpiItems[index];
		}
		private static DPIAwareImage CreateInnerAwareImage(Image sourceImage, Size reqSize, int systemDPI) {
			Image image = DPIAwareImageUtils.ScaleImage(sourceImage, reqSize);
			// Generated variants use a non-local locator, so they are left out of the owner's
			// local-image numbering.
			var imageLocator = new InnerImageLocator("InnerKey", image);
			return new DPIAwareImage(imageLocator, systemDPI);
		}
		void OnImageListChanged(object sender, ListChangeEventArgs e) {
			OnPropertyChanged();
		}
		void ISupportsListArrange.Arrange() {
			DefaultImageListArranger arranger = CreateImageListArranger();
			arranger.Arrange();
		}
		int[] ISupportsHighDPI.GetSupportedDPIList() {
			return GetSupportedDPIList();
		}
		/// <summary>
		/// Fixed list reported through ISupportsHighDPI: 100%, 125%, 150% and 200% of 96.
		/// </summary>
		protected virtual int[] GetSupportedDPIList() { return new[] { 96, 120, 144, 192 }; }
		#region internals
		/// <summary>
		/// Copies the index-th width-wide slice of the strip into a new bitmap of the frame size,
		/// keeping the source resolution. When a transparent color is set, pixels of that color are
		/// made transparent.
		/// </summary>
		static Image CreateFrame(Image image, int width, int height, int index, Color transparentColor) {
			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			using(Graphics g = Graphics.FromImage(bitmap)) {
				g.DrawImage(image, 0, 0, new Rectangle(width * index, 0, width, height), GraphicsUnit.Pixel);
			}
			if(transparentColor != Color.Empty) bitmap.MakeTransparent(transparentColor);
			return bitmap;
		}
		/// <summary>
		/// Only the horizontal system DPI is used.
		/// </summary>
		static int SystemDPI { get { return ScaleUtils.GetSystemDPI().Width; } }
		#endregion
		#region dispose
		protected override void Dispose(bool disposing) {
			// Detaching the handler stops a disposed collection from reacting to later list
			// changes.
			if(disposing && imageList != null) {
				imageList.ListChanged -= OnImageListChanged;
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
