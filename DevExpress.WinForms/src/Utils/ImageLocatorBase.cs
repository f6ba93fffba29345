/*
 * Base for image locators. It stores a key and an owner, and LoadImage pairs the key with the
 * bitmap that a subclass's LoadImageCore produces.
 */
using System.Drawing;

namespace DevExpress.Utils {
	public abstract class ImageLocatorBase : ImageLocator {
		protected abstract bool IsLocalCore{get;}
		readonly string imageKey;
		IDPIAwareImageOwner owner;
		public ImageLocatorBase(string imageKey) {
			this.imageKey = imageKey;
			this.owner = null;
		}
		public string ImageKey { get { return imageKey; } }
		public bool IsLocal { get { return IsLocalCore; } }
		public InnerImage LoadImage(IDPIAwareImage awareImage) {
			// A new InnerImage is built on every call; caching happens in
			// DPIAwareImageBase.ImageInfo.
			return new InnerImage(ImageKey, LoadImageCore(awareImage));
		}
		protected abstract Image LoadImageCore(IDPIAwareImage awareImage);
		internal IDPIAwareImageOwner Owner { get { return owner; } set { owner = value; } }
		#region ImageLocator
		IDPIAwareImageOwner ImageLocator.Owner {
			get { return Owner; }
			set { Owner = value; }
		}
		#endregion
	}
}
