/*
 * Tests whether one of the nine regions of a nine-slice skin image is filled with a single colour.
 * The public GetSolidColor cuts the region out using the sizing margins. The private overload then
 * compares every pixel of that region with its top-left pixel through LockBits. It returns that
 * colour, SkinBuilderElementInfo.EmptySolidColor when the format or region is unusable, or
 * ErrorSolidColor when the pixels differ.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using System.ComponentModel;
namespace DevExpress.Skins {
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public static class SolidColorHelper {
		/// <summary>
		/// Only 32-bit and 24-bit RGB formats are supported; 0 marks any other format, which
		/// GetSolidColor treats as unusable.
		/// </summary>
		public static int CalcBytesPerPixel(PixelFormat format) {
			if(format == PixelFormat.Format32bppArgb ||
				format == PixelFormat.Format32bppPArgb ||
				format == PixelFormat.Format32bppRgb) return 4;
			if(format == PixelFormat.Format24bppRgb) return 3;
			return 0;
		}
		public enum ImagePart {
			TopLeft,
			TopCenter,
			TopRight,
			MiddleLeft,
			MiddleCenter,
			MiddleRight,
			BottomLeft,
			BottomCenter,
			BottomRight,
		};
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Color GetSolidColor(Image image, ImagePart imagePart, SkinPaddingEdges sizingMargins) {
			Size imageSize = image.Size;
			Rectangle imagePartSize = GetImagePartSize(imagePart, sizingMargins, imageSize);
			return GetSolidColor(image, imagePartSize);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private static Rectangle GetImagePartSize(ImagePart imagePart, SkinPaddingEdges sizingMargins, Size imageSize) {
			Rectangle result = Rectangle.Empty;
			switch(imagePart) {
				case ImagePart.TopLeft:
					result = new Rectangle(0, 0, sizingMargins.Left, sizingMargins.Top);
					break;
				case ImagePart.TopCenter:
					result = new Rectangle(sizingMargins.Left, 0, imageSize.Width - sizingMargins.Left - sizingMargins.Right, sizingMargins.Top);
					break;
				case ImagePart.TopRight:
					result = new Rectangle(imageSize.Width - sizingMargins.Right, 0, sizingMargins.Right, sizingMargins.Top);
					break;
				case ImagePart.MiddleLeft:
					result = new Rectangle(0, sizingMargins.Top, sizingMargins.Left, imageSize.Height - sizingMargins.Bottom - sizingMargins.Top);
					break;
				case ImagePart.MiddleCenter:
					result = new Rectangle(sizingMargins.Left, sizingMargins.Top, imageSize.Width - sizingMargins.Right - sizingMargins.Left, imageSize.Height - sizingMargins.Bottom - sizingMargins.Top);
					break;
				case ImagePart.MiddleRight:
					result = new Rectangle(imageSize.Width - sizingMargins.Right, sizingMargins.Top, sizingMargins.Right, imageSize.Height - sizingMargins.Bottom - sizingMargins.Top);
					break;
				case ImagePart.BottomLeft:
					result = new Rectangle(0, imageSize.Height - sizingMargins.Bottom, sizingMargins.Left, sizingMargins.Bottom);
					break;
				case ImagePart.BottomCenter:
					result = new Rectangle(sizingMargins.Left, imageSize.Height - sizingMargins.Bottom, imageSize.Width - sizingMargins.Right - sizingMargins.Left, sizingMargins.Bottom);
					break;
				case ImagePart.BottomRight:
					result = new Rectangle(imageSize.Width - sizingMargins.Right, imageSize.Height - sizingMargins.Bottom, sizingMargins.Right, sizingMargins.Bottom);
					break;
			}
			return result;
		}
		[SecuritySafeCritical]
		private static Color GetSolidColor(Image img, Rectangle rect) {
			if(CalcBytesPerPixel(img.PixelFormat) == 0)
				return SkinBuilderElementInfo.EmptySolidColor;
			// Zero-size, negative or out-of-bounds regions are rejected before LockBits, which
			// would otherwise throw.
			if(rect.Width <= 0 || rect.Height <= 0 || rect.X < 0 || rect.Y < 0)
				return SkinBuilderElementInfo.EmptySolidColor;
			if(rect.Right > img.Size.Width)
				return SkinBuilderElementInfo.EmptySolidColor;
			if(rect.Bottom > img.Size.Height)
				return SkinBuilderElementInfo.EmptySolidColor;
			var bmp = (Bitmap)img;
			// Read while the bitmap is still unlocked, since GetPixel is not allowed during
			// LockBits.
			var result = bmp.GetPixel(rect.Left, rect.Top);
			BitmapData data = bmp.LockBits(rect, ImageLockMode.ReadOnly, img.PixelFormat);
			var bytesPerPixel = CalcBytesPerPixel(img.PixelFormat);
			var scan0 = data.Scan0;
			for(var y = 0; y < data.Height; y++) {
				// Scan0 is the region's top-left pixel and serves as the reference at offset 0.
				// Each row starts at y * Stride because rows can be padded past Width *
				// bytesPerPixel.
				int col = y * data.Stride;
				for(var x = 0; x < data.Width; x++) {
					var areEqual = false;
					// 24-bit pixels are compared byte by byte. 32-bit pixels are compared as one
					// Int32, so alpha or the unused byte must match too.
					if(bytesPerPixel == 3)
						areEqual = Marshal.ReadByte(scan0, col) == Marshal.ReadByte(scan0, 0) &&
							Marshal.ReadByte(scan0, col + 1) == Marshal.ReadByte(scan0, 1) && Marshal.ReadByte(scan0, col + 2) == Marshal.ReadByte(scan0, 2);
					else
						areEqual = Marshal.ReadInt32(scan0, col) == Marshal.ReadInt32(scan0);
					if(!areEqual) {
						// Unlocked before the early return; the error colour marks a region that
						// is not uniform.
						bmp.UnlockBits(data);
						return SkinBuilderElementInfo.ErrorSolidColor;
					}
					col += bytesPerPixel;
				}
			}
			bmp.UnlockBits(data);
			return result;
		}
	}
}
