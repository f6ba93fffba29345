/*
 * Turns an ImageInfo into a locator through the info's own CreateImageLocator, rejecting null.
 */
namespace DevExpress.Utils {
	internal static class ImageLocatorFactory {
		public static ImageLocator Create(ImageInfo image) {
			Guard.ArgumentNotNull(image, "image");
			return image.CreateImageLocator();
		}
	}
}
