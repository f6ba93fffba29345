/*
 * Resizes an image to a given pixel size with high-quality bicubic interpolation, and returns a
 * clone when the size already matches, so the caller always gets a new image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.Utils {
	static class DPIAwareImageUtils {
		public static Image ScaleImage(Image image, Size size) {
			if(size == image.Size)
				return (Image)image.Clone();
			var bmp = new Bitmap(size.Width, size.Height);
			using(Graphics grfx = Graphics.FromImage(bmp)) {
				grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
				grfx.DrawImage(image,
					new Rectangle(Point.Empty, size),
					new Rectangle(Point.Empty, image.Size),
					GraphicsUnit.Pixel);
			}
			return bmp;
		}
	}
}
