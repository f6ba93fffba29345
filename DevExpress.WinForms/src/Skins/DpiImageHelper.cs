/*
 * Rescales skin images, glyphs and plain images by a DPI factor. CopySkinImage and CopySkinGlyph
 * clone the source and scale its sizing margins, then hand the clone to CopySkinImageCore, which
 * edits it in place. SVG-backed images lose their raster data and only get a scaled ImageSize.
 * Raster strips are split into frames, each frame is resized through ResizeImage, and the frames
 * are redrawn into one new strip. ScaleImage scales any image with an interpolation mode picked
 * from the factor, and SkinCounters tallies bitmap work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security;
using DevExpress.Skins;
using DevExpress.Skins.Info;
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Skins {
	public static class DpiImageHelper {
		/// <summary>
		/// Nearest-pixel resize: each target pixel copies the source pixel at row
		/// i*srcHeight/dstHeight and column j*srcWidth/dstWidth, using integer division. The input
		/// must be a Bitmap, or the cast below throws.
		/// </summary>
		[SecuritySafeCritical]
		static Image ResizeImageNoAntialias(Image img, int width, int height) {
			Bitmap res = new Bitmap(width, height, img.PixelFormat);
			SkinCounters.CreateBitmap++;
			SkinCounters.CreateBitmapMemSize += width * height * 4;
			SkinCounters.SetPixelCounter += width * height;
			res.SetResolution(img.HorizontalResolution, img.VerticalResolution);
			Bitmap bmp = (Bitmap)img;
			System.Drawing.Imaging.BitmapData srcBD = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
			IntPtr srcScan = srcBD.Scan0;
			int bpPixel = SolidColorHelper.CalcBytesPerPixel(bmp.PixelFormat);
			System.Drawing.Imaging.BitmapData dstBD = res.LockBits(new Rectangle(Point.Empty, res.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, res.PixelFormat);
			IntPtr dstScan = dstBD.Scan0;
			for(int i = 0; i < dstBD.Height; i++) {
				int dirRow = i * dstBD.Stride;
				for(int j = 0; j < dstBD.Width; j++) {
					// Example: source width 16, target width 24. For j = 3 and j = 4, the column
					// is 48/24 and 64/24, so both read source column 2.
					int srcInd = i * srcBD.Height / dstBD.Height * srcBD.Stride + j * srcBD.Width / dstBD.Width * bpPixel;
					if(bpPixel == 3) {
						Marshal.WriteByte(dstScan, dirRow, Marshal.ReadByte(srcScan, srcInd));
						Marshal.WriteByte(dstScan, dirRow + 1, Marshal.ReadByte(srcScan, srcInd + 1));
						Marshal.WriteByte(dstScan, dirRow + 2, Marshal.ReadByte(srcScan, srcInd + 2));
					}
					else {
						Marshal.WriteInt32(dstScan, dirRow, Marshal.ReadInt32(srcScan, srcInd));
					}
					dirRow += bpPixel;
				}
			}
			bmp.UnlockBits(srcBD);
			res.UnlockBits(dstBD);
			return res;
		}
		static Image ResizeImageAntialias(Image img, int width, int height) {
			Image res = new Bitmap(img, width, height);
			SkinCounters.CreateBitmap++;
			SkinCounters.CreateBitmapMemSize += width * height * 4;
			((Bitmap)res).SetResolution(img.HorizontalResolution, img.VerticalResolution);
			using(Graphics g = Graphics.FromImage(res)) {
				// The Bitmap constructor has already drawn a scaled copy; clearing to transparent
				// first keeps the second draw from blending over it.
				g.Clear(Color.Transparent);
				g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
				SkinCounters.DrawBitmapCounter++;
			}
			return res;
		}
		/// <summary>
		/// If either dimension shrinks, the smooth GDI+ path is used: 32x32 at factor 0.75 becomes
		/// 24x24 this way. At 1.5, 16x16 becomes 24x24 by pixel copy, which keeps hard edges.
		/// </summary>
		static Image ResizeImage(Image img, int width, int height) {
			if(img.Width > width || img.Height > height) {
				return ResizeImageAntialias(img, width, height);
			}
			else {
				return ResizeImageNoAntialias(img, width, height);
			}
		}
		static SkinImage CopySkinImageCore(SkinImage res, SkinImage image, float scaleFactor, bool allowScaleImage) {
			if(image.HasSvgImage) {
				res.SetImageProvider(null);
				res.SetImage((Image)null, image.ImageName);
				res.SetRawData(null);
				if(!image.ImageSize.IsEmpty)
					res.ImageSize = ScaleUtils.ScaleSize(image.ImageSize, false, (float)ScaleUtils.Round(scaleFactor));
				return res;
			}
			if(!allowScaleImage) return res;
			if(image.OwnerInfo != null) {
				SkinElement element = image.OwnerInfo.OwnerElement;
				if(element == null && image.OwnerInfo.OriginalInfo != null) element = image.OwnerInfo.OriginalInfo.OwnerElement;
				// The SkinLoadingBig element keeps its original image. When OwnerInfo has no owner
				// element, the element is taken from OriginalInfo.
				if(element != null && element.ElementName == CommonSkins.SkinLoadingBig) return res;
			}
			res.SetImageProvider(null);
			if(!image.HasRawData && image.Image == null) return res;
			ImageCollection images = image.GetImages();
			List<Image> newImages = new List<Image>();
			int width = 0, height = 0;
			int newWidth = 0, newHeight = 0;
			foreach(Image img in images.Images) {
				// Rounds half up per frame: 13 px at factor 1.5 gives 19.5 + 0.5, truncated to 20.
				newWidth = (int)(img.Width * scaleFactor + 0.5f);
				newHeight = (int)(img.Height * scaleFactor + 0.5f);
				if(image.Layout == SkinImageLayout.Horizontal) {
					width += newWidth;
					height = newHeight;
				}
				else {
					width = newWidth;
					height += newHeight;
				}
				newImages.Add(ResizeImage(img, newWidth, newHeight));
			}
			Image imageResized = new Bitmap(width, height);
			SkinCounters.CreateBitmap++;
			SkinCounters.CreateBitmapMemSize += width * height * 4;
			((Bitmap)imageResized).SetResolution(image.Image.HorizontalResolution, image.Image.VerticalResolution);
			using(Graphics g = Graphics.FromImage(imageResized)) {
				for(int i = 0; i < newImages.Count; i++) {
					// Offsets use the last frame's scaled size, so each frame is placed as if
					// every frame had that size.
					Point pos = image.Layout == SkinImageLayout.Vertical ? new Point(0, (i * newHeight)) : new Point((i * newWidth), 0);
					g.DrawImage(newImages[i], pos);
					SkinCounters.DrawBitmapCounter++;
					newImages[i].Dispose();
					SkinCounters.DisposeBitmapCounter++;
				}
			}
			res.ImageSize = new Size(width, height);
			res.ImagePartSizeCore = new Size(newWidth, newHeight);
			res.SetImage(imageResized, "");
			return res;
		}
		public static SkinImage CopySkinImage(SkinImage image, float scaleFactor, bool allowScaleImage) {
			if(image == null) return null;
			SkinImage res = (SkinImage)image.Clone();
			// SVG margins use the rounded factor and raster margins the exact one.
			if(image.HasSvgImage)
				res.SizingMargins = image.SizingMargins.Scale((float)ScaleUtils.Round(scaleFactor));
			else
				res.SizingMargins = image.SizingMargins.Scale(scaleFactor);
			CopySkinImageCore(res, image, scaleFactor, allowScaleImage);
			return res;
		}
		public static SkinGlyph CopySkinGlyph(SkinGlyph glyph, float scaleFactor, bool allowScaleImage) {
			if(glyph == null) return null;
			SkinGlyph res = (SkinGlyph)glyph.Clone();
			res.SizingMargins = glyph.SizingMargins.Scale(scaleFactor);
			CopySkinImageCore(res, glyph, scaleFactor, allowScaleImage);
			return res;
		}
		/// <summary>
		/// Whole multiples of 100% use nearest neighbour, e.g. 2.0 gives 200. Other values below
		/// 100% use bilinear (0.75 gives 75), and values above it use bicubic (1.5 gives 150).
		/// </summary>
		static InterpolationMode GetImageInterpolationMode(float scaleFactor) {
			int scalePercent = (int)Math.Round(scaleFactor * 100);
			if(scalePercent % 100 == 0) return InterpolationMode.NearestNeighbor;
			if(scalePercent < 100) return InterpolationMode.HighQualityBilinear;
			return InterpolationMode.HighQualityBicubic;
		}
		public static Image ScaleImage(Image logicalImage, float scaleFactor) {
			return ScaleImage(logicalImage, scaleFactor, GetImageInterpolationMode(scaleFactor));
		}
		public static Image ScaleImage(Image logicalImage, float scaleFactor, System.Drawing.Drawing2D.InterpolationMode interpolationMode) {
			// Returns the same instance, not a copy, when scaling is off or the global factor is 1
			// by 1, whatever scaleFactor was passed.
			if(!ScaleUtils.AllowScale || ScaleUtils.ScaleFactor == new SizeF(1, 1)) return logicalImage;
			var dstSize = ScaleUtils.ScaleSize(logicalImage.Size, false, scaleFactor);
			Bitmap result = new Bitmap(dstSize.Width, dstSize.Height, logicalImage.PixelFormat);
			using(Graphics g = Graphics.FromImage(result)) {
				g.InterpolationMode = interpolationMode;
				RectangleF src = new RectangleF(0, 0, logicalImage.Size.Width, logicalImage.Size.Height);
				RectangleF dst = new RectangleF(0, 0, dstSize.Width, dstSize.Height);
				// Shifting the source by half a pixel lines sampling up with pixel centres,
				// avoiding a half-pixel offset at the edges.
				src.Offset(-0.5f, -0.5f);
				g.DrawImage(logicalImage, dst, src, GraphicsUnit.Pixel);
			}
			return result;
		}
	}
}
