/*
 * Picks text and glyph colors that stay readable on a background, and returns the given color or
 * false while WindowsFormsSettings.GetAutoCorrectForeColor() is off. CalcForeColor works from
 * weighted RGB brightness alone, while InvertForeColor chooses black or white from HSL lightness,
 * hue and saturation bands. The skin paths read the static SkinElementPainter.LastSkinImage and
 * LastImageIndex and sample the center pixel of a frame of the image strip in both ImageCore and
 * Image. They treat any difference between the two samples as recoloring, and GetBaseTextColor
 * then shifts the text lightness so it keeps its contrast on the recolored background.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Utils.Colors;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using ColorConverter = DevExpress.Utils.Colors.ColorConverter;

namespace DevExpress.Utils.Text {
	public static class ContrastColor {
		/// <summary>
		/// Grows as the color darkens: white gives 0, black gives 1, and gray (128,128,128) about
		/// 0.5.
		/// </summary>
		static double CalcLuminance(Color color) {
			return 1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
		}
		public static Color CalcDefaultForeColor(Color backColor, Color foreColor) {
			if(!WindowsFormsSettings.GetAutoCorrectForeColor()) return foreColor;
			return CalcForeColor(backColor, foreColor);
		}
		/// <summary>
		/// As called from CalcDefaultForeColor, the back colors are center samples of the current
		/// frame and of frame 0, each before and after recoloring, and normalForeColor is the
		/// skin's default text color.
		/// </summary>
		static Color GetBaseTextColor(Color originalBackColor, Color coloredBackColor, Color foreColor, Color normalForeColor, Color normalBackColor, Color coloredNormalBackColor) {
			if(!WindowsFormsSettings.GetAutoCorrectForeColor()) return foreColor;
			if(originalBackColor == coloredBackColor) return foreColor;
			HueSatLight FcoloredNormalBackColor = ColorConverter.FromColor(coloredNormalBackColor);
			// Text in the default color, or frame 0 itself, just gets black or white against the
			// recolored frame-0 background.
			if(foreColor == normalForeColor || SkinElementPainter.LastImageIndex == 0)
				return InvertForeColor(FcoloredNormalBackColor);
			HueSatLight FOriginalBackColor = ColorConverter.FromColor(originalBackColor);
			HueSatLight FForeColor = ColorConverter.FromColor(foreColor);
			HueSatLight FColoredBackColor = ColorConverter.FromColor(coloredBackColor);
			HueSatLight FNormalForeColor = ColorConverter.FromColor(normalForeColor);
			HueSatLight FNormalBackColor = ColorConverter.FromColor(normalBackColor);
#pragma warning disable DX0006
			Color invertColor = InvertForeColor(FcoloredNormalBackColor);
#pragma warning restore DX0006
			HueSatLight FInvertedColor = ColorConverter.FromColor(invertColor);
			double d1 = Math.Abs(FNormalForeColor.Lightness - FNormalBackColor.Lightness);
			double d2 = Math.Abs(FInvertedColor.Lightness - FcoloredNormalBackColor.Lightness);
			// Unless the recolored background is near black (every channel 30 or below), the text
			// takes its hue at half saturation.
			if(coloredBackColor.R > 30 || coloredBackColor.G > 30 || coloredBackColor.B > 30) {
				FForeColor.Hue = FColoredBackColor.Hue;
				FForeColor.Saturation = 0.5;
			}
			// fl works out to d2 * (1 - |d| / d1), the text's lightness gap rescaled from the
			// default contrast d1 to the recolored contrast d2; e.g. d1 = 0.8, d2 = 0.6, d = 0.4
			// gives fl = 0.3, so lightness 0.7 when white is the contrast color, else 0.3.
			double d = FOriginalBackColor.Lightness - FForeColor.Lightness;
			double fl = d * d2 / d1;
			fl = d2 - Math.Abs(fl);
			if(invertColor == Color.White)
				FForeColor.Lightness = 1 - fl;
			else FForeColor.Lightness = fl;
			// The given color is kept when the result would sit within 0.2 lightness of the
			// recolored background.
			if(Math.Abs(FForeColor.Lightness - FColoredBackColor.Lightness) < 0.2) return foreColor;
			return ColorConverter.FromHueSatLight(FForeColor);
		}
		public static bool TryGetContrastGlyphColor(out Color color) {
			color = Color.Empty;
			if(!WindowsFormsSettings.GetAutoCorrectForeColor()) return false;
			SkinImage skinImage = SkinElementPainter.LastSkinImage;
			int imageIndex = SkinElementPainter.LastImageIndex;
			if(skinImage == null || skinImage.Image == null) {
				return false;
			}
			Rectangle imageRect = GetImageBounds(skinImage.ImageCore, skinImage.Layout, skinImage.ImageCount, imageIndex);
			Size backSize = imageRect.Size;
			Color origColor = Color.Empty;
			Bitmap imageCore = skinImage.ImageCore as Bitmap;
			if(imageCore != null) {
				origColor = imageCore.GetPixel(imageRect.X + backSize.Width / 2, imageRect.Y + backSize.Height / 2);
			}
			Color coloredColor = Color.Empty;
			imageRect = GetImageBounds(skinImage.Image, skinImage.Layout, skinImage.ImageCount, imageIndex);
			backSize = imageRect.Size;
			imageCore = skinImage.Image as Bitmap;
			if(imageCore != null) {
				coloredColor = imageCore.GetPixel(imageRect.X + backSize.Width / 2, imageRect.Y + backSize.Height / 2);
			}
			// Equal samples mean the frame was not recolored, and a lightness change under 0.2
			// counts as too small to need another glyph color.
			if(origColor == coloredColor) return false;
			HueSatLight FCore = ColorConverter.FromColor(origColor);
			HueSatLight FColoredCore = ColorConverter.FromColor(coloredColor);
			if(Math.Abs(FCore.Lightness - FColoredCore.Lightness) < 0.2) return false;
			color = InvertForeColor(FColoredCore);
			return true;
		}
		public static Color GetContrastForeColor(Color backColor)
		{
			return InvertForeColor(ColorConverter.FromColor(backColor));
		}
		/// <summary>
		/// Backgrounds above 0.75 lightness get black and those below 0.45 get white. In each
		/// 0.05-wide band between, hues at either end give white, otherwise black only above that
		/// band's saturation limit; e.g. lightness 0.52, hue 0.3, saturation 0.6 gives black.
		/// </summary>
		public static Color InvertForeColor(HueSatLight hslBackColor) {
			Color black = Color.Black;
			Color white = Color.White;
			if(hslBackColor.Lightness > 0.75) return black;
			if(hslBackColor.Lightness < 0.45) return white;
			if(hslBackColor.Lightness < 0.50) {
				if(hslBackColor.Hue >= 0.55) return white;
				if(hslBackColor.Hue <= 0.15) return white;
				if(hslBackColor.Saturation > 0.65) return black;
				return white;
			}
			if(hslBackColor.Lightness < 0.55) {
				if(hslBackColor.Hue <= 0.15) return white;
				if(hslBackColor.Hue >= 0.55) return white;
				if(hslBackColor.Saturation > 0.5) return black;
				return white;
			}
			if(hslBackColor.Lightness < 0.60) {
				if(hslBackColor.Hue <= 0.10) return white;
				if(hslBackColor.Hue >= 0.55) return white;
				if(hslBackColor.Saturation > 0.4) return black;
				return white;
			}
			if(hslBackColor.Lightness < 0.65) {
				if(hslBackColor.Hue <= 0.12) return white;
				if(hslBackColor.Hue >= 0.60) return white;
				if(hslBackColor.Saturation > 0.4) return black;
				return white;
			}
			if(hslBackColor.Lightness < 0.70) {
				if(hslBackColor.Hue <= 0.06) return white;
				if(hslBackColor.Hue >= 0.60) return white;
				if(hslBackColor.Saturation > 0.25) return black;
				return white;
			}
			if(hslBackColor.Lightness < 0.75) {
				if(hslBackColor.Hue <= 0.03) return white;
				if(hslBackColor.Hue >= 0.65) return white;
				if(hslBackColor.Saturation > 0.22) return black;
				return white;
			}
			return black;
		}
		/// <summary>
		/// Size of one frame: a 90x20 horizontal strip of 3 frames gives 30x20; a null image or a
		/// zero count gives Size.Empty.
		/// </summary>
		static Size GetImageSize(Image image, int imageCount, SkinImageLayout layout) {
			Size res = Size.Empty;
			if(image == null || imageCount == 0) return Size.Empty;
			res = image.Size;
			if(imageCount == 1) return res;
			if(layout == SkinImageLayout.Horizontal) res.Width /= imageCount;
			else res.Height /= imageCount;
			return res;
		}
		static Rectangle GetImageBounds(Image image, SkinImageLayout layout, int imageCount, int index) {
			Size size = GetImageSize(image, imageCount, layout);
			Rectangle res = new Rectangle(Point.Empty, size);
			if(imageCount == 1) return res;
			// Indexes past the end use the last frame; with the 30x20 frames above, index 2 starts
			// at X = 60.
			if(index >= imageCount) index = imageCount - 1;
			if(layout == SkinImageLayout.Horizontal) res.X = size.Width * index;
			else res.Y = size.Height * index;
			return res;
		}
		public static Color CalcDefaultForeColor(Color foreColor) {
			if(!WindowsFormsSettings.GetAutoCorrectForeColor()) return foreColor;
			SkinImage skinImage = SkinElementPainter.LastSkinImage;
			int imageIndex = SkinElementPainter.LastImageIndex;
			if(skinImage == null || skinImage.Image == null) {
				return foreColor;
			}
			Rectangle imageRect = GetImageBounds(skinImage.ImageCore, skinImage.Layout, skinImage.ImageCount, imageIndex);
			Size backSize = imageRect.Size;
			// The element's normal-state fore color, or else its color's fore color, serves as the
			// default text color.
			Color defColor = skinImage.OwnerInfo.OwnerElement.GetForeColor(ObjectState.Normal);
			if(defColor.IsEmpty) defColor = skinImage.OwnerInfo.OwnerElement.Color.GetForeColor();
			Color origColor = Color.Empty, defBackColor = Color.Empty;
			Bitmap imageCore = skinImage.ImageCore as Bitmap;
			if(imageCore != null) {
				// With no offset this samples frame 0, the normal background, while the next line
				// samples the current frame.
				defBackColor = imageCore.GetPixel(backSize.Width / 2, backSize.Height / 2);
				origColor = imageCore.GetPixel(imageRect.X + backSize.Width / 2, imageRect.Y + backSize.Height / 2);
			}
			Color coloredColor = Color.Empty, coloredBackColor = Color.Empty;
			imageRect = GetImageBounds(skinImage.Image, skinImage.Layout, skinImage.ImageCount, imageIndex);
			backSize = imageRect.Size;
			imageCore = skinImage.Image as Bitmap;
			if(imageCore != null) {
				coloredColor = imageCore.GetPixel(backSize.Width / 2, backSize.Height / 2);
				coloredBackColor = imageCore.GetPixel(imageRect.X + backSize.Width / 2, imageRect.Y + backSize.Height / 2);
				// If frame 0 is identical in both images, the first frame that does differ stands
				// in for the recolored normal background.
				if(defBackColor == coloredColor)
					coloredColor = GetFirstColoredBackColor(imageCore, skinImage, coloredColor);
			}
			if(foreColor.IsEmpty) foreColor = defColor;
			return GetBaseTextColor(origColor, coloredBackColor, foreColor, defColor, defBackColor, coloredColor);
		}
		/// <summary>
		/// Scans frames 1 onward using the skin image's own bounds and returns the first changed
		/// center pixel; coloredImage must not be null.
		/// </summary>
		static Color GetFirstColoredBackColor(Bitmap coloredImage, SkinImage skinImage, Color defaultColor) {
			Bitmap origImage = skinImage.ImageCore as Bitmap;
			if(origImage != null && skinImage.ImageCount != 0) {
				for(int i = 1; i < skinImage.ImageCount; i++) {
					Rectangle imageRect = skinImage.GetImageBounds(i);
					Color origColor = origImage.GetPixel(imageRect.X + imageRect.Width / 2, imageRect.Y + imageRect.Height / 2);
					Color coloredColor = coloredImage.GetPixel(imageRect.X + imageRect.Width / 2, imageRect.Y + imageRect.Height / 2);
					if(origColor != coloredColor) return coloredColor;
				}
			}
			return defaultColor;
		}
		/// <summary>
		/// On a light background (darkness under 0.5), light text not at least 0.2 lighter than it
		/// becomes black. On a dark one, text is kept only if light and at least 0.3 lighter, else
		/// white; on black, gray (128,128,128) is kept while (128,0,0), darkness 0.85, becomes
		/// white.
		/// </summary>
		public static Color CalcForeColor(Color backColor, Color foreColor) {
			if(!WindowsFormsSettings.GetAutoCorrectForeColor()) return foreColor;
			if(backColor == Color.Empty || backColor == Color.Transparent) return foreColor;
			double l1 = CalcLuminance(backColor);
			double l2 = CalcLuminance(foreColor);
			if(l1 < 0.5) {
				if(l2 < 0.5 && l1 - l2 < 0.2) return Color.FromArgb(0x00, 0x00, 0x00);
				return foreColor;
			} else {
				if(l1 - l2 >= 0.3 && l2 < 0.5) return foreColor;
				return Color.FromArgb(0xff, 0xff, 0xff);
			}
		}
	}
}
