/*
 * Local locator whose bitmap is either passed in directly or, when only a key is given, fetched
 * once from the owner by the image's position and then cached.
 */
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils {
	[TypeConverter(typeof(LocalImageLocatorConverter))]
	public class LocalImageLocator : ImageLocatorBase {
		Image image;
		public LocalImageLocator(string imageKey) : base(imageKey) {
		}
		public LocalImageLocator(string imageKey, Image image) : base(imageKey) {
			this.image = image;
		}
		protected override bool IsLocalCore { get { return true; } }
		protected override Image LoadImageCore(IDPIAwareImage awareImage) {
			// When no bitmap was supplied, an owner must be set before the first load.
			return image ?? (image = Owner.GetImage(awareImage));
		}
		public Image Image { get { return image; } }
	}
}
