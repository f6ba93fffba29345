/*
 * Pairs a key with a loaded bitmap. Two instances are equal only with equal keys and the very same
 * Image reference.
 */
using System.Diagnostics;
using System.Drawing;

namespace DevExpress.Utils {
	using DevExpress.Utils.Base;
	[DebuggerDisplay("ImageKey: {ImageKey}")]
	public class InnerImage : EquatableObject<InnerImage> {
		readonly string imageKey;
		readonly Image image;
		public InnerImage(string imageKey, Image image) {
			this.imageKey = imageKey;
			this.image = image;
		}
		protected override bool EqualsTo(InnerImage other) {
			return ImageKey.Equals(other.ImageKey) && Image == other.Image;
		}
		public string ImageKey { get { return imageKey; } }
		public Image Image { get { return image; } }
	}
}
