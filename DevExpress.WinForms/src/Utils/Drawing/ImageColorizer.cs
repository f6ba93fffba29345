/*
 * Builds GDI+ color matrices and ImageAttributes that tint, invert, gray out, darken or fade
 * images, and makes recolored bitmap copies. Each Get...Attributes method reconfigures one
 * ImageAttributes object per thread and returns it, so a returned object reflects only the latest
 * call on that thread. Some matrix builders rewrite static arrays in place, and the matrices
 * composed with Multiply are cached after first use. ColoredImageGuard tags the bitmaps made by
 * GetColoredImage, so DestroyColoredImage disposes only those and keeps a counter in step.
 */
using System;
using DevExpress.Utils.Paint;
using DevExpress.Skins;
using System.Drawing.Imaging;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Skins.Info;
using MessageBoxOptions = DevExpress.Utils.Win.MessageBoxOptions;
using DevExpress.Utils.Win;
using DevExpress.Utils.Internal;
using DevExpress.Utils.DPI;
namespace DevExpress.Utils.Drawing {
	public static class ImageColorizer {
		/// <summary>
		/// One instance per thread, created lazily by the first Get...Attributes call on that
		/// thread and rewritten by every later call.
		/// </summary>
		[ThreadStatic]
		static ImageAttributes attributes;
		/// <summary>
		/// Scratch array for GetColorMatrixCore. It is static but not thread-static, and each call
		/// overwrites its diagonal.
		/// </summary>
		static float[][] matrix;
		/// <summary>
		/// Scratch array for GetColorMatrix(Color), rewritten on each call.
		/// </summary>
		static float[][] colorMatrix;
		/// <summary>
		/// Products of the fixed matrices, built on first use by GetDarkGrayscaleColorMatrix and
		/// GetGrayscaleColorMatrix and then reused.
		/// </summary>
		static float[][] DarkenInvertedGrayscaleMatrix;
		static float[][] InvertedGrayscaleMatrix;
		static float[][] GetColorMatrixCore(Color color) {
			if(matrix == null) {
				matrix = new float[][]{ 
					new float[]{1, 0, 0, 0, 0},
					new float[]{0, 1, 0, 0, 0},
					new float[]{0, 0, 1, 0, 0},
					new float[]{0, 0, 0, 1, 0},
					new float[]{0, 0, 0, 0, 1}};
			}
			// Scales each channel by the color's component: color (255, 128, 0) gives factors 1,
			// about 0.502 and 0.
			matrix[0][0] = color.R / 255f;
			matrix[1][1] = color.G / 255f;
			matrix[2][2] = color.B / 255f;
			return matrix;
		}
		static ColorMatrix GetColorMatrix(Color color) {
			if(colorMatrix == null) {
				colorMatrix = new float[][]{ 
					new float[]{-1, 0, 0, 0, 0},
					new float[]{0, -1, 0, 0, 0},
					new float[]{0, 0, -1, 0, 0},
					new float[]{0, 0, 0, 1, 0},
					new float[]{1, 1, 1, 0, 1}};
			}
			// Both the diagonal and the translation row are overwritten, so the starting -1 and 1
			// entries never remain. Each channel becomes c * (in + 1), clamped by GDI+: with c =
			// 0.5, black becomes 0.5, mid-gray becomes 0.75 and white clamps to 1.
			colorMatrix[0][0] = color.R / 255f;
			colorMatrix[1][1] = color.G / 255f;
			colorMatrix[2][2] = color.B / 255f;
			colorMatrix[4][0] = color.R / 255f;
			colorMatrix[4][1] = color.G / 255f;
			colorMatrix[4][2] = color.B / 255f;
			return new ColorMatrix(colorMatrix);
		}
		/// <summary>
		/// Makes a light gray: each output channel is 0.2125R + 0.2577G + 0.0361B + 0.38, so black
		/// becomes 0.38 and white about 0.886. Alpha is multiplied by opacity.
		/// </summary>
		public static ColorMatrix GetDisabledImageColorMatrix(float opacity) {
			float[][] matrix = new float[][]{ 
				new float[]{0.2125f, 0.2125f, 0.2125f, 0.0f, 0.0f},
				new float[]{0.2577f, 0.2577f, 0.2577f, 0.0f, 0.0f},
				new float[]{0.0361f, 0.0361f, 0.0361f, 0.0f, 0.0f},
				new float[]{0.0f, 0.0f, 0.0f, opacity, 0.0f},
				new float[]{0.38f, 0.38f, 0.38f, 0.0f, 1.0f}};
			return new ColorMatrix(matrix);
		}
		/// <summary>
		/// Maps each channel to 1 - in and leaves alpha unchanged; a new array is returned on every
		/// call.
		/// </summary>
		static float[][] GetInvertedColorMatrixCore() {
			float[][] invertedColorMatrix = new float[][]{ 
				new float[]{-1, 0, 0, 0, 0},
				new float[]{0, -1, 0, 0, 0},
				new float[]{0, 0, -1, 0, 0},
				new float[]{0, 0, 0, 1, 0},
				new float[]{1, 1, 1, 0, 1}};
			return invertedColorMatrix;
		}
		public static ColorMatrix GetInvertColorMatrix() {
			return new ColorMatrix(GetInvertedColorMatrixCore());
		}
		/// <summary>
		/// An identity matrix with only the alpha factor changed.
		/// </summary>
		public static ColorMatrix GetOpacityColorMatrix(float alpha) {
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = alpha;
			return matrix;
		}
		public static ImageAttributes GetOpacityAttributes(float opacity) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			// Opacity of exactly 1 clears any matrix left by an earlier call rather than setting
			// an identity.
			if(opacity == 1.0f)
				attributes.ClearColorMatrix();
			else
				attributes.SetColorMatrix(GetOpacityColorMatrix(opacity));
			return attributes;
		}
		public static ImageAttributes GetDisabledAttributes(float opacity) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			attributes.SetColorMatrix(GetDisabledImageColorMatrix(opacity));
			return attributes;
		}
		public static ImageAttributes GetColoredAttributes(Color color, int opacity) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			// Opacity here is on a 0-255 scale, not 0-1.
			ColorMatrix matrix = GetColorMatrix(color, opacity);
			attributes.SetColorMatrix(matrix);
			return attributes;
		}
		public static ColorMatrix GetColorMatrix(Color color, int opacity) {
			ColorMatrix matrix = GetColorMatrix(color);
			// 128 gives an alpha factor of about 0.502.
			matrix.Matrix33 = opacity / 255f;
			return matrix;
		}
		public static ImageAttributes GetColoredAttributes(Color color) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			attributes.SetColorMatrix(GetColorMatrix(color));
			return attributes;
		}
		/// <summary>
		/// Plain 5x5 product m1 * m2. With GDI+'s row-vector convention, the result applies m1
		/// first and then m2.
		/// </summary>
		static float[][] Multiply(float[][] m1, float[][] m2) {
			float[][] r = new float[][]{ 
				new float[5], new float[5], new float[5], new float[5], new float[5]
			};
			for(int i = 0; i < 5; i++) {
				for(int j = 0; j < 5; j++) {
					float s = 0;
					for(int k = 0; k < 5; k++) {
						s += m1[j][k] * m2[k][i];
					}
					r[j][i] = s;
				}
			}
			return r;
		}
		/// <summary>
		/// The pipeline is darken to 40%, invert, grayscale, then scale by color. White goes 0.4,
		/// then 0.6, then gray 0.6, so it ends at 60% of the color. Black goes 0, then 1, then 1,
		/// so it takes the full color.
		/// </summary>
		public static ColorMatrix GetDarkGrayscaleColorMatrix(Color color, int opacity) {
			if(DarkenInvertedGrayscaleMatrix == null) {
				float[][] Darken = GetDarkenMatrix();
				float[][] Invert = GetInvertedColorMatrixCore();
				float[][] DarkenInvert = Multiply(Darken, Invert);
				float[][] Grayscale = GetGrayscaleMatrix();
				DarkenInvertedGrayscaleMatrix = Multiply(DarkenInvert, Grayscale);
			}
			float[][] ColorTransform = GetColorMatrixCore(color);
			float[][] DarkGrayscaleColorTransform = Multiply(DarkenInvertedGrayscaleMatrix, ColorTransform);
			ColorMatrix matrix = new ColorMatrix(DarkGrayscaleColorTransform);
			// Set after composing, so the alpha from the chain is replaced by opacity / 255.
			matrix.Matrix33 = opacity / 255f;
			return matrix;
		}
		public static ImageAttributes GetDarkGrayscaleColoredAttributes(Color color, int opacity) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			ColorMatrix matrix = GetDarkGrayscaleColorMatrix(color, opacity);
			attributes.SetColorMatrix(matrix);
			return attributes;
		}
		/// <summary>
		/// Tints by scaling each channel, with no inversion; the alpha factor is opacity / 255.
		/// </summary>
		public static ColorMatrix GetSimpleColorMatrix(Color color, int opacity) {
			float[][] colorMatrix = GetColorMatrixCore(color);
			colorMatrix[3][3] = opacity / 255f;
			return new ColorMatrix(colorMatrix);
		}
		/// <summary>
		/// Invert, then grayscale, then scale by color: black becomes the full color and white
		/// becomes black.
		/// </summary>
		public static ColorMatrix GetGrayscaleColorMatrix(Color color, int opacity) {
			if(InvertedGrayscaleMatrix == null) {
				float[][] Invert = GetInvertedColorMatrixCore();
				float[][] Grayscale = GetGrayscaleMatrix();
				InvertedGrayscaleMatrix = Multiply(Invert, Grayscale);
			}
			float[][] ColorTransform = GetColorMatrixCore(color);
			float[][] GrayscaleColorTransform = Multiply(InvertedGrayscaleMatrix, ColorTransform);
			ColorMatrix matrix = new ColorMatrix(GrayscaleColorTransform);
			matrix.Matrix33 = opacity / 255f;
			return matrix;
		}
		public static ImageAttributes GetGrayscaleColoredAttributes(Color color, int opacity) {
			if(attributes == null) {
				attributes = new ImageAttributes();
			}
			ColorMatrix matrix = GetGrayscaleColorMatrix(color, opacity);
			attributes.SetColorMatrix(matrix);
			return attributes;
		}
		/// <summary>
		/// Returns null for null input. Otherwise it returns a new 32bpp ARGB bitmap of the same
		/// size and resolution, with the image drawn through the tinting attributes.
		/// DestroyColoredImage disposes bitmaps made here.
		/// </summary>
		public static Image GetColoredImage(Image image, Color color) {
			if(image == null) return image;
			Bitmap bmp = ColoredImageGuard.Prepare(image);
			using(Graphics graphics = Graphics.FromImage(bmp)) {
				graphics.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ImageColorizer.GetColoredAttributes(color));
			}
			return bmp;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void DestroyColoredImage(Image image) {
			ColoredImageGuard.Destroy(image);
		}
		/// <summary>
		/// The luminance weights 0.3, 0.59 and 0.11 fill all three output columns, so every channel
		/// gets the same gray. Alpha and translation are kept.
		/// </summary>
		public static float[][] GetGrayscaleMatrix() {
			float[][] ptsArray = new float[][]{ 
				new float[]{0.3f, 0.3f, 0.3f, 0, 0},
				new float[]{0.59f, 0.59f, 0.59f, 0, 0},
				new float[]{0.11f, 0.11f, 0.11f, 0, 0},
				new float[]{0, 0, 0, 1, 0},
				new float[]{0, 0, 0, 0, 1}};
			return ptsArray;
		}
		public static float[][] GetDarkenMatrix() {
			float[][] ptsArray = new float[][]{ 
				new float[]{0.4f, 0, 0, 0, 0},
				new float[]{0, 0.4f, 0, 0, 0},
				new float[]{0, 0, 0.4f, 0, 0},
				new float[]{0, 0, 0, 1, 0},
				new float[]{0, 0, 0, 0, 1}};
			return ptsArray;
		}
		public static ColorMatrix GetReplaceColorMatrix(Color baseColor, Color newColor) {
			// Uses lightness 1 and the base color's own components for each channel.
			return new ColorMatrix(GetReplaceColorMatrix(newColor, 1, baseColor.R / 255f, baseColor.G / 255f, baseColor.B / 255f));
		}
		/// <summary>
		/// One base value serves all three channels. Note that lightness is the third argument here
		/// but the second in the private overload.
		/// </summary>
		public static float[][] GetReplaceColorMatrix(Color color, float baseColorValue, float lightness) {
			return GetReplaceColorMatrix(color, lightness, baseColorValue, baseColorValue, baseColorValue);
		}
		/// <summary>
		/// A per-channel linear map out = s * in + (1 - s), with s = (L * c - 1) / (base - 1).
		/// White stays 1 and the base value maps to L * c. Example: base 0.5, new component 0.2 and
		/// L = 1 give s = 1.6, so 0.5 maps to 0.2 and 1 maps to 1.
		/// </summary>
		static float[][] GetReplaceColorMatrix(Color color, float lightness, float baseR, float baseG, float baseB) {
			float rScale = (lightness * color.R / 255.0f - 1) / (baseR - 1);
			float gScale = (lightness * color.G / 255.0f - 1) / (baseG - 1);
			float bScale = (lightness * color.B / 255.0f - 1) / (baseB - 1);
			float[][] array = new float[][]{ 
				new float[]{rScale, 0.0f, 0.0f, 0.0f, 0.0f},
				new float[]{0.0f, gScale, 0.0f, 0.0f, 0.0f},
				new float[]{0.0f, 0.0f, bScale, 0.0f, 0.0f},
				new float[]{0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
				new float[]{1 - rScale, 1 - gScale, 1 - bScale, 0.0f, 1.0f}};
			return array;
		}
		/// <summary>
		/// Square product for any size, taken from m1.Length. The loop walks all cells by a flat
		/// index; with size 5, i = 7 is row 1, column 2.
		/// </summary>
		public static float[][] MultiplyMatrices(float[][] m1, float[][] m2) {
			int size = m1.Length;
			float[][] res = new float[size][];
			for(int i = 0; i < size; i++) {
				res[i] = new float[size];
			}
			int rowNum, colNum;
			for(int i = 0; i < size * size; i++) {
				rowNum = i / size;
				colNum = i % size;
				res[rowNum][colNum] = 0;
				for(int k = 0; k < size; k++) {
					res[rowNum][colNum] += m1[rowNum][k] * m2[k][colNum];
				}
			}
			return res;
		}
	}
	/// <summary>
	/// Marks bitmaps made for colored images with a private object in Tag, so Destroy can tell them
	/// apart from other images.
	/// </summary>
	static class ColoredImageGuard {
		static readonly object COLORED_IMAGE_MARKER = new object();
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Bitmap Prepare(Image image) {
			Bitmap bmp = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			bmp.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			bmp.Tag = COLORED_IMAGE_MARKER;
			// Raised here and lowered only in Destroy, so it counts colored bitmaps not yet
			// destroyed.
			SkinCounters.ColoredBitmapCounter++;
			return bmp;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Destroy(Image image) {
			// Null, or any image without the marker, is left alone and not counted.
			if(image != null && image.Tag == COLORED_IMAGE_MARKER) {
				SkinCounters.ColoredBitmapCounter--;
				image.Dispose();
			}
		}
	}
}
