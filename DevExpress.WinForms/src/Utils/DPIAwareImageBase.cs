/*
 * Shared base for default images and their DPI variants. It wraps an image locator, loads the
 * image through it on first access and caches the result. It also tracks the owner and the
 * collection the image is attached to. Setting Owner pushes the same owner into the locator, which
 * a locator may need before it can load. Two instances compare equal when their locators do.
 */
using System;
using System.Drawing;

namespace DevExpress.Utils {
	using DevExpress.Utils.Base;
	public abstract class DPIAwareImageBase : EquatableObject<DPIAwareImageBase>, IDPIAwareImage {
		private readonly ImageLocator imageLocator;
		private InnerImage innerImage;
		private IDPIAwareImageOwner owner;
		private IXtraCollection ownerCollection;
		public DPIAwareImageBase(ImageLocator imageLocator) {
			this.innerImage = null;
			this.owner = null;
			this.imageLocator = imageLocator;
			this.ownerCollection = null;
		}
		public InnerImage ImageInfo {
			// The load happens on first access and the result is cached, so later reads of Image,
			// Size or ImageKey reuse it.
			get { return innerImage ?? (innerImage = imageLocator.LoadImage(this)); }
		}
		public int ImageID {
			get {
				// The ID comes from the owner, so it exists only once the image sits in an owned
				// list.
				if(Owner == null) throw new InvalidOperationException();
				return Owner.GetImageID(this);
			}
		}
		public Image Image {
			get { return ImageInfo.Image; }
		}
		public Size Size {
			get { return ImageInfo.Image.Size; }
		}
		public string ImageKey {
			get { return ImageInfo.ImageKey; }
		}
		public IXtraCollection OwnerCollection {
			get { return ownerCollection; }
		}
		internal IDPIAwareImageOwner Owner {
			get { return owner; }
			set {
				owner = value;
				imageLocator.Owner = value;
			}
		}
		internal bool IsLocal { get { return ImageLocator.IsLocal; } }
		internal void SetOwnerCollection(IXtraCollection list) {
			ownerCollection = list;
		}
		internal void ResetOwnerCollection() {
			SetOwnerCollection(null);
		}
		protected override bool EqualsTo(DPIAwareImageBase other) {
			return ImageLocator == other.ImageLocator;
		}
		#region internal
		public ImageLocator ImageLocator {
			get { return imageLocator; }
		}
		#endregion
	}
}
