/*
 * Non-local locator around a bitmap held in memory, which the collection uses for variants it
 * scales at run time; loading just returns that bitmap.
 */
using System.Drawing;

namespace DevExpress.Utils {
	class InnerImageLocator : ImageLocatorBase {
		readonly Image image;
		public InnerImageLocator(string imageKey, Image image) : base(imageKey) {
			this.image = image;
		}
		protected override bool IsLocalCore { get { return false; } }
		protected override Image LoadImageCore(IDPIAwareImage awareImage) {
			return image;
		}
	}
}
